/*
 * Rolls one month of chat records from the history database up into per-day, per-area totals in
 * the Sum_AreaChat table of the cache database. SyncAreaChatData first reads the month's stored
 * flag and the earliest chat time in the month, and it stops early when that time matches the
 * start point to the minute. It then splits the remaining range into chunks and gives each chunk
 * to a ThreadGetAreaDataDay thread. After waiting for all of them, it writes each AreaChatDay
 * inside one transaction under the shared flag lock, merging with rows already stored.
 * CreateAreaChatParameters supplies the values for both the insert and the update, and the flag is
 * updated only after the commit succeeds.
 */
using CymeRia.Code.ReportModel;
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
        /// 从月度聊天数据库表中获取大区统计数据
        /// </summary>
        /// <param name="dtMonth"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        public bool SyncAreaChatData(DateTime dtMonth, BackgroundWorker worker)
        {
            // _dtStart marks the beginning of the range still to aggregate. _dtLast keeps the
            // stored flag date so the write phase can tell which days may already have rows.
            DateTime _dtStart, _dtEnd;
            DateTime _dtLast;
            _dtStart = dtMonth;
            _dtLast = DateTime.MinValue;
            //判断指定月是否存在已统计的数据
            object _objDate = FlagData.GetFlag(dtMonth, ReportType.ChatArea, TimeType.Date);
            // A stored flag date moves both values to that date. A null or DateTime.MinValue flag
            // leaves _dtStart at dtMonth and _dtLast at MinValue.
            if (_objDate != null && (DateTime)_objDate != DateTime.MinValue)
            {
                _dtStart = (DateTime)_objDate;
                _dtLast = (DateTime)_objDate;
            }

            //指定查询月
            DateTime dtStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            // The end bound is midnight on the first of the next month and is exclusive. For
            // example, any dtMonth in March gives 1 April 00:00.
            _dtEnd = dtStart.AddMonths(1);//指定月的数据到下月开始

            DateTime tempTime = DateTime.MinValue;
            // Both bounds are strict, so a record stamped exactly at midnight on the first of the
            // month is not part of this minimum.
            string _strTempSQL = "SELECT MIN(_time) as _time FROM ChatMgr WHERE _time >@dtStart and _time<@dtEnd";

            SQLiteParameter[] _sqlitePars = new SQLiteParameter[]{
                   new SQLiteParameter("@dtStart", DbType.Date),
                   new SQLiteParameter("@dtEnd", DbType.Date)
               };
            _sqlitePars[0].Value = dtStart;
            _sqlitePars[1].Value = _dtEnd;

            try
            {
                // The history database is opened only to find the month's earliest record. It is
                // closed before any worker thread starts.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    //数据库连接打开
                    conn.Open();
                    //判断后台是否停止操作
                    if (worker.CancellationPending)
                    {
                        // If cancellation is requested right after the connection opens, the
                        // method returns false before anything is read.
                        conn.Close();
                        return false;
                    }

                    //读取历史聊天数据
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = _strTempSQL;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter _sqlitePar in _sqlitePars)
                        {
                            cmd.Parameters.Add(_sqlitePar);
                        }

                        using (SQLiteDataReader SQLiteReader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            if (SQLiteReader.Read())
                            {
                                // MIN over no rows yields one NULL cell, which converts to an
                                // empty string. The length check then leaves tempTime at
                                // DateTime.MinValue.
                                if (SQLiteReader["_time"] != null && SQLiteReader["_time"].ToString().Length > 0)
                                {
                                    tempTime = Convert.ToDateTime(SQLiteReader["_time"].ToString());
                                }
                            }
                            SQLiteReader.Close();
                        }
                    }

                    // The comparison is made at minute precision. When the earliest record equals
                    // the start point, the method reports success without starting threads or
                    // writing anything.
                    if ((tempTime.ToString("yyyy-MM-dd HH:mm") == _dtStart.ToString("yyyy-MM-dd HH:mm")))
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
            catch (Exception err)
            {
                // Any failure while reading history is logged and returns false, so the flag is
                // left unchanged.
                MyDeBug.debug("聊天查询历史数据库报错" + err.ToString());
                return false;
            }

            //每个线程处理的天数
            int dayStep = 10;
            // The day list is recreated on each call, before any thread starts.
            m_listTalkPageChatDay = new List<TalkPageChatDay>();
            List<EventWaitHandle> handles = new List<EventWaitHandle>();
            // Each pass covers the time from _dtStart through 23:59:59 of the day dayStep days
            // later, so a chunk spans eleven calendar days. For example, 1 March 00:00 gives a
            // chunk ending 11 March 23:59:59, the next chunk starts 12 March 00:00, and the third
            // chunk, from 23 March, is clipped to 1 April 00:00.
            while (DateTime.Compare(_dtStart, _dtEnd) < 0)
            {
                DateTime dtStep = _dtStart.AddDays(dayStep);
                DateTime dtNextDay = new DateTime(dtStep.Year, dtStep.Month, dtStep.Day, 0, 0, 0);
                dtNextDay = dtNextDay.AddDays(1);
                DateTime dtFinish = dtNextDay.AddSeconds(-1);
                // Clipping to _dtEnd keeps the last chunk inside the month. After that chunk,
                // _dtStart is one second past _dtEnd and the loop ends.
                if (DateTime.Compare(dtFinish, _dtEnd) > 0)
                {
                    dtFinish = _dtEnd;
                }

                // Each thread receives its own unsignalled event in the tuple, together with its
                // range and the worker, so the caller can wait on all of them.
                ManualResetEvent handle = new ManualResetEvent(false);
                handles.Add(handle);
                Thread thread = new Thread(new ParameterizedThreadStart(ThreadGetAreaDataDay));
                thread.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(_dtStart, dtFinish, worker, handle));

                _dtStart = dtFinish.AddSeconds(1);
            }
            WaitHandle[] waitHandles = handles.ToArray();
            // This blocks the calling thread until every event in the list is set. WaitAll accepts
            // at most 64 handles, and with eleven-day chunks a month needs no more than three.
            WaitHandle.WaitAll(waitHandles);

            // Cancellation is checked again only after all chunks have finished and before
            // anything is written.
            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                try
                {
                    // The flag lock is held for the whole write phase. The outer finally releases
                    // it on every path out of this block, including the early false returns.
                    PublicClass.LockFlagEnter();
                    string mapFile = PublicClass.GetCacheFile();
                    StringBuilder strSelect = new StringBuilder();
                    StringBuilder strInsert = new StringBuilder();
                    StringBuilder strUpdate = new StringBuilder();
                    // The select, insert and update statements all use @date and @area for the
                    // key. The insert and update share every parameter name, so one array from
                    // CreateAreaChatParameters serves either statement.
                    strSelect.Append("SELECT _team, ROUTINE_GROUP, PET_GROUP, ACTIVITY_GROUP, MYSERVER_GROUP, PUBLIC_GROUP, SCENETEAM_GROUP, GANG_GROUP, turneffect FROM Sum_AreaChat WHERE _time=@date and _area=@area");
                    strInsert.Append("INSERT INTO Sum_AreaChat (_time, _area, _team, ROUTINE_GROUP, PET_GROUP, ACTIVITY_GROUP, MYSERVER_GROUP, PUBLIC_GROUP, SCENETEAM_GROUP, GANG_GROUP, turneffect) VALUES (@date, @area, @team, @ROUTINE_GROUP, @PET_GROUP, @ACTIVITY_GROUP, @MYSERVER_GROUP, @PUBLIC_GROUP, @SCENETEAM_GROUP, @GANG_GROUP, @turneffect)");
                    strUpdate.Append("UPDATE Sum_AreaChat SET _team=@team, ROUTINE_GROUP=@ROUTINE_GROUP, PET_GROUP=@PET_GROUP, ACTIVITY_GROUP=@ACTIVITY_GROUP, MYSERVER_GROUP=@MYSERVER_GROUP, PUBLIC_GROUP=@PUBLIC_GROUP, SCENETEAM_GROUP=@SCENETEAM_GROUP, GANG_GROUP=@GANG_GROUP, turneffect=@turneffect WHERE _time=@date and _area=@area");

                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(mapFile)))
                    {
                        //数据库连接打开
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' and name='Sum_AreaChat'";
                            cmd.ExecuteNonQuery();
                        }

                        // All rows are written in a single transaction. A cancellation, or a
                        // statement that affects no row, rolls back every row written so far in
                        // this call.
                        SQLiteTransaction trans = conn.BeginTransaction();
                        foreach (AreaChatDay achat in m_listAreaChatDay)
                        {
                            bool isNew = true;
                            if (worker.CancellationPending)
                            {
                                trans.Rollback();
                                conn.Close();
                                return false;
                            }
                            // A row is inserted without a lookup when there is no previous flag,
                            // or when its day is more than one day past the flag. For example,
                            // with _dtLast at 10 March 12:00, a 12 March row is inserted directly,
                            // while an 11 March 00:00 row goes through the lookup and merge below.
                            if (DateTime.Compare(_dtLast, DateTime.MinValue) == 0 || DateTime.Compare(_dtLast.AddDays(1), achat.Date) < 0)
                            {
                                SQLiteParameter[] sqlitePars = CreateAreaChatParameters(achat);
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = trans;
                                    cmd.CommandText = strInsert.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter sqlitePar in sqlitePars)
                                    {
                                        cmd.Parameters.Add(sqlitePar);
                                    }
                                    int row = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    // A zero row count is treated as a failed write and aborts the
                                    // whole sync.
                                    if (row == 0)
                                    {
                                        trans.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                                continue;
                            }

                            //查询当天该大区是否已存在统计数据
                            SQLiteParameter[] _sqlitePars1 = new SQLiteParameter[]{
                                   new SQLiteParameter("@date", DbType.Date),
                                   new SQLiteParameter("@area", DbType.String)
                               };
                            _sqlitePars1[0].Value = achat.Date;
                            _sqlitePars1[1].Value = achat.Area;
                            using (SQLiteCommand _SQLiteCom = new SQLiteCommand(conn))
                            {
                                _SQLiteCom.Transaction = trans;
                                _SQLiteCom.CommandText = strSelect.ToString();
                                _SQLiteCom.CommandType = CommandType.Text;
                                foreach (SQLiteParameter _sqlitePar1 in _sqlitePars1)
                                {
                                    _SQLiteCom.Parameters.Add(_sqlitePar1);
                                }

                                using (SQLiteDataReader _SQLiteReader = (SQLiteDataReader)_SQLiteCom.ExecuteReader())
                                {
                                    // A matching row marks the day as existing. Its stored counts
                                    // are added onto the newly computed ones, and the row is later
                                    // updated rather than inserted.
                                    if (_SQLiteReader.Read())
                                    {
                                        isNew = false;

                                        // TryParse leaves 0 for empty or non-numeric cells, so
                                        // such a value adds nothing to the sum.
                                        int TEAM; int.TryParse(_SQLiteReader["_team"].ToString(), out TEAM);
                                        int ROUTINE_GROUP; int.TryParse(_SQLiteReader["ROUTINE_GROUP"].ToString(), out ROUTINE_GROUP);
                                        int PET_GROUP; int.TryParse(_SQLiteReader["PET_GROUP"].ToString(), out PET_GROUP);
                                        int ACTIVITY_GROUP; int.TryParse(_SQLiteReader["ACTIVITY_GROUP"].ToString(), out ACTIVITY_GROUP);
                                        int MYSERVER_GROUP; int.TryParse(_SQLiteReader["MYSERVER_GROUP"].ToString(), out MYSERVER_GROUP);
                                        int PUBLIC_GROUP; int.TryParse(_SQLiteReader["PUBLIC_GROUP"].ToString(), out PUBLIC_GROUP);
                                        int SCENETEAM_GROUP; int.TryParse(_SQLiteReader["SCENETEAM_GROUP"].ToString(), out SCENETEAM_GROUP);
                                        int GANG_GROUP; int.TryParse(_SQLiteReader["GANG_GROUP"].ToString(), out GANG_GROUP);
                                        string newturneffects = _SQLiteReader["turneffect"].ToString();
                                        // The stored turneffect text is parsed into pairs and
                                        // summed key by key into the in-memory dictionary, and
                                        // keys found only in the stored row are added. For
                                        // example, stored {1:3} merged with new {1:2, 4:1} gives
                                        // {1:5, 4:1}.
                                        Dictionary<int, int> dics = GetTurnEffecatValue(newturneffects);
                                        if (dics.Count > 0)
                                        {
                                            foreach (KeyValuePair<int, int> kv in dics)
                                            {
                                                if (achat.turneffect.ContainsKey(kv.Key))
                                                {
                                                    Dictionary<int, int> td = achat.turneffect;
                                                    int type = kv.Key;
                                                    td[type] = td[type] + kv.Value;
                                                }
                                                else
                                                {
                                                    achat.turneffect.Add(kv.Key, kv.Value);
                                                }
                                            }
                                        }
                                        achat.Team = achat.Team + TEAM;
                                        achat.ROUTINE_GROUP = achat.ROUTINE_GROUP + ROUTINE_GROUP;
                                        achat.PET_GROUP = achat.PET_GROUP + PET_GROUP;
                                        achat.ACTIVITY_GROUP = achat.ACTIVITY_GROUP + ACTIVITY_GROUP;
                                        achat.MYSERVER_GROUP = achat.MYSERVER_GROUP + MYSERVER_GROUP;
                                        achat.PUBLIC_GROUP = achat.PUBLIC_GROUP + PUBLIC_GROUP;
                                        achat.SCENETEAM_GROUP = achat.SCENETEAM_GROUP + SCENETEAM_GROUP;
                                        achat.GANG_GROUP = achat.GANG_GROUP + GANG_GROUP;
                                    }

                                    _SQLiteReader.Close();
                                }
                            }

                            // The parameters are built after the merge so that they carry the
                            // summed totals.
                            SQLiteParameter[] savePars = CreateAreaChatParameters(achat);
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = trans;
                                cmd.CommandText = isNew ? strInsert.ToString() : strUpdate.ToString();
                                cmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter savePar in savePars)
                                {
                                    cmd.Parameters.Add(savePar);
                                }
                                int row = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                if (row == 0)
                                {
                                    trans.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        // The commit is reached only after every row has been written
                        // successfully.
                        trans.Commit();
                        //数据库关闭
                        conn.Close();
                    }
                }
                catch (Exception err)
                {
                    // Exceptions during the write are logged and return false, and the finally
                    // still releases the flag lock.
                    MyDeBug.debug("聊天插入统计数据库报错" + err.ToString());
                    return false;
                }
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            // The flag stores tempTime, the month's earliest history record. It stays
            // DateTime.MinValue when the month has no records.
            FlagData.UpdateFlags(dtMonth, "Sum_AreaChat", tempTime);
            return true;
        }

        /// <summary>
        /// 生成大区聊天统计的写入参数
        /// </summary>
        private SQLiteParameter[] CreateAreaChatParameters(AreaChatDay achat)
        {
            // The parameter names cover every placeholder of both the INSERT and the UPDATE
            // statement. A new array is built on each call, so each command gets objects holding
            // the row's current values.
            SQLiteParameter[] sqlitePars = new SQLiteParameter[]{
                   new SQLiteParameter("@date", System.Data.DbType.Date),
                   new SQLiteParameter("@area", System.Data.DbType.String),
                   new SQLiteParameter("@team", System.Data.DbType.Int32),
                   new SQLiteParameter("@ROUTINE_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@PET_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@ACTIVITY_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@MYSERVER_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@PUBLIC_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@SCENETEAM_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@GANG_GROUP", System.Data.DbType.Int32),
                   new SQLiteParameter("@turneffect", System.Data.DbType.String)
               };
            sqlitePars[0].Value = achat.Date;
            sqlitePars[1].Value = achat.Area;
            sqlitePars[2].Value = achat.Team;
            sqlitePars[3].Value = achat.ROUTINE_GROUP;
            sqlitePars[4].Value = achat.PET_GROUP;
            sqlitePars[5].Value = achat.ACTIVITY_GROUP;
            sqlitePars[6].Value = achat.MYSERVER_GROUP;
            sqlitePars[7].Value = achat.PUBLIC_GROUP;
            sqlitePars[8].Value = achat.SCENETEAM_GROUP;
            sqlitePars[9].Value = achat.GANG_GROUP;
            // The turneffect dictionary is stored as one string from GetTurnEffectResult. When the
            // row is merged later, that column is read back through GetTurnEffecatValue.
            sqlitePars[10].Value = GetTurnEffectResult(achat.turneffect);
            return sqlitePars;
        }
    }
}
