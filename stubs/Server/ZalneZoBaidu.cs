// 017 (ZalneZo), channel settings (MisaTo), Baidu channel server (SystemPara.BdToBriretro_URL, appSettings key
// BdToBriretro_URL, here http://127.0.0.1:PORT/api/bd/). Each call posts username, token, pc_mac and one field; the
// data folder file zalnezo_baidu holds one object an account (username): godCoin (the ZhiHuiBao switch data as sent),
// talks (category scripts, rows as sent) and voices (category voice scripts, rows as sent). A row that carries an
// "id" replaces the row of that id; the delete calls take the ids comma-separated.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoBaidu
    {
        static string J(JObject o) => o.ToString(Formatting.None);

        static JObject Account(JObject all, string user)
        {
            var a = all[user] as JObject;
            if (a == null) all[user] = a = new JObject { ["godCoin"] = "", ["talks"] = new JArray(), ["voices"] = new JArray() };
            return a;
        }

        static string Change(Request r, Func<JObject, JObject> act)
        {
            if (string.IsNullOrEmpty(r["username"])) return J(new JObject { ["success"] = false, ["msg"] = "no username" });
            var all = Store.Read("zalnezo_baidu", new JObject()) as JObject ?? new JObject();
            var answer = act(Account(all, r["username"]));
            Store.Write("zalnezo_baidu", all);
            return J(answer);
        }

        static JObject Upsert(JObject account, string list, string json)
        {
            JObject row;
            try { row = JObject.Parse(json ?? ""); }
            catch (JsonException) { return new JObject { ["success"] = false, ["msg"] = "not a JSON object" }; }
            var rows = (JArray)account[list];
            var id = (string)row["id"];
            if (string.IsNullOrEmpty(id)) row["id"] = id = Guid.NewGuid().ToString("N");
            else rows.Children<JObject>().Where(o => (string)o["id"] == id).ToList().ForEach(o => o.Remove());
            rows.Add(row);
            return new JObject { ["success"] = true, ["id"] = id, ["count"] = rows.Count };
        }

        static JObject Delete(JObject account, string list, string ids)
        {
            var set = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            var rows = (JArray)account[list];
            var gone = rows.Children<JObject>().Where(o => set.Contains((string)o["id"])).ToList();
            gone.ForEach(o => o.Remove());
            return new JObject { ["success"] = true, ["deleted"] = gone.Count, ["count"] = rows.Count };
        }

        [Route("/api/bd/online/syncGodCoinSetting")]
        static string GodCoin(Request r) => Change(r, a => { a["godCoin"] = r["godCoinData"] ?? ""; return new JObject { ["success"] = true }; });

        [Route("/api/bd/online/updateDiversionTalkLibraryByCategory")]
        static string SetTalk(Request r) => Change(r, a => Upsert(a, "talks", r["diversionTalkJson"]));

        [Route("/api/bd/online/deldiversionTalkLibraryByIds")]
        static string DelTalk(Request r) => Change(r, a => Delete(a, "talks", r["diversionTalkIds"]));

        [Route("/api/bd/online/updateDiversionTalkVoiceByCategory")]
        static string SetVoice(Request r) => Change(r, a => Upsert(a, "voices", r["diversionTalkVoiceJson"]));

        [Route("/api/bd/online/deldiversionTalkVoiceByIds")]
        static string DelVoice(Request r) => Change(r, a => Delete(a, "voices", r["autoVoiceIds"]));
    }
}
