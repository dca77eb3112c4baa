/*
 * Builds a JSON operation-log record and posts it to the log service's Add action. The record
 * holds site and user ids from LRPara, the two enum values as numeric strings, and both mark
 * strings. Failures only go to MyDeBug, so callers never see an error. The method contains no
 * await, so it runs synchronously and returns a completed task.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyvoNo
{
    public class PubOperationLog
    {
        /// <summary>
        /// 配置系统操作日志
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task AddPubOperationLog(PubOperationType type, PubOperationContent content, string mark, string mark2)
        {
            try
            {
                JObject myJobject = new JObject();
                myJobject.Add("siteid", LRPara.SITEID);
                myJobject.Add("handle", "1001");
                // The enum is cast to int and then stringified, so a member with value 3 is sent
                // as "3".
                myJobject.Add("handlesubs", ((int)content).ToString());
                myJobject.Add("handlename", LRPara.USERID);
                myJobject.Add("handletype", ((int)type).ToString());
                myJobject.Add("handlecontent", mark);
                myJobject.Add("handleabbreviationcontent", mark2);
                // Formatting.None produces compact single-line JSON for the POST body.
                string DataString = myJobject.ToString(Newtonsoft.Json.Formatting.None);
                string resultStr = HttpUtil.SendHttpPost(LRPara.LogSystem_URL + "?action=Add", DataString, false);
                // An empty reply is treated as a server error. A null reply would throw here and
                // end up in the catch.
                if (resultStr.Length == 0)
                    MyDeBug.debug("AddPubOperationLog:server error!");

                myJobject = null;
                DataString = null;
                resultStr = null;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("AddPubOperationLog:EX-" + ex);
            }
        }
    }
}
