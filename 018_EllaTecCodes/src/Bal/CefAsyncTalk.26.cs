/*
 * Decides whether the chat robot should auto-reply to a visitor's text and reports the decision to
 * the page's JavaScript. Robot parses the incoming JSON, checks the chat and site, then tests the
 * "title" text against the site's knowledge-base entries in successive passes: exact keyword,
 * keyword containment, entry title or content containing the text, and the text inside entry title
 * or content. Each later pass runs only while no earlier pass has matched. If nothing matches, it
 * falls back to comparing "_table" with the visitor's latest message. Errors become an errMsg, and
 * the LrRobot callback runs in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Robot(object data)
        {
            // Payload for the LrRobot callback; it is built after the try block so the page gets
            // an answer even when parsing or checking fails.
            JObject jObject = new JObject();
            // Becomes isAutoSend; each pass only ever sets it to true, and every later pass is
            // gated on it still being false.
            bool flag = false;
            string text = "";
            // Declared outside the try so the "_table" value can be echoed back even if a later
            // step throws; it stays empty if parsing fails first.
            string text2 = "";
            try
            {
                JObject jObject3 = BelnoRix.ToJObject(data.ToString(), true);
                // A missing property makes the JObject indexer return null, so ToString throws
                // here and the generic handler reports LrErrorMsg.Error.
                string text5 = jObject3["chatid"].ToString();
                text2 = jObject3["_table"].ToString();
                string text6 = jObject3["title"].ToString();
                if (string.IsNullOrEmpty(text5))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                // Supplies chatInfo, used for the message-history fallback, and swtSiteInfo, which
                // holds the knowledge-base list and the robot settings.
                LrCommonHelper.VerifyChatAndSite(text5, out var chatInfo, out var swtSiteInfo);
                // With an empty title no matching runs at all, and isAutoSend is reported as
                // false.
                if (text6.IsNotEmpty())
                {
                    List<ModRobotZhiShiKuItem> list2 = new List<ModRobotZhiShiKuItem>();
                    List<ModRobotZhiShiKuItem> list4 = swtSiteInfo.RobotZhiShiKuList.GetList();
                    if (list4 != null && list4.Count() > 0)
                    {
                        List<string> list3;
                        string titleKey = EnumRobotSettingKey.byTitle.ToString();
                        string contentKey = EnumRobotSettingKey.byContent.ToString();

                        // First pass: with MatchType 0, the title must equal one of the entry's
                        // keywords exactly, so "price" matches ["price","cost"] but "the price"
                        // does not.
                        foreach (ModRobotZhiShiKuItem item4 in list4)
                        {
                            int matchType = Convert.ToInt32(item4.MatchType);
                            JArray jArray = BelnoRix.ToJArray(item4.Keyword, true);
                            bool isCond = false;
                            if (matchType == 0)
                            {
                                for (int i = 0; i < jArray.Count; i++)
                                {
                                    string text3 = jArray[i].ToString();
                                    if (text6 == text3)
                                    {
                                        isCond = true;
                                        break;
                                    }
                                }
                            }
                            else if (matchType == 1 && jArray.Count == 0)
                            {
                                for (int i = 0; i < jArray.Count; i++)
                                {
                                    string text3 = jArray[i].ToString();
                                    if (text6 == text3)
                                    {
                                        isCond = true;
                                    }
                                }
                            }

                            // Matching does not stop at the first hit; the loop still visits every
                            // entry, but one match is enough to set the flag.
                            if (isCond)
                            {
                                flag = true;
                            }
                        }

                        list3 = list2.Select((ModRobotZhiShiKuItem p) => p.Keyword).ToList();
                        if (!flag)
                        {
                            // Second pass: MatchType 0 matches when any keyword is a substring of
                            // the title, and MatchType 1 when every keyword is.
                            foreach (ModRobotZhiShiKuItem zk in list4)
                            {
                                if (list3.Contains(zk.Keyword))
                                {
                                    continue;
                                }

                                int matchType = Convert.ToInt32(zk.MatchType);
                                JArray jArray = BelnoRix.ToJArray(zk.Keyword, true);
                                bool isCond = false;
                                // For MatchType 1 with keywords ["a","b"], the title "ab c" holds
                                // both and ends true, while "a c" fails on "b" and breaks with
                                // false.
                                for (int i = 0; i < jArray.Count; i++)
                                {
                                    string text3 = jArray[i].ToString();
                                    if (matchType == 0)
                                    {
                                        if (text6.Contains(text3))
                                        {
                                            isCond = true;
                                            break;
                                        }
                                    }
                                    else if (matchType == 1)
                                    {
                                        if (!text6.Contains(text3))
                                        {
                                            isCond = false;
                                            break;
                                        }

                                        isCond = true;
                                    }
                                }

                                if (isCond)
                                {
                                    flag = true;
                                }
                            }
                        }

                        list3 = list2.Select((ModRobotZhiShiKuItem p) => p.Keyword).ToList();
                        if (!flag)
                        {
                            foreach (ModRobotZhiShiKuItem zp in list4)
                            {
                                if (list3.Contains(zp.Keyword))
                                {
                                    continue;
                                }

                                bool isCond;
                                // Third pass: the entry's Title must occur inside the visitor
                                // text, but only if the byTitle setting is exactly the string
                                // "True"; otherwise the entry's Content is tried under the
                                // byContent setting.
                                if (swtSiteInfo.SwtRobotSettingInfo.ContainsKey(titleKey)
                                    && swtSiteInfo.SwtRobotSettingInfo[titleKey] == "True"
                                    && !string.IsNullOrEmpty(zp.Title)
                                    && text6.Contains(zp.Title))
                                {
                                    isCond = true;
                                }
                                else
                                {
                                    isCond = text6.Contains(zp.Content)
                                        && swtSiteInfo.SwtRobotSettingInfo.ContainsKey(contentKey)
                                        && swtSiteInfo.SwtRobotSettingInfo[contentKey] == "True";
                                }

                                if (isCond)
                                {
                                    flag = true;
                                }
                            }
                        }

                        if (!flag)
                        {
                            foreach (ModRobotZhiShiKuItem item in list4)
                            {
                                if (list3.Contains(item.Keyword))
                                {
                                    continue;
                                }

                                bool isCond;
                                // Fourth pass reverses the direction of the third: the visitor
                                // text must occur inside the entry's Title or Content, under the
                                // same byTitle and byContent settings.
                                if (swtSiteInfo.SwtRobotSettingInfo.ContainsKey(titleKey)
                                    && swtSiteInfo.SwtRobotSettingInfo[titleKey] == "True"
                                    && !string.IsNullOrEmpty(item.Title)
                                    && item.Title.Contains(text6))
                                {
                                    isCond = true;
                                }
                                else
                                {
                                    isCond = item.Content.Contains(text6)
                                        && swtSiteInfo.SwtRobotSettingInfo.ContainsKey(contentKey)
                                        && swtSiteInfo.SwtRobotSettingInfo[contentKey] == "True";
                                }

                                if (isCond)
                                {
                                    flag = true;
                                }
                            }
                        }
                    }

                    // Fallback when no knowledge-base entry matched or the list was empty: only
                    // the visitor's own messages from the chat history are considered.
                    if (!flag)
                    {
                        List<string> list6 = (from p in chatInfo.MsgList.GetList()
                                              where p.MsgSource == EnumMsgSource.Visitor
                                              select p.MsgContent).ToList();
                        // The auto-send flag is set only when "_table" equals the most recent
                        // visitor message, and then only if the chat has a non-empty AgentId.
                        if (list6 != null && list6.Count() > 0 && text2 == list6[list6.Count() - 1])
                        {
                            flag = !string.IsNullOrEmpty(chatInfo.AgentId);
                        }
                    }
                }
            }
            catch (LrException ex)
            {
                text = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other failure is logged under "Robot" and reported to the page with the
                // generic LrErrorMsg.Error text.
                text = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "Robot");
            }

            jObject["isAutoSend"] = flag;
            jObject["_table"] = text2;
            jObject["errMsg"] = text;
            // The compact JSON is placed directly inside a call to the page function LrRobot, so
            // the page receives isAutoSend, _table and errMsg as one object literal.
            _parentForm.ExecuteJavascript("LrRobot(" + jObject.ToString(Formatting.None) + ");", "LrRobot");
        }
    }
}
