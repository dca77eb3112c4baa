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
            // With no stored history, loading starts at dtMonth itself, which may fall after the
            // first of the month.
            DateTime dtSearchStart = dtMonth;
            DateTime dtHisData = DateTime.MinValue;
            // Get returns the last date already merged for this month; a value at or below
            // DateTime.MinValue counts as no history.
            object objHisData = Get(dtMonth, ReportType.FluxDomain, TimeType.Date);
            if (objHisData != null && (DateTime)objHisData > DateTime.MinValue)//在原有的历史数据基础上增加
            {
                dtSearchStart = (DateTime)objHisData;
                dtHisData = (DateTime)objHisData;
            }
            // The month window is half-open, [first day 00:00, first day of next month 00:00), and
            // the same bounds are used by the count query and the worker loop.
            DateTime dtMonthMin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtMonthMax = dtMonthMin.AddMonths(1);
            DateTime dtSearchmax = DateTime.MinValue;
            // The inner group by reduces the rows to one per (SecondDomain, day), so rowcount
            // counts domain-days rather than raw rows, and maxtime is the latest day stored in the
            // month.
            string strHisSearchMax = "select count(b.SecondDomain) as rowcount,max(b.ConvenientRealTime) as maxtime from(select SecondDomain,ConvenientRealTime from DomainVisitorsDay where ConvenientRealTime >= @ConvenientRealTime and ConvenientRealTime < @ConvenientRealTime2 group by SecondDomain,ConvenientRealTime) b";
            SQLiteParameter[] HisSearchMaxParms = new SQLiteParameter[] { 
                new SQLiteParameter("@ConvenientRealTime",DbType.Date),
                new SQLiteParameter("@ConvenientRealTime2",DbType.Date)
            };
            SQLiteHelper.SetParm(HisSearchMaxParms[0], dtMonthMin);
            SQLiteHelper.SetParm(HisSearchMaxParms[1], dtMonthMax);
            try
            {
                using (SQLiteConnection connHis = new SQLiteConnection(PublicClass.GetFileConnString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    SQLiteHelper.Open(connHis);
                    if (worker.CancellationPending)
                    {
                        SQLiteHelper.Close(connHis);
                        return false;
                    }
                    using (SQLiteCommand cmdHis = new SQLiteCommand(connHis))
                    {
                        SQLiteHelper.SetCommand(cmdHis, "PRAGMA encoding = 'UTF-8'");
                        SQLiteHelper.ExecuteNonQuery(cmdHis);
                        SQLiteHelper.SetCommand(cmdHis, strHisSearchMax);
                        SQLiteHelper.SetCommandType(cmdHis, CommandType.Text);
                        foreach(SQLiteParameter parm in HisSearchMaxParms)
                        {
                            SQLiteHelper.ParameterAdd(cmdHis, parm);
                        }
                        using (SQLiteDataReader reader = (SQLiteDataReader)SQLiteHelper.ExecuteReader(cmdHis))
                        {
                            bool bRead = reader.Read();
                            if (bRead)
                            {
                                // maxtime is NULL when the month has no rows, so dtSearchmax stays
                                // DateTime.MinValue and never matches a real start date.
                                if (reader["maxtime"] != null && reader["maxtime"].ToString().Length > 0)
                                {
                                    dtSearchmax = PublicClass.ConvertLongDateTime(reader["maxtime"].ToString());
                                }
                            }
                            reader.Close();
                        }
                    }
                    // If the latest stored day equals the point where loading would start, there
                    // is nothing new and the load is skipped. This path returns true without
                    // calling SetRecordDT.
                    if (dtSearchmax == dtSearchStart)
                    {
                        SQLiteHelper.Close(connHis);
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        SQLiteHelper.Close(connHis);
                        return false;
                    }
                    SQLiteHelper.Close(connHis);
                }
            }
            catch (Exception ex)
            {
                PublicClass.WriteLogFile("GetDoMainData()" + ex.ToString());
                return false;
            }

            // Each worker's range runs from its start to the end of the day ndays later, so it
            // covers up to ndays + 1 calendar days. For example, a start of Mar 1 00:00 gives Mar
            // 11 00:00, then Mar 12 00:00, so the range ends at Mar 11 23:59:59 and the next one
            // starts at Mar 12 00:00.
            int ndays = 10;
            // The list is replaced before any worker starts, so rows from a previous call are
            // never merged again.
            m_listDomainVisitorsDay = new List<DomainVisitorsDay>();
            List<EventWaitHandle> listHandle = new List<EventWaitHandle>();
            while (dtSearchStart < dtMonthMax)
            {
                DateTime dtDay = dtSearchStart.AddDays(ndays);
                // Truncating to midnight aligns every range after the first one on day boundaries,
                // even when the first start carries a time of day.
                dtDay = new DateTime(dtDay.Year, dtDay.Month, dtDay.Day, 0, 0, 0);
                dtDay = dtDay.AddDays(1);
                DateTime dtEnd = dtDay.AddSeconds(-1);
                // The last range is clamped to midnight of the next month, which is then start +
                // 1s past dtMonthMax and ends the loop.
                if (dtEnd > dtMonthMax)
                {
                    dtEnd = dtMonthMax;
                }
                // There is one handle per worker, and the thread is expected to set it when it
                // finishes. WaitAll blocks forever on any handle that is never set.
                ManualResetEvent handle = new ManualResetEvent(false);
                listHandle.Add(handle);
                //从重定向的历史文件中加载数据
                new Thread(ThreadGetDomainDataDay).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtSearchStart, dtEnd, worker, handle));
                dtSearchStart = dtEnd.AddSeconds(1);
            }
            // WaitHandle.WaitAll accepts at most 64 handles. A single month splits into only a few
            // ranges, so this limit is not reached.
            WaitHandle.WaitAll(listHandle.ToArray());
            // Cancellation is checked only after every worker has finished, so no thread is still
            // running when this method returns.
            if (worker.CancellationPending)
            {
                return false;
            }

            //写入数据到临时历史文件
            try
            {
                try
                {
                    PublicClass.CreateDirectory();
                    string strcon = PublicClass.GetSQLiteConnString();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbInsert = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbUpdate = new System.Text.StringBuilder();
                    // IFNULL on both sides lets a NULL SecondDomain match a stored NULL or empty
                    // domain, because plain '=' never matches NULL.
                    sb.AppendLine("select TrafficUp,TrafficDown,ClientNum,Visitors,cid,IP from DomainVisitorsDay where ConvenientRealTime = @ConvenientRealTime and IFNULL(SecondDomain,'') = IFNULL(@SecondDomain,'')");
                    sbInsert.AppendLine("insert into DomainVisitorsDay (ConvenientRealTime,SecondDomain, TrafficUp, TrafficDown, IP, cid, ClientNum,Visitors) values(@ConvenientRealTime,@SecondDomain, @TrafficUp,@TrafficDown, @IP, @cid,@ClientNum,@Visitors)");
                    sbUpdate.AppendLine("update DomainVisitorsDay set TrafficUp = @TrafficUp, TrafficDown = @TrafficDown, IP = @IP, cid = @cid, ClientNum = @ClientNum, Visitors = @Visitors where ConvenientRealTime = @ConvenientRealTime and IFNULL(SecondDomain,'') = IFNULL(@SecondDomain,'')");
                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetFileConnString(strcon)))
                    {
                        SQLiteHelper.Open(conn);
                        SQLiteTransaction tran;
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // synchronous=off speeds up the bulk write, but an OS crash or power
                            // loss during the commit can leave the file inconsistent.
                            SQLiteHelper.SetCommand(cmd, "PRAGMA synchronous=off");
                            SQLiteHelper.ExecuteNonQuery(cmd);
                        }
                        // All rows go through one transaction, so any failed row or cancellation
                        // rolls back the whole month's merge.
                        tran = (SQLiteTransaction)SQLiteHelper.BeginTransaction(conn);
                        foreach (DomainVisitorsDay domainVisitor in m_listDomainVisitorsDay)
                        {
                            bool bIsvalid=true;
                            if (worker.CancellationPending)
                            {
                                SQLiteHelper.RollBack(tran);
                                SQLiteHelper.Close(conn);
                                return false;
                            }
                            // Days more than one day after the stored history cannot exist in the
                            // table yet and are inserted directly. For example, with history at
                            // Mar 10, rows from Mar 12 on are inserted, while rows for Mar 10 and
                            // Mar 11 are looked up and merged.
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
                                SQLiteHelper.SetParm(parms[0], domainVisitor.DateTime);
                                SQLiteHelper.SetParm(parms[1], domainVisitor.SecondDomain);
                                SQLiteHelper.SetParm(parms[2], domainVisitor.TrafficUp);
                                SQLiteHelper.SetParm(parms[3], domainVisitor.TrafficDown);
                                // Ids are de-duplicated and joined with '|'. The merge below
                                // splits on the same character, so the separator must stay in
                                // step.
                                SQLiteHelper.SetParm(parms[4], PublicClass.ListJoin(domainVisitor.listIP.Distinct().ToList(), "|"));
                                SQLiteHelper.SetParm(parms[5], PublicClass.ListJoin(domainVisitor.listCid.Distinct().ToList(), "|"));
                                SQLiteHelper.SetParm(parms[6], domainVisitor.ClientNum);
                                SQLiteHelper.SetParm(parms[7], domainVisitor.Visitors);

                                using (SQLiteCommand cmdHis = new SQLiteCommand(conn))
                                {
                                    SQLiteHelper.Transaction(cmdHis, tran);
                                    SQLiteHelper.SetCommand(cmdHis, sbInsert.ToString());
                                    SQLiteHelper.SetCommandType(cmdHis, CommandType.Text);
                                    foreach (SQLiteParameter parm in parms)
                                    {
                                        SQLiteHelper.ParameterAdd(cmdHis, parm);
                                    }
                                    int nNum = SQLiteHelper.ExecuteNonQuery(cmdHis);
                                    SQLiteHelper.ParameterClear(cmdHis);
                                    // An insert that affects no row is treated as a failure and
                                    // abandons the whole transaction.
                                    if (nNum == 0)
                                    {
                                        SQLiteHelper.RollBack(tran);
                                        SQLiteHelper.Close(conn);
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
                                SQLiteHelper.SetParm(parm_search[0], domainVisitor.DateTime);
                                SQLiteHelper.SetParm(parm_search[1], domainVisitor.SecondDomain);
                                using (SQLiteCommand cmdHis1 = new SQLiteCommand(conn))
                                {
                                    SQLiteHelper.Transaction(cmdHis1, tran);

                                    SQLiteHelper.SetCommand(cmdHis1, sb.ToString());
                                    SQLiteHelper.SetCommandType(cmdHis1, CommandType.Text);
                                    foreach (SQLiteParameter parm in parm_search)
                                    {
                                        SQLiteHelper.ParameterAdd(cmdHis1, parm);
                                    }
                                    using (SQLiteDataReader reader = (SQLiteDataReader)SQLiteHelper.ExecuteReader(cmdHis1))
                                    {
                                        bool bRead = reader.Read();
                                        // An existing row for this day and domain is folded into
                                        // the in-memory object, and the row is then updated
                                        // instead of inserted.
                                        if (bRead)
                                        {
                                            bIsvalid = false;
                                            string strCid = null;
                                            string strIP = null; 
                                            int nTrafficUp = 0;
                                            int nTrafficDown = 0;
                                            int nClientNum = 0;
                                            int nVisitors = 0;

                                            // TryParse leaves 0 for NULL or non-numeric stored
                                            // values, so a bad cell adds nothing rather than
                                            // throwing.
                                            int.TryParse(reader["TrafficUp"].ToString(), out nTrafficUp);
                                            int.TryParse(reader["TrafficDown"].ToString(), out nTrafficDown);
                                            int.TryParse(reader["ClientNum"].ToString(), out nClientNum);
                                            int.TryParse(reader["Visitors"].ToString(), out nVisitors);
                                            strCid = reader["cid"].ToString();
                                            strIP = reader["IP"].ToString();
                                            if (strCid != null && strCid.Trim().Length > 0)
                                            {
                                                // RemoveEmptyEntries drops the blanks left by
                                                // leading, trailing or doubled separators.
                                                // Duplicates are removed only later, by Distinct,
                                                // when the list is joined.
                                                domainVisitor.listCid.AddRange(strCid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                            }
                                            if (strIP != null && strIP.Trim().Length > 0)
                                            {
                                                domainVisitor.listIP.AddRange(strIP.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                            }
                                            // Counts are added to the stored values, so merging
                                            // the same day twice doubles ClientNum and Visitors as
                                            // well as the traffic. The sums are int and can
                                            // overflow on large totals.
                                            domainVisitor.TrafficUp += nTrafficUp;
                                            domainVisitor.TrafficDown += nTrafficDown;
                                            domainVisitor.ClientNum += nClientNum;
                                            domainVisitor.Visitors += nVisitors;
                                        }
                                        reader.Close();
                                    }
                                }
                                // bIsvalid remains true only when no stored row was found, and in
                                // that case a fresh row is inserted.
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
                                    SQLiteHelper.SetParm(parms[0], domainVisitor.DateTime);
                                    SQLiteHelper.SetParm(parms[1], domainVisitor.SecondDomain);
                                    SQLiteHelper.SetParm(parms[2], domainVisitor.TrafficUp);
                                    SQLiteHelper.SetParm(parms[3], domainVisitor.TrafficDown);
                                    SQLiteHelper.SetParm(parms[4], PublicClass.ListJoin(domainVisitor.listIP.Distinct().ToList(), "|"));
                                    SQLiteHelper.SetParm(parms[5], PublicClass.ListJoin(domainVisitor.listCid.Distinct().ToList(), "|"));
                                    SQLiteHelper.SetParm(parms[6], domainVisitor.ClientNum);
                                    SQLiteHelper.SetParm(parms[7], domainVisitor.Visitors);
                                    using (SQLiteCommand cmdHis = new SQLiteCommand(conn))
                                    {
                                        SQLiteHelper.Transaction(cmdHis, tran);
                                        SQLiteHelper.SetCommand(cmdHis, sbInsert.ToString());
                                        SQLiteHelper.SetCommandType(cmdHis, CommandType.Text);
                                        foreach (SQLiteParameter parm in parms)
                                        {
                                            SQLiteHelper.ParameterAdd(cmdHis, parm);
                                        }
                                        int nNum = SQLiteHelper.ExecuteNonQuery(cmdHis);
                                        SQLiteHelper.ParameterClear(cmdHis);
                                        if (nNum == 0)
                                        {
                                            SQLiteHelper.RollBack(tran);
                                            SQLiteHelper.Close(conn);
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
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
                                    SQLiteHelper.SetParm(parmstmp[0], domainVisitor.DateTime);
                                    SQLiteHelper.SetParm(parmstmp[1], domainVisitor.SecondDomain);
                                    SQLiteHelper.SetParm(parmstmp[2], domainVisitor.TrafficUp);
                                    SQLiteHelper.SetParm(parmstmp[3], domainVisitor.TrafficDown);
                                    SQLiteHelper.SetParm(parmstmp[4], PublicClass.ListJoin(domainVisitor.listIP.Distinct().ToList(), "|"));
                                    SQLiteHelper.SetParm(parmstmp[5], PublicClass.ListJoin(domainVisitor.listCid.Distinct().ToList(), "|"));
                                    SQLiteHelper.SetParm(parmstmp[6], domainVisitor.ClientNum);
                                    SQLiteHelper.SetParm(parmstmp[7], domainVisitor.Visitors);
                                    using (SQLiteCommand cmdHis2 = new SQLiteCommand(conn))
                                    {
                                        SQLiteHelper.Transaction(cmdHis2, tran);
                                        SQLiteHelper.SetCommand(cmdHis2, sbUpdate.ToString());
                                        SQLiteHelper.SetCommandType(cmdHis2, CommandType.Text);
                                        foreach (SQLiteParameter parm in parmstmp)
                                        {
                                            SQLiteHelper.ParameterAdd(cmdHis2, parm);
                                        }
                                        int nNum = SQLiteHelper.ExecuteNonQuery(cmdHis2);
                                        SQLiteHelper.ParameterClear(cmdHis2);
                                        // An update that matches no row aborts everything, because
                                        // the row found moments earlier in the same transaction
                                        // should still exist.
                                        if (nNum == 0)
                                        {
                                            SQLiteHelper.RollBack(tran);
                                            SQLiteHelper.Close(conn);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        // The commit happens only after every row has succeeded, and the
                        // connection closes right after it.
                        SQLiteHelper.Commit(tran);
                        SQLiteHelper.Close(conn);
                    }
                }
                catch (Exception ex)
                {
                    PublicClass.WriteLogFile("SaveDomainVisitors()" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                // The finally block runs on every exit from the write phase, including the early
                // returns and the logged exceptions.
                GC.Collect();
            }
            // This is reached only after a successful commit. It records the month's maximum day
            // as read before this load, not the latest day just written.
            SetRecordDT(dtMonth, "DomainVisitorsMax", dtSearchmax);
            return true;
        }
    }
}
