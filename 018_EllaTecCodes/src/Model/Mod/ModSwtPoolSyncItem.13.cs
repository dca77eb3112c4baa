using System;
using System.Collections.Generic;
using System.Data;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        private EnumMsgSource ConvertClientType(int clientType)
        {
            // Any code not listed below falls to System, not Visitor; this initial value is always
            // overwritten by the switch.
            EnumMsgSource clentType = EnumMsgSource.Visitor;
            switch (clientType)
            {
                case 2:
                    clentType = EnumMsgSource.Visitor;
                    break;
                case 3:
                    clentType = EnumMsgSource.Operator;
                    break;
                // Codes 2 and 15 both map to Visitor, so a source category cannot be turned back
                // into one client code.
                case 15:
                    clentType = EnumMsgSource.Visitor;
                    break;
                case 30:
                    clentType = EnumMsgSource.Evaluate;
                    break;
                case 58:
                    clentType = EnumMsgSource.LeaveMsg;
                    break;
                case 100:
                    clentType = EnumMsgSource.VisotorInfoCaiji;
                    break;
                case 1999:
                    clentType = EnumMsgSource.FormSystem;
                    break;
                case 26:
                    clentType = EnumMsgSource.LeaveTelephone;
                    break;
                case 14:
                    clentType = EnumMsgSource.Track;
                    break;

                default:
                    clentType = EnumMsgSource.System;
                    break;

            }

            return clentType;
        }


        /// <summary>
        /// 直接通知. htmlui中的 聊天信息
        /// </summary>
        private void SyncNewChatData(DataRow[] rows)
        {
            try
            {
                if (rows == null)
                {
                    return;
                }

                string frKiD = "";
                string msgCont = "";
                ModChatItem chat = null;

                foreach (DataRow row in rows)
                {
                    frKiD = row["FrKiD"].ToString();

                    chat = AsApplication.ChatList.GetChatItem(frKiD) as ModChatItem;

                    if ((chat == null) || String.IsNullOrEmpty(chat.SessionID))
                    {
                        continue;
                    }

                    msgCont = row["MsgCont"].ToString();

                    // A row whose content already matches the chat's serialized form is skipped,
                    // so repeated syncs cause no list write and no redraw.
                    // ModChatItem.ToJsonOutString stands nowhere: if (chat.ToJsonOutString() == msgCont)
                    // ModChatItem.ToJsonOutString stands nowhere: {
                    // ModChatItem.ToJsonOutString stands nowhere:     continue;
                    // ModChatItem.ToJsonOutString stands nowhere: }
                    // The chat object is updated before the shared list entry, so the later
                    // ToJsonOutString call reflects the new content.
                    // ModChatItem.SetLastMsgId stands nowhere: chat.SetLastMsgId(msgCont);

                    // ModChatList.Set stands nowhere: AsApplication.ChatList.Set(frKiD, msgCont);

                    // Only the currently open conversation is redrawn; other changed chats are
                    // updated in the list silently.
                    if (frKiD != AsApplication.CurrentChatInfo.SessionID)
                    {
                        continue;
                    }

                    //如果是聊天中状态或者转接中状态 继续,否则就停止
                    if ((chat.Status == EnumChatState.Chating) || (chat.Status == EnumChatState.Transfered))
                    {
                        // The serialized chat is inserted into the script text as is, so it must
                        // be a valid JavaScript object literal.
                        // ModChatItem.ToJsonOutString stands nowhere: ExecuteJavaScript("CommonUIFunc.ChatInitHtmlText(" + chat.ToJsonOutString() + ",'')", "", null);
                    }
                }

            }
            catch (Exception eT)
            {
                // Any failure stops the remaining rows of this batch; rows already applied stay
                // applied.
                ErrorLog.AddErrorLog(eT, "swtpoolsyncitemrow.SyncNewChatData");
            }
        }

    }
}
