/*
 * Extension and helper methods that convert strings and objects into typed values, JSON, XML and
 * composed expression predicates, and most of them catch exceptions and return a fallback instead
 * of throwing. The converters build on ToObjectString, which turns null into "", so a null input
 * and unreadable text reach the same parse failure and the same fallback. The JSON serializers
 * differ only in contract resolver, and LowerContractResolver lowercases every resolved property
 * name. The XML helpers serialize using the runtime type and deserialize with DTD processing
 * prohibited. No state is shared between calls, so they can run in any order.
 */
namespace ZalneZo.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Linq.Expressions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Reflection;
    using System.Web;
    using Newtonsoft.Json.Serialization;
    using System.Runtime.CompilerServices;

    public static class BelnoRix
    {
        #region 字符串扩展

        /// <summary>
        /// url Decode
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlDecode(this string sourceStr)
        {
            try
            {
                // HttpUtility.UrlDecode turns "%20" and "+" into a space; if it throws, the input
                // comes back unchanged.
                return HttpUtility.UrlDecode(sourceStr);
            }
            catch
            {
                return sourceStr;
            }
        }

        /// <summary>
        /// url Encode
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlEncode(this string sourceStr)
        {
            try
            {
                // HttpUtility.UrlEncode writes a space as "+", so "a b" becomes "a+b"; if it
                // throws, the input comes back unchanged.
                return HttpUtility.UrlEncode(sourceStr);
            }
            catch
            {
                return sourceStr;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject ToJObject(this string str, bool isNewJObject = false)
        {
            try
            {
                // Parse throws on malformed text and on valid JSON that is not an object, such as
                // "[1]"; isNewJObject then chooses between an empty object and null.
                return JObject.Parse(str);
            }
            catch
            {
                if (isNewJObject) return new JObject();
                else return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray ToJArray(this string str, bool isNewJArray = false)
        {
            try
            {
                // Text that is valid JSON but not an array, such as "{}", also lands in the catch.
                return JArray.Parse(str);
            }
            catch
            {
                if (isNewJArray) return new JArray();
                else return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetArrayValue<T>(this T[] list, int index)
        {
            T t = default(T);
            try
            {
                // An index outside the array returns default(T): for a length-3 array, index 3 or
                // -1 gives null or 0; a null array throws on Length, and the empty catch also
                // returns default.
                if (index >= 0 && index < list.Length)
                {
                    t = list[index];
                }
            }
            catch { }
            return t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveHtmlTag(this string msg)
        {
            try
            {
                // Script, style and comment blocks are removed with their contents before the
                // generic tag passes, which would strip only the tags and keep the inner text;
                // without RegexOptions.Singleline "." does not match a newline, so a block is
                // matched only when it sits on one line.
                msg = Regex.Replace(msg, "<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<style[^>]*?>.*?</style>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<!--.*?-->", "", RegexOptions.IgnoreCase);
                // Only named entities made of letters are removed, e.g. "&nbsp;" or "&amp;".
                // Numeric ones such as "&#160;" stay as they are.
                msg = Regex.Replace(msg, "&([a-z]|[A-Z])+;", string.Empty, RegexOptions.IgnoreCase);

                msg = Regex.Replace(msg, "</div>", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "</DIV>", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<br>", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<br />", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<BR>", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<BR />", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<p>", Environment.NewLine, RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<P>", Environment.NewLine, RegexOptions.IgnoreCase);
                // Covers remaining br forms such as "<br/>" or "<br class=x>": "<", optional "//"
                // runs, "br", then the shortest run up to ">".
                msg = Regex.Replace(msg, "<(//)*?br.*?>", Environment.NewLine, RegexOptions.IgnoreCase);

                // Three passes strip what is left: tags that start with a letter and hold no inner
                // angle bracket, then any closing tag, then any other "<...>" such as "<!DOCTYPE
                // html>"; "<b>hi</b>" ends as "hi".
                msg = Regex.Replace(msg, "</?[a-z][^<>]*>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "</[^>]*?>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, "<[^>]*?>", "", RegexOptions.IgnoreCase);
            }
            catch { }
            // msg is reassigned after each step, so if a step throws the partly stripped text is
            // returned; a null msg makes Regex.Replace throw and null comes back.
            return msg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this List<T> list, string key)
        {
            try
            {
                // string.Join calls ToString on each element, and a null element adds nothing; a
                // List argument binds to this overload rather than the IEnumerable one, and a null
                // list ends in the catch with "".
                return string.Join(key, list);
            }
            catch
            {
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this IEnumerable<T> list, string key)
        {
            try
            {
                return string.Join(key, list);
            }
            catch
            {
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToListString<T>(this T[] list, string key)
        {
            try
            {
                return string.Join(key, list);
            }
            catch
            {
                return "";
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToObjectString(this object s)
        {
            // The base of the converters below: null gives "", and a ToString that throws also
            // gives "".
            try { return s == null ? "" : s.ToString(); }
            catch { return ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this object s)
        {
            // A failed parse returns -1, so a real -1 cannot be told apart from failure; ToIntZero
            // uses 0 instead. int.Parse accepts " 7 " but rejects "12.5" and "".
            try { return int.Parse(s.ToObjectString()); }
            catch { return -1; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToIntZero(this object s)
        {
            try { return int.Parse(s.ToObjectString()); }
            catch { return 0; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToBool(this object s)
        {
            try
            {
                // Compares a lowercased string, so "True", "TRUE" and "1" give true, while "yes",
                // "2", "" and null give false.
                string boolStr = s.ToObjectString().ToLower();
                return boolStr == "true" || boolStr == "1";
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this object obj)
        {
            // double.Parse uses the current culture, so whether "1.5" parses depends on its
            // decimal separator; a failure returns -1.
            try { return double.Parse(obj.ToObjectString()); }
            catch { return -1; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal ToDecimal(this object obj)
        {
            try { return decimal.Parse(obj.ToObjectString()); }
            catch { return -1; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMS_String(this DateTime dateTime)
        {
            // HH is the 24-hour clock, so 2:05:09 PM prints "14:05:09"; ":" in a custom format is
            // the culture's time separator, not a fixed colon.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDHMSFFFF_String(this DateTime dateTime)
        {
            // ffff adds four fractional-second digits, such as ".1234".
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.ffff");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMD_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_Y_String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_YMDXie_String(this DateTime dateTime)
        {
            // "/" in a custom format is the culture's date separator, so this prints slashes only
            // when the current culture uses them.
            return dateTime.ToString("yyyy/MM/dd");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHMS_String(this DateTime dateTime)
        {
            return dateTime.ToString("MM-dd HH:mm:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_MDHM_String(this DateTime dateTime)
        {
            // The two non-ASCII characters are copied literally, so March 7 at 09:05 prints "03" +
            // char + "07" + char + "09:05".
            return dateTime.ToString("MM月dd日HH:mm");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToDateTimeFormat_HM_String(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmpty(this string s)
        {
            // Null, "" and whitespace-only strings all count as empty; IsNotEmpty is the exact
            // negation.
            return s.ToObjectString().Trim().Length == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNotEmpty(this string s)
        {
            return s.ToObjectString().Trim().Length > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(this object s)
        {
            try
            {
                DateTime _tempTime = DateTime.MinValue;
                // On failure TryParse sets the out value to DateTime.MinValue, so null or
                // unparseable input returns MinValue.
                DateTime.TryParse(s.ToObjectString(), out _tempTime);
                return _tempTime;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLong(this object s)
        {
            try
            {
                long _l = -1;
                // TryParse sets the out value to 0 when parsing fails, overwriting the -1 above,
                // so "abc" and null return 0 here; -1 comes back only if something throws.
                long.TryParse(s.ToObjectString(), out _l);
                return _l;
            }
            catch
            {
                return -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ToLongZero(this object s)
        {
            try
            {
                long _l = 0;
                long.TryParse(s.ToObjectString(), out _l);
                return _l;
            }
            catch
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T CreateNewObject<T>(this T t) where T : class, new()
        {
            // Makes a shallow copy: each public instance property of t's runtime type is read, and
            // each writable one is set on a new T, so reference-typed values are shared between
            // the copies.
            var newObj = new T();
            try
            {
                // A null t throws here; if t's runtime type derives from T, a property declared
                // only on the derived type makes SetValue throw, and the catch rethrows.
                Type type = t.GetType();
                // 获得属性
                PropertyInfo[] propertys = type.GetProperties();
                foreach (var item in propertys)
                {
                    object vValue = item.GetValue(t, null);
                    if (item.CanWrite)
                    {
                        item.SetValue(newObj, vValue, null);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return newObj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumber(this string strnum)
        {
            bool result = false;
            if (string.IsNullOrEmpty(strnum))
            {
                result = false;
            }
            else
            {
                // Needs one or more digits and nothing else, so "007" passes while "-1", "1.0" and
                // " 1" fail; \d also matches non-ASCII digits after the first character, and "$"
                // allows one trailing newline, so "12\n" passes.
                result = new Regex(@"^[0-9]\d*$").IsMatch(strnum);
            }
            return result;
        }

        #endregion

        #region 表达式树扩展

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> Or<T>(
            this Expression<Func<T, bool>> expression1,
            Expression<Func<T, bool>> expression2)
        {
            // Rebinds expression2 by invoking it with expression1's parameters, so both bodies
            // share one parameter: x => x.A > 1 with x => x.B gives x => (x.A > 1) | Invoke(e2,
            // x).
            var invokedExpr = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.Or(expression1.Body, invokedExpr), expression1.Parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression<Func<T, bool>> And<T>(
            this Expression<Func<T, bool>> expression1,
            Expression<Func<T, bool>> expression2)
        {
            // Expression.And does not short-circuit, so once compiled the second predicate runs
            // even when the first is false, e.g. after a null check that fails.
            var invokedExpr = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.And(expression1.Body, invokedExpr), expression1.Parameters);
        }

        #endregion

        #region Json序列化

        /// <summary>
        /// 将指定,对象序列化成小写的JSON字符串格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerJsonString<T>(this T t) where T : class
        {
            // A new resolver is built on each call; a property "UserName" is written as
            // "username".
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new LowerContractResolver(),
            };
            return JsonConvert.SerializeObject(t, settings);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCamelCaseJsonString<T>(this T t) where T : class
        {
            // A property "UserName" is written as "userName".
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            return JsonConvert.SerializeObject(t, settings);
        }

        /// <summary>
        /// 将指定,对象序列化成JSON字符串格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJsonStrWithDeraultWay<T>(this T t) where T : class
        {
            // Default settings keep property names exactly as declared.
            return JsonConvert.SerializeObject(t);
        }

        #endregion
    }

    /// <summary>
    /// 小写转换合同
    /// </summary>
    public class LowerContractResolver : DefaultContractResolver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ResolvePropertyName(string propertyName)
        {
            // ToLower uses the current culture.
            return propertyName.ToLower();
        }
    }

    /// <summary>
    /// xml序列化 
    /// </summary>
    public static class XmlSerializeHelper
    {
        /// <summary>
        /// xml序列化 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string XmlSerialize<T>(T obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                Type t = obj.GetType();
                // The serializer is built from the runtime type, so a derived object passed as its
                // base T is serialized as the derived type; a null obj throws, and nothing here
                // catches it. Writing to a StringWriter gives an XML declaration with encoding
                // utf-16.
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(sw, obj);
                sw.Close();
                // StringWriter keeps its buffer after Close, so ToString still returns the written
                // XML.
                return sw.ToString();
            }
        }

        /// <summary>
        /// xml反序列化
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DESerializer<T>(string strXML) where T : class
        {
            try
            {
                using (StringReader sr = new StringReader(strXML))
                {
                    // A document that contains a DOCTYPE throws and ends as null, and a null
                    // resolver keeps external resources from being loaded.
                    XmlReaderSettings readerSettings = new XmlReaderSettings
                    {
                        DtdProcessing = DtdProcessing.Prohibit,
                        XmlResolver = null
                    };
                    using (XmlReader reader = XmlReader.Create(sr, readerSettings))
                    {
                        XmlSerializer xmldes = new XmlSerializer(typeof(T));
                        // "as T" yields null on a type mismatch, and the catch also returns null
                        // for malformed XML, a root element that doesn't match T, or a null
                        // strXML, so null does not tell the causes apart.
                        return xmldes.Deserialize(reader) as T;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
