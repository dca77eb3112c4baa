// 011 (DorreBex, service centre): the lrclient API, the group-robot webhooks and the operation log, over the data
// folder: dorrebex_operators (the operator bindings, rows as the client reads them), dorrebex_qrcodes, dorrebex_notices,
// dorrebex_robots, dorrebex_operationlogs. Envelope {e, r}: e 0 is success for lrclient, e "1" for robothooks.
// The lrclient action names are hidden strings: their placeholder ("#14454") begins a URL fragment, so those calls
// all arrive at /lrclient/api/ without their query; they are told apart by their body. The keys that the client
// reads from a QR code answer and from a notice setting are hidden too: they are answered under their placeholders.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class DorreBex
    {
        static string Ok(JToken r) => new JObject { ["e"] = 0, ["r"] = r }.ToString(Formatting.None);
        static string Hook(bool ok, JToken r) => new JObject { ["e"] = ok ? "1" : "0", ["r"] = r }.ToString(Formatting.None);

        [Route("/lrclient/api/")]
        static string LrClient(Request r)
        {
            var body = r.Json as JObject;
            if (body == null)   // the operator list: every bound operator
                return Ok(Store.Read("dorrebex_operators"));
            if (body["bindOname"] != null)   // a bind QR code for an operator, not scanned yet
            {
                var codes = (JArray)Store.Read("dorrebex_qrcodes");
                var code = new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["state"] = 0, ["bindOname"] = body["bindOname"] };
                codes.Add(code);
                Store.Write("dorrebex_qrcodes", codes);
                return Ok(new JObject { ["#6606"] = code["id"], ["#6614"] = 0 });
            }
            var notices = (JObject)Store.Read("dorrebex_notices", new JObject());
            if (body["operators"] != null)   // save a notice setting
            {
                notices[(string)body["nid"]] = new JObject
                {
                    ["#1788"] = body["operators"], ["sendWhere"] = body["sendWhere"], ["#14936"] = body["sendInTurn"],
                    ["#14960"] = body["wxworkRobots"], ["#14988"] = body["dingtalkRobots"], ["#15020"] = body["feishuRobots"]
                };
                Store.Write("dorrebex_notices", notices);
                return Ok("");
            }
            if (body["nid"] != null)   // read a notice setting; an unknown one is empty
                return Ok(notices[(string)body["nid"]] ?? new JObject());
            if (body["id"] != null)   // unbind: drop the binding row that holds this id
            {
                var rows = (JArray)Store.Read("dorrebex_operators");
                var row = rows.Children<JObject>().FirstOrDefault(o => o.Properties().Any(p => (string)p.Value == (string)body["id"]));
                if (row == null) return new JObject { ["e"] = 1, ["r"] = "no binding " + body["id"] }.ToString(Formatting.None);
                row.Remove();
                Store.Write("dorrebex_operators", rows);
                return Ok("");
            }
            return new JObject { ["e"] = 1, ["r"] = "unknown call" }.ToString(Formatting.None);
        }

        /// <summary>The state of each QR code asked for (body {"data": "[{id, state, bindOname}]"}); unknown ids are left out.</summary>
        [Route("/lrclient/api/account/webscan/query")]
        static string WebscanQuery(Request r)
        {
            var codes = (JArray)Store.Read("dorrebex_qrcodes");
            var asked = JArray.Parse((string)r.Json?["data"] ?? "[]");
            var answer = new JArray(asked.Select(a => codes.FirstOrDefault(c => (string)c["id"] == (string)a["id"]))
                .Where(c => c != null).Select(c => new JObject { ["id"] = c["id"], ["state"] = c["state"] }));
            return Ok(answer);
        }

        static JArray Robots() => (JArray)Store.Read("dorrebex_robots");

        [Route("/lr/api/robothooks/list")]
        static string RobotList(Request r) =>
            Hook(true, new JArray(Robots().Where(o => (string)o["SiteID"] == r["siteid"])));

        [Route("/lr/api/robothooks/add")]
        static string RobotAdd(Request r)
        {
            var robot = (JObject)r.Json;
            if (string.IsNullOrEmpty((string)robot["RobotName"]) || string.IsNullOrEmpty((string)robot["WebHookUrl"]))
                return Hook(false, "robot name and webhook URL are required");
            var robots = Robots();
            robot["ID"] = (robots.Count + 1).ToString();
            robots.Add(robot);
            Store.Write("dorrebex_robots", robots);
            return Hook(true, robot["ID"]);
        }

        static string Change(Request r, Action<JObject, JObject> change)
        {
            var robots = Robots();
            var robot = robots.Children<JObject>().FirstOrDefault(o => (string)o["ID"] == (string)r.Json?["ID"] && (string)o["SiteID"] == r["siteid"]);
            if (robot == null) return Hook(false, "no robot " + r.Json?["ID"]);
            change(robot, (JObject)r.Json);
            Store.Write("dorrebex_robots", robots);
            return Hook(true, "");
        }

        [Route("/lr/api/robothooks/update")]
        static string RobotUpdate(Request r) => Change(r, (robot, sent) =>
        {
            foreach (var p in sent.Properties().Where(p => p.Name != "ID" && p.Name != "SiteID" && p.Name != "CreatedTime"))
                robot[p.Name] = p.Value;
        });

        [Route("/lr/api/robothooks/delete")]
        static string RobotDelete(Request r) => Change(r, (robot, sent) => robot["IsDeleted"] = true);

        /// <summary>No message is sent to the platform: the test passes for a robot with an http(s) webhook URL.</summary>
        [Route("/lr/api/robothooks/test")]
        static string RobotTest(Request r)
        {
            var url = (string)r.Json?["WebHookUrl"] ?? "";
            return url.StartsWith("http://") || url.StartsWith("https://") ? Hook(true, "") : Hook(false, "not a webhook URL: " + url);
        }

        [Route("/urloperationlogs.aspx")]
        static string OperationLog(Request r)
        {
            var logs = (JArray)Store.Read("dorrebex_operationlogs");
            logs.Add(r.Json);
            Store.Write("dorrebex_operationlogs", logs);
            return "{\"e\":0}";
        }
    }
}
