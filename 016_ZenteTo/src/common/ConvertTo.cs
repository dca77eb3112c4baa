using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;

namespace ZenteTo.Common
{
    public class ConvertTo
    {
        #region IP和数字互相转换
        /// <summary>
        /// 将IP转换成数字
        /// </summary>
        /// <param name="strIp"></param>
        /// <returns></returns>
        public static long IpToLong(string strIp)
        {
            // Holds the four octets as long so the shifts below cannot overflow int; octet values
            // are not range-checked.
            long[] ip = new long[4];
            //先找到IP地址字符串中.的位置
            int pos1 = strIp.IndexOf(".");
            // The input must contain three dots; if one is missing, a position is -1 and one of
            // the Substring calls below throws.
            int pos2 = strIp.IndexOf(".", pos1 + 1);
            int pos3 = strIp.IndexOf(".", pos2 + 1);
            //将每个.之间的字符串转换成整型
            ip[0] = long.Parse(strIp.Substring(0, pos1));
            ip[1] = long.Parse(strIp.Substring(pos1 + 1, pos2 - pos1 - 1));
            ip[2] = long.Parse(strIp.Substring(pos2 + 1, pos3 - pos2 - 1));
            ip[3] = long.Parse(strIp.Substring(pos3 + 1));
            return (ip[0] << 24) + (ip[1] << 16) + (ip[2] << 8) + ip[3];
        }
        #endregion

