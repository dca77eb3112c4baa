/*
 * Three handlers each take a JSON parameter string, check the chat and its site, then deliver a
 * reply or fetch online site groups for that chat. Each handler builds a JObject with boolResult
 * and resultMsg. An LrException becomes the page message as it stands, while any other exception
 * is logged. Every handler then runs the same script call on mainForm with the compact JSON
 * embedded in it. SendCrossSiteWebChat forwards a reply only when the site reports itself online.
 * ReplyWebChatFromMobile retries the send, and GetCrossSiteOnlineGroups polls for groups, each up
 * to five times.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// 跨站转移网页客服
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SendCrossSiteWebChat(object parames)
        {
            // resultMsg stays empty on success, so the page then receives boolResult true with an
            // empty message.
            string resultMsg = "";
            var returnObj = new JObject();
            bool boolResult = false;
            try
            {
                // A non-string argument throws InvalidCastException here, which lands in the
                // general catch and is logged.
                var jObject = ((string)parames).ToJObject();
                if (jObject == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                string chatId = jObject["chatId"].ToObjectString();

                string content = jObject["content"].ToObjectString();
                if (string.IsNullOrEmpty(content))
                {
                    throw new LrException("内容为空");
                }

                #region 验证合法性

                ModChatItem chat;
                ModSwtPoolSyncItem siteSync;
                // Fills chat and siteSync, which every later step reads; chatId is passed through
                // without its own emptiness check.
                LrCommonHelper.VerifyChatAndSite(chatId, out chat, out siteSync);
                string siteName = chat.siteName;

                //判断站点群组是否可用
                if (!content.IsSiteExist(chat.siteName, siteSync))
                {
                    throw new LrException("回复消息中站点暂时不可用");
                }
                #endregion


                // boolResult is set before the DouYin branch and the forced send, so if
                // ForceSendChat throws, the page gets true together with that exception's message.
                if (siteSync.IsOnline(chatId, content))
                {
                    boolResult = true;
                    if (chat.AppType == EnumAppType.DouYinKF)
                    {
                        string oname = siteSync.name;
                        // The anonymous object captures the values now, so the background task
                        // reads these copies rather than chat.
                        var item = new
                        {
                            oname,
                            content = string.Format("^^说good--,,客服回复了消息,,回复客户:{2},,来自站点:[演示网客服] ({0}),,来自站点群组:{1}", oname, siteName, content),
                            openid = chat.SwtVisitorInfo.VisitorID,
                            dyid = chat.userid,
                        };
                        // The task is started and not awaited; its return value is discarded, and
                        // its exceptions never reach the catch blocks of this method.
                        new TaskFactory().StartNew(() =>
                        {
                            var ret = DaoDouYinKF.SendSystemMessage(item.oname, item.content, item.openid, item.dyid);
                        });
                    }
                    // Runs for every app type, including DouYinKF, right after the system-message
                    // task is started.
                    LrCommonHelper.ForceSendChat(siteSync.moudle, siteSync.name, chat.sendId, siteName, content);
                }
                else
                {
                    // In the offline case boolResult stays false, and only this hint is returned.
                    resultMsg = "未能直接发送消息,请尝试;点击\"温馨提示\"\"手机客户端\"菜单使用手机发送";
                }
            }
            catch (LrException ex)
            {
                resultMsg = ex.Message;
            }
            catch (Exception ex)
            {
                resultMsg = ex.Message;
                // Only unexpected exceptions are logged; LrException messages go straight to the
                // page.
                ErrorLog.AddErrorLog(ex, "网页客服消息失败");
            }
            returnObj.Add("boolResult", boolResult);
            returnObj.Add("resultMsg", resultMsg);
            string strret = returnObj.ToString(Formatting.None);
            // Formatting.None keeps the result JSON on a single line inside the script text.
            this.mainForm.ExecuteJavascript($"06938956100550823132瑟瑟发抖23132()06938956100550823132{strret}06938956100550823132紧张啥()06938956100550823132成功啦,bbb());");
        }

        /// <summary>
        /// 手机端回答网页客服
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReplyWebChatFromMobile(object parames)
        {
            string resultMsg = "";
            var returnObj = new JObject();
            bool boolResult = false;
            try
            {
                var jObject = ((string)parames).ToJObject();
                if (jObject == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                string chatId = jObject["chatId"].ToObjectString();// chatId的全路径，GroupID:站点群组名+webchatId,sendId=asiteName|客户id
                string siteGroup = jObject["siteGroup"].ToObjectString();
                string content = jObject["content"].ToObjectString();
                // autoReply and msgId are optional and are forwarded unchanged, even when empty.
                string autoReply = jObject["autoReply"].ToObjectString();
                string msgId = jObject["msgId"].ToObjectString();

                if (string.IsNullOrEmpty(siteGroup) || string.IsNullOrEmpty(content))
                {
                    throw new LrException(LrErrorMsg.Error);
                }

                #region 验证合法性

                ModChatItem chat;
                ModSwtPoolSyncItem siteSync;
                LrCommonHelper.VerifyChatAndSite(chatId, out chat, out siteSync);

                #endregion


                // There are up to five attempts, with a 100 ms sleep after each failure, so five
                // failures take about 500 ms before the reply is sent.
                for (int i = 0; i < 5; i++)
                {
                    // Weixin692 chats send directly through siteSync; every other app type goes
                    // through the HTTP transfer first.
                    if (chat.AppType == EnumAppType.Weixin692)
                    {
                        if (siteSync.SendTxtMsg(chatId, siteGroup, content, autoReply, msgId))
                        {
                            boolResult = true;
                            break;
                        }
                    }
                    else
                    {
                        // Item1 is the success flag and Item2 the message; on failure, Item2 is
                        // kept so the last attempt's text reaches the page.
                        var retObj = DaoRobot.HttpCrossSiteTransfer(chat.AppType.ToString(), chat.siteName, chatId, siteGroup, content, siteSync.name, siteSync.GetSign(), autoReply, msgId);
                        if (retObj.Item1)
                        {
                            boolResult = true;
                            // After a successful transfer, this local send is still made, but its
                            // result is ignored.
                            siteSync.SendTxtMsg(chatId, siteGroup, content, autoReply, msgId);
                            break;
                        }
                        else
                        {
                            // For Weixin692 failures nothing sets resultMsg, so it stays empty
                            // after five failed attempts.
                            resultMsg = retObj.Item2;
                        }
                    }
                    Thread.Sleep(100);
                }
            }
            catch (LrException ex)
            {
                resultMsg = ex.Message;
            }
            catch (Exception ex)
            {
                // Unlike SendCrossSiteWebChat, general errors here return the fixed
                // LrErrorMsg.Error text instead of the exception message.
                resultMsg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "网页客服消息失败");
            }
            returnObj.Add("boolResult", boolResult);
            returnObj.Add("resultMsg", resultMsg);
            string strret = returnObj.ToString(Formatting.None);
            this.mainForm.ExecuteJavascript($"06938956100550823132瑟瑟发抖23132()06938956100550823132{strret}06938956100550823132紧张啥()06938956100550823132成功啦,bbb());");
        }
        /// <summary>
        /// 跨站群聊
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetCrossSiteOnlineGroups(object parames)
        {
            string resultMsg = "";
            var returnObj = new JObject();
            bool boolResult = false;
            // The array is created outside the try, so onlineSiteGroups is always in the response
            // and is empty on any failure.
            var siteGroupsArray = new JArray();
            try
            {
                var jObject = ((string)parames).ToJObject();
                if (jObject == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                string siteGroup = jObject["siteGroup"].ToObjectString();
                // Only siteGroup is checked for emptiness; chatId goes to VerifyChatAndSite as it
                // is.
                string chatId = jObject["chatId"].ToObjectString();

                if (string.IsNullOrEmpty(siteGroup))
                {
                    throw new LrException(LrErrorMsg.Error);
                }

                #region 验证合法性
                ModChatItem chat;
                ModSwtPoolSyncItem siteSync;
                LrCommonHelper.VerifyChatAndSite(chatId, out chat, out siteSync);

                //判断站点群组是否在线
                for (int i = 0; i < 5; i++)
                {
                    // The out parameter overwrites resultMsg on each attempt, so the page gets the
                    // message from the last call, even when it succeeds.
                    var siteGroups = DaoSwtServer.GetCrossSiteOnlineUser(siteSync, siteGroup, out resultMsg);
                    // A null or empty list counts as a failed attempt and leads to another poll
                    // after the sleep.
                    if (siteGroups != null && siteGroups.Count > 0)
                    {
                        foreach (var item in siteGroups)
                        {
                            siteGroupsArray.Add(item);
                        }
                        boolResult = true;
                        break;
                    }
                    Thread.Sleep(100);
                }
                #endregion

            }
            catch (LrException ex)
            {
                resultMsg = ex.Message;
            }
            catch (Exception ex)
            {
                resultMsg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "跨站群聊失败");
            }
            returnObj.Add("boolResult", boolResult);
            returnObj.Add("resultMsg", resultMsg);
            // The groups array is added to the response after the two flags.
            returnObj.Add("onlineSiteGroups", siteGroupsArray);
            string strret = returnObj.ToString(Formatting.None);
            this.mainForm.ExecuteJavascript($"06938956100550823132瑟瑟发抖23132()06938956100550823132{strret}06938956100550823132紧张啥()06938956100550823132成功啦,bbb());");
        }
    }
}
