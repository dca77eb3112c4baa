/*
 * Brings one month of per-domain traffic figures up to date in a local cache database.
 * SyncDomainVisitorsData first asks the history database for the newest record time in the month,
 * and it stops early when that time equals the point an earlier run reached. Otherwise it splits
 * the remaining span into chunks of about ten days. Each chunk goes to a ThreadGetDomainDataDay
 * thread with its own wait handle, and the method blocks until every handle is set. It then writes
 * each DomainVisitorsDay in m_listDomainVisitorsDay to the cache file in one transaction, merging
 * with existing rows near the old point, and records the history maximum through
 * FlagData.UpdateFlags. Each phase checks the BackgroundWorker for cancellation and returns false
 * on cancellation or on error.
 */
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{

    public partial class FluxData
    {
        /// <summary>
        /// 获取域名对应的上行和下行数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncDomainVisitorsData(DateTime dtMonth,BackgroundWorker worker)
        {
            // dtSearchStart is the first moment still to load. It defaults to dtMonth itself, so a
            // dtMonth in the middle of the month skips the earlier days when no flag exists.
            DateTime dtSearchStart = dtMonth;
            DateTime dtHisData = DateTime.MinValue;
            // The flag holds the point an earlier run reached for this month. dtHisData keeps a
            // copy because the chunk loop below moves dtSearchStart forward, while the write phase
            // still needs the original point.
            object objHisData = FlagData.GetFlag(dtMonth, ReportType.FluxDomain, TimeType.Date);
            if (objHisData != null && (DateTime)objHisData > DateTime.MinValue)//在原有的历史数据基础上增加
            {
                dtSearchStart = (DateTime)objHisData;
                dtHisData = (DateTime)objHisData;
            }
            // For any day in a month, dtMonthMin is midnight on the 1st and dtMonthMax is midnight
            // on the 1st of the next month. The query uses >= and <, so the next month is
            // excluded.
            DateTime dtMonthMin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtMonthMax = dtMonthMin.AddMonths(1);
            // This stays DateTime.MinValue when the month has no history rows, and that is the
            // value written to the flag at the end.
            DateTime dtSearchmax = DateTime.MinValue;
            // The inner query groups by domain and time, so the outer max works over distinct
            // pairs. Only maxtime is read below.
            string strHisSearchMax = "select count(b.SecondDomain) as rowcount,max(b.ConvenientRealTime) as maxtime from(select SecondDomain,ConvenientRealTime from DomainVisitorsDay where ConvenientRealTime >= @ConvenientRealTime and ConvenientRealTime < @ConvenientRealTime2 group by SecondDomain,ConvenientRealTime) b";
            SQLiteParameter[] HisSearchMaxParms = new SQLiteParameter[] { 
                new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                new SQLiteParameter("@ConvenientRealTime2",DbType.Date)
            };
            HisSearchMaxParms[0].Value = dtMonthMin;
            HisSearchMaxParms[1].Value = dtMonthMax;
            try
            {
                // This connection serves only the freshness check. It opens the history file with
                // its password and is closed before any worker thread starts.
                using (SQLiteConnection connHis = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connHis.Open();
                    // Cancellation is polled between steps. Returning false here leaves both the
                    // cache and the flag untouched.
                    if (worker.CancellationPending)
                    {
                        connHis.Close();
                        return false;
                    }
                    using (SQLiteCommand cmdHis = new SQLiteCommand(connHis))
                    {
                        cmdHis.CommandText = "PRAGMA encoding = 'UTF-8'";
                        cmdHis.ExecuteNonQuery();
                        cmdHis.CommandText = strHisSearchMax;
                        cmdHis.CommandType = CommandType.Text;
                        foreach(SQLiteParameter parm in HisSearchMaxParms)
                        {
                            cmdHis.Parameters.Add(parm);
                        }
                        using (SQLiteDataReader reader = (SQLiteDataReader)cmdHis.ExecuteReader())
                        {
                            bool bRead = reader.Read();
                            if (bRead)
                            {
                                if (reader["maxtime"] != null && reader["maxtime"].ToString().Length > 0)
                                {
                                    // maxtime comes back as an integer tick count, so it is
                                    // rebuilt with the DateTime(long ticks) constructor. A NULL
                                    // max, which happens when there are no rows, gives an empty
                                    // string and leaves dtSearchmax at MinValue.
                                    dtSearchmax = new DateTime(Convert.ToInt64(reader["maxtime"].ToString()));
                                }
                            }
                            reader.Close();
                        }
                    }
                    // Equal values mean the newest history record is exactly where the last run
                    // stopped. Nothing is new, so the call counts as a success and the cache is
                    // not touched.
                    if (dtSearchmax == dtSearchStart)
                    {
                        connHis.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        connHis.Close();
                        return false;
                    }
                    connHis.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening or reading the history file ends the sync with false.
                MyDeBug.debug("GetDoMainData()" + ex.ToString());
                return false;
            }

            // Each chunk runs from dtSearchStart to 23:59:59 on the day ndays later. Starting at
            // 00:00 on the 1st gives an end of 23:59:59 on the 11th. The next chunk starts at
            // 00:00 on the 12th and ends on the 22nd. The third would end on the 2nd of the next
            // month, so it is clamped to dtMonthMax, and a 31-day month uses three threads.
            int ndays = 10;
            // The list is replaced before any thread starts. The write phase reads whatever the
            // list holds once every handle has been set.
            m_listDomainVisitorsDay = new List<DomainVisitorsDay>();
            List<EventWaitHandle> listHandle = new List<EventWaitHandle>();
            while (dtSearchStart < dtMonthMax)
            {
                DateTime dtDay = dtSearchStart.AddDays(ndays);
                dtDay = new DateTime(dtDay.Year, dtDay.Month, dtDay.Day, 0, 0, 0);
                dtDay = dtDay.AddDays(1);
                DateTime dtEnd = dtDay.AddSeconds(-1);
                // Only the last chunk can pass the month end, and clamping stops it at dtMonthMax.
                if (dtEnd > dtMonthMax)
                {
                    dtEnd = dtMonthMax;
                }
                // There is one ManualResetEvent per chunk, created unsignalled and passed to the
                // thread in the tuple. The WaitAll below returns only after each handle has been
                // set, so a thread that never sets its handle blocks this method.
                ManualResetEvent handle = new ManualResetEvent(false);
                listHandle.Add(handle);
                //从重定向的历史文件中加载数据
                new Thread(ThreadGetDomainDataDay).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtSearchStart, dtEnd, worker, handle));
                // The next chunk starts one second after this one ends, so chunks don't overlap.
                // After the clamped last chunk this value passes dtMonthMax and ends the loop.
                dtSearchStart = dtEnd.AddSeconds(1);
            }
            // WaitAll on more than one handle is not supported on an STA thread, so this method
            // must run on an MTA thread such as a thread-pool thread.
            WaitHandle.WaitAll(listHandle.ToArray());
            // Cancellation is checked only after all threads finish, so a cancelled run writes
            // nothing to the cache.
            if (worker.CancellationPending)
            {
                return false;
            }

            //写入数据到临时历史文件
            try
            {
                try
                {
                    // The cache file's folder is created first, so opening the connection can
                    // create the database file if it does not exist.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(PublicClass.GetCacheFile()));
                    string strcon = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbInsert = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbUpdate = new System.Text.StringBuilder();
                    // The lookup and the update match rows on day and domain. IFNULL turns a NULL
                    // domain into an empty string on both sides, so a record without a
                    // SecondDomain still finds its row.
                    sb.AppendLine("select TrafficUp,TrafficDown,ClientNum,Visitors,cid,IP from DomainVisitorsDay where ConvenientRealTime = @ConvenientRealTime and IFNULL(SecondDomain,'') = IFNULL(@SecondDomain,'')");
                    sbInsert.AppendLine("insert into DomainVisitorsDay (ConvenientRealTime,SecondDomain, TrafficUp, TrafficDown, IP, cid, ClientNum,Visitors) values(@ConvenientRealTime,@SecondDomain, @TrafficUp,@TrafficDown, @IP, @cid,@ClientNum,@Visitors)");
                    sbUpdate.AppendLine("update DomainVisitorsDay set TrafficUp = @TrafficUp, TrafficDown = @TrafficDown, IP = @IP, cid = @cid, ClientNum = @ClientNum, Visitors = @Visitors where ConvenientRealTime = @ConvenientRealTime and IFNULL(SecondDomain,'') = IFNULL(@SecondDomain,'')");
                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strcon)))
                    {
                        conn.Open();
                        SQLiteTransaction tran;
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // Turning off synchronous writes speeds up the many statements below,
                            // at the cost of durability if the process or machine stops during a
                            // write.
                            cmd.CommandText = "PRAGMA synchronous=off";
                            cmd.ExecuteNonQuery();
                        }
                        // All inserts and updates share one transaction. Any failure, exception or
                        // cancellation leaves the batch uncommitted, so the cache keeps its
                        // earlier contents.
                        tran = (SQLiteTransaction)conn.BeginTransaction();
                        foreach (DomainVisitorsDay domainVisitor in m_listDomainVisitorsDay)
                        {
                            // bIsvalid stays true unless the lookup finds an existing row, and it
                            // then decides between an insert and an update.
                            bool bIsvalid=true;
                            if (worker.CancellationPending)
                            {
                                tran.Rollback();
                                conn.Close();
                                return false;
                            }
                            // With no earlier point, or for a record more than one day past it,
                            // the record is inserted directly. Records within one day of the point
                            // go through the lookup-and-merge path. For example, with the point at
                            // 12:00 on the 5th, a record dated 00:00 on the 6th is merged, because
                            // the 6th at 12:00 is not earlier than it, while a record on the 7th
                            // is inserted.
                            if (dtHisData == DateTime.MinValue || dtHisData.AddDays(1) < domainVisitor.DateTime)
                            {
                                SQLiteParameter[] parms = new SQLiteParameter[] { 
                        new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                        new SQLiteParameter("@SecondDomain",DbType.String),
                        new SQLiteParameter("@TrafficUp",DbType.Int32),
                        new SQLiteParameter("@TrafficDown",DbType.Int32),
                        new SQLiteParameter("@IP",DbType.String),
                        new SQLiteParameter("cid",DbType.String),
                        new SQLiteParameter("@ClientNum",DbType.Int32),
                        new SQLiteParameter("@Visitors",DbType.Int32)
                        };
                                parms[0].Value = domainVisitor.DateTime;
                                parms[1].Value = domainVisitor.SecondDomain;
                                parms[2].Value = domainVisitor.TrafficUp;
                                parms[3].Value = domainVisitor.TrafficDown;
                                // The IP and cid lists are each stored as one pipe-separated
                                // string with duplicates removed.
                                parms[4].Value = string.Join("|", domainVisitor.listIP.Distinct().ToList());
                                parms[5].Value = string.Join("|", domainVisitor.listCid.Distinct().ToList());
                                parms[6].Value = domainVisitor.ClientNum;
                                parms[7].Value = domainVisitor.Visitors;

                                using (SQLiteCommand cmdHis = new SQLiteCommand(conn))
                                {
                                    cmdHis.Transaction = tran;
                                    cmdHis.CommandText = sbInsert.ToString();
                                    cmdHis.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter parm in parms)
                                    {
                                        cmdHis.Parameters.Add(parm);
                                    }
                                    // An insert that affects no row rolls back and aborts the
                                    // whole batch.
                                    int nNum = cmdHis.ExecuteNonQuery();
                                    cmdHis.Parameters.Clear();
                                    if (nNum == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                SQLiteParameter[] parm_search = new SQLiteParameter[] { 
                        new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                        new SQLiteParameter("@SecondDomain",DbType.String)
                    };
                                parm_search[0].Value = domainVisitor.DateTime;
                                parm_search[1].Value = domainVisitor.SecondDomain;
                                using (SQLiteCommand cmdHis1 = new SQLiteCommand(conn))
                                {
                                    cmdHis1.Transaction = tran;

                                    cmdHis1.CommandText = sb.ToString();
                                    cmdHis1.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter parm in parm_search)
                                    {
                                        cmdHis1.Parameters.Add(parm);
                                    }
                                    // This looks up the row already in the cache for this day and
                                    // domain.
                                    using (SQLiteDataReader reader = (SQLiteDataReader)cmdHis1.ExecuteReader())
                                    {
                                        bool bRead = reader.Read();
                                        if (bRead)
                                        {
                                            bIsvalid = false;
                                            string strCid = null;
                                            string strIP = null; 
                                            int nTrafficUp = 0;
                                            int nTrafficDown = 0;
                                            int nClientNum = 0;
                                            int nVisitors = 0;

                                            // TryParse leaves 0 when a column is NULL, because
                                            // ToString gives an empty string, or when it is not an
                                            // integer. Such columns add nothing to the totals.
                                            int.TryParse(reader["TrafficUp"].ToString(), out nTrafficUp);
                                            int.TryParse(reader["TrafficDown"].ToString(), out nTrafficDown);
                                            int.TryParse(reader["ClientNum"].ToString(), out nClientNum);
                                            int.TryParse(reader["Visitors"].ToString(), out nVisitors);
                                            strCid = reader["cid"].ToString();
                                            strIP = reader["IP"].ToString();
                                            if (strCid != null && strCid.Trim().Length > 0)
                                            {
                                                // Stored lists are split back on '|' and appended,
                                                // and duplicates go away when the list is joined
                                                // again. For example, stored IP "a|b" and the new
                                                // list b,c become b,c,a,b and are saved as "b|c|a".
                                                domainVisitor.listCid.AddRange(strCid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                            }
                                            if (strIP != null && strIP.Trim().Length > 0)
                                            {
                                                domainVisitor.listIP.AddRange(strIP.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                            }
                                            // Counts are summed, so the updated row holds the old
                                            // total plus this run's figures.
                                            domainVisitor.TrafficUp += nTrafficUp;
                                            domainVisitor.TrafficDown += nTrafficDown;
                                            domainVisitor.ClientNum += nClientNum;
                                            domainVisitor.Visitors += nVisitors;
                                        }
                                        reader.Close();
                                    }
                                }
                                // No existing row was found, so the record is inserted exactly as
                                // on the direct path.
                                if (bIsvalid)
                                {
                                    SQLiteParameter[] parms = new SQLiteParameter[] { 
                        new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                        new SQLiteParameter("@SecondDomain",DbType.String),
                        new SQLiteParameter("@TrafficUp",DbType.Int32),
                        new SQLiteParameter("@TrafficDown",DbType.Int32),
                        new SQLiteParameter("@IP",DbType.String),
                        new SQLiteParameter("cid",DbType.String),
                        new SQLiteParameter("@ClientNum",DbType.Int32),
                        new SQLiteParameter("@Visitors",DbType.Int32)
                        };
                                    parms[0].Value = domainVisitor.DateTime;
                                    parms[1].Value = domainVisitor.SecondDomain;
                                    parms[2].Value = domainVisitor.TrafficUp;
                                    parms[3].Value = domainVisitor.TrafficDown;
                                    parms[4].Value = string.Join("|", domainVisitor.listIP.Distinct().ToList());
                                    parms[5].Value = string.Join("|", domainVisitor.listCid.Distinct().ToList());
                                    parms[6].Value = domainVisitor.ClientNum;
                                    parms[7].Value = domainVisitor.Visitors;
                                    using (SQLiteCommand cmdHis = new SQLiteCommand(conn))
                                    {
                                        cmdHis.Transaction = tran;
                                        cmdHis.CommandText = sbInsert.ToString();
                                        cmdHis.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter parm in parms)
                                        {
                                            cmdHis.Parameters.Add(parm);
                                        }
                                        int nNum = cmdHis.ExecuteNonQuery();
                                        cmdHis.Parameters.Clear();
                                        if (nNum == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // The merged totals and lists overwrite the matched row.
                                    SQLiteParameter[] parmstmp = new SQLiteParameter[] { 
                                new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                                new SQLiteParameter("@SecondDomain",DbType.String),
                                new SQLiteParameter("@TrafficUp",DbType.Int32),
                                new SQLiteParameter("@TrafficDown",DbType.Int32),
                                new SQLiteParameter("@IP",DbType.String),
                                new SQLiteParameter("cid",DbType.String),
                                new SQLiteParameter("@ClientNum",DbType.Int32),
                                new SQLiteParameter("@Visitors",DbType.Int32)
                                };
                                    parmstmp[0].Value = domainVisitor.DateTime;
                                    parmstmp[1].Value = domainVisitor.SecondDomain;
                                    parmstmp[2].Value = domainVisitor.TrafficUp;
                                    parmstmp[3].Value = domainVisitor.TrafficDown;
                                    parmstmp[4].Value = string.Join("|", domainVisitor.listIP.Distinct().ToList());
                                    parmstmp[5].Value = string.Join("|", domainVisitor.listCid.Distinct().ToList());
                                    parmstmp[6].Value = domainVisitor.ClientNum;
                                    parmstmp[7].Value = domainVisitor.Visitors;
                                    using (SQLiteCommand cmdHis2 = new SQLiteCommand(conn))
                                    {
                                        cmdHis2.Transaction = tran;
                                        cmdHis2.CommandText = sbUpdate.ToString();
                                        cmdHis2.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter parm in parmstmp)
                                        {
                                            cmdHis2.Parameters.Add(parm);
                                        }
                                        int nNum = cmdHis2.ExecuteNonQuery();
                                        cmdHis2.Parameters.Clear();
                                        // An update that matches no row rolls back the whole
                                        // batch.
                                        if (nNum == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        // The commit happens only after every record has been written without
                        // error or cancellation.
                        tran.Commit();
                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Errors in the write phase return false and skip the flag update below.
                    MyDeBug.debug("SaveDomainVisitors()" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                // This runs on every exit from the write phase, including the early returns for
                // cancellation and failed statements.
                GC.Collect();
            }
            // The flag is updated only after a successful commit. It stores the newest history
            // time found in the first step, not the end of the last chunk.
            FlagData.UpdateFlags(dtMonth, "DomainVisitorsMax", dtSearchmax);
            return true;
        }
    }
}
