using System;

namespace ZalneZo
{
    // Helpers that publicClass.cs calls and that are not in the first commit, written from their names and the
    // comments at the call sites (DateTime_ToString: "2016.8.12 15:14:25"; NotificationEllaTec: 消息角色).
    internal static class Transaltion
    {
        /// <summary>The sender's role in a notification to EllaTec.</summary>
        internal const string Masteruser = "masteruser";
        internal const string SendMessageFail = "发送消息失败：";
        /// <summary>The CDN base address of the data servers: the server address from the start data.</summary>
        internal static string CdnQurey => PublicData.Instance.serverurl;
    }

    internal static class validity
    {
        internal static string date(DateTime t) => t.ToString("yyyy.M.d");
        internal static string time(DateTime t) => t.ToString("yyyy.M.d HH:mm:ss");
        internal static string weekday(DateTime t) => ((int)t.DayOfWeek).ToString();
        internal static string d(DateTime t) => t.Day.ToString();
        internal static string dd(DateTime t) => t.ToString("dd");
        internal static string M(DateTime t) => t.Month.ToString();
        internal static string MM(DateTime t) => t.ToString("MM");
        internal static string yy(DateTime t) => t.ToString("yy");
        internal static string yyyy(DateTime t) => t.ToString("yyyy");
        internal static string h(DateTime t) => t.Hour.ToString();
        internal static string hh(DateTime t) => t.ToString("HH");
    }

    internal static class TimeHelper
    {
        internal static string ConvertIso8601String(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss");
        /// <summary>The time stamp that the MisaTo pieces send with a request (their callers pass UTC): seconds since 1970-01-01.</summary>
        internal static long GetTimeStamp(DateTime utc) => (long)(utc - new DateTime(1970, 1, 1)).TotalSeconds;
    }
}
