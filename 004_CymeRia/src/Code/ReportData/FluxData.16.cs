/*
 * Builds hourly traffic statistics from the FluxInfo table in the history SQLite database.
 * StartSyncFluxDayTimeData walks a date range and hands each date to SyncFluxDayTimeData, stopping
 * early when the BackgroundWorker is cancelled. ThreadGetFluxDayTime is a thread procedure that
 * reads the rows of one day at a time and folds them into one FluxDayTime per hour. Under
 * PublicClass.objLock it appends these to the shared m_listFluxDayTime, then sets the wait handle
 * it was given so a waiting caller can continue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 流量分析
    /// </summary>
    public partial class FluxData
    {
        /// <summary>
        /// 流量数据加载，主方法
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncFluxDayTimeData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Dates are processed in list order, and cancellation is checked only before each
            // date, so a date already started runs to completion before the loop stops.
            List<DateTime> listDateTime = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (DateTime item in listDateTime)
            {
                if (worker.CancellationPending)
                    break;
                this.SyncFluxDayTimeData(item, worker);
            }

        }

        //将不同小时时间段的流量计算出来，相同的时段合并统计
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetFluxDayTime(object obj)
        {
            // The argument must be exactly this tuple type. Item4 is the handle a caller waits on,
            // and the normal, cancelled and exception paths below all set it.
            var paramObj = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime dtStart = paramObj.Item1;//开始日期
            DateTime dtEnd = paramObj.Item2;//结束日期
            BackgroundWorker bw = paramObj.Item3;
            //获取数据库中当天每小时的流量
            StringBuilder currentSql = new StringBuilder();
            // The two ? placeholders take the parameters in the order they are added. Because
            // date() drops the time part, a start of 14:30 still matches rows from 00:00 of that
            // day.
            currentSql.Append(@"SELECT firstLogTime,IP,cid,f_type,f_len FROM FluxInfo WHERE 
                                date([firstLogTime])>=date(?) AND date([firstLogTime])<=date(?)");
            List<FluxDayTime> listFluxDayTimeTemp = new List<FluxDayTime>();
            try
            {               
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();//数据库建立连接,打开数据库
                    // Cancelling here returns before anything is added to m_listFluxDayTime.
                    if (bw.CancellationPending)
                    {
                        conn.Close();
                        paramObj.Item4.Set();
                        return;
                    }
                    //构建SQLLite数据库操作语句
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "select *,rowid from FluxInfo order by firstlogtime desc limit 1";
                        cmd.ExecuteScalar();

                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = currentSql.ToString();
                        // Each pass covers one calendar day, from dtStart to that day's last
                        // second or dtEnd, whichever comes first.
                        while (dtStart.CompareTo(dtEnd) <= 0)
                        {
                            //根据起始时间计算业务数据 dtStart~dtEnd
                            Dictionary<DateTime, FluxDayTime> dicFluxDayTimeTemp = new Dictionary<DateTime, FluxDayTime>();//当天按小时统计的临时数据
                            cmd.Parameters.Clear();//SQLLite操作语句进行清空

                            DateTime dt = dtStart.AddDays(1);
                            // Midnight of the next day minus one second gives the day's end. A
                            // dtStart of 14:30 gives 23:59:59 of the same day, and the clamp below
                            // stops the last day at dtEnd.
                            DateTime dtEndTemp = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtEndTemp.CompareTo(dtEnd) > 0)
                            {
                                dtEndTemp = dtEnd;
                            }
                            // New parameter objects are built for each day because the collection
                            // was cleared above.
                            SQLiteParameter[] parameter = new SQLiteParameter[]
                            {
                                new SQLiteParameter("@dtStart",System.Data.DbType.Date),
                                new SQLiteParameter("@dtEnd",System.Data.DbType.Date),
                            };
                            parameter[0].Value = dtStart;//参数是Dtstart日期时间
                            parameter[1].Value = dtEndTemp;//参数dtendtemp 当天结束的日期时间
                            foreach (SQLiteParameter item in parameter)
                            {
                                cmd.Parameters.Add(item);
                            }
                            using (SQLiteDataReader sr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sr.Read())
                                {
                                    // Cancelling mid-read throws away every bucket gathered so
                                    // far, including finished days, because the return skips the
                                    // save below.
                                    if (bw.CancellationPending)
                                    {
                                        sr.Close();
                                        conn.Close();
                                        paramObj.Item4.Set();
                                        return;
                                    }
                                    string strDateTime = sr["firstLogTime"].ToString();
                                    // Rows with an empty timestamp are skipped, and so are
                                    // unparsable ones, because TryParse leaves MinValue on
                                    // failure.
                                    if (strDateTime == "")
                                    {
                                        continue;
                                    }
                                    DateTime curDateTime = DateTime.MinValue;
                                    DateTime.TryParse(strDateTime, out curDateTime);
                                    if (curDateTime != DateTime.MinValue)
                                    {
                                        // The timestamp is truncated to the hour and used as the
                                        // bucket key, so 14:37:05 and 14:02:10 merge into the
                                        // 14:00:00 entry.
                                        DateTime tempDateTime = new DateTime(curDateTime.Year, curDateTime.Month, curDateTime.Day, curDateTime.Hour, 0, 0);
                                        string cid = sr["cid"].ToString();
                                        string ip = sr["IP"].ToString();
                                        int type = 0;
                                        string typeStr = sr["f_type"].ToString();
                                        // A non-numeric f_type or f_len counts as 0 through
                                        // TryParse.
                                        int.TryParse(typeStr, out type);
                                        string lenStr = sr["f_len"].ToString();
                                        int len = 0;
                                        int.TryParse(lenStr, out len);
                                        if (cid == null || cid.Trim() == "")
                                        {
                                            cid = "";
                                        }
                                        if (ip == null || ip.Trim() == "")
                                        {
                                            ip = "";
                                        }
                                        // The first row of an hour creates its bucket, and later
                                        // rows of that hour add to it.
                                        if (!dicFluxDayTimeTemp.ContainsKey(tempDateTime))
                                        {
                                            FluxDayTime t = new FluxDayTime();
                                            t.time = tempDateTime;
                                            //记录条数
                                            t.count = 1;
                                            // cid and IP are added once per row with duplicates
                                            // kept, so each list's length equals count, and
                                            // distinct users must be worked out by whoever reads
                                            // the lists.
                                            t.listCid = new List<string>();
                                            t.listIP = new List<string>();
                                            //添加真实用户数量
                                            t.listCid.Add(cid);
                                            //添加用户数量
                                            t.listIP.Add(ip);
                                            //类型累计
                                            t.typeSum = type;
                                            //添加总流量
                                            t.flux = type == 1 ? 1 : 0;

                                            //添加总字节数
                                            t.bytes = len;

                                            // The dictionary is new for each day, so its keys
                                            // never collide across days.
                                            dicFluxDayTimeTemp.Add(tempDateTime, t);
                                        }
                                        else
                                        {
                                            //记录条数
                                            dicFluxDayTimeTemp[tempDateTime].count = dicFluxDayTimeTemp[tempDateTime].count + 1;
                                            //添加真实用户数量
                                            dicFluxDayTimeTemp[tempDateTime].listCid.Add(cid);
                                            //添加用户数量
                                            dicFluxDayTimeTemp[tempDateTime].listIP.Add(ip);
                                            //类型累计
                                            dicFluxDayTimeTemp[tempDateTime].typeSum = dicFluxDayTimeTemp[tempDateTime].typeSum + type;
                                            //添加总流量
                                            if (type == 1)
                                            {
                                                // flux counts only rows whose type is exactly 1,
                                                // while typeSum adds the raw type values. For
                                                // example, types 1, 2 and 1 give flux 2 and typeSum
                                                // 4.
                                                dicFluxDayTimeTemp[tempDateTime].flux = dicFluxDayTimeTemp[tempDateTime].flux + 1;
                                            }
                                            //添加总字节数
                                            dicFluxDayTimeTemp[tempDateTime].bytes = dicFluxDayTimeTemp[tempDateTime].bytes + len;
                                        }
                                    }
                                }
                                sr.Close();
                            }

                            //按天推进到下一天
                            dtStart = dtEndTemp.AddSeconds(1);
                            // A day's buckets move to the thread-local list only after that day's
                            // reader has finished.
                            listFluxDayTimeTemp.AddRange(dicFluxDayTimeTemp.Values.ToList());
                        }
                    }
                    conn.Close();//断开SQLLite数据连接
                }
            }
            //异常捕捉
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Days fully appended before the failure
                // are still saved below, but the day being read is lost.
                MyDeBug.debug("异常：" + ex.ToString());
            }
            //保存数据
            try
            {
                // objLock guards m_listFluxDayTime against other threads appending at the same
                // time. It is taken with WaitOne and released in finally.
                PublicClass.objLock.WaitOne();
                m_listFluxDayTime.AddRange(listFluxDayTimeTemp);
            }
            finally
            {
                PublicClass.objLock.ReleaseMutex();
            }
            // The handle is set only after the save, so a caller woken by it sees this thread's
            // rows in m_listFluxDayTime.
            paramObj.Item4.Set();
        }

   }
}