        #region List<string> ListToString(得到string列表)
        /// <summary>  
        /// 得到string列表  
        /// </summary>  
        /// <param name="list"></param>  
        /// <param name="sparator"></param>  
        /// <returns></returns>  
        public static string ListToString(List<string> list, string sparator = ",")
        {
            // A null or empty list gives an empty string rather than throwing.
            if (list == null || list.Count < 1)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            // The first item is written bare and each later item is preceded by the separator, so
            // ["a","b","c"] with "|" gives "a|b|c" with no leading or trailing separator.
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    sb.Append(list[i]);
                    continue;
                }
                sb.AppendFormat("{0}{1}", sparator, list[i]);
            }
            return sb.ToString();
        }
        #endregion

        #region 数组转IList
        /// <summary>
        /// 数据转换成IList
        /// </summary>
        /// <param name="Array"></param>
        /// <returns></returns>
        public static List<string> ArrayToList(string[] Array)
        {
            List<string> List = new List<string>();
            // A null array throws NullReferenceException here; an empty array yields an empty
            // list.
            if (Array.Length > 0)
            {
                foreach (string i in Array)
                    List.Add(i);
            }
            return List;
        }
        #endregion

        #region StrToId(str转数字)
        /// <summary>
        /// StrToId(str转数字)
        /// </summary>
        /// <param name="_value">str</param>
        /// <returns></returns>
        public static int StrToId(string _value)
        {
            // IsNumberId only accepts digit strings with at least one non-zero digit, so "0", "-5"
            // and "" all return 0. A long digit string such as "99999999999" passes the check but
            // makes int.Parse throw OverflowException.
            if (IsNumberId(_value))
            {
                return int.Parse(_value);
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 判断是否是数字ID
        /// <summary>
        /// 判断是否是数字ID
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static bool IsNumberId(string _value)
        {
            // The pattern accepts leading zeros ("007" matches) but rejects a string of zeros
            // only, signs, spaces and decimal points.
            return QuickValidate("^[0-9]*[1-9][0-9]*$", _value);
        }

        #endregion

        #region 判断字符串是否匹配
        /// <summary>
        /// 判断字符串是否匹配
        /// </summary>
        /// <param name="_express">正则表达式</param>
        /// <param name="_value">带进行验证的字符串</param>
        /// <returns>是否成功</returns> 
        public static bool QuickValidate(string _express, string _value)
        {
            // Null or empty input returns false before the regex runs, so a pattern that matches
            // the empty string still reports no match for "".
            if (_value == null || _value.Length == 0)
            {
                return false;
            }
            // A new Regex is built on every call from the caller's pattern.
            Regex myRegex = new Regex(_express);
            return myRegex.IsMatch(_value);
        }
        #endregion

        #region 转换成string类型

        /// <summary>
        /// 转换成string类型
        /// </summary>
        /// <param name="obj">对象</param>
        public static string ToObjectString(object obj)
        {
            // Other converters rely on this null-to-empty mapping, because parsing "" throws and
            // sends them to their fallback values.
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                return obj.ToString();
            }
        }
        #endregion

        #region 转换成int型

        /// <summary>
        /// 转换成int型
        /// </summary>
        /// <param name="obj">对象</param>
        public static int ToInt(object obj)
        {
            // Both a null argument and any parse failure give -1, so a result of -1 cannot be told
            // apart from a real input of "-1".
            int result;
            try
            {
                if (obj == null)
                {
                    result = -1;
                }
                else
                {
                    result = int.Parse(ToObjectString(obj));
                }
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 惰性转换int
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int? ToIntDefNull(object obj)
        {
            try
            {
                // A null argument becomes "" and fails to parse, so null input and non-numeric
                // input both return null.
                int? result = int.Parse(ToObjectString(obj));
                return result;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 转换成int型
        /// </summary>
        /// <param name="obj">对象</param>
        public static int ToInt(object obj, int returnValue)
        {
            // Unlike the one-argument overload, null goes through ToObjectString and the failing
            // parse, so null also returns returnValue.
            try
            {
                return int.Parse(ToObjectString(obj));
            }
            catch
            {
                return returnValue;
            }
        }
        #endregion

        #region 转换成long型

        /// <summary>
        /// 转换成long型
        /// </summary>
        /// <param name="obj">对象</param>
        public static long ToLong(object obj)
        {
            // Same scheme as ToInt: null or unparseable input gives -1L.
            long result;
            try
            {
                if (obj == null)
                {
                    result = -1L;
                }
                else
                {
                    result = long.Parse(ToObjectString(obj));
                }
            }
            catch
            {
                result = -1L;
            }
            return result;
        }

        /// <summary>
        /// 转换成long型
        /// </summary>
        /// <param name="obj">对象</param>
        public static long ToLong(object obj, long returnValue)
        {
            try
            {
                return long.Parse(ToObjectString(obj));
            }
            catch
            {
                return returnValue;
            }
        }

        #endregion

        #region 转换成decimal型

        /// <summary>
        /// 转换成decimal型
        /// </summary>
        /// <param name="obj">对象</param>
        public static decimal ToDecimal(object obj)
        {
            // decimal.Parse uses the current culture, so whether "1.5" or "1,5" parses depends on
            // the thread's culture. Failures give -1.
            try
            {
                return decimal.Parse(ToObjectString(obj));
            }
            catch
            {
                return decimal.MinusOne;
            }
        }

        /// <summary>
        /// 转换成decimal型
        /// </summary>
        /// <param name="obj">对象</param>
        public static decimal ToDecimal(object obj, decimal returnValue)
        {
            try
            {
                return decimal.Parse(ToObjectString(obj));
            }
            catch
            {
                return returnValue;
            }
        }

        #endregion

        #region 转换成double型

        /// <summary>
        /// 转换成double型
        /// </summary>
        /// <param name="obj">对象</param>
        public static double ToDouble(object obj)
        {
            // Parsing is culture-dependent, as in ToDecimal; failure gives -1.
            try
            {
                return double.Parse(ToObjectString(obj));
            }
            catch
            {
                return -1d;
            }
        }

        /// <summary>
        /// 转换成double型
        /// </summary>
        /// <param name="obj">对象</param>
        public static double ToDouble(object obj, double returnValue)
        {
            try
            {
                return double.Parse(ToObjectString(obj));
            }
            catch
            {
                return returnValue;
            }
        }

        #endregion

        #region 转换成float型

        /// <summary>
        /// 转换成float型
        /// </summary>
        /// <param name="obj">对象</param>
        public static float ToFloat(object obj)
        {
            // Parsing is culture-dependent; failure gives -1.
            try
            {
                return float.Parse(ToObjectString(obj));
            }
            catch
            {
                return -1f;
            }
        }

        /// <summary>
        /// 转换成float型
        /// </summary>
        /// <param name="obj">对象</param>
        public static float ToFloat(object obj, float returnValue)
        {
            try
            {
                return float.Parse(ToObjectString(obj));
            }
            catch
            {
                return returnValue;
            }
        }

        #endregion

        #region 转换成DateTime型

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static DateTime UnixTicksToWindowTime(object o, bool usecurtime = true)
        {
            // Takes the input as whole seconds since the Unix epoch. For example, "86400" gives
            // the epoch plus one day, expressed in local time.
            try
            {
                // The epoch base is converted to local time through the legacy TimeZone API before
                // the seconds are added.
                DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // ToLong does not throw on bad text: it returns -1, which gives one second before
                // the base instead of the fallback. Only a null argument, through o.ToString(),
                // reaches the catch block.
                return dtStart.AddSeconds(ToLong(o.ToString()));
            }
            catch
            {
                // usecurtime picks the fallback: the current local time, or DateTime.MinValue.
                if (usecurtime)
                    return DateTime.Now;
                else return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 转换成DateTime型
        /// </summary>
        /// <param name="obj">对象</param>
        public static DateTime ToDateTime(object obj)
        {
            DateTime result;
            try
            {
                DateTime _rd = DateTime.Parse(ToObjectString(obj));
                // DateTime.Parse cannot produce a value outside the DateTime range, so this check
                // only excludes the exact MinValue and MaxValue. A string that parses to
                // DateTime.MinValue therefore yields DateTime.Now.
                if (_rd > DateTime.MinValue && DateTime.MaxValue > _rd)
                {
                    result = _rd;
                }
                else
                {
                    result = DateTime.Now;
                }
            }
            catch
            {
                result = DateTime.Now;
            }
            return result;
        }

        /// <summary>
        /// 可空的DateTime类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime? ToDateTimeDefNull(object obj)
        {
            try
            {
                // Null input becomes "" and throws, which gives null. An input that parses to the
                // exact MinValue or MaxValue gives DateTime.Now instead of null.
                DateTime result = DateTime.Parse(ToObjectString(obj));
                if (result > DateTime.MinValue && DateTime.MaxValue > result)
                {
                    return result;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 转换成DateTime型
        /// </summary>
        /// <param name="obj">对象</param>
        public static DateTime ToDateTime(object obj, DateTime returnValue)
        {
            DateTime result;
            try
            {
                DateTime _rd = DateTime.Parse(ToObjectString(obj));
                // Same boundary rule as the one-argument overload, but both boundary values and
                // parse failures return the caller's returnValue.
                if (_rd > DateTime.MinValue && DateTime.MaxValue > _rd)
                {
                    result = _rd;
                }
                else
                {
                    result = returnValue;
                }
            }
            catch
            {
                result = returnValue;
            }
            return result;
        }

        #endregion

        #region 转换成Byte数据

        #region Bool转Byte数据

        /// <summary>
        /// Bool转Byte数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte ToByteByBool(object obj)
        {
            // The value is trimmed and lower-cased, so " True " gives 1. Only "true" maps to 1:
            // "1", "yes" and null all give 0.
            string objString = ((string)ConvertTo.ToObjectString(obj).Trim()).ToLower();
            if (objString == string.Empty)
            {
                return (byte)0;
            }
            try
            {
                return (byte)((objString == "true") ? 1 : 0);
            }
            catch
            {
                return (byte)0;
            }
        }

        /// <summary>
        /// Bool转Byte数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte ToByteByBool(object obj, byte returnValue)
        {
            // An empty or null input gives returnValue, while any other non-"true" text gives 0,
            // not returnValue.
            string objString = ((string)ConvertTo.ToObjectString(obj).Trim()).ToLower();
            if (objString == string.Empty)
            {
                return returnValue;
            }
            try
            {
                return (byte)((objString == "true") ? 1 : 0);
            }
            catch
            {
                return returnValue;
            }
        }
        #endregion

        #region Byte数据转换成bool值

        /// <summary>
        /// Byte数据转换成bool值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBoolByByte(object obj)
        {
            try
            {
                // Not trimmed: "true", "TRUE" and "1" give true, while " 1" and "yes" give false.
                string objString = ((string)ConvertTo.ToObjectString(obj).ToLower());
                if ((objString == "true") || (objString == "1"))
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
        /// Byte数据转换成bool值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ToBoolByByte(object obj, bool returnValue)
        {
            try
            {
                // Any string other than "true" or "1" returns false. returnValue is used only if
                // an exception escapes the conversion.
                string objString = ((string)ConvertTo.ToObjectString(obj).ToLower());
                if ((objString == "true") || (objString == "1"))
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
        #endregion

        #endregion

        #region 转换实体

        #region DataTable转List对象
        /// <summary>
        /// DataTabled对象转List对象
        /// </summary>
        /// <typeparam name="T">对象</typeparam>
        /// <param name="dt">DataTable</param>
        /// <returns></returns>
        public static List<T> TableToList<T>(DataTable dt) where T : new()
        {
            // A null or row-less table returns null, not an empty list, so callers must
            // null-check.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            List<T> result = new List<T>();
            // Properties are read once per call and reused for every row.
            System.Reflection.PropertyInfo[] props = typeof(T).GetProperties();

            foreach (DataRow row in dt.Rows)
            {
                T item = new T();
                foreach (System.Reflection.PropertyInfo prop in props)
                {
                    // Columns.Contains and the row indexer match names without regard to case, so
                    // a property "Name" picks up a column "name".
                    if (dt.Columns.Contains(prop.Name))
                    {
                        object value = row[prop.Name];
                        if (value != DBNull.Value)
                        {
                            try
                            {
                                // Only string properties are HTML-decoded here; RowsToList and
                                // RowToModel assign strings without decoding.
                                if (prop.PropertyType.ToString() == "System.String")
                                {
                                    prop.SetValue(item, HttpUtility.HtmlDecode(value.ToString()), null);
                                }
                                else
                                {
                                    // The boxed column value is assigned as is, with no
                                    // conversion. An Int64 column into an int property makes
                                    // SetValue throw; the empty catch then leaves that property at
                                    // its default.
                                    prop.SetValue(item, value, null);
                                }
                            }
                            catch { }
                        }
                    }
                }
                result.Add(item);
            }
            return result;
        }
        #endregion

        #region DataRow[] 转List对象
        /// <summary>
        /// DataRow[] 转List对象
        /// </summary>
        /// <typeparam name="T">对象</typeparam>
        /// <param name="rows">DataRow[]</param>
        /// <returns></returns>
        public static List<T> RowsToList<T>(DataRow[] rows) where T : new()
        {
            // As in TableToList, null or empty input returns null, not an empty list.
            if (rows == null || rows.Length == 0)
            {
                return null;
            }

            List<T> result = new List<T>();

            foreach (DataRow row in rows)
            {
                T item = new T();
                System.Reflection.PropertyInfo[] props = typeof(T).GetProperties();
                foreach (System.Reflection.PropertyInfo prop in props)
                {
                    try
                    {
                        // There is no column check here: a property without a matching column
                        // makes the indexer throw, and the catch skips just that property.
                        object value = row[prop.Name];
                        if (value != null && value != DBNull.Value)
                        {
                            if (prop.PropertyType.ToString() == "System.String")
                            {
                                // String properties receive value.ToString() without HTML
                                // decoding.
                                prop.SetValue(item, value.ToString(), null);
                            }
                            else
                            {
                                prop.SetValue(item, value, null);
                            }
                        }
                    }
                    catch { }
                }
                result.Add(item);
            }
            return result;
        }
        #endregion

        #region DataRow转实体对象
        /// <summary>
        /// 将DataRow转实体对象
        /// </summary>
        /// <typeparam name="T">泛型对象</typeparam>
        /// <param name="row">DataRow</param>
        /// <returns></returns>
        public static T RowToModel<T>(DataRow row) where T : new()
        {
            if (row == null)
            {
                // A null row gives default(T), which is null for reference types.
                return default(T);
            }
            T item = new T();
            System.Reflection.PropertyInfo[] props = typeof(T).GetProperties();
            foreach (System.Reflection.PropertyInfo prop in props)
            {
                try
                {
                    // The column is looked up by property name; a missing column throws and is
                    // swallowed per property, so the rest of the object is still filled.
                    if (row[prop.Name] != DBNull.Value)
                    {
                        if (prop.PropertyType.ToString() == "System.String")
                        {
                            // Reads the column a second time and passes it through ToObjectString
                            // for string properties.
                            prop.SetValue(item, ConvertTo.ToObjectString(row[prop.Name]), null);
                        }
                        else
                        {
                            prop.SetValue(item, row[prop.Name], null);
                        }
                    }
                }
                catch { }
            }
            return item;
        }
        #endregion

        #region DataTable转换成实体
        /// <summary>
        /// DataTable转换成实体
        /// </summary>
        /// <typeparam name="T">泛型对象</typeparam>
        /// <param name="dt">DataTable</param>
        public static T TableToModel<T>(DataTable dt) where T : new()
        {
            // Every row of the table is mapped before the first one is taken, so the cost grows
            // with the table size, not with one row.
            List<T> list = TableToList<T>(dt);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return default(T);
            }
        }
        #endregion

        #region DataRow[] 转对象
        /// <summary>
        /// DataRow[] 转对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows">DataRow[]</param>
        /// <returns></returns>
        public static T RowsToModel<T>(DataRow[] rows) where T : new()
        {
            if (rows == null || rows.Length < 1)
            {
                return default(T);
            }
            // Only the first row is mapped; the other rows are ignored.
            T t = RowToModel<T>(rows[0]);
            return t;
        }
        #endregion

        #region 将实体对象转换成DataRow
        /// <summary>
        /// 将实体对象转换成DataRow
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity">实体</param>
        public static DataRow ModelToRow<T>(T entity) where T : new()
        {
            if (entity == null)
            {
                return null;
            }
            Type t = entity.GetType();
            System.Reflection.PropertyInfo[] p = t.GetProperties();
            // Builds a throwaway table with one column per public property. Columns added by name
            // alone default to the string type.
            DataTable dt = new DataTable("table");
            for (int i = 0; i < p.Length; i++)
            {
                dt.Columns.Add(p[i].Name);
            }

            // Values are collected in GetProperties order, which matches the column order created
            // above, so Rows.Add places each value in its own column.
            object[] arr = new object[p.Length];
            for (int n = 0; n < p.Length; n++)
            {
                arr[n] = p[n].GetValue(entity, null);
            }
            dt.Rows.Add(arr);
            // The row returned still belongs to the new single-row table.
            return dt.Rows[0];
        }
        #endregion

        #region T转DataRow 根据字段分割字符
        /// <summary>
        /// T转DataRow 根据字段分割字符
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row">DataRow</param>
        /// <param name="item">对象</param>
        /// <param name="Fields">字段,“id,name”这样保存</param>
        public static void ModifyModelToDataRow<T>(DataRow row, T item, string Fields) where T : new()
        {
            System.Reflection.PropertyInfo[] p = typeof(T).GetProperties();
            for (int i = 0; i < p.Length; i++)
            {
                try
                {
                    // Fields is wrapped in commas so only whole names match. For Fields "id,name",
                    // ",id,name," contains ",name," but not ",nam,". A null or empty Fields
                    // updates every property, and "id, name" does not match "name" because of the
                    // space.
                    if (string.IsNullOrEmpty(Fields) || ("," + Fields + ",").Contains("," + p[i].Name + ","))
                    {
                        if (row[p[i].Name] != p[i].GetValue(item, null)) //只修改发生改变的
                            row[p[i].Name] = p[i].GetValue(item, null);
                    }
                }
                catch { }
            }
        }
        #endregion

        #endregion

        #region Unicode转中文
        /// <summary>
        /// Unicode转中文
        /// </summary>
        /// <param name="input">要转的Uncode编码，必须是批【\u6211\u4EEC\u90FD】这种形式</param>
        /// <returns></returns>
        public static string UnicodeToGB2312(string input)
        {
            string returnVal;

            // Null or empty input returns an empty string.
            if (!string.IsNullOrEmpty(input))
            {
                try
                {
                    returnVal = "";
                    string[] array = input.Replace(@"\", "").Split('u');
                    for (int i = 1; i < array.Length; i++)
                    {
                        // Each piece must be pure hex. Any other character, including a stray 'u'
                        // in non-escaped text, throws FormatException.
                        returnVal += (char)int.Parse(array[i], System.Globalization.NumberStyles.HexNumber);
                    }

                }
                catch (System.FormatException err)
                {
                    // On a FormatException the result is the exception's message text instead of
                    // decoded characters.
                    returnVal = err.Message;
                }

                return returnVal;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region 中文转Unicode
        /// <summary>
        /// 中文转Unicode
        /// </summary>
        /// <param name="input"></param>
        public static string GB2312ToUnicode(string input)
        {
            string rules;

            if (!string.IsNullOrEmpty(input))
            {
                rules = "";
                for (int i = 0; i < input.Length; i++)
                {
                    rules = rules + @"\u" + ((int)input[i]).ToString("x");
                }
                return rules;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region 对象转化
        /// <summary>
        /// 将对象转化为流对象
        /// </summary>
        /// <param name="o">要转换的对象</param>
        /// <returns>转化后的流</returns>
        public static System.IO.MemoryStream _ObjectToStream(object o)
        {
            // After Serialize the stream's position is at its end, so a caller must reset Position
            // to 0 before passing it to _StreamToObject.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(ms, o);
            }
            catch (Exception ex)
            {
                // On failure the error goes to Common.Loger.ErrLog, and the stream is still
                // returned, possibly partly written.
                Common.Loger.ErrLog(ex, "ConvertTo_ObjectToStream", "");
            }

            return ms;
        }
        #endregion

        #region 流对象转化
        /// <summary>
        /// 将流对象转化为原有对象
        /// </summary>
        /// <param name="sr">流对象</param>
        /// <returns>转化后的对象</returns>
        public static object _StreamToObject(System.IO.Stream sr)
        {
            object o = null;

            try
            {
                // Deserializes from the stream's current position using a Clone streaming context.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
                o = bf.Deserialize(sr);
            }
            catch (Exception ex)
            {
                // Any failure is logged and the method returns null rather than throwing.
                Common.Loger.ErrLog(ex, "ConvertTo_StreamToObject", "");
            }

            return o;
        }
        #endregion

        #region 对象和byte数组相互转化
        /// <summary>
        /// 将对象转化为byte数组
        /// </summary>
        /// <param name="o">要转化的对象</param>
        /// <returns>转化后的byte数组</returns>
        public static byte[] ObjectToBytes(object o)
        {
            byte[] byt = null;
            MemoryStream stream = new MemoryStream();

            // This method has no catch block: serialization errors propagate to the caller after
            // the finally block disposes the stream.
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded;//如果另一台电脑没有这个类
                bf.Serialize(stream, o);
                // GetBuffer hands back the stream's underlying array, which stays usable after the
                // stream is disposed.
                byt = stream.GetBuffer();
            }
            finally
            {
                if (stream != null)
                    ((IDisposable)stream).Dispose();
            }

            return byt;
        }

        /// <summary>
        /// 将byte数组转化为原有对象
        /// </summary>
        /// <param name="buff">数组</param>
        /// <returns>转化后的对象</returns>
        public static object BytesToObject(byte[] buff)
        {
            object o = null;
            MemoryStream stream = null;

            try
            {
                // A null buff throws here; this exception, like any deserialization error,
                // propagates after cleanup.
                stream = new MemoryStream(buff);
                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                o = formatter.Deserialize(stream);
            }
            finally
            {
                if (stream != null)
                    ((IDisposable)stream).Dispose();
            }

            return o;
        }
        #endregion

        #region 清除html标记
        /// <summary>
        /// 清除html标记
        /// </summary>
        /// <param name="dataText">html内容</param>
        /// <returns>清除后的内容</returns>
        public static string CleanData(string dataText)
        {
            string text;

            // Null or empty input gives "".
            if (((dataText == null) || (dataText == string.Empty)) || (dataText.Length == 0))
            {
                return "";
            }
            else
            {
                // Strips the characters <, >, /, [ and ] one by one rather than removing whole
                // tags, so "<b>x</b>" becomes "bxb" and tag names stay in the text.
                text = dataText.Replace("<", "");
                text = text.Replace(">", "");
                text = text.Replace("/", "");
                text = text.Replace("[", "");
                text = text.Replace("]", "");

                return text;
            }
        }
        #endregion

    }
}
