/*
 * Holds one operator's name, state code and current-user flag, along with friend, weight and
 * chat-node counters, and turns the name, state and flag into a JSON object.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtOperatorStatesItem
    {
        /// <summary>好友数</summary>
        public int FriendsCount { get; set; }

        /// <summary>转接排序用的权重</summary>
        public int ConvertAuth { get; set; }
        /// <summary>坐席的会话节点数</summary>
        public int ChatNodeCount { get; set; }

        /// <summary>
        /// Starts the name as empty rather than null, so the list's lowercase name matching can run
        /// on items built here; ServerKind stays null.
        /// </summary>
        public ModSwtOperatorStatesItem()
        {
            OperatorName = "";
            States = 0;
            IsCurrentUserID = 0;
        }

        public string OperatorName { get; set; }
        public int States { get; set; }

        public int IsCurrentUserID  { get; set; }


        public string ServerKind  { get; set; }

        /// <summary>
        /// Writes only OperatorName, States and IsCurrentUserID; the three counters and ServerKind
        /// are left out of the JSON.
        /// </summary>
        public JObject GetJson()
        {
            JObject o = null;
            o = new JObject();
            if (true)
            {
                o.Add("OperatorName", (JToken)OperatorName);
                o.Add("States", (JToken)States);
                o.Add("IsCurrentUserID", (JToken)IsCurrentUserID);
            }
            return o;
        }
    
    }
}
