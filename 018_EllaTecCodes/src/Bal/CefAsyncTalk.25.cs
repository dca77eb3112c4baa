/*
 * Answers a robot-reply request from the embedded HTML page by parsing its JSON, verifying the
 * chat and site, collecting up to five knowledge-base suggestions, and always reporting back
 * through the page's _LRI_RobotReply script. For BDTG chats with a route id, route info is
 * attached only when the request's visitor message equals the chat's last visitor text message.
 * Robot type 1 fills the result through four looser and looser matching passes, each skipping
 * entries already chosen and stopping at five. Any other robot type keeps only exact keyword
 * matches gated by the robot settings, and every string sent back is Base64-encoded.
 */
using System;
using Net.HtmlUI;
using System.Windows.Forms;

using System.Data;

using System.Data.SQLite;
using System.Xml;
using EllaTec.Codes.Model;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using System.Linq;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// The param is the JSON text sent by the page; the method returns nothing and delivers its
        /// outcome only through the script call at the end, on success and on failure alike.
        /// </summary>
        void doRobotReply(object param)
        {
            // The flags and arrays declared here live outside the try so the final callback can
            // report them even after an exception; on failure it gets whatever had been collected
            // by then.
            JObject result = new JObject();
            bool bIsSuccess = false;

            string strErr = "";
            JArray arrRobotItems = new JArray();
            JArray arrChatIds = new JArray();
            string visitorMsg = "";
            // Cap on suggestions for robot type 1; the other mode checks a literal 5 rather than
            // this variable.
            int nMaxCount = 5;//最大返回结果集数量
            try
            {
                string vstInputMsg = string.Empty;
                JObject jobjdata = param.ToString().ToJObject(true);
                string chatguid = jobjdata["chatguid"].ToString();

                vstInputMsg = jobjdata["keyword"].ToString();
                visitorMsg = jobjdata["visitormessages"].ToString();
                // A missing or non-numeric robottype becomes 0, which falls into the exact-match
                // branch rather than the regular question-answer mode.
                int nRobotType = BelnoRix.ToIntZero(jobjdata["robottype"]);

                // An empty chat id raises LrException, whose message is passed to the page as the
                // error instead of being logged.
                if (string.IsNullOrEmpty(chatguid)) throw new LrException(LrErrorMsg.ParamerEmpty);

                ModChatItem chatItem;
                ModSwtPoolSyncItem poolSyncItem;
                // Supplies the chat and the site's pool data used by everything below.
                LrCommonHelper.VerifyChatAndSite(chatguid, out chatItem, out poolSyncItem);
                if (
                     chatItem.AppType == EnumAppType.BDTG && !string.IsNullOrEmpty(chatItem.RoutePtpId)
                    )
                {
                    // Failures while reading the message list or parsing the route id are
                    // swallowed, so a bad route never blocks the robot suggestions; RouteInfo then
                    // stays an empty array.
                    try
                    {
                        //取最后一条访客发来的消息
                        ModChatMsgItem msgVstItemLast = chatItem.MsgList.GetList().Where(o => o.MsgSource == EnumMsgSource.Visitor && o.MsgType == EnumMsgType.Text).LastOrDefault();
                        // Route info is attached only if the request's visitor message is still
                        // the latest text the visitor sent; a newer message leaves RouteInfo
                        // empty.
                        if (msgVstItemLast != null && msgVstItemLast.MsgContent == visitorMsg)
                        {
                            arrChatIds = chatItem.RoutePtpId.ToJArray(false);
                        }
                    }
                    catch { }
                }
                // Suggestions are computed only for a non-empty keyword and when the site holds
                // the Robot function right; otherwise the reply succeeds with an empty data array.
                if (!string.IsNullOrEmpty(vstInputMsg) && poolSyncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot))
                {
                    List<ModRobotZhiShiKuItem> bstKuItem = new List<ModRobotZhiShiKuItem>();
                    var dt = poolSyncItem.RobotZhiShiKuList.GetList();
                    if (dt != null && dt.Count > 0)
                    {
                        var settingInfo = poolSyncItem.SwtRobotSettingInfo;
                        // The four passes below run in order of strictness, and each later pass
                        // runs only while fewer than five entries have been chosen.
                        if (nRobotType == 1)//常规问答方式
                        {
                            // Pass one: an entry whose match type is 0 is added when one of its
                            // keywords equals the input exactly, e.g. input "refund" against
                            // keywords ["refund","ship"].
                            for (int i = 0; i < dt.Count; i++)
                            {
                                //如果结果集达到最大数量返回
                                if (bstKuItem.Count == nMaxCount)
                                    break;

                                int nKeywordType = BelnoRix.ToIntZero(dt[i].MatchType);
                                JArray arrKeyword1 = (dt[i].Keyword).ToString().ToJArray(false);
                                bool bMatch = false;
                                if (nKeywordType == 0)//0 初始值
                                {
                                    foreach (var key in arrKeyword1)
                                    {
                                        if (vstInputMsg == key.ToString())
                                        {
                                            bMatch = true;
                                            break;
                                        }
                                    }
                                }
                                else if (nKeywordType == 1 && arrKeyword1.Count == 0)
                                {
                                    foreach (var key in arrKeyword1)
                                    {
                                        if (vstInputMsg == key.ToString())
                                            bMatch = true;
                                    }
                                }
                                if (bMatch)
                                    bstKuItem.Add(dt[i]);
                            }

                            // Ids of chosen entries are rebuilt before each pass so no entry is
                            // added twice.
                            List<string> arrIds = bstKuItem.Select(o => o.Kid.ToString()).ToList();
                            if (bstKuItem.Count < nMaxCount)
                            {
                                // Pass two: for match type 0 any keyword contained in the input is
                                // enough; for match type 1 every keyword must be contained, the
                                // loop stopping at the first miss. With input "refund policy",
                                // ["refund","ship"] matches as type 0, and ["refund","policy"]
                                // matches as type 1 only because both words appear. An empty
                                // keyword array never matches.
                                for (int i = 0; i < dt.Count; i++)
                                {
                                    if (arrIds.Contains(dt[i].Kid.ToString()))
                                        continue;
                                    if (bstKuItem.Count == nMaxCount)
                                        break;

                                    int nKeywordType = BelnoRix.ToIntZero(dt[i].MatchType);
                                    JArray arrKeyword1 = (dt[i].Keyword).ToString().ToJArray(true);
                                    bool bMatch = false;
                                    foreach (var key in arrKeyword1)
                                    {
                                        if (nKeywordType == 0)
                                        {
                                            if (vstInputMsg.Contains(key.ToString()))
                                            {
                                                bMatch = true;
                                                break;
                                            }
                                        }
                                        else if (nKeywordType == 1)
                                        {
                                            bMatch = vstInputMsg.Contains(key.ToString());
                                            if (bMatch == false)
                                                break;
                                        }
                                    }
                                    if (bMatch)
                                        bstKuItem.Add(dt[i]);
                                }
                            }

                            arrIds = bstKuItem.Select(o => o.Kid.ToString()).ToList();
                            if (bstKuItem.Count < nMaxCount)
                            {
                                for (int i = 0; i < dt.Count; i++)
                                {
                                    if (arrIds.Contains(dt[i].Kid.ToString()))
                                        continue;
                                    if (bstKuItem.Count == nMaxCount)
                                        break;

                                    // Pass three: the input contains the entry's title when title
                                    // matching is on; otherwise an input containing the raw
                                    // Keyword string matches only when content matching is on. A
                                    // missing setting key counts as off.
                                    bool bChkTitle = settingInfo.ContainsKey(EnumRobotSettingKey.byTitle.ToString()) && BelnoRix.ToBool(settingInfo[EnumRobotSettingKey.byTitle.ToString()]);
                                    bool bMatch = false;
                                    // A failed title test still falls through to the keyword test,
                                    // so one entry can pass either way.
                                    if (bChkTitle && !string.IsNullOrEmpty(dt[i].Title) && vstInputMsg.Contains(dt[i].Title))
                                        bMatch = true;
                                    else if (vstInputMsg.Contains(dt[i].Keyword))
                                        bMatch = settingInfo.ContainsKey(EnumRobotSettingKey.byContent.ToString()) && BelnoRix.ToBool(settingInfo[EnumRobotSettingKey.byContent.ToString()]);
                                    if (bMatch)
                                        bstKuItem.Add(dt[i]);
                                }
                            }

                            arrIds = bstKuItem.Select(o => o.Kid.ToString()).ToList();
                            if (bstKuItem.Count < nMaxCount)
                            {
                                for (int i = 0; i < dt.Count; i++)
                                {
                                    if (arrIds.Contains(dt[i].Kid.ToString()))
                                        continue;
                                    if (bstKuItem.Count == nMaxCount)
                                        break;

                                    // Pass four reverses pass three: the entry's title or raw
                                    // Keyword string must contain the input, e.g. input "refund"
                                    // against title "refund policy".
                                    bool bChkTitle = settingInfo.ContainsKey(EnumRobotSettingKey.byTitle.ToString()) && BelnoRix.ToBool(settingInfo[EnumRobotSettingKey.byTitle.ToString()]);
                                    bool bMatch = false;
                                    if (bChkTitle && !string.IsNullOrEmpty(dt[i].Title) && dt[i].Title.Contains(vstInputMsg))
                                        bMatch = true;
                                    else if (dt[i].Keyword.Contains(vstInputMsg))
                                        bMatch = settingInfo.ContainsKey(EnumRobotSettingKey.byContent.ToString()) && BelnoRix.ToBool(settingInfo[EnumRobotSettingKey.byContent.ToString()]);
                                    if (bMatch)
                                        bstKuItem.Add(dt[i]);
                                }
                            }
                            // The final order is by Kid, highest first, not by the pass that chose
                            // each entry; picks with Kids 3, 9, 5 are sent as 9, 5, 3.
                            bstKuItem = bstKuItem.OrderByDescending(o => o.Kid).ToList();

                            foreach (var item1 in bstKuItem)
                            {
                                JObject newObj1 = new JObject();
                                // Every field is Base64-encoded for the page; mesg always carries
                                // the same fixed marker text rather than entry data.
                                newObj1.Add("KeyworId", StringUtil.Base64Encode(item1.Kid.ToString()));
                                newObj1.Add("title", StringUtil.Base64Encode(item1.Title));
                                newObj1.Add("keyword", StringUtil.Base64Encode(item1.Keyword));
                                newObj1.Add("mesg", StringUtil.Base64Encode("_LR_DecrToBase64(newmsg)"));
                                arrRobotItems.Add(newObj1);
                            }
                        }
                        else//识别度方式/精确匹配方式
                        {
                            // The settings are read here with no ContainsKey check, unlike the
                            // passes above; an exception from these reads reaches the general
                            // catch and is logged.
                            Func<ModRobotZhiShiKuItem, bool> ChkContentAndTitleIssame = o => (BelnoRix.ToBool(poolSyncItem.SwtRobotSettingInfo[EnumRobotSettingKey.byContent.ToString()]) && o.Keyword.ToString().Equals(vstInputMsg)) ||
                                        (BelnoRix.ToBool(poolSyncItem.SwtRobotSettingInfo[EnumRobotSettingKey.byTitle.ToString()]) && o.Keyword.ToString().Equals(vstInputMsg));
                            // The filtered list keeps the knowledge-base order, and only its first
                            // five entries are sent.
                            dt = dt.Where(ChkContentAndTitleIssame).ToList();
                            foreach (var item1 in dt)
                            {
                                if (arrRobotItems.Count == 5)
                                    break;
                                JObject newObj1 = new JObject();
                                newObj1.Add("KeyworId", StringUtil.Base64Encode(item1.Kid.ToString()));
                                newObj1.Add("title", StringUtil.Base64Encode(item1.Title));
                                newObj1.Add("keyword", StringUtil.Base64Encode(item1.Keyword));
                                newObj1.Add("mesg", StringUtil.Base64Encode("_LR_DecrToBase64(newmsg)"));
                                arrRobotItems.Add(newObj1);
                            }

                            // Suggestions from recently sent messages are only offered in this
                            // mode, and only for input longer than three characters.
                            // LrUtilBll.MatchVisitorSendMsgItem stands nowhere: if (vstInputMsg.Length > 3)
                            // {
                                // var arrSuggest = AsApplication.LocalSendMsgList.GetList();
                                // If the list is empty or null it is not filtered and is passed to
                                // the foreach as it is. Matches are ordered newest first.
                                // if (arrSuggest != null && arrSuggest.Count > 0)
                                    // arrSuggest = arrSuggest.Where(LrUtilBll.MatchVisitorSendMsgItem).OrderByDescending(o => o.CreateTime).ToList();
                                // int nResultCnt = arrRobotItems.Count;
                                // foreach (var item1 in arrSuggest)
                                // {
                                    // JObject newObj1 = new JObject();
                                    // newObj1.Add("KeyworId", StringUtil.Base64Encode(item1.ID.ToString()));
                                    // newObj1.Add("title", StringUtil.Base64Encode("visitorSuggest"));
                                    // newObj1.Add("keyword", StringUtil.Base64Encode(item1.Content));
                                    // newObj1.Add("mesg", StringUtil.Base64Encode("_LR_DecrToBase64(newmsg)"));

                                    // The check runs before the add, so at most two sent-message
                                    // suggestions are appended after the robot hits. With five
                                    // robot hits the page can get up to seven entries.
                                    // if (arrRobotItems.Count - nResultCnt == 2) break;

                                    // arrRobotItems.Add(newObj1);
                                // }
                            // }
                        }
                    }
                }
                // Reached only when nothing above threw; an empty suggestion list still counts as
                // success.
                bIsSuccess = true;
            }
            catch (LrException ex)
            {
                // LrException messages are meant for the page, so they are sent as they are and
                // not logged.
                strErr = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged under the Async_RobotReply tag, and the page gets
                // only the generic error text.
                strErr = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk:Async_RobotReply");
            }

            result["response"] = bIsSuccess;
            // An empty string is encoded when there was no error, so roboterror is always present.
            result["roboterror"] = StringUtil.Base64Encode(strErr);
            // The visitor message is echoed back so the page can tie the reply to the message it
            // asked about.
            result["visitormessages"] = StringUtil.Base64Encode(visitorMsg);
            result["RouteInfo"] = arrChatIds;
            result["data"] = arrRobotItems;
            // The result is serialized without indentation and passed as the single argument of
            // the page's _LRI_RobotReply function.
            _parentForm.ExecuteJavascript("_LRI_RobotReply(" + result.ToString(Newtonsoft.Json.Formatting.None) + ")");
        }
    }
}
