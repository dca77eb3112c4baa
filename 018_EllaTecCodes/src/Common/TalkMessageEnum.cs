namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The keys and type names of a chat message's JSON content that CommonTask.7 reads (message_type, data, and the
    /// message types it switches on). It stood nowhere in the repo; each value is the name the code gives it.
    /// </summary>
    public static class TalkMessageEnum
    {
        public const string message_type = "message_type";
        public const string data = "data";
        public const string text = "text";
        public const string img = "img";
        public const string file = "file";
        public const string wxapp = "wxapp";
        public const string emotion = "emotion";
        public const string video = "video";
        public const string position = "position";
        public const string miniprogrampage = "miniprogrampage";
    }
}
