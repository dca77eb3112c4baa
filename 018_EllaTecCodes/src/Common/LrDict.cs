// The JSON keys of the page answers that CefAsyncTalk.23 builds (result/errmsg and the Baidu ids).
// the holder stands nowhere in the repo; each key is the name the code gives it.
namespace EllaTec.Codes
{
    public static class LrDict
    {
        public const string Key = "Key";
        public const string aid = "aid";
        public const string errmsg = "errmsg";
        public const string id = "id";
        public const string info = "info";
        public const string pageKey = "pageKey";
        public const string puserid = "puserid";
        public const string result = "result";
        public const string sefrom_account = "sefrom_account";
        public const string uid = "uid";
    }
}
