/*
 * Creates the RobotTips table, rows of name, pattern, source and comment. CreateTable opens a
 * connection, runs CreateSQL's statement and returns true, or false when an exception occurs.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 篡改提示数据表的生成辅助类
    /// </summary>
    public class RobotTips
    {
        public static string CreateSQL()
        {
            // The identifiers are unbracketed, which works because none of them is an SQLite
            // keyword. AutoID is an INTEGER PRIMARY KEY, so SQLite fills it in even with the null
            // default.
            string sql = @"CREATE TABLE RobotTips(AutoID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL DEFAULT null,Name TEXT(50),Pattern TEXT(50),Source TEXT(20),Comment TEXT(50));";
            return sql;
        }
        /// <summary>
        /// 篡改提示数据表
        /// </summary>
        /// <param name="connString"></param>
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
				// Any exception, including an existing RobotTips table, is dropped and reported
				// only as false.
				return false;
			}
		}
    }
}
