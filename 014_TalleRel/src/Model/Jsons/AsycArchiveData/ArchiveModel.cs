using System.Collections.Generic;

namespace TalleRel.Model.Jsons.AsycArchiveData
{
    /// <summary>
    /// 客户档案（tb_clients 一行；Client.ashx?action=csyncdoc 返回的 list 项）
    /// </summary>
    public class ArchiveModel
    {
        public string id { get; set; }
        public string mobile { get; set; }
        public string openid { get; set; }
        public string cid { get; set; }
        public string avatarurl { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string gender { get; set; }
        public string language { get; set; }
        public string nickName { get; set; }
        public string province { get; set; }
        public string age { get; set; }
        public string sex { get; set; }
        public string wechatcode { get; set; }
        public string qq { get; set; }
        public string groupid { get; set; }
        public string bisval { get; set; }
        public string tagval { get; set; }
        public string remark { get; set; }
        public string createtime { get; set; }
        public string tick { get; set; }
        public string type { get; set; }
        public string source { get; set; }
        public string mark1 { get; set; }
        public string mark2 { get; set; }
    }

    /// <summary>
    /// 同步客户档案的返回结果
    /// </summary>
    public class ArchiveRequestResult
    {
        public bool success { get; set; }
        public string error { get; set; }
        public List<ArchiveModel> list { get; set; }
    }
}
