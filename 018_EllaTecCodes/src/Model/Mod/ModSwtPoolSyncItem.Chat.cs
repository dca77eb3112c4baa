using System;
using System.Data;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// One line of the seat's poll (sessionid, kind, text, id, time) that is no contact or notice kind
        /// (FX8qLiyEQC's default; Debug_ChatWordsItemOperation calls it too): the chat of the session is taken
        /// from AsApplication.ChatList, or made for this seat when the session is new, and the line is added to
        /// its messages. Kinds 7, 8 and 10 are the chat's new state (EnumChatState). The text comes URL-escaped
        /// (Run unescapes the other fields only).
        /// </summary>
        private void ChatWordsItemOperation(string sessionid, int kind, string text, int id, DateTime time, bool isneed_refreshjs)
        {
            try
            {
                if (string.IsNullOrEmpty(sessionid))
                {
                    return;
                }
                text = Uri.UnescapeDataString(text ?? "");
                ModChatItem chat = AsApplication.ChatList.GetChatItem(sessionid);
                if (chat == null)
                {
                    chat = new ModChatItem();
                    chat.AppID = SiteId;
                    chat.AppUserId = UserID;
                    chat.AppType = EnumAppType.SWT;
                    chat.SessionID = sessionid;
                    // the chat's other party as the local history keys its sessions (DaoSwtDownHistory.GetChatHistoryByVisitorID:
                    // CHATSESSION.SESSIONID = OuName, plus SessionID's first three characters for an operator-to-operator chat,
                    // as OperatoToOperatoChat sends oname and ssid): for a visitor's chat of the poll, its session id
                    chat.OuName = sessionid;
                    chat.Status = EnumChatState.Chating;
                    chat.Operator = UserID;
                    chat.StartTime = time;
                    chat.NewTime = time;
                    chat.MsgList = new ModChatMsgList();
                    chat.SwtVisitorInfo = new ModSwtVisitorInfo();
                    // the parts that the chat's page list (GetJsonForSwtBodyChat) and its export read without a null check
                    chat.SwtTrackInfos = new System.Collections.Generic.List<ModSwtTrackInfo>();
                    chat.BaiduTuiGuangInfo = new ModBaiDuTuiGuangInfo();
                    chat.TG360Info = new Mod360TGInfo();
                    chat.ByteDanceTuiGuangInfo = new ModByteDanceTGInfo();
                    chat.BaiduRobotIco = new BaiduRobotIco();
                    chat.QuDaoRobotInfo = new ModelQuDaoRobotInfoItem();
                    // the sessions/months of history already shown (CefAsyncTalk.19 and the local history read it without a null check)
                    chat.HistoryChatLoadIDList = new System.Collections.Generic.List<string>();
                    AsApplication.ChatList.Add(chat);
                    // a new visitor of this poll (Run resets the count before the poll and, after it, tells the page and sounds)
                    System.Threading.Interlocked.Increment(ref newVisitorCount);
                }
                if (kind == (int)EnumChatState.Transfering || kind == (int)EnumChatState.Transfered || kind == (int)EnumChatState.Terminated)
                {
                    chat.Status = (EnumChatState)kind;
                }
                if (chat.MsgList == null)
                {
                    chat.MsgList = new ModChatMsgList();
                }
                ModChatMsgItem msg = GetMsgItem(kind, text, "", id.ToString(), time, chat, false, EnumMsgType.Text);
                if (msg != null)
                {
                    chat.MsgList.Add(msg);
                    chat.NewTime = time;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ChatWordsItemOperation");
            }
        }

        /// <summary>
        /// One batch of the first load (Run: the poll's rows grouped by session, in a DataTable): each row goes the way
        /// the rows of a later poll go (sessionid, status, nickname, SiteId as the message id, ctime); status 27 never. The page
        /// is not refreshed per row (false, as SyncVisitorStatistics of .15, the same loop over other columns).
        /// </summary>
        private void ProcessLogin(object data)
        {
            try
            {
                DataTable table = data as DataTable;
                if (table == null)
                {
                    return;
                }
                foreach (DataRow row in table.Rows)
                {
                    int status = row["status"].ToString().ToInt();
                    if (status == 27)
                    {
                        continue;
                    }
                    DateTime time = DateTime.Now;
                    if (row["ctime"] != null && row["ctime"].ToString().Length > 0)
                    {
                        time = Convert.ToDateTime(row["ctime"]);
                    }
                    FX8qLiyEQC(row["sessionid"].ToString(), status, row["nickname"].ToString(), Uri.UnescapeDataString(row["SiteId"].ToString()).ToInt(), time, false);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ProcessLogin");
            }
        }

        /// <summary>The chats of the poll's status 7 rows (closed, as Run says) end in the client's list.</summary>
        private void ProcessChatClosed(DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                ModChatItem chat = AsApplication.ChatList.GetChatItem(row["sessionid"].ToString());
                if (chat != null)
                {
                    chat.Status = EnumChatState.Terminated;
                }
            }
        }

        /// <summary>A chat's new state from a row of the poll (sync of waiting users); an unknown session is skipped.</summary>
        private void RefreshStatus(string sessionid, int status, string nickname, int id, DateTime time)
        {
            ModChatItem chat = AsApplication.ChatList.GetChatItem(sessionid);
            if (chat != null)
            {
                chat.Status = (EnumChatState)status;
                chat.NewTime = time;
            }
        }
    }
}
