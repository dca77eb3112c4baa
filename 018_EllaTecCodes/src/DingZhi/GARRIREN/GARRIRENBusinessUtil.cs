/*
 * Scans a visitor's chat text for phone, WeChat and QQ contacts using regex patterns held in
 * static fields. When a contact is found, it submits the chat's archive to the configured endpoint
 * on a background task. ParsingGuestMessages strips HTML, runs each pattern through RegexHandle,
 * and hands off to SubmitRobotReplyNocache. That method builds the payload from the verified chat
 * and site and posts it through HttpBetterPost with retries. The caller learns only whether a
 * contact was found, while the post's outcome is recorded separately in the chat log.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.GARRIREN
{
    public class GARRIRENBusinessUtil
    {
        /// <summary>
        /// Endpoint that SubmitRobotReplyNocache posts the archive JSON to.
        /// </summary>
        static string url;
        /// <summary>
        /// Regex patterns for contacts, which ParsingGuestMessages applies in the order phoneNum,
        /// phoneNum2, Wechat, QQ.
        /// </summary>
        static string Wechat;
        static string QQ;
        static string phoneNum;
        static string phoneNum2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSiteMatch(string siteId)
        {
            return false;
        }

        /// <summary>
        /// 遍历对话中的留言信息
        /// </summary>
        /// <param name="text">遍历出来的txt消息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<bool, string> ParsingGuestMessages(string sid, string text)
        {
            // The result is (found, message): message stays empty unless an exception is caught,
            // and found becomes true only after some pattern matched.
            var flag = false;
            var msg = "";
            var phone = "";
            var wx = "";
            var qq = "";
            try
            {
                // A null text throws here and lands in the catch, so the caller gets (false, error
                // message) instead of an exception.
                text = BelnoRix.RemoveHtmlTag(text.ToString());

                // Text containing any of these markers is rejected before matching and returns
                // (false, "") without submitting anything.
                if ((text.Contains("12345") || text.Contains("微信") || text.Contains("QQ") || text.Contains("qq")) || text.Contains("30000"))
                {
                    return new Tuple<bool, string>(flag, msg);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    // Each pattern's matches are removed from the text before the next pattern
                    // runs, so a number already taken as a phone is not found again by the WeChat
                    // or QQ pattern.
                    var regAllTele = RegexHandle(text, phoneNum);

                    if (regAllTele != null && regAllTele.Count > 0)
                    {
                        flag = true;
                        phone = regAllTele.FirstOrDefault();
                        foreach (var item in regAllTele)
                            text = text.Replace(item, "");
                    }
                    // If both phone patterns match, phone ends up as the first match of phoneNum2,
                    // overwriting the value from phoneNum.
                    var regAllTele2 = RegexHandle(text, phoneNum2);

                    if (regAllTele2 != null && regAllTele2.Count > 0)
                    {
                        flag = true;
                        phone = regAllTele2.FirstOrDefault();
                        foreach (var item in regAllTele2)
                            text = text.Replace(item, "");
                    }

                    var regWx = RegexHandle(text, Wechat);
                    if (regWx != null && regWx.Count > 0)
                    {
                        flag = true;
                        wx = regWx.FirstOrDefault();
                        foreach (var item in regWx)
                            text = text.Replace(item, "");
                    }
                    var regQQ = RegexHandle(text, QQ);
                    if (regQQ != null && regQQ.Count > 0)
                    {
                        flag = true;
                        qq = regQQ.FirstOrDefault();
                        foreach (var item in regQQ)
                            text = text.Replace(item, "");
                    }
                }
                // Tested alongside flag because FirstOrDefault can yield an empty string when a
                // pattern matches zero-length text.
                if (flag && (!string.IsNullOrEmpty(phone) || !string.IsNullOrEmpty(wx) || !string.IsNullOrEmpty(qq)))
                {
                    // Fire-and-forget: the method returns without waiting, and failures inside the
                    // task are logged there and never reach the caller.
                    var task = new TaskFactory().StartNew(() =>
                    {
                        SubmitRobotReplyNocache(sid, phone, wx, qq);
                    });
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "_ValidateForm");
                msg = "验证表单出现异常:" + e.Message;
            }
            return new Tuple<bool, string>(flag, msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SubmitRobotReplyNocache(object sid, object phone, object wx, object qq)
        {
            try
            {
                // Both the chat and its site must resolve; otherwise only a marker is logged and
                // nothing is submitted.
                LrCommonHelper.VerifyChatAndSite((string)sid, out ModChatItem chatItem, out ModSwtPoolSyncItem siteItem);
                if (chatItem == null || siteItem == null)
                {
                    ErrorLog.AddLog("CommonBusinessUtil.SubmitRobotReplyNocache_internal_start");
                    return;
                }

                ModSubmitArchive newChatMsgObj = new ModSubmitArchive();
                JObject submitValue = newChatMsgObj.GetSubmitValue(siteItem, chatItem, null);
                if (submitValue == null)
                {
                    return;
                }

                string submitApi = url;
                string jsonStr = submitValue.ToString(Formatting.Indented);
                // One initial post plus up to three retries 500 ms apart gives at most four
                // attempts, each blocking this background thread.
                int retryCount = 0;
                Tuple<bool, string> r = HttpBetterPost(submitApi, jsonStr, 10000);
                while (!r.Item1 && retryCount < 3)
                {
                    retryCount++;
                    Thread.Sleep(500);
                    r = HttpBetterPost(submitApi, jsonStr, 10000);
                }

                // The outcome is written against the chat through CustomizedMsg, with the last
                // error text appended on failure.
                if (r.Item1)
                {
                    DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, (string)sid, "CommonBusinessUtil.SubmitRobotReplyNocache_web_success");
                }
                else
                {
                    DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, (string)sid, string.Concat("CommonBusinessUtil.SubmitRobotReplyNocache_web_failed: ", r.Item2));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SubmitRobotReplyNocache");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Tuple<bool, string> HttpBetterPost(object submitApi, object jsonStr, int timeout)
        {
            bool successsubmit = false;
            string errorMessage = string.Empty;
            try
            {
                Dictionary<string, string> CommonHeadParam = new Dictionary<string, string>
                {
                    { "Content-Type", "application/json" }
                };
                // A fresh CookieContainer per call means no cookies carry over between retries.
                string token = HttpUtil.SendHttpPost((string)submitApi, (string)jsonStr, new CookieContainer(), 30000, CommonHeadParam);
                if (string.IsNullOrEmpty(token))
                {
                    errorMessage = "SendHttpPost response result is null";
                }
                else
                {
                    // A body that is not JSON throws here and is reported through the catch as an
                    // exception message.
                    JObject tokenObj = JObject.Parse(token);

                    // A missing "code" reads as 0 and a missing "msg" as empty, so such a body
                    // counts as a failure with an empty error text; only code 200 is success.
                    int code = tokenObj["code"]?.Value<int>() ?? 0;
                    string msg = tokenObj["msg"]?.Value<string>() ?? string.Empty;

                    if (code == 200)
                    {
                        successsubmit = true;
                    }
                    else
                    {
                        errorMessage = msg;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "SendHttpPost response exception: " + ex.Message;
                ErrorLog.AddErrorLog(ex, "HttpBetterPost");
            }
            return new Tuple<bool, string>(successsubmit, errorMessage);
        }

        /// <summary>
        /// 正则匹配结果处理
        /// </summary>
        /// <param name="msgtxt">文本</param>
        /// <param name="pattern">正则</param>
        /// <returns>返回匹配到的list</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> RegexHandle(object msgtxt, object pattern)
        {
            try
            {
                // Collects match values in text order, so a text holding two matching numbers
                // yields both strings. No match gives an empty list, while an invalid pattern or
                // null argument ends in the catch and yields null, which callers test for.
                List<string> matches = new List<string>();
                MatchCollection mcol = Regex.Matches((string)msgtxt, (string)pattern);
                if (mcol.Count > 0)
                {
                    for (int i = 0; i < mcol.Count; i++)
                    {
                        matches.Add(mcol[i].Value);
                    }
                }
                return matches;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "RegexHandle");
                return null;
            }
        }
    }
}
