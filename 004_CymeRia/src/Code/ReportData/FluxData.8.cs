/*
 * Counts, for each day in a requested range, the client IPs seen in the access log, running as a
 * worker thread. ThreadGetDomainDataDay unpacks a start time, end time, BackgroundWorker and wait
 * handle, then queries the SQLite history file one day at a time, reusing one command. The rows
 * for each day and IP are folded into one DomainVisitorsDay per day key. At the end the days are
 * appended to the shared static m_listDomainVisitorsDay. The wait handle is signalled before each
 * return so a caller blocked on it can continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Runtime.CompilerServices;
using System.Data;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 分析每天内网、外网流量
    /// </summary>
    public partial class FluxData
    {
        /// <summary>
        /// 分析每天域名独立访客
        /// </summary>
        /// <param name="obj">线程传递对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetDomainDataDay(Object obj)
        {
            //分析起始日期和截止日期
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> bwtObj = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            // dtStart doubles as the loop cursor and is moved forward one day per pass, while
            // dtEnd stays the fixed upper bound.
            DateTime dtStart = bwtObj.Item1;
            DateTime dtEnd = bwtObj.Item2;
            //界面线程传递的对象
            BackgroundWorker bw = bwtObj.Item3;

            // Three branches are combined with union: stylesheet requests and image requests
            // (image-format cgi, jpg, gif, png) both count into iRate_R, and only the image branch
            // keeps cCookie; the remaining cgi requests count into iRate_C.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT rDate,cIP,iRate_R,iRate_C,cCookie FROM ");
            sbSql.Append("(SELECT substr(cTime,0,10) rDate,cIP,count(*) iRate_R,0 iRate_C,'' cCookie FROM ");
            sbSql.Append("tLog_Info where cTime>=@dateTimeStart and cTime<=@dateTimeEnd and sUriStem like '%.css%' GROUP BY rDate,cIP ");
            sbSql.Append("union ");
            sbSql.Append("SELECT rDate,cIP,iRate_R,iRate_C,cCookie FROM ");
            sbSql.Append("(SELECT substr(cTime,0,10) rDate,cIP,count(*) iRate_R,0 iRate_C,cCookie FROM ");
            sbSql.Append("tLog_Info where cTime>=@dateTimeStart and cTime<=@dateTimeEnd and ((sUriStem like '%.cgi%' and sUriQuery like '%fmt=img%') or sUriStem like '%.jpg%' or sUriStem like '%.gif%' or sUriStem like '%.png%') GROUP BY rDate,cIP) ");
            sbSql.Append("union ");
            sbSql.Append("SELECT rDate,cIP,iRate_R,iRate_C,'' cCookie FROM ");
            sbSql.Append("(SELECT substr(cTime,0,10) rDate,cIP,0 iRate_R,count(*) iRate_C,'' cCookie FROM ");
            sbSql.Append("tLog_Info where cTime>=@dateTimeStart and cTime<=@dateTimeEnd and sUriStem like '%.cgi%' and sUriQuery not like '%fmt=img%' GROUP BY rDate,cIP)");
            // The outer grouping yields one row per day key and client IP, so each reader row
            // below stands for one IP on one day.
            sbSql.Append(") GROUP BY rDate,cIP");

            List<DomainVisitorsDay> listDomainVisitorsDay = new List<DomainVisitorsDay>();

            using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
            {
                try
                {
                    con.Open();
                    // A cancellation seen right after opening returns before any query runs; the
                    // handle is set first so the waiting thread is not left blocked.
                    if (bw.CancellationPending)
                    {
                        con.Close();
                        bwtObj.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmdDB = new SQLiteCommand(con))
                    {
                        cmdDB.CommandText = "PRAGMA page_size=4096";
                        cmdDB.ExecuteNonQuery();

                        cmdDB.CommandType = System.Data.CommandType.Text;
                        cmdDB.CommandText = sbSql.ToString();
                        while (dtStart <= dtEnd)
                        {
                            Dictionary<string, DomainVisitorsDay> dictDomainVisitorsDay = new Dictionary<string, DomainVisitorsDay>();

                            #region 线程方式参数设置

                            // Parameters are cleared each pass because the command is reused and
                            // would otherwise hold the previous day's bounds.
                            cmdDB.Parameters.Clear();

                            //获取当天结束时间
                            DateTime dtTemp = dtStart.AddDays(1);
                            // A start of 08:30 gives dtTemp 08:30 the next day, and dtDayEnd
                            // becomes 23:59:59 of the start day, unless dtEnd comes earlier.
                            DateTime dtDayEnd = (new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, 0, 0, 0)).AddSeconds(-1);
                            if (dtDayEnd > dtEnd)
                                dtDayEnd = dtEnd;

                            SQLiteParameter[] paraArry = new SQLiteParameter[]{
                                new SQLiteParameter("dateTimeStart", System.Data.DbType.Date),
                                new SQLiteParameter("dateTimeEnd", System.Data.DbType.Date)
                            };

                            // Each query covers only the slice from the cursor to the end of its
                            // day.
                            paraArry[0].Value = dtStart;
                            paraArry[1].Value = dtDayEnd;

                            foreach (SQLiteParameter para in paraArry)
                                cmdDB.Parameters.Add(para);

                            #endregion

                            using (SQLiteDataReader dr = (SQLiteDataReader)cmdDB.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    //如果线程中止
                                    if (bw.CancellationPending)
                                    {
                                        // The reader and connection are closed before signalling,
                                        // and this day's rows, like the earlier days', are dropped
                                        // without reaching the shared list.
                                        dr.Close();
                                        con.Close();
                                        bwtObj.Item4.Set();
                                        return;
                                    }

                                    // dtDay is midnight of the day being read, stored as the date
                                    // value of each entry.
                                    DateTime dtDay = new DateTime(dtDayEnd.Year, dtDayEnd.Month, dtDayEnd.Day, 0, 0, 0);
                                    string rDate = dr["rDate"].ToString();
                                    string cIP = dr["cIP"].ToString();
                                    string sRate_R = dr["iRate_R"].ToString();
                                    string cCookie = dr["cCookie"].ToString();
                                    string sRate_C = dr["iRate_C"].ToString();

                                    // Empty or whitespace-only values become "" so every entry in
                                    // the per-day lists is a string.
                                    if (cCookie == null || cCookie.Trim().Length == 0)
                                        cCookie = "";
                                    if (cIP == null || cIP.Trim().Length == 0)
                                        cIP = "";

                                    int iRate_R = 0;
                                    int iRate_C = 0;
                                    // A failed parse leaves the count at 0, so a row with no
                                    // usable count adds nothing.
                                    int.TryParse(sRate_R, out iRate_R);
                                    int.TryParse(sRate_C, out iRate_C);

                                    // The first row for a day key creates its entry; later rows
                                    // with the same key add to it.
                                    if (!dictDomainVisitorsDay.ContainsKey(rDate))
                                    {
                                        DomainVisitorsDay vDay = new DomainVisitorsDay();
                                        vDay.dRate_C = dtDay;
                                        vDay.dRate = rDate;
                                        vDay.VisitCount = 1;

                                        vDay.listCid = new List<string>();
                                        vDay.listCid.Add(cCookie);

                                        vDay.listIP = new List<string>();
                                        vDay.listIP.Add(cIP);

                                        vDay.ReqCount_R = iRate_R;
                                        // CookieCount counts the rows whose iRate_R is exactly 1;
                                        // rows with 1, 3 and 1 give 2.
                                        vDay.CookieCount = iRate_R == 1 ? 1 : 0;
                                        vDay.ReqCount_C = iRate_C;

                                        dictDomainVisitorsDay.Add(rDate, vDay);
                                    }
                                    else
                                    {
                                        DomainVisitorsDay vDay = dictDomainVisitorsDay[rDate];
                                        // VisitCount grows by one per row, so it ends as the
                                        // number of IP rows for that day.
                                        vDay.VisitCount += 1;

                                        vDay.listCid.Add(cCookie);
                                        vDay.listIP.Add(cIP);

                                        vDay.ReqCount_R += iRate_R;
                                        vDay.CookieCount += iRate_R == 1 ? 1 : 0;
                                        vDay.ReqCount_C += iRate_C;
                                    }
                                }
                                dr.Close();
                            }

                            // The cursor jumps to midnight of the next day; once dtDayEnd has been
                            // clamped to dtEnd, this passes dtEnd and ends the loop.
                            dtStart = dtDayEnd.AddSeconds(1);
                            // Each day's entries are added once their query is done, in day order.
                            listDomainVisitorsDay.AddRange(dictDomainVisitorsDay.Values.ToList());

                            //释放内存
                            GC.Collect();
                        }
                    }

                    con.Close();
                }
                catch (Exception ex)
                {
                    // Errors are only logged, so the rows gathered before the failure are still
                    // merged below.
                    MyDeBug.debug("分析域名独立访客出错：" + ex.ToString());
                }
            }

            try
            {
                // BeginCriticalRegion only tells the host that an abort here could harm other
                // work; it does not lock the shared static list.
                Thread.BeginCriticalRegion();
                m_listDomainVisitorsDay.AddRange(listDomainVisitorsDay);
            }
            finally
            {
                Thread.EndCriticalRegion();
            }

            // Signals the caller after a normal finish or a logged error.
            bwtObj.Item4.Set();
        }
    }
}
