/*
 * Holds the CREATE TABLE text for the ActList table and runs it against a SQLite database named by
 * a connection string. CreateSQL only returns the statement; CreateTable opens its own connection,
 * executes that statement once and turns the outcome into a boolean, so callers never see an
 * exception.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 动态列表数据表sql生成
    /// </summary>
    public class ActList
    {
        public static string CreateSQL()
        {
            // There is no IF NOT EXISTS, so running this on a database that already has ActList
            // raises an error. OrderId is declared LONG, which contains no "INT", so SQLite's
            // affinity rules give it NUMERIC rather than INTEGER affinity.
            string sql = @"CREATE TABLE [ActList] ( [AutoID] INTEGER PRIMARY KEY AUTOINCREMENT, [IType] TEXT(10), [Ip] TEXT(50), [PageUrl] TEXT(500), [PageTitle] TEXT(100), [ReferPage] TEXT(200), [BrowsTime] TEXT(20), [BrowsOs] TEXT(20), [BrowsIe] TEXT(20), [Lan] TEXT(20), [Area] TEXT(50), [Area1] TEXT(50), [Status] TEXT(10), [Version] TEXT(10), [LoadTicks] INTEGER DEFAULT (0), [RefType] TEXT(10), [Engine] TEXT(20), [Keyword] TEXT(50), [Origin] TEXT(10), [Blindx] TEXT(1), [Blindy] TEXT(1), [Comment] TEXT(200), [PageId] INT(11), [OrderId] LONG DEFAULT (0), [KeyWordFrom] TEXT(10) )";
            return sql;
        }
        /// <summary>
        /// 动态列表代码行为记录
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns></returns>
		public static bool CreateTable(string connString)
		{
			try
			{
                System.Diagnostics.Debug.WriteLine("表ActList 创建时间：");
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
				// Every failure ends here and becomes false, including an existing table or an
				// unopenable database; Debug.WriteLine output appears only in debug builds.
				System.Diagnostics.Debug.WriteLine("表创建时发生异常,表名:ActList,异常:" + ex.ToString());
				return false;
			}
		}
    }
}
