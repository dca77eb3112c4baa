/*
 * Tallies per-operator, per-day call counts from the password-protected SQLite history file for a
 * time range and adds them to the shared m_listOperatorInDay list. ThreadGetOperatorInDataDay
 * takes a packed Tuple as its thread argument, reads the range one calendar-day window at a time
 * on a single connection and reused command, and folds each log row into a dictionary keyed by
 * operator id. Before returning it signals the tuple's wait handle so a waiting caller can
 * continue. StartSyncOperatorInData instead walks a list of days and handles each one separately,
 * stopping when the worker asks to cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {

        #region 获取座席状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetOperatorInDataDay(object obj)
        {
            // The cast throws if the thread is started with any other argument type; Item4 is the
            // handle the caller waits on.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> param = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            var dtStart = param.Item1;
            var dtEnd = param.Item2;
            var worker = param.Item3;
            // Turns null and DBNull into "" so the later Split always gets a string.
            Func<object, string> fn = x => (x == null || x == DBNull.Value) ? "" : x.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(@" SELECT iOpeTimeCount.OperatorId,FromId,ToId,callType,iResultIs,BeginTime,EndTime FROM iOpeTimeCount
                            left join strLog ON iOpeTimeCount.OperatorId=strLog.OperatorId
                            and (strLog.BeginTime BETWEEN @dateStart and @dateEnd)
                            WHERE iOpeTimeCount.Date BETWEEN @dateStart and @dateEnd 
                            ");
            // A left-join row with no matching strLog entry has a NULL CallType, and NOT IN on
            // NULL is not true, so such rows are dropped too.
            sb.Append(@" AND strLog.CallType not in(0,1)");//休息以外时间的来电去掉
            List<OperatorInDay> listOpeInData = new List<OperatorInDay>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(string.Format(@"Data Source={0};Pooling=true;Password={1};", PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        param.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Makes LIKE case-sensitive for this connection before the main query text
                        // is loaded into the same command.
                        cmd.CommandText = @"PRAGMA case_sensitive_like = 1;";
                        cmd.ExecuteNonQuery();

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sb.ToString();
                        // Each pass covers one window that ends at the earlier of the current
                        // day's 23:59:59 and dtEnd, so the last window can be shorter.
                        while (dtStart <= dtEnd)
                        {
                            Dictionary<string, OperatorInDay> dicOpeData = new Dictionary<string, OperatorInDay>();
                            // The command is reused, so the previous window's parameters are
                            // removed before the new ones are added.
                            cmd.Parameters.Clear();
                            DateTime dtNextDay = dtStart.AddDays(1);
                            DateTime dtCurrent = new DateTime(dtNextDay.Year, dtNextDay.Month, dtNextDay.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtCurrent > dtEnd) dtCurrent = dtEnd;
                            SQLiteParameter[] pms = new SQLiteParameter[2] { new SQLiteParameter(@"@dateStart", DbType.Date), new SQLiteParameter(@"@dateEnd", DbType.Date), };
                            pms[0].Value = dtStart;
                            pms[1].Value = dtCurrent;
                            foreach (SQLiteParameter pm in pms) cmd.Parameters.Add(pm);
                            using (var rs = cmd.ExecuteReader())
                            {
                                while (rs.Read())
                                {
                                    if (worker.CancellationPending)
                                    {
                                        rs.Close();
                                        conn.Close();
                                        // The wait handle is set on cancellation, but rows
                                        // gathered so far are not added to the shared list.
                                        param.Item4.Set();
                                        return;
                                    }
                                    // Every row is stamped with midnight of the window's day,
                                    // taken from dtCurrent rather than from the row's own times.
                                    DateTime dtDate = new DateTime(dtCurrent.Year, dtCurrent.Month, dtCurrent.Day, 0, 0, 0);
                                    // ToId holds '|'-separated operator ids; "a||b" gives
                                    // ["a","b"], and a row whose ToId is empty or only separators
                                    // is skipped.
                                    string[] ids = fn(rs["ToId"]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (ids.Length == 0) continue;
                                    string strCallType = rs["callType"].ToString();
                                    string strResultIs = rs["iResultIs"].ToString();
                                    string strCallStatus = rs["iCallStatus"].ToString();
                                    int iCallType, iResultIs, iCallStatus, iMainType, iSubType;
                                    // A value that fails to parse leaves its variable at 0, so
                                    // that row is counted as type 0 or status 0.
                                    int.TryParse(strCallType, out iCallType);
                                    int.TryParse(strResultIs, out iResultIs);//来电状态
                                    int.TryParse(strCallStatus, out iCallStatus);
                                    int.TryParse(rs["iMainType"].ToString(), out iMainType);
                                    int.TryParse(rs["iSubType"].ToString(), out iSubType);
                                    // Types 5 to 7 are replaced by the value
                                    // PublicClass.GetTalkCountType returns for the main and sub
                                    // type, and the counters below test the replaced value.
                                    if (iCallType > 4 && iCallType < 8) iCallType = PublicClass.GetTalkCountType(iMainType, iSubType);
                                    // The row is counted once for each id in the list, so an id
                                    // that appears twice in ToId gets two increments.
                                    for (int i = 0; i < ids.Length; i++)
                                    {
                                        string strOpeId = ids[i];
                                        if (!dicOpeData.ContainsKey(strOpeId))
                                        {
                                            // A row with call type 5 and status 2 starts the
                                            // operator with OutCount 1, InCount 1 and
                                            // CallMissCount 1, because OutCount counts every type
                                            // except 1 and CallSucCount counts every status except
                                            // 2.
                                            OperatorInDay opeInfo = new OperatorInDay()
                                            {
                                                Date = dtDate,
                                                OperatorId = strOpeId,
                                                OutCount = iCallType == 1 ? 0 : 1,
                                                InCount = iCallType == 5 ? 1 : 0,
                                                ChuanCount = iCallType == 6 ? 1 : 0,
                                                TransCount = iCallType == 7 ? 1 : 0,
                                                RestCount = iResultIs == 2 ? 1 : 0,
                                                CallSucCount = iCallStatus == 2 ? 0 : 1,
                                                CallMissCount = iCallStatus == 2 ? 1 : 0,
                                                JoinCount = iResultIs == 1 ? 1 : 0,
                                            };
                                            dicOpeData.Add(strOpeId, opeInfo);
                                        }
                                        else
                                        {
                                            var opeInfo = dicOpeData[strOpeId];
                                            opeInfo.OutCount += iCallType == 1 ? 0 : 1;
                                            opeInfo.InCount += iCallType == 5 ? 1 : 0;
                                            opeInfo.ChuanCount += iCallType == 6 ? 1 : 0;
                                            opeInfo.TransCount += iCallType == 7 ? 1 : 0;
                                            opeInfo.RestCount += iResultIs == 2 ? 1 : 0;
                                            opeInfo.CallSucCount += iCallStatus == 2 ? 0 : 1;
                                            opeInfo.CallMissCount += iCallStatus == 2 ? 1 : 0;
                                            opeInfo.JoinCount += iResultIs == 1 ? 1 : 0;
                                        }
                                    }
                                }
                                rs.Close();
                            }
                            // The next window starts one second after this one ends, which is
                            // 00:00:00 of the following day.
                            dtStart = dtCurrent.AddSeconds(1);
                            listOpeInData.AddRange(dicOpeData.Values.ToList());
                            GC.Collect();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; anything already in listOpeInData is still added to
                // the shared list below.
                MyDeBug.debug(string.Format("{0}\n{1}", "分钟统计话务通话数据报错", ex.ToString()));
            }
            try
            {
                // The shared list is only changed while PublicClass's lock flag is held, and the
                // finally block releases it even if AddRange throws.
                PublicClass.LockFlagEnter();
                m_listOperatorInDay.AddRange(listOpeInData);
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            param.Item4.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncOperatorInData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // The days come from PublicClass.GetDateList, and each one is handed to
            // SyncOperatorInData in list order.
            List<DateTime> days = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (var day in days)
            {
                // Cancellation is checked before each day, so a day that has already started runs
                // to its end.
                bool b = worker.CancellationPending;

                if (b)
                {
                    return;
                }
                SyncOperatorInData(day, worker);
            }
        }


        #endregion 获取座席状态
    }
}
