/*
 * Holds one chat message's fields: its text, time, service and visitor names, and two integer type
 * codes.
 */
using System;

namespace TalleRel.Model.Jsons.MakeRightHtml
{
    public class MakeChatHtmlModel
    {
        public int Type { get; set; }

        public string Message { get; set; }

        public string Time { get; set; }

        public string ServiceName { get; set; }

        public string VisitorName { get; set; }

        public int MsgType { get; set; }
    }
}
