using System.Linq;
using System.Text.RegularExpressions;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The string helpers that ModSwtPoolSyncItem.4 (visitor notes, keyword track info, location) calls
    /// and that stand nowhere else; written from those calls, with only the members they use.
    /// </summary>
    public static class StringManageUtil
    {
        // all white space out (callers compare the result with a fixed instruction text)
        public static string TrimAll(string value)
        {
            return value == null ? string.Empty : Regex.Replace(value, @"\s", string.Empty);
        }

        // the parts joined as given (the callers pass the separator as a part of its own)
        public static string Append(params string[] parts)
        {
            return string.Concat(parts);
        }

        // the symbols around a number out ("the cleaned number" the callers look up)
        public static string TrimSymbol(string value)
        {
            return value == null ? string.Empty : Regex.Replace(value, @"[^\w]", string.Empty);
        }

        // the text that follows the marker ("【QQ#替换为：...】") up to the closing bracket; empty when the marker is absent
        public static string GetSafeSubString(string value, string marker)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(marker)) return string.Empty;
            int start = value.IndexOf(marker);
            if (start < 0) return string.Empty;
            start += marker.Length;
            int end = value.IndexOf('】', start);
            return end < 0 ? value.Substring(start) : value.Substring(start, end - start);
        }

        // the printable characters only (the result is stored in the visitor's notes)
        public static string EncodePrint(string value)
        {
            return value == null ? string.Empty : new string(value.Where(c => !char.IsControl(c)).ToArray());
        }
    }
}
