/*
 * Reads voice records from the SQLite history database for a date range one calendar day at a
 * time, groups each day's rows into hourly VoiceDayTime buckets, and appends all buckets to the
 * shared static m_listVoiceDayTime under PublicClass's write lock. ThreadGetVoiceDayTime gets its
 * range, a BackgroundWorker and a wait handle packed into one tuple. It stops early when the
 * worker reports cancellation, and it sets the handle both on those early returns and after the
 * final append, so a waiting caller can continue. GetSourceURL is a separate helper that pulls the
 * text in front of a "</B>" marker out of a database value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Threading;
using CymeRia.Code;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Net.HtmlUI;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {
        /// <summary>
        /// 获取语音数据.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetVoiceDayTime(object obj)
        {
            // The argument must be this exact four-item tuple. Item4 is the handle set on every
            // return path inside the method.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> data = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;

            // start moves forward by one day slice per loop pass, while end stays fixed as the
            // upper bound.
            DateTime start = data.Item1, end = data.Item2;
            BackgroundWorker worker = data.Item3;

            StringBuilder sb = new StringBuilder();
            sb.Append(@" SELECT st, t1990rescode, t1046agentsid, t1010innerport, t1217f, t1218g, t2001wr, t2003yt, t1213i, t1244z");
            // The @START and @END placeholders are filled with fresh parameters for each day slice
            // further down.
            sb.Append(@" FROM t WHERE st BETWEEN @START AND @END");
            List<VoiceDayTime> listVoiceDayTime = new List<VoiceDayTime>();

            try
            {
                // The connection string is built from the history file path and password kept in
                // PublicClass.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked once here, before any query runs. Returning here
                    // adds nothing to the shared list.
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        data.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // This probe statement runs before the real query text is assigned, and
                        // its result is discarded. The same command object is then reused for
                        // every slice.
                        cmd.CommandText = "SELECT * FROM t WHERE 1 = 0";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sb.ToString();
                        
                        // Splits the range into day slices. For example, a start of 14:20 gives
                        // endTime 23:59:59 on the same day, and the next slice begins at 00:00:00
                        // on the following day.
                        while (start < end)
                        {
                            // Buckets are held per slice and keyed by the hour. Slices never
                            // overlap, so a key cannot repeat across slices.
                            Dictionary<DateTime, VoiceDayTime> data1 = new Dictionary<DateTime, VoiceDayTime>();
                            // Clearing first keeps the previous slice's parameters from piling up
                            // on the reused command.
                            cmd.Parameters.Clear();

                            //时间控制
                            DateTime s = start.AddDays(1);
                            DateTime endTime = new DateTime(s.Year, s.Month, s.Day, 0, 0, 0).AddSeconds(-1);
                            // Clamping to end makes the last slice stop at the requested end time
                            // rather than at midnight.
                            if (endTime > end)
                                endTime = end;

                            SQLiteParameter[] Parameters = 
                            { 
                                new SQLiteParameter("@START", DbType.Date),
                                new SQLiteParameter("@END", DbType.Date)  
                            };
                            Parameters[0].Value = start;
                            Parameters[1].Value = endTime;

                            foreach (SQLiteParameter parameter in Parameters)
                                cmd.Parameters.Add(parameter);

                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                #region 有值

                                // Cancellation is checked before each row. Returning here drops
                                // every row collected so far, because the shared list is only
                                // filled at the end.
                                while (dr.Read())
                                {
                                    if (worker.CancellationPending == true)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        data.Item4.Set();
                                        return;
                                    }

                                    string stval = dr["st"].ToString();

                                    // Rows with an empty st, or an st that fails to parse and
                                    // stays MinValue, are skipped and counted nowhere.
                                    if (stval.Length > 0)
                                    {
                                        DateTime sttime = DateTime.MinValue;
                                        DateTime.TryParse(stval, out sttime);

                                        if (sttime == DateTime.MinValue)
                                            continue;

                                        VoiceDayTime record = new VoiceDayTime();
                                        // Truncates the timestamp to its hour, so 14:37:12 becomes
                                        // 14:00:00 and the row joins the 14:00 bucket.
                                        DateTime dtstart = new DateTime(
                                            sttime.Year, sttime.Month, sttime.Day,
                                            sttime.Hour, 0, 0);
                                        record.time = dtstart;

                                        string res = dr["t1990rescode"].ToString();
                                        string sid = dr["t1046agentsid"].ToString();
                                        string par = dr["t1010innerport"].ToString();
                                        string hjhc = dr["t1217f"].ToString();
                                        string tongh = dr["t1218g"].ToString();
                                        string ffq = dr["t2001wr"].ToString();
                                        string fff = dr["t2003yt"].ToString();

                                        if (sid == null || sid.Trim().Length == 0) sid = "";

                                        // Any value that fails to parse leaves its integer at 0.
                                        // For example, an empty t1217f adds nothing to the totalwr
                                        // sum.
                                        int ires; int.TryParse(res, out ires);
                                        int ihjhc; int.TryParse(hjhc, out ihjhc);
                                        int itongh; int.TryParse(tongh, out itongh);
                                        int iffq; int.TryParse(ffq, out iffq);
                                        int ifff; int.TryParse(fff, out ifff);



                                        int ibt; int.TryParse(dr["t1213i"].ToString(), out ibt);
                                        int ibb; int.TryParse(dr["t1244z"].ToString(), out ibb);

                                        // Codes 5, 6 and 7 are replaced by
                                        // PublicClass.GetTalkCountType's result for the t1213i and
                                        // t1244z values. The abandonerr, abandoncol and abandonidl
                                        // counts below therefore use the replaced code.
                                        if (ires > 4 && ires < 8)
                                            ires = PublicClass.GetTalkCountType(ibt, ibb);

                                        // Every integer returned for the t1010innerport value is
                                        // tallied in the bucket's turneffect dictionary.
                                        List<int> kind = GetSidKind(par);
                                        if (data1.ContainsKey(dtstart))
                                        {
                                            VoiceDayTime VoiceDayTimerecord = data1[dtstart];
                                            //通话总数
                                            VoiceDayTimerecord.totall = VoiceDayTimerecord.totall + 1;
                                            // Every row whose code is not 1 adds one here,
                                            // including rows with codes 5 to 7.
                                            VoiceDayTimerecord.abandonsec = VoiceDayTimerecord.abandonsec + (ires == 1 ? 0 : 1);
                                            //错拨
                                            VoiceDayTimerecord.abandonerr = VoiceDayTimerecord.abandonerr + (ires == 5 ? 1 : 0);
                                            VoiceDayTimerecord.abandoncol = VoiceDayTimerecord.abandoncol + (ires == 6 ? 1 : 0);
                                            VoiceDayTimerecord.abandonidl = VoiceDayTimerecord.abandonidl + (ires == 7 ? 1 : 0);
                                            //WR时长
                                            VoiceDayTimerecord.totalwr = VoiceDayTimerecord.totalwr + (ihjhc + itongh);
                                            //YT时长
                                            VoiceDayTimerecord.totalyt = VoiceDayTimerecord.totalyt + iffq;
                                            //有外拨的座席
                                            VoiceDayTimerecord.seatdial = VoiceDayTimerecord.seatdial + (ifff > 0 ? 1 : 0);
                                            // A row counts toward seatinagent when the t1217f and
                                            // t1218g values add up to more than zero.
                                            VoiceDayTimerecord.seatinagent = VoiceDayTimerecord.seatinagent + (ihjhc + itongh > 0 ? 1 : 0);
                                            foreach (int item in kind)
                                            {
                                                // In an existing bucket, each entry in kind adds
                                                // one. A value that appears twice in kind therefore
                                                // adds two.
                                                if (data1[dtstart].turneffect.ContainsKey(item))//如果key存在
                                                    data1[dtstart].turneffect[item] = data1[dtstart].turneffect[item] + 1;
                                                else
                                                    data1[dtstart].turneffect.Add(item, 1);//如果key不存在
                                            }
                                        }
                                        else
                                        {
                                            // The first row of an hour creates the bucket and
                                            // starts every counter from that row's values.
                                            VoiceDayTime VoiceDayTimerecord = new VoiceDayTime();
                                            VoiceDayTimerecord.time = dtstart;
                                            VoiceDayTimerecord.totall = 1;
                                            VoiceDayTimerecord.abandonall = 0;
                                            VoiceDayTimerecord.totalwr = ihjhc + itongh;
                                            VoiceDayTimerecord.totalyt = iffq;
                                            VoiceDayTimerecord.seatdial = ifff > 0 ? 1 : 0;
                                            VoiceDayTimerecord.abandonsec = ires == 1 ? 0 : 1;
                                            VoiceDayTimerecord.abandonerr = ires == 5 ? 1 : 0;
                                            VoiceDayTimerecord.abandoncol = ires == 6 ? 1 : 0;
                                            VoiceDayTimerecord.abandonidl = ires == 7 ? 1 : 0;
                                            VoiceDayTimerecord.seatinagent = ihjhc + itongh > 0 ? 1 : 0;
                                            VoiceDayTimerecord.turneffect = new Dictionary<int, int>() { };
                                            foreach (int item in kind)
                                            {
                                                // In a new bucket, each distinct kind value starts
                                                // at 1. A value listed twice in kind is still
                                                // recorded only once here.
                                                if (!VoiceDayTimerecord.turneffect.ContainsKey(item))
                                                    VoiceDayTimerecord.turneffect.Add(item, 1);
                                            }
                                            data1.Add(dtstart, VoiceDayTimerecord);
                                        }
                                    }

                                    #endregion

                                }
                                dr.Close();
                            }
                            // The next slice starts one second after endTime. When endTime was
                            // clamped to end, start becomes end plus one second and the loop
                            // exits.
                            start = endTime.AddSeconds(1);

                            // The slice's hourly buckets are added to the local list in the
                            // dictionary's enumeration order.
                            listVoiceDayTime.AddRange(data1.Values.ToList());
                            // Processes pending Windows messages between slices, each time a slice
                            // finishes.
                            Application.DoEvents();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged. Buckets from slices that finished before the failure
                // remain in listVoiceDayTime and are still appended below.
                MyDeBug.debug("获取语音统计："+ex.ToString());
            }
            try
            {
                // The write lock guards the shared static list, and it is released in the finally
                // block even if AddRange throws.
                PublicClass.m_listVoiceDayTime_lock.EnterWriteLock();
                m_listVoiceDayTime.AddRange(listVoiceDayTime);
            }
            finally
            {
                PublicClass.m_listVoiceDayTime_lock.ExitWriteLock();
            }
            // The handle is set only after the append, so a caller woken by it can already read
            // the new buckets.
            data.Item4.Set();
        }

        /// <summary>
        /// 获取转入源.
        /// </summary>
        /// <param name="strRefer"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSourceURL(object strRefer)
        {
            int index;
            string strConnec;

            // A DBNull value yields an empty string.
            if (Convert.IsDBNull(strRefer))
            {
                strConnec = "";
            }
            else
            {
                // Trimming happens only here, so whitespace that the later marker removal exposes
                // is kept. For example, "<!DOCTYPE abc</B>x" becomes " abc" with its leading
                // space.
                strRefer = strRefer.ToString().Trim();

                // Only values containing "<!DOCTYPE" produce text. Any other value returns an
                // empty string.
                if (strRefer.ToString().Contains("<!DOCTYPE"))
                {
                    strRefer = strRefer.ToString().Replace("<!DOCTYPE", "").Replace("!>", "");

                    // Keeps everything before the first "</B>". When there is no such marker, the
                    // whole cleaned string is returned.
                    index = strRefer.ToString().IndexOf("</B>", 0);
                    if (index == -1)
                        strConnec = strRefer.ToString();
                    else
                        strConnec = strRefer.ToString().Substring(0, index);
                }
                else
                {
                    strConnec = "";
                }
            }

            return strConnec;
        }
    }
}
