namespace LRHistoryRecordExtend.Common
{
    /// <summary>
    /// Sqlite数据库操作异常的消息文本
    /// </summary>
    public static class DbExceptionMessage
    {
        /// <summary>
        /// 未指定或指定了错误的数据库连接密码时的异常消息
        /// </summary>
        public const string no_database_encrypte_key = "is not a database";
    }
}
