using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal
{
    public partial class Dao360TGServerPlus
    {
        /// <summary>
        /// A 360 smart-consult (ZNZX) chat is closed by the agent (CefAsyncTalk.Swt, closing a chat, on a task): the caller's
        /// parameters (UserID, ConversationID, QD = the channel sid, VisitorName, AppID, MsgMark) are posted as JSON to the 360
        /// channel server (SystemPara.SWT_360TG_SERVER_HOST) at the path named after the act, with the seat's site, user and
        /// key in the query as the Tencent-ad twin's end of chat (DaoTencentAdvert.EndChat); one retry when no answer comes, the
        /// failure only logged. It stood in no piece (ruling 4).
        /// </summary>
        public static bool ZnzxClientClose(ModSwtPoolSyncItem swtItem, string conversationId, JObject param)
        {
            try
            {
                if (swtItem == null || string.IsNullOrEmpty(conversationId) || param == null)
                {
                    return false;
                }
                return ChannelNotice.Post(SystemPara.SWT_360TG_SERVER_HOST + "/ZnzxClientClose?siteid=" + swtItem.SiteId + "&kfid=" + swtItem.UserID
                    + "&key=" + swtItem.SN + "&conversationid=" + Uri.EscapeDataString(conversationId), param, "Dao360TGServerPlus/ZnzxClientClose");
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Dao360TGServerPlus/ZnzxClientClose");
            }
            return false;
        }
    }
}
