/*
 * Finds phone numbers and WeChat-style IDs in visitor chat text, stores them in the visitor
 * archive, and submits chat archives to a configured HTTP endpoint. Both text parsers run the same
 * chain of four regex passes through GetMatchListFromString. Each pass deletes its matches from
 * the text before the next pass runs, so later, looser patterns only see what earlier ones left. A
 * hit sets the chat's IsLeavingPhone flag, updates or adds the cached entry in
 * AsApplication.VisitorArchivesList, persists it through DaoArchives and appends a note with
 * AppendMessage. SubmitArchive looks up the chat and site with LrCommonHelper.VerifyChatAndSite,
 * posts JSON and reports the outcome as a (success, message) tuple.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.LORRARIA
{
    public partial class LORRARIABusinessUtil
    {
        /// <summary>
        /// Holds a single user ID; it is public and static, so it is shared by every caller in the
        /// process.
        /// </summary>
        public static List<string> UserIds = new List<string> { "PEC250007" };

        /// <summary>
        /// Matches an optional +86 prefix (with an optional separator), then 1 and a digit from 3
        /// to 9, then 9 to 16 digits, spaces, asterisks, dots, hyphens or underscores. The match
        /// can therefore include masking or spacing characters, such as "138 1234 5678".
        /// </summary>
        private static string mobile = @"(?:\+?86[- _]?)?1[3-9][\d\s\*\.\-_]{9,16}";
        /// <summary>
        /// Matches one of the listed keywords, then any colons or whitespace, then a 5 to 30
        /// character ID; the stored match includes the keyword itself.
        /// </summary>
        private static string wxKeyword = @"(?:微信|vx|wx|weixin|VX|wx号|微信号|私加|私信)[：:\s]*[a-zA-Z0-9\-_]{5,30}";
        /// <summary>
        /// Matches a letter followed by 5 to 19 letters, digits, hyphens or underscores (6 to 20
        /// characters in all), with no letter or digit directly before or after it.
        /// </summary>
        private static string wxPure = @"(?<![a-zA-Z0-9])[a-zA-Z][-_a-zA-Z0-9]{5,19}(?![a-zA-Z0-9])";
        /// <summary>
        /// Matches a run of 6 to 20 digits standing on its own, so it only sees digits left over
        /// after the mobile pass has removed its matches.
        /// </summary>
        private static string wxDigits = @"(?<![a-zA-Z0-9])\d{6,20}(?![a-zA-Z0-9])";

        /// <summary>
        /// 判断传入的站点ID是否在业务负责范围内
        /// </summary>
        public static bool IsSiteMatch(string siteId)
        {
            // Only the exact string "1" matches; null and any other value return false.
            return siteId == "1";
        }

        /// <summary>
        /// 组合提交存档业务
        /// </summary>
        public static Tuple<bool, string> SubmitArchive(string sessionID)
        {
            // Stays empty if the chat or site lookup fails, so the caller then receives (false,
            // "").
            string message = "";
            bool result = false;

            ModChatItem chatItem;
            ModSwtPoolSyncItem swtPoolSyncItem;
            LrCommonHelper.VerifyChatAndSite(sessionID, out chatItem, out swtPoolSyncItem);

            if (chatItem != null && swtPoolSyncItem != null)
            {
                // The target URL comes from the site's own settings, so each site can post to a
                // different endpoint.
                var submitArchiveUrl = swtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.SubmitArchiveUrl);
                var swtItem = new ModSubmitArchive();
                var postData = swtItem.GetSubmitValue(swtPoolSyncItem, chatItem, null);

                try
                {
                    var res = CustomerHttpUtil.SendHttpsPost(submitArchiveUrl, postData.ToString(Newtonsoft.Json.Formatting.None), null, 10000);
                    if (!string.IsNullOrEmpty(res))
                    {
                        try
                        {
                            var jobj = res.ToJObject(true);
                            // Success depends only on the response's "code" field reading as the
                            // string "200"; any other code, including a missing one, falls to the
                            // failure branch.
                            if (jobj["code"].ToObjectString() == "200")
                            {
                                message = "提交存档成功";
                                result = true;
                            }
                            else
                            {
                                // The code and message are joined with no separator, e.g. code
                                // "500" and message "busy" give "...CODE:500busy"; the format
                                // string has no placeholders.
                                message = string.Format("提交存档失败，CODE:" + jobj["code"].ToObjectString() + jobj["message"].ToObjectString());
                            }
                        }
                        catch (Exception e)
                        {
                            // Reached when the response is not valid JSON or reading its fields
                            // throws; result stays false.
                            ErrorLog.AddErrorLog(e, "请求数据格式错误：");
                            message = "提交存档失败，请求数据错误！";
                        }
                    }
                    else
                    {
                        message = "提交存档失败，未请求到任何内容";
                    }

                    // Failures log the URL and the full request body, to help diagnose the
                    // request; the success branch logs only the message.
                    if (!result)
                    {
                        ErrorLog.AddLog("提交存档失败：" + message + "，请求地址：" + submitArchiveUrl + "，请求参数：" + postData.ToString(Newtonsoft.Json.Formatting.None));
                    }
                    else
                    {
                        ErrorLog.AddLog("提交存档失败：" + message);
                    }
                    AppendMessage(chatItem, string.Format("客服[{0}]提交存档，状态：{1}，消息：{2}", swtPoolSyncItem.UserID, result, message));
                }
                catch (Exception e)
                {
                    // Any exception from the POST or from AppendMessage is logged and swallowed;
                    // the tuple still returns whatever result and message were set before the
                    // throw.
                    ErrorLog.AddErrorLog(e, "Exception-EllaTecMini --> SubmitArchive()");
                }
            }

            return new Tuple<bool, string>(result, message);
        }

        /// <summary>
        /// 辅助函数：提取所有匹配的正则列表
        /// </summary>
        private static List<string> GetMatchListFromString(object str, object pattern)
        {
            // On any exception, such as a null or non-string argument failing the casts or
            // Regex.Matches, this returns null instead of throwing, so every caller checks for
            // null as well as an empty list.
            try
            {
                List<string> list = new List<string>();
                MatchCollection mc = Regex.Matches((string)str, (string)pattern);
                if (mc.Count > 0)
                {
                    for (int i = 0; i < mc.Count; i++)
                    {
                        list.Add(mc[i].Value);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Exception-EllaTecMini --> GetMatchListFromString()");
                return null;
            }
        }

        /// <summary>
        /// 访客私留手机联系方式
        /// </summary>
        public static void VisirorLeavingPhone(int kind, string sessionId, string text, DateTime time)
        {
            try
            {
                var isLeavingPhone = false;
                // Tags are stripped first so HTML markup cannot create or split matches.
                text = text.ToString().RemoveHtmlTag();
                string resultMobile = "", resultWX = "";

                if (!string.IsNullOrEmpty(text))
                {
                    // Phones are extracted first and removed from the text; otherwise their digits
                    // would be picked up again by the wxDigits pass.
                    List<string> mobiles = GetMatchListFromString(text, mobile);
                    if (mobiles != null && mobiles.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultMobile = mobiles.FirstOrDefault();
                        foreach (var item in mobiles) text = text.Replace(item, "");
                    }

                    // Each of the three WeChat passes overwrites resultWX, so the last pass with a
                    // hit wins. Example: "wx:abc12345 13812345678" first loses "13812345678" to
                    // the mobile pass; this pass then takes "wx:abc12345", and nothing is left for
                    // the later passes.
                    List<string> wxKeyList = GetMatchListFromString(text, wxKeyword);
                    if (wxKeyList != null && wxKeyList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = wxKeyList.FirstOrDefault();
                        foreach (var item in wxKeyList) text = text.Replace(item, "");
                    }

                    List<string> wxList = GetMatchListFromString(text, wxPure);
                    if (wxList != null && wxList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = wxList.FirstOrDefault();
                        foreach (var item in wxList) text = text.Replace(item, "");
                    }

                    List<string> numList = GetMatchListFromString(text, wxDigits);
                    if (numList != null && numList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = numList.FirstOrDefault();
                        foreach (var item in numList) text = text.Replace(item, "");
                    }
                }

                // Continues only if at least one extracted value is non-empty; otherwise nothing
                // is looked up or written.
                if (isLeavingPhone && (!string.IsNullOrEmpty(resultMobile) || !string.IsNullOrEmpty(resultWX)))
                {
                    ModChatItem chatItem;
                    ModSwtPoolSyncItem swtItem;
                    LrCommonHelper.VerifyChatAndSite(sessionId, out chatItem, out swtItem);
                    if (chatItem != null)
                    {
                        // Both Mobile and WXCode are overwritten even when empty, so a message
                        // with only a phone clears any WXCode stored earlier.
                        chatItem.IsLeavingPhone = true;
                        var visitorA = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);
                        if (visitorA != null)
                        {
                            visitorA.Mobile = resultMobile;
                            visitorA.WXCode = resultWX;
                            AsApplication.VisitorArchivesList.Update(visitorA);
                        }
                        else
                        {
                            visitorA = new ModVisitorArchivesItem();
                            visitorA.ID = chatItem.SwtVisitorInfo.VisitorID;
                            visitorA.Mobile = resultMobile;
                            visitorA.WXCode = resultWX;
                            AsApplication.VisitorArchivesList.Add(visitorA);
                        }

                        // The returned result is not inspected; the cache has already been updated
                        // regardless of whether the database write succeeds.
                        var result = DaoArchives.UpdateVisitorArchives((int)chatItem.AppType, swtItem.SiteId, swtItem.UserID, swtItem.SN, swtItem.UserID, visitorA);
                        // The kind value is placed at the front of the appended note; the "微信"
                        // label is followed by resultMobile and the "手机号" label by resultWX.
                        AppendMessage(chatItem, kind.ToString() + "微信：" + resultMobile + "  手机号：" + resultWX + " ");
                    }
                }
            }
            catch (Exception ex)
            {
                // All exceptions are logged and swallowed, and callers get no signal that anything
                // failed.
                ErrorLog.AddErrorLog(ex, "Exception-EllaTecMini --> VisirorLeavingPhone()微信手机号机制异常！");
            }
        }

        /// <summary>
        /// 客人发消息，解析出微信或者手机信息，存到存档里
        /// </summary>
        public static Tuple<bool, string> ParsingGuestMessages(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, int id, string text)
        {
            // Unlike VisirorLeavingPhone, this takes the chat and site items from the caller
            // rather than looking them up, and reports back through the returned tuple.
            bool isLeavingPhone = false;
            string exContent = "";
            string resultMobile = "", resultWX = "";

            try
            {
                text = text.ToString().RemoveHtmlTag();
                // The negations reduce to "contains any of the four phrases". The method returns
                // (false, "") early when the text contains any of those phrases or contains "不是".
                // Parsing therefore runs only on text that has none of them.
                if (!(!text.Contains("我的手机号") && !text.Contains("这是我的手机") && !text.Contains("这是我的微信") && !text.Contains("我的微信是")) || text.Contains("不是"))
                {
                    return new Tuple<bool, string>(isLeavingPhone, exContent);
                }

                if (!string.IsNullOrEmpty(text))
                {
                    // Uses the same removal order as VisirorLeavingPhone: mobile first, then
                    // keyword, pure and digit IDs, with each later WeChat hit replacing resultWX.
                    List<string> mobiles = GetMatchListFromString(text, mobile);
                    if (mobiles != null && mobiles.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultMobile = mobiles.FirstOrDefault();
                        foreach (var item in mobiles) text = text.Replace(item, "");
                    }

                    List<string> wxKeyList = GetMatchListFromString(text, wxKeyword);
                    if (wxKeyList != null && wxKeyList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = wxKeyList.FirstOrDefault();
                        foreach (var item in wxKeyList) text = text.Replace(item, "");
                    }

                    List<string> wxList = GetMatchListFromString(text, wxPure);
                    if (wxList != null && wxList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = wxList.FirstOrDefault();
                        foreach (var item in wxList) text = text.Replace(item, "");
                    }

                    List<string> numList = GetMatchListFromString(text, wxDigits);
                    if (numList != null && numList.Count > 0)
                    {
                        isLeavingPhone = true;
                        resultWX = numList.FirstOrDefault();
                        foreach (var item in numList) text = text.Replace(item, "");
                    }
                }

                // isLeavingPhone has already been set by any match, so the returned flag is true
                // even when chatItem is null and nothing is stored.
                if (isLeavingPhone && (!string.IsNullOrEmpty(resultMobile) || !string.IsNullOrEmpty(resultWX)))
                {
                    if (chatItem != null)
                    {
                        chatItem.IsLeavingPhone = true;
                        var visitorA = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);
                        if (visitorA != null)
                        {
                            visitorA.Mobile = resultMobile;
                            visitorA.WXCode = resultWX;
                            AsApplication.VisitorArchivesList.Update(visitorA);
                        }
                        else
                        {
                            visitorA = new ModVisitorArchivesItem();
                            visitorA.ID = chatItem.SwtVisitorInfo.VisitorID;
                            visitorA.Mobile = resultMobile;
                            visitorA.WXCode = resultWX;
                            AsApplication.VisitorArchivesList.Add(visitorA);
                        }

                        var result = DaoArchives.UpdateVisitorArchives((int)chatItem.AppType, swtItem.SiteId, swtItem.UserID, swtItem.SN, swtItem.UserID, visitorA);
                        // Unlike VisirorLeavingPhone, the note has no prefix; the same label order
                        // is used.
                        AppendMessage(chatItem, "微信：" + resultMobile + "  手机号：" + resultWX + " ");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Exception-EllaTecMini --> ParsingGuestMessages()微信手机号机制异常！");
                // exContent is non-empty only here, so callers can tell an exception apart from a
                // message that simply had no contact details.
                exContent = "微信手机号机制异常：" + ex.Message;
            }

            return new Tuple<bool, string>(isLeavingPhone, exContent);
        }
    }
}
