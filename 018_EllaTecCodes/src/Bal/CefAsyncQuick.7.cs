/*
 * Handles browser-side quick-reply events for chats tied to Tencent advertising leads. Two worker
 * methods each take a JSON string as state and read it as LeadsInfo. They find the chat and its
 * site with LrCommonHelper, copy any changed lead fields onto the chat's stored LeadsInfo, and
 * send the change through DaoTencentAdvert. Each then reports the outcome to the page by running a
 * JavaScript function with a {ret, msg, data} object. The event handlers read their arguments from
 * CfrV8HandlerExecuteEventArgs, and every step is wrapped so that failures are logged rather than
 * thrown back into the browser callback.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Microsoft.CSharp.RuntimeBinder;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 快捷回复内存
    /// </summary>
    public partial class CefAsyncQuick : JSObject
    {
        #region 快捷回复弹出层设置事件

        //快捷回复弹出层查看快捷回复明细
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Quick_PopUp_QuickReplayBindShowContent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // If the page passes no arguments, groupId stays an empty string rather than null.
                string groupId = "";
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    groupId = e.Arguments[0].StringValue;
                }
                if (AsApplication.SystemSettingInfo.Others_IsQuickReplayShowContentWindow)
                {
                    // worker stands nowhere: ThreadPool.QueueUserWorkItem(Chat_Quick_ReplayQuickShowContentWindowOperate, groupId);
                }
                else
                {
                    // worker stands nowhere: ThreadPool.QueueUserWorkItem(Chat_Quick_ReplayQuickShowContentOperate, groupId);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged here; nothing is reported back to the page.
                ErrorLog.AddErrorLog(ex, "Quick_PopUp_QuickReplayBindShowContent");
            }
        }

        #endregion

        #region 回复内容设置事件

        //更新线索状态信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Chat_Quick_ReplayFunc(object state)
        {
            // 个人
            string returnJsonStr = "";
            // ret starts false, so the page receives ret=false whenever no update call succeeds,
            // including when nothing changed.
            JObject json = new JObject();
            bool ret = false;
            string chatGuid = string.Empty, msg = "";
            ModChatItem modChat;
            try
            {
                // A null state throws here and falls into the general catch, which sends
                // msg=LrErrorMsg.Error with ret still false.
                var jsonString = state.ToString();
                var info = JsonConvert.DeserializeObject<LeadsInfo>(jsonString);

                // LeadsId is nullable. A missing or zero id returns with no JavaScript callback at
                // all, unlike Leads_Quick_ReplayFunc, which reports a parameter error.
                if (info.LeadsId == null || info.LeadsId == 0)
                {
                    return;
                }
                chatGuid = info.SWTSessionID;
                LrCommonHelper.VerifyChatAndSite(chatGuid, out ModChatItem modChatItem, out ModSwtPoolSyncItem modSiteItem);
                // The chat, site, TencentTGInfo and LeadsInfo must all exist before any field is
                // compared or written.
                if ((modSiteItem != null && modChatItem != null && modChatItem.TencentTGInfo != null && modChatItem.TencentTGInfo.LeadsInfo != null) == false)
                {
                    throw new LrException(LrErrorMsg.ParamerError);
                }
                //线索状态或快捷回复日志发生变化时更新
                if (info.ChatQuickId != modChatItem.TencentTGInfo.LeadsInfo.ChatQuickId || info.QuickLog != modChatItem.TencentTGInfo.LeadsInfo.QuickLog)
                {
                    // The stored LeadsInfo is changed before the update call, so the call sends
                    // the new values. The change is not undone if the call reports failure.
                    modChatItem.TencentTGInfo.LeadsInfo.ChatQuickId = info.ChatQuickId;
                    modChatItem.TencentTGInfo.LeadsInfo.QuickLog = info.QuickLog;

                    var result = EllaTec.Codes.Dal.DaoTencentAdvert.HttpUpdateLeadsStatus(modChatItem, modSiteItem);
                    ret = result.Item1;
                    msg = result.Item2;
                }
            }
            catch (LrException ex)
            {
                ret = false;
                ErrorLog.AddLog("ChatQuickReplayFunc.Catch:" + ex.Message);
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "ChatQuickReplayFunc");
            }

            json.Add("ret", ret);
            json.Add("msg", msg);
            if (ret)
            {
                // The chat is looked up again so that the returned data reflects the LeadsInfo
                // after the update.
                LrCommonHelper.VerifyChat(chatGuid, out modChat);
                json.Add("data", JObject.FromObject(modChat.TencentTGInfo.LeadsInfo));
            }
            returnJsonStr = JsonConvert.SerializeObject(json, Newtonsoft.Json.Formatting.None);
            // The result is embedded as a JSON literal, for example
            // updataAutoContentToQuick({"ret":true,"msg":"..","data":{..}}, "1").
            browser.ExecuteJavascript("updataAutoContentToQuick(" + returnJsonStr + ", \"1\")");
        }


        //更新线索账号信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Leads_Quick_ReplayFunc(object state)
        {
            // 个人
            string chatGuid = string.Empty, msg = "";
            JObject json = new JObject();
            ModChatItem modChatItem;
            ModSwtPoolSyncItem modSiteItem;
            ModChatItem modChat;
            bool ret = false;
            try
            {
                var jsonString = state.ToString();
                var info = JsonConvert.DeserializeObject<LeadsInfo>(jsonString);

                // A missing or zero LeadsId is turned into a parameter error, so the page still
                // receives a callback with ret=false.
                if (info.LeadsId == null || info.LeadsId == 0)
                {
                    throw new LrException(LrErrorMsg.ParamerError);
                }

                chatGuid = info.SWTSessionID;
                LrCommonHelper.VerifyChatAndSite(chatGuid, out modChatItem, out modSiteItem);

                if ((modSiteItem != null && modChatItem != null && modChatItem.TencentTGInfo != null && modChatItem.TencentTGInfo.LeadsInfo != null) == false)
                {
                    throw new LrException(LrErrorMsg.ParamerError);
                }
                //线索账号发生变化时更新
                if (info.LeadsUserId != modChatItem.TencentTGInfo.LeadsInfo.LeadsUserId)
                {
                    // This is written onto the stored lead before HttpUpdateLeads reads the chat
                    // item. It is kept even if the call returns failure.
                    modChatItem.TencentTGInfo.LeadsInfo.LeadsUserId = info.LeadsUserId;
                    var result = EllaTec.Codes.Dal.DaoTencentAdvert.HttpUpdateLeads(modChatItem, modSiteItem);
                    ret = result.Item1;
                    msg = result.Item2;
                }
            }
            catch (LrException ex)
            {
                ret = false;
                ErrorLog.AddLog("Leads_Quick_ReplayFunc.Catch:" + ex.Message);
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                // ret is not reset here; it can only have been set true by the final assignment
                // from the update result.
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "Leads_Quick_ReplayFunc");
            }

            json.Add("ret", ret);
            json.Add("msg", msg);
            if (ret)
            {
                LrCommonHelper.VerifyChat(chatGuid, out modChat);
                json.Add("data", JObject.FromObject(modChat.TencentTGInfo.LeadsInfo));
            }
            string returnJsonStr = JsonConvert.SerializeObject(json, Newtonsoft.Json.Formatting.None);
            // This reports to updataLeadsInfoToQuick, a different page function from the one the
            // status update uses.
            browser.ExecuteJavascript("updataLeadsInfoToQuick(" + returnJsonStr + ", \"1\")");
        }

        #endregion

        #region 页面初始化设置存储值

        //聊天页面绑定快捷回复
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Chat_BindQuickReplay(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Without a site id argument the handler returns before the try block and does
            // nothing.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            string siteId = e.Arguments[0].StringValue;
            try
            {
                // The binding runs on a background task so the browser callback thread is not
                // blocked; exceptions thrown inside the task are not caught by this try block.
                // worker stands nowhere: Task.Factory.StartNew(() => Chat_BindQuickReplayOperate(siteId));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Chat_BindQuickReplay");
            }
        }

        #endregion
    }
}
