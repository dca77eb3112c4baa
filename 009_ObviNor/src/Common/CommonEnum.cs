namespace ObviNor.Common
{
    /// <summary>Task names of the archive jobs, as ProcessingTasksThread handles them.</summary>
    public enum DatabaseProcEnum
    {
        GetArchive,
        UpdateArchive
    }

    /// <summary>Modules of the host client that a page request can name.</summary>
    public enum ModuleEnum
    {
        ReceiptManage
    }

    /// <summary>Message types of the window messages with the host client.</summary>
    public static class SendWindowsMessageParaType
    {
        public const string ShowDialog = "ShowDialog";
        public const string SetTagInfo = "SetTagInfo";
        public const string GetOperatorList = "GetOperatorList";
        public const string AppStart = "AppStart";
    }

    /// <summary>Application ids known to the host client.</summary>
    public static class SendWindowsMessageParaAppId
    {
        public const string TransferAppid = "ObviNor";
    }
}
