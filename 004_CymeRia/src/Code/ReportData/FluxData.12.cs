/*
 * Aggregates area visitor rows from the SQLite history database, one day at a time, into per-area
 * daily totals and appends them to the shared m_listAreaVisitorsDay. The thread receives a tuple
 * holding the start and end of the range, a BackgroundWorker whose CancellationPending is polled,
 * and an EventWaitHandle that is set on each return path so a waiting caller can resume. Totals
 * for all days are first gathered in a local list and then merged into the shared list in one step
 * inside a write-lock region on g. A cancelled run sets the handle without merging anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// Thread entry point: obj must be a Tuple&lt;DateTime, DateTime, BackgroundWorker,
        /// EventWaitHandle&gt;, because the cast happens outside the try block and a wrong type
        /// throws before the handle is ever set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ThreadGetAreaDataDay(Object obj)
        {
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> mTuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;

            DateTime mBeginTime = mTuple.Item1;
            DateTime mEndTime = mTuple.Item2;
            BackgroundWorker mBWThis = mTuple.Item3;

            StringBuilder sb = new StringBuilder();
            sb.Append(@"select * from AreaInfo
                                where ServerTime >= ? and ServerTime < ?");

            // 访客结果集
            List<AreaVisitorsDay> listTempAVD = new List<AreaVisitorsDay>();

            try
            {
                using (SQLiteConnection cHistoryDBConnect = new SQLiteConnection(PublicClass.historyfile + PublicClass.historyfilepwd))
                {

                    cHistoryDBConnect.Open();

                    // Cancellation is checked once after opening and again for every row read;
                    // both exits set the handle but add nothing to the shared list.
                    if (mBWThis.CancellationPending == true)
                    {
                        cHistoryDBConnect.Close();
                        mTuple.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand SQLiteHistoryCommand = new SQLiteCommand(cHistoryDBConnect))
                    {
                        SQLiteHistoryCommand.Connection = cHistoryDBConnect;
                        SQLiteHistoryCommand.CommandType = CommandType.Text;
                        SQLiteHistoryCommand.CommandText = sb.ToString();

                        // 按天遍历，数据完即丢，避免长时间统计导致的内存不足问题
                        while (DateTime.Compare(mBeginTime, mEndTime) < 0)
                        {
                            Dictionary<string, AreaVisitorsDay> dictAVD = new Dictionary<string, AreaVisitorsDay>();
                            // The same command is reused for every day, so its parameters are
                            // cleared on each pass; without this each day would add two more
                            // parameters to the collection.
                            SQLiteHistoryCommand.Parameters.Clear();

                            // The window runs from mBeginTime to one second before the next
                            // midnight. For example, a start of 10:30 on day D gives mBeginTemp
                            // 10:30 on D+1 and mEndTemp 23:59:59 on D, and the next pass starts at
                            // midnight of D+1.
                            DateTime mBeginTemp = mBeginTime.AddDays(1);
                            DateTime mEndTemp = new DateTime(mBeginTemp.Year, mBeginTemp.Month, mBeginTemp.Day, 0, 0, 0).AddSeconds(-1);
                            // If the whole range ends earlier in that day, the window is clipped
                            // to mEndTime.
                            if (DateTime.Compare(mEndTemp, mEndTime) >= 0)
                                mEndTemp = mEndTime;

                            // 加载执行语句
                            SQLiteParameter[] cInfoParameters = new SQLiteParameter[]
                            {
                                new SQLiteParameter("@begintime", DbType.Date),
                                new SQLiteParameter("@endtime", DbType.Date)
                            };
                            cInfoParameters[0].Value = mBeginTime;
                            cInfoParameters[1].Value = mEndTemp;

                            foreach (SQLiteParameter taliMeterValue in cInfoParameters)
                                SQLiteHistoryCommand.Parameters.Add(taliMeterValue);

                            // 获取数据集
                            using (SQLiteDataReader sqliteReader = (SQLiteDataReader)SQLiteHistoryCommand.ExecuteReader())
                            {
                                while (sqliteReader.Read())
                                {
                                    if (mBWThis.CancellationPending == true)
                                    {
                                        sqliteReader.Close();
                                        cHistoryDBConnect.Close();
                                        mTuple.Item4.Set();
                                        return;
                                    }

                                    string typeName = sqliteReader["AreaName"].ToString();
                                    string cid = sqliteReader["cid"].ToString();
                                    string sourceip = sqliteReader["SrcIp"].ToString();
                                    string strenter = sqliteReader["IsEnter"].ToString();
                                    int enter = 0;
                                    // A non-numeric IsEnter value counts as 0, and the same
                                    // applies to PeopleNumber below.
                                    int.TryParse(strenter, out enter);
                                    string strpeoplenum = sqliteReader["PeopleNumber"].ToString();
                                    int peoplenum = 0;
                                    int.TryParse(strpeoplenum, out peoplenum);
                                    // Every row in a window is stamped with midnight of mEndTemp's
                                    // day instead of its own ServerTime, so the totals are
                                    // labelled by day.
                                    DateTime serverTime = new DateTime(mEndTemp.Year, mEndTemp.Month, mEndTemp.Day, 0, 0, 0);

                                    // Whitespace-only values are turned into empty strings but are
                                    // still appended, so listCid and listIP always hold one entry
                                    // per row, which matches count.
                                    if (String.IsNullOrWhiteSpace(cid) == true)
                                        cid = "";

                                    if (String.IsNullOrWhiteSpace(sourceip) == true)
                                        sourceip = "";

                                    // The dictionary is created fresh for each window, so there is
                                    // one AreaVisitorsDay per AreaName per day.
                                    bool isExist = dictAVD.ContainsKey(typeName);

                                    if (isExist == false)
                                    {
                                        AreaVisitorsDay ec = new AreaVisitorsDay();
                                        ec.Time = serverTime;
                                        ec.AreaName = typeName;
                                        ec.count = 1;
                                        ec.listCid = new List<string>();
                                        ec.listCid.Add(cid);
                                        ec.listIP = new List<string>();
                                        ec.listIP.Add(sourceip);
                                        ec.EnterSum = enter;
                                        // EnterSum adds up the parsed IsEnter values, while
                                        // EnterCount counts only the rows where the value is
                                        // exactly 1. For example, the values 1, 2 and 0 give
                                        // EnterSum 3 and EnterCount 1.
                                        ec.EnterCount = enter == 1 ? 1 : 0;
                                        ec.PeopleNumber = peoplenum;
                                        dictAVD.Add(typeName, ec);
                                    }
                                    else
                                    {
                                        AreaVisitorsDay ec = dictAVD[typeName];
                                        ec.count = ec.count + 1;
                                        ec.listCid.Add(cid);
                                        ec.listIP.Add(sourceip);
                                        ec.EnterSum = ec.EnterSum + enter;
                                        ec.EnterCount = ec.EnterCount + (enter == 1 ? 1 : 0);
                                        ec.PeopleNumber = ec.PeopleNumber + peoplenum;
                                    }
                                }

                                if (cHistoryDBConnect.State == ConnectionState.Open)
                                    sqliteReader.Close();
                            }

                            // Moving each day's totals into the list lets that day's dictionary be
                            // dropped, so memory holds only one day of aggregation plus the
                            // finished totals.
                            listTempAVD.AddRange(dictAVD.Values.ToList());

                            // The next window starts one second after mEndTemp, which is midnight.
                            // When mEndTemp was clipped to mEndTime, this moves mBeginTime past
                            // mEndTime and the loop ends.
                            mBeginTime = mEndTemp.AddSeconds(1);
                        }
                    }

                    // 关闭访客数据库连接
                    if (cHistoryDBConnect.State == ConnectionState.Open)
                        cHistoryDBConnect.Close();
                }
            }
            catch (System.Exception ex)
            {
                // On any exception the error is logged and execution continues to the merge, so
                // totals for days completed before the failure are still added.
                MyDeBug.debug(String.Format("{0} 失败，原因：{1}", "访客数据更新", ex.ToString()));
            }

            // The shared list is appended to only inside this write-lock region. The loop retries
            // TryEnterWriteLock with a 5 ms timeout until it succeeds.
            try
            {
                while (g.TryEnterWriteLock(5) == false) ;
                m_listAreaVisitorsDay.AddRange(listTempAVD);
            }
            finally
            {
                g.ExitWriteLock();
            }

            // The handle is set after the merge, so a caller woken by it already finds this
            // thread's totals in m_listAreaVisitorsDay.
            mTuple.Item4.Set();
        }
    }
}
