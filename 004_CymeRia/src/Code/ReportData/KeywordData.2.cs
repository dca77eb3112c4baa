/*
 * Copies one month's keyword statistics from the password-protected history SQLite database into
 * the local cache database. SyncKeywordData first picks a start time, either the month passed in
 * or a saved flag, and reads the date stored in tbl_monthupdate, returning early when
 * PublicClass.CompateTime accepts that date against the start time. It then loads every
 * YLDF_KEYWORDDAY row from the start time up to the next month into a list of Keyword objects. In
 * a single cache transaction it adds each row's counts onto any stored row with the same day and
 * keyword, or inserts a new row. Only after that commit does it save the tbl_monthupdate date
 * through FlagData.UpdateFlags.
 */
using CymeRia.Code.ReportModel;
using NPOI.HSSF.Util;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using System.Windows.Forms;
using System;
using System.Linq.Expressions;
using System.Linq;
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace CymeRia.Code.ReportData
{
	public partial class KeywordData
	{
		/// <summary>
		/// Returns true when the early check skips the work or the whole batch is committed.
		/// Returns false on cancellation, on any exception (which is logged), or when a write
		/// changes no row; in each of these cases the flag is not updated.
		/// </summary>
		private bool SyncKeywordData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
		{
			DateTime startTime = dtMonth;
			// A saved, non-MinValue date lets the read resume from that point instead of from
			// dtMonth.
			object temp = FlagData.GetFlag(dtMonth, ReportType.Keyword, TimeType.Date);
			if (temp != null && (DateTime)temp != DateTime.MinValue)
			{
				startTime = (DateTime)temp;
			}
			// For any day in a month, startMonth is that month's first day at midnight and
			// endMonth is the first day of the following month, so the read window is half-open
			// and excludes endMonth.
			DateTime startMonth = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
			DateTime endMonth = startMonth.AddMonths(1);
			List<Keyword> keywords = new List<Keyword>();
			// Stays MinValue when tbl_monthupdate has no row or an empty rq, and that MinValue is
			// what reaches UpdateFlags at the end.
			DateTime succufullyStartMonth = DateTime.MinValue;
			string sql = "select * from YLDF_KEYWORDDAY where RECORDTIME>=:StartDateTime and RECORDTIME<:EndDateTime";

			SQLiteParameter[] myPars = new SQLiteParameter[]{
				new SQLiteParameter(":StartDateTime",DbType.Date),
				new SQLiteParameter(":EndDateTime",DbType.Date)
			};
			myPars[0].Value = startTime;
			myPars[1].Value = endMonth;

			string timeSql = "select rq from tbl_monthupdate";
			SQLiteParameter[] timePars = new SQLiteParameter[]{
				new SQLiteParameter(":StartDateTime",DbType.Date),
				new SQLiteParameter(":EndDateTime",DbType.Date)
			};
			timePars[0].Value = startMonth;
			timePars[1].Value = endMonth;

			Func<string, string> trimWord = s => s.Trim();

			try
			{
				// The source is the history file, opened with its password; the cache is written
				// later on a separate connection.
				using (SQLiteConnection syncConn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
				{
					syncConn.Open();
					// Cancellation is checked before each stage, and at this point nothing has
					// been written yet.
					if (worker.CancellationPending)
					{
						syncConn.Close();
						return false;
					}
					using (SQLiteCommand touchCmd = new SQLiteCommand(syncConn))
					{
						touchCmd.CommandText = "select rq from tbl_monthupdate";
						touchCmd.ExecuteNonQuery();
						touchCmd.CommandText = timeSql;
						touchCmd.CommandType = CommandType.Text;
						foreach (SQLiteParameter par in timePars)
						{
							touchCmd.Parameters.Add(par);
						}
						using (SQLiteDataReader touchReader = (SQLiteDataReader)touchCmd.ExecuteReader())
						{
							// Only the first row of tbl_monthupdate is used; any further rows are
							// ignored.
							bool bNext = touchReader.Read();
							if (bNext)
							{
								if (touchReader["rq"] != null && touchReader["rq"].ToString().Length > 0)
								{
									succufullyStartMonth = Convert.ToDateTime(touchReader["rq"].ToString());
								}
							}
							touchReader.Close();
						}
					}
					// When this check passes, the method succeeds without reading keywords,
					// writing the cache or touching the flags.
					if (PublicClass.CompateTime(succufullyStartMonth, startTime))
					{
						syncConn.Close();
						return true;
					}
					if (worker.CancellationPending)
					{
						syncConn.Close();
						return false;
					}

					using (SQLiteCommand command = new SQLiteCommand(syncConn))
					{
						command.CommandText = sql;
						command.CommandType = CommandType.Text;
						foreach (SQLiteParameter parameter in myPars)
						{
							command.Parameters.Add(parameter);
						}
						using (SQLiteDataReader reader = command.ExecuteReader() as SQLiteDataReader)
						{
							while (reader.Read())
							{
								// Cancelling in the middle of the read discards every row
								// collected so far, so the cache gets no partial month.
								if (worker.CancellationPending)
								{
									reader.Close();
									syncConn.Close();
									return false;
								}
								Keyword keyword = new Keyword();
								DateTime dt;
								string word;
								int zbsums, zbregionsums, zbroadsums, zbtysums, zbcitysums;
								string strdate;
								strdate = reader["RECORDTIME"].ToString();
								word = reader["WORD"].ToString();
								// Rows with an empty date or a word that is blank after trimming
								// are skipped, while the stored keyword keeps its original
								// spacing.
								if (strdate.Length == 0 || trimWord(word).Length == 0)
								{
									continue;
								}
								// A date that fails to parse becomes DateTime.MinValue, and any
								// count that fails to parse becomes 0, because TryParse writes its
								// default on failure.
								dt = DateTime.MinValue;
								DateTime.TryParse(strdate, out dt);
								keyword.ReportTime = dt;
								keyword.KeyWord = word;
								zbsums = 0;
								zbregionsums = 0;
								zbroadsums = 0;
								zbtysums = 0;
								zbcitysums = 0;
								int.TryParse(reader["ZBSUMS"].ToString(), out zbsums);
								int.TryParse(reader["ZBREGIONSUMS"].ToString(), out zbregionsums);
								int.TryParse(reader["ZBROADSUMS"].ToString(), out zbroadsums);
								int.TryParse(reader["ZBTYSUMS"].ToString(), out zbtysums);
								int.TryParse(reader["ZBCITYSUMS"].ToString(), out zbcitysums);
								keyword.ZbSums = zbsums;
								keyword.ZhRegionSums = zbregionsums;
								keyword.ZbRoadSums = zbroadsums;
								keyword.ZhTySums = zbtysums;
								keyword.ZhCitySums = zbcitysums;
								keywords.Add(keyword);
							}
							reader.Close();
						}
					}

					syncConn.Close();
				}
			}
			catch (Exception ex)
			{
				MyDeBug.debug("数据历史数据库增量更新失败：" + ex.ToString());
				return false;
			}

			// A cancel that arrives between reading and writing still leaves the cache unchanged.
			if (worker.CancellationPending)
			{
				return false;
			}

			try
			{
				// Shutdown is blocked only while the cache is being written; the finally block
				// always releases it, even after an early return or an exception.
				PublicClass.PreventPowerOff();
				string dbFile = PublicClass.GetCacheFile();
				StringBuilder searchSql = new StringBuilder();
				StringBuilder addSql = new StringBuilder();
				StringBuilder updateSql = new StringBuilder();
				searchSql.Append("select * from yldfday_keywordday where");
				searchSql.Append(" reporttime=:ReportDate and keyword=:KeyWord");

				addSql.Append("insert into yldfday_keywordday(reportTime,Keyword,Zbsums,Zhregionsums,Zbroadsums,Zhtysums,zbcitysums)");
				addSql.Append(" values(:ReportDate,:KeyWord,:ZbSums,:ZhRegionSums,:ZbRoadSums,:ZhTySums,:ZhCitySums)");

				updateSql.Append("update yldfday_keywordday set zbsums=:ZbSums,zhregionsums=:ZhRegionSums,");
				updateSql.Append("zbroadsums=:ZbRoadSums,zhtysums=:ZhTySums,zbcitysums=:ZhCitySums");
				updateSql.Append(" where reportTime=:ReportDate and keyword=:KeyWord");

				using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbFile)))
				{
					conn.Open();
					// All inserts and updates share one transaction, so a rollback on cancellation
					// or a failed write undoes every earlier row in the batch.
					SQLiteTransaction transaction = conn.BeginTransaction();
					for (int i = 0; i < keywords.Count; i++)
					{
						bool bInsert = true;
						if (worker.CancellationPending)
						{
							transaction.Rollback();
							conn.Close();
							return false;
						}
						var readPars = new SQLiteParameter[]{
							new SQLiteParameter(":ReportDate",DbType.Date),
							new SQLiteParameter(":KeyWord",DbType.String)
						};
						readPars[0].Value = keywords[i].ReportTime;
						readPars[1].Value = keywords[i].KeyWord;
						#region 判断关键字是否存在
						using (SQLiteCommand cmd = new SQLiteCommand(conn))
						{
							cmd.Transaction = transaction;
							cmd.CommandText = searchSql.ToString();
							cmd.CommandType = CommandType.Text;
							foreach (var par in readPars)
							{
								cmd.Parameters.Add(par);
							}
							using (SQLiteDataReader dataReader = cmd.ExecuteReader() as SQLiteDataReader)
							{
								// When a row exists, its counts are added to the new ones. A
								// stored ZbSums of 5 plus an incoming 3 is written back as 8, and
								// the update replaces rather than adds.
								if (dataReader.Read())
								{
									bInsert = false;
									int zbsums = 0;
									int zbregionsums = 0;
									int zbroadsums = 0;
									int zbtysums = 0;
									int zbcitysums = 0;
									int.TryParse(dataReader["zbsums"].ToString(), out zbsums);
									int.TryParse(dataReader["zhregionsums"].ToString(), out zbregionsums);
									int.TryParse(dataReader["zbroadsums"].ToString(), out zbroadsums);
									int.TryParse(dataReader["zhtysums"].ToString(), out zbtysums);
									int.TryParse(dataReader["zbcitysums"].ToString(), out zbcitysums);
									keywords[i].ZbSums += zbsums;
									keywords[i].ZhRegionSums += zbregionsums;
									keywords[i].ZbRoadSums += zbroadsums;
									keywords[i].ZhTySums += zbtysums;
									keywords[i].ZhCitySums += zbcitysums;
								}
								dataReader.Close();
							}
						}
						#endregion

						var writePars = new SQLiteParameter[]{
							new SQLiteParameter(":ReportDate",DbType.Date),
							new SQLiteParameter(":KeyWord",DbType.String),
							new SQLiteParameter(":ZbSums",DbType.Int32),
							new SQLiteParameter(":ZhRegionSums",DbType.Int32),
							new SQLiteParameter(":ZbRoadSums",DbType.Int32),
							new SQLiteParameter(":ZhTySums",DbType.Int32),
							new SQLiteParameter(":ZhCitySums",DbType.Int32)
						};
						writePars[0].Value = keywords[i].ReportTime;
						writePars[1].Value = keywords[i].KeyWord;
						writePars[2].Value = keywords[i].ZbSums;
						writePars[3].Value = keywords[i].ZhRegionSums;
						writePars[4].Value = keywords[i].ZbRoadSums;
						writePars[5].Value = keywords[i].ZhTySums;
						writePars[6].Value = keywords[i].ZhCitySums;
						using (SQLiteCommand write = new SQLiteCommand(conn))
						{
							write.Transaction = transaction;
							// The insert and update statements bind the same seven parameter
							// names, so the single writePars array serves both.
							write.CommandText = bInsert ? addSql.ToString() : updateSql.ToString();
							write.CommandType = CommandType.Text;
							foreach (var par in writePars)
							{
								write.Parameters.Add(par);
							}
							int count = write.ExecuteNonQuery();
							write.Parameters.Clear();
							// A write that affects no row is treated as failure and abandons the
							// whole batch.
							if (count == 0)
							{
								transaction.Rollback();
								conn.Close();
								return false;
							}
						}
					}
					transaction.Commit();
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				MyDeBug.debug("关键字数据写入本地数据库失败：" + ex.ToString());
				return false;
			}
			finally
			{
				PublicClass.AllowPowerOff();
			}

			// The flag is saved only after a successful commit, and it is set to the date read
			// from tbl_monthupdate rather than to startTime.
			FlagData.UpdateFlags(dtMonth, "tbl_keyworddata", succufullyStartMonth);

			return true;
		}
	}
}
