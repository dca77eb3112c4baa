/*
 * Decides whether the AI robot service may be used, picks the address that should receive the
 * service's replies for a chat, and pushes chat messages to the service. IsEnabled gates the
 * address lookup and both sync paths. The batch path finds the chat, builds a model of its latest
 * messages with GetMsgListFromVisitorCache and queues it on the thread pool for a sender chosen by
 * channel. The single-message path queues a JSON object holding one robot message instead. Queued
 * work runs later on a pool thread, so callers return before anything is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;

using Newtonsoft.Json.Linq;

using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.BaiduAI;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot_BaiduAI
    {
        /// <summary>
        /// LrAuth_IsOpen, LrAuth_Timeout and RobotConfig_PackageType are the three values IsEnabled
        /// combines; they are static, so every chat in the process sees the same switch.
        /// </summary>
        public static bool LrAuth_IsOpen;
        public static int LrAuth_Count;
        public static DateTime? LrAuth_Timeout;
        public static string LrAuth_AiHost_Internal;
        public static string LrAuth_AiHost_External;
        public static string RobotConfig_PackageType = "Trial";
        public static int SecondsToWaitForBaiduAIRobotMsg = 20;

        #region 判断人工智能服务是否可用
        /// <summary>
        /// Returns true only when the interface flag is on, the package type is exactly "Trial"
        /// (case-sensitive) and a timeout is set that is later than midnight today. A timeout at
        /// any hour of the current day still passes, because DateTime.Today carries no time part. A
        /// missing timeout always disables the service.
        /// </summary>
        public static bool IsEnabled()
        {
            //LrAuth_IsOpen：表示人工智能接口已开启
            if (LrAuth_IsOpen)
            {
                //包类型相符
                if (RobotConfig_PackageType == "Trial")
                {
                    //并且人工智能Timeout时间大于当前日期，则Ai服务可用
                    if (LrAuth_Timeout.HasValue && LrAuth_Timeout.Value > DateTime.Today)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 获取接收Baidu服务器响应的Url
        /// <summary>
        /// Returns the reply address for the chat's channel, or an empty string when the service is
        /// disabled, the chat is null or its session id is empty after Check_String. The method
        /// does not throw, because every step, including the fallback, sits inside a catch.
        /// </summary>
        public static string GetReceiveBaiduAIResponseDataUrlByVisitorChannel(ModChatItem chatItem)
        {
            string result = string.Empty;

            if (!IsEnabled())
            {
                return result;
            }

            try
            {
                if (chatItem == null)
                {
                    return result;
                }

                string sessionId = CheckDataUtil.Check_String(chatItem.SessionID);
                if (string.IsNullOrEmpty(sessionId))
                {
                    return result;
                }

                // Several channels yield a fixed address only for visitors from their
                // smart-consultation source. Any other source leaves result empty and falls
                // through to the shared fallback below.
                if (chatItem.AppType == EnumAppType.BDTG)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun)
                    {
                        result = "https://api.weldelin.com/aixh/baidusms/responsev2.aspx";
                    }
                }
                else if (chatItem.AppType == EnumAppType.LKB)
                {
                    result = "https://api.weldelin.com/aixh/baidu163/responsev2.aspx";
                }
                else if (chatItem.AppType == EnumAppType.WKB)
                {
                    result = "https://api.weldelin.com/aixh/baiduduoduo/responsev2.aspx";
                }
                else if (chatItem.AppType == EnumAppType.BDMA)
                {
                    result = "https://api.weldelin.com/aixh/baidu/responsev2.aspx";
                }
                else if (chatItem.AppType == EnumAppType.ByteDanceTG)
                {
                    result = "https://api.weldelin.com/aixh/baidubytedance/responsev2.aspx";
                }
                else if (chatItem.AppType == EnumAppType.SouGouTG)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                    {
                        result = "http://api.weldelin.com/aixh/baidu/responsev2_sogou_znzx.aspx";
                    }
                }
                else if (chatItem.AppType == EnumAppType.ALiOcpcTG)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                    {
                        result = "http://api.weldelin.com/aixh/baidu/responsev2_shenma_znzx.aspx";
                    }
                }
                else if (chatItem.AppType == EnumAppType.QQAdvert)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                    {
                        // This channel takes its address from a static member of DaoTencentAdvert
                        // instead of a literal.
                        result = DaoTencentAdvert.ReceiveBaiduAIRobotResponseDataUrl;
                    }
                }
                else if (chatItem.AppType == EnumAppType.Bilibili)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
                    {
                        // DaoBilibiliAdvert stands nowhere (the default address below is taken when result stays empty): result = DaoBilibiliAdvert.ReceiveBaiduAIRobotResponseDataUrl;
                    }
                }
                else if (chatItem.AppType == EnumAppType.TG360)
                {
                    //如果智能咨询中心来的访客
                    if (chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
                    {
                        result = "http://api.weldelin.com/aixh/baidu/responsev2_360.aspx";
                    }
                }

                //那么如果机器人接收结果Url还为空
                if (string.IsNullOrEmpty(result))
                {
                    // Landing-page windows get their own fixed address. Any other window type
                    // takes the per-site default from DaoRobot, keyed by AppID. For example, an
                    // LKB chat never reaches this step because its branch already set an address.
                    if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                    {
                        result = "http://api.weldelin.com/aixh/baidu/responsev2_landpage.aspx";
                    }
                    else
                    {
                        //都不符合以上条件说明是其它聊天类型的访客
                        result = DaoRobot.ReceiveBaiduAIRobotResponseDataUrl(chatItem.AppID);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when a branch check threw (for example on a missing channel info
                // object) and left result empty, so such chats still get the per-site default. If
                // this lookup fails as well, its exception is swallowed and an empty string is
                // returned.
                try
                {
                    //如果机器人接收结果Url仍为空，则取默认的接收Url
                    if (string.IsNullOrEmpty(result))
                    {
                        result = DaoRobot.ReceiveBaiduAIRobotResponseDataUrl(chatItem.AppID);
                    }
                }
                catch
                {
                }
            }

            return result;
        }
        #endregion

        #region 获取发送给Baidu服务器需要的Json
        /// <summary>
        /// Resolves the session through VerifyChat and delegates to the chat overload. It returns
        /// null when no chat is found or when the lookup throws, in which case the error is logged
        /// first.
        /// </summary>
        public static BaiduAIMsgModel GetMsgListFromVisitorCache(string sessionId)
        {
            BaiduAIMsgModel result;
            try
            {
                ModChatItem chatItem;
                LrCommonHelper.VerifyChat(sessionId, out chatItem);
                if (chatItem != null)
                {
                    result = GetMsgListFromVisitorCache(chatItem);
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoRobot_BaiduAI.cs");
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Builds the payload for the AI service from a chat: site id, visitor id, session id,
        /// search keyword and up to 20 recent messages. It returns null only for a null chat. If an
        /// exception occurs after the model is created, it is logged and the partly filled model is
        /// returned.
        /// </summary>
        public static BaiduAIMsgModel GetMsgListFromVisitorCache(ModChatItem chatItem)
        {
            BaiduAIMsgModel baiduAIMsgModel = null;
            try
            {
                if (chatItem != null)
                {
                    baiduAIMsgModel = new BaiduAIMsgModel();
                    baiduAIMsgModel.siteid = chatItem.AppID;
                    baiduAIMsgModel.cid = chatItem.SwtVisitorInfo.VisitorID;
                    baiduAIMsgModel.sessionid = chatItem.SessionID;
                    baiduAIMsgModel.keyword = chatItem.GetSearchKey();
                    // Only visitor, operator, left-message and left-telephone messages are sent,
                    // and only those with MsgType 0.
                    List<EnumMsgSource> msgSourcesScope = new List<EnumMsgSource>() { EnumMsgSource.Visitor, EnumMsgSource.Operator, EnumMsgSource.LeaveMsg, EnumMsgSource.LeaveTelephone };
                    ModChatMsgItem[] array = new ModChatMsgItem[0];
                    // Sorts by MsgID descending and keeps 20 so that the newest messages win, then
                    // re-sorts ascending so the service reads them in order. With MsgIDs 1 to 35
                    // this keeps 16 to 35, oldest first.
                    array = (from x in chatItem.MsgList.GetListByWhere((ModChatMsgItem e) => msgSourcesScope.Contains(e.MsgSource) && e.MsgType == 0).OrderByDescending((ModChatMsgItem x) => x.MsgID).Take(20).OrderBy((ModChatMsgItem x) => x.MsgID)
                        select x).ToArray<ModChatMsgItem>();
                    for (int i = 0; i < array.Length; i++)
                    {
                        ModChatMsgItem modChatMsgItem = array[i];
                        BaiduAIChatMsgItem baiduAIChatMsgItem = new BaiduAIChatMsgItem();
                        // Only operator messages get the "operator" role. Visitor, left-message
                        // and left-telephone entries are all sent as "visitor".
                        bool flag = modChatMsgItem.MsgSource == EnumMsgSource.Operator;
                        if (flag)
                        {
                            baiduAIChatMsgItem.role = "operator";
                        }
                        else
                        {
                            baiduAIChatMsgItem.role = "visitor";
                        }
                        // HTML tags are stripped so the service receives plain text.
                        baiduAIChatMsgItem.content = BelnoRix.RemoveHtmlTag(modChatMsgItem.MsgContent);
                        baiduAIMsgModel.msglist.Add(baiduAIChatMsgItem);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoRobot_BaiduAI.cs");
            }
            return baiduAIMsgModel;
        }
        #endregion

        #region 将访客会话推送过来的消息实时的同步发给BaiduAI服务器
        /// <summary>
        /// A session that cannot be resolved to a chat ends the call silently.
        /// </summary>
        public static void SyncMsgDataToBaiduAIServiceBatch(string sessionId)
        {
            ModChatItem chatItem;
            LrCommonHelper.VerifyChat(sessionId, out chatItem);
            if (chatItem != null)
            {
                SyncMsgDataToBaiduAIServiceBatch(chatItem);
            }
        }

        /// <summary>
        /// 此接口函数现在只负责：SWTChat、LandPage、TG360ZNZX：目前就三个类型
        /// </summary>
        /// <param name="chatItem"></param>
        public static void SyncMsgDataToBaiduAIServiceBatch(ModChatItem chatItem)
        {
            // Nothing is synced while IsEnabled is false, and exceptions from any later step are
            // logged rather than thrown.
            if (IsEnabled())
            {
                try
                {
                    if (chatItem != null)
                    {
                        TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum currentChatSyncTarget = TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.None;
                        // A 360 visitor counts as TG360ZNZX only from the Chat_360 source and only
                        // when Is360TGVisitor_360ChatNew is false. Otherwise it falls through to
                        // the window checks, so such a visitor on a landing-page window is synced
                        // as LandPage.
                        if (chatItem.AppType == EnumAppType.TG360)
                        {
                            if (chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360 && EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew(chatItem) == false)
                            {
                                currentChatSyncTarget = TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.TG360ZNZX;
                            }
                        }

                        if (currentChatSyncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.None)
                        {
                            if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                            {
                                currentChatSyncTarget = TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.LandPage;
                            }
                            else if (chatItem.ChatWindow == EnumChatWindowType.SWTChatWindow)
                            {
                                //如果是访客渠道，机器人未接待时，启用同步
                                if (chatItem.RobotReceive != 1)
                                {
                                    // Standard chat windows sync only while RobotReceive is not 1.
                                    // Any other value, including 0, enables the sync.
                                    currentChatSyncTarget = TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.SWTChat;
                                }
                            }
                        }

                        //那么如果还为None则此次会话无需要同步的机器人
                        if (currentChatSyncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.None)
                        {
                            // Chats in other window types, or standard windows where RobotReceive
                            // is 1, are not synced.
                            return;
                        }

                        BaiduAIMsgModel data;

                        data = GetMsgListFromVisitorCache(chatItem);

                        if (data == null)
                        {
                            return;
                        }

                        // The model is dropped when the site, visitor or session id is missing, or
                        // when no message passes the filter, so the service never receives an
                        // empty batch.
                        if (string.IsNullOrEmpty(data.siteid) || string.IsNullOrEmpty(data.cid) || string.IsNullOrEmpty(data.sessionid))
                        {
                            return;
                        }

                        if (data.msglist == null || data.msglist.Count == 0)
                        {
                            return;
                        }
                        // Each target has its own sender that takes the model as the work-item
                        // state. The call returns as soon as the item is queued, and send failures
                        // surface only inside that sender.
                        if (currentChatSyncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.SWTChat)
                        {
                            ThreadPool.QueueUserWorkItem(DaoBdtgServer.SendSyncMsgDataListToBaiduAIServiceBatchForBdtgAndWKBAndByteDanceTG, data);
                            return;
                        }
                        else if (currentChatSyncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.LandPage)
                        {
                            ThreadPool.QueueUserWorkItem(DaoLandPageServer.SendSyncMsgDataListToBaiduAIServiceBatchForLandPage, data);
                            return;
                        }
                        else if (currentChatSyncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.TG360ZNZX)
                        {
                            // Is360TGVisitor_360ChatNew is evaluated again right before queueing,
                            // so a chat whose answer is now true gets no send.
                            if (EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew(chatItem) == false)
                            {
                                ThreadPool.QueueUserWorkItem(TG360Manager.SendAndSaveBaiduAIMsgData, data);
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "DaoRobot_BaiduAI.cs");
                }
            }
        }
        #endregion

        #region 实时同步机器人消息给三方服务器
        /// <summary>
        /// Sends a single robot message for the given target. It needs the service enabled, a
        /// message with non-empty CID, SID and content, an AutoMsgKind other than 8 and a target
        /// other than None. Any exception ends the call quietly, so callers see no failure.
        /// </summary>
        public static void SyncMsgDataToBaiduAIServiceOne(TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum syncTarget, ModTuoGuanRobotAutoMsg waitSendMsgInfo, string currentVisitorKeyWord)
        {
            //如果智能人工服务可用
            if (IsEnabled())
            {
                try
                {
                    if (waitSendMsgInfo != null)
                    {
                        //如果提问的访客CID不为空 并且 提问的访客SessionID不为空 并且 当前消息不为空
                        if ((!String.IsNullOrEmpty(waitSendMsgInfo.CID)) && (!String.IsNullOrEmpty(waitSendMsgInfo.SID)) && (!String.IsNullOrEmpty(waitSendMsgInfo.MsgContent)))
                        {
                            //AutoMsgKind为8的消息不同步
                            if (waitSendMsgInfo.AutoMsgKind == 8)
                            {
                                return;
                            }

                            if (syncTarget == TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.None)
                            {
                                return;
                            }

                            //那么发起同步请求
                            JObject data = new JObject();

                            // The object carries exactly the four keys cid, sessionid, keyword and
                            // chatmsg. GetOneMsgModel reads the same keys back when turning it
                            // into a model.
                            data.Add("cid", (JToken)waitSendMsgInfo.CID);

                            data.Add("sessionid", (JToken)waitSendMsgInfo.SID);

                            data.Add("keyword", (JToken)currentVisitorKeyWord);

                            data.Add("chatmsg", (JToken)waitSendMsgInfo.MsgContent);

                            // Targets outside the three cases fall out of the switch and nothing
                            // is queued.
                            TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum itTuoGuanRobotSyncMsgToBaiduAIServiceType = syncTarget;
                            switch (itTuoGuanRobotSyncMsgToBaiduAIServiceType)
                            {
                                #region TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.SWTChat
                                case TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.SWTChat:
                                    {
                                        ThreadPool.QueueUserWorkItem(DaoBdtgServer.SendSyncMsgDataForBdtgAndWKBAndByteDanceTG, data);
                                        break;
                                    }

                                #endregion

                                #region DaoLandPageServer.SendSyncMsgDataForLandPage
                                case TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.LandPage:
                                    {
                                        ThreadPool.QueueUserWorkItem(DaoLandPageServer.SendSyncMsgDataForLandPage, data);
                                        break;
                                    }

                                #endregion

                                #region TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.TG360ZNZX
                                case TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum.TG360ZNZX:
                                    {
                                        // For 360 the 360ChatNew check uses the CID and SID of the
                                        // message, not a chat object, because this path receives
                                        // no chat.
                                        if (!Dao360TGServerPlus.Is360TGVisitor_360ChatNew(waitSendMsgInfo.CID, waitSendMsgInfo.SID))
                                        {
                                            ThreadPool.QueueUserWorkItem(Dao360TGServer.SendSyncMsgDataForTG360ZNZX, data);
                                        }
                                        break;
                                    }
                                #endregion
                            }
                        }
                        else
                        {
                            //如果提问的访客信息不完整退出
                            return;
                        }
                    }
                    else
                    {
                        //如果waitSendMsgInfo传入的信息为空也退出
                        return;
                    }
                }
                catch
                {
                }
            }
            else
            {
                //无条件退出
                return;
            }
        }
        #endregion
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot_BaiduAI
    {
        /// <summary>
        /// The one robot message that SyncMsgDataToBaiduAIServiceOne queues ({cid, sessionid, keyword, chatmsg}) as the
        /// model the batch senders take: a list of one "operator" message, the site taken from the chat of the session.
        /// Null when the data lacks an id or the chat is no longer in the pool. It stood in no piece.
        /// </summary>
        internal static BaiduAIMsgModel GetOneMsgModel(object para)
        {
            // The thread-pool state arrives as object, so anything other than a JObject yields
            // null.
            JObject data = para as JObject;
            if (data == null) return null;
            string sessionid = BelnoRix.ToObjectString(data["sessionid"]);
            // The session id must be read first because the site id comes from the chat in the
            // pool's ChatList, not from the message data.
            ModChatItem chat = EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(sessionid);
            if (chat == null) return null;
            BaiduAIMsgModel model = new BaiduAIMsgModel();
            model.siteid = chat.AppID;
            model.cid = BelnoRix.ToObjectString(data["cid"]);
            model.sessionid = sessionid;
            model.keyword = BelnoRix.ToObjectString(data["keyword"]);
            // The content is stripped of HTML tags in the same way as in the batch model, so both
            // paths send plain text.
            model.msglist.Add(new BaiduAIChatMsgItem() { role = "operator", content = BelnoRix.RemoveHtmlTag(BelnoRix.ToObjectString(data["chatmsg"])) });
            return model;
        }
    }
}
