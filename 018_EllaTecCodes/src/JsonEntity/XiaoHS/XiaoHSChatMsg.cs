/*
 * Groups a success flag and error text with a user document, a custom data string and a list of
 * message items, and all of them stay null or false until assigned.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.XiaoHS
{
    public class XiaoHSChatMsg
    {
        public bool success { get; set; }
        public string error { get; set; }
        public XiaoHSChatUserdoc userdoc { get; set; }
        public string cusdata { get; set; }
        public List<XiaoHSChatMsgItem> msg { get; set; }
    }
}
