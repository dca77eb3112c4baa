using System.Data;
using System.Data.SQLite;

namespace ChatSQL0020Upgrader.Common
{
    /// <summary>
    /// SQLite 数据库访问帮助类：按连接字符串查询与执行 SQL。
    /// </summary>
    public class DbHelperSQLite
    {
        /// <summary>
        /// 数据库连接字符串。
        /// </summary>
        public string connectionString;

        /// <summary>
        /// 执行查询语句，返回 DataSet。
        /// </summary>
        public DataSet Query(string sql)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, connection))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds, "ds");
                return ds;
            }
        }

        /// <summary>
        /// 执行 SQL 语句，返回影响的记录数。
        /// </summary>
        public int ExecuteSql(string sql)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
