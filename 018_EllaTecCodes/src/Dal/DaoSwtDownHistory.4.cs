/*
 * Writes sync data for a site into that site's password-protected SQLite history database, and
 * records in the application settings when each site last synced. Each database method resolves
 * the file from the item's SiteId and HistoryPWD and returns null when there is none. Otherwise it
 * opens a fresh connection for that one call and returns "0" on success or "-1" after logging an
 * exception. The tick methods add to a running total in t_log or t_login, and the stream methods
 * load space-separated UTF-8 lines in one transaction. SetLastHistorySyncTime keeps a JSON array
 * of per-site timestamps.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Data;
using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// 用于更新swt登录唯一标识
        /// </summary>
        /// <param name="ctime"></param>
        /// <param name="obj"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        public static string UpdateHistoryTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            // A null path means no usable history file; null is returned, which callers can tell
            // apart from the "-1" failure code, and no connection is opened.
            string strLogPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool bIsNo = strLogPath == null;
            if (bIsNo)
            {
                return null;
            }
            string recvStr = null;
            try
            {
                //连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(strLogPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    // The site's history database, opened with the password of the login result.
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        //创建数据对象实例
                        SQLiteParameter lasttime = new SQLiteParameter("lasttime", DbType.DateTime);
                        SQLiteParameter type = new SQLiteParameter("type", DbType.Int32);
                        SQLiteParameter lasttick = new SQLiteParameter("lasttick", DbType.Int64);
                        command.Parameters.Add(lasttime);
                        command.Parameters.Add(type);
                        command.Parameters.Add(lasttick);
                        // obj must hold at least two elements: obj[1] is the tick amount to add
                        // and obj[0] feeds the type parameter; a shorter array throws inside the
                        // try and ends as "-1".
                        lasttime.Value = ctime;
                        type.Value = obj[0];
                        lasttick.Value = obj[1];
                        // With no WHERE clause every row in t_log gets the new lasttime and has
                        // obj[1] added to its stored lasttick, e.g. a stored 500 with obj[1] = 120
                        // becomes 620.
                        command.CommandText = "update t_log set lasttime=@lasttime,lasttick=lasttick+@lasttick";
                        int number = command.ExecuteNonQuery();
                        // Zero affected rows means t_log is empty, so a first row is inserted with
                        // type 0, running 0, both time and lasttime set to ctime, and lasttick
                        // starting at obj[1].
                        bool blag = number == 0;
                        if (blag)
                        {
                            command.CommandText = "insert into t_log(type,time,running,lasttime,lasttick) values (0,@lasttime,0,@lasttime,@lasttick)";
                            number = command.ExecuteNonQuery();
                        }
                        // Only an affected-row count of exactly 1 yields "0"; any other count,
                        // such as 2 when t_log holds two rows, falls through to "-1" as an
                        // exception would.
                        bool bolIsType = number == 1;
                        if (bolIsType)
                        {
                            recvStr = "0";
                            return recvStr;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception is logged and swallowed, so callers see the failure only through
                // the "-1" return.
                ErrorLog.AddErrorLog(exp, "DaoSwtDownHistory.UpdateHistory erro");
            }
            recvStr = "-1";
            return recvStr;
        }
        /// <summary>
        /// 保存用户登录日志
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        public static string SaveLoginLog(Stream ms, ModSwtPoolSyncItem swtItem)
        {
            // Same lookup as the tick methods: with no history file null is returned and the
            // stream is left unread.
            string strLogPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool bIsNo = strLogPath == null;
            if (bIsNo)
            {
                return null;
            }
            string recvStr = null;
            try
            {
                //连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(strLogPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        //创建一个数据表
                        command.CommandText = "create table if not exists t_login_log(uid NVARCHAR(20),ip ,addr NVARCHAR(30),time datetime  , isok int)";

                        // The table is created before the transaction below, so it stays in place
                        // even when a later line fails and the inserts are rolled back.
                        command.ExecuteNonQuery();
                    }
                    // All inserts from the stream share one transaction; if any line throws,
                    // Commit is never reached and disposing the transaction discards every row
                    // inserted in this call.
                    using (SQLiteTransaction trans = (SQLiteTransaction)(conn.BeginTransaction()))
                    {
                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            //创建数据对象实例
                            SQLiteParameter uid = new SQLiteParameter("uid", DbType.String);
                            command.Parameters.Add(uid);
                            SQLiteParameter ip = new SQLiteParameter("ip", DbType.String);
                            command.Parameters.Add(ip);
                            SQLiteParameter addr = new SQLiteParameter("addr", DbType.String);
                            command.Parameters.Add(addr);
                            SQLiteParameter stime = new SQLiteParameter("time", DbType.DateTime);
                            command.Parameters.Add(stime);
                            SQLiteParameter isok = new SQLiteParameter("isok", DbType.Int32);
                            command.Parameters.Add(isok);
                            // One insert command is reused for every line; only the parameter
                            // values change from row to row.
                            command.CommandText = "insert into t_login_log(uid,ip,addr,time,isok) values(@uid,@ip,@addr,@time,@isok)";
                            // Disposing the StreamReader also closes ms, so the caller cannot read
                            // the stream again afterwards.
                            using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
                            {
                                string line;
                                char space = (char)32;
                                string[] arrStr;
                                bool bolIsOK;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    // Fields are split on single spaces and the first four are
                                    // HTML-decoded afterwards; a raw space inside a value would
                                    // shift every field after it.
                                    arrStr = line.Split(space);
                                    // A line needs at least six fields to be stored; shorter
                                    // lines, blank ones included, are skipped without error, and
                                    // fields past the sixth are ignored.
                                    bolIsOK = arrStr.Length > 5;
                                    if (bolIsOK)
                                    {
                                        uid.Value = System.Web.HttpUtility.HtmlDecode(arrStr[0]);
                                        ip.Value = System.Web.HttpUtility.HtmlDecode(arrStr[1]);
                                        // arrStr[2] and arrStr[3] are joined into the single addr
                                        // column, e.g. "A" and "B" become "A - B".
                                        addr.Value = System.Web.HttpUtility.HtmlDecode(arrStr[2]) + " - " + System.Web.HttpUtility.HtmlDecode(arrStr[3]);
                                        // arrStr[4] is a DateTime tick count (100-nanosecond units
                                        // since 0001-01-01); a non-numeric value throws and the
                                        // whole batch is rolled back.
                                        stime.Value = new DateTime(Convert.ToInt64(arrStr[4]));
                                        isok.Value = Convert.ToInt32(arrStr[5]);
                                        command.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        trans.Commit();
                    }
                    // Success is reported even when no line qualified and nothing was inserted.
                    recvStr = "0";
                    return recvStr;
                }
            }
            catch (Exception exp)
            {
                ErrorLog.AddErrorLog(exp, "DaoSwtDownHistory.SaveLoginLog errror");
            }
            recvStr = "-1";
            return recvStr;
        }
        /// <summary>
        /// 更新用户统计结果
        /// </summary>
        /// <param name="ctime"></param>
        /// <param name="obj"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        public static string UpdateLoginTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            string strLogPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool bIsNo = strLogPath == null;
            if (bIsNo)
            {
                return null;
            }
            string recvStr = null;
            try
            {
                //连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(strLogPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        //创建数据对象实例
                        SQLiteParameter lasttime = new SQLiteParameter("lasttime", DbType.DateTime);
                        SQLiteParameter type = new SQLiteParameter("type", DbType.Int32);
                        SQLiteParameter lasttick = new SQLiteParameter("lasttick", DbType.Int64);
                        command.Parameters.Add(lasttime);
                        command.Parameters.Add(type);
                        command.Parameters.Add(lasttick);
                        lasttime.Value = ctime;
                        type.Value = obj[0];
                        lasttick.Value = obj[1];
                        // Same accumulate-or-insert steps as UpdateHistoryTick but on t_login:
                        // every row's lasttick grows by obj[1], and a row is inserted only when
                        // none exists.
                        command.CommandText = "update t_login set lasttime=@lasttime,lasttick=lasttick+@lasttick";
                        int number = command.ExecuteNonQuery();
                        bool blag = number == 0;
                        if (blag)
                        {
                            command.CommandText = "insert into t_login(type,time,running,lasttime,lasttick) values (0,@lasttime,0,@lasttime,@lasttick)";
                            number = command.ExecuteNonQuery();
                        }
                        // As in UpdateHistoryTick, an exact count of 1 is required for "0"; more
                        // than one t_login row leads to "-1".
                        bool bolIsType = number == 1;
                        if (bolIsType)
                        {
                            recvStr = "0";
                            return recvStr;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ErrorLog.AddErrorLog(exp, "DaoSwtDownHistory.UpdateLoginTick errror");
            }
            recvStr = "-1";
            return recvStr;
        }
        /// <summary>
        /// 更新用户数据汇总结果
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        public static string SaveCount(Stream ms, ModSwtPoolSyncItem swtItem)
        {
            string strLogPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool bIsNo = strLogPath == null;
            if (bIsNo)
            {
                return null;
            }
            string recvStr = null;
            try
            {
                //连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(strLogPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    // One transaction covers every line; a parse failure skips Commit and the
                    // disposed transaction undoes the updates already made.
                    using (SQLiteTransaction trans = (SQLiteTransaction)(conn.BeginTransaction()))
                    {
                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            //创建数据对象实例
                            SQLiteParameter running = new SQLiteParameter("running", DbType.Int32);
                            command.Parameters.Add(running);
                            SQLiteParameter userCount = new SQLiteParameter("userCount", DbType.Int32);
                            command.Parameters.Add(userCount);
                            SQLiteParameter time = new SQLiteParameter("time", DbType.DateTime);
                            command.Parameters.Add(time);
                            // The update has no WHERE clause and no insert fallback, so each valid
                            // line overwrites running, userCount and time on all existing rows,
                            // and when t_count is empty nothing is stored though "0" is still
                            // returned.
                            command.CommandText = "update t_count set running=@running,userCount=@userCount,time=@time ";
                            using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
                            {
                                string line;
                                char space = (char)32;
                                string[] arrStr;
                                bool bolIsOK;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    arrStr = line.Split(space);
                                    // At least three fields are needed; shorter lines are skipped
                                    // and extra fields are ignored.
                                    bolIsOK = arrStr.Length > 2;
                                    if (bolIsOK)
                                    {
                                        // Lines apply in order, so the last valid line wins: "3 10
                                        // t1" followed by "5 12 t2" leaves running 5, userCount 12
                                        // and the time from t2.
                                        running.Value = Convert.ToInt32(arrStr[0]);
                                        userCount.Value = Convert.ToInt32(arrStr[1]);
                                        time.Value = new DateTime(Convert.ToInt64(arrStr[2]));
                                        int number = command.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        trans.Commit();
                    }
                    recvStr = "0";
                    return recvStr;
                }
            }
            catch (Exception exp)
            {
                ErrorLog.AddErrorLog(exp, "DaoSwtDownHistory.SaveCount error");
            }
            recvStr = "-1";
            return recvStr;
        }
    }
}

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The time of a site's last history sync (ModSwtDownHistory, ModSwtDownBaiduQuality.2). It stands in
    /// DaoSwtDownHistory.11 too, which stays out of the build (its other method is another product's); this is its
    /// copy, saved through AppConfigClass as the other settings are.
    /// </summary>
    public partial class DaoSwtDownHistory
    {
        #region 记录历史同步时间
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLastHistorySyncTime(string siteid)
        {
            try
            {
                // The new entry holds the site id and the current local time formatted by
                // DateTime.ToString, so the stored text follows the machine's current culture.
                Newtonsoft.Json.Linq.JObject jobj = new Newtonsoft.Json.Linq.JObject();
                jobj.Add("SiteId", siteid);
                jobj.Add("LastHistorySyncTime", DateTime.Now.ToString());

                Newtonsoft.Json.Linq.JArray ja = new Newtonsoft.Json.Linq.JArray();
                // An empty or null setting starts a fresh array; otherwise the stored JSON text is
                // parsed back into one.
                if (!string.IsNullOrEmpty(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.HistorySyncInfo))
                {
                    ja = BelnoRix.ToJArray(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.HistorySyncInfo, true);
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // The break removes only the first entry whose SiteId matches; an entry
                        // with no SiteId key makes the indexer return null, the ToString call
                        // throws, and nothing is saved.
                        var isexist = ja[i]["SiteId"].ToString() == siteid;
                        if (isexist)
                        {
                            ja.RemoveAt(i);
                            break;
                        }
                    }
                }

                // Appending after the removal moves this site's entry to the end, e.g. [A, B]
                // after syncing A becomes [B, A].
                ja.Add(jobj);
                // The array is written compactly into the in-memory setting first, then persisted
                // through AppConfigClass under the Others node.
                EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.HistorySyncInfo = ja.ToString(Newtonsoft.Json.Formatting.None);
                AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.Others);
            }
            catch(Exception ex)
            {
                // Failures are only logged; if persisting is what threw, the in-memory setting
                // already holds the new value.
                ErrorLog.AddErrorLog(ex, "EllaTec.Codes.Dal.DaoSwtDownHistory.SetLastHistorySyncTime");
            }
        }
        #endregion
    }
}
