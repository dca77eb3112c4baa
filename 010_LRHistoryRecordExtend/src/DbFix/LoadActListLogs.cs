/*
 * Builds and runs the CREATE TABLE statement for LoadActListLogs. CreateTable opens a connection
 * from the given string, executes CreateSQL's text once, and turns any exception into a false
 * result.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 动态列表数据表生成辅助类
    /// </summary>
    public class LoadActListLogs
    {
        public static string CreateSQL()
        {
            // ZSWID is declared LONG(20), which does not contain "INT", so it gets NUMERIC
            // affinity; the INT(n) columns get INTEGER affinity. DEFAULT (null) on LoadTicks and
            // DeskID behaves the same as having no default. AutoID aliases the rowid, so it is
            // assigned when omitted.
            string sql = @"CREATE TABLE [LoadActListLogs] ( [AutoID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL DEFAULT (null), [ZSWID] LONG(20), [URL] TEXT(750), [RefURL] TEXT(750), [VisitTime] TEXT(20), [Lan] TEXT(20), [Screen] TEXT(20), [OS] TEXT(20), [Browser] TEXT(20), [GEO] TEXT(50), [IP] TEXT(20), [Page] TEXT(100), [EMail] TEXT(120), [Status] INT(1) DEFAULT (0), [HohApp] VARCHAR(50), [LoadTicks] INT(11) DEFAULT (null), [RefType] TEXT(10), [UrlPosY] INT(3), [InCount] INT(2), [OutCount] INT(2), [PageTitle] TEXT(80), [LoadDate] TEXT(10), [Origin] TEXT(20), [DeskID] INT(3) DEFAULT (null), [KWordChConvert] TEXT(300), [FormatType] TEXT(8) );";
            return sql;
        }
        /// <summary>
        /// 动态列表数据表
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
				// Reached for an existing table as well as for connection errors.
				return false;
			}
		}
    }
}
