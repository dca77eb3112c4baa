using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The ShenMa (ALiOcpcTG) promotion channel's notices (the class stands nowhere in the repo; written from its callers,
    /// ruling 4). The job's state (a JsonEntity.ShenMaTG.ShenMaTGMsg) is posted as JSON to the ShenMa channel server
    /// (SystemPara.SWT_SHENMA_SERVER_HOST) at the path named after the notice, as the Sogou/ByteDance closes do: one retry when
    /// no answer comes, the failure only logged.
    /// </summary>
    public class DaoShenMaTGServer
    {
        /// <summary>A ShenMa smart-consult chat is stopped by the agent (CefAsyncTalk.Swt, closing a chat).</summary>
        public static void ChatForceStop(object para)
        {
            Post("/ChatForceStop", para);
        }

        private static void Post(string path, object para)
        {
            try
            {
                if (para == null)
                {
                    return;
                }
                string json = para as string ?? JsonConvert.SerializeObject(para, Formatting.None);
                string url = SystemPara.SWT_SHENMA_SERVER_HOST + path;
                for (int i = 0; i < 2; i++)
                {
                    if (!string.IsNullOrEmpty(HttpUtil.SendHttpPost(url, json)))
                    {
                        return;
                    }
                }
                ErrorLog.AddLog("DaoShenMaTGServer" + path + " no answer: " + json);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoShenMaTGServer" + path);
            }
        }
    }
}
