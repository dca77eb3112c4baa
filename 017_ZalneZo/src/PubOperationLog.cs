/*
 * Builds one operation record as compact JSON, with site and user identity taken from shared
 * state, and posts it to the log service's Log/Add endpoint, reporting failures only through debug
 * output.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    public class PubOperationLog
    {
        public static async Task AddPubOperationLog(PubOperationType type, PubOperationContent content, string mark, string mark2)
        {
            try
            {
                JObject json = new JObject();
                json.Add("Siteid", PublicData.Instance.InitData.Siteid);
                json.Add("Sitecode", SystemPara.LogSystem_SiteCode);
                // Both enum arguments are sent as their integer codes in string form, not as
                // names.
                json.Add("Content", ((int)content).ToString());
                json.Add("Userid", PublicData.Instance.InitData.Userid);
                json.Add("Type", ((int)type).ToString());
                json.Add("Mark", mark);
                json.Add("Mark2", mark2);
                string s = (string)json.ToString(Formatting.None);
                string s1 = HttpUtil.SendHttpPost(SystemPara.LogSystem_URL + "Log/Add", s, 30000);
                // An empty reply counts as a failed write, but the caller is never told.
                if (s1.Length == 0)
                {
                    MyDebug.debug("Log记录异常！");
                }
                json = null;
                s = null;
                s1 = null;
            }
            catch (Exception e)
            {
                // Every exception ends here, so logging never interrupts the caller.
                MyDebug.debug("Log记录时发生异常：" + e?.ToString());
            }
        }
    }
}
