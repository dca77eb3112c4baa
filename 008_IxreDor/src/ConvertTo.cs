/*
 * Converts loosely typed values, such as database cells or request text, into numbers, dates,
 * flags and lists. It also maps between DataRow or DataTable data and objects by matching public
 * property names to column names. The numeric and date helpers pass the value through
 * ToObjectString and a Parse call inside a try block, so bad input yields a fixed fallback or the
 * caller's returnValue instead of an exception. TableToModel and RowsToModel reuse TableToList and
 * RowToModel and keep only the first result. The remaining methods turn text into and out of hex
 * escapes, and turn objects into BinaryFormatter streams or byte arrays and back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;

public class ConvertTo
{
    /// <summary>
    /// Packs a four-part address into one number by finding the three separators returned by
    /// ol99ukmDA(8100) and shifting each parsed part into its own byte position. Nothing is caught
    /// here. A missing separator gives an index of -1, so Substring throws to the caller, and extra
    /// separators leave text in the last part that long.Parse rejects.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long IpToLong(string strIp)
    {
        long[] numArray = new long[4];
        int index = strIp.IndexOf(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8100));
        int startIndex = strIp.IndexOf(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8100), index + 1);
        int num4 = strIp.IndexOf(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8100), startIndex + 1);
        numArray[0] = long.Parse(strIp.Substring(0, index));
        numArray[1] = long.Parse(strIp.Substring(index + 1, (startIndex - index) - 1));
        numArray[2] = long.Parse(strIp.Substring(startIndex + 1, (num4 - startIndex) - 1));
        numArray[3] = long.Parse(strIp.Substring(num4 + 1));
        // Example: parts 192, 168, 1 and 10 give 3221225472 + 11010048 + 256 + 10 = 3232235786.
        // Parts are not range-checked, so a part above 255 spills into the next higher byte
        // through the addition.
        return (((numArray[0] << 0x18) + (numArray[1] << 0x10)) + (numArray[2] << 8)) + numArray[3];
    }

    /// <summary>
    /// Joins the items in order, putting the string from ol99ukmDA(7772) between neighbours. A
    /// single item comes back unchanged, and a null or empty list gives an empty string. A list
    /// holding only one null item returns null, because str is set straight from list[0].
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(List<string> list, string sparator = ",")
    {
        string str = "";
        if ((list != null) && (list.Count >= 1))
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    str = list[i];
                }
                else
                {
                    str = str + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7772) + list[i];
                }
            }
            return str;
        }
        return "";
    }

    /// <summary>
    /// Copies the array into a new list in the same order. An empty array gives an empty list,
    /// while a null array throws when Length is read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> ArrayToList(string[] Array)
    {
        List<string> list = new List<string>();
        if (Array.Length != 0)
        {
            foreach (string item in Array)
            {
                list.Add(item);
            }
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ConvertTo() {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.MAcO6emzCk4MA();
        }

    /// <summary>
    /// Null becomes an empty string, which every Parse call below rejects, so a null that reaches a
    /// Parse ends in that helper's fallback.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToObjectString(object obj)
    {
        return ((obj == null) ? "" : obj.ToString());
    }

    /// <summary>
    /// Returns -1 for null and for any text int.Parse rejects, such as empty text, overflow or
    /// "1.5". A stored value of -1 therefore looks the same as a failure. Parsing follows the
    /// current culture.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ToInt(object obj)
    {
        try
        {
            if (obj == null)
            {
                return -1;
            }
            return int.Parse(ToObjectString(obj));
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Gives null instead of a sentinel when the value is null or does not parse, so callers can
    /// tell a failure from any real int.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int? ToIntDefNull(object obj)
    {
        try
        {
            return new int?(int.Parse(ToObjectString(obj)));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Null reaches int.Parse as an empty string, so it also returns returnValue rather than -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ToInt(object obj, int returnValue)
    {
        try
        {
            return int.Parse(ToObjectString(obj));
        }
        catch
        {
            return returnValue;
        }
    }

    /// <summary>
    /// Long counterpart of ToInt: null or unparsable input gives -1L, which UnixTicksToWindowTime
    /// then adds as -1 second.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long ToLong(object obj)
    {
        try
        {
            if (obj == null)
            {
                return -1L;
            }
            return long.Parse(ToObjectString(obj));
        }
        catch
        {
            return -1L;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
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

    /// <summary>
    /// decimal.Parse follows the current thread culture, so the decimal separator it expects
    /// depends on that culture. Any failure, including null, gives -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static decimal ToDecimal(object obj)
    {
        try
        {
            return decimal.Parse(ToObjectString(obj));
        }
        catch
        {
            return -1M;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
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

    /// <summary>
    /// Same culture-dependent parse as ToDecimal, with -1.0 as the failure value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ToDouble(object obj)
    {
        try
        {
            return double.Parse(ToObjectString(obj));
        }
        catch
        {
            return -1.0;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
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

    /// <summary>
    /// Float version, where -1f marks failure and out-of-range text is handled by float.Parse
    /// itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ToFloat(object obj)
    {
        try
        {
            return float.Parse(ToObjectString(obj));
        }
        catch
        {
            return -1f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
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

    /// <summary>
    /// java获取的时间戳转c#时间格式
    /// </summary>
    /// <param name="o"></param>
    /// <param name="usecurtime">转换异常的时候是否用当前时间长作为返回</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime UnixTicksToWindowTime(object o, bool usecurtime = true)
    {
        // The value is read as whole seconds since the epoch; the epoch is expressed in local
        // time.
        try
        {
            // The epoch 1970-01-01 is converted from UTC to local time first, so 86400 gives the
            // local time matching 1970-01-02 00:00 UTC. ToLong yields -1 for text that is not a
            // whole number, so such input returns one second before the epoch instead of reaching
            // the catch.
            DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(0x7b2, 1, 1));
            return time.AddSeconds(ToLong(o.ToString()));
        }
        catch
        {
            // Reached when o is null, because o.ToString() throws before ToLong runs, or when
            // AddSeconds leaves DateTime's range.
            if (usecurtime)
            {
                return DateTime.Now;
            }
            return DateTime.MinValue;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime ToDateTime(object obj)
    {
        try
        {
            DateTime time = DateTime.Parse(ToObjectString(obj));
            // The strict comparison treats a parsed DateTime.MinValue or MaxValue as out of range.
            // Those values, parse failures and null all give DateTime.Now, so a bad value cannot
            // be told apart from the current time.
            if ((DateTime.MinValue < time) && (DateTime.MaxValue > time))
            {
                return time;
            }
            return DateTime.Now;
        }
        catch
        {
            return DateTime.Now;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime? ToDateTimeDefNull(object obj)
    {
        try
        {
            DateTime time = DateTime.Parse(ToObjectString(obj));
            // Unlike ToDateTime, a parse failure gives null, but a parsed MinValue or MaxValue
            // still becomes DateTime.Now.
            if ((DateTime.MinValue < time) && (DateTime.MaxValue > time))
            {
                return new DateTime?(time);
            }
            return new DateTime?(DateTime.Now);
        }
        catch
        {
            return null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime ToDateTime(object obj, DateTime returnValue)
    {
        try
        {
            DateTime time = DateTime.Parse(ToObjectString(obj));
            // Here both out-of-range and unparsable input give the caller's returnValue.
            if ((DateTime.MinValue < time) && (DateTime.MaxValue > time))
            {
                return time;
            }
            return returnValue;
        }
        catch
        {
            return returnValue;
        }
    }

    /// <summary>
    /// Trims and lowercases the text and gives 1 only when it equals the string from
    /// ol99ukmDA(7496). Anything else gives 0, including null, empty or whitespace input.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte ToByteByBool(object obj)
    {
        string s = ToObjectString(obj).Trim();
        if (s == string.Empty)
        {
            return 0;
        }
        try
        {
            return ((byte) ((s.ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7496)) ? 1 : 0));
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Only blank input gives returnValue; non-blank text that does not match still gives 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte ToByteByBool(object obj, byte returnValue)
    {
        string s = ToObjectString(obj).Trim();
        if (s == string.Empty)
        {
            return returnValue;
        }
        try
        {
            return ((byte) ((s.ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7496)) ? 1 : 0));
        }
        catch
        {
            return returnValue;
        }
    }

    /// <summary>
    /// Lowercases without trimming, so surrounding spaces make a match fail. The result is true
    /// only for the strings from ol99ukmDA(6512) or ol99ukmDA(7496).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ToBoolByByte(object obj)
    {
        try
        {
            string str = ToObjectString(obj).ToLower();
            return ((str == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(6512)) || (str == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7496)));
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Text that does not match gives false, not returnValue. The catch is reached only if
    /// obj.ToString() throws or returns null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ToBoolByByte(object obj, bool returnValue)
    {
        try
        {
            string str = ToObjectString(obj).ToLower();
            return ((str == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(6512)) || (str == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7496)));
        }
        catch
        {
            return returnValue;
        }
    }

    /// <summary>
    /// Builds one T per row through the parameterless constructor and fills each public property
    /// whose name is a column of the table. A null or empty table gives null rather than an empty
    /// list, so callers must check for null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<T> TableToList<T>(DataTable dt) where T: new()
    {
        if ((dt == null) || (dt.Rows.Count == 0))
        {
            return null;
        }
        List<T> list = new List<T>();
        PropertyInfo[] properties = typeof(T).GetProperties();
        foreach (DataRow row in dt.Rows)
        {
            T item = Activator.CreateInstance<T>();
            foreach (PropertyInfo info in properties)
            {
                if (dt.Columns.Contains(info.Name))
                {
                    object obj2 = row[info.Name];
                    // DBNull cells are skipped, leaving the property at its default value.
                    if (obj2 != DBNull.Value)
                    {
                        try
                        {
                            // A property whose type name equals the string from ol99ukmDA(8106)
                            // gets the cell text run through HtmlDecode; any other property gets
                            // the raw cell value.
                            if (info.PropertyType.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8106))
                            {
                                info.SetValue(item, HttpUtility.HtmlDecode(obj2.ToString()), null);
                            }
                            else
                            {
                                // SetValue needs the cell's runtime type to fit the property, so
                                // an Int64 cell into an int property throws. The empty catch then
                                // leaves that property at its default and carries on.
                                info.SetValue(item, obj2, null);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Uses the same mapping as TableToList but skips the column check. A property with no matching
    /// column makes row[name] throw, and the per-property catch absorbs it. Matching string-type
    /// properties get plain ToString() text, with no HTML decoding.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<T> RowsToList<T>(DataRow[] rows) where T: new()
    {
        if ((rows == null) || (rows.Length == 0))
        {
            return null;
        }
        List<T> list = new List<T>();
        foreach (DataRow row in rows)
        {
            T item = Activator.CreateInstance<T>();
            foreach (PropertyInfo info in typeof(T).GetProperties())
            {
                try
                {
                    object obj2 = row[info.Name];
                    if ((obj2 != null) && (obj2 != DBNull.Value))
                    {
                        if (info.PropertyType.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8106))
                        {
                            info.SetValue(item, obj2.ToString(), null);
                        }
                        else
                        {
                            info.SetValue(item, obj2, null);
                        }
                    }
                }
                catch
                {
                }
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Fills one T from a single row using the RowsToList rules. A null row gives default(T), which
    /// is null for reference types.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T RowToModel<T>(DataRow row) where T: new()
    {
        if (row == null)
        {
            return default(T);
        }
        T local = Activator.CreateInstance<T>();
        PropertyInfo[] properties = typeof(T).GetProperties();
        foreach (PropertyInfo info in properties)
        {
            try
            {
                if (row[info.Name] != DBNull.Value)
                {
                    if (info.PropertyType.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8106))
                    {
                        info.SetValue(local, ToObjectString(row[info.Name]), null);
                    }
                    else
                    {
                        info.SetValue(local, row[info.Name], null);
                    }
                }
            }
            catch
            {
            }
        }
        return local;
    }

    /// <summary>
    /// Converts the whole table and returns the first object, or default(T) when the table is null
    /// or has no rows.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T TableToModel<T>(DataTable dt) where T: new()
    {
        List<T> list = TableToList<T>(dt);
        if ((list == null) || (list.Count <= 0))
        {
            return default(T);
        }
        return list[0];
    }

    /// <summary>
    /// Maps only rows[0]; any later rows are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T RowsToModel<T>(DataRow[] rows) where T: new()
    {
        if ((rows == null) || (rows.Length < 1))
        {
            return default(T);
        }
        return RowToModel<T>(rows[0]);
    }

    /// <summary>
    /// Creates a new table named by ol99ukmDA(8136), with one column per public property of the
    /// entity's runtime type, so a subclass passed in contributes its extra properties. It then
    /// adds one row of property values in the same order. Columns added by name alone take the
    /// DataTable default type, string. The returned row stays attached to that table through its
    /// Table property.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DataRow ModelToRow<T>(T entity) where T: new()
    {
        if ((object)entity == null)
        {
            return null;
        }
        Type type = entity.GetType();
        PropertyInfo[] properties = type.GetProperties();
        DataTable table = new DataTable(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8136));
        for (int i = 0; i < properties.Length; i++)
        {
            table.Columns.Add(properties[i].Name);
        }

        object[] pars = new object[properties.Length];
        for (int j = 0; j < properties.Length; j++)
        {
            pars[j] = properties[j].GetValue(entity, null);
        }

        table.Rows.Add(pars);
        return table.Rows[0];
    }

    /// <summary>
    /// 将对象类型的值，修改到DataRow行中。
    /// </summary>
    /// <typeparam name="T">对象类型</typeparam>
    /// <param name="row">DataRow</param>
    /// <param name="item">对象</param>
    /// <param name="Fields">对象进行设置的字段名称集合【用,隔开】</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ModifyModelToDataRow<T>(DataRow row, T item, string Fields) where T: new()
    {
        // Copies property values from item into the row. When Fields is non-empty, only the
        // properties it names are copied; a null or empty Fields copies every property.
        PropertyInfo[] properties = typeof(T).GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            try
            {
                // Wrapping both Fields and each property name in the ol99ukmDA(8144) string makes
                // Contains match whole entries only. A property named Id then does not match
                // inside an entry UserId, provided Fields separates its entries with that same
                // string.
                string str = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8144) + Fields + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8144);
                if (!string.IsNullOrEmpty(Fields) && !str.Contains(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8144) + properties[i].Name + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8144)))
                {
                    continue;
                }
                // The != compares object references, so boxed values such as two equal ints still
                // count as different and are written again. A missing column or a value the column
                // cannot take throws, and the catch skips just that property.
                if (row[properties[i].Name] != properties[i].GetValue(item, null))
                {
                    row[properties[i].Name] = properties[i].GetValue(item, null);
                }
            }
            catch
            {
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string UnicodeToGB2312(string input)
    {
        string str = "";
        if (!string.IsNullOrEmpty(input))
        {
            // Removes the ol99ukmDA(8150) string and splits the rest on 'u'. Each piece after the
            // first is then read as hex and becomes one char, so a piece 4e2d gives the char with
            // code 0x4E2D.
            string[] strArray = input.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8150), "").Split(new char[] { 'u' });
            try
            {
                // Index 0 holds whatever came before the first 'u' and is dropped.
                for (int i = 1; i < strArray.Length; i++)
                {
                    // The char cast keeps only the low 16 bits, so a piece 10041 gives code
                    // 0x0041. A piece too large for int throws OverflowException, which this catch
                    // does not handle.
                    str = str + ((char) int.Parse(strArray[i], System.Globalization.NumberStyles.HexNumber)).ToString();
                }
            }
            catch (FormatException exception)
            {
                // A bad piece replaces everything built so far with the exception message, so
                // callers receive that text rather than an error.
                str = exception.Message;
            }
        }
        return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GB2312ToUnicode(string input)
    {
        string str1 = "";
        if (!string.IsNullOrEmpty(input))
        {
            for (int i = 0; i < input.Length; i++)
            {
                // Each char adds the ol99ukmDA(8158) prefix followed by its code formatted with
                // the ol99ukmDA(8168) format string. Null or empty input gives an empty string.
                str1 = str1 + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8158) + ((int) input[i]).ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8168));
            }
        }
        return str1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static MemoryStream _ObjectToStream(object o)
    {
        MemoryStream serializationStream = new MemoryStream();
        // Serialization errors are swallowed, so the returned stream may be empty or only partly
        // written. After Serialize its Position sits at the end, so a caller must seek back to 0
        // before passing it to _StreamToObject.
        try
        {
            new BinaryFormatter().Serialize(serializationStream, o);
        }
        catch (Exception)
        {
        }
        return serializationStream;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object _StreamToObject(Stream sr)
    {
        // Reads from the stream's current position with a Clone streaming context. Any failure
        // returns null, so a null result may mean either a failed read or a stored null.
        object obj2 = null;
        try
        {
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            obj2 = formatter.Deserialize(sr);
        }
        catch (Exception)
        {
        }
        return obj2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] ObjectToBytes(object o)
    {
        byte[] buffer;
        // Unlike _ObjectToStream, serialization errors propagate to the caller.
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, o);
            formatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // bytes written, so the result may end in unused zero bytes.
            buffer = stream.GetBuffer();
        }
        return buffer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object BytesToObject(byte[] buff)
    {
        object obj2;
        // Deserialize stops at the end of one object graph, so trailing zero bytes left by
        // ObjectToBytes are not read. Errors propagate to the caller.
        using (MemoryStream stream = new MemoryStream(buff))
        {
            IFormatter formatter = new BinaryFormatter();
            obj2 = formatter.Deserialize(stream);
        }
        return obj2;
    }
}
