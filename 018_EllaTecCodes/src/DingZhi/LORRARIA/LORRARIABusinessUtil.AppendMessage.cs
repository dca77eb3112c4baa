using System;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi.LORRARIA
{
    public partial class LORRARIABusinessUtil
    {
        /// <summary>
        /// Records an outcome on the chat (the archive submit's state, the WeChat id and phone number found in the visitor's
        /// message): a system text message at the end of the chat's messages. It stood in no piece; written from its three
        /// callers.
        /// </summary>
        private static void AppendMessage(ModChatItem chatItem, string text)
        {
            if (chatItem == null)
            {
                return;
            }
            if (chatItem.MsgList == null)
            {
                chatItem.MsgList = new ModChatMsgList();
            }
            chatItem.MsgList.Add(new ModChatMsgItem
            {
                MsgID = Guid.NewGuid().ToString("N"),
                MsgSource = EnumMsgSource.System,
                MsgType = EnumMsgType.Text,
                MsgContent = text,
                MsgTime = DateTime.Now,
                IsRead = true
            });
        }
    }
}
