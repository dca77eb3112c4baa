/*
 * Creates a SQLite connection from the given connection string and returns it already open; the
 * caller owns it and must dispose it.
 */
using System.Data.SQLite;
using System.Data;

namespace LRHistoryRecordExtend.Common
{
    public class SqliteHelper
    {

        /// <summary>
        /// 获取数据库链接
        /// </summary>
        /// <returns></returns>
        public IDbConnection GetConn(string connStr)
        {
            IDbConnection conn = null;
            conn = new SQLiteConnection(connStr);
            conn.Open();

            return conn;
        }

    }
}
