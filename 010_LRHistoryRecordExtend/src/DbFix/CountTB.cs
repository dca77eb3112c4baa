/*
 * Defines the CountTB statistics table and creates it on demand. CreateSQL returns one long CREATE
 * TABLE statement; CreateTable opens a connection, runs that statement, and maps success to true
 * and any exception to false. The columns fall into groups: daily totals, one flag per weekday, a
 * UV/PV pair for each hour, eight time-range buckets, and order and rate figures.
 */
using System;
using System.Data.SQLite;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// 统计数据表结构
    /// </summary>
    public class CountTB
    {  
        public static string CreateSQL()
        {
            // SQLite ignores the sizes in these type names. INT(1) still holds any integer, and
            // VARCHAR(1) still holds text of any length; VARCHAR gives TEXT affinity and DECIMAL
            // gives NUMERIC. The hourly columns run _0_ to _23_, each with a UV and a PV, which is
            // 48 columns. The Time buckets cover 0–1, 1–5, 5–9, 9–13, 13–17, 17–20, 20–22 and
            // 22–24. AvgPvIp's default '0' is stored as the number 0 because of its NUMERIC
            // affinity. The trailing semicolon is accepted by ExecuteNonQuery.
            string sql2 = @"CREATE TABLE [CountTB] ( [SDate] VARCHAR(15), [PV] INT(4), [UV] INT(4), [IP] INT(4), [IPVV] INT(4), [Month] VARCHAR(10), [WeekDay] VARCHAR(10), [YMD] VARCHAR(6), [LogNum] INT(4), [Robot] INT(4), [Browser] VARCHAR(1), [OS] VARCHAR(1), [EntryPage] VARCHAR(1), [NewIPCount] VARCHAR(1), [RepeatCount] VARCHAR(1), [BounceRate] VARCHAR(1), [QuitRate] VARCHAR(1), [Percent7] VARCHAR(1), [Percent10] VARCHAR(1), [ConsultTimes] VARCHAR(1), [ConsultVisitors] VARCHAR(1), [ConsultconversionRate] VARCHAR(1), [AvgResultTime] VARCHAR(1), [SessionRating] VARCHAR(1), [AvgConnectTime] VARCHAR(1), [NoReplyRate] VARCHAR(1), [RepeatVisitorsRate] VARCHAR(1), [Sunday] INT(1) DEFAULT (0), [Monday] INT(1) DEFAULT (0), [Tuesday] INT(1) DEFAULT (0), [Wednesday] INT(1) DEFAULT (0), [Thursday] INT(1) DEFAULT (0), [Friday] INT(1) DEFAULT (0), [Saturday] INT(1) DEFAULT (0), [_8_UV] INT(1) DEFAULT (0), [_8_PV] INT(1) DEFAULT (0), [_9_UV] INT(1) DEFAULT (0), [_9_PV] INT(1) DEFAULT (0), [_10_UV] INT(1) DEFAULT (0), [_10_PV] INT(1) DEFAULT (0), [_11_UV] INT(1) DEFAULT (0), [_11_PV] INT(1) DEFAULT (0), [_12_UV] INT(1) DEFAULT (0), [_12_PV] INT(1) DEFAULT (0), [_13_UV] INT(1) DEFAULT (0), [_13_PV] INT(1) DEFAULT (0), [_14_UV] INT(1) DEFAULT (0), [_14_PV] INT(1) DEFAULT (0), [_15_UV] INT(1) DEFAULT (0), [_15_PV] INT(1) DEFAULT (0), [_16_UV] INT(1) DEFAULT (0), [_16_PV] INT(1) DEFAULT (0), [_17_UV] INT(1) DEFAULT (0), [_17_PV] INT(1) DEFAULT (0), [_18_UV] INT(1) DEFAULT (0), [_18_PV] INT(1) DEFAULT (0), [_19_UV] INT(1) DEFAULT (0), [_19_PV] INT(1) DEFAULT (0), [_20_UV] INT(1) DEFAULT (0), [_20_PV] INT(1) DEFAULT (0), [_21_UV] INT(1) DEFAULT (0), [_21_PV] INT(1) DEFAULT (0), [_22_UV] INT(1) DEFAULT (0), [_22_PV] INT(1) DEFAULT (0), [_23_UV] INT(1) DEFAULT (0), [_23_PV] INT(1) DEFAULT (0), [_0_UV] INT(1) DEFAULT (0), [_0_PV] INT(1) DEFAULT (0), [_1_UV] INT(1) DEFAULT (0), [_1_PV] INT(1) DEFAULT (0), [_2_UV] INT(1) DEFAULT (0), [_2_PV] INT(1) DEFAULT (0), [_3_UV] INT(1) DEFAULT (0), [_3_PV] INT(1) DEFAULT (0), [_4_UV] INT(1) DEFAULT (0), [_4_PV] INT(1) DEFAULT (0), [_5_UV] INT(1) DEFAULT (0), [_5_PV] INT(1) DEFAULT (0), [_6_UV] INT(1) DEFAULT (0), [_6_PV] INT(1) DEFAULT (0), [_7_UV] INT(1) DEFAULT (0), [_7_PV] INT(1) DEFAULT (0), [OrderCount] INT(1) DEFAULT (0), [OrdermakesMoney] DECIMAL(8, 1), [VisitorsconversionRate] DECIMAL(8, 1), [TurnoverRate] DECIMAL(8, 1) DEFAULT (0), [SourceBlankUI] INT(1) DEFAULT (0), [SourceBlankPI] INT(1) DEFAULT (0), [SoureBlankPercent] DECIMAL(9, 2) DEFAULT (0), [AvgPvIp] DECIMAL(9, 2) DEFAULT ('0'), [Time0_1] INT(1) DEFAULT (0), [Time1_5] INT(1) DEFAULT (0), [Time5_9] INT(1) DEFAULT (0), [Time9_13] INT(1) DEFAULT (0), [Time13_17] INT(1) DEFAULT (0), [Time17_20] INT(1) DEFAULT (0), [Time20_22] INT(1) DEFAULT (0), [Time22_24] INT(1) DEFAULT (0) );";
            return sql2;
        }
        ///<summary>
        ///统计数据表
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
				// The table already existing is one of the errors that lands here, because the
				// statement has no IF NOT EXISTS.
				return false;
			}
		}
    }
}
