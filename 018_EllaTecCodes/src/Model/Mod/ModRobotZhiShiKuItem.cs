/*
 * Holds one record of keyword, title, content and numeric settings, and converts it into a
 * Newtonsoft JObject whose property names match the C# property names.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod {
    public class ModRobotZhiShiKuItem {
        public string Kid { get; set; }
        public string Keyword { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int QuanZhong { get; set; }
        public long Ticks { get; set; }
        public int MatchType { get; set; }
        public int IsOpen { get; set; }
        public bool IsDel { get; set; }
        public string mark4 { get; set; }

        /// <summary>
        /// Builds a fresh JObject on every call, so changing the returned object leaves this item
        /// untouched; each key is added once, since JObject.Add throws on a repeated name.
        /// </summary>
        public JObject GetJson() {
             JObject jo = new JObject();
             jo.Add("Kid", Kid);
             jo.Add("Title", Title);
             jo.Add("Content", Content);
             jo.Add("Keyword", Keyword);
             jo.Add("QuanZhong", QuanZhong);
             jo.Add("Ticks", Ticks);
             jo.Add("MatchType", MatchType);
             jo.Add("IsOpen", IsOpen);
             // IsDel alone is turned from a bool into the integer 1 or 0, so it reads like the
             // other numeric flags such as IsOpen.
             jo.Add("IsDel", IsDel ? 1 : 0);
             jo.Add("mark4", mark4);
            return jo;
        }
    }
}
