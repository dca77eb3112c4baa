/*
 * Counts chat records per hour over a time range by reading LastActiveTime and Status from the
 * Chat table of the SQLite history database, one calendar day at a time. ThreadGetChatDayTime runs
 * on a worker thread: it queries each day slice, groups rows into hourly ChatDayTime counters and
 * appends them to the shared m_listChatDayTimeDay under PublicClass's lock flag. It sets the
 * passed wait handle on cancellation and at the end, including after a caught query error, so a
 * waiting caller can continue. StartSyncChatDayTimeData walks the range day by day through
 * SyncChatDayTimeData until cancellation is requested.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        #region 提取聊天时间

        /// <summary>
        /// 【线程】获取聊天时间数据
        /// </summary>
        /// <param name="obj">开始时间、结束时间、后台操作对象、完成信号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetChatDayTime(object obj)
        {
            // The caller must pass exactly this four-item tuple: range start, range end, the
            // worker polled for cancellation, and the handle set when this thread finishes.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> threadpara = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime dtpara1 = threadpara.Item1;
            DateTime dtpara2 = threadpara.Item2;
            BackgroundWorker backgroundPara = threadpara.Item3;

            StringBuilder strBuilder = new StringBuilder();
            // This text, with an inclusive upper bound, is the query actually run, because the
            // command text assigned below is replaced with it.
            strBuilder.Append("SELECT LastActiveTime,Status FROM Chat WHERE LastActiveTime>=datetime(@time1) AND LastActiveTime<=datetime(@time2) ");

            // Collects the hourly buckets from every day slice, and is published to the shared
            // list only once, after all slices are read.
            List<ChatDayTime> listOnedayTime = new List<ChatDayTime>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation sets the handle before returning so the waiting caller is not
                    // left blocked.
                    if (backgroundPara.CancellationPending)//检测是否取消后台操作
                    {
                        conn.Close();
                        threadpara.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText =
                            "SELECT LastActiveTime,Status FROM Chat WHERE LastActiveTime>=datetime(@time1) AND LastActiveTime<datetime(@time2) ";
                        command.Parameters.Clear();
                        command.CommandType = CommandType.Text;

                        command.CommandText = strBuilder.ToString();

                        // Each pass handles one slice from dtpara1 to the last second of its day,
                        // or to dtpara2 if that comes sooner.
                        while (dtpara1 <= dtpara2)
                        {
                            // A fresh dictionary per slice keeps each day's hour keys separate,
                            // and its values are moved to the result list at the end of the pass.
                            Dictionary<DateTime, ChatDayTime> dicHourtime = new Dictionary<DateTime, ChatDayTime>();
                            // Parameters are cleared each pass so the new slice's bounds replace,
                            // rather than add to, the previous ones.
                            command.Parameters.Clear();

                            // Example: dtpara1 at 14:30 gives the next day's date at midnight,
                            // minus one second, which is 23:59:59 of the same day as 14:30.
                            DateTime dtEnd = dtpara1.AddDays(1);
                            dtEnd = new DateTime(dtEnd.Year, dtEnd.Month, dtEnd.Day, 0, 0, 0).AddSeconds(-1);
                            // Clamps the final slice so no rows after the requested end are read.
                            if (dtEnd > dtpara2)
                            {
                                dtEnd = dtpara2;
                            }

                            #region 条件
                            SQLiteParameter[] para = new SQLiteParameter[] {
                                new SQLiteParameter("@time1", DbType.Date),
                                new SQLiteParameter("@time2", DbType.Date)
                            };
                            para[0].Value = dtpara1;
                            para[1].Value = dtEnd;
                            foreach (SQLiteParameter p in para)
                            {
                                command.Parameters.Add(p);
                            }
                            #endregion

                            using (SQLiteDataReader dr = (SQLiteDataReader)command.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Cancellation is also polled per row, so a long day slice can
                                    // be abandoned midway; the buckets gathered so far are
                                    // dropped.
                                    if (backgroundPara.CancellationPending)//检测是否取消后台操作
                                    {
                                        dr.Close();
                                        conn.Close();
                                        threadpara.Item4.Set();
                                        return;
                                    }
                                    string strLastactivetime = "";
                                    DateTime dtLastactivetime = DateTime.MinValue;
                                    DateTime dtLastActiveTimeHour;
                                    string strStatus = "";
                                    int iStatus = 0;
                                    int iStatus2 = 0;

                                    strLastactivetime = dr[0].ToString();
                                    // Rows with an empty time, or one that fails to parse
                                    // (TryParse leaves DateTime.MinValue), are skipped and counted
                                    // nowhere.
                                    if (strLastactivetime.Length == 0)
                                    {
                                        continue;
                                    }
                                    //转成日期
                                    DateTime.TryParse(strLastactivetime, out dtLastactivetime);
                                    if (dtLastactivetime == DateTime.MinValue)
                                    {
                                        continue;
                                    }
                                    // Truncates to the hour, e.g. 14:37:05 becomes 14:00:00, which
                                    // is the bucket key.
                                    dtLastActiveTimeHour = new DateTime(dtLastactivetime.Year, dtLastactivetime.Month, dtLastactivetime.Day, dtLastactivetime.Hour, 0, 0);//获取小时

                                    strStatus = dr[1].ToString();
                                    // An unreadable status parses as 0, which is counted in
                                    // CountSum and Count1 but in none of the per-status counters.
                                    int.TryParse(strStatus, out iStatus);
                                    // Count1 counts rows whose status is not 1; mapping 4 to 9
                                    // leaves such rows counted there.
                                    iStatus2 = (iStatus == 4 ? 9 : iStatus);

                                    // Rows with a status above 4 are excluded from every count,
                                    // including CountSum.
                                    if (iStatus > 4)
                                    {
                                        continue;
                                    }

                                    ChatDayTime chatold;
                                    if (!dicHourtime.ContainsKey(dtLastActiveTimeHour))
                                    {
                                        // The first row seen for an hour creates its bucket with
                                        // CountSum 1 and a 1 in each counter its status matches.
                                        ChatDayTime newtime = new ChatDayTime() { Time = dtLastActiveTimeHour, 
                                            CountSum = 1, 
                                            Count1 = iStatus2 == 1 ? 0 : 1, 
                                            Count5 = iStatus == 5 ? 1 : 0,
                                            Count6 = iStatus == 6 ? 1 : 0, 
                                            Count7 = iStatus == 7 ? 1 : 0, 
                                            Count4 = iStatus == 4 ? 1 : 0, 
                                            Count3 = iStatus == 3 ? 1 : 0, 
                                            Count2 = iStatus == 2 ? 1 : 0 
                                        };

                                        dicHourtime.Add(dtLastActiveTimeHour, newtime);
                                    }
                                    else
                                    {
                                        // Later rows in the same hour add one to CountSum and to
                                        // each matching counter of the existing bucket.
                                        chatold = dicHourtime[dtLastActiveTimeHour];
                                        chatold.CountSum = chatold.CountSum + 1;
                                        chatold.Count1 = chatold.Count1 + (iStatus2 == 1 ? 0 : 1);
                                        chatold.Count5 = chatold.Count5 + (iStatus == 5 ? 1 : 0);
                                        chatold.Count6 = chatold.Count6 + (iStatus == 6 ? 1 : 0);
                                        chatold.Count7 = chatold.Count7 + (iStatus == 7 ? 1 : 0);
                                        chatold.Count4 = chatold.Count4 + (iStatus == 4 ? 1 : 0);
                                        chatold.Count3 = chatold.Count3 + (iStatus == 3 ? 1 : 0);
                                        chatold.Count2 = chatold.Count2 + (iStatus == 2 ? 1 : 0);
                                    }
                                }
                                dr.Close();

                                // Moves to the next day's midnight, e.g. 23:59:59 plus one second
                                // is 00:00:00; the loop ends once this passes dtpara2.
                                dtpara1 = dtEnd.AddSeconds(1);

                                //合并时间统计对象至总统计集合
                                listOnedayTime.AddRange(dicHourtime.Values.ToList());
                            }

                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception err)
            {
                // A query error is only logged; buckets from day slices completed before it are
                // still added below.
                MyDeBug.debug(string.Format("时段数据：{0}{1}", "掌上看家-查询消息时段错误:\n", err.ToString()));
            }
            //加入总集合
            try
            {
                // The lock flag guards the shared list, which other threads may append to at the
                // same time.
                PublicClass.LockFlagEnter();

                m_listChatDayTimeDay.AddRange(listOnedayTime);
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            // Signals normal completion only after the results are in the shared list, so a waiter
            // sees them.
            threadpara.Item4.Set();//当前线程完成
        }

        /// <summary>
        /// 按天同步聊天时间数据
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="worker">后台操作对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncChatDayTimeData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            //拆分按天
            List<DateTime> listDays = PublicClass.GetDateList(dtStart, dtEnd);

            // Days come from PublicClass.GetDateList and are handled one after another on the
            // calling thread.
            DateTime dtDay;
            using (List<DateTime>.Enumerator enumerator = listDays.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    dtDay = enumerator.Current;
                    // Cancellation is checked before each day; days already synced keep their
                    // results.
                    if (worker.CancellationPending)
                    {
                        break;
                    }
                    SyncChatDayTimeData(dtDay, worker);
                }
            }
        }
        #endregion
    }
}
