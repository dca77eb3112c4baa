using System;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.BaiduAI;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The 360 promotion channel's server calls (the class stands nowhere in the repo; written from its callers, ruling 4),
    /// to the 360 channel server SystemPara.SWT_360TG_SERVER_HOST. Dao360TGServerPlus holds the 360 checks.
    /// </summary>
    public class Dao360TGServer
    {
        /// <summary>
        /// Sends the batched messages of one 360 smart-consult (ZNZX) chat to the AI service (TG360Manager.SendAndSaveBaiduAIMsgData),
        /// the way the Baidu and landing-page twins send theirs (DaoBdtgServer.SendSyncMsgDataListToBaiduAIServiceBatchForBdtgAndWKBAndByteDanceTG,
        /// DaoLandPageServer.SendSyncMsgDataListToBaiduAIServiceBatchForLandPage): the model as JSON in "detail" with the site, visitor,
        /// session and the seat's login name, to the channel's "rel/CSReceiveBatchVisitorMsgList"; one retry on a transport error.
        /// Gives back the log text of what was done (the caller does not use it).
        /// </summary>
        public static string SendSyncMsgDataListToBaiduAIServiceBatchFor360ZNZX(BaiduAIMsgModel model)
        {
            try
            {
                if (model == null || string.IsNullOrEmpty(model.cid) || string.IsNullOrEmpty(model.sessionid))
                {
                    return "360ZNZX: no chat";
                }
                if (model.msglist == null || model.msglist.Count == 0)
                {
                    return "360ZNZX: no messages";
                }
                ModChatItem myChat;
                ModSwtPoolSyncItem myItem;
                LrCommonHelper.VerifyChatAndSite(model.sessionid, out myChat, out myItem);
                if (myItem == null)
                {
                    return "360ZNZX: no seat for " + model.sessionid;
                }
                string dataJson = JsonConvert.SerializeObject(model, Formatting.None);
                bool retried = false;
                while (true)
                {
                    wwHttp hand = new wwHttp();
                    hand.KeepAlive = true;
                    hand.PostMode = 2;
                    hand.AddPostKey("siteid", string.IsNullOrEmpty(model.siteid) ? myItem.SiteId : model.siteid);
                    hand.AddPostKey("visitorid", model.cid);
                    hand.AddPostKey("sessionid", model.sessionid);
                    hand.AddPostKey("loginname", myItem.UserID);
                    hand.AddPostKey("detail", dataJson);
                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());
                    string url = string.Format("{0}/rel/CSReceiveBatchVisitorMsgList?tt={1}", SystemPara.SWT_360TG_SERVER_HOST, DateTime.Now.Ticks);
                    string answer = hand.GetUrl(url);
                    if (!hand.Error)
                    {
                        return "360ZNZX sent " + model.msglist.Count + ": " + answer;
                    }
                    if (retried)
                    {
                        return "360ZNZX failed: " + hand.ErrorMsg;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("Dao360TGServer@SendSyncMsgDataListToBaiduAIServiceBatchFor360ZNZX" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// One robot message of a 360 smart-consult chat (DaoRobot_BaiduAI, target TG360ZNZX; state = JObject cid, sessionid,
        /// keyword, chatmsg) goes the way of the batch as a list of one, as DaoBdtgServer.SendSyncMsgDataForBdtgAndWKBAndByteDanceTG.
        /// </summary>
        public static void SendSyncMsgDataForTG360ZNZX(object para)
        {
            BaiduAIMsgModel model = DaoRobot_BaiduAI.GetOneMsgModel(para);
            if (model != null)
            {
                SendSyncMsgDataListToBaiduAIServiceBatchFor360ZNZX(model);
            }
        }

        /// <summary>A 360 chat from the site is closed (CefAsyncTalk.Swt, closing a chat): the JObject state (CMD, ConversationID,
        /// AppID, AppType, Remark, IsOverlapChat, IsAppOverLap) is posted as JSON to the 360 channel server at the path named after
        /// the notice, as the Sogou twin (DaoSoGouTGServer.RemoveSwtLoginGroup): one retry when no answer comes, the failure only logged.</summary>
        public static void RemoveSwtLoginGroup(object para)
        {
            ChannelNotice.Post(SystemPara.SWT_360TG_SERVER_HOST + "/RemoveSwtLoginGroup", para, "Dao360TGServer/RemoveSwtLoginGroup");
        }
    }
}
