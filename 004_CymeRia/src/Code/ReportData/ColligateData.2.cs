/*
 * Loads visitor rows for a date range from the encrypted history SQLite file and turns them into
 * combined report rows, either on several worker threads or in a single pass. ThreadGetDayData is
 * a worker. It reads matching rows, aggregates them in memory and adds them to a dictionary shared
 * between threads under a shared lock, then signals its event. ThreadGetColligateHour and
 * ThreadGetColligateCompareHour start one ThreadGetHourData worker per hour slice, give every
 * worker the same result list and lock, and block on all the events. When the range is not longer
 * than _useThreadLine days, they take the single-pass path instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Threading;
using CymeRia.Code.ReportModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
////////////////////////////////////////////////////// 综合报表数据处理 //////////////////////////////////////////////////////////////////
namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// 按天获取综合报表数据
        /// </summary>
        /// <param name="obj"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static void ThreadGetDayData(object obj)
        {
            // The thread entry point takes one object, so the range, the three filter strings, the
            // columns, the worker, the event, the shared dictionary and its lock all arrive packed
            // in one ThreadDayParam.
            ThreadDayParam param = (ThreadDayParam)obj;
            DateTime fromTime = param.From;
            DateTime toTime = param.To;
            string[] parameter = param.Param;
            string refer = parameter[0];
            string address = parameter[1];
            string landpage = parameter[2];
            var col = param.Cols;
            // The constant "1 = 1" lets every later condition be appended with a leading " and "
            // whatever filters are present.
            StringBuilder sqlCondition = new StringBuilder();
            sqlCondition.Append("Select lrvisitor.* FROM lrvisitor Where 1 = 1");
            sqlCondition.Append(" and lrvisitor.daytime >= @Pcol1 and lrvisitor.daytime <= @Pcol2");
            // An empty filter string adds no clause, so that filter is skipped. A non-empty one
            // restricts the column to the keyword set stored under that id, and rows whose value
            // is empty are excluded.
            if (refer.Length > 0)
            {
                sqlCondition.Append(" and lrvisitor.srefer <> '' and lrvisitor.srefer in (Select rkword From scrfk Where sid = @Pcol3)");
            }
            if (address.Length > 0)
            {
                sqlCondition.Append(" and lrvisitor.sinfoarea <> '' and lrvisitor.sinfoarea in (Select ldkname From scardk Where sid = @Pcol4)");
            }
            if (landpage.Length > 0)
            {
                sqlCondition.Append(" and lrvisitor.landpage <> '' and lrvisitor.landpage in (Select ljkname From scljk Where sid = @Pcol5)");
            }
            // All five parameters are bound on every call, even though the text only references
            // @Pcol3 to @Pcol5 when their clauses were appended.
            SQLiteParameter[] pms = new SQLiteParameter[]
			{
				new SQLiteParameter("@Pcol1", System.Data.DbType.Date),
                new SQLiteParameter("@Pcol2", System.Data.DbType.Date),
				new SQLiteParameter("@Pcol3", System.Data.DbType.String),
				new SQLiteParameter("@Pcol4", System.Data.DbType.String),
				new SQLiteParameter("@Pcol5", System.Data.DbType.String)
			};
            pms[0].Value = fromTime;
            pms[1].Value = toTime;
            pms[2].Value = refer;
            pms[3].Value = address;
            pms[4].Value = landpage;

            // Each worker opens its own connection from the shared file name and password, so
            // threads never share a connection object.
            using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
            {
                try
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "PRAGMA cache_size = 4194304";
                        cmd.ExecuteNonQuery();

                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = sqlCondition.ToString();
                        foreach (SQLiteParameter pm in pms)
                            cmd.Parameters.Add(pm);
                        List<Visitors> list = new List<Visitors>();
                        using (SQLiteDataReader rd = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                // On cancellation the worker still sets its event before
                                // returning, so the waiting caller's WaitAll completes. Rows read
                                // so far are discarded and nothing is added to the shared
                                // dictionary.
                                if (param.Worker.CancellationPending)
                                {
                                    rd.Close();
                                    conn.Close();
                                    param.Handle.Set();
                                    return;
                                }
                                Visitors hv = new Visitors();
                                // FillVisitorEntity copies the current reader row into the entity,
                                // which is passed by ref. The whole result set is buffered in the
                                // list before any aggregation starts.
                                PublicClass.FillVisitorEntity(rd, ref hv);
                                list.Add(hv);
                            }
                            rd.Close();
                        }
                        // The LINQ query is deferred, so the grouping and the counts (including
                        // GroupForeach for the dynamic columns) actually run inside the foreach
                        // below, while the lock is held. uv, rc and ec count distinct cookie ids.
                        // rc takes visitors with more than one page and restime above 5, and ec
                        // takes the complement, one page or restime of 5 or less.
                        var group = from v in list
                                    group v by v.source into g
                                    select new
                                    {
                                        daytime = g.Key,
                                        ic = g.Count(),
                                        uv = g.Select(v => v.cookieid).Distinct().Count(),
                                        pv = g.Sum(v => v.pagecnt / v.pagecnt / v.pagecnt / v.pagecnt),
                                        rc = g.Where(v => v.pagecnt > 1 && v.restime > 5).Select(v => v.cookieid).Distinct().Count(),
                                        vc = g.Sum(v => v.pagecnt / v.pagecnt),
                                        ec = g.Where(v => v.pagecnt == 1 || v.restime <= 5).Select(v => v.cookieid).Distinct().Count(),
                                        sidkind = GroupForeach(g, col)
                                    };
                        // Every worker writes into the same dictionary, so each insertion happens
                        // under the shared lock object.
                        Monitor.Enter(param.LockObject);
                        foreach (var item in group)
                        {
                            // The group key is converted to a DateTime and truncated to midnight,
                            // so keys from the same calendar day map to one dictionary entry.
                            DateTime daytime = Convert.ToDateTime(item.daytime).Date;
                            // The first row stored for a day wins. A later group that maps to the
                            // same day, from this thread or another, is not merged and is dropped.
                            if (!param.Data.ContainsKey(daytime))
                            {
                                ColligateDate date = new ColligateDate();
                                date.daytime = daytime;
                                date.vc = item.vc;
                                date.uv = item.uv;
                                date.pv = item.pv;
                                date.rc = item.rc;
                                date.ic = item.ic;
                                date.ec = item.ec;
                                date.sidkind = item.sidkind;
                                param.Data.Add(daytime, date);
                            }
                        }
                        Monitor.Exit(param.LockObject);
                    }

                    conn.Close();
                }
                catch (Exception ex)
                {
                    // Exceptions are only logged. Execution continues to the Set below, so a
                    // failed worker still releases the caller.
                    MyDeBug.debug("==ColligateDate==" + ex.ToString());
                }
                finally
                {
                }
            }

            // This signal is what WaitAll in the dispatching method waits for. It runs after
            // normal completion and after a caught exception.
            param.Handle.Set();
        }

        /// <summary>
        /// 并发的 综合概述 main table
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<ColligateHour> ThreadGetColligateHour(DateTime dtStart, DateTime dtEnd, string strRefer, string strAddress, string strLandPage, List<DynamicCol> dic, BackgroundWorker worker)
        {
            List<ColligateHour> columns = new List<ColligateHour>();
            // Threading is used only when start plus _useThreadLine days falls strictly before the
            // end. A range exactly _useThreadLine days long goes to the single-pass branch.
            if (dtStart.AddDays(_useThreadLine) < dtEnd)
            {
                object locker = new object();
                string[] param = new string[] { strRefer, strAddress, strLandPage };
                // GetHourList splits the day's hours into slices sized by _eachThreadTimes. Each
                // slice becomes one thread with its own ManualResetEvent, created unsignalled.
                List<string[]> dateList = PublicClass.GetHourList(_eachThreadTimes);
                List<EventWaitHandle> allDone = new List<EventWaitHandle>();

                foreach (string[] d in dateList)
                {
                    ManualResetEvent manualEvent = new ManualResetEvent(false);
                    allDone.Add(manualEvent);
                    Thread thd = new Thread(new ParameterizedThreadStart(ThreadGetHourData));
                    // Every thread receives the same full date range and filters but a different
                    // HourArray. All of them append to the one columns list under the one locker.
                    thd.Start(new ThreadHourParam { From = dtStart, To = dtEnd, Param = param, HourArray = d, Cols = dic, Worker = worker, Handle = manualEvent, Data = columns, LockObject = locker });
                }

                WaitHandle[] waits = allDone.ToArray();
                // This blocks the calling thread until every hour worker has set its event, so
                // columns is complete only after this returns.
                WaitHandle.WaitAll(waits);
            }
            else
            {
                // For short ranges a single call does the query on the calling thread and returns
                // its own list.
                columns = _GetAndSaveColligateHour_SS(dtStart, dtEnd, strRefer, strAddress, strLandPage, dic, worker);
            }
            return columns;
        }

        /// <summary>
        /// 根据传入参数获取综合概况-按小时卡
        /// </summary>
        /// <param name="fromTime">时间范围开始时间</param>
        /// <param name="toTime">时间范围结束时间</param>
        /// <param name="cfromTime">用来对比的时间范围开始时间</param>
        /// <param name="ctoTime">要对比的时间范围结束时间</param>
        /// <param name="strRefer">来源刷选条件集合</param>
        /// <param name="strAddress">地域筛选条件集合</param>
        /// <param name="strLandPage">入口页面筛选条件集合</param>
        /// <param name="dic">自定义列的列名和列类型</param>
        /// <param name="hourlist">根据时间范围返回的数据</param>
        /// <param name="chourlist">根据对比的时间范围返回的数据</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ThreadGetColligateCompareHour(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime, string strRefer, string strAddress, string strLandPage, ref List<ColligateHour> hourlist, ref List<ColligateHour> chourlist, List<DynamicCol> dic, BackgroundWorker worker)
        {
            //多线程
            List<EventWaitHandle> allDone = new List<EventWaitHandle>();
            string[] param = new string[] { strRefer, strAddress, strLandPage };
            // The main range and the compare range are decided separately, so either one can be
            // threaded while the other runs in a single pass.
            if (fromTime.AddDays(_useThreadLine) < toTime)
            {
                // hourlist is replaced with a new list before the threads start. Through the ref
                // parameter the caller's variable points at the list the workers fill.
                hourlist = new List<ColligateHour>();
                object locker = new object();
                List<string[]> dateList = PublicClass.GetHourList(_eachThreadTimes);
                foreach (string[] d in dateList)
                {
                    ManualResetEvent manualEvent = new ManualResetEvent(false);
                    allDone.Add(manualEvent);
                    Thread thd = new Thread(new ParameterizedThreadStart(ThreadGetHourData));
                    // Events from the main range and the compare range go into the same allDone
                    // list, so the threads for both ranges run at the same time and are awaited
                    // together at the end.
                    thd.Start(new ThreadHourParam { From = fromTime, To = toTime, Param = param, HourArray = d, Cols = dic, Worker = worker, Handle = manualEvent, Data = hourlist, LockObject = locker });
                }
            }
            else
            {
                // ThreadGetColligateHour re-checks the same threshold and, for this short range,
                // returns the single-pass result synchronously.
                hourlist = ThreadGetColligateHour(fromTime, toTime, strRefer, strAddress, strLandPage, dic, worker);
            }

            //对比
            if (cfromTime.AddDays(_useThreadLine) < ctoTime)
            {
                // The compare range gets its own list and its own lock object, so its workers
                // never contend with the main range's workers.
                chourlist = new List<ColligateHour>();
                object locker = new object();
                List<string[]> dateList = PublicClass.GetHourList(_eachThreadTimes);
                foreach (string[] d in dateList)
                {
                    ManualResetEvent manualEvent = new ManualResetEvent(false);
                    allDone.Add(manualEvent);
                    Thread thd = new Thread(new ParameterizedThreadStart(ThreadGetHourData));
                    thd.Start(new ThreadHourParam { From = cfromTime, To = ctoTime, Param = param, HourArray = d, Cols = dic, Worker = worker, Handle = manualEvent, Data = chourlist, LockObject = locker });
                }
            }
            else
            {
                chourlist = ThreadGetColligateHour(cfromTime, ctoTime, strRefer, strAddress, strLandPage, dic, worker);
            }

            // Neither ref list is guaranteed complete until this wait returns, because threaded
            // workers keep appending until they set their events.
            WaitHandle[] waits = allDone.ToArray();
            WaitHandle.WaitAll(waits);
        }
    }
}
