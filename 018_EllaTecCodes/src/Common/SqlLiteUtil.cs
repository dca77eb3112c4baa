/*
 * Locates, creates and opens the password-protected SQLite file that holds a site's history, and
 * runs queries against SQLite files. GetHistoryFileWithCheck builds the per-site folder. When the
 * database is missing or zero bytes, it copies a template file from the startup folder and re-keys
 * that copy through ReSetPWD. The re-key goes from the template password, decrypted from a stored
 * cipher, to the login-supplied or default password. ReSetPWD, CheckPWD and GetList each hold one
 * static Monitor lock for their whole connection lifetime, so these database calls run one at a
 * time across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using System.Data.SQLite;
using Dapper;
using System.Data;
using System.IO;
using EllaTec.Codes.Common.SwtHost;
using System.Windows.Forms;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 公共部分的Sqlite工具类
    /// </summary>
    public class SqlLiteUtil
    {
        /// <summary>
        /// Monitor target shared by LockFlagEnter, LockFlagExit and LockFlagTryEnter; being static,
        /// one lock covers every thread in the process.
        /// </summary>
        private static readonly Object obj = new Object();

        /// <summary>
        /// 加密后的历史记录库模板密码
        /// </summary>
        private const string HistoryPwdCipher = "<encrypted-history-db-password>";

        /// <summary>
        /// 未提供历史记录库密码时使用的默认密码
        /// </summary>
        private const string DefaultHistoryPwd = "<default-history-db-password>";

        /// <summary>
        /// Builds a connection string for a given history file and password; a null or empty
        /// password leaves out the PASSWORD key entirely. Example: path x.db with password abc
        /// gives Data Source=x.db;Version=3;PASSWORD=abc;.
        /// </summary>
        public static string GetSQLitePwdConnectionStringForChatSQL(string sqlitePath, string historypwd)
        {
            CustomLog.AddDevLog(CustomLog.LogChannel.下载历史记录, string.Format("带密码的Sqlite连接数据库路径：{0}", sqlitePath));
            // The password is placed into the connection string unescaped, so a password
            // containing ';' would break the string.
            // an empty password means a plain file (System.Data.SQLite's own codec took it so; SQLCipher refuses an empty key)
            return string.IsNullOrEmpty(historypwd) ? "Data Source=" + sqlitePath + ";Version=3;" : string.Format("Data Source=" + sqlitePath + ";Version=3;PASSWORD={0};", historypwd);
        }
        public static string GetSQLitePwdConnectionString(string sqlitePath)
        {
            ErrorLog.AddLogOneDay(string.Format("带密码的Sqlite连接数据库路径：{0}", sqlitePath));

            // No Data Source= prefix is added here, so the argument is placed as-is at the front
            // and must already carry the data source key. The password is always the decrypted
            // template password, not the per-login one.
            return string.Format(sqlitePath + ";Version=3;PASSWORD={0};", LREncrypt.Decrypt(HistoryPwdCipher, EllaTec.Codes.Pool.SystemPara.EncryptKey));
        }

        /// <summary>
        /// 获取【历史记录】数据库文件的完整路径
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public static string GetHisSqliteFullPath(string siteId)
        {
            string fileFullPath = string.Empty;
            // Same layout as GetHistoryFileWithCheck uses: root\siteId\HistoryDbFileName, where
            // root is the user's Documents\EllaTecData unless a custom data path is set. This only
            // builds the path; it neither checks nor creates anything.
            if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
            {
                fileFullPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\EllaTecData\{0}\{1}", siteId, SystemPara.HistoryDbFileName);
            }
            else
            {
                fileFullPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath + string.Format(@"\{0}\{1}", siteId, SystemPara.HistoryDbFileName);
            }
            ErrorLog.AddLogOneDay("历史记录数据库文件路径：" + fileFullPath);
            return fileFullPath;
        }

        /// <summary>
        /// 检查历史记录库文件是否存在（如果不存在或为空，拷贝模板并重设密码）。可以最大限度保证登录成功。
        /// </summary>
        /// <param name="siteId"></param> 
        /// <param name="loginReturnPWD">稳定 客户端参数组的【历史记录库密码】，没有传''</param>
        /// <returns>历史记录库文件的完整路径，失败返回null</returns>
        public static string GetHistoryFileWithCheck(string siteId, string loginReturnPWD)
        {
            try
            {
                // The chosen password is used only when a template copy is made below; an existing
                // file keeps whatever key it already has.
                string historyPWD = String.Empty;
                //客户端参数组提供的密码为空时使用默认密码
                if (!string.IsNullOrEmpty(loginReturnPWD))
                {
                    historyPWD = loginReturnPWD;
                }
                else
                {
                    historyPWD = DefaultHistoryPwd;
                }

                string fileFullPath = String.Empty;
                string cacheFolderPath = String.Empty;

                #region 取不到则自己设置数据库路径
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                {
                    cacheFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\EllaTecData\";
                }
                else
                {
                    cacheFolderPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }
                if (!Directory.Exists(cacheFolderPath))
                {
                    Directory.CreateDirectory(cacheFolderPath);
                }
                // siteId is appended straight after the root, which is why the default root
                // already ends in a backslash; a custom root is used as given.
                cacheFolderPath = cacheFolderPath + siteId + @"\";
                #endregion

                //判断文件夹是否存在，不存在创建
                if (!Directory.Exists(cacheFolderPath))
                {
                    Directory.CreateDirectory(cacheFolderPath);
                }
                fileFullPath = cacheFolderPath + SystemPara.HistoryDbFileName;

                // Three outcomes: a missing file gets a template copy and re-key; a zero-byte file
                // is deleted, copied and re-keyed; otherwise the existing file is returned after
                // its attributes are reset. No password check is made on an existing file.
                if (!File.Exists(fileFullPath))
                {
                    //没有历史数据，所以才拷贝模板过来
                    string pathModel = Application.StartupPath + @"\" + SystemPara.HistoryDbFileName;
                    // Overwriting is allowed, so a file appearing between the existence check and
                    // the copy is replaced rather than raising an error.
                    File.Copy(pathModel, fileFullPath, true);
                    // Opens the copy with the decrypted template password and changes it to
                    // historyPWD; the bool result is not checked, so the path is returned
                    // whichever way the re-key went.
                    ReSetPWD(fileFullPath, historyPWD, LREncrypt.Decrypt(HistoryPwdCipher, EllaTec.Codes.Pool.SystemPara.EncryptKey));
                    ErrorLog.AddLog("站点" + siteId + "的历史记录库文件不存在，已从模板生成。");
                    return fileFullPath;
                }
                else
                {
                    if (!File.Exists(fileFullPath))
                    {
                        return null;
                    }

                    FileInfo info = new FileInfo(fileFullPath);
                    // A zero-byte file is treated like a missing one; any file of one byte or more
                    // is kept as it is.
                    if (info.Length == 0)
                    {
                        //空文件则删除后重新拷贝模板
                        File.Delete(fileFullPath);
                        string pathModel = Application.StartupPath + @"\" + SystemPara.HistoryDbFileName;
                        File.Copy(pathModel, fileFullPath, true);
                        //重置密码
                        ReSetPWD(fileFullPath, historyPWD, LREncrypt.Decrypt(HistoryPwdCipher, EllaTec.Codes.Pool.SystemPara.EncryptKey));
                        ErrorLog.AddLog("站点" + siteId + "的历史记录库文件为空，已从模板重新生成。");
                        return fileFullPath;
                    }
                    else
                    {
                        // Any attribute set other than Normal alone, such as ReadOnly or Archive,
                        // is reset to Normal, which also clears a read-only flag that would stop
                        // SQLite from writing.
                        if (File.GetAttributes(fileFullPath) != FileAttributes.Normal)
                        {
                            File.SetAttributes(fileFullPath, FileAttributes.Normal);
                        }
                        return fileFullPath;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing template under the startup folder or a folder
                // that cannot be created, ends in null after logging.
                ErrorLog.AddErrorLog(ex, "获取历史记录本地数据库文件并验证密码异常_SqlLiteUtil.GetHistoryFileWithCheck");
                return null;
            }
        }


        /// <summary>
        /// 重设数据库密码
        /// </summary>
        /// <param name="dbFilePath"></param>
        /// <param name="new_pwd"></param>
        /// <param name="old_pwd"></param>
        /// <returns></returns>
        public static bool ReSetPWD(string dbFilePath, string new_pwd, string old_pwd)
        {
            try
            {
                ErrorLog.AddLogOneDay(string.Format("历史记录库重设密码：{0}", dbFilePath));
                // The lock is taken inside try so that finally releases it both on success and on
                // failure.
                LockFlagEnter();
                string connStr = "Data Source=" + dbFilePath + ";Version=3;PASSWORD={0};";
                // old_pwd must be the key the file currently has; a mismatch surfaces as an
                // exception, which the catch turns into false.
                connStr = string.Format(connStr, old_pwd);
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    conn.ChangePassword(new_pwd);
                    conn.Close();
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, string.Format(@"重设据库密码时发生错误：{0}", dbFilePath));
                return false;
            }
            finally
            {
                LockFlagExit();
            }
        }


        /// <summary>
        /// 验证数据库密码是否正确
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
                string connStr = "Data Source=" + dbFilePath + ";Version=3;PASSWORD={0};";
                connStr = string.Format(connStr, pwd);
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    // Reading sqlite_master requires decrypting the file, so a wrong key fails
                    // here even if Open succeeded.
                    string sqlText = "select count(*) from sqlite_master where type = 'table'";
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sqlText;
                        object obj = cmd.ExecuteScalar();
                        int ct = -1;
                        // ct >= 0 holds for any count, so the result is true whenever the query
                        // returns a number. For example, an empty database gives 0 and then true,
                        // and three tables give 3 and then true.
                        if (obj != null && Int32.TryParse(obj.ToString(), out ct) && ct >= 0)
                            result = true;
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, string.Format(@"验证本地数据文件密码时发生错误：{0}", dbFilePath));
                result = false;
            }
            finally
            {
                LockFlagExit();
            }
            return result;
        }


        /// <summary>
        /// Sqlite列表查询通用方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connStr"></param>
        /// <param name="sqlText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static List<T> GetList<T>(string connStr, string sqlText, DynamicParameters param) where T : class
        {
            try
            {
                // The lock spans opening, querying and ToList, so rows are fully read into memory
                // before the connection closes and the lock is released.
                LockFlagEnter();
                using (IDbConnection conn = GetConn(connStr))
                {
                    IEnumerable<T> dt = conn.Query<T>(sqlText, param);
                    return dt.ToList<T>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                LockFlagExit();
            }
        }
        public static IDbConnection GetConn(string connStr)
        {
            IDbConnection con = null;
            // Returns an already opened connection that the caller owns and must dispose, as
            // GetList does with using; no lock is taken here.
            con = new SQLiteConnection(connStr);
            con.Open();
            return con;
        }
        /// <summary>
        /// 数据库对象访问加锁
        /// </summary>
        public static void LockFlagEnter()
        {
            // Monitor is re-entrant: the same thread can enter again, but it needs one
            // LockFlagExit per LockFlagEnter before other threads get in.
            System.Threading.Monitor.Enter(obj);
        }
        /// <summary>
        /// 数据库对象释放锁
        /// </summary>
        public static void LockFlagExit()
        {
            // Must run on the thread that entered; Monitor.Exit throws
            // SynchronizationLockException otherwise.
            System.Threading.Monitor.Exit(obj);
        }
        public static bool LockFlagTryEnter()
        {
            bool isLock = false;

            // A timeout of -1 waits without limit, so this blocks until the lock is free, then
            // releases it at once and returns true; the caller ends up not holding the lock.
            if (System.Threading.Monitor.TryEnter(obj, -1))
            {
                LockFlagExit();
                isLock = true;
            }
            return isLock;
        }
    }
}
