// 018 (EllaTec): the client account's side of the service centre (Dal/DaoAccount.cs): the client sign-in (a plain
// stand-in over clientaccounts.json: [{"account","pwd","siteid"}]; a known account with its password is let in, with its bound
// seats), the seats bound to an account
// (boundseats.json: [{"account","siteid","userid","pwd"}]), its login records (logins.json), function usage counts
// (functiondata.json), action records (actions.json) and the notice text (notice.json: {"text": "..."}).
// Every answer is {"code":"0000","data":...}; a refusal is {"code":"1001","msg":"..."}.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecAccount
    {
        static string Ok(JToken data = null) => new JObject { ["code"] = "0000", ["data"] = data ?? "" }.ToString();
        static string Refuse(string msg) => new JObject { ["code"] = "1001", ["msg"] = msg }.ToString();

        [Route("/account/login")]
        static string Login(Request r)
        {
            if (string.IsNullOrEmpty(r["account"]) || string.IsNullOrEmpty(r["pwd"])) return Refuse("账号或密码为空");
            var known = ((JArray)Store.Read("clientaccounts")).OfType<JObject>().FirstOrDefault(a => (string)a["account"] == r["account"]);
            if (known == null || (string)known["pwd"] != r["pwd"]) return Refuse("账号或密码错误");
            var sites = new JArray(((JArray)Store.Read("boundseats")).OfType<JObject>().Where(s => (string)s["account"] == r["account"])
                .Select(s => new JObject { ["siteid"] = s["siteid"], ["userid"] = s["userid"], ["pwd"] = s["pwd"] }));
            return Ok(new JObject { ["userid"] = r["account"], ["siteid"] = known["siteid"] ?? "", ["sn"] = Guid.NewGuid().ToString("N"), ["sites"] = sites });
        }

        [Route("/account/bindsite")]
        static string BindSite(Request r)
        {
            if (string.IsNullOrEmpty(r["account"])) return Refuse("未登录");
            if (string.IsNullOrEmpty(r["siteid"]) || string.IsNullOrEmpty(r["userid"])) return Refuse("参数为空");
            var seats = (JArray)Store.Read("boundseats");
            foreach (var old in seats.OfType<JObject>().Where(s => (string)s["account"] == r["account"]
                && (string)s["siteid"] == r["siteid"] && (string)s["userid"] == r["userid"]).ToList()) old.Remove();
            seats.Add(new JObject { ["account"] = r["account"], ["siteid"] = r["siteid"], ["userid"] = r["userid"], ["pwd"] = r["pwd"] ?? "" });
            Store.Write("boundseats", seats);
            return Ok();
        }

        [Route("/account/deletesite")]
        static string DeleteSite(Request r)
        {
            var seats = (JArray)Store.Read("boundseats");
            var hit = seats.OfType<JObject>().Where(s => (string)s["account"] == r["account"]
                && (string)s["siteid"] == r["siteid"] && (string)s["userid"] == r["userid"]).ToList();
            if (hit.Count == 0) return Refuse("账号不存在");
            foreach (var s in hit) s.Remove();
            Store.Write("boundseats", seats);
            return Ok();
        }

        [Route("/account/savelogin")]
        static string SaveLogin(Request r) => Append("logins", r, r["data"]);

        [Route("/account/functiondata")]
        static string FunctionData(Request r) => Append("functiondata", r, r["data"]);

        [Route("/account/action")]
        static string Action(Request r) => Append("actions", r, r["data"]);

        [Route("/account/notice")]
        static string Notice(Request r) => Ok((string)Store.Read("notice", new JObject())["text"] ?? "");

        static string Append(string name, Request r, string data)
        {
            JToken parsed;
            try { parsed = JToken.Parse(string.IsNullOrEmpty(data) ? "[]" : data); }
            catch (Exception) { return Refuse("数据格式错误"); }
            var all = (JArray)Store.Read(name);
            all.Add(new JObject { ["account"] = r["account"], ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["data"] = parsed });
            Store.Write(name, all);
            return Ok();
        }
    }
}
