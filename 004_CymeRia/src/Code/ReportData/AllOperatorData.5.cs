/*
 * Builds per-day, per-team chat statistics from a local SQLite history database on a worker thread
 * and merges them into a shared list. ThreadGetOperatorDataDay receives its date range,
 * BackgroundWorker and wait handle packed in one Tuple. It walks the range one calendar day at a
 * time, runs one joined query per day and folds each returned row into an OperatorChatDay per team
 * id. Finished days are merged into m_listOperatorChatDay under a lock on that list, and then the
 * wait handle is set so a waiting caller can continue. StartSyncOperatorChatData separately steps
 * through a list of dates, calling SyncOperatorChatData for each until cancellation is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        // 定义操作员聊天数据

        // 子线程
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetOperatorDataDay(object obj)
        {
            // The thread argument must be exactly this Tuple type. An InvalidCastException here
            // happens before the try block and leaves the method without setting Item4. Item1 and
            // Item2 bound the range, Item3 supplies cancellation, and Item4 is signalled when the
            // thread finishes.
            Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle> tpl = (Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle>)obj;
            BackgroundWorker worker = tpl.Item3;
            DateTime dtStart = tpl.Item1;
            DateTime dtEnd = tpl.Item2;

            // Holds the results of completed days only; it is merged into the shared list once,
            // after the connection is closed, so a day reaches the shared list only after all its
            // rows were read.
            List<OperatorChatDay> listOperatorChatDay = new List<OperatorChatDay>();
            // Used only for the evaluation column, so a NULL evaluation becomes empty, fails the
            // later int parse and is not tallied.
            Func<object, string> cvg = (o) =>
            {
                if (Convert.IsDBNull(o))//用IsDBNull强制转换是null的情况，返回string.Empty
                {
                    return string.Empty;
                }
                else
                {
                    return o.ToString();
                }
            };
            StringBuilder sb = new StringBuilder();
            // The left join keeps chat messages with no matching sService row; their sService
            // columns come back as DBNull, whose ToString is empty, so the TryParse calls below
            // give 0. Indices used below: 0 teamid_to, 3 service_userid, 4 nWaitTime, 5 nTalkTime,
            // 8 evaluation, 10 turneffect, 12 extend1.
            sb.Append(
                "Select sChatMsg.teamid_to, sChatMsg.owner_userid, sService.nLevel, sService.service_userid, sService.nWaitTime, sService.nTalkTime, sService.uuid, sService.systime, sService.evaluation, sService.remark,sService.turneffect,sservice.chatff,sChatMsg.extend1 from sChatMsg left join sService on ");
            // Only the two placeholders change per day, so this text is set on the command once
            // and reused for every day.
            sb.Append("sChatMsg.service_uuid == sService.uuid Where sChatMsg.systime >= ?starttimepar and sChatMsg.systime <= ?endtimepar;");

            try
            {
                // 进行统计
                using (var connection = new SQLiteConnection(string.Format(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    //打开连接
                    connection.Open();
                    // Cancellation is checked here and again for each row; these early exits set
                    // Item4 but skip the merge, so a cancelled run adds nothing to
                    // m_listOperatorChatDay.
                    if (worker.CancellationPending)
                    {
                        // 关闭连接
                        connection.Close();
                        tpl.Item4.Set();
                        return;
                    }
                    using (var cmd = new SQLiteCommand(connection))
                    {
                        // Runs on the same command object before the query text replaces it, and
                        // applies to this connection only.
                        cmd.CommandText = "PRAGMA synchronous=OFF;";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = sb.ToString();

                        // Each pass handles one window that lies inside a single calendar day,
                        // ending at that day's last second or at dtEnd.
                        while (dtStart <= dtEnd)
                        {
                            Dictionary<string, OperatorChatDay> dic = new Dictionary<string, OperatorChatDay>();

                            // Clearing first keeps the previous day's two parameters from piling
                            // up on the reused command.
                            cmd.Parameters.Clear();
                            // 查出每天的接待数据，每天特异性：最后一天的截至时间与给定的有所不同
                            DateTime dtTemp = dtStart.AddDays(1);
                            // Example: dtStart at 14:30 gives dtTemp at 14:30 the next day,
                            // truncated to that midnight, minus one second, which is 23:59:59 on
                            // dtStart's day; later windows start at midnight and so cover whole
                            // days.
                            DateTime dtOneDayEnd = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, 0, 0, 0).AddSeconds(-1);
                            // The last window is clamped to dtEnd, which the query still includes
                            // because it uses <=.
                            if (dtOneDayEnd > dtEnd)
                            {
                                dtOneDayEnd = dtEnd;
                            }

                            SQLiteParameter[] pars = new SQLiteParameter[] { 
                                new SQLiteParameter("?starttimepar", DbType.Date), 
                                new SQLiteParameter("?endtimepar", DbType.Date)};
                            pars[0].Value = dtStart;
                            pars[1].Value = dtOneDayEnd;
                            foreach (SQLiteParameter par in pars)
                            {
                                cmd.Parameters.Add(par);
                            }

                            using (var rd = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (rd.Read())
                                {
                                    if (worker.CancellationPending)
                                    {
                                        rd.Close();
                                        // 关闭连接
                                        connection.Close();
                                        tpl.Item4.Set();
                                        return;
                                    }
                                    // Midnight of the window's day; because each window stays
                                    // within one day this is dtStart's date, stored on every new
                                    // entry.
                                    DateTime dt = new DateTime(dtOneDayEnd.Year, dtOneDayEnd.Month, dtOneDayEnd.Day, 0, 0, 0);
                                    string teamids = rd[0].ToString();
                                    // teamid_to can hold several ids joined by '|', and the row is
                                    // added to each of them; empty segments are dropped, so an
                                    // empty column adds the row to no team.
                                    string[] teamidArr = teamids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    string service_userid = rd[3].ToString();
                                    string evaluation = cvg(rd[8]);
                                    string sendTime = rd[12].ToString();
                                    string waitTime = rd[4].ToString();
                                    string talkTime = rd[5].ToString();

                                    int level;
                                    // level is parsed from the column 3 text; non-numeric text
                                    // leaves 0, which matches no level_ counter but still adds to
                                    // chattime because it is not 1.
                                    int.TryParse(service_userid, out level);

                                    int intwaitTime;
                                    int.TryParse(waitTime, out intwaitTime);

                                    int inttalkTime;
                                    int.TryParse(talkTime, out inttalkTime);

                                    int intSendCount;
                                    // Failed parses here and above leave 0.
                                    int.TryParse(rd[10].ToString(), out intSendCount);  //用户触发数

                                    int intRecCount;
                                    int.TryParse(rd[5].ToString(), out intRecCount);    //操作员触发数

                                    // Only levels 5, 6 and 7 are reclassified through
                                    // PublicClass.GetTalkCountType from the two counts; every
                                    // other level is used as parsed.
                                    if (level > 4 && level < 8)
                                    {
                                        level = PublicClass.GetTalkCountType(intSendCount, intRecCount);
                                    }

                                    // Computed once per row from the extend1 text and shared by
                                    // all teams the row is added to.
                                    List<int> sid = GetSidKind(sendTime);

                                    int evalLevel;
                                    // The if branch updates an existing day entry for the team,
                                    // and the else branch creates one with this row as its first.
                                    foreach (string s in teamidArr)
                                    {
                                        if (dic.ContainsKey(s))
                                        {
                                            dic[s].chatcount++;
                                            // chattime is a count of rows whose level is not 1,
                                            // not a duration; waittime and talktime are running
                                            // sums.
                                            dic[s].chattime += level == 1 ? 0 : 1;
                                            dic[s].waittime += intwaitTime;
                                            dic[s].talktime += inttalkTime;
                                            dic[s].level_5 += level == 5 ? 1 : 0;
                                            dic[s].level_6 += level == 6 ? 1 : 0;
                                            dic[s].level_7 += level == 7 ? 1 : 0;
                                            dic[s].level_4 += level == 4 ? 1 : 0;
                                            dic[s].level_3 += level == 3 ? 1 : 0;
                                            dic[s].level_2 += level == 2 ? 1 : 0;

                                            // 统计轮次作用效果
                                            foreach (int sidorder in sid)
                                            {
                                                if (dic[s].turneffect.ContainsKey(sidorder))
                                                {
                                                    dic[s].turneffect[sidorder] = dic[s].turneffect[sidorder] + 1;
                                                }
                                                else
                                                {
                                                    dic[s].turneffect.Add(sidorder, 1);
                                                }
                                            }
                                            // 统计每个客服满意度结果
                                            if (int.TryParse(evaluation, out evalLevel) && evalLevel > 0)
                                            {
                                                if (dic[s].evaluation.ContainsKey(evaluation))
                                                {
                                                    dic[s].evaluation[evaluation] += 1;
                                                }
                                                else
                                                {
                                                    dic[s].evaluation.Add(evaluation, 1);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            OperatorChatDay operdaycount = new OperatorChatDay();
                                            operdaycount.date = dt;
                                            operdaycount.serviceid = s;
                                            operdaycount.waittime = intwaitTime;
                                            operdaycount.talktime = inttalkTime;
                                            operdaycount.chatcount = 1;
                                            operdaycount.chattime = level == 1 ? 0 : 1;
                                            operdaycount.level_5 = level == 5 ? 1 : 0;
                                            operdaycount.level_6 = level == 6 ? 1 : 0;
                                            operdaycount.level_7 = level == 7 ? 1 : 0;
                                            operdaycount.level_4 = level == 4 ? 1 : 0;
                                            operdaycount.level_3 = level == 3 ? 1 : 0;
                                            operdaycount.level_2 = level == 2 ? 1 : 0;

                                            // Each new entry gets its own dictionaries, which the
                                            // branch above relies on being non-null.
                                            operdaycount.turneffect = new Dictionary<int, int>();
                                            operdaycount.evaluation = new Dictionary<string, int>();
                                            // 统计轮次作用效果
                                            foreach (int sidorder in sid)
                                            {
                                                // On a new entry the key check lets a value repeated
                                                // in sid count only once.
                                                if (!operdaycount.turneffect.ContainsKey(sidorder))
                                                {
                                                    operdaycount.turneffect.Add(sidorder, 1);
                                                }
                                            }
                                            // 统计每个客服满意度结果
                                            if (int.TryParse(evaluation, out evalLevel) && evalLevel > 0)
                                            {
                                                operdaycount.evaluation.Add(evaluation, 1);
                                            }

                                            // dic is rebuilt each day, so this yields one
                                            // OperatorChatDay per team per day.
                                            dic.Add(s, operdaycount);
                                        }
                                    }
                                }

                                // 确保资源释放
                                rd.Close();
                            }
                            // Moves to the next midnight; after a window clamped to dtEnd, dtStart
                            // passes dtEnd and the loop ends.
                            dtStart = dtOneDayEnd.AddSeconds(1);


                            // 添加到汇总列表
                            listOperatorChatDay.AddRange(dic.Values.ToList());

                            // Called once per completed day, after that day's entries were kept.
                            ThreadBreaker.mivovio();
                        }
                    }
                    // 关闭连接
                    connection.Close();
                }
            }
            catch (Exception ee)
            {
                // The exception is logged, not rethrown. Days completed before the failure are
                // still merged below, the failing day's partial dictionary is dropped, and Item4
                // is still set.
                MyDeBug.debug("操作员统计.......异常：" + ee.ToString());
            }

            // 锁定
            Monitor.Enter(m_listOperatorChatDay);
            // The lock object is the list instance itself, so other code touching
            // m_listOperatorChatDay has to lock that same object for this to exclude it.
            try
            {
                // 添加到库表
                m_listOperatorChatDay.AddRange(listOperatorChatDay);
            }
            finally
            {
                // 解锁
                Monitor.Exit(m_listOperatorChatDay);
            }

            // 释放
            tpl.Item4.Set();
        }

        // 启动同步
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncOperatorChatData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Cancellation is checked before each date, so a date already handed to
            // SyncOperatorChatData runs to its end before the loop stops; an empty list does
            // nothing.
            List<DateTime> dts = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (DateTime dt in dts)
            {
                if (worker.CancellationPending)
                {
                    return;
                }
                // The same worker is passed on so SyncOperatorChatData can see the same
                // cancellation request.
                SyncOperatorChatData(dt, worker);
            }
        }

    }

}
