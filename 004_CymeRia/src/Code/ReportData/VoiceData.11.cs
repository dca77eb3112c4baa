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
            /// This dictionary also starts as null, since the empty constructor below assigns
            /// nothing.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// All counters start at zero, so totals can be built by adding onto a fresh instance.
            /// </summary>
            public VoiceSourceDay()
            {
            }
        }

        /// <summary>
        /// Per-source totals have no date, so rows for one source across several days would be
        /// summed into a single instance.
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
            /// turneffect is never created by a constructor, so it stays null until a caller
            /// assigns a dictionary, and readers must check for null before adding or reading
            /// entries.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }//转化效果

            public VoiceSource()
            {
            }
        }

        class VoiceDomainDay
        {
            /// <summary>
            /// The date and domain together identify one row, so the same domain appears once per
            /// day.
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
        }

        /// <summary>
        /// Same counters as VoiceDomainDay but without a date, so it holds totals over the whole
        /// reporting range.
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
        }

        partial class VoiceTime
        {
            /// <summary>
            /// The time period is stored as an int and, with no date field, groups counts for that
            /// period across all days.
            /// </summary>
            public int stime { get; set; }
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
        }
    }
}
