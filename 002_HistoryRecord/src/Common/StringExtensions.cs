using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace HistoryRecord
{
    /// <summary>
    /// The extension methods that the callers use on strings and enums (their file is not in the repo).
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The hidden block that a chat message carries its attachment in, <c>&lt;body style="background:X"&gt;&lt;!--Y--&gt;</c>:
        /// (X, Y) of the first one, null when there is none (SwtDataUploadJob takes Y as the attachment).
        /// </summary>
        public static Tuple<string, string> FetchHtmlHiddenContent(this string html)
        {
            var m = Regex.Match(html, @"<body\s+style=""background:([^""]+)""><\!--(.*?)-->");
            return m.Success ? new Tuple<string, string>(m.Groups[1].Value, m.Groups[2].Value) : null;
        }

        /// <summary>The message without its hidden blocks (see FetchHtmlHiddenContent).</summary>
        public static string RemoveHtmlHiddenContent(this string html) =>
            Regex.Replace(html, @"<body\s+style=""background:([^""]+)""><\!--(.*?)-->", "", RegexOptions.IgnoreCase);

        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);

        public static bool IsEmpty(this string s) => string.IsNullOrEmpty(s);

        /// <summary>The text without HTML tags (names and notes typed on the page).</summary>
        public static string RemoveHtmlTag(this string s) => s == null ? null : Regex.Replace(s, "<[^>]*>", "");

        /// <summary>The [Description] of an enum value, else its name.</summary>
        public static string ToDesc(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attributes = field == null ? null : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes != null && attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }

    public static class TimestampHelper
    {
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public static long DateTimeToUnix(DateTime time) => (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

        /// <summary>Whether the developer log is written: only in the debug environment (LVS_DEB_GKEY).</summary>
        public static bool IsLoggerActivity() => Common.PublicData.Instance.IsDevelopEnvironment;
    }

    /// <summary>
    /// The language pack (UI texts by key) is not in the repo: a table of the code's strings moved out of sight.
    /// Each key answers the placeholder "#key" (see README, hidden strings).
    /// </summary>
    public static class LanguageHelper
    {
        public static string GetValue(string key) => "#" + key;
    }

    /// <summary>PublicData.UiLang["key"] and the resource manager's GetString("key"): the same language pack, by key.</summary>
    public class LanguageTable
    {
        public string this[string key] => LanguageHelper.GetValue(key);

        public string GetString(string key) => LanguageHelper.GetValue(key);
    }

    /// <summary>HistoryRecordResourceManager.GetResourceManager().GetString("key"): the same language pack, by key.</summary>
    public static class HistoryRecordResourceManager
    {
        public static LanguageTable GetResourceManager() => new LanguageTable();
    }
}
