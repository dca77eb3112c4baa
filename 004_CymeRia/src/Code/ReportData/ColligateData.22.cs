using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 综合报告-数据库处理
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// Figures for one media source on one date. The class is private and nested, so only code
        /// inside ColligateData can create or read it.
        /// </summary>
        private class IntegratedSourceDay
        {
            /// <summary>
            ///天数
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            ///媒体来源
            /// </summary>
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int cpv { get; set; }
            public int requestcount { get; set; }
            public int invitecount { get; set; }
            public int successcount { get; set; }
            /// <summary>
            ///对话量分布
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
        }
        private partial class IntegratedSource
        {
            /// <summary>
            /// These figures sit in private fields, so only code inside IntegratedSource can read
            /// or set them.
            /// </summary>
            private int cpvValue;
            private int requestCountValue;
            private int inviteCountValue;
            private int successCountValue;
            private Dictionary<int, int> turnEffectValue;

            /// <summary>
            ///媒体来源
            /// </summary>
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
        }
    }
}
