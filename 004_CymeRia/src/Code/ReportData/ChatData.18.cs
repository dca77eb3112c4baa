using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// Holds one row per source and day. SourceChat has the same counts without a date, so
        /// totals across days belong there.
        /// </summary>
        private class SourceChatDay
        {
            public DateTime sdate { get; set; }
            public string source { get; set; }
            /// <summary>
            /// Counts start at zero on a new instance, so a row that is never filled adds nothing
            /// when summed.
            /// </summary>
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// The constructor does not create this dictionary, so it stays null until a caller
            /// assigns one. Assign it before adding int-keyed entries.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            public SourceChatDay()
            {
            }
        }

        private class SourceChat
        {
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            public Dictionary<int, int> turneffect { get; set; }
            public SourceChat()
            {
            }
        }

        /// <summary>
        /// Has the same fields as SourceChatDay, but its rows are grouped by chat page instead of
        /// by source.
        /// </summary>
        private class TalkPageChatDay
        {
            public DateTime sdate { get; set; }
            public string talkpage { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            public Dictionary<int, int> turneffect { get; set; }

            public TalkPageChatDay()
            {
            }
        }

        private partial class TalkPageChat
        {
            /// <summary>
            /// This is the per-page total with no date, the counterpart of SourceChat.
            /// </summary>
            public string talkpage { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            public Dictionary<int, int> turneffect { get; set; }
        }
    }
}
