using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

using System.Threading.Tasks;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Threading;
using System.Data.SQLite;
using Dapper;
using System.Diagnostics;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 提供给Js调用的方法
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
        #region SWT操作

        #region 关闭会话
        /// <summary>
        /// 关闭回话
        /// </summary>
        private void CloseChat41(string chatID, string swtID)
        {
            var joResult = new JObject();
            //是否执行关闭
            var isExcuteClose = false;
            string resultErrorInfo = string.Empty;
            try
            {
                ModChatItem modChatItem;
                // VerifyChat supplies modChatItem. If it throws an LrException, that message goes
                // back to the page unchanged.
                LrCommonHelper.VerifyChat(chatID, out modChatItem);
                // The sync item is the chat's seat (site AppID, seat AppUserId; swtID names the
                // seat the page views). A null item or one whose sign-in did not succeed
                // (SwtLoginResult.IsResultOK) means no site is logged in, and the caller gets
                // LrErrorMsg.NoSite.
                var modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(modChatItem.AppID, modChatItem.AppUserId, swtID);
                // ModSwtSetting.CurrentUserName stands nowhere: string.IsNullOrEmpty(modSwtPoolSyncItem.SwtSettingInfo.CurrentUserName))
                if (modSwtPoolSyncItem == null ||
                    !modSwtPoolSyncItem.SwtLoginResult.IsResultOK)
                    throw new LrException(LrErrorMsg.NoSite);
                // Up to 5 attempts, 100 ms apart, so a failing server delays this call by about
                // half a second. resultErrorInfo keeps the error from the last attempt only.
                for (var tryCount = 0; tryCount < 5; tryCount++)
                {
                    // While the chat state is OoChating, the server knows the chat by chatID plus
                    // the first three characters of the Swt ID; GetSwtID stands nowhere, so chatID
                    // is sent in every state.
                    // ModChatItem.GetSwtID stands nowhere: var oldChatID = modChatItem.Status == EnumChatState.OoChating
                    //     ? $"{chatID}{modChatItem.GetSwtID().Substring(0, 3)}" : chatID;
                    var oldChatID = chatID;
                    //请求关闭
                    if (DaoSwtServer.CloseChat(modSwtPoolSyncItem, oldChatID, out resultErrorInfo))
                    {
                        // Each platform is told only after the server has accepted the close, and
                        // only once, because the loop breaks right after. Most notices are queued
                        // to the thread pool so this UI-facing call does not wait on them.
                        if (modChatItem.AppType == EnumAppType.BDTG)//百度推广通知
                        {
                            var jo = new JObject();
                            // ModChatItem.GetSwtID stands nowhere: jo.Add("CMD", modChatItem.GetSwtID());
                            jo.Add("ConversationID", chatID);
                            // ModSwtSetting.SwtNoteName stands nowhere: jo.Add("Remark", modSwtPoolSyncItem.SwtSettingInfo.SwtNoteName);
                            jo.Add("AppType", (int)modChatItem.BaiduTuiGuangInfo.SourceType);
                            // ModChatItem.GetConState stands nowhere: jo.Add("ConnectState", (int)modChatItem.GetConState());
                            jo.Add("IsOverlapChat", modChatItem.IsOverlapChat);
                            // ModChatItem.IsAppOverLap stands nowhere: jo.Add("IsAppOverLap", modChatItem.IsAppOverLap());
                            jo.Add("AppID", (int)EnumSwtAppID.BD);
                            ThreadPool.QueueUserWorkItem(DaoBdtgServer.BaiDuTgClose, jo);

                        }
                        else if (modChatItem.AppType == EnumAppType.ByteDanceTG)//抖音推广通知
                        {
                            var preSiteSender = modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSID as string;
                            var preSiteAvatar = modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSAvatarUrl as string;
                            var preSiteNickName = modChatItem.ByteDanceTGInfo.CurrentVisitorRecvCSNickName as string;
                            // When the visitor's last receiver is not real, or no sender was
                            // recorded, the site's own identity from the sync item is used as the
                            // sender.
                            if (!((ModByteDanceTGInfo)modChatItem.ByteDanceTGInfo).CurrentVisitorRecvIsReal || string.IsNullOrEmpty(preSiteSender))
                            {
                                preSiteSender = modSwtPoolSyncItem.ID;
                                if (modSwtPoolSyncItem != null)
                                {
                                    preSiteAvatar = modSwtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName);
                                    preSiteNickName = modSwtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet);

                                    if (string.IsNullOrEmpty(preSiteNickName))
                                    {
                                        preSiteNickName = modSwtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
                                    }
                                }
                                // When settings give no avatar, the site's Swt ID stands in, so
                                // the field is never sent empty from this branch.
                                if (string.IsNullOrEmpty(preSiteAvatar))
                                {
                                    preSiteAvatar = modSwtPoolSyncItem.ID;
                                }
                            }
                            var jo = new JObject();
                            // ModChatItem.GetSwtID stands nowhere: jo.Add("CMD", modChatItem.GetSwtID());
                            // ModByteDanceTGInfo.ConversationID1 stands nowhere: jo.Add("ConversationID1", modChatItem.ByteDanceTGInfo.ConversationID1);
                            // ModByteDanceTGInfo.ConversationID2 stands nowhere: jo.Add("ConversationID2", modChatItem.ByteDanceTGInfo.ConversationID2);
                            jo.Add("PreSiteSender", preSiteSender);
                            jo.Add("PreSiteAvatar", preSiteAvatar);
                            jo.Add("PreSiteNickName", preSiteNickName);
                            // ModChatItem.GetConState stands nowhere: jo.Add("ConnectState", (int)modChatItem.GetConState());
                            jo.Add("AppType", (int)EnumAppType.ByteDanceTG);
                            // ModSwtSetting.SwtNoteName stands nowhere: jo.Add("Remark", modSwtPoolSyncItem.SwtSettingInfo.SwtNoteName);
                            jo.Add("IsOverlapChat", modChatItem.IsOverlapChat);
                            // ModChatItem.IsAppOverLap stands nowhere: jo.Add("IsAppOverLap", modChatItem.IsAppOverLap());
                            jo.Add("AppID", (int)EnumSwtAppID.ZJDBTG);
                            ThreadPool.QueueUserWorkItem(DaoByteDanceServer.ByteLoginOut, jo);
                        }
                        else if (modChatItem.AppType == EnumAppType.SouGouTG)
                        {
                            // Only the Chat_Swt and Chat_SoGouZNZX sources send a notice. Any
                            // other Sogou source type is closed on the chat server only.
                            if (((ModSoGouTGInfo)modChatItem.SoGouTGInfo).SourceType ==
                                    EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                            {
                                var jo = new JObject();
                                // ModChatItem.GetSwtID stands nowhere: jo.Add("CMD", modChatItem.GetSwtID());
                                // ModChatItem.GetSwtID stands nowhere: jo.Add("ConversationID", modChatItem.GetSwtID());
                                jo.Add("AppType", (int)EnumAppType.SouGouTG);
                                // ModSwtSetting.SwtNoteName stands nowhere: jo.Add("Remark", modSwtPoolSyncItem.SwtSettingInfo.SwtNoteName);
                                jo.Add("IsOverlapChat", modChatItem.IsOverlapChat);
                                // ModChatItem.IsAppOverLap stands nowhere: jo.Add("IsAppOverLap", modChatItem.IsAppOverLap());
                                jo.Add("AppID", (int)EnumSwtAppID.SD);
                                ThreadPool.QueueUserWorkItem(DaoSoGouTGServer.RemoveSwtLoginGroup, jo);
                            }
                            else if (((ModSoGouTGInfo)modChatItem.SoGouTGInfo).SourceType ==
                                EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                            {
                                var jo = new JObject();
                                // ModChatItem.GetSwtID stands nowhere: jo.Add("CMD", modChatItem.GetSwtID());
                                // ModChatItem.GetSwtID stands nowhere: jo.Add("ConversationID", modChatItem.GetSwtID());
                                // ModSoGouTGInfo.GetVistUnionID stands nowhere: jo.Add("VisitUniqueID", modChatItem.SoGouTGInfo.GetVistUnionID());
                                jo.Add("AppID", (int)EnumSwtAppID.SD);
                                jo.Add("AppType", (int)EnumAppType.SouGouTG);
                                // ModSwtSetting.SwtNoteName stands nowhere: jo.Add("Remark", modSwtPoolSyncItem.SwtSettingInfo.SwtNoteName);
                                jo.Add("IsOverlapChat", modChatItem.IsOverlapChat);
                                // ModChatItem.IsAppOverLap stands nowhere: jo.Add("IsAppOverLap", modChatItem.IsAppOverLap());
                                ThreadPool.QueueUserWorkItem(DaoSoGouTGServer.LoginOutZNZX, jo);
                            }
                        }
                        else if (modChatItem.AppType == EnumAppType.ALiOcpcTG)
                        {
                            if (((ModShenMaTGInfo)modChatItem.ShenMaTGInfo).SourceType ==
                                    EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                            {
                                var shenMaMsg = new ShenMaTGMsg();
                                // ModChatItem.GetSwtID stands nowhere: shenMaMsg.ChatID = modChatItem.GetSwtID();
                                // ShenMaTGMsg.SiteID stands nowhere: shenMaMsg.SiteID = modSwtPoolSyncItem.ID;
                                // ShenMaTGMsg.Receiver stands nowhere: shenMaMsg.Receiver = modChatItem.AppUserId;
                                // ShenMaTGMsg.DialogID stands nowhere: shenMaMsg.DialogID = chatID;
                                // ShenMaTGMsg.Title stands nowhere: shenMaMsg.Title = ((ModShenMaTGInfo)modChatItem.ShenMaTGInfo).Title;
                                // ShenMaTGMsg.Url stands nowhere: shenMaMsg.Url = ((ModShenMaTGInfo)modChatItem.ShenMaTGInfo).Url;
                                // EnumReceiveCmd stands nowhere: shenMaMsg.Cmd = EnumReceiveCmd.SITE_LOGIN_OUT;
                                ThreadPool.QueueUserWorkItem(DaoShenMaTGServer.ChatForceStop, shenMaMsg);
                            }
                        }
                        else if (modChatItem.AppType == EnumAppType.TG360)
                        {
                            // ModChatItem.IsYSS stands nowhere: if (modChatItem.IsYSS)
                            // {
                                //获取渠道源
                                // var quDaoSSID = modChatItem.TG360Info.QuDaoSid;
                                // Resolving the channel source is best-effort. Any exception
                                // leaves quDaoSSID as it was, which may be null, and the close
                                // notice is still sent.
                                // try
                                // {
                                    // Sources are tried in order: the stored QuDaoSSID, then the
                                    // stored JSON list, then values parsed from the visitor's talk
                                    // explanation. An empty list serialized as "[]" counts as
                                    // missing.
                                    // if (string.IsNullOrEmpty(quDaoSSID))
                                    // {
                                        // var quDaoSSIDJson = modChatItem.TG360Info.QuDaoSidList;
                                        // if (string.IsNullOrEmpty(quDaoSSIDJson) || quDaoSSIDJson == "[]")
                                        // {
                                            // var talkExplain = modChatItem.VisInfo.TalkExplain;
                                            // if (!string.IsNullOrEmpty(talkExplain))
                                            // {
                                                // talkExplain = talkExplain.Trim();
                                            // }
                                            // if (!string.IsNullOrEmpty(talkExplain))
                                            // {
                                                // var valuesFromExplain = Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(talkExplain);
                                                // if (valuesFromExplain != null && valuesFromExplain.Count > 0)
                                                // {
                                                    // quDaoSSIDJson = JsonConvert.SerializeObject(valuesFromExplain);
                                                // }
                                            // }
                                        // }
                                        // if (!string.IsNullOrEmpty(quDaoSSIDJson) && quDaoSSIDJson != "[]")
                                        // {
                                            // var quDaoSSIDValues = JsonConvert.DeserializeObject<List<string>>(quDaoSSIDJson);
                                            // if (quDaoSSIDValues != null && quDaoSSIDValues.Count > 0)
                                            // {
                                                // The last entry of the list is taken. For example,
                                                // ["a","b"] gives "b".
                                                // quDaoSSID = quDaoSSIDValues[quDaoSSIDValues.Count - 1];
                                            // }
                                        // }
                                    // }
                                // }
                                // catch { }

                                // var joParam = new JObject();
                                // joParam.Add("UserID", modChatItem.AppUserId);
                                // joParam.Add("ConversationID", modChatItem.SessionID);
                                // joParam.Add("QD", quDaoSSID);
                                // joParam.Add("VisitorName", modChatItem.SwtVisitorInfo.CName);
                                // joParam.Add("AppID", (int)EnumSwtAppID.C360);
                                // joParam.Add("MsgMark", modChatItem.GetTalkID());
                                // This captures modSwtPoolSyncItem and joParam and runs on a task,
                                // so the caller never waits on the 360 server.
                                // new TaskFactory().StartNew(() =>
                                    // Dao360TGServerPlus.ZnzxClientClose(modSwtPoolSyncItem, joParam["ConversationID"].ToString(), joParam));
                            // }
                            // else
                            {
                                if (modChatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
                                {
                                    var jo = new JObject();
                                    // ModChatItem.GetSwtID stands nowhere: jo.Add("CMD", modChatItem.GetSwtID());
                                    // ModChatItem.GetSwtID stands nowhere: jo.Add("ConversationID", modChatItem.GetSwtID());
                                    jo.Add("AppID", (int)EnumSwtAppID.C360);
                                    jo.Add("AppType", (int)EnumAppType.TG360);
                                    // ModSwtSetting.SwtNoteName stands nowhere: jo.Add("Remark", modSwtPoolSyncItem.SwtSettingInfo.SwtNoteName);
                                    jo.Add("IsOverlapChat", modChatItem.IsOverlapChat);
                                    // ModChatItem.IsAppOverLap stands nowhere: jo.Add("IsAppOverLap", modChatItem.IsAppOverLap());
                                    ThreadPool.QueueUserWorkItem(Dao360TGServer.RemoveSwtLoginGroup, jo);
                                }
                            }
                        }
                        else if (modChatItem.AppType == EnumAppType.QQAdvert)//QQ推广
                        {
                            // The QQ and Bilibili assistant closes run synchronously on this
                            // thread, after BackStageReply, so a slow platform call holds up the
                            // UI update below.
                            if ((modChatItem.TencentTGInfo as ModTencentTGInfo).SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                            {
                                // BackStageReply stands nowhere: BackStageReply(modChatItem, false);
                                // DaoQQTGServer stands nowhere: DaoQQTGServer.LoginOutZNZX(modSwtPoolSyncItem, modChatItem.AppUserId, modChatItem.SessionID, (modChatItem.TencentTGInfo as ModTencentTGInfo).Sign, (modChatItem.TencentTGInfo as ModTencentTGInfo).SymName, EnumSwtAppID.QQ);
                            }
                        }
                        else if (modChatItem.AppType == EnumAppType.QQKF)
                        {
                            // ClosePrivatekeFromNormal stands nowhere: ClosePrivatekeFromNormal(modChatItem);
                        }
                        else if (modChatItem.AppType == EnumAppType.Bilibili)//bilibili推广
                        {
                            if ((modChatItem.BilibiliTGInfo as ModBilibiliTGInfo).SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
                            {
                                // BackStageReply stands nowhere: BackStageReply(modChatItem, false);
                                // DaoBilibiliServer stands nowhere: DaoBilibiliServer.LoginOutZNZX(modSwtPoolSyncItem, modChatItem.AppUserId, modChatItem.SessionID, (modChatItem.BilibiliTGInfo as ModBilibiliTGInfo).Sign, (modChatItem.BilibiliTGInfo as ModBilibiliTGInfo).SymName, EnumSwtAppID.Bilibili);
                            }
                        }
                        // The flag is set only after a successful server close. Every exception
                        // path leaves it false, and the page is then told about the failure.
                        isExcuteClose = true;
                        break;
                    }
                    Thread.Sleep(100);
                }
            } catch (LrException exc) { resultErrorInfo = exc.Message; }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "OperateChat.Close");
                resultErrorInfo = LrErrorMsg.Error;
            }
            // On success no result is sent to HandleCloseChat. Only the chat list is updated here,
            // and only when the page is not in the MyChat view.
            if (isExcuteClose)
            {
                if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.MyChat)
                {
                    // chatID is placed inside single quotes in the script, so it must not contain
                    // a quote character.
                    _parentForm.ExecuteJavascript("RemoveChatItem('" + chatID + "')", "chatList");
                    //关闭的是当前会话
                    if (chatID == AsApplication.CurrentChatInfo.SessionID)
                    {
                        AsApplication.CurrentChatInfo.SessionID = "";
                        AsApplication.CurrentChatInfo.SiteID = "";
                        AsApplication.CurrentChatInfo.SelectedIndex = -1;
                        Trace.WriteLine(string.Concat("CloseChat:", chatID));
                    }
                }
                return;
            }
            // Reached only on failure, so Result is always false here and ErrorMsg holds the last
            // error.
            joResult.Add("Result", isExcuteClose);
            joResult.Add("ErrorMsg", resultErrorInfo);
            // Formatting.None keeps the JSON on one line so it can be inserted directly as the
            // argument of the script call.
            var resultJson = joResult.ToString(Formatting.None);
            _parentForm.ExecuteJavascript("HandleCloseChat(" + resultJson + ")", "chat");
        }
        #endregion
        #endregion
    }
}
