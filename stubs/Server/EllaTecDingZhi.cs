// 018 (EllaTec): stands in for the CYDENIX customer's robot back-end (DingZhi/CYDENIXBusinessUtil: getAnswerList,
// pushAnswerInfo, studyQA, all posted as {serviceName, requestId, body} to {host}/api/driver/api/driver/dispatch; the
// host is the appSettings key CYDENIX_ROBOT_HOST, pointed at http://127.0.0.1:PORT/cydenix). Every call is stored in
// dingzhicalls.json ({serviceName, time, body}); a body whose question (or "reject" field) starts with "reject" is answered code 1 with a message, any other
// {"code":0,"data":[]} (getAnswerList gets one answer back for its content).
using System;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecDingZhi
    {
        [Route("/cydenix/api/driver/api/driver/dispatch")]
        static string Dispatch(Request r)
        {
            JObject req;
            try { req = r.Json as JObject ?? JObject.Parse(string.IsNullOrEmpty(r.Body) ? "{}" : r.Body); }
            catch (Exception) { req = new JObject(); }
            string service = (string)req["serviceName"];
            var body = req["body"] as JObject ?? new JObject();
            var all = (JArray)Store.Read("dingzhicalls");
            all.Add(new JObject { ["serviceName"] = service, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["body"] = body });
            Store.Write("dingzhicalls", all);
            string q = (string)body["question"] ?? (string)body["reject"] ?? "";
            if (q.StartsWith("reject") || body["reject"] != null)
                return new JObject { ["code"] = 1, ["message"] = "rejected: " + q }.ToString();
            var data = new JArray();
            if (service == "getAnswerList")
                data.Add(new JObject { ["key"] = "1", ["answer"] = "answer to " + body["content"], ["category"] = "robot", ["hitCount"] = 1 });
            return new JObject { ["code"] = 0, ["data"] = data.ToString() }.ToString();
        }
    }
}
