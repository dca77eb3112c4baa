/*
 * Rebuilds the daily voice statistics for one month and saves them into the cache database. It
 * first reads the month's saved progress flag and checks the history database, and it returns
 * early when the stored date equals the start date. Otherwise it splits the rest of the month into
 * day-aligned chunks and starts one thread per chunk, with each thread given a wait handle. It
 * waits for all of them, then writes each collected VoiceDayTime row inside one transaction under
 * the flag lock. Rows near the last processed date are merged with stored rows, other rows are
 * inserted, and the flag is updated only after a successful commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Net.HtmlUI;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

//  模块说明：员工成分语音日统计数据
namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {
        /// <summary>
        /// Returns true when there is nothing to do or when all rows were saved and the flag was
        /// updated. Returns false on cancellation, on any exception (which is logged), or when a
        /// save affects zero rows. The worker is polled between the main steps and is also passed
        /// to every chunk thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncVoiceDayTimeData(DateTime dtMonth, BackgroundWorker worker)
        {
            DateTime dtMonthStart = dtMonth;
            DateTime dtLastDate = DateTime.MinValue;
            // The stored flag holds the last processed date for this month. When it is set, work
            // resumes from it instead of from dtMonth, and it also decides which rows are merged
            // rather than inserted.
            DateTime? dtMaxDate = FlagData.GetFlag(dtMonth, CymeRia.Code.ReportModel.ReportType.VoiceDay, CymeRia.Code.ReportModel.TimeType.Date) as DateTime?;
            if (dtMaxDate != null && (DateTime)dtMaxDate != DateTime.MinValue)
            {
                dtMonthStart = (DateTime)dtMaxDate;
                dtLastDate = (DateTime)dtMaxDate;
            }

            // The history query always spans the whole calendar month. For example, dtMonth 15 Mar
            // 10:20 gives 1 Mar 00:00 to 1 Apr 00:00.
            DateTime dtQueryBegin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtQueryBEnd = dtQueryBegin.AddMonths(1);

            /**********判断数据库是否已备份数据表*********/
            DateTime dtMaxDB = DateTime.MinValue;
            string sSql = UICommon.GetI18n(94652);
            SQLiteParameter[] PTime = new SQLiteParameter[]
            {
                new SQLiteParameter(UICommon.GetI18n(12724), DbType.Date),
                new SQLiteParameter(UICommon.GetI18n(12748), DbType.Date)
            };
            PTime[0].Value = dtQueryBegin;
            PTime[1].Value = dtQueryBEnd;
            try
            {
                // The history file is opened with its own password. The connection is disposed by
                // the using block even when a return or exception leaves early.
                using (SQLiteConnection sconn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    sconn.Open();
                    if (worker.CancellationPending)
                    {
                        sconn.Close();
                        return false;
                    }
                    using (SQLiteCommand sCmd = new SQLiteCommand(sconn))
                    {
                        // This setup statement runs on the same connection before the date query,
                        // so it must stay ahead of the query.
                        sCmd.CommandText = UICommon.GetI18n(10602);
                        sCmd.ExecuteNonQuery();
                        sCmd.CommandText = sSql;// 查询数据最新日期
                        sCmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter sParameter in PTime)
                        {
                            sCmd.Parameters.Add(sParameter);
                        }
                        using (SQLiteDataReader sdr = (SQLiteDataReader)sCmd.ExecuteReader())
                        {
                            if (sdr.Read())
                            {
                                // dtMaxDB is set only when the column is non-null and parses as an
                                // integer above zero. Otherwise it stays DateTime.MinValue, which
                                // never matches a real start date.
                                if (sdr[UICommon.GetI18n(13978)] != null && int.Parse(sdr[UICommon.GetI18n(13978)].ToString()) > 0)
                                {
                                    dtMaxDB = DateTime.Parse(sdr[UICommon.GetI18n(13978)].ToString());
                                }
                            }
                            sdr.Close();
                        }
                    }
                    /*********根据是否备份数据表 判断是否需要统计********/
                    if (dtMaxDB.CompareTo(dtMonthStart) == 0)  // 当月数据 已备份
                    {
                        // The stored date equals the resume point, so the month is treated as
                        // already complete. Returning true here skips both the threads and the
                        // save.
                        sconn.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        sconn.Close();
                        return false;
                    }
                    sconn.Close();
                }
            }
            catch (Exception exp)
            {
                // Any failure while opening or querying the history database stops the sync before
                // any threads are started.
                MyDeBug.debug(UICommon.GetI18n(35096) + exp.ToString());//查询备份数据表异常
                return false;
            }

            /**********按时间段分线程获取日统计数据**********/
            int iDays = 5;
            // The shared list is replaced before the threads start. It is read below only after
            // every chunk has signalled.
            m_listVoiceDayTime = new List<VoiceDayTime>();
            List<EventWaitHandle> listEw = new List<EventWaitHandle>();
            DateTime dtStart = dtMonthStart;
            while (dtStart < dtQueryBEnd)
            {
                // Each chunk ends at 23:59:59 on the day five days after its start, so it covers
                // six calendar days, and the next chunk starts one second later at midnight. From
                // 1 Mar the chunks are 1–6 Mar, 7–12 Mar and so on. From 25 Mar the end of 30 Mar
                // 23:59:59 is used, and the following chunk from 31 Mar is clamped to 1 Apr 00:00;
                // its next start, 00:00:01, ends the loop.
                DateTime dtNext = dtStart.AddDays(iDays);
                // Dropping the time of day aligns the chunk end to midnight. A resume point of 10
                // Mar 14:00 therefore gets the end 15 Mar 23:59:59.
                DateTime dtDay = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, 0, 0, 0);
                dtDay = dtDay.AddDays(1);
                DateTime dtQueryEnd = dtDay.AddSeconds(-1);
                if (dtQueryEnd > dtQueryBEnd)
                {
                    dtQueryEnd = dtQueryBEnd;
                }
                // Each chunk gets its own unsignalled event, and the thread is handed that event.
                // WaitAll below cannot return until every event in the list has been set.
                ManualResetEvent mreSessionID = new ManualResetEvent(false);
                listEw.Add(mreSessionID);
                Thread thParse = new Thread(ThreadGetVoiceDayTime);
                // The tuple carries the chunk's start and end, the worker for cancellation checks,
                // and the event for that thread to signal.
                thParse.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtStart, dtQueryEnd, worker, mreSessionID));
                dtStart = dtQueryEnd.AddSeconds(1);
            }
            // This blocks the calling thread until every chunk handle is signalled, so the list is
            // complete before cancellation is checked and saving begins.
            EventWaitHandle.WaitAll(listEw.ToArray());
            /**********判断后台任务是否已取消**********/
            if (worker.CancellationPending)
            {
                return false;
            }

            /**********保存日统计数据**********/
            try
            {
                // Saving runs under the flag lock. The finally block releases it on every path,
                // including the returns from inside the loop.
                PublicClass.LockFlagEnter();
                string sDBFile = PublicClass.GetCacheFile();
                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbInsert = new StringBuilder();
                StringBuilder sbUpdate = new StringBuilder();
                sbSelect.Append(UICommon.GetI18n(95926));
                sbInsert.Append(UICommon.GetI18n(96032));
                sbUpdate.Append(UICommon.GetI18n(96640));
                using (SQLiteConnection sconnSave = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(sDBFile)))
                {
                    sconnSave.Open();
                    using (SQLiteCommand sCmdInit = new SQLiteCommand(sconnSave))
                    {
                        // This setup statement runs on the cache connection before the transaction
                        // begins.
                        sCmdInit.CommandText = UICommon.GetI18n(18320);
                        sCmdInit.ExecuteNonQuery();
                    }
                    // All inserts and updates share this transaction. Any cancellation or zero-row
                    // save rolls it back, so the cache gets either every row or none of them.
                    SQLiteTransaction sTrans = (SQLiteTransaction)sconnSave.BeginTransaction();

                    // A new parameter array is built for each save because the parameter objects
                    // are attached to the command that runs them. The insert and update statements
                    // both use this same twelve-value layout.
                    Func<VoiceDayTime, SQLiteParameter[]> createParams = vdtItem =>
                    {
                        SQLiteParameter[] sParams = new SQLiteParameter[]
                        {
                            new SQLiteParameter(UICommon.GetI18n(18374), DbType.Date),
                            new SQLiteParameter(UICommon.GetI18n(18406), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(13900), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(97238), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(97268), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(97294), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(97318), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(13924), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(13942), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(13960), DbType.Int32),
                            new SQLiteParameter(UICommon.GetI18n(18560), DbType.String),
                            new SQLiteParameter(UICommon.GetI18n(97352), DbType.Int32)
                        };
                        sParams[0].Value = vdtItem.date;
                        sParams[1].Value = vdtItem.calltotal;
                        sParams[2].Value = vdtItem.callin;
                        sParams[3].Value = vdtItem.callout;
                        sParams[4].Value = vdtItem.answered;
                        sParams[5].Value = vdtItem.unanswered;
                        sParams[6].Value = vdtItem.talktime;
                        sParams[7].Value = vdtItem.ringtime;
                        sParams[8].Value = vdtItem.holdtime;
                        sParams[9].Value = vdtItem.waittime;
                        // The turn-effect dictionary is stored as a single string column through
                        // GetTurnEffectResult. GetTurnEffecatValue reads it back during a merge.
                        sParams[10].Value = GetTurnEffectResult(vdtItem.turneffect);
                        sParams[11].Value = vdtItem.turncount;
                        return sParams;
                    };

                    // Returns the number of rows affected. Every caller treats 0 as a failed save
                    // and rolls back.
                    Func<string, SQLiteParameter[], int> execSave = (sText, sParams) =>
                    {
                        using (SQLiteCommand sCmdSave = new SQLiteCommand(sconnSave))
                        {
                            sCmdSave.Transaction = sTrans;
                            sCmdSave.CommandText = sText;
                            sCmdSave.CommandType = CommandType.Text;
                            foreach (SQLiteParameter sParameter in sParams)
                            {
                                sCmdSave.Parameters.Add(sParameter);
                            }
                            int iRows = sCmdSave.ExecuteNonQuery();
                            // The parameters are cleared before the command is disposed.
                            sCmdSave.Parameters.Clear();
                            return iRows;
                        }
                    };

                    // Rows are saved in the order the threads added them to the list.
                    foreach (VoiceDayTime vdt in m_listVoiceDayTime)
                    {
                        bool bInsert = true;
                        // Cancellation is checked before each row. Rows saved earlier in this loop
                        // are discarded by the rollback.
                        if (worker.CancellationPending)
                        {
                            sTrans.Rollback();
                            sconnSave.Close();
                            return false;
                        }
                        // With no flag, every row is inserted directly. With a flag, only rows
                        // dated more than one day after it are inserted directly; for example,
                        // with a flag of 10 Mar 00:00, a row for 12 Mar is inserted, while a row
                        // for 11 Mar or earlier goes to the lookup.
                        if (dtLastDate == DateTime.MinValue || dtLastDate.AddDays(1) < vdt.date)
                        {
                            // 新日期数据 直接插入
                            if (execSave(sbInsert.ToString(), createParams(vdt)) == 0)
                            {
                                sTrans.Rollback();
                                sconnSave.Close();
                                return false;
                            }
                        }
                        else
                        {
                            // 已有日期数据 合并后更新
                            SQLiteParameter[] PDate = new SQLiteParameter[] { new SQLiteParameter(UICommon.GetI18n(18374), DbType.Date) };
                            PDate[0].Value = vdt.date;
                            using (SQLiteCommand sCmdQuery = new SQLiteCommand(sconnSave))
                            {
                                sCmdQuery.Transaction = sTrans;
                                sCmdQuery.CommandText = sbSelect.ToString();
                                sCmdQuery.CommandType = CommandType.Text;
                                foreach (SQLiteParameter sParameter in PDate)
                                {
                                    sCmdQuery.Parameters.Add(sParameter);
                                }
                                using (SQLiteDataReader sdr = (SQLiteDataReader)sCmdQuery.ExecuteReader())
                                {
                                    if (sdr.Read())
                                    {
                                        // A stored row was found, so the merged values will be
                                        // written with the update statement instead of inserted.
                                        bInsert = false;
                                        int iCallTotal;
                                        // TryParse leaves 0 when a value cannot be parsed. A NULL
                                        // column converts to an empty string, so it adds nothing
                                        // to the sum.
                                        int.TryParse(sdr[UICommon.GetI18n(18612)].ToString(), out iCallTotal);
                                        int iCallOut;
                                        int.TryParse(sdr[UICommon.GetI18n(97386)].ToString(), out iCallOut);
                                        int iAnswered;
                                        int.TryParse(sdr[UICommon.GetI18n(97414)].ToString(), out iAnswered);
                                        int iUnanswered;
                                        int.TryParse(sdr[UICommon.GetI18n(97438)].ToString(), out iUnanswered);
                                        int iTalkTime;
                                        int.TryParse(sdr[UICommon.GetI18n(97460)].ToString(), out iTalkTime);
                                        int iCallIn;
                                        int.TryParse(sdr[UICommon.GetI18n(13802)].ToString(), out iCallIn);
                                        int iRingTime;
                                        int.TryParse(sdr[UICommon.GetI18n(13824)].ToString(), out iRingTime);
                                        int iHoldTime;
                                        int.TryParse(sdr[UICommon.GetI18n(13840)].ToString(), out iHoldTime);
                                        int iWaitTime;
                                        int.TryParse(sdr[UICommon.GetI18n(13856)].ToString(), out iWaitTime);
                                        string sTurnEffect = sdr[UICommon.GetI18n(18754)].ToString();
                                        int iTurnCount;
                                        int.TryParse(sdr[UICommon.GetI18n(97492)].ToString(), out iTurnCount);
                                        // Turn-effect counts are merged key by key. Shared keys
                                        // are summed and stored-only keys are added, so stored
                                        // {1:2} with new {1:3, 4:1} gives {1:5, 4:1}.
                                        Dictionary<int, int> dicEffect = GetTurnEffecatValue(sTurnEffect);
                                        if (dicEffect.Count > 0)
                                        {
                                            foreach (KeyValuePair<int, int> kvEffect in dicEffect)
                                            {
                                                if (vdt.turneffect.ContainsKey(kvEffect.Key))
                                                {
                                                    vdt.turneffect[kvEffect.Key] = vdt.turneffect[kvEffect.Key] + kvEffect.Value;
                                                }
                                                else
                                                {
                                                    vdt.turneffect.Add(kvEffect.Key, kvEffect.Value);
                                                }
                                            }
                                        }
                                        // Each counter becomes the new chunk value plus the stored
                                        // value. For example, a new calltotal of 7 with a stored 5
                                        // is written as 12.
                                        vdt.calltotal = vdt.calltotal + iCallTotal;
                                        vdt.callin = vdt.callin + iCallIn;
                                        vdt.callout = vdt.callout + iCallOut;
                                        vdt.answered = vdt.answered + iAnswered;
                                        vdt.unanswered = vdt.unanswered + iUnanswered;
                                        vdt.talktime = vdt.talktime + iTalkTime;
                                        vdt.ringtime = vdt.ringtime + iRingTime;
                                        vdt.holdtime = vdt.holdtime + iHoldTime;
                                        vdt.waittime = vdt.waittime + iWaitTime;
                                        vdt.turncount = vdt.turncount + iTurnCount;
                                    }
                                    sdr.Close();
                                }
                            }
                            // No stored row exists for this date, so it falls back to a plain
                            // insert.
                            if (bInsert)
                            {
                                if (execSave(sbInsert.ToString(), createParams(vdt)) == 0)
                                {
                                    sTrans.Rollback();
                                    sconnSave.Close();
                                    return false;
                                }
                            }
                            else
                            {
                                if (execSave(sbUpdate.ToString(), createParams(vdt)) == 0)
                                {
                                    sTrans.Rollback();
                                    sconnSave.Close();
                                    return false;
                                }
                            }
                        }
                    }
                    // The commit happens only after every row was saved with a non-zero row count.
                    sTrans.Commit();
                    sconnSave.Close();
                }
            }
            catch (Exception exp)
            {
                // Exceptions during saving are logged and return false. The transaction is not
                // committed and the flag is not updated.
                MyDeBug.debug(UICommon.GetI18n(97524) + exp.ToString());
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // This step is reached only after a successful commit and after the lock is released.
            // It stores dtMaxDB, the date read from the history database, under this month's flag
            // key.
            FlagData.UpdateFlags(dtMonth, UICommon.GetI18n(97602), dtMaxDB);//保存日统计状态信息

            return true;
        }
    }
}
