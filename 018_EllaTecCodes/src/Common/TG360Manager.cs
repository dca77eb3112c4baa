/*
 * Classifies chat visitors who arrive through the 360 hosting channel, and forwards their
 * smart-service message batches to a data-access call. The chat-item checks build on each other:
 * Is360TGVisitor tests only the app type; Is360TGVisitor_360Chat adds the two 360 IM window kinds;
 * Is360TGVisitor_SWTChat takes TG360 items in any other window. The New/Old overloads split the
 * 360Chat group by whether the visitor or session id starts with a fixed prefix. Every method
 * catches its own exceptions and falls back to false or an empty string, or logs the error in the
 * send method.
 */
using System;

using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.JsonEntity.BaiduAI;
using EllaTec.Codes.Dal;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    /*
     360托管服务相关扩展方法
     */
    public class TG360Manager
    {
        public const string ReceiveBaiduAIRobotResponseDataUrl = "http://360tgtoswt.example/Api/BaiduAIResponseDataForTuoGuanRobot.ashx";
        /// <summary>
        /// Callers' ids are lowercased before the StartsWith test, so this prefix must stay
        /// lowercase to ever match.
        /// </summary>
        public const string TG360ZNZXNewVisitorIdentityPrefix = "360znzx_";
        public const string TG360ZNZXInfoSplit = "|||||";
        public static char Current360TGInfoSplit = (char)26;
        public static int moreVisitDeal360TGInfoType = 1;
        public static string TG360ZNZXRobotZhiNengKFMsgName = "TG360_ZNZX_ROBOT_MSG_NAME";
        public static string TG360ZNZXAutoMsgName = "TG360_ZNZX_AUTO_MSG_NAME";
        public static bool IsOpenUpdateLocationUse360DataFlag_QuDao = true;
        public static string UpdateLocationUse360DataInstruction = "TG360_UPDATE_LOCATION_INSTRUCTION";
        public static bool isOpenReplaceZNZXKeyWord = true;

        /// <summary>
        /// 获取 360 托管的“来源”说明
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="isLandingPage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTGVisitorSourceName(string sourceType, bool isLandingPage)
        {
            // An unrecognized source type, null included, ends with an empty string, because null
            // never equals either literal.
            var result = string.Empty;

            try
            {
                var is360TGLandingPageVisitor = (sourceType == "360tglandingpage");

                if (is360TGLandingPageVisitor)
                {
                    // For landing-page visitors the result is a key rather than display text,
                    // chosen by isLandingPage; for example ("360tglandingpage", true) gives the
                    // LANDINGPAGE key.
                    result = isLandingPage ? "TG360_LANDINGPAGE_SOURCE_NAME" : "TG360_SOURCE_NAME";
                }
                else
                {
                    var is360TGVisitor1 = (sourceType == "360tg");
                    if (is360TGVisitor1)
                    {
                        // isLandingPage has no effect on this branch; "360tg" always yields this
                        // fixed text.
                        result = "360托管1";
                    }
                    else
                    {
                        result = string.Empty;
                    }
                }
            }
            catch
            {
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// 异步发送、保存访客的托管服务智能客服对话数据
        /// </summary>
        /// <param name="state"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SendAndSaveBaiduAIMsgData(object state)
        {
            try
            {
                // `as` turns a state of any other type into null, so a wrong argument ends the
                // method quietly instead of throwing.
                var baiduAIMsgModel = state as BaiduAIMsgModel;

                if (baiduAIMsgModel == null)
                {
                    return;
                }

                // Each required field is checked in turn, and any empty one drops the whole batch
                // without logging.
                if (String.IsNullOrEmpty(baiduAIMsgModel.siteid))
                {
                    return;
                }

                if (String.IsNullOrEmpty(baiduAIMsgModel.cid))
                {
                    return;
                }

                if (String.IsNullOrEmpty(baiduAIMsgModel.sessionid))
                {
                    return;
                }

                // An empty list is skipped too, so the service call is made only when there is at
                // least one message.
                if (baiduAIMsgModel.msglist == null || baiduAIMsgModel.msglist.Count == 0)
                {
                    return;
                }

                // The returned string is not examined further; only thrown exceptions reach the
                // log below.
                string log = Dao360TGServer.SendSyncMsgDataListToBaiduAIServiceBatchFor360ZNZX(baiduAIMsgModel);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("同步到智服版360托管服务智能客服对话数据异常：" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// 判断当前聊天窗口的访客是不是360托管访客
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor(ModChatItem chatItem)
        {
            var result = false;

            try
            {
                // The null check stops a missing chat item from throwing, and the result stays
                // false.
                if (chatItem != null && chatItem.AppType == EnumAppType.TG360)
                {
                    result = true;
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// 判断当前聊天窗口的访客是不是360托管的360IM访客（包括新、老360IM托管访客）
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360Chat(ModChatItem chatItem)
        {
            var result = false;

            try
            {
                if (chatItem != null && chatItem.AppType == EnumAppType.TG360)
                {
                    // Only these two window kinds form the 360 IM group; Is360TGVisitor_SWTChat
                    // accepts exactly the other TG360 items.
                    if (chatItem.ChatWindow == EnumChatWindowType.QuDaoChatWindow
                        || chatItem.ChatWindow == EnumChatWindowType.Chat360ChatWindow)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// 判断当前聊天窗口的访客是不是360托管的360IM访客（新托管访客）
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatNew(ModChatItem chatItem)
        {
            var result = false;
            string visitorID = null;
            string sessionId = null;
            bool is360TGVisitor;

            try
            {
                is360TGVisitor = Is360TGVisitor_360Chat(chatItem);

                if (is360TGVisitor)
                {
                    // SwtVisitorInfo is read without a null check; if it is null, the exception is
                    // caught and the result stays false.
                    visitorID = chatItem.SwtVisitorInfo.VisitorID;
                    sessionId = chatItem.SessionID;
                    result = Is360TGVisitor_360ChatNew(visitorID, sessionId);
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// 判断当前聊天窗口的访客是不是360托管的360IM访客（老360IM托管访客）
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatOld(ModChatItem chatItem)
        {
            var result = false;
            string visitorID = null;
            string sessionId = null;
            bool is360TGVisitor;

            try
            {
                is360TGVisitor = Is360TGVisitor_360Chat(chatItem);

                if (is360TGVisitor)
                {
                    visitorID = chatItem.SwtVisitorInfo.VisitorID;
                    sessionId = chatItem.SessionID;
                    // The negation is applied only after the 360Chat test passed, so a non-360
                    // item returns false here. Old and New therefore never both return true, but
                    // both return false if reading the visitor info throws.
                    result = !Is360TGVisitor_360ChatNew(visitorID, sessionId);
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// 根据访客标识和会话标识判断是不是360托管的新360IM托管访客
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatNew(string cid, string sid)
        {
            var result = false;

            try
            {
                // Example: the cid "360ZNZX_abc" lowercases to "360znzx_abc" and matches. A null
                // or empty cid falls through to the session id check.
                if (String.IsNullOrEmpty(cid) == false && cid.ToLower().StartsWith(TG360ZNZXNewVisitorIdentityPrefix))
                {
                    result = true;
                }

                // The !result guard skips this check once the visitor id has matched; either id
                // alone is enough to mark the visitor as new.
                if (!result && String.IsNullOrEmpty(sid) == false && sid.ToLower().StartsWith(TG360ZNZXNewVisitorIdentityPrefix))
                {
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// 判断当前聊天窗口的访客是不是通过360托管工具打开的SWT客户版聊天窗口中服务的
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_SWTChat(ModChatItem chatItem)
        {
            var result = false;

            try
            {
                // Every TG360 item whose window is neither 360 IM kind counts here, so for any
                // non-null chat item this method and Is360TGVisitor_360Chat never both return
                // true.
                if (chatItem != null
                    && chatItem.AppType == EnumAppType.TG360
                    && chatItem.ChatWindow != EnumChatWindowType.QuDaoChatWindow
                    && chatItem.ChatWindow != EnumChatWindowType.Chat360ChatWindow)
                {
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
