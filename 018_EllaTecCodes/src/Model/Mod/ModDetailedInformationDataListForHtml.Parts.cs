using System;

// The parts of the visitor detail report (ModDetailedInformationDataListForHtml) and the SQLite rows that the
// history helpers read to fill it (DaoSwtDownHistory.15, DaoSwtDownHistory2.13, DaoSwtDownHistory.8/2.8): each has
// only the members that its callers use.
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 访客信息（详细信息页面展示用）
    /// </summary>
    public class VisitorInfo
    {
        public string time { get; set; }
        public string lngdispalyname { get; set; }
        public string monitorDescribe { get; set; }
        public string cid { get; set; }
        public string cname { get; set; }
        public string adminnote { get; set; }
        public string chatkind { get; set; }
        public string colornames { get; set; }
        public string ip { get; set; }
        public string os { get; set; }
        public string resolution { get; set; }
        public string browser { get; set; }
        public string firstvisit { get; set; }
        public string visitcount { get; set; }
        public string pvcount { get; set; }
        public string pingjia { get; set; }
        public string Operator { get; set; }
        public string startkind { get; set; }
        public string endkind { get; set; }
        public string timezone { get; set; }
        public string ipfrom { get; set; }
        public string ipfrom1 { get; set; }
        public string explain { get; set; }
        public string username { get; set; }
        public string peldetra_source { get; set; }
        public string extendfield3 { get; set; }
    }

    /// <summary>
    /// 访客轨迹的一条（详细信息页面展示用）
    /// </summary>
    public class TrackData
    {
    }

    /// <summary>
    /// 系统分析（详细信息页面展示用）
    /// </summary>
    public class HtmlModelForSystem
    {
        public int Source_Url { get; set; }
        public int Source_SearchEngines { get; set; }
        public int Source_ExternalLinksEnter { get; set; }
        public int ChatEffect_NoChat { get; set; }
        public int ChatEffect_Invalid { get; set; }
        public int ChatEffect_Normal { get; set; }
        public int ChatEffect_Good { get; set; }
        public int ChatEffect_VeryGood { get; set; }
        public int ChatStatistics_ActiveDialogue { get; set; }
        public int ChatStatistics_GuestSendInformation { get; set; }
        public int ChatStatistics_EveryConversation { get; set; }
        public int ChatStatistics_SingleDialogue { get; set; }
        public int ChatStatistics_SmallDialogue { get; set; }
        public int ChatStatistics_SentInformation { get; set; }
        public int Invitation_AcceptInvitation { get; set; }
        public int Invitation_RefusingInvitation { get; set; }
        public int Visit_AccumulativeTime { get; set; }
        public int Visit_AccumulativePageTime { get; set; }
        public int Visit_AverageEachTimePageTime { get; set; }
        public int Visit_LargePages { get; set; }
        public int Visit_SmallPages { get; set; }
    }

    /// <summary>
    /// 生成访客状态分析报表的每次对话内容
    /// </summary>
    public class ChatRecordContent
    {
        /// <summary>
        /// 消息类别
        /// </summary>
        public int Kind { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime Amendtime { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 访客姓名
        /// </summary>
        public string Guestname { get; set; }
        /// <summary>
        /// 操作员标识
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 是否是访客留的离线消息
        /// </summary>
        public bool Offlinemsg { get; set; }
    }

    /// <summary>
    /// 恶意访客分析里的一个链接（其他关键词、友情链接）
    /// </summary>
    public class LinkTypeForHtml
    {
    }

    /// <summary>
    /// 恶意访客分析里按搜索引擎的一条
    /// </summary>
    public class MaliceVisitorAnalysisForSearchEngine
    {
    }

    /// <summary>
    /// 详细信息里恶意访客搜索的初始数据：原样交给页面
    /// </summary>
    public class SearchMaliceVisitor_json_output
    {
    }

    /// <summary>
    /// 访客视图 V_visitors 的一行（Dapper 按列名填充）
    /// </summary>
    public class V_visitors
    {
        public string cid { get; set; }
        public string cname { get; set; }
        public string adminnote { get; set; }
        public string colornames { get; set; }
        public string ip { get; set; }
        public string lng { get; set; }
        public string os { get; set; }
        public string resolution { get; set; }
        public string browser { get; set; }
        public string firstvisit { get; set; }
        public string lastvisit { get; set; }
        public string pingjia { get; set; }
        public string Operator { get; set; }
        public string timezone { get; set; }
        public DateTime vtime { get; set; }
        public string ipfrom { get; set; }
        public string ipfrom1 { get; set; }
        public string explain { get; set; }
        public string username { get; set; }
        public string usernote { get; set; }
        public string peldetra_source { get; set; }
        public string endtime { get; set; }
        public string extendfield3 { get; set; }
    }

    /// <summary>
    /// 访客轨迹表的一行（Dapper 按列名填充）
    /// </summary>
    public class TrackInfo
    {
        public string refer { get; set; }
        public string searchkey { get; set; }
        public DateTime vtime { get; set; }
    }
}
