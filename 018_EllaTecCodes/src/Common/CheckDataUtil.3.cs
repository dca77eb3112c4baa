/*
 * Static helpers that turn loosely typed or textual input into usable values: dates from objects,
 * strings or epoch milliseconds, formatted date strings, the host part of an address, a mobile
 * user-agent flag, a user id taken from a cookie value, a CDN address, and flag-mask permission
 * checks. The methods share no state and can be called in any order. The parsing helpers report
 * bad input through sentinel values instead of exceptions: the date helpers return
 * DateTime.MinValue, and the string helpers return an empty string, false or null. Callers must
 * therefore test for those values. The object overload of DateTime_ToString passes its input
 * through Check_DateTime, so it falls back in the same way.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Common
{
    public partial class CheckDataUtil
    {
        /// <summary>
        /// 检查DataTime值,分析该值是否可作为时间使用,如果可用返回DateTime
        /// </summary>
        /// <param name="_o">object值</param>
        /// <returns>DataTime</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.DateTime Check_DateTime(object _o)
        {
            // Any exception from the conversions below is caught and turned into
            // DateTime.MinValue, so callers never see a FormatException, and MinValue also serves
            // as the "no date" result.
            try
            {
                System.DateTime temp;
                // Null, and any value whose ToString is empty, such as "" or DBNull.Value, maps to
                // MinValue without any conversion attempt.
                if ((_o == null) || string.IsNullOrEmpty(_o.ToString()))
                {
                    temp = System.DateTime.MinValue;
                }
                else
                {
                    // A boxed DateTime is matched by its exact type and unboxed directly, which
                    // keeps its Kind.
                    if ((_o.GetType() == typeof(System.DateTime)))
                    {
                        temp = ((System.DateTime)(_o));
                    }
                    else
                    {
                        System.DateTime dt = new System.DateTime();
                        // For strings, Convert.ToDateTime parses with the current thread culture
                        // and throws on text it cannot read, which sends control to the catch
                        // block.
                        dt = Convert.ToDateTime(_o);
                        // Only a first result of exactly MinValue triggers a second parse of the
                        // text with the zh-cn culture; any later value is accepted as is.
                        bool myResult = (dt > System.DateTime.MinValue);
                        if (myResult)
                        {
                            temp = dt;
                        }
                        else
                        {
                            temp = System.DateTime.Parse(_o.ToString(), System.Globalization.CultureInfo.GetCultureInfo("zh-cn"), System.Globalization.DateTimeStyles.None);
                        }
                    }
                }
                return temp;
            }
            catch (System.Exception ex)
            {
                // This only writes to debug output. _o cannot be null here, because the null case
                // returns before any conversion that could throw.
                System.Diagnostics.Debug.WriteLine(((("出错" + ex.ToString()) + "\r\n" + _o.GetType().ToString()) + "\r\n" + _o.ToString()));
                return System.DateTime.MinValue;
            }
        }

        /// <summary>
        /// DateTime_ToString 时间方法
        ///  yz   短时间  yyyy-MM-dd
        ///  hd   长时间  yyyy-MM-dd hh:mm:ss
        ///  yn   短时间  yyyy/MM/dd
        ///  ns   长时间  yyyy/MM/dd hh:mm:ss
        ///  yzx  系统区域格式
        ///  其他 短时间  yyyy-MM-dd
        /// </summary>
        /// <param name="t"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DateTime_ToString(object t, string kind)
        {
            // Null or unconvertible input becomes MinValue first, so null with "yz" gives
            // "0001-01-01" instead of an error.
            return DateTime_ToString(CheckDataUtil.Check_DateTime(t), kind);
        }

        /// <summary>
        /// DateTime_ToString 时间方法
        ///  yz   短时间  yyyy-MM-dd
        ///  hd   长时间  yyyy-MM-dd hh:mm:ss
        ///  yn   短时间  yyyy/MM/dd
        ///  ns   长时间  yyyy/MM/dd hh:mm:ss
        ///  yzx  系统区域格式
        ///  其他 短时间  yyyy-MM-dd
        /// </summary>
        /// <param name="t"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DateTime_ToString(System.DateTime t, string kind)
        {
            string result;
            // kind is matched case-sensitively, and a null or unknown kind falls through to the
            // default branch.
            switch (kind)
            {
                case "yz":  //短时间  yyyy-MM-dd
                    // Fixing the zh-cn culture keeps the calendar and separators independent of
                    // the machine's culture.
                    result = t.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("zh-cn"));
                    break;
                case "hd": //长时间  yyyy-MM-dd hh:mm:ss
                    {
                        // This pattern puts two spaces between the date and the time, and hh is
                        // the 12-hour hour with no AM/PM marker, so 14:05:09 prints its time part
                        // as 02:05:09.
                        result = t.ToString("yyyy-MM-dd  hh:mm:ss", CultureInfo.GetCultureInfo("zh-cn"));
                        break;
                    }
                case "yn":  //短时间  yyyy/MM/dd
                    {
                        result = t.ToString("yyyy/MM/dd", CultureInfo.GetCultureInfo("zh-cn"));
                        break;
                    }
                case "ns":  //长时间  yyyy/MM/dd hh:mm:ss
                    {
                        // The time part has the same two spaces and 12-hour hour as "hd", but the
                        // date uses slashes.
                        result = t.ToString("yyyy/MM/dd  hh:mm:ss", CultureInfo.GetCultureInfo("zh-cn"));
                        break;
                    }
                case "yzx":
                    // This uses the general pattern of the operating system's install UI culture,
                    // not the thread's current culture, so the output can differ between machines.
                    result = t.ToString(CultureInfo.InstalledUICulture);
                    break;
                default:
                    result = t.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("zh-cn"));
                    break;
            }
            return result;
        }

        /// <summary>
        /// 获取域名
        /// </summary>
        /// <param name="_url">域名地址</param>
        /// <returns>域名</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Getdomain(string _url)
        {
            int p;
            string result;
            if (string.IsNullOrEmpty(_url))
            {
                return "";
            }
            // Trimming and lowercasing make the scheme removal case-insensitive, and the returned
            // host is lowercase.
            _url = _url.Trim().ToLower();
            if (_url.Contains("http"))
            {
                // Only these two exact prefixes are removed. Text that contains "http" in some
                // other form keeps it.
                _url = _url.Replace("http://", "").Replace("https://", "");
            }
            p = _url.IndexOf("/", 0);
            if ((p == -1))
            {
                result = _url;
            }
            else
            {
                result = _url.Substring(0, p);
            }
            return result;
        }

        /// <summary>
        /// 验证是否是移动设备
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsMobile(string ua)
        {
            try
            {
                if (string.IsNullOrEmpty(ua))
                {
                    return false;
                }
                else
                {
                    // The alternation matches any of these tokens anywhere in the user agent,
                    // ignoring case, so any agent containing "mobile" counts as mobile.
                    var ptttn = "Android|webOS|iPhone|iPod|BlackBerry|Mobile";
                    // A new Regex is built on every call.
                    Regex RegCommon = new System.Text.RegularExpressions.Regex(ptttn, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    return RegCommon.IsMatch(ua);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("IsMobile出错" + ex.ToString()));
                return false;
            }
        }

        /// <summary>
        /// dataTime转换
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.DateTime Date_ToLocalTime(string s)
        {
            System.DateTime result;
            double d;
            bool p;
            bool t;
            t = !string.IsNullOrEmpty(s);
            if ((t == false))
            {
                result = System.DateTime.MinValue;
            }
            else
            {
                // TryParse reads the number in the current culture and allows a fraction or an
                // exponent. Text that fails to parse gives MinValue.
                p = System.Double.TryParse(s, out d);
                if ((p == false))
                {
                    result = System.DateTime.MinValue;
                }
                else
                {
                    try
                    {
                        // The number is taken as milliseconds since the Unix epoch in UTC. For
                        // example, "1000" is one second past the epoch, which is then shifted to
                        // local time.
                        System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                        // Results outside the DateTime range throw ArgumentOutOfRangeException,
                        // which the catch below turns into MinValue.
                        dt = dt.AddMilliseconds(d);
                        result = dt.ToLocalTime();
                    }
                    catch
                    {
                        result = System.DateTime.MinValue;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 拆分cookie里的userdata,将userd验证通过的userid返回，未通过的返回null
        /// </summary>
        /// <param name="userdata">cookie['userdata']</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CheckUserID(string userdata)
        {
            string result;
            if ((string.IsNullOrEmpty(userdata) == true))
            {
                result = null;
            }
            else
            {
                // The prefix test ignores case, so "USERID=..." is accepted too.
                bool be = userdata.StartsWith("userID", StringComparison.OrdinalIgnoreCase);
                if ((be == false))
                {
                    result = null;
                }
                else
                {
                    // This drops the six-letter prefix plus one separator character, whatever that
                    // character is. "userID=a|42|x,b" becomes "a|42|x,b".
                    userdata = userdata.Remove(0, 7);
                    string[] rs = userdata.Split(new char[] {
                ','}
                , StringSplitOptions.RemoveEmptyEntries);
                    // Only the first comma-separated item is used. If everything after the prefix
                    // is commas, no items remain and the result is null.
                    if ((rs.Length > 0))
                    {
                        userdata = rs[0];
                        string[] strAttr = userdata.Split(new char[] {
                '|'}
                , StringSplitOptions.RemoveEmptyEntries);
                        // The id is the second '|' field of that item, and the result for "a|42|x"
                        // is "42". Empty fields are dropped before counting, so "a||42" still
                        // yields "42", while "|42" yields null.
                        if ((strAttr.Length > 1))
                        {
                            result = strAttr[1].Trim();
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 拼接CDN服务器URL
        /// </summary>
        /// <param name="IsCdnHttp"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CdnQurey(bool IsCdnHttp, string sn)
        {
            string rurl;
            bool temp;
            temp = IsCdnHttp;
            if ((temp == true))
            {
                // sn is placed between a fixed prefix and suffix without checks, and a null sn
                // simply leaves the two joined.
                rurl = "http://cdn" + sn + ".baidu.com";
            }
            else
            {
                // When IsCdnHttp is false, a fixed literal is returned instead of a URL.
                rurl = "google";
            }
            return rurl;
        }

        /// <summary>
        /// 检查权限
        /// </summary>
        /// <param name="right">右侧权限值</param>
        /// <param name="currentUserRight">左侧函数传递权限值</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long CheckPurview(EnumOperatorPurview right, long currentUserRight)
        {
            // The stored number is read as a set of enum flags and masked with the required right.
            // For example, 6 masked with 2 returns 2, while 6 masked with 1 returns 0. A nonzero
            // result means at least one requested flag is held.
            var rights = (EnumOperatorPurview)currentUserRight;
            var rightss = rights & right;
            return (long)rightss;
        }

        /// <summary>
        ///  检查该站点是否具有权限
        /// </summary>
        /// <param name="right"></param>
        /// <param name="sitePv"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckSitePurview(EnumSitePurview right, long sitePv)
        {
            // This is true when sitePv shares at least one bit with the right. For example, sitePv
            // 5 with a right of 4 gives true, and with a right of 2 gives false.
            return (sitePv & (long)right) > 0;
        }
    }
}
