// Tables of the code's strings that Dal reads and that were moved out of sight (they stand nowhere in the repo, their
// values are not in it). Each member gives its own placeholder "#<Class>.<Member>", as the other hidden-string stand-ins
// (Bal/CefAsyncTalk.StringTables.cs, the "#<number>" decryptors); only the members the Dal callers use. Two exceptions,
// where the code itself shows the value or the value is a host: LrData's two page names are the ones DaoLeavingMessage's
// own error labels name ("get_leaving.aspx", "set_read_leaving.aspx"), and its API host is a placeholder host (*.example)
// for the server stand-in.
namespace EllaTec.Codes.Dal
{
    /// <summary>Short command texts: the "source" posted by DaoLandPageServer.</summary>
    internal static class CmdShortString
    {
        public static readonly string AC_SOURCE_VISITOR_17P = "#CmdShortString.AC_SOURCE_VISITOR_17P";
    }

    /// <summary>Reply texts: the success text DaoLandPageServer looks for in the landing-page server's reply.</summary>
    internal static class ManageInfo
    {
        public static readonly string OUT_OK = "#ManageInfo.OUT_OK";
    }

    /// <summary>The leaving-message API (DaoLeavingMessage): host, page names and app key.</summary>
    internal static class LrData
    {
        public static readonly string Path_API_URL = System.Configuration.ConfigurationManager.AppSettings["LeavingMessage_API_URL"] ?? "http://leavingmessage.example/";
        public static readonly string Path_Api_LeavingMessage_Get = "get_leaving.aspx";
        public static readonly string Path_Api_LeavingMessage_Set = "set_read_leaving.aspx";
        public static readonly string Path_Appkey = "#LrData.Path_Appkey";
    }

    /// <summary>Error-log labels (DaoSwtKeyWordLevel).</summary>
    internal static class FZEvalue
    {
        public static readonly string SwtKeyWordLevelAdd50011 = "#FZEvalue.SwtKeyWordLevelAdd50011";
    }

    /// <summary>The 360 channel's hidden names (Dao360TGServerPlus.4): the 360 visitor-id prefix and the 360 site-builder
    /// domains that CheckIsHas360JianZhanDomain looks for in a page address.</summary>
    internal static class GMPaaSAIUtil
    {
        public static string GetLsitkey360TGNew() => "#GMPaaSAIUtil.GetLsitkey360TGNew";
        public static string GetJkd360() => "#GMPaaSAIUtil.GetJkd360";
        public static string Get360slcdz() => "#GMPaaSAIUtil.Get360slcdz";
        public static string Get360slcdzQa() => "#GMPaaSAIUtil.Get360slcdzQa";
        public static string Get360cctv() => "#GMPaaSAIUtil.Get360cctv";
        public static string Get360lk() => "#GMPaaSAIUtil.Get360lk";
        public static string Get360syw() => "#GMPaaSAIUtil.Get360syw";
        public static string Get360ydtc() => "#GMPaaSAIUtil.Get360ydtc";
        public static string Get360ygtc() => "#GMPaaSAIUtil.Get360ygtc";
        public static string Get360yjj() => "#GMPaaSAIUtil.Get360yjj";
        public static string Get360yjs() => "#GMPaaSAIUtil.Get360yjs";
        public static string Get360ykal() => "#GMPaaSAIUtil.Get360ykal";
        public static string Get360ykt() => "#GMPaaSAIUtil.Get360ykt";
        public static string Get360yljs() => "#GMPaaSAIUtil.Get360yljs";
        public static string Get360yq() => "#GMPaaSAIUtil.Get360yq";
        public static string Get360ytjk() => "#GMPaaSAIUtil.Get360ytjk";
        public static string Get360yyp() => "#GMPaaSAIUtil.Get360yyp";
        public static string GetYyqf() => "#GMPaaSAIUtil.GetYyqf";
        public static string Gettdltqw() => "#GMPaaSAIUtil.Gettdltqw";
    }

    /// <summary>The SQL texts of DaoSwtDownHistory.UpdateHistory (the "history" step of the history download), moved out
    /// of sight: only their parameter names stand in the code.</summary>
    internal static class SqlCommentForNcep
    {
        public static readonly string DeleteRowByOriginalFlag = "#SqlCommentForNcep.DeleteRowByOriginalFlag";
        public static readonly string InsertCardReadResult = "#SqlCommentForNcep.InsertCardReadResult";
        public static readonly string InsertNetResult = "#SqlCommentForNcep.InsertNetResult";
        public static readonly string InsertProConDiscountLimit = "#SqlCommentForNcep.InsertProConDiscountLimit";
        public static readonly string InsertProConDiscountInfo = "#SqlCommentForNcep.InsertProConDiscountInfo";
        public static readonly string InsertSwtTxparamHis = "#SqlCommentForNcep.InsertSwtTxparamHis";
        public static readonly string InsertProPersonalAct = "#SqlCommentForNcep.InsertProPersonalAct";
        public static readonly string DeleteSwtCondisBydealno = "#SqlCommentForNcep.DeleteSwtCondisBydealno";
        public static readonly string DeleteSwtCondisByCarno = "#SqlCommentForNcep.DeleteSwtCondisByCarno";
        public static readonly string InsertSwtCondisByCount = "#SqlCommentForNcep.InsertSwtCondisByCount";
    }

    /// <summary>The result texts DaoSwtDownHistory.UpdateHistory gives back (its caller does not read them).</summary>
    internal static class RunResult
    {
        public static readonly string Success = "#RunResult.Success";
        public static readonly string Failure = "#RunResult.Failure";
    }
}
