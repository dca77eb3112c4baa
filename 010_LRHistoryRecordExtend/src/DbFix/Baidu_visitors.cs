/*
 * Creates the baidu_visitors table on a SQLite database. CreateSQL returns the statement and
 * CreateTable executes it on a freshly opened connection, giving true on success and false on any
 * exception.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 百度访客数据表生成辅助类
    /// </summary>
    public class Baidu_visitors
    {
        public static string CreateSQL()
        {
            // Every column is VARCHAR(15) and so has TEXT affinity, which means counts are stored
            // and ordered as strings: "9" sorts after "10". The lowercase table name still matches
            // the 'Baidu_visitors' lookup in ScanDbFile, because DataTable.Select compares
            // case-insensitively by default.
            string sql = @"CREATE TABLE [baidu_visitors] (
	[Date] VARCHAR(15),
	[UV_IP] VARCHAR(15),
	[UV_COOKIEID] VARCHAR(15),
	[IP] VARCHAR(15),
	[COOKIE] VARCHAR(15),
	[VV] VARCHAR(15),
	[PV] VARCHAR(15),
	[SE_TRAFFIC_IP] VARCHAR(15),
	[SE_TRAFFIC_COOKIEID] VARCHAR(15),
	[NEW_IP] VARCHAR(15),
	[IP_PERVV] VARCHAR(15),
	[PV_PERVV] VARCHAR(15),
	[TIMELENGTH_AVG] VARCHAR(15),
	[SE_TRAFFIC_COOKIEID_AVG] VARCHAR(15),
	[CONTINUOUS_LOGINS_AVG] VARCHAR(15),
	[PV_PER_USER] VARCHAR(15),
	[GLOBAL_AVG_VV] VARCHAR(15),
	[GLOBAL_AVG_LOGINS_USER] VARCHAR(15)
)";
            return sql;
        }
        ///<summary>
        /// 百度访客数据表
        ///</summary>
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
				// Also reached when the table already exists, since the statement has no IF NOT
				// EXISTS.
				return false;
			}
		}
    }
}
