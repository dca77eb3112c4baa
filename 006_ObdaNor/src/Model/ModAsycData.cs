using System.Collections.Generic;

namespace ObdaNor
{
    /// <summary>The request of one month of chats or messages after a tick (csynchischat, csynchismsg).</summary>
    public class ModAsycDataRequest
    {
        public string siteid { get; set; }
        public string year { get; set; }
        public string month { get; set; }
        public string tick { get; set; }
        public string limit { get; set; }
    }

    /// <summary>A page of chats; retMsg "no file" when there is none.</summary>
    public class ModChatDataResult
    {
        public string retMsg { get; set; }
        public List<ModChat> List { get; set; }
    }

    /// <summary>A page of chat messages; retMsg "no file" when there is none.</summary>
    public class ModMsgDataResult
    {
        public string retMsg { get; set; }
        public List<ModMsg> List { get; set; }
    }

    /// <summary>The csyncdoc request: visitors after the largest tick held, a page at a time.</summary>
    public class ModCustomerArchives
    {
        public string siteid { get; set; }
        public string maxarchivetick { get; set; }
        public string pagesize { get; set; }
    }

    /// <summary>The csyncdoc reply: a page of visitors; error "no file" when there is none.</summary>
    public class ModArchiveRequest
    {
        public string error { get; set; }
        public List<ModArchive> list { get; set; }
    }
}

namespace ObdaNor
{
    /// <summary>The getpara request: the site and the keys of the settings asked for.</summary>
    public class ModParameter
    {
        public string siteid { get; set; }
        public string[] keys { get; set; }
    }

    /// <summary>The savepara request: the site and the settings to store.</summary>
    public class ModSetCompanyInfoRquest
    {
        public string siteid { get; set; }
        public List<ModSetCompanyInfoType> settings { get; set; }
    }

    /// <summary>One setting: its key and value.</summary>
    public class ModSetCompanyInfoType
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
