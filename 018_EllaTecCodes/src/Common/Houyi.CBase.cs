// The start-data key names and values of the older quick-app / mini-program launch (AppSendParaUtil.2). The holder stands
// nowhere in the repo; each key is the name the code gives it (as LRLang in LRLang.cs). The programs of this repo read
// their own keys, which the launchers send beside these.
namespace Houyi
{
    public static class CBase
    {
        public const string LEAVINGMESSAGECOUNT = "LEAVINGMESSAGECOUNT";
        public const string USERID = "USERID";
        public const string USERNAME = "USERNAME";
        public const string ALIASNAME = "ALIASNAME";
        public const string LANDID = "LANDID";
        public const string IS_USER_AUTO_SCREEN = "IS_USER_AUTO_SCREEN";
        public const string LANDNAME = "LANDNAME";
        public const string STATUS = "STATUS";
        public const string FUNCTIONAUTH = "FUNCTIONAUTH";
        public const string EndDate = "EndDate";
        public const string FlowName = "FlowName";
        public const string TaskID = "TaskID";
        public const string TaskName = "TaskName";
        public const string TaskDesc = "TaskDesc";
        public const string RoleName = "RoleName";

        // Two values of the holder are no key names: a site code (the one site sent "-" as EndDate) and the date format
        // of EndDate. The code keeps them out of sight, so they get placeholders (ruling 7), as the hidden site ids
        // "#<Class>.SiteId" do: no site code equals the placeholder, so every site is sent the past end date.
        public const string AutoPlayer = "#Houyi.CBase.AutoPlayer";
        public const string Date_Format = "#Houyi.CBase.Date_Format";
    }
}
