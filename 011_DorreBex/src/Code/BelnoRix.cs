/*
 * Static extension helpers for strings, objects, arrays, dates, LINQ expressions and JSON. Most of
 * them wrap a library call in a try/catch so that a failure returns a fixed fallback value instead
 * of throwing. ToObjectString is the shared first step of the conversion helpers: it maps null to
 * an empty string, and that empty string then fails to parse and lands in each helper's fallback.
 * The JSON writers differ only in the contract resolver they hand to Json.NET, with
 * LowerContractResolver supplying the all-lowercase naming. No state is shared between calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Serialization;
namespace DorreBex.Code
{
    /// <summary>
    /// DALDELIO 框架封装的扩展类
    /// </summary>
    public static class BelnoRix
    {
        /// <summary>
        /// Key of the messages that EllaTec sends to this window (frmMain.WndProc): the key that AppSendParaUtil
        /// encodes this program's own messages with.
        /// </summary>
        public const string ItdoDC = "DorreBex";

        /// <summary>
        /// URL这编码
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlDecode(this string sourceStr)
        {
            // UrlDecode turns %xx escapes and '+' back into characters, e.g. "a%20b+c" becomes "a
            // b c"; if the call throws, the input is handed back unchanged.
            try { return HttpUtility.UrlDecode(sourceStr); }
            catch { return sourceStr; }
        }

        /// <summary>
        /// URL编码
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlEncode(this string sourceStr)
        {
            // UrlEncode writes spaces as '+' and reserved characters as %xx escapes, e.g. "a b&c"
            // becomes "a+b%26c"; if the call throws, the original text is returned.
            try { return HttpUtility.UrlEncode(sourceStr); }
            catch { return sourceStr; }
        }

        /// <summary>
        /// 返回 JObject
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isNewJObject">是否创建一个 空 的JObject</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject ToJObject(this string str, bool isNewJObject = false)
        {
            // JObject.Parse throws on malformed text, on null, and on valid JSON whose top-level
            // value is not an object, such as "[1,2]"; every such case ends in the catch below.
            try { return JObject.Parse(str); }
            catch
            {
                // The flag lets a caller receive an empty object it can query without a null
                // check, instead of null.
                if (isNewJObject) { return new JObject(); }
                return null;
            }
        }

        /// <summary>
        /// 返回 JArray
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray ToJArray(this string str, bool isNewJArray = false)
        {
            // Mirrors ToJObject: JArray.Parse rejects text whose top-level value is an object, so
            // "{}" also ends in the catch.
            try { return JArray.Parse(str); }
            catch
            {
                if (isNewJArray) { return new JArray(); }
                return null;
            }
        }

        /// <summary>
        /// 获取数组指定角标 下标如果越界 则返回数组对象类型的默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetArrayValue<T>(this T[] list, int index)
        {
            // default(T) is the fallback: 0 for int, null for reference types.
            T result = default(T);
            try
            {
                // Bounds are checked first, so an out-of-range index returns the default instead
                // of throwing, e.g. new[]{5,6} at index 2 or -1 gives 0; a null array throws
                // inside the try and also yields the default.
                if (index >= 0 && index < list.Length)
                {
                    result = list[index];
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// 去掉字符串中的html 标记
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveHtmlTag(this string msg)
        {
            // The replacements run in order on the reassigned msg, so if one throws, the catch
            // returns whatever the earlier passes already produced; null input throws on the first
            // pass and comes back as null.
            try
            {
                msg = Regex.Replace(msg, @"(?<=<(?<Tag>[^>""/]+)(\w+=(""[^""]*""|[^>]*)\s*)*)\s+(?=(\w+=(""[^""]*""|[^>]*)\s*)+>)", string.Empty, RegexOptions.IgnoreCase);
                // Script blocks are removed together with their content before the generic tag
                // pattern on the next line, which would otherwise strip only the tags and leave
                // the script text behind.
                msg = Regex.Replace(msg, @"(?is)<script.*?>.*?</script>", "", RegexOptions.IgnoreCase);
                // (?is) lets a tag span lines and the lazy .+? removes each <...> separately, so
                // "<p>Hello <b>World</b></p>" becomes "Hello World".
                msg = Regex.Replace(msg, @"(?is)<.+?>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<(.+?)/>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"(?is)<\/?(div|span|p|img|h1|h2|h3|h4|h5|h6|strong|em|b|i|iframe|font|br).*?>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<([^>]*)>", "", RegexOptions.IgnoreCase);
                // Deletes every whitespace character and each &nbsp;, so the words of the text are
                // joined: "Hello World" becomes "HelloWorld", and the result keeps no spaces.
                msg = Regex.Replace(msg, "(\\e*)|(\\n*)|(\\t*)|(\\r*)|(\\s*)|(&nbsp;)", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"\s+", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<\/?.+?\/?>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<(script).*?</script>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<(style|script|iframe) [^>]*?>.*?</\1>", "", RegexOptions.IgnoreCase);
                // The last pass also drops entities with two to six characters between '&' and
                // ';', e.g. "a&amp;b" becomes "ab".
                msg = Regex.Replace(msg, @"(?s)<[^>]*?>|&.{2,6};|\s", "", RegexOptions.IgnoreCase);
            }
            catch { }
            return msg;
        }

        /// <summary>
        /// 类别表链接成字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this List<T> list, string key)
        {
            // Each element is written with its ToString and separated by key, e.g. {1,2,3} with
            // "," gives "1,2,3", and null elements appear as empty text; a null list throws and
            // yields "". A List<T> argument binds to this overload rather than the IEnumerable
            // one.
            try { return string.Join(key, list); }
            catch { return ""; }
        }

        /// <summary>
        /// IEnumerab 链接成字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this IEnumerable<T> list, string key)
        {
            // Gives the same result as the List overload; a lazy sequence is enumerated here, so
            // an exception raised while enumerating also yields "".
            try { return string.Join(key, list); }
            catch { return ""; }
        }

        /// <summary>
        /// T[] 链接成字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this T[] list, string key)
        {
            // An empty array gives "", and a null array is caught and also gives "".
            try { return string.Join(key, list); }
            catch { return ""; }
        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToObjectString(this object s)
        {
            // Null becomes "", so the parsing helpers receive text even for null input, and that
            // empty text fails to parse into their fallback; an exception thrown by an overridden
            // ToString also yields "".
            try { return (s == null ? "" : s.ToString()); }
            catch { return ""; }
        }

        /// <summary>
        /// 字符串转换为int 失败 返回 -1
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this object s)
        {
            // int.Parse uses the current culture and rejects fractional text, so "12.5" or "abc"
            // gives -1; an input of "-1" returns the same value, so -1 alone does not prove a
            // failure.
            try { return int.Parse(s.ToObjectString()); }
            catch { return -1; }
        }

        /// <summary>
        /// 字符串转换为 int 失败 返回 0
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToIntZero(this object s)
        {
            // Same parse as ToInt but with 0 as the fallback, e.g. null becomes "" and then 0;
            // values beyond the int range throw OverflowException and also give 0.
            try { return int.Parse(s.ToObjectString()); }
            catch { return 0; }
        }

        /// <summary>
        /// 字符串转换为 bool 失败 返回 false
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToBool(this object s)
        {
            try
            {
                // Only "true" in any letter case, or "1", counts as true; "yes", "0", " true" with
                // a leading space, and null (which becomes "") all give false.
                string message = s.ToObjectString().ToLower();
                return message == "true" || message == "1";
            }
            catch { return false; }
        }

        /// <summary>
        /// 字符串转换为 double 失败 返回 -1
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this object obj)
        {
            try
            {
                // double.Parse reads the text with the current culture's number format; anything
                // it rejects, including the "" produced from null, gives -1.
                return double.Parse(obj.ToObjectString());
            }
            catch { return -1; }
        }

        /// <summary>
        ///  字符串转换为 decimal 失败返回 Decimal.MinusOne
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal ToDecimal(this object obj)
        {
            try
            {
                return decimal.Parse(obj.ToObjectString()); ;
            }
            catch { return decimal.MinusOne; }
        }

        /// <summary>
        /// 返回时间格式化 yyyy-MM-dd HH:mm:ss 
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMS_String(this DateTime dateTime)
        {
            // HH is the 24-hour clock, so half past two in the afternoon shows as 14:30:00; ':' in
            // a custom pattern is the culture's time separator rather than a literal, while '-' is
            // literal.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 返回时间格式化   yyyy-MM-dd HH:mm:ss.ffff
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMSFFFF_String(this DateTime dateTime)
        {
            // ffff writes four fractional-second digits (ten-thousandths of a second), truncated
            // rather than rounded.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.ffff");
        }

        /// <summary>
        /// 返回时间格式化   yyyy-MM-dd
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMD_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 返回时间格式化   yyyy
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_Y_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy");
        }

        /// <summary>
        /// 返回时间格式化   yyyyMMdd
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDXie_String(this DateTime dateTime)
        {
            // Gives eight digits with no separators, so these strings sort in date order when
            // compared as plain text.
            return dateTime.ToString("yyyyMMdd");
        }
        /// <summary>
        /// 返回时间格式化   HH:mm:ss
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 返回时间格式化    MM-dd HH:mm:ss
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 返回时间格式化    MM-dd HH:mm 
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHM_String(this DateTime dateTime)
        {
            return dateTime.ToString("MM-dd HH:mm");
        }

        /// <summary>
        ///  返回时间格式化    HH:mm
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HM_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm");
        }

        /// <summary>
        /// 字符串是否为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmpty(this string s) { return s.ToObjectString().Trim().Length == 0; }

        /// <summary>
        /// 字符串是否不为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNotEmpty(this string s) { return s.ToObjectString().Length > 0; }

        /// <summary>
        /// Uses DateTime.TryParse under the current culture; when parsing fails, TryParse sets the
        /// out value to DateTime.MinValue, which callers can test for as the failure marker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(this object s)
        {
            try
            {
                DateTime dateTime = DateTime.MinValue;
                DateTime.TryParse(s.ToObjectString(), out dateTime);
                return dateTime;
            }
            catch { return DateTime.MinValue; }
        }

        /// <summary>
        /// Returns -1 when the text is not a whole number within the long range, e.g.
        /// "9223372036854775808", one past long.MaxValue; a parsed "-1" cannot be told apart from a
        /// failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLong(this object s)
        {
            try
            {
                long number = -1;
                if (!long.TryParse(s.ToObjectString(), out number)) return -1;
                return number;
            }
            catch { return -1; }
        }

        /// <summary>
        /// 字符串转换为 long 失败 返回 0
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLongZero(this object s)
        {
            try
            {
                long number = 0;
                // TryParse writes 0 into number when it fails, so the result is 0 without the
                // return value being checked.
                long.TryParse(s.ToObjectString(), out number);
                return number;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 创建一个新对象 数据复制
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T CreateNewObject<T>(this T t) where T : class, new()
        {
            // Makes a shallow copy: public property values are read from t and written into a
            // fresh T, so reference-type values such as lists end up shared by both objects.
            T result = new T();
            try
            {
                // The property list comes from the runtime type of t, not from T.
                Type type = t.GetType();
                PropertyInfo[] propertylist = type.GetProperties();
                // A property without a setter, or an indexer, throws during this loop; the catch
                // rethrows it, so the caller gets the exception instead of a half-copied object.
                foreach (PropertyInfo item in propertylist)
                {
                    object objsec = item.GetValue(t, null);
                    item.SetValue(result, objsec, null);
                }
            }
            catch (Exception ext) { throw ext; }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsNumber(this String strnum)
        {
            // Null and "" are rejected before the regex is tried.
            if (String.IsNullOrEmpty(strnum))
                return false;
            // The pattern is an optional sign, digits, at most one '.', then more digits; every
            // part is optional, so "+", "." and "-." also match, while "1e5", "1,000" and " 12" do
            // not.
            return new Regex(@"^[+-]?\d*[.]?\d*$").IsMatch(strnum);
        }

        /// <summary>
        /// 扩展表达式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // expression2 is not merged into the body; it is wrapped in an Invoke node that
            // receives expression1's parameter, so x => x.A > 1 combined with y => y.B < 2 yields
            // x => (x.A > 1) | Invoke(y => y.B < 2, x).
            InvocationExpression invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.Or on bool operands is the non-short-circuit |, so a compiled result
            // evaluates both sides every time.
            return Expression.Lambda<Func<T, bool>>(Expression.Or(expression1.Body, invokedExpression), expression1.Parameters);
        }

        /// <summary>
        /// 扩展表达式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // Uses the same Invoke wrapping as Or, and the combined lambda takes the parameters of
            // expression1.
            InvocationExpression invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.And is the non-short-circuit &, so the right side runs even when the left
            // is false, and a null check on the left does not guard it.
            return Expression.Lambda<Func<T, bool>>(Expression.And(expression1.Body, invokedExpression), expression1.Parameters);
        }

        /// <summary>
        /// 返回 全是小写 JSON 字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerJsonString<T>(this T t) where T : class
        {
            // LowerContractResolver lower-cases every property name, e.g. UserName is written as
            // "username"; two properties that differ only in letter case map to the same JSON
            // name.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new LowerContractResolver()
            };
            return JsonConvert.SerializeObject(t, jsonSerializerSettings);
        }

        /// <summary>
        /// 返回 小写开头的 JSON 字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCamelCaseJsonString<T>(this T t) where T : class
        {
            // CamelCasePropertyNamesContractResolver lower-cases only the leading capitals, e.g.
            // UserName becomes "userName"; dictionary keys are camel-cased as well.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            return JsonConvert.SerializeObject(t, jsonSerializerSettings);
        }

        /// <summary>
        /// 返回系统 默认大小写
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJsonStrWithDeraultWay<T>(this T t) where T : class
        {
            // With no settings, names are written as declared, e.g. UserName stays "UserName".
            return JsonConvert.SerializeObject(t);
        }
    }

    /// <summary>
    /// 字符串转小写
    /// </summary>
    public class LowerContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Json.NET calls this for each property name while building a contract; ToLower applies
        /// the current culture's casing rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ResolvePropertyName(string propertyName)
        {
            return propertyName.ToLower();
        }
    }
}
