/*
 * Builds per-day keyword statistics from the history SQLite database on a worker thread. The range
 * from Item1 to Item2 is walked one calendar day at a time. Each day's joined
 * tblresult/tblresultdetail rows are grouped by keyword, src and profit into KeywordAnalysisDay
 * entries, whose counters grow by one row at a time. Finished days gather in a local list, which
 * is appended to the shared m_listKeywordAnalysisDay under a lock at the end. The BackgroundWorker
 * is polled for cancellation, and the EventWaitHandle in Item4 is set on every way out so a
 * waiting caller can resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class KeywordData
    {
        #region 按天取得关键词


        [MethodImpl(MethodImplOptions.NoInlining)]                              //防止JIT优化，不优化的情况下ThreadData中的局部变量f在其他线程用UI线程修改，明明下面没有给它赋值而值却发生变化
        private void ThreadGetKeywordAnalysisDataDay(object obj)
        {
            // The argument must be this exact tuple type; the cast sits outside the try, so a
            // wrong type throws here and the wait handle is never set.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> ThreadData = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;

            // f is the moving start of the current day window and is advanced by the loop; t stays
            // fixed as the overall end.
            DateTime f = ThreadData.Item1;
            DateTime t = ThreadData.Item2;



            BackgroundWorker bgWorker = ThreadData.Item3;

            StringBuilder sb = new StringBuilder();
            // Only the collecttime bounds vary between days, so this text is built once and bound
            // to @f and @t for each day.
            sb.Append("select * from tblresult,tblresultdetail where tblresult.collecttime>=@f and tblresult.collecttime<=@t and");
            sb.Append(" tblresult.rid=tblresultdetail.rid");

            List<KeywordAnalysisDay> listKAD = new List<KeywordAnalysisDay>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();

                    // Cancellation is checked once before any query runs; this way out signals the
                    // handle but adds nothing to the shared list.
                    if (bgWorker.CancellationPending == true)
                    {
                        conn.Close();
                        ((EventWaitHandle)ThreadData.Item4).Set();
                        return;
                    }

                    using (SQLiteCommand scm = new SQLiteCommand(conn))
                    {

                        scm.CommandText = @"select min(collecttime) from tblresult";
                        scm.ExecuteScalar();
                        scm.CommandType = CommandType.Text;

                        // The same command object is reused for every day, so only its parameters
                        // are replaced inside the loop.
                        scm.CommandText = sb.ToString();

                        // If f is already after t, the loop never runs and an empty result is
                        // appended.
                        while (f <= t)
                        {

                            // The grouping dictionary is recreated per day, so the same keyword,
                            // src and profit on two days yields two separate entries.
                            Dictionary<string, KeywordAnalysisDay> dicKAD = new Dictionary<string, KeywordAnalysisDay>();

                            // Without clearing, each later day would add a second pair of f and t
                            // parameters to the reused command.
                            scm.Parameters.Clear();

                            DateTime f1 = f.AddDays(1);
                            // t1 is the last second of f's calendar day: if f is 10:30 on some
                            // day, f1 is 10:30 the next day and t1 is 23:59:59 of f's day. It is
                            // clamped to t for the final, partial day.
                            DateTime t1 = (new DateTime(f1.Year, f1.Month, f1.Day, 0, 0, 0)).AddSeconds(-1);
                            if (t1 > t) t1 = t;

                            SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("f", System.Data.DbType.Date), new SQLiteParameter("t", System.Data.DbType.Date) };
                            param[0].Value = f;
                            param[1].Value = t1;

                            foreach (var i in param)
                                scm.Parameters.Add(i);

                            using (SQLiteDataReader dataReader = (SQLiteDataReader)scm.ExecuteReader())
                            {

                                while (dataReader.Read())
                                {
                                    // Cancellation is polled per row; leaving here drops every day
                                    // gathered so far, because listKAD is never merged on this
                                    // path.
                                    if (bgWorker.CancellationPending == true)
                                    {     //到这里说明按了取消按钮                                  
                                        dataReader.Close();

                                        conn.Close();
                                        //回收资源
                                        ((EventWaitHandle)ThreadData.Item4).Set();
                                        return;
                                    }

                                    //搜索延展词,可能会包含利润的内容
                                    string keyword = (string)dataReader["keyword"];
                                    if (keyword.Length == 0) continue;

                                    DateTime date = new DateTime(t1.Year, t1.Month, t1.Day, 0, 0, 0);   //为了比较日期省事.

                                    string src = dataReader["src"].ToString();
                                    string profit = dataReader["profit"].ToString();

                                    string spid = dataReader["spid"].ToString();
                                    string kind = dataReader["kind"].ToString();
                                    string effect = dataReader["effect"].ToString();      //注意这个变量没有convert,可能会为null,不能写为effecti=Convert.ToInt32(....)
                                    string redirect = dataReader["redirect"].ToString();

                                    int effecti = 0;
                                    int ri = 0;
                                    int redirecti = 0;

                                    // A failed parse leaves the value at 0; an spid of 0 matches
                                    // none of the categories 2 to 7 and only adds to firstrank.
                                    int.TryParse(spid, out ri);
                                    int.TryParse(effect, out effecti);
                                    int.TryParse(redirect, out redirecti);

                                    int IntRank;
                                    int.TryParse(dataReader["rank"].ToString(), out IntRank);
                                    int RankAfter;
                                    int.TryParse(dataReader["rankafter"].ToString(), out RankAfter);

                                    // Only spid values 5, 6 and 7 are replaced by the value from
                                    // GetTalkCountType, computed from rank and rankafter; the
                                    // merger counters below then read the replaced value.
                                    if (ri > 4 && ri < 8)
                                    {
                                        ri = PublicClass.GetTalkCountType(IntRank, RankAfter);
                                    }


                                    List<int> listSIDKind = AllOperatorData.GetSidKind(kind);

                                    // The composite key makes one entry per keyword, src and
                                    // profit within the current day.
                                    string st = keyword + "," + src + "," + profit;

                                    if (dicKAD.ContainsKey(st))
                                    {
                                        dicKAD[st].frequency = dicKAD[st].frequency + 1;
                                        dicKAD[st].firstrank = dicKAD[st].firstrank + (ri == 1 ? 0 : 1);   //第一名关键词(不包括排名第一)
                                        dicKAD[st].liemsum = dicKAD[st].liemsum + redirecti;    //劫持        
                                        dicKAD[st].llmchange = dicKAD[st].llmchange + (effecti == 1 ? 1 : 0);
                                        dicKAD[st].lmychange = dicKAD[st].lmychange + (effecti == 2 ? 1 : 0);
                                        // merger counts every ri in 5..7, while mergeradd, merwadd
                                        // and mersadd split that same total by 5, 6 and 7.
                                        dicKAD[st].merger = dicKAD[st].merger + ((ri >= 5 && ri <= 7) ? 1 : 0);
                                        dicKAD[st].mergeradd = dicKAD[st].mergeradd + (ri == 5 ? 1 : 0);
                                        dicKAD[st].merwadd = dicKAD[st].merwadd + (ri == 6 ? 1 : 0);
                                        dicKAD[st].mersadd = dicKAD[st].mersadd + (ri == 7 ? 1 : 0);
                                        dicKAD[st].negtive = dicKAD[st].negtive + (ri == 4 ? 1 : 0);
                                        dicKAD[st].sKindadd = dicKAD[st].sKindadd + (ri == 3 ? 1 : 0);
                                        dicKAD[st].swzadd = dicKAD[st].swzadd + (ri == 2 ? 1 : 0);

                                        // For an existing entry, each id returned by GetSidKind
                                        // adds one to its count in turneffect.
                                        foreach (var j in listSIDKind)
                                        {
                                            if (!dicKAD[st].turneffect.ContainsKey(j))
                                            {
                                                dicKAD[st].turneffect.Add(j, 1);
                                            }
                                            else
                                            {
                                                dicKAD[st].turneffect[j] = dicKAD[st].turneffect[j] + 1;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // The first row for a key seeds every counter with that
                                        // row's own 0/1 contributions, using the same rules as the
                                        // update branch.
                                        KeywordAnalysisDay kad = new KeywordAnalysisDay();
                                        kad.day = date;
                                        kad.keyward = keyword;
                                        kad.profit = profit;
                                        kad.src = src;
                                        kad.frequency = 1;
                                        kad.firstrank = ri == 1 ? 0 : 1;
                                        kad.liemsum = redirecti;
                                        kad.llmchange = (effecti == 1 ? 1 : 0);
                                        kad.lmychange = (effecti == 2 ? 1 : 0);
                                        kad.merger = ((ri >= 5 && ri <= 7) ? 1 : 0);
                                        kad.mergeradd = (ri == 5 ? 1 : 0);
                                        kad.merwadd = (ri == 6 ? 1 : 0);
                                        kad.mersadd = (ri == 7 ? 1 : 0);
                                        kad.negtive = (ri == 4 ? 1 : 0);
                                        kad.sKindadd = (ri == 3 ? 1 : 0);
                                        kad.swzadd = (ri == 2 ? 1 : 0);
                                        kad.turneffect = new Dictionary<int, int>();

                                        // On a new entry, an id repeated in listSIDKind starts at
                                        // 1 only once, because repeats are skipped.
                                        foreach (var j in listSIDKind)
                                        {
                                            if (kad.turneffect.ContainsKey(j)) continue;
                                            kad.turneffect.Add(j, 1);
                                        }

                                        dicKAD.Add(st, kad);

                                    }
                                }

                                dataReader.Close();
                            }

                            // The next window starts at midnight after t1; when t1 was clamped to
                            // t, f becomes t plus one second and the loop ends.
                            f = t1.AddSeconds(1);

                            // A day's groups are added only after all its rows are read, so a
                            // cancelled day contributes nothing.
                            listKAD.AddRange(dicKAD.Values.ToList());

                            GC.Collect();//强制系统回收资源
                        }

                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {

                // The exception is only written to debug output; execution goes on, and the days
                // already in listKAD are still merged below.
                Debug.WriteLine("#TextHelper." + "Statistics.Statistics.KeywordData.ThreadGetKeywordAnalysisDataDay.Error" + ex.ToString());
            }

            // Merging under a lock on the shared list serializes this AddRange with any other code
            // that locks the same list.
            lock (m_listKeywordAnalysisDay)
            {
                m_listKeywordAnalysisDay.AddRange(listKAD);
            }

            ((EventWaitHandle)ThreadData.Item4).Set();
            //关键词分析按天数据线程处理结束
        }

        #endregion
    }
}
