/*
 * Static conversion helpers for the history-record code. Lenient converters turn loose objects
 * into long, int, double, string or DateTime and fall back to 0, "" or DateTime.MinValue instead
 * of throwing; other helpers format dates and clean chat HTML. The largest path is search-keyword
 * extraction: GetSearchKey strips marker text, passes the URL through GetSearchURL, then tries a
 * fixed sequence of query-parameter patterns. It decodes the first hit with an encoding picked by
 * GetEncoding1, GetDecodeEncoding or Decode, which round-trip text through HttpUtility to choose
 * UTF-8, GBK or gb2312. GetSearchEngine and GetLastUrl build on Getdomain and Acturl, and the
 * lazily built time-zone table is the only static state.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Diagnostics;
using System.Globalization;

namespace HistoryRecord.Common
{
    public class CheckData
    {
        #region 常量
        /// <summary>
        /// These match the "long", "bymonth", "date" and "time" kinds of DateTime_ToString;
        /// GetStringDataTime(string) uses DateTimeFormat_date.
        /// </summary>
        public const string DateTimeFormat_long = "yyyy-MM-dd HH:mm:ss";
        public const string DateTimeFormat_bymonth = "MM-dd HH:mm:ss";
        public const string DateTimeFormat_date = "yyyy-MM-dd";
        public const string DateTimeFormat_time = "HH:mm:ss";

        #endregion

        #region Func 检查数据类型，转换，非空检查

        /// <summary>
        /// 获取时间字符串
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string GetStringDataTime(string time)
        {
            // Returns "" for null or empty input, for text Convert.ToDateTime cannot parse (via
            // the catch) and for a value equal to DateTime.MinValue; anything else comes back as
            // yyyy-MM-dd. The text is parsed twice with the current culture, once for the MinValue
            // test and once for formatting.
            try
            {
                return !string.IsNullOrEmpty(time) ? Convert.ToDateTime(time) == DateTime.MinValue ? "" : Convert.ToDateTime(time).ToString($"{DateTimeFormat_date}") : "";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        public static string GetStringDataTime(string time,string format)
        {
            // Same rules as the one-argument overload but with a caller-given format; a format
            // string ToString rejects also lands in the catch and yields "".
            try
            {
                return !string.IsNullOrEmpty(time) ? Convert.ToDateTime(time) == DateTime.MinValue ? "" : Convert.ToDateTime(time).ToString(format) : "";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 屏幕色彩
        /// </summary>
        /// <param name="colorDepth"></param>
        /// <returns></returns>
        public static string ColorDepthTostring(int colorDepth)
        {
            // Zero gives "" before the switch is reached.
            if (colorDepth == 0) return "";
            string _result = "";
            switch (colorDepth)
            {
                case 4:
                    _result = "256色";
                    break;
                case 8:
                    _result = "65535色";
                    break;
                case 16:
                    _result = "1677万色";
                    break;
                // Any other depth is reported in the text, e.g. 24 gives "malformed24/colorDepth".
                default:
                    _result = "malformed#/colorDepth";
                    _result = _result.Replace("#", colorDepth.ToString());
                    break;
            }
            return _result;
        }
        /// <summary>
        /// Lookup table for TimeZonetoString, built on its first call and kept for the rest of the
        /// process.
        /// </summary>
        private static Hashtable hashZoneString;
        /// <summary>
        /// 时区代码直接转换为时区文字
        /// </summary>
        /// <param name="_zone">时区代码</param>
        /// <returns>时区文字</returns>
        public static string TimeZonetoString(object _zone)
        {
            // A null zone becomes the empty key, which is not in the table, so the method returns
            // "".
            string key = _zone == null ? "" : _zone.ToString();
            #region 时区列表
            // Filled only once; later calls skip the Add calls, which would throw on the duplicate
            // keys.
            if (hashZoneString == null)
            {
                hashZoneString = new Hashtable();
                hashZoneString.Add("Africa/Abidjan", "(GMT)格林尼治标准时间（如实，达喀尔，亚ID：)");
                hashZoneString.Add("Africa/Accra", "(GMT)格林尼治标准时间（亚克拉）");
                hashZoneString.Add("Africa/Addis_Ababa", "(GMT+3:00)吉布提");
                hashZoneString.Add("Africa/Algiers", "(GMT+1:00)阿尔及尔");
                hashZoneString.Add("Africa/Asmara", "(GMT+3:00)阿斯马拉");
                hashZoneString.Add("Africa/Bamako", "(UTC)");
                hashZoneString.Add("Africa/Bangui", "(GMT+1:00)卢旺达（班吉）");
                hashZoneString.Add("Africa/Banjul", "(GMT+0:00)加纳（班珠尔）");
                hashZoneString.Add("Africa/Bissau", "(GMT+0:00)几内亚比绍共和国");
                hashZoneString.Add("Africa/Blantyre", "(GMT+2:00)安哥拉（布兰太尔）");
                hashZoneString.Add("Africa/Brazzaville", "(GMT+1:00)比兰都冈民剑 （布拉柴维尔）");
                hashZoneString.Add("Africa/Bujumbura", "(GMT+2:00)布隆迪（布琼布拉）");
                hashZoneString.Add("Africa/Cairo", "(GMT+2:00)埃及（开罗）");
                hashZoneString.Add("Africa/Casablanca", "(GMT+0:00)摩洛哥（卡萨布兰卡）");
                hashZoneString.Add("Africa/Ceuta", "(GMT+1:00)西班牙（休达）");
                hashZoneString.Add("Africa/Conakry", "(GMT+0:00)几内亚里");
                hashZoneString.Add("Africa/Dakar", "(GMT+0:00)塞内加尔共和国（达喀尔）");
                hashZoneString.Add("Africa/Dar_es_Salaam", "(GMT+3:00)Dar Es Salaam");
                hashZoneString.Add("Africa/Djibouti", "(GMT+3:00)吉布提");
                hashZoneString.Add("Africa/Douala", "(GMT+1:00)喀麦隆（杜阿拉）");
                hashZoneString.Add("Africa/El_Aaiun", "(GMT+0:00)西撒哈拉（阿尤恩）");
                hashZoneString.Add("Africa/Freetown", "(GMT+0:00)塞拉利昂（费里敦）");
                hashZoneString.Add("Africa/Gaborone", "(GMT+2:00)博茨瓦纳（嘉柏隆那）");
                hashZoneString.Add("Africa/Harare", "(GMT+2:00)渥太华");
                hashZoneString.Add("Africa/Johannesburg", "(GMT+2:00)约翰内斯堡汉斯堡");
                hashZoneString.Add("Africa/Juba", "(UTC)南苏丹（朱巴）");
                hashZoneString.Add("Africa/Kampala", "乌干达（坎帕拉）");
                hashZoneString.Add("Africa/Khartoum", "(GMT+2:00)苏丹（喀土穆）");
                hashZoneString.Add("Africa/Kigali", "(GMT+2:00)卢旺达（基加利）");
                hashZoneString.Add("Africa/Kinshasa", "(GMT+1:00)刚果民主共和国（金沙萨）");
            }
            // Unknown keys fall through to "", the same result as a null zone.
            if (hashZoneString.ContainsKey(key))
                return hashZoneString[key].ToString();
            #endregion
            return "";
        }

        /// <summary>
        /// 根据useragent获取连接类型
        /// </summary>
        /// <param name="_s"></param>
        /// <returns></returns>
        public static string GetConnType(string _s)
        {
            // Null input returns null rather than "".
            if (_s == null) return null;
            // The version must follow the name directly, with no space, as in "iPad4.2". The Linux
            // alternative ends in two literal spaces, so it only matches "Linux  " followed by
            // digits. Matching ignores case and only the first hit is returned.
            string s = @"(Win|Windows|Linux  |Android|iPod|iPhone|iPad)(\d+\.\d+)";
            Regex r = new Regex(s, RegexOptions.IgnoreCase);
            Match m = r.Match(_s);
            if (m.Success)
                return m.Value;
            else
                return null;
        }

        /// <summary>
        /// 返回正确解码的string,传入chartset
        /// </summary>
        /// <param name="ie"></param>
        /// <returns></returns>
        public static Encoding GetEncoding1(string ie)
        {
            if (string.IsNullOrEmpty(ie))
                return null;

            try
            {
                // gb2312 requests are widened to GB18030, a superset, so characters outside gb2312
                // still decode.
                if (string.Compare(ie.ToLower(), "gb2312") == 0)
                    ie = "GB18030";
                // A name Encoding.GetEncoding does not know throws and falls back to UTF-8, so
                // non-empty input never gives null.
                return Encoding.GetEncoding(ie);
            }
            catch
            {
                return Encoding.UTF8;
            }
        }

        #region 时间比较

        /// <summary>
        /// 将原始时间转换为北京时间
        /// </summary>
        /// <param name="t">原始时间</param>
        /// <returns>北京时间</returns> 
        public static DateTime CN_DateTime(DateTime t)
        {
            // MinValue is passed through untouched so the "no date" value survives; subtracting
            // eight hours from it would throw.
            if (t == DateTime.MinValue)
                return t;
            DateTime dtone = t.ToUniversalTime();//原始时间转换为utc时间
            TimeZone local = TimeZone.CurrentTimeZone;//获取所在时区
            // Eight hours are taken off and the result goes to TimeZone.ToLocalTime, which
            // converts non-Local values as if they were UTC and returns Local values unchanged. On
            // a server in UTC+8 an Unspecified input therefore keeps its clock time, while a Local
            // input comes back eight hours earlier.
            DateTime dt = local.ToLocalTime(t.AddHours(-8));
            return dt;
        }
        #endregion

        /// <summary>
        /// 获取解码用的编码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static Encoding GetDecodeEncoding(string value)
        {
            // Runs of %XX escapes are removed first, then '+' signs and runs of two or more '%',
            // leaving only the unescaped text for the round-trip tests below.
            value = Regex.Replace(value, "((\\%[0-9a-fA-F][0-9a-fA-F])+)", "");
            value = value.Replace("+", "");
            value = Regex.Replace(value, "(%){2,}", "");

            string retStr = "";

            // If decoding and re-encoding with UTF-8 reproduces the remaining text (ignoring
            // case), gb2312 is returned. Otherwise the same round trip is tried with GBK, and
            // gb2312 is the fallback when neither reproduces it.
            retStr = System.Web.HttpUtility.UrlDecode(value, System.Text.Encoding.UTF8);
            if (string.Compare(System.Web.HttpUtility.UrlEncode(retStr, Encoding.UTF8), value, true) == 0)
            {
                return Encoding.GetEncoding("gb2312");
            }
            else
            {
                retStr = System.Web.HttpUtility.UrlDecode(value, Encoding.GetEncoding("GBK"));
                if (string.Compare(System.Web.HttpUtility.UrlEncode(retStr, Encoding.GetEncoding("GBK")), value, true) == 0)
                {
                    return Encoding.GetEncoding("GBK");
                }
                else
                    return Encoding.GetEncoding("gb2312");
            }
        }


        #region 判断是否有特殊字符
        public static bool Above65520(string s)
        {
            // Returns true at the first character outside three accepted ranges: 0–127, 8192–8959
            // and 12352–40959. An empty string returns false, and null throws. GetSearchKey uses a
            // true result to redo a gb2312 decode with GBK.
            for (int i = 0; i < s.Length; i++)
            {
                int intCharater = (int)s[i];
                if (intCharater < 128 && intCharater > -1) continue;
                if (intCharater > 8191 && intCharater < 8960) continue;
                if (intCharater > 12351 && intCharater < 40960) continue;
                return true;
            }
            return false;
        }
        #endregion


        #region GetSearchKey 根据连接获得该连接的搜索关键字

        /// <summary>
        /// 获得搜索的url
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string GetSearchURL(string _url)
        {

            try
            {
                if (string.IsNullOrEmpty(_url))
                    return null;

                // Finds the first run of consecutive %XX escapes anywhere in the URL.
                Regex CodeReg = new Regex(@"(?<CK>(\%[0-9a-fA-F][0-9a-fA-F])+)", RegexOptions.IgnoreCase);
                Match MatchUrl = CodeReg.Match(_url);
                // Only the decoded run is returned, not the whole URL: for
                // "...?wd=%E4%BD%A0&ie=utf-8" the result is the UTF-8 decoding of %E4%BD%A0 alone.
                // A URL with no escapes, or one whose decode throws, comes back unchanged.
                if (MatchUrl.Success)
                    return System.Web.HttpUtility.UrlDecode(MatchUrl.Groups["CK"].Value) + "";
            }
            catch
            { }
            return _url;
        }

        #region 解码相关
        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="value">内容</param>
        /// <param name="encoding">编码</param>
        /// <returns>bool</returns>
        private static bool IsEncodingMatch(string value, System.Text.Encoding encoding)
        {
            // Upper-casing both sides makes %e4 and %E4 compare equal. A true result means the
            // escapes decode in this encoding and re-encode to the same text.
            string A_str = HttpUtility.UrlDecode(value.ToUpper(), encoding);
            string A1_str = HttpUtility.UrlEncode(A_str, encoding).ToUpper();
            if (value.ToUpper() == A1_str)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 编码的集合
        /// </summary>
        /// <returns></returns>
        private static List<System.Text.Encoding> GetEncodingList()
        {
            // Order matters: Decode takes the first encoding that passes IsEncodingMatch, so UTF-8
            // wins over GBK and GBK over the system default when several fit.
            List<System.Text.Encoding> _count = new List<System.Text.Encoding>();
            _count.Add(System.Text.Encoding.UTF8);
            _count.Add(System.Text.Encoding.GetEncoding("GBK"));
            _count.Add(System.Text.Encoding.Default);
            return _count;
        }

        /// <summary>
        /// 解码string
        /// </summary>
        /// <param name="value">方法</param>
        /// <returns></returns>
        public static string Decode(string value)
        {
            // Stays null when no encoding in the list round-trips the value.
            System.Text.Encoding sLastEncoding = null;

            List<System.Text.Encoding> _enlist = GetEncodingList();
            foreach (System.Text.Encoding item in _enlist)
            {
                if (IsEncodingMatch(value, item))
                {
                    sLastEncoding = item;
                    break;
                }
            }
            if (sLastEncoding != null)
            {
                string _temp = HttpUtility.UrlDecode(value, sLastEncoding);
                // A '?' in the decoded text sends the value through DecodeByGbk, whose result is
                // used only if it has no '?'; otherwise the first decode is kept.
                if (_temp.Contains("?"))
                {
                    string _temp1 = DecodeByGbk(value);
                    if (!_temp1.Contains("?"))
                        return _temp1;
                    return _temp;
                }
                else
                    return _temp;
            }

            // When no encoding round-trips, the gb2312-then-GBK double decode is the fallback.
            return DecodeByGbk(value);
        }

        /// <summary>
        /// 解码string
        /// </summary>
        /// <param name="value">传入</param>
        /// <returns></returns>
        private static string DecodeByGbk(string value)
        {
            // Decodes twice, first with gb2312 and then with GBK, so a value that was escaped
            // twice ends as plain text. After the first pass, a once-escaped value is left as it
            // is unless it contains '%' or '+'.
            string retStr = HttpUtility.UrlDecode(value, Encoding.GetEncoding("gb2312"));

            retStr = HttpUtility.UrlDecode(retStr, Encoding.GetEncoding("GBK"));
            return retStr;
        }
        #endregion

        /// <summary>
        /// 获得搜索关键词，_url:URL;返回Encoding.GetEncoding("gb2312")和Encoding.GetEncoding("GBK")中可以解的码的url
        /// </summary>
        /// <param name="_url"></param>
        public static string GetSearchKey(string _url)
        {
            // Null or empty input, URLs no pattern matches, and any exception in the chain below
            // all give null.
            try
            {
                if (string.IsNullOrEmpty(_url))
                {
                    return null;
                }

                // Literal placeholder markers, in plain, bracketed and escaped forms, are cut out
                // before any pattern runs so they do not end up in the keyword.
                _url = _url.Replace("%5b替换%5d", "").Replace("[替换]", "").Replace("%5c替换%5c", "").Replace("%5c%5c替换%5c%5c", "").Replace("%20替换%20", "");

                // From here _url may be only the decoded text of its first escape run. Whenever
                // the URL contained escapes, the prefix and pattern tests below see that text
                // rather than the full URL.
                _url = GetSearchURL(_url);
                if (string.IsNullOrEmpty(_url)) return null;

                string key;
                Regex regex;
                Match match;

                // Branches are tried in order and the first matching one returns. Later patterns
                // are broader, so a new engine pattern must go above any general pattern that
                // would already match its URLs.
                if (_url.StartsWith("http://www.baidu.com/s?") || _url.StartsWith("http://baidu.com/s?")
                    || _url.StartsWith("http://www.baidu.com/baidu?"))
                {
                    //百度
                    regex = new Regex("[~&\\?]wd=(?<CK>[^&#]+)", RegexOptions.IgnoreCase);
                    match = regex.Match(_url);
                    if (match.Success)
                    {
                        key = match.Groups["CK"].Value;
                        // The key is decoded twice, first with the encoding GetEncoding1 returns
                        // for it and then with HttpUtility's UTF-8 default.
                        Encoding enCoding = GetEncoding1(key);
                        if (enCoding != null)
                            return System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(key, enCoding));
                    }
                }

                //百度
                regex = new Regex("[~&\\?#\\/]wd=(?<CK>[^&#]+)", RegexOptions.IgnoreCase);
                // This wd= pattern also accepts '#' and '/' before the name, so it covers URLs
                // that do not start with the prefixes tested above.
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;

                    if (string.IsNullOrEmpty(key) && _url.IndexOf("&csq=") > -1)
                    {
                        return "[直接输入URL]";
                    }

                    // When ie= names gb2312 or utf-8, the key is decoded with that charset (gb2312
                    // widened to GB18030 by GetEncoding1). The result is accepted only if
                    // re-encoding gives back the key, ignoring case. Otherwise GetDecodeEncoding
                    // picks the charset and a second UTF-8 decode follows.
                    regex = new Regex("[~&\\?#\\/]ie=(?<CK>gb2312|utf-8)", RegexOptions.IgnoreCase);
                    match = regex.Match(_url);
                    if (match.Success)
                    {
                        Encoding ed = GetEncoding1(match.Groups["CK"].Value);
                        string _keystring = System.Web.HttpUtility.UrlDecode(key, ed);
                        if (string.Compare(System.Web.HttpUtility.UrlEncode(_keystring, ed), key, true) == 0)
                        {
                            return _keystring;
                        }
                    }

                    return System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(key, GetDecodeEncoding(key)));
                }

                if (_url.IndexOf("www.google") > -1)
                {
                    //谷歌
                    regex = new Regex("[~&\\?]q=(?<CK>[^&#]+)", RegexOptions.IgnoreCase);
                    match = regex.Match(_url);
                    if (match.Success)
                    {
                        key = match.Groups["CK"].Value;
                        regex = new Regex("[~&\\?#\\/]ie=(?<CK>gb2312|utf-8)", RegexOptions.IgnoreCase);
                        match = regex.Match(_url);
                        if (match.Success)
                        {
                            string ie = match.Groups["CK"].Value;
                            if (ie.Equals("gb2312", StringComparison.OrdinalIgnoreCase))
                                ie = "GB18030";
                            Encoding enCoding = GetEncoding1(ie);
                            if (enCoding != null)
                                return System.Web.HttpUtility.UrlDecode(key, enCoding);
                        }
                        return System.Web.HttpUtility.UrlDecode(key, GetDecodeEncoding(key));
                    }
                    return "[直接输入URL]";
                }

                // Requires three or four consecutive escapes after wd= and an &bs= later in the
                // URL; Decode then chooses the charset by round trip.
                if (_url.Contains("&refp="))
                {
                    Regex regex1 = new Regex(@"^(?<S>.*?)wd=(?<CK>(((%[^0][a-zA-Z0-9]{1})+){3,4}))(.*?)&bs=(?<CV>.*?)$", RegexOptions.IgnoreCase);
                    match = regex1.Match(_url);

                    if (match.Success)
                    {
                        key = match.Groups["CK"].Value;
                        string retkey = Decode(key);
                        return retkey;
                    }
                }

                //匹配search.163.com
                regex = new Regex(@"^(?<S>.*?)t=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, GetDecodeEncoding(key));
                }
                // Same capture shape as above: everything after the first "&q=", decoded by
                // Decode.
                regex = new Regex(@"^(?<S>.*?)\&q=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    string retkey = Decode(key);
                    return retkey;
                }
                // The gb2312 decode is redone with GBK when the result contains a character
                // Above65520 flags, that is, one outside its accepted ranges.
                regex = new Regex(@"^(?<S>.*?)\&query=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    var retKey = HttpUtility.UrlDecode(key, Encoding.GetEncoding("gb2312"));
                    if (retKey.Length > 0 && Above65520(retKey))
                    {
                        return HttpUtility.UrlDecode(key, Encoding.GetEncoding("GBK"));
                    }
                    return retKey;
                }
                // Without the leading '&' this matches "q=" anywhere, including a first "?q="
                // parameter. ie= selects the charset when it names gb2312 or utf-8; otherwise GBK
                // is used.
                regex = new Regex(@"^(?<S>.*?)q=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    regex = new Regex("[~&\\?#\\/]ie=(?<CK>gb2312|utf-8)", RegexOptions.IgnoreCase);
                    match = regex.Match(_url);
                    if (match.Success)
                    {
                        Encoding ie = GetEncoding1(match.Groups["CK"].Value);
                        if (ie != null)
                            return System.Web.HttpUtility.UrlDecode(key, ie);
                    }
                    return System.Web.HttpUtility.UrlDecode(key, Encoding.GetEncoding("GBK"));
                }
                // Needs p=, then &n= and &pid= in that order; CK is the text between p= and &n=.
                regex = new Regex(@"^(?<S>.*?)p\=(?<CK>.*?)\&n=.*?\&pid=(?<CV>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, GetDecodeEncoding(key));
                }
                // This and the next three branches use a fixed charset per parameter name:
                // searchword and word use gb2312, qs and txt use GBK.
                regex = new Regex(@"^(?<S>.*?)\&searchword=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, System.Text.Encoding.GetEncoding("gb2312"));
                }
                regex = new Regex(@"^(?<S>.*?)\&qs=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, System.Text.Encoding.GetEncoding("GBK"));
                }
                regex = new Regex(@"^(?<S>.*?)\&word=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, System.Text.Encoding.GetEncoding("gb2312"));
                }
                regex = new Regex(@"^(?<S>.*?)\&txt=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    return System.Web.HttpUtility.UrlDecode(key, System.Text.Encoding.GetEncoding("GBK"));
                }
                // The ie= value, taken to the end of the URL, is passed straight to
                // Encoding.GetEncoding. A name it rejects throws into the outer catch, and the
                // method returns null.
                regex = new Regex(@"^(?<S>.*?)\&WD=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                match = regex.Match(_url);
                if (match.Success)
                {
                    key = match.Groups["CK"].Value;
                    regex = new Regex(@"^(?<S>.*?)ie=(?<CK>.*?)$", RegexOptions.IgnoreCase);
                    match = regex.Match(_url);
                    if (match.Success)
                    {
                        return System.Web.HttpUtility.UrlDecode(key, Encoding.GetEncoding(match.Groups["CK"].Value));
                    }
                    return System.Web.HttpUtility.UrlDecode(key, GetDecodeEncoding(key));
                }
            }
            catch
            {
                return null;
            }
            return null;
        }


        #endregion

        #region 处理对话信息中的引用他方说 (该功能类似微信对话中的引用聊天功能)
        /// <summary>
        /// 处理对话信息中的引用他方说 (该功能类似微信对话中的引用聊天功能)
        /// </summary>
        public static void DealVisitorMsgCiteMsgInfo(StringBuilder sourceMsgContent, string strRefMsgGUID, string strRefMsgType, string strRefMsgText)
        {
            try
            {
                // An empty type counts as text ("1").
                if (string.IsNullOrEmpty(strRefMsgType)) { strRefMsgType = "1"; }
                // The message holds a chat-quote placeholder div whose text is [[#ID:guid#]]; only
                // markup exactly equal to this, with the GUID as given, is replaced.
                string _source_ = string.Format("<div class=\"{0}\">[[#ID:{1}#]]</div>", "chat-quote", strRefMsgGUID);
                string _DestMsgTypeData = GetVisitorMsgCiteMsgTypeData(strRefMsgType);
                // GetVisitorMsgCiteMsgTypeData never returns empty, so a colon always precedes the
                // quoted text: type "3" with text "hi" gives <div class="xz-img-8">:hi</div>.
                string _dest_ = string.Format("<div class=\"{0}\">{1}{2}</div>", _DestMsgTypeData, string.IsNullOrEmpty(_DestMsgTypeData) ? string.Empty : ":", strRefMsgText);

                // StringBuilder.Replace changes every occurrence in place, so the caller's builder
                // holds the result; any exception is swallowed.
                sourceMsgContent.Replace(_source_, _dest_);
            }
            catch
            {

            }
        }

        public static string GetVisitorMsgCiteMsgTypeData(string strRefMsgType)
        {
            string _result = string.Empty;
            try
            {
                // Unknown and null types take the default "msgContainer", the same class as text;
                // a switch on a null string does not throw.
                switch (strRefMsgType)
                {
                    case "3":/*图片*/
                        _result = "xz-img-8";
                        break;
                    case "1":/*文本*/
                        _result = "msgContainer";
                        break;
                    case "2": /*表情*/
                        _result = "facial";
                        break;
                    default:
                        _result = "msgContainer";
                        break;
                }

            }
            catch
            {
                _result = "msgContainer";
            }
            return _result;
        }
        #endregion

        #region 搜索引擎
        /// <summary>
        /// 判断是否是搜索引擎
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetSearchEngine(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "";

            // Matching works on the host part only, lower-cased by Getdomain, and the first
            // substring hit decides the label; "" means no known engine.
            string _domain = Getdomain(url);
            if (string.IsNullOrEmpty(_domain))
                return "";
            if (_domain.IndexOf("baidu.com", System.StringComparison.OrdinalIgnoreCase) > -1)
                return "百度搜索";
            if (_domain.IndexOf("www.baidu.com", StringComparison.OrdinalIgnoreCase) > -1)
                return "百度搜索";
            if (_domain.IndexOf("www.google", StringComparison.OrdinalIgnoreCase) > -1)
                return "谷歌搜索";
            if (_domain.IndexOf("www.so.com", StringComparison.OrdinalIgnoreCase) > -1)
                return "360搜索";
            if (_domain.IndexOf("sogou.com", StringComparison.OrdinalIgnoreCase) > -1)
                return "搜狗搜索";
            // Domains not matched by name so far are checked with
            // SoGouTGManage.CheckIsHasSoGouJianZhanDomain before the remaining engines.
            if (SoGouTGManage.CheckIsHasSoGouJianZhanDomain(_domain))// 通过根域名判断 
                return "搜狗搜索";

            // Two further domains are given the 其他百度搜索 label.
            if (_domain.IndexOf("byshwpw.com", StringComparison.OrdinalIgnoreCase) > -1 || _domain.IndexOf("shibasj.info", StringComparison.OrdinalIgnoreCase) > -1)
                return "其他百度搜索";

            if (_domain.IndexOf("ask.com", StringComparison.OrdinalIgnoreCase) > -1)
                return "Ask搜索";
            if (_domain.IndexOf("www.bing", StringComparison.OrdinalIgnoreCase) > -1)
                return "必应搜索";
            if (_domain.IndexOf("www.soso.com", StringComparison.OrdinalIgnoreCase) > -1)
                return "搜搜";
            return "";
        }
        #endregion
        #region 转换数据到适当类型
        /// <summary>
        /// 转long
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static long Check_Long(object _o)
        {
            try
            {
                // Null and values whose ToString is empty give 0. A boxed long is unboxed
                // directly, and everything else goes through long.Parse on its string form, so int
                // 5 gives 5 but "3.5" throws and the catch returns 0.
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))
                    return 0;

                if (_o.GetType() == typeof(long))
                    return (long)_o;

                return long.Parse(_o.ToString());
            }
            catch (Exception ex)
            {
                // Parse failures and overflow are written only to the debug output; callers just
                // see 0.
                Debug.WriteLine("Check_Long - Exception:" + ex.ToString() + "]" + _o.GetType().ToString() + "]" + _o.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 转double
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static double Check_Double(object _o)
        {
            try
            {
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))
                    return 0;

                // TryParse uses the current culture, and a failed parse leaves _result at 0, so
                // "abc" and "0" are indistinguishable.
                if (_o.GetType() == typeof(double))
                    return (double)_o;

                double _result;
                double.TryParse(_o.ToString(), out _result);
                return _result;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Check_Double - Exception:" + ex.ToString() + "]" + _o.GetType().ToString() + "]" + _o.ToString());
                return 0;
            }
        }
        /// <summary>
        /// 转string
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static string Check_String(object _o)
        {
            // Null and values whose ToString is null or empty both give "".
            if (_o == null)
                return "";

            if (string.IsNullOrEmpty(_o.ToString()))
                return "";

            return _o.ToString();
        }

        /// <summary>
        /// 秒换算
        /// </summary>
        public static string SecToHms(int duration)
        {
            // The TimeSpan is built from seconds and each branch pads its parts to two digits, so
            // 3725 gives "01:02:05" and 125 gives "00:02:05".
            TimeSpan ts = new TimeSpan(0, 0, duration);
            string s = "";
            if (ts.Hours > 0)
                s = string.Format("{0:00}", ts.Hours) + ":" + string.Format("{0:00}", ts.Minutes) + ":" + string.Format("{0:00}", ts.Seconds);
            if (ts.Hours == 0 && ts.Minutes > 0)
                s = "00" + ":" + string.Format("{0:00}", ts.Minutes) + ":" + string.Format("{0:00}", ts.Seconds);
            if (ts.Hours == 0 && ts.Minutes == 0)
                s = "00" + ":" + "00" + ":" + string.Format("{0:00}", ts.Seconds);
            return s;
        }

        /// <summary>
        /// 转int
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static int Check_Int(object _o)
        {
            // A boxed int is returned as is; everything else goes through int.TryParse on its
            // string form. A long 5 gives 5, but "12.0", a value beyond int range or a boxed
            // double 1.5 give 0. Unlike the other converters there is no try/catch.
            if (_o == null) return 0;
            else if (_o.GetType() == typeof(int)) return (int)_o;
            else
            {

                string v_s = _o.ToString();
                if (string.IsNullOrEmpty(v_s))
                    return 0;
                else
                {
                    int _result;
                    if (int.TryParse(v_s, out _result))
                        return _result;
                    else
                        return 0;
                }
            }
        }

        /// <summary>
        /// 转DateTime
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static DateTime Check_DateTime(object _o)
        {
            try
            {
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))
                    return DateTime.MinValue;

                // A boxed DateTime is returned unchanged. Other values are stripped of a fixed set
                // of characters, backslashes, commas and &nbsp; before parsing.
                if (_o.GetType() == typeof(DateTime))
                    return (DateTime)_o;
                else
                {
                    _o = _o.ToString().Replace("文", "").Replace("缯", "").Replace("赵", "").Replace("戏", "").Replace("闻", "").Replace("张3", "").Replace("雷", "");
                    _o = _o.ToString().Replace(@"\n", "").Replace(@"\", "").Replace(@"\\", "").Replace(",", "").Replace(@"&nbsp;", "").Replace(@";&;&", "").Replace(";&;&", "");
                    DateTime _result = Convert.ToDateTime(_o);
                    // Convert.ToDateTime parses with the current culture; only when that yields
                    // MinValue is the text parsed again with the invariant culture. Unparsable
                    // text throws, and the catch logs it and returns MinValue.
                    return _result != DateTime.MinValue ? _result : DateTime.Parse(_o.ToString(), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Check_DateTime - Exception:" + ex.ToString() + "]" + _o.GetType().ToString() + "]" + _o.ToString());
                return DateTime.MinValue;
            }
        }
        #endregion

        #region ip转换为数值
        /// <summary>
        /// ip-->bigint(数值)
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static long IpToInt(string ip)
        {
            // Each of the four dotted parts is shifted into its byte position, a<<24 | b<<16 |
            // c<<8 | d, so parts 1, 2, 3, 4 give 16909060. There is no try/catch: fewer than four
            // parts or a non-numeric part throw to the caller.
            char[] dot = new char[] { '.' };
            string[] ipArr = ip.Split(dot);
            return (long.Parse(ipArr[0]) << 24 | long.Parse(ipArr[1]) << 16 | long.Parse(ipArr[2]) << 8 | long.Parse(ipArr[3]));
        }
        #endregion

        public static string DateTime_ToString(object t, string kind)
        {
            // A value Check_DateTime cannot convert becomes DateTime.MinValue and is formatted
            // like any other value.
            return DateTime_ToString(Check_DateTime(t), kind);
        }

        /// <summary>
        /// DateTime转string
        /// </summary>
        /// <param name="t"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public static string DateTime_ToString(DateTime t, string kind)
        {
            // kind is matched exactly and case-sensitively. "long", "newwebdefault" and any
            // unknown or null kind all give yyyy-MM-dd HH:mm:ss. All fixed patterns use the
            // invariant culture; only "local" follows the current culture's default pattern.
            if (kind == "long")
                return t.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if (kind == "newwebdefault")
                return t.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if (kind == "bymonth")
                return t.ToString("MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if (kind == "date")
                return t.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo);
            else if (kind == "time")
                return t.ToString("HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            else if (kind == "local")
                return t.ToString(DateTimeFormatInfo.CurrentInfo);
            else
                return t.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
        }

        #region Acturl 拆分网址
        /// <summary>
        /// 传入网址，返回一个数组，分别存放[网址][操作符号]
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string[] Acturl(string _url)
        {
            if (_url == null)
                return null;

            string URL = null;
            string fh = null;

            Regex CodeReg = new Regex(@"(([\/\\][\/\\]|[:：][\/\\][\/\\]|摆+\.|野+\.|钻+\.|摊+\.|昆+\.|冒+\.|体+\.|死+\.|好+\.|哪方+\.|收+\.|妹+\.|才+\.|坎+\.|挨+\.|暗格+\.|衰+\.)+([<＜]|[｜]|[！]|[#＃])ved@)(?<M23>((\B：){0}([\。][\。][\。])|[<＜]|“《|＜pr\。)", RegexOptions.IgnoreCase);
            Match MatchUrl = CodeReg.Match(_url);
            // On a match the first element is the M23 group, which GetLastUrl uses in place of the
            // URL; no match, like null input, gives null.
            if (MatchUrl.Success)
            {
                URL = MatchUrl.Groups["M23"].Value;
                fh = MatchUrl.Groups["刮都"].Value;
            }
            else
                return null;
            return new string[] { URL, fh };
        }
        #endregion


        #region CleanHtmlFormat 处理需要解析的text字段
        /// <summary>
        /// 处理需要解析的text字段
        /// </summary>
        /// <param name="Contents"></param>
        /// <returns></returns>
        public static string CleanHtmlFormat(string Contents)
        {
            // Removes script elements with their content, style attributes, div tags and
            // style/head/meta tags. The div and tag-list replacements are case-sensitive, unlike
            // the script and style-attribute ones.
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, @"<script[^>]*>(.|\n|\r|\r\n)*?</script>", @"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, @"style=\""[^\""]*\""", @"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, @"</?div[^>]*>", @"");
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, @"<(style|/style|head|/head|meta|/meta)[^>]*>", @"");

            // The p pattern matches any tag name starting with p, such as pre, so those tags are
            // dropped too. &nbsp; is removed rather than turned into a space, and null Contents
            // throws from Regex.Replace.
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, @"</?p[^>]*>", @"", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Replace("&nbsp;", "");

            return Contents;
        }
        #endregion

        #region ConvertToLi 换行转换为br

        /// <summary>
        /// 将文本中的换行转换为br标签
        /// </summary>
        /// <param name="Contents"></param>
        /// <returns></returns>
        public static string ConvertToLi(string Contents)
        {
            // \r is removed first so Windows line ends become single \n.
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, "\r", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // A pair of newlines becomes one <br> before single newlines are converted. "a\n\nb\n"
            // becomes "a<br>b<br>", then "a<br>b" after the trailing tag is cut; three newlines in
            // a row give two <br>.
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, ("\n" + "\n"), "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            Contents = System.Text.RegularExpressions.Regex.Replace(Contents, "\n", "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Only one trailing <br> (four characters) is removed.
            if (Contents.EndsWith("<br>"))
                Contents = Contents.Substring(0, Contents.Length - 4);
            return Contents;
        }

        #endregion

        #region CheckUserData 处理页面抓取文本字段
        /// <summary>
        /// 处理页面抓取文本字段
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string CheckUserData(string s)
        {
            // Input with the customize: prefix (any case) is treated as a comma-separated list of
            // name|value pairs. Each entry with exactly two non-empty parts becomes a line
            // "<br>name:value", both parts URL-decoded then HTML-encoded; other entries are
            // dropped. Other input is returned as <br> followed by ConvertToLi's output, and null
            // input throws.
            if (s.StartsWith("customize:", StringComparison.OrdinalIgnoreCase))
            {
                StringBuilder sb = new StringBuilder();
                s = s.Remove(0, 7);
                string[] row = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string l in row)
                {
                    string[] li = l.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (li.Length == 2)
                        sb.AppendLine(@"<br>" + HttpUtility.HtmlEncode(HttpUtility.UrlDecode(li[0])) + ":" + HttpUtility.HtmlEncode(HttpUtility.UrlDecode(li[1])));
                }
                return sb.ToString();
            }
            else
                return @"<br>" + ConvertToLi(s);
        }
        #endregion

        #region GetLastUrl 去掉网址序列
        public static string GetLastUrl(string _url)
        {
            if (string.IsNullOrEmpty(_url))
                return "";

            // A successful Acturl match replaces the URL with its M23 group before shortening.
            string[] d = Acturl(_url);
            if (d != null) _url = d[0];

            if (_url.Length < 8 || !_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                if (_url.Length > 60)
                    _url = _url.Substring(0, 60) + "...";
                return _url;
            }

            int len = _url.IndexOf("/", 8);
            if (len == -1 || _url.Length - len < 5)
                _url = _url.Replace("http://", "");
            else
                _url = _url.Substring(len, _url.Length - len);

            if (!string.IsNullOrEmpty(_url) && _url.Length > 60)
                _url = _url.Substring(0, 60) + "...";

            return _url;
        }
        #endregion

        #region Getdomain 获取域名
        public static string Getdomain(string _url)
        {
            if (string.IsNullOrEmpty(_url))
                return "";

            _url = _url.ToLower().Trim();

            if (_url.StartsWith("http://"))
            {
                _url = _url.Replace("http://", "").Replace("https://", "");
            }

            var len = _url.IndexOf("/", 0);
            if (len == -1)
                return _url;
            else
                return _url.Substring(0, len);
        }
        #endregion

        #region CleanEndLIBR 去除指定标签
        public static string ClearEndLIBR(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            // Each pass cuts the last four characters, exactly one "<br>", and the loop runs while
            // the text still ends in either tag.
            while (s.EndsWith("<br>", StringComparison.OrdinalIgnoreCase) || s.EndsWith("</span>", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(0, s.Length - 4);
            }
            return s;
        }
        #endregion

        #region Date_ToLocalTime 转换当地时间
        public static DateTime Date_ToLocalTime(string s)
        {
            // s is read as milliseconds since the Unix epoch in UTC and converted to the server's
            // local time, so "1000" gives one second after the epoch, local time. Fractions parse;
            // non-numeric input and values AddMilliseconds rejects (caught) give MinValue.
            double l_Ticks; if (!string.IsNullOrEmpty(s)) { if (double.TryParse(s, out l_Ticks)) { try { DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); startTime = startTime.AddMilliseconds(l_Ticks); return startTime.ToLocalTime(); } catch { } } }
            return DateTime.MinValue;
        }
        #endregion

        #region UnixTicksToWindowTime Unix时间戳转换为.Net TIME
        /// <summary>
        /// Unix时间戳转换为.Net TIME
        /// </summary>
        /// <param name="o"></param>
        /// <param name="usecurtime"></param>
        /// <returns></returns>
        public static DateTime UnixTicksToWindowTime(object o, bool usecurtime)
        {
            try
            {
                // The epoch is built without a kind, so ToLocalTime treats it as UTC and shifts it
                // to local time.
                DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // o is divided by 1000, so it is read as milliseconds: 1500 adds 1.5 seconds.
                // Unconvertible input becomes 0 in Check_Double and yields the epoch itself. Only
                // an out-of-range result reaches the catch, where usecurtime chooses DateTime.Now
                // over MinValue.
                return time.AddSeconds(CheckData.Check_Double(o) / 1000);
            }
            catch
            {
                if (usecurtime) return DateTime.Now;
                return DateTime.MinValue;
            }
        }
        #endregion

        public static JObject StringToJObject(string json)
        {
            try
            {
                // Checking the first non-blank character keeps arrays, plain values and empty text
                // away from JObject.Parse; those, and malformed JSON, give null.
                if (string.IsNullOrEmpty(json) || !json.TrimStart().StartsWith("{"))
                    return null;

                return JObject.Parse(json);
            }
            catch
            {
                return null;
            }
        }

        public static JArray StringToJArray(string json)
        {
            try
            {
                // Same rules as StringToJObject, but the text must start with '['.
                if (string.IsNullOrEmpty(json) || !json.TrimStart().StartsWith("["))
                    return null;

                return JArray.Parse(json);
            }
            catch
            {
                return null;
            }
        }



        #region Func DataTable与Entity转换

        /// <summary>
        /// DataTable转换成List
        /// </summary>
        public static List<T> TableToList<T>(DataTable dt) where T : new()
        {
            try
            {
                List<T> lt = new List<T>();
                // Null or row-less tables give null rather than an empty list, so callers must
                // null-check the result.
                if (dt == null || dt.Rows.Count == 0)
                    return null;

                // Columns are matched to public properties by name; properties with no column, and
                // DBNull values, keep their default.
                PropertyInfo[] propertys = typeof(T).GetProperties();

                foreach (DataRow row in dt.Rows)
                {
                    T t = new T();
                    foreach (PropertyInfo info in propertys)
                    {
                        if (dt.Columns.Contains(info.Name))
                        {
                            object value = row[info.Name];
                            if (value == DBNull.Value)
                                continue;

                            // SetValue does no conversion, so the value's runtime type must fit
                            // the property (a long column into an int property throws). Such
                            // failures are swallowed per property, and the row is still added.
                            try
                            {
                                if (CheckData.Check_String(info.PropertyType) == "System.Int64")
                                {
                                    info.SetValue(t, CheckData.Check_String(value), null);
                                }
                                else
                                {
                                    info.SetValue(t, value, null);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    lt.Add(t);
                }
                return lt;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// datarow array转换成List
        /// </summary>
        public static List<T> RowsToList<T>(DataRow[] rows) where T : new()
        {
            try
            {
                // Same null-for-empty rule as TableToList.
                if (rows == null || rows.Length == 0) return null;

                List<T> lt = new List<T>();

                foreach (DataRow row in rows)
                {
                    T t = new T();
                    PropertyInfo[] propertys = typeof(T).GetProperties();
                    foreach (PropertyInfo info in propertys)
                    {
                        try
                        {
                            // Rows are indexed by property name without checking the columns
                            // first. A missing column throws and, like a type mismatch, is
                            // swallowed, leaving that property at its default.
                            object value = row[info.Name];
                            if (value == null || value == DBNull.Value)
                                continue;

                            if (CheckData.Check_String(info.PropertyType) == "System.Int64")
                            {
                                info.SetValue(t, CheckData.Check_String(value), null);
                            }
                            else
                            {
                                info.SetValue(t, value, null);
                            }
                        }
                        catch
                        {
                        }
                    }
                    lt.Add(t);
                }
                return lt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 泛型集合转换为DataTable
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static DataTable ToDataTable<T>(IEnumerable<T> collection)
        {
            var props = typeof(T).GetProperties();

            var dt = new DataTable();
            try
            {
                // One column per public property, typed by the property. A Nullable<T> property
                // type makes the DataColumn constructor throw, and the catch then returns the
                // table with no columns or rows.
                dt.Columns.AddRange(props.Select(p => new DataColumn(p.Name, p.PropertyType)).ToArray());
                // A null collection throws here, and the catch returns the table with columns
                // only.
                if (collection.Count() > 0)
                {
                    for (int i = 0; i < collection.Count(); i++)
                    {
                        ArrayList tempList = new ArrayList();
                        foreach (PropertyInfo pi in props)
                        {
                            object obj = pi.GetValue(collection.ElementAt(i), null);
                            tempList.Add(obj);
                        }
                        object[] array = tempList.ToArray();
                        // Values line up with columns by property order; LoadDataRow with true
                        // adds the row and accepts changes, so rows end in the Unchanged state.
                        dt.LoadDataRow(array, true);
                    }
                }
                return dt;
            }
            catch
            {
                return dt;
            }
        }




        #endregion
        #endregion

        /// <summary>The address of a page on the site's history server (serverurl + "/" + page).</summary>
        public static string ServerHttpPath(string page)
        {
            // Trailing slashes on the configured serverurl are trimmed so exactly one '/' joins it
            // to page: "srv/" with "a.aspx" gives "srv/a.aspx". A leading slash on page is kept.
            return PublicData.Instance.HistoryInitData.serverurl.TrimEnd('/') + "/" + page;
        }
    }
}
