/*
 * Copies one month of chat statistics from the history database into the per-day chat table of the
 * report cache database, merging with days already stored there. It reads the last-synced time
 * flag and the newest LogDateTime in SourceChat, and stops early if nothing was logged since that
 * flag. Otherwise it runs ThreadGetSourceDataDay on one thread per 11-day slice of the range, and
 * waits until every thread sets its ManualResetEvent. It then writes every entry of
 * m_listSourceChatDay, which is emptied just before the threads start, in one transaction while
 * PublicClass's flag lock is held. Only after a successful commit is the flag moved to the newest
 * history time; cancellation through the BackgroundWorker returns false between stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using CymeRia.Properties;
using CymeRia.Code.ReportModel;
using System.ComponentModel;
using System.Threading;
using CymeRia.Code;
namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {

        #region 基础数据同步
        /// <summary>
        /// 添加历史数据到 聊天 表格中
        /// 已存在的当天记录会与新数据合并
        /// </summary>
        /// <param name="dtMonth"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        public bool SyncSourceChatData(DateTime dtMonth, BackgroundWorker worker)
        {
            // Without a stored flag the range starts at dtMonth itself.
            DateTime dtFirstDay = dtMonth;
            // dtLastTime stays MinValue when the month was never synced, which later turns off
            // merging with stored rows.
            DateTime dtLastTime = DateTime.MinValue;
            // The flag holds the history time reached by the previous sync of this month, as
            // written by UpdateFlags at the end.
            object objResult = FlagData.GetFlag(dtMonth, ReportType.ChatSource, TimeType.Date);
            if ((objResult != null) && ((DateTime)objResult != DateTime.MinValue))
            {
                //从上次同步的时间开始
                dtFirstDay = (DateTime)objResult;
                dtLastTime = (DateTime)objResult;
            }

            // dtCurrent is the first of the month whatever day dtMonth falls on; dtNextMonth is
            // both the loop limit and the clamp for the last slice.
            DateTime dtCurrent = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);//当前月的第一天
            DateTime dtNextMonth = dtCurrent.AddMonths(1);//下个月的第一天
            DateTime dtHistoryLast = DateTime.MinValue;
            string strSql = @"select max(LogDateTime) as DateTime 
                                            from SourceChat";
            SQLiteParameter[] parSync = new SQLiteParameter[] {
                    new SQLiteParameter("@BeginTime", DbType.Date),
                    new SQLiteParameter("@EndTime", DbType.Date)
                    };
            // The month bounds are bound as @BeginTime and @EndTime on the command that reads the
            // newest log time.
            parSync[0].Value = dtCurrent;
            parSync[1].Value = dtNextMonth;

            //历史日志中的最后时间
            try
            {
                using (SQLiteConnection dbcon = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    dbcon.Open();
                    if (worker.CancellationPending)
                    {
                        dbcon.Close();
                        return false;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(dbcon))
                    {
                        // The prepare statement runs on the same connection before the max query.
                        cmd.CommandText = "<sql:history prepare>";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = strSql;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter par in parSync)
                        {
                            cmd.Parameters.Add(par);
                        }
                        using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // An empty SourceChat gives a NULL max, which reads as DBNull with
                                // an empty string form, so dtHistoryLast stays MinValue.
                                if ((reader["DateTime"] != null) && (reader["DateTime"].ToString().Length > 0))
                                {
                                    // A value DateTime.Parse cannot read throws, and the catch
                                    // below ends the sync with false.
                                    dtHistoryLast = DateTime.Parse(reader["DateTime"].ToString());
                                }
                            }
                            reader.Close();
                        }
                    }
                    //没有新的数据
                    if (dtHistoryLast == dtFirstDay)
                    {
                        dbcon.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        dbcon.Close();
                        return false;
                    }
                    dbcon.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the history database returns false before any thread
                // is started.
                MyDeBug.debug(string.Concat("加载新增老玩家分组数据过程出错", ex.ToString()));
                return false;
            }

            // A slice runs from its start to the end of the day ten days later, so it covers
            // eleven calendar days: starting Jan 1 00:00, the first slice ends Jan 11 23:59:59.
            int iThreadDays = 10;//每个线程处理的天数
            m_listSourceChatDay = new List<SourceChatDay>();
            List<EventWaitHandle> waitHandleList = new List<EventWaitHandle>();
            // For January the slices are Jan 1 to Jan 11 23:59:59, then Jan 12 to Jan 22 23:59:59,
            // then Jan 23 to Feb 1 00:00 after the clamp. The next start is then Feb 1 00:00:01,
            // which is past dtNextMonth and ends the loop after three threads.
            while (dtFirstDay <= dtNextMonth)
            {
                DateTime dtDay = dtFirstDay.AddDays(iThreadDays);
                // The end is cut back to midnight, so a start of Jan 5 14:30 gives dtDay Jan 15
                // 14:30, dtDayEnd Jan 16 00:00 and an end of Jan 15 23:59:59.
                DateTime dtDayEnd = new DateTime(dtDay.Year, dtDay.Month, dtDay.Day, 0, 0, 0).AddDays(1);
                DateTime dtEndTime = dtDayEnd.AddSeconds(-1);
                // The last slice never reaches past the first moment of the next month.
                if (dtEndTime > dtNextMonth)
                {
                    dtEndTime = dtNextMonth;
                }
                // Each thread gets its own unsignalled event inside a tuple of start, end, worker
                // and event, and the main thread waits on that event.
                ManualResetEvent manualEvent = new ManualResetEvent(false);
                waitHandleList.Add(manualEvent);
                Thread thread = new Thread(new ParameterizedThreadStart(ThreadGetSourceDataDay));
                thread.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtFirstDay, dtEndTime, worker, manualEvent));

                // Each new slice starts one second after the previous end, so neighbouring slices
                // neither overlap nor leave a gap.
                dtFirstDay = dtEndTime.AddSeconds(1);
            }
            WaitHandle[] waitHandle = waitHandleList.ToArray();
            // Writing to the cache begins only once every slice thread has set its event.
            WaitHandle.WaitAll(waitHandle);
            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                // The flag lock covers the whole cache write, and the finally block releases it on
                // every early return and exception.
                PublicClass.LockFlagEnter();
                string strReportFile = PublicClass.GetCacheFile();
                StringBuilder strQuery = new StringBuilder();
                StringBuilder strAdd = new StringBuilder();
                StringBuilder strModify = new StringBuilder();
                strQuery.Append("<sql:select chat day>");
                strAdd.Append("<sql:insert chat day>");
                strModify.Append("<sql:update chat day>");
                using (SQLiteConnection stcon = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strReportFile)))
                {
                    stcon.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(stcon))
                    {
                        cmd.CommandText = "<sql:report prepare>";
                        cmd.ExecuteNonQuery();
                    }
                    // All days share one transaction, so a failure or cancellation leaves the
                    // cache table as it was before this call.
                    SQLiteTransaction tran = stcon.BeginTransaction();
                    foreach (SourceChatDay chatDay in m_listSourceChatDay)
                    {
                        bool bInsert = true;
                        if (worker.CancellationPending)
                        {
                            // A cancellation during the write loop discards every day already
                            // written in this call.
                            tran.Rollback();
                            stcon.Close();
                            return false;
                        }
                        //判断时间条件，已同步过的日期与已有记录合并
                        if (!((dtLastTime == DateTime.MinValue) || (dtLastTime.AddDays(1) <= chatDay.curretday)))
                        {
                            SQLiteParameter[] parQuery = {
                                                        new SQLiteParameter("@CurrDate", DbType.Date),    //当前时间  
                                                        new SQLiteParameter("@DataGuid", DbType.String)
                                                    };
                            parQuery[0].Value = chatDay.curretday;
                            parQuery[1].Value = chatDay.dataguid;
                            using (SQLiteCommand cmd = new SQLiteCommand(stcon))
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = strQuery.ToString();
                                cmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter par in parQuery)
                                {
                                    cmd.Parameters.Add(par);
                                }
                                using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                                {
                                    if (reader.Read())
                                    {
                                        // A stored row switches this day from insert to update; if
                                        // no row is found, the day is still inserted.
                                        bInsert = false;
                                        int inewuser;
                                        // TryParse leaves 0 for empty or unreadable columns, so
                                        // such values add nothing to the totals.
                                        int.TryParse(reader["newuser"].ToString(), out inewuser);
                                        int inochat;
                                        int.TryParse(reader["nochat"].ToString(), out inochat);
                                        int iallvip;
                                        int.TryParse(reader["allvip"].ToString(), out iallvip);
                                        int ivip0;
                                        int.TryParse(reader["vip0"].ToString(), out ivip0);
                                        int ivip1;
                                        int.TryParse(reader["vip1"].ToString(), out ivip1);
                                        int ivip2;
                                        int.TryParse(reader["vip2"].ToString(), out ivip2);
                                        int ivip3;
                                        int.TryParse(reader["vip3"].ToString(), out ivip3);
                                        int ivip4;
                                        int.TryParse(reader["vip4"].ToString(), out ivip4);
                                        string strEffect = reader["turneffectdata"].ToString();
                                        // Funnel entries are merged by key: the stored value is
                                        // added to the new one for shared keys, and keys found
                                        // only in the stored row are copied over.
                                        Dictionary<int, int> dictEffect = GetTurnEffecatValue(strEffect);
                                        if (dictEffect.Count > 0)
                                        {
                                            foreach (KeyValuePair<int, int> kv in dictEffect)
                                            {
                                                if (chatDay.turneffect.ContainsKey(kv.Key))
                                                {
                                                    chatDay.turneffect[kv.Key] = chatDay.turneffect[kv.Key] + kv.Value;
                                                }
                                                else
                                                { chatDay.turneffect.Add(kv.Key, kv.Value); }
                                            }
                                        }
                                        // The new counts are increased by the stored counts, so
                                        // the update writes the combined total for the day.
                                        chatDay.newuser += inewuser;
                                        chatDay.nochat += inochat;
                                        chatDay.allvip += iallvip;
                                        chatDay.chatvip0 += ivip0;
                                        chatDay.chatvip1 += ivip1;
                                        chatDay.chatvip2 += ivip2;
                                        chatDay.chatvip3 += ivip3;
                                        chatDay.chatvip4 += ivip4;
                                    }
                                    reader.Close();
                                }
                            }
                        }

                        // The same parameter set serves the insert and the update statement.
                        SQLiteParameter[] parAdd = { 
                                                        new SQLiteParameter("@CurrDate", DbType.Date),    //当前时间  
                                                        new SQLiteParameter("@DataGuid", DbType.String),
                                                        new SQLiteParameter("@newuser", DbType.Int32),      //当日新增玩家数	newuser	
                                                        new SQLiteParameter("@nochat", DbType.Int32),      //未发言玩家数	nochat	
                                                        new SQLiteParameter("@allvip", DbType.Int32),      // 聊天总人数	allvip	
                                                        new SQLiteParameter("@chatvip0", DbType.Int32),      //Vip0	vip0	Int	
                                                        new SQLiteParameter("@chatvip1", DbType.Int32),      //Vip1	vip1	Int	
                                                        new SQLiteParameter("@chatvip2", DbType.Int32),      //Vip2	vip2	Int	
                                                        new SQLiteParameter("@chatvip3", DbType.Int32),      //Vip3	vip3	Int	
                                                        new SQLiteParameter("@chatvip4", DbType.Int32),      //Vip4	vip4	Int	
                                                        new SQLiteParameter("@TurnEffectData", DbType.String)  //转化漏斗	turneffectdata	
                                                    };
                        parAdd[0].Value = chatDay.curretday;
                        parAdd[1].Value = chatDay.dataguid;
                        parAdd[2].Value = chatDay.newuser;
                        parAdd[3].Value = chatDay.nochat;
                        parAdd[4].Value = chatDay.allvip;
                        parAdd[5].Value = chatDay.chatvip0;
                        parAdd[6].Value = chatDay.chatvip1;
                        parAdd[7].Value = chatDay.chatvip2;
                        parAdd[8].Value = chatDay.chatvip3;
                        parAdd[9].Value = chatDay.chatvip4;
                        // The merged funnel dictionary is written back as a single string through
                        // GetTurnEffectResult.
                        parAdd[10].Value = GetTurnEffectResult(chatDay.turneffect);
                        using (SQLiteCommand cmd = new SQLiteCommand(stcon))
                        {
                            cmd.Transaction = tran;
                            cmd.CommandText = bInsert ? strAdd.ToString() : strModify.ToString();
                            cmd.CommandType = CommandType.Text;
                            foreach (SQLiteParameter par in parAdd)
                            {
                                cmd.Parameters.Add(par);
                            }
                            int iResult = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                            //没有执行完成，返回失败!
                            if (iResult == 0)
                            {
                                tran.Rollback();
                                stcon.Close();
                                return false;
                            }
                        }
                    }
                    // All days become visible together at the commit.
                    tran.Commit();
                    stcon.Close();
                }
            }
            catch (Exception ex)
            {
                // An exception while writing the cache returns false, so the flag keeps its old
                // value and the next call retries from the same start.
                MyDeBug.debug(string.Concat("同步聊天数据过程出错", ex.ToString()));
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // The flag moves to the newest history log time read at the start, not to the end of
            // the month, and the next call begins its range from that point.
            FlagData.UpdateFlags(dtMonth, "SourceChat", dtHistoryLast);
            return true;
        }
        #endregion
    }
}
