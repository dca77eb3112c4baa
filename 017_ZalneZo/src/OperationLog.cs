/*
 * Reports one user operation to a remote log endpoint as a compact JSON body. The body holds the
 * site and user ids from PublicData.Instance.InitData, the operation and content enum values and
 * the mark text, and is posted to SystemPara.WTBotUrl with a 30000 timeout argument. Failures are
 * written through MyDebug.debug rather than thrown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    public class OperationLog
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddOperationLog(OperationType type, OperationContent content, string mark)
        {
            try
            {
                JObject param = new JObject();
                param.Add("machinecode", (JToken)PublicData.Instance.InitData.Siteid);
                param.Add("userid", (JToken)PublicData.Instance.InitData.Userid);
                // Enums are sent as decimal strings, e.g. a value of 3 becomes "3", not a JSON
                // number.
                param.Add("operationtype", ((int)type).ToString());
                param.Add("mark", mark);
                param.Add("contenttype", ((int)content).ToString());

                var reqParam = param.ToString(Newtonsoft.Json.Formatting.None);
                var resp = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/LOG/AddOperatorLog", reqParam, 30000);
                // Only an empty response counts as failure, and a non-empty response's contents
                // are not checked.
                if (resp.Length == 0)
                {
                    MyDebug.debug("AddOperationLog 记录失败");
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("AddOperationLog 记录异常:" + ex.ToString());
            }
        }
    }

}
