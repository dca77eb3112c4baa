using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Collections.Generic;


namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {

        /// <summary>
        /// Per-date row of the voice-chat report; every counter starts at zero and only the
        /// dictionary needs construction, so a new instance is ready to accumulate into.
        /// </summary>
        private partial class VoiceTime
        {
            /// <summary>
            /// 日期
            /// </summary>
            public int sdate { get; set; }
            /// <summary>
            /// 访客数
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 发起会话访客数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 会话量
            /// </summary>
            public int supportcount { get; set; }
            /// <summary>
            /// 会话访客数
            /// </summary>
            public int voicetalkcount { get; set; }
            /// <summary>
            /// 会话中访客数
            /// </summary>
            public int voicecount { get; set; }
            /// <summary>
            /// 播放音频访客量
            /// </summary>
            public int playcount { get; set; }
            /// <summary>
            /// 拨打电话访客量
            /// </summary>
            public int callphonecount { get; set; }
            /// <summary>
            /// 分享访客量
            /// </summary>
            public int pcount { get; set; }
            /// <summary>
            /// 评价访客量
            /// </summary>
            public int hcount { get; set; }
            /// <summary>
            /// 导出对话访客量
            /// </summary>
            public int jcount { get; set; }
            /// <summary>
            /// 会话转化效果分析
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            public VoiceTime()
            {
                // Created here so callers can add or increment conversion-effect entries without a
                // null check; keys are unique, so adding an existing number throws while indexer
                // assignment overwrites it.
                turneffect = new Dictionary<int, int>();
            }

        }
    }
}
