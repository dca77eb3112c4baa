/*
 * Builds and executes the CREATE TABLE statement for the BaiduQuality table, with one row per
 * Date. CreateTable opens a connection from the given string, runs CreateSQL's text once, and
 * reports success as true or any exception as false.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 搜索质量数据表sql生成
    /// </summary>
    public class BaiduQuality
    {
        public static string CreateSQL()
        {
            // Date is both the primary key and UNIQUE, so inserting a second row with the same
            // Date fails. The ratio and average columns are TEXT, so they compare as strings, not
            // numbers.
            string sql = @"CREATE TABLE [BaiduQuality] (
	[Date] TEXT(15),
	[reqCnt] INTEGER,
	[f_pvSrch2LdPage] INTEGER,
	[f_pvLdPageCnt] INTEGER,
	[i_reachPageCnt] INTEGER,
	[f_ldPageRatio] TEXT(15),
	[f_avgQue] TEXT(15),
	[f_avgPvRefine] TEXT(15),
	[f_avgPage] TEXT(15),
	[f_avgResnum] TEXT(15),
	[f_avgQnum] TEXT(15),
	[f_avgCtr] TEXT(15),
	[f_avgReqPerUser] TEXT(15),
	[f_avgReqPerUserWeek] TEXT(15),
	PSWD   VARCHAR(32)  DEFAULT '',
	PRIMARY KEY (
		[Date] ASC
	),
	UNIQUE (
		[Date] COLLATE BINARY ASC
	)
)";
            return sql;
        }
        /// <summary>
        /// 搜索质量数据表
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
				// The exception is discarded; a false result is the only sign that the table
				// already exists or that the connection failed.
				return false;
			}
		}
    }
}
