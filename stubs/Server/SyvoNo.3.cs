// 012 (SyvoNo, settings), third part: the operation log service (LRPara.LogSystem_URL): action=Add keeps an entry
// of a site, action=Get gives a site's entries of a time range newer than a tick; Modular.ashx gives the kinds
// and modules that the site's entries use (Log_AllDataSystem_URL). Data: syvono_operationlog.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo3
    {
        [Route("/api/operation.ashx")]
        static string Operation(Request r)
        {
            var log = (JArray)Store.Read("syvono_operationlog");
            if (r["action"] == "Add")
            {
                if (string.IsNullOrEmpty(r["siteid"]) || string.IsNullOrEmpty(r["handlename"]))
                    return new JObject { ["success"] = false, ["error"] = "siteid, handlename" }.ToString(Formatting.None);
                log.Add(new JObject
                {
                    ["id"] = Guid.NewGuid().ToString("N"), ["siteid"] = r["siteid"], ["modular"] = r["handle"], ["subsystem"] = r["handlesubs"],
                    ["handlename"] = r["handlename"], ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["handlecontent"] = r["handlecontent"],
                    ["handleabbreviationcontent"] = r["handleabbreviationcontent"], ["handletype"] = r["handletype"], ["tick"] = log.Count + 1
                });
                Store.Write("syvono_operationlog", log);
                return new JObject { ["success"] = true, ["error"] = "" }.ToString(Formatting.None);
            }
            if (!DateTime.TryParse(r["starttime"], out var from) || !DateTime.TryParse(r["endtime"], out var to))
                return new JObject { ["success"] = false, ["error"] = "starttime, endtime" }.ToString(Formatting.None);
            long.TryParse(r["tick"], out var tick);
            var list = log.Children<JObject>().Where(o => (string)o["siteid"] == r["siteid"] && (long)o["tick"] > tick
                && DateTime.Parse((string)o["time"]) >= from && DateTime.Parse((string)o["time"]) < to);
            return new JObject { ["success"] = true, ["error"] = "", ["list"] = new JArray(list) }.ToString(Formatting.None);
        }
            [Route("/api/Modular.ashx")]
        static string Modular(Request r)
        {
            if (string.IsNullOrEmpty(r["siteid"])) return new JObject { ["success"] = false, ["error"] = "siteid" }.ToString(Formatting.None);
            var site = ((JArray)Store.Read("syvono_operationlog")).Children<JObject>().Where(o => (string)o["siteid"] == r["siteid"]).ToList();
            return new JObject
            {
                ["success"] = true, ["error"] = "",
                ["handletypelist"] = new JArray(site.Select(o => (string)o["handletype"]).Distinct()),
                ["modularlist"] = new JArray(site.Select(o => (string)o["modular"]).Distinct())
            }.ToString(Formatting.None);
        }
    }
}
