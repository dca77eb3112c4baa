/*
 * Keeps an encrypted SQLite database usable. ScanDbFile lists the tables in sqlite_master and
 * calls each table helper's CreateTable for every name it cannot find. DBExceptionHandler reacts
 * to a missing-key error. It tests candidate passwords with CheckPWD, re-keys the file with
 * ReSetPWD when one matches, and otherwise deletes the file and rebuilds it through RebuildDBFile.
 * CheckPWD and ReSetPWD serialize on one shared static monitor, which LockFlagEnter, LockFlagExit
 * and LockFlagTryEnter wrap. Each of the two takes and releases that monitor on its own, so the
 * lock is not held across a check followed by a re-key.
 */
using System;
using System.Linq;
using System.IO;
using LRHistoryRecordExtend.Common;
using System.Data.SQLite;
using System.Data;
using System.Threading;
using LRHistoryRecordExtend;
using Newtonsoft.Json.Linq;

namespace LRHistoryRecordExtend.DbFix
{
    /// <summary>
    /// Sqlite数据库操作异常解决器
    /// </summary>
    public class DbExceptionRepairer
    {
        /// <summary>
        /// lppwdb720数据库的默认密码
        /// </summary>
        public const string _DefaulDbPwd = "DEFAULT_DB_PASSWORD";
        /// <summary>
        /// 中转辅助标识
        /// </summary>
        static object s_obj_DbException_Lock_Flag = new object();

