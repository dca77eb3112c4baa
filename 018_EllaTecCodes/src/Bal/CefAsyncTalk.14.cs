/*
 * Handles the send button of one chat session's message window. It parses the JSON request from
 * the page and looks up the chat record and client connection for the session. It then sends the
 * image or file, or a message, through DaoSwtServer and reports specific outcomes to the page with
 * JavaScript alerts. After a successful send it updates the chat list entry, closes or hands over
 * robot sessions, and builds promotion payloads prefixed with 案例：, queuing the BDTG one on the
 * thread pool. Exceptions are caught and turned into errMsg, and the method ends by passing
 * blSuccess and errMsg to the page's SendMsgCallback.
 */
#pragma warning disable SYSLIB0014
#pragma warning disable CS0618
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Threading;

using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System.Security.Cryptography;
using System.Collections.Concurrent;
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 发送消息窗口的发送按钮
        /// </summary>
        /// <param name="dataStr"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynSendMessge(object dataStr)
        {
            // Stays false unless a send call reports success. It is what the page receives, and it
            // also gates all the post-send updates below.
            bool blSuccess = false;
            // Shared as the out target of SendMsgToSwt, SwtReceviceData and both catch blocks, so
            // a later write overwrites an earlier one. It is cleared at the end when the send
            // succeeded.
            string errMsg = string.Empty; 
            //客服端返回的发送结果，当自动回复时会有用
            string swtMsgResult = string.Empty;
            // Filled only after the try, so the response is built on both the success and the
            // error path.
            JObject jObj = new JObject();

            // A key missing from the request makes the JObject indexer return null, and the
            // following ToString throws; the generic catch turns that into an error result.
            try
            {
                //将发送数据转换成JObject
                JObject sendJson = BelnoRix.ToJObject(dataStr.ToString(), true);

                //聊天对象唯一识别码
                string strSessionID = sendJson["sessionUID"].ToString();
                //发送文本消息
                string sendTextMsg = sendJson["msgText"].ToString();
                //发送图片路径
                string sendImgMsg = sendJson["msgImgPath"].ToString();
                //判断发送的消息是否是历史消息
                bool blHistoryMsg = sendJson["currentMsgIsFromHistory"].ToString().Equals("1");
                //聊天记录类
                ModChatItem chatItem;
                //客户端连接信息类
                ModSwtPoolSyncItem swtItem;
                //从数据池中取得  聊天记录 和  客户端连接 
                LrCommonHelper.VerifyChatAndSite(strSessionID, out chatItem, out swtItem); 

                //消息中所带的案例信息
                string msgCase = String.Empty;
                //真正要发送的消息
                string truMsg = (chatItem.Status == EnumChatState.OoChating) ? chatItem.SessionID + chatItem.VisitUID.Substring(0, 3) : chatItem.SessionID;

                // Receives the client reply from SendFile. The empty string is the failure marker
                // tested below, and the values "IncomingMessage" and "IsNotReply" select specific
                // alerts.
                string swtMsg = "";

                //如果发送图片则先发送图片
                if (swtItem.SwtLoginResult.IsResultOK)
                {
                    // SendFile gets the text, image path and history flag together and writes the
                    // client reply into swtMsg by ref. In this branch its bool becomes the overall
                    // result, because SendMsgToSwt is only called when login is not OK.
                    blSuccess = DaoSwtServer.SendFile(swtItem, chatItem.SessionID, sendTextMsg, sendImgMsg, blHistoryMsg, ref swtMsg);
                    if (!blSuccess)
                    {
                        // Resetting makes the empty-string check below fire as well, so a failed
                        // file send shows this image alert and the generic failure alert.
                        swtMsg = "";
                        _parentForm.ExecuteJavascript("AlertSendMsgMessage('图片发送失败，如需发送请刷新页面！')");

                    }
                }
                else
                {
                    // A history message carries only a file name, which is rebuilt under the
                    // visitor and client folders. For example, VisitUID "V1", SwtUID "C2" and
                    // "a.png" give "V1/C2\a.png".
                    if (blHistoryMsg)
                    { sendImgMsg = swtItem.VisitUID + "/" + swtItem.SwtUID + @"\" + sendImgMsg; }
                    //发送消息
                    // ModSwtPoolSyncItem.SenMsgClick stands nowhere: swtMsg = swtItem.SenMsgClick(1, sendImgMsg);
                }

                // Later holds the content handed to SendMsgToSwt, or the raw SendFile reply when
                // login is OK.
                string tempSwtMsg = "";

                //如果发送消息出现异常
                if (swtMsg == "")
                { 
                    // An empty reply counts as failure at the page level; blSuccess is not changed
                    // here.
                    _parentForm.ExecuteJavascript("AlertSendMsgMessage('消息发送失败，如需发送请刷新页面！')"); 
                }
                // LrCommonHelper.ExceptionFlag stands nowhere: else if (swtMsg == LrCommonHelper.ExceptionFlag)
                // {
                    // ExceptionFlag is the reply that marks a client exception.
                    // _parentForm.ExecuteJavascript("AlertSendMsgMessage('客服端异常，连接已关闭！')"); 
                // }
                else if (swtMsg == "IncomingMessage")
                {

                    // For the "IncomingMessage" reply, the local image file is inspected to pick
                    // the error text. FileInfo.Length throws FileNotFoundException for a missing
                    // file, and the generic catch turns that into an error result.
                    System.IO.FileInfo fi = new System.IO.FileInfo(sendImgMsg);
                    if (fi != null)
                    {
                        // Checks run in order: a zero-length file first, then a CreationTime of
                        // zero ticks reported as an unusable path, and any other case as the
                        // client not having received the request.
                        if (fi.Length == 0)
                        {
                            _parentForm.ExecuteJavascript("AlertSendMsgMessage('[Error]发送图片大小为 0 KB');");
                        }
                        else if (fi.CreationTime.Ticks == 0)
                        {
                            _parentForm.ExecuteJavascript("AlertSendMsgMessage('[Error]发送图片是图片路径不可用 NULL');");
                        }
                        else
                        {
                            _parentForm.ExecuteJavascript("AlertSendMsgMessage('[Error]图片发送异常，客服端为收到该请求！');");
                        }
                    }
                }
                else if (swtMsg == "IsNotReply") 
                {
                    // Only a warning is shown; blSuccess keeps whatever SendFile returned.
                    _parentForm.ExecuteJavascript("AlertSendMsgMessage('[Warn]当前被无应答标签限制，限制时间为10分钟！');"); 
                }

                // Reset so the branch below starts from an empty value.
                tempSwtMsg = "";
                // When login is not OK, the image is wrapped in HTML and sent as a message through
                // SendMsgToSwt. When it is OK, the else branch keeps the SendFile reply unchanged.
                if (!(swtItem.SwtLoginResult.IsResultOK))
                {
                    // If building the HTML throws, the catch falls back to a plain text link that
                    // shows the full path twice.
                    try
                    {
                        // Takes the part after the last backslash, so "C:\img\a.png" gives
                        // "a.png". A path with only forward slashes stays whole.
                        string[] imgName = sendImgMsg.Split('\\');
                        string imgFileName = imgName.LastOrDefault();
                        StringBuilder newStrBuild = new StringBuilder();
                        newStrBuild.Append(swtItem.SwtUID + @"\");
                        newStrBuild.AppendFormat("<a href='' onclick=\"OpenImage('{0}');return false;\">", swtMsg, imgFileName);
                        newStrBuild.AppendFormat("<img src='file:///{0}' />", imgFileName);
                        // The same HTML is kept in msgCase. Promotion payloads quote it unless a
                        // non-empty swtMsg replaces it later.
                        msgCase = newStrBuild.ToString();
                        tempSwtMsg = newStrBuild.ToString();
                    }
                    catch { tempSwtMsg = string.Format("文件保存成功，无法显示图片!<br/><a target='_self' href='file:///{0}' > 请点击:文件 {1} </a >", sendImgMsg, sendImgMsg); }
                                         
                    // truMsg is SessionID, or for an OoChating session SessionID plus the first
                    // three characters of VisitUID. For example, "S100" and "V98765" give
                    // "S100V98". A VisitUID shorter than three characters makes Substring throw.
                    // Both error outputs go into errMsg, so the second write wins. swtMsgResult
                    // keeps the client result for the promotion payloads.
                    blSuccess = DaoSwtServer.SendMsgToSwt(swtItem, truMsg, ref tempSwtMsg, null, false, out errMsg, out errMsg, out swtMsgResult);
                    // The robot ends its own session only when the send succeeded and the sender
                    // is the robot account itself.
                    if (blSuccess && chatItem.IsRobotChating && swtItem.SwtUID == chatItem.RobotId)
                    { 
                        //机器人主动退出聊天
                        if ( DaoACT_COMMON.swt_tuoguanrobot(chatItem.VisitUID, chatItem.FromUrl, chatItem.RobotId, chatItem.SessionID, "退出机器人聊天-机器人主动", "", "", "", "",99999999)) 
                        {  
                            // Setting the end time to MaxValue together with clearing
                            // IsRobotChating marks the robot session as finished.
                            // ModChatItem.TempIsRobotChatingEnd stands nowhere: chatItem.TempIsRobotChatingEnd = DateTime.MaxValue;
                            chatItem.IsRobotChating = false;//机器人状态
                            // After swt_tuoguanrobot succeeds, the closing notice is posted into
                            // the visitor's conversation and the robot's follow-up question list
                            // is emptied.
                            DaoSwtServer.SwtReceviceData(chatItem.VisitUID, chatItem.FromUrl, chatItem.SessionID, "非常感谢您的咨询，如您还有问题，请图文至本站/群内/QQ咨询：help.example", out errMsg);
                            // ModChatItem.RobotTalkInfo stands nowhere: chatItem.RobotTalkInfo = "智能机器人结束回话"; 
                            chatItem.RobotHuaShuInfo.FollowUpQuestions.Clear();
                        } 
                    } 
                    else if  (chatItem.IsRobotChating && swtItem.SwtUID != chatItem.RobotId)
                    { //人工客服介入时，退出机器人聊天
                        // Any other sender on a robot session is a human agent taking over. This
                        // branch runs whether or not the send succeeded.
                        string lrMsgContent = "已退出与智能机器人[" + swtItem.SwtUID + "]的聊天";
                        // The exit is recorded under the robot's ID. Only when that call succeeds
                        // is the notice echoed into the conversation and the follow-ups cleared.
                        if (DaoACT_COMMON.swt_tuoguanrobot(chatItem.VisitUID, chatItem.FromUrl, chatItem.RobotId, chatItem.SessionID, lrMsgContent, "", "", "", "", 99999999))
                        {
                            DaoSwtServer.SwtReceviceData(chatItem.VisitUID, chatItem.FromUrl, chatItem.SessionID, lrMsgContent, out errMsg);
                            chatItem.RobotHuaShuInfo.FollowUpQuestions.Clear();
                        }
                        // This star-framed marker with the agent UID and robot ID is recorded even
                        // if the exit call failed.
                        DaoSwtServer.SwtReceviceData(chatItem.VisitUID, chatItem.FromUrl, chatItem.SessionID, $@"★★★【{swtItem.SwtUID}】-{chatItem.RobotId}", out errMsg);
                    }
                }
                else
                { tempSwtMsg = swtMsg; }

                // Everything below runs only after a successful send; a failed send goes straight
                // to the callback.
                if (blSuccess)
                {
                    //改变会话的状态为已回复
                    // ModChatItem.ChangeChatState stands nowhere: chatItem.ChangeChatState(EnumChatState.AlreadyResponse);

                    //如果成功发送 、且当前状态为等待应答，则修改为已应答 
                    if (chatItem.Status == EnumChatState.WaitResponse)
                    {
                        // Switches the page's chat list entry to the replied state, but only when
                        // the session was waiting for a reply.
                        _parentForm.ExecuteJavascript("SetChatListItemStateToAlReadyRes('" + chatItem.SessionID + "')");
                    }

                    //拼接聊天记录
                    if (!string.IsNullOrEmpty(swtMsg))
                    {
                        // A non-empty client reply replaces the HTML in msgCase, so payloads quote
                        // what the client returned when there is one.
                        msgCase = swtMsg.Trim();
                    }

                    //针对App推广，发送的案例前缀处理
                    if (chatItem.AppType == EnumAppType.BDTG && !string.IsNullOrEmpty(msgCase))
                    {
                        //百度app消息推送
                        string bdtgMsg = "案例：" + msgCase;
                        // Only swtMsgResult is set by SendMsgToSwt in this method, so it stays
                        // empty when login was OK. "egBKUeZX" is 1 here and 4 in the ByteDance
                        // payload.
                        var paramsJsons = new Newtonsoft.Json.Linq.JObject
                        {
                            {"sourceMsg", bdtgMsg },
                            {"rFiEs6No", chatItem.VisitUID},
                            // ModChatItem.BefriendTime stands nowhere: {"BUzPvGSF", chatItem.BefriendTime.Value()},
                            {"sessionUID", chatItem.SessionID},
                            // ModChatItem.BdtgParameter stands nowhere: {"nGdWPktG",chatItem.BdtgParameter.AppInfoType.Value()},
                            {"lhfLLCIG",(int)chatItem.Status},
                            // ModChatItem.BdtgParameter stands nowhere: {"TAtGJjBx",chatItem.BdtgParameter.ChatStateB},
                            {"egBKUeZX",1},
                            {"swtUID",swtItem.SwtUID},
                            {"hajIoLno",chatItem.FromUrl},
                            // ModChatItem.BdtgParameter stands nowhere: {"sewEDUdr",chatItem.BdtgParameter.ToBdtgNickChinese},
                            {"QMPSReVL",                       swtMsgResult},
                            { "LodJCagm",string.Empty}
                        };

                        // Queued on the thread pool, so the page callback does not wait for the
                        // push. Exceptions inside SendTgMessage do not reach this method's catch
                        // blocks.
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.SendTgMessage), paramsJsons);
                    }
                    else if (chatItem.AppType == EnumAppType.ByteDanceTG && !string.IsNullOrEmpty(msgCase))
                    {
                        //抖音推送
                        string byteDanceMsg = "案例：" + msgCase;
                        // Defaults come from the current visitor-recipient details stored on the
                        // ByteDance info.
                        string visitUser = chatItem.ByteDanceTGInfo.CurrentVisitorRecvCSID;
                        string visitNickName = chatItem.ByteDanceTGInfo.CurrentVisitorRecvCSNickName;
                        string visitHeadImg = chatItem.ByteDanceTGInfo.CurrentVisitorRecvCSAvatarUrl;

                        // When that recipient is not marked real or has no ID, the sending
                        // client's identity is used instead.
                        if (!chatItem.ByteDanceTGInfo.CurrentVisitorRecvIsReal || string.IsNullOrEmpty(visitUser))
                        {
                            visitUser = swtItem.SwtUID;

                            if (swtItem != null)
                            {
                                // The friendly name and head image come from the client's
                                // settings.
                                visitNickName = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName);

                                visitHeadImg = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet);

                                // An empty head image falls back to the default head image
                                // setting.
                                if (string.IsNullOrEmpty(visitHeadImg))
                                {
                                    visitHeadImg = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
                                }
                            }

                            // An empty nickname falls back to SwtUID.
                            if (string.IsNullOrEmpty(visitNickName))
                            {
                                visitNickName = swtItem.SwtUID;
                            }
                        }
                        // Built like the BDTG payload, but with the resolved recipient details and
                        // the prefixed text under "caseMsg".
                        var paramsJsons = new Newtonsoft.Json.Linq.JObject
                        {
                            {"rFiEs6No", chatItem.VisitUID},
                            // ModChatItem.BefriendTime stands nowhere: {"GcqODLBN", chatItem.BefriendTime.Value()},
                            {"LtjLgLJE", chatItem.SessionID},
                            // ModByteDanceTGInfo.ConversationShortID stands nowhere: {"RYKUwYhq",chatItem.ByteDanceTGInfo.ConversationShortID},
                            // ModByteDanceTGInfo.ConversationType stands nowhere: {"hUxwIIhn",chatItem.ByteDanceTGInfo.ConversationType},
                            {"DcLtfSqO",visitUser},
                            {"jcgEHsfc",visitNickName},
                            {"rgOJLxUM",visitHeadImg},
                            {"chatState",(int)chatItem.Status},
                            // ModChatItem.BdtgParameter stands nowhere: {"TAtGJjBx",chatItem.BdtgParameter.ChatStateB},
                            {"egBKUeZX",4},
                            {"swtUID",swtItem.SwtUID},
                            {"hajIoLno",chatItem.FromUrl},
                            {"caseMsg",                       byteDanceMsg},
                        };

                        //字节跳动推送 
                        // worker stands nowhere: System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoByteDanceServer.FuJeRCqMpQ), paramsJsons);
                    }
                    else if (chatItem.AppType == EnumAppType.SouGouTG)
                    {
                        //搜狗推送
                        string soGouMsg = "案例：" + msgCase;
                        // Unlike the BDTG and ByteDance branches, this one does not require
                        // msgCase to be non-empty, so the text can be just the prefix. Chat_Swt
                        // sets msgState 0 without swtMsgResult, and Chat_SoGouZNZX sets msgState 1
                        // with it. Other source types build nothing.
                        if (chatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                        {
                            Newtonsoft.Json.Linq.JObject parObj = new Newtonsoft.Json.Linq.JObject();
                            parObj.Add("rFiEs6No", chatItem.VisitUID);
                            // ModChatItem.BefriendTime stands nowhere: parObj.Add("BUzPvGSF", chatItem.BefriendTime.Value());
                            parObj.Add("sessionUID", chatItem.SessionID);
                            parObj.Add("sourceMsg", soGouMsg);
                            parObj.Add("msgState", 0);
                            parObj.Add("egBKUeZX", 1);
                            // ModSoGouTGInfo.MsgType stands nowhere: parObj.Add("zecsOZlE", chatItem.SoGouTGInfo.MsgType);
                            // ModSoGouTGInfo.MsgContentType stands nowhere: parObj.Add("pslaMLXt", chatItem.SoGouTGInfo.MsgContentType);
                            // ModSoGouTGInfo.MsgFrom stands nowhere: parObj.Add("smICkCRr", chatItem.SoGouTGInfo.MsgFrom);
                            parObj.Add("swtUID", swtItem.SwtUID);
                            parObj.Add("hajIoLno", chatItem.FromUrl);
                            // worker stands nowhere: System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSoGouTGServer.TRNQpg1VCJ), parObj);
                        }
                        else if (chatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            // Same visitor and session fields as the Chat_Swt payload, plus the
                            // client result under "QMPSReVL".
                            Newtonsoft.Json.Linq.JObject parObj = new Newtonsoft.Json.Linq.JObject();
                            parObj.Add("rFiEs6No", chatItem.VisitUID);
                            // ModChatItem.BefriendTime stands nowhere: parObj.Add("BUzPvGSF", chatItem.BefriendTime.Value());
                            parObj.Add("sessionUID", chatItem.SessionID);
                            // The order number is sent as text so the receiver can look the order
                            // up.
                            // ModSoGouTGInfo.orderNo stands nowhere: parObj.Add("KlFLGAPn", chatItem.SoGouTGInfo.orderNo.ToString());   //消费订单编号（接收方查询用）
                            parObj.Add("msgState", 1);
                            parObj.Add("egBKUeZX", 1);
                            parObj.Add("QMPSReVL", swtMsgResult);
                            parObj.Add("sourceMsg", soGouMsg);
                            parObj.Add("swtUID", swtItem.SwtUID);
                            parObj.Add("hajIoLno", chatItem.FromUrl);

                            // worker stands nowhere: System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSoGouTGServer.TYfQqBg0jO), parObj);
                        }
                    }
                    else if (chatItem.AppType == EnumAppType.ALiOcpcTG)
                    {
                        //阿里OcpcTG 
                        var aliOcpc = "案例：" + msgCase;

                        //阿里本地资讯转粉统计
                        if (chatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                        {
                            //发消息的时候有消耗统计
                            ShenMaTGMsg shenMa = new ShenMaTGMsg();
                            // Only the Chat_ShenMaZNZX source reports here. Other ALiOcpcTG
                            // sources forward nothing.
                            // ShenMaTGMsg members stands nowhere: shenMa.visitUID = chatItem.VisitUID;
                            // shenMa.swtUID = swtItem.SwtUID;
                            // shenMa.blockDate = chatItem.BefriendTime.Value();
                            // shenMa.sessionUID = chatItem.SessionID;
                            // shenMa.keyword = chatItem.ShenMaTGInfo.orderNo;
                            // shenMa.visitName = chatItem.ShenMaTGInfo.VisitName;
                            // shenMa.msgType = 1.ToString();
                            // shenMa.orienType = 1.ToString();
                            // shenMa.swtMsgResult = swtMsgResult;
                            // shenMa.OcpcRaiChatOutput = aliOcpc;
                            // worker stands nowhere: System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoShenMaTGServer.pusQkpsgoT), shenMa);
                        }
                    }

                    //发送消息成功后，如果是机器人则回访是否满意
                    // ModChatItem.RefusalsAwait/IsRobotReplyOff stands nowhere: if (chatItem.RefusalsAwait == 1 && (chatItem.AppType == EnumAppType.SWT || (chatItem.AppType == EnumAppType.BDTG && (int)chatItem.BaiduTuiGuangInfo.SourceType == 0) || (chatItem.AppType == EnumAppType.SouGouTG && (int)chatItem.SoGouTGInfo.SourceType == 0) || (chatItem.AppType == EnumAppType.QQAdvert && (int)chatItem.TencentTGInfo.SourceType == 0) || (chatItem.AppType == EnumAppType.Bilibili && (int)chatItem.BilibiliTGInfo.SourceType == 0) || (chatItem.AppType == EnumAppType.ALiOcpcTG) || (chatItem.AppType == EnumAppType.TG360 && chatItem.TG360Info.IsChatSwt() || chatItem.AppType == EnumAppType.TG360 && chatItem.TG360Info.IsChat360())) && !chatItem.IsRobotReplyOff)
                    // {
                        // The robot follow-up runs only when RefusalsAwait is 1, robot replies are
                        // not switched off, and the app type and source match the list above.
                        // Newtonsoft.Json.Linq.JObject parObj = new Newtonsoft.Json.Linq.JObject();
                        // parObj.Add("rFiEs6No", chatItem.VisitUID);
                        // parObj.Add("iAMP6xpK", chatItem.SessionID);
                        // parObj.Add("msgContent", tempSwtMsg);
                        // parObj.Add("EgqQHcRq", 4);
                        // parObj.Add("msgState", 0);
                        // False marks this follow-up as not being an AI-to-human transfer.
                        // parObj.Add("tCvjLPPC", false); //是否为AI转人工服务
                        // parObj.Add("serverUID", swtItem.SwtUID);
                        // parObj.Add("UelOJYyg", -1);
                        // System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(DaoRobot.SendRobotMsg), parObj);
                    // }
                }
            }
            catch (LrException ex)
            {
                // LrException messages reach the page unchanged.
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged under the method name and replaced by the generic
                // LrErrorMsg.Error text.
                errMsg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "AsynSendMessge");
            }

            //发送成功则清空错误提示
            if (blSuccess && !string.IsNullOrEmpty(errMsg))
            {
                // A success can still carry text from a later out errMsg, such as
                // SwtReceviceData's. An exception thrown after a successful send also ends here
                // with blSuccess true and an empty errMsg.
                errMsg = string.Empty;
            }

            //返回给客户端的数据
            jObj.Add("blSuccess", blSuccess);
            jObj.Add("errMsg", errMsg);

            // Hands the result to the page as compact JSON, for example
            // {"blSuccess":true,"errMsg":""}. The empty converter array means default
            // serialization.
            _parentForm.ExecuteJavascript("SendMsgCallback(" + jObj.ToString(Formatting.None, new Newtonsoft.Json.JsonConverter[0]) + ")");
        }
    }
}
