/*
 * Two handlers called from the page each get an object whose text is parsed as JSON, check its
 * fields, look up the chat and the operator seat, and call the chat server. Each then reports back
 * by running JavaScript in the main form with a compact JSON object: "state" is true on success,
 * and "data" holds the error text. SetTransfer answers through AjaxReturn.Exec and
 * SetBdtgInviteAgentEvaluation through AjaxReturn.Cale. In both, an LrException supplies the text
 * shown to the user, while any other exception is logged and replaced by LrErrorMsg.Error.
 */
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// Reads cid, userclass and userclassto, gets the chat and its seat, then tries the
        /// transfer up to five times until the server accepts it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTransfer(object a)
        {
            // The reply starts as a failure with empty error text, and only a successful attempt
            // changes state.
            var retParams = new JObject();
            var state = false;
            var err = "";
            var retStr = "";

            try
            {
                // If the parsed JSON is null, the handler stops with ParamerEmpty. A missing key
                // makes the indexer return null, so its ToString throws, and that lands in the
                // general catch.
                var paraJobject = a.ToString().ToJObject();

                if (paraJobject == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                var chatId = paraJobject["cid"].ToString();
                var userClass = paraJobject["userclass"].ToString();
                // Unlike cid and userclass, the target class is not checked, so an empty value is
                // passed on to the server call.
                var targetUserClass = paraJobject["userclassto"].ToString();

                if (string.IsNullOrEmpty(chatId))
                {
                    throw new LrException("cid参数不能为空。");
                }

                if (string.IsNullOrEmpty(userClass))
                {
                    throw new LrException("userclass参数不能为空。");
                }

                ModChatItem chatItem;
                ModSwtPoolSyncItem swtItem;

                // Both out values are read inside the loop, so this lookup has to succeed before
                // any attempt is made.
                LrCommonHelper.VerifyChatAndSite(chatId, out chatItem, out swtItem);

                // If an attempt is refused, the loop waits 100 ms and tries again, which blocks
                // the calling thread for about half a second at most. The first success breaks out
                // of the loop with state true.
                for (var n = 0; n < 5; n++)
                {
                    // VisitEndTime (when the visitor left) left at DateTime.MinValue means the chat
                    // is still online, so it is transferred; otherwise it is handed over by
                    // trusteeship.
                    if (chatItem.VisitEndTime == DateTime.MinValue)
                    {
                        // The seat's transfer of a chat to another of its site's operators is DaoSwtServer.TransferChatForCurrentSite
                        // (ModSwtPoolSyncItem.SetTransfer stood nowhere; the seat sends as itself, the source is not sent).
                        if (DaoSwtServer.TransferChatForCurrentSite(swtItem, chatId, targetUserClass))
                        {
                            // Logs a success only, and includes the chat's source type.
                            ErrorLog.AddLog($@"会话已由专属客服[{userClass}]转接到专属客服组[{targetUserClass}]，来源[{chatItem.ChatSourceType}]。");
                            state = true;
                            break;
                        }
                    }
                    else
                    {
                        // ModSwtPoolSyncItem.SetToTrusteeship (and ModChatItem.Searcher) stands nowhere: if (swtItem.SetToTrusteeship(userClass, targetUserClass, chatItem.ChatSourceType, chatItem.Searcher))
                        // {
                            // ErrorLog.AddLog($@"会话在专属客服账号[{userClass}]离线后托管到专属客服账号[{targetUserClass}]，来源[{chatItem.ChatSourceType}]。");
                            // state = true;
                            // break;
                        // }
                    }

                    // The wait also follows the fifth failed attempt, so a total failure takes
                    // five 100 ms pauses.
                    Thread.Sleep(100);
                }
            }
            catch (LrException lrEx)
            {
                // The message of a validation or lookup exception becomes the reply's data text as
                // it is.
                err = lrEx.Message;
            }
            catch (Exception ex)
            {
                // The user sees only the generic text, while the log keeps the full exception.
                err = LrErrorMsg.Error;

                ErrorLog.AddErrorLog(ex, "转接异常");
            }

            // Runs on every path. After five refused attempts with no exception, the reply is
            // state false with empty data.
            retParams["state"] = state;
            retParams["data"] = err;
            retStr = retParams.ToString(Formatting.None);
            this.mainForm.ExecuteJavascript($@"parent.Chat.AjaxReturn.Exec({retStr});");
        }

        /// <summary>
        /// Sends an invitation message for chat cid from seat userclass, checks the chat's source
        /// type, and reports through AjaxReturn.Cale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBdtgInviteAgentEvaluation(object a)
        {
            var retObj = new JObject();
            var state = false;
            // Set only in finally as the opposite of state, and decides whether the failure is
            // logged.
            var err = false;
            var retErr = "";

            try
            {
                var paraJobject = a.ToString().ToJObject();

                if (paraJobject == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                var chatId = paraJobject["cid"].ToString();
                var userClass = paraJobject["userclass"].ToString();
                var inviteMsg = paraJobject["msg"].ToString();

                // The emptiness check runs before Trim, so a message of spaces passes it and is
                // sent as an empty string.
                if (string.IsNullOrEmpty(inviteMsg))
                {
                    throw new LrException("msg参数不能为空。");
                }

                inviteMsg = inviteMsg.Trim();

                ModChatItem chatItem;

                // cid is not tested for emptiness here, so a blank id is left for VerifyChat to
                // reject.
                LrCommonHelper.VerifyChat(chatId, out chatItem);

                // ModSwtPoolSyncList.QuerySwtItem stands nowhere (and ChatSourceType is set nowhere): the seat of the
                // chat's site (AppID, as LrCommonHelper.VerifyChatAndSite reads it) whose account is userclass.
                // var swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.QuerySwtItem(chatItem.ChatSourceType, userClass);
                var swtItem = AsApplication.SwtTaskList.Get(chatItem.AppID, userClass);

                // A seat that is missing or has an empty ID is reported with NoSite, with
                // userclass filled into the message.
                if (swtItem == null || string.IsNullOrEmpty(swtItem.ID))
                {
                    throw new LrException(string.Format(LrErrorMsg.NoSite, userClass));
                }

                // For SWT chats, rating invitations need evaluation enabled in the site settings;
                // the quick variant is named in the message when present.
                // ModSwtSetting.IsEvaluationOpen (the site's evaluation switch) stands nowhere: if ((inviteMsg.Contains("[邀评]") || inviteMsg.Contains("[快捷邀评]")) && chatItem.AppType == EnumAppType.SWT && !swtItem.SwtSettingInfo.IsEvaluationOpen())
                // The switch's value stands nowhere, so it counts as off and the invitation is refused.
                bool isEvaluationOpen = false;
                // When the message has both tags, the error names 快捷邀评 because that check comes
                // first.
                if ((inviteMsg.Contains("[邀评]") || inviteMsg.Contains("[快捷邀评]")) && chatItem.AppType == EnumAppType.SWT && !isEvaluationOpen)
                {
                    throw new LrException("未开启" + (inviteMsg.Contains("[快捷邀评]") ? "快捷邀评" : "邀评") + "功能。");
                }

                // A non-empty text means invitations are limited. It is shown in an alert and the
                // method returns, so no Cale reply is sent and no failure is logged.
                var limitMsg = SwtInviteChatHelper.IsCanInvite(swtItem);

                if (!string.IsNullOrEmpty(limitMsg))
                {
                    this.mainForm.ExecuteJavascript("alert('" + limitMsg + "');");
                    return;
                }

                // On failure Invite fills retErr, which then becomes the reply text.
                if (DaoSwtServer.Invite(swtItem, chatId, inviteMsg, out retErr))
                {
                    state = true;

                    // Only Baidu chats from BaiduBox or NewZhiNengZiXun with a non-blank PT get
                    // the extra check. If the site's source-out switch is off, an invite the
                    // server accepted is still reported as failed.
                    if (chatItem.AppType == EnumAppType.BDTG)
                    {
                        var sourceBaiduTgType = chatItem.BaiduTuiGuangInfo.SourceType;
                        if ((sourceBaiduTgType == EnumBdtgSourceType.BaiduBox || sourceBaiduTgType == EnumBdtgSourceType.NewZhiNengZiXun) && !string.IsNullOrWhiteSpace(chatItem.BaiduTuiGuangInfo.PT))
                        {
                            if (!chatItem.BaiduTuiGuangInfo.IsOpenSourceOut)
                            {
                                state = false;
                                retErr = LrErrorMsg.BdtgSourceOutClosed;
                            }
                            else
                            {
                                var inviteRet = string.Empty;
                                var inviteText = string.Empty;
                                var inviteKind = 1;
                                // A message that is exactly one of the three tags is replaced by
                                // the site's BdtgQuickInviteMsg setting (kind 1). Any other text
                                // becomes free content (kind 2) with every [内容] removed, so
                                // "[内容]你好" becomes "你好".
                                if (inviteMsg == "[邀请]" || inviteMsg == "[邀评]" || inviteMsg == "[快捷邀评]")
                                {
                                    inviteText = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.BdtgQuickInviteMsg).ToString();
                                    inviteKind = 1;
                                }
                                else
                                {
                                    if (inviteMsg.Contains("[内容]"))
                                        inviteText = inviteMsg.Replace("[内容]", "");
                                    else
                                        inviteText = inviteMsg;

                                    inviteKind = 2;
                                }

                                // Runs in the background and its result is ignored, so state stays
                                // true even if this request fails.
                                // worker stands nowhere (ConstPool, PlayerRouter): Task.Factory.StartNew(new Action(() =>
                                // {
                                //     ConstPool.InviteBaiduRq(chatItem.SessionID, chatItem.BaiduTuiGuangInfo.PT, inviteText, PlayerRouter.RelPlayerWay, swtItem.OpenSwtId, out inviteRet, inviteKind == 2);
                                // }));
                            }
                        }
                    }
                    else if (chatItem.AppType == EnumAppType.SouGouTG)
                    {
                        // For Sogou ZNZX chats the invite has already been sent, but the reply
                        // reports failure with SogouZnzxNotSupport.
                        if (chatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            state = false;
                            retErr = LrErrorMsg.SogouZnzxNotSupport;
                        }
                    }
                }

                // Gives a failure a default text when no step set a reason.
                if (!state && string.IsNullOrEmpty(retErr))
                {
                    retErr = "邀请失败。";
                }
            }
            catch (LrException lvx)
            {
                retErr = lvx.Message;
            }
            catch (Exception ex)
            {
                retErr = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "获取邀评数据错误");
            }
            finally
            {
                err = !state;
            }

            if (err)
            {
                // Logs the reason along with the raw argument serialized as JSON, so the failing
                // request can be traced.
                ErrorLog.AddLog("邀请失败：" + retErr + "，参数：" + JsonConvert.SerializeObject(a, Formatting.None));
            }

            retObj["state"] = state;
            retObj["data"] = retErr;
            this.mainForm.ExecuteJavascript("parent.Chat.AjaxReturn.Cale(" + retObj.ToString(Formatting.None) + ");");
        }
    }
}
