using System;
using System.Collections.Generic;
using System.Data;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Core of the seat item: the values its callers read and set (typed from their use), and
    /// properties over this class's own fields (m_SessionId, m_SwtName).
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        public string SessionId { get { return m_SessionId; } set { m_SessionId = value; } }
        public string SwtName { get { return m_SwtName; } set { m_SwtName = value; } }

        /// <summary>Whether the seat's sync task runs (set by StartTask/Exit in .7, read by IsSwtItemStart and the loop in .9); the field stood in no piece.</summary>
        private bool SwpqVZpKy0;

        /// <summary>Whether the seat's tables are loaded (reset by the constructor in .6); the field stood in no piece.</summary>
        private bool m_IsLoaded;

        /// <summary>
        /// The seat's sync log line (heartbeat, backlog): written to the program log with the seat it belongs to.
        /// </summary>
        internal void UserLogInfo(string text)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog(SiteId + "|" + UserID + "|" + text);
        }

        public string AccountId { get; set; }
        public string Accounts { get; set; }
        public string ApiKey { get; set; }
        public string BelongSiteID { get; set; }
        public string CID { get; set; }
        public string ChannelNo { get; set; }
        public string ChatCode { get; set; }
        public string CompanyId { get; set; }
        public string CustomerID { get; set; }
        public string Data { get; set; }
        public string DataObject { get; set; }
        public string DataPath { get; set; }
        public string Domain { get; set; }
        public string DomainCode { get; set; }
        public string EllatecWatcherUtilWserviceClient_SwtSource { get; set; }
        public string EntrustId { get; set; }
        public string GroupId { get; set; }
        public List<string> GroupManagerPurviewList { get; set; }
        public string GuestId { get; set; }
        public string HeadPic { get; set; }
        public string HiddenTelUrlHead { get; set; }
        public string HiddenTelUrlTail { get; set; }
        public string HistoryDownResult { get; set; }
        public string HistoryZipPwd { get; set; }
        public string LocalRobotFlag { get; set; }
        public string LocalRobotZhiShiKuTimeStamp { get; set; }
        public string LoginID { get; set; }
        public string LoginName { get; set; }
        public string Msid { get; set; }
        public string OName { get; set; }
        public string OpenSwtId { get; set; }
        public string OperatorPurview { get; set; }
        public string PELDETRAStoreCode { get; set; }
        public string PackageID { get; set; }
        public string PackageKind { get; set; }
        public string PoolServer { get; set; }
        public string QQAdvertAccount { get; set; }
        public Dictionary<EnumRobotSettingKey, string> RobotSettingInfo { get; set; } = new Dictionary<EnumRobotSettingKey, string>();
        public string RobotWindow { get; set; }
        public string SaveVideoPath { get; set; }
        public string SaveVideoTempPath { get; set; }
        public string Sid { get; set; }
        public string Signstr { get; set; }
        public string SiteUrl { get; set; }
        public string SourceKey { get; set; }
        public string StringDateTime { get; set; }
        public string SwtAcceptSiteId { get; set; }
        public string SwtAccount { get; set; }
        public string SwtClientCode { get; set; }
        public string SwtCode { get; set; }
        public string SwtDataKey { get; set; }
        public string SwtFileVersion { get; set; }
        public string SwtIP { get; set; }
        public string SwtKey { get; set; }
        public string SwtNick { get; set; }
        public bool SwtNo { get; set; }
        public string SwtOutletPath { get; set; }
        public string SwtPoolName { get; set; }
        public string SwtPoolPath { get; set; }
        public string SwtSoftware { get; set; }
        public string SwtUID { get; set; }
        public string SwtUserCode { get; set; }
        public string SwtUserId { get; set; }
        public string SwtUserNick { get; set; }
        public string Swt_UserName { get; set; }
        public string SyncSecondText { get; set; }
        public DateTime SyncTime { get; set; }
        public string SyncUID { get; set; }
        public string Tag { get; set; }
        public string TalkKey { get; set; }
        public string TaskAccount { get; set; }
        public string TecentAppId { get; set; }
        public string Token { get; set; }
        public string Type { get; set; }
        public string UrlParams { get; set; }
        public string UserAccount { get; set; }
        public string UserNumber { get; set; }
        public string VisitUID { get; set; }
        public string VisitorSourceConfig { get; set; }
        public string Websiteno { get; set; }
        public string WorkerId { get; set; }
        public string WxRestartSwtLoginx { get; set; }
        public string ZTalkID { get; set; }
        public string OperatorName { get; set; }
        public string User { get; set; }
        public string Site { get; set; }
        public string KeepSite { get; set; }
        public string AiReply { get; set; }
        public string LoginUserKey { get; set; }
        public string AliasName { get; set; }
        public string LandKey { get; set; }
        public string SwtBbsRoot { get; set; }
        public string SwtCpu { get; set; }
        public string GetTimeAndJson { get; set; }
        public bool IsAutoScreen { get; set; }
        public int CompanyIDReal { get; set; }
        public int IntervalTime { get; set; }
        public int M_LoginState { get; set; }
        public int NoReplyTransferMode { get; set; }
        public int ObjectMode { get; set; }
        public int OperatorState { get; set; }
        public int SwtLoginId { get; set; }
        public bool DisplayDebug { get; set; }
        public bool IsAutoSwitchState { get; set; }
        public bool IsDebug { get; set; }
        public bool IsDebugLog { get; set; }
        public bool IsGroupManager { get; set; }
        public bool IsManager { get; set; }
        public bool IsOn { get; set; }
        public bool IsOpmNAD { get; set; }
        public bool IsOpmNCG { get; set; }
        public bool IsOpmNCU { get; set; }
        /// <summary>Whether the seat's sync task runs (the flag StartTask sets and Exit clears; Run in .8 loops while it is set).</summary>
        public bool IsRunning { get { return SwpqVZpKy0; } set { SwpqVZpKy0 = value; } }

        /// <summary>The seat's sync thread (Run, .8) and its work thread (PollingSyncSiteChatRecord, .9), started by StartTask (.7); the fields stood in no piece.</summary>
        private System.Threading.Thread lS9qF7uuQp;
        private System.Threading.Thread UPyqMCMdh1;
        public bool IsSuperManager { get; set; }
        public bool IsSuperPermission { get; set; }
        public bool M_IsErrorShown { get; set; }
        public bool ShowAllHistory { get; set; }
        public DateTime M_LoginStateTime { get; set; }
        public DateTime TecentAccessTokenTime { get; set; }
        /// <summary>seat user list read from the sync reply (ReadXml)</summary>
        public DataSet UserInfoList = new DataSet();
        public List<ModXiaoHSLuoDiItem> QList = new List<ModXiaoHSLuoDiItem>();
        public List<ModXiaoHSLiuZiItem> LiuZiList = new List<ModXiaoHSLiuZiItem>();
        public PoolListBase<ModXiaoHSJykByKosItem> PoolList = new PoolListBase<ModXiaoHSJykByKosItem>();
        public PoolListBase<ModXiaoHSCardItem> CardList = new PoolListBase<ModXiaoHSCardItem>();
        public List<EnumOperatorPurview> OperatorList = new List<EnumOperatorPurview>();
        public global::EllaTec.frmMain MyMainWindow { get; set; }

        internal string cookie_douyin_web;
        internal string customerServiceKey1;
        internal string customerServiceKey2;
        internal PoolListBase<ModDouyinKfundCardItem> douyinKfundCard = new PoolListBase<ModDouyinKfundCardItem>();
        internal PoolListBase<ModDouyinMiniCardItem> douyinMiniCard = new PoolListBase<ModDouyinMiniCardItem>();
        internal PoolListBase<ModDouyinQCardItem> douyinQCard = new PoolListBase<ModDouyinQCardItem>();
        internal PoolListBase<ModDouyinQuickReplyItem> douyinQuickReply = new PoolListBase<ModDouyinQuickReplyItem>();
        internal DateTime initChatTime;
        internal string moudle;
        internal string name;
        internal string operatorid;
        internal string param3;
        internal global::EllaTec.frmMain parentWindow;
        internal string m_operatorName;
        internal int closedSessionListCount;
        internal int newVisitorCount;
        internal int transferSessionListCount;
        internal int updateSessionListCount;
        internal DateTime onLineDetailTime = DateTime.MaxValue;
        internal DateTime onMemoryFullTipsTime;
        internal DateTime s_startTime;
        internal DateTime s_tempDate;

        /// <summary>
        /// Whether this seat closes ended and revisit sessions for good, so that only an admin may still write into
        /// them (ModChatItem.IsShowChat). No setting turns it on in this client, so it stays false.
        /// </summary>
        private bool isForceCloseSession;

        public bool IsForceCloseSession()
        {
            return isForceCloseSession;
        }

        /// <summary>The API base of the seat's chat server ("{Host}/api/"), as DaoSwtServer.4 calls it.</summary>
        public string GetServerApiUrl()
        {
            return Host + "/api/";
        }

        /// <summary>The query that names the seat's server session and its CDN part ("?id={SessionId}&amp;{GetCdnQuery()}").</summary>
        public string GetUrlToken()
        {
            return "?id=" + SessionId + "&" + GetCdnQuery();
        }

        /// <summary>The seat's local history database (SqlLiteUtil.GetHisSqliteFullPath of its site); null when there is none.</summary>
        public string GetDbFile()
        {
            string path = EllaTec.Codes.Common.SqlLiteUtil.GetHisSqliteFullPath(SiteId);
            return System.IO.File.Exists(path) ? path : null;
        }

        /// <summary>The parts ("key:value") of a type-75 notice that FX8qLiyEQC (.10) splits (a closure class of the decompile).</summary>
        private sealed class ea
        {
            public string[] pp;
        }

        /// <summary>The colleague (operator user id) set as this seat's free chat node (CefAsyncHome.7 OnSaveSiteidUserSets); "" when none.</summary>
        public string FreeChatNode { get; private set; } = "";

        public void SetFreeChatNode(string userid)
        {
            FreeChatNode = userid ?? "";
        }

        public void ClearFreeChatNode()
        {
            FreeChatNode = "";
        }

        /// <summary>Whether a chat of this seat is held with the guest visitorId.</summary>
        public bool ContainsGuest(string visitorId)
        {
            return !string.IsNullOrEmpty(visitorId) && EllaTec.Codes.Pool.AsApplication.ChatList.GetItem(x => x.AppID == SiteId && x.AppUserId == UserID
                && x.SwtVisitorInfo != null && x.SwtVisitorInfo.VisitorID == visitorId) != null;
        }

        /// <summary>The latest LoginTime the visitor statistics rows carried (SyncVisitorStatistics, .15); the field stood in no piece.</summary>
        private DateTime z9VxsebLhn;

        /// <summary>When the DRAVONIA work thread (PollingSyncSiteChatRecord, .9) started, and the milliseconds it sleeps between polls; the fields stood in no piece.</summary>
        private DateTime xEdqB0JyY6;
        private int D8mqsZ4yCB = 3000;
    }
}
