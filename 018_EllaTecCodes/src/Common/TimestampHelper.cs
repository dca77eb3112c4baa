using System;

namespace EllaTec.Codes.Common
{
    /// <summary>Unix time stamps, and the switch of the detailed logs (ErrorLog/CustomLog write them only while it is on;
    /// it also picks the second history downloader, ModSwtDownHistory2).</summary>
    public static class TimestampHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Whether the detailed logger is on; off unless a run turns it on.</summary>
        public static bool LoggerActivity { get; set; }

        public static bool IsLoggerActivity() => LoggerActivity;

        /// <summary>Seconds since 1970-01-01 UTC of a local time.</summary>
        public static long DateTimeToUnix(DateTime time) => (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;

        /// <summary>Nanoseconds since 1970-01-01 UTC, now.</summary>
        public static long NanoTime() => (DateTime.UtcNow - UnixEpoch).Ticks * 100;
    }
}
