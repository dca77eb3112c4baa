/*
 * Declares plain data records nested in VoiceData that group integer counters with a turneffect
 * map from int to int; VoiceDomainDay also carries several DateTime values, and VoiceSource,
 * VoiceDomainDay and VoiceDomain carry string labels. No member computes anything, so callers set
 * and read the properties directly. The constructors do nothing, so each int starts at 0, each
 * DateTime at DateTime.MinValue, and each string and turneffect map at null until a caller assigns
 * it.
 */
using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {
        partial class VoiceSourceDay
        {
            public int jcount { get; set; }
            /// <summary>
            /// Starts as null because the empty constructor below does not create it; assign a new
            /// Dictionary before calling Add or using the indexer, or the call throws a
            /// NullReferenceException.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            public VoiceSourceDay()
            {
            }
        }

        /// <summary>
        /// Not partial and given no access modifier, so it is private to VoiceData and only
        /// VoiceData's own members can create or read it.
        /// </summary>
        class VoiceSource
        {
            public string source { get; set; }//页面来源
            public int visitorcount { get; set; }//访客数
            public int talkcount { get; set; }//对话量
            public int supportcount { get; set; }//客服主动对话量
            public int voicetalkcount { get; set; }//有效对话量
            public int voicecount { get; set; }//主动邀请量
            public int playcount { get; set; }//询问人数
            public int callphonecount { get; set; }//留电人数
            public int pcount { get; set; }//跟踪人数
            public int hcount { get; set; }//转化人数
            public int jcount { get; set; }//接待人数
            /// <summary>
            /// Like the other turneffect maps, this is null until assigned, so readers that total
            /// or look up its entries must check for null first.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }//转化效果

            public VoiceSource()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int TRSF020 { get; set; }
            public int TRSF080 { get; set; }
            public int TRSF090 { get; set; }
            public int TRSF100 { get; set; }
            public int TRSF110 { get; set; }
            public int TRSF180 { get; set; }
            public int TRSF190 { get; set; }
            public int TRSF200 { get; set; }
            public int TRSF210 { get; set; }
            /// <summary>
            /// name and source are separate strings with no link kept between them, and both
            /// default to null, so code that groups or compares records by either must handle null.
            /// </summary>
            public int cnt { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// Private nested class for the same reason as VoiceSource; it repeats the domain counters
        /// of VoiceDomain and adds date properties, so filling one does not fill the other.
        /// </summary>
        class VoiceDomainDay
        {
            /// <summary>
            /// sdate, TStatDate, TheDay and logDate are four independent DateTime values; none is
            /// derived from another, and each stays DateTime.MinValue unless set.
            /// </summary>
            public DateTime sdate { get; set; }
            public string domain { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int supportcount { get; set; }//客服对话记录数
            public int voicetalkcount { get; set; }//有效对话数
            public int voicecount { get; set; }//主动对话数
            public int playcount { get; set; }//询问量
            public int callphonecount { get; set; }//留电量
            public int pcount { get; set; }//跟踪量
            public int hcount { get; set; }//转化量
            public int jcount { get; set; }//对话量
            public Dictionary<int, int> turneffect { get; set; }//转化效果

            public VoiceDomainDay()
            {

            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string SectionIndex { get; set; }
            /// <summary>
            /// Kept apart from domain; setting TDomain leaves domain unchanged and the reverse.
            /// </summary>
            public string TDomain { get; set; }
            public DateTime TStatDate { get; set; }
            public DateTime TheDay { get; set; }
            public int callconnret { get; set; }
            public int callconnretprod { get; set; }
            public int callcount { get; set; }
            public int hasbnumnoport { get; set; }
            public int hasbnumreorder { get; set; }
            public int hascallcongest { get; set; }
            public int hascallfailecho { get; set; }
            public int hascallsuccess { get; set; }
            public int hascallzero { get; set; }
            public int hasecbusy { get; set; }
            public int iConn { get; set; }
            public int iFSTimesAll { get; set; }
            public int iFlow { get; set; }
            public int iHttpFlow { get; set; }
            public int iICMP { get; set; }
            public int iNoRST { get; set; }
            public int iRST { get; set; }
            public int iStatusCode { get; set; }
            public int iTransChannelConn { get; set; }
            public int iTransChannelFlow { get; set; }
            public DateTime logDate { get; set; }
            public int mooutbnd { get; set; }
            public int mooutdnd { get; set; }
            public int mooutsum { get; set; }
            public int morealcount { get; set; }
            public int morealnamecount { get; set; }
            public int mosum { get; set; }
            public int motollouttotalcount { get; set; }
            public int mototalandout { get; set; }
            public int mtsum { get; set; }
            public int mttotal { get; set; }
            public int otherparam { get; set; }
        }

        /// <summary>
        /// Holds the same counters as VoiceDomainDay, including the i-prefixed ones, but no date
        /// properties, and declares no constructor, so the implicit default one gives the same null
        /// and zero starting values.
        /// </summary>
        class VoiceDomain
        {
            public string domain { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int supportcount { get; set; }//客服对话记录数
            public int voicetalkcount { get; set; }//有效对话数
            public int voicecount { get; set; }//主动对话数
            public int playcount { get; set; }//询问量
            public int callphonecount { get; set; }//留电量
            public int pcount { get; set; }//跟踪量
            public int hcount { get; set; }//转化量
            public int jcount { get; set; }//对话量
            public Dictionary<int, int> turneffect { get; set; }//转化效果
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string TDomain { get; set; }
            public int iConn { get; set; }
            public int iFSTimesAll { get; set; }
            public int iFlow { get; set; }
            public int iHttpFlow { get; set; }
            public int iICMP { get; set; }
            public int iNoRST { get; set; }
            public int iRST { get; set; }
            public int iStatusCode { get; set; }
            public int iTransChannelConn { get; set; }
            public int iTransChannelFlow { get; set; }
        }

        partial class VoiceTime
        {
            /// <summary>
            /// An int rather than a DateTime, so it defaults to 0, and a stored 0 cannot be told
            /// apart from a value that was never set.
            /// </summary>
            public int stime { get; set; }
            // The counters visitorcount ... jcount and turneffect stand once, in the piece VoiceData.12.cs.
        }
    }
}
