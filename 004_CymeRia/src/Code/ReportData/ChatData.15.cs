/*
 * Copies one month of per-day chat time-slot statistics from the password-protected history
 * database into the report cache database. SyncChatDayTimeData first reads the earliest combined
 * send timestamp inside the month and stops early when it equals the resume point stored by
 * FlagData. Otherwise it splits the span from the resume point to the month end into chunks, runs
 * ThreadGetChatDayTime on a separate thread for each chunk, and waits for every chunk's
 * ManualResetEvent. Under PublicClass's flag lock it then writes each ChatDayTime in
 * m_listChatDayTimeDay in one transaction, using the two helpers below, and records the new flag.
 * BackgroundWorker cancellation is checked between stages, and both a cancel and a failure return
 * false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using System.Collections.Concurrent;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 聊天记录数据获取类
    /// </summary>
    public partial class ChatData
    {
        #region 同步群发聊天时段数据
        /// <summary>
        /// 同步群发聊天时段数据
        /// </summary>
        /// <param name="dtMonth">要读取的月份</param>
        /// <param name="worker">后台Task</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncChatDayTimeData(DateTime dtMonth, BackgroundWorker worker)
        {
            // dtStart is where the chunked reading begins; it moves to the stored last-sync time
            // when FlagData has one, so only newer messages are read.
            DateTime dtStart = dtMonth;
            DateTime dtLastSync = DateTime.MinValue;
            object objLastSync = FlagData.GetFlag(dtMonth, ReportType.ChatDay, TimeType.Date);
            // A null flag or DateTime.MinValue both mean the month has never been synced;
            // dtLastSync then stays MinValue, which later makes every day a plain insert.
            if (objLastSync != null && (DateTime)objLastSync != DateTime.MinValue)
            {
                dtStart = (DateTime)objLastSync;
                dtLastSync = (DateTime)objLastSync;
            }

            // Month bounds are taken from the year and month only, so any day or time carried by
            // dtMonth is dropped; for March this gives March 1 00:00 to April 1 00:00.
            DateTime dtMinTime = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtMaxTime = dtMinTime.AddMonths(1);
            DateTime dtMinUpdate = DateTime.MinValue;

            // Finds the earliest "SendDate SendTime" string in the month; with no matching rows
            // min() yields NULL and dtMinUpdate keeps DateTime.MinValue.
            string strSql = "select min(SendDate || ' ' || SendTime) from SourceChat where SendDate || ' ' || SendTime >= @StartTime And SendDate || ' ' || SendTime <= @EndTime";
            SQLiteParameter[] parameters = { new SQLiteParameter("@StartTime", DbType.Date),
                                                  new SQLiteParameter("@EndTime", DbType.Date) };

            parameters[0].Value = dtMinTime;
            parameters[1].Value = dtMaxTime;
            List<SourceChat> m_listSourceChat = new List<SourceChat>();

            //查询开始时间发送的数据
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();

                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }

                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText = WindowModel.GetSqlChatDay(59913);
                        command.ExecuteNonQuery();

                        command.CommandText = strSql;
                        command.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                            command.Parameters.Add(parameter);

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A NULL column comes back as DBNull, whose ToString() is empty,
                                // so the length test leaves dtMinUpdate unchanged in that case.
                                if (reader[WindowModel.GetColumnName(30323)] != null 
                                    && reader[WindowModel.GetColumnName(30323)].ToString().Length > 0)
                                {
                                    dtMinUpdate = Convert.ToDateTime(reader[WindowModel.GetColumnName(30323)].ToString());
                                }
                            }
                            reader.Close();
                        }
                    }

                    // When the earliest message time equals the resume point there is nothing new
                    // to read, so the method reports success without starting threads or touching
                    // the cache or the flag.
                    if (dtMinUpdate == dtStart)
                    {
                        conn.Close();
                        return true;
                    }

                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Any read error is logged and ends the sync before anything is written, so the
                // flag keeps its old value.
                MyDeBug.debug(Lang.GetText(61562) + ex.ToString());
                return false;
            }

            // Number of days added to a chunk's start before it is cut at the following midnight.
            int thNum = 5;
            // The shared result list is replaced here; it is read only after WaitAll returns, once
            // every chunk thread has signalled.
            m_listChatDayTimeDay = new List<ChatDayTime>();
            List<EventWaitHandle> m_Signals = new List<EventWaitHandle>();

            while (dtStart < dtMaxTime)
            {
                // Chunk end example: start March 1 00:00 gives dtNext March 6 00:00, dtSplit March
                // 7 00:00, dtEnd March 6 23:59:59, so one chunk spans six calendar days. A start
                // of March 3 10:30 ends at March 8 23:59:59.
                DateTime dtNext = dtStart.AddDays(thNum);
                DateTime dtSplit = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, 0, 0, 0);
                dtSplit = dtSplit.AddDays(1);
                DateTime dtEnd = dtSplit.AddSeconds(-1);
                // The last chunk is clamped to the month end, and the next start, dtMaxTime plus
                // one second, ends the loop.
                if (dtEnd > dtMaxTime)
                {
                    dtEnd = dtMaxTime;
                }

                // Each chunk gets its own unsignalled event, passed to the thread in the tuple
                // with the chunk's bounds and the worker so it can observe cancellation.
                ManualResetEvent m_manualResetEvent = new ManualResetEvent(false);
                m_Signals.Add(m_manualResetEvent);
                new Thread(new ParameterizedThreadStart(ThreadGetChatDayTime)).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtStart, dtEnd, worker, m_manualResetEvent));

                dtStart = dtEnd.AddSeconds(1);
            }

            // Blocks until every chunk event is set. A 31-day month started at its first midnight
            // gives six chunks, far below WaitAll's 64-handle limit.
            WaitHandle.WaitAll(m_Signals.ToArray());

            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                try
                {
                    // The flag lock is taken before the cache writes, and the outer finally
                    // releases it on every path out, including the early returns and the catch.
                    PublicClass.LockFlagEnter();
                    string strReportFile = PublicClass.GetCacheFile();
                    StringBuilder sbSelect = new StringBuilder();
                    StringBuilder sbInsert = new StringBuilder();
                    StringBuilder sbUpdate = new StringBuilder();
                    sbSelect.Append(WindowModel.GetSqlChatDay(59945));
                    sbInsert.Append(WindowModel.GetSqlChatDay(59988));
                    sbUpdate.Append(WindowModel.GetSqlChatDay(59966));

                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strReportFile)))
                    {
                        conn.Open();

                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            command.CommandText = WindowModel.GetSqlChatDay(54598);
                            command.ExecuteNonQuery();
                        }

                        // All days are written in one transaction, so a cancel or a failed
                        // statement rolls back the whole month and no partial result stays in the
                        // cache.
                        SQLiteTransaction t = conn.BeginTransaction();
                        foreach (ChatDayTime chatDayTime in m_listChatDayTimeDay)
                        {
                            bool bNew = true;
                            if (worker.CancellationPending)
                            {
                                t.Rollback();
                                conn.Close();
                                return false;
                            }

                            // Days more than one day after the last sync cannot already be stored
                            // and are inserted directly. With dtLastSync March 10 14:00, a March
                            // 12 row is inserted, while a March 11 row goes to the
                            // lookup-and-merge path.
                            if (dtLastSync == DateTime.MinValue || dtLastSync.AddDays(1) < chatDayTime.SendDate)
                            {
                                if (ExecuteChatDayTimeCommand(conn, t, sbInsert.ToString(), CreateChatDayTimeParameters(chatDayTime)) == 0)
                                {
                                    t.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                            else
                            {
                                // The lookup runs on the same transaction, so it also sees rows
                                // written earlier in this loop.
                                SQLiteParameter[] searchParameters = { new SQLiteParameter("@SendDate", DbType.Date) };
                                searchParameters[0].Value = chatDayTime.SendDate;

                                using (SQLiteCommand commandSearch = new SQLiteCommand(conn))
                                {
                                    commandSearch.Transaction = t;
                                    commandSearch.CommandText = sbSelect.ToString();
                                    commandSearch.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter parameter in searchParameters)
                                    {
                                        commandSearch.Parameters.Add(parameter);
                                    }

                                    using (SQLiteDataReader reader = commandSearch.ExecuteReader())
                                    {
                                        if (reader.Read())
                                        {
                                            bNew = false;
                                            int iGroupHour;
                                            // TryParse leaves zero for NULL or non-numeric stored
                                            // values, so a bad column adds nothing instead of
                                            // throwing.
                                            int.TryParse(reader["GroupHour"].ToString(), out iGroupHour);
                                            int iActiveTime;
                                            int.TryParse(reader["ActiveTime"].ToString(), out iActiveTime);
                                            int iChatMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(28504)].ToString(), out iChatMessageNum);
                                            int iForwardMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(28524)].ToString(), out iForwardMessageNum);
                                            int iImageMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(28160)].ToString(), out iImageMessageNum);
                                            int iFileMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(28664)].ToString(), out iFileMessageNum);
                                            int iGifMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(30618)].ToString(), out iGifMessageNum);
                                            int iCallMessageNum;
                                            int.TryParse(reader[WindowModel.GetColumnName(30646)].ToString(), out iCallMessageNum);

                                            // Stored counts are added to the freshly read ones,
                                            // and the update then writes the sums back for that
                                            // date.
                                            chatDayTime.GroupHour = chatDayTime.GroupHour + iGroupHour;
                                            chatDayTime.ActiveTime = chatDayTime.ActiveTime + iActiveTime;
                                            chatDayTime.ChatMessageNum = chatDayTime.ChatMessageNum + iChatMessageNum;
                                            chatDayTime.ForwardMessageNum = chatDayTime.ForwardMessageNum + iForwardMessageNum;
                                            chatDayTime.ImageMessageNum = chatDayTime.ImageMessageNum + iImageMessageNum;
                                            chatDayTime.FileMessageNum = chatDayTime.FileMessageNum + iFileMessageNum;
                                            chatDayTime.GifMessageNum = chatDayTime.GifMessageNum + iGifMessageNum;
                                            chatDayTime.CallMessageNum = chatDayTime.CallMessageNum + iCallMessageNum;
                                        }
                                        reader.Close();
                                    }
                                }

                                // bNew stays true when no row exists for the date, so even near
                                // the last sync a missing day is inserted.
                                string strSave = bNew ? sbInsert.ToString() : sbUpdate.ToString();
                                // A return of zero affected rows counts as failure and rolls back
                                // everything written so far.
                                if (ExecuteChatDayTimeCommand(conn, t, strSave, CreateChatDayTimeParameters(chatDayTime)) == 0)
                                {
                                    t.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }

                        t.Commit();
                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // A write error is logged and returns false after the transaction is
                    // abandoned; the finally still releases the flag lock.
                    MyDeBug.debug(Lang.GetText(61562) + ex.ToString());
                    return false;
                }
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            // The flag is updated only after a successful commit, with the earliest message time
            // found in the first query.
            FlagData.UpdateFlags(dtMonth, "", dtMinUpdate);

            return true;
        }

        /// <summary>
        /// 生成聊天时段数据的参数
        /// </summary>
        private static SQLiteParameter[] CreateChatDayTimeParameters(ChatDayTime chatDayTime)
        {
            // Builds a fresh parameter array for each record. The names must match the
            // placeholders in the insert and update statements, and the insert and update both use
            // this same set.
            SQLiteParameter[] dayParameters = { 
                                            new SQLiteParameter("@SendDate",  DbType.Date),
                                            new SQLiteParameter("@GroupHour", DbType.Int32), 
                                            new SQLiteParameter("@ActiveTime", DbType.Int32),
                                            new SQLiteParameter("@ChatMessageNum", DbType.Int32),
                                            new SQLiteParameter("@ForwardMessageNum", DbType.Int32),
                                            new SQLiteParameter("@ImageMessageNum", DbType.Int32),
                                            new SQLiteParameter("@FileMessageNum", DbType.Int32),
                                            new SQLiteParameter("@GifMessageNum", DbType.Int32),
                                            new SQLiteParameter("@CallMessageNum", DbType.Int32)};

            // SendDate keys the row, and the lookup in SyncChatDayTimeData matches on the same
            // value.
            dayParameters[0].Value = chatDayTime.SendDate;
            dayParameters[1].Value = chatDayTime.GroupHour;
            dayParameters[2].Value = chatDayTime.ActiveTime;
            dayParameters[3].Value = chatDayTime.ChatMessageNum; //聊天消息数
            dayParameters[4].Value = chatDayTime.ForwardMessageNum; //转发消息数
            dayParameters[5].Value = chatDayTime.ImageMessageNum; //图片消息数
            dayParameters[6].Value = chatDayTime.FileMessageNum; //文件消息数
            dayParameters[7].Value = chatDayTime.GifMessageNum; //Gif消息数
            dayParameters[8].Value = chatDayTime.CallMessageNum; //通话消息数
            return dayParameters;
        }

        /// <summary>
        /// 在事务中执行聊天时段数据的保存语句
        /// </summary>
        private static int ExecuteChatDayTimeCommand(SQLiteConnection conn, SQLiteTransaction t, string strSql, SQLiteParameter[] dayParameters)
        {
            // Runs one insert or update inside the caller's transaction and returns the affected
            // row count, which the caller treats as failure when it is zero.
            using (SQLiteCommand commandSave = new SQLiteCommand(conn))
            {
                commandSave.Transaction = t;
                commandSave.CommandText = strSql;
                commandSave.CommandType = CommandType.Text;
                foreach (SQLiteParameter p in dayParameters)
                {
                    commandSave.Parameters.Add(p);
                }
                int nResult = commandSave.ExecuteNonQuery();
                // The command's parameter list is emptied before the command is disposed.
                commandSave.Parameters.Clear();
                return nResult;
            }
        }
        #endregion
    }
}
