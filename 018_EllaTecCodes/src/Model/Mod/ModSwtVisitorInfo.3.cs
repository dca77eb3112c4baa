/*
 * Holds one visitor's record from the visitor decision side and derives facts from it: a JSON
 * snapshot, the browser user-agent taken from the packed Info1 string, and yes/no checks for
 * mobile, video and advert landing. The constructor sets every string property it lists to "", so
 * later string checks and the JSON output see empty text rather than null. GetUserAgent feeds the
 * device checks. IsMobile reads its result, and IsCanSendVideo reads it and may call IsMobile,
 * which parses Info1 a second time. Every public method catches its own exceptions, logs them with
 * a method tag and returns its default.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{

    /// <summary>
    /// 访客决策端过来的访客信息
    /// </summary>
    public partial class ModSwtVisitorInfo
    {
        #region Model
        /// <summary>
        /// Plain backing fields; the properties below read and write them with no checks or
        /// conversion.
        /// </summary>
        private string _VisitorID;
        private int _VisiteCounts;
        private string _YiAiTao;
        private string _YiKeTong;
        private string _YiKeTong_Out;
        private string _LastOName;
        private string _CName;
        private int _EditCname;
        private string _AdminNote;
        private string _UserName;
        private string _UserNote;
        private int _VisitorType;
        private bool _XiaoHSKos;
        private string _VisitorTypeName;
        private string _FirstURL;
        private string _Info0;
        private string _Info1;
        private string _Info3;
        private string _FromLink;
        private string _SearchKey;
        private string _IPFrom1;
        private string _IPFrom2;
        private string _IPFrom3;
        private string _Info4;
        private string _IPV6;
        private int _IsUseThirdKeyWordFlag;
        private string _LastSearchKey;

        /// <summary>
        /// 访客标识
        /// </summary>
        public string VisitorID
        {
            set { _VisitorID = value; }
            get { return _VisitorID; }
        }
        /// <summary>
        /// 访问次数
        /// </summary>
        public int VisiteCounts
        {
            set { _VisiteCounts = value; }
            get { return _VisiteCounts; }
        }
        /// <summary>
        /// 一客通来访用按钮标记
        /// </summary>
        public string YiKeTong
        {
            set { _YiKeTong = value; }
            get { return _YiKeTong; }
        }
        /// <summary>
        /// 经客户端处理过的一客通信息
        /// </summary>
        public string YiKeTong_Out
        {
            set { _YiKeTong_Out = value; }
            get { return _YiKeTong_Out; }
        }
        /// <summary>
        /// 最近接待客服代码
        /// </summary>
        public string LastOName
        {
            set { _LastOName = value; }
            get { return _LastOName; }
        }
        /// <summary>
        /// 客户端自动返回的访客名称
        /// </summary>
        public string CName
        {
            set { _CName = value; }
            get { return _CName; }
        }
        /// <summary>
        /// 访客名称是否已修改
        /// </summary>
        public int EditCname
        {
            set { _EditCname = value; }
            get { return _EditCname; }
        }
        /// <summary>
        /// 管理员备注
        /// </summary>
        public string AdminNote
        {
            set { _AdminNote = value; }
            get { return _AdminNote; }
        }
        /// <summary>
        /// 访问类型
        /// </summary>
        public int VisitorType
        {
            set { _VisitorType = value; }
            get { return _VisitorType; }
        }
        /// <summary>
        /// 首次访问标题_url
        /// </summary>
        public string FirstURL
        {
            set { _FirstURL = value; }
            get { return _FirstURL; }
        }
        /// <summary>
        /// 客户端信息0
        /// </summary>
        public string Info0
        {
            set { _Info0 = value; }
            get { return _Info0; }
        }
        /// <summary>
        /// 客户端信息1
        /// </summary>
        public string Info1
        {
            set { _Info1 = value; }
            get { return _Info1; }
        }
        /// <summary>
        /// 客户端信息3
        /// </summary>
        public string Info3
        {
            set { _Info3 = value; }
            get { return _Info3; }
        }
        /// <summary>
        /// 来源页面
        /// </summary>
        public string FromLink
        {
            set { _FromLink = value; }
            get { return _FromLink; }
        }
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string SearchKey
        {
            set { _SearchKey = value; }
            get { return _SearchKey; }
        }
        /// <summary>
        /// 第一源IP
        /// </summary>
        public string IPFrom1
        {
            set { _IPFrom1 = value; }
            get { return _IPFrom1; }
        }
        /// <summary>
        /// 第二源IP
        /// </summary>
        public string IPFrom2
        {
            set { _IPFrom2 = value; }
            get { return _IPFrom2; }
        }
        /// <summary>
        /// 第三源IP
        /// </summary>
        public string IPFrom3
        {
            set { _IPFrom3 = value; }
            get { return _IPFrom3; }
        }
        /// <summary>
        /// 客户端信息4
        /// </summary>
        public string Info4
        {
            // Internal setter: code outside this assembly can read Info4 but cannot assign it. The
            // constructor leaves it null.
            internal set { _Info4 = value; }
            get { return _Info4; }
        }
        /// <summary>
        /// IPv6
        /// </summary>
        public string IPV6
        {
            // Same internal-only setter as Info4; the constructor sets it to "", so GetJson emits
            // an empty string rather than null.
            internal set { _IPV6 = value; }
            get { return _IPV6; }
        }
        /// <summary>
        /// 是否使用第三关键词标识
        /// </summary>
        public int IsUseThirdKeyWordFlag
        {
            set { _IsUseThirdKeyWordFlag = value; }
            get { return _IsUseThirdKeyWordFlag; }
        }
        /// <summary>
        /// 最近搜索关键词
        /// </summary>
        public string LastSearchKey
        {
            set { _LastSearchKey = value; }
            get { return _LastSearchKey; }
        }
        #endregion Model

        /// <summary>
        /// 构造函数
        /// </summary>
        public ModSwtVisitorInfo()
        {
            // The chained assignment gives every listed string property the same empty string.
            // Info4 and LastSearchKey are not in the chain and stay null.
            VisitorID = IPFrom2 = IPFrom3 = IPFrom1 = SearchKey = FromLink = Info3 = Info1 = Info0 = FirstURL = VisitorTypeName = UserNote = UserName = AdminNote = CName = LastOName = YiKeTong_Out = YiKeTong = YiAiTao = "";
            VisiteCounts = EditCname = 0;
            // VisitorType starts at -1, not the int default 0, so a fresh object can be told apart
            // from one whose type was set to 0.
            VisitorType = -1;
            IPV6 = "";
        }

        /// <summary>
        /// 将ModSwtVisitorInfo转为JSON对象
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GetJson()
        {
            // Builds a flat object with 23 keys named after the properties. Info4,
            // IsUseThirdKeyWordFlag and LastSearchKey are not written. Each value passes through
            // Newtonsoft's implicit string/int conversions to a JValue.
            Newtonsoft.Json.Linq.JObject oJObject = new Newtonsoft.Json.Linq.JObject();
            oJObject["VisitorID"] = VisitorID;
            oJObject["VisiteCounts"] = VisiteCounts;
            oJObject["YiAiTao"] = YiAiTao;
            oJObject["YiKeTong"] = YiKeTong;
            oJObject["YiKeTong_Out"] = YiKeTong_Out;
            oJObject["LastOName"] = LastOName;
            oJObject["CName"] = CName;
            oJObject["EditCname"] = EditCname;
            oJObject["AdminNote"] = AdminNote;
            oJObject["UserName"] = UserName;
            oJObject["UserNote"] = UserNote;
            oJObject["VisitorType"] = VisitorType;
            oJObject["VisitorTypeName"] = VisitorTypeName;
            oJObject["FirstURL"] = FirstURL;
            oJObject["Info0"] = Info0;
            oJObject["Info1"] = Info1;
            oJObject["Info3"] = Info3;
            oJObject["FromLink"] = FromLink;
            oJObject["SearchKey"] = SearchKey;
            oJObject["IPFrom1"] = IPFrom1;
            oJObject["IPFrom2"] = IPFrom2;
            oJObject["IPFrom3"] = IPFrom3;
            oJObject["IPV6"] = IPV6;

            return oJObject;
        }

        /// <summary>
        /// 从客户端信息1获取访客User-Agent
        /// </summary>
        /// <returns>User-Agent</returns>
        public string GetUserAgent()
        {
            string result = "";
            try
            {
                // A null or empty Info1 skips parsing, and the method returns "".
                if (!string.IsNullOrEmpty(Info1))
                {
                    // Info1 is read as space-separated URL-encoded tokens. Splitting before
                    // decoding keeps any space that decodes from '+' or %20 inside its own token
                    // instead of creating extra tokens.
                    string[] userInfo = Info1.Split(' ');
                    for (int i = 0; i < userInfo.Length; i++)
                    {
                        userInfo[i] = System.Web.HttpUtility.UrlDecode(userInfo[i]);
                    }
                    // The user-agent is the 18th token (index 17), and fewer tokens give "".
                    // Example: "a b c" yields 3 tokens and returns "", while 18 or more tokens
                    // return the decoded 18th.
                    if (userInfo.Length >= 18)
                        result = userInfo[17];//客户端user-agent信息
                    else
                        result = "";
                }
            }
            catch (Exception ex)
            {
                // A failure, such as malformed encoding during UrlDecode, is logged. The result is
                // still "", because the assignment from index 17 comes after all decoding.
                Common.ErrorLog.AddErrorLog(ex, "GetUserAgent-ModSwtVisitorInfo");
            }
            return result;
        }

        /// <summary>
        /// 判断访客是否是移动端
        /// </summary>
        /// <returns>是否是移动端</returns>
        public bool IsMobile()
        {
            bool result = false;
            try
            {
                string clientUserAgent = GetUserAgent();

                // IsMatch is unanchored and IgnoreCase, so the user-agent only needs "AppleWebKit"
                // somewhere with "Mobile" later in it. Example: "...AppleWebKit/605.1.15 (KHTML,
                // like Gecko) Version/17.0 Mobile/15E148 Safari/604.1" matches. A desktop string
                // with AppleWebKit but no "Mobile" does not match, and an empty user-agent gives
                // false.
                string regex = @"AppleWebKit.*Mobile.*";
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                result = reg.IsMatch(clientUserAgent);
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "IsMobile-ModSwtVisitorInfo");
            }
            return result;
        }

        /// <summary>
        /// 判断访客是否可以打开视频
        /// </summary>
        public bool IsCanSendVideo()
        {
            bool result = false;
            try
            {
 
                string clientUserAgent = GetUserAgent();
                bool mqq = false;

                // string.Contains here is ordinal and case-sensitive, so a lowercase "mqqbrowser"
                // does not count.
                mqq = clientUserAgent.Contains("MQQBrowser");

                // For MQQBrowser the answer depends only on "MSIE" also being present, and the
                // mobile regex is not consulted. Example: a user-agent with MQQBrowser and
                // "AppleWebKit ... Mobile" but no MSIE gives false.
                if (mqq)
                {
                    result = clientUserAgent.Contains("MSIE");
                }
                else
                {
                    // Otherwise video is allowed exactly when IsMobile is true. IsMobile runs
                    // GetUserAgent again on the same Info1.
                    result = IsMobile();
                }
            }
            catch (Exception Err)
            {
                Common.ErrorLog.AddErrorLog(Err, "IsCanSendVideo-ModSwtVisitorInfo");
            }
            return result;
        }

        /// <summary>
        /// 是否是广告链接
        /// </summary>
        public bool IsAdvertLink()
        {
            bool result = false;
            try
            {

                // All three conditions must hold for true: SearchKey is non-empty, it equals the
                // fixed label exactly (ordinal, case-sensitive), and GetSearchEngine returns null
                // or empty for FromLink.
                if (!string.IsNullOrEmpty(SearchKey))
                {
                    if (SearchKey == "百度推广访问")
                    {
                        // A visit carrying that label whose FromLink gives a non-empty
                        // GetSearchEngine result is therefore not counted as an advert link.
                        if (string.IsNullOrEmpty(Common.SwtLandPageUtil.GetSearchEngine(FromLink)))
                            result = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception, for example from GetSearchEngine, is logged, and the method
                // returns false.
                Common.ErrorLog.AddErrorLog(ex, "IsAdvertLink-ModSwtVisitorInfo");
            }

            return result;
        }

    }
}
