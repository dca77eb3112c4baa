/*
 * Turns the text returned by the data-pool login API into typed account, permission, display and
 * service settings, and also carries session state such as network status, notices and the exit
 * reason. Init splits the response into "$$"-separated entries, splits each entry on '|',
 * URL-decodes the value and routes it by key into a property. Entries are read in order, so when
 * several keys write the same property the last one wins; Result can come from the "ok|" prefix or
 * the "result", "error" or "baio" keys. IsResultOK reads Result afterwards. The key/secret list is
 * static, so one Init call replaces it for every instance, and GetBaiDuAppKey draws from that
 * shared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 登陆api返回参数(数据池模式下的,如果api返回的是系统模式不需要处理)
    /// </summary>
    public partial class ModSwtPoolLoginResult
    {
        /// <summary>最近一次轮询的网络状态文本</summary>
        public string NetStatus { get; set; } = "";
        /// <summary>轮询累计的新访客数</summary>
        public int VisitorsId { get; set; }

        /// <summary>登录级别（EnumLoginLevel 的名称，如 "SU" 或 "SUSS"）；登录结果里没有时为空</summary>
        public string LoginLevel { get; set; } = "";

        /// <summary>值班的坐席（与当前单独登录的ID比较）</summary>
        public string SalerId { get; set; } = "";
        public int DtGrade { get; set; }
        /// <summary>是否允许微信 / 抖音第二客户端</summary>
        public bool TwoClientWeiXin { get; set; }
        public bool TwoClientDouYin { get; set; }

        /// <summary>登录状态（"logout" 为已退出）</summary>
        public string LoginState { get; set; } = "";
        /// <summary>站点公告</summary>
        public string SiteNotice { get; set; } = "";
        /// <summary>系统公告</summary>
        public string SystemNotice { get; set; } = "";
        /// <summary>对话列表节点</summary>
        public string ChatlistNode { get; set; } = "";
        /// <summary>是否新版本的站点</summary>
        public bool IsNewVersion { get; set; }
        /// <summary>账号的对象ID（历史库文件以它命名）</summary>
        public string ObjectId { get; set; }
        /// <summary>历史记录地址的哈希路径</summary>
        public string UrlHashPath { get; set; } = "";
        /// <summary>登录的客户端IP</summary>
        public string UserIP { get; set; } = "";
        /// <summary>登录的用户ID</summary>
        public string UserId { get; set; } = "";
        /// <summary>历史服务器地址（Base64）</summary>
        public string ServerUrl { get; set; } = "";
        /// <summary>当前坐席的权限</summary>
        public System.Collections.Generic.List<EllaTec.Codes.Model.Enum.EnumOperatorPurview> CurrentUserPurviews { get; set; } = new System.Collections.Generic.List<EllaTec.Codes.Model.Enum.EnumOperatorPurview>();
        /// <summary>授权时间</summary>
        public string AuthTime { get; set; } = "";
        /// <summary>授权是否有效（没有授权信息时为 false）</summary>
        public bool IsAuthValid { get; set; }
        /// <summary>登录结束的原因（SetExit）</summary>
        public string ExitReason { get; private set; } = "";
        /// <summary>标记登录已结束及其原因</summary>
        public void SetExit(string reason)
        {
            // A null reason is stored as "", so ExitReason is never null after SetExit.
            ExitReason = reason ?? "";
        }

        /// <summary>登录方式（"1" 为通过绑定的微信机器人设备工作）</summary>
        public string LoginMode { get; set; } = "";
        /// <summary>PC 访客会话的最长等待秒数</summary>
        public int swt_chat_maxduration { get; set; }
        /// <summary>移动访客会话的等待秒数</summary>
        public int swt_chongzhi_frtime { get; set; }

        /// <summary>
        /// Result is preset to "" so that IsResultOK can call ToLower even when the response sets
        /// no result. The other four properties set here also start as "" or 0, while most other
        /// string properties stay null until Init finds their key.
        /// </summary>
        public ModSwtPoolLoginResult()
        {
            AdminPhone = "";
            Result = "";
            HistoryPWD = "";
            NoteCounts = 0;
            CheckCodeUrl = "";
        }
       /// <summary>
       /// 商家用户名
       /// </summary>
        public string OName { get; set; }
        public string AdminPhone { get; set; }
        /// <summary>
        /// MD, MA and the properties down to Purview are each filled by Init from the lower-case
        /// key of the same letters ("md", "ma" and so on), or from the key noted beside the case; a
        /// property whose key is absent keeps its earlier value.
        /// </summary>
        public string MD { get; set; }
        /// <summary>
        /// Holds the whole decoded "ms" value; HistoryPWD receives only its first non-empty '|'
        /// segment.
        /// </summary>
        public string MS { get; set; }
        public string HistoryPWD { get; set; }
        public string MA { get; set; }
        public long Expired { get; set; }
        public int Expire { get; set; }
        public string Fonts { get; set; }
        public List<string> OwnerDomains { get; set; }
        public List<string> ColorKind0 { get; set; }
        public List<string> ColorKind1 { get; set; }
        public string H { get; set; }
        public string ServerKinds { get; set; }
        public string UploadSize { get; set; }
        public long Purview { get; set; }
        /// <summary>
        /// Built from the "pvnum" member of the "pvnet" JSON, and PurviewNewStr keeps that member's
        /// raw text.
        /// </summary>
        public Dictionary<string, int> PurviewNew { get; set; }
        public string PurviewNewStr { get; set; }
        public string Friends { get; set; }
        public int NoteCounts { get; set; }
        /// <summary>
        /// 追踪开关
        /// </summary>
        public string IsSupportTrack { get; set; }
        /// <summary>
        /// 邀请访客开关
        /// </summary>
        public string IsSupportInvite { get; set; }
        public long SitePV { get; set; }
        public string ChatWinAlwaysSSL { get; set; }
        public string RobotName { get; set; }
        public string DingDanURL { get; set; }
        public string SidKind { get; set; }
        //发送短信api参数
        public string TEL { get; set; }
        public string GF { get; set; }
        public bool IsYiAiTaoUser { get; set; }
        public string CD { get; set; }
        public string CT { get; set; }
        public string KeyWordLevel { get; set; }

        //语音回复
        public string YS { get; set; }
        public string HW { get; set; }

        public int MMesLength { get; set; }
        public int WTMax { get; set; }
        public int MWTMax { get; set; }
        public string UM { get; set; }
        public string ID { get; set; }
        public string RT { get; set; }
        /// <summary>
        /// Filled from the "stimeout" key as decoded text, without conversion.
        /// </summary>
        public string KeepPeldetraSessionTime { get; set; }

        
        /// <summary>
        /// 百度AI鉴黄KEY列表
        /// </summary>
        public static List<BaiDuAppKey> BaiDuAppKeyList { get; set; }

        /// <summary>
        /// 调度用的headerName
        /// </summary>
        public string DW { get; set; }
        /// <summary>
        /// 额外的时间
        /// </summary>
        public long CannTick { get; set; }
        /// <summary>
        /// 登录的Guid（启动微博控制台时作为 guid 传出，AppSendParaUtil.3）；登录结果里没有它时为 0
        /// </summary>
        public long Guid { get; set; }
        /// <summary>
        /// 返回的结果
        /// </summary>
        public string Result { get; set; }

        public bool IsResultOK
        {
            get
            {
                // The comparison ignores case, so "ok" and "OK" both count, while values such as
                // "result" or "api error:..." never do.
                return Result.ToLower() == "ok";
            }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ResultErrorMsg { get; set; }
        /// <summary>
        /// 服务器版本
        /// </summary>
        public string ServerVersion { get; set; }
        /// <summary>
        /// 新访客域名服务器
        /// </summary>
        public string NewRobotServerDomain { get; set; }
        /// <summary>
        /// 生成验证码的URL
        /// </summary>
        public string CheckCodeUrl { get; set; }
        /// <summary>
        /// 是不是使用cdnhttp
        /// </summary>
        public bool IsCdnHttp { get; set; }
        /// <summary>
        /// 文件上传的API
        /// </summary>
        public string FileUploadUrl { get; set; }

        /// <summary>
        /// 是否使用Swt文件服务器地址
        /// </summary>
        public bool IsFileUploadUrlSwt { get; set; }
        /// <summary>
        /// 从API数据中赋值给对应的属性上
        /// </summary>
        /// <param name="data">httputil返回的原始数据</param>
        /// <param name="sn">认证得到的sn</param>
        /// <param name="contentlength">返回的数据长度大于0就是使用xml方式</param>
        /// <param name="swtserverurl">访客主动调用时的api地址</param>
        public void Init(string data, string sn, long contentlength, string swtserverurl)
        {
            try
            {
                // Defaults come before parsing, so a response without a "checkurl" entry still
                // sends uploads to the caller's server URL.
                IsFileUploadUrlSwt = true;
                FileUploadUrl = swtserverurl;
                // Only the part before the first '|' is kept. For "ok|o|Shop$$md|x", Result
                // becomes "ok", and the first entry's key is also "ok", which no case matches, so
                // "o|Shop" in that entry is not read.
                if (data != null && data.StartsWith("ok|"))
                {
                    Result = data.Split('|')[0];
                }
                // A null data string throws here, and the catch below logs it; Result then stays
                // "" and every parsed field keeps its prior value.
                string[] items = data.Split(new string[] { "$$" }, StringSplitOptions.None);
                // Split always returns at least one element, so in practice IsCdnHttp depends only
                // on contentlength being zero or negative.
                if (items.Length > 0 && contentlength <= 0)
                {
                    IsCdnHttp = true;
                }
                else
                {
                    IsCdnHttp = false;
                }
                // Order matters because every case overwrites its property. If the response
                // contains "error|x" and later "baio|ok", Result ends up "ok".
                for (int i = 0; i < items.Length; i++)
                {
                    string[] nvs = items[i].Split('|');
                    // Skips entries with no '|', such as the empty piece left after a trailing
                    // "$$". An entry whose value is empty still passes this check and is
                    // processed.
                    if (nvs.Length < 2)
                    {
                        continue;
                    }
                    // Keys are matched case-sensitively, so "SDK" must arrive in upper case and
                    // "sdk" would fall to default.
                    switch (nvs[0])
                    {
                        case "o":
                            // Decoding happens after the raw splits, so a '|' or "$$" inside a
                            // value has to arrive percent-encoded to survive. Any text after a
                            // second raw '|' in an entry is ignored.
                            OName = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "adminphone":
                            AdminPhone = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "md":
                            MD = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "ms":
                            string hp = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            this.MS = hp;
                            // For "ms|abc%7Cdef", MS becomes "abc|def" and HistoryPWD becomes
                            // "abc". When every segment is empty, HistoryPWD keeps its previous
                            // value, which is "" by default.
                            string[] hps = hp.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (hps.Length > 0)
                            {
                                HistoryPWD = hps[0];
                            }
                            break;
                        case "ma":
                            MA = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "expired":
                            Expired = BelnoRix.ToLong(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "expire":
                            Expire = BelnoRix.ToInt(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "fonts":
                            Fonts = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "wrl":
                            // Comma list with empty items dropped; "a.com,,b.com" gives ["a.com",
                            // "b.com"].
                            OwnerDomains = System.Web.HttpUtility.UrlDecode(nvs[1]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            break;
                        case "c0":
                            // Empty raw values give an empty list rather than null, so code
                            // reading ColorKind0 after this key gets a list.
                            if (nvs[1].IsNotEmpty())
                            {
                                // Empty segments are removed here, so "|a||b|" gives ["a", "b"].
                                ColorKind0 = System.Web.HttpUtility.UrlDecode(nvs[1]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }
                            else
                            {
                                ColorKind0 = new List<string>();
                            }
                            break;
                        case "c1":
                            if (nvs[1].IsNotEmpty())
                            {
                                // Unlike c0, only the outer pipes are trimmed, so inner empty
                                // segments stay: "|a||b|" gives ["a", "", "b"].
                                ColorKind1 = System.Web.HttpUtility.UrlDecode(nvs[1]).Trim('|').Split('|').ToList();
                            }
                            else
                            {
                                ColorKind1 = new List<string>();
                            }
                            break;
                        case "h":
                            H = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "sktype":
                            ServerKinds = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "ups":
                            UploadSize = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "pv":
                            Purview = BelnoRix.ToLong(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "pvnet":
                            string purviewJson = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            // A cheap substring test that avoids JSON parsing when "pvnum" cannot
                            // be present.
                            if (BelnoRix.IsNotEmpty(purviewJson) && purviewJson.Contains("pvnum"))
                            {
                                try
                                {
                                    // If parsing or GetPurview throws, the empty catch swallows
                                    // it. When the JSON parses but GetPurview fails, PurviewNewStr
                                    // is updated while PurviewNew keeps its old value.
                                    PurviewNewStr = purviewJson.ToJObject(true)["pvnum"].ToString();
                                    PurviewNew = EllaTec.Codes.Common.SwtPurviewUtil.GetPurview(PurviewNewStr);
                                }
                                catch { }
                            }
                            break;
                        case "fs":
                            Friends = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "nc":
                            NoteCounts = BelnoRix.ToInt(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "st":
                            IsSupportTrack = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "sv":
                            IsSupportInvite = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "spv":
                            SitePV = BelnoRix.ToLong(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "csoa":
                            ChatWinAlwaysSSL = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "rname":
                            RobotName = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "dingdan":
                            DingDanURL = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "SDK":
                            SidKind = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "nk":
                            TEL = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                   
                        case "gf":
                            GF = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "bkw":
                            string yitaobestxiaoban = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            // True only for an exact, case-sensitive match of the decoded value;
                            // any other value, including an empty one, sets the flag to false.
                            IsYiAiTaoUser = yitaobestxiaoban.IsNotEmpty() && yitaobestxiaoban == "yitaobestxiaoban";
                            break;
                        case "cd":
                            CD = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "ct":
                            CT = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "kdwordlev":
                            KeyWordLevel = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "yname":
                            YS = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "hw":
                            HW = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "mmesl":
                            MMesLength = BelnoRix.ToInt(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "wtmax":
                            WTMax = BelnoRix.ToInt(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "mwtmax":
                            MWTMax = BelnoRix.ToInt(System.Web.HttpUtility.UrlDecode(nvs[1]));
                            break;
                        case "um":
                            UM = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "id":
                            ID = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "rt":
                            RT = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "result":
                            // Stores the literal "result" whatever the value is, so IsResultOK
                            // becomes false unless a later key changes Result.
                            Result = "result";
                            break;
                        case "checkurl":
                            // A non-empty decoded value replaces the default set at the top and
                            // clears IsFileUploadUrlSwt; an empty one restores the caller's URL
                            // and the flag, as if the key were absent.
                            FileUploadUrl = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            if (FileUploadUrl.IsEmpty())
                            {
                                IsFileUploadUrlSwt = true;
                                FileUploadUrl = swtserverurl;
                            }
                            else
                            {
                                IsFileUploadUrlSwt = false;
                            }
                            break;
                        case "error":
                            // The prefix keeps IsResultOK false. The decoded server text follows
                            // it, so callers can show it.
                            Result =  "api error:" + System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "stimeout":
                            KeepPeldetraSessionTime =  System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "baiduappkey":
                            string baiduapps = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            // An empty value leaves the shared list untouched, so keys from an
                            // earlier Init stay in use.
                            if (baiduapps.IsNotEmpty())
                            {
                                BaiDuAppKeyList = new List<BaiDuAppKey>();
                                // The trailing '|' is trimmed first so that "k1,s1|k2,s2|" yields
                                // exactly two items.
                                string[] baiduAppkeyList = baiduapps.TrimEnd('|').Split(new char[] { '|' });
                                if (baiduAppkeyList.Length > 0)
                                {
                                    foreach (var item in baiduAppkeyList)
                                    {
                                        // Items need at least one comma; "k1,s1,extra" uses "k1"
                                        // and "s1", and an item with no comma is skipped without
                                        // error.
                                        if (item.IsNotEmpty() && item.Split(',').Length > 1)
                                        {
                                            BaiDuAppKeyList.Add(new BaiDuAppKey() { appKey = item.Split(',')[0].ToString(), appSecret = item.Split(',')[1].ToString() });
                                        }
                                    }
                                }
                            }
                            break;
                        case "dw":
                            DW = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "cannt":
                            // The length test runs on the raw value, so an empty value gives 0.
                            // Non-numeric text makes long.Parse throw, which ends the whole loop
                            // through the outer catch and leaves later entries unread.
                            CannTick = nvs[1].Length > 0 ? long.Parse(System.Web.HttpUtility.UrlDecode(nvs[1])) : 0;
                            break;
                        case "baio":
                            // Unlike "result", this stores the server's decoded value, so
                            // "baio|ok" makes IsResultOK true.
                            Result = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        case "swtsvrvt":
                            ServerVersion = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;

                        case "newrobot":
                            NewRobotServerDomain = System.Web.HttpUtility.UrlDecode(nvs[1]);
                            break;
                        default:
                            break;

                    }
                }
                // Runs only when the loop finishes without an exception; if MA is still empty, the
                // sn passed in fills it.
                if (MA.IsEmpty())
                {
                    MA = sn;
                }
            }
            catch (Exception ex)
            {
                // Any exception stops parsing where it occurred. Properties set before it keep
                // their new values, later entries are skipped, and the MA fallback does not run.
                ErrorLog.AddErrorLog(ex, "ModSwtPoolLoginResult.Init");
            }
        }

        /// <summary>
        /// 获取随机的百度key
        /// </summary>
        /// <returns></returns>
        public BaiDuAppKey GetBaiDuAppKey()
        {
            BaiDuAppKey BaiDu = null;
            try
            {
                // Returns null when no Init has supplied keys or the supplied list produced no
                // valid pairs.
                if (BaiDuAppKeyList != null && BaiDuAppKeyList.Count > 0)
                {
                    Random rd = new Random();
                    int len = BaiDuAppKeyList.Count;
                    // Next's upper bound is exclusive, so with three keys i is 0, 1 or 2, each
                    // about equally likely. A new Random is created on every call.
                    int i = rd.Next(0, len);
                    BaiDu = BaiDuAppKeyList[i];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "EllaTec.Codes.Model.Mod.ModSwtPoolLoginResult.GetAuthenticationKey");
            }
            return BaiDu;
        }
    }
}
