/*
 * Brings the keyword analysis cache for one month up to date from the history database. The
 * month's recorded sync time from FlagData is compared with the latest execute time the history
 * database reports for that month, and the method stops early when the two match. Otherwise the
 * remaining span is cut into chunks of about eleven days, each handed to its own
 * ThreadGetKeywordAnalysisDataDay thread, and the method waits for all of them. The write phase
 * then reads the shared m_listKeywordAnalysisDay, which is reset before the threads start. Its
 * rows go into the cache database in one transaction under PublicClass's flag lock, either
 * inserted outright or merged with stored rows, and the execute time is then saved as the new
 * flag. The BackgroundWorker's cancellation is polled between steps, and every cancellation or
 * failure returns false without moving the flag.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Data;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class KeywordData
    {
        /// <summary>
        /// 同步从数据库中获取并保存指定月份的关键词分析数据
        /// </summary>
        public bool SyncKeywordAnalysisData(DateTime dtMonth, BackgroundWorker worker)
        {
            // dtStart is the lower bound of the span to fetch. It stays at dtMonth as passed in
            // unless a previous sync recorded an execute time. dtEnd is only assigned per chunk
            // inside the thread loop.
            DateTime dtStart = dtMonth, dtEnd;
            // Stays MinValue when no sync has been recorded, and that later sends every row down
            // the plain insert path.
            DateTime dtLastExecute = DateTime.MinValue;

            // Null and MinValue both mean no earlier sync here. Any other value moves the fetch
            // start and the merge boundary used in the write phase to that time.
            object objExecuteTime = FlagData.GetFlag(dtMonth, ReportType.KeywordAnalysis, TimeType.Date);
            if (objExecuteTime != null && (DateTime)objExecuteTime != DateTime.MinValue)
            {
                dtStart = (DateTime)objExecuteTime;
                dtLastExecute = (DateTime)objExecuteTime;
            }

            // The execute-time query and the chunk loop are both bounded to the calendar month of
            // dtMonth. For a dtMonth of 15 March 10:30, the range runs from 1 March 00:00 up to 1
            // April 00:00.
            DateTime dtMonthBegin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtEndLimit = dtMonthBegin.AddMonths(1);

            DateTime _time = DateTime.MinValue;
            string sqlExecuteTime = SP_GetYKTReportKeywordAnalysisExecuteTime;
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@begintime", DbType.Date),
                new SQLiteParameter("@endtime", DbType.Date)
            };
            // The execute-time query always covers the whole month, whatever start point the flag
            // gave.
            parameters[0].Value = dtMonthBegin;
            parameters[1].Value = dtEndLimit;

            try
            {
                // The first phase touches only the history database, to find out whether anything
                // new exists since the last sync.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();

                    // Cancellation is checked before any command runs, so a cancelled worker
                    // leaves the history database untouched.
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();

                        return false;
                    }

                    using (SQLiteCommand _cmd = new SQLiteCommand(conn))
                    {
                        // This delete takes no parameters and runs before the execute-time check.
                        // It therefore happens even when the method then returns early because
                        // nothing changed.
                        _cmd.CommandText = SP_DelYKTReportKeywordAnalysisData;
                        _cmd.ExecuteNonQuery();

                        // The same command object is reused, and the parameters are attached only
                        // now because the delete above takes none.
                        _cmd.CommandText = sqlExecuteTime;
                        _cmd.CommandType = CommandType.Text;
                        foreach (var _parameter in parameters)
                        {
                            _cmd.Parameters.Add(_parameter);
                        }

                        using (SQLiteDataReader objReader = (SQLiteDataReader)_cmd.ExecuteReader())
                        {
                            if (objReader.Read())
                            {
                                // A database NULL comes back as DBNull, which is not null but
                                // turns into an empty string. The length check is what keeps _time
                                // at MinValue when no execute time is stored. Only the first row
                                // is read.
                                if (objReader[DATA_EXECUTETIME] != null && objReader[DATA_EXECUTETIME].ToString().Length > 0)
                                {
                                    _time = Convert.ToDateTime(objReader[DATA_EXECUTETIME].ToString());
                                }
                            }

                            objReader.Close();
                        }
                    }

                    // An execute time equal to the recorded sync point means nothing new has
                    // arrived. The method then reports success without touching the cache or the
                    // flag.
                    if (_time == dtStart)
                    {
                        conn.Close();
                        return true;
                    }

                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure while opening or querying the history database ends the sync with
                // false. This happens before any thread starts and before the cache or the flag
                // changes.
                MyDeBug.debug("SynKeyWordAnalysisDataException:" + ex.ToString());
                return false;
            }

            // Each thread covers its start day plus the following ten calendar days.
            int nThreadDays = 10;

            // Reset before any thread starts. Once every handle is signalled, the write phase
            // below reads this list as the fetched rows for the whole span.
            m_listKeywordAnalysisDay = new List<KeywordAnalysisDay>();

            List<EventWaitHandle> handleList = new List<EventWaitHandle>();

            while (dtStart < dtEndLimit)
            {
                // The chunk end is pushed to the last second of the day ten days after dtStart.
                // Example: dtStart 10 March 14:00 gives dtNext 20 March 14:00, dtNextDay 21 March
                // 00:00 and dtEnd 20 March 23:59:59. The next chunk then starts at 21 March 00:00,
                // so only the first chunk can start mid-day.
                DateTime dtNext = dtStart.AddDays(nThreadDays);
                DateTime dtNextDay = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, 0, 0, 0);
                dtNextDay = dtNextDay.AddDays(1);
                dtEnd = dtNextDay.AddSeconds(-1);

                // The last chunk is clipped to the month limit. Starting at 23 March, dtEnd would
                // be 2 April 23:59:59 and becomes 1 April 00:00. dtStart then becomes 1 April
                // 00:00:01 and the loop stops.
                if (dtEnd > dtEndLimit)
                    dtEnd = dtEndLimit;

                // One unsignalled event per thread, kept in handleList so the method can block
                // until every chunk is done.
                ManualResetEvent _threadEvent = new ManualResetEvent(false);
                handleList.Add(_threadEvent);
                System.Threading.Thread _thread = new Thread(new ParameterizedThreadStart(ThreadGetKeywordAnalysisDataDay));
                // The tuple carries the chunk bounds, the worker for cancellation checks and the
                // event the thread is given to signal.
                _thread.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtStart, dtEnd, worker, _threadEvent));

                // Each chunk starts one second after the previous one ends, so consecutive chunks
                // neither overlap nor leave a gap at second precision.
                dtStart = dtEnd.AddSeconds(1);
            }

            WaitHandle[] waitHandle = handleList.ToArray();
            // WaitAll is called without a timeout, so this blocks until every event handed to a
            // thread is set. A handle that is never set keeps this call waiting.
            WaitHandle.WaitAll(waitHandle);

            // Cancellation after the fetch stops before the cache is touched. The flag is left
            // unchanged, so the next run fetches the same span again.
            if (worker.CancellationPending == true)
            {
                return false;
            }

            try
            {
                // The flag lock is held for the whole write phase and released in the finally
                // block. Early returns from inside this try therefore release it too.
                PublicClass.LockFlagEnter();

                string reportFile = PublicClass.GetCacheFile();

                // Results go to the cache database file named by PublicClass.GetCacheFile, not to
                // the history database read above.
                using (SQLiteConnection connClass = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(reportFile)))
                {
                    connClass.Open();

                    using (SQLiteCommand command = new SQLiteCommand(connClass))
                    {
                        // This delete runs before the transaction begins, so it takes effect on
                        // its own and stays in effect even if the transaction is later rolled
                        // back.
                        command.CommandText = "Delete From TEMProUnit";
                        command.ExecuteNonQuery();
                    }

                    // All inserts and updates of this run share one transaction. Either every row
                    // is written and committed, or a cancellation or a zero-row result rolls them
                    // all back.
                    SQLiteTransaction trans = connClass.BeginTransaction();

                    foreach (KeywordAnalysisDay data in m_listKeywordAnalysisDay)
                    {
                        bool bAdd = true;

                        // Cancellation is polled per row, and a cancel rolls back everything
                        // written so far in this run.
                        if (worker.CancellationPending == true)
                        {
                            trans.Rollback();
                            connClass.Close();
                            return false;
                        }

                        // Rows whose day begins more than one day after the last sync point are
                        // inserted directly. All others may already have stored totals and take
                        // the lookup-and-merge path. Example: with dtLastExecute at 10 March 14:00
                        // the boundary is 11 March 14:00, so a row beginning 12 March 00:00 is
                        // inserted and one beginning 11 March 00:00 is merged. With no recorded
                        // sync, every row is inserted.
                        if (dtLastExecute == DateTime.MinValue || dtLastExecute.AddDays(1) < data.beginTime)
                        {
                            SQLiteParameter[] parameters1 = new SQLiteParameter[] {
                                new SQLiteParameter("@createtime", DbType.Date),
                                new SQLiteParameter("@identifytype", DbType.String),
                                new SQLiteParameter("@keyword", DbType.String),
                                new SQLiteParameter("@teacher", DbType.String),
                                new SQLiteParameter("@departid", DbType.Int32),
                                new SQLiteParameter("@majorid", DbType.Int32),
                                new SQLiteParameter("@courseid", DbType.Int32),
                                new SQLiteParameter("@collegeid", DbType.Int32),
                                new SQLiteParameter("@gradeid", DbType.Int32),
                                new SQLiteParameter("@classid", DbType.Int32),
                                new SQLiteParameter("@durationminutes", DbType.Int32),
                                new SQLiteParameter("@teachercount", DbType.Int32),
                                new SQLiteParameter("@studentcount", DbType.Int32),
                                new SQLiteParameter("@contentcount", DbType.Int32),
                                new SQLiteParameter("@wordcount", DbType.Int32),
                                new SQLiteParameter("@liveminutes", DbType.Int32),
                                new SQLiteParameter("@teachetime", DbType.Int32),
                                new SQLiteParameter("@turneffect", DbType.String)
                            };

                            parameters1[0].Value = data.beginTime;
                            parameters1[1].Value = data.identifyType;
                            parameters1[2].Value = data.keyword;
                            parameters1[3].Value = data.teacher;
                            parameters1[4].Value = data.departid;
                            parameters1[5].Value = data.majorid;
                            parameters1[6].Value = data.courseid;
                            parameters1[7].Value = data.collegeid;
                            parameters1[8].Value = data.gradeid;
                            parameters1[9].Value = data.classid;
                            parameters1[10].Value = data.durationMinutes;
                            parameters1[11].Value = data.teacherCount;
                            parameters1[12].Value = data.studentCount;
                            parameters1[13].Value = data.contentCount;
                            parameters1[14].Value = data.wordCount;
                            parameters1[15].Value = data.liveMinutes;
                            parameters1[16].Value = data.teachTime;
                            // The turn-effect dictionary is stored as one string column, produced
                            // by AllOperatorData.GetTurnEffectResult.
                            parameters1[17].Value = AllOperatorData.GetTurnEffectResult(data.turneffect);

                            using (SQLiteCommand cmd1 = new SQLiteCommand(connClass))
                            {
                                cmd1.Transaction = trans;

                                cmd1.CommandText = SP_AddYKTReportKeywordAnalysisData;

                                cmd1.CommandType = CommandType.Text;

                                foreach (var _parameter in parameters1)
                                {
                                    cmd1.Parameters.Add(_parameter);
                                }

                                // A result of zero rows means the insert did not take, and the
                                // whole transaction is aborted.
                                int _iReturn = (int)cmd1.ExecuteNonQuery();
                                cmd1.Parameters.Clear();

                                if (_iReturn == 0)
                                {
                                    trans.Rollback();

                                    connClass.Close();

                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The lookup is keyed by day, identify type, keyword and teacher, the
                            // same four values the insert and update write first.
                            SQLiteParameter[] parameters1 = new SQLiteParameter[] {
                                new SQLiteParameter("@createtime", DbType.Date),
                                new SQLiteParameter("@identifytype", DbType.String),
                                new SQLiteParameter("@keyword", DbType.String),
                                new SQLiteParameter("@teacher", DbType.String)
                            };

                            parameters1[0].Value = data.beginTime;
                            parameters1[1].Value = data.identifyType;
                            parameters1[2].Value = data.keyword;
                            parameters1[3].Value = data.teacher;

                            using (SQLiteCommand cmd1 = new SQLiteCommand(connClass))
                            {
                                cmd1.Transaction = trans;

                                cmd1.CommandText = SP_ReadYKTReportKeywordAnalysisData;

                                cmd1.CommandType = CommandType.Text;

                                foreach (var _parameter in parameters1)
                                {
                                    cmd1.Parameters.Add(_parameter);
                                }

                                using (SQLiteDataReader objReader = (SQLiteDataReader)cmd1.ExecuteReader())
                                {
                                    // A found row means the stored totals are added to this
                                    // batch's values, and the row is later updated instead of
                                    // inserted.
                                    if (objReader.Read())
                                    {
                                        bAdd = false;

                                        int nDurationminutes = 0;
                                        int nTeachercount = 0;
                                        int nStudentcount = 0;
                                        int nContentcount = 0;
                                        int nWordcount = 0;
                                        int nLiveminutes = 0;
                                        int nTeachetime = 0;
                                        int hasinteraction = 0;
                                        int nointeraction = 0;
                                        int passivateinteraction = 0;
                                        int activeinteraction = 0;
                                        int innovateinteraction = 0;
                                        int blendedteaching = 0;
                                        int nonblendedteaching = 0;
                                        int valuableinteraction = 0;
                                        // Each stored count is parsed with TryParse, so a NULL or
                                        // non-numeric column counts as 0 instead of throwing.
                                        int.TryParse(objReader[DATA_INTERACTION_NOINTERACTION].ToString(), out nointeraction);
                                        int.TryParse(objReader[DATA_INTERACTION_PASSIVATETINTERACTION].ToString(), out passivateinteraction);
                                        int.TryParse(objReader[DATA_INTERACTION_ACTIVEINTERACTION].ToString(), out activeinteraction);
                                        int.TryParse(objReader[DATA_INTERACTION_INNOVATEINTERACTION].ToString(), out innovateinteraction);
                                        int.TryParse(objReader[DATA_INTERACTION_HAS].ToString(), out hasinteraction);
                                        int.TryParse(objReader[DATA_INTERACTION_BLENDEDTEACHING].ToString(), out blendedteaching);
                                        int.TryParse(objReader[DATA_INTERACTION_NONBLENDEDTEACHING].ToString(), out nonblendedteaching);
                                        int.TryParse(objReader[DATA_INTERACTION_VALUABLEINTERACTION].ToString(), out valuableinteraction);
                                        int.TryParse(objReader[DATA_DURATIONMINUTES].ToString(), out nDurationminutes);
                                        int.TryParse(objReader[DATA_TEACHERCOUNT].ToString(), out nTeachercount);
                                        int.TryParse(objReader[DATA_STUDENTCOUNT].ToString(), out nStudentcount);
                                        int.TryParse(objReader[DATA_CONTENTCOUNT].ToString(), out nContentcount);
                                        int.TryParse(objReader[DATA_WORDCOUNT].ToString(), out nWordcount);
                                        int.TryParse(objReader[DATA_LIVEMINUTES].ToString(), out nLiveminutes);
                                        int.TryParse(objReader[DATA_TEACHETIME].ToString(), out nTeachetime);

                                        string effectValues = objReader[DATA_TURNEFFECT].ToString();
                                        // The stored turn-effect string is parsed back into a
                                        // key-to-count dictionary and summed into data.turneffect
                                        // in place. Example: stored {1:2, 3:5} merged into a batch
                                        // {1:4} gives {1:6, 3:5}.
                                        Dictionary<int, int> dictEffectValue = AllOperatorData.GetTurnEffecatValue(effectValues);
                                        if (dictEffectValue.Count > 0)
                                        {
                                            foreach (KeyValuePair<int, int> dict in dictEffectValue)
                                            {
                                                bool _hasKey = data.turneffect.ContainsKey(dict.Key);
                                                if (_hasKey)
                                                    data.turneffect[dict.Key] = data.turneffect[dict.Key] + dict.Value;
                                                else
                                                {
                                                    data.turneffect.Add(dict.Key, dict.Value);
                                                }
                                            }
                                        }

                                        // Stored totals are added onto the freshly fetched ones,
                                        // so the row written next holds the sum. A batch duration
                                        // of 30 with 45 stored writes 75.
                                        data.durationMinutes = data.durationMinutes + nDurationminutes;
                                        data.teacherCount = data.teacherCount + nTeachercount;
                                        data.studentCount = data.studentCount + nStudentcount;
                                        data.contentCount = data.contentCount + nContentcount;
                                        data.wordCount = data.wordCount + nWordcount;
                                        data.liveMinutes = data.liveMinutes + nLiveminutes;
                                        data.teachTime = data.teachTime + nTeachetime;
                                        data.hasinteraction = data.hasinteraction + hasinteraction;
                                        data.blendedteaching = data.blendedteaching + blendedteaching;
                                        data.nonblendedteaching = data.nonblendedteaching + nonblendedteaching;
                                        data.passivateinteraction = data.passivateinteraction + passivateinteraction;
                                        data.activeinteraction = data.activeinteraction + activeinteraction;
                                        data.innovateinteraction = data.innovateinteraction + innovateinteraction;
                                        data.valuableinteraction = data.valuableinteraction + valuableinteraction;
                                        data.nointeraction = data.nointeraction + nointeraction;
                                    }

                                    objReader.Close();
                                }
                            }

                            // No stored row was found, so the merge path falls back to the same
                            // insert the direct path uses.
                            if (bAdd)
                            {
                                SQLiteParameter[] parameters2 = new SQLiteParameter[] {
                                    new SQLiteParameter("@createtime", DbType.Date),
                                    new SQLiteParameter("@identifytype", DbType.String),
                                    new SQLiteParameter("@keyword", DbType.String),
                                    new SQLiteParameter("@teacher", DbType.String),
                                    new SQLiteParameter("@departid", DbType.Int32),
                                    new SQLiteParameter("@majorid", DbType.Int32),
                                    new SQLiteParameter("@courseid", DbType.Int32),
                                    new SQLiteParameter("@collegeid", DbType.Int32),
                                    new SQLiteParameter("@gradeid", DbType.Int32),
                                    new SQLiteParameter("@classid", DbType.Int32),
                                    new SQLiteParameter("@durationminutes", DbType.Int32),
                                    new SQLiteParameter("@teachercount", DbType.Int32),
                                    new SQLiteParameter("@studentcount", DbType.Int32),
                                    new SQLiteParameter("@contentcount", DbType.Int32),
                                    new SQLiteParameter("@wordcount", DbType.Int32),
                                    new SQLiteParameter("@liveminutes", DbType.Int32),
                                    new SQLiteParameter("@teachetime", DbType.Int32),
                                    new SQLiteParameter("@turneffect", DbType.String)
                                };

                                parameters2[0].Value = data.beginTime;
                                parameters2[1].Value = data.identifyType;
                                parameters2[2].Value = data.keyword;
                                parameters2[3].Value = data.teacher;
                                parameters2[4].Value = data.departid;
                                parameters2[5].Value = data.majorid;
                                parameters2[6].Value = data.courseid;
                                parameters2[7].Value = data.collegeid;
                                parameters2[8].Value = data.gradeid;
                                parameters2[9].Value = data.classid;
                                parameters2[10].Value = data.durationMinutes;
                                parameters2[11].Value = data.teacherCount;
                                parameters2[12].Value = data.studentCount;
                                parameters2[13].Value = data.contentCount;
                                parameters2[14].Value = data.wordCount;
                                parameters2[15].Value = data.liveMinutes;
                                parameters2[16].Value = data.teachTime;
                                parameters2[17].Value = AllOperatorData.GetTurnEffectResult(data.turneffect);

                                using (SQLiteCommand cmd2 = new SQLiteCommand(connClass))
                                {
                                    cmd2.Transaction = trans;

                                    cmd2.CommandText = SP_AddYKTReportKeywordAnalysisData;

                                    cmd2.CommandType = CommandType.Text;

                                    foreach (var _parameter in parameters2)
                                    {
                                        cmd2.Parameters.Add(_parameter);
                                    }

                                    int _iReturn = (int)cmd2.ExecuteNonQuery();
                                    cmd2.Parameters.Clear();

                                    if (_iReturn == 0)
                                    {
                                        trans.Rollback();

                                        connClass.Close();

                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // The update writes the summed values back using the same eighteen
                                // parameters as the insert, in the same order.
                                SQLiteParameter[] parameters2 = new SQLiteParameter[] {
                                    new SQLiteParameter("@createtime", DbType.Date),
                                    new SQLiteParameter("@identifytype", DbType.String),
                                    new SQLiteParameter("@keyword", DbType.String),
                                    new SQLiteParameter("@teacher", DbType.String),
                                    new SQLiteParameter("@departid", DbType.Int32),
                                    new SQLiteParameter("@majorid", DbType.Int32),
                                    new SQLiteParameter("@courseid", DbType.Int32),
                                    new SQLiteParameter("@collegeid", DbType.Int32),
                                    new SQLiteParameter("@gradeid", DbType.Int32),
                                    new SQLiteParameter("@classid", DbType.Int32),
                                    new SQLiteParameter("@durationminutes", DbType.Int32),
                                    new SQLiteParameter("@teachercount", DbType.Int32),
                                    new SQLiteParameter("@studentcount", DbType.Int32),
                                    new SQLiteParameter("@contentcount", DbType.Int32),
                                    new SQLiteParameter("@wordcount", DbType.Int32),
                                    new SQLiteParameter("@liveminutes", DbType.Int32),
                                    new SQLiteParameter("@teachetime", DbType.Int32),
                                    new SQLiteParameter("@turneffect", DbType.String)
                                };

                                parameters2[0].Value = data.beginTime;
                                parameters2[1].Value = data.identifyType;
                                parameters2[2].Value = data.keyword;
                                parameters2[3].Value = data.teacher;
                                parameters2[4].Value = data.departid;
                                parameters2[5].Value = data.majorid;
                                parameters2[6].Value = data.courseid;
                                parameters2[7].Value = data.collegeid;
                                parameters2[8].Value = data.gradeid;
                                parameters2[9].Value = data.classid;
                                parameters2[10].Value = data.durationMinutes;
                                parameters2[11].Value = data.teacherCount;
                                parameters2[12].Value = data.studentCount;
                                parameters2[13].Value = data.contentCount;
                                parameters2[14].Value = data.wordCount;
                                parameters2[15].Value = data.liveMinutes;
                                parameters2[16].Value = data.teachTime;
                                parameters2[17].Value = AllOperatorData.GetTurnEffectResult(data.turneffect);

                                using (SQLiteCommand cmd2 = new SQLiteCommand(connClass))
                                {
                                    cmd2.Transaction = trans;

                                    cmd2.CommandText = SP_UpdateYKTReportKeywordAnalysisData;

                                    cmd2.CommandType = CommandType.Text;

                                    foreach (var _parameter in parameters2)
                                    {
                                        cmd2.Parameters.Add(_parameter);
                                    }

                                    // A zero-row update is handled like a failed insert: the
                                    // transaction is rolled back and the sync returns false.
                                    int _iReturn = (int)cmd2.ExecuteNonQuery();
                                    cmd2.Parameters.Clear();

                                    if (_iReturn == 0)
                                    {
                                        trans.Rollback();

                                        connClass.Close();

                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    // Reached only after every row was written, so the month's cache changes
                    // become visible together.
                    trans.Commit();

                    connClass.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception in the write phase is logged and returns false. The transaction is
                // never committed and the flag keeps its old value.
                MyDeBug.debug("SyncKeywordAnalysisData:" + ex.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the returns after a rollback, so the
                // flag lock is released in those cases as well.
                PublicClass.LockFlagExit();
            }

            // Saved only after a commit, under a key built from the report type and time type
            // names. The stored value is the execute time read at the start. If none was found,
            // MinValue is saved, which the flag check at the top treats as no earlier sync.
            FlagData.UpdateFlags(dtMonth, "ExecuteTime_" + ReportType.KeywordAnalysis + "_" + TimeType.Date, _time);

            return true;
        }
    }
}
