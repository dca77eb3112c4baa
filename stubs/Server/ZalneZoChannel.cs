// 017 (ZalneZo), channel settings (MisaTo.40/.41): the ShenMa switches (setting ShenMa_URL, here
// http://127.0.0.1:PORT/api/shenma/) and the private/public categories on the Baidu channel server (BdToBriretro_URL,
// http://127.0.0.1:PORT/api/bd/). The MisaTo.40 calls send their data in request headers: datatype (the page's data),
// names (the app data name), code (the registry safe code). Data folder file zalnezo_channel: one object an app data
// name: shenmaTY, shenmaSwitch, shenmaSwitchNew, privatePublicCategories (datatype as sent). The category delete
// (MisaTo.41) posts stamp/unitKey/robotid and is kept in zalnezo_robot (Server.017c.cs) as categoryDeleted.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoChannel
    {
        static string Keep(Request r, string key)
        {
            var names = r.Headers["names"];
            if (string.IsNullOrEmpty(names)) return new JObject { ["code"] = false, ["msg"] = "no names" }.ToString(Formatting.None);
            var all = Store.Read("zalnezo_channel", new JObject()) as JObject ?? new JObject();
            var app = all[names] as JObject;
            if (app == null) all[names] = app = new JObject();
            app[key] = r.Headers["datatype"] ?? "";
            Store.Write("zalnezo_channel", all);
            return new JObject { ["code"] = true }.ToString(Formatting.None);
        }

        [Route("/api/shenma/ShenMaTYData")]
        static string TY(Request r) => Keep(r, "shenmaTY");

        [Route("/api/shenma/ShenMaBakData")]
        static string Switch(Request r) => Keep(r, "shenmaSwitch");

        [Route("/api/shenma/ShenMaNewBakData")]
        static string SwitchNew(Request r) => Keep(r, "shenmaSwitchNew");

        [Route("/api/bd/SetPrivatePublicCategoriesData")]
        static string Categories(Request r) => Keep(r, "privatePublicCategories");

        [Route("/api/bd/speech_voice_empower/Category/Robot_delete")]
        static string CategoryDelete(Request r)
        {
            var robot = r.Values.GetValues("robotid")?[0];
            if (string.IsNullOrEmpty(robot)) return new JObject { ["success"] = false, ["msg"] = "no robotid" }.ToString(Formatting.None);
            var all = Store.Read("zalnezo_robot", new JObject()) as JObject ?? new JObject();
            var o = all[robot] as JObject;
            if (o == null) all[robot] = o = new JObject();
            o["categoryDeleted"] = r["stamp"] ?? "";
            Store.Write("zalnezo_robot", all);
            return new JObject { ["success"] = true }.ToString(Formatting.None);
        }
    }
}
