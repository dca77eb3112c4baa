/*
 * Rebuilds one month's per-day voice domain totals in a cache database. SyncVoiceDomainData reads
 * a saved progress flag, reads the earliest call time in the month's call table in the history
 * database, and stops early when that time matches the flag. Otherwise it splits the time from the
 * flag (or from dtMonth) to the month's end into chunks of about ten days, runs
 * ThreadGetVoiceDomainDataDay on each chunk in its own thread and waits for all of them. It then
 * writes each VoiceDomainDay in m_listVoiceDomainDay while holding the shared flag lock, merging
 * days near the last sync point with their stored rows, and saves the earliest call time as the
 * new flag. CreateDomainDayParameters supplies the named values used by both the insert and the
 * update.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 语音域分析数据类
    /// </summary>
    public partial class VoiceData
    {
        /// <summary>
        /// 语音域分析--域内
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncVoiceDomainData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
        {
            // The result is true both when there is nothing new and when every row is saved, and
            // false on cancellation, on a database error, or on a write that affects no row.
            bool result = true;
            //1. build
            DateTime beginTime = dtMonth;
            // globalTime stays DateTime.MinValue when no flag exists, and step 2 then treats the
            // run as a first run and inserts every day without merging.
            DateTime globalTime = DateTime.MinValue;
            {
                // The flag holds the value passed to UpdateFlags at the end of an earlier run; a
                // null or MinValue result leaves beginTime at dtMonth.
                object o = FlagData.GetFlag(dtMonth, ReportType.VoiceDomain, TimeType.Date);
                if (o != null && (DateTime)o != DateTime.MinValue)
                {
                    beginTime = (DateTime)o;
                    globalTime = (DateTime)o;
                }
            }

            // start and end bound the calendar month of dtMonth: day 17 of a month gives day 1 at
            // 00:00 of that month to day 1 at 00:00 of the next month.
            DateTime start = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime end = start.AddMonths(1);
            // minDate stays MinValue if the query returns no usable value, and it is also the
            // value saved as the flag at the end.
            DateTime minDate = DateTime.MinValue;

            string strTable = PublicClass.VoiceTableName(dtMonth);

            #region Check data
            {
                SQLiteCommand cmd;
                SQLiteParameter[] ps = new SQLiteParameter[] { 
                    new SQLiteParameter("@startTime", DbType.Date),
                    new SQLiteParameter("@endTime", DbType.Date),
                };
                ps[0].Value = start;
                ps[1].Value = end;
                // Only the earliest dtCallBegin in the table is read; it acts as a change marker
                // that is compared with the saved flag.
                string sqlCheck = @"select min(dtCallBegin) as minDate from " + strTable;

                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                    {
                        conn.Open();

                        // Returning false here skips the flag update, so a later run repeats the
                        // whole sync.
                        if (worker.CancellationPending)
                        {
                            conn.Close();
                            return false;
                        }

                        using (cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = sqlCheck;

                            cmd.CommandType = CommandType.Text;
                            foreach (SQLiteParameter p in ps)
                            {
                                cmd.Parameters.Add(p);
                            }
                            using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    // An empty table still returns one row with a null minimum,
                                    // whose text is empty; the length check keeps DateTime.Parse
                                    // from running on it.
                                    if (reader["minDate"] != null && reader["minDate"].ToString().Length > 0)
                                    {
                                        minDate = DateTime.Parse(reader["minDate"].ToString());
                                    }
                                }
                                reader.Close();
                            }
                        }

                        //No new data.
                        if (minDate == beginTime)
                        {
                            // Reached when the earliest call time equals the saved flag: the month
                            // is treated as unchanged and true is returned without touching the
                            // cache or the flag.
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
                    // Any failure while opening or querying is logged and reported as failure;
                    // nothing has been written at this point.
                    MyDeBug.debug("数据库查询出错：" + ex.ToString());
                    return false;
                }
            }
            #endregion

            // Chunk length for the worker threads; each chunk runs to the end of the day
            // iThreadDays after its start, so a range that starts inside the month gives at most
            // three chunks, well under the 64-handle limit of WaitHandle.WaitAll.
            int iThreadDays = 10;

            // Reset before the threads start, so step 2 writes only rows added during this run.
            m_listVoiceDomainDay = new List<VoiceDomainDay>();
            {
                List<EventWaitHandle> hQueues = new List<EventWaitHandle>();

                DateTime begin = beginTime;
                DateTime last = begin.AddSeconds(-1);
                while (begin < end)
                {
                    DateTime next = begin.AddDays(iThreadDays);
                    // last is 23:59:59 on the day iThreadDays after begin; starting at day 1 00:00
                    // of a 31-day month, the chunks run from day 1 to day 11 23:59:59, from day 12
                    // to day 22 23:59:59, and from day 23 to the clamped end.
                    last = new DateTime(next.Year, next.Month, next.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                    //Ensure no elements be out of range.
                    if (last > end)
                    {
                        // The clamp keeps the final chunk from reaching past midnight of the next
                        // month's first day.
                        last = end;
                    }

                    // One unsignalled event per chunk is passed to its thread; WaitAll below
                    // returns only after every event has been set, so a thread that never sets its
                    // event blocks this method.
                    ManualResetEvent mre = new ManualResetEvent(false);
                    hQueues.Add(mre);

                    Thread t = new Thread(ThreadGetVoiceDomainDataDay);
                    // The tuple carries the chunk's start and inclusive end, the worker and the
                    // chunk's event.
                    t.Start(new Tuple<DateTime, DateTime, System.ComponentModel.BackgroundWorker, EventWaitHandle>(begin, last, worker, mre));

                    // The next chunk starts one second after this chunk's last second, so at
                    // whole-second steps the chunks neither overlap nor leave gaps.
                    begin = last.AddSeconds(1);
                }

                //执行一次等待全部线程完成
                WaitHandle.WaitAll(hQueues.ToArray());
            }

            //如果取消，则不再处理后面的
            if (worker.CancellationPending)
            {
                // Cancellation during the day threads ends the run before the cache or the flag is
                // changed.
                result = false;
                return result;
            }

            //2.populate domain day data
            List<VoiceDomain> listVoiceDomain = new List<VoiceDomain>();

            try
            {
                // The flag lock is held for the whole cache write and released in finally,
                // including on every early return inside.
                PublicClass.LockFlagEnter();
                string globalFile = PublicClass.GetCacheFile();

                // Looks up the stored row for a single day by its date id.
                string sqlSelect = @"Select * From " + PublicClass.tableVoiceDomainDay + @" where id=@id order by otherparam";
                // The insert and the update use the same named parameters, all of them built by
                // CreateDomainDayParameters.
                string sqlInsert = @"Insert into " + PublicClass.tableVoiceDomainDay
                    + @" (id, otherParam, mosum, mooutdnd, mooutbnd, morealcount, morealnamecount, mttotal, mtsum, mooutsum, mototalandout, motollouttotalcount, mocallduration)
                        values (@id, @otherParam, @mosum, @mooutdnd, @mooutbnd, @morealcount, @morealnamecount, @mttotal, @mtsum, @mooutsum, @mototalandout, @motollouttotalcount, @mocallduration)";
                string sqlUpdate = @"Update " + PublicClass.tableVoiceDomainDay + @" set otherParam=@otherParam, 
                    mosum=@mosum, mooutdnd=@mooutdnd, mooutbnd=@mooutbnd, morealcount=@morealcount, morealnamecount=@morealnamecount, mttotal=@mttotal, mtsum=@mtsum, mooutsum=@mooutsum, mototalandout=@mototalandout, motollouttotalcount=@motollouttotalcount, mocallduration=@mocallduration
                         Where id=@id";

                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(globalFile)))
                {
                    try
                    {
                        conn.Open();

                        using (SQLiteCommand cmdTemp = new SQLiteCommand(conn))
                        {
                            // Only rows with dayid greater than zero are deleted before the new
                            // rows are written; other rows stay in place for the lookups below.
                            cmdTemp.CommandText = " Delete from " + PublicClass.tableVoiceDomainDay + " where dayid>0";
                            cmdTemp.ExecuteNonQuery();
                        }

                        // All day rows are written in one transaction, so a cancellation or a
                        // failed write rolls back every row from this loop.
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            foreach (VoiceDomainDay domainDay in m_listVoiceDomainDay)
                            {
                                bool bNew = true;

                                if (worker.CancellationPending)
                                {
                                    // Rolling back here leaves the cache as it was before the
                                    // loop, and the flag is not updated.
                                    tran.Rollback();
                                    conn.Close();
                                    result = false;
                                    return result;
                                }

                                // Days more than one day past the flag are new and are inserted
                                // directly; for example, with the flag at 14:00 on some day, the
                                // next day at 00:00 takes the merge path, while the day after it
                                // is inserted.
                                if (globalTime == DateTime.MinValue || (globalTime.AddDays(1) < domainDay.logDate))
                                {
                                    SQLiteParameter[] ps = CreateDomainDayParameters(domainDay);

                                    using (SQLiteCommand cmdDomainDay = new SQLiteCommand(conn))
                                    {
                                        cmdDomainDay.Transaction = tran;
                                        cmdDomainDay.CommandText = sqlInsert;
                                        cmdDomainDay.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter p in ps)
                                        {
                                            cmdDomainDay.Parameters.Add(p);
                                        }
                                        int iCount = cmdDomainDay.ExecuteNonQuery();
                                        cmdDomainDay.Parameters.Clear();
                                        // A write that affects no row rolls back the whole
                                        // transaction and fails the method.
                                        if (iCount == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            result = false;
                                            return result;
                                        }
                                    }
                                }
                                else
                                {
                                    // @id is bound as a date from logDate, the same key that
                                    // CreateDomainDayParameters uses, so the lookup and the later
                                    // update refer to the same row.
                                    SQLiteParameter[] ps = new SQLiteParameter[] { 
                                        new SQLiteParameter("@id", DbType.Date),
                                        new SQLiteParameter("@otherParam", DbType.String)
                                    };
                                    ps[0].Value = domainDay.logDate;
                                    ps[1].Value = domainDay.otherparam.ToString();

                                    using (SQLiteCommand cmdDomainDay = new SQLiteCommand(conn))
                                    {
                                        cmdDomainDay.Transaction = tran;
                                        cmdDomainDay.CommandText = sqlSelect;
                                        cmdDomainDay.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter p in ps)
                                        {
                                            cmdDomainDay.Parameters.Add(p);
                                        }
                                        using (SQLiteDataReader reader = (SQLiteDataReader)cmdDomainDay.ExecuteReader())
                                        {
                                            if (reader.Read())
                                            {
                                                // A stored row exists, so this day is updated rather
                                                // than inserted, after the stored totals are added
                                                // in.
                                                bNew = false;

                                                // Each stored count is parsed from text;
                                                // int.TryParse leaves 0 for null or non-numeric
                                                // values, so such a column adds nothing.
                                                int mosum = 0, mooutDnd = 0, mooutbnd = 0, morealCount = 0, morealnamecount = 0, mttotal = 0, mtsum = 0, mooutsum = 0, mototalandout = 0, motollouttotalcount = 0;
                                                int.TryParse(reader["mosum"].ToString(), out mosum);
                                                int.TryParse(reader["mooutdnd"].ToString(), out mooutDnd);
                                                int.TryParse(reader["mooutbnd"].ToString(), out mooutbnd);
                                                int.TryParse(reader["morealcount"].ToString(), out morealCount);
                                                int.TryParse(reader["morealnamecount"].ToString(), out morealnamecount);
                                                int.TryParse(reader["mttotal"].ToString(), out mttotal);
                                                int.TryParse(reader["mtsum"].ToString(), out mtsum);
                                                int.TryParse(reader["mooutsum"].ToString(), out mooutsum);
                                                int.TryParse(reader["mototalandout"].ToString(), out mototalandout);
                                                int.TryParse(reader["motollouttotalcount"].ToString(), out motollouttotalcount);
                                                string otherParam = reader["otherparam"].ToString();

                                                // The stored otherparam text is turned by
                                                // GetTurnEffecatValue into int pairs that are added
                                                // key by key into domainDay.turneffect, and keys not
                                                // yet present are added as they are: stored {3:2}
                                                // merged into new {3:5, 4:1} gives {3:7, 4:1}.
                                                Dictionary<int, int> dicTurnEffectData = GetTurnEffecatValue(otherParam);

                                                if (dicTurnEffectData.Count > 0)
                                                {
                                                    foreach (KeyValuePair<int, int> kvp in dicTurnEffectData)
                                                    {
                                                        if (domainDay.turneffect.ContainsKey(kvp.Key))
                                                        {
                                                            domainDay.turneffect[kvp.Key] = domainDay.turneffect[kvp.Key] + kvp.Value;
                                                        }
                                                        else
                                                        {
                                                            domainDay.turneffect.Add(kvp.Key, kvp.Value);
                                                        }
                                                    }
                                                }

                                                // Each count becomes the new value plus the stored
                                                // value. mocallduration is not read back; it is
                                                // rebuilt from the merged turneffect when the
                                                // parameters are created.
                                                domainDay.mosum += mosum;
                                                domainDay.mttotal += mttotal;
                                                domainDay.mooutdnd += mooutDnd;
                                                domainDay.mooutbnd += mooutbnd;
                                                domainDay.morealcount += morealCount;
                                                domainDay.morealnamecount += morealnamecount;
                                                domainDay.mtsum += mtsum;
                                                domainDay.mooutsum += mooutsum;
                                                domainDay.mototalandout += mototalandout;
                                                domainDay.motollouttotalcount += motollouttotalcount;
                                            }
                                            reader.Close();
                                        }
                                    }

                                    // The parameters are created again after the merge so they
                                    // carry the summed values.
                                    ps = CreateDomainDayParameters(domainDay);

                                    using (SQLiteCommand cmdDomainDay = new SQLiteCommand(conn))
                                    {
                                        cmdDomainDay.Transaction = tran;
                                        // bNew stays true when no stored row was found, so a day
                                        // near the flag with no earlier row is still inserted.
                                        cmdDomainDay.CommandText = bNew ? sqlInsert : sqlUpdate;
                                        cmdDomainDay.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter p in ps)
                                        {
                                            cmdDomainDay.Parameters.Add(p);
                                        }
                                        int iCount = cmdDomainDay.ExecuteNonQuery();
                                        cmdDomainDay.Parameters.Clear();
                                        if (iCount == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            result = false;
                                            return result;
                                        }
                                    }
                                }
                            }

                            // The commit makes every day row visible at once, and only after this
                            // does the method go on to update the flag.
                            tran.Commit();
                            conn.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors during the cache write are logged; leaving the transaction's
                        // using block without Commit disposes the transaction, which rolls it
                        // back.
                        MyDeBug.debug("保存数据出错：" + ex.ToString());
                        result = false;
                        return result;
                    }
                }
            }
            finally
            {
                // Runs on every exit from the try block, so the lock is never left held after a
                // failed or cancelled write.
                PublicClass.LockFlagExit();
            }

            //update global param
            FlagData.UpdateFlags(dtMonth, "VoiceDomain", minDate);

            // At this point the flag has been set to minDate; the next run starts its chunks from
            // it and returns early while the table's earliest call time still equals it.
            result = true;
            return result;
        }

        /// <summary>
        /// 生成写入语音域日数据的参数
        /// </summary>
        private SQLiteParameter[] CreateDomainDayParameters(VoiceDomainDay domainDay)
        {
            // Each call builds a new array of the 13 names used by sqlInsert and sqlUpdate; @id is
            // the day's logDate bound as a date, and @mocallduration receives the text from
            // GetTurnEffectResult for turneffect.
            SQLiteParameter[] ps = new SQLiteParameter[] { 
                new SQLiteParameter("@id", DbType.Date),
                new SQLiteParameter("@otherParam", DbType.String),
                new SQLiteParameter("@mosum", DbType.Int32),
                new SQLiteParameter("@mttotal", DbType.Int32),
                new SQLiteParameter("@mooutdnd", DbType.Int32),
                new SQLiteParameter("@mooutbnd", DbType.Int32),
                new SQLiteParameter("@morealcount", DbType.Int32),
                new SQLiteParameter("@morealnamecount", DbType.Int32),
                new SQLiteParameter("@mtsum", DbType.Int32),
                new SQLiteParameter("@mooutsum", DbType.Int32),
                new SQLiteParameter("@mototalandout", DbType.Int32),
                new SQLiteParameter("@mocallduration", DbType.String),
                new SQLiteParameter("@motollouttotalcount", DbType.Int32)
            };

            // The indexes follow this array's order, not the column order in the SQL text, because
            // the parameters are bound by name.
            ps[0].Value = domainDay.logDate;
            ps[1].Value = domainDay.otherparam.ToString();
            ps[2].Value = domainDay.mosum;
            ps[3].Value = domainDay.mttotal;
            ps[4].Value = domainDay.mooutdnd;
            ps[5].Value = domainDay.mooutbnd;
            ps[6].Value = domainDay.morealcount;
            ps[7].Value = domainDay.morealnamecount;
            ps[8].Value = domainDay.mtsum;
            ps[9].Value = domainDay.mooutsum;
            ps[10].Value = domainDay.mototalandout;
            ps[11].Value = GetTurnEffectResult(domainDay.turneffect);
            ps[12].Value = domainDay.motollouttotalcount;

            return ps;
        }
    }
}
