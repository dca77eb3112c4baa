/*
 * Creates the single-column LastWriteTick table. CreateTable opens a connection, executes
 * CreateSQL's statement, and returns true, or false on any exception.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 最后写入时间表
    /// </summary>
    public class LastWriteTick
    {
        public static string CreateSQL()
        {
            // The table has no key or constraint, so nothing stops it from holding many rows or
            // none at all.
            string sql = @"CREATE TABLE [LastWriteTick] ( [WriteTick] INTEGER)";
            return sql;
        }
        /// <summary>
        /// 最后写入时间表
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
						int count1 = cmd.ExecuteNonQuery();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				// False is also returned when the table already exists, because the statement has
				// no IF NOT EXISTS.
				return false;
			}
		}
    }
}
