using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 关键词、来源供应商相关数据
    /// </summary>
    public partial class KeywordData
    {
        #region 关键词、来源供应商分析日期数据对象
        /// <summary>
        /// 关键词、来源供应商分析日期数据对象
        /// </summary>
        private class KeywordAnalysisDay
        {
            #region 分析日期数据对象内属性定义
            /// <summary>
            /// 分析日期
            /// </summary>
            public DateTime sdate { get; set; }

            /// <summary>
            /// 关键词
            /// </summary>
            public string keyword { get; set; }

            /// <summary>
            /// 来源供应商
            /// </summary>
            public string source { get; set; }

            /// <summary>
            /// 地域
            /// </summary>
            public string area { get; set; }

            /// <summary>
            /// 访客数
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 绝对转化率
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 请求数
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 邀请数
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 成功数
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 接受数
            /// </summary>
            public int pcount { get; set; }

            /// <summary>
            /// 成功访问数
            /// </summary>
            public int hcount { get; set; }

            /// <summary>
            /// 直接访问数
            /// </summary>
            public int jcount { get; set; }

            /// <summary>
            /// 无来源访问数
            /// </summary>
            public int fknocount { get; set; }

            /// <summary>
            /// 后序来源访问数
            /// </summary>
            public int kfnocount { get; set; }

            /// <summary>
            /// 后序来源失败访问数
            /// </summary>
            public int kfnotaccepted { get; set; }

            /// <summary>
            /// 转化率记录集
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            #endregion

            #region 关键词、来源供应商分析日期数据对象构造函数
            /// <summary>
            /// 关键词、来源供应商分析日期数据对象构造函数
            /// </summary>
            public KeywordAnalysisDay()
            {
                // DateTime.Now is local time and includes the time of day, not just the date. A
                // record whose date is never set therefore keeps the moment it was created, and
                // two such records made a few seconds apart hold different values.
                sdate = DateTime.Now;
                // The same placeholder text is used for keyword, source and area. A record whose
                // fields are never set is therefore still labelled "unknown", and all such records
                // carry identical labels if they are grouped by these fields.
                keyword = "不确定";
                source = "不确定";
                area = "不确定";
                // Every counter starts at zero so a record can be built up by adding to it. A
                // record with no matching data still reports zeros rather than missing values.
                visitorcount = 0;
                talkcount = 0;
                cpv = 0;
                requestcount = 0;
                invitecount = 0;
                successcount = 0;
                pcount = 0;
                hcount = 0;
                jcount = 0;
                fknocount = 0;
                kfnocount = 0;
                kfnotaccepted = 0;
                // Each day record gets its own empty dictionary, so callers can add conversion
                // counts without a null check and never share one map between records.
                // KeywordAnalysis has no such constructor, so its turneffect stays null until
                // something assigns it.
                turneffect = new Dictionary<int, int>();
            }
            #endregion
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int activeinteraction { get; set; }
            public DateTime beginTime { get; set; }
            public int blendedteaching { get; set; }
            public int classid { get; set; }
            public int collegeid { get; set; }
            public int contentCount { get; set; }
            public int courseid { get; set; }
            public int departid { get; set; }
            public int durationMinutes { get; set; }
            public int gradeid { get; set; }
            public int hasinteraction { get; set; }
            public int identifyType { get; set; }
            public int innovateinteraction { get; set; }
            public int liveMinutes { get; set; }
            public int majorid { get; set; }
            public int nointeraction { get; set; }
            public int nonblendedteaching { get; set; }
            public int passivateinteraction { get; set; }
            public int studentCount { get; set; }
            public int teachTime { get; set; }
            public int teacher { get; set; }
            public int teacherCount { get; set; }
            public int valuableinteraction { get; set; }
            public int wordCount { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public DateTime day { get; set; }
            public int firstrank { get; set; }
            public int frequency { get; set; }
            public string keyward { get; set; }
            public int liemsum { get; set; }
            public int llmchange { get; set; }
            public int lmychange { get; set; }
            public int merger { get; set; }
            public int mergeradd { get; set; }
            public int mersadd { get; set; }
            public int merwadd { get; set; }
            public int negtive { get; set; }
            public string profit { get; set; }
            public int sKindadd { get; set; }
            public string src { get; set; }
            public int swzadd { get; set; }
        }
        #endregion

        #region 关键词、来源供应商统计数据对象
        /// <summary>
        /// 关键词、来源供应商统计数据对象
        /// </summary>
        private partial class KeywordAnalysis
        {
            #region 统计数据对象内属性定义
            /// <summary>
            /// 关键词
            /// </summary>
            public string keyword { get; set; }

            /// <summary>
            /// 来源供应商
            /// </summary>
            public string source { get; set; }

            /// <summary>
            /// 访客数
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 绝对转化率
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 请求数
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 邀请数
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 成功数
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 接受数
            /// </summary>
            public int pcount { get; set; }

            /// <summary>
            /// 成功访问数
            /// </summary>
            public int hcount { get; set; }

            /// <summary>
            /// 直接访问数
            /// </summary>
            public int jcount { get; set; }

            /// <summary>
            /// 无来源访问数
            /// </summary>
            public int fknocount { get; set; }

            /// <summary>
            /// 后序来源访问数
            /// </summary>
            public int kfnocount { get; set; }

            /// <summary>
            /// 后序来源失败访问数
            /// </summary>
            public int kfnotaccepted { get; set; }

            /// <summary>
            /// 转化率记录集
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            #endregion
        }
        #endregion
    }
}
