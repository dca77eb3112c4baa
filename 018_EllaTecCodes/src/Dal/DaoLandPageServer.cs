/*
 * Posts landing-page reception requests from this client to the customer-service message server at
 * LandPageManage.lpKFMsgDomain, under its rel/ path. Each entry point validates its input,
 * resolves the signed-in agent's pool item through AsApplication.SwtTaskList.Get or
 * LrCommonHelper.VerifyChatAndSite, then builds a form POST with wwHttp and tries it at most
 * twice. Exceptions are logged through ErrorLog and not rethrown. The two bool methods count a
 * reply as success only when it contains ManageInfo.OUT_OK, while the void senders check only the
 * transport error flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using EllaTec.Codes.Common;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using System.Web;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.BaiduAI;
using Newtonsoft.Json;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 着陆页接待
    /// </summary>
    public partial class DaoLandPageServer
    {
        /// <summary>
        /// 请求接口接待
        /// </summary>
        public static bool CSReceiveTransferRobot(
            string siteid,
            string visitorid,
            string sessionid,
            string loginname,
            string userid
            )
        {
            //1、检查站点id、访客id和会话id，是否为空
            if (string.IsNullOrEmpty(siteid)
                || string.IsNullOrEmpty(visitorid)
                || string.IsNullOrEmpty(sessionid)
                )
            {
                // Any of the three ids being empty means no request is sent; loginname is not
                // checked here, so an empty one is passed on to the pool lookup.
                return false;
            }

            try
            {
                //获取客服登录信息
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, loginname);
                // A null item means there is no pool entry for this site and login, so the call
                // fails without any HTTP request; the item is used only as this existence check.
                if (item == null)
                {
                    return false;
                }
                // The loop runs at most twice: the first failure sets retried and loops again, the
                // second returns false. Example: a transport error on the first try and OUT_OK in
                // the reply on the second try returns true.
                bool retried = false;
                while (true)
                {
                    // Each pass builds a fresh wwHttp and adds every post key again.
                    wwHttp hand = new wwHttp();
                    hand.KeepAlive = false;
                    hand.PostMode = 2;
                    hand.AddPostKey("siteid", siteid);
                    hand.AddPostKey("visitorid", visitorid);
                    hand.AddPostKey("sessionid", sessionid);
                    hand.AddPostKey("loginname", loginname);

                    // rgv carries the running application's version, lower-cased.
                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());

                    hand.AddPostKey("source", CmdShortString.AC_SOURCE_VISITOR_17P);
                    DateTime dtNow = DateTime.Now;
                    // tt is the local time in ticks (100-nanosecond units), recomputed on every
                    // pass, so the retry URL differs from the first one.
                    Int64 timeStamp = dtNow.Ticks;
                    string url = string.Format("{0}rel/CSReceiveTransferRobot?tt={1}", LandPageManage.lpKFMsgDomain, (long)timeStamp);
                    string strOut = hand.GetUrl(url);

                    // Success needs both no transport error and OUT_OK somewhere in the reply;
                    // Contains is a substring test, so any body that includes it counts.
                    if (!hand.Error && strOut.Contains(ManageInfo.OUT_OK))
                    {
                        return true;
                    }
                    //失败重试一次
                    if (retried)
                    {
                        return false;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                // After a logged exception, control falls through to the final return false.
                ErrorLog.AddErrorLog(ex, "DaoLandPageServer@CSReceiveTransferRobot");
            }
            return false;

        }
        /// <summary>
        /// 接口
        /// </summary>
        public static void TransferVisitorToCS(object para)
        {
            try
            {
                // Any argument that is not a JObject, including null, is ignored without logging.
                JObject requestObj = para as JObject;
                if ((object)requestObj == null)
                {
                    return;
                }

                string siteid = BelnoRix.ToObjectString(requestObj["siteid"]);
                string chatid = BelnoRix.ToObjectString(requestObj["chatid"]);
                string visitorid = BelnoRix.ToObjectString(requestObj["visitorid"]);
                string loginname = BelnoRix.ToObjectString(requestObj["loginname"]);
                string userid = BelnoRix.ToObjectString(requestObj["userid"]);
                string visitorname = BelnoRix.ToObjectString(requestObj["visitorname"]);
                // loginname is required here in addition to the ids the private overload checks;
                // userid and visitorname may be empty.
                if (string.IsNullOrEmpty(siteid)
                || string.IsNullOrEmpty(chatid)
                || string.IsNullOrEmpty(visitorid)
                || string.IsNullOrEmpty(loginname)
                )
                {
                    return;
                }
                // The bool result of the private overload is discarded, so callers of this entry
                // point get no success signal.
                TransferVisitorToCS(siteid, chatid, visitorid, loginname, userid, visitorname);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLandPageServer@TransferVisitorToCS");
            }
        }
        /// <summary>
        /// 转接访客到客服
        /// </summary>
        private static bool TransferVisitorToCS(
            string siteid,
            string chatid,
            string visitorid,
            string loginname,
            string userid,
            string visitorname
            )
        {
            try
            {
                if (string.IsNullOrEmpty(siteid)
                || string.IsNullOrEmpty(chatid)
                || string.IsNullOrEmpty(visitorid)
                )
                {
                    return false;
                }
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, loginname);
                if (item == null)
                {
                    return false;
                }
                bool retried = false;
                while (true)
                {
                    wwHttp hand = new wwHttp();
                    hand.KeepAlive = false;
                    hand.PostMode = 2;
                    hand.AddPostKey("siteid", siteid);
                    // The server's visitorid field receives chatid and its sessionid field
                    // receives visitorid; the two senders below use the same mapping.
                    hand.AddPostKey("visitorid", chatid);
                    hand.AddPostKey("sessionid", visitorid);
                    hand.AddPostKey("loginname", loginname);
                    hand.AddPostKey("userid", userid);
                    // The visitor name is URL-encoded before it is added as a post value.
                    hand.AddPostKey("visitorname", HttpUtility.UrlEncode(visitorname));
                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());
                    hand.AddPostKey("source", CmdShortString.AC_SOURCE_VISITOR_17P);
                    DateTime dtNow = DateTime.Now;
                    Int64 timeStamp = dtNow.Ticks;
                    // Same two-attempt pattern as CSReceiveTransferRobot, against the
                    // rel/CSReceiveDelOutMsg endpoint, with userid and visitorname added.
                    string url = string.Format("{0}rel/CSReceiveDelOutMsg?tt={1}", LandPageManage.lpKFMsgDomain, (long)timeStamp);

                    string strOut = hand.GetUrl(url);
                    if (!hand.Error && strOut.Contains(ManageInfo.OUT_OK))
                    {
                        return true;
                    }
                    //失败重试一次
                    if (retried)
                    {
                        return false;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLandPageServer@ClearVisitorMsgMsg");
            }
            return false;
        }

        /// <summary>
        /// 转发访客消息到客服
        /// </summary>
        public static void SendSyncMsgDataListToBaiduAIServiceBatchForLandPage(object para)
        {
            try
            {
                //数据检查
                BaiduAIMsgModel obj = para as BaiduAIMsgModel;
                //清理空数据
                if (obj == null)
                {
                    return;
                }
                //取登录信息
                string siteid = obj.siteid;
                // cid supplies the chat id and sessionid the visitor id; all three ids must be
                // non-empty and msglist must hold at least one message before anything is sent.
                string chatid = obj.cid;
                //访客id
                string visitorid = obj.sessionid;
                if (string.IsNullOrEmpty(siteid)
                    || string.IsNullOrEmpty(chatid)
                    || string.IsNullOrEmpty(visitorid))
                {
                    return;
                }
                if (obj.msglist == null || obj.msglist.Count == 0)
                {
                    return;
                }
                //验证是否是插入的访客
                ModChatItem myChat;
                ModSwtPoolSyncItem myItem;
                // The agent's login name comes from the pool item that VerifyChatAndSite finds for
                // this visitor id; with no item, the messages are dropped silently.
                LrCommonHelper.VerifyChatAndSite(visitorid, out myChat, out myItem);
                if (myItem == null)
                {
                    return;
                }
                string loginname = myItem.UserID;
                //转发访客消息
                string dataJson = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None);
                if (string.IsNullOrEmpty(dataJson))
                {
                    return;
                }
                bool retried = false;
                while (true)
                {
                    wwHttp hand = new wwHttp();
                    // Unlike the two bool methods, this sender keeps the connection alive.
                    hand.KeepAlive = true;
                    hand.PostMode = 2;
                    // siteid is taken from the application's websiteid setting, not from
                    // obj.siteid, which only gates the empty check above.
                    hand.AddPostKey("siteid", EllaTec.Properties.Settings.Default.websiteid);
                    hand.AddPostKey("visitorid", chatid);
                    hand.AddPostKey("sessionid", visitorid);
                    hand.AddPostKey("loginname", loginname);
                    hand.AddPostKey("detail", dataJson);

                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());

                    hand.AddPostKey("source", CmdShortString.AC_SOURCE_VISITOR_17P);
                    DateTime dtNow = DateTime.Now;
                    Int64 timeStamp = dtNow.Ticks;
                    string url = string.Format("{0}rel/CSReceiveBatchVisitorMsgList?tt={1}", LandPageManage.lpKFMsgDomain, (long)timeStamp);
                    string strOut = hand.GetUrl(url);

                    // Only the transport error flag decides here and the reply body is not
                    // inspected; after the second failure the method returns with nothing logged.
                    if (!hand.Error)
                    {
                        return;
                    }
                    //失败重试一次
                    if (retried)
                    {
                        return;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, appended directly to the method tag with
                // no separator.
                ErrorLog.AddLog("DaoLandPageServer@SendSyncMsgDataListToBaiduAIServiceBatchForLandPage" + ex.Message);
            }
        }

        /// <summary>
        /// 转移机器人接待
        /// </summary>
        internal static void VisitorManageSelectReceiveTransferRobot(object para)
        {
            try
            {
                if (para == null)
                {
                    return;
                }
                // para is converted to a string and parsed as JSON; text that is not valid JSON
                // makes Parse throw, which the catch below logs.
                JObject obj = JObject.Parse(CheckDataUtil.Check_String(para));
                if ((object)obj == null || obj.Count == 0)
                {
                    return;
                }
                string chatid = CheckDataUtil.Check_String(obj["chatid"]);
                string visitorid = CheckDataUtil.Check_String(obj["visitorid"]);
                string userid = CheckDataUtil.Check_String(obj["userid"]);
                string robotid = CheckDataUtil.Check_String(obj["robotid"]);
                // robotid is not required and is posted even when empty.
                if (string.IsNullOrEmpty(chatid)
                    || string.IsNullOrEmpty(visitorid)
                    || string.IsNullOrEmpty(userid))
                {
                    return;
                }

                ModChatItem myChat;
                ModSwtPoolSyncItem myItem;
                EllaTec.Codes.Common.LrCommonHelper.VerifyChatAndSite(visitorid, out myChat, out myItem);
                if (myItem == null)
                {
                    return;
                }
                bool retried = false;
                while (true)
                {
                    wwHttp hand = new wwHttp();
                    hand.KeepAlive = true;
                    hand.PostMode = 2;
                    hand.AddPostKey("siteid", EllaTec.Properties.Settings.Default.websiteid);
                    hand.AddPostKey("visitorid", chatid);
                    hand.AddPostKey("sessionid", visitorid);
                    hand.AddPostKey("robotid", robotid);
                    hand.AddPostKey("userid", userid);
                    // loginname comes from the verified pool item, not from the request.
                    hand.AddPostKey("loginname", myItem.UserID);

                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());

                    hand.AddPostKey("source", CmdShortString.AC_SOURCE_VISITOR_17P);
                    DateTime dtNow = DateTime.Now;
                    Int64 timeStamp = dtNow.Ticks;
                    // This posts to the same rel/CSReceiveTransferRobot endpoint as
                    // CSReceiveTransferRobot, adding robotid and userid and using the configured
                    // site id.
                    string url = string.Format("{0}rel/CSReceiveTransferRobot?tt={1}", LandPageManage.lpKFMsgDomain, (long)timeStamp);
                    string strOut = hand.GetUrl(url);
                    if (!hand.Error)
                    {
                        return;
                    }
                    //失败重试一次
                    if (retried)
                    {
                        return;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("DaoLandPageServer@VisitorManageSelectReceiveTransferRobot" + ex.Message);
            }
        }
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoLandPageServer
    {
        /// <summary>
        /// One robot message of a landing-page visitor (DaoRobot_BaiduAI.SyncMsgDataToBaiduAIServiceOne) goes to the AI
        /// service the way of the batch, as a list of one. It stood in no piece.
        /// </summary>
        public static void SendSyncMsgDataForLandPage(object para)
        {
            // GetOneMsgModel turns the argument into a model; when it yields null nothing is sent,
            // otherwise the batch sender applies its own checks and its two-attempt loop.
            BaiduAIMsgModel model = DaoRobot_BaiduAI.GetOneMsgModel(para);
            if (model != null)
            {
                SendSyncMsgDataListToBaiduAIServiceBatchForLandPage(model);
            }
        }
    }
}
