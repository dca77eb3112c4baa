/*
 * Builds JSON views of the operator pool in AsApplication.SwtTaskList and pushes them to the page
 * through mainForm.ExecuteJavascript. LoadTalkTree sends one flat array of operator nodes for
 * tasks on the configured site. LoadOperatorStates sends a nested tree per logged-in task, then
 * re-reads the pool and sends one script call per operator state item. Both methods log any
 * exception and still send their result with the success flag false and the exception message, so
 * the page always gets a reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTalkTree(object state)
        {
            // Nodes are added as each task is processed, so if an exception is thrown partway, the
            // nodes built before it are still sent alongside the false success flag.
            JObject result = new JObject();
            JArray nodes = new JArray();
            JArray groups = new JArray();
            bool success = false;
            string message = "";
            int count = 0;
            try
            {
                List<ModSwtPoolSyncItem> tasks = AsApplication.SwtTaskList.GetList();
                // This counts every task in the pool, including the tasks that the site check
                // below skips.
                count = tasks.Count;
                for (int index = 0; index < tasks.Count; index++)
                {
                    ModSwtPoolSyncItem task = tasks[index];
                    // string.Equals is ordinal and case-sensitive, so the site ids must match
                    // exactly; two null ids also count as equal.
                    if (!string.Equals(AsApplication.SystemSettingInfo.SiteId, task.SiteId))
                    {
                        continue;
                    }

                    // The seat's own operator is its UserID and its state is State (as CefAsyncHome.7 and the
                    // accounts page hold them; the pool item's OperatorName/OperatorState are set nowhere).
                    // Places the logged-in operator first and removes any duplicate of it from the
                    // shown list. For example, shown [b, a] with operator a gives [a, b].
                    List<string> operators = new List<string>();
                    operators.AddRange(task.ChatlistNode_Show);
                    if (operators.Contains(task.UserID))
                    {
                        operators.Remove(task.UserID);
                    }
                    operators.Insert(0, task.UserID);
                    // This is computed once per task and copied onto every node for it: it is true
                    // for admins or when the k20 purview check returns false.
                    bool enable = task.IsAdmin || !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(task, EnumOperatorPurview.k20);

                    foreach (string name in operators)
                    {
                        // Names for which this check returns false get no node, and this includes
                        // the logged-in operator at index 0.
                        if (!EllaTec.Codes.DingZhi.RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert(name, task))
                        {
                            continue;
                        }

                        JObject node = new JObject();
                        node.Add(GetText(6514), task.ID);
                        node.Add(GetText(5696), task.SiteId);
                        node.Add(GetText(5710), 1);
                        node.Add(GetText(96950), enable);
                        node.Add(GetText(5728), name);
                        node.Add(GetText(5740), name);
                        // This is stored as 1 or 0 rather than as a bool.
                        node.Add(GetText(96986), task.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiBo) ? 1 : 0);

                        // The state key holds an integer when a matching item with a non-empty
                        // OperatorName exists; otherwise it holds the text from GetText(36630). A
                        // name missing from SwtOperatorList therefore gets a string value there.
                        ModSwtOperatorStatesItem item = task.SwtOperatorList.Get(name);
                        if (item != null && !string.IsNullOrEmpty(item.OperatorName))
                        {
                            node[GetText(5756)] = item.States;
                        }
                        else
                        {
                            node[GetText(5756)] = GetText(36630);
                        }
                        // The comparison is case-sensitive here, unlike the lowercase comparison
                        // used for the per-operator calls at the end of LoadOperatorStates.
                        node[GetText(5770)] = name == task.UserID ? 1 : 0;
                        nodes.Add(node);
                    }

                    // This extra node follows the task's operator nodes and needs both the global
                    // setting and the task's Robot authorisation. It carries a fixed state of 3
                    // and has no enable, WeiBo or self keys.
                    if (AsApplication.SystemSettingInfo.RobotEnabled == 1)
                    {
                        if (task.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot))
                        {
                            JObject robot = new JObject();
                            robot.Add(GetText(6514), task.ID);
                            robot.Add(GetText(5696), task.SiteId);
                            robot.Add(GetText(5710), 1);
                            robot.Add(GetText(5728), GetText(6918));
                            robot.Add(GetText(5740), GetText(6918));
                            robot.Add(GetText(5756), 3);
                            nodes.Add(robot);
                        }
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                ErrorLog.AddErrorLog(ex, GetText(97004));
            }

            result[GetText(9620)] = success;
            result[GetText(12008)] = message;
            result[GetText(30616)] = count;
            result[GetText(34234)] = nodes;
            // Nothing adds to groups in this method, so it is always sent as an empty array.
            result[GetText(97086)] = groups;
            string json = result.ToString(Formatting.None);
            mainForm.ExecuteJavascript(GetText(97096) + json + GetText(5840), GetText(5848));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadOperatorStates(object state)
        {
            JObject result = new JObject();
            JArray trees = new JArray();
            bool success = false;
            string message = "";
            try
            {
                List<ModSwtPoolSyncItem> tasks = AsApplication.SwtTaskList.GetList();
                foreach (ModSwtPoolSyncItem task in tasks)
                {
                    // A task is skipped if its site differs or its State is 0 or -1. For example,
                    // State 2 on the configured site is kept, and State -1 on that site is
                    // skipped.
                    if (!(string.Equals(AsApplication.SystemSettingInfo.SiteId, task.SiteId) && task.State != 0) || task.State == -1)
                    {
                        continue;
                    }
                    // Tasks whose login result is not OK get no tree, even when their site and
                    // state pass.
                    if (!task.SwtLoginResult.IsResultOK)
                    {
                        continue;
                    }

                    // Each task's children are ordered as follows: three fixed entries, with the
                    // task's own operator third and carrying task.State, then the shown operators,
                    // then the group entries added after the loop.
                    List<object> children = new List<object>
                    {
                        new { name = GetText(6918), state = -1, enable = AsApplication.SystemSettingInfo.RobotEnabled == 1 && task.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot), isGroup = false, isOperator = false, isSelf = false, isFixed = true, canChat = false, canTransfer = false, canInvite = false },
                        new { name = GetText(6932), state = -1, enable = true, isGroup = false, isOperator = false, isSelf = false, isFixed = true, canChat = false, canTransfer = false, canInvite = false },
                        new { name = task.UserID, state = task.State, enable = true, isGroup = true, isOperator = true, isSelf = true, isFixed = true, canChat = true, canTransfer = true, canInvite = true }
                    };

                    // ChatlistNode_Show is used as it is, without the reordering done in
                    // LoadTalkTree. If it contains task.UserID, that name appears again as a
                    // non-self entry.
                    foreach (string name in task.ChatlistNode_Show)
                    {
                        if (!EllaTec.Codes.DingZhi.RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert(name, task))
                        {
                            continue;
                        }

                        // This defaults to 0 when there is no usable state item, whereas
                        // LoadTalkTree uses a text value in that case.
                        int operatorState = 0;
                        ModSwtOperatorStatesItem item = task.SwtOperatorList.Get(name);
                        if (item != null && !string.IsNullOrEmpty(item.OperatorName))
                        {
                            operatorState = item.States;
                        }
                        children.Add(new { name = name, state = operatorState, enable = true, isGroup = false, isOperator = true, isSelf = false, isFixed = false, canChat = false, canTransfer = false, canInvite = false });
                    }

                    children.Add(new { name = GetText(6974), state = -1, enable = task.IsAdmin || !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(task, EnumOperatorPurview.k20), isGroup = true, isOperator = false, isSelf = false, isFixed = true, canChat = false, canTransfer = false, canInvite = false });
                    // These two group entries are added when the task has a non-blank SiteId or
                    // the operator is an admin.
                    if (!string.IsNullOrWhiteSpace(task.SiteId) || task.IsAdmin)
                    {
                        children.Add(new { name = GetText(6984), state = -1, enable = true, isGroup = true, isOperator = false, isSelf = false, isFixed = true, canChat = false, canTransfer = false, canInvite = false });
                        children.Add(new { name = GetText(97160), state = -1, enable = true, isGroup = true, isOperator = false, isSelf = false, isFixed = true, canChat = false, canTransfer = false, canInvite = false });
                    }

                    // The anonymous type's property names become the JSON keys. For example, the
                    // task's UserID is written under operatorName, and children is serialised as
                    // an array of objects.
                    dynamic tree = new { weibo = task.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiBo), id = task.ID, siteId = task.SiteId, operatorName = task.UserID, children = children, expand = true };
                    // Serialising and then parsing turns the anonymous object into a JObject so
                    // that it can go into the JArray.
                    trees.Add(JObject.Parse(JsonConvert.SerializeObject(tree)));
                }
                success = true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                ErrorLog.AddErrorLog(ex, GetText(97004));
            }

            result[GetText(9620)] = success;
            result[GetText(12008)] = message;
            result[GetText(34234)] = trees;
            string json = result.ToString(Formatting.None);
            mainForm.ExecuteJavascript(GetText(97228) + json + GetText(5840), GetText(5848));

            // This runs after the tree has been sent and reads the pool again. It covers every
            // task and every state item, with no site, state or login filter.
            List<ModSwtPoolSyncItem> pool = AsApplication.SwtTaskList.GetList();
            foreach (ModSwtPoolSyncItem task in pool)
            {
                List<ModSwtOperatorStatesItem> operatorStates = task.SwtOperatorList.GetList();
                foreach (ModSwtOperatorStatesItem item in operatorStates)
                {
                    // The names are compared after lowercasing, so "Alice" and "alice" give isSelf
                    // 1.
                    int isSelf = item.OperatorName.ToLower() == task.UserID.ToLower() ? 1 : 0;
                    JObject node = new JObject();
                    node.Add(GetText(5696), task.SiteId);
                    node.Add(GetText(5710), 1);
                    node.Add(GetText(5728), item.OperatorName);
                    node.Add(GetText(5740), item.OperatorName);
                    node.Add(GetText(5756), item.States);
                    node.Add(GetText(5770), isSelf);
                    // Each operator is sent in its own script call rather than in one batch, so
                    // the number of calls grows with the total number of state items across all
                    // tasks.
                    mainForm.ExecuteJavascript(GetText(5782) + node.ToString(Formatting.None) + GetText(5840), GetText(5848));
                }
            }
        }
    }
}
