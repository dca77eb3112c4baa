using System.Collections.Generic;

namespace ObviNor.Model
{
    /// <summary>One chat record as LrApi/GetChatDataV2.aspx returns it (the columns of tblChatHistory).</summary>
    public class ChatModel
    {
        public string guid { get; set; }
        public string cid { get; set; }
        public long sid { get; set; }
        public string ip { get; set; }
        public string area { get; set; }
        public string keyWord { get; set; }
        public string trail { get; set; }
        public string fname { get; set; }
        public string fsex { get; set; }
        public int fage { get; set; }
        public string fwechat { get; set; }
        public string fqq { get; set; }
        public string femail { get; set; }
        public string fmobile { get; set; }
        public string ftel { get; set; }
        public string fcontent { get; set; }
        public string fremark { get; set; }
        public long tick { get; set; }
        public string recontent { get; set; }
        public string createtime { get; set; }
        public long updatetick { get; set; }
        public string gid { get; set; }
        public string formid { get; set; }
        public string cuspara { get; set; }
    }

    /// <summary>One form visit as LrApi/GetChannelFormVisitDataV2.aspx returns it (tblChannelFormVisit).</summary>
    public class ChannelFormVisitModel
    {
        public string guid { get; set; }
        public long siteid { get; set; }
        public string ip { get; set; }
        public string tick { get; set; }
        public string createtime { get; set; }
        public string gid { get; set; }
        public string formid { get; set; }
        public string remark1 { get; set; }
        public int remark2 { get; set; }
        public int remark3 { get; set; }
        public int remark4 { get; set; }
        public int remark5 { get; set; }
    }
}

namespace ObviNor.Model.AsycData
{
    /// <summary>The request of a month's page of records.</summary>
    public class AsycDataRequestModel
    {
        public string siteid { get; set; }
        public string userid { get; set; }
        public string year { get; set; }
        public string month { get; set; }
        public string sn { get; set; }
        public string tick { get; set; }
        public int pagesize { get; set; }
        public int pageindex { get; set; }
    }

    public class AsycRemarkUpdateRequest
    {
        public string siteid { get; set; }
        public string userid { get; set; }
        public string year { get; set; }
        public string month { get; set; }
        public string sn { get; set; }
        public string tick { get; set; }
    }

    public class AsycChatDataResult
    {
        public bool success { get; set; }
        public string error { get; set; }
        public int total { get; set; }
        public List<ChatModel> list { get; set; }
    }

    public class AsycChannelFormVisitDataResult
    {
        public bool success { get; set; }
        public string error { get; set; }
        public int total { get; set; }
        public List<ChannelFormVisitModel> list { get; set; }
    }

    /// <summary>A remark changed on the server since the local updatetick.</summary>
    public class RemarkUpdate
    {
        public string guid { get; set; }
        public string recontent { get; set; }
        public long updatetick { get; set; }
    }

    public class AsycRemarkUpdateResult
    {
        public bool success { get; set; }
        public string error { get; set; }
        public List<RemarkUpdate> list { get; set; }
    }
}