        /// <summary>
        /// 数据库访问的异常并不能完全反映问题出在哪里,这里重写一些常见的领导人员无法理解的异常
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string Repair(Exception ex)
        {
            string result = "";
            if (ex.Message.StartsWith("ExecuteNonQuery ERR"))
            {
                var s = ex.Message.Replace("ExecuteNonQuery ERR", "");
                if (s.StartsWith("ERR.SQL="))
                {
                    var sql = s.Replace("ERR.SQL=", "");
                    switch (sql)
                    {
                        case "delete from visitors where autoid<(select min(autoid) from visitors)":
                            break;
                        case "delete from tracks where autoid<(select min(autoid) from tracks)":
                            break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 扫描指定的数据库,并修复其中缺少的表结构
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static bool ScanDbFile(string dbPath, string pwd)
        {
            // The connection string comes from DBConn, so this overload and the one below scan the
            // same database when given matching path and password.
            string connectionString = Common.DBConn.GetSQLiteConnectionString(dbPath, pwd);
            return ScanDbFile(connectionString);
        }
        /// <summary>
        /// 扫描指定的数据库,并修复其中缺少的表结构
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool ScanDbFile(string connectionString)
        {
            bool result = false;
            try
            {
                System.Data.DataSet ds = new System.Data.DataSet();
                // Filtering on type='table' leaves indexes, views and triggers out of the list, so
                // only real tables count as present.
                string sql = "select type,name from sqlite_master where type='table' ";
                using (System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.CommandText = sql;
                        // The connection is never opened here; the adapter's Fill opens it and
                        // closes it again. A wrong password or an unreadable file throws at this
                        // point, so nothing is created and the method returns false.
                        System.Data.SQLite.SQLiteDataAdapter ad = new SQLiteDataAdapter(cmd);
                        ad.Fill(ds);
                    }
                }
                // Fill creates this table even when the query returns no rows, so an empty
                // database yields zero rows and every CreateTable below runs.
                DataTable dt = ds.Tables[0];
                // DataTable.Select compares strings case-insensitively unless CaseSensitive is
                // set, so a stored name that differs only in case counts as present. Each
                // CreateTable opens its own connection, and its boolean result is ignored.
                if (dt.Select("name='CountTB'").Length == 0)
                {
                    CountTB.CreateTable(connectionString);
                }
                if (dt.Select("name='LastWriteTick'").Length == 0)
                {
                    LastWriteTick.CreateTable(connectionString);
                }
                if (dt.Select("name='RobotTips'").Length == 0)
                {
                    RobotTips.CreateTable(connectionString);
                }
                if (dt.Select("name='LRDE'").Length == 0)
                {
                    LRDE.CreateTable(connectionString);
                }
                if (dt.Select("name='LoadActListLogs'").Length == 0)
                {
                    LoadActListLogs.CreateTable(connectionString);
                }
                if (dt.Select("name='ActList'").Length == 0)
                {
                    ActList.CreateTable(connectionString);
                }
                if (dt.Select("name='ChatWords'").Length == 0)
                {
                    ChatWords.CreateTable(connectionString);
                }
                if (dt.Select("name='Track'").Length == 0)
                {
                    Track.CreateTable(connectionString);
                }
                if (dt.Select("name='Visitors'").Length == 0)
                {
                    Visitors.CreateTable(connectionString);
                }
                if (dt.Select("name='BaiduQuality'").Length == 0)
                {
                    BaiduQuality.CreateTable(connectionString);
                }
                if (dt.Select("name='Baidu_visitors'").Length == 0)
                {
                    Baidu_visitors.CreateTable(connectionString);
                }
                if (dt.Select("name='V_tracks'").Length == 0)
                {
                    V_tracks.CreateTable(connectionString);
                }
                if (dt.Select("name='V_visitors'").Length == 0)
                {
                    V_visitors.CreateTable(connectionString);
                }
                // True means only that the table list was read; it is still true when some of the
                // CreateTable calls returned false.
                result = true;
            }
            catch (Exception ex)
            {
                // Logger.debug is the only trace of the failure; callers just see false.
                Logger.debug("DbExceptionRepairer.ScanDbFile:" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// 修改指定sqlite数据库文件的密码
        /// </summary>
        /// <param name="dbFilePath"></param>
        /// <param name="new_pwd"></param>
        /// <param name="old_pwd"></param>
        /// <returns></returns>
        public static bool ReSetPWD(string dbFilePath, string new_pwd, string old_pwd)
        {
            try
            {
                // Holding the shared monitor keeps CheckPWD and another ReSetPWD from touching the
                // file during the re-key. The finally block releases it on the success path and on
                // the false path alike.
                LockFlagEnter();

                // The string is built here, not through DBConn, and the old password is wrapped in
                // single quotes. For example, old_pwd "abc" yields "Data
                // Source=<path>;Version=3;Password='abc'".
                var connectionString = "Data Source=" + dbFilePath + ";Version=3;Password='{0}'";
                connectionString = string.Format(connectionString, old_pwd);
                using (System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    // ChangePassword re-encrypts the open database, so afterwards only new_pwd
                    // opens it. A wrong old_pwd or a locked file throws before this point or here,
                    // and the method returns false.
                    conn.ChangePassword(new_pwd);
                    conn.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                LockFlagExit();
            }
        }
        /// <summary>
        /// 检查指定密码是否与实际相符合
        /// </summary>
        /// <param name="dbFilePath"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static bool CheckPWD(string dbFilePath, string pwd)
        {
            bool result = false;
            try
            {
                LockFlagEnter();
                // This uses the same hand-built connection string format as ReSetPWD, so a
                // password that CheckPWD accepts is one ReSetPWD can open with.
                var connectionString = "Data Source=" + dbFilePath + ";Version=3;Password='{0}'";
                connectionString = string.Format(connectionString, pwd);
                using (System.Data.SQLite.SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    // Opening alone does not reveal a wrong key, so a query that reads the schema
                    // forces the file to be read; it throws if the password does not match.
                    var sql = "select count(*) from sqlite_master";
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = sql;
                    // The count is not used; reaching the next line is the proof that pwd decrypts
                    // the file.
                    var o = cmd.ExecuteScalar().ToString();
                    result = true;
                    conn.Close();
                }
                return result;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                LockFlagExit();
            }
        }
        /// <summary>
        /// 重建数据文件
        /// </summary>
        /// <param name="dbFilePath"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static bool RebuildDBFile(string dbFilePath, string pwd)
        {
            bool result = false;
            try
            {   
                // File.Delete does not throw when the file is absent, so a missing file still goes
                // on to the rebuild. It throws when the file is in use or access is denied, and in
                // that case no scan happens. All data in the old file is lost once the delete
                // succeeds.
                File.Delete(dbFilePath);               
                result = true;
            }
            catch (Exception ex)
            {
                Logger.debug("重建数据库过程中删除原来的dblrdata.db文件发生异常" + ex.ToString());
            }
            if (result)
            {
                // ScanDbFile reconnects with the same path and password and creates every table it
                // finds missing; its result becomes this method's result.
                return ScanDbFile(dbFilePath, pwd);
            }
            return result;
        }
        /// <summary>
        /// 从新版本的配置文件中获取密码
        /// </summary>
        /// <param name="dbFilePath"></param>
        /// <returns></returns>
        public static string GetPwdFromAppconfig2(string dbFilePath)
        {
            string result = "";
            try
            {
                // The path is derived by plain text replacement: "C:\data\dblrdata.db" becomes
                // "C:\data\appconfig2.json". A path without "dblrdata.db" is left unchanged.
                string appconfig2_path = dbFilePath.Replace("dblrdata.db", "appconfig2.json");
                JObject job = new JObject();
                if (File.Exists(appconfig2_path))
                {
                    // A failed cast, unreadable JSON or missing file all leave result as "", and
                    // the catch below logs them.
                    string text = (string)FileUtil.DeserializeFileToObject(appconfig2_path);
                    job = JObject.Parse(text);
                    if (job != null)
                    {
                        if (job.ContainsKey("DbConfigInfo"))
                        {
                            string temStr = job["DbConfigInfo"].ToString();
                            // The stored DbConfigInfo value is not the password itself. It goes
                            // through LrPoint.DeString with DefaultKey and CurrentSystemKey, and
                            // the returned string becomes the candidate password.
                            result = LrPoint.DeString(temStr, Common.LrPoint.DefaultKey, Common.EnumLrPointKey.CurrentSystemKey);
                        }
                    }
                }
                else
                {
                    Logger.debug("配置文件" + appconfig2_path + "不存在!");
                }
            }
            catch (Exception ex)
            {
                Logger.debug("尝试从新配置文件中获取数据库的连接密码时发生了异常:" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// 处理数据库在插入和更新和查询等操作时发生的异常
        /// </summary>
        /// <param name="errMessage"></param>
        /// <param name="dbFilePath"></param>
        /// <param name="pwd"></param>
        public static void DBExceptionHandler(string errMessage, string dbFilePath, string pwd)
        {   
            // Only two kinds of message are acted on: the missing-key error, and a "no such table"
            // error that mentions worden. Any other message returns without doing anything.
            if (errMessage.Contains(DbExceptionMessage.no_database_encrypte_key))
            {
                Logger.debug("DBExceptionHandler:连接数据库时遭遇错误--未指定数据库的连接密码");
                // A caller using a non-default password handles a file that is probably still
                // under the default password. A caller using the default goes the other way and
                // looks for the old password in appconfig2.json.
                if (pwd != _DefaulDbPwd)
                {
                    Logger.debug("DBExceptionHandler:准备设置连接密码为默认密码");
                    Logger.debug("DBExceptionHandler:测试默认密码是否与物理文件数据库相符合");
                    if (CheckPWD(dbFilePath, _DefaulDbPwd))
                    {
                        Logger.debug("DBExceptionHandler:默认密码可用,修改默认数据库连接密码");
                        Logger.debug("DBExceptionHandler:开始修改数据库文件密码");
                        // The arguments are in the order (path, new, old), so the file moves from
                        // the default password to the caller's pwd. The boolean result is not
                        // checked.
                        ReSetPWD(dbFilePath, pwd, _DefaulDbPwd);
                        Logger.debug("DBExceptionHandler:设置连接密码为默认密码完成");
                    }
                    else
                    {
                        Logger.debug("DBExceptionHandler:密码测试为不可用");
                        Logger.debug("DBExceptionHandler:开始尝试重建数据库");
                        // Deleting and recreating the file under pwd is the fallback when the
                        // default password does not open it.
                        RebuildDBFile(dbFilePath, pwd);
                    }
                }
                else
                {
                    //尝试从新版本的配置文件中获取密码
                    Logger.debug("DBExceptionHandler:尝试从新版本的配置文件中获取之前数据库的连接密码");
                    // Returns an empty string when the file, the key or the decryption is missing,
                    // and that leads to the rebuild branch below.
                    var appconfig2_pwd = GetPwdFromAppconfig2(dbFilePath);
                    Logger.debug("DBExceptionHandler:新配置文件presubmy.exe.appconfig2.json中的数据库连接密码为:");
                    if (!string.IsNullOrEmpty(appconfig2_pwd))
                    {
                        Logger.debug("DBExceptionHandler:测试从配置文件中读取的密码是否与物理文件数据库相符合");
                        if (CheckPWD(dbFilePath, appconfig2_pwd))
                        {
                            Logger.debug("DBExceptionHandler:从新配置文件中读取的密码可用,修改默认数据库连接密码");
                            Logger.debug("DBExceptionHandler:开始修改数据库文件密码");
                            // Here the re-key runs in reverse: the file moves from the configured
                            // password to the default one, which matches the pwd this caller
                            // connects with.
                            ReSetPWD(dbFilePath, DbExceptionRepairer._DefaulDbPwd, appconfig2_pwd);
                            Logger.debug("DBExceptionHandler:设置连接密码为从配置文件中读取的密码完成");
                        }
                        else
                        {
                            Logger.debug("DBExceptionHandler:密码测试为不可用");
                            Logger.debug("DBExceptionHandler:开始尝试重建数据库");
                            // Because pwd equals the default in this branch, the rebuilt file is
                            // created for the default password.
                            RebuildDBFile(dbFilePath, pwd);
                        }
                    }
                    else
                    {
                        Logger.debug("DBExceptionHandler:尝试从新版本的配置文件中获取之前数据库的连接密码失败");
                        Logger.debug("DBExceptionHandler:开始尝试重建数据库");
                        RebuildDBFile(dbFilePath, pwd);
                    }
                }
            }
            //处理没有worden表的情况
            else if (errMessage.Contains("no such table") && errMessage.Contains("worden"))
            {
                // The connection string is built from the same path and password the failing
                // operation used.
                V_visitors.CreateTable(Common.DBConn.GetSQLiteConnectionString(dbFilePath,pwd));
            }
        }
        /// <summary>
        /// 把数据库相关的操作加入安全锁
        /// </summary>
        public static void LockFlagEnter()
        {
            // Monitor.Enter blocks until the lock is free and is re-entrant for the owning thread.
            // Each call must be paired with a LockFlagExit on that same thread.
            Monitor.Enter(s_obj_DbException_Lock_Flag);
        }
        /// <summary>
        /// 释放数据库相关操作的安全锁
        /// </summary>
        public static void LockFlagExit()
        {
            // Calling this from a thread that does not own the monitor throws
            // SynchronizationLockException.
            Monitor.Exit(s_obj_DbException_Lock_Flag);
        }
        public static bool LockFlagTryEnter()
        {
            // A timeout of -1 is Timeout.Infinite, so the call waits until the lock is free and
            // always returns true. The lock is released at once, so the method only waits out a
            // running CheckPWD or ReSetPWD.
            bool we_can_pass = Monitor.TryEnter(s_obj_DbException_Lock_Flag, -1);
            if (we_can_pass)
            {
                Monitor.Exit(s_obj_DbException_Lock_Flag);
            }
            return we_can_pass;
        }
    }
}
