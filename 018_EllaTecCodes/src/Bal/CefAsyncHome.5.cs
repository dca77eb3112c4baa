/*
 * Handles two requests from the embedded browser page: repairing an order for a chat, and
 * inserting a message into a chat's context. Each request looks up the site's sync item in
 * AsApplication.SwtTaskList by siteId and does its work. It then pushes a JSON reply with "flag"
 * and "msg" back through FnCefPushData under a fixed callback name. Errors are caught inside each
 * method and turned into the msg text. LrException messages pass through CefBllHelper.GeReturnMsg,
 * while other exceptions are logged and replaced by the generic LrErrorMsg.Error. InsertContext
 * retries the send up to five times, and on success UpdateChat refreshes the chat item and adds it
 * to the reply.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {

        #region home
        //修复订单
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RepairOrder(JObject _param)
        {
            JObject _returnJObj;
            bool _resultBool;
            string _msg;

            // The reply starts out as failure (flag false, empty msg), so any exception thrown
            // before the repair succeeds still produces a failure reply.
            _returnJObj = new JObject();

            _resultBool = false;

            _msg = "";
            try
            {
                string _chatId = (string)_param["chatId"];

                // A missing or non-numeric appType makes this cast throw, which lands in the
                // general catch, is logged, and yields the generic error.
                int _appType = (int)_param["appType"];

                string _siteId = (string)_param["siteId"];

                // Accepts only SWT or ZOOS app types with a non-blank chatId, plus a non-blank
                // siteId. For example, appType SWT with chatId "abc" but siteId " " is rejected as
                // empty parameters.
                if (!(((_appType == (int)EnumAppType.SWT) || (_appType == (int)EnumAppType.ZOOS)) && !String.IsNullOrWhiteSpace(_chatId)) || String.IsNullOrWhiteSpace(_siteId))
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                // The site must already be loaded in the task list; without it there is nothing to
                // repair against.
                var _modSwtPoolSyncItem = AsApplication.SwtTaskList.GetItem(p => p.SiteId == _siteId);

                if (_modSwtPoolSyncItem == null)
                {
                    throw new LrException("账号不存在");
                }

                // A false result is not an error: it means there was no order to repair, and the
                // reply says so with flag false.
                if (LrSwtHelper.RepaireOrder(_modSwtPoolSyncItem, _chatId, _appType))
                {
                    _resultBool = true;

                    _msg = "";
                }
                else
                {
                    _msg = "暂无可修复订单";
                }
            }
            catch (LrException ex)
            {
                // Only LrException messages are shown to the user as-is; they are not written to
                // the error log.
                _msg = CefBllHelper.GeReturnMsg(ex);
            }
            catch (Exception ex)
            {
                // Unexpected failures are logged under the home-page repair label, and the user
                // sees only the generic error text.
                _msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "首页修复订单");
            }

            _returnJObj.Add("flag", _resultBool);
            _returnJObj.Add("msg", CefBllHelper.GeReturnMsg(_msg));

            // The front end receives this result under the "callbackRepaire" name.
            FnCefPushData("callbackRepaire", JsonConvert.SerializeObject(_returnJObj, Formatting.None));
        }


        //插入上下文
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertContext(object _param)
        {
            JObject _returnJObj;
            bool _resultBool;
            string _msg, _order;

            string _returnjson;

            _returnJObj = new JObject();

            _resultBool = false;
            _msg = "";

            _order = "";
            try
            {
                // The parameter arrives as a JSON string. A non-string parameter fails the cast
                // and goes to the general catch, and a null parse result is reported as empty
                // parameters.
                JObject _jobj = ((String)_param).ToJObject();

                if (_jobj == null) { throw new LrException(LrErrorMsg.ParamerEmpty); }

                string _userId = (string)_jobj["mfUserId"];
                string _siteId = (string)_jobj["siteId"];
                string _content1 = (string)_jobj["content"];
                string _bizExtParams = (string)_jobj["bizExtParams"];

                // The order value is optional. It is echoed back unchanged in the reply's "order"
                // field, and is an empty string when absent.
                if (_jobj.ContainsKey("order"))
                {
                    _order = (string)_jobj["order"];
                }

                ModChatItem _modChatItem;
                // Later steps read the chat's app type, nickname, proxy server id and source
                // fields from the _modChatItem produced here.
                LrCommonHelper.VerifyChat(_userId, out _modChatItem);

                var _modSwtPoolSyncItem = AsApplication.SwtTaskList.GetItem(p => p.SiteId == _siteId);

                // A site that is not loaded, or that has no token, cannot send, so the error names
                // the chat's nickname through LrErrorMsg.NoSite.
                if ((_modSwtPoolSyncItem == null) || String.IsNullOrEmpty(_modSwtPoolSyncItem.Token))
                {
                    throw new LrException(String.Format(LrErrorMsg.NoSite, _modChatItem.MfNickName));
                }

                //多次尝试插入推送
                for (int _i = 0; _i < 5; _i++)
                {
                    //发送卖家端消息
                    _resultBool = LrSendMsgHelper.PlugInMsg(_modSwtPoolSyncItem, _userId, _bizExtParams, _content1, _modChatItem.MfProxySvrId);

                    // For WB, the PlugInMsg result is overwritten. Success then depends only on
                    // the AddChatTaskMsg reply containing "ok".
                    if ((_modChatItem.AppType == EnumAppType.WB))
                    {

                        //发送微博到舆情管理
                        string _result1 = LrSwtBllHelpder.AddChatTaskMsg(_modChatItem.MfNickName, _modSwtPoolSyncItem.SwtNick, _modChatItem.MfEncUserId,
                            _modChatItem.MfProxySvrId, _bizExtParams, _content1, _modChatItem.MfUserId);

                        if (!_result1.Contains("ok"))
                        {
                            _resultBool = false;
                        }
                        else
                        {
                            _resultBool = true;
                        }
                    }
                    else if ((_modChatItem.AppType == EnumAppType.BDTG))
                    {
                        // For BDTG, the chat record is queued only after the seller-side send
                        // succeeded. The queued push does not change _resultBool, so retries
                        // depend on PlugInMsg alone.
                        if (_resultBool)
                        {
                            JObject _jObject = new JObject();

                            _jObject.Add("siteName", _modChatItem.MfNickName);
                            _jObject.Add("pid", _modChatItem.MfProxySvrId);
                            _jObject.Add("fromUserId", _modChatItem.MfUserId);
                            _jObject.Add("userId", _modChatItem.MfEncUserId);
                            _jObject.Add("seller", _modSwtPoolSyncItem.SwtNick);
                            _jObject.Add("uid", _bizExtParams);
                            _jObject.Add("data", _content1);
                            _jObject.Add("version", 1);
                            _jObject.Add("platformType", (int)_modChatItem.AppType);
                            // The account id, client id and secret come from the site's Baidu mark
                            // info. If that object is not a JSBaiduTGAccountInfo, the cast throws
                            // into the general catch.
                            _jObject.Add("accountId", ((JSBaiduTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.Baidu).accountID);
                            _jObject.Add("clientId", ((JSBaiduTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.Baidu).clientID);
                            _jObject.Add("clientSecret", ((JSBaiduTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.Baidu).clientSecret);

                            JObject _paramJObj = _jObject;

                            // The record push runs on a thread-pool thread; its outcome is not
                            // awaited or reported back here.
                            ThreadPool.QueueUserWorkItem(DaoBdtgServer.PushChatRecord, _paramJObj);
                        }
                    }
                    else if ((_modChatItem.AppType == EnumAppType.SouGouTG))
                    {
                        //接待来源
                        if (_modChatItem.SwtInSourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                        {
                            JObject _jObject = new JObject();

                            _jObject.Add("siteName", _modChatItem.MfNickName);
                            _jObject.Add("fromUserId", _modChatItem.MfUserId);
                            _jObject.Add("userId", _modChatItem.MfEncUserId);
                            _jObject.Add("accessToken", ((JSSoGouTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.SougouTG).AccessToken);
                            _jObject.Add("cookies", ((JSSoGouTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.SougouTG).Cookie);
                            _jObject.Add("version", 1);
                            _jObject.Add("data", _content1);
                            _jObject.Add("uid", _bizExtParams);
                            _jObject.Add("pid", _modChatItem.MfProxySvrId);
                            _jObject.Add("platformType", (int)_modChatItem.AppType);
                            _jObject.Add("seller", _modSwtPoolSyncItem.SwtNick);
                            _jObject.Add("siteId", _siteId);

                            JObject _paramJObj = _jObject;

                            ThreadPool.QueueUserWorkItem(DaoSoGouTGServer.PushChatRecordOfSwt, _paramJObj);
                        }
                        else if (_modChatItem.SwtInSourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            // The intelligent-consultation payload differs from the one above:
                            // seller is the account's UserName, sourceId is added and siteId is
                            // left out.
                            JObject _jObject = new JObject();

                            _jObject.Add("pid", _modChatItem.MfProxySvrId);
                            _jObject.Add("userId", _modChatItem.MfEncUserId);
                            _jObject.Add("siteName", _modChatItem.MfNickName);
                            _jObject.Add("accessToken", ((JSSoGouTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.SougouTG).AccessToken);
                            _jObject.Add("cookies", ((JSSoGouTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.SougouTG).Cookie);
                            _jObject.Add("version", 1);
                            _jObject.Add("data", _content1);
                            _jObject.Add("fromUserId", _modChatItem.MfUserId);
                            _jObject.Add("uid", _bizExtParams);
                            _jObject.Add("platformType", (int)_modChatItem.AppType);
                            _jObject.Add("sourceId", _modChatItem.SourceID);
                            _jObject.Add("seller", ((JSSoGouTGAccountInfo)_modSwtPoolSyncItem.MarkInfo.SougouTG).UserName);

                            JObject _paramJObj = _jObject;

                            ThreadPool.QueueUserWorkItem(DaoSoGouTGServer.PushChatRecordOfZNZX, _paramJObj);
                        }
                    }
                    else if ((_modChatItem.AppType == EnumAppType.ALiOcpcTG))
                    {
                        // For ALiOcpcTG, only chats from the ShenMa intelligent-consultation
                        // source are pushed. Pid is the sync item's ID, and FromUserId carries the
                        // numeric app type as text.
                        if (_modChatItem.AliInSource == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                        {
                            ShenMaTGMark _shenMaTGMark = new ShenMaTGMark();

                            _shenMaTGMark.SellId = _modChatItem.MfUserId;
                            _shenMaTGMark.IsReceive = 1;
                            _shenMaTGMark.ChatReceiveId = _modChatItem.SourceID;
                            _shenMaTGMark.BizExtParam = ((JSAliOcpcAccountStatus)_modSwtPoolSyncItem.MarkInfo.AliOcpc).sourceid;
                            _shenMaTGMark.Pid = _modSwtPoolSyncItem.ID;
                            _shenMaTGMark.FromUserId = ((int)_modChatItem.AppType).ToString();
                            _shenMaTGMark.UserId = String.Empty;
                            _shenMaTGMark.SellerName = _modChatItem.MfNickName;
                            _shenMaTGMark.Data = _content1;
                            _shenMaTGMark.Version = 1;

                            ThreadPool.QueueUserWorkItem(DaoShenMaTGServer.PushChatRecordOfZNZX, _shenMaTGMark);
                        }
                    }
                    else if ((_modChatItem.AppType == EnumAppType.DouYinKF))
                    {
                        // For DouYinKF, as for WB, success is decided solely by the task-message
                        // reply containing "ok".
                        string _result1 = LrSwtBllHelpder.AddChatDouYinTaskMsg(_modChatItem.MfNickName, _modChatItem.EnumPlatformType,
                           _modChatItem.MfEncUserId,
                            _modChatItem.MfProxySvrId, _content1, _modSwtPoolSyncItem.ID);
                        if (!_result1.Contains("ok"))
                        {
                            _resultBool = false;
                        }
                        else
                        {
                            _resultBool = true;
                        }
                    }

                    // The first successful attempt saves the chat update and ends the loop, so at
                    // most one chatItem is added to the reply.
                    if (_resultBool)
                    {
                        #region 发送成功保存记录

                        UpdateChat(_returnJObj, _userId, _bizExtParams, _content1, _modChatItem, _modSwtPoolSyncItem);

                        #endregion

                        break;
                    }

                    // Failed attempts wait 100 ms before the next one. With five failures the
                    // calling thread blocks for about 500 ms plus the send times.
                    Thread.Sleep(100);
                }
            }
            catch (LrException ex)
            {
                _msg = CefBllHelper.GeReturnMsg(ex);
            }
            catch (Exception ex)
            {
                _msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "插入上下文");
            }

            _returnJObj.Add("flag", _resultBool);
            _returnJObj.Add("msg", CefBllHelper.GeReturnMsg(_msg));
            // The order value is always included, even when empty, so each "sendCB" reply carries
            // the three keys flag, msg and order.
            _returnJObj.Add("order", _order);

            _returnjson = JsonConvert.SerializeObject(_returnJObj, Formatting.None);
            FnCefPushData("sendCB", _returnjson);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateChat(JObject _returnJObj, string _userId, string _bizExtParams, string _content1, ModChatItem _chatMod, ModSwtPoolSyncItem _modSwtPoolSyncItem)
        {
            // bizExtParams is stored as the message type. Convert.ToInt32 gives 0 for null, turns
            // "2" into 2, and throws FormatException for non-numeric text.
            _chatMod.MfMsgType = Convert.ToInt32(_bizExtParams);

            _chatMod.MfLastMsg = _content1;

            // Updates the shared chat list entry for this user with the chat's proxy server id and
            // customer-service user name.
            AsApplication.ChatList.UpdateChat(_userId, _chatMod.MfProxySvrId, _chatMod.SwtCsUserName);

            // Adds the refreshed chat as "chatItem" on the reply object that InsertContext later
            // serializes and sends.
            _returnJObj.Add("chatItem", LrCommonHelper.GetChatJObj(_chatMod, _modSwtPoolSyncItem));
        }

        #endregion
    }
}
