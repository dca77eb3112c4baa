/*
 * Provides the CREATE TABLE statement for the Track table and runs it. CreateTable opens a
 * connection from the given string, executes CreateSQL's text, and reports true on success or
 * false on any exception.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// Tracks代码行为记录数据表
    /// </summary>
    public class Track
    {
        public static string CreateSQL()
        {
            // AutoID aliases the rowid and is assigned when an insert leaves it out. The sizes on
            // the TEXT columns are not enforced, so Keyword can hold more than 300 characters.
            string sql = @"CREATE TABLE [Track] (
	[AutoID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[IP] TEXT(15),
	[UrlRefer] TEXT(200),
	[Lan] TEXT(12),
	[Screen] TEXT(9),
	[OS] TEXT(20),
	[Browser] TEXT(50),
	[Area] TEXT(50),
	[Source] TEXT(10),
	[Keyword] TEXT(300),
	[VisitTime] TEXT(20),
	[Blindx] TEXT(1),
	[Blindy] TEXT(1),
	[UrlPath] TEXT(100),
	[Origin] TEXT(10),
	[Comment] TEXT(100),
	[UrlParam] TEXT(100),
	[Area1] TEXT(50),
	[RefPages] TEXT(100),
	[HohApp] TEXT(40),
	[AppVisitNum] INTEGER,
	[ReferExt] TEXT(20)
)";
            return sql;
        }
        /// <summary>
        /// Tracks代码行为记录数据表
        /// </summary>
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
				// An existing Track table also lands here, since the statement lacks IF NOT
				// EXISTS.
				return false;
			}
		}
    }
}
