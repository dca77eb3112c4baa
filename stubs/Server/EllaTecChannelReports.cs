// 018 (EllaTec): stands in for the ad platforms' search-SSID reports (Bal/CefAsyncHome.Infrastructure.Report): the Baidu
// promotion server's SendBaiduSearchSSID (JSON body account, token, apptype, chatid, ssid; answered with a JSON object) and
// the 360 promotion server's SendSearchSSID2JOBMode (JSON body of the chat's report, the seat's SyncSecondText and ChannelNo
// in the query). Each report is stored in channelreports.json beside the close notices ({channel, notice, time, data, query})
// and answered {"code":0}. Hosts: SystemPara.SWT_BDTG_SERVER_HOST / SWT_360TG_SERVER_HOST = http://127.0.0.1:PORT/bdtg, /360tg.
using System;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecChannelReports
    {
        [Route("/bdtg/SendBaiduSearchSSID")]
        static string BaiduSsid(Request r) => Report("bdtg", "SendBaiduSearchSSID", r);

        [Route("/360tg/SendSearchSSID2JOBMode")]
        static string Tg360Ssid(Request r) => Report("360tg", "SendSearchSSID2JOBMode", r);

        static string Report(string channel, string notice, Request r)
        {
            JToken data;
            try { data = JToken.Parse(string.IsNullOrEmpty(r.Body) ? "{}" : r.Body); }
            catch (Exception) { data = new JObject(); }
            var query = new JObject();
            foreach (string k in r.Values) if (k != null) query[k] = r.Values[k];
            var all = (JArray)Store.Read("channelreports");
            all.Add(new JObject { ["channel"] = channel, ["notice"] = notice, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["data"] = data, ["query"] = query });
            Store.Write("channelreports", all);
            return "{\"code\":0}";
        }
    }
}
