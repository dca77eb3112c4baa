/*
 * Builds the visitor-information tags for one chat and pushes them to the embedded browser page.
 * The argument's string form is the chat key: it finds the chat in AsApplication.ChatList and its
 * sync task in AsApplication.SwtTaskList, then appends key/type/icon objects in a fixed order.
 * That order is chat basics, visitor-archive fields, matched page times, the visitor-type colour,
 * fields for the chat's app type, and message counts. Any exception is logged, and a result object
 * holding ret, name, errorMsg and content is still sent to chatManager.jsTopFunc.
 */
using Microsoft.VisualBasic;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncQuick : JSObject
    {
        /// <summary>
        /// 推送前端聊天记录
        /// </summary>
        /// <param name="obj"></param>
        private void PushFrontChatMsg(object obj)
        {
            // These defaults mean the reply is still built and sent if a lookup fails. If an
            // exception occurs part-way through, the entries already added stay in pushDataRec and
            // go out with ret false.
            bool isSuccess = false;
            string errorMsg = "";
            JArray pushDataRec = new JArray();
            // The string form of the argument is both the lookup key for the chat and the value
            // echoed back as "name", so the page can tell which chat the reply belongs to.
            string requStr = obj.ToString();

            try
            {
                // The chat item is looked up by the request key and cast to ModChatItem; a missing
                // chat yields null and is handled just below.
                ModChatItem modChat = (ModChatItem)AsApplication.ChatList.GetChatItem(requStr);
                if (modChat == null)
                {
                    // Throwing here sends control to the catch block, so an unknown chat key is
                    // logged and answered with ret false and an empty content array.
                    throw new Exception("");
                }

                // The sync task is keyed by the chat's AppID and AppUserId. It is required because
                // its TagInfo and SwtLoginResult feed the page-time and colour entries further
                // down.
                ModSwtPoolSyncItem modSwt = AsApplication.SwtTaskList.Get(modChat.AppID, modChat.AppUserId);

                if (modSwt == null)
                {
                    throw new Exception("Visit task not found");
                }

                {
                    // Each entry is a JSON object with "key" (the display text), "type" (0, 1 or
                    // 2) and "icon" (an icon name, sometimes empty), all passed to the page
                    // unchanged. The first three entries (app id, source link, app type) are added
                    // for every chat.
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", modChat.AppID);
                    innerJobject1.Add("type", 0);
                    innerJobject1.Add("icon", "icon-task");
                    pushDataRec.Add(innerJobject1);
                }
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", modChat.SwtVisitorInfo.FromLink);
                    innerJobject1.Add("type", 1);
                    innerJobject1.Add("icon", "icon-source");
                    pushDataRec.Add(innerJobject1);
                }
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", modChat.AppType.ToString());
                    innerJobject1.Add("type", 0);
                    innerJobject1.Add("icon", "icon-app");
                    pushDataRec.Add(innerJobject1);
                }

                // For WeChat chats the visit count comes from the tag JSON in the WeChat branch
                // below, so this SwtVisitorInfo-based count is skipped for them. For example,
                // VisiteCounts 3 gives "第3访".
                if (modChat.AppType != EnumAppType.WeChat)
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "第" + modChat.SwtVisitorInfo.VisiteCounts.ToString() + "访");
                    innerJobject1.Add("type", 1);
                    innerJobject1.Add("icon", "");
                    pushDataRec.Add(innerJobject1);
                }

                if (!string.IsNullOrEmpty(modChat.VisitorName))
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", modChat.VisitorName);
                    innerJobject1.Add("type", 1);
                    innerJobject1.Add("icon", "icon-visitor");
                    pushDataRec.Add(innerJobject1);
                }

                // Time on site is measured from the chat's FirstTime to the local DateTime.Now.
                DateTime dtNow = DateTime.Now;
                TimeSpan ts = dtNow.Subtract(modChat.FirstTime);
                {
                    JObject innerJobject1 = new JObject();
                    // Convert.ToInt32 rounds TotalMinutes to the nearest whole number, sending
                    // ties to the even value. For example, 1.5 minutes shows "Stay 2 min", 2.5
                    // shows "Stay 2 min", and 0.4 shows "Stay 0 min".
                    innerJobject1.Add("key", "Stay " + System.Convert.ToInt32(ts.TotalMinutes).ToString() + " min");
                    innerJobject1.Add("type", 2);
                    innerJobject1.Add("icon", "icon-time");
                    pushDataRec.Add(innerJobject1);
                }

                if (!string.IsNullOrEmpty(modChat.SwtVisitorInfo.SearchKey))
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "Keyword: " + modChat.SwtVisitorInfo.SearchKey);
                    innerJobject1.Add("type", 2);
                    innerJobject1.Add("icon", "");
                    pushDataRec.Add(innerJobject1);
                }

                // The Invited and Transferred entries use their label text as the icon name as
                // well.
                if (modChat.IsInvited)
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "Invited");
                    innerJobject1.Add("type", 2);
                    innerJobject1.Add("icon", "Invited");
                    pushDataRec.Add(innerJobject1);
                }

                if (modChat.IsTransferred)
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "Transferred");
                    innerJobject1.Add("type", 2);
                    innerJobject1.Add("icon", "Transferred");
                    pushDataRec.Add(innerJobject1);
                }

                // Archive entries appear only when the visitor ID has a record in
                // VisitorArchivesList. A null result skips the whole block, including page times
                // and colour.
                ModVisitorArchivesItem modVisitors = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.Get(modChat.SwtVisitorInfo.VisitorID);

                if (modVisitors != null)
                {
                    if (!string.IsNullOrEmpty(modVisitors.Name))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.Name);
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "icon-name");
                        pushDataRec.Add(innerJobject1);
                    }
                    if (!string.IsNullOrEmpty(modVisitors.Mobile))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.Mobile);
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "icon-phone");
                        pushDataRec.Add(innerJobject1);
                    }
                    if (!string.IsNullOrEmpty(modVisitors.Address))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.Address);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-address");
                        pushDataRec.Add(innerJobject1);
                    }
                    if (!string.IsNullOrEmpty(modVisitors.SignInfo))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.SignInfo);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-sign");
                        pushDataRec.Add(innerJobject1);
                    }
                    // Only Sex values 1 (Male) and 2 (Female) produce an entry; any other value
                    // adds nothing.
                    if (modVisitors.Sex == 1 || modVisitors.Sex == 2)
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.Sex == 1 ? "Male" : "Female");
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-gender");
                        pushDataRec.Add(innerJobject1);
                    }
                    // Any age of zero or above is shown, so an age of 0 still produces "Age 0".
                    if (modVisitors.Age >= 0)
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", "Age " + modVisitors.Age.ToString());
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "Age ");
                        pushDataRec.Add(innerJobject1);
                    }
                    if (!string.IsNullOrEmpty(modVisitors.Email))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.Email);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-email");
                        pushDataRec.Add(innerJobject1);
                    }
                    if (!string.IsNullOrEmpty(modVisitors.WXCode))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modVisitors.WXCode);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-wechat");
                        pushDataRec.Add(innerJobject1);
                    }

                    int ie = 0;
                    JArray id = null;
                    // Page-time entries need three things: the visitor has recorded VisitUrls, the
                    // task has TagInfo, and that TagInfo holds a "PageTimes" value.
                    if (!string.IsNullOrEmpty(modVisitors.VisitUrls) && modSwt.TagInfo != null && modSwt.TagInfo.ContainsKey("PageTimes"))
                    {
                        // The PageTimes value is converted to a JArray. Each element is read below
                        // for a "TmUrl" field (the URL to match) and a "key" field (the text to
                        // show).
                        id = BelnoRix.ToJArray(modSwt.TagInfo["PageTimes"].ToString(), true);

                        while (ie < id.Count)
                        {
                            string k1 = id[ie]["TmUrl"].ToString();

                            // Both the list and the candidate are wrapped in commas so only whole
                            // entries match. With VisitUrls "a.html,b.html", the string
                            // ",a.html,b.html," contains ",b.html," but not ",.html,", so a
                            // partial URL never matches.
                            if (("," + modVisitors.VisitUrls + ",").Contains("," + k1 + ","))
                            {
                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", id[ie]["key"].ToString());
                                innerJobject1.Add("type", 1);
                                innerJobject1.Add("icon", "icon-page");
                                pushDataRec.Add(innerJobject1);
                            }

                            ie++;
                        }
                    }

                    // ColorKind0 and ColorKind1 act as parallel lists: the position of the visitor
                    // type's string in ColorKind0 picks the colour name at the same position in
                    // ColorKind1. VisitorType -1 or below, or an empty ColorKind0, skips the
                    // lookup.
                    if (modVisitors.VisitorType > -1 && modSwt.SwtLoginResult.ColorKind0 != null && modSwt.SwtLoginResult.ColorKind0.Count > 0)
                    {
                        // Example: VisitorType 2 with ColorKind0 ["0","1","2"] gives index 2, so
                        // ColorKind1[2] is the colour name.
                        int colorIndex = modSwt.SwtLoginResult.ColorKind0.IndexOf(modVisitors.VisitorType.ToString());
                        // The Count check keeps the index within ColorKind1 when that list is
                        // shorter than ColorKind0.
                        if (colorIndex != -1 && modSwt.SwtLoginResult.ColorKind1.Count > colorIndex)
                        {
                            string colorName = modSwt.SwtLoginResult.ColorKind1[colorIndex];
                            if (!string.IsNullOrEmpty(colorName))
                            {
                                JObject innerJobject1 = new JObject();
                                // The colour name is trimmed so surrounding spaces do not reach
                                // the page.
                                innerJobject1.Add("key", colorName.Trim());
                                innerJobject1.Add("type", 1);
                                innerJobject1.Add("icon", "icon-color");
                                pushDataRec.Add(innerJobject1);
                            }
                        }
                    }
                }

                // Track count, device, group, remark and ad details are added only for these six
                // app types. WeChat chats use the tag-JSON branch further down, and all other
                // types go straight to the message counts.
                if (modChat.AppType == EnumAppType.SWT || modChat.AppType == EnumAppType.BDTG || modChat.AppType == EnumAppType.ByteDanceTG || modChat.AppType == EnumAppType.SouGouTG || modChat.AppType == EnumAppType.ALiOcpcTG || modChat.AppType == EnumAppType.TG360)
                {
                    {
                        JObject innerJobject1 = new JObject();
                        // The track count is always shown for these app types, including "Tracks
                        // 0" when no tracks exist.
                        innerJobject1.Add("key", "Tracks " + modChat.SwtTrackInfos.Count.ToString());
                        innerJobject1.Add("type", 2);
                        innerJobject1.Add("icon", "");
                        pushDataRec.Add(innerJobject1);
                    }

                    if (modChat.SwtVisitorInfo.IsMobile())
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", "Mobile");
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "");
                        pushDataRec.Add(innerJobject1);
                    }

                    string groupName = modChat.SwtVisitorInfo.groupname;
                    // A group name of "" or the literal "None" adds no entry.
                    if (groupName != "" && groupName != "None")
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", groupName);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-group");
                        pushDataRec.Add(innerJobject1);
                    }

                    string description = modChat.Description;
                    if (!string.IsNullOrEmpty(description))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modChat.Description);
                        innerJobject1.Add("type", 1);
                        innerJobject1.Add("icon", "icon-remark");
                        pushDataRec.Add(innerJobject1);
                    }

                    // The ad-detail lookup is tried only when the first landing URL is a
                    // well-formed absolute URI. Relative or malformed URLs skip the whole ad
                    // block.
                    if (Uri.IsWellFormedUriString(modChat.SwtVisitorInfo.FirstURL, UriKind.Absolute))
                    {
                        // ModSwtPoolSyncItem.GetAdInfo stands nowhere (the chat holds no plan/unit/creative data): JObject jsonAdInfo = modSwt.GetAdInfo(modChat.SwtVisitorInfo.FirstURL, false, modChat.GetSourceType(), modChat.GetSearchKey());
                        JObject jsonAdInfo = null;
                        // Every ad field below is added only when its key is present in jsonAdInfo
                        // and its text is not empty, so a partial ad record adds only the fields
                        // it has.
                        if (jsonAdInfo != null && jsonAdInfo.Count > 0)
                        {
                            if (jsonAdInfo.ContainsKey("plan") && !string.IsNullOrEmpty(jsonAdInfo["plan"].ToString()))
                            {
                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", jsonAdInfo["plan"].ToString());
                                innerJobject1.Add("type", 2);
                                innerJobject1.Add("icon", "icon-plan");
                                pushDataRec.Add(innerJobject1);
                            }

                            if (jsonAdInfo.ContainsKey("unit") && !string.IsNullOrEmpty(jsonAdInfo["unit"].ToString()))
                            {
                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", jsonAdInfo["unit"].ToString());
                                innerJobject1.Add("type", 2);
                                innerJobject1.Add("icon", "icon-unit");
                                pushDataRec.Add(innerJobject1);
                            }

                            if (jsonAdInfo.ContainsKey("keyword") && !string.IsNullOrEmpty(jsonAdInfo["keyword"].ToString()))
                            {
                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", jsonAdInfo["keyword"].ToString());
                                innerJobject1.Add("type", 2);
                                innerJobject1.Add("icon", "icon-keyword");
                                pushDataRec.Add(innerJobject1);
                            }

                            if (jsonAdInfo.ContainsKey("matchType") && !string.IsNullOrEmpty(jsonAdInfo["matchType"].ToString()))
                            {
                                string matchType = jsonAdInfo["matchType"].ToString();
                                // The match type is reduced to the first marker it contains,
                                // checked in the order match1, match2, match3. For example,
                                // "match2_phrase" becomes "match2"; a value with none of the
                                // markers is shown as it is.
                                if (matchType.Contains("match1"))
                                {
                                    matchType = "match1";
                                }
                                else if (matchType.Contains("match2"))
                                {
                                    matchType = "match2";
                                }
                                else if (matchType.Contains("match3"))
                                {
                                    matchType = "match3";
                                }

                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", matchType);
                                innerJobject1.Add("type", 2);
                                innerJobject1.Add("icon", "");
                                pushDataRec.Add(innerJobject1);
                            }

                            if (jsonAdInfo.ContainsKey("account") && !string.IsNullOrEmpty(jsonAdInfo["account"].ToString()))
                            {
                                string account = jsonAdInfo["account"].ToString();
                                // Only the text before the first '|' is kept. For example,
                                // "acct01|12345" is shown as "acct01", and a value without '|' is
                                // shown unchanged.
                                if (account.Contains("|"))
                                {
                                    account = account.Split('|')[0];
                                }

                                JObject innerJobject1 = new JObject();
                                innerJobject1.Add("key", account);
                                innerJobject1.Add("type", 1);
                                innerJobject1.Add("icon", "icon-account");
                                pushDataRec.Add(innerJobject1);
                            }

                            if (jsonAdInfo.ContainsKey("creative") && !string.IsNullOrEmpty(jsonAdInfo["creative"].ToString()))
                            {
                                // The creative and its description are joined with no separator.
                                // For example, "Spring sale" and " 20% off" give "Spring sale 20%
                                // off".
                                string creative = string.Concat(jsonAdInfo["creative"].ToString(), jsonAdInfo["creativeDesc"].ToString());
                                if (!string.IsNullOrEmpty(creative))
                                {
                                    JObject innerJobject1 = new JObject();
                                    innerJobject1.Add("key", creative);
                                    innerJobject1.Add("type", 2);
                                    innerJobject1.Add("icon", "icon-creative");
                                    pushDataRec.Add(innerJobject1);
                                }
                            }
                        }
                    }
                }
                else if (modChat.AppType == EnumAppType.WeChat && modChat.GetTagInfoJson() != null)
                {
                    // In this branch every field comes from the chat's tag JSON. The branch runs
                    // only for WeChat chats whose GetTagInfoJson returns a non-null object.
                    if (modChat.GetTagInfoJson().ContainsKey("nickname"))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modChat.GetTagInfoJson()["nickname"].ToString());
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "icon-nickname");
                        pushDataRec.Add(innerJobject1);
                    }

                    if (modChat.GetTagInfoJson().ContainsKey("stayTime"))
                    {
                        JObject innerJobject1 = new JObject();
                        // stayTime is cast to double and rounded to whole seconds by Math.Round,
                        // with ties going to the even value. For example, 12.6 gives "13 s" and
                        // 12.5 gives "12 s".
                        innerJobject1.Add("key", Math.Round((double)modChat.GetTagInfoJson()["stayTime"]) + " s");
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "icon-stay");
                        pushDataRec.Add(innerJobject1);
                    }

                    // The source URL entry needs the key to be present and its text to be a
                    // well-formed absolute URI; anything else adds no entry.
                    if (modChat.GetTagInfoJson().ContainsKey("sourceUrl") && Uri.IsWellFormedUriString(modChat.GetTagInfoJson()["sourceUrl"].ToString(), UriKind.Absolute))
                    {
                        JObject innerJobject1 = new JObject();
                        innerJobject1.Add("key", modChat.GetTagInfoJson()["sourceUrl"].ToString());
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "icon-source");
                        pushDataRec.Add(innerJobject1);
                    }

                    {
                        JObject innerJobject1 = new JObject();
                        // Unlike the entries above, this visit-count entry is added without a
                        // ContainsKey check on "visitCount".
                        innerJobject1.Add("key", "第" + modChat.GetTagInfoJson()["visitCount"].ToString() + "访");
                        innerJobject1.Add("type", 0);
                        innerJobject1.Add("icon", "");
                        pushDataRec.Add(innerJobject1);
                    }
                }

                // The message list is filtered by source; Count() then walks it once for the
                // number of visitor messages.
                var visitns = modChat.ChatMsgList.GetList().Where(o => (o.MsgSource == EnumMsgSource.Visitor));
                {
                    // The two message-count entries carry no "icon" field at all, unlike every
                    // other entry, and are added for every chat that reaches this point.
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "Visitor msgs: " + visitns.Count().ToString());
                    innerJobject1.Add("type", 2);
                    pushDataRec.Add(innerJobject1);
                }

                // This walks the list again, this time counting only operator messages. Messages
                // from any other source are counted by neither total.
                var visitn = modChat.ChatMsgList.GetList().Where(o => o.MsgSource == EnumMsgSource.Operator);
                {
                    JObject innerJobject1 = new JObject();
                    innerJobject1.Add("key", "Operator msgs: " + visitn.Count().ToString());
                    innerJobject1.Add("type", 2);
                    pushDataRec.Add(innerJobject1);
                }

                // ret is set true only here, after every entry has been added without an
                // exception.
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // The exception message becomes errorMsg in the reply. The error log gets the
                // fixed context text, with the request key appended when one is present.
                errorMsg = ex.Message;
                if (string.IsNullOrEmpty(requStr))
                {
                    ErrorLog.AddErrorLog(ex, "推送前端事件");
                }
                else
                {
                    ErrorLog.AddErrorLog(ex, "推送前端事件" + requStr);
                }
            }

            // The reply always has this shape. On success, ret is true, errorMsg is empty and
            // content holds the entries. On failure, ret is false and content holds whatever had
            // been added before the exception.
            JObject jobject = new JObject();
            jobject.Add("ret", isSuccess);
            jobject.Add("name", requStr);
            jobject.Add("errorMsg", errorMsg);
            jobject.Add("content", pushDataRec);

            // Formatting.None produces single-line JSON, which is inserted directly as the
            // argument of the JavaScript call below.
            string responseMsg = JsonConvert.SerializeObject(jobject, Formatting.None);

            // The JSON text is a valid JavaScript object literal, so the page function receives an
            // object without parsing a string. This call runs after the try/catch on both success
            // and failure.
            browser.ExecuteJavascript("chatManager.jsTopFunc(" + responseMsg + ")", "");
        }
    }
}
