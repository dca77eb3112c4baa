/*
 * Gathers reply suggestions for one chat and pushes them to the embedded browser page as one JSON
 * callback. The chat and its site are resolved first. Sites for which IsBDTG is true get answers
 * only from CYDENIXBusinessUtil. Other sites merge up to four sources: common quick replies,
 * message-list entries stored on the chat, knowledge-base robot entries matched against the typed
 * content, and locally sent messages. Each suggestion carries a Count naming its source and a Sort
 * taken from the site's configured reminder order. After a failure the callback is still sent,
 * with a filterMsg and whatever items were collected before the error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <param name="aUid">aUid</param>
        /// <param name="content">内容</param>
        /// <param name="sourceKeyWord">原始关键字</param>
        /// <param name="isOnlySettingRobot">是否是单纯看机器人的 1 是  0 全部</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTiXingData(string aUid, string content, string sourceKeyWord, int isOnlySettingRobot)
        {
            // isHasFilter is never set to true in this method, so the page always receives false.
            bool isHasFilter = false;
            // filterMsg carries the failure text for the page; GetAnswerList can also fill it
            // through its out parameter.
            string filterMsg = "";
            // One list collects suggestions from every source; items added before an exception
            // stay in it and are still sent.
            List<ModTiXingItem> lstJson = new List<ModTiXingItem>();

            try
            {
                ModChatItem chat;
                ModSwtPoolSyncItem site;
                // Any LrException raised while resolving the chat and site reaches the first
                // catch, and its LrMessage becomes filterMsg.
                LrCommonHelper.VerifyChatAndSite(aUid, out chat, out site);
                // On these sites only the answer service is consulted; nothing below runs,
                // including the final sort by Count, so answers keep the order the service
                // returned.
                if (site.IsBDTG())
                {
                    // With isOnlySettingRobot set to 0, these sites return an empty list.
                    if (isOnlySettingRobot == 1)
                    {
                        // Answers are matched on content together with the chat's nickname and
                        // true name.
                        var rers = CYDENIXBusinessUtil.GetAnswerList(content, chat.YourNickName, chat.TrueName,
                            out filterMsg);

                        for (int i = 0; i < rers.Count; i++)
                        {
                            JToken item = rers[i];
                            // An absent or null keyPinyin becomes "" for FirstPinYin, while
                            // FilterKeyPy keeps the raw value, which can be null.
                            string keyPinyin = (string)item["keyPinyin"];

                            // The answer text fills both FilterKey and FullPinYin; Count is fixed
                            // at 2 for these entries and no Sort is set.
                            lstJson.Add(new ModTiXingItem
                            {
                                Id = item["key"].ToString(),
                                FirstPinYin = string.IsNullOrEmpty(keyPinyin) ? "" : keyPinyin,
                                FilterKey = (string)item["answer"],
                                FullPinYin = (string)item["answer"],
                                Count = 2,
                                Category = (string)item["category"],
                                FilterKeyPy = keyPinyin,
                                HitCount = item["hitCount"].ToInt()
                            });
                        }
                    }
                }
                else
                {
                    // The RemindOrder setting is a JSON array of source names; each name's
                    // position becomes the Sort of that source's items.
                    List<string> remindOrders = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(site.RobotSettingInfo[EnumRobotSettingKey.RemindOrder]);
                    // -1 means the source is not listed, or the setting deserialized to null.
                    // Example: a list holding GongyongYuju then DingdanJianjie gives GC 0 and GA
                    // 1, while GB and GD stay -1.
                    int GA = -1, GB = -1, GC = -1, GD = -1;
                    if (remindOrders != null)
                    {
                        GA = remindOrders.IndexOf(EnumRemindOrder.DingdanJianjie);
                        GB = remindOrders.IndexOf(EnumRemindOrder.KuaidiXinxi);
                        GC = remindOrders.IndexOf(EnumRemindOrder.GongyongYuju);
                        GD = remindOrders.IndexOf(EnumRemindOrder.KuaiJieHuifu);
                    }


                    // faqTemplateQueryCount caps each source; a setting of 0 or less falls back to
                    // 10, so 0 gives 10 while 3 gives 3.
                    int faqTemplateQueryCount = site.RobotSettingInfo[EnumRobotSettingKey.RemindhCount].ToInt();
                    if (faqTemplateQueryCount <= 0)
                    {
                        faqTemplateQueryCount = 10;
                    }

                    // The filter argument is empty and both out values are discarded.
                    List<ModSwtQuickItem> currentQuick = DaoSwtQuick.GetCurrentQuick("", out _, out _);

                    // Only Commont-category quick replies count, and only the first
                    // faqTemplateQueryCount of them in the returned order.
                    currentQuick = currentQuick.Where(o => o.CategoryC == EnumCategoryC.Commont).Take(faqTemplateQueryCount).ToList();


                    foreach (var item in currentQuick)
                    {
                        // FullPinYin holds the reply text here; whitespace-only entries are
                        // skipped.
                        string quickContent = item.FullPinYin;
                        if (string.IsNullOrEmpty(quickContent.Trim()))
                        {
                            continue;
                        }

                        // Quick replies are tagged with the DingdanJianjie source and its position
                        // GA.
                        lstJson.Add(new ModTiXingItem
                        {
                            Id = item.ID.ToString(),
                            FirstPinYin = item.TitleC,
                            FullPinYin = quickContent,
                            Count = EnumRemindOrder.DingdanJianjie.ToInt(),
                            Sort = GA
                        });
                    }


                    // Message-list entries apply only to BDTG-type chats that have stored
                    // MsgListJson.
                    if (chat.AppType == EnumAppType.BDTG && chat.MsgListJson.IsHasValue())
                    {
                        try
                        {
                            // Picks the visitor's most recent text message.
                            var content1 = chat.MsgPool.GetList()
                                .Where(o => o.MsgSource == EnumMsgSource.Visitor &&
                                            o.MsgTypeC == EnumMsgType.Text)
                                .LastOrDefault();

                            // The stored entries are offered only when that latest message equals
                            // sourceKeyWord, so a query about an older message gets none.
                            if (content1 != null && content1.Content == sourceKeyWord)
                            {
                                // Each array element supplies NeiKongId and Neikong. Any parse or
                                // lookup failure is swallowed by the empty catch, and entries
                                // added before it remain.
                                var datas = chat.MsgListJson.ToJArray(false);
                                for (int index = 0; index < datas.Count; index++)
                                {
                                    var d = datas[index];

                                    lstJson.Add(new ModTiXingItem
                                    {
                                        Id = (string)d["NeiKongId"],
                                        FirstPinYin = "",
                                        FullPinYin = (string)d["Neikong"],
                                        Count = EnumRemindOrder.KuaidiXinxi.ToInt(),
                                        Sort = GB
                                    });
                                }
                            }
                        }
                        catch
                        {
                        }
                    }


                    // filterType caps robot matches at five in robot-only mode; the other mode
                    // does not use it.
                    var filterType = 5;

                    // Robot suggestions need non-empty content and the Robot function enabled on
                    // the site.
                    if (
                        site != null &&
                        content.IsHasValue() &&
                        site.SwtFunctionAuthList.HaveContains(EnumSwtFunctionAuth.Robot)
                    ) //机器人答案
                    {
                        var robotLst = new List<ModRobotZhiShiKuItem>();

                        var robot_zhishiku_lst = site.RobotZhiShiKuList.GetList();

                        if (robot_zhishiku_lst != null && robot_zhishiku_lst.Count > 0)
                        {
                            // Robot-only mode runs up to four passes of falling strictness, each
                            // stopping once five entries are held: exact rule match, keyword rule
                            // match, content containing a title or answer, then a title or answer
                            // containing the content.
                            if (isOnlySettingRobot == 1) //只看机器人
                            {
                                List<string> filterTexts;
                                foreach (var item in robot_zhishiku_lst)
                                {
                                    if (robotLst.Count == filterType)
                                    {
                                        break;
                                    }

                                    int type = item.FilterCategory.ToInt();
                                    JArray arrRule = item.FullRuleJson.ToJArray(true);

                                    bool has = false;

                                    // Only FilterCategory 0 entries take part in this exact pass;
                                    // an entry is added when any of its rule strings equals
                                    // content in full.
                                    if (type == 0)
                                    {
                                        for (int i = 0; i < arrRule.Count; i++)
                                        {
                                            if (content == arrRule[i].ToString())
                                            {
                                                has = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (has)
                                    {
                                        robotLst.Add(item);
                                    }
                                }

                                // Entries from the exact pass are remembered by ProcessedContent
                                // so the keyword pass skips them.
                                filterTexts = robotLst.Select(o => o.ProcessedContent).ToList();
                                if (robotLst.Count < filterType)
                                {
                                    // The keyword pass walks the whole knowledge base again, in
                                    // its stored order.
                                    foreach (var item in robot_zhishiku_lst)
                                    {
                                        if (filterTexts.Contains(item.ProcessedContent))
                                        {
                                            continue;
                                        }

                                        if (robotLst.Count == filterType)
                                        {
                                            break;
                                        }

                                        int type = item.FilterCategory.ToInt();
                                        JArray arrRule = item.FullRuleJson.ToJArray(true);

                                        bool has = false;
                                        for (int i = 0; i < arrRule.Count; i++)
                                        {
                                            string value = arrRule[i].ToString();
                                            // Category 0 needs any one rule string to occur in
                                            // content.
                                            if (type == 0)
                                            {
                                                if (content.Contains(value))
                                                {
                                                    has = true;
                                                    break;
                                                }
                                            }
                                            else if (type == 1)
                                            {
                                                // Category 1 needs every rule string in content; the
                                                // first missing one resets has to false. Example:
                                                // rules "refund" and "fee" match "refund fee?" but
                                                // not "refund please". An empty rule array leaves
                                                // has false.
                                                if (!content.Contains(value))
                                                {
                                                    has = false;
                                                    break;
                                                }

                                                has = true;
                                            }
                                        }

                                        if (has)
                                        {
                                            robotLst.Add(item);
                                        }
                                    }
                                }

                                // The skip list is rebuilt from the FilterContent of the entries
                                // held so far, and an entry is skipped when its ProcessedContent
                                // is in it; the list is not refreshed again before the fourth
                                // pass.
                                filterTexts = robotLst.Select(o => o.FilterContent).ToList();
                                if (robotLst.Count < filterType)
                                {
                                    foreach (var item in robot_zhishiku_lst)
                                    {
                                        if (filterTexts.Contains(item.ProcessedContent))
                                        {
                                            continue;
                                        }

                                        if (robotLst.Count == filterType)
                                        {
                                            break;
                                        }

                                        // Title match: when the byTitle setting is the string
                                        // "true" and content contains the entry's non-empty
                                        // FilterContent, the entry is taken without the answer
                                        // check.
                                        if (site.SwtRobotSettingInfo.ContainsKey(EnumRobotSettingKey.byTitle
                                                .ToString()) &&
                                            site.SwtRobotSettingInfo[EnumRobotSettingKey.byTitle.ToString()] ==
                                            "true" &&
                                            item.FilterContent.IsHasValue() &&
                                            content.Contains(item.FilterContent))
                                        {
                                            robotLst.Add(item);
                                            continue;
                                        }

                                        // Answer match: the entry is taken only when content
                                        // contains its PinyinContent and the byContent setting is
                                        // "true"; a missing key counts as off.
                                        if (!content.Contains(item.PinyinContent) ||
                                            !site.SwtRobotSettingInfo.ContainsKey(EnumRobotSettingKey.byContent
                                                .ToString()) ||
                                            site.SwtRobotSettingInfo[EnumRobotSettingKey.byContent.ToString()] !=
                                            "true")
                                        {
                                            continue;
                                        }

                                        robotLst.Add(item);
                                    }
                                }

                                // The fourth pass reverses containment, so short content that is
                                // part of a longer title or answer can still match.
                                if (robotLst.Count < filterType)
                                {
                                    foreach (var item in robot_zhishiku_lst)
                                    {
                                        if (filterTexts.Contains(item.ProcessedContent))
                                        {
                                            continue;
                                        }

                                        if (robotLst.Count == filterType)
                                        {
                                            break;
                                        }

                                        if (site.SwtRobotSettingInfo.ContainsKey(EnumRobotSettingKey.byTitle
                                                .ToString()) &&
                                            site.SwtRobotSettingInfo[EnumRobotSettingKey.byTitle.ToString()] ==
                                            "true" &&
                                            item.FilterContent.IsHasValue() &&
                                            item.FilterContent.Contains(content))
                                        {
                                            robotLst.Add(item);
                                            continue;
                                        }

                                        // Same answer check as the third pass, with the
                                        // containment reversed.
                                        if (!item.PinyinContent.Contains(content) ||
                                            !site.SwtRobotSettingInfo.ContainsKey(EnumRobotSettingKey.byContent
                                                .ToString()) ||
                                            site.SwtRobotSettingInfo[EnumRobotSettingKey.byContent.ToString()] !=
                                            "true")
                                        {
                                            continue;
                                        }

                                        robotLst.Add(item);
                                    }
                                }

                                // Final ranking is by OrderInt, highest first, then a cut to
                                // faqTemplateQueryCount. With five entries held and a count of 3,
                                // the three with the highest OrderInt stay.
                                robotLst = robotLst.OrderByDescending(o => o.OrderInt).Take(faqTemplateQueryCount)
                                    .ToList();

                                foreach (var item in robotLst)
                                {
                                    var repcontent = "";
                                    try
                                    {
                                        // repcontent becomes the first rule string that contains
                                        // content, or "" when none does or the rules fail to
                                        // parse.
                                        var resArr = item.FullRuleJson.ToJArray(true);
                                        for (int _x = 0; _x < resArr.Count; _x++)
                                        {
                                            if (((string)resArr[_x]).Contains(content))
                                            {
                                                repcontent = (string)resArr[_x];
                                                break;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // Robot entries use ProcessedContent as Id and carry the
                                    // GongyongYuju source with position GC.
                                    lstJson.Add(new ModTiXingItem
                                    {
                                        Id = item.ProcessedContent,
                                        FirstPinYin = item.FilterContent,
                                        FullPinYin = item.PinyinContent,
                                        Count = EnumRemindOrder.GongyongYuju.ToInt(),
                                        Content = repcontent,
                                        Sort = GC
                                    });
                                }
                            }
                            else //其他作为机器人答案
                            {
                                // Outside robot-only mode an entry matches when its non-empty
                                // ProcessedContent occurs in content; the first
                                // faqTemplateQueryCount matches are kept, with no ranking.
                                robot_zhishiku_lst = robot_zhishiku_lst
                                    .Where(item => item.ProcessedContent.IsHasValue() && content.Contains(item.ProcessedContent))
                                    .Take(faqTemplateQueryCount).ToList();

                                foreach (var item in robot_zhishiku_lst)
                                {
                                    var repcontent = "";
                                    try
                                    {
                                        var resArr = item.FullRuleJson.ToJArray(true);
                                        for (int _x = 0; _x < resArr.Count; _x++)
                                        {
                                            if (((string)resArr[_x]).Contains(content))
                                            {
                                                repcontent = (string)resArr[_x];
                                                break;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }


                                    // An empty FilterContent is shown as "--".
                                    lstJson.Add(new ModTiXingItem
                                    {
                                        Id = item.ProcessedContent,
                                        FirstPinYin = string.IsNullOrEmpty(item.FilterContent) ? "--" : item.FilterContent,
                                        FullPinYin = item.PinyinContent,
                                        Count = EnumRemindOrder.GongyongYuju.ToInt(),
                                        Content = repcontent,
                                        Sort = GC
                                    });
                                }

                                // Locally sent messages are looked up only for content longer than
                                // three characters.
                                if (content.Length > 3)
                                {
                                    List<ModLocalSendMsgItem> localMsgs = AsApplication.LocalSendMsgList.GetList();

                                    if (localMsgs != null && localMsgs.Count > 0)
                                    {
                                        // Keeps exact ProcessedContent matches, newest
                                        // LastCheckTime first, capped at faqTemplateQueryCount.
                                        localMsgs = localMsgs.Where(o => o.ProcessedContent == content)
                                            .OrderByDescending(o => o.LastCheckTime.ToEpochTime()).Take(faqTemplateQueryCount)
                                            .ToList();
                                    }


                                    // These are tagged with the KuaiJieHuifu source and position
                                    // GD.
                                    foreach (var item in localMsgs)
                                    {
                                        lstJson.Add(new ModTiXingItem
                                        {
                                            Id = item.ID.ToString(),
                                            FirstPinYin = "",
                                            FullPinYin = item.content,
                                            Count = EnumRemindOrder.KuaiJieHuifu.ToInt(),
                                            Sort = GD
                                        });
                                    }
                                }
                            }
                        }
                    }

                    // OrderBy is stable, so items are grouped by their source's Count while each
                    // group keeps its order. Sort is not applied here; it travels with each item.
                    lstJson = lstJson.OrderBy(o => o.Count).ToList();
                }
            }
            catch (LrException ex)
            {
                // An LrException supplies its own message text.
                filterMsg = ex.LrMessage;
            }
            catch (Exception ex)
            {
                // Any other failure shows the generic error text and is logged with the exception.
                filterMsg = LrErrorMsg.Error;

                ErrorLog.AddErrorLog(ex, "提醒菜单");
            }

            // lstJson is placed as an already serialized camel-case JSON string, so it arrives
            // double-encoded inside the header; content echoes the query text.
            JObject header = new JObject
            {
                ["isHasFilter"] = isHasFilter,
                ["lstJson"] = BelnoRix.ToCamelCaseJsonString(lstJson),
                ["content"] = content,
                ["filterMsg"] = filterMsg
            };

            // The header is embedded as a compact JSON literal in the script text that calls
            // TriggerERP.ToTiXingListCallBack on the page.
            Chromium.ExecuteScriptAsync(sGlobalWebBrowserObjName,
                "TriggerERP.ToTiXingListCallBack(" +
                Newtonsoft.Json.JsonConvert.SerializeObject(header, Newtonsoft.Json.Formatting.None) + ")",
                "triggerTiXingList");
        }
    }
}
