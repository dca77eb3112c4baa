/*
 * Builds per-day, per-item totals for the all-operator report of one month and writes them into
 * the local cache database. It starts from the day stored in the report's flag, or from dtMonth
 * when no flag is set. Each day's detail rows are read from the history database, their
 * pipe-separated Package field is split into items, and the active, zero, VIP, lead and pay counts
 * are summed per item. Each total is added to whatever row the lookup returns and written by
 * INSERT or UPDATE inside one cache transaction. Afterwards the flag is set from a date read from
 * the history database and the transaction is committed; a cancellation or a write that changes no
 * rows rolls back every day's work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using System.Runtime.CompilerServices;


namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        //全部运营商数据版块同步
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncAllOperatorData(DateTime dtMonth, BackgroundWorker worker)
        {
            // Defaults to dtMonth and is replaced below by the flag's stored day, so processing
            // starts at that day instead.
            DateTime startDay = dtMonth;
            // The flag is looked up by month, report type and date granularity; both null and
            // DateTime.MinValue count as no stored day.
            object lastTime = FlagData.GetFlag(dtMonth, ReportType.AllOperator, TimeType.Date);
            if (lastTime != null && (DateTime)lastTime != DateTime.MinValue)
            {
                startDay = (DateTime)lastTime;
            }
            // The bounds passed are startDay and one day short of a month later, e.g. 10 March
            // gives 10 March and 9 April, so the range is measured from startDay rather than from
            // the first of dtMonth.
            List<DateTime> listDay = PublicClass.GetDateList(startDay, startDay.AddMonths(1).AddDays(-1));

            StringBuilder selectTableSBuilder = new StringBuilder();
            // Per-day source query on the history database; it references only @Date_Time and
            // matches it by equality.
            selectTableSBuilder.Append(@"SELECT * FROM tb_analysis_datamining_zhuce_dtl dtl WHERE dtl.Date_Time=@Date_Time");
            StringBuilder selectRegSBuilder = new StringBuilder();
            // Run once after all days are processed; the Date_Time of its first row becomes the
            // new flag value.
            selectRegSBuilder.Append(@"SELECT Date_Time FROM 201_tb_analysis_datamining_reg_main_016 WHERE Report_Id=@Report_Id ORDER BY Date_Time ASC LIMIT 0,1 ");
            StringBuilder selectContactSBuilder = new StringBuilder();
            // Used as the existence lookup before each write; any row it returns is treated as the
            // stored totals for the item and added in.
            selectContactSBuilder.Append(@"SELECT * FROM tb_analysis_datamining_tongxunlu_dtl dtl WHERE Date_Time>=@Date_Time AND Date_Time<@Date_End");
            StringBuilder insertSBuilder = new StringBuilder();
            // INSERT and UPDATE use the same parameter names, so one parameter array serves
            // whichever statement is chosen.
            insertSBuilder.Append(@"INSERT INTO tb_analysis_alloperator(Date_Time,Item,Active,Zero,Vip,Lead,Unicom) VALUES(@Date_Time,@Item,@Active,@Zero,@Vip,@Lead,@Unicom)");
            StringBuilder updateSBuilder = new StringBuilder();
            // Rows are keyed on Date_Time plus Item.
            updateSBuilder.Append(@"UPDATE tb_analysis_alloperator SET Active=@Active,Zero=@Zero,Vip=@Vip,Lead=@Lead,Unicom=@Unicom WHERE Date_Time=@Date_Time AND Item=@Item");

            // Midnight on the first of dtMonth; with the value one month later it bounds the month
            // as a half-open range.
            DateTime startTime = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            SQLiteParameter[] sqliteParasMonth = new SQLiteParameter[] {
				new SQLiteParameter("@Date_Time",DbType.Date),
				new SQLiteParameter("@Date_End",DbType.Date)
			};
            sqliteParasMonth[0].Value = startTime;
            sqliteParasMonth[1].Value = startTime.AddMonths(1);

            // Stays MinValue unless the final history query returns a non-empty Date_Time, and it
            // is written to the flag in either case.
            DateTime endMonth = DateTime.MinValue;

            // Released only in the finally block, so every return path and any exception frees it.
            PublicClass.LockFlagEnter();
            try
            {
                // All writes go through this cache connection and its single transaction, while
                // history reads use separate connections that are opened and closed as needed.
                using (SQLiteConnection newConn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                {
                    newConn.Open();
                    // Nothing is committed until every day has been written and the flag updated;
                    // every early return below rolls this back first.
                    SQLiteTransaction sQLite = newConn.BeginTransaction();

                    if (worker.CancellationPending)
                    {
                        sQLite.Rollback();
                        newConn.Close();
                        return;
                    }

                    // One pass per day in listDay; a day's totals are written before the next day
                    // is read.
                    for (int i = 0; i < listDay.Count; i++)
                    {
                        // Totals are rebuilt from scratch for each day, one entry per distinct
                        // Item.
                        List<AllOperator> list = new List<AllOperator>();
                        // Only the first pass queries with startDay itself, which can carry the
                        // flag's time of day; later passes use the list entries.
                        DateTime dt = i == 0 ? startDay : listDay[i];
                        // Midnight after dt, bound as @Date_End even though the day query text
                        // does not reference it.
                        DateTime dtEndDay = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0).AddDays(1);
                        SQLiteParameter[] sqliteParasDay = new SQLiteParameter[] {
							new SQLiteParameter("@Date_Time",DbType.Date),
							new SQLiteParameter("@Date_End",DbType.Date)
						};
                        sqliteParasDay[0].Value = dt;
                        sqliteParasDay[1].Value = dtEndDay;

                        // A fresh history connection is opened for each day and closed once its
                        // rows are read.
                        using (SQLiteConnection newConn1 = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                        {
                            newConn1.Open();
                            using (SQLiteCommand dBCommand = new SQLiteCommand(newConn1))
                            {
                                dBCommand.CommandText = selectTableSBuilder.ToString();
                                dBCommand.CommandType = CommandType.Text;
                                foreach (SQLiteParameter p in sqliteParasDay) dBCommand.Parameters.Add(p);
                                using (SQLiteDataReader dr = (SQLiteDataReader)dBCommand.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        // Cancelling in the middle of the reader closes both
                                        // connections after rolling back, so earlier days are
                                        // discarded as well.
                                        if (worker.CancellationPending)
                                        {
                                            dr.Close();
                                            newConn1.Close();
                                            sQLite.Rollback();
                                            newConn.Close();
                                            return;
                                        }
                                        string band = dr["Package"].ToString();
                                        // Rows whose Package is empty or whitespace-only add
                                        // nothing to any item.
                                        if (band.Trim().Length == 0)
                                        {
                                            continue;
                                        }
                                        // Empty pieces are dropped, e.g. "A||B|" yields A and B,
                                        // while an item repeated within one Package is counted
                                        // once per occurrence.
                                        string[] bands = band.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                        int IsActive = 0, IsZero = 0, IsVip = 0, IsLead = 0,IsPay =0;
                                        // A value that fails to parse, including an empty string
                                        // from a database null, leaves the count at 0.
                                        int.TryParse(dr["active_time"].ToString(), out IsActive);
                                        int.TryParse(dr["active_status"].ToString(), out IsZero);
                                        int.TryParse(dr["vip_level"].ToString(), out IsVip);
                                        int.TryParse(dr["lead_status"].ToString(), out IsLead);
                                        // The Unicom total is accumulated from vip_level, the same
                                        // column that feeds Vip.
                                        int.TryParse(dr["vip_level"].ToString(),out IsPay);

                                        for (int i1 = 0; i1 < bands.Length; i1++)
                                        {
                                            string item = bands[i1];
                                            // Linear search by Item; e.g. a row "A|B" and a row
                                            // "B", each with active_time 1, end as A.Active=1 and
                                            // B.Active=2.
                                            AllOperator curOpers = list.Find((AllOperator a) => a.Item == item);
                                            
                                            if (curOpers != null)
                                            {
                                                curOpers.Active += IsActive;
                                                curOpers.Zero += IsZero;
                                                curOpers.Vip += IsVip;
                                                curOpers.Lead += IsLead;
                                                curOpers.Unicom += IsPay;
                                            }
                                            else
                                            {
                                                AllOperator all = new AllOperator();
                                                // New entries are dated listDay[i], even on the
                                                // first pass where the query used startDay.
                                                all.Date = listDay[i];
                                                all.Item = item;
                                                all.Active = IsActive;
                                                all.Zero = IsZero;
                                                all.Vip = IsVip;
                                                all.Lead = IsLead;
                                                all.Unicom = IsPay;
                                                list.Add(all);
                                            }
                                        }
                                    }
                                    dr.Close();
                                }
                            }
                            newConn1.Close();
                        }

                        // Checked once more after the day's reading and before any of its writes.
                        if (worker.CancellationPending)
                        {
                            sQLite.Rollback();
                            newConn.Close();
                            return;
                        }

                        foreach (AllOperator item in list)
                        {
                            // Defaults to INSERT and is cleared only when the lookup below returns
                            // a row.
                            bool isNew = true;
                            if (worker.CancellationPending)
                            {
                                sQLite.Rollback();
                                newConn.Close();
                                return;
                            }
                            {
                                // The lookup binds only @Date_Time and @Item.
                                SQLiteParameter[] sqliteParasUpdate = new SQLiteParameter[] {
									new SQLiteParameter("@Date_Time",DbType.Date),
									new SQLiteParameter("@Item",DbType.String)
								};
                                sqliteParasUpdate[0].Value = item.Date;
                                sqliteParasUpdate[1].Value = item.Item;
                                using (SQLiteCommand cmd = new SQLiteCommand(newConn))
                                {
                                    // Runs on the cache transaction so it sees rows written
                                    // earlier in this same sync.
                                    cmd.Transaction = sQLite;
                                    cmd.CommandText = selectContactSBuilder.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p in sqliteParasUpdate) cmd.Parameters.Add(p);
                                    using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                                    {
                                        // Only the first returned row is used; its stored counts
                                        // are added to this run's totals so the write carries
                                        // both.
                                        if (dr.Read())
                                        {
                                            isNew = false;
                                            int active = 0, zero = 0, vip = 0, lead = 0, unicom = 0;
                                            int.TryParse(dr["Active"].ToString(), out active);
                                            int.TryParse(dr["Zero"].ToString(), out zero);
                                            int.TryParse(dr["Vip"].ToString(), out vip);
                                            int.TryParse(dr["Lead"].ToString(), out lead);
                                            int.TryParse(dr["Unicom"].ToString(), out unicom);
                                            item.Active += active;
                                            item.Zero += zero;
                                            item.Vip += vip;
                                            item.Lead += lead;
                                            item.Unicom += unicom;
                                        }
                                        dr.Close();
                                    }
                                }
                            }

                            {
                                SQLiteParameter[] sqliteParasUpdate = new SQLiteParameter[] {
									new SQLiteParameter("@Date_Time",DbType.Date),
									new SQLiteParameter("@Item",DbType.String),
									new SQLiteParameter("@Active",DbType.Int32),
									new SQLiteParameter("@Zero",DbType.Int32),
									new SQLiteParameter("@Vip",DbType.Int32),
									new SQLiteParameter("@Lead",DbType.Int32),
                                    new SQLiteParameter("@Unicom",DbType.Int32)
								};
                                sqliteParasUpdate[0].Value = item.Date;
                                sqliteParasUpdate[1].Value = item.Item;
                                sqliteParasUpdate[2].Value = item.Active;
                                sqliteParasUpdate[3].Value = item.Zero;
                                sqliteParasUpdate[4].Value = item.Vip;
                                sqliteParasUpdate[5].Value = item.Lead;
                                sqliteParasUpdate[6].Value = item.Unicom;

                                using (SQLiteCommand cmAdd = new SQLiteCommand(newConn))
                                {
                                    cmAdd.Transaction = sQLite;
                                    // UPDATE when the lookup found a row, otherwise INSERT.
                                    cmAdd.CommandText = isNew ? insertSBuilder.ToString() : updateSBuilder.ToString();
                                    cmAdd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p in sqliteParasUpdate) cmAdd.Parameters.Add(p);
                                    int count = cmAdd.ExecuteNonQuery();
                                    // Cleared here, and a new array is built on the next pass, so
                                    // parameters are not reused across commands.
                                    cmAdd.Parameters.Clear();
                                    // A write that affects no rows rolls back the whole month and
                                    // returns without touching the flag.
                                    if (count == 0)
                                    {
                                        sQLite.Rollback();
                                        newConn.Close();
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // After every day is written, one more history read supplies the date stored
                    // in the flag.
                    using (SQLiteConnection newConn2 = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                    {
                        newConn2.Open();
                        using (SQLiteCommand dBCommand1 = new SQLiteCommand(newConn2))
                        {
                            dBCommand1.CommandText = selectRegSBuilder.ToString();
                            dBCommand1.CommandType = CommandType.Text;
                            // Binds the month bounds, @Date_Time and @Date_End, to this query.
                            foreach (SQLiteParameter p in sqliteParasMonth) dBCommand1.Parameters.Add(p);
                            using (SQLiteDataReader dr = (SQLiteDataReader)dBCommand1.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // A null or empty Date_Time keeps endMonth at MinValue.
                                    if (dr["Date_Time"] != null && dr["Date_Time"].ToString().Length > 0)
                                    {
                                        endMonth = Convert.ToDateTime(dr["Date_Time"].ToString());
                                    }
                                    // Only the first row is read; the loop exits after it.
                                    break;
                                }
                                dr.Close();
                            }
                        }
                        newConn2.Close();
                    }
                    // The flag is updated before Commit, using the string key "AllOperator" where
                    // the read at the start used ReportType.AllOperator.
                    FlagData.UpdateFlags(dtMonth, "AllOperator", endMonth);
                    sQLite.Commit();
                    newConn.Close();
                }
            }
            catch (Exception er)
            {
                // Exceptions are logged and swallowed: the transaction is never committed and the
                // caller gets no signal of the failure.
                MyDeBug.debug(string.Concat("ERROR", er.ToString()));
            }
            finally
            {
                // Runs on every path, including cancellation returns and exceptions.
                PublicClass.LockFlagExit();
            }
            return;
        }

    }
}
