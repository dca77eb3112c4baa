// The UI texts that the data sync (CefAsyncSetting.6) shows; the language tables are not in the repo,
// so they are written here from their use (format arguments as the callers pass them).
namespace NCCef.Language.JS
{
    public static class Global
    {
        /// <summary>页面框架名（同步进度的脚本在此框架执行）</summary>
        public const string JsScriptName = "main";
        public const string Success = "初始化成功";
    }

    public static class DataSync
    {
        /// <summary>进度脚本：SyncMsgJsBegin + 标题 [+ SyncMsgJsSplit + 进度1 + SyncMsgJsSplit + 进度2] + SyncMsgJsEnd</summary>
        public const string SyncMsgJsBegin = "showSyncMsg('";
        public const string SyncMsgJsSplit = "','";
        public const string SyncMsgJsEnd = "')";
        public const string WaitInitFinish = "正在初始化数据，请稍候";
        public const string WaitNotice = "数据同步结束";
        public const string DataSyncStatus_ChatData = "正在同步聊天记录";
        public const string CustomerPageCountKey = "PageCount";
        public const string CustomerDataIsEmpty = "客户数据为空";
        public const string DealDBData_CustomerData = "客户数据写入本地库失败";
        public const string DownloadCustomerListIsNormal = "下载客户列表：{0}，{1}条";
        public const string DownloadCustomerListIsError = "下载客户列表失败：";
        public const string AutoCreateTableChat = "本地聊天表不存在，已自动创建";
        public const string ChatMonthSuffix = "的聊天记录";
        public const string LoopdataDataIsnull = "{0:yyyy-MM} 的聊天数据为空";
        public const string ThisMonthSyncSuccessRuitu = "{0:yyyy-MM} 同步完成";
        public const string CreateNewMonthChatData = "{0:yyyy-MM} 的会话数据为空";
        public const string CreateNewMonthMsgData = "{0:yyyy-MM} 的消息数据为空";
        public const string DealDBErrorYearMonth = "{0:yyyy-MM} 的会话写入本地库失败";
        public const string DealDBErrorMsgYearMonth = "{0:yyyy-MM} 的消息写入本地库失败";
        public const string DownloadRecordIsNormal = "下载聊天记录：{0}，共{1}条，已同步{2}条，本次{3}条";
        public const string DownLoadRLTSuccesful = "下载成功：{0}，会话{1}/{2}，消息{3}/{4}";
        public const string DownloadChatListIsError = "下载聊天记录失败：";
    }
}

namespace ObdaRa.Code.Language.Strings
{
    public static class Str
    {
        public const string StrGetCustomerDBRecord = "正在同步客户数据";
        public const string StrGetCustomerListTip = "正在同步";
        /// <summary>{0} 已同步条数，{1} 总条数</summary>
        public const string StrGetCustomertabletotal = "{0}/{1}";
    }
}
