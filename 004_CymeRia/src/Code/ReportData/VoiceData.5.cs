/*
 * Builds per-day, per-domain voice-call totals from the DATA_RAW_VOICE table of the history SQLite
 * database, and also provides a date-by-date sync driver and a referer-trimming helper.
 * ThreadGetVoiceSourceDataDay runs on a thread. It receives a tuple of start time, end time,
 * BackgroundWorker and EventWaitHandle, walks the range one calendar day at a time, and folds each
 * day's rows into one VoiceSourceDay per domain. When it finishes, it appends the results to the
 * shared m_listVoiceSourceDay under mylock and signals the wait handle. StartSyncVoiceSourceData
 * expands a range into dates and calls SyncVoiceSourceData for each until cancellation is
 * requested.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ThreadGetVoiceSourceDataDay(object obj)
        {
            // The cast sits outside the try block, so an argument of any other type throws here
            // before the wait handle is ever signaled.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> data = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime StartTime = data.Item1;
            DateTime EndTime = data.Item2;
            BackgroundWorker worker = data.Item3;
            // Results are gathered in this local list so the shared list is touched only once,
            // under the lock at the end.
            List<VoiceSourceDay> listData = new List<VoiceSourceDay>();
            StringBuilder sb = new StringBuilder();
            // Both bounds are inclusive, and the same SQL text is reused for every day slice; only
            // the two parameter values change.
            sb.Append("select S_DOMAINID,S_SPANID,I_CALLTYPE,I_ENDTYPE,I_TALKSTRENGTH,I_BSSMR_AVGRLEV,I_BSSMR_AVGREVNT,I_BSSMR_AVGTALQUA,I_TRAFFIC");
            sb.Append(" from DATA_RAW_VOICE ");
            sb.Append(" Where S_STARTDATETIME>=@StartTime and S_STARTDATETIME<=@EndTime");
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    if (conn.State == System.Data.ConnectionState.Closed)
                    {
                        conn.Open();
                    }
                    // Cancellation is checked once after opening. Returning here still sets Item4
                    // so a waiting caller is released, and it adds nothing to the shared list.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        data.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "delete from UIDATA_VOICE_DAY where I_DATATYPE=@DATATYPE";
                        cmd.Parameters.Clear();
                        cmd.CommandType = CommandType.Text;
                        // This select is the text that actually runs for every slice.
                        cmd.CommandText = sb.ToString(); ;
                        while (StartTime <= EndTime)
                        {
                            Dictionary<string, VoiceSourceDay> dicVoice = new Dictionary<string, VoiceSourceDay>();
                            // Parameters must be cleared each slice; otherwise the command would
                            // carry a second @StartTime and @EndTime.
                            cmd.Parameters.Clear();
                            DateTime temptDay = StartTime.AddDays(1);
                            // The slice ends one second before the midnight after StartTime. A
                            // start of 14:30 gives an end of 23:59:59 on the same day.
                            DateTime tempEndDay = new DateTime(temptDay.Year, temptDay.Month, temptDay.Day, 0, 0, 0).AddSeconds(-1);
                            // The last slice is clamped so it never runs past the caller's
                            // EndTime.
                            if (tempEndDay > EndTime)
                            {
                                tempEndDay = EndTime;
                            }
                            SQLiteParameter[] paras = {
                                new SQLiteParameter("@StartTime", DbType.Date),
                                new SQLiteParameter("@EndTime", DbType.Date)
                            };
                            paras[0].Value = StartTime;
                            paras[1].Value = tempEndDay;

                            foreach (SQLiteParameter para in paras)
                            {
                                cmd.Parameters.Add(para);
                            }
                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // A cancel in mid-read returns without touching
                                    // m_listVoiceSourceDay, so slices already finished in listData
                                    // are dropped as well.
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        data.Item4.Set();
                                        return;
                                    }
                                    VoiceSourceDay day = new VoiceSourceDay();
                                    // Every record of a slice is stamped with midnight of that
                                    // slice's day, not with the row's own time.
                                    DateTime tempTime = new DateTime(tempEndDay.Year, tempEndDay.Month, tempEndDay.Day, 0, 0, 0);
                                    string domain = Convert.ToString(dr["S_DOMAINID"]);
                                    day.m_Time = tempTime;
                                    day.SetDomainID(domain);
                                    int calltype = 0, endtype = 0, talkstrength = 0, avgrlev = 0, avgrevent = 0, avgtalqua = 0;
                                    string strCell = dr["S_SPANID"].ToString();
                                    string calltypes = dr["I_CALLTYPE"].ToString();
                                    string endtypes = dr["I_ENDTYPE"].ToString();
                                    string talkstrengths = dr["I_TALKSTRENGTH"].ToString();
                                    string avgrlevs = dr["I_BSSMR_AVGRLEV"].ToString();
                                    string avgreventes = dr["I_BSSMR_AVGREVNT"].ToString();
                                    string avgtalquas = dr["I_BSSMR_AVGTALQUA"].ToString();
                                    // A failed parse leaves the value at 0, so NULL columns (which
                                    // become empty strings) count as zero.
                                    int.TryParse(calltypes, out calltype);
                                    int.TryParse(endtypes, out endtype);
                                    int.TryParse(talkstrengths, out talkstrength);
                                    int.TryParse(avgrlevs, out avgrlev);
                                    int.TryParse(avgreventes, out avgrevent);
                                    int.TryParse(avgtalquas, out avgtalqua);
                                    // Values 5, 6 and 7 each become 1 by integer division (for
                                    // example, 7 / 5 = 1); every other value passes through
                                    // unchanged.
                                    if (calltype > 4 && calltype < 8) //-- 5,6,7 接收原来4-8 改成0,1
                                    {
                                        calltype = Convert.ToInt32(calltype / 5);
                                    }
                                    // GetSidKind turns the S_SPANID value into a list of ints that
                                    // serve as keys into turneffect.
                                    List<int> tempEffects = GetSidKind(strCell); //扇区对应的Turneffect
                                    // One VoiceSourceDay per domain per slice; later rows for the
                                    // same domain add to the existing entry.
                                    if (dicVoice.ContainsKey(domain))
                                    {
                                        dicVoice[domain].VoiceArriveCount++;
                                        // A row counts as a success unless its final calltype is
                                        // 1. So 0 adds one success, while 6, already converted to
                                        // 1, adds none.
                                        dicVoice[domain].VoiceSuccessCount += calltype == 1 ? 0 : 1;
                                        dicVoice[domain].VoiceDropCount += calltype == 5 ? 1 : 0;
                                        dicVoice[domain].VoiceRefuseCount += calltype == 6 ? 1 : 0;
                                        dicVoice[domain].VoiceBlockCount += calltype == 7 ? 1 : 0;
                                        // TestCount sums the two measures, while PoorCount counts
                                        // rows with a nonzero sum. For example, avgrlev 2 and
                                        // avgrevent 0 add 2 to TestCount and 1 to PoorCount.
                                        dicVoice[domain].TestCount += (avgrlev + avgrevent);
                                        dicVoice[domain].VoicePoorQualityCount += avgtalqua;
                                        dicVoice[domain].LongPoorCount += avgtalqua > 0 ? 1 : 0;
                                        dicVoice[domain].PoorCount += ((avgrlev + avgrevent) > 0 ? 1 : 0);
                                        // For an existing domain, every occurrence of an effect in
                                        // the list adds one, including repeats within the same
                                        // row.
                                        foreach (int effect in tempEffects)
                                        {
                                            if (dicVoice[domain].turneffect.ContainsKey(effect))
                                            {
                                                dicVoice[domain].turneffect[effect]++;
                                            }
                                            else
                                            {
                                                dicVoice[domain].turneffect.Add(effect, 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The first row for a domain seeds the entry with the same
                                        // rules as the accumulating branch, starting each count
                                        // from this row alone.
                                        VoiceSourceDay temp = new VoiceSourceDay();
                                        temp.m_Time = tempTime;
                                        temp.SetDomainID(domain);
                                        temp.VoiceArriveCount = 1;
                                        temp.VoiceCallCount = 0;
                                        temp.TestCount = avgrlev + avgrevent;
                                        temp.VoicePoorQualityCount = avgtalqua;
                                        temp.PoorCount = (avgrlev + avgrevent) > 0 ? 1 : 0;
                                        temp.VoiceSuccessCount = calltype == 1 ? 0 : 1;
                                        temp.VoiceDropCount = calltype == 5 ? 1 : 0;
                                        temp.VoiceRefuseCount = calltype == 6 ? 1 : 0;
                                        temp.VoiceBlockCount = calltype == 7 ? 1 : 0;
                                        temp.LongPoorCount = avgtalqua > 0 ? 1 : 0;
                                        temp.turneffect = new Dictionary<int, int>();
                                        foreach (int effect in tempEffects)
                                        {
                                            // The ContainsKey check means an effect repeated
                                            // within the seeding row's list is counted once.
                                            if (!temp.turneffect.ContainsKey(effect))
                                            {
                                                temp.turneffect.Add(effect, 1);
                                            }
                                        }
                                        dicVoice.Add(domain, temp);
                                    }
                                }
                                dr.Close();
                            }
                            // The next slice starts at 00:00:00 of the following day, so slices
                            // neither overlap nor leave gaps.
                            StartTime = tempEndDay.AddSeconds(1);
                            // The slice's per-domain totals are copied into listData before the
                            // dictionary is cleared.
                            listData.AddRange(dicVoice.Values.ToList());
                            dicVoice.Clear();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // The error is shown in a message box and execution continues. Slices completed
                // before the failure are still appended below, and the handle is still set.
                MessageBox.Show("Datarror" + e.ToString());
            }
            // The lock on mylock serializes this append with any other code that holds the same
            // lock on the shared list.
            lock (mylock)
            {
                m_listVoiceSourceDay.AddRange(listData);
            }
            // Signals the caller waiting on the handle that this day range is done.
            data.Item4.Set();
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartSyncVoiceSourceData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Each date from GetDateList is synced in turn by SyncVoiceSourceData.
            List<DateTime> ldts = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (DateTime dt in ldts)
            {
                // Cancellation is only checked between dates; a date already being synced is not
                // interrupted from here.
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncVoiceSourceData(dt, worker);
            }
        }

        /// <summary>
        /// 获取URL的主机名，如 http://www.example.com/pages?a=1 返回 www.example.com
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDomainURL(object strRefer)
        {
            int tempIndex;
            bool addhttp;
            string hostName;
            // Input that does not begin with "http" (in any letter case) yields an empty string.
            addhttp = !Convert.ToString(strRefer).StartsWith("http", StringComparison.OrdinalIgnoreCase);
            if (addhttp)
            {
                hostName = "";
            }
            else
            {
                // The value is replaced by the Uri's Host. A malformed absolute URI makes the Uri
                // constructor throw, and the exception propagates out of this method.
                strRefer = new Uri(Convert.ToString(strRefer)).Host;
                // This Contains is case-sensitive, so the host must include uppercase "HTTP" to go
                // further; otherwise the result is empty.
                if (!(Convert.ToString(strRefer)).Contains("HTTP"))
                {
                    hostName = "";
                }
                else
                {
                    // The GET_ and POST_ markers are removed, and the text is then cut at its
                    // first slash. Text with no slash is returned whole.
                    strRefer = ((Convert.ToString(strRefer).Replace("GET_", "")).Replace("POST_", ""));

                    tempIndex = (Convert.ToString(strRefer)).IndexOf("/", 0);

                    if (tempIndex == -1)
                    {
                        hostName = Convert.ToString(strRefer);
                    }
                    else
                    {
                        hostName = (Convert.ToString(strRefer)).Substring(0, tempIndex);
                    }
                }
            }
            return hostName;
        }
    }
}
