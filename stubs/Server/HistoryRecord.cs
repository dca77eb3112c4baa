// 002 (HistoryRecord, history viewer): the history server's annotation, chat-score, leave-message and push
// endpoints and the security-protection server's blacklist, over the data folder: historyrecord_customers
// ({siteid: {cid: {cname, adminnote}}}), historyrecord_scores ({siteid: {chatid: {score, remark}}}),
// historyrecord_blacklist ({websiteid: [cid]}), historyrecord_leavemsgops ([{Type, id, ...}]),
// historyrecord_pushes ([{websiteid, type, text}]), historyrecord_optlogs ([...]), historyrecord_phones ({tel_id: number}), historyrecord_revisits ([...]), historyrecord_deleted ({siteid: ["sid|vid"]}).
// The client reads its result from a header (Oper-Status, Result) or from a small JSON answer.
// HistoryRecord's serverurl ends with "/" (the code adds "jsonp/...", "http/..."), so paths it joins with a
// leading "/" arrive doubled: both forms are routed.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class HistoryRecord002
    {
        static JObject Load(string store) => (JObject)Store.Read(store, new JObject());

        static JObject Child(JObject parent, string key)
        {
            if (!(parent[key] is JObject o)) parent[key] = o = new JObject();
            return o;
        }

        static JArray List(string store) => (JArray)Store.Read(store, new JArray());

        /// <summary>Name and note of a visitor (SetCutomerInfo): stored, then "Oper-Status: true"; without cid "false".</summary>
        [Route("/jsonp/SetCinfo")]
        static string SetCustomerInfo(Request r)
        {
            if (string.IsNullOrEmpty(r["cid"])) { r.ReplyHeaders["Oper-Status"] = "false"; return ""; }
            var all = Load("historyrecord_customers");
            Child(all, r["siteid"] ?? "")[r["cid"]] = new JObject { ["cname"] = r["cname"], ["adminnote"] = r["adminnote"] };
            Store.Write("historyrecord_customers", all);
            r.ReplyHeaders["Oper-Status"] = "true";
            return "";
        }

        /// <summary>Score of a chat (SetChatScore, action=SetChatScore_proxy): stored, then "Result: 1"; a score that is not 0-10 gives "Result: 0".</summary>
        [Route("/http/httpServerCallBack.ashx")]
        static string ServerCallBack(Request r)
        {
            if (r["action"] != "SetChatScore_proxy") return "";
            if (!int.TryParse(r["chatscore"], out var score) || score < 0 || score > 10) { r.ReplyHeaders["Result"] = "0"; return ""; }
            var all = Load("historyrecord_scores");
            Child(all, r["Siteid"] ?? "")[r["chatid"] ?? ""] = new JObject { ["score"] = score, ["remark"] = r["score_remark"] };
            Store.Write("historyrecord_scores", all);
            r.ReplyHeaders["Result"] = "1";
            return "";
        }

        /// <summary>Blacklist of the security-protection server (SetBlock / DelSetBlock).</summary>
        [Route("/MaliciousVisitor/Set"), Route("//MaliciousVisitor/Set")]
        static string BlockSet(Request r) => Block(r, true);

        [Route("/MaliciousVisitor/DeleteByCID"), Route("//MaliciousVisitor/DeleteByCID")]
        static string BlockDelete(Request r) => Block(r, false);

        static string Block(Request r, bool add)
        {
            var site = r["websiteid"] ?? "";
            var cid = (r.Json as JObject)?["visitor"]?["CID"]?.ToString();
            if (string.IsNullOrEmpty(cid)) return new JObject { ["success"] = false, ["msg"] = "no visitor" }.ToString();
            var all = Load("historyrecord_blacklist");
            var list = all[site] as JArray ?? new JArray();
            var had = list.Any(x => (string)x == cid);
            if (add && !had) list.Add(cid);
            if (!add && had) list.Remove(list.First(x => (string)x == cid));
            all[site] = list;
            Store.Write("historyrecord_blacklist", all);
            return new JObject { ["success"] = add || had, ["msg"] = add || had ? "" : "not in the blacklist" }.ToString();
        }

        /// <summary>State and kind of a leave message (HttpOperateLeaveMsg / HttpChangeLeaveMsgKind).</summary>
        [Route("/handler/ClientMessage.ashx"), Route("//handler/ClientMessage.ashx")]
        static string ClientMessage(Request r)
        {
            if (string.IsNullOrEmpty(r["id"])) return new JObject { ["Result"] = "false" }.ToString();
            var ops = List("historyrecord_leavemsgops");
            ops.Add(new JObject { ["Type"] = r["Type"], ["id"] = r["id"], ["handle_type"] = r["handle_type"], ["source"] = r["source"] });
            Store.Write("historyrecord_leavemsgops", ops);
            return new JObject { ["Result"] = "true" }.ToString();
        }

        /// <summary>
        /// A hidden phone number (GetHiddenTel, mod=customer): the number stored for tel_id in historyrecord_phones
        /// ({tel_id: number}), "0" when there is none.
        /// </summary>
        [Route("/plugin.php"), Route("//plugin.php")]
        static string HiddenTel(Request r)
        {
            if (r["mod"] != "customer" && !(r.Values.GetValues("mod") ?? new string[0]).Contains("customer")) return "0";
            var phones = Load("historyrecord_phones");
            return (string)phones[r["tel_id"] ?? ""] ?? "0";
        }

        /// <summary>
        /// Revisit of one Baidu visitor (PeldetraManager.RequestRevisitResult, peldetraKFMsgDomain + "revisit"): the
        /// request is stored in historyrecord_revisits; a visitor with a visitid is answered "J00" + the UrlEncoded
        /// {"AdvertiserType":"baidu"}, one without "M" + a message.
        /// </summary>
        [Route("/revisit")]
        static string Revisit(Request r)
        {
            var visitor = (r.Json as JObject)?["visitor"];
            var list = List("historyrecord_revisits");
            list.Add(r.Json ?? new JObject());
            Store.Write("historyrecord_revisits", list);
            if (string.IsNullOrEmpty((string)visitor?["visitid"])) return "M no visitid";
            return "J00" + System.Web.HttpUtility.UrlEncode(new JObject { ["AdvertiserType"] = "baidu", ["websiteType"] = "" }.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// Deletion of one chat on the history server (DeleteHistory, cmd=del): the chat (sid, vid) is added to
        /// historyrecord_deleted ({siteid: ["sid|vid"]}) and answered with header "retflag: 1"; without sid "retflag: 0".
        /// </summary>
        [Route("/webservices/hvbmyunapi/ajaxdeletechatlog.aspx"), Route("//webservices/hvbmyunapi/ajaxdeletechatlog.aspx")]
        static string DeleteChat(Request r)
        {
            if (r["cmd"] != "del" || string.IsNullOrEmpty(r["sid"])) { r.ReplyHeaders["retflag"] = "0"; return ""; }
            var all = Load("historyrecord_deleted");
            var list = all[r["siteid"] ?? ""] as JArray ?? new JArray();
            list.Add(r["sid"] + "|" + r["vid"]);
            all[r["siteid"] ?? ""] = list;
            Store.Write("historyrecord_deleted", all);
            r.ReplyHeaders["retflag"] = "1";
            return "";
        }

        /// <summary>Operation records pushed to the site's official account (export, delete).</summary>
        [Route("/WechatMP/Push"), Route("//WechatMP/Push")]
        static string Push(Request r)
        {
            var list = List("historyrecord_pushes");
            list.Add(new JObject { ["websiteid"] = r["websiteid"], ["loginname"] = r["loginname"], ["type"] = r["type"], ["text"] = r["text"] });
            Store.Write("historyrecord_pushes", list);
            return "ok";
        }

        /// <summary>The online operation log (OnLineOptLog).</summary>
        [Route("/OnLineOptLog"), Route("//OnLineOptLog")]
        static string OptLog(Request r)
        {
            var list = List("historyrecord_optlogs");
            list.Add(r.Json ?? new JObject());
            Store.Write("historyrecord_optlogs", list);
            return "ok";
        }
    }
}
