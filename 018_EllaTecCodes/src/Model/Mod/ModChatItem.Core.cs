using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The properties over the chat's own fields (ModChatItem.cs) that the callers read and set.
    /// </summary>
    public partial class ModChatItem
    {
        public string VisitorId { get { return visitorId; } set { visitorId = value; } }

        public string AgentId { get { return agentId; } set { agentId = value; } }

        public string VisitorName { get { return visitorName; } set { visitorName = value; } }

        public DateTime CreateTime { get { return createTime; } set { createTime = value; } }

        public DateTime EndTime { get { return endTime; } set { endTime = value; } }

        public int UnreadCount { get { return unreadCount; } set { unreadCount = value; } }

        public bool IsTransferred { get { return isTransferred; } set { isTransferred = value; } }

        public DateTime LastActiveTime { get { return lastActiveTime; } set { lastActiveTime = value; } }

        /// <summary>When the chat was accepted; visitor messages before it do not count for the waiting-timeout reply.</summary>
        public DateTime AcceptTime { get { return acceptTime; } set { acceptTime = value; } }

        // Values of the chat that the callers read and set as text (ids, names, urls, keywords of the seat and visitor).
        public string Telephone { get; set; }
        public string CustomID { get; set; }
        public string ChatRequestId { get; set; }
        public string CusVisitorId { get; set; }
        public string SummaryValue { get; set; }
        public string MfNickName { get; set; }
        public string MfProxySvrId { get; set; }
        public string MfEncUserId { get; set; }
        public string MfUserId { get; set; }
        public string ChatPageUrl { get; set; }
        public string LrVisitorId { get; set; }
        public string ChatTog { get; set; }
        public string COCustomerID { get; set; }
        public string SVID { get; set; }
        public string zbookmy { get; set; }
        public string OuName { get; set; }
        public string ChatRobotKeyNow { get; set; }
        public string FromUrl { get; set; }
        public string RobotId { get; set; }
        public string VisitUID { get; set; }
        public string SessionUID { get; set; }
        public string GlobalId { get; set; }
        public string ServerId { get; set; }
        public string uid { get; set; }
        public string userid { get; set; }
        public string Keyword { get; set; }
        public string CurKeyWord { get; set; }
        public string UserName { get; set; }
        public string KeHuId { get; set; }
        public string SourceID { get; set; }
        public string ChatCourse { get; set; }
        public string NumberID { get; set; }
        public string M_Account { get; set; }

        public int LoadedMsgCount { get; set; }

        public DateTime LastTuoGuanTime { get; set; }

        public DateTime LastMsgTime { get; set; }

        /// <summary>When the last automatic Baidu smart-consult reply went out (EllaTec.CommonTask).</summary>
        public DateTime LastAutoAnswerTime { get; set; }

        public bool IsRobotChating { get; set; }

        public bool IsOverlapChat { get; set; }
        public string Data { get; set; }
        public string LastChatMessage { get; set; }
        public string VisId { get; set; }
        public string siteName { get; set; }
        public string ClientIP { get; set; }
        public string MsgContent { get; set; }
        public string YxToken { get; set; }
        public string company_id { get; set; }
        public string deeplinkid { get; set; }
        public string id { get; set; }
        public string LeadsInfo { get; set; }
        public string SwtType { get; set; }
        public string ChatSourceType { get; set; }

        public Guid Guid { get; set; }

        public int ChannelId { get; set; }

        public int ChatClientID { get; set; }

        public bool IsValid { get; set; }

        /// <summary>Contact keys of the visitor (crmFromUid, dyfakewxid, ...).</summary>
        public Dictionary<string, string> Contact { get; set; }

        public List<string> ContactList { get; set; }

        public string Description { get; set; }
        public string ClientNo { get; set; }
        public string Account { get; set; }
        public string TheSite { get; set; }
        public string RoutePtpId { get; set; }
        public string MsgListJson { get; set; }
        public string ChatRobotID { get; set; }
        public string ChatRobotUid { get; set; }
        public string ChatRobotKey { get; set; }
        public string BaiduTGInfo { get; set; }
        public string Destination { get; set; }
        public string VisitSource { get; set; }
        public string HiddenPrompt { get; set; }
        public string SentBy { get; set; }
        public string WaimaiOrderId { get; set; }
        public string AppRecvData { get; set; }
        public string TalkKey { get; set; }
        public string CustomerServiceKey1 { get; set; }
        public string CustomerServiceKey2 { get; set; }
        public string VisitorChatMsg { get; set; }
        public string ClientAddress { get; set; }
        public string chat_id { get; set; }

        public int ShowMsgCount { get; set; }
        public int ShowCount { get; set; }
        public int pivotype { get; set; }
        public int ImSiteTourisIsCommunication { get; set; }
        public int CountOfOnce { get; set; }

        public bool IsSafetyProtection { get; set; }
        public bool IsNoticed { get; set; }
        public bool IsSupportQuDaoRobotRelease { get; set; }
        public bool IsUseQuDaoRobot { get; set; }
        public bool HasSeLAndKWInDB { get; set; }
        public bool Is360ZhiNengKF { get; set; }
        public bool IsRobotReception { get; set; }
        public bool COSessionState { get; set; }

        public DateTime InTime { get; set; }

        /// <summary>
        /// The text with the face texts (WXFaceHelper.WXFace, e.g. "[微笑]") taken out, for the chat list when faces are not shown.
        /// </summary>
        private static string RemoveBiaoqingStr(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            foreach (System.Collections.DictionaryEntry face in EllaTec.Codes.Common.WXFaceHelper.WXFace)
            {
                text = text.Replace(face.Value.ToString(), "");
            }
            return text;
        }

        /// <summary>
        /// Whether the live visitor name and the archived name name the same visitor (GetCName): equal once trimmed,
        /// or one holds the other (a live name often carries a suffix such as "-1").
        /// </summary>
        private static bool IsNameMatch(string liveName, string archivedName)
        {
            string a = (liveName ?? string.Empty).Trim();
            string b = (archivedName ?? string.Empty).Trim();
            return a == b || (a.Length > 0 && b.Length > 0 && (a.Contains(b) || b.Contains(a)));
        }

        /// <summary>The name as the chat list shows it: trimmed, never null (GetCName).</summary>
        private static string GetShowName(string name)
        {
            return (name ?? string.Empty).Trim();
        }

        /// <summary>A guest on the first visit (VisiteCounts of at most 1) (CefAsyncHome.12 SyncGuestSourceInfo).</summary>
        public bool IsNewGuest
        {
            get { return SwtVisitorInfo == null || SwtVisitorInfo.VisiteCounts <= 1; }
        }

        /// <summary>Whether the guest's source info was pushed to the seat's pool server already (set by CefAsyncHome.12).</summary>
        public bool IsSynced { get; set; }

        /// <summary>Whether the chat carries an outbound-call (外呼) result to show (the visitor's yhCallResult).</summary>
        public bool HasYHCallResult(ModSwtPoolSyncItem swtItem)
        {
            return SwtVisitorInfo != null && !string.IsNullOrEmpty(SwtVisitorInfo.yhCallResult);
        }

        /// <summary>The chat's quality number (EllaTec.Codes.Common.ChatKind: 0 未分类 ... 9 已删除对话, 89 kept as is).</summary>
        public int ChatKind { get; set; }

        /// <summary>The chat's "stop HP" mark sent with its chat-list entry (GetJsonForSwtLeftChat); 0 when not set.</summary>
        public int SessionStopHP { get; set; }

        /// <summary>How long ago the time was, as the chat list shows it: 刚刚, N分钟前, N小时前, N天前.</summary>
        private static string SmartGetTimeAgo(DateTime time)
        {
            TimeSpan ago = DateTime.Now - time;
            if (ago.TotalMinutes < 1)
            {
                return "刚刚";
            }
            if (ago.TotalHours < 1)
            {
                return (int)ago.TotalMinutes + "分钟前";
            }
            if (ago.TotalDays < 1)
            {
                return (int)ago.TotalHours + "小时前";
            }
            return (int)ago.TotalDays + "天前";
        }

        /// <summary>The visitor archive's customer level copied onto the chat (ModChatList.UpdateLevel); -1 = none.</summary>
        public int Level { get; set; } = -1;

        /// <summary>The name of a visit's source type (SwtVisitorInfo.FromSourceType holds it as the visit reports it): trimmed, "" for none.</summary>
        private static string GetSourceTypeName(string fromSourceType)
        {
            return (fromSourceType ?? string.Empty).Trim();
        }

        /// <summary>The page source type of the chat (transfer menu, frmMain.4); null when no page source was set, so it matches none.</summary>
        public EllaTec.Codes.Model.Enum.EnumQunHeZhaoSourceType? PageSourceType { get; set; }

        /// <summary>
        /// The visitor facts of a WeChat chat for its detail rows (CefAsyncQuick.2): nickname, stayTime (seconds from the
        /// chat's opening to its last message), sourceUrl (the visitor's referrer) and visitCount.
        /// </summary>
        public JObject GetTagInfoJson()
        {
            JObject json = new JObject();
            json["nickname"] = GetCName();
            json["stayTime"] = LastMsgTime > OpenTime ? (LastMsgTime - OpenTime).TotalSeconds : 0d;
            json["sourceUrl"] = SwtVisitorInfo == null ? "" : (SwtVisitorInfo.FromLink ?? "");
            json["visitCount"] = SwtVisitorInfo == null ? 0 : SwtVisitorInfo.VisiteCounts;
            return json;
        }
    }

    /// <summary>
    /// Values of the chat that the Baidu promotion checks (Common/PeldetraManager.4, .6) read; nothing in this client
    /// fills them yet, so the checks take their "not set" branches.
    /// </summary>
    public partial class ModChatItem
    {
        /// <summary>The chat's own settings from its "from" parameters; null until the chat carries them.</summary>
        public ModChatPrivateSetting PrivateSetting { get; set; }

        /// <summary>Whether the chat was started from the visitor's side (the top caller) rather than pushed to it.</summary>
        public bool IsTopCaller { get; set; }

        /// <summary>Who started the chat (Caller: "robot", "admin" or the visitor side).</summary>
        public ModChatAccount Account_2 { get; set; }

        private readonly ModBDTGShare bdtgShare = new ModBDTGShare();

        /// <summary>The Baidu promotion share values of the chat (message source number and ad source).</summary>
        public ModBDTGShare GetBDTGShare()
        {
            return bdtgShare;
        }
    }

    /// <summary>The chat's settings taken from its "from" parameters (PeldetraManager.6 IsAllowKFAutoMsgCheck).</summary>
    public class ModChatPrivateSetting
    {
        /// <summary>The raw "from" parameters of the chat, before any handling.</summary>
        public string _FromParamsNoDeal { get; set; } = "";

        /// <summary>Whether the agent's automatic tip is on for this chat.</summary>
        public bool IsOpenKfAutoTip { get; set; }

        /// <summary>How many automatic tips may go out per visitor message.</summary>
        public int KfAutoTipHasReplayCount { get; set; }
    }

    /// <summary>The Baidu promotion share values of a chat.</summary>
    public class ModBDTGShare
    {
        /// <summary>The number of the message source.</summary>
        public string XMsgFromNo { get; set; } = "";

        /// <summary>The ad source the message came from.</summary>
        public string XMsgAdSource { get; set; } = "";
    }

    /// <summary>The account data of a chat: who started it.</summary>
    public class ModChatAccount
    {
        public string Caller { get; set; }
    }


    /// <summary>
    /// The promotion-notice keys of the chat packet (GetJsonForSwtBodyChat, ModChatItem.8): the Baidu promotion parameter
    /// notice and the third-party notice of the chat.
    /// </summary>
    public partial class ModChatItem
    {
        /// <summary>The promotion parameter notice of the chat (the Baidu promotion info's PeldetraNotice); "" when none.</summary>
        public string GetPromotionParaNoticeshow()
        {
            return BaiduTuiGuangInfo == null ? string.Empty : (BaiduTuiGuangInfo.PeldetraNotice ?? string.Empty);
        }

        /// <summary>Whether the chat has a promotion notice to show.</summary>
        public bool HasPromotionParaNoticeshow(ModSwtPoolSyncItem swtItem)
        {
            return !string.IsNullOrEmpty(GetPromotionParaNoticeshow()) || GetHasNoticeOrStartPage();
        }

        /// <summary>Whether the chat carries a notice or start page of its own (ThirdNoticeForSwt).</summary>
        public bool GetHasNoticeOrStartPage()
        {
            return !string.IsNullOrEmpty(ThirdNoticeForSwt);
        }

        /// <summary>The chat's own notice or start page text (ThirdNoticeForSwt); "" when none.</summary>
        public string GetNoticeOrStartPageContent()
        {
            return ThirdNoticeForSwt ?? string.Empty;
        }

        /// <summary>
        /// The promotion keys for the chat packet; the texts are URL-encoded when isUrlEncode is set.
        /// </summary>
        private static JObject GetPromotionJson(ModSwtPoolSyncItem swtItem, string paraNoticeshow, bool isUrlEncode, bool hasNoticeOrStartPage, string noticeOrStartPageContent)
        {
            JObject json = new JObject();
            json["PromotionParaNoticeshow"] = isUrlEncode ? paraNoticeshow.ToUrlEncode() : paraNoticeshow;
            json["HasNoticeOrStartPage"] = hasNoticeOrStartPage;
            json["NoticeOrStartPageContent"] = isUrlEncode ? noticeOrStartPageContent.ToUrlEncode() : noticeOrStartPageContent;
            return json;
        }

        /// <summary>Copies the keys of source into target; a key target already has is replaced only when isOverwrite is set.</summary>
        private static void SetJsonObjectKeyValue(JObject target, JObject source, bool isOverwrite)
        {
            foreach (JProperty property in source.Properties())
            {
                if (isOverwrite || target[property.Name] == null)
                {
                    target[property.Name] = property.Value;
                }
            }
        }
    }
}
