// 018 (EllaTec): the chat server of a site, as far as sign-in and the update check go (the session poll and the chat
// relay: EllaTecChat.cs).
// Seats sign in at {host}/LR.ashx (Dal/DaoSwtServer.Login.cs); accounts.json in the data folder holds the seats that
// are let in: [{"siteid":"LZA10000001","userid":"agent1","pwd":"secret","oname":"agent1","expire":30}]; a seat with
// "adminphone" must pass the SMS check (/sms) first; a "login" object adds its pairs to the answer ("SDK", "cannt" ...).
// The answer is the "name|value$$name|value" text that ModSwtPoolLoginResult.Init reads.
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecServer
    {
        [Route("/LR.ashx")]
        static string Login(Request r)
        {
            if (r["action"] == "logout") return "ok";
            var account = Store.Read("accounts").OfType<JObject>().FirstOrDefault(a =>
                string.Equals((string)a["siteid"], r["siteid"], StringComparison.OrdinalIgnoreCase) && (string)a["userid"] == r["userid"]);
            if (account == null || (string)account["pwd"] != r["pwd"])
                return "baio|" + HttpUtility.UrlEncode("账号或密码错误");
            // a seat with an admin phone must pass the SMS check first: it comes back with the token the check gave
            if (account["adminphone"] != null && !Store.Read("smstokens").Any(t => (string)t == r["auth"]))
                return "baio|" + HttpUtility.UrlEncode("需要验证") + "$$o|" + HttpUtility.UrlEncode((string)account["oname"] ?? r["userid"])
                    + "$$adminphone|" + HttpUtility.UrlEncode((string)account["adminphone"]);
            string sn = Guid.NewGuid().ToString("N");
            // the seat's later calls (the session poll, its state) come with this sn: EllaTecChat.cs finds the seat by it
            var sessions = Store.Read("sessions", new JObject());
            sessions[sn] = new JObject { ["siteid"] = (string)account["siteid"], ["userid"] = (string)account["userid"] };
            Store.Write("sessions", sessions);
            return "ok|1$$o|" + HttpUtility.UrlEncode((string)account["oname"] ?? r["userid"]) + "$$ma|" + sn
                + "$$expire|" + ((int?)account["expire"] ?? 0) + "$$st|" + HttpUtility.UrlEncode(r["state"] ?? "")
                // more of the login answer from the account's "login" pairs ({"SDK": chat kinds, "cannt": quick-reply ticks})
                + string.Concat(((account["login"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                    .Select(p => "$$" + p.Name + "|" + HttpUtility.UrlEncode((string)p.Value)));
        }

        /// <summary>A seat's new password (frmEditPassword: siteid without its first three characters, userid, newpwd): stored
        /// in accounts.json; the answer is the header Result, "OK" when the seat is known.</summary>
        [Route("/user/setpwd")]
        static string SetPassword(Request r)
        {
            var accounts = (JArray)Store.Read("accounts");
            var account = accounts.OfType<JObject>().FirstOrDefault(a => ((string)a["siteid"] ?? "").Length > 3
                && ((string)a["siteid"]).Substring(3) == r["siteid"] && (string)a["userid"] == r["userid"]);
            if (account == null)
            {
                r.ReplyHeaders["Result"] = "NoUser";
                return "";
            }
            account["pwd"] = r["newpwd"];
            Store.Write("accounts", accounts);
            r.ReplyHeaders["Result"] = "OK";
            return "";
        }

        /// <summary>The SMS check of a seat's sign-in (frmSmsCheck over DaoSwtServer.8): act sms/send "sends" a new
        /// six-digit code to the mobile (kept in smscodes.json, where a tester reads it), act sms/check compares vcode
        /// with it and gives a token that LR.ashx then accepts as auth. The caller reads IsOk false as done (errorno 0)
        /// and IsOk true with msg as a refusal, so the answers are in that shape.</summary>
        [Route("/sms")]
        static string Sms(Request r)
        {
            var codes = Store.Read("smscodes", new JObject());
            string mobile = r["mobile"] ?? "";
            if (r["act"] == "sms/send")
            {
                codes[mobile] = new Random().Next(100000, 1000000).ToString();
                Store.Write("smscodes", codes);
                return new JObject { ["IsOk"] = false, ["msg"] = "" }.ToString();
            }
            if ((string)codes[mobile] == null || (string)codes[mobile] != r["vcode"])
                return new JObject { ["IsOk"] = true, ["msg"] = "验证码错误" }.ToString();
            string token = Guid.NewGuid().ToString("N");
            var tokens = (JArray)Store.Read("smstokens");
            tokens.Add(token);
            Store.Write("smstokens", tokens);
            ((JObject)codes).Remove(mobile);
            Store.Write("smscodes", codes);
            return new JObject { ["IsOk"] = false, ["msg"] = token }.ToString();
        }

        /// <summary>A seat's settings pulled at sign-in (DaoSwtServer.7 GetSettings: siteid without its first three
        /// characters; the names asked for are the posted fields): the values that seatsettings.json holds for the site
        /// ({"LZA10000001": {"name": "value"}}), one "name value" line each (value URL-encoded), deflate-packed with
        /// Content-Encoding gzip, the form the caller unpacks.</summary>
        [Route("/lr/v01.yao")]
        static string Settings(Request r)
        {
            var site = ((JObject)Store.Read("seatsettings", new JObject())).Properties()
                .FirstOrDefault(p => p.Name.Length > 3 && p.Name.Substring(3) == r["siteid"])?.Value as JObject ?? new JObject();
            var lines = string.Concat(r.Values.AllKeys.Where(k => k != null && site[k] != null).Select(k => k + " " + HttpUtility.UrlEncode((string)site[k]) + "\n"));
            var packed = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.DeflateStream(packed, System.IO.Compression.CompressionMode.Compress, true))
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(lines);
                z.Write(bytes, 0, bytes.Length);
            }
            r.ReplyHeaders["Content-Encoding"] = "gzip";
            r.ReplyBody = packed.ToArray();
            return "";
        }

        /// <summary>The update server's version file: the release in compare.json ({"Version", "UpdateText", "ForceUpdate",
        /// "UpdateUrl<sites>"...}, one element each); without it, nothing newer than any build.</summary>
        [Route("/Compare.xml")]
        static string Compare(Request r)
        {
            var release = Store.Read("compare", new JObject { ["Version"] = "0.0.0.0", ["ForceUpdate"] = "0" });
            return "<Compare>" + string.Concat(((JObject)release).Properties().Select(p => "<" + p.Name + ">" + System.Security.SecurityElement.Escape((string)p.Value) + "</" + p.Name + ">")) + "</Compare>";
        }
    }
}
