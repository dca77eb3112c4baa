/*
 * Turns raw values into display text: zone names become Chinese descriptions, colour depths become
 * bit labels, and addresses become a label for the search source behind them. GetSearchEngine
 * first reduces the address through GetLastUrl, which asks Acturl for a t= parameter value and
 * uses it in place of the full address when found. The label checks then run in a fixed order on
 * that reduced text. The only shared state is the zone table, filled on the first TimeZonetoString
 * call and reused by later calls.
 */
namespace EllaTec.Codes.Common
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 判断数据类型工具类
    /// </summary>
    public partial class CheckDataUtil
    {
        /// <summary>The zone name to description table of TimeZonetoString, built on its first call.</summary>
        private static Hashtable iuSHysW0rl;

        /// <summary>A search address of bankcomm.com other than the fixed prefixes (GetSearchEngine).</summary>
        private static bool IsBankCommSearch(string url)
        {
            // Both substrings may appear anywhere and in either order, compared
            // case-insensitively; for example "x.bankcomm.com/search" and "search.bankcomm.com"
            // both return true.
            return url.IndexOf("bankcomm.com", StringComparison.OrdinalIgnoreCase) > -1 && url.IndexOf("search", StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>A search address of boc.cn other than the fixed prefixes (GetSearchEngine).</summary>
        private static bool IsBocSearch(string url)
        {
            // Same rule as IsBankCommSearch with the other domain: the domain and "search" only
            // need to occur somewhere in the text, ignoring case.
            return url.IndexOf("boc.cn", StringComparison.OrdinalIgnoreCase) > -1 && url.IndexOf("search", StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>A search address of abchina.com other than the fixed prefixes (GetSearchEngine).</summary>
        private static bool IsAbchinaSearch(string url)
        {
            // Same rule again: true whenever the domain and "search" both occur anywhere in the
            // text, regardless of case or position.
            return url.IndexOf("abchina.com", StringComparison.OrdinalIgnoreCase) > -1 && url.IndexOf("search", StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>
        /// 根据已知列表，将时区解析为具体的时区
        /// </summary>
        public static string TimeZonetoString(object _zone)
        {
            // A null zone becomes "Unl", which is not a key, so it yields "". Other objects are
            // looked up by their ToString text, matched case-sensitively because the Hashtable
            // uses the default comparer.
            var _time = _zone != null ? _zone.ToString() : "Unl";
            string errorMsg = "";
            // The table is filled in a local variable and stored in the field only after every
            // entry is added, so every later call skips the whole build.
            if (iuSHysW0rl == null)
            {
                var table = new Hashtable();
                // Hashtable.Add throws ArgumentException on a repeated key, so every key in this
                // list must stay unique when entries are edited. Several keys sharing one
                // description is allowed.
                table.Add("Asia/Shanghai", "(UTC+08:00) 北京，重庆，香港特别行政区，乌鲁木齐");
                table.Add("Asia/Almaty", "(UTC+05:00) 阿拉木图，新西伯利亚");
                table.Add("Asia/Baghdad", "(UTC+03:00) 巴格达");
                table.Add("Asia/Baku", "(UTC+04:00) 巴库，第比利斯，埃里温");
                table.Add("Asia/Bangkok", "(UTC+07:00) 曼谷，河内，雅加达");
                table.Add("Asia/Beijing", "(UTC+08:00) 北京，重庆，香港特别行政区，乌鲁木齐");
                table.Add("Asia/Tbilisi", "(UTC+04:00) 巴库，第比利斯，埃里温");
                table.Add("Asia/Muscat", "(UTC+04:00) 阿布扎比，马斯喀特");
                table.Add("Asia/Kolkata", "(UTC+05:30) 孟买，加尔各答，马德拉斯，新德里");
                table.Add("Asia/Riyadh", "(UTC+03:00) 利雅得");
                table.Add("Asia/Seoul", "(UTC+09:00) 首尔");
                table.Add("Asia/Tashkent", "(UTC+05:00) 塔什干");
                table.Add("Asia/Taipei", "(UTC+08:00) 金奈");
                table.Add("Asia/Tokyo", "(UTC+09:00) 东京，大阪，札幌");
                table.Add("Asia/Yekaterinburg", "(UTC+05:00) 叶卡特琳堡");
                table.Add("America/Adak", "(UTC-10:00) 阿留申群岛");
                table.Add("America/Asuncion", "(UTC-03:00) 亚松森");
                table.Add("America/Cuiaba", "(UTC-04:00) 库亚巴");
                table.Add("America/Buenos_Aires", "(UTC-03:00) 布宜诺斯艾利斯，乔治城");
                table.Add("America/Chicago", "(UTC-06:00) 中央时间(美国和加拿大);瓜达拉哈拉，墨西哥城，蒙特雷");
                table.Add("America/Denver", "(UTC-07:00) 山地时间(美国和加拿大)");
                table.Add("America/New_York", "(UTC-05:00) 东部时间(美国和加拿大);亚特兰大 博洛特，迈阿密");
                table.Add("America/Los_Angeles", "(UTC-08:00) 太平洋时间(美国和加拿大);蒂华纳");
                table.Add("America/Panama", "(UTC-05:00) 波哥大，利马，基多，里约热内卢，拉巴斯");
                table.Add("America/Phoenix", "(UTC-07:00) 亚利桑那州");
                table.Add("America/St_Johns", "(UTC-03:30) 纽芬兰");
                table.Add("America/Tijuana", "(UTC-06:00) 中央时间 (美国和加拿大);瓜达拉哈拉,墨西哥城,蒙特雷");
                table.Add("America/Caracas", "(UTC-04:00) 加拉加斯，La Paz");
                table.Add("America/Indiana/Vincennes", "(UTC-05:00) 印第安纳州(东部)");
                table.Add("America/Argentina/San_Luis", "(UTC-03:00) 圣卢斯");
                table.Add("America/Rio_Branco", "(UTC-05:00) 利马，基多");
                table.Add("America/Mazatlan", "(UTC-09:00) 阿拉斯加");
                table.Add("America/Godthab", "(UTC-03:00) 格陵兰");
                table.Add("America/Mexico_City", "(UTC-06:00) 瓜达拉哈拉,墨西哥城,蒙特雷");
                table.Add("America/Manaus", "(UTC-04:00) 萨尔瓦多");
                table.Add("America/Montevideo", "(UTC-03:00) 蒙得维的亚");
                table.Add("America/Noronha", "(UTC-02:00) 大西洋中段");
                table.Add("Antarctica/Casey", "(UTC+08:00) 珀斯");
                table.Add("Antarctica/Davis", "(UTC+07:00) 曼谷");
                table.Add("Antarctica/DumontDUrville", "(UTC+10:00) 圣莫里茨");
                table.Add("Antarctica/Mawson", "(UTC+06:00) 大阪，仙台，札幌");
                table.Add("Antarctica/McMurdo", "(UTC-04:00) 奥克兰，Wellington");
                table.Add("Antarctica/Rothera", "(UTC-04:00) 卡拉卡斯");
                table.Add("Antarctica/Syowa", "(UTC+08:00) 珀斯");
                table.Add("Antarctica/Troll", "(UTC+01:00) 柏林，布鲁塞尔，一个城镇");
                table.Add("Antarctica/Vostok", "(UTC+06:00) 阿斯塔纳");
                table.Add("Atlantic/Azores", "(UTC-01:00) 亚速尔群岛");
                table.Add("Atlantic/Bermuda", "(UTC-04:00) 大西洋(加拿大); 圣胡安，琼斯敦");
                table.Add("Atlantic/Cape_Verde", "(UTC-01:00) 石竹花");
                table.Add("Atlantic/Canary", "(UTC+00:00) 卡萨布兰卡");
                table.Add("Atlantic/Madeira", "(UTC+00:00) 都柏林，爱丁堡，里斯本，伦敦");
                table.Add("Atlantic/Reykjavik", "(UTC+00:00) 蒙罗维亚，雷克雅未克");
                table.Add("Atlantic/Stanley", "(UTC-04:00) 奥斯/麦德法, 东部木田");
                table.Add("Australia/Adelaide", "(UTC+09:30) 阿德莱德);达尔温");
                table.Add("Australia/Broken_Hill", "(UTC+09:30)");
                table.Add("Australia/Brisbane", "(UTC+10:00) 堪培拉，墨尔本，悉尼");
                table.Add("Australia/Eucla", "(UTC+08:45)伊魁拉");
                table.Add("Australia/Lord_Howe", "(UTC+10:30)驴岛");
                table.Add("Australia/Perth", "(UTC+08:00) 珀斯");
                table.Add("Europe/Kiev", "(UTC+02:00) 赫尔辛基，Kyiv，里加，索非亚，塔林，维尔纽斯");
                table.Add("Europe/Kaliningrad", "(UTC+02:00) 加里宁格勒");
                table.Add("Europe/Istanbul", "(UTC+03:00) 伊斯坦布尔");
                table.Add("Europe/Helsinki", "(UTC+02:00) 赫尔辛基，Kyiv，里加，索非亚，塔林，维尔纽斯");
                table.Add("Europe/Moscow", "(UTC+03:00) 莫斯科，圣彼得堡，伏尔加格勒");
                table.Add("Europe/Samara", "(UTC+04:00) 伊热夫斯克，萨马拉");
                table.Add("Europe/London", "(UTC+00:00) 都柏林，爱丁堡，里斯本，伦敦");
                table.Add("Europe/Paris", "(UTC+01:00) 柏林，布鲁塞尔，一个城镇");
                table.Add("Europe/Warsaw", "(UTC+01:00) 柏林，布鲁塞尔，一个城镇");
                table.Add("Indian/Chagos", "(UTC+06:00) 阵痛");
                table.Add("Indian/Christmas", "(UTC+07:00) 圣诞岛");
                table.Add("Indian/Mauritius", "(UTC+04:00) 毛里求斯");
                table.Add("Pacific/Auckland", "(UTC+12:00) 奥克兰，惠灵顿");
                table.Add("Pacific/Chatham", "(UTC+12:45) 查塔姆岛");
                table.Add("Pacific/Chuuk", "(UTC+10:00) 关岛");
                table.Add("Pacific/Fiji", "(UTC +12) 安都林州");
                table.Add("Pacific/Fakaofo", "(UTC+13:00) 努库阿洛法");
                table.Add("Pacific/Gambier", "(UTC-09:00) 感太");
                table.Add("Pacific/Guadalcanal", "(UTC+11:00) 霍尼亚拉");
                table.Add("Pacific/Guam", "(UTC+10:00) 关岛");
                table.Add("Pacific/Honolulu", "(UTC-10:00) 火奴鲁鲁");
                table.Add("Pacific/Johnston", "(UTC-10:00) 强斯顿环礁");
                table.Add("Pacific/Kiritimati", "(UTC+14:00) 莺岛");
                table.Add("Pacific/Kosrae", "(UTC+11:00) 优食");
                table.Add("Pacific/Marquesas", "(UTC-09:30) 马克萨斯");
                table.Add("Pacific/Norfolk", "(UTC+11:30) 诺福克岛");
                table.Add("Pacific/Noumea", "(UTC+11:00) 努美阿，新喀里多尼亚");
                table.Add("Pacific/Pago_Pago", "(UTC-11:00) 帕果帕果");
                table.Add("Pacific/Palau", "(UTC+09:00) 帕劳");
                table.Add("Pacific/Pitcairn", "(UTC-08:00) 皮特凯恩群岛");
                table.Add("Pacific/Pohnpei", "(UTC+11:00) 波纳佩");
                table.Add("Pacific/Port_Moresby", "(UTC+10:00) Port_Moresby");
                table.Add("Pacific/Rarotonga", "(UTC-10:00) 拉罗汤加");
                table.Add("Pacific/Tahiti", "(UTC-10:00) 塔希提");
                table.Add("Pacific/Tarawa", "(UTC+12:00) 塔拉瓦");
                table.Add("Pacific/Tongatapu", "(UTC+13:00) 纽卡拉法");
                table.Add("Pacific/Wallis", "(UTC+12:00) 瓦利斯和富图纳");
                iuSHysW0rl = table;
            }

            // The Hashtable indexer returns null for a missing key instead of throwing, so any
            // unlisted name, such as "Europe/Berlin", returns "".
            if (iuSHysW0rl[_time] == null)
                return "";

            // Every value added above is a string, so this cast holds for any key that was found.
            errorMsg = (string)iuSHysW0rl[_time];
            return errorMsg;
        }


        /// <summary>
        /// 颜色深度
        /// </summary>
        public static string ColorDepthTostring(int colorDepth)
        {
            var _colorDepth = colorDepth;
            string str = "";
            // A depth of 0 gives the same empty text as a missing value.
            if (_colorDepth == 0)
            {
                str = "";
            }
            else
            {
                // Only 4, 8 and 16 get a plain label such as "8位".
                if (_colorDepth == 4)
                {
                    str = "4位";
                }
                else if (_colorDepth == 8)
                {
                    str = "8位";
                }
                else if (_colorDepth == 16)
                {
                    str = "16位";
                }
                else
                {
                    // Every other depth, including 24, 32 and negative values, is wrapped in
                    // parentheses: 32 gives "(32)位".
                    str = $"({colorDepth})位";
                }
            }
            return str;
        }
        /// <summary>
        /// 根据URL判断是何种类型
        /// </summary>
        public static string GetSearchEngine(string url)
        {
            // Null or blank input returns "" before any reduction is attempted.
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }

            // Matching runs on the reduced text, not on the original. That text is the t= value if
            // one exists, or an http address cut down to its path. Anything longer than 60
            // characters is also cut to 60 plus "...". Each pattern below must therefore be
            // findable in that reduced form.
            url = CheckDataUtil.GetLastUrl(url);
            // Guards against the reduction leaving nothing to match.
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }

            // Each check is a case-insensitive substring search anywhere in the text. The checks
            // run top to bottom and the first hit returns, so an earlier pattern wins when two
            // would match.
            if (url.IndexOf("www.baidu.com/baidu?wd=", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "百度";
            }
            if (url.IndexOf("www.google.com/custom", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "Google";
            }
            if (url.IndexOf("www.baidu.com/home/xman/search?no=", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "百度";
            }
            if (url.IndexOf("www.sogou.com/sogou?", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "搜狗";
            }
            if (url.IndexOf("http://so.icbc.com.cn/searchPlus/page/getFunc.jsp", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "工行";
            }
            if (url.IndexOf("lb.cmbchina.com/Search", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "招商";
            }
            // The fixed address is tested before the broader IsBankCommSearch rule. Both give the
            // same label, so the order only decides which branch answers.
            if (url.IndexOf("http://www.bankcomm.com/BankCommSite/searchScreen.do", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "交行";
            }
            if (IsBankCommSearch(url))
            {
                return "交行";
            }
            // Either of the two fixed addresses gives the same label. The broader IsBocSearch rule
            // is tried only after both fail.
            if (url.IndexOf("http://search.boc.cn/yeSearch.jsp", StringComparison.OrdinalIgnoreCase) > -1
                || url.IndexOf("http://srh.boc.cn/srh/advSearch.jsp", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "boc.cn 中国银行";
            }
            if (IsBocSearch(url))
            {
                return "boc.cn 中国银行";
            }
            if (url.IndexOf("http://so.gs.ccb.com/", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "建行";
            }
            if (url.IndexOf("https://so.okezone.com/v1/indonews/search/nasional", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "印度尼西亚";
            }
            if (url.IndexOf("http://search.abchina.com/selfServise/search/search.jsp", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "农行";
            }
            if (IsAbchinaSearch(url))
            {
                return "农行";
            }
            // No pattern matched, so the result is "", the same as for empty input. Callers cannot
            // tell these two cases apart.
            return "";
        }

        public static string GetLastUrl(string _url)
        {
            string errorMsg;

            // Null or blank input gives "" without calling Acturl.
            if (string.IsNullOrWhiteSpace(_url))
            {
                errorMsg = "";
            }
            else
            {
                // Acturl returns null when there is no t= match. Otherwise element 0 is the t=
                // value, and that value replaces the whole address for every step below.
                var array = CheckDataUtil.Acturl(_url);
                if (array != null)
                {
                    _url = array[0];
                }
                if (_url.Length >= 8 && _url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    var _router = _url.IndexOf("/", 8);
                    if (_router == -1 || _url.Length - _router < 5)
                    {
                        _url = _url.Replace("http://", "");
                    }
                    else
                    {
                        _url = _url.Substring(_router, _url.Length - _router);
                    }
                }
                //如果长度大于60，将强行截取
                if (!string.IsNullOrWhiteSpace(_url) && _url.Length > 60)
                {
                    // The result is at most 63 characters: 60 kept plus the three dots.
                    _url = _url.Substring(0, 60) + "...";
                }
                // Text that is not http-prefixed and is 60 characters or shorter comes back
                // unchanged.
                errorMsg = _url;
            }

            return errorMsg;
        }

        /// <summary>
        /// 寻找URL
        /// </summary>
        public static string[] Acturl(string _url)
        {
            // Null yields null, and GetLastUrl then keeps the address it already has.
            if (_url == null)
            {
                return null;
            }

            // Finds the first "t=" anywhere in the text and takes its value up to the next "&". An
            // optional "&keyword=" value is accepted only when it follows directly. For example,
            // "go?t=abc&keyword=xyz" gives "abc" and "xyz". The Regex is built anew on each call.
            Regex regex = new Regex(@"t=(?<staticUrl>[^&]+)(&keyword=(?<queryUrl>[^&]+))?", RegexOptions.IgnoreCase);
            Match match = regex.Match(_url);
            if (!match.Success)
            {
                return null;
            }

            // A group that did not take part in the match returns "" from ToString. So when
            // keyword is absent, the second element is "" rather than null.
            string staticUrl = match.Groups["staticUrl"].ToString();
            string queryUrl = match.Groups["queryUrl"].ToString();
            // The array always holds two elements. The first is never empty, because the pattern
            // requires at least one character after "t=".
            string[] _Acturl = { staticUrl, queryUrl };
            return _Acturl;
        }
    }
}
