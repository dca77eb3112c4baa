/*
 * Keeps a supplier user's chat records in sync by polling a server and by pushing message batches
 * into an embedded page. The polling loop runs until SwpqVZpKy0 turns false. Each pass asks
 * TransferHttpUtil for new messages for SiteId and UserID and builds a JSON entry for each chat
 * found in the application chat list. addTextContents turns an array of chat items into one
 * "addText" command per item and runs it in the page through ExecuteJavaScript.
 * Debug_ChatWordsItemOperation forwards to ChatWordsItemOperation only when SystemPara.IsDebug is
 * on.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.DingZhi.DRAVONIA;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// sop开语v21八期收录供应商工具池交流列表项类[存储各用户的登录、连接等信息]
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        #region 文件

        /// <summary>
        /// 轮询同步站点的聊天记录
        /// 目前轮询的原因：
        /// 因为涉及到一对多，一对少，少对少的关系，推过来的消息客户端可能接受不到或者接受出错
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PollingSyncSiteChatRecord()
        {
            // The outer try handles anything that leaves the loop. An error inside one poll is
            // caught further in and does not end polling.
            try
            {
                // The http object is created on the first pass only. Because it is still null
                // then, the first pass skips the sleep and every later pass waits.
                wwHttp http = null;
                xEdqB0JyY6 = DateTime.Now;
                while (true)
                {
                    //当为假的时候，退出
                    if (!SwpqVZpKy0)
                    {
                        // Apart from an exception, this return is the only way out of the loop.
                        return;
                    }
                    if (http == null)
                    {
                        http = new wwHttp();
                        http.Timeout = 2;
                        http.KeepAlive = false;
                    }
                    else
                    {
                        // The wait of D8mqsZ4yCB also runs after a skipped pass, so waiting for
                        // missing ids or for the first chat-list load does not spin.
                        Thread.Sleep(D8mqsZ4yCB);
                    }
                    if (string.IsNullOrEmpty(SiteId) || string.IsNullOrEmpty(UserID) || string.IsNullOrEmpty(SN) || M_IsFirstInitChatListIng)
                        continue;
                    try
                    {
                        // The request needs SiteId and UserID, so the check above guards it. SN
                        // must also be set, and no first chat-list load may be running.
                        var m_syncMsg = TransferHttpUtil.HttpInvoke_SwtClientSyncMsg(SiteId, UserID);
                        if (m_syncMsg != null && m_syncMsg.data != null && m_syncMsg.data.currentaccountdatalist != null && m_syncMsg.data.currentaccountdatalist.Count() > 0)
                        {
                            bool isShock = false;
                            foreach (ChatDataItem t_chatdata in m_syncMsg.data.currentaccountdatalist)
                            {
                                // Chats are matched by comparing the string form of Cid with the
                                // server's cid. Messages for chats not in the list are skipped.
                                var m_chatitem = EllaTec.Codes.Pool.AsApplication.ChatList.GetItem(x => x.Cid.ToString() == t_chatdata.cid);
                                if (m_chatitem == null) continue;
                                if (m_chatitem.ImSiteTourisIsCommunication < 10) isShock = true;

                                JObject notify_content_json = new JObject();
                                notify_content_json.Add("LinkMan", t_chatdata.cid);
                                notify_content_json.Add("SiteId", SiteId);
                                JArray temp_array = new JArray();
                                for (int i = 0; i < t_chatdata.robotmsgs.Length; i++)
                                {
                                    var m_robotmsg = t_chatdata.robotmsgs[i];
                                    temp_array.Add((((m_robotmsg.From == null || m_robotmsg.From == "") ? "" : (System.Net.WebUtility.HtmlEncode(m_robotmsg.From.ToString()) + "&nbsp;&nbsp;")) + m_robotmsg.Time + "<br> <span style='color:" + ((m_robotmsg.Type == 1 || m_robotmsg.Type == 0) ? "red" : "green") + "'>" + m_robotmsg.msg.TrimEnd('\u0006').TrimEnd('\r').TrimEnd('\n') + "</span>"));
                                }
                                notify_content_json["Msgs"] = temp_array;
                                notify_content_json["Account"] = "";
                                // EllatecWatcherUtil.Notify stands nowhere: EllatecWatcherUtil.Notify(EllatecWatcherUtil.NotifyType.NewMsg, notify_content_json);
                            }
                            // SytOperationTipUtil stands nowhere: if (isShock) SytOperationTipUtil.ChatRecordMessageShock();
                        }
                    }
                    catch (Exception e3)
                    {
                        // The error is logged and the loop goes on to the next pass.
                        ErrorLog.AddErrorLog(e3, "");
                    }
                }
            }
            catch (Exception e2)
            {
                // An exception whose message equals this literal ends the loop without a log
                // entry. Any other exception is logged with the site and user.
                if (e2.Message != "用户手动释放过！")
                {
                    ErrorLog.AddErrorLog(e2, string.Format("供应商(站点:{0},用户:{1})轮询获取聊天记录跳出异常：{2}", SiteId, UserID, e2.Message));
                }
            }

        }
        #endregion

        /// <summary>
        /// Each item is handled inside its own try, so one bad item is logged and the remaining
        /// items are still sent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void addTextContents(EllaTec.Codes.DingZhi.DRAVONIA.ChatDataItem[] arrMsgs)
        {
            //增加到聊天内容
            for (int i = 0; i < arrMsgs.Length; i++)
            {
                try
                {
                    var m_cItem = arrMsgs[i];
                    // When no chat matches, the item is still sent, just without notifyotherchat
                    // and Do_LinkManNick.
                    var m_chatitem = EllaTec.Codes.Pool.AsApplication.ChatList.GetItem(x => x.Cid.ToString() == m_cItem.cid);

                    JObject messageSendAssemblyObj = new JObject();
                    messageSendAssemblyObj.Add("type", "addText");

                    JObject contentJsonObj = new JObject();
                    contentJsonObj.Add("CurrentChatID", ID);
                    contentJsonObj.Add("LinkMan", m_cItem.cid);
                    contentJsonObj.Add("LinkManMessageList", new JArray());
                    contentJsonObj.Add("LinkManMessageListClearFlag", true);

                    contentJsonObj.Add("Plugin__WXCall__VoiceUrl", "");

                    if (m_chatitem != null)
                    {
                        // This is true only for the first array element, and only when its
                        // ImSiteTourisIsCommunication is below 10. With three matching items below
                        // 10, only index 0 gets true.
                        contentJsonObj.Add("notifyotherchat", (m_chatitem.ImSiteTourisIsCommunication < 10 && i == 0));
                        contentJsonObj.Add("Do_LinkManNick", m_chatitem.VisitorName);
                        // ModChatItem.IMIcon stands nowhere: contentJsonObj.Add("IMIcon", m_chatitem.IMIcon);
                    }


                    JArray m_contentArr = new JArray();
                    for (int j = 0; j < arrMsgs[i].robotmsgs.Length; j++)
                    {
                        JObject t_contentjson = new JObject();
                        // Messages go out raw here, with no HTML encoding, colouring or trimming
                        // as in the polling loop.
                        t_contentjson.Add("type", arrMsgs[i].robotmsgs[j].Type);
                        t_contentjson.Add("text", arrMsgs[i].robotmsgs[j].msg);
                        t_contentjson.Add("createDatetime", arrMsgs[i].robotmsgs[j].Time);
                        m_contentArr.Add(t_contentjson);
                    }

                    contentJsonObj.Add("MessageAllList", m_contentArr);
                    contentJsonObj.Add("CR__CreateNumber", arrMsgs[i].CR_CreateNumber);
                    messageSendAssemblyObj.Add("contentjson", contentJsonObj);



                    // Formatting.None serialises the object on one line, so the script reads as
                    // AgentDockingHtmlTools.Script_sv7SendAppendObject({"type":"addText",...}).
                    ExecuteJavaScript(string.Format("AgentDockingHtmlTools.{0}","Script_sv7SendAppendObject" + "(" + messageSendAssemblyObj.ToString(Newtonsoft.Json.Formatting.None) + ")")/* DefenseInjectionType stands nowhere: , DefenseInjectionType.窗口操作 */);
                }
                catch (Exception e2)
                {
                    ErrorLog.AddErrorLog(e2);
                }
            }
        }

        #region Debug
        /// <summary>
        /// Debug调试模式下执行聊天词项操作
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Debug_ChatWordsItemOperation(string sessionid, int kind, string text, int id, DateTime time, bool isneed_refreshjs)
        {
            var t = false;
            // When IsDebug is false, the method does nothing.
            t = SystemPara.IsDebug;
            if (t) //只有开启debug调模式有用
            {
                // The arguments are passed on unchanged.
                this.ChatWordsItemOperation(sessionid, kind, text, id, time, isneed_refreshjs);
            }
        }
        #endregion
    }
}
