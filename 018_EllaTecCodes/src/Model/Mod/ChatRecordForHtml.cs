/*
 * Holds one visitor conversation for HTML display: its type code, session id, end time and date as
 * strings, plus a message list.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 前台页面使用Html展示访客对话记录
    /// </summary>
    public class ChatRecordForHtml
    {
        /// <summary>
        /// 会话类型
        /// </summary>
        public int VisitorType { get; set; }
        /// <summary>
        /// 对话消息列表
        /// </summary>
        public List<ChatRecordContent> ChatRecordList;
        public string Sessionid { get; set; }
        public string VisitorEndtime { get; set; }
        /// <summary>
        /// 发送消息的时间
        /// </summary>
        public string ChatDate { get; set; }
        public ChatRecordForHtml()
        {
            // Starting the list empty lets callers add messages without a null check.
            ChatRecordList = new List<ChatRecordContent>();
        }
    }
}
