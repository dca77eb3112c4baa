/*
 * Counts chat records with function 5 from the history SQLite database over a requested time
 * range, one day at a time, on a worker thread. The thread argument is a tuple holding the start,
 * the end, a BackgroundWorker that is polled for cancellation and an optional wait handle. Each
 * day's rows are grouped by message text into SourceChatDay entries. Each entry tallies counts by
 * ability and counts by the kinds from GetSidKind. The collected entries are appended to
 * m_listSourceChatDay only after the query loop ends, and then the handle is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// Runs as a thread start routine, so obj must be the four-item tuple or the cast throws
        /// before any work or signalling. A cancellation returns without touching
        /// m_listSourceChatDay. A query failure is logged, and any days finished before it are
        /// still appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetSourceDataDay(object obj)
        {
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime start = tuple.Item1;
            DateTime end = tuple.Item2;
            BackgroundWorker worker = tuple.Item3;
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            sql.Append("t1.txt, t1.time, ");
            sql.Append("t2.ability  Receiver ");

            sql.Append("from t_record_db t1 left join t_record_db_member t2 ");
            sql.Append("on (t2.ttid = t1.id) ");

            // The range is inclusive on both ends. A record stamped at a day's 23:59:59 belongs to
            // that day, and the next window starts one second later with no overlap.
            sql.Append("where  function = 5 and t1.time >= @begin and t1.time <= @end ");
            sql.Append("order by t1.time, t2.ability ");

            List<SourceChatDay> listChatDay = new List<SourceChatDay>();

            // currDate is the start of the current one-day window, so the first window begins at
            // start's exact time rather than at midnight.
            DateTime currDate = start;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked once after opening and then on every row. Each early
                    // exit sets Item4 when it is given, so a waiting caller is released.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        if (null != tuple.Item4)
                            tuple.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Turns off SQLite's waiting for disk syncs on this connection. The same
                        // command object is then reused for the select, and its text is set only
                        // once, outside the loop.
                        cmd.CommandText = "PRAGMA synchronous = OFF";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sql.ToString();
                        // If start is later than end, the loop never runs and an empty list is
                        // appended.
                        while (currDate <= end)
                        {
                            // Grouping is per day because the dictionary is rebuilt on each pass,
                            // so the same text on two days yields two entries.
                            Dictionary<string, SourceChatDay> idic = new Dictionary<string, SourceChatDay>();
                            // The parameters are cleared because the command is reused for every
                            // day.
                            cmd.Parameters.Clear();
                            DateTime endtime = currDate.AddDays(1);
                            // The window ends one second before the next midnight. For example, a
                            // currDate of 14:30 gives an endtime of 23:59:59 that day. If end is
                            // 18:00 that day, the clamp below makes endtime 18:00, the next
                            // currDate becomes 18:00:01 and the loop stops.
                            endtime = new DateTime(endtime.Year, endtime.Month, endtime.Day, 0, 0, 0).AddSeconds(-1);
                            if (endtime > end)
                                endtime = end;
                            SQLiteParameter[] parameters = new SQLiteParameter[]
                            {
                            new SQLiteParameter("@begin", DbType.Date),
                            new SQLiteParameter("@end", DbType.Date),
                            };
                            parameters[0].Value = currDate;
                            parameters[1].Value = endtime;
                            for (int i = 0; i < parameters.Length; ++i)
                            {
                                cmd.Parameters.Add(parameters[i]);
                            }
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    if (worker.CancellationPending)
                                    {
                                        sdr.Close();
                                        conn.Close();
                                        if (null != tuple.Item4)
                                            tuple.Item4.Set();
                                        return;
                                    }
                                    SourceChatDay Result = new SourceChatDay();
                                    // The entry is stamped with midnight of endtime's day, which
                                    // is the window's own day because endtime never passes that
                                    // day.
                                    DateTime time = new DateTime(endtime.Year, endtime.Month, endtime.Day, 0, 0, 0);
                                    string ChatObject = sdr["txt"].ToString();
                                    Result.Time = time;
                                    Result.ChatObject = ChatObject;
                                    string Receiver = sdr["Receiver"].ToString();
                                    string ttid = sdr["ttid"].ToString();
                                    int Ability;
                                    // A null Receiver from the left join reads as an empty string.
                                    // TryParse then fails and Ability stays 0.
                                    int.TryParse(Receiver, out Ability);
                                    int Minleader;
                                    int.TryParse(sdr["minleader"].ToString(), out Minleader);
                                    int Maxleader;
                                    int.TryParse(sdr["MaxLeader"].ToString(), out Maxleader);
                                    // Abilities 5 to 7 are replaced by the value GetTalkCountType
                                    // builds from the two leader values. The 5, 6 and 7 counters
                                    // below count that result, not the stored ability.
                                    if (Ability > 4 && Ability < 8)
                                    {
                                        Ability = PublicClass.GetTalkCountType(Minleader, Maxleader);
                                    }
                                    // listA holds this row's kinds, and they feed the turneffect
                                    // counts of the entry for this text.
                                    List<int> listA = GetSidKind(ttid);
                                    // The first row for a text creates its entry with each counter
                                    // at 0 or 1, and later rows with the same text add to that
                                    // entry.
                                    if (idic.ContainsKey(ChatObject))
                                    {
                                        SourceChatDay base_t = idic[ChatObject];
                                        base_t.f_totalNum++;
                                        // f_senderNum counts every row whose Ability is not 1,
                                        // including rows left at 0 by a failed parse. Each of the
                                        // other counters matches exactly one value from 2 to 7.
                                        base_t.f_senderNum += (Ability != 1 ? 1 : 0);
                                        base_t.f_attackghostNum += (Ability == 5 ? 1 : 0);
                                        base_t.f_attackbuildingNum += (Ability == 6 ? 1 : 0);
                                        base_t.f_attackallNum += (Ability == 7 ? 1 : 0);
                                        base_t.f_defenceNum += (Ability == 4 ? 1 : 0);
                                        base_t.f_attackheroNum += (Ability == 3 ? 1 : 0);
                                        base_t.f_attackbuildhenceNum += (Ability == 2 ? 1 : 0);
                                        foreach (int v in listA)
                                        {
                                            // Each occurrence of a kind in listA adds one to that
                                            // kind's count.
                                            if (!base_t.turneffect.ContainsKey(v))
                                                base_t.turneffect.Add(v, 1);
                                            else
                                                base_t.turneffect[v] = base_t.turneffect[v] + 1;
                                        }
                                    }
                                    else
                                    {
                                        SourceChatDay Result_t = new SourceChatDay();
                                        DateTime time_t = new DateTime(endtime.Year, endtime.Month, endtime.Day, 0, 0, 0);
                                        string ChatObject_t = sdr["txt"].ToString();
                                        Result_t.Time = time_t;
                                        Result_t.ChatObject = ChatObject_t;

                                        Result_t.f_totalNum = 1;
                                        Result_t.f_senderNum = (Ability != 1 ? 1 : 0);
                                        Result_t.f_attackghostNum = (Ability == 5 ? 1 : 0);
                                        Result_t.f_attackbuildingNum = (Ability == 6 ? 1 : 0);
                                        Result_t.f_attackallNum = (Ability == 7 ? 1 : 0);
                                        Result_t.f_defenceNum = (Ability == 4 ? 1 : 0);
                                        Result_t.f_attackheroNum = (Ability == 3 ? 1 : 0);
                                        Result_t.f_attackbuildhenceNum = (Ability == 2 ? 1 : 0);

                                        Result_t.turneffect = new Dictionary<int, int>();
                                        {
                                            foreach (int v in listA)
                                            {
                                                // On a new entry, a kind is added with a count of 1
                                                // only if it is not yet present.
                                                if (!Result_t.turneffect.ContainsKey(v))
                                                    Result_t.turneffect.Add(v, 1);
                                            }
                                        }
                                        idic.Add(ChatObject_t, Result_t);
                                    }
                                }
                                sdr.Close();
                            }
                            // The next window starts at the following midnight.
                            currDate = endtime.AddSeconds(1);
                            // The day's entries are added in the dictionary's enumeration order,
                            // not by time.
                            listChatDay.AddRange(idic.Values.ToList());
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so the days collected before the failure stay
                // in listChatDay and are still appended below.
                MyDeBug.debug("战报记录发送内容统计线程" + ex.ToString());
            }
            try
            {
                // Results reach the shared list only here, after the connection is closed. The
                // handle is set afterwards, so a caller blocked on Item4 finds every collected day
                // already in m_listSourceChatDay.
                m_listSourceChatDay.AddRange(listChatDay);
            }
            finally
            {
                GC.Collect();
            }
            if (null != tuple.Item4)
                tuple.Item4.Set();
        }
    }
}
