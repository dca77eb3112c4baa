/*
 * Aggregates voice call rows from the password-protected SQLite history file into per-day, per-SID
 * summaries. The thread procedure walks a time range one calendar day at a time, reads rows
 * through a single reused command, folds each row into a dictionary keyed by trimmed SID, and
 * collects each day's summaries in a local list. When it finishes, it appends that list to the
 * shared m_listVoiceDomainDay while holding the m_ReadGbLock mutex, then sets the wait handle it
 * was given. The public method splits a range with PublicClass.GetDateList and passes each date to
 * SyncVoiceDomainData until the worker requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Threading;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 语音域数据类
    /// </summary>
    public partial class VoiceData
    {
        /// <summary>
        /// 开启线程处理语音域数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetVoiceDomainDataDay(object obj)
        {
            // The tuple carries the range start, the range end, the worker polled for
            // cancellation, and the handle to set on completion. Each return path shown sets
            // Item4, so a waiting caller is released on cancellation as well as on normal
            // completion.
            Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle> objPara = (Tuple<DateTime, DateTime, BackgroundWorker, System.Threading.EventWaitHandle>)obj;

            // The command text is built once and reused for every day; only the parameters change
            // between iterations.
            StringBuilder sbSQL = new StringBuilder();
              sbSQL.Append("SELECT StartTime");
              sbSQL.Append( ",SID"); 
              sbSQL.Append(",ProblemDesc");
              sbSQL.Append(",EndStatus");
              sbSQL.Append(",S_DistributeResult");
              sbSQL.Append(",S_ReleaseDesc");
              sbSQL.Append(",E_DistributeResult");
              sbSQL.Append(",E_ReleaseDesc");
              sbSQL.Append(",CS_OK_Success ");
              sbSQL.Append(",CS_OK_Route ");

            // This collects the finished days locally. The shared list is touched only once, under
            // the mutex, at the end.
            List<VoiceData.VoiceDomainDay> listSumSection = new List<VoiceData.VoiceDomainDay>();


            DateTime dateful = objPara.Item1;
            DateTime dateto = objPara.Item2;
            BackgroundWorker worker = objPara.Item3;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();

                    // A cancellation right after opening the connection exits before any query
                    // runs. Nothing is merged into the shared list on this path.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        objPara.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //执行
                        cmd.CommandText = "PRAGMA synchronous = OFF";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = sbSQL.ToString();
                        // Each pass covers one window that ends at 23:59:59 of the current day, or
                        // at dateto if that comes first. A start of 10:30 gives a window of 10:30
                        // to 23:59:59. The next window then starts at 00:00:00 of the following
                        // day.
                        while (dateful < dateto)
                        {
                            //明细统计
                            Dictionary<string, VoiceData.VoiceDomainDay> dictSection = new Dictionary<string, VoiceDomainDay>();
                            // The parameters from the previous day must be removed first, or both
                            // days' @begintime and @endtime would be added to the command.
                            cmd.Parameters.Clear();

                            //处理一天的记录
                            DateTime dtbegin = dateful.AddDays(1);
                            DateTime dtend = new DateTime(dtbegin.Year, dtbegin.Month, dtbegin.Day, 0, 0, 0).AddSeconds(-1);
                            // Clamping stops the last window from running past the requested end,
                            // and it also makes the loop end: dateful becomes dtend plus one
                            // second, which is not below dateto.
                            if (dtend > dateto) dtend = dateto;
                            SQLiteParameter[] parameters = new SQLiteParameter[] { 
                                new SQLiteParameter("@begintime", System.Data.DbType.Date),
                                new SQLiteParameter("@endtime", System.Data.DbType.Date)
                            };
                            parameters[0].Value = dateful;
                            parameters[1].Value = dtend;
                            foreach (SQLiteParameter parameter in parameters)
                            {
                                cmd.Parameters.Add(parameter);
                            }


                            using (SQLiteDataReader rd = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (rd.Read())
                                {
                                    // Cancellation is checked on every row. Leaving here discards
                                    // the current day and all earlier days gathered in
                                    // listSumSection.
                                    if (worker.CancellationPending)
                                    {
                                        rd.Close();
                                        conn.Close();
                                        objPara.Item4.Set();
                                        return;
                                    }

                                    //获取记录
                                    VoiceDomainDay cr;
                                    // Every record in the window is stamped with midnight of the
                                    // window's end date, not with its own StartTime.
                                    DateTime theday = new DateTime(dtend.Year, dtend.Month, dtend.Day, 0, 0, 0);
                                    string strkey = rd["SID"].ToString().Trim();

                                    //添加到分时统计
                                    cr = new VoiceDomainDay();
                                    cr.TheDay = theday;
                                    cr.SectionIndex = strkey;
                                    string sid = rd["EndStatus"].ToString();
                                    string callsid = rd["ProblemDesc"].ToString();
                                    string senddistresult = rd["S_DistributeResult"].ToString();//主叫分发结果
                                    string senddistdesc = rd["S_ReleaseDesc"].ToString();//主叫释放原因
                                    string calldistresult = rd["E_DistributeResult"].ToString();//被叫分发结果
                                    string calldistdesc = rd["E_ReleaseDesc"].ToString();//被叫释放原因

                                    int Success;
                                    // int.TryParse leaves 0 when the text does not parse, so empty
                                    // or non-numeric columns count as 0 in all of these parses.
                                    int.TryParse(rd["CS_OK_Success"].ToString(), out Success);//记录数据完整性
                                    int Route;
                                    int.TryParse(rd["CS_OK_Route"].ToString(), out Route);//记录数据路由状态

                                    int iscallsuccess;
                                    int.TryParse(sid, out iscallsuccess);
                                    int iscallbnum;
                                    int.TryParse(senddistresult, out iscallbnum);
                                    int iscallec;
                                    int.TryParse(senddistdesc, out iscallec);
                                    int iscallfinallysuccess;
                                    int.TryParse(calldistresult, out iscallfinallysuccess);
                                    int isfinallysuccess;
                                    int.TryParse(calldistdesc, out isfinallysuccess);

                                    // An EndStatus of 5, 6 or 7 is replaced by
                                    // PublicClass.GetTalkCountType(Success, Route). The 5/6/7
                                    // counters below therefore use the mapped value, not the raw
                                    // status.
                                    if(iscallsuccess > 4 && iscallsuccess < 8)
                                    {
                                        iscallsuccess = PublicClass.GetTalkCountType(Success, Route);
                                    }


                                    // The kinds returned for ProblemDesc are tallied per SID in
                                    // turneffect.
                                    List<int> lstcreatetype = GetSidKind(callsid);

                                    if (dictSection.ContainsKey(strkey))
                                    {
                                        cr = dictSection[strkey];
                                        cr.callcount++;
                                        // This adds 1 for every row whose status is anything other
                                        // than 1.
                                        cr.hascallsuccess += (iscallsuccess == 1) ? 0 : 1;
                                        cr.hasbnumreorder += (iscallsuccess == 5) ? 1 : 0;
                                        cr.hasbnumnoport += (iscallsuccess == 6) ? 1 : 0;
                                        cr.hascallcongest += (iscallsuccess == 7) ? 1 : 0;
                                        // This sums the caller-side result and release values.
                                        // hascallfailecho, by contrast, counts only the rows where
                                        // that sum is positive.
                                        cr.callconnret += (iscallbnum + iscallec);//主被叫接续失败

                                        cr.callconnretprod += iscallfinallysuccess;//主被叫接续失败（排除被叫声明忙、无应答）
                                        cr.hasecbusy += (isfinallysuccess > 0) ? 1 : 0;
                                        cr.hascallfailecho += (iscallbnum + iscallec > 0) ? 1 : 0;




                                        // Each kind found in the list adds 1 to its count, and a
                                        // kind not yet present starts at 1.
                                        foreach (int iitem in lstcreatetype)
                                        {
                                            if (!dictSection[strkey].turneffect.ContainsKey(iitem))
                                            {
                                                dictSection[strkey].turneffect.Add(iitem, 1);
                                                continue;
                                            }
                                            dictSection[strkey].turneffect[iitem] = dictSection[strkey].turneffect[iitem] + 1;
                                        }
                                    }
                                    else
                                    {
                                        // The first row for a SID creates its record with the same
                                        // per-row rules as above, so a single row gives callcount
                                        // 1 and counters of 0 or 1.
                                        cr = new VoiceDomainDay();
                                        cr.TheDay = theday;
                                        cr.SectionIndex = strkey;
                                        cr.callcount = 1;
                                        cr.hascallzero = 0;
                                        cr.callconnret = (iscallbnum + iscallec);
                                        cr.hasecbusy = (isfinallysuccess > 0) ? 1 : 0;
                                        cr.hasbnumnoport = (iscallsuccess == 6) ? 1 : 0;
                                        cr.hasbnumreorder = (iscallsuccess == 5) ? 1 : 0;
                                        cr.hascallcongest = (iscallsuccess == 7) ? 1 : 0;
                                        cr.hascallsuccess = (iscallsuccess == 1) ? 0 : 1;
                                        cr.callconnretprod = iscallfinallysuccess;
                                        cr.hascallfailecho = (iscallbnum + iscallec > 0) ? 1 : 0;
                                        cr.turneffect = new Dictionary<int, int>();


                                        // For the first row, each kind is entered with 1. Because
                                        // of the ContainsKey check, a kind that appears several
                                        // times in the list is counted only once here.
                                        foreach (int iitem in lstcreatetype)
                                        {
                                            if (!cr.turneffect.ContainsKey(iitem))
                                            {
                                                cr.turneffect.Add(iitem, 1);
                                            }
                                        }
                                        dictSection.Add(strkey, cr);
                                    }
                                }
                                rd.Close();
                            }

                            //数据累计
                            dateful = dtend.AddSeconds(1);
                            listSumSection.AddRange(dictSection.Values.ToList());
                            // The logged date is the next window's start, not the day that was
                            // just processed.
                            MyDeBug.log("VoiceDomain day done: " + dateful.ToString("yyyy-MM-dd"));
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // After an error the method does not return. Days completed before the failure are
                // still merged and the handle is still set.
                System.Windows.Forms.MessageBox.Show("数据查询出错:" + ex.ToString());
            }

            try
            {
                //同步阻塞
                m_ReadGbLock.WaitOne();
                m_listVoiceDomainDay.AddRange(listSumSection);
            }
            finally
            {
                m_ReadGbLock.ReleaseMutex();
            }

            // Setting the handle last means a waiting caller sees this thread's records already in
            // m_listVoiceDomainDay.
            objPara.Item4.Set();
        }
        /// <summary>
        /// 更新语音域数据(按天)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncVoiceDomainData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // The range is expanded into a list of dates, and each date is handled by a separate
            // SyncVoiceDomainData call.
            List<DateTime> liststrparams = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (var item in liststrparams)
            {
                // Cancellation is checked before each date. Dates already handled stay handled,
                // and the remaining ones are skipped.
                bool cancleflag = worker.CancellationPending;
                if (cancleflag)
                {
                    break;
                }
                SyncVoiceDomainData(item, worker);
            }
        }
    }
}
