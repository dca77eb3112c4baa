// 012 (SyvoNo, settings), eighth part: the site's offline-domain rules (PeldetraSecuritySettings_URL
// CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx, act getdata/setdata/updatedata/deldata on the posted JSON
// paramdata; rows in syvono_offlinedomains {siteid: [rows with id]}) and the authorisation check of that function
// (CheckCustomizeRobotMsgAuthData.ashx), which, like every licence check of the stand-in, answers not authorised.
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo8
    {
        static string Answer(bool ok, JToken data, string error = "") => new JObject { ["success"] = ok, ["error"] = error, ["data"] = data }.ToString(Formatting.None);

        [Route("/CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx")]
        static string OffLineDomains(Request r)
        {
            JObject para;
            try { para = JObject.Parse(r["paramdata"] ?? ""); } catch (JsonException) { return Answer(false, null, "paramdata"); }
            var all = (JObject)Store.Read("syvono_offlinedomains", new JObject());
            var siteid = r["siteid"] ?? "";
            var rows = all[siteid] as JArray ?? new JArray();
            var row = rows.Children<JObject>().FirstOrDefault(x => (string)x["id"] == (string)para["id"]);
            switch (r["act"])
            {
                case "getdata":
                    return Answer(true, rows);
                case "setdata":
                    para["id"] = rows.Children<JObject>().Select(x => (int)x["id"]).DefaultIfEmpty(0).Max() + 1;
                    rows.Add(para);
                    break;
                case "updatedata":
                    if (row == null) return Answer(false, null, "no id " + para["id"]);
                    row.Replace(para);
                    break;
                case "deldata":
                    if (row == null) return Answer(false, null, "no id " + para["id"]);
                    row.Remove();
                    break;
                default:
                    return Answer(false, null, "act");
            }
            all[siteid] = rows;
            Store.Write("syvono_offlinedomains", all);
            return Answer(true, rows);
        }

        [Route("/CustomMade/CustomManage/CheckCustomizeRobotMsgAuthData.ashx")]
        static string CheckAuth(Request r) => Answer(false, null, "not authorised");
    }
}
