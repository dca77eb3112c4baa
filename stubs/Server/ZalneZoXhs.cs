// 017 (ZalneZo), channel settings (MisaTo.13), XHS channel server (SystemPara.XHS_URL, appSettings key XHS_URL, here
// http://127.0.0.1:PORT/api/xhs/). The calls carry their data in request headers (needs Request.Headers, patch
// Server.017b.2.patch): collect-data (URL-encoded, as the page sent it), collect-url, collect-type, collect-time. The data
// folder file zalnezo_xhs holds speeches (private/public category scripts: rows as sent; a row with an "id" replaces
// the row of that id) and huashuSwitch (the reply-script switch as sent). Answers {"data": true, ...}.
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoXhs
    {
        static string Data(Request r) => HttpUtility.UrlDecode(r.Headers["collect-data"] ?? "");

        static string Change(Func<JObject, JObject> act)
        {
            var all = Store.Read("zalnezo_xhs", new JObject()) as JObject ?? new JObject();
            if (!(all["speeches"] is JArray)) all["speeches"] = new JArray();
            var answer = act(all);
            Store.Write("zalnezo_xhs", all);
            return answer.ToString(Formatting.None);
        }

        [Route("/api/xhs/setPrivatePublicCategoriesSpeech")]
        static string SetSpeech(Request r)
        {
            JObject row;
            try { row = JObject.Parse(Data(r)); }
            catch (JsonException) { return new JObject { ["data"] = false, ["msg"] = "not a JSON object" }.ToString(Formatting.None); }
            return Change(all =>
            {
                var rows = (JArray)all["speeches"];
                var id = (string)row["id"];
                if (string.IsNullOrEmpty(id)) row["id"] = id = Guid.NewGuid().ToString("N");
                else rows.Children<JObject>().Where(o => (string)o["id"] == id).ToList().ForEach(o => o.Remove());
                rows.Add(row);
                return new JObject { ["data"] = true, ["id"] = id, ["count"] = rows.Count };
            });
        }

        [Route("/api/xhs/delPrivatePublicCategoriesSpeech")]
        static string DelSpeech(Request r)
        {
            var ids = Data(r).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            return Change(all =>
            {
                var rows = (JArray)all["speeches"];
                var gone = rows.Children<JObject>().Where(o => ids.Contains((string)o["id"])).ToList();
                gone.ForEach(o => o.Remove());
                return new JObject { ["data"] = true, ["deleted"] = gone.Count, ["count"] = rows.Count };
            });
        }

        [Route("/api/xhs/setXHSHuaShuSwitch")]
        static string SetSwitch(Request r) => Change(all => { all["huashuSwitch"] = Data(r); return new JObject { ["data"] = true }; });
    }
}
