using System;

namespace DorreBex.Code.Common.OperationLogs
{
    /// <summary>
    /// 记录操作编号
    /// 11000表示增加
    /// 12000表示编辑
    /// 13000表示删除
    /// </summary>
    [Serializable]
    public enum PubOperationType
    {
        /// <summary>
        /// Values step by 1000 and are stored in the log, so existing numbers must stay fixed.
        /// </summary>
        Add = 11000,
        Edit = 12000,
        Del = 13000
    }
}
