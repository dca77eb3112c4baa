// The JSON keys of the robot server requests and answers in DaoRobot.5; LRLang.X and LRLang.S, compared with token values,
// are no key names: their hidden values answer a placeholder made from their name (ruling 7).
// the holder stands nowhere in the repo; each key is the name the code gives it.
namespace EllaTec.Codes
{
    public static class LRLang
    {
        public const string aftertransfer = "aftertransfer";
        public const string beforetransfer = "beforetransfer";
        public const string cid = "cid";
        public const string content = "content";
        public const string customerName = "customerName";
        public const string error = "error";
        public const string flag = "flag";
        public const string keyword = "keyword";
        public const string keywordach = "keywordach";
        public const string kfversion = "kfversion";
        public const string mark = "mark";
        public const string msg = "msg";
        public const string nowCustomerName = "nowCustomerName";
        public const string oname = "oname";
        public const string sid = "sid";
        public const string siteid = "siteid";
        public const string swtoid = "swtoid";
        public const string text = "text";
        public const string transferSiteId = "transferSiteId";
        public const string type = "type";
        public const string userid = "userid";
        public const string userinput = "userinput";
        public const string wordach = "wordach";
        public const string X = "#LRLang.X";
        public const string S = "#LRLang.S";
    }
}
