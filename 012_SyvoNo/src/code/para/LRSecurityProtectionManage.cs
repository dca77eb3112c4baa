using HistoryRecord.Common.Http;
using SyvoNo.code.para;
using Newtonsoft.Json;
using System;
namespace SyvoNo.code.para
{
    public class LRSecurityProtectionManage
    {
        public static string Para_ChannelCommonConfigData(string paramData)
        {
            string result = "";
            bool error = false;
            try
            {
                // Null or empty data is never sent and yields an empty string.
                if (string.IsNullOrEmpty(paramData))
                {
                    result = string.Empty;
                }
                else
                {
                    while (true)
                    {
                        wwHttp hreq = new wwHttp();
                        hreq.KeepAlive = true;
                        hreq.PostMode = 2;
                        hreq.AddPostKey("RESET", "");
                        hreq.AddPostKey("siteid", LRPara.SITEID);
                        hreq.AddPostKey("paramdata", paramData);
                        hreq.AddPostKey("oname", LRPara.USERID);
                        hreq.AddPostKey("kfversion", LRPara.KFVERISON);
                        // Site, operator, sn and client version also go in the query string, and
                        // sn is sent only there.
                        string s = "&siteid=" + LRPara.SITEID + "&oname=" + LRPara.USERID + "&sn=" + LRPara.SN + "&kfversion=" + LRPara.KFVERISON;
                        string url = string.Format("{0}api/CommonConfigData.ashx?act=setdata{1}", LRPara.SWT_SecurityProtection_HOST, s);
                        result = hreq.GetUrl(url);
                        // A request that reports no error ends the loop at once and its reply is
                        // returned unchanged.
                        if (!hreq.Error)
                        {
                            break;
                        }
                        // The loop runs at most twice: the first failure sets the flag and
                        // retries, and a second failure returns an empty string.
                        if (error)
                        {
                            result = string.Empty;
                            break;
                        }
                        error = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception also yields an empty string, so callers never receive a partial
                // reply.
                result = string.Empty;
                MyDeBug.debug("LRSecurityProtectionManage.Para_ChannelCommonConfigData() Error: \r\nparamData=" + JsonConvert.SerializeObject(paramData) + "\r\n" + ex.Message);
            }
            return result;
        }
    }
}
