/*
 * Runs on a background thread to count turn-task records from the SQLite history database, grouped
 * by day and by effect ID, and appends the counts to the shared list m_listDepartmentChatDay. The
 * caller passes a tuple of start time, end time, a BackgroundWorker and an EventWaitHandle, and
 * the handle is set when the method returns. The period is cut into calendar-day slices, and the
 * same command is run once per slice with new date parameters. If cancellation is seen, the method
 * returns early and appends nothing; if an exception is logged, the slices finished before it are
 * still appended.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CymeRia.Code;
using System.Data.SQLite;
using System.Data;
using System.Threading;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// 后台线程获取
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetDepartmentDataDay(Object obj)
        {
            // The cast sits outside the try block, so obj has to be exactly this tuple type.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;

            DateTime starttime = tuple.Item1;
            DateTime endtime = tuple.Item2;

            BackgroundWorker worker = tuple.Item3;
            // Collects the results of every slice locally; the shared list is touched only once,
            // at the end.
            List<DepartmentChatDay> departmentChatDayresult = new List<DepartmentChatDay>();
            StringBuilder sql = new StringBuilder();
            // Both bounds of BETWEEN are inclusive, so each slice ends at 23:59:59 and the next
            // one starts at midnight, and a record is not counted twice. Revocation rows are left
            // out in the join condition rather than in WHERE, so a task with no matching row still
            // comes back with null kind and side.
            sql.Append(@"select A.effectID,C.sidKind,A.create_time,B.sid from ISM_model_turn_create_task A
                                    left join ism_turn_task_revocation C on  A.effectID=C.first_effId and C.sidKind != 'revocation'
                                    left join ISM_Side B on(C.sidID = B.ID)
                                    where Type is null 
                                    and A.create_time between @starttime and @endtime
                                    ");
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Returns after signalling the handle, so a waiting caller is not blocked.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        tuple.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.Dispose();
                        command.CommandType = CommandType.Text;
                        command.CommandText = sql.ToString();
                        DateTime current = starttime;
                        while (current <= endtime)
                        {
                            // A new dictionary for each day keeps counts from carrying over
                            // between slices; the key is the parsed effect ID.
                            Dictionary<int, DepartmentChatDay> chatDay = new Dictionary<int, DepartmentChatDay>();
                            // The one command is reused for every slice, so the previous day's
                            // parameters must be removed before new ones are added.
                            command.Parameters.Clear();
                            // 今日
                            DateTime nextDay = current.AddDays(1);
                            // Gives 23:59:59 on current's date. For example, a start at 08:30
                            // gives a first slice of 08:30 to 23:59:59.
                            DateTime currentnext = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, 0, 0, 0).AddSeconds(-1);
                            if (currentnext > endtime)
                            {
                                currentnext = endtime;
                            }
                            SQLiteParameter[] pars = new SQLiteParameter[] { new SQLiteParameter("@starttime", DbType.Date), 
                                                                            new SQLiteParameter("@endtime", DbType.Date)};

                            pars[0].Value = current;
                            pars[1].Value = currentnext;
                            foreach (SQLiteParameter par in pars)
                            {
                                command.Parameters.Add(par);
                            }
                            //判断消息后续是否存在确认以及驳回

                            using (SQLiteDataReader sdreader = (SQLiteDataReader)command.ExecuteReader())
                            {
                                while (sdreader.Read())
                                {
                                    // Checked on every row, so a long day's read can stop part way
                                    // through.
                                    if (worker.CancellationPending==true)
                                    {
                                        sdreader.Close();
                                        conn.Close();
                                        tuple.Item4.Set();
                                        return;
                                    }
                                    DepartmentChatDay turnitem = new DepartmentChatDay();
                                    // Midnight of the slice's day, used as the date label for
                                    // every group in that slice.
                                    DateTime etc = new DateTime(currentnext.Year, currentnext.Month, currentnext.Day, 0, 0, 0);
                                    string effid = sdreader["effectID"].ToString();
                                    int iseffid;
                                    // TryParse leaves 0 on failure, so a null or non-numeric
                                    // effectID is grouped under key 0.
                                    Int32.TryParse(effid, out iseffid);
                                    turnitem.DateTime = etc;
                                    turnitem.departmentid = iseffid;
                                    string stkind = sdreader["sidKind"].ToString();
                                    string createtime = sdreader["create_time"].ToString();
                                    int iskind;
                                    int isThisDay;
                                    int isFourth;

                                    Int32.TryParse(stkind, out iskind);
                                    Int32.TryParse(sdreader["isThisDay"].ToString(), out isThisDay);
                                    Int32.TryParse(sdreader["isFourth"].ToString(), out isFourth);

                                    // Kinds 5 to 7 are reclassified by
                                    // PublicClass.GetTalkCountType from isThisDay and isFourth
                                    // before they are counted.
                                    if (iskind > 4 && iskind < 8)
                                    {
                                        iskind = PublicClass.GetTalkCountType(isThisDay, isFourth);
                                    }


                                    // Each int in the returned list adds one to that value's tally
                                    // in turneffect.
                                    List<int> kindlist = GetSidKind(createtime);

                                    // Every kind except 1 counts as processed. For example, three
                                    // rows for effect 12 with kinds 1, 4 and 4 give allCount 3,
                                    // processedCount 2 and confirmCount 2.
                                    if (chatDay.ContainsKey(iseffid))
                                    {
                                        chatDay[iseffid].allCount++;
                                        chatDay[iseffid].processedCount += iskind == 1 ? 0 : 1;
                                        chatDay[iseffid].rejectCount += iskind == 5 ? 1 : 0;
                                        chatDay[iseffid].sendCount += iskind == 6 ? 1 : 0;
                                        chatDay[iseffid].forwardCount += iskind == 7 ? 1 : 0;
                                        chatDay[iseffid].confirmCount += iskind == 4 ? 1 : 0;
                                        chatDay[iseffid].revocationCount += iskind == 3 ? 1 : 0;
                                        chatDay[iseffid].delayCount += iskind == 2 ? 1 : 0;
                                        foreach (int effsourceid in kindlist)
                                        {
                                            if (chatDay[iseffid].turneffect.ContainsKey(effsourceid))
                                            {
                                                chatDay[iseffid].turneffect[effsourceid] += 1;
                                            }
                                            else
                                            {
                                                chatDay[iseffid].turneffect.Add(effsourceid, 1);
                                            }
                                        }
                                        // The turnitem built for this row is dropped, because the
                                        // existing entry has already absorbed the row.
                                        continue;
                                    }
                                    turnitem.allCount = 1;
                                    turnitem.processedCount = iskind == 1 ? 0 : 1;
                                    turnitem.rejectCount = iskind == 5 ? 1 : 0;
                                    turnitem.sendCount = iskind == 6 ? 1 : 0;
                                    turnitem.forwardCount = iskind == 7 ? 1 : 0;
                                    turnitem.confirmCount = iskind == 4 ? 1 : 0;
                                    turnitem.revocationCount = iskind == 3 ? 1 : 0;
                                    turnitem.delayCount = iskind == 2 ? 1 : 0;

                                    turnitem.turneffect = new Dictionary<int, int>();

                                    // value and turnitem refer to the same object.
                                    DepartmentChatDay value = turnitem;
                                    foreach (int effsourceid in kindlist)
                                    {
                                        bool isin = false;
                                        // The dictionary starts empty, so for a new entry a value
                                        // that appears more than once in kindlist is stored once,
                                        // with a count of 1.
                                        isin = !turnitem.turneffect.ContainsKey(effsourceid) ? true : false;
                                        if (isin)
                                        {
                                            value.turneffect.Add(effsourceid, 1);
                                        }
                                    }
                                    chatDay.Add(iseffid, value);
                                    continue;
                                }
                                sdreader.Close();
                            }
                            // Moves to the next midnight, which is the start of the next slice.
                            current = currentnext.AddSeconds(1);
                            departmentChatDayresult.AddRange(chatDay.Values.ToList());
                            GC.Collect();
                        }


                    }
                    conn.Close();

                }

            }
            catch (Exception ex)
            {
                MyDeBug.debug("ReportData/ChatDay.cs-ThreadGetDepartmentDataDay" + ex.ToString());
            }

            try
            {
                // Locks the list so the merge does not overlap with any other code that locks the
                // same list. It runs even after a logged exception, so partial results are
                // appended.
                Monitor.Enter(m_listDepartmentChatDay);
                m_listDepartmentChatDay.AddRange(departmentChatDayresult.ToList());
            }
            finally
            {
                Monitor.Exit(m_listDepartmentChatDay);
            }

            // Wakes the thread waiting on the handle once the results are in the shared list.
            tuple.Item4.Set();
        }
    }
}
