using System;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class Speech
    {
        // The worker of the import button (ImpKey, Speech.5) is not in the first commit: written from its name and its
        // sibling AsyncGetChannelScript: it asks the robot server for the import list and hands it to the page
        // (endpoint and page function named after it).
        private void GetImportListForThread()
        {
            JObject jownSend = new JObject();
            JArray array = new JArray();
            bool bRet = false;
            string strErr = "";
            try
            {
                JObject jo = new JObject { ["wdtag"] = DateTime.Now.Ticks.ToString() };
                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/shivc/ImportListQuery", jo.ToString(Formatting.None), 30000);
                if (result.Length == 0)
                {
                    strErr = "查询无返回。";
                }
                else
                {
                    JObject json2 = JObject.Parse(result);
                    bRet = ZalneZo.Common.BelnoRix.ToBool(json2["success"]);
                    if (bRet) array = JArray.Parse(json2["data"].ToString());
                    else strErr = json2["msg"]?.ToString() ?? "";
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                strErr = "服务器访问异常！";
            }
            jownSend["success"] = bRet;
            jownSend["msg"] = strErr;
            jownSend["data"] = array;
            ((HtmlUIForm)pForm).Chromium.Browser.MainFrame.ExecuteJavaScript("getImportList(" + jownSend.ToString() + ");");
        }
    }
}
