// 018 (EllaTec): the chat relay of a site's chat server: the seat's session poll ({host}/Ajax/SYNC.aspx,
// ModSwtPoolSyncItem.Run in .8), the seat's state (DaoSwtServer.SetOperatorState: {host}/GatewayApi/SetOperator*),
// and closing, transferring and accepting a chat (DaoSwtServer.3: {host}/api/TransferChatFixed, AccpetTransferChatFixed).
// A visitor message is put in by a call on the port: GET or POST /visitor/say?siteid=LZA10000001&text=hello
// [&sessionid=V1][&name=Guest%201][&userid=agent1] (a new sessionid opens a chat; without userid it waits for any seat of
// the site), or by hand in the data folder: a message with the next id in chats.json. The store is chats.json (format in
// the README: chats with their messages; one id counter over messages and seat states), syncstate.json (the last id each
// seat's poll got), sessions.json (the sn each seat signed in with, written by LR.ashx), operatorstates.json.
// The poll answers the news since the seat's last poll as the line body that Run reads (header result OK, ContentType
// 4096, ContentLength True = not packed): "sessionid kind text id ticks", fields URL-escaped, kind 2 a visitor's
// message, 3 a seat's, a chat's new state (7 transferring, 8 taken over, 10 ended) on the system lines, and 11 for a
// seat's state ("userid 11 state": 1 online, 2 busy, 3 leave, 0 offline). No news: an empty heartbeat (no result header).
// An agent's text reply (DaoSwtServer.SendMsgToSwt) is not served: its page address is a hidden string ("str_386754"
// joined to the host without a slash), so it never reaches any server.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecChatServer
    {
        /// <summary>The last value of a field: a poll's handler is reused and sends its fields again on every poll.</summary>
        static string Last(Request r, string name)
        {
            var values = r.Values.GetValues(name);
            return values != null && values.Length > 0 ? values[values.Length - 1] : (r.Json as JObject)?[name]?.ToString();
        }

        static string Now() => DateTime.Now.ToString("s");

        /// <summary>The next id of the one counter over chat messages and seat states.</summary>
        internal static int NextId(JArray chats, JObject states)
        {
            int max = chats.OfType<JObject>().SelectMany(c => (c["messages"] as JArray ?? new JArray()).OfType<JObject>())
                .Select(m => (int?)m["id"] ?? 0).DefaultIfEmpty(0).Max();
            int maxState = states.Properties().Select(p => (int?)p.Value["id"] ?? 0).DefaultIfEmpty(0).Max();
            return Math.Max(max, maxState) + 1;
        }

        static JObject Seat(string siteid, string userid) => Store.Read("accounts").OfType<JObject>().FirstOrDefault(a =>
            string.Equals((string)a["siteid"], siteid, StringComparison.OrdinalIgnoreCase) && (string)a["userid"] == userid);

        /// <summary>The seat (siteid, userid) that signed in with this sn, or null.</summary>
        internal static JObject Session(string sn) => string.IsNullOrEmpty(sn) ? null : ((JObject)Store.Read("sessions", new JObject()))[sn] as JObject;

        internal static JObject AddMessage(JObject chat, int id, int kind, string from, string name, string text)
        {
            var message = new JObject { ["id"] = id, ["kind"] = kind, ["from"] = from, ["name"] = name, ["text"] = text, ["time"] = Now() };
            ((JArray)(chat["messages"] ?? (chat["messages"] = new JArray()))).Add(message);
            return message;
        }

        /// <summary>A visitor's message (see the top of the file).</summary>
        [Route("/visitor/say")]
        static string VisitorSays(Request r)
        {
            string siteid = r["siteid"], text = r["text"];
            if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(text))
                return new JObject { ["code"] = "0", ["msg"] = "siteid and text are needed" }.ToString();
            var chats = (JArray)Store.Read("chats");
            var states = (JObject)Store.Read("operatorstates", new JObject());
            int id = NextId(chats, states);
            string sessionid = r["sessionid"];
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == sessionid);
            if (chat == null)
            {
                chat = new JObject
                {
                    ["sessionid"] = string.IsNullOrEmpty(sessionid) ? "V" + id : sessionid, ["siteid"] = siteid, ["userid"] = r["userid"] ?? "",
                    ["visitor"] = r["name"] ?? "Guest", ["status"] = 5, ["start"] = Now(), ["end"] = null, ["messages"] = new JArray()
                };
                chats.Add(chat);
            }
            else if ((int)chat["status"] == 10)
                return new JObject { ["code"] = "0", ["msg"] = "the chat has ended" }.ToString();
            AddMessage(chat, id, 2, "visitor", (string)chat["visitor"], text);
            Store.Write("chats", chats);
            return new JObject { ["code"] = "1", ["sessionid"] = chat["sessionid"], ["id"] = id }.ToString();
        }

        /// <summary>The session poll of a signed-in seat (fields UN, SN, SiteId = the site's first three characters).</summary>
        [Route("/Ajax/SYNC.aspx")]
        static string Sync(Request r)
        {
            string userid = Last(r, "UN"), prefix = Last(r, "SiteId") ?? "";
            var session = Session(Last(r, "SN"));
            string siteid = (string)session?["siteid"];
            if (session == null || (string)session["userid"] != userid)
            {
                // a seat known to the site that signed in before the stand-in kept its sn
                siteid = Store.Read("accounts").OfType<JObject>().Where(a => (string)a["userid"] == userid
                    && ((string)a["siteid"] ?? "").StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && prefix.Length > 0).Select(a => (string)a["siteid"]).FirstOrDefault();
                if (siteid == null)
                {
                    r.ReplyHeaders["result"] = "NoLogin";
                    return "";
                }
            }
            string key = siteid + "|" + userid;
            var cursors = (JObject)Store.Read("syncstate", new JObject());
            int last = (int?)cursors[key] ?? 0;
            var lines = new System.Text.StringBuilder();
            int newest = last;
            foreach (var chat in ((JArray)Store.Read("chats")).OfType<JObject>())
            {
                if (!string.Equals((string)chat["siteid"], siteid, StringComparison.OrdinalIgnoreCase)) continue;
                string holder = (string)chat["userid"] ?? "";
                if (holder != "" && holder != userid) continue;
                foreach (var m in (chat["messages"] as JArray ?? new JArray()).OfType<JObject>().Where(m => (int)m["id"] > last))
                {
                    lines.Append(Line((string)chat["sessionid"], (int)m["kind"], (string)m["text"], (int)m["id"], (string)m["time"]));
                    newest = Math.Max(newest, (int)m["id"]);
                }
            }
            foreach (var p in ((JObject)Store.Read("operatorstates", new JObject())).Properties())
            {
                var s = (JObject)p.Value;
                if (!p.Name.StartsWith(siteid + "|", StringComparison.OrdinalIgnoreCase) || (int)s["id"] <= last) continue;
                lines.Append(Line(p.Name.Substring(siteid.Length + 1), 11, ((int)s["state"]).ToString(), (int)s["id"], (string)s["time"]));
                newest = Math.Max(newest, (int)s["id"]);
            }
            if (lines.Length == 0) return "";
            cursors[key] = newest;
            Store.Write("syncstate", cursors);
            r.ReplyHeaders["result"] = "OK";
            r.ReplyHeaders["ContentType"] = "4096";
            r.ReplyHeaders["ContentLength"] = "True";
            return lines.ToString();
        }

        static string Line(string first, int kind, string text, int id, string time) =>
            Uri.EscapeDataString(first ?? "") + " " + kind + " " + Uri.EscapeDataString(text ?? "") + " " + id + " " + DateTime.Parse(time).Ticks + "\n";

        /// <summary>A seat's state (Operator = userid, Token = the sn of its sign-in, userid = the site id without its first
        /// three characters): stored, and told to the site's seats at their next poll. Answers code 200, or 401 when the
        /// token is not the seat's.</summary>
        [Route("/GatewayApi/SetOperatorOnline"), Route("/GatewayApi/SetOperatorBusy"), Route("/GatewayApi/SetOperatorLeave"), Route("/GatewayApi/SetOperatorOffline")]
        static string SetOperatorState(Request r)
        {
            var session = Session(r["Token"]);
            if (session == null || (string)session["userid"] != r["Operator"] || ((string)session["siteid"]).Substring(3) != r["userid"])
                return new JObject { ["code"] = "401", ["message"] = "token error" }.ToString();
            string name = r.Path.Substring(r.Path.LastIndexOf("SetOperator", StringComparison.OrdinalIgnoreCase) + 11).ToLowerInvariant();
            int state = name == "online" ? 1 : name == "busy" ? 2 : name == "leave" ? 3 : 0;
            var states = (JObject)Store.Read("operatorstates", new JObject());
            states[(string)session["siteid"] + "|" + (string)session["userid"]] = new JObject
            { ["state"] = state, ["name"] = name, ["time"] = Now(), ["id"] = NextId((JArray)Store.Read("chats"), states) };
            Store.Write("operatorstates", states);
            return new JObject { ["code"] = "200", ["message"] = "ok" }.ToString();
        }

        /// <summary>Closing (no fromuserid) and transferring a chat (fromuserid; other_userid = the seat it goes to, other_siteid
        /// for another site): code "1", or "0" with msg "offline" when the chat is unknown or ended (the caller shows 访客已经离线).</summary>
        [Route("/api/TransferChatFixed")]
        static string TransferOrClose(Request r)
        {
            var chats = (JArray)Store.Read("chats");
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == r["sessionid"]);
            if (chat == null || (int)chat["status"] == 10)
                return new JObject { ["code"] = "0", ["msg"] = "offline" }.ToString();
            int id = NextId(chats, (JObject)Store.Read("operatorstates", new JObject()));
            string holder = (string)chat["userid"];
            if (string.IsNullOrEmpty(r["fromuserid"]))
            {
                chat["status"] = 10;
                chat["end"] = Now();
                AddMessage(chat, id, 10, "system", holder, "closed by " + holder);
            }
            else
            {
                string siteid = r["other_siteid"] ?? (string)chat["siteid"], to = r["other_userid"];
                if (Seat(siteid, to) == null)
                    return new JObject { ["code"] = "0", ["msg"] = "no such seat: " + siteid + " " + to }.ToString();
                chat["siteid"] = siteid;
                chat["userid"] = to;
                chat["status"] = 7;
                AddMessage(chat, id, 7, "system", holder, "transferred from " + holder + " to " + to
                    + (string.IsNullOrEmpty(r["operator_lookmsg"]) ? "" : ": " + r["operator_lookmsg"]));
            }
            Store.Write("chats", chats);
            return new JObject { ["code"] = "1", ["msg"] = "" }.ToString();
        }

        /// <summary>The seat a chat was transferred to takes it over: code "1", or "0" when the chat is not in transfer.</summary>
        [Route("/api/AccpetTransferChatFixed")]
        static string AcceptTransfer(Request r)
        {
            var chats = (JArray)Store.Read("chats");
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == r["sessionid"]);
            if (chat == null || (int)chat["status"] != 7)
                return new JObject { ["code"] = "0", ["msg"] = "the chat is not in transfer" }.ToString();
            chat["status"] = 8;
            AddMessage(chat, NextId(chats, (JObject)Store.Read("operatorstates", new JObject())), 8, "system", (string)chat["userid"], "taken over by " + (string)chat["userid"]);
            Store.Write("chats", chats);
            return new JObject { ["code"] = "1", ["msg"] = "" }.ToString();
        }
    }
}
