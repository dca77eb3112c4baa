/*
 * Aggregates chat records from the SQLite history database into per-client, per-day counters for a
 * background report. ThreadGetAreaDataDay is a thread entry point that gets a start time, end
 * time, BackgroundWorker and EventWaitHandle in one tuple. It queries the range one calendar day
 * at a time and counts each client's messages by kind and by effect kind. It then appends the
 * results to the shared m_listAreaChatDay. The wait handle is set after publishing and also on
 * cancellation, so a caller can block on it until the thread finishes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// 获取线程
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ThreadGetAreaDataDay(object obj)
        {
            // The argument must be this exact tuple type; the cast sits outside the try block, so
            // a wrong type throws out of the thread uncaught.
            var tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            var date = tuple.Item1;
            var end = tuple.Item2;
            var bw = tuple.Item3;
            StringBuilder sb = new StringBuilder();
            // Rows must have talkstate '1', a non-negative talkkind and a turneffect other than 2;
            // the time range comes from the two parameters bound for each day.
            sb.Append(" SELECT clientsid,sendtime,talkkind,turneffect from rec_table WHERE --USERNAME-- AND sendtime between :StartTime and :EndTime ");
            sb.Append("  AND IFNULL(talkstate,'')='1' and talkkind>=0 and turneffect!=2 ");
            var listAreaChatDay = new List<AreaChatDay>();
            try
            {
                //连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancelling here publishes nothing, but the handle is still set so a waiting
                    // caller is released.
                    if (bw.CancellationPending)
                    {
                        conn.Close();
                        tuple.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        // The same query text is reused for every day; only the parameters are
                        // replaced inside the loop.
                        cmd.CommandText = sb.ToString();
                        //按天查询
                        while (date <= end)
                        {
                            // Holds one entry per uppercased client id for the current day only,
                            // so the counts start from zero each day.
                            Dictionary<string, AreaChatDay> dr = new Dictionary<string, AreaChatDay>();
                            cmd.Parameters.Clear();
                            DateTime start = date.AddDays(1);
                            // The stop time is one second before the next midnight, e.g. a date at
                            // 10:30 gives 23:59:59 of the same day, so each query covers at most
                            // one calendar day.
                            DateTime stop = new DateTime(start.Year, start.Month, start.Day, 00, 00, 00).AddSeconds(-1);
                            // Clamps the last day so the query never reads past the requested end.
                            if (stop > end)
                            {
                                stop = end;
                            }
                            var param = new[]
                            {
                                new SQLiteParameter(":StartTime",DbType.Date),
                                new SQLiteParameter(":EndTime",DbType.Date)
                            };
                            param[0].Value = date;
                            param[1].Value = stop;
                            foreach (var item in param)
                            {
                                cmd.Parameters.Add(item);
                            }
                            using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                //如果放弃，则关闭连接
                                while (reader.Read())
                                {
                                    // Cancellation is checked per row; days already collected in
                                    // the local list are dropped and not published.
                                    if (bw.CancellationPending)
                                    {
                                        reader.Close();
                                        conn.Close();
                                        tuple.Item4.Set();
                                        return;
                                    }
                                    AreaChatDay item = new AreaChatDay();
                                    // Midnight of stop's day labels the row, which is the day
                                    // being queried because stop never crosses into the next day.
                                    var time = new DateTime(stop.Year, stop.Month, stop.Day, 00, 00, 00);
                                    // Uppercasing merges client ids that differ only in letter
                                    // case into one entry.
                                    var key = reader["clientsid"].ToString().ToUpper();
                                    item.AddTime(time);
                                    item.AddClient(key);
                                    var type = reader["talkkind"].ToString();
                                    var entype = reader["turneffect"].ToString();
                                    int itype;
                                    // A failed parse leaves 0, which adds to TalkNumber and
                                    // TalkNumberAndGroup but to no per-kind counter.
                                    int.TryParse(type, out itype);
                                    int itype1;
                                    int.TryParse(reader["entype"].ToString(), out itype1);
                                    int itype2;
                                    int.TryParse(reader["lentype"].ToString(), out itype2);
                                    // For kinds 5 to 7 the kind is replaced by the larger of the
                                    // entype and lentype values, and the counters below use that
                                    // value.
                                    if (itype > 4 && itype < 8)
                                    {
                                        itype = Math.Max(itype1, itype2);
                                    }
                                    // GetSidKind turns the turneffect text into a list of kind
                                    // keys, each tallied in the entry's turneffect dictionary.
                                    List<int> kind = GetSidKind(entype);
                                    if (dr.ContainsKey(key))
                                    {
                                        dr[key].TalkNumber += 1;
                                        // Kind 1 is the only value left out of TalkNumberAndGroup;
                                        // every other value, including 0, adds one.
                                        dr[key].TalkNumberAndGroup += (itype == 1 ? 0 : 1);
                                        dr[key].TalkAudio += (itype == 5 ? 1 : 0);
                                        dr[key].TalkPic += (itype == 6 ? 1 : 0);
                                        dr[key].TalkAttachment += (itype == 7 ? 1 : 0);
                                        dr[key].talkFile += (itype == 4 ? 1 : 0);
                                        dr[key].TalkVote += (itype == 3 ? 1 : 0);
                                        dr[key].TalkText += (itype == 2 ? 1 : 0);
                                        foreach (var i in kind)
                                        {
                                            if (!dr[key].turneffect.ContainsKey(i))
                                            {
                                                dr[key].turneffect.Add(i, 1);
                                            }
                                            else
                                            {
                                                dr[key].turneffect[i] = dr[key].turneffect[i] + 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var day = new AreaChatDay();
                                        day.AddTime(time);
                                        day.AddClient(key);
                                        day.TalkNumber = 1;
                                        day.TalkNumberAndGroup = itype == 1 ? 0 : 1;
                                        day.TalkAudio = itype == 5 ? 1 : 0;
                                        day.TalkPic = itype == 6 ? 1 : 0;
                                        day.TalkAttachment = itype == 7 ? 1 : 0;
                                        day.talkFile = itype == 4 ? 1 : 0;
                                        day.TalkVote = itype == 3 ? 1 : 0;
                                        day.TalkText = itype == 2 ? 1 : 0;
                                        // A new entry starts its own dictionary, and each distinct
                                        // kind in the list starts at a count of 1.
                                        day.turneffect = new Dictionary<int, int>();
                                        foreach (var i in kind)
                                        {
                                            if (!day.turneffect.ContainsKey(i))
                                            {
                                                day.turneffect.Add(i, 1);
                                            }
                                        }
                                        dr.Add(key, day);
                                    }
                                }
                                reader.Close();
                            }


                            // Moves to the midnight after stop; once stop has been clamped to end,
                            // date passes end and the loop stops.
                            date = stop.AddSeconds(1);

                            // Each day's entries are added only after its reader finishes, so the
                            // local list holds whole days only.
                            listAreaChatDay.AddRange(dr.Values.ToList());
                            GC.Collect();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; days already collected are still published below and the
                // handle is still set.
                MyDeBug.debug("[HCReport.ChatData.ThreadGetAreaDataDay]:" + ex);
            }
            try
            {
                // Marks the append to the shared list as a critical region for the host; it is not
                // a lock.
                Thread.BeginCriticalRegion();
                m_listAreaChatDay.AddRange(listAreaChatDay);
            }
            finally
            {
                Thread.EndCriticalRegion();
            }
            // Signals the waiting caller that this thread's results have been appended.
            tuple.Item4.Set();
        }
    }
}
