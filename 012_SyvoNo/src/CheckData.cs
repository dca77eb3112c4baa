/*
 * Static helpers turn loosely typed object values into bool, long, int, uint, string or DateTime,
 * returning a default (false, 0, empty string or DateTime.MinValue) instead of throwing when the
 * value is null, empty or unparsable. The rest are small codecs: a Base64 variant that swaps '+'
 * and '/' for '.' and '*', SQLite LIKE escaping, IPv4 text to a long and back, bounded repeated
 * URL decoding, and a machine identifier read through WMI. The class has no fields, so no state is
 * shared and the methods can be called in any order. Many parameters are typed object but are cast
 * straight to string, so callers should pass a string or null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;

namespace SyvoNo
{
    /// <summary>
    /// Every member is static.
    /// </summary>
    class CheckData
    {
        public static bool Check_Bool(object _o)
        {
            // Null, an empty ToString() result and any parse failure all leave the default false.
            bool _result = false;
            try
            {
                // Empty branches keep the default. Only the text "true" or "false", ignoring case
                // and surrounding white space, parses; "1" or "yes" throws into the catch.
                if (_o == null) { }
                else if (string.IsNullOrEmpty(_o.ToString())) { }
                else if (_o.GetType() == typeof(bool)) { _result = (bool)_o; }
                else { _result = bool.Parse(_o.ToString()); }
            }
            catch (Exception ex)
            {
                // _o cannot be null here, because the null branch never throws.
                Debug.WriteLine("Check_Bool:" + ex.ToString() + "," + _o.GetType().ToString() + "," + _o.ToString());
                _result = false;
            }
            return _result;
        }

        public static long Check_Long(object _o)
        {
            // A boxed long is unboxed directly. Other values go through their text, so a boxed int
            // 5 becomes "5" and then 5, while "5.0" or a value past the long range fails and
            // yields 0.
            long _result = 0;
            try
            {
                if (_o == null) { }
                else if (string.IsNullOrEmpty(_o.ToString())) { }
                else if (_o.GetType() == typeof(long)) { _result = (long)_o; }
                else { _result = long.Parse(_o.ToString()); }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Check_Long:" + ex.ToString() + "," + _o.GetType().ToString() + "," + _o.ToString());
                _result = 0;
            }
            return _result;
        }

        /// <summary>
        /// 字符串编码到base64字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Base64Encode(object data)
        {
            string dataBase64 = null;
            try
            {
                // A non-string argument throws InvalidCastException here, and it propagates
                // through the rethrow below. Null and "" both encode to "".
                if (string.IsNullOrEmpty((string)data))
                {
                    dataBase64 = string.Empty;
                }
                else
                {
                    // Input is encoded as UTF-8 before Base64. Padding '=' is left untouched; only
                    // '+' and '/' are swapped.
                    dataBase64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((string)data)).Replace("+", ".").Replace("/", "*");  //为了防止和服务器传输的时候URL变成解码后的Base64
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataBase64;
        }

        /// <summary>
        /// base64字符串解码到原字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Base64Decode(object data)
        {
            string result = null;
            try
            {
                // The reverse mapping must match Base64Encode: '.' goes back to '+' and '*' to
                // '/'. Malformed input throws FormatException to the caller rather than returning
                // a default.
                if (string.IsNullOrEmpty((string)data))
                {
                    result = string.Empty;
                }
                else
                {
                    result = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data.ToString().Replace(".", "+").Replace("*", "/")));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public static string Check_String(object _o)
        {
            // Never returns null; null and empty input both give "".
            string _result = "";
            try
            {
                if (_o == null) { _result = ""; }
                else if (string.IsNullOrEmpty(_o.ToString())) { _result = ""; }
                else
                {
                    _result = _o.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged through MyDeBug and the method still returns the last value
                // of _result.
                string errorMsg = "CheckData-Check_String" + (ex == null ? "" : ex.ToString());
                MyDeBug.debug(errorMsg);
            }
            return _result;
        }

        public static int Check_Int(object _o)
        {
            // For a boxed int, strValue stays empty, so the parse block below is skipped and the
            // unboxed value stands.
            int _result = 0;
            try
            {
                if (_o == null) { }
                else
                {
                    string strValue = string.Empty;
                    if (_o.GetType() == typeof(int))
                    {
                        _result = (int)_o;
                    }
                    else
                    {
                        strValue = _o.ToString();
                    }

                    if (string.IsNullOrEmpty(strValue)) { }
                    else
                    {
                        int intValue;
                        // TryParse fails on text such as "3.5" or "99999999999", and those give 0
                        // without reaching the catch.
                        if (int.TryParse(strValue, out intValue))
                        {
                            _result = intValue;
                        }
                        else
                        {
                            _result = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = "CheckData-Check_Int" + (ex == null ? "" : ex.ToString());
                MyDeBug.debug(errorMsg);
            }
            return _result;
        }

        /// <summary>
        /// SQLiteLike关键词过滤 ==注意，ESCAPE之后的只能是单个字符，转义写法需要稍作变化
        /// </summary>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public static string sqliteEscape(object keyWord)
        {
            // Escapes a string for a LIKE pattern whose ESCAPE character is '/', so the SQL must
            // say ESCAPE '/'. keyWord must be a non-null string.
            string keyWordResult = "";
            // '/' is doubled first; if it came later, the slashes added for the other characters
            // would be doubled again. Example: "50%_a" becomes "50/%/_a".
            keyWord = ((string)keyWord).Replace("/", "//");//再转换/
            keyWord = ((string)keyWord).Replace("&", "/&");
            keyWord = ((string)keyWord).Replace("%", "/%");
            keyWord = ((string)keyWord).Replace("(", "/(");
            keyWord = ((string)keyWord).Replace("_", "/_");
            keyWord = ((string)keyWord).Replace(")", "/)");
            keyWord = ((string)keyWord).Replace("[", "/[");
            keyWord = ((string)keyWord).Replace("]", "/]");
            // The single quote is doubled for an SQL string literal, not escaped with '/'.
            keyWord = ((string)keyWord).Replace("'", "''");
            keyWordResult = (string)keyWord;
            return keyWordResult;
        }

        /// <summary>
        /// 日期时间类型转字符串
        /// </summary>
        /// <param name="t"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public static string DateTime_ToString(DateTime t, object kind)
        {
            string _result = null;
            // kind is cast to string, so it must be a string or null. Null and unknown kinds fall
            // through to the full "yyyy-MM-dd HH:mm:ss" form.
            if ((string)kind == "long") _result = t.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if ((string)kind == "date") _result = t.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo);
            else if ((string)kind == "time") _result = t.ToString("HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if ((string)kind == "month") _result = t.ToString("MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if ((string)kind == "local") _result = t.ToString(DateTimeFormatInfo.CurrentInfo);
            else _result = t.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            return _result;
        }

        /// <summary>
        /// 尝试任意类型数据装换成时间类型
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static DateTime Check_DateTime(object _o)
        {
            // DateTime.MinValue stands for "no value" for null, empty or unparsable input.
            DateTime _result = DateTime.MinValue;
            try
            {
                if (_o == null) { }
                else if (string.IsNullOrEmpty(_o.ToString())) { }
                else if (_o.GetType() == typeof(DateTime)) { _result = (DateTime)_o; }
                else
                {
                    DateTime tTemp = DateTime.MinValue;
                    // The formats are tried in this order against the invariant culture. Formats
                    // without a year or without a date take the missing parts from the current
                    // date.
                    string[] formats = new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd H:m:s", "yyyy/M/d H:m:s", "yyyy-M-d H:m:s", "MM-dd HH:mm:ss", "M-d H:m:s", "MM-dd HH:mm:ss", "yyyy-MM-dd", "yyyy-M-d", "HH:mm:ss", "H:m:s", "M/d/yyyy HH:mm:ss tt", "M/d/yyyy H:m:s tt" };
                    DateTime.TryParseExact(_o.ToString(), formats, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out tTemp);
                    // A failed TryParseExact leaves tTemp at MinValue, so a genuine MinValue match
                    // also falls through to the general parse.
                    if (tTemp != DateTime.MinValue)
                    {
                        _result = tTemp;
                    }
                    else
                    {
                        // DateTime.Parse throws on text it cannot read, and the catch turns that
                        // into MinValue.
                        _result = DateTime.Parse(_o.ToString(), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Check_DateTime:" + ex.ToString() + "," + _o.GetType().ToString() + "," + _o.ToString());
                _result = DateTime.MinValue;
            }
            return _result;
        }

        /// <summary>
        /// IP转换为int64
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static long IpToInt(object ip)
        {
            string[] sArray;
            try
            {
                sArray = ((string)ip).Split('.');
                return long.Parse(sArray[0]) << 24 | long.Parse(sArray[1]) << 16 | long.Parse(sArray[2]) << 8 | long.Parse(sArray[3]);
            }
            catch
            {
                // Fewer than four parts (index out of range), non-numeric parts or a null or
                // non-string argument all give 0. Parts after the fourth are ignored.
                return 0;
            }

        }

        public static uint Check_UInt(object _o)
        {
            // Same flow as Check_Int: a boxed uint is taken as is, and anything else is parsed
            // from its text.
            uint _result = 0;
            try
            {
                if (_o == null) { }
                else
                {
                    string strValue = string.Empty;
                    if (_o.GetType() == typeof(uint))
                    {
                        _result = (uint)_o;
                    }
                    else
                    {
                        strValue = _o.ToString();
                    }

                    if (string.IsNullOrEmpty(strValue)) { }
                    else
                    {
                        uint uintValue;
                        // Negative text such as "-1" fails this parse and gives 0.
                        if (uint.TryParse(strValue, out uintValue))
                        {
                            _result = uintValue;
                        }
                        else
                        {
                            _result = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = "CheckData-Check_UInt" + (ex == null ? "" : ex.ToString());
                MyDeBug.debug(errorMsg);
            }
            return _result;
        }

        /// <summary>
        /// int64转换成IP地址
        /// </summary>
        /// <param name="ipInt"></param>
        /// <returns></returns>
        public static string IntToIp(long ipInt)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append((ipInt >> 24) & 0xFF).Append(".");
                sb.Append((ipInt >> 16) & 0xFF).Append(".");
                sb.Append((ipInt >> 8) & 0xFF).Append(".");
                sb.Append(ipInt & 0xFF);
                return sb.ToString();
            }
            catch
            {
                return string.Empty; ;
            }
        }

        /// <summary>
        /// 网卡硬件地址，取不到时为硬盘序列号
        /// </summary>
        public static string DISKID
        {
            get
            {
                // The property queries WMI again on every read; nothing is cached.
                string temp = "";
                try
                {
                    temp = "";
                    // MAC addresses of IP-enabled adapters are joined with a leading and trailing
                    // comma, as ",mac1,mac2,". The value "," means none were found.
                    string _temp = ",";

                    //获取网卡硬件地址
                    using (System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration"))
                    {
                        using (System.Management.ManagementObjectCollection moc = mc.GetInstances())
                        {
                            using (System.Management.ManagementObjectCollection.ManagementObjectEnumerator moe = moc.GetEnumerator())
                            {
                                while (moe.MoveNext())
                                {
                                    using (System.Management.ManagementObject mo = (System.Management.ManagementObject)moe.Current)
                                    {
                                        if ((bool)mo["IPEnabled"])
                                            _temp = _temp + mo["MacAddress"].ToString() + ",";
                                    }
                                }
                            }
                        }
                    }
                    // If no adapter matched, or the adapter query threw, control falls through to
                    // the disk serial lookup.
                    if (_temp != ",")
                        return _temp;
                }
                catch
                {
                }



                try
                {
                    //获取硬盘序列号
                    using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia"))
                    {
                        using (System.Management.ManagementObjectCollection.ManagementObjectEnumerator moe = searcher.Get().GetEnumerator())
                        {
                            while (moe.MoveNext())
                            {
                                using (System.Management.ManagementObject mo = (System.Management.ManagementObject)moe.Current)
                                {
                                    // A null SerialNumber throws here, and the catch turns the
                                    // whole result into "". Otherwise the first non-empty trimmed
                                    // serial wins.
                                    temp = mo["SerialNumber"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(temp)) break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    temp = "";
                }
                return temp;
            }
        }

        /// <summary>
        /// 清空开始结尾字符
        /// </summary>
        /// <param name="strOriginal"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CleanStartEndChar(object strOriginal, object str)
        {
            string strResult;
            try
            {
                // str is treated as a set of characters rather than a substring: ("[[a]]", "[]")
                // gives "a", and interior matches are kept.
                if (string.IsNullOrEmpty((string)strOriginal) || string.IsNullOrEmpty((string)str))
                {
                    strResult = (string)strOriginal;
                }
                else
                {
                    strResult = ((string)strOriginal).Trim(((string)str).ToCharArray());
                }
            }
            catch
            {
                strResult = (string)strOriginal;
            }
            return strResult;
        }

        /// <summary>
        /// Decodes at most maxDecodeCount times, and at least once when the count is zero or
        /// negative. Example: "a%2520b" with a count of 2 becomes "a%20b" and then "a b".
        /// </summary>
        public static string CommonUrlDecodeFunction(object text, int maxDecodeCount)
        {
            string text2 = null;
            try
            {
                text2 = (string)text;
                bool flag = !string.IsNullOrEmpty(text2);
                if (flag)
                {
                    bool flag1 = maxDecodeCount <= 0;
                    if (flag1)
                    {
                        maxDecodeCount = 1;
                    }
                    while (maxDecodeCount > 0)
                    {
                        // Text containing '%' is always decoded again while passes remain.
                        bool flag2 = text2.Contains("%");
                        if (flag2)
                        {
                            text2 = System.Web.HttpUtility.UrlDecode(text2);
                        }
                        else
                        {
                            // Without '%' or '+' the text is treated as fully decoded and the loop
                            // stops early.
                            bool flag3 = text2.Contains("+");
                            if (!flag3)
                            {
                                break;
                            }
                            // A '+' is decoded into a space only when the text has no Chinese
                            // characters, so text with Chinese characters keeps its literal '+'.
                            bool flag4 = !IsHasChinese(text2);
                            if (flag4)
                            {
                                text2 = System.Web.HttpUtility.UrlDecode(text2);
                            }
                            else
                            {
                                break;
                            }
                        }
                        maxDecodeCount--;
                    }
                }
            }
            catch
            {
                // Any failure returns the input unchanged.
                text2 = (string)text;
            }
            return text2;
        }

        public static bool IsInteger(object s)
        {
            try
            {
                bool flag = !string.IsNullOrEmpty((string)s);
                // Accepts one or more digits with no sign, separator or decimal point, so "-5" and
                // "1.0" are false. Without RegexOptions.ECMAScript, \d also matches non-ASCII
                // Unicode digits.
                return flag && System.Text.RegularExpressions.Regex.IsMatch((string)s, "^\\d+$");
            }
            catch
            {
            }
            return false;
        }

        public static bool IsHasChinese(object text)
        {
            bool flag = false;
            try
            {
                bool flag2 = !string.IsNullOrEmpty((string)text);
                if (flag2)
                {
                    // Matches a single character in U+4E00 through U+9FA5, part of the CJK Unified
                    // Ideographs block. One such character anywhere makes the result true.
                    flag = System.Text.RegularExpressions.Regex.IsMatch((string)text, "[\\u4e00-\\u9fa5]");
                }
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Returns true only when name is a string exactly equal (ordinal) to one of the listed
        /// names. A non-string argument never matches, because string.Equals(object) needs a
        /// string.
        /// </summary>
        public static bool JudgeNoLimitLengthSetting(object name)
        {
            bool flag = false;
            List<string> list = new List<string>();
            list.Add("block_headerlist_share");
            list.Add("opm_mogUserDomainList_share");
            list.Add("opm_mrgUserDomainList_share");
            list.Add("opm_mlnUserDomainList_share");
            list.Add("opm_molUserDomainList_share");
            list.Add("mrrUserDomainList_share");
            // The loop does not stop at a match; with distinct entries the outcome is the same.
            foreach (string current in list)
            {
                bool flag2 = current.Equals(name);
                if (flag2)
                {
                    flag = true;
                }
            }
            return flag;
        }
    }
}
