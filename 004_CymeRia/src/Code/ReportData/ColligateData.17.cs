/*
 * Builds per-day counts of task records from the history SQLite database over a time range, on a
 * thread that receives a tuple of start time, end time, BackgroundWorker and wait handle. The
 * range is walked in windows that end at the close of each day, and each window's rows are grouped
 * by the first ten characters of their start time and tallied into IntegratedAreaDay entries.
 * Results are gathered in a local list and then appended to the shared m_listIntegratedAreaDay
 * while holding the m_listIntegratedAreaDayLock mutex. The wait handle is set after success, after
 * a logged error, and on cancellation, and a cancelled run adds nothing to the shared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;
using System.Windows.Forms;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 根据区域方案查询数据
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// Thread entry point; obj must be the four-item tuple, or the cast throws before the try
        /// block, so the wait handle is not set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetIntegratedAreaDataDay(object obj)
        {
            Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle> item = (Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle>)obj;
            DateTime dtStart = item.Item1;
            DateTime dtEnd = item.Item2;
            BackgroundWorker worker = item.Item3;

            StringBuilder sb = new StringBuilder();
            // Rows with fstate equal to 5 are excluded, and the data-quality columns come from a
            // left join, so they may be empty for a task.
            sb.Append("SELECT t.fstartpointtime,t.fselfid,t.foperatecamera,t.fvehiclekind,t.fvehiclelight, t.fsectionid,t.fexcelparameters, t.fdirection,t.foperatedetail, n.fissectionoverspeed, n.fistravelinreverse, n.fisovertimeparking");
            sb.Append(" FROM T_BUSINESS_TASKMANAGER t LEFT JOIN T_BUSINESS_DATAQUALITY n on t.fselfid = n.fselfid WHERE t.fstartpointtime >= @fstartpointtime AND t.fstartpointtime <= @fendpointtime AND fstate != 5");

            List<IntegratedAreaDay> listIntegratedAreaDay = new List<IntegratedAreaDay>();
            try
            {
                // If opening or querying fails, the catch below logs it and execution still
                // reaches the merge and the Set call.
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connection.Open();

                    // Cancellation set before any query starts still signals the wait handle, so a
                    // waiting caller is released.
                    if (worker.CancellationPending)
                    {
                        connection.Close();
                        item.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        cmd.CommandText = "SELECT FAREAID, FAREANAME FROM T_BUSINESS_INTEGRATEDAREA";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sb.ToString();

                        // Each pass covers one window from dtStart to the end of that day, clamped
                        // to dtEnd.
                        while (dtStart <= dtEnd)
                        {
                            Dictionary<string, IntegratedAreaDay> turnoutcalculation = new Dictionary<string, IntegratedAreaDay>();

                            cmd.Parameters.Clear();
                            DateTime dtStartday = dtStart.AddDays(1);
                            // Midnight of the following day minus one second, so a start of 10:30
                            // gives a window ending at 23:59:59 the same day.
                            DateTime dtEndday = new DateTime(dtStartday.Year, dtStartday.Month, dtStartday.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtEndday > dtEnd) dtEndday = dtEnd;

                            // Parameters are rebuilt on each pass because the same command object
                            // is reused for every day.
                            SQLiteParameter[] param = new SQLiteParameter[]{ 
                                new SQLiteParameter("@fstartpointtime",DbType.Date),
                                new SQLiteParameter("@fendpointtime",DbType.Date)};
                            param[0].Value = dtStart;
                            param[1].Value = dtEndday;
                            foreach (var pm in param)
                                cmd.Parameters.Add(pm);
                            var sqlDataReader = (SQLiteDataReader)cmd.ExecuteReader();
                            try
                            {
                                while (sqlDataReader.Read())
                                {
                                    // Cancellation mid-read closes the reader and connection and
                                    // signals the handle without merging any rows read so far.
                                    if (worker.CancellationPending)
                                    {
                                        sqlDataReader.Close();
                                        connection.Close();
                                        item.Item4.Set();
                                        return;
                                    }

                                    // Every entry in a window gets the date of the window's last
                                    // day with the time cleared.
                                    DateTime dt = new DateTime(dtEndday.Year, dtEndday.Month, dtEndday.Day, 0, 0, 0);
                                    // The grouping key is the first ten characters of the start
                                    // time text, padded with spaces when shorter.
                                    string time = sqlDataReader["fstartpointtime"].ToString().PadRight(10).Substring(0, 10);
                                    //初始化每条业务的车次和次数
                                    IntegratedAreaDay d = new IntegratedAreaDay();
                                    d.date = dt;
                                    d.dateformar = time;
                                    // Columns are read under these local names as they stand:
                                    // foperatecamera feeds kk, foperatedetail feeds ii and
                                    // fdirection feeds isnowork.
                                    string fvehiclekind = sqlDataReader["foperatecamera"].ToString();

                                    string fisneed = sqlDataReader["fvehiclekind"].ToString();
                                    string fislight = sqlDataReader["foperatedetail"].ToString();
                                    string fisnowork = sqlDataReader["fdirection"].ToString();

                                    int kk = 0;
                                    int ii = 0;
                                    int isnowork = 0;
                                    // A value that does not parse leaves its counter input at 0.
                                    Int32.TryParse(fvehiclekind, out kk);
                                    Int32.TryParse(fislight, out ii);
                                    Int32.TryParse(fisnowork, out isnowork);

                                    // fvehiclekind is turned into a list of ids by GetSidKind, and
                                    // each id is counted in turneffect.
                                    System.Collections.Generic.List<int> SIDKINDarr = GetSidKind(fisneed);


                                    // The first row for a key creates the entry; later rows with
                                    // the same key increment it.
                                    if (turnoutcalculation.ContainsKey(time))
                                    {
                                        turnoutcalculation[time].accessnumber++;
                                        turnoutcalculation[time].accesscardnumber += (kk == 1) ? 0 : 1;
                                        // lightnumber adds the parsed fdirection value itself, not
                                        // a 0 or 1 flag.
                                        turnoutcalculation[time].lightnumber += isnowork;
                                        turnoutcalculation[time].integratednumbe += (ii == 1) ? 1 : 0;
                                        turnoutcalculation[time].IntegratedAreacardnumbe += (ii == 2) ? 1 : 0;
                                        // kk values 5, 6 and 7 each count one toward isnowork.
                                        turnoutcalculation[time].isnowork += (kk >= 5 && kk <= 7) ? 1 : 0;
                                        int fsectionid;

                                        // On later rows every id in the list adds one, including
                                        // ids repeated within the same list.
                                        foreach (var item1 in SIDKINDarr)
                                        {
                                            if (!turnoutcalculation[time].turneffect.ContainsKey(item1))
                                                turnoutcalculation[time].turneffect.Add(item1, 1);
                                            else
                                            {
                                                fsectionid = item1;

                                                turnoutcalculation[time].turneffect[fsectionid]++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        d.accessnumber = 1;
                                        d.accesscardnumber = (kk == 1) ? 0 : 1;
                                        d.lightnumber = isnowork;
                                        d.integratednumbe = (ii == 1) ? 1 : 0;
                                        d.IntegratedAreacardnumbe = (ii == 2) ? 1 : 0;
                                        d.isnowork = (kk >= 5 && kk <= 7) ? 1 : 0;
                                        d.turneffect = new Dictionary<int, int>();

                                        // On the first row an id repeated within the list is
                                        // recorded once with a count of 1.
                                        foreach (var item1 in SIDKINDarr)
                                        {
                                            if (!d.turneffect.ContainsKey(item1))
                                                d.turneffect.Add(item1, 1);
                                        }
                                        turnoutcalculation.Add(time, d);
                                    }
                                }
                                //关闭游标
                                sqlDataReader.Close();
                            }
                            finally
                            {
                                // The reader may already be closed here; closing it again keeps
                                // the finally path uniform when Read throws.
                                if (sqlDataReader != null)
                                    sqlDataReader.Close();
                            }

                            // The next window starts one second after this one ends, at the
                            // following midnight.
                            dtStart = dtEndday.AddSeconds(1);
                            listIntegratedAreaDay.AddRange(turnoutcalculation.Values.ToList());

                            // Pumps the message queue between days.
                            Application.DoEvents();
                        }
                    }

                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; entries built before the failure are still merged below.
                MyDeBug.debug("统计出错：" + ex.ToString());
            }

            try
            {
                // The mutex serialises appends from threads that share m_listIntegratedAreaDay.
                m_listIntegratedAreaDayLock.WaitOne();
                m_listIntegratedAreaDay.AddRange(listIntegratedAreaDay);
            }
            finally
            {
                m_listIntegratedAreaDayLock.ReleaseMutex();
            }

            // Signals the caller that this thread has finished and its results, if any, are in the
            // shared list.
            item.Item4.Set();
        }
    }
}
