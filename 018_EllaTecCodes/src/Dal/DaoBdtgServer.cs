/*
 * Static helpers call a remote server with wwHttp and apply its JSON answers to shared
 * PeldetraManager settings and SystemPara flags. GetPELDETRAOpenState handles one account and
 * guest pair passed in a JObject, reads sync switches and interval values from the reply, and
 * stamps SystemPara.NMAM_last_sync_auth_time when it finishes. BaiduNMDataRefresh makes a similar
 * request for each item of AsApplication.SwtTaskList, skips items whose reply denies sync auth,
 * and then clears SystemPara.NMAM_is_sync_auth. The message pair posts a serialized
 * BaiduAIMsgModel as form fields to a batch endpoint, and the single-message method wraps one
 * message and reuses the batch path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using Newtonsoft;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 百度托管的客户端，因为接收百度的AI机器人目前存在问题，因此直接调用服务器端，由服务器端抓百度发送过来的数据
    /// </summary>
    public partial class DaoBdtgServer
    {


        /// <summary>
        /// 接受百度AI机器人的服务器响应结果。百度托管由服务端接收数据
        /// </summary>
        public const string ReceiveBaiduAIRobotResponseDataUrl = "http://robot.vendor.example/Api/BaiduAIResponseDataForTuoGuanRobot.ashx";

        /// <summary>
        /// 获取接待开关状态。
        /// </summary>
        /// <param name="para"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetPELDETRAOpenState(object para)
        {
            // The finally block stamps the sync time on every exit: normal completion, an early
            // return, or a caught exception.
            try
            {
                // A para that is not a JObject does nothing, but the finally block still updates
                // the timestamp.
                if (para is JObject jObject)
                {
                    // Casting a missing key's token to string yields null, so both ids may be null
                    // here.
                    string userAccount = (string)jObject["user_account"];
                    string guestId = (string)jObject["guest_id"];
                    // Only a task that Pop finds for this account and guest is handled; when it
                    // returns null the method exits without a request, and the sync time is still
                    // stamped.
                    // ModSwtPoolSyncList.Pop stands nowhere: ModSwtPoolSyncItem task = AsApplication.SwtTaskList.Pop(userAccount, guestId);
                    ModSwtPoolSyncItem task = null;
                    if (task == null)
                        return;

                    JObject jsonObj = new JObject();
                    jsonObj.Add("user_account", userAccount);
                    jsonObj.Add("guest_id", guestId);
                    // zhibo_id is always sent as the fixed value 100.
                    jsonObj.Add("zhibo_id", 100);


                    // 调用开关接口获取结果
                    wwHttp http = new wwHttp();
                    http.Method = 0;
                    http.Timeout = 30; // 这里的时间设置得长一点

                    // The JSON is compressed with JSONCompress and sent as the form field "p".
                    // Codes.Encrypt stands nowhere: string postData = "p=" + Codes.Encrypt.JSONCompress(JsonConvert.SerializeObject(jsonObj));
                    // AppConstant stands nowhere: string url = AppConstant.SiteDomain + PeldetraManager.peldetraCheckAuthDomain;
                    string url = null;
                    // GetUrl returns the response text, and the next lines parse it as JSON.
                    string ret = http.GetUrl(url);
                    // 解析返回的JSON
                    JObject authModel = JsonConvert.DeserializeObject(ret) as JObject;
                    // Replies that parse to null, an array or a scalar fail the as-cast and take
                    // the logging branch.
                    if (authModel != null)
                    {
                        // A missing key gives Convert.ToBoolean a null object, which yields false.
                        // A value that cannot convert throws into the outer catch and skips every
                        // setting after this point.
                        bool sync_open = Convert.ToBoolean(authModel["baidu_need_sync"]);
                        bool enable_sync_leave_msg = Convert.ToBoolean(authModel["enable_sync_leave_msg"]);

                        string NMAM_sync_agentid = string.Empty;
                        bool is_open_sync_agentoff_state = false;
                        // The flag turns on only when the value's text is exactly "1". An integer
                        // 1 qualifies, but JSON true prints as "True" and leaves the flag false.
                        if (authModel.ContainsKey("is_open_sync_agentoff_state"))
                        {
                            string strIs_open_sync_agentoff_state = authModel["is_open_sync_agentoff_state"].ToString();
                            if (strIs_open_sync_agentoff_state == "1")
                            {
                                is_open_sync_agentoff_state = true;
                            }
                        }

                        if (authModel.ContainsKey("NMAM_sync_agentid"))
                        {
                            NMAM_sync_agentid = authModel["NMAM_sync_agentid"].ToString();
                        }


                        // This runs before the optional keys below, so account settings are stored
                        // even if a later conversion throws.
                        // ModSwtPoolSyncList.UpdatePELDETRAConfigByAccount stands nowhere: AsApplication.SwtTaskList.UpdatePELDETRAConfigByAccount(userAccount, sync_open, enable_sync_leave_msg, is_open_sync_agentoff_state, NMAM_sync_agentid);

                        if (authModel.ContainsKey("is_open_sync_input_state_to_baidu"))
                        {
                            // This inner catch absorbs a bad value, so the flag keeps its previous
                            // setting and the interval keys below are still read.
                            try
                            {
                                PeldetraManager.IsOpenSyncInputStateToBaidu = Convert.ToBoolean(authModel["is_open_sync_input_state_to_baidu"]);
                            }
                            catch
                            {
                            }
                        }

                        // The newer key takes priority and search_interval_time is the fallback.
                        // For either, 0 or a negative value becomes 30; for example, -5 gives 30
                        // and 45 stays 45.
                        if (authModel.ContainsKey("nmam_revisit_interval_time"))
                        {
                            int nmamSearchIntervalTime = Convert.ToInt32(authModel["nmam_revisit_interval_time"]);
                            if (nmamSearchIntervalTime <= 0)
                            {
                                PeldetraManager.PeldetraReVisitIntervalTime = 30;
                            }
                            else
                            {
                                PeldetraManager.PeldetraReVisitIntervalTime = nmamSearchIntervalTime;//单位秒
                            }
                        }
                        else
                        {
                            // If neither key is present, Convert.ToInt32 on a null token returns
                            // 0, so the interval becomes 30.
                            int nmamSearchIntervalTime = Convert.ToInt32(authModel["search_interval_time"]);
                            if (nmamSearchIntervalTime <= 0)
                            {
                                PeldetraManager.PeldetraReVisitIntervalTime = 30;
                            }
                            else
                            {
                                PeldetraManager.PeldetraReVisitIntervalTime = nmamSearchIntervalTime;//单位秒
                            }
                        }

                        if (authModel.ContainsKey("refresh_nmam_data_time"))
                        {
                            int refreshTime = Convert.ToInt32(authModel["refresh_nmam_data_time"]);
                            // Values above 3 are kept as given: 5 stays 5, and 3 becomes 10. When
                            // the key is absent, the previous value is left unchanged.
                            if (refreshTime > 3)
                            {
                                PeldetraManager.baiduNMDataRefreshTime = refreshTime;
                            }
                            else
                            {
                                PeldetraManager.baiduNMDataRefreshTime = 10;
                            }
                        }
                    }
                    else
                    {
                        // A null reply is only logged and never thrown, so no setting changes and
                        // the timestamp is still written.
                        ErrorLog.AddLog("机器人检查服务器托管服务器端的返回结果切换状态为null，不符合验证规则，跳过验证");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any PeldetraManager fields assigned before the exception keep their new values,
                // because nothing is rolled back.
                ErrorLog.AddErrorLog(ex, "机器人检查服务器托管服务器端的返回结果切换状态");
            }
            finally
            {
                SystemPara.NMAM_last_sync_auth_time = DateTime.Now;
            }
        }

        /// <summary>
        /// 经过统一接口，将百度服务器中对方的入线量，反馈给服务器
        /// </summary>
        /// <param name="para"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BaiduNMDataRefresh(object para)
        {
            // One try surrounds the whole loop, so an exception on one task stops the remaining
            // tasks in this pass.
            try
            {
                // A null or empty list returns at once, and the finally block still clears the
                // flag.
                List<ModSwtPoolSyncItem> tasks = AsApplication.SwtTaskList.GetList();
                if (tasks == null || tasks.Count == 0)
                    return;

                // Tasks are requested one after another on this thread, each with Timeout 30, so a
                // long list can block for a long time.
                foreach (ModSwtPoolSyncItem task in tasks)
                {
                    string userAccont = (string)task.UserAccount;
                    string guestId = (string)task.GuestId;
                    JObject jsonObj = new JObject();
                    jsonObj.Add("user_account", userAccont);
                    jsonObj.Add("guest_id", guestId);
                    jsonObj.Add("zhibo_id", 100);

                    // 调用开关接口获取结果
                    wwHttp http = new wwHttp();
                    http.Method = 0;
                    http.Timeout = 30;

                    // Codes.Encrypt stands nowhere: string postData = "p=" + Codes.Encrypt.JSONCompress(JsonConvert.SerializeObject(jsonObj));
                    // AppConstant stands nowhere: string url = AppConstant.SiteDomain + PeldetraManager.peldetraCheckAuthDomain;
                    string url = null;
                    string ret = http.GetUrl(url);
                    // 解析返回的JSON
                    JObject authModel = JsonConvert.DeserializeObject(ret) as JObject;
                    if (authModel != null)
                    {
                        // A missing or false is_sync_auth skips the task with no config update,
                        // and the refresh interval from that reply is ignored too.
                        bool is_sync_auth = Convert.ToBoolean(authModel["is_sync_auth"]);
                        if (!is_sync_auth)
                        {
                            continue;
                        }

                        bool enable_sync_leave_msg = Convert.ToBoolean(authModel["enable_sync_leave_msg"]);

                        string NMAM_sync_agentid = string.Empty;
                        if (authModel.ContainsKey("NMAM_sync_agentid"))
                        {
                            NMAM_sync_agentid = authModel["NMAM_sync_agentid"].ToString();
                        }

                        // This overload takes only the leave-message flag and agent id; the
                        // sync-open and agent-off flags are left alone.
                        // ModSwtPoolSyncList.UpdatePELDETRAConfigByAccount stands nowhere: AsApplication.SwtTaskList.UpdatePELDETRAConfigByAccount(userAccont, enable_sync_leave_msg, NMAM_sync_agentid);

                        if (authModel.ContainsKey("refresh_nmam_data_time"))
                        {
                            int refreshTime = Convert.ToInt32(authModel["refresh_nmam_data_time"]);
                            // Same rule as GetPELDETRAOpenState: 3 or less becomes 10, so the interval
                            // is never below 4.
                            if (refreshTime > 3)
                            {
                                PeldetraManager.baiduNMDataRefreshTime = refreshTime;
                            }
                            else
                            {
                                PeldetraManager.baiduNMDataRefreshTime = 10;
                            }
                        }
                    }
                    else
                    {
                        // A null reply for one task is logged, and the loop goes on to the next
                        // task.
                        ErrorLog.AddLog("机器人检查服务器托管服务器端的返回结果切换状态为null，不符合验证规则，跳过验证");
                    }
                }

            }
            catch (Exception ex)
            {
                // The whole exception text is logged, stack trace included.
                ErrorLog.AddLog("刷新百度的接入量：" + ex.ToString());
            }
            finally
            {
                // The flag is cleared whatever happened, including an early return or an
                // exception.
                SystemPara.NMAM_is_sync_auth = false;
            }
        }

    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        /// <summary>
        /// Sends the recent messages of a Baidu promotion (or WKB / ByteDance) chat to the AI service
        /// (DaoRobot_BaiduAI.SyncMsgDataToBaiduAIServiceBatch, target SWTChat), the way DaoLandPageServer sends its batch:
        /// the model as JSON in "detail", to the Baidu KF message domain; one retry on a transport error. It stood in no piece.
        /// </summary>
        public static void SendSyncMsgDataListToBaiduAIServiceBatchForBdtgAndWKBAndByteDanceTG(object para)
        {
            try
            {
                EllaTec.Codes.JsonEntity.BaiduAI.BaiduAIMsgModel obj = para as EllaTec.Codes.JsonEntity.BaiduAI.BaiduAIMsgModel;
                // Without the site id, visitor id or session id there is nothing to post, so the
                // method returns without any request.
                if (obj == null || string.IsNullOrEmpty(obj.siteid) || string.IsNullOrEmpty(obj.cid) || string.IsNullOrEmpty(obj.sessionid))
                {
                    return;
                }
                if (obj.msglist == null || obj.msglist.Count == 0)
                {
                    return;
                }
                ModChatItem myChat;
                ModSwtPoolSyncItem myItem;
                // The session id resolves the pool item whose UserID is sent as loginname. An
                // unknown session leaves myItem null and nothing is sent.
                LrCommonHelper.VerifyChatAndSite(obj.sessionid, out myChat, out myItem);
                if (myItem == null)
                {
                    return;
                }
                // The model is serialized once before the loop, so a retry sends the identical
                // detail payload.
                string dataJson = JsonConvert.SerializeObject(obj, Formatting.None);
                bool retried = false;
                // The loop runs at most twice. The first failure sets retried, and the second pass
                // returns whether or not it succeeds.
                while (true)
                {
                    // Each pass builds a fresh wwHttp and adds every post key again.
                    wwHttp hand = new wwHttp();
                    hand.KeepAlive = true;
                    hand.PostMode = 2;
                    hand.AddPostKey("siteid", obj.siteid);
                    hand.AddPostKey("visitorid", obj.cid);
                    hand.AddPostKey("sessionid", obj.sessionid);
                    hand.AddPostKey("loginname", myItem.UserID);
                    hand.AddPostKey("detail", dataJson);
                    hand.AddPostKey("rgv", Application.ProductVersion.ToLower());
                    // The tick count puts a different tt value on every request URL, including the
                    // retry.
                    string url = string.Format("{0}rel/CSReceiveBatchVisitorMsgList?tt={1}", PeldetraManager.peldetraKFMsgDomain, DateTime.Now.Ticks);
                    // The response body is discarded; only hand.Error decides whether to retry.
                    hand.GetUrl(url);
                    if (!hand.Error || retried)
                    {
                        return;
                    }
                    retried = true;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, appended directly to the method tag with no
                // separator.
                ErrorLog.AddLog("DaoBdtgServer@SendSyncMsgDataListToBaiduAIServiceBatchForBdtgAndWKBAndByteDanceTG" + ex.Message);
            }
        }

        /// <summary>
        /// One robot message of such a chat (DaoRobot_BaiduAI.SyncMsgDataToBaiduAIServiceOne) goes the way of the batch,
        /// as a list of one. It stood in no piece.
        /// </summary>
        public static void SendSyncMsgDataForBdtgAndWKBAndByteDanceTG(object para)
        {
            // There is no try here, so an exception from GetOneMsgModel reaches the caller. A null
            // model means nothing is sent.
            EllaTec.Codes.JsonEntity.BaiduAI.BaiduAIMsgModel model = DaoRobot_BaiduAI.GetOneMsgModel(para);
            if (model != null)
            {
                // The batch method applies its own id checks, session lookup and single retry to
                // this one-message model.
                SendSyncMsgDataListToBaiduAIServiceBatchForBdtgAndWKBAndByteDanceTG(model);
            }
        }
    }
}
