namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Sender type of a history row ("userType" column), read by CefAsyncTalk.18. The value is handed on as the
    /// message kind of ModSwtPoolSyncItem.GetMsgItem, whose kind codes give 2 = visitor and 3 = operator
    /// (ModSwtPoolSyncItem.13 ConvertClientType); no caller shows the values of Admin and Other.
    /// </summary>
    public enum EnumMsgUserType
    {
        Client = 2,
        Operator = 3,
        Admin,
        Other
    }

    /// <summary>
    /// Event code "p" of an IPC pre-event passed to the talk page (CefAsyncTalk.15 DoIPCPreEvent).
    /// </summary>
    public enum CefPreEventEnum
    {
        doPreLogin,
        doSetUserInfo,
        doPreLogout
    }

    /// <summary>
    /// Channel sent as "AppID" with the close notices of CefAsyncTalk.Swt CloseChat41.
    /// </summary>
    public enum EnumSwtAppID
    {
        BD,
        ZJDBTG,
        SD,
        C360,
        QQ,
        Bilibili
    }

    /// <summary>
    /// Result of a knowledge-base file download put into the page's DownloadExeCallback "result"
    /// (CefAsyncTalk.33, after FileUtil.DownloadFileWithBreakPoint).
    /// </summary>
    public enum ZhiShiKuFileMsg
    {
        Exists,
        SuccFul
    }
}
