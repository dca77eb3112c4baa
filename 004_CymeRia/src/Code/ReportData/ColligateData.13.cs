/*
 * Rebuilds one month of integrated department statistics by reading new rows from the history
 * database, computing them day by day on worker threads, and writing the results into the cache
 * database. A flag stored through FlagData marks the last history time already handled, so each
 * run starts from that point and skips the work when the history holds nothing newer. The worker
 * threads share m_listIntegratedDepartmentDay with this method; the method waits for all of them,
 * then writes the list in one transaction. Rows dated close to the previous flag time are merged
 * with what is already stored, and later rows are inserted as new. The flag advances only after
 * the transaction commits.
 */
using CymeRia.Code.ReportModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 部门函数类
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// Returns true when the month is already up to date or was written in full, and false on
        /// cancellation, on any caught exception, or when an insert or update affects no row. Each
        /// cancellation check ends the run without moving the flag, so the next call repeats the
        /// same range.
        /// </summary>
        public bool SyncIntegratedDepartmentData(DateTime dtMonth, BackgroundWorker worker)
        {
            bool result = true;
            DateTime beginTime = dtMonth;
            DateTime endTime;
            DateTime dtCalendarYearAnalysis = DateTime.MinValue;
            // The flag holds the newest history time handled by the last successful run for this
            // month. It also becomes dtCalendarYearAnalysis, which later decides whether a day's
            // rows are merged with stored rows or inserted as new.
            object objLastTime = FlagData.GetFlag(dtMonth, ReportType.IntegratedDepartment, TimeType.Date);
            // A stored DateTime.MinValue counts as no flag, so the run starts at dtMonth and later
            // inserts every row without first looking up existing ones.
            if (objLastTime != null && (DateTime)objLastTime != DateTime.MinValue)
            {
                beginTime = (DateTime)objLastTime;
                dtCalendarYearAnalysis = (DateTime)objLastTime;
            }
            // The month window starts at midnight on day 1 and ends, exclusive, at midnight on day
            // 1 of the next month. Both the MAX query and the worker loop are bounded by it.
            DateTime dtMonthBegin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtNextMonth = dtMonthBegin.AddMonths(1);
            DateTime dtMax = DateTime.MinValue;
            // Finds the newest history timestamp inside the month. It is compared with the flag to
            // detect new data, and it becomes the new flag value after a successful write.
            string strMaxTimeSql = "SELECT MAX(renewtime) AS MaxTime FROM IntegratedDepartment WHERE renewtime >= @BeginTime AND renewtime < @EndTime;";
            SQLiteParameter[] timeFilters ={
                                        new SQLiteParameter("@BeginTime", DbType.Date),
                                        new SQLiteParameter("@EndTime", DbType.Date)
                                    };
            timeFilters[0].Value = dtMonthBegin;
            timeFilters[1].Value = dtNextMonth;

            //获取历史数据最后时间
            try
            {
                // This first connection opens the history file and only reads the latest
                // timestamp; the calculated rows go to the cache file later.
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connection.Open();
                    if (worker.CancellationPending == true)
                    {
                        connection.Close();
                        result = false;
                        return result;
                    }
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        // Turns off the rollback journal for this connection before the read-only
                        // query runs.
                        command.CommandText = "PRAGMA journal_mode = OFF;";
                        command.ExecuteNonQuery();
                        command.CommandText = strMaxTimeSql;
                        command.CommandType = CommandType.Text;
                        foreach (SQLiteParameter item in timeFilters) command.Parameters.Add(item);
                        using (SQLiteDataReader reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // MAX returns NULL when the month has no rows. The string check
                                // catches that case, and dtMax then stays DateTime.MinValue.
                                if (reader["MaxTime"] != null && reader["MaxTime"].ToString().Length > 0)
                                {
                                    dtMax = Convert.ToDateTime(reader["MaxTime"].ToString());
                                }
                            }
                            reader.Close();
                        }
                    }
                    // When the newest history time equals the stored flag, nothing has arrived
                    // since the last run, so the method returns true without starting threads or
                    // touching the flag. With no flag, beginTime is dtMonth, which matches only if
                    // the newest row carries exactly that time.
                    if (dtMax == beginTime)
                    {
                        connection.Close();
                        result = true;
                        return result;
                    }
                    if (worker.CancellationPending == true)
                    {
                        connection.Close();
                        result = false;
                        return result;
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // The failed check is logged, and the run returns false before any thread starts
                // or any cache row changes.
                MyDeBug.debug(String.Format("【历史数据库】> SyncIntegratedDepartmentData > 检测数据库IntegratedDepartment是否有数据出错：{0}", ex.ToString()));
                result = false;
                return result;
            }

            // This is the number of days per worker; because each slice runs to the end of its
            // last day, a slice that starts at midnight covers one more day than this.
            int intThreadCount = 10; //每个线程计算10天
            // A new list is made for every run. The same list is read after all workers have
            // signalled, so anything left from an earlier run is never written again.
            m_listIntegratedDepartmentDay = new List<IntegratedDepartmentDay>();
            //线程等待事件数组
            List<EventWaitHandle> events = new List<EventWaitHandle>();
            // Splits the rest of the month into consecutive slices and starts one worker per
            // slice. Each worker gets its start, its end, the BackgroundWorker for cancellation,
            // and its own wait handle.
            while (beginTime < dtNextMonth)
            {
                DateTime dtEndDay = beginTime.AddDays(intThreadCount);
                // The end moves to 23:59:59 of the day ten days after beginTime. For example, a
                // start at midnight on day 1 ends at 23:59:59 on day 11, and the next slice begins
                // at midnight on day 12.
                endTime = new DateTime(dtEndDay.Year, dtEndDay.Month, dtEndDay.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                // The last slice is cut at midnight of the next month. In a 30-day month starting
                // on day 1, the third slice would run to day 2 of the next month and is capped at
                // dtNextMonth instead, which gives three workers in total.
                if (endTime > dtNextMonth)
                {
                    endTime = dtNextMonth;
                }
                // Each worker gets a non-signalled manual-reset event. The worker must set it when
                // it finishes, or the wait below never returns.
                ManualResetEvent block = new ManualResetEvent(false);
                events.Add(block);
                new Thread(new ParameterizedThreadStart(ThreadGetIntegratedDepartmentDataDay)).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(beginTime, endTime, worker, block));
                // Starting one second after the previous end keeps the slices from overlapping.
                // After the capped last slice, beginTime moves past dtNextMonth and the loop
                // stops.
                beginTime = endTime.AddSeconds(1);
            }
            // Blocks until every worker has signalled, so the shared list is complete before it is
            // read.
            WaitHandle.WaitAll(events.ToArray());

            // A cancellation during the workers' run discards their results; nothing has been
            // written to the cache at this point.
            if (worker.CancellationPending == true)
            {
                result = false;
                return result;
            }

            try
            {
                GC.Collect();
                // From here on, the writes go to the cache database file and not to the history
                // file.
                String connectionString = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                StringBuilder searchsqlsave = new StringBuilder();
                StringBuilder insertsqlsave = new StringBuilder();
                StringBuilder updatesqlsave = new StringBuilder();
                // This lookup is used only on the merge path, to find the stored row for the same
                // date and department.
                searchsqlsave.Append("SELECT * FROM IntegratedDepartment WHERE renewtime=@Renewtime And integrateddepart=@DepartmentKeyID;");
                insertsqlsave.Append("INSERT INTO IntegratedDepartment ( " +
                                    "                                   integrateddepart," +
                                    "                                   renewtime," +
                                    "                                   totalnumber," +
                                    "                                   leavepeonum," +
                                    "                                   adjustmentnum," +
                                    "                                   employpeonum," +
                                    "                                   otherlefpeonum," +
                                    "                                   notcalpeonum," +
                                    "                                   turneffect" +
                                    "                               ) Values" +
                                    "                               (" +
                                    "                                @DepartmentKeyID," +
                                    "                                @Renewtime," +
                                    "                                @TotalNumber," +
                                    "                                @LeavePeoNum," +
                                    "                                @AdjustmentNum," +
                                    "                                @EmployPeoNum," +
                                    "                                @OtherLefPeoNum," +
                                    "                                @NotCalPeoNum," +
                                    "                                @turneffect" +
                                    "                            );");
                // The update keys on the same date and department pair as the lookup, and it
                // writes the sums already added up in memory.
                updatesqlsave.Append("Update IntegratedDepartment Set " +
                                    "TotalNumber = @TotalNumber, " +
                                    "LeavePeoNum = @LeavePeoNum, " +
                                    "AdjustmentNum = @AdjustmentNum, " +
                                    "EmployPeoNum = @EmployPeoNum, " +
                                    "OtherLefPeoNum = @OtherLefPeoNum, " +
                                    "NotCalPeoNum = @NotCalPeoNum, " +
                                    "turneffect = @turneffect " +
                                    "WHERE renewtime=@Renewtime AND integrateddepart=@DepartmentKeyID;");
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(connectionString)))
                {
                    connection.Open();
                    SQLiteTransaction transaction;
                    using (SQLiteCommand command_delete = new SQLiteCommand(connection))
                    {
                        // Turning synchronous writes off speeds up the many inserts that follow;
                        // the transaction still groups them together.
                        command_delete.CommandText = "PRAGMA synchronous = OFF;";
                        command_delete.ExecuteNonQuery();
                    }
                    // All inserts and updates share this transaction, so a cancellation or a write
                    // that affects no row rolls back the whole month's changes.
                    transaction = connection.BeginTransaction();
                    foreach (IntegratedDepartmentDay data in m_listIntegratedDepartmentDay)
                    {
                        bool booIsInsert = true;
                        // Cancellation is checked before each row, and it undoes every row written
                        // earlier in this transaction.
                        if (worker.CancellationPending == true)
                        {
                            transaction.Rollback();
                            connection.Close();
                            result = false;
                            return result;
                        }

                        // Rows more than one day after the flag time cannot have been stored by an
                        // earlier run, so they are inserted directly. For example, with a flag at
                        // midnight on day 15, a row dated day 17 is inserted, while rows dated day
                        // 15 or 16 take the merge path below.
                        if (dtCalendarYearAnalysis == DateTime.MinValue || dtCalendarYearAnalysis.AddDays(1) < data.date)
                        {
                            SQLiteParameter[] filters ={
                                                        new SQLiteParameter("@Renewtime", DbType.Date),
                                                        new SQLiteParameter("@DepartmentKeyID", DbType.Int32),

                                                        new SQLiteParameter("@TotalNumber", DbType.Int32),
                                                        new SQLiteParameter("@LeavePeoNum", DbType.Int32),
                                                        new SQLiteParameter("@AdjustmentNum", DbType.Int32),
                                                        new SQLiteParameter("@EmployPeoNum", DbType.Int32),
                                                        new SQLiteParameter("@OtherLefPeoNum", DbType.Int32),
                                                        new SQLiteParameter("@NotCalPeoNum", DbType.Int32),
                                                        new SQLiteParameter("@turneffect", DbType.String)
                                                    };
                            filters[0].Value = data.date;
                            filters[1].Value = data.integrateddepart;

                            filters[2].Value = data.TotalNumber;
                            filters[3].Value = data.LeavePeoNum;
                            filters[4].Value = data.AdjustmentNum;
                            filters[5].Value = data.EmployPeoNum;
                            filters[6].Value = data.OtherLefPeoNum;
                            filters[7].Value = data.NotCalPeoNum;
                            // The turneffect dictionary is turned into the string stored in the
                            // turneffect column by GetTurnEffectResult.
                            filters[8].Value = GetTurnEffectResult(data.turneffect);
                            using (SQLiteCommand command = new SQLiteCommand(connection))
                            {
                                command.Transaction = transaction;
                                command.CommandText = insertsqlsave.ToString();
                                command.CommandType = CommandType.Text;
                                foreach (SQLiteParameter item in filters) command.Parameters.Add(item);
                                // An insert that reports zero affected rows is treated as a
                                // failure and ends the run with a rollback.
                                Int32 value = Convert.ToInt32(command.ExecuteNonQuery());
                                command.Parameters.Clear();
                                if (value == 0)
                                {
                                    transaction.Rollback();
                                    connection.Close();
                                    result = false;
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            // On the merge path, the stored row for this date and department is
                            // looked up first. Its counts are added to the freshly computed ones
                            // so that the values from the earlier partial run are kept.
                            SQLiteParameter[] filters1 ={
                                                        new SQLiteParameter("@Renewtime", DbType.Date),
                                                        new SQLiteParameter("@DepartmentKeyID", DbType.Int32)
                                                    };
                            filters1[0].Value = data.date;
                            filters1[1].Value = data.integrateddepart;
                            using (SQLiteCommand command_exit = new SQLiteCommand(connection))
                            {
                                command_exit.Transaction = transaction;
                                command_exit.CommandText = searchsqlsave.ToString();
                                command_exit.CommandType = CommandType.Text;
                                foreach (SQLiteParameter item in filters1) command_exit.Parameters.Add(item);
                                using (SQLiteDataReader reader1 = (SQLiteDataReader)command_exit.ExecuteReader())
                                {
                                    // Only a found row switches the write to an update. If nothing
                                    // is stored yet, booIsInsert stays true and the row is
                                    // inserted as on the direct path.
                                    if (reader1.Read())
                                    {
                                        booIsInsert = false;
                                        int intTotalNumber = 0;
                                        int intLeavePeoNum = 0;
                                        int intAdjustmentNum = 0;
                                        int intEmployPeoNum = 0;
                                        int intOtherLefPeoNum = 0;
                                        int intNotCalPeoNum = 0;
                                        // Any stored value that does not parse as an integer
                                        // leaves its counter at 0, so that column adds nothing to
                                        // the sum.
                                        int.TryParse(reader1["TotalNumber"].ToString(), out intTotalNumber);
                                        int.TryParse(reader1["LeavePeoNum"].ToString(), out intLeavePeoNum);
                                        int.TryParse(reader1["AdjustmentNum"].ToString(), out intAdjustmentNum);
                                        int.TryParse(reader1["EmployPeoNum"].ToString(), out intEmployPeoNum);
                                        int.TryParse(reader1["OtherLefPeoNum"].ToString(), out intOtherLefPeoNum);
                                        int.TryParse(reader1["NotCalPeoNum"].ToString(), out intNotCalPeoNum);
                                        string strTurneffect = reader1["turneffect"].ToString();
                                        // The stored turneffect string is parsed back into key and
                                        // count pairs by GetTurnEffecatValue.
                                        Dictionary<int, int> dicTurneffect = GetTurnEffecatValue(strTurneffect);
                                        if (dicTurneffect.Count > 0)
                                        {
                                            // Keys found in both dictionaries have their counts
                                            // added; keys found only in the stored row are copied
                                            // across. For example, stored {3:2} and new {3:1, 5:4}
                                            // become {3:3, 5:4}.
                                            foreach (KeyValuePair<int, int> cell in dicTurneffect)
                                            {
                                                if (data.turneffect.ContainsKey(cell.Key) == true)
                                                {
                                                    data.turneffect[cell.Key] = data.turneffect[cell.Key] + cell.Value;
                                                }
                                                else
                                                {
                                                    data.turneffect.Add(cell.Key, cell.Value);
                                                }
                                            }
                                        }
                                        // The object in the list is changed in place, so the
                                        // values written below already include the stored values.
                                        data.TotalNumber = data.TotalNumber + intTotalNumber; //在职总数
                                        data.LeavePeoNum = data.LeavePeoNum + intLeavePeoNum; //主动离职数
                                        data.AdjustmentNum = data.AdjustmentNum + intAdjustmentNum; //调岗数
                                        data.EmployPeoNum = data.EmployPeoNum + intEmployPeoNum; //解聘除名数
                                        data.OtherLefPeoNum = data.OtherLefPeoNum + intOtherLefPeoNum; //其他离职
                                        data.NotCalPeoNum = data.NotCalPeoNum + intNotCalPeoNum; //未计员数

                                    }
                                    reader1.Close();
                                }
                            }
                            // The parameters are built after the merge so that they carry the
                            // summed values, or the plain new values when no stored row was found.
                            SQLiteParameter[] filters = {
                                                    new SQLiteParameter("@Renewtime", DbType.Date),
                                                    new SQLiteParameter("@DepartmentKeyID", DbType.Int32),

                                                    new SQLiteParameter("@TotalNumber", DbType.Int32),
                                                    new SQLiteParameter("@LeavePeoNum", DbType.Int32),
                                                    new SQLiteParameter("@AdjustmentNum", DbType.Int32),
                                                    new SQLiteParameter("@EmployPeoNum", DbType.Int32),
                                                    new SQLiteParameter("@OtherLefPeoNum", DbType.Int32),
                                                    new SQLiteParameter("@NotCalPeoNum", DbType.Int32),
                                                    new SQLiteParameter("@turneffect", DbType.String)
                                                };
                            filters[0].Value = data.date;
                            filters[1].Value = data.integrateddepart;
                            filters[2].Value = data.TotalNumber;
                            filters[3].Value = data.LeavePeoNum;
                            filters[4].Value = data.AdjustmentNum;
                            filters[5].Value = data.EmployPeoNum;
                            filters[6].Value = data.OtherLefPeoNum;
                            filters[7].Value = data.NotCalPeoNum;
                            filters[8].Value = GetTurnEffectResult(data.turneffect);
                            using (SQLiteCommand command = new SQLiteCommand(connection))
                            {
                                command.Transaction = transaction;
                                if (booIsInsert == true)
                                {
                                    command.CommandText = insertsqlsave.ToString();
                                }
                                else
                                {
                                    command.CommandText = updatesqlsave.ToString();
                                }
                                command.CommandType = CommandType.Text;
                                foreach (SQLiteParameter item in filters) command.Parameters.Add(item);
                                Int32 value = Convert.ToInt32(command.ExecuteNonQuery());
                                command.Parameters.Clear();
                                // An update that matches no row is also treated as a failure,
                                // which rolls back everything written in this run.
                                if (value == 0)
                                {
                                    transaction.Rollback();
                                    connection.Close();
                                    result = false;
                                    return result;
                                }
                            }
                        }
                    }
                    // The commit comes only after every row has been written, and the flag is
                    // advanced only after the commit succeeds.
                    transaction.Commit();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception while writing ends the run with false, and the flag stays
                // unchanged. Work done before the commit is not kept, because the transaction was
                // never committed.
                MyDeBug.debug(String.Format("【历史数据库】> SyncIntegratedDepartmentData > 转移部门计算主程序,整合主程序出错{0}", ex.ToString()));
                result = false;
                return result;
            }
            finally
            {
                GC.Collect();
            }
            // The flag is set to the newest history time found in the month. If the month had no
            // rows, this is DateTime.MinValue, which the next run reads as no flag.
            FlagData.UpdateFlags(dtMonth, "IntegratedDepartment", dtMax);
            result = true;
            return result;
        }

    }
}
