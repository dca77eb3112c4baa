// 018 (EllaTec): files and images in a chat of the chat relay (EllaTecChat.cs, store chats.json).
// - A seat's reply with a file (DaoSwtServer.SendFile, CefAsyncTalk.asynSendMessge while the seat is signed in):
//   {host}/SendFile, either a multipart upload (file field "briretro_file", form field token = the seat's sn; query
//   note, sessionid, ouid, ssid, t) or a file the server already holds (form fields token, sessionid, oname, note, ssid,
//   filepath). The upload is kept in the data folder's uploads/ and served at /uploads/<name>; the chat gets one seat's
//   message (kind 3): the note followed by the file as <img src="..."/> (an image: jpg, jpeg, png, gif, bmp) or as
//   <a href="...">name</a>, so that the seat's next poll (SYNC.aspx) and the history download bring it.
//   Answers {"result":"success"}, or result NoLogin (unknown token), nochat (no such chat of the seat's site),
//   nofile (no file), ended (the chat has ended).
// - A visitor's image or file (as the chat page sends it): GET or POST /visitor/file?siteid=..&sessionid=..&url=..
//   [&name=..]: a message of kind 15 (a visitor's file line, ModSwtPoolSyncItem.ConvertClientType) whose text is
//   <img src="url"/> when the url names an image, else <a href="url">name</a>.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecChatFiles
    {
        static readonly string[] ImageTypes = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        static bool IsImage(string name) => ImageTypes.Contains(Path.GetExtension(name ?? "").ToLowerInvariant());

        static string Tag(string url, string name) =>
            IsImage(name) ? "<img src=\"" + url + "\"/>" : "<a href=\"" + url + "\">" + HttpUtility.HtmlEncode(name) + "</a>";

        [Route("/SendFile")]
        static string SendFile(Request r)
        {
            var seat = EllaTecChatServer.Session(r["token"]);
            if (seat == null) return new JObject { ["result"] = "NoLogin" }.ToString();
            string siteid = (string)seat["siteid"], userid = (string)seat["userid"];
            var chats = (JArray)Store.Read("chats");
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == r["sessionid"]
                && string.Equals((string)c["siteid"], siteid, StringComparison.OrdinalIgnoreCase));
            if (chat == null) return new JObject { ["result"] = "nochat" }.ToString();
            if ((int?)chat["status"] == 10) return new JObject { ["result"] = "ended" }.ToString();
            string name;
            int id = EllaTecChatServer.NextId(chats, (JObject)Store.Read("operatorstates", new JObject()));
            if (r.Files.TryGetValue("briretro_file", out var bytes))
            {
                var m = Regex.Match(r.Body ?? "", "name=\"briretro_file\"; filename=\"([^\"]*)\"");
                name = id + "_" + Path.GetFileName(m.Success ? m.Groups[1].Value.Replace('\\', '/') : "file");
                Directory.CreateDirectory(Path.Combine(Store.Folder, "uploads"));
                File.WriteAllBytes(Path.Combine(Store.Folder, "uploads", name), bytes);
            }
            else if (!string.IsNullOrEmpty(r["filepath"]))
                name = Path.GetFileName(r["filepath"].Replace('\\', '/'));
            else
                return new JObject { ["result"] = "nofile" }.ToString();
            string url = "http://" + (r.Headers["Host"] ?? "127.0.0.1") + "/uploads/" + Uri.EscapeDataString(name);
            EllaTecChatServer.AddMessage(chat, id, 3, "operator", userid, (r["note"] ?? "") + Tag(url, name));
            Store.Write("chats", chats);
            return new JObject { ["result"] = "success", ["id"] = id, ["url"] = url }.ToString();
        }

        /// <summary>An uploaded file, as SendFile kept it.</summary>
        [Route("/uploads/")]
        static string Upload(Request r)
        {
            var file = Path.Combine(Store.Folder, "uploads", Path.GetFileName(Uri.UnescapeDataString(r.Path.Substring("/uploads/".Length))));
            if (!File.Exists(file)) return "";
            r.ReplyBody = File.ReadAllBytes(file);
            return "";
        }

        [Route("/visitor/file")]
        static string VisitorFile(Request r)
        {
            string siteid = r["siteid"], sessionid = r["sessionid"], url = r["url"];
            if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(sessionid) || string.IsNullOrEmpty(url))
                return new JObject { ["code"] = "0", ["msg"] = "siteid, sessionid and url are needed" }.ToString();
            var chats = (JArray)Store.Read("chats");
            var chat = chats.OfType<JObject>().FirstOrDefault(c => (string)c["sessionid"] == sessionid);
            if (chat == null)
                return new JObject { ["code"] = "0", ["msg"] = "no such chat: a visitor's first message opens it (/visitor/say)" }.ToString();
            if ((int?)chat["status"] == 10) return new JObject { ["code"] = "0", ["msg"] = "the chat has ended" }.ToString();
            int id = EllaTecChatServer.NextId(chats, (JObject)Store.Read("operatorstates", new JObject()));
            string name = r["name"] ?? Path.GetFileName(url.Split('?')[0]);
            EllaTecChatServer.AddMessage(chat, id, 15, "visitor", (string)chat["visitor"], Tag(url, name));
            Store.Write("chats", chats);
            return new JObject { ["code"] = "1", ["sessionid"] = sessionid, ["id"] = id }.ToString();
        }
    }
}
