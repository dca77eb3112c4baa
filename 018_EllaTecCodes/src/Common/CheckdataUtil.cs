/*
 * Helpers for reading and decoding request URLs, guessing their character encoding, and converting
 * times. GetUrlParam and GetSearchURL run input through Decode first. Decode tries each encoding
 * from GetCandidateEncodings in turn and uses the first for which IsUrlEncoding reports a lossless
 * decode/encode round trip. GetEncoding, DecodeURL2 and DecodeTwice choose or chain encodings
 * named by strings returned from qs6i9uFDkMuvUhyReFgp. Most methods catch exceptions and fall back
 * to an empty string, UTF-8 or the input unchanged, so callers rarely see a throw.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 检查Http请求正确性的公共类
    /// </summary>
    public partial class CheckDataUtil
    {

        #region Format DateTime转换 (2006-08-01 18:00:00 <=> 2006-08-01)
        /// <summary>
        /// 非常规日期时间格式 xxxx-xx-xx xx:xx:xx
        /// </summary>
        public const string DateTimeFormat_long = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 月、日
        /// </summary>
        public const string DateTimeFormat_bymonth = "MM-dd HH:mm:ss";
        /// <summary>
        /// 日期
        /// </summary>
        public const string DateTimeFormat_date = "yyyy-MM-dd";
        /// <summary>
        /// 时间
        /// </summary>
        public const string DateTimeFormat_time = "HH:mm:ss";
        #endregion

        private static Hashtable encodingTable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUrlParam(string urlInput, string key)
        {
            string result;
            try
            {
                // Null or empty input returns empty without decoding; Decode itself would throw on
                // null because IsUrlEncoding calls ToUpper.
                if (string.IsNullOrEmpty(urlInput))
                {
                    return string.Empty;
                }
                urlInput = CheckDataUtil.Decode(urlInput);
                // key is inserted as regex pattern text, unescaped. The lazy groups take the first
                // "key...=" and stop the value at the next '&' or the end of the string.
                Regex re = new Regex(string.Concat(@"(", key, @".*?)=(?<value>.*?)(&|$)"));
                Match m = re.Match(urlInput);
                string value = string.Empty;
                if (m.Success)
                {
                    // Example with "a=1&name=bob&x=2" and key "name": the match is "name=bob&",
                    // trimming gives "name=bob", and removing "name=" leaves "bob".
                    value = new Regex(string.Concat(@"(\?|)", key, "=")).Replace(m.Value.TrimStart(new char[] { '?' }).TrimEnd(new char[] { '&' }), "");
                    // Only the text before the first space is kept.
                    if (value.IndexOf(' ') > -1)
                    {
                        value = value.Split(new char[] { ' ' })[0];
                    }
                }
                result = value;
            }
            catch
            {
                result = string.Empty;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Encoding GetEncoding1(string ie)
        {
            // Null or empty returns null here, while a name that GetEncoding cannot resolve falls
            // back to UTF-8 in the catch.
            if (string.IsNullOrEmpty(ie))
            {
                return null;
            }
            Encoding result;
            try
            {
                // Lower-cased names equal to one returned string are replaced by another before
                // lookup, so that alias reaches Encoding.GetEncoding under the substituted name.
                if (string.Compare(ie.ToLower(), (string)qs6i9uFDkMuvUhyReFgp(484444)) == 0)
                {
                    ie = (string)qs6i9uFDkMuvUhyReFgp(484456);
                }
                result = Encoding.GetEncoding(ie);
            }
            catch
            {
                result = Encoding.UTF8;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime CN_DateTime(DateTime t)
        {
            // MinValue is returned as is so an unset date stays recognisable and is not shifted.
            if (t == DateTime.MinValue)
            {
                return t;
            }
            // Converts to UTC (Local and Unspecified kinds are treated as local time) and adds 8
            // hours. A Utc value of 10:00 becomes 18:00, and the Kind stays Utc.
            DateTime utc = t.ToUniversalTime();
            return utc.AddHours(8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Encoding GetEncoding(string url)
        {
            url = url.Replace((string)qs6i9uFDkMuvUhyReFgp(199930), "");
            url = Regex.Replace(url, (string)qs6i9uFDkMuvUhyReFgp(38512), "");
            url = url.Replace((string)qs6i9uFDkMuvUhyReFgp(484470), "");
            string decoded = HttpUtility.UrlDecode(url, Encoding.UTF8);
            // Round-trip test: if decoding as UTF-8 and re-encoding reproduces the cleaned url,
            // ignoring case, the first named encoding is returned.
            if (string.Compare(HttpUtility.UrlEncode(decoded, Encoding.UTF8), url, true) == 0)
            {
                return Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484456));
            }
            // The second named encoding is tried with the same round trip; if neither matches, the
            // first name is the default.
            decoded = HttpUtility.UrlDecode(url, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504)));
            if (string.Compare(HttpUtility.UrlEncode(decoded, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504))), url, true) == 0)
            {
                return Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504));
            }
            return Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484456));
        }

        public static bool Above65520(string s)
        {
            // Returns true at the first character outside 0–127, 8192–8959 and 12352–40959. For
            // example, 'é' (233) gives true, while an empty string gives false.
            for (int i = 0; i < s.Length; i++)
            {
                int c = s[i];
                if (c >= 0 && c <= 127)
                {
                    continue;
                }
                if (c >= 8192 && c <= 8959)
                {
                    continue;
                }
                if (c >= 12352 && c <= 40959)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSearchURL(string _url)
        {
            try
            {
                // Empty input gives null, but a non-match or an exception returns _url unchanged.
                if (string.IsNullOrEmpty(_url))
                {
                    return null;
                }
                Regex re = new Regex((string)qs6i9uFDkMuvUhyReFgp(484520), RegexOptions.IgnoreCase);
                Match m = re.Match(_url);
                if (m.Success)
                {
                    // The named group from the match is decoded and a fixed suffix is appended.
                    return CheckDataUtil.Decode(m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value) + (string)qs6i9uFDkMuvUhyReFgp(484620);
                }
            }
            catch
            {
            }
            return _url;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsUrlEncoding(string url, Encoding encoding)
        {
            // Both sides are upper-cased, so differences in hex-escape case and letter case do not
            // fail the comparison; only a lossy decode does.
            string decoded = HttpUtility.UrlDecode(url.ToUpper(), encoding);
            string encoded = HttpUtility.UrlEncode(decoded, encoding).ToUpper();
            return url.ToUpper() == encoded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Encoding> GetCandidateEncodings()
        {
            // Order matters: Decode stops at the first encoding that round-trips, so UTF-8 takes
            // precedence over the other two. A new list is built on each call.
            List<Encoding> result = new List<Encoding>
            {
                Encoding.UTF8,
                Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484504)),
                Encoding.Default
            };
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Decode(string value)
        {
            Encoding encoding = null;
            List<Encoding> list = CheckDataUtil.GetCandidateEncodings();
            foreach (Encoding item in list)
            {
                if (CheckDataUtil.IsUrlEncoding(value, item))
                {
                    encoding = item;
                    break;
                }
            }
            if (encoding == null)
            {
                // When no candidate round-trips, HttpUtility's default decoding is used.
                return HttpUtility.UrlDecode(value);
            }
            string right = HttpUtility.UrlDecode(value, encoding);
            // If the chosen encoding still leaves '%' in the text, the default decoding replaces
            // it, but only when that result has no '%' left.
            if (right.Contains("%"))
            {
                string decoded = HttpUtility.UrlDecode(value);
                if (!decoded.Contains("%"))
                {
                    return decoded;
                }
            }
            return right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeURL2(string uriString)
        {
            string result;
            // Decodes once with one encoding to test for a marker string, then decodes the
            // original input again with one of two other encodings depending on the result.
            bool flag = HttpUtility.UrlDecode(uriString, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484674))).Contains((string)qs6i9uFDkMuvUhyReFgp(484698));
            if (flag)
            {
                result = HttpUtility.UrlDecode(uriString, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(175660)));
            }
            else
            {
                result = HttpUtility.UrlDecode(uriString, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484790)));
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DecodeTwice(string url)
        {
            // Two passes with different encodings unwrap input that was URL-encoded twice; the
            // second pass works on the output of the first.
            string text = HttpUtility.UrlDecode(url, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484456)));
            text = HttpUtility.UrlDecode(text, Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504)));
            return text;
        }
    }
}
