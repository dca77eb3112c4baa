/*
 * Loads visit rows from a SQLite history file one calendar day at a time and groups each day's
 * rows by referrer host into SourceVisitorsDay totals. ThreadGetSourceDataDay runs as a thread
 * entry point and receives a range start, range end, an optional BackgroundWorker and a wait
 * handle packed in a Tuple. It walks the range day by day, then adds its results to the shared
 * static m_listSourceVisitorsDay under a lock. The wait handle is set on cancellation, on
 * completion and after a caught exception, so a caller blocked on it is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ThreadGetSourceDataDay(object obj)
        {
            // The cast throws if the thread argument is not this exact four-item Tuple type.
            var data = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            var dt1 = data.Item1;
            var dt2 = data.Item2;
            EventWaitHandle waitHwnd = data.Item4;

            var builder = new StringBuilder();
            // The command text is built once from PublicClass.htmlfieldname, with "##" replaced by
            // commas, followed by five kv_1 Number values joined by commas, and is reused for
            // every day.
            builder.Append(PublicClass.htmlfieldname.Replace("##", ","));
            builder.Append(PublicClass.kv_1["customdata"].Number + "," +
                               PublicClass.kv_1["customdata1"].Number + "," +
                               PublicClass.kv_1["customdata2"].Number + "," +
                               PublicClass.kv_1["customdata3"].Number + "," + PublicClass.kv_1["customdata4"].Number);

            BackgroundWorker bw = data.Item3;
            var listDays = new List<SourceVisitorsDay>();

            try
            {
                using (var sqliteConnection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    sqliteConnection.Open();
                    // On cancellation the method returns before merging anything, so
                    // m_listSourceVisitorsDay gets no rows from this call.
                    if (null != bw && bw.CancellationPending)
                    {
                        sqliteConnection.Close();
                        waitHwnd.Set();
                        return;
                    }

                    using (SQLiteCommand scmd = new SQLiteCommand(sqliteConnection))
                    {
                        scmd.CommandTimeout = (int)(PublicClass.requestTimeOut * 3.5);
                        scmd.CommandType = CommandType.Text;
                        scmd.CommandText = builder.ToString();

                        while (dt1 < dt2)
                        {
                            var dictionary = new Dictionary<String, SourceVisitorsDay>();
                            // Parameters are cleared on each pass because the same command object
                            // runs once per day.
                            scmd.Parameters.Clear();

                            var nxtDay = dt1.AddDays(1);
                            // The day window ends one second before the next midnight. For
                            // example, if dt1 is 10:00, the window ends at 23:59:59 the same day.
                            // It is clamped to dt2 when the range ends earlier.
                            var dtNextDay = new DateTime(nxtDay.Year, nxtDay.Month, nxtDay.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtNextDay> dt2) dtNextDay = dt2;
                            var dbpts = new SQLiteParameter[]{
                                new SQLiteParameter("@dt1", DbType.Date),
                                new SQLiteParameter("@dt2", DbType.Date)
                            };
                            dbpts[0].Value = dt1;
                            dbpts[1].Value = dtNextDay;

                            foreach (var pt in dbpts)
                                scmd.Parameters.Add(pt);

                            // dayDate is midnight of the window's day and stamps every group built
                            // for it.
                            var dayDate = new DateTime(dtNextDay.Year, dtNextDay.Month, dtNextDay.Day, 0, 0, 0);

                            using (var reader = scmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Cancellation is checked for each row, and all rows gathered
                                    // so far are dropped.
                                    if (null != bw && bw.CancellationPending)
                                    {
                                        reader.Close();
                                        sqliteConnection.Close();
                                        waitHwnd.Set();
                                        return;
                                    }

                                    String referrerHost = reader["Referrerhost"].ToString();

                                    String sourceid = reader["spm"].ToString();
                                    // An empty or whitespace-only spm or VisitorId is stored as an
                                    // empty string in the lists.
                                    if (sourceid == null || sourceid.Trim().Length == 0)
                                        sourceid = "";

                                    String visitorId = reader["VisitorId"].ToString();
                                    if (visitorId == null || visitorId.Trim().Length == 0)
                                        visitorId = "";

                                    String IP = reader["VisitorIP"].ToString();
                                    int intIP = 0;
                                    // A VisitorIP that does not parse as an int counts as 0.
                                    // Customdata2 is handled the same way below.
                                    int.TryParse(IP, out intIP);

                                    int visitCount = 0;
                                    int.TryParse(reader["Customdata2"].ToString(), out visitCount);

                                    // Each day has its own dictionary, so a referrer host
                                    // appearing on two days yields two separate SourceVisitorsDay
                                    // entries.
                                    bool nonExistSourceId = dictionary.ContainsKey(referrerHost) == false;
                                    if (nonExistSourceId)
                                    {
                                        SourceVisitorsDay di = new SourceVisitorsDay();
                                        di.VisitDate = dayDate;
                                        di.Referrerhost = referrerHost;
                                        di.VisitNumber = 1;
                                        di.listCid = new List<String>();
                                        di.listCid.Add(sourceid);
                                        di.listIP = new List<String>();
                                        di.listIP.Add(visitorId);
                                        di.IpNumber = intIP;
                                        // Cid_runing counts the rows whose parsed VisitorIP equals
                                        // 1, while IpNumber sums the parsed values themselves.
                                        di.Cid_runing = (intIP == 1 ? 1 : 0);
                                        di.Ip_runing = visitCount;

                                        dictionary.Add(referrerHost, di);
                                    }
                                    else
                                    {
                                        var spm = dictionary[referrerHost];
                                        // Repeat rows increment VisitNumber and append to both
                                        // lists, so duplicates are kept and listCid and listIP
                                        // stay the same length as VisitNumber.
                                        spm.VisitNumber++;
                                        spm.listCid.Add(sourceid);
                                        spm.listIP.Add(visitorId);
                                        dictionary[referrerHost].IpNumber += intIP;
                                        dictionary[referrerHost].Cid_runing += (intIP == 1 ? 1 : 0);
                                        dictionary[referrerHost].Ip_runing += visitCount;
                                    }
                                }
                                reader.Close();
                            }
                            // The next day starts at the following midnight, one second after the
                            // window end. Because the loop tests dt1 < dt2, a range ending exactly
                            // at a window end stops there.
                            dt1 = dtNextDay.AddSeconds(1);

                            listDays.AddRange(dictionary.Values.ToList());
                        }
                    }

                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // After an error the message is shown, then execution continues, so days already
                // finished are still merged below.
                MessageBox.Show(" 读取数据源表时出现问题...\r\r" + ex.ToString());
            }

            // The shared list is locked because several of these threads may add to it at the same
            // time.
            lock (m_listSourceVisitorsDay)
            {
                m_listSourceVisitorsDay.AddRange(listDays);
            }

            waitHwnd.Set();
        }
    }
}
