/*
 * Static helpers that turn loosely typed values into typed ones. Strings, boxed objects and
 * database cells become numbers, dates, flags and IPv4 integers, and DataTable rows become entity
 * objects and back. Most scalar converters first pass the value through ToObjectString, so null
 * becomes an empty string. Parse failures are caught and replaced by a fixed fallback or a
 * caller-supplied one, so an error does not reach the caller. The row and table mappers match
 * public property names to column names by reflection and skip any property whose assignment
 * fails. The binary helpers wrap BinaryFormatter for in-memory round trips.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web;

namespace ObdaNor
{
    /// <summary>
    /// 转换类
    /// </summary>
    public class ConvertTo
    {
        /// <summary>
        /// 将一个表示IPv4的字符串转成整数
        /// </summary>
        /// <param name="strIp"></param>
        /// <returns></returns>
        public static long IpToLong(string strIp)
        {
            // Finds the three dots one after another and parses the four segments between them.
            // Each segment is then shifted into its byte position, highest first.
            var n = new long[4];
            //第二个点的位置
            int dot1 = 0;
            //第三个点的位置
            int dot2 = 0;
            //第一个点的位置
            int lastIndex = strIp.IndexOf(".");
            // Nothing here is caught. A string with fewer than three dots makes IndexOf return -1,
            // and Substring then throws. A non-numeric segment makes Convert.ToInt64 throw.
            n[0] = Convert.ToInt64(strIp.Substring(0, lastIndex));
            dot1 = strIp.IndexOf(".", lastIndex + 1);
            n[1] = Convert.ToInt64(strIp.Substring((lastIndex + 1), dot1 - lastIndex - 1));
            dot2 = strIp.IndexOf(".", dot1 + 1);
            n[2] = Convert.ToInt64(strIp.Substring((dot1 + 1), dot2 - dot1 - 1));
            n[3] = Convert.ToInt64(strIp.Substring(dot2 + 1));
            long rtnVal = (long)((n[0] << 24) + (n[1] << 16) + (n[2] << 8) + n[3]);
            return rtnVal;
        }
        /// <summary>
        /// 将集合转换成字符串
        /// </summary>
        /// <param name="list">需要转换的集合对象</param>
        /// <param name="sparator">分隔符</param>
        /// <returns>字符串</returns>
        public static string ListToString(List<string> list, string sparator = ",")
        {
            // Both a null list and an empty list give an empty string, not null.
            if (list == null || list.Count<1)
            {
                return string.Empty;
            }
            var result = "";
            // The first item goes in bare and every later item is prefixed with the separator, so
            // ["a","b","c"] with "," becomes "a,b,c" with no trailing separator.
            for (var i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    result = list[i];
                }
                else
                {
                    result = result + sparator + list[i];

                }
            }
            return result;
        }
        /// <summary>
        /// 数组转为集合对象
        /// </summary>
        /// <param name="Array">数组</param>
        /// <returns>集合</returns>
        public static List<string> ArrayToList(string[] Array)
        {
            var list = new List<string>();
            // A null array throws NullReferenceException here. An empty array gives an empty list.
            if (Array.Length > 0)
            {
                list.AddRange(Array);
            }
            return list;
        }
        /// <summary>
        /// 对象转换为字符型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToObjectString(object obj)
        {
            // DBNull.Value.ToString() is an empty string, so database nulls and real nulls both
            // end up as "". The empty-input checks elsewhere rely on that.
            return obj == null ? string.Empty : obj.ToString();
        }
        /// <summary> 
        /// 将对象转换为Int32类型
        /// </summary> 
        /// <param name="obj">要转换的字符串</param> 
        /// <returns>转换后的int类型结果</returns> 
        public static int ToInt(object obj)
        {
            int result;
            try
            {
                // Null, DBNull and anything whose ToString is empty short-circuit to -1 without
                // trying to parse.
                if (obj == null || (ToObjectString(obj)) == String.Empty)
                {
                    result = -1;
                }
                else
                {
                    // int.Parse uses the current culture and rejects decimals such as "3.5",
                    // overflow such as "3000000000" and surrounding text. Each of these lands in
                    // the catch below.
                    result = (int.Parse(obj.ToString()));
                }
            }
            catch
            {
                // Because -1 is also the failure value, an input of "-1" and an unparseable input
                // return the same result.
                result = -1;
            }

            return result;
        }

        /// <summary> 
        /// 将对象转换为Int32类型
        /// </summary> 
        /// <param name="obj">要转换的字符串</param> 
        /// <returns>转换后的int类型结果</returns> 
        public static int? ToIntDefNull(object obj)
        {
            try
            {
                // Null becomes "" through ToObjectString, and int.Parse("") throws, so null, empty
                // and bad input all come back as null.
                return int.Parse(ToObjectString(obj));
            }
            catch
            {
                return null;
            }

        }



        /// <summary> 
        /// 将对象转换为Int32类型,转换失败返回指定值
        /// </summary> 
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">转换失败返回值</param> 
        /// <returns>转换后的int类型结果</returns> 
        public static int ToInt(object obj, int returnValue)
        {
            try
            {
                // Here obj is not routed through ToObjectString, so a null obj throws
                // NullReferenceException on ToString(). The catch turns that into returnValue too.
                return (int.Parse(obj.ToString()));
            }
            catch
            {
                return returnValue;
            }
        }
        /// <summary> 
        /// 将对象转换为long类型
        /// </summary> 
        /// <param name="obj">要转换的对象</param> 
        /// <returns>转换后的long类型结果</returns> 
        public static long ToLong(object obj)
        {
            long result;
            try
            {
                // Same rules as ToInt(object), only on the long range, so "3000000000" parses here
                // but fails in ToInt.
                if (obj == null || (ToObjectString(obj)) == String.Empty)
                {
                    result = -1;
                }
                else
                {
                    result = (long.Parse(obj.ToString()));
                }
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary> 
        /// 将对象转换为long类型,异常时返回设置的结果
        /// </summary> 
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">异常时的返回值</param> 
        /// <returns>转换后的long类型结果</returns> 
        public static long ToLong(object obj, long returnValue)
        {
            try
            {
                // A null obj throws on ToString() and is caught, so null also yields returnValue.
                return long.Parse(obj.ToString());
            }
            catch
            {
                return returnValue;
            }
        }

        /// <summary>
        /// 将对象转换为decimal类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <returns>转换后的decimal类型结果</returns>
        public static decimal ToDecimal(object obj)
        {
            try
            {
                // Any failure gives decimal.MinusOne, which is the same -1 sentinel that the other
                // single-argument converters use.
                return (decimal.Parse(ToObjectString(obj)));
            }
            catch
            {
                return decimal.MinusOne;
            }

        }

        /// <summary>
        /// 将对象转换为decimal类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">异常时返回的值</param>
        /// <returns>转换后的decimal类型结果</returns>
        public static decimal ToDecimal(object obj, decimal returnValue)
        {
            try
            {
                return (decimal.Parse(ToObjectString(obj)));
            }
            catch
            {
                return returnValue;
            }
        }

        /// <summary>
        /// 将对象转换为double类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <returns>转换后的double类型结果</returns>
        public static double ToDouble(object obj)
        {
            try
            {
                // Parsing follows the current culture, so whether "1,5" or "1.5" is read as one
                // and a half depends on the thread's culture settings.
                return (double.Parse(ToObjectString(obj)));
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// 将对象转换为double类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">异常时返回的值</param>
        /// <returns>转换后的double类型结果</returns>
        public static double ToDouble(object obj, double returnValue)
        {
            try
            {
                return (double.Parse(ToObjectString(obj)));
            }
            catch
            {
                return returnValue;
            }
        }

        /// <summary>
        /// 将对象转换为float类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <returns>转换后的float类型结果</returns>
        public static float ToFloat(object obj)
        {
            try
            {
                return (float.Parse(ToObjectString(obj)));
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// 将对象转换为float类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">异常时返回的值</param>
        /// <returns>转换后的float类型结果</returns>
        public static float ToFloat(object obj, float returnValue)
        {
            try
            {
                return (float.Parse(ToObjectString(obj)));
            }
            catch
            {
                return returnValue;
            }
        }

        /// <summary>
        /// 将Unix时间戳（秒）转换为DateDime类型
        /// </summary>
        /// <param name="o">要转换的时间戳</param>
        /// <param name="usecurtime">转换失败时是否返回当前时间</param>
        /// <returns>转换后的DateDime类型结果</returns>
        public static DateTime UnixTicksToWindowTime(object o, bool usecurtime = true)
        {
            try
            {
                // The epoch 1970-01-01 is passed through the current time zone's ToLocalTime
                // before the seconds are added, so the result is expressed in local time.
                System.TimeZone st = System.TimeZone.CurrentTimeZone;

                DateTime dt = st.ToLocalTime(new DateTime(1970, 1, 1));
                // This goes through ToLong, which returns -1 instead of throwing. An unparseable
                // string therefore gives one second before the epoch, not the fallback below.
                return dt.AddSeconds(ConvertTo.ToLong(o.ToString()));
            }
            catch
            {

                // The catch is reached when o is null (o.ToString() throws) or when adding the
                // seconds overflows the DateTime range. usecurtime then picks between now and
                // DateTime.MinValue.
                if (usecurtime)
                {
                    return DateTime.Now;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 将对象转换为DateDime类型
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <returns>转换后的DateDime类型结果</returns>
        public static DateTime ToDateTime(object obj)
        {
            try
            {
                // Null or empty input becomes "" and DateTime.Parse throws, so those cases get
                // DateTime.Now from the catch. Parsing is culture-sensitive.
                var t = DateTime.Parse(ToObjectString(obj));
                if (t >= DateTime.MinValue && DateTime.MaxValue >= t)
                {

                    return t;
                }
                else
                {
                    return (DateTime.Now);
                }
            }
            catch
            {
                // Unparseable input is replaced by the current time, so a caller cannot tell a
                // failed conversion from a genuine timestamp.
                return (DateTime.Now);
            }
        }

        /// <summary>
        ///  将对象可为空转换为日期类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime? ToDateTimeDefNull(object obj)
        {
            try
            {
                // Null, empty or unparseable input gives null from the catch.
                var t = DateTime.Parse(ToObjectString(obj));
                if (t > DateTime.MinValue && DateTime.MaxValue > t)
                {
                    return t;
                }
                else
                {
                    // Uses strict comparisons, so text that parses to exactly DateTime.MinValue or
                    // MaxValue gets DateTime.Now rather than null.
                    return (DateTime.Now);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将对象转换为DateDime类型,异常返回设置的时间
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="returnValue">异常时返回的时间</param>
        /// <returns>转换后的DateDime类型结果</returns>
        public static DateTime ToDateTime(object obj, DateTime returnValue)
        {
            try
            {
                var t = DateTime.Parse(ToObjectString(obj));
                // A value equal to DateTime.MinValue or MaxValue is treated like a failure and
                // gives returnValue.
                if (t > DateTime.MinValue && DateTime.MaxValue > t)
                {
                    return t;
                }
                else
                {
                    return returnValue;
                }
            }
            catch
            {
                return (returnValue);
            }
        }

        /// <summary>
        /// 将bool值转换为BIT类型0/1
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte ToByteByBool(object obj)
        {
            // The value is trimmed first, so whitespace-only input counts as empty and gives 0.
            string value = (string)(ToObjectString(obj)).Trim();
            if (value == string.Empty)
            {
                return 0;
            }
            try
            {
                // Only the text "true", in any letter case, maps to 1. Everything else maps to 0,
                // including "1", "yes" and numeric text. A boxed bool works because its ToString
                // is "True".
                return (byte)(((string)(value).ToLower()) == "true" ? 1 : 0);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 将bool值转换为BIT类型0/1,异常时返回默认值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte ToByteByBool(object obj, byte returnValue)
        {
            // Blank input gives returnValue, but non-blank text other than "true" gives 0, not
            // returnValue.
            string value = (string)(ToObjectString(obj)).Trim();
            if (value == string.Empty)
            {
                return returnValue;
            }
            try
            {
                return (byte)(((string)(value).ToLower()) == "true" ? 1 : 0);
            }
            catch
            {
                return returnValue;
            }
        }

        /// <summary>
        /// 将数据库中1/-1的值转成对应的bool类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBoolByByte(object obj)
        {
            try
            {
                // Unlike ToByteByBool there is no Trim, so " true" is false. Both "1" and "true"
                // (any case) are true, and "-1" is false.
                string value = (string)((string)(ToObjectString(obj)).ToLower());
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
        /// 将数据库中1/-1的值转成对应的bool类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBoolByByte(object obj, bool returnValue)
        {
            try
            {
                // Null or empty input becomes "", which is false rather than returnValue. In
                // practice the catch is the only path that yields returnValue.
                string value = (string)((string)(ToObjectString(obj)).ToLower());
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
                return returnValue;
            }
        }
        /// <summary>
        /// 将DataTabl转换为实体对象的集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> TableToList<T>(DataTable dt) where T : new()
        {
            // A null table or one with no rows gives null, not an empty list, so callers must
            // check for null before iterating.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<T> ts = new List<T>();
            Type type = typeof(T);
            PropertyInfo[] pis = type.GetProperties();
            foreach (DataRow dr in dt.Rows)
            {
                T t = new T();
                foreach (PropertyInfo pi in pis)
                {
                    // Only properties whose name exists as a column are copied. Other properties
                    // keep whatever the parameterless constructor set.
                    if (dt.Columns.Contains(pi.Name))
                    {
                        object value = dr[pi.Name];
                        if (value != DBNull.Value)
                        {
                            try
                            {
                                // String properties are HTML-decoded, so a stored "&amp;" arrives
                                // as "&". RowsToList and RowToModel do not decode.
                                if (pi.PropertyType.ToString() == "System.String")
                                {
                                    pi.SetValue(t, HttpUtility.HtmlDecode(value.ToString()), null);
                                }
                                else
                                {
                                    // The cell value is assigned as is, with no conversion. If the
                                    // column type differs from the property type, for example an
                                    // Int64 column and an int property, SetValue throws. The empty
                                    // catch then leaves that property at its default.
                                    pi.SetValue(t, value, null);
                                }
                            }
                            catch
                            {

                            }

                        }
                    }
                }
                ts.Add(t);
            }
            return ts;
        }
        /// <summary>
        /// 将DataRow类型转为实体对象的集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <returns></returns>
        public static List<T> RowsToList<T>(DataRow[] rows) where T : new()
        {
            if (rows == null || rows.Length == 0)
            {
                return null;
            }
            List<T> ts = new List<T>();

            foreach (DataRow dr in rows)
            {
                T t = new T();
                // Properties are read fresh for every row. There is no column check, so the try
                // block below absorbs the exception a missing column raises.
                PropertyInfo[] pis = typeof(T).GetProperties();
                foreach (PropertyInfo pi in pis)
                {

                    try
                    {

                        // Indexing a DataRow by an unknown column name throws, so properties
                        // without a matching column are skipped silently by the catch.
                        var value = dr[pi.Name];
                        if (value != null && value != DBNull.Value)
                        {
                            // String properties receive value.ToString() without HTML decoding.
                            // Other types are assigned directly and may fail on a type mismatch.
                            if (pi.PropertyType.ToString() == "System.String")
                            {
                                pi.SetValue(t, value.ToString(), null);
                            }
                            else
                            {
                                pi.SetValue(t, value, null);
                            }

                        }
                    }
                    catch
                    {

                    }

                }
                ts.Add(t);
            }
            return ts;
        }

        /// <summary>
        /// 将DataRow类型转为实体对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row"></param>
        /// <returns></returns>
        public static T RowToModel<T>(DataRow row) where T : new()
        {

            // A null row gives default(T), which is null for reference types and a
            // zero-initialised value for structs.
            if (row == null)
            {
                return default(T);
            }
            T t = new T();
            PropertyInfo[] pis = typeof(T).GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                try
                {
                    // Missing columns and type mismatches both throw inside the try and leave that
                    // property untouched. DBNull cells are skipped the same way.
                    if (row[pi.Name] != DBNull.Value)
                    {
                        if (pi.PropertyType.ToString() == "System.String")
                        {
                            pi.SetValue(t, ConvertTo.ToObjectString(row[pi.Name]), null);
                        }
                        else
                        {
                            pi.SetValue(t, row[pi.Name], null);
                        }
                    }
                }
                catch
                {

                }

            }
            return t;

        }

        /// <summary>
        /// 将Table类型转为实体对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static T TableToModel<T>(DataTable dt) where T : new()
        {

            // Every row is mapped through TableToList, including its HTML decoding, and only the
            // first object is kept.
            List<T> modellist = ConvertTo.TableToList<T>(dt);

            if (modellist == null || modellist.Count < 1)
            {
                return default(T);
            }
            return modellist[0];
        }
        /// <summary>
        /// 将DataRow类型转换为T类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <returns></returns>
        public static T RowsToModel<T>(DataRow[] rows) where T : new()
        {

            if (rows == null || rows.Length < 1)
            {
                return default(T);
            }

            // Only the first row is mapped. The remaining rows are ignored, and RowToModel does no
            // HTML decoding.
            var model = ConvertTo.RowToModel<T>(rows[0]);
            return model;
        }

        /// <summary>
        /// 将T类型转换为DataRow
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static DataRow ModelToRow<T>(T entity) where T : new()
        {
            if (entity == null)
            {
                return null;
            }
            // Uses the runtime type of entity, so a derived object contributes its derived
            // properties too.
            Type entityType = entity.GetType();
            PropertyInfo[] entityProperties = entityType.GetProperties();
            var dt = new DataTable("dt");

            for (int i = 0; i < entityProperties.Length; i++)
            {
                // Each call builds a fresh, detached table named "dt" with one column per public
                // property. The returned row belongs to that throwaway table.
                dt.Columns.Add(entityProperties[i].Name);

            }
            var values = new object[entityProperties.Length];
            for (int i = 0; i < entityProperties.Length; i++)
            {

                values[i] = entityProperties[i].GetValue(entity, null);
            }
            // Values are placed in property order, matching the column order added above. An
            // indexer property would make GetValue throw, since no index is passed.
            dt.Rows.Add(values);
            return dt.Rows[0];
        }

        /// <summary>
        /// 用实体对象修改行对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row">数据行</param>
        /// <param name="item">实体对象</param>
        /// <param name="Fields">不为空时，表示修改的字段清单（多个用|分割）</param>
        public static void ModifyModelToDataRow<T>(DataRow row, T item, string Fields) where T : new()
        {

            // Copies item's property values into an existing row. A failure on any property, such
            // as a missing column, is swallowed, and the loop moves on to the next property.
            PropertyInfo[] propertis = typeof(T).GetProperties();
            for (int i = 0; i < propertis.Length; i++)
            {
                //修改集合中的数据
                try
                {

                    //修改制定的字段
                    if (!string.IsNullOrEmpty(Fields))
                    {
                        // Both the list and the name are wrapped in pipes, so only whole names
                        // match. With Fields "Id|Name" the text "|Id|Name|" contains "|Name|" but
                        // not "|FullName|".
                        if (!("|" + Fields + "|").Contains("|" + propertis[i].Name + "|"))
                        {
                            continue;
                        }
                    }

                    // The two operands are typed object, so != compares references, not values.
                    if (row[propertis[i].Name] != propertis[i].GetValue(item, null))
                    {
                        row[propertis[i].Name] = propertis[i].GetValue(item, null);
                    }

                }
                catch
                {

                }

            }

        }
        /// <summary>
        /// Unicode转化为Gb2312
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string UnicodeToGB2312(string input)
        {
            string rstr = "";
            bool isUnicodeString = !String.IsNullOrEmpty(input);
            if (isUnicodeString)
            {
                // Expects the "//uXXXX" form that GB2312ToUnicode produces. Example: "//u41//u42"
                // becomes "u41u42", splits on 'u' into ["", "41", "42"], and decodes to "AB".
                // Index 0 holds any text before the first 'u' and is never decoded.
                string[] strlist = input.Replace("//", "").Split('u');
                try
                {
                    for (int i = 1; i < strlist.Length; i++)
                    {
                        //将unicode字符转为10进制整数，然后转为char中文字符
                        rstr += (char)int.Parse(strlist[i], System.Globalization.NumberStyles.HexNumber);
                    }
                }
                catch (FormatException ex)
                {
                    // On a FormatException the exception message becomes the return value,
                    // discarding any characters already decoded.
                    rstr = ex.Message;
                }
            }
            return rstr;
        }
        /// <summary>
        /// Gb2312转化为unicode编码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GB2312ToUnicode(string input)
        {
            string rstr = "";
            bool isUnicodeString = !String.IsNullOrEmpty(input);
            if (isUnicodeString)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    // Each UTF-16 char is written as "//u" plus its lowercase hex code with no
                    // padding, so "A" becomes "//u41". A surrogate pair becomes two separate
                    // entries.
                    rstr += "//u" + ((int)input[i]).ToString("x");
                }
            }
            return rstr;
        }



        /// <summary>*
        ///convert object to I/O *
        /// </summary>
        public static MemoryStream _ObjectToStream(object o)
        {
            // Serialization errors are swallowed, so the stream may be empty or only partly
            // written. Its Position is left at the end of the data, so it must be rewound to 0
            // before it is read back.
            var oStream = new MemoryStream();
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(oStream, o);
            }
            catch
            {
            }
            return oStream;
        }
        /// <summary>
        /// convert I/O stream to object *
        /// </summary>
        /// <returns>object</returns>
        public static object _StreamToObject(Stream sr)
        {
            object o = null;
            try
            {
                // The streaming context is marked Clone, which serializable types can inspect
                // during deserialization. Any failure, including reading from a stream positioned
                // at its end, gives null.
                BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
                o = formatter.Deserialize(sr);
            }
            catch
            {
            }
            return o;
        }

        /// <summary>
        /// 将对象序列化为二进制
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static byte[] ObjectToBytes(object o)
        {
            byte[] buff = null;
            using (var oStream = new MemoryStream())
            {
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(oStream, o);
                    // TypeFormat is set after Serialize has finished, so it has no effect on the
                    // bytes already written.
                    formatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                    // GetBuffer returns the stream's internal array, whose length is its capacity,
                    // so the array can be longer than the serialized data. Exceptions from
                    // Serialize are not caught.
                    buff = oStream.GetBuffer();
                }
                finally
                {
                    if (oStream != null)
                        oStream.Dispose();
                }
            }
            return buff;
        }
        /// <summary>
        /// 将二进制还原成object对象
        /// </summary>
        /// <param name="buff"></param>
        public static object BytesToObject(byte[] buff)
        {
            object o = null;
            // A null buff makes the MemoryStream constructor throw. Deserialization errors are
            // also not caught and reach the caller.
            using (var oStream = new MemoryStream(buff))
            {
                try
                {
                    System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
                    o = formatter.Deserialize(oStream);
                }
                finally
                {
                    if (oStream != null)
                        oStream.Dispose();
                }
            }
            return o;
        }
        #region Convert Ip To Int

        /// <summary>
        /// Convert Ip To Int
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static long IpToInt(string ip)
        {
            try
            {
                //先将IP地址分为4段，比如192、168、1、1  
                var ipPart = ip.Split('.');
                return Convert.ToInt64(ipPart[0]) << 24
                    | Convert.ToInt64(ipPart[1]) << 16
                    | Convert.ToInt64(ipPart[2]) << 8
                    | Convert.ToInt64(ipPart[3]);
            }
            catch
            {
                // Fewer than four parts, or non-numeric text, returns 0 instead of throwing as
                // IpToLong does.
                return 0;
            }
        }

        /// <summary>
        /// Convert Int To Ip
        /// </summary>
        /// <param name="ipInt"></param>
        /// <returns></returns>
        public static string IntToIp(long ipInt)
        {
            try
            {
                var builIp = new StringBuilder();
                //直接右移24位  
                builIp.Append((ipInt >> 24) & 0xff).Append(".");
                //将高8位置0，然后右移16位  
                builIp.Append((ipInt >> 16) & 0xff).Append(".");
                // The third octet is the second byte from the bottom. Shifting right by 8 and
                // masking keeps only that byte.
                builIp.Append((ipInt >> 8) & 0xff).Append(".");
                builIp.Append(ipInt & 0xff);
                return builIp.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// ToUInt
        /// </summary>
        /// <param name="_o">_o</param>
        /// <returns>uint</returns>
        public static uint ToUInt(object _o)
        {
            uint returnValue = 0;
            if (_o == null)
                return 0;
            // A boxed uint is unboxed directly, skipping string parsing.
            if (_o.GetType() == typeof(uint))
                return (uint)_o;
            // Any other value is parsed from its ToString. Negative text, text above 4294967295
            // and decimals such as "1.5" all give 0.
            if (UInt32.TryParse(_o.ToString(), out returnValue))
                return returnValue;
            else
                return 0;
        }


        /// <summary>
        /// 将格林威治时间转换星期为本机时间,失败时返回公元1年1月1日0点0分0秒
        /// </summary>
        /// <param name="levelspan"></param>
        /// <returns></returns>
        public static DateTime DateToLocalTime(string levelspan)
        {
            double timespan;
            // The string is read as milliseconds, not seconds, since the Unix epoch in UTC.
            // Example: "0" gives 1970-01-01 00:00 UTC, shown in local time.
            if (!string.IsNullOrEmpty(levelspan) && double.TryParse(levelspan, out timespan))
            {
                try
                {
                    // The epoch is built with DateTimeKind.Utc so that ToLocalTime applies the
                    // machine's offset. A value large enough to overflow AddMilliseconds is caught
                    // and falls through to DateTime.MinValue.
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    time = time.AddMilliseconds(timespan);
                    return time.ToLocalTime();
                }
                catch
                {

                }

            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// 检测是否包含
        /// 
        /// 如果source与para相等，返回true
        /// 如果source或para为null，返回false，否则返回source是否包含para
        /// </summary>
        /// <param name="source"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static bool Contains(string source, string para)
        {
            // String == compares by value and is null-safe, so two nulls return true here before
            // the null check below.
            if (source == para)
            {
                return true;
            }
            // Only one of the two can be null at this point, because both null was handled above.
            // An empty para with a non-null source reaches Contains and returns true.
            if (source == null ||para==null)
            {
                return false;
            }
            //检测
            return source.Contains(para);
        } 
    }
}
