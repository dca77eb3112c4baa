/*
 * Holds one chat history record: its identifiers, start and end times, customer details, message
 * counts kept as strings, and its list of chat messages.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.XiaoHS
{
    public class XiaoHSHistoryChatItem
    {
        public string Sid { get; set; }
        public string UserId { get; set; }
        public string Eid { get; set; }
        public string Cid { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Tick { get; set; }
        public string CustomerName { get; set; }
        public string Trails { get; set; }
        public string ChatType { get; set; }
        public string cmsgcount { get; set; }
        public string vmsgcount { get; set; }
        public string ismobile { get; set; }
        public List<XiaoHSChatMsgItem> chat_msg { get; set; }
        public XiaoHSHistoryChatItem()
        {
            // A new item starts with an empty message list rather than null, so messages can be
            // added to it right away.
            chat_msg = new List<XiaoHSChatMsgItem>();
        }
    }
}
