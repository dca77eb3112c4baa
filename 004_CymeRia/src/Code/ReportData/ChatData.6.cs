/*
 * Rebuilds the per-day talk-page chat report for one month from the chat history database into the
 * report cache database. SyncTalkPageChatData first reads a stored calculation mark and the period
 * of one probed history row, and stops early when the two match. Otherwise it splits the rest of
 * the month into ranges of about eleven days and starts one thread per range on
 * ThreadGetTalkPageDataDay, each with its own ManualResetEvent. Once every event is set, it writes
 * each entry of m_listTalkPageChatDay to rep_tap_chat_day in one transaction under PublicClass's
 * flag lock and then moves the mark through FlagData. The BackgroundWorker is polled between
 * stages, so a cancel returns false without committing or moving the mark.
 */
using Newtonsoft.Json;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
  public partial class ChatData
  {
    /// <summary>
    /// 从聊天日志获取聊天数据
    /// </summary>
    public Boolean SyncTalkPageChatData(DateTime dtMonth, BackgroundWorker worker)
    {
      Boolean resultFlag = false;

      // Without a stored mark, the search starts at dtMonth itself and dtCalcTimeStart stays
      // MinValue, which later sends every day down the plain insert path.
      DateTime dtChatSearchStart = dtMonth;
      DateTime dtCalcTimeStart = DateTime.MinValue;
      //取得需要计算的最小时间
      object calcStart = FlagData.GetFlag(dtMonth, ReportModel.ReportType.ChatTalkPage, ReportModel.TimeType.Date);
      // A null flag or one equal to DateTime.MinValue counts as no earlier calculation. Otherwise
      // the mark becomes both the thread search start and the boundary that decides which days are
      // merged with stored rows.
      if (calcStart != null && (DateTime)calcStart != DateTime.MinValue)
      {
        dtChatSearchStart = (DateTime)calcStart;
        dtCalcTimeStart = (DateTime)calcStart;
      }

      // The month bounds are half-open: for a March dtMonth, dtMonthStart is March 1 00:00 and
      // dtChatSearchEnd is April 1 00:00, so both the probe query and the batch loop exclude the
      // end.
      DateTime dtMonthStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
      DateTime dtChatSearchEnd = dtMonthStart.AddMonths(1);
      DateTime dtChatSearchStartLast = DateTime.MinValue;

      // Rows sort by ascending id, and period descending only breaks ties within an id, so the
      // single row read below is the one with the lowest id in the month.
      string sqlgetchatdata = "select * from chat where period >=@period and period <@period1 order by id,period desc";
      SQLiteParameter[] sqlParameters = new SQLiteParameter[] { new SQLiteParameter("@period", DbType.Date), new SQLiteParameter("@period1", DbType.Date) };
      sqlParameters[0].Value = dtMonthStart;
      sqlParameters[1].Value = dtChatSearchEnd;

      try
      {
        using (SQLiteConnection sc = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
        {
          sc.Open();
          if (worker.CancellationPending)
          {
            sc.Close();
            resultFlag = false;
            return resultFlag;
          }
          using (SQLiteCommand cmd = new SQLiteCommand(sc))
          {
            //设置 chat 历史库超时时间为 140 秒
            cmd.CommandText = "PRAGMA busy_timeout = 140000;";
            cmd.ExecuteNonQuery();
            cmd.CommandText = sqlgetchatdata;
            cmd.CommandType = CommandType.Text;
            foreach (SQLiteParameter p in sqlParameters)
              cmd.Parameters.Add(p);
            using (SQLiteDataReader sdr = cmd.ExecuteReader())
            {
              // Only the first row is read. With no rows in the month, or an empty period,
              // dtChatSearchStartLast stays MinValue, the comparison below fails and the sync goes
              // ahead.
              if (sdr.Read() && sdr["period"] != null && sdr["period"].ToString().Length > 0)
                dtChatSearchStartLast = Convert.ToDateTime(sdr["period"].ToString());
              sdr.Close();
            }
          }
          // Equality means the stored mark still matches the probed period, so true is returned
          // without touching the report database.
          if (dtChatSearchStartLast == dtChatSearchStart)//如果时间一致表示有数据
          {
            sc.Close();
            resultFlag = true;
            return resultFlag;
          }
          if (worker.CancellationPending)
          {
            sc.Close();
            resultFlag = false;
            return resultFlag;
          }
          sc.Close();
        }
      }
      catch (Exception e)
      {
        // Any failure opening or reading the history file is logged with the exception text and
        // ends the sync with false, leaving the flag unchanged.
        MyDeBug.debug(LanguageHelper.GetString(36848) + e.ToString());
        resultFlag = false;
        return resultFlag;
      }

      // Each batch ends at 23:59:59 of the day MaxCount days after its start, so it spans MaxCount
      // + 1 calendar days.
      const int MaxCount = 10;
      // The list is replaced before any batch thread starts and is read only after WaitAll
      // returns.
      m_listTalkPageChatDay = new List<TalkPageChatDay>();
      List<EventWaitHandle> lstEvent = new List<EventWaitHandle>();

      while (dtChatSearchStart < dtChatSearchEnd)
      {
        // Example: a start of March 1 00:00 gives dtBatch March 11, dtBatchDay March 12 00:00 and
        // a batch end of March 11 23:59:59. The third batch starts March 23 and is clamped to
        // April 1 00:00, and the next start of April 1 00:00:01 ends the loop.
        DateTime dtBatch = dtChatSearchStart.AddDays(MaxCount);
        DateTime dtBatchDay = new DateTime(dtBatch.Year, dtBatch.Month, dtBatch.Day, 0, 0, 0).AddDays(1);
        DateTime dtchatSearchStartTmp = dtBatchDay.AddSeconds(-1);
        if (dtchatSearchStartTmp > dtChatSearchEnd)
          dtchatSearchStartTmp = dtChatSearchEnd;

        // Each thread gets its own unsignalled event in the tuple, along with the range bounds and
        // the worker, and WaitAll below blocks with no timeout until every one of these events is
        // set.
        ManualResetEvent resetEvents = new ManualResetEvent(false);
        lstEvent.Add(resetEvents);
        Thread th = new Thread(new ParameterizedThreadStart(ThreadGetTalkPageDataDay));
        th.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtChatSearchStart, dtchatSearchStartTmp, worker, resetEvents));
        // Adding one second moves the next start to midnight of the following day, so consecutive
        // ranges never share a second.
        dtChatSearchStart = dtchatSearchStartTmp.AddSeconds(1);
      }

      //多线程同步
      WaitHandle[] handles = lstEvent.ToArray();
      // WaitAll accepts at most 64 handles, and one month yields only a few batches.
      WaitHandle.WaitAll(handles);

      // A cancel seen after the threads finish throws their results away: nothing is written and
      // the flag is not moved.
      if (worker.CancellationPending)
      {
        resultFlag = false;
        return resultFlag;
      }

      //将数据写入数据库
      try
      {
        // LockFlagEnter pairs with LockFlagExit in the outer finally, so every return inside this
        // block releases the lock, including the rollbacks and the catch path.
        try
        {
          PublicClass.LockFlagEnter();
          string reportFile = PublicClass.GetCacheFile();
          StringBuilder sb = new StringBuilder();
          StringBuilder sb1 = new StringBuilder();
          StringBuilder sb2 = new StringBuilder();
          // sb reads the stored row for one day and server, sb1 inserts a row and sb2 overwrites
          // every total of an existing row. sb1 and sb2 use the same parameter names, so one array
          // serves both.
          sb.Append(@"select talkfree_total,login_total,total_newmember,averinroomtalktime,averinroomlatime,averinroomtime,averturntime,aversingleturn,turneffect
from rep_tap_chat_day where day = @day and server = @server");
          sb1.Append(@"insert into rep_tap_chat_day(day,server
,talkfree_total,login_total,total_newmember,averinroomtalktime,averinroomlatime,averinroomtime,averturntime,aversingleturn,turneffect)
values(@day,@server
,@talkfree_total,@login_total,@total_newmember,@averinroomtalktime,@averinroomlatime,@averinroomtime,@averturntime,@aversingleturn,@turneffect)");
          sb2.Append(@"update rep_tap_chat_day set talkfree_total = @talkfree_total,login_total = @login_total,total_newmember = @total_newmember,"
              + "averinroomtalktime = @averinroomtalktime,averinroomlatime = @averinroomlatime,averinroomtime = @averinroomtime,"
              + "averturntime = @averturntime,aversingleturn = @aversingleturn,turneffect = @turneffect where day = @day and server = @server");

          //连接数据库进行数据保存
          using (SQLiteConnection sc = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(reportFile)))
          {
            sc.Open();
            SQLiteTransaction transaction;
            using (SQLiteCommand cmd = new SQLiteCommand(sc))
            {
              // The report cache file gets a 10-second busy timeout.
              cmd.CommandText = "PRAGMA busy_timeout = 10000;";
              cmd.ExecuteNonQuery();
            }
            // All writes for the month share one transaction, so a failure or cancel inside the
            // loop rolls back every row written so far.
            transaction = sc.BeginTransaction();

            foreach (TalkPageChatDay tt in m_listTalkPageChatDay)
            {
              bool insert = true;
              if (worker.CancellationPending)
              {
                transaction.Rollback();
                sc.Close();
                resultFlag = false;
                return resultFlag;
              }

              // Every day is inserted directly when there is no mark, as is any day clearly after
              // the mark; days up to the calendar day after the mark are read and merged. Example:
              // with a mark of March 15 10:30 the test compares against March 16 10:30, so March
              // 15 and March 16 are merged while March 17 is inserted.
              if (dtCalcTimeStart == DateTime.MinValue || dtCalcTimeStart.AddDays(1) < tt.Day)
              {
                SQLiteParameter[] sqlParameterResult1 = new SQLiteParameter[]{new SQLiteParameter("@day", DbType.Date), new SQLiteParameter("@server", DbType.String),
                                                                    new SQLiteParameter("@talkfree_total",DbType.Int32),new SQLiteParameter("@login_total",DbType.Int32),
                                                                    new SQLiteParameter("@total_newmember",DbType.Int32),new SQLiteParameter("@averinroomtalktime",DbType.Int32),
                                                                    new SQLiteParameter("@averinroomlatime",DbType.Int32),new SQLiteParameter("@averinroomtime",DbType.Int32),
                                                                    new SQLiteParameter("@averturntime",DbType.Int32),new SQLiteParameter("@aversingleturn",DbType.Int32),
                                                                    new SQLiteParameter("@turneffect",DbType.String)};
                sqlParameterResult1[0].Value = tt.Day;
                sqlParameterResult1[1].Value = tt.Server;
                sqlParameterResult1[2].Value = tt.TalkFreeTotal;
                sqlParameterResult1[3].Value = tt.LoginTotal;
                sqlParameterResult1[4].Value = tt.TotalNewMember;
                sqlParameterResult1[5].Value = tt.AverInRoomTalkTime;
                sqlParameterResult1[6].Value = tt.AverInRoomLATime;
                sqlParameterResult1[7].Value = tt.AverInRoomTime;
                sqlParameterResult1[8].Value = tt.AverTurnTime;
                sqlParameterResult1[9].Value = tt.AverSingleTurn;
                // The turneffect column stores the string that GetTurnEffectResult builds from the
                // entry's dictionary.
                sqlParameterResult1[10].Value = GetTurnEffectResult(tt.turneffect);

                using (SQLiteCommand cmd2 = new SQLiteCommand(sc))
                {
                  cmd2.Transaction = transaction;
                  cmd2.CommandText = sb1.ToString();
                  cmd2.CommandType = CommandType.Text;
                  foreach (SQLiteParameter p in sqlParameterResult1)
                    cmd2.Parameters.Add(p);

                  Int32 integer = cmd2.ExecuteNonQuery();
                  cmd2.Parameters.Clear();
                  // An insert that reports zero affected rows aborts the whole month with a
                  // rollback and false.
                  if (integer == 0)
                  {
                    transaction.Rollback();
                    sc.Close();
                    resultFlag = false;
                    return resultFlag;
                  }
                }
              }
              else
              {
                // Only day and server are bound here, and they locate the one stored row read
                // below, if there is one.
                SQLiteParameter[] sqlParameter = new SQLiteParameter[] { new SQLiteParameter("@day", DbType.Date), new SQLiteParameter("@server", DbType.String) };
                sqlParameter[0].Value = tt.Day;
                sqlParameter[1].Value = tt.Server;

                using (SQLiteCommand cmd = new SQLiteCommand(sc))
                {
                  cmd.Transaction = transaction;
                  cmd.CommandText = sb.ToString();
                  cmd.CommandType = CommandType.Text;
                  foreach (SQLiteParameter p in sqlParameter)
                    cmd.Parameters.Add(p);
                  using (SQLiteDataReader sdr = cmd.ExecuteReader())
                  {
                    // When a stored row exists, the entry switches to update mode and the stored
                    // values are added onto the fresh ones, so the rewritten row holds old plus
                    // new figures.
                    if (sdr.Read())
                    {
                      insert = false;
                      Int32 italkfree_total;
                      // TryParse leaves 0 when a column is null, empty or not an integer, so such
                      // a column adds nothing.
                      Int32.TryParse(sdr["talkfree_total"].ToString(), out italkfree_total);
                      Int32 ilogin_total;
                      Int32.TryParse(sdr["login_total"].ToString(), out ilogin_total);
                      Int32 itotal_newmember;
                      Int32.TryParse(sdr["total_newmember"].ToString(), out itotal_newmember);
                      Int32 iaverinroomtalktime;
                      Int32.TryParse(sdr["averinroomtalktime"].ToString(), out iaverinroomtalktime);
                      Int32 iaverinroomlatime;
                      Int32.TryParse(sdr["averinroomlatime"].ToString(), out iaverinroomlatime);
                      Int32 iaverinroomtime;
                      Int32.TryParse(sdr["averinroomtime"].ToString(), out iaverinroomtime);
                      Int32 iaverturntime;
                      Int32.TryParse(sdr["averturntime"].ToString(), out iaverturntime);
                      Int32 iaversingleturn;
                      Int32.TryParse(sdr["aversingleturn"].ToString(), out iaversingleturn);

                      string sturneffect = sdr["turneffect"].ToString();
                      // Stored turneffect text is parsed into key/count pairs. Counts for keys
                      // already in tt.turneffect are summed and new keys are added.
                      Dictionary<int, int> dicturneffecttmp = GetTurnEffecatValue(sturneffect);
                      if (dicturneffecttmp.Count > 0)
                      {
                        foreach (KeyValuePair<int, int> item in dicturneffecttmp)
                        {
                          if (tt.turneffect.ContainsKey(item.Key))
                            tt.turneffect[item.Key] = tt.turneffect[item.Key] + item.Value;
                          else
                            tt.turneffect.Add(item.Key, item.Value);
                        }
                      }

                      tt.TalkFreeTotal += italkfree_total;
                      tt.LoginTotal += ilogin_total;
                      tt.TotalNewMember += itotal_newmember;
                      tt.AverInRoomTalkTime += iaverinroomtalktime;
                      tt.AverInRoomLATime += iaverinroomlatime;
                      tt.AverInRoomTime += iaverinroomtime;
                      tt.AverTurnTime += iaverturntime;
                      tt.AverSingleTurn += iaversingleturn;
                    }
                    sdr.Close();
                  }
                }

                // These parameters are built after the merge, so they carry the combined totals,
                // or the fresh totals alone when no stored row was found.
                SQLiteParameter[] sqlParameterResult2 = new SQLiteParameter[]{new SQLiteParameter("@day", DbType.Date), new SQLiteParameter("@server", DbType.String),
                                                                    new SQLiteParameter("@talkfree_total",DbType.Int32),new SQLiteParameter("@login_total",DbType.Int32),
                                                                    new SQLiteParameter("@total_newmember",DbType.Int32),new SQLiteParameter("@averinroomtalktime",DbType.Int32),
                                                                    new SQLiteParameter("@averinroomlatime",DbType.Int32),new SQLiteParameter("@averinroomtime",DbType.Int32),
                                                                    new SQLiteParameter("@averturntime",DbType.Int32),new SQLiteParameter("@aversingleturn",DbType.Int32),
                                                                    new SQLiteParameter("@turneffect",DbType.String)};
                sqlParameterResult2[0].Value = tt.Day;
                sqlParameterResult2[1].Value = tt.Server;
                sqlParameterResult2[2].Value = tt.TalkFreeTotal;
                sqlParameterResult2[3].Value = tt.LoginTotal;
                sqlParameterResult2[4].Value = tt.TotalNewMember;
                sqlParameterResult2[5].Value = tt.AverInRoomTalkTime;
                sqlParameterResult2[6].Value = tt.AverInRoomLATime;
                sqlParameterResult2[7].Value = tt.AverInRoomTime;
                sqlParameterResult2[8].Value = tt.AverTurnTime;
                sqlParameterResult2[9].Value = tt.AverSingleTurn;
                sqlParameterResult2[10].Value = GetTurnEffectResult(tt.turneffect);

                using (SQLiteCommand cmd2 = new SQLiteCommand(sc))
                {
                  cmd2.Transaction = transaction;
                  // insert stays true only when the select found no row for this day and server.
                  if (insert)
                    cmd2.CommandText = sb1.ToString();
                  else
                    cmd2.CommandText = sb2.ToString();
                  cmd2.CommandType = CommandType.Text;
                  foreach (SQLiteParameter p in sqlParameterResult2)
                    cmd2.Parameters.Add(p);

                  Int32 integer = cmd2.ExecuteNonQuery();
                  cmd2.Parameters.Clear();
                  if (integer == 0)
                  {
                    transaction.Rollback();
                    sc.Close();
                    resultFlag = false;
                    return resultFlag;
                  }
                }
              }
            }
            // The commit runs only after every entry is written. An empty list still commits and
            // goes on to update the flag.
            transaction.Commit();
            sc.Close();
          }
        }
        catch (Exception e)
        {
          // Write errors are logged and return false. The flag update below is skipped, so the
          // next run starts from the old mark.
          MyDeBug.debug(LanguageHelper.GetString(38144) + e.ToString());
          resultFlag = false;
          return resultFlag;
        }
      }
      finally
      {
        PublicClass.LockFlagExit();
      }

      //插入计算记录
      FlagData.UpdateFlags(dtMonth, LanguageHelper.GetString(38230), dtChatSearchStartLast);
      resultFlag = true;
      return resultFlag;
    }
  }
}
