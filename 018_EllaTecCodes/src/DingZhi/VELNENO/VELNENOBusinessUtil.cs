/*
 * Handles two chat events for a customer-service session. It forwards the visitor's chat item to
 * TransferHttpUtil, and it turns a JSON list of robot script messages into one immediate message
 * plus timed follow-up questions. The script list arrives HTML- and URL-encoded, and each entry's
 * interval delays every entry after it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.VELNENO
{
    /// <summary>
    /// Customer-service add-on for site VELNENO: forwards visitor details and sends or
    /// schedules robot script messages.
    /// </summary>
    public partial class VELNENOBusinessUtil
    {
        #region  对外方法处理

        /// <summary>
        /// 当访客/客服访问动态页面时，自动发送访客信息发送到访客集合,供POST接口调研返回。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendVisitorInfo(string sessinId)
        {
            ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessinId);
            TransferHttpUtil.SendVisitorInfo(chatItem);
        }

        #endregion

        #region 1202机器人
        /// <summary>
        /// 开始发送机器人话术
        /// </summary>
        /// <param name="sessionid">会话Id</param>
        /// <param name="text">话术内容，json字符串</param>
        /// <param name="time">发送的时间</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ApplyKeHuServiceRobotMsg(string sessionid, int kind, string text, int id, DateTime time)
        {
            try
            {
                LrCommonHelper.VerifyChatAndSite(sessionid, out ModChatItem chatItem, out ModSwtPoolSyncItem siteItem);
                if (siteItem == null || chatItem == null)
                {
                    return;
                }

                // Quote entities are restored before URL-decoding so the result parses as JSON. A
                // "null" payload or malformed JSON ends in the catch, which logs the raw text.
                string cont = HttpUtility.UrlDecode(text.Replace("&quot;", "\""));
                List<ThirdRobotMsgTextModel> list = JsonConvert.DeserializeObject<List<ThirdRobotMsgTextModel>>(cont);
                // This is a running sum of earlier intervals in seconds. With intervals 5, 10 and
                // 3, the first entry goes out now, the second is scheduled at time+5s and the
                // third at time+15s, so the last entry's interval never affects any send.
                int totalSeconds = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    ThirdRobotMsgTextModel item = list[i];
                    // Only the first entry is sent straight away through the hosting server; the
                    // rest are added to the chat's follow-up question list with a scheduled time.
                    bool isSend = (i == 0);
                    if (isSend)
                    {
                        DaoTuoGuanServer.SendSwtMsgTuoGuan(siteItem, chatItem, (string)item.msgtext, null);
                    }
                    else
                    {
                        ModRobotHuaShu_Answer_FollowUpQuestion follow = new ModRobotHuaShu_Answer_FollowUpQuestion
                        {
                            CreateTime = time,
                            Question = (string)item.msgtext
                        };
                        follow.ScheduledSendTime = time.AddSeconds((double)totalSeconds);
                        ((ModRobotHuaShuItem)chatItem.RobotHuaShuInfo).FollowUpQuestions.Add(follow);
                    }
                    totalSeconds += item.timeinterval;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "dzlog:ApplyKeHuServiceRobotMsg: sessionid:" + sessionid + ";text:" + text);
            }
        }
        #endregion
    }
}
