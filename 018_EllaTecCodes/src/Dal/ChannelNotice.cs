using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using Newtonsoft.Json;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The end-of-chat notices of the promotion channels (DaoSoGouTGServer, DaoShenMaTGServer, DaoByteDanceServer,
    /// Dao360TGServer, DaoBdtgServer.BaiDuTgClose, Dao360TGServerPlus.ZnzxClientClose; written from their callers, ruling 4)
    /// and the search-SSID reports (CefAsyncHome.Infrastructure.Report): the job's state is posted as JSON to the channel
    /// server's address, one retry when no answer comes, the failure only logged under logName.
    /// </summary>
    internal static class ChannelNotice
    {
        /// <summary>True when the server answered.</summary>
        internal static bool Post(string url, object para, string logName)
        {
            return Send(url, para, logName) != null;
        }

        /// <summary>The server's answer, or null when none came.</summary>
        internal static string Send(string url, object para, string logName)
        {
            try
            {
                if (para == null)
                {
                    return null;
                }
                string json = para as string ?? JsonConvert.SerializeObject(para, Formatting.None);
                for (int i = 0; i < 2; i++)
                {
                    string answer = HttpUtil.SendHttpPost(url, json);
                    if (!string.IsNullOrEmpty(answer))
                    {
                        return answer;
                    }
                }
                ErrorLog.AddLog(logName + " no answer: " + json);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, logName);
            }
            return null;
        }
    }
}
