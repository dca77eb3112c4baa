/*
 * Builds per-site data file paths and SQLite connection strings from the shared history settings
 * in PublicData.Instance.HistoryInitData. A path from GetLRDataPath can be passed as sqlitePath to
 * GetSQLiteConnectionString, which yields a connection string in the System.Data.SQLite key/value
 * format.
 */
using System;
using System.Data.SQLite;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 数据库连接帮助类
    /// </summary>
    public static class DBConn
    {
        #region 获取数据路径

        /// <summary>
        /// 获取数据路径
        /// </summary>
        /// <param name="webSiteId"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLRDataPath(string webSiteId, string fileName)
        {
            // A null or empty dataPath falls back to the user's Personal (Documents) folder plus
            // LRDataName; parts are joined with a backslash as given, so a dataPath ending in a
            // backslash yields a doubled separator.
            if (string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.dataPath))
                return $@"{Environment.GetFolderPath(Environment.SpecialFolder.Personal)}\{PublicData.Instance.HistoryInitData.LRDataName}\{webSiteId}\{fileName}";
            else
                return $@"{PublicData.Instance.HistoryInitData.dataPath}\{webSiteId}\{fileName}";
        }

        #endregion

        #region 获取链接字符

        /// <summary>
        /// 获取链接字符
        /// </summary>
        /// <param name="sqlitePath"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSQLiteConnectionString(string sqlitePath, string pwd)
        {
            // A null or empty password leaves out the Password key entirely.
            if (string.IsNullOrEmpty(pwd))
            {
                return $@"Data Source={sqlitePath};Version=3";
            }
            else
            {
                // The doubled braces in the interpolated string become a literal {0}, which
                // string.Format then replaces with pwd, placed verbatim without quoting.
                string conncetion = $@"Data Source={sqlitePath};Password={{0}};Version=3";
                conncetion = string.Format(conncetion, pwd);
                return conncetion;
            }
        }

        #endregion
    }
}
