/*
 * Three handlers read and write per-seat chat settings kept in AsApplication.SwtTaskList, where a
 * seat is looked up by site id and user id. Each one reports back to the page by running a named
 * JavaScript callback with a one-line JSON object holding success and swtResult, plus dtResult for
 * the read. OnSetSiteidUserSets rebuilds a seat's ChatlistNode_Show set and persists it through
 * DaoSwtSetting. OnGetSiteidUserSets reads that set back as the preferred order of a colleague
 * list. OnSaveSiteidUserSets sets or clears a single free chat node. Any exception is caught,
 * logged and returned as swtResult with success false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// HomePage 异步回调类
    /// </summary>
    public partial class CefAsyncHome : JSObject
    {
        private void OnSetSiteidUserSets(object chatlist)
        {
            // Response object sent to setSiteidUserSetsCallback; success stays false unless every
            // entry is processed.
            JObject a = new JObject();
            bool success = false;
            string swtResult = "";
            try
            {
                JArray jArray = BelnoRix.ToJArray(Convert.ToString(chatlist), false);
                if ((object)jArray == null || jArray.Count == 0)
                {
                    throw new Exception("解析JSON格式的参数为null");
                }
                for (int i = 0; i < jArray.Count; i++)
                {
                    string siteid = Convert.ToString(jArray[i]["siteid"]);
                    string userid = Convert.ToString(jArray[i]["userid"]);
                    string forcePaySession = Convert.ToString(jArray[i]["forcePaySession"]);
                    // Only entries whose forcePaySession is the string "1" are applied; other
                    // seats are left unchanged.
                    if (forcePaySession != "1")
                    {
                        continue;
                    }
                    ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (modSwtPoolSyncItem == null)
                    {
                        continue;
                    }
                    JArray array = BelnoRix.ToJArray(Convert.ToString(jArray[i]["friends"]), false);
                    // The set is cleared before the friends are parsed, so a missing or
                    // unparseable friends value leaves the seat with an empty set, which is then
                    // saved.
                    modSwtPoolSyncItem.ChatlistNode_Show.Clear();
                    if (array != null)
                    {
                        for (int j = 0; j < array.Count; j++)
                        {
                            // Convert.ToInt32 of a missing isFree gives 0, so such friends are not
                            // added.
                            if (Convert.ToInt32(array[j]["isFree"]) == 1)
                            {
                                modSwtPoolSyncItem.ChatlistNode_Show.Add(Convert.ToString(array[j]["userid"]));
                            }
                        }
                    }
                    DaoSwtSetting.SaveSiteidUserSets(modSwtPoolSyncItem, false);
                }
                // An exception part way through the loop still leaves the earlier seats saved, but
                // the page is told success false.
                success = true;
            }
            catch (Exception e)
            {
                swtResult = e.Message;
                ErrorLog.AddErrorLog(e, "保存-形象配置信息-LR3CefForm.cs");
            }
            a.Add("success", success);
            a.Add("swtResult", swtResult);
            // Formatting.None keeps the JSON on one line so it can be pasted directly as the
            // callback's argument literal.
            string json = a.ToString(Formatting.None, new JsonConverter[0]);
            mainForm.ExecuteJavascript("setSiteidUserSetsCallback(" + json + ")");
        }

        private void OnGetSiteidUserSets(object args)
        {
            JObject a = new JObject();
            bool success = false;
            string swtResult = "";
            JArray result = new JArray();
            try
            {
                List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
                if (list != null)
                {
                    foreach (ModSwtPoolSyncItem swtItem in list)
                    {
                        // Seats with no Friends string have no permitted colleagues and are left
                        // out of the result.
                        if (swtItem.SwtLoginResult == null || string.IsNullOrEmpty(swtItem.SwtLoginResult.Friends) || swtItem.SwtLoginResult.Friends.Trim().Length == 0)
                        {
                            continue;
                        }
                        List<ModSwtOperatorStatesItem> operators = swtItem.SwtOperatorList.GetList();
                        if (operators == null || operators.Count == 0)
                        {
                            continue;
                        }
                        // Friends is a '|' separated list of operator names; entries are not
                        // trimmed, so matching below is exact.
                        string[] canFriends = swtItem.SwtLoginResult.Friends.Trim().Split(new char[1]
                        {
                            '|'
                        });
                        // The operators are filtered to permitted colleagues, then sorted by
                        // ConvertAuth descending and by name. With Friends "a|b|c" and operators a
                        // (ConvertAuth 2), b (1) and c (1), the order is a, b, c.
                        operators = operators
                            .Where(o => canFriends.Contains(o.OperatorName))
                            .OrderByDescending(o => o.ConvertAuth)
                            .ThenBy(o => o.OperatorName)
                            .ToList();
                        if (operators == null || operators.Count == 0)
                        {
                            continue;
                        }
                        List<ModSwtOperatorStatesItem> list2 = new List<ModSwtOperatorStatesItem>();
                        // Names in ChatlistNode_Show are moved to the front in that set's order.
                        // With ChatlistNode_Show ["b"], the list becomes b, a, c. Names with no
                        // matching operator are dropped.
                        foreach (string text in swtItem.ChatlistNode_Show)
                        {
                            foreach (ModSwtOperatorStatesItem item in operators)
                            {
                                if (Convert.ToString(item.OperatorName) != Convert.ToString(text))
                                {
                                    continue;
                                }
                                list2.Add(item);
                                // The break right after Remove stops the inner foreach from
                                // continuing over a list it has just changed.
                                operators.Remove(item);
                                break;
                            }
                        }
                        if (operators.Count > 0)
                        {
                            list2.AddRange(operators);
                        }
                        JArray jArray = new JArray();
                        JObject jObject2 = new JObject();
                        jObject2.Add("companyid", swtItem.CompanyId);
                        jObject2.Add("siteid", swtItem.SiteId);
                        jObject2.Add("userid", swtItem.UserID);
                        // forcePaySession is always reported as "1" here, which matches the filter
                        // that OnSetSiteidUserSets applies to entries sent back.
                        jObject2.Add("forcePaySession", "1");
                        foreach (ModSwtOperatorStatesItem modSwtOperatorStatesItem in list2)
                        {
                            if (!IsAvailableFriend(modSwtOperatorStatesItem.OperatorName, swtItem))
                            {
                                continue;
                            }
                            if (Convert.ToString(modSwtOperatorStatesItem.OperatorName) == Convert.ToString(swtItem.UserID))
                            {
                                continue;
                            }
                            // Only colleagues with a ChatNodeCount above 1 are listed.
                            if (modSwtOperatorStatesItem.ChatNodeCount <= 1)
                            {
                                continue;
                            }
                            JObject friend = new JObject();
                            // The friend's companyid joins the seat's CompanyId and the operator
                            // name, for example "100" and "a" give "100a".
                            friend.Add("companyid", swtItem.CompanyId + modSwtOperatorStatesItem.OperatorName);
                            friend.Add("userid", modSwtOperatorStatesItem.OperatorName);
                            // Every friend is sent with isFree 0; the page sets isFree to 1 on the
                            // friends it wants when it calls the set or save handlers.
                            friend.Add("isFree", 0);
                            friend.Add("chatNodeCount", modSwtOperatorStatesItem.ChatNodeCount);
                            jArray.Add(friend);
                        }

                        jObject2.Add("friends", jArray);
                        ModChatList chatList = AsApplication.ChatList;
                        // Counts this seat's chats on this site whose Status is 5 or 8.
                        int hangingCount = chatList.GetCountByExpression(modChatItem =>
                            modChatItem.Operator == swtItem.UserID &&
                            modChatItem.AppID == swtItem.SiteId &&
                            ((int)modChatItem.Status == 5 || (int)modChatItem.Status == 8));
                        // A seat is returned only if that count is above zero, even when it has
                        // colleagues to list.
                        if (hangingCount > 0)
                        {
                            jObject2.Add("hasHangingSession", hangingCount);
                            result.Add(jObject2);
                        }
                    }
                }
                success = true;
            }
            catch (Exception e)
            {
                swtResult = e.Message;
                ErrorLog.AddErrorLog(e, "批量获取-形象配置信息-LR3CefForm.cs");
            }
            a.Add("success", success);
            a.Add("swtResult", swtResult);
            a.Add("dtResult", result);
            string json = a.ToString(Formatting.None, new JsonConverter[0]);
            mainForm.ExecuteJavascript("getSiteidUserSetsCallback(" + json + ")");
        }

        private void OnSaveSiteidUserSets(object obj)
        {
            JObject a = new JObject();
            bool success = false;
            string swtResult = "";
            try
            {
                // A non-blank argument sets per-seat values; a blank one clears the free node on
                // every seat.
                if (!string.IsNullOrWhiteSpace(obj.ToString()))
                {
                    JArray jArray = BelnoRix.ToJArray(Convert.ToString(obj), false);
                    if ((object)jArray == null || jArray.Count == 0)
                    {
                        throw new Exception("解析JSON格式的参数为null");
                    }
                    for (int i = 0; i < jArray.Count; i++)
                    {
                        string siteid = Convert.ToString(jArray[i]["siteid"]);
                        string userid = Convert.ToString(jArray[i]["userid"]);
                        ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                        if (modSwtPoolSyncItem == null)
                        {
                            continue;
                        }
                        // The first friend marked isFree 1 is taken and any later ones are
                        // ignored.
                        string freeUserid = ((IEnumerable<JToken>)jArray[i]["friends"])
                            .Where(friend => Convert.ToInt32(friend["isFree"]) == 1)
                            .Select(friend => Convert.ToString(friend["userid"]))
                            .FirstOrDefault();
                        // If a seat has no friend marked free, its free chat node is cleared
                        // instead of being kept.
                        if (!string.IsNullOrWhiteSpace(freeUserid))
                        {
                            modSwtPoolSyncItem.SetFreeChatNode(freeUserid);
                        }
                        else
                        {
                            modSwtPoolSyncItem.ClearFreeChatNode();
                        }
                    }
                    success = true;
                }
                else
                {
                    // The free chat node is cleared on each seat in the list that
                    // GetNewInstanceList returns.
                    List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetNewInstanceList();
                    foreach (ModSwtPoolSyncItem item in list)
                    {
                        item.ClearFreeChatNode();
                    }
                    success = true;
                }
            }
            catch (Exception e)
            {
                swtResult = e.Message;
                // The raw argument is appended to the log entry so the failing input can be seen.
                ErrorLog.AddErrorLog(e, "保存-免费会话节点-LR3CefForm.cs:" + (obj != null ? obj.ToString() : null));
            }
            a.Add("success", success);
            a.Add("swtResult", swtResult);
            string json = a.ToString(Formatting.None, new JsonConverter[0]);
            mainForm.ExecuteJavascript("saveSiteidUserSetsCallback(" + json + ")");
        }

        /// <summary>
        /// A colleague can take chats when the seat lists it as an operator in one of the
        /// available states (2, 3 or 4, as the transfer menu of frmMain.4 counts them).
        /// </summary>
        private static bool IsAvailableFriend(string operatorName, ModSwtPoolSyncItem swtItem)
        {
            // An operator name that is not in this seat's operator list gives null and counts as
            // unavailable.
            ModSwtOperatorStatesItem operatorItem = swtItem.SwtOperatorList.Get(operatorName);
            return operatorItem != null && (operatorItem.States == 2 || operatorItem.States == 3 || operatorItem.States == 4);
        }
    }
}
