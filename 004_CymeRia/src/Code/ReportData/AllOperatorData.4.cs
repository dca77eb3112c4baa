/*
 * Copies one month of per-operator chat statistics into the local cache database. It first reads
 * the newest timestart in the history database's t_operatorchat and stops early when that equals
 * the stored sync flag. Otherwise it splits the rest of the month into windows of about ten days
 * and hands each window to ThreadGetOperatorDataDay on its own thread; the rows written afterwards
 * come from the shared m_listOperatorChatDay field, which is emptied before those threads start.
 * Once every window's event has been signalled, it writes the rows into the cache inside one
 * transaction: fresh days are inserted, and days near the previous flag are merged with rows
 * already stored. The BackgroundWorker is polled between stages so a cancellation returns false,
 * and the flag is updated with the history maximum only after the whole write commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CymeRia.Code.ReportModel;
using System.ComponentModel;
using System.Data.SQLite;
using System.Data;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// Returns true either when the history maximum already equals the start point or when
        /// every collected row was written and committed. It returns false on cancellation, on any
        /// exception, or when an insert or update touches zero rows.
        /// </summary>
        public  bool SyncOperatorChatData(DateTime dtMonth,BackgroundWorker worker)
        {
            // Without a stored flag, the windows start at dtMonth itself rather than at the first
            // of the month.
            DateTime start = dtMonth;
            DateTime end = new DateTime();
            DateTime tmpEnd = new DateTime();
            DateTime dayEnd = new DateTime();
            // Stays MinValue when no flag exists, which later sends every collected row down the
            // plain insert path with no lookup.
            DateTime selectDateMax = DateTime.MinValue;
            object maxDateTime = FlagData.GetFlag(dtMonth, ReportType.OperatorQuality, TimeType.Date);
            // The null test short-circuits before the unboxing cast, because casting a null object
            // to DateTime would throw.
            if (maxDateTime != null && (DateTime)maxDateTime != DateTime.MinValue)
            {
                start = (DateTime)maxDateTime;
                selectDateMax = (DateTime)maxDateTime;
            }
            // The month's bounds depend only on dtMonth's year and month. For dtMonth on day 17 at
            // 14:00, monthFirst is day 1 at 00:00 and nextTime is the first of the following
            // month; AddMonths also rolls December over into January of the next year.
            DateTime monthFirst = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime nextTime = monthFirst.AddMonths(1);
            // Stays MinValue when the history table is empty or its maximum is NULL, and this
            // exact value is what gets stored as the flag at the end.
            DateTime maxMilliseond = DateTime.MinValue;
            string sqlcmd = "select max(timestart) as ddd from t_operatorchat";
            SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@dtMonth",DbType.Date),
                    new SQLiteParameter("@dtMonthNext",DbType.Date)
                };
            parameters[0].Value = monthFirst;
            parameters[1].Value = nextTime;

            try
            {
                // Opens the password-protected history file, which is a different database from
                // the cache file written later.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))//不用事物
                {

                    conn.Open();
                    // Cancellation is checked once the connection is open, so an early cancel
                    // returns before any query runs.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }
                    using (SQLiteCommand dbCommand = new SQLiteCommand(conn))
                    {
                        dbCommand.CommandText = "-- history database check";
                        dbCommand.ExecuteNonQuery();
                        dbCommand.CommandText = sqlcmd;
                        dbCommand.CommandType = CommandType.Text;
                        foreach (SQLiteParameter par in parameters)
                        {
                            dbCommand.Parameters.Add(par);
                        }
                        using (SQLiteDataReader rd = dbCommand.ExecuteReader() as SQLiteDataReader)
                        {
                            // A NULL max comes back as DBNull.Value, which is not null but has an
                            // empty ToString, so the length test is what skips an empty table.
                            if (rd.Read() && rd["ddd"] != null && rd["ddd"].ToString().Length > 0)
                            {
                                // The text is parsed with the current culture; text it cannot
                                // parse throws, and the catch below turns that into a false
                                // return.
                                maxMilliseond = Convert.ToDateTime(rd["ddd"].ToString());
                            }
                            rd.Close();
                        }
                    }
                    // The comparison is exact to the tick. If both the flag and the history
                    // maximum are day 20 at 18:30:00, the method returns true without starting
                    // threads, touching the cache or rewriting the flag.
                    if (maxMilliseond == start)
                    {
                        conn.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }
                    // The history connection is closed here, before the threaded fetch phase,
                    // rather than held open while the threads run.
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure while reading the history database ends the sync before any thread
                // starts or the cache is touched.
                MyDeBug.debug("检查历史数据库时发生异常！" + e.ToString());
                return false;
            }
            // Sets the window length in days, which also sets how many threads a month needs.
            int onceaddday = 10;//增加10天
            // The shared list is replaced with an empty one before any thread starts, and it is
            // read only after WaitAll below, so rows from an earlier call cannot be written again.
            m_listOperatorChatDay = new List<OperatorChatDay>();
            List<EventWaitHandle> lwh = new List<EventWaitHandle>();

            // Example for a 31-day month with no flag: the windows cover days 1 to 11, days 12 to
            // 22, and day 23 to nextTime, which makes three threads. A flag late in the month
            // gives a single window.
            while (start < nextTime)//每10天开启一个线程拉取，直到本月结束
            {
                // The window end is the last second of the calendar day ten days after start. A
                // start of day 12 at 00:00 gives tmpEnd of day 22 at 00:00, then dayEnd of day 23
                // at 00:00, then end of day 22 at 23:59:59.
                tmpEnd = start.AddDays(onceaddday);
                dayEnd = new DateTime(tmpEnd.Year, tmpEnd.Month, tmpEnd.Day, 0, 0, 0);
                dayEnd = dayEnd.AddDays(1);
                end = dayEnd.AddSeconds(-1);
                // The last window is clamped to nextTime itself, so it ends at midnight of the
                // next month instead of one second before it.
                if (end > nextTime)
                {
                    end = nextTime;
                }
                //开启异步线程拉取数据
                ManualResetEvent mre = new ManualResetEvent(false);
                // Each event starts unsignalled; the thread that receives it must set it, or
                // WaitAll below never returns.
                lwh.Add(mre);
                // Each thread receives its own window bounds, the worker for cancellation checks,
                // and its own completion event, packed together in one tuple.
                new Thread(ThreadGetOperatorDataDay).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(start, end, worker, mre));
                // The next window starts one second after this one ends, so consecutive windows
                // neither overlap nor leave a gap at second resolution.
                start = end.AddSeconds(1);
            }

            WaitHandle[] waitArr = lwh.ToArray();
            // Blocks the calling worker thread until every window's event is set. With ten-day
            // windows a month needs at most four handles, far below WaitAll's handle limit.
            WaitHandle.WaitAll(waitArr);//等待线程都结束
            // Cancellation is checked after the fetch, so a cancelled run writes nothing to the
            // cache and leaves the flag unchanged.
            if (worker.CancellationPending)
            {
                return false;
            }

            // The finally below releases the flag lock on every path out of the write phase,
            // including each early return inside it.
            try
            {
                try
                {
                    // Taken before the cache file is opened and held until the transaction has
                    // committed or been rolled back.
                    PublicClass.LockFlagEnter();
                    // The rows go to the cache database, not to the history file read above.
                    string dbFile = PublicClass.GetCacheFile();

                    string insertcmd = @"insert into t_operatorchat (timestart,dealeruserid,chatnum,hotlinenum, erbiaonum,negativenum,
                                       turneffecttotal,evaluationtotal,appraisepullnum,appraisenum,appraisegoodnum,appraisebadnum,turneffect,evaluation)
                                      values (@timestart,@dealeruserid,@chatnum,@hotlinenum,@erbiaonum,@negativenum,@turneffecttotal,
                                     @evaluationtotal,@appraisepullnum,@appraisenum,@appraisegoodnum,@appraisebadnum,@turneffect,@evaluation)";
                    // sb carries the same insert text as insertcmd; the first branch below uses
                    // insertcmd and the insert after a lookup uses sb.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(insertcmd);
                    StringBuilder sbbb = new StringBuilder();//查询语句
                    // A day and dealeruserid together identify one stored row; the lookup, merge
                    // and update below all rely on that pair.
                    sbbb.Append(@"select * from t_operatorchat where timestart=@timestart
                                       and dealeruserid=@dealeruserid");
                    StringBuilder sbupdate = new StringBuilder();//更新语句
                    sbupdate.Append(@"update t_operatorchat set chatnum=@chatnum,hotlinenum=@hotlinenum,
                                        erbiaonum=@erbiaonum,negativenum=@negativenum,turneffecttotal=@turneffecttotal,
                                        evaluationtotal=@evaluationtotal,appraisepullnum=@appraisepullnum,appraisenum=@appraisenum,
                                    appraisegoodnum=@appraisegoodnum,appraisebadnum=@appraisebadnum,turneffect=@turneffect,
                                    evaluation=@evaluation where timestart=@timestart and dealeruserid=@dealeruserid");

                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbFile)))
                    {
                        conn.Open();

                        //数据悲观锁
                        {
                            // Runs in autocommit mode before BeginTransaction and affects only a
                            // row whose id is -1.
                            string cmdtext = @" UPDATE t_operatorchat set dealeruserid=NULL where id=-1;";
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.CommandText = cmdtext;
                                cmd.ExecuteNonQuery();
                            }
                        }

                        // Every insert, lookup and update below attaches to this transaction, so a
                        // failure partway through can roll the whole month back.
                        SQLiteTransaction tran = conn.BeginTransaction(); //开始事物 增查改都放在事物里

                        foreach (OperatorChatDay op in m_listOperatorChatDay)
                        {
                            // isexist stays true when no stored row is found, and true selects the
                            // insert branch; a found row sets it to false and leads to an update.
                            bool isexist = true;//默认不存在，需插入
                            // Rolling back on a mid-loop cancel means none of this call's rows
                            // remain in the cache.
                            if (worker.CancellationPending)
                            {
                                tran.Rollback();
                                conn.Close();
                                return false;
                            }

                            // A day is looked up only when it is no later than one day after the
                            // previous flag. With a flag at day 20 12:00, a row for day 21 00:00
                            // is not past day 21 12:00 and is looked up, while a row for day 22 is
                            // inserted directly.
                            if (selectDateMax == DateTime.MinValue || selectDateMax.AddDays(1) < op.date)//首次或晚于上次拉取的日期，只用插入
                            {
                                // The array order must match the index assignments below, because
                                // values are set by position rather than by name.
                                SQLiteParameter[] insertparameters = new SQLiteParameter[]
                                    {
                                        new SQLiteParameter("@timestart",DbType.Date),
                                        new SQLiteParameter("@dealeruserid",DbType.String), 
                                        new SQLiteParameter("@chatnum",DbType.Int32), 
                                        new SQLiteParameter("@hotlinenum",DbType.Int32), 
                                        new SQLiteParameter("@erbiaonum",DbType.Int32), 
                                        new SQLiteParameter("@negativenum",DbType.Int32), 
                                        new SQLiteParameter("@turneffecttotal",DbType.Int32), 
                                        new SQLiteParameter("@evaluationtotal",DbType.Int32), 
                                        new SQLiteParameter("@appraisepullnum",DbType.Int32), 
                                        new SQLiteParameter("@appraisenum",DbType.Int32), 
                                        new SQLiteParameter("@appraisegoodnum",DbType.Int32),
                                         new SQLiteParameter("@appraisebadnum",DbType.Int32), 
                                        new SQLiteParameter("@turneffect",DbType.String), 
                                        new SQLiteParameter("@evaluation",DbType.String),
                                    
                          };
                                insertparameters[0].Value = op.date;
                                insertparameters[1].Value = op.dealeruserid;
                                insertparameters[2].Value = op.chatnum;
                                insertparameters[3].Value = op.hotlinenum;
                                insertparameters[4].Value = op.erbiaonum;
                                insertparameters[5].Value = op.negativenum;
                                insertparameters[6].Value = op.turneffecttotal;
                                insertparameters[7].Value = op.evaluationtotal;
                                insertparameters[8].Value = op.appraisepullnum;
                                insertparameters[9].Value = op.appraisenum;
                                insertparameters[10].Value = op.appraisegoodnum;
                                insertparameters[11].Value = op.appraisebadnum;
                                // Both dictionaries are stored as the strings built by
                                // GetTurnEffectResult and GetEvaluationResult, not as separate
                                // columns.
                                insertparameters[12].Value = GetTurnEffectResult(op.turneffect);
                                insertparameters[13].Value = GetEvaluationResult(op.evaluation);
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.CommandType = CommandType.Text;
                                    cmd.CommandText = insertcmd;
                                    cmd.Transaction = tran;
                                    foreach (SQLiteParameter insertpar in insertparameters)
                                    {
                                        cmd.Parameters.Add(insertpar);
                                    }//赋值
                                    int rows = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    // An insert that reports zero rows is treated as a failure,
                                    // and the whole month is rolled back.
                                    if (rows == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else//需要查询
                            {
                                SQLiteParameter[] searchpars = new SQLiteParameter[]
                                {
                                    new SQLiteParameter("@timestart",DbType.Date),
                                    new SQLiteParameter("@dealeruserid",DbType.String), 
                                };
                                searchpars[0].Value = op.date;
                                searchpars[1].Value = op.dealeruserid;

                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandType = CommandType.Text;
                                    cmd.CommandText = sbbb.ToString();
                                    foreach (SQLiteParameter searchpar in searchpars)
                                    {
                                        cmd.Parameters.Add(searchpar);
                                    }//赋值
                                    using (SQLiteDataReader rd = cmd.ExecuteReader())
                                    {
                                        // Only the first matching row is read, so any duplicate
                                        // rows for the same day and dealeruserid are ignored.
                                        if (rd.Read())
                                        {

                                            isexist = false;//更新，不插入
                                            int chatnum = 0;
                                            int hotline = 0;
                                            int erbiaonm = 0;
                                            int nega = 0;
                                            int turntotal = 0;
                                            int evaltotal = 0;
                                            int apprpullnum = 0;
                                            int appraisezong = 0;
                                            int appraisenum = 0;
                                            int appraisebadnum = 0;
                                            // TryParse leaves its output at 0 when the text does
                                            // not parse, so a NULL or malformed stored counter
                                            // adds nothing.
                                            int.TryParse(rd["chatnum"].ToString(), out chatnum);
                                            int.TryParse(rd["hotlinenum"].ToString(), out hotline);
                                            int.TryParse(rd["erbiaonum"].ToString(), out erbiaonm);
                                            int.TryParse(rd["negativenum"].ToString(), out nega);
                                            int.TryParse(rd["turneffecttotal"].ToString(), out turntotal);
                                            int.TryParse(rd["evaluationtotal"].ToString(), out evaltotal);
                                            int.TryParse(rd["appraisepullnum"].ToString(), out apprpullnum);
                                            int.TryParse(rd["appraisenum"].ToString(), out appraisezong);
                                            int.TryParse(rd["appraisegoodnum"].ToString(), out appraisenum);
                                            int.TryParse(rd["appraisebadnum"].ToString(), out appraisebadnum);
                                            string xxx = rd["turneffect"].ToString();//用此计算
                                            // The stored turneffect text is turned into a
                                            // key-to-count dictionary and folded into op's own
                                            // counts. For example, stored {1:2} merged into op
                                            // {1:1, 2:4} gives {1:3, 2:4}.
                                            Dictionary<int, int> diciton = GetTurnEffecatValue(xxx);
                                            if (diciton.Count > 0)
                                            {
                                                foreach (var d in diciton)
                                                {
                                                    int oldturnvalue = 0;
                                                    // Checking ContainsKey first avoids the
                                                    // duplicate-key exception that Add would throw for a
                                                    // key that op already has.
                                                    if (op.turneffect.ContainsKey(d.Key))
                                                    {
                                                        oldturnvalue = d.Key;
                                                        op.turneffect[oldturnvalue] = op.turneffect[oldturnvalue] + d.Value;
                                                    }
                                                    else
                                                    {
                                                        op.turneffect.Add(d.Key, d.Value);
                                                    }
                                                }
                                            }//效果处理完成
                                            string xxxxx = rd["evaluation"].ToString();
                                            // Evaluation counts merge the same way, keyed by
                                            // string: a shared key sums its two counts, and a
                                            // stored-only key is added as is.
                                            Dictionary<string, int> diction = GetEvaluationValue(xxxxx);
                                            if (diction.Count > 0)
                                            {

                                                foreach (var dd in diction)
                                                {
                                                    string oldevaluation = string.Empty;
                                                    if (op.evaluation.ContainsKey(dd.Key))//如果存在
                                                    {
                                                        oldevaluation = dd.Key;//旧值
                                                        op.evaluation[oldevaluation] = op.evaluation[oldevaluation] + dd.Value;//叠加
                                                    }
                                                    else
                                                    {
                                                        op.evaluation.Add(dd.Key, dd.Value);//否则添加
                                                    }
                                                }

                                            }//评价处理完成
                                            // The stored totals are added into op in place, so the
                                            // update writes the combined values. For example, 5
                                            // stored chats plus 3 new ones writes chatnum 8.
                                            op.chatnum += chatnum;
                                            op.hotlinenum += hotline;
                                            op.erbiaonum += erbiaonm;
                                            op.negativenum += nega;
                                            op.turneffecttotal += turntotal;
                                            op.evaluationtotal += evaltotal;
                                            op.appraisepullnum += apprpullnum;
                                            op.appraisenum += appraisezong;
                                            op.appraisegoodnum += appraisenum;
                                            op.appraisebadnum += appraisebadnum;//计算完成
                                        }
                                        rd.Close();
                                    }
                                }

                                // No stored row matched this day and dealeruserid, so op's values
                                // are inserted unchanged.
                                if (isexist)//insert
                                {
                                    SQLiteParameter[] insertParameter = new SQLiteParameter[]
                                    {
                                        new SQLiteParameter("@timestart",DbType.Date),
                                        new SQLiteParameter("@dealeruserid",DbType.String), 
                                        new SQLiteParameter("@chatnum",DbType.Int32), 
                                        new SQLiteParameter("@hotlinenum",DbType.Int32), 
                                        new SQLiteParameter("@erbiaonum",DbType.Int32), 
                                        new SQLiteParameter("@negativenum",DbType.Int32), 
                                        new SQLiteParameter("@turneffecttotal",DbType.Int32), 
                                        new SQLiteParameter("@evaluationtotal",DbType.Int32), 
                                        new SQLiteParameter("@appraisepullnum",DbType.Int32), 
                                        new SQLiteParameter("@appraisenum",DbType.Int32), 
                                        new SQLiteParameter("@appraisegoodnum",DbType.Int32),
                                        new SQLiteParameter("@appraisebadnum",DbType.Int32), 
                                        new SQLiteParameter("@turneffect",DbType.String), 
                                        new SQLiteParameter("@evaluation",DbType.String),
                                       
                              };

                                    insertParameter[0].Value = op.date;
                                    insertParameter[1].Value = op.dealeruserid;
                                    insertParameter[2].Value = op.chatnum;
                                    insertParameter[3].Value = op.hotlinenum;
                                    insertParameter[4].Value = op.erbiaonum;
                                    insertParameter[5].Value = op.negativenum;
                                    insertParameter[6].Value = op.turneffecttotal;
                                    insertParameter[7].Value = op.evaluationtotal;
                                    insertParameter[8].Value = op.appraisepullnum;
                                    insertParameter[9].Value = op.appraisenum;
                                    insertParameter[10].Value = op.appraisegoodnum;
                                    insertParameter[11].Value = op.appraisebadnum;
                                    insertParameter[12].Value = GetTurnEffectResult(op.turneffect);
                                    insertParameter[13].Value = GetEvaluationResult(op.evaluation);
                                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                    {
                                        cmd.Transaction = tran;
                                        cmd.CommandText = sb.ToString();
                                        cmd.CommandType = CommandType.Text;
                                        foreach (SQLiteParameter pars in insertParameter)
                                        {
                                            cmd.Parameters.Add(pars);
                                        }
                                        int rows = cmd.ExecuteNonQuery();
                                        cmd.Parameters.Clear();
                                        if (rows == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                                else//update
                                {
                                    // Writes the merged values back, matching the row by the same
                                    // timestart and dealeruserid pair used in the lookup.
                                    SQLiteParameter[] updateparameters = new SQLiteParameter[]
                                    {
                                        new SQLiteParameter("@timestart",DbType.Date),
                                        new SQLiteParameter("@dealeruserid",DbType.String), 
                                        new SQLiteParameter("@chatnum",DbType.Int32), 
                                        new SQLiteParameter("@hotlinenum",DbType.Int32), 
                                        new SQLiteParameter("@erbiaonum",DbType.Int32), 
                                        new SQLiteParameter("@negativenum",DbType.Int32), 
                                        new SQLiteParameter("@turneffecttotal",DbType.Int32), 
                                        new SQLiteParameter("@evaluationtotal",DbType.Int32), 
                                        new SQLiteParameter("@appraisepullnum",DbType.Int32), 
                                        new SQLiteParameter("@appraisenum",DbType.Int32), 
                                        new SQLiteParameter("@appraisegoodnum",DbType.Int32),
                                         new SQLiteParameter("@appraisebadnum",DbType.Int32), 
                                        new SQLiteParameter("@turneffect",DbType.String), 
                                        new SQLiteParameter("@evaluation",DbType.String),
                                      
                              };

                                    updateparameters[0].Value = op.date;
                                    updateparameters[1].Value = op.dealeruserid;
                                    updateparameters[2].Value = op.chatnum;
                                    updateparameters[3].Value = op.hotlinenum;
                                    updateparameters[4].Value = op.erbiaonum;
                                    updateparameters[5].Value = op.negativenum;
                                    updateparameters[6].Value = op.turneffecttotal;
                                    updateparameters[7].Value = op.evaluationtotal;
                                    updateparameters[8].Value = op.appraisepullnum;
                                    updateparameters[9].Value = op.appraisenum;
                                    updateparameters[10].Value = op.appraisegoodnum;
                                    updateparameters[11].Value = op.appraisebadnum;
                                    updateparameters[12].Value = GetTurnEffectResult(op.turneffect);
                                    updateparameters[13].Value = GetEvaluationResult(op.evaluation);


                                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                    {
                                        cmd.CommandType = CommandType.Text;
                                        cmd.CommandText = sbupdate.ToString();
                                        cmd.Transaction = tran;
                                        foreach (SQLiteParameter pars in updateparameters)
                                        {
                                            cmd.Parameters.Add(pars);
                                        }
                                        int rows = cmd.ExecuteNonQuery();
                                        cmd.Parameters.Clear();
                                        // Zero rows here would mean the row found by the lookup no
                                        // longer matches, so the whole month is rolled back.
                                        if (rows == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        // Commit happens only after every row has been written successfully.
                        tran.Commit();
                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the write phase returns false and skips the flag update
                    // after the finally block.
                    MyDeBug.debug("同步客服会话数据时发生异常！" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                // Runs on every exit from the write phase, so the flag lock is always released.
                PublicClass.LockFlagExit();
            }
            // Stores the history maximum read at the start, not a value derived from the rows just
            // written.
            FlagData.UpdateFlags(dtMonth, "minMaxDateTime", maxMilliseond);
            return true;
        }
    }
}
