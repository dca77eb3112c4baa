// 017 (ZalneZo), channel settings (MisaTo.41): the robot template series and the voice scripts of the private/public
// categories. Baidu channel server (setting BdToBriretro_URL, here http://127.0.0.1:PORT/api/bd/) and landing-page
// server (setting LandingBriretro_URL, here http://127.0.0.1:PORT/api/ldy/). Each call posts stamp, unitKey and robotid
// (the template calls also a form field "cmd" = the stamp; the series command travels in the query's "cmd").
// Data folder file zalnezo_robot: one object a robot id: series (Baidu robot), seriesLdy (landing page), voiceEdited,
// voiceDeleted (the stamp of the last voice-script edit/delete call; those calls carry no other data).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoRobot
    {
        static string Change(Request r, string key, string value)
        {
            if (string.IsNullOrEmpty(r.Values.GetValues("robotid")?[0]))
                return new JObject { ["success"] = false, ["msg"] = "no robotid" }.ToString(Formatting.None);
            var all = Store.Read("zalnezo_robot", new JObject()) as JObject ?? new JObject();
            var robot = all[r.Values.GetValues("robotid")[0]] as JObject;
            if (robot == null) all[r.Values.GetValues("robotid")[0]] = robot = new JObject();
            robot[key] = value ?? "";
            Store.Write("zalnezo_robot", all);
            return new JObject { ["success"] = true }.ToString(Formatting.None);
        }

        // the query's cmd comes first among the values of that name (the form's cmd is the stamp)
        static string Cmd(Request r) => r.Values.GetValues("cmd")?[0];

        [Route("/api/bd/meta_robot/opera/robot_series_change")]
        static string Series(Request r) => Change(r, "series", Cmd(r));

        [Route("/api/ldy/pgcprovider/old_robot_v3/robot_series_change/")]
        static string SeriesLdy(Request r) => Change(r, "seriesLdy", Cmd(r));

        [Route("/api/bd/speech_voice_empower/Category/Chatbot_edit")]
        static string VoiceEdit(Request r) => Change(r, "voiceEdited", r["stamp"]);

        [Route("/api/bd/speech_voice_empower/Category/Chatbot_delete")]
        static string VoiceDelete(Request r) => Change(r, "voiceDeleted", r["stamp"]);
    }
}
