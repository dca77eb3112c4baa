// 018 (EllaTec): the chat server's evaluation invite (DaoSwtServer.7 InviteEvaluation: {host}/lr/yao_en_v01.yao followed
// by GetCdnQuery() with no "?" ("S=S" without CDN, as /lr/v01.lr and /pool.ashx are called), posted
// sn = the seat's sign-in sn, roomid = the chat's session id, siteid = the site id without its first three characters, dc).
// The visitor of the chat is asked to rate the seat: the invite is kept on the chat in chats.json ("evaluations": who and
// when). The caller reads its result from the answer's header Content-Encoding: "2" when the chat is open and the sn is a
// seat's sign-in; anything else (an unknown sn or chat, an ended chat) answers "0".
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecChatEvaluation
    {
        [Route("/lr/yao_en_v01.yao"), Route("/lr/yao_en_v01.yaoS=S")]
        static string InviteEvaluation(Request r)
        {
            var session = EllaTecChatServer.Session(r["sn"]);
            var chats = (JArray)Store.Read("chats");
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == r["roomid"]);
            if (session == null || chat == null || (int)chat["status"] == 10
                || !((string)chat["siteid"] ?? "").EndsWith(r["siteid"] ?? "?", StringComparison.OrdinalIgnoreCase))
            {
                r.ReplyHeaders["Content-Encoding"] = "0";
                return "";
            }
            var invites = (JArray)(chat["evaluations"] ?? (chat["evaluations"] = new JArray()));
            invites.Add(new JObject { ["by"] = (string)session["userid"], ["time"] = DateTime.Now.ToString("s") });
            Store.Write("chats", chats);
            r.ReplyHeaders["Content-Encoding"] = "2";
            return "";
        }
    }
}
