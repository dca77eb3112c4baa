using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TalleRel.BusinessLogic;

namespace TalleRel.Model
{
    /// <summary>
    /// 客户端启动时需要初始化的数据
    /// </summary>
    public class FastAppInitData
    {
        /// <summary>客服用户配置信息（宿主程序 getoperators 返回）</summary>
        public JArray cususername { get; set; }

        /// <summary>处理页面任务的线程</summary>
        public ProcessingTasksThread ProcessingTasks { get; set; }
    }

    /// <summary>
    /// 对话记录（tb_chat 一行；Client.ashx?action=csynchischat 返回的 list 项）
    /// </summary>
    public class ChatModel
    {
        public string Sid { get; set; }
        public string Tick { get; set; }
        public string Cid { get; set; }
        public string CreateTime { get; set; }
        public string EndTime { get; set; }
        public string IP { get; set; }
        public string IPMark { get; set; }
        public string Trails { get; set; }
        public string Lastcusname { get; set; }
        public string Nowcusname { get; set; }
        public string CusMsgCount { get; set; }
        public string VisMsgCount { get; set; }
        public string Sysmsgcount { get; set; }
        public string VisitCount { get; set; }
        public string Ots { get; set; }
        public string Siteid { get; set; }
        public string Source { get; set; }
        public string Xcxtype { get; set; }
    }

    /// <summary>
    /// 消息（tb_msg 一行）
    /// </summary>
    public class MsgModel
    {
        public string msgid { get; set; }
        public string sid { get; set; }
        public string cid { get; set; }
        public string tick { get; set; }
        public string createtime { get; set; }
        public string source { get; set; }
        public string msgtype { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// 同步消息的返回结果
    /// </summary>
    public class AsycMsgDataResult
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public List<MsgModel> List { get; set; }
    }

    /// <summary>
    /// 按月同步对话/消息的请求
    /// </summary>
    public class AsycDataRequestModel
    {
        public string siteid { get; set; }
        public string year { get; set; }
        public string month { get; set; }
        public string maxtick { get; set; }
        public string pagesize { get; set; }
    }

    // 013 的模型构造函数调用的混淆器初始化：什么也不做
    public partial class AsycChatDataResult { static void InitializeInstance(object o) { } }
    public partial class AsycCustomerArchivesRequestModel { static void InitializeInstance(object o) { } }
    public partial class ModThreadBack { static void InitializeInstance(object o) { } }
    partial class AreaAnalysis { static void InitializeInstance(object o) { } }
    public partial class AscyArvhiveResult { static void InitializeInstance(object o) { } }
}
