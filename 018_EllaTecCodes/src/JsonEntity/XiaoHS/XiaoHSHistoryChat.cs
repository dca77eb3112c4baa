/*
 * Holds one paged history-chat reply: a success flag, an error message, the returned items and the
 * total page count as a string.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.XiaoHS
{
    public class XiaoHSHistoryChat
    {
        public XiaoHSHistoryChat()
        {
            // Starting with an empty list keeps list non-null unless something assigns null to it
            // later.
            list = new List<XiaoHSHistoryChatItem>();
        }

        //true成功，false失败
        public bool success { get; set; }

        //失败时为消息
        public string error { get; set; }

        //返回的历史消息，没有数据时返回空List
        public List<XiaoHSHistoryChatItem> list { get; set; }

        //历史会话总页数
        public string total { get; set; }
    }
}
