/*
 * Shared constants: a data directory, the SQLite connection parameter and database file name, a
 * default nickname and the keys for sync locks.
 */
namespace ZenteTo.Common
{
    public class CommonConstInfo
    {
        #region Directory
        public const string DIR_Data = "";
        #endregion
        #region Sqlite

        public const string strSqliteConnParamName = "Data Source";
        public const string strSqliteDBName = "WeiboDB.sqlite3";
        #endregion
        #region SQL Key
        public const string DefaultNickName = "微博访客";

        #endregion
        #region SYNC

        /// <summary>
        /// This format template joins two values with an underscore, so formatting "a" and "b"
        /// gives "a_b".
        /// </summary>
        public const string SyncDataLockKey = "{0}_{1}";
        public const string SyncSqliteFileTemplateLock = "C1FCF44F-3628-4265-8C08-B2F5EC2F0B7E";
        #endregion
    }
}
