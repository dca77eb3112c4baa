/*
 * Supplies and runs the CREATE TABLE statement for the ChatWords table. CreateTable opens a
 * connection from the given string, executes the text from CreateSQL, and returns false instead of
 * throwing when anything fails.
 */
using System;
using System.Data.SQLite;


namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 客服聊天记录数据表生成辅助类
    /// </summary>
    public class ChatWords
    {
        public static string CreateSQL()
            {
            // AutoID is INTEGER PRIMARY KEY, so it aliases the rowid and is assigned automatically
            // even with the null default. BIGINT(20) gets INTEGER affinity, DATETIME(20) gets
            // NUMERIC affinity, and the length in TEXT(3999) is not enforced by SQLite.
            string sql = @"CREATE TABLE [ChatWords] ( [AutoID] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL DEFAULT (null), [IP] TEXT(15), [UrlRefer] TEXT(130), [Lan] TEXT(12), [Os] TEXT(20), [Browser] TEXT(40), [Area] TEXT(50), [Source] TEXT(10), [Keyword] TEXT(70), [VisitTime] TEXT(20), [Question] TEXT(50), [IsReply] TEXT(10), [WhoSay] TEXT(6), [Words] TEXT(3999), [Guest] TEXT(50), [Comment] TEXT(50), [Area1] TEXT(50), [PdfPath] TEXT(60), [ReferExt] TEXT(20), [KeyFrom] TEXT(10), [VTrackID] BIGINT(20), [DateTimes] DATETIME(20) )";
            return sql;
        }
        ///<summary>
        ///客服聊天记录数据表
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
				// Any exception, such as an existing ChatWords table or a connection that will not
				// open, is dropped and reported only as false.
				return false;
			}
		}
    }
}
