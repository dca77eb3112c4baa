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
    }
}
