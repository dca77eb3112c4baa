/*
 * Data holder for one message a hosted robot sends automatically. It carries single or group ids,
 * the message kind, content and time, and the site account and chat session objects used to send
 * it.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
    //托管机器人自动发送消息的的模型
    public class ModTuoGuanRobotAutoMsg
    {
        //消息ID
        public string MsgID { get; set; }
        //cid(单)
        public string CID { get; set; }
        //sid(群)
        public string SID { get; set; }
        //自动发送的消息类型
        public int AutoMsgKind { get; set; }
        //自动发送的消息内容
        public string MsgContent { get; set; }
        //自动发送消息的时间
        public DateTime AutoMsgTime { get; set; }
        //发送消息的站点账号
        public ModSwtPoolSyncItem SwtItem { get; set; }
        //发送消息的会话
        public ModChatItem ChatItem { get; set; }
        //要发送的消息
        public string MsgForSend { get; set; }
        //消息来源（请求话术的文本）
        public string MsgSource { get; set; }

        /// <summary>
        /// AutoMsgTime starts at DateTime.MinValue. SwtItem, ChatItem, MsgForSend and MsgSource are
        /// left unassigned, so they are null until set.
        /// </summary>
        public ModTuoGuanRobotAutoMsg()
        {
            MsgID = string.Empty;
            CID = string.Empty;
            SID = string.Empty;
            AutoMsgKind = 0;
            MsgContent = string.Empty;
            AutoMsgTime = DateTime.MinValue;
        }
    }
}
