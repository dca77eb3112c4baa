/*
 * Implements the quick-reply commands the embedded page calls, in three groups: searching,
 * recording and logging. AppendQuickReplyIn runs a search for a key and returns the matches as
 * JSON. FinAppendQuickReply takes the page's result back, hands it to AppendQuickReply and then
 * calls a page JavaScript function. AppendQuickReply builds a chat entry for the current session,
 * saves statistics and syncs WeChat codes and media uploads. It may call itself again when the
 * only match is a related question. The other methods log quick-reply use, report handle objects
 * by parent id, and read or save the default quick-reply setting, mostly through sender cast to
 * frmMain.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Net.HtmlUI;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using System.Web;
using EllaTec.Codes.DingZhi.LORRARIA;
using Newtonsoft.Json;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 异步快捷回复命令
    /// </summary>
    public partial class CefAsyncQuick : JSObject
    {
        /// <summary>
        /// 快捷回复入口参数
        /// </summary>
        /// <param name="item"></param>
        public string AppendQuickReplyIn(ModSwtQuickItem item)
        {
            // The result starts as failed; when SeachKey is empty or OP is not positive only
            // {"success":false} is returned, without data, seachKey or op.
            JObject jo = new JObject();
            jo["success"] = false;
            if (!string.IsNullOrEmpty(item.SeachKey) && item.OP > 0)
            {
                JArray datalist = new JArray();
                TaskQuickReply taskSync = new TaskQuickReply(item, false);
                // Matches are fetched only when LoadModSwtQuickItem returns true; otherwise data
                // stays an empty array and success stays false.
                if (taskSync != null && taskSync.LoadModSwtQuickItem())
                {
                    if (item.From == (int)EnumTalkFrom.QQKuang)
                    {
                        // For the QQKuang source the group number is appended to the key, so key
                        // "price" with group 123 becomes "price,123", and the returned seachKey
                        // echoes that changed key.
                        item.SeachKey = item.SeachKey + "," + item.QQGroupNo;
                    }
                    datalist = taskSync.GetTaskQuickReplyDataList(item.SeachKey, item.ParentId);
                    jo["success"] = true;
                }
                #region 处理返回信息
                jo["data"] = datalist;
                jo["seachKey"] = item.SeachKey;
                jo["op"] = item.OP;
                #endregion
            }
            return jo.ToString();
        }

        /// <summary>
        /// 查询添加快捷栏完成
        /// </summary>
        /// <param name="quickData"></param>
        /// <param name="sender"></param>
        public void FinAppendQuickReply(string quickData, object sender)
        {
            LogUtil.AppendLogAsyncFormat("FinAppendQuickReply,SeachKey:{0}", quickData);
            // The page result is parsed back into an item; JToken.Parse throws on malformed JSON.
            JToken obj = JToken.Parse(quickData);
            ModSwtQuickItem item = ModSwtQuickItem.LoadFromObject(obj);
            frmMain fmain = sender as frmMain;
            // Nothing happens unless sender is frmMain, the item could be loaded and OP is
            // positive.
            if (fmain != null && item != null && item.OP > 0)
            {
                // The chat entry and statistics are recorded before the page callback runs.
                AppendQuickReply(item, sender);
                string strcallback = "";
                // Reference maps to quickInfoOfQ and send maps to sendByChick; any other OP leaves
                // the callback name unset.
                switch ((EnumQuickOP)item.OP)
                {
                    case EnumQuickOP.引用快捷回复:
                        strcallback = "hbdeskContral.quickInfoOfQ";
                        break;
                    case EnumQuickOP.发送快捷回复:
                        strcallback = "hbdesk.sendByChick";
                        break;
                }
                // The page receives the original quickData text, not the item as changed by
                // AppendQuickReply.
                fmain.webCtrlMain.ExecuteJavascriptAsync(strcallback, quickData);
            }
        }

        private void AppendQuickReply(ModSwtQuickItem item, object sender)
        {
            frmMain fmain = sender as frmMain;
            if (fmain == null || item == null)
            {
                return;
            }
            // A zero ParentId falls back to ParentIdNew, which is then cleared, so ParentId 0 with
            // ParentIdNew 5 becomes ParentId 5 with ParentIdNew 0 before any recursive call.
            if (item.ParentId == 0)
            {
                item.ParentId = item.ParentIdNew;
            }
            LogUtil.AppendLogFormat("item.ParentId:{0},item..ParentIdNew:{1}", item.ParentId, item.ParentIdNew);
            item.ParentIdNew = 0;
            // Defaults describe a waiting-for-match entry from the other side; the switch below
            // overrides art, colour and ComeFrom for three ops, and any other OP keeps these
            // defaults.
            ModSwtChatListItem mitem = new ModSwtChatListItem();
            mitem.Content = "等待匹配快捷回复";
            mitem.Art = (int)EnumChatArt.qcMatch;
            mitem.BackColor = "#FF1493";
            item.ComeFrom = (int)EnumSwtQuickComeFrom.对方发起;

            switch ((EnumQuickOP)item.OP)
            {
                case EnumQuickOP.引用快捷回复:
                    mitem.Art = (int)EnumChatArt.qcRef;
                    mitem.BackColor = "#FFD700";
                    item.ComeFrom = (int)EnumSwtQuickComeFrom.自己发起;
                    break;
                case EnumQuickOP.发送快捷回复:
                    mitem.Art = (int)EnumChatArt.qcSend;
                    mitem.BackColor = "#B22222";
                    item.ComeFrom = (int)EnumSwtQuickComeFrom.自己发起;
                    break;
                case EnumQuickOP.快捷回复发送新消息:
                    mitem.Art = (int)EnumChatArt.qcOtherNewMsg;
                    mitem.BackColor = "#008B00";
                    item.ComeFrom = (int)EnumSwtQuickComeFrom.对方发起;
                    break;
            }
            //查询数据填充
            TaskQuickReply taskSync = new TaskQuickReply(item, false);
            // Unlike AppendQuickReplyIn, the search here runs without calling LoadModSwtQuickItem
            // first.
            JArray datalist = taskSync.GetTaskQuickReplyDataList(item.SeachKey, item.ParentId);

            //添加时间记录
            string msgtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            // The same minute-precision time is used for the entry, the auto-send CData and the
            // session's "Ongoing" record.
            mitem.CurTime = msgtime;
            //添加联系人信息
            if (item.From == (int)EnumTalkFrom.内容识别)
            {
                // Only content-recognition items look up the chat by session id to check
                // auto-send.
                ModChatItem fromChatItem = fmain.GetModChatItemByChatKey(item.SessionId);
                if (fromChatItem != null)
                {
                    //获取聊天项时处理
                    if (fromChatItem.IsAutoSend(fmain.TalkAutoSendToVisitor))
                    {
                        int op = item.OP;
                        // When the chat auto-sends, the entry data is built from the item's sent
                        // content, index, TCData, time and colour.
                        mitem.CData = new JArray() { mitem.Art, item.SendedContent, item.Index, item.Index, item.TCData, msgtime, mitem.BackColor };

                        // A reference op is turned into a send op here, so everything below,
                        // including the saved logs, sees it as a send.
                        if (op == (int)EnumQuickOP.引用快捷回复)
                        {
                            item.OP = (int)EnumQuickOP.发送快捷回复;
                        }
                    }
                }
            }

            //字符轮循处理
            if (datalist.Count == 1)
            {
                // With exactly one match, a related-question row replaces this pass. For example,
                // a row with Index 42 sets ParentId to 42 and OP to send-new-message, and the
                // method runs again. The return then skips the statistics and session records for
                // this pass.
                JObject json =  BelnoRix.GetFirstJObject(datalist);
                if (json != null)
                {
                    int mop = JsonEntityUtil.GetObjectInt(json, "OP");
                    //关联问题处理,会添加记录
                    if (mop == (int)EnumQuickOP.引用问题快捷回复)
                    {
                        item.SendedContent = JsonEntityUtil.GetObjectString(json, "SendedContent");
                        item.ParentId = JsonEntityUtil.GetObjectInt(json, "Index");
                        item.OP = (int)EnumQuickOP.快捷回复发送新消息;
                        AppendQuickReply(item, sender);
                        return;
                    }
                }
            }

            //增加关联消息,主要用于引用和发送
            item.MsgIds = taskSync.GetTaskQuickReplyMatchIds(datalist);

            //记录添加快捷统计
            item.ResultCount = datalist.Count;
            // Both statistics calls see ResultCount equal to the number of matches and MsgIds
            // taken from those matches.
            taskSync.AppendQuickSource(item);
            taskSync.SaveQuickLogInfo(item);
            // Tag and ResultCount are set before AsCData builds the entry data shown in the chat.
            item.Tag = datalist.Count;
            mitem.CData = item.AsCData();
            //固定位置,回复内容为检测模式下显示的信息
            mitem.ReSendContent = JsonEntityUtil.GetObjectString(item.LastSwtTalk, "Resend");
            fmain.AppendMyChatMsg(item.GetSessionHandle(), item.GetSessionId(), mitem);

            //记录时间
            string skey = "Ongoing" + item.SessionId;
            // The key joins "Ongoing" and the session id, so session "abc" stores its time under
            // "Ongoingabc".
            taskSync.SetSessionString(skey, msgtime);
            // Each match row is checked for two optional features, each switched on by a frmMain
            // flag.
            foreach (JObject dobj in datalist)
            {
                //快捷回复中识别出来的微信号,访客档案管理中更新微信号
                if (fmain.SwtSynchWeChatCode)
                {
                    string wxcode = JsonEntityUtil.GetObjectString(dobj, "WeChatCode");
                    if (!string.IsNullOrEmpty(wxcode))
                    {
                        ModSwtVisitorInfo vInfo = ModSwtVisitorInfo.GetByItem(item);
                        // The visitor archive is updated and reloaded only when a visitor record
                        // exists and does not already hold this WeChat code.
                        if (vInfo != null && !vInfo.HasContainsUserInfo(wxcode))
                        {
                            vInfo.UserInfo = wxcode;
                            fmain.SwtVisitorArchivesListManager.Update(vInfo);
                            fmain.SwtVisitorArchivesListManager.ReloadConfig();
                        }
                    }
                }
                //文件快捷回复媒体上传
                if (fmain.UploadMultimediaTaoBao)
                {
                    int mediaType = BelnoRix.ToInt(dobj["MediaType"]);
                    // Only file or image rows with a positive media id are uploaded.
                    if (mediaType == (int)EnumMediaType.文件 || mediaType == (int)EnumMediaType.图片)
                    {
                        int mediaId = BelnoRix.ToInt(dobj["MediaId"]);
                        if (mediaId > 0)
                        {
                            fmain.UploadTheMultimediaToTaoBao(mediaId, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 快捷回复处理结束
        /// </summary>
        /// <param name="parentId">关联信息ID</param>
        /// <param name="sender"></param>
        /// <returns></returns>
        public string FinQuickReply(int parentId, object sender)
        {
            frmMain fmain = sender as frmMain;
            JObject json = new JObject();
            try
            {
                // A positive parentId fetches the handle object, and success ends true whether or
                // not that object is empty; zero or negative ids report failure.
                if (parentId > 0)
                {
                    json = fmain.GetQuickReplyHandleObject(parentId);
                    if (BelnoRix.IsJsonEmpty(json))
                    {
                        json["success"] = true;
                    }
                    json["success"] = true;
                }
                else
                {
                    json["success"] = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null sender, is caught, and the message is returned
                // and written to the error log.
                json["success"] = false;
                json["msg"] = ex.ToString();
                this.WriteError(ex.ToString(), "FinQuickReply");
            }
            // The id is added in every path, so the page can match the reply to its request.
            json["id"] = parentId;
            return json.ToString();
        }


        /// <summary>
        /// 记录快捷回复日志
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sender"></param>
        public void TakeQuickLogInfo(ModSwtQuickItem item, object sender)
        {
            if (item != null)
            {
                // Each logged use counts as one result.
                item.ResultCount = 1;
                TaskQuickReply taskSync = new TaskQuickReply(item, false);
                // An existing log entry is saved when the item loads; otherwise a new log entry is
                // appended.
                if (taskSync != null && taskSync.LoadModSwtQuickItem())
                {
                    taskSync.SaveQuickLogInfo(item);
                }
                else
                {
                    taskSync.AppendQuickLogInfo(item);
                }
                // A reference op records only its source and stops here.
                if (item.OP == (int)EnumQuickOP.引用快捷回复)
                {
                    taskSync.AppendQuickSource(item);
                    return;
                }
                if (item.OP == (int)EnumQuickOP.发送快捷回复)
                {
                    ModWebChatItem mitem = new ModWebChatItem();
                    mitem.info = item.SendedContent;
                    mitem.sessionhandle = item.GetSessionHandle();
                    mitem.sessionid = item.GetSessionId();
                    mitem.ArtType = (int)EnumChatArt.qcSend;
                    mitem.FormBackColor = "#B22222";
                    mitem.msgid = item.MsgId;
                    // The reply id falls back to the message id, so RId 0 with MsgId 7 gives
                    // msgrid 7.
                    mitem.msgrid = item.RId > 0 ? item.RId : item.MsgId;

                    // When the reply carries image content, the message is pushed to the page's
                    // MQTTManager.DealChatMessge.
                    if (!string.IsNullOrEmpty(item.SendContentImg))
                    {
                        frmMain fmain = sender as frmMain;
                        fmain.ExecuteJavascript("MQTTManager.DealChatMessge", mitem.GetMsgInfoOfThreadActionStr(item.GetIconString()));
                    }

                    if (item.SendMediaType == (int)EnumMediaType.文件 && !string.IsNullOrEmpty(item.MediaTempPath))
                    {
                        // A file with a temp path also gets a Taobao-format system message, but
                        // only for an unknown business source with image content set.
                        if (item.BusinessFrom == (int)EnumBusinessFrom.Unknown && item.OP == (int)EnumQuickOP.发送快捷回复 && item.SendMediaType > 0 && !string.IsNullOrEmpty(item.SendContentImg))
                        {
                            item.MediaName = VisitorTagUtil.GetTaoBaoTagTitle(item.MediaName);
                            string sendstr = ModSwtSendMsgInfo.AsStrMediaOfTaobaoToPC(item);
                            //添加系统消息
                            frmMain fmain = sender as frmMain;
                            fmain.ExecuteJavascript("MQTTManager.DealChatMessge", mitem.GetMsgInfoOfThreadActionStr(sendstr));
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 快捷回复发送成功
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fmain"></param>
        public void FinQuickReplyResultCount(ModSwtQuickItem item, frmMain fmain)
        {
            // Statistics are recorded only when at least one result was counted.
            if (item != null && item.ResultCount > 0)
            {
                //记录快捷回复统计
                TaskQuickReply taskSync = new TaskQuickReply(item, false);
                taskSync.AppendQuickLogInfo(item);
                taskSync.AppendQuickSource(item);
                if (item.OP == (int)EnumQuickOP.发送快捷回复)
                {
                    // Send replies with a parent id are passed to AddQuickReplyHandleObject;
                    // FinQuickReply reads handle objects by parent id through
                    // GetQuickReplyHandleObject.
                    if (item.ParentId > 0)
                    {
                        fmain.AddQuickReplyHandleObject(item);
                    }
                }
            }
        }


        /// <summary>
        /// 刷新回复菜单列表
        /// </summary>
        /// <param name="sessionhandle"></param>
        /// <param name="visitType"></param>
        /// <param name="sender"></param>
        public void ReloadReplyMenu(string sessionhandle, int visitType, object sender)
        {
            frmMain fmain = sender as frmMain;
            // Only a development log line is written; the menu itself is not changed here.
            this.WriteDevLogAsyncFormat("ReloadReplyMenu,sessionhandle:{0},visitType:{1}", sessionhandle, visitType);
        }

        /// <summary>
        /// 切换收发表情
        /// </summary>
        /// <param name="typeInfo"></param>
        /// <param name="sender"></param>
        public void ToogleShowFace(string typeInfo, object sender)
        {
            frmMain fmain = sender as frmMain;
            // The setting is written to the QuickReplyOtherSetting node only when the
            // configuration could be read.
            ModSystemSettingInfo configInfo = InitUtil.readConfigToSetting();
            if (configInfo != null)
            {
                configInfo.Others_Default_QuickReplayInfo = typeInfo;
                AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.QuickReplyOtherSetting);
            }
        }

        /// <summary>
        /// 查询快捷回复(自动回复、访客信息查询)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sender"></param>
        /// <returns></returns>
        public string GetQuickReplyStr(ModSwtQuickItem item, object sender)
        {
            frmMain fmain = sender as frmMain;
            // The item is matched against the grab-key quick replies, and only the MediaInfo text
            // of the match is returned.
            JObject todo = fmain.GetModQuickReplyToDoByGrabQuickKeyMarch(item);
            return JsonEntityUtil.GetObjectString(todo, "MediaInfo");
        }

        /// <summary>
        /// 获取快捷回复选择集合
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public int GetQuickReplyChoices(object sender)
        {
            // The same value 1 is returned whatever the sender.
            return 1;
        }

        /// <summary>
        /// 获取快捷回复选择集合
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public string GetQuickReplySendTypeHtmlList(object sender)
        {
            frmMain fmain = sender as frmMain;

            // Returns the Others_Default_QuickReplayInfo setting, the same field ToogleShowFace
            // writes.
            return InitUtil.readConfigToSetting().Others_Default_QuickReplayInfo;
        }
    }
}
