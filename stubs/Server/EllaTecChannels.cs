// 018 (EllaTec): stands in for the ad platforms' channel servers (Baidu TG, ByteDance, Sogou, ShenMa, 360), third-party
// services that EllaTec tells of leads and closed chats (Dal/DaoBdtgServer.Close, DaoByteDanceServer, DaoSoGouTGServer,
// DaoShenMaTGServer, Dao360TGServer, Dao360TGServerPlus.Close over Dal/ChannelNotice), and of the chats' search SSIDs
// (Bal/CefAsyncHome.Infrastructure.Report: Baidu's SendBaiduSearchSSID, 360's SendSearchSSID2JOBMode with the seat's
// SyncSecondText and ChannelNo in the query). Each channel's host setting (SystemPara.SWT_BDTG/ZD/SOUGOU/SHENMA/360TG_SERVER_HOST)
// points at http://127.0.0.1:PORT/<channel>; every notice is stored in channelreports.json ({channel, notice, time, data,
// query}) and answered {"code":0} (ChannelNotice takes any answer).
using System;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecChannels
    {
        [Route("/bdtg/BaiDuTgClose")]
        static string BaiduClose(Request r) => Report("bdtg", "BaiDuTgClose", r);

        [Route("/bytedance/ByteLoginOut")]
        static string ByteDanceClose(Request r) => Report("bytedance", "ByteLoginOut", r);

        [Route("/sogou/RemoveSwtLoginGroup")]
        static string SogouClose(Request r) => Report("sogou", "RemoveSwtLoginGroup", r);

        [Route("/sogou/LoginOutZNZX")]
        static string SogouSmartClose(Request r) => Report("sogou", "LoginOutZNZX", r);

        [Route("/shenma/ChatForceStop")]
        static string ShenMaStop(Request r) => Report("shenma", "ChatForceStop", r);

        [Route("/360tg/RemoveSwtLoginGroup")]
        static string Tg360Close(Request r) => Report("360tg", "RemoveSwtLoginGroup", r);

        [Route("/360tg/ZnzxClientClose")]
        static string Tg360SmartClose(Request r) => Report("360tg", "ZnzxClientClose", r);

        /// <summary>The 360 smart-consult chat's messages (Dao360TGServer: form siteid, visitorid, sessionid, loginname, detail).</summary>
        [Route("/360tg/rel/CSReceiveBatchVisitorMsgList")]
        static string Tg360Messages(Request r) => Report("360tg", "CSReceiveBatchVisitorMsgList", r);

        [Route("/bdtg/SendBaiduSearchSSID")]
        static string BaiduSsid(Request r) => Report("bdtg", "SendBaiduSearchSSID", r);

        [Route("/360tg/SendSearchSSID2JOBMode")]
        static string Tg360Ssid(Request r) => Report("360tg", "SendSearchSSID2JOBMode", r);

        static string Report(string channel, string notice, Request r)
        {
            JToken data;
            try { data = r.Json ?? JToken.Parse(string.IsNullOrEmpty(r.Body) ? "{}" : r.Body); }
            catch (Exception) { data = new JObject(); foreach (string k in r.Values) data[k] = r.Values[k]; }
            var query = new JObject();
            foreach (string k in r.Values) if (k != null) query[k] = r.Values[k];
            var all = (JArray)Store.Read("channelreports");
            all.Add(new JObject { ["channel"] = channel, ["notice"] = notice, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["data"] = data, ["query"] = query });
            Store.Write("channelreports", all);
            return "{\"code\":0}";
        }
    }
}
