/*
 * Extension helpers that turn loose input (objects, query strings, Base64, JSON and HTML text)
 * into typed values or cleaned text, and format dates, collections and tables as strings. The
 * class holds no fields, so each method works only from its arguments and calls do not depend on
 * one another's order. Most conversions route their input through ToObjectString first, so null
 * becomes "" before parsing. Most methods catch failures and return a fallback (-1, 0, "", null,
 * default(T) or the input unchanged) instead of throwing, and three of them also send the
 * exception to ErrorLog.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Web.UI;
using System.Collections.Specialized;
using System.Management;

namespace EllaTec.Codes
{
    public static class BelnoRix
    {

        /// <summary>
        /// 判断字符串是否包含URL编码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsUrlEncoding(this string input)
        {
            // A "%" followed by two hex digits must appear before decoding is tried, so "a+b" with
            // no escapes returns false even though decoding would turn "+" into a space. A null
            // input makes Regex.IsMatch throw ArgumentNullException.
            bool pattem = Regex.IsMatch(input, @"%[0-9a-fA-F]{2}");
            if (pattem)
            {
                // The text counts as encoded only if decoding changes it. For example, "a%20b"
                // decodes to "a b" and returns true, while "100%zz" never reaches this step.
                string decodedStr = HttpUtility.UrlDecode(input);
                return !string.Equals(input, decodedStr);
            }
            return false;
        }

        /// <summary>
        /// 字符串URL解码
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlDecode(this string sourceStr)
        {
            try
            {
                return HttpUtility.UrlDecode(sourceStr);
            }
            catch
            {
                return sourceStr;
            }
        }

        /// <summary>
        /// 字符串URL编码
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlEncode(this string sourceStr)
        {
            try
            {
                return HttpUtility.UrlEncode(sourceStr);
            }
            catch
            {
                return sourceStr;
            }
        }

        /// <summary>
        /// The text made safe to stand as a value in the page (the chat packet's source page, page name, session
        /// title): line breaks dropped, quotes and angle brackets as HTML entities; never null.
        /// </summary>
        public static string ToSafeKey(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // Line breaks are removed first. The entity replacements that follow only add "&",
            // "#", letters, digits and ";", so no later step rewrites an earlier one's output. For
            // example, a"b<c becomes a&quot;b&lt;c.
            return text.Replace("\r", "").Replace("\n", "").Replace("\"", "&quot;").Replace("'", "&#39;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        /// <summary>
        /// The value as T: null gives default(T); a string target gets the text of a string or IConvertible value and the
        /// JSON of any other object; other targets take the value itself when it is a T, else Convert.ChangeType, else
        /// default(T).
        /// </summary>
        public static T As<T>(this object value)
        {
            if (value == null)
            {
                return default(T);
            }
            // The identity check comes before the string branch, so a string value going to a
            // string target is returned as is.
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(string))
            {
                // Numbers, dates and other IConvertible values become their text through
                // Convert.ToString with the current culture. Any other object becomes JSON, so a
                // List<int> of 1 and 2 gives "[1,2]".
                object text = value is IConvertible ? Convert.ToString(value) : JsonConvert.SerializeObject(value);
                return (T)text;
            }
            try
            {
                // For example, "12" as int goes through ChangeType and gives 12. "abc" as int
                // throws FormatException, which the catch below turns into 0. A non-IConvertible
                // value skips conversion and gives default(T).
                return value is IConvertible ? (T)Convert.ChangeType(value, typeof(T)) : default(T);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>The value as T as As&lt;T&gt; converts it, or defaultValue when the value is null or does not convert.</summary>
        public static T AsTo<T>(this object value, T defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                // Unlike As<T>, there is no JSON branch here, so a non-IConvertible object
                // requested as string gives defaultValue. For example, AsTo<int>("x", 7) gives 7.
                return value is IConvertible ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>A setting text as the seat's settings store it (URL-encoded), decoded; "" for null.</summary>
        public static string DecodeSetting(string text)
        {
            // Null is replaced before decoding, so the result is never null. UrlDecode also turns
            // "+" into a space.
            return HttpUtility.UrlDecode(text ?? string.Empty);
        }

        /// <summary>Base64 text decoded as UTF-8; "" when the text is empty or not Base64.</summary>
        public static string Base64ToUTF8String(this string base64)
        {
            try
            {
                // Only FormatException (text that is not Base64) is caught. Bytes that are not
                // valid UTF-8 decode with replacement characters rather than failing.
                return string.IsNullOrEmpty(base64) ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        /// <summary>Base64 text decoded as GBK (code page 936, the default code page of the Chinese Windows these texts come from;
        /// the system default where GBK is not installed); "" when the text is empty or not Base64.</summary>
        public static string Base64ToString(this string base64)
        {
            try
            {
                if (string.IsNullOrEmpty(base64))
                {
                    return string.Empty;
                }
                Encoding gbk;
                try
                {
                    // The lookup runs on every call. Any exception from it, such as a runtime
                    // without that code page registered, falls through to the system default
                    // encoding instead of escaping the method.
                    gbk = Encoding.GetEncoding(936);
                }
                catch (Exception)
                {
                    gbk = Encoding.Default;
                }
                return gbk.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 字符串转为Json格式
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isNewJObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject ToJObject(this string str, bool isNewJObject = false)
        {
            try
            {
                // Any parse failure lands in the catch, including null, non-JSON text or a JSON
                // array, because JObject.Parse accepts only an object at the top level.
                return JObject.Parse(str);
            }
            catch
            {
                if (isNewJObject)
                {
                    return new JObject();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 字符串转为JsonArray格式
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isNewJArray"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray ToJArray(this string str, bool isNewJArray = false)
        {
            try
            {
                // A top-level JSON object fails here just as an array fails in ToJObject, so the
                // caller gets null or an empty JArray, depending on the flag.
                return JArray.Parse(str);
            }
            catch
            {
                if (isNewJArray)
                {
                    return new JArray();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 根据index获取数组（List）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetArrayValue<T>(this T[] list, int index)
        {
            T v = default(T);
            try
            {
                // An index outside 0..Length-1 leaves v at default(T). A null array throws inside
                // the try and also yields default(T), so a default result can't tell a missing
                // slot from a stored default value.
                if (index >= 0 && index < list.Length)
                {
                    v = list[index];
                }
            }
            catch
            {

            }
            return v;
        }

        /// <summary>
        /// 字符串去除HTML标签（保留文本）
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveHtmlTag(this string msg)
        {
            try
            {
                // The inline (?s) lets the style body span lines, so whole style and script
                // blocks, contents included, are removed before any tag is stripped.
                msg = Regex.Replace(msg, @"(?i)<style([^>])*>(?s)(.+?)(</style>)", "");
                msg = Regex.Replace(msg, @"(?i)<script([^>])*>(?s)(.+?)(</script>+)", "");
                // Every spelling of an opening or closing b tag, spaced or not, is rewritten to
                // the same "<b>" text.
                msg = Regex.Replace(msg, @"<\s*/?\s*b\s*>", "<b>", RegexOptions.IgnoreCase);
                // Anchor tags are reduced to their href alone, and the inner text between the tags
                // is left in place.
                msg = Regex.Replace(msg, @"<\s*a[^>]*href\s*=\s*[""']([^""']*)[""'][^>]*>", "<a href=\"$1\">", RegexOptions.IgnoreCase);
                // The negative lookahead keeps only tags whose name is b or a. Every other tag is
                // deleted while its inner text stays.
                msg = Regex.Replace(msg, @"<(?!/?\s*(b|a)[ >])[^>]*>", "", RegexOptions.IgnoreCase);
                // Markdown-style links of the form [text](target) are removed entirely, text
                // included.
                msg = Regex.Replace(msg, @"\[.+?\]\(.+?\)", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"\[(.*?)\)\);\)", "$1", RegexOptions.IgnoreCase);
                // This step removes every remaining tag, including the b and a tags kept by the
                // steps above.
                msg = Regex.Replace(msg, @"<.*?>", "", RegexOptions.IgnoreCase);
                // Each match of this pattern is replaced by "<br/>" followed by the captured
                // character, so an optional leading "#" and one whitespace character before it are
                // dropped.
                msg = Regex.Replace(msg, @"#?\s?([^\(.\a-zA-Z!_>]|(\{0,1}</?)[^br/s]\{0,1})", "<br/>$1", RegexOptions.IgnoreCase);
                // Full-width Chinese punctuation is mapped to its ASCII form here and in the next
                // three steps: 。 to ".", ！ to "!", ？ to "?", ： to ":".
                msg = Regex.Replace(msg, "[。]", ".", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "[!！]", "!", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "[?？]", "?", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "[:：]", ":", RegexOptions.IgnoreCase);
                // Without Singleline, ".*" stops at the line end, so this cuts from "<END>" to the
                // end of that line only.
                msg = Regex.Replace(msg, "<END>.*", "", RegexOptions.IgnoreCase);
            }
            catch
            {

            }
            // An exception in any step skips the rest, and the text is returned as far as it got.
            // A null input throws on the first Regex call and comes back as null.
            return msg;
        }

        /// <summary>
        /// List转string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this List<T> list, string key)
        {
            try
            {
                // Each element is joined using its ToString. A null separator joins with nothing
                // between elements, and a null list throws and gives "".
                return string.Join(key, list);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// IEnumerable转string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this IEnumerable<T> list, string key)
        {
            try
            {
                return string.Join(key, list);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 组合string[]为字符串
        /// </summary>
        /// <param name="list">数组</param>
        /// <param name="key">分隔符号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this T[] list, string key)
        {
            try
            {
                return string.Join(key, list);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 转换对象为字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToObjectString(this object s)
        {
            try
            {
                // Null maps to "" here, which is why the number and date parsers built on this
                // method fail on null instead of throwing NullReferenceException.
                return s == null ? string.Empty : s.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 对象转换为整形数据
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this object s)
        {
            try
            {
                // int.Parse uses the current culture and allows surrounding whitespace. "1.5", "",
                // null and values out of range such as "99999999999" all end in the catch, so -1
                // here can't be told apart from a real "-1".
                return int.Parse(s.ToObjectString());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 对象转换为整形数据（解析失败为0）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToIntZero(this object s)
        {
            try
            {
                // Same parse as ToInt, but failure gives 0, which can't be told apart from a real
                // "0".
                return int.Parse(s.ToObjectString());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 对象转换为int类型或默认值
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToIntOrDefault(this object s,int defaultValue)
        {
            try
            {
                // The caller picks the failure value, so it can choose one that is not a valid
                // result.
                return int.Parse(s.ToObjectString());
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 对象转换为布尔型
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToBool(this object s)
        {
            try
            {
                string value = s.ToObjectString().ToLower();
                // Only "1" and "true" in any letter case give true. " true" with a space, "yes"
                // and "2" are all false, and so is null, which becomes "".
                if (value == "1" || value == "true")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 对象转换为浮点型（转换失败返回-1）
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this object obj)
        {
            try
            {
                // The parse uses the current culture, so "1.5" may fail under a culture that uses
                // a comma as its decimal mark and then return -1.
                return double.Parse(obj.ToObjectString());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 对象转换为decimal类型（转换失败返回-1）
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal ToDecimal(this object obj)
        {
            try
            {
                return decimal.Parse(obj.ToObjectString());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 日期转换为自定义格式
        /// YY-MM-DD hh:mm:ss
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMS_String(this DateTime dateTime)
        {
            // "HH" is the 24-hour clock. In a custom format ":" is the current culture's time
            // separator, while "-" is always a literal hyphen.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 日期转换为自定义格式
        /// YY-MM-DD hh:mm:ss:ffff
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMSFFFF_String(this DateTime dateTime)
        {
            // "ffff" writes four fractional-second digits, i.e. tenths of a millisecond, not
            // milliseconds.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.ffff");
        }

        /// <summary>
        /// 日期转换为自定义格式 YYYY-MM-DD
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMD_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 日期转换为自定义格式 YYYY
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_Y_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy");
        }

        /// <summary>
        /// 日期转换为自定义格式 YYYYMMDD
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDXie_String(this DateTime dateTime)
        {
            // The digits come with no separators, which suits file names and keys that sort in
            // date order.
            return dateTime.ToString("yyyyMMdd");
        }

        /// <summary>
        /// 日期转换为自定义格式 HH:mm:ss
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss");
        }


        /// <summary>
        /// 日期转换为自定义格式 MM-dd HH:mm:ss
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 日期转换为自定义格式 MM-dd HH:mm
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHM_String(this DateTime dateTime)
        {
            return dateTime.ToString("MM-dd HH:mm");
        }

        /// <summary>
        /// 日期转换为自定义格式 HH:mm
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HM_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm");
        }

        /// <summary>
        /// 字符串转换为int[]
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] ToIntArray(this string text, int length, params char[] separator)
        {
            // Every slot starts at 0, so a text with fewer parts than length leaves the tail at 0.
            int[] array = new int[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = 0;
            }
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // With no separator passed, Split breaks on whitespace.
                    string[] array2 = text.Split(separator);
                    for (int j = 0; j < array2.Length; j++)
                    {
                        // Parts beyond length are ignored, and a part that doesn't parse becomes
                        // -1 through ToInt. For example, "3,x" with length 3 and ',' gives [3, -1,
                        // 0].
                        if (array.Length > j)
                        {
                            array[j] = array2[j].ToInt();
                        }
                    }
                }
            }
            catch
            {
            }
            return array;
        }

        /// <summary>
        /// 判断字符串是否为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmpty(this string s)
        {
            // Trim makes whitespace-only text count as empty, and null counts as empty through
            // ToObjectString.
            return s.ToObjectString().Trim().Length == 0;
        }

        /// <summary>
        /// 判断字符串是否不为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNotEmpty(this string s)
        {
            // There is no Trim here, so a whitespace-only string is reported as not empty by this
            // method and as empty by IsEmpty.
            return s.ToObjectString().Length > 0;
        }

        /// <summary>
        /// 对象转换为DateTime类型（转换失败返回最小值）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(this object s)
        {
            try
            {
                DateTime dt = DateTime.MinValue;
                // Every "T" in the text is removed, not only the one between date and time, so the
                // date and time parts end up next to each other.
                bool isT = s.ToObjectString().Contains("T");
                if (isT)
                {
                    s = s.ToObjectString().Replace("T", "");
                }
                if (DateTime.TryParse(s.ToObjectString(), out dt))
                {
                    return dt;
                }
                else
                {
                    // Reached only when TryParse fails. A string that fails there throws again
                    // here, so in practice this step lands in the catch below.
                    return Convert.ToDateTime(s);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the value and its runtime type, and the caller gets
                // DateTime.MinValue as the marker for "no date". A null s would make GetType throw
                // inside this catch.
                ErrorLog.AddErrorLog(ex, string.Format("日期类型转换出现异常，源数据类型：{0},源数据{1}。", s, s.GetType().FullName));
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 对象转换为long类型（转换失败返回-1）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLong(this object s)
        {
            try
            {
                long val = -1;
                // TryParse does not throw on bad text, so -1 comes from this branch. The catch
                // covers only unexpected failures such as a throwing ToString.
                if (long.TryParse(s.ToObjectString(), out val))
                {
                    return val;
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 对象转换为long类型（转换失败返回0）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLongZero(this object s)
        {
            try
            {
                long val = 0;
                // Same flow as ToLong with 0 as the failure value, so it can't be told apart from
                // a real 0.
                if (long.TryParse(s.ToObjectString(), out val))
                {
                    return val;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 泛型类通过模板创建对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T CreateNewObject<T>(this T t) where T : class,new()
        {
            var res = new T();
            try
            {
                // The runtime type of t is used, so the properties of a subclass instance are read
                // even though the copy is created as T.
                var type = t.GetType();

                foreach (var item in type.GetProperties())
                {
                    //获取属性值
                    var value = item.GetValue(t, null);
                    // Read-only properties are skipped. Reference-typed values are assigned, not
                    // cloned, so the copy shares nested objects with t.
                    if (item.CanWrite)
                    {
                        item.SetValue(res, value, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown to the caller rather than turned into a fallback value,
                // unlike most helpers here.
                throw ex;
            }
            return res;
        }


        /// <summary>
        /// 判断字符串是否为数字
        /// </summary>
        /// <param name="strnum"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumber(this string strnum)
        {
            bool isEnum = false;
            try
            {
                if (!string.IsNullOrEmpty(strnum))
                {
                    // Only unsigned whole numbers match, so "-5" and "1.5" are false. \d also
                    // accepts non-ASCII Unicode digits, and "$" allows a single trailing "\n".
                    isEnum = new Regex(@"^\d+$").IsMatch(strnum);
                }
                else
                {
                    isEnum = false;
                }
            }
            catch
           {

            }
            return isEnum;
        }

        #region lambda运算方法
        /// <summary>
        /// 拼接语句Lambda|
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // expression2 is not rewritten. It is wrapped in an invocation that is fed
            // expression1's parameters, so both sides read the same argument in the combined
            // lambda.
            InvocationExpression right = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.Or is the non-short-circuit operator, so both sides are evaluated. For
            // example, x => x.A > 1 combined with x => x.B gives x => (x.A > 1) | Invoke(e2, x).
            return Expression.Lambda<Func<T, bool>>(Expression.Or(expression1.Body, right), expression1.Parameters);
        }

        /// <summary>
        /// 拼接语句Lambda&
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            InvocationExpression right = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Built the same way as Or, with the non-short-circuit And. The result keeps
            // expression1's parameter list.
            return Expression.Lambda<Func<T, bool>>(Expression.And(expression1.Body, right), expression1.Parameters);
        }
        #endregion

        /// <summary>
        /// 序列化对象为小写的Json格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerJsonString<T>(this T t) where T : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = new LowerContractResolver();
            return JsonConvert.SerializeObject(t, settings);
        }

        /// <summary>
        /// 序列化对象为驼峰的Json格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCamelCaseJsonString<T>(this T t) where T : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Property names and dictionary keys are written in camelCase, and values are left as
            // they are.
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            return JsonConvert.SerializeObject(t, settings);
        }

        /// <summary>
        /// 使用默认方式序列化对象为Json格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJsonStrWithDeraultWay<T>(this T t) where T : class
        {
            return JsonConvert.SerializeObject(t);
        }

        /// <summary>
        /// 截取Html中的<!--<body style="background:#000"> Hid -->
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<string, string> FetchHtmlHiddenContent(this string html)
        {
            try
            {
                // The background value must sit in double quotes, and the comment must start right
                // after the body tag's ">" with nothing between them.
                string Pattern = @"<body\s+style=""background:([^""]+)""><\!--(.*?)-->";

                Regex reg = new Regex(Pattern);
                // Unlike RemoveHtmlHiddenContent, this match is case-sensitive. "." does not cross
                // line breaks, so a comment that spans lines is not found.
                MatchCollection matches = reg.Matches(html);

                if (matches != null && matches.Count > 0)
                {
                    // Only the first match is read. Group 1 is the background value and group 2 is
                    // the comment text, so <body style="background:#000"><!--abc--> gives ("#000",
                    // "abc").
                    string str1 = matches[0].Groups[1].Value;
                    string str2 = matches[0].Groups[2].Value;

                    return new Tuple<string, string>(str1, str2);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // A null html throws inside Matches, is logged here, and gives null like the
                // no-match case.
                ErrorLog.AddErrorLog(ex, string.Empty);
                return null;
            }
        }

        /// <summary>
        /// 去除Html中的<!--<body style="background:#000"> Hid -->
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveHtmlHiddenContent(this string html)
        {
            try
            {
                // Every match is removed and matching ignores case, so this can remove a block
                // that FetchHtmlHiddenContent would not return.
                html = Regex.Replace(html, @"<body\s+style=""background:([^""]+)""><\!--(.*?)-->", "", RegexOptions.IgnoreCase);
                return html;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, string.Empty);
                return html;
            }
        }

        /// <summary>
        /// QueryString基本格式转为NameValueCollection格式
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NameValueCollection QueryStringConvertToNameValueCollection(this string queryString)
        {
            try
            {
                // ParseQueryString URL-decodes names and values and ignores a leading "?". A null
                // input throws and turns into the null result below.
                NameValueCollection collection = HttpUtility.ParseQueryString(queryString);
                return collection;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// NameValueCollection基本格式转为QueryString格式
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NameValueCollectionConvertToQueryString(this NameValueCollection collection)
        {
            try
            {
                StringBuilder queryStr = new StringBuilder();
                string[] allKeys = collection.AllKeys;
                // Names and values are written without URL encoding. A name shared by several
                // values appears once, with its values joined by commas by the indexer.
                for (int i = 0; i < allKeys.Length; i++)
                {
                    string keyTemp = allKeys[i];
                    // A key-less entry has a null key, which appends nothing, so it comes out as
                    // "=value".
                    queryStr.Append(keyTemp);
                    queryStr.Append('=');
                    queryStr.Append(collection[keyTemp]);
                    queryStr.Append('&');
                }
                bool hasContent = queryStr.Length > 0;
                if (hasContent)
                {
                    // Removes the trailing "&" after the last pair, so {a:1, b:2} gives "a=1&b=2".
                    // An empty collection gives "".
                    queryStr.Length = queryStr.Length - 1;
                }
                return queryStr.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 将DataTable转成markdown
        /// </summary>
        /// <param name="dataTable">数据源</param>
        /// <returns>markdown文本</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToMarkdownTable(this DataTable dataTable)
        {
            try
            {
                if (dataTable == null || dataTable.Columns.Count == 0) return string.Empty;

                var sb = new StringBuilder();
                // The header row and the "---" separator row must both have one cell per column,
                // or Markdown renderers won't read the text as a table.
                sb.AppendLine("| " + string.Join(" | ", dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) + " |");
                sb.AppendLine("|" + string.Join("|", dataTable.Columns.Cast<DataColumn>().Select(c => "---")) + "|");

                foreach (DataRow row in dataTable.Rows)
                {
                    IEnumerable<string> values = row.ItemArray.Select(field =>
                    {
                        // Null and DBNull cells become "". The backslash doubling runs twice, so
                        // each "\" in a value turns into four.
                        return field?.ToString().Replace("\\", "\\\\").Replace("\\", "\\\\") ?? string.Empty;
                    });
                    sb.AppendLine("| " + string.Join(" | ", values) + " |");
                }
                return sb.ToString();
            }
            catch (Exception err)
            {
                // On failure the caller gets this error text as the return value, not an
                // exception, so it can reach output that expects a table.
                return "生成markdown出现异常，错误" + err.ToString();
            }
        }
    }
}
