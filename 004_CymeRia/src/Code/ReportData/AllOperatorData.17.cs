using System;
using System.Collections.Generic;
using System.Web;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// （1）	客服聊天统计报表
        ///    表头包括：访客数、聊天数、message数、平均响应时间、平均聊天时长、平均回复条数、平均客户评分、10秒及以下转化率、
        ///        1分钟以内转化率、10分钟以上转化率、30分钟以上转化率
        ///    表体为：每个操作员的每天的信息
        /// </summary>
        class OperatorChatDay
        {
            /// <summary>
            /// One instance holds one operator's figures for one day. sdate and oname together mark
            /// the row, so the same name appears once per day.
            /// </summary>
            public DateTime sdate { get; set; }
            public string oname { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int talktime { get; set; }
            public int msgcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// turneffect and evaluation have no initializer and stay null until a caller assigns a
            /// dictionary. Assign one before adding counts or reading keys.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            public Dictionary<string, int> evaluation { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int appraisebadnum { get; set; }
            public int appraisegoodnum { get; set; }
            public int appraisenum { get; set; }
            public int appraisepullnum { get; set; }
            public int chatcount { get; set; }
            public int chatnum { get; set; }
            public int chattime { get; set; }
            public DateTime ctTime { get; set; }
            public DateTime date { get; set; }
            public int dealeruserid { get; set; }
            public int erbiaonum { get; set; }
            public int evaluationtotal { get; set; }
            public int hotlinenum { get; set; }
            public int iCity { get; set; }
            public int level_2 { get; set; }
            public int level_3 { get; set; }
            public int level_4 { get; set; }
            public int level_5 { get; set; }
            public int level_6 { get; set; }
            public int level_7 { get; set; }
            public int negativenum { get; set; }
            public string oName { get; set; }
            public string serviceid { get; set; }
            public int turneffecttotal { get; set; }
            public int waittime { get; set; }
        }

        /// <summary>
        /// （2）	客服在线统计报表
        ///    表头包括：聊天数、平均聊天时长、消息条数[即客服发出的message数]、累计在线时长、当前在线数、繁忙时间段、离开时间段、平均首次响应时长、
        ///            平均响应时长、3秒内响应占比
        /// </summary>
        class OperatorQuality
        {
            /// <summary>
            /// This type has no date field, so it holds one operator's totals across the whole
            /// report. The time figures below are double, while the counters are int.
            /// </summary>
            public string oname { get; set; }
            public int talkcount { get; set; }
            public int talktime { get; set; }
            public int msgcount { get; set; }
            public double onlinecount { get; set; }
            public double busycount { get; set; }
            public double awaycount { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public double AvgFirstResponse { get; set; }
            public double AvgResponse { get; set; }
            public double AvgResponseLeave { get; set; }
            public int cntResponse { get; set; }
            public int cntResponseTimeOut { get; set; }
            public int cntSend { get; set; }
            public string oName { get; set; }
        }

        /// <summary>
        /// （8）	客户评价统计报表
        ///    表头包括：总计、满意次数（占比）、一般次数（占比）、不满意次数（占比）
        ///    表体为：每人每天的
        /// </summary>
        class OperatorEvaliateDay
        {
            public DateTime sdate { get; set; }
            public string oname { get; set; }
            /// <summary>
            /// The string keys count ratings per label. The dictionary is null until assigned.
            /// </summary>
            public Dictionary<string, int> evaluation { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string dt { get; set; }
            public DateTime dtCheckDateTime { get; set; }
        }
        /// <summary>
        /// 其他人数据
        /// </summary>
        class OperatorEvaliate
        {
            /// <summary>
            /// This is the undated counterpart of OperatorEvaliateDay, used for the aggregated row.
            /// </summary>
            public string oname { get; set; }
            public Dictionary<string, int> evaluation { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string dt { get; set; }
        }

        /// <summary>
        /// （9）	客服会话统计报表
        ///    表头为：接待客户数、客户咨询次数、客服回复次数、询单转化数、询单转化率
        ///    表体为：所有用户的对话
        /// </summary>
        class OperatorTalkMarkDay
        {
            public DateTime sdate { get; set; }
            public string oname { get; set; }
            public int visitorcount { get; set; }
            //咨询次数 传来
            public int talkcount { get; set; }
            //回复次数
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            //询单转化数
            public int fknocount { get; set; }
            //询单转化率
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// The dictionary is null until assigned. Merging days requires adding values per int
            /// key, not replacing the dictionary.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string operatorCode { get; set; }
            public DateTime thatDay { get; set; }
            public int turneffect_BJKBG { get; set; }
            public int turneffect_DLMMXG { get; set; }
            public int turneffect_HMKZXYK { get; set; }
            public int turneffect_KZK { get; set; }
            public int turneffect_MDBZZ { get; set; }
            public int turneffect_POSMEIBD { get; set; }
            public int turneffect_XYKHK { get; set; }
            public int turneffect_ZWCX { get; set; }
        }

        /// <summary>
        /// 其他人数据
        /// </summary>
        partial class OperatorTalkMark
        {
            /// <summary>
            /// This is the undated counterpart of OperatorTalkMarkDay. It is declared partial, so
            /// further members may be declared in other parts of the class.
            /// </summary>
            public string oname { get; set; }
            /// <summary>
            /// 接待客户数
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 客户咨询次数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 客服回复次数
            /// </summary>
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            /// <summary>
            /// 询单转化数
            /// </summary>
            public int fknocount { get; set; }
            /// <summary>
            /// 询单转化率
            /// </summary>
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// The dictionary is null until assigned, as in the daily type.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string operatorCode { get; set; }
            public int turneffect_BJKBG { get; set; }
            public int turneffect_DLMMXG { get; set; }
            public int turneffect_HMKZXYK { get; set; }
            public int turneffect_KZK { get; set; }
            public int turneffect_MDBZZ { get; set; }
            public int turneffect_POSMEIBD { get; set; }
            public int turneffect_XYKHK { get; set; }
            public int turneffect_ZWCX { get; set; }
        }

    }
}
