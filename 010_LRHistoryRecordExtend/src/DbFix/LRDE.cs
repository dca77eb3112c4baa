/*
 * Creates the LRDE table, a list of named values with a comment and a last-modified stamp each.
 * CreateTable opens a connection, runs the CreateSQL statement and reports success as true or
 * failure as false.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// LRDE数据表的生成辅助类
    /// </summary>
    public class LRDE
    {
        public static string CreateSQL()
        {
            // Name has no UNIQUE constraint, so the same name can appear in several rows. CHAR
            // columns get TEXT affinity and are not space-padded by SQLite.
            string sql = @"CREATE TABLE [LRDE] (
	[AutoID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[Name] CHAR(50),
	[Value] TEXT,
	[Comment] CHAR(100),
	[LastModify] CHAR(20)
)";
            return sql;
        }
        ///<summary>
        ///LRDE数据表的生成辅助类
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns></returns>
		public static bool CreateTable(string connString)
		{
			try
			{
				using (SQLiteConnection conn = new SQLiteConnection(connString))
				{
					conn.Open();
					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						cmd.CommandText = CreateSQL();
						int count = cmd.ExecuteNonQuery();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				// An existing LRDE table or a failed connection both end here as false.
				return false;
			}
		}
    }
}
