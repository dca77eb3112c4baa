// The JSON keys of the WKB messages and their upload replies in DaoWkbServer. The holder stands nowhere in the repo;
// each key is the name the code gives it (as LRLang holds DaoRobot.5's keys).
namespace EllaTec.Codes.Dal
{
    public static class JCom
    {
        public const string CID = "CID";
        public const string FilePath = "FilePath";
        public const string JSON = "JSON";
        public const string Msg = "Msg";
        public const string Path = "Path";
        public const string SV_TYPE = "SV_TYPE";
        public const string StaffID = "StaffID";
        public const string Success = "Success";
        public const string WK_Content = "WK_Content";
        public const string WK_Title = "WK_Title";
        public const string sgid = "sgid";
    }
}
