/*
 * Builds per-day call statistics on a worker thread for a date range read from the SQLite history
 * database, and appends them to the shared m_listTalkPageChatDay list. The thread argument packs
 * the range start, the range end, a BackgroundWorker whose CancellationPending is polled, and an
 * EventWaitHandle that is set when the thread finishes or stops. The range is cut into
 * calendar-day slices, and each slice runs the same command with fresh date parameters. Rows are
 * folded into one TalkPageChatDay record per chat_date day string. The shared list is filled under
 * a lock only after the whole range is processed or an exception ends the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.ComponentModel;
using System.Data.SQLite;
using CymeRia.Code;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 通话数据类
    /// </summary>
    public partial class ChatData
    {
        /// <summary>
        /// Thread entry point. obj must be the four-item tuple cast below, and the cast runs before
        /// any try block, so a wrong argument throws without setting the wait handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetTalkPageDataDay(object obj)
        {
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime minvalue = tuple.Item1;
            DateTime maxvalue = tuple.Item2;
            BackgroundWorker worker = tuple.Item3;
            StringBuilder sbFilter = new StringBuilder();
            sbFilter.Append("and h.chat_type in (7,46,48,72)");
            sbFilter.Append("and h.chat_type >7 and h.chat_type <=48");
            // Collects every slice's day records locally, so the shared list is locked only once,
            // at the end.
            List<TalkPageChatDay> pagechatdaylistday = new List<TalkPageChatDay>();
            try
            {
                SQLiteConnection sQLiteConnection = new SQLiteConnection(PublicClass.historyfile + PublicClass.historyfilepwd);
                try
                {
                    sQLiteConnection.Open();
                    // Cancellation is checked once after opening. The early return closes the
                    // connection and sets the wait handle but adds nothing to the shared list.
                    if (worker.CancellationPending)
                    {
                        sQLiteConnection.Close();
                        tuple.Item4.Set();
                        return;
                    }
                    SQLiteCommand sQLiteCommand = new SQLiteCommand(sQLiteConnection);
                    try
                    {
                        // Runs once per call, before any slice, copying each row's sid into the
                        // turn column of tbx3.
                        sQLiteCommand.CommandText = "update tbx3 set turn=sid"; sQLiteCommand.ExecuteNonQuery();
                        sQLiteCommand.CommandType = CommandType.Text;
                        // The text is set once, and only the parameters change between slices.
                        sQLiteCommand.CommandText = sbFilter.ToString();
                        // Each pass handles one slice ending at the last second of minvalue's day,
                        // so the range is walked day by day until minvalue reaches maxvalue.
                        while (minvalue < maxvalue)
                        {
                            // A fresh dictionary per slice keys records by the formatted chat_date
                            // day, so the rows of one slice are grouped per day.
                            Dictionary<string, TalkPageChatDay> dictionary2 = new Dictionary<string, TalkPageChatDay>();
                            // The same command object is reused, so the previous slice's
                            // parameters must be removed before the new ones are added.
                            sQLiteCommand.Parameters.Clear();
                            DateTime dateTime = minvalue.AddDays(1.0);
                            // Example: a minvalue of 14:00 on day D gives D+1 14:00, truncated to
                            // D+1 00:00, minus one second gives D 23:59:59. A slice starting at
                            // 00:00:00 also ends at 23:59:59 of the same day.
                            DateTime dateTime2 = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0).AddSeconds(-1.0);
                            // The last slice is clipped so it never ends past the requested range.
                            if (dateTime2 > maxvalue)
                            {
                                dateTime2 = maxvalue;
                            }
                            // Both bounds are bound as DbType.Date parameters named @mindate and
                            // @maxdate.
                            SQLiteParameter[] array = new SQLiteParameter[2]
                            {
                                new SQLiteParameter("@mindate", DbType.Date),
                                new SQLiteParameter("@maxdate", DbType.Date)
                            };
                            array[0].Value = minvalue;
                            array[1].Value = dateTime2;
                            SQLiteParameter[] array2 = array;
                            foreach (SQLiteParameter value in array2)
                            {
                                sQLiteCommand.Parameters.Add(value);
                            }
                            SQLiteDataReader sQLiteDataReader = (SQLiteDataReader)sQLiteCommand.ExecuteReader();
                            try
                            {
                                while (sQLiteDataReader.Read())
                                {
                                    // Cancellation is also polled per row. This return skips the
                                    // merge, so records from slices that already finished are
                                    // dropped.
                                    if (worker.CancellationPending)
                                    {
                                        sQLiteDataReader.Close();
                                        sQLiteConnection.Close();
                                        tuple.Item4.Set();
                                        return;
                                    }
                                    // turndate is midnight of the slice's day, not of the row's
                                    // own chat_date.
                                    DateTime dateTime3 = new DateTime(dateTime2.Year, dateTime2.Month, dateTime2.Day, 0, 0, 0);
                                    string text = PublicClass.ToDateTime(sQLiteDataReader["chat_date"].ToString()).ToDate_Str();
                                    object obj2 = sQLiteDataReader["turn"];
                                    int result = 0;
                                    // TryParse leaves 0 for an unparsable value. Such a row counts
                                    // as type 0: it adds to chatcount and chatjielon but to no
                                    // named category.
                                    int.TryParse(obj2.ToString(), out result);
                                    int result2 = 0;
                                    int.TryParse(sQLiteDataReader["chat_time"].ToString(), out result2);
                                    int result3 = 0;
                                    int.TryParse(sQLiteDataReader["chat_duration"].ToString(), out result3);
                                    // Types 5, 6 and 7 are reclassified from chat_time and
                                    // chat_duration by PublicClass.GetTalkCountType, and all other
                                    // values are kept.
                                    if (result > 4 && result < 8)
                                    {
                                        result = PublicClass.GetTalkCountType(result2, result3);
                                    }
                                    // The row's sid is mapped to a list of kinds, and each kind is
                                    // tallied in turneffect.
                                    List<int> sidKind = GetSidKind(sQLiteDataReader["sid"].ToString());
                                    // For an existing day record, every counter grows by its
                                    // condition. chatjielon grows for any type other than 1, and
                                    // types 2 to 7 each feed one named counter.
                                    if (dictionary2.ContainsKey(text))
                                    {
                                        TalkPageChatDay talkPageChatDay2 = dictionary2[text];
                                        talkPageChatDay2.chatcount = dictionary2[text].chatcount + 1;
                                        TalkPageChatDay talkPageChatDay3 = dictionary2[text];
                                        talkPageChatDay3.chatjielon = dictionary2[text].chatjielon + ((result != 1) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay4 = dictionary2[text];
                                        talkPageChatDay4.chattudan = dictionary2[text].chattudan + ((result == 5) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay5 = dictionary2[text];
                                        talkPageChatDay5.chatpublic = dictionary2[text].chatpublic + ((result == 6) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay6 = dictionary2[text];
                                        talkPageChatDay6.chatcourier = dictionary2[text].chatcourier + ((result == 7) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay7 = dictionary2[text];
                                        talkPageChatDay7.chatcallyouto = dictionary2[text].chatcallyouto + ((result == 4) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay8 = dictionary2[text];
                                        talkPageChatDay8.chatredial = dictionary2[text].chatredial + ((result == 3) ? 1 : 0);
                                        TalkPageChatDay talkPageChatDay9 = dictionary2[text];
                                        talkPageChatDay9.chatconsult = dictionary2[text].chatconsult + ((result == 2) ? 1 : 0);
                                        // Each kind in the list, repeats included, adds one to its
                                        // turneffect count.
                                        foreach (int item in sidKind)
                                        {
                                            bool flag2 = dictionary2[text].turneffect.ContainsKey(item);
                                            if (!flag2)
                                            {
                                                dictionary2[text].turneffect.Add(item, 1);
                                            }
                                            else
                                            {
                                                Dictionary<int, int> dictionary3 = dictionary2[text].turneffect;
                                                int key = item;
                                                dictionary3[key] = dictionary3[key] + 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The first row for this day string starts every counter
                                        // at this row's values.
                                        TalkPageChatDay talkPageChatDay10 = new TalkPageChatDay();
                                        talkPageChatDay10.turndate = dateTime3;
                                        talkPageChatDay10.dateseason = text;
                                        talkPageChatDay10.chatcount = 1;
                                        talkPageChatDay10.chatjielon = ((result != 1) ? 1 : 0);
                                        talkPageChatDay10.chattudan = ((result == 5) ? 1 : 0);
                                        talkPageChatDay10.chatpublic = ((result == 6) ? 1 : 0);
                                        talkPageChatDay10.chatcourier = ((result == 7) ? 1 : 0);
                                        talkPageChatDay10.chatcallyouto = ((result == 4) ? 1 : 0);
                                        talkPageChatDay10.chatredial = ((result == 3) ? 1 : 0);
                                        talkPageChatDay10.chatconsult = ((result == 2) ? 1 : 0);
                                        talkPageChatDay10.turneffect = new Dictionary<int, int>();
                                        TalkPageChatDay talkPageChatDay11 = talkPageChatDay10;
                                        // Each distinct kind of the first row starts at a count of
                                        // one.
                                        foreach (int item2 in sidKind)
                                        {
                                            bool flag = !talkPageChatDay11.turneffect.ContainsKey(item2);
                                            if (flag)
                                            {
                                                talkPageChatDay11.turneffect.Add(item2, 1);
                                            }
                                        }
                                        dictionary2.Add(text, talkPageChatDay11);
                                    }
                                }
                                // The reader is closed here and disposed in the finally block, so
                                // it is released even if a row throws.
                                sQLiteDataReader.Close();
                            }
                            finally
                            {
                                if (sQLiteDataReader != null)
                                {
                                    sQLiteDataReader.Dispose();
                                }
                            }
                            // The next slice starts one second after this one ended, at 00:00:00
                            // of the following day, so slices neither overlap nor leave gaps at
                            // second resolution.
                            minvalue = dateTime2.AddSeconds(1.0);
                            // The finished slice's day records are appended to the local list in
                            // the dictionary's enumeration order.
                            pagechatdaylistday.AddRange(dictionary2.Values.ToList());
                            // A full garbage collection is forced after each slice.
                            GC.Collect();
                        }
                    }
                    finally
                    {
                        if (sQLiteCommand != null)
                        {
                            sQLiteCommand.Dispose();
                        }
                    }
                    sQLiteConnection.Close();
                }
                finally
                {
                    if (sQLiteConnection != null)
                    {
                        sQLiteConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the range walk. It is logged with a "talkpage" prefix, and
                // the records gathered so far are still merged below.
                MyDeBug.debug("talkpage" + ex.ToString());
            }
            try
            {
                // Locking the shared list serializes this append with any other code that locks
                // the same object.
                Monitor.Enter(m_listTalkPageChatDay);
                m_listTalkPageChatDay.AddRange(pagechatdaylistday);
            }
            finally
            {
                Monitor.Exit(m_listTalkPageChatDay);
            }
            // The handle is set after the merge, so a waiter can read m_listTalkPageChatDay once
            // it is signalled.
            tuple.Item4.Set();
        }
    }
}
