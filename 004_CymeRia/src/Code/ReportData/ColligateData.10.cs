/*
 * Pulls the per-day integrated-domain rows for one month into the inte_area table, resuming from
 * the date stored in FlagData when one exists. It first reads the latest pkdate already in the
 * history file and stops early when that equals the resume point. Otherwise it splits the rest of
 * the month into chunks of about eleven days and gives each chunk to its own thread running
 * ThreadGetIntegratedDomainDataDay, then waits until every thread's handle is signalled. The rows
 * in m_listIntegratedDomainDay are then written inside one transaction, merging with stored rows
 * near the resume point, and the flag is updated last. Cancellation through the BackgroundWorker,
 * or any failed write, returns false without updating the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using CymeRia.Code.ReportModel;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Threading;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 汇总数据
    /// </summary>
    public partial class ColligateData
    {

        /// <summary>
        /// 同步整合目的地-定制化
        /// </summary>
        /// <param name="dtMonth"></param>
        /// <returns></returns>
        public bool SyncIntegratedDomainData(DateTime dtMonth, BackgroundWorker worker)
        {
            // Every exit assigns ret and returns it right away, so true means the month was synced
            // or needed no work, and false means cancellation or an error.
            bool ret = true;
            // newdt is where pulling starts; without a stored flag it is dtMonth itself, which may
            // fall after the first of the month.
            DateTime newdt = dtMonth;
            // dtCurrent stays MinValue when there is no flag, and the write loop then inserts
            // every row without looking it up first.
            DateTime dtCurrent = DateTime.MinValue;
            object objSync = FlagData.GetFlag(dtMonth, ReportType.IntegratedDomain, TimeType.Date);
            // A null flag or a MinValue flag both mean there is no resume point.
            if (objSync != null && (DateTime)objSync != DateTime.MinValue)
            {
                // Both values come from the same flag: newdt moves forward as chunks are cut,
                // while dtCurrent keeps the resume point for the insert-or-merge choice in the
                // write loop.
                newdt = (DateTime)objSync;
                dtCurrent = (DateTime)objSync;
            }

            // The month window is [bgdate, eddate): for a dtMonth in March, bgdate is 1 March
            // 00:00 and eddate is 1 April 00:00.
            DateTime bgdate = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime eddate = bgdate.AddMonths(1);
            DateTime dtHistory = DateTime.MinValue;
            // Finds the latest day already stored for this month in the history file's inte_area
            // table.
            string sqlHistory = "select max(pkdate) as pkdate from inte_area where pkdate>=@BgDate and pkdate<@EdDate";
            SQLiteParameter[] parasHistory =
            {
                new SQLiteParameter("@BgDate",DbType.Date),
                new SQLiteParameter("@EdDate",DbType.Date)
            };
            // Filled by position, so this order must match the order of the two parameters
            // declared just above.
            parasHistory[0].Value = bgdate;
            parasHistory[1].Value = eddate;

            try
            {
                // The history file is opened with its own password, separate from the server
                // connection used for writing further down.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked as soon as the connection is open, before any query
                    // runs.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        ret = false;
                        return ret;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Turns off SQLite's sync waits for this connection only, before the read
                        // query is set on the same command object.
                        cmd.CommandText = "pragma synchronous=off";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = sqlHistory;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter pm in parasHistory) cmd.Parameters.Add(pm);
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            // max() over no matching rows still returns one row holding NULL; its
                            // string is empty, so dtHistory stays MinValue and the check below
                            // cannot match a real date.
                            if (dr.Read() && dr["pkdate"] != null && dr["pkdate"].ToString().Length > 0)
                            {
                                dtHistory = Convert.ToDateTime(dr["pkdate"].ToString());
                            }
                            dr.Close();
                        }
                    }
                    // If the latest stored day equals the resume point, there is nothing newer to
                    // pull and the method returns true without starting threads or touching the
                    // flag.
                    if (dtHistory == newdt)
                    {
                        conn.Close();
                        ret = true;
                        return ret;
                    }
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        ret = false;
                        return ret;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // A failed history read is logged with its full exception text, and the method
                // returns false before any thread starts.
                MyDeBug.debug(string.Format("{0} Error:{1}", "SyncIntegratedDomainData history", ex.ToString()));
                ret = false;
                return ret;
            }

            // Each chunk runs from newdt to the end of the day that falls ten days later.
            int days = 10;
            // The list is replaced before any thread starts, so rows from an earlier call are
            // dropped; the write loop reads it only after every handle below has been signalled.
            m_listIntegratedDomainDay = new List<IntegratedDomainDay>();
            List<EventWaitHandle> events = new List<EventWaitHandle>();
            // Example for March with no flag: the chunks are 1–11 March, 12–22 March and 23 March
            // to 1 April 00:00, so three threads are started.
            while (newdt < eddate)
            {
                DateTime dtNext = newdt.AddDays(days);
                // Moves to midnight of dtNext, adds a day and subtracts a second, giving 23:59:59
                // of that day: a start of 1 March 00:00 gives 11 March 23:59:59.
                DateTime endate = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                // The last chunk is cut back to eddate, which is midnight at the start of the next
                // month rather than 23:59:59.
                if (endate > eddate) endate = eddate;

                // Each thread gets its own unsignalled event, and WaitAll below blocks until every
                // one has been set, so the thread method must set it on every path.
                ManualResetEvent oEvent = new ManualResetEvent(false);
                events.Add(oEvent);
                Thread t = new Thread(ThreadGetIntegratedDomainDataDay);
                // The tuple passes the chunk start, chunk end, the worker for cancellation checks,
                // and the handle to signal.
                t.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(newdt, endate, worker, oEvent));

                // The next chunk starts one second after this one ends, which is midnight of the
                // following day; after the capped chunk this is past eddate and the loop ends.
                newdt = endate.AddSeconds(1);
            }
            // Blocks this thread until all chunk threads have signalled.
            WaitHandle.WaitAll(events.ToArray());
            // Cancellation seen after the pull ends the method before anything is written, so the
            // flag keeps its old value.
            if (worker.CancellationPending)
            {
                ret = false;
                return ret;
            }

            try
            {
                // The string from Global.GetServerCommonInfo() is used directly as the connection
                // string for the target database.
                string sql = Global.GetServerCommonInfo();

                StringBuilder sbSql = new StringBuilder();
                StringBuilder sbSqlUpdate = new StringBuilder();
                StringBuilder sbSqlInsert = new StringBuilder();

                // Lookup used on the merge path; rows are identified by the pair pkdate and
                // product.
                sbSql.Append("select count(1) from inte_area where pkdate=@PkDate and product=@Product;");
                // Update and insert templates share parameter names, so one set of parameters
                // built for a row can bind either statement.
                sbSqlUpdate.Append(@"update inte_area set rscallcnt=@RsCallCnt,rstotcnt=@RsTotCnt,calloutnum=@CallOutNum,totalnum=@TotalNum,callnum=@CallNum,calloutcnt=@CallOutCnt,failnum=@FailNum,failcnt=@FailCnt,effect=@Effect where pkdate=@PkDate and product=@Product;");
                sbSqlInsert.Append(@"insert into inte_area(pkdate,product,rscallcnt,rstotcnt,calloutnum,totalnum,callnum,calloutcnt,failnum,failcnt,effect)
values(@PkDate,@Product,@RsCallCnt,@RsTotCnt,@CallOutNum,@TotalNum,@CallNum,@CallOutCnt,@FailNum,@FailCnt,@Effect);");


                using (SQLiteConnection conn = new SQLiteConnection(sql))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Runs before BeginTransaction, so this change stays in place even when
                        // the transaction below is rolled back.
                        cmd.CommandText = "update config set pullset=0";
                        cmd.ExecuteNonQuery();
                    }

                    // All row writes share this transaction; any cancellation or zero-row write
                    // rolls back every row written so far in this call.
                    SQLiteTransaction tran = conn.BeginTransaction();
                    foreach (var item in m_listIntegratedDomainDay)
                    {
                        bool isnew = true;
                        // Cancellation is checked once per row, and a cancelled run leaves no rows
                        // from this call.
                        if (worker.CancellationPending)
                        {
                            tran.Rollback();
                            conn.Close();
                            ret = false;
                            return ret;
                        }
                        // Rows more than one day after the resume point are inserted without a
                        // lookup. Example: with dtCurrent of 15 March 00:00, a 17 March row is
                        // inserted directly, while a 16 March row fails the test (16 March is not
                        // earlier than 16 March) and goes to the merge path.
                        if (dtCurrent == DateTime.MinValue || dtCurrent.AddDays(1) < item.pkdate)
                        {
                            SQLiteParameter[] paras =
                        {
                            new SQLiteParameter("@PkDate",DbType.Date),
                            new SQLiteParameter("@Product",DbType.String),
                            new SQLiteParameter("@RsCallCnt",DbType.Int32),
                            new SQLiteParameter("@RsTotCnt",DbType.Int32),
                            new SQLiteParameter("@CallOutNum",DbType.Int32),
                            new SQLiteParameter("@TotalNum",DbType.Int32),
                            new SQLiteParameter("@CallNum",DbType.Int32),
                            new SQLiteParameter("@CallOutCnt",DbType.Int32),
                            new SQLiteParameter("@Effect",DbType.String),
                        };
                            paras[0].Value = item.pkdate;
                            paras[1].Value = item.product;
                            paras[2].Value = item.rscallcnt;
                            paras[3].Value = item.rstotcnt;
                            paras[4].Value = item.calloutnum;
                            paras[5].Value = item.totalnum;
                            paras[6].Value = item.callnum;
                            paras[7].Value = item.calloutcnt;
                            // The turneffect dictionary is stored as the single effect text column
                            // through GetTurnEffectResult.
                            paras[8].Value = GetTurnEffectResult(item.turneffect);

                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = sbSqlInsert.ToString();
                                cmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter item1 in paras) cmd.Parameters.Add(item1);
                                // A zero count means the insert wrote nothing, and the whole
                                // transaction is abandoned.
                                int cnt = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();

                                if (cnt == 0)
                                {
                                    tran.Rollback();
                                    conn.Close();
                                    ret = false;
                                    return ret;
                                }
                            }
                            // Skips the lookup and merge steps that follow, which only the rows
                            // near the resume point need.
                            continue;
                        }

                        //更新现有数据
                        {
                            #region 查询数据
                            // Only the key pair is bound for the lookup.
                            SQLiteParameter[] paras = new SQLiteParameter[]{
                                new SQLiteParameter("@PkDate",DbType.Date),
                                new SQLiteParameter("@Product",DbType.String)
                            };
                            paras[0].Value = item.pkdate;
                            paras[1].Value = item.product;
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = sbSql.ToString();
                                cmd.CommandType = CommandType.Text;
                                foreach (var pm in paras) cmd.Parameters.Add(pm);
                                using (SQLiteDataReader dr = cmd.ExecuteReader())
                                {
                                    // When a row is read, the item is treated as existing and its
                                    // stored values are added onto the freshly pulled ones, so the
                                    // following update writes the combined totals.
                                    if (dr.Read())
                                    {
                                        isnew = false;
                                        int rscallcnt, rstotcnt, calloutnum, totalnum, callnum, calloutcnt;
                                        rscallcnt = rstotcnt = calloutnum = totalnum = callnum = calloutcnt = 0;
                                        // TryParse leaves 0 when the text does not parse, so an
                                        // empty or non-numeric column adds nothing to the total.
                                        int.TryParse(dr["rscallcnt"].ToString(), out rscallcnt);
                                        int.TryParse(dr["rstotcnt"].ToString(), out rstotcnt);
                                        int.TryParse(dr["calloutnum"].ToString(), out calloutnum);
                                        int.TryParse(dr["totalnum"].ToString(), out totalnum);
                                        int.TryParse(dr["callnum"].ToString(), out callnum);
                                        int.TryParse(dr["calloutcnt"].ToString(), out calloutcnt);
                                        string effectData = dr["effect"].ToString();
                                        // The stored effect text is turned back into a
                                        // key-to-count dictionary with GetTurnEffecatValue, so it
                                        // can be merged key by key.
                                        Dictionary<int, int> dicData = GetTurnEffecatValue(effectData);
                                        if (dicData.Count() > 0)
                                        {
                                            foreach (var _item in dicData)
                                            {
                                                int id = _item.Key;
                                                // Keys only in the stored data are copied in, and
                                                // keys present on both sides have their counts
                                                // summed. Example: stored {1:3} merged into pulled
                                                // {1:2, 4:1} gives {1:5, 4:1}.
                                                if (!item.turneffect.ContainsKey(_item.Key))
                                                {
                                                    item.turneffect.Add(_item.Key, _item.Value);
                                                    continue;
                                                }
                                                item.turneffect[id] = item.turneffect[id] + _item.Value;
                                            }
                                        }
                                        // Each stored count is added to the pulled count for the
                                        // same field.
                                        item.rscallcnt = item.rscallcnt + rscallcnt;
                                        item.rstotcnt = item.rstotcnt + rstotcnt;
                                        item.calloutnum = item.calloutnum + calloutnum;
                                        item.totalnum = item.totalnum + totalnum;
                                        item.callnum = item.callnum + callnum;
                                        item.calloutcnt = item.calloutcnt + calloutcnt;
                                    }
                                    dr.Close();
                                }
                            }
                            #endregion

                        }
                        // isnew is still true only when the lookup read no row, and the item is
                        // then inserted; otherwise the merged totals replace the stored row.
                        if (isnew)
                        {
                            #region 添加数据
                            {
                                SQLiteParameter[] paras =
                            {
                                new SQLiteParameter("@PkDate",DbType.Date),
                                new SQLiteParameter("@Product",DbType.String),
                                new SQLiteParameter("@RsCallCnt",DbType.Int32),
                                new SQLiteParameter("@RsTotCnt",DbType.Int32),
                                new SQLiteParameter("@CallOutNum",DbType.Int32),
                                new SQLiteParameter("@TotalNum",DbType.Int32),
                                new SQLiteParameter("@CallNum",DbType.Int32),
                                new SQLiteParameter("@CallOutCnt",DbType.Int32),
                                new SQLiteParameter("@Effect",DbType.String),
                        };
                                // Same binding as the direct insert above, but now with values
                                // that may have gone through the merge step.
                                paras[0].Value = item.pkdate;
                                paras[1].Value = item.product;
                                paras[2].Value = item.rscallcnt;
                                paras[3].Value = item.rstotcnt;
                                paras[4].Value = item.calloutnum;
                                paras[5].Value = item.totalnum;
                                paras[6].Value = item.callnum;
                                paras[7].Value = item.calloutcnt;
                                paras[8].Value = GetTurnEffectResult(item.turneffect);
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = sbSqlInsert.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (var pm in paras) cmd.Parameters.Add(pm);
                                    int cnt = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (cnt == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        ret = false;
                                        return ret;
                                    }
                                }
                            }
                            #endregion

                        }
                        else
                        {
                            #region 更新数据
                            {
                                SQLiteParameter[] paras =
                            {
                                new SQLiteParameter("@PkDate",DbType.Date),
                                new SQLiteParameter("@Product",DbType.String),
                                new SQLiteParameter("@RsCallCnt",DbType.Int32),
                                new SQLiteParameter("@RsTotCnt",DbType.Int32),
                                new SQLiteParameter("@CallOutNum",DbType.Int32),
                                new SQLiteParameter("@TotalNum",DbType.Int32),
                                new SQLiteParameter("@CallNum",DbType.Int32),
                                new SQLiteParameter("@CallOutCnt",DbType.Int32),
                                new SQLiteParameter("@Effect",DbType.String)
                        };
                                // Values bound here are the merged totals, so the update
                                // overwrites the stored counts rather than adding to them again.
                                paras[0].Value = item.pkdate;
                                paras[1].Value = item.product;
                                paras[2].Value = item.rscallcnt;
                                paras[3].Value = item.rstotcnt;
                                paras[4].Value = item.calloutnum;
                                paras[5].Value = item.totalnum;
                                paras[6].Value = item.callnum;
                                paras[7].Value = item.calloutcnt;
                                paras[8].Value = GetTurnEffectResult(item.turneffect);

                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = sbSqlUpdate.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (var pm in paras) cmd.Parameters.Add(pm);
                                    int cnt = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    // An update that matches no pkdate and product pair counts as
                                    // a failure and rolls back the whole transaction.
                                    if (cnt == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        ret = false;
                                        return ret;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    // Committed only after every row was written, so a completed call leaves
                    // either all of this month's pulled rows or none of them.
                    tran.Commit();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception while writing is logged, and the method returns false without
                // updating the flag.
                MyDeBug.debug(string.Format("{0} Error:{1}", "SyncIntegratedDomainData", ex.ToString()));
                ret = false;
                return ret;
            }

            // The flag is set to the latest pkdate the history file held before this run, and the
            // next call resumes from that date.
            FlagData.UpdateFlags(dtMonth, "IntegratedDomain", dtHistory);
            ret = true;
            return ret;
        }
    }
}
