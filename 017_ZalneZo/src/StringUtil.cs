/*
 * Provides static helpers that return a new GUID string, build a random string of letters and
 * digits, and turn an arbitrary object into an int, double, decimal or DateTime. The conversions
 * fall back to 0 or DateTime.MinValue instead of failing. The methods share no state and can be
 * called in any order. Each conversion unboxes the value directly when its runtime type is exactly
 * the target type, and otherwise parses its ToString() text.
 */
using System;

namespace ZalneZo
{
    public class StringUtil
    {
        ///   <summary>   
        ///   生成32位GUID
        ///   </summary>   
        ///   <returns></returns>   
        public static string GetNewGuid()
        {
            // The "N" format writes the 32 hex digits with no hyphens or braces.
            return System.Guid.NewGuid().ToString("N");
        }

        ///   <summary>   

        ///   获取N位数随机数
        ///   </summary>   
        ///   <returns></returns>   

        public static string GetRandomNum(int length)
        {
            // A new Random is created on every call, so no generator is kept between calls.
            var random = new Random();

            string s = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ01234567890";
            string result = "";
            // A length of zero or less skips the loop and returns an empty string.
            for (int i = 0; i < length; i++)
            {
                // Next's upper bound is exclusive, so the index runs from 0 to s.Length - 1 and
                // each pick is one character of s.
                result += s.Substring(random.Next(0, s.Length), 1);

            }
            return result;
        }

        /// <summary>
        /// 用默认值转换为Int
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static int Check_Int(object _o)
        {
            int i = 0;
            if (_o == null)
            {
                i = 0;
            }
            else if (_o.GetType() != typeof(int))
            {
                string s = _o.ToString();
                if (!string.IsNullOrEmpty(s))
                {
                    // The TryParse result is ignored: failed text leaves i at 0. For example, "12"
                    // gives 12, "1.5" gives 0, and a boxed long 5 becomes "5" and then 5.
                    int.TryParse(s, out i);
                }
            }
            else
            {
                // Unboxing is valid only because the runtime type was just checked to be exactly
                // int.
                i = (int)_o;
            }
            return i;
        }

        /// <summary>
        /// 用默认值转换为Double
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static double Check_Double(object _o)
        {
            double intValue = 0;  //默认值为0
            // The null test comes first so ToString() is never called on null; empty text also
            // maps to 0.
            if (_o == null || string.IsNullOrEmpty(_o.ToString()))
            {
                intValue = 0;
            }
            else if (_o.GetType() != typeof(double))
            {
                double a;
                // No format provider is passed, so the current culture decides the decimal
                // separator. Unparsable text leaves a at 0, and a boxed int 3 becomes 3.0.
                double.TryParse(_o.ToString(), out a);
                intValue = a;
            }
            else
            {
                intValue = (double)_o;
            }
            return intValue;
        }

        /// <summary>
        /// 用默认值转换为Decimal
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static decimal Check_Decimal(object _o)
        {
            decimal intValue = 0;  //默认值为0
            try
            {
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))
                {
                    intValue = 0;
                }
                else if (_o.GetType() != typeof(decimal))
                {
                    // decimal.Parse throws on bad text, for example "abc", and the catch below
                    // then returns 0.
                    intValue = decimal.Parse(_o.ToString());
                }
                else
                {
                    intValue = (decimal)_o;
                }
            }
            catch (Exception ex)
            {
                // _o cannot be null here, because the null branch does nothing that throws.
                System.Diagnostics.Debug.WriteLine("Check_Decimal:ex:" + ex.ToString() + "old:" + _o.GetType().ToString() + ": " + _o);
                intValue = 0;
            }
            return intValue;
        }

        /// <summary>
        /// 用默认值转换时间类型（容错处理）
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static DateTime Check_DateTime(object _o)
        {
            DateTime dtValue = DateTime.MinValue;  //默认值为最小时间
            try
            {
                if (_o == null || string.IsNullOrEmpty(_o.ToString()) == true)
                {
                    // Returning here skips both the parsing and the catch.
                    return DateTime.MinValue;
                }
                else if (_o.GetType() != typeof(DateTime))
                {
                    // The text must match one of these formats exactly, with invariant culture.
                    // Text that matches none of them throws FormatException and lands in the
                    // catch, giving DateTime.MinValue.
                    DateTime exactValue = DateTime.ParseExact(_o.ToString(), new string[] { "yyyyMMdd", "yyyy-MM-dd", "yyyy/M/d", "yyyy/MM/dd", "yyyy.MM.d", "yyyy.MM.dd", "yyyy年MM月dd日", "yyyyMMddHHmmss", "yyyy-MM-dd HH:mm:ss" }, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None);
                    if (exactValue != DateTime.MinValue)
                    {
                        dtValue = exactValue;
                    }
                    else
                    {
                        // This general parse runs only when an exact match produced
                        // DateTime.MinValue itself.
                        dtValue = DateTime.Parse(_o.ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None);
                    }
                }
                else
                {
                    dtValue = (DateTime)_o;
                }
            }
            catch (Exception ex)
            {
                // As in Check_Decimal, _o is non-null in this catch.
                System.Diagnostics.Debug.WriteLine("Check_DateTime:ex:" + ex.ToString() + "old:" + _o.GetType().ToString() + ": " + _o);
                dtValue = DateTime.MinValue;
            }
            return dtValue;
        }
    }
}
