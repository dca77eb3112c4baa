/*
 * Sends one operation-log record to an online service. The site id and login name from PublicData,
 * the operation type and module as numeric strings, and two free-text marks are packed into a
 * compact JSON object. That object is posted to Config.baseOnLineSendHttp. The whole body sits
 * inside the try, so callers awaiting it see no exception; an empty reply or an error only goes to
 * the debug log.
 */
using HistoryRecord.Common.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace HistoryRecord.Common
{
    public class OnLineOptLog
    {
        public static async Task AddPubOperationLog(PubOperationType type, PubOperationContent content, string mark, string mark2)
        {
            try
            {
                JObject json = new JObject();
                json.Add("siteid", PublicData.Instance.HistoryInitData.websiteid);
                json.Add("operateType", "0"); //0为新增操作 1为修改操作 默认为0
                // Enum members are sent as their integer text; for example, HisDelChat becomes
                // "1003008".
                json.Add("operateModule", ((int)content).ToString());
                json.Add("loginname", PublicData.Instance.HistoryInitData.loginname); //登录名
                json.Add("type", ((int)type).ToString());
                json.Add("mark", mark);
                json.Add("mark2", mark2);
                string dataJson = json.ToString(Newtonsoft.Json.Formatting.None);
                string res =await HttpUtil.SendHttpPostAsync(Config.baseOnLineSendHttp, dataJson, 10000);
                // A null reply would throw on Length and end up in the catch below.
                if (res.Length==0)
                {
                    Logger.debug("在线日志请求失败,服务器没有返回任何数据");
                }
            }
            catch (Exception ex)
            {
                Logger.debug("在线日志异常"+ex?.ToString());
            }
        }
        public enum PubOperationType
        {
            Add = 11000,
            Edit = 12000,
            Del = 13000
        }
        public enum PubOperationContent
        {
            HisEditVtype = 1003001,
            HisEditCtype = 1003002,
            HisExportHtml = 1003003,
            HisEditCnameCnote = 1003007,
            HisDelChat = 1003008,
            HisExportForRobotToLearn = 1003009,
            HisDeleteTel = 1003010,
            SetMaliciousVisitor = 1003011
        }
    }
}
