/*
 * Applies one pushed notice to this item's session state and to the page driven through
 * ExecuteJavaScript, choosing the action by the numeric TridentType code. FX8qLiyEQC is the entry
 * point. For codes 11 (state) and 70 (rename) it updates SwtOperatorList and reruns page scripts
 * with a six-field JSON record. It updates SiteSysMsg, the ColorKind0/ColorKind1 lists and
 * HistoryURL for codes 72, 75 and 80, ignores codes 73, 74 and 78, and passes any other code to
 * ChatWordsItemOperation. EncodeScriptStringContent escapes a tag before it is formatted into a
 * script. Any exception in the dispatch is logged and swallowed, so changes made before the
 * failure stay in place.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        private static string EncodeScriptStringContent(string value)
        {
            if (value == null)
            {
                return null;
            }
            string quoted = JsonConvert.ToString(value, '"', StringEscapeHandling.EscapeHtml);
            return quoted.Substring(1, quoted.Length - 2);
        }
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so it shows in the trace of any
        /// exception logged below. StatisticsIdOrStatisticsId carries the chat tag, and Type_Name
        /// carries the notice's payload, whose meaning depends on TridentType.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FX8qLiyEQC
(string StatisticsIdOrStatisticsId, int TridentType, string Type_Name, int Type_ID, DateTime LastTime, bool IsRecentContact)
        { 
            try
            {
                // Created on every call, but only case 75 fills it.
                ModSwtPoolSyncItem.ea LastTime_A0 = new ModSwtPoolSyncItem.ea();

                // Code 11 is handled before the switch and returns, so it never reaches the
                // default forwarding.
                if (TridentType == 11)
                {
                    string Chat_Tag = StatisticsIdOrStatisticsId;
                    // Type_Name here carries the new state as text, converted by the ToInt
                    // extension from EllaTec.Codes.Common.
                    int _CountNew = Type_Name.ToInt();
                    // Both sides are null-coalesced and lower-cased, so "Bob" matches "bob", and a
                    // null tag with a null UserID also gives 1.
                    int _SendTo = string.Equals((Chat_Tag ?? "").ToLower(), (UserID ?? "").ToLower()) ? 1 : 0;
                    // The operator list is updated first, so a later failure in a script call
                    // still leaves the new state stored.
                    SwtOperatorList.SetOperatorState(Chat_Tag, _CountNew, _SendTo);

                    if (M_IsLoginInitChat)
                    {
                        // Runs only after login initialisation. SiteId, the escaped tag and the
                        // count fill the template returned by pwYWIuBq8tRtNmqW81a(136220).
                        ExecuteJavaScript(string.Format((string)pwYWIuBq8tRtNmqW81a(136220), SiteId, EncodeScriptStringContent(Chat_Tag), _CountNew), "");
                    }

                    // The list entry is redrawn only for tags already shown in ChatlistNode_Show
                    // or for the current user.
                    if (ChatlistNode_Show.Contains(Chat_Tag) || _SendTo == 1)
                    {
                        // The record has six keys: SiteId, the constant 1, the tag twice, the
                        // state, and the current-user flag. Case 70 builds the same layout.
                        JObject jm_visitors = new JObject();
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5696), SiteId);
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5710), 1);
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5728), Chat_Tag);
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5740), Chat_Tag);
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5756), _CountNew);
                        jm_visitors.Add((string)pwYWIuBq8tRtNmqW81a(5770), _SendTo);

                        // The compact JSON is placed between the prefix and suffix strings to form
                        // one script call.
                        ExecuteJavaScript((string)pwYWIuBq8tRtNmqW81a(5782) + jm_visitors.ToString(Newtonsoft.Json.Formatting.None) + (string)pwYWIuBq8tRtNmqW81a(5840), (string)pwYWIuBq8tRtNmqW81a(5848));

                        if (M_IsLoginInitChat)
                        {
                            ExecuteJavaScript((string)pwYWIuBq8tRtNmqW81a(95756), "");
                            // When logged in, the state template runs a second time, after the
                            // script from 95756.
                            ExecuteJavaScript(string.Format((string)pwYWIuBq8tRtNmqW81a(136220), SiteId, EncodeScriptStringContent(Chat_Tag), _CountNew), "");
                        }
                    }
                    return;
                }

                switch (TridentType)
                {
                    case 70:
                        {
                            string Chat_Tag = StatisticsIdOrStatisticsId;
                            string _Type_Name = Type_Name;
                            SwtOperatorList.SetOperatorName(Chat_Tag, _Type_Name);

                            // Wrapping the name in the same delimiter on both sides makes only
                            // whole entries match. With delimiter d, renaming bob to rob turns
                            // dbobd into drobd and leaves dbobbyd untouched.
                            string oldTag = (string)pwYWIuBq8tRtNmqW81a(6568) + Chat_Tag + (string)pwYWIuBq8tRtNmqW81a(6568);
                            if ((SwtLoginResult.Friends ?? "").IndexOf(oldTag) > -1)
                            {
                                string newTag = (string)pwYWIuBq8tRtNmqW81a(6568) + _Type_Name + (string)pwYWIuBq8tRtNmqW81a(6568);
                                // Replace rewrites every occurrence of the wrapped old name, not
                                // just the first.
                                SwtLoginResult.Friends = SwtLoginResult.Friends.Replace(oldTag, newTag);
                            }

                            if (ChatlistNode_Show.Contains(Chat_Tag) || string.Equals(Chat_Tag, UserID))
                            {
                                // The shown-list entry moves from the old name to the new one, so
                                // later code-11 notices find it under the new name.
                                ChatlistNode_Show.Remove(Chat_Tag);
                                ChatlistNode_Show.Add(_Type_Name);

                                JObject jm_conversation = new JObject();
                                jm_conversation.Add((string)pwYWIuBq8tRtNmqW81a(5696), SiteId);
                                jm_conversation.Add((string)pwYWIuBq8tRtNmqW81a(5710), 1);
                                jm_conversation.Add((string)pwYWIuBq8tRtNmqW81a(5728), _Type_Name);
                                jm_conversation.Add((string)pwYWIuBq8tRtNmqW81a(5740), _Type_Name);

                                // State is looked up under the new name, after SetOperatorName
                                // above.
                                ModSwtOperatorStatesItem _ModSwtOperatorStatesItems = SwtOperatorList.Get(_Type_Name);
                                // A found operator with an empty ServerKind is treated like a
                                // missing one and gets the fallback state string.
                                if (_ModSwtOperatorStatesItems != null && !string.IsNullOrEmpty(_ModSwtOperatorStatesItems.ServerKind))
                                {
                                    jm_conversation[(string)pwYWIuBq8tRtNmqW81a(5756)] = _ModSwtOperatorStatesItems.States;
                                }
                                else
                                {
                                    jm_conversation[(string)pwYWIuBq8tRtNmqW81a(5756)] = (string)pwYWIuBq8tRtNmqW81a(36630);
                                }
                                // Missing operators get flag 0.
                                jm_conversation[(string)pwYWIuBq8tRtNmqW81a(5770)] = _ModSwtOperatorStatesItems == null ? 0 : _ModSwtOperatorStatesItems.IsCurrentUserID;

                                ExecuteJavaScript((string)pwYWIuBq8tRtNmqW81a(5782) + jm_conversation.ToString(Newtonsoft.Json.Formatting.None) + (string)pwYWIuBq8tRtNmqW81a(5840), (string)pwYWIuBq8tRtNmqW81a(5848));
                                // Unlike case 11, this script runs whether or not
                                // M_IsLoginInitChat is set.
                                ExecuteJavaScript((string)pwYWIuBq8tRtNmqW81a(95756), "");
                            }
                        }
                        break;
                    case 72:
                        // A null Type_Name appends nothing, because string concatenation treats
                        // null as empty.
                        SiteSysMsg = SiteSysMsg + Type_Name;
                        break;
                    case 73:
                    case 74:
                    case 78:
                        break;
                    case 75:
                        {
                            string Chat_Tag = Type_Name;
                            // The payload must be key:value with exactly one colon. For example,
                            // a:b:c splits into three parts and returns. A null Type_Name throws
                            // here and is caught and logged below.
                            LastTime_A0.pp = Chat_Tag.Split(':');
                            if (LastTime_A0.pp.Length != 2)
                            {
                                return;
                            }

                            if (string.Equals(LastTime_A0.pp[0], (string)pwYWIuBq8tRtNmqW81a(136296)) || string.Equals(LastTime_A0.pp[0], (string)pwYWIuBq8tRtNmqW81a(136320)))
                            {
                                if (!string.IsNullOrEmpty(LastTime_A0.pp[1]))
                                {
                                    // The value is URL-decoded and split on '|', dropping empty
                                    // parts. For example, x%7Cy%7C%7Cz becomes x|y||z and then [x,
                                    // y, z]. An empty value leaves the list as it was.
                                    SwtLoginResult.ColorKind0 = (System.Web.HttpUtility.UrlDecode(LastTime_A0.pp[1])).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                }
                            }
                            else if (string.Equals(LastTime_A0.pp[0], (string)pwYWIuBq8tRtNmqW81a(136356)) || string.Equals(LastTime_A0.pp[0], (string)pwYWIuBq8tRtNmqW81a(136380)))
                            {
                                if (!string.IsNullOrEmpty(LastTime_A0.pp[1]))
                                {
                                    SwtLoginResult.ColorKind1 = (System.Web.HttpUtility.UrlDecode(LastTime_A0.pp[1])).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                }
                            }
                            else if (string.Equals(LastTime_A0.pp[0], (string)pwYWIuBq8tRtNmqW81a(136416)) && !string.IsNullOrEmpty(LastTime_A0.pp[1]))
                            {
                                // This key starts background work on a pool thread. The split
                                // parts, site and ID are captured into a separate object so the
                                // work does not read fields that later notices may change.
                                // worker stands nowhere: ModSwtPoolSyncItem.eb LastTime_A1 = new ModSwtPoolSyncItem.eb();
                                // worker stands nowhere: LastTime_A1.aes = LastTime_A0;
                                // worker stands nowhere: LastTime_A1.siteid = SiteId;
                                // worker stands nowhere: LastTime_A1.xuniid = ID;
                                // worker stands nowhere: TaskFactory task0 = new TaskFactory();
                                // worker stands nowhere: task0.StartNew(new Action(LastTime_A1.aet));
                            }
                            else
                            {
                                string ip = LastTime_A0.pp[0];
                                if (string.Equals(ip, (string)pwYWIuBq8tRtNmqW81a(136440)))
                                {
                                    if (string.Equals(StatisticsIdOrStatisticsId, UserID, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // WbkMF4ZpyTYdCmo9AYO stands nowhere: WbkMF4ZpyTYdCmo9AYO(SwtLoginResult, LastTime_A0.pp[1]);
                                    }
                                }
                                else if (string.Equals(ip, (string)pwYWIuBq8tRtNmqW81a(136456)))
                                {
                                    // a4TtyIZfto9ThLX90CN stands nowhere: a4TtyIZfto9ThLX90CN(SwtLoginResult, AaP92XYmyvaCxiMlnHQ(LastTime_A0.pp[1]));
                                }
                            }
                        }
                        break;
                    case 80:
                        // UrlDecode of null returns null, which the IsNullOrEmpty check below
                        // rejects.
                        Type_Name = System.Web.HttpUtility.UrlDecode(Type_Name);
                        // Only addresses starting with one of two prefixes, compared ignoring
                        // case, replace HistoryURL. Anything else leaves the previous value.
                        if (!string.IsNullOrEmpty(Type_Name)
                            && (Type_Name.StartsWith((string)pwYWIuBq8tRtNmqW81a(124316), StringComparison.OrdinalIgnoreCase)
                                || Type_Name.StartsWith((string)pwYWIuBq8tRtNmqW81a(124334), StringComparison.OrdinalIgnoreCase)))
                        {
                            HistoryURL = Type_Name;
                        }
                        break;
                    default:
                        // DMIqpWwdVA is this class's ChatWordsItemOperation (.Chat): the same six values
                        ChatWordsItemOperation(StatisticsIdOrStatisticsId, TridentType, Type_Name, Type_ID, LastTime, IsRecentContact);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception under the tag from pwYWIuBq8tRtNmqW81a(136472) and returns
                // normally.
                ErrorLog.AddErrorLog(ex, (string)pwYWIuBq8tRtNmqW81a(136472));
            }
        }
    }
}
