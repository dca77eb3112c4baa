using System;

namespace ZalneZo
{
    // Members of ModChat and ModMsg that the history sync (AsycData) uses and that the first commit's models lack,
    // written from their callers: a chat row as the log of a conversation (its user, time, texts), and the table
    // each model is stored in inside a day's chat file (BalChatMsg.CreateChatAndMsgFile makes both).
    public partial class ModChat
    {
        public string Id { get; set; }
        public DateTime time { get; set; }
        public string ctext { get; set; }
        public string kfname { get; set; }
        public string ukey { get; set; }
        public string source { get; set; }
        public string localname { get; set; }
        public string localid { get; set; }
        public string city { get; set; }
        public string theme { get; set; }
        public string htmltext { get; set; }
        public string kfinfo { get; set; }
        public string content { get; set; }
        public string msgtype { get; set; }
        public ChatUser userinfo { get; set; }

        /// <summary>The user the chat was logged under (an empty one when the row has none).</summary>
        public ChatUser LogChatUser() => userinfo ?? new ChatUser();

        public static string Tablename() => "chat";

        public class ChatUser
        {
            public string id { get; set; }
            public string uname { get; set; }
            public string groupid { get; set; }
            public string city { get; set; }
        }
    }

    public partial class ModMsg
    {
        public static string Tablename() => "allmsgdata";
    }

    /// <summary>The robot server's answer to bot/chat (AsycData.4), as AsycMsgDataResult is to the messages.</summary>
    internal class AsycChatDataResult
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public System.Collections.Generic.List<ModChat> List { get; set; }
    }
}
