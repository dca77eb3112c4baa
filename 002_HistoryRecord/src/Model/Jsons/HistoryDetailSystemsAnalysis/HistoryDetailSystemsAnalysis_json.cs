using System;
using System.Collections.Generic;
using HistoryRecord.Model.SqliteModel.PRISAVEL;

namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    #region HistoryDetailSystemsAnalysis input 输入数据类

    /// <summary>
    /// HistoryDetailSystemsAnalysis这个接口输入的json数据类
    /// </summary>
    public class HistoryDetailSystemsAnalysis_json_input
    {
        /// <summary>
        /// 是否统计恶意访客
        /// </summary>
        public bool QueryMaliceInfo
        {
            // When false, the malicious-visitor analysis is not asked for, so the matching parts
            // of the report data may be left empty.
            get;
            set;
        }

        /// <summary>
        /// 客服帐号
        /// </summary>
        public string Cid
        {
            // Together with Ip and Id, this picks out one visitor's history for one customer
            // service account.
            get;
            set;
        }

        /// <summary>
        /// 访客ip地址
        /// </summary>
        public string Ip
        {
            // Kept as a string, so no format check is made here; a null or empty value passes
            // through unchanged.
            get;
            set;
        }

        /// <summary>
        /// 历史记录id
        /// </summary>
        public int Id
        {
            // As an int, this defaults to zero when the input json leaves it out, so zero cannot
            // be told apart from a missing id.
            get;
            set;
        }
    }
    #endregion

    #region Detailed customer service conversation record data model class 详细客服对话聊天记录数据模型类

    /// <summary>
    /// Detailed customer service conversation record data model class 详细客服对话聊天记录数据模型类
    /// </summary>
    public class ChatRecord
    {
        /// <summary>
        /// Record id 记录编号
        /// </summary>
        public string Sid { get; set; }
        /// <summary>
        /// Session id 会话编号
        /// </summary>
        public string Sessionid { get; set; }
        /// <summary>
        /// This field is the name of the customer service that interacts with visitors.
        /// 此字段是与访客交互的客服姓名
        /// </summary>
        public string Cname { get; set; }
        /// <summary>
        /// This field represents the time when the conversation began
        /// 此字段表示会话开始的时间
        /// </summary>
        public DateTime Vtime { get; set; }
        /// <summary>
        /// This field represents the end time of the conversation 此字段表示会话的结束时间
        /// </summary>
        public DateTime Endtime { get; set; }
        /// <summary>
        /// This field indicates the category of the dialogue session. 此字段表示对话会话的类别
        /// </summary>
        public int Kind { get; set; }
        /// <summary>
        /// Modification time 修改时间
        /// </summary>
        public DateTime Amendtime { get; set; }
        /// <summary>
        /// Message text 消息内容
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Operator id 操作员标识
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// wsid
        /// </summary>
        public string wsid { get; set; }
        /// <summary>
        /// wcid
        /// </summary>
        public string wcid { get; set; }
    }
    #endregion

    #region Detailed customer service conversation and chat record data model for generating visitor status analysis reports 生成访客状态分析报表的详细客服对话聊天记录数据模型

    /// <summary>
    /// Detailed customer service conversation and chat record data model for generating visitor status analysis reports
    /// 生成访客状态分析报表的详细客服对话聊天记录数据模型
    /// </summary>
    public class ChatRecordForHtml
    {

        /// <summary>
        /// Visitor type 访客类型
        /// </summary>
        public int VisitorType { get; set; }
        /// <summary>
        /// Session id 会话编号
        /// </summary>
        public string Sessionid { get; set; }
        /// <summary>
        /// The end time of the visitor session
        /// 访客会话的结束时间
        /// </summary>
        public string VisitorEndtime { get; set; }
        /// <summary>
        /// Chat date 对话日期
        /// </summary>
        public string ChatDate { get; set; }
        /// <summary>
        /// The messages of this session 此会话中的对话内容集合
        /// </summary>
        public List<ChatRecordContent> ChatRecordList;

        /// <summary>
        /// The constructor exists only to set up the message list; the other properties keep their
        /// defaults (null strings, zero VisitorType) until filled.
        /// </summary>
        public ChatRecordForHtml()
        {
            // The list starts empty rather than null, so code that adds messages or loops over
            // them for the report needs no null check; a session with no messages renders as an
            // empty list.
            ChatRecordList = new List<ChatRecordContent>();
        }
    }
    #endregion

    #region The contents of each conversation to generate a visitor status analysis report 生成访客状态分析报表的每次对话内容

    /// <summary>
    /// The contents of each conversation to generate a visitor status analysis report 生成访客状态分析报表的每次对话内容
    /// </summary>
    public class ChatRecordContent
    {
        /// <summary>
        /// Message kind 消息类别
        /// </summary>
        public int Kind { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime Amendtime { get; set; }
        /// <summary>
        /// Message text 消息内容
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 访客姓名
        /// </summary>
        public string Guestname { get; set; }
        /// <summary>
        /// Operator id 操作员标识
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// Is the conversation an offline message left by the visitor 是否是访客留的离线消息
        /// </summary>
        public bool OfflineMsg { get; set; }
    }
    #endregion

    #region Detailed information data class 详细信息数据类

    /// <summary>
    /// Detailed information data class 详细信息数据类
    /// </summary>
    public class DetailedInformationDataListForHtml
    {
        /// <summary>
        /// 恶意访客分析数据
        /// </summary>
        public MaliceVisitorAnalysis MaliceVissitorAnlatsis { get; set; }
        /// <summary>
        /// 恶意访客访问攻击信息数据
        /// </summary>
        public MaliceAttack MaliceVisitAttackInfo { get; set; }
        /// <summary>
        /// 对话记录数据
        /// </summary>
        public List<ChatRecordForHtml> ChartModel { get; set; }
        /// <summary>
        /// 访客数据列表
        /// </summary>
        public List<VisitorInfo> VisitorInfoList { get; set; }
        /// <summary>
        /// 用来生成访客状态分析报表的数据模型
        /// </summary>
        public HtmlModelForSystem HtmlDataForSystem { get; set; }
        /// <summary>
        /// 轨迹数据列表
        /// </summary>
        public List<TrackData> trackDataList { get; set; }

        /// <summary>
        /// Holds the data used to set up the malicious-visitor form, kept with the rest of the
        /// report data so one object carries everything the report needs.
        /// </summary>
        public HistoryRecord.Model.Jsons.SerachMaliceVisitor.SearchMaliceVisitor_json_output MaliceFrmInitData { get; set; }

        /// <summary>
        /// 百度质检数据列表
        /// </summary>
        public List<BaiduQualityDetailData> baiduQualityDataList { get; set; }

        /// <summary>
        /// Nothing is set here, so every list and object in this bundle stays null until the caller
        /// assigns it; readers must check for null before using a section that was not filled.
        /// </summary>
        public DetailedInformationDataListForHtml()
        {

        }
    }
    #endregion
}
