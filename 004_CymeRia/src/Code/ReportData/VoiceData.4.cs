/*
 * Imports one month of voice traffic source data into the day table of the history SQLite
 * database, resuming from a stored import flag. SyncVoiceSourceData reads the flag and queries the
 * newest cfgRecordValidTime already stored for the month, and returns early when that equals the
 * start point. Otherwise it splits the remaining span into chunks of about ten days, runs
 * ThreadGetVoiceSourceDataDay on one thread per chunk and waits for every chunk's event. It then
 * walks m_listVoiceSourceDay in one transaction under the PublicClass flag lock, inserting rows
 * newer than the flag and merging older ones with stored rows. Cancellation is checked between
 * stages and between rows, and each path that returns false does so before the flag is updated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.Util;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 话务数据业务
    /// </summary>
    public partial class VoiceData
    {
        #region 话务数据
        /// <summary>
        /// 同步指定时间月份的话务数据
        /// 如果遇到已同步数据跳过
        /// </summary>
        /// <param name="dtMonth">指定时间月份</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncVoiceSourceData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
        {
            // dateStart is where chunking begins and moves forward chunk by chunk; realEndTime
            // stays DateTime.MinValue unless the max query below finds a value.
            DateTime dateStart = dtMonth, realEndTime = DateTime.MinValue;
            // Stays DateTime.MinValue when no usable flag exists, and the write loop reads that as
            // "insert every row directly".
            DateTime dtLastImportTime = DateTime.MinValue;

            // Length of each worker thread's chunk, in days.
            int intInterval = 10;


            // Collects one event per started thread so that WaitAll below can block until all
            // chunks are done.
            List<EventWaitHandle> waitHandle = new List<EventWaitHandle>();
            // Midnight on day 1 of dtMonth's month; any day or time part of dtMonth is dropped
            // here.
            var dtDayMax = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);

            // Exclusive-looking upper bound that is used inclusively: midnight on the first day of
            // the following month.
            dtDayMax = dtDayMax.AddMonths(1);

            // Last import time stored for this month, if any.
            object objLastImportTime = FlagData.GetFlag(dtMonth, ReportType.VoiceSource, TimeType.Date);

            // A null or MinValue flag leaves dateStart at dtMonth exactly as passed, including its
            // day and time, rather than at the start of the month.
            if (objLastImportTime != null && (DateTime)objLastImportTime != DateTime.MinValue)
            {
                dateStart = (DateTime)objLastImportTime;
                dtLastImportTime = (DateTime)objLastImportTime;
            }

            try
            {

                // This first connection uses the password overload and is opened outside the flag
                // lock; it only reads the current state.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {

                    conn.Open();

                    // Returns false before any query when cancellation has already been requested.
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        return false;
                    }

                    // Both bounds are inclusive, so a value stamped exactly at midnight on the
                    // next month's first day is also counted.
                    string strSqlGetFirstDayImportTime = "select max(cfgRecordValidTime) from bizRptVoiceSourceForDay where cfgRecordValidTime >= @start and cfgRecordValidTime <= @end";

                    SQLiteParameter[] parsSqlGetFirstDayImportTime = new SQLiteParameter[] { 
                                                                        new SQLiteParameter(LrConst.RecordCycleStart, System.Data.DbType.Date),
                                                                        new SQLiteParameter(LrConst.RecordCycleEnd, System.Data.DbType.Date)};

                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // The preparation statement runs on the same command before the parameters
                        // are attached, so it takes none.
                        command.CommandText = SyncVoiceSourceDataPrepareSql;
                        command.ExecuteNonQuery();

                        command.CommandText = strSqlGetFirstDayImportTime;
                        command.CommandType = CommandType.Text;
                        foreach (var par in parsSqlGetFirstDayImportTime)
                        {
                            command.Parameters.Add(par);
                        }

                        // Parameters are filled by position: [0] is midnight on day 1 of the month
                        // and [1] is dtDayMax.
                        command.Parameters[0].Value = new DateTime(dtMonth.Year, dtMonth.Month, 1);
                        command.Parameters[1].Value = dtDayMax;

                        using (SQLiteDataReader reader = command.ExecuteReader() as SQLiteDataReader)
                        {
                            // max() over no matching rows yields NULL, whose string form is empty,
                            // so in that case realEndTime stays MinValue.
                            if (reader.Read()
                                && reader[LrConst.LRMBCfgRecordValidTime] != null
                                && reader[LrConst.LRMBCfgRecordValidTime].ToString().Length > 0)
                            {
                                realEndTime = PublicClass.ToDateTime(reader[LrConst.LRMBCfgRecordValidTime].ToString());
                            }
                            reader.Close();
                        }
                    }

                    // When the newest stored value equals the flag (or dtMonth when there is no
                    // flag), nothing new is expected: it returns true without starting threads or
                    // touching the flag.
                    if (realEndTime == dateStart)
                    {
                        conn.Close();
                        return true;
                    }

                    // Second cancellation check, after the max query and before any thread is
                    // started.
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                }
            }
            catch (Exception exp)
            {
                // Any failure while reading the current state is logged and reported as false; no
                // threads have been started at this point.
                MyDeBug.debug(string.Format(SyncVoiceSourceDataLogMessage1, exp.ToString()));
                return false;
            }

            // The list starts empty before the chunk threads are launched and is only read after
            // every thread's event is set.
            m_listVoiceSourceDay = new List<VoiceSourceDay>();

            // Because the test is <=, a dateStart equal to dtDayMax still produces one chunk,
            // ending at dtDayMax.
            while (dateStart <= dtDayMax)
            {
                // Each chunk ends at 23:59:59 on the day ten days after its start. Starting at
                // midnight on day 1 of a 31-day month, the chunks end on day 11 and day 22. The
                // third would end on day 2 of the next month, so it is clipped to dtDayMax, and
                // that makes three threads.
                DateTime dtEnd = dateStart.AddDays(intInterval);
                DateTime dtDayEnd = new DateTime(dtEnd.Year, dtEnd.Month, dtEnd.Day, 0, 0, 0);
                dtDayEnd = dtDayEnd.AddDays(1);
                dtEnd = dtDayEnd.AddSeconds(-1);

                // Clipping keeps the last chunk inside the month plus its closing midnight.
                bool bIsReachEnd = dtEnd > dtDayMax;
                if (bIsReachEnd)
                {
                    dtEnd = dtDayMax;
                }

                // Each thread gets its own unsignalled event in the tuple; WaitAll returns only
                // after every one of these events has been set.
                ManualResetEvent mre = new ManualResetEvent(false);
                waitHandle.Add(mre);

                Thread thr = new Thread(new ParameterizedThreadStart(ThreadGetVoiceSourceDataDay));
                // The tuple order (start, end, worker, event) is what ThreadGetVoiceSourceDataDay
                // receives as its single object argument.
                thr.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dateStart, dtEnd, worker, mre));
                // The next chunk starts one second after this one ends, so no second is covered
                // twice.
                dateStart = dtEnd.AddSeconds(1);
            }

            WaitHandle[] wh = waitHandle.ToArray();
            // Blocks this worker thread until every chunk thread has set its event.
            WaitHandle.WaitAll(wh);            

            // Cancellation requested while the chunks were running skips the whole write phase.
            if (worker.CancellationPending == true)
            {
                return false;
            }

            StringBuilder insertSql;
            StringBuilder updateSql;
            StringBuilder nonCmdSql;
            insertSql = new StringBuilder();
            updateSql = new StringBuilder();
            nonCmdSql = new StringBuilder();
            // Plain insert of one row per day and area, used for rows newer than the flag and for
            // older rows with no stored match.
            insertSql.Append("insert into bizRptVoiceSourceForDay(RecordStartTime,AreaCode,VisitArea,AMOC_TotalSPCount,${termtype}AMOC_Count,${termtype}AMOC_User,${termtype}OMOC_Count,${termtype}OMOC_User,DataFlux,DataTime,DownBusiness,VoiceTime,VoiceMessage,cfgRecordValidTime, turneffect)");
            insertSql.Append(" values(@RecordStartTime,@AreaCode,@VisitArea,@AMOC_TotalSPCount,@AMOC_Count,@AMOC_User,@OMOC_Count,@OMOC_User,@DataFlux,@DataTime,@DownBusiness,@VoiceTime,@VoiceMessage,@cfgRecordValidTime,@turneffect)");

            // Adds the incoming counters onto the stored row. The subquery restricts it to rows
            // whose stored turneffect equals the passed value.
            updateSql.Append("update bizRptVoiceSourceForDay set VisitArea=@VisitArea,AMOC_TotalSPCount=AMOC_TotalSPCount+@AMOC_TotalSPCount,");
            updateSql.Append("${termtype}AMOC_Count=${termtype}AMOC_Count+@AMOC_Count,${termtype}AMOC_User=${termtype}AMOC_User+@AMOC_User,${termtype}OMOC_Count=${termtype}OMOC_Count+@OMOC_Count,${termtype}OMOC_User=${termtype}OMOC_User+@OMOC_User,");
            updateSql.Append("DataFlux = DataFlux + @DataFlux,DataTime=DataTime+@DataTime,DownBusiness=DownBusiness+@DownBusiness,VoiceTime=VoiceTime+@VoiceTime,VoiceMessage=VoiceMessage+@VoiceMessage,cfgRecordValidTime=@cfgRecordValidTime");
            updateSql.Append(" where RecordStartTime=@UpdateTime and AreaCode=@AreaCode and (SELECT count(*) from bizRptVoiceSourceForDay WHERE RecordStartTime=@UpdateTime and AreaCode=@AreaCode AND turneffect=@turneffect) > 0");

            // Same accumulation without the turneffect condition, and it also overwrites
            // turneffect with the merged value.
            nonCmdSql.Append("update bizRptVoiceSourceForDay set VisitArea=@VisitArea,AMOC_TotalSPCount=AMOC_TotalSPCount+@AMOC_TotalSPCount,");
            nonCmdSql.Append("${termtype}AMOC_Count=${termtype}AMOC_Count+@AMOC_Count,${termtype}AMOC_User=${termtype}AMOC_User+@AMOC_User,${termtype}OMOC_Count=${termtype}OMOC_Count+@OMOC_Count,${termtype}OMOC_User=${termtype}OMOC_User+@OMOC_User,");
            nonCmdSql.Append("DataFlux = DataFlux + @DataFlux,DataTime=DataTime+@DataTime,DownBusiness=DownBusiness+@DownBusiness,VoiceTime=VoiceTime+@VoiceTime,VoiceMessage=VoiceMessage+@VoiceMessage,cfgRecordValidTime=@cfgRecordValidTime,turneffect=@turneffect");
            nonCmdSql.Append(" where RecordStartTime=@UpdateTime and AreaCode=@AreaCode");

            try
            {
                // Entered inside the try so that the finally below always releases it, whether the
                // body returns early, throws or completes.
                PublicClass.LockFlagEnter();
                string strHistoryFile = PublicClass.historyfile;

                //执行插入或跟新操作
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strHistoryFile)))
                {
                    // The write phase opens a separate connection with the overload that takes
                    // only the file.
                    conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //Call PRAGMA optimize on some or all databases after all database connections have been opened. In most cases you should run PRAGMA optimize with no arguments. 
                        //For long-lived database connection, it is recommended that applications also run PRAGMA optimize with no arguments just before closing the database connection. 
                        //Any application that does a significant number of queries should consider running PRAGMA optimize after the schema has been changed or indices added, 
                        //or when a new database is CREATEd.  New index

                        cmd.CommandText =
                            "PRAGMA optimize";

                        cmd.ExecuteNonQuery();
                    }

                    SQLiteTransaction transaction;

                    //开启事物
                    transaction = conn.BeginTransaction() as SQLiteTransaction;

                    foreach (VoiceSourceDay vitem in m_listVoiceSourceDay)
                    {
                        // Stays true unless the merge query below returns a stored row; it then
                        // selects insert versus update.
                        bool bIsInsertSql = true;

                        // Checked per row. A rollback here discards every row of this run, and the
                        // flag stays unchanged.
                        if (worker.CancellationPending == true)
                        {
                            // 释放不再有用的资源
                            transaction.Rollback();
                            conn.Close();
                            return false;
                        }

                        // Rows at least a full day after the last import go straight to insert.
                        // With a flag at midnight on day 10, rows starting at midnight on day 11
                        // or later are inserted, and earlier ones take the merge path.
                        if (dtLastImportTime == DateTime.MinValue || dtLastImportTime.AddDays(1) <= vitem.RecordStartTime)
                        {
                            // The indexes assigned below depend on this exact order of the
                            // thirteen parameters.
                            SQLiteParameter[] parsn = new SQLiteParameter[] {new SQLiteParameter("@RecordStartTime", System.Data.DbType.Date),
                                   new SQLiteParameter("@AreaCode", System.Data.DbType.String),
                                   new SQLiteParameter("@AMOC_TotalSPCount", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataFlux", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DownBusiness", System.Data.DbType.Int32),
                                   new SQLiteParameter("@VoiceTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@turneffect",System.Data.DbType.String),
                                   new SQLiteParameter("@cfgRecordValidTime", System.Data.DbType.Int32)};

                            parsn[0].Value = vitem.RecordStartTime;
                            parsn[1].Value = vitem.AreaCode;
                            parsn[2].Value = vitem.AMOC_TotalSPCount;
                            parsn[3].Value = vitem.AMOC_Count;
                            parsn[4].Value = vitem.AMOC_User;
                            parsn[5].Value = vitem.OMOC_Count;
                            parsn[6].Value = vitem.OMOC_User;
                            parsn[7].Value = vitem.DataFlux;
                            parsn[8].Value = vitem.DataTime;
                            parsn[9].Value = vitem.DownBusiness;
                            parsn[10].Value = vitem.VoiceTime;
                            // The per-item turneffect dictionary is stored as the string that
                            // GetTurnEffectResult builds from it.
                            parsn[11].Value = GetTurnEffectResult(vitem.turneffect);
                            parsn[12].Value = vitem.cfgRecordValidTime;

                            using (SQLiteCommand cmdn = new SQLiteCommand(conn))
                            {
                                cmdn.Transaction = transaction;
                                string inSql = insertSql.ToString();
                                cmdn.CommandText = inSql;
                                cmdn.CommandType = CommandType.Text;
                                foreach (var parn in parsn)
                                {
                                    cmdn.Parameters.Add(parn);
                                }

                                // The affected-row count decides success. Zero aborts the whole
                                // batch and returns false.
                                int iExcuteCount = cmdn.ExecuteNonQuery();
                                cmdn.Parameters.Clear();

                                if (iExcuteCount == 0)
                                {
                                    transaction.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Only the day and area are bound here to look up the stored row for
                            // this item.
                            SQLiteParameter[] parsQuery = new SQLiteParameter[] {new SQLiteParameter("@RecordStartTime", System.Data.DbType.Date),
                                   new SQLiteParameter("@AreaCode", System.Data.DbType.String)};

                            parsQuery[0].Value = vitem.RecordStartTime;
                            parsQuery[1].Value = vitem.AreaCode;

                            #region 处理数据结果
                            using (SQLiteCommand cmdn = new SQLiteCommand(conn))
                            {
                                cmdn.Transaction = transaction;
                                // Runs updateSql through a reader. Whether a row comes back
                                // decides between merging and inserting.
                                cmdn.CommandText = updateSql.ToString();
                                cmdn.CommandType = CommandType.Text;
                                foreach (var parn in parsQuery)
                                {
                                    cmdn.Parameters.Add(parn);
                                }

                                using (SQLiteDataReader readern = cmdn.ExecuteReader() as SQLiteDataReader)
                                {
                                    // A returned row means a stored record exists. Its values are
                                    // folded into vitem, and vitem is then written with nonCmdSql
                                    // instead of being inserted.
                                    if (readern.Read() == true)
                                    {
                                        bIsInsertSql = false;

                                        int iAMOC_TotalSPCount, iAMOC_Count, iAMOC_User, iOMOC_Count, iOMOC_User;
                                        int iDataFlux, iDataTime, iDownBusiness, iVoiceTime, iUploadTime;

                                        // TryParse sets its output to 0 on failure, so an empty,
                                        // null or non-numeric column adds nothing to the totals.
                                        Int32.TryParse(readern[LrConst.DataFlux].ToString(), out iDataFlux);
                                        Int32.TryParse(readern[LrConst.DataTime].ToString(), out iDataTime);
                                        Int32.TryParse(readern[LrConst.DownBusiness].ToString(), out iDownBusiness);
                                        Int32.TryParse(readern[LrConst.VoiceTime].ToString(), out iVoiceTime);

                                        Int32.TryParse(readern[LrConst.AMOC_TotalSPCount].ToString(), out iAMOC_TotalSPCount);
                                        Int32.TryParse(readern[LrConst.OMOC_Count].ToString(), out iOMOC_Count);
                                        Int32.TryParse(readern[LrConst.AMOC_Count].ToString(), out iAMOC_Count);
                                        Int32.TryParse(readern[LrConst.AMOC_User].ToString(), out iAMOC_User);
                                        Int32.TryParse(readern[LrConst.OMOC_User].ToString(), out iOMOC_User);

                                        string turneffect = readern[LrConst.TurnEffect].ToString();
                                        Int32.TryParse(readern[LrConst.cfgRecordValidTime].ToString(), out iUploadTime);
                                        // The stored turneffect string is parsed back into a
                                        // key-to-count dictionary; an empty result skips the
                                        // merge.
                                        Dictionary<int, int> dictionary = GetTurnEffecatValue(turneffect);
                                        if (dictionary.Count() > 0)
                                        {
                                            foreach (var item in dictionary)
                                            {
                                                // Keys missing from the item are added and shared
                                                // keys are summed. Stored {1:3, 2:5} merged into an
                                                // item holding {2:4} gives {2:9, 1:3}.
                                                bool isExist = vitem.turneffect.ContainsKey(item.Key);
                                                Dictionary<int, int> dicti = null;
                                                int key = 0;
                                                if (!isExist)
                                                {
                                                    vitem.turneffect.Add(item.Key, item.Value);
                                                }
                                                else
                                                {
                                                    dicti = vitem.turneffect;
                                                    key = item.Key;
                                                    dicti[key] = dicti[key] + item.Value;
                                                }
                                            }
                                        }

                                        // Each stored counter is added onto the item's value so
                                        // that the item carries the combined totals.
                                        vitem.AMOC_TotalSPCount += iAMOC_TotalSPCount;
                                        vitem.AMOC_Count += iAMOC_Count;
                                        vitem.AMOC_User += iAMOC_User;
                                        vitem.OMOC_Count += iOMOC_Count;
                                        vitem.OMOC_User += iOMOC_User;
                                        vitem.DataFlux += iDataFlux;
                                        vitem.DataTime += iDataTime;
                                        vitem.DownBusiness += iDownBusiness;
                                        vitem.VoiceTime += iVoiceTime;
                                        // cfgRecordValidTime is summed like the counters, not
                                        // replaced.
                                        vitem.cfgRecordValidTime += iUploadTime;
                                    }
                                    readern.Close();
                                }
                            }
                            #endregion

                            // No stored row was read, so the item is inserted as a new record with
                            // its own values.
                            if(bIsInsertSql == true)
                            {
                                SQLiteParameter[] parsn = new SQLiteParameter[] {new SQLiteParameter("@RecordStartTime", System.Data.DbType.Date),
                                   new SQLiteParameter("@AreaCode", System.Data.DbType.String),
                                   new SQLiteParameter("@AMOC_TotalSPCount", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataFlux", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DownBusiness", System.Data.DbType.Int32),
                                   new SQLiteParameter("@VoiceTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@turneffect",System.Data.DbType.String),
                                   new SQLiteParameter("@cfgRecordValidTime", System.Data.DbType.Int32)};

                            parsn[0].Value = vitem.RecordStartTime;
                            parsn[1].Value = vitem.AreaCode;
                            parsn[2].Value = vitem.AMOC_TotalSPCount;
                            parsn[3].Value = vitem.AMOC_Count;
                            parsn[4].Value = vitem.AMOC_User;
                            parsn[5].Value = vitem.OMOC_Count;
                            parsn[6].Value = vitem.OMOC_User;
                            parsn[7].Value = vitem.DataFlux;
                            parsn[8].Value = vitem.DataTime;
                            parsn[9].Value = vitem.DownBusiness;
                            parsn[10].Value = vitem.VoiceTime;
                            parsn[11].Value = GetTurnEffectResult(vitem.turneffect);
                            parsn[12].Value = vitem.cfgRecordValidTime;

                            using (SQLiteCommand cmdn = new SQLiteCommand(conn))
                            {
                                cmdn.Transaction = transaction;
                                string inSql = insertSql.ToString();
                                cmdn.CommandText = inSql;
                                cmdn.CommandType = CommandType.Text;
                                foreach (var parn in parsn)
                                {
                                    cmdn.Parameters.Add(parn);
                                }

                                int iExcuteCount = cmdn.ExecuteNonQuery();
                                cmdn.Parameters.Clear();

                                // As in the direct insert, zero affected rows rolls back the whole
                                // transaction.
                                if (iExcuteCount == 0)
                                {
                                    // 释放不再有用的资源
                                    transaction.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                            }
                            else
                            {
                                // Same parameter order as the insert, now carrying the merged
                                // totals and merged turneffect.
                                SQLiteParameter[] parsn = new SQLiteParameter[] {new SQLiteParameter("@RecordStartTime", System.Data.DbType.Date),
                                   new SQLiteParameter("@AreaCode", System.Data.DbType.String),
                                   new SQLiteParameter("@AMOC_TotalSPCount", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@AMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_Count", System.Data.DbType.Int32),
                                   new SQLiteParameter("@OMOC_User", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataFlux", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DataTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@DownBusiness", System.Data.DbType.Int32),
                                   new SQLiteParameter("@VoiceTime", System.Data.DbType.Int32),
                                   new SQLiteParameter("@turneffect",System.Data.DbType.String),
                                   new SQLiteParameter("@cfgRecordValidTime", System.Data.DbType.Int32)};
                                   
                            parsn[0].Value = vitem.RecordStartTime;
                            parsn[1].Value = vitem.AreaCode;
                            parsn[2].Value = vitem.AMOC_TotalSPCount;
                            parsn[3].Value = vitem.AMOC_Count;
                            parsn[4].Value = vitem.AMOC_User;
                            parsn[5].Value = vitem.OMOC_Count;
                            parsn[6].Value = vitem.OMOC_User;
                            parsn[7].Value = vitem.DataFlux;
                            parsn[8].Value = vitem.DataTime;
                            parsn[9].Value = vitem.DownBusiness;
                            parsn[10].Value = vitem.VoiceTime;
                            parsn[11].Value = GetTurnEffectResult(vitem.turneffect);
                            parsn[12].Value = vitem.cfgRecordValidTime;

                            using (SQLiteCommand cmdn = new SQLiteCommand(conn))
                            {
                                cmdn.Transaction = transaction;
                                // Uses the unconditional update, which also replaces turneffect
                                // with the merged string.
                                string inSql = nonCmdSql.ToString();
                                cmdn.CommandText = inSql;
                                cmdn.CommandType = CommandType.Text;

                                foreach (var parn in parsn)
                                {
                                    cmdn.Parameters.Add(parn);
                                }

                                int iExcuteCount = cmdn.ExecuteNonQuery();
                                cmdn.Parameters.Clear();

                                // An update that matches no row counts as failure and discards the
                                // whole batch.
                                if (iExcuteCount == 0)
                                {
                                    // 释放不再有用的资源
                                    transaction.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }

                            }
                        }
                    }

                    // Rows reach the database only here, after every item has been written without
                    // cancellation or failure.
                    transaction.Commit();  //提交事务  
                    conn.Close();
                }
            }
            catch (Exception exp)
            {
                // Errors in the write phase are logged and return false. The finally block still
                // releases the lock, and the flag is not updated.
                MyDeBug.debug(string.Format(SyncVoiceSourceDataLogMessage3, exp.ToString()));
                return false;
            }
            finally
            {
                // Pairs with LockFlagEnter above and runs on every exit path of the write phase,
                // including the early returns.
                PublicClass.LockFlagExit();
            }

            // Stores realEndTime, the maximum read before this run's writes, not a value taken
            // from the rows just written.
            FlagData.UpdateFlags(dtMonth, SyncVoiceSourceDataLogName, realEndTime);
            return true;
        }

        #endregion
    }
}
