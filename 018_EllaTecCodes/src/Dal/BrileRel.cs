// The JSON keys and API names of the Baidu NM (natural-management) requests and answers in DaoBdtgServer.5. The holder
// stands nowhere in the repo; each JSON key is the name the code gives it (as LRLang holds DaoRobot.5's keys); the API names
// are addresses, so they are placeholders (ruling 7).
namespace EllaTec.Codes.Dal
{
    public static class BrileRel
    {
        public static class RequestBdtgParamString
        {
            public const string authkey = "authkey";
            public const string datatype = "datatype";
            public const string itemTypeID = "itemTypeID";
            public const string pageno = "pageno";
            public const string querytype = "querytype";
            public const string testurl = "testurl";
        }

        public static class ResponseBdtgParamString
        {
            public const string baikeList = "baikeList";
            public const string bigImg = "bigImg";
            public const string dbcount = "dbcount";
            public const string htmlList = "htmlList";
            public const string page_size = "page_size";
            public const string resp = "resp";
            public const string totalcount = "totalcount";
            public const string totallist = "totallist";
            public const string zhidaoList = "zhidaoList";
        }

        /// <summary>The API names appended to PeldetraManager.peldetraCheckAuthDomain: hidden (moved out of sight, used as
        /// addresses, not as key names), so each gives its placeholder "#BrileRel.ApiZhuanNengShangInterface.&lt;name&gt;".</summary>
        public static class ApiZhuanNengShangInterface
        {
            public const string api_bdtg = "#BrileRel.ApiZhuanNengShangInterface.api_bdtg";
            public const string api_swt_bd_nm_category = "#BrileRel.ApiZhuanNengShangInterface.api_swt_bd_nm_category";
        }
    }
}
