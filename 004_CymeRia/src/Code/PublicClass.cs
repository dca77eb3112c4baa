/*
 * Holds the process-wide state and helpers for one site's statistics client. Static fields set at
 * start-up (site id, serial, server address, passwords) feed three things: the per-site folder
 * under the user's Documents, the encrypted SQLite cache file kept there, and the HTTP calls that
 * pull and save settings and operator data. Cache start-up runs InitDataBase, which names the
 * file, copies the template when it is missing, re-keys it to cachefilepwd and deletes it when a
 * password check fails; the password work runs under the Monitor lock Sql_o. Init then fetches the
 * sid kind and the operator list, while ResetParameter and UpdateParameter keep the source and
 * landing-page tables in step with the server. The rest are extension helpers that format and
 * parse dates, numbers and arrays and fill report entities from SQLite readers.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Configuration;
using System.Collections.Specialized;
using System.Data;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code
{
    /// <summary>
    /// Every member is static, so all forms share one set of values; the fields below must be set
    /// before the path and HTTP helpers run, because those helpers read them directly.
    /// </summary>
    public static class PublicClass
    {
        /// <summary>
        /// Names the per-site folder under Documents\网站统计 and is sliced by siteid; while it is
        /// empty, the cache and config paths land directly in the 网站统计 folder.
        /// </summary>
        public static string websiteid = string.Empty;
        /// <summary>
        /// Eight characters starting at index 3 of websiteid, used in every API address;
        /// 'abc12345678' gives '12345678'. A websiteid shorter than 11 characters makes Substring
        /// throw ArgumentOutOfRangeException, which the HTTP helpers catch and report as a failed
        /// request.
        /// </summary>
        public static string siteid { get => websiteid.Substring(3, 8);}
        public static string loginname = string.Empty;
        /// <summary>
        /// Password of the local cache file; every cache connection string is built with it, and
        /// GetCacheFile re-keys a freshly copied template to it.
        /// </summary>
        public static string cachefilepwd = string.Empty;
        public static string chatkinds = string.Empty;
        /// <summary>
        /// Path and password of the history database that InitSQLiteDataCahce opens through the
        /// two-argument connection string, kept apart from the cache file.
        /// </summary>
        public static string historyfile = string.Empty;
        public static string historyfilepwd = string.Empty;
        /// <summary>
        /// Base address to which the settings and operator requests append '/api/...'; when cdn is
        /// true, each address also ends with '/cdn' plus sn.
        /// </summary>
        public static string serverurl = string.Empty;
        /// <summary>
        /// Posted as field 's' with every settings and operator request; ResetParameter asks the
        /// server only when this is non-empty and otherwise falls back to empty defaults.
        /// </summary>
        public static string sn = string.Empty;
        public static bool cdn = false;
        public static string lng = "zh-cn";
        public static string title = string.Empty;
        /// <summary>
        /// Operator data set filled by GetOperatorData from the server's XML; it is null until a
        /// non-empty reply arrives and keeps its last value when a later request fails.
        /// </summary>
        public static OperatorsDS1 LROperator = null;
        #region 锁对象
        /// <summary>
        /// The one Monitor lock shared by ReSetPWD, CheckPWD and InitDataBase. Monitor is
        /// re-entrant per thread, so CheckPWD can call GetCacheFile, which may call ReSetPWD,
        /// without blocking on itself.
        /// </summary>
        static readonly object Sql_o = new object();
        #endregion
        /// <summary>
        /// Blocks until the calling thread owns Sql_o; each call must be matched by LockFlagExit on
        /// the same thread, which is why the callers release it in finally.
        /// </summary>
        public static void LockFlagEnter()
        {
            System.Threading.Monitor.Enter(Sql_o);
        }
        /// <summary>
        /// Releases one level of ownership; calling it on a thread that does not hold Sql_o throws
        /// SynchronizationLockException.
        /// </summary>
        public static void LockFlagExit()
        {
            System.Threading.Monitor.Exit(Sql_o);
        }
        /// <summary>
        /// 尝试进入锁对像
        /// </summary>
        /// <returns></returns>
        public static bool LockFlagTryEnter()
        {
            // The -1 timeout waits without limit, so this returns only once no other thread holds
            // the lock, with flags true, and the lock is released at once; it acts as a wait for
            // other holders to finish, not as a non-blocking test.
            Boolean flags = System.Threading.Monitor.TryEnter(Sql_o, -1);
            if (flags)
            {
                System.Threading.Monitor.Exit(Sql_o);
            }
            return flags;
        }
        /// <summary>Default place of the history file: {0} the website id, {1} the file name.</summary>
        public static string LRDataPathFormat
        {
            // Built fresh on each read from the Documents folder, in the same layout that
            // GetCacheFile, InitDataBase and the config helpers assemble by hand.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\网站统计\\{0}\\{1}"; }
        }
        /// <summary>
        /// Password the shipped template file carries; ReSetPWD opens a fresh copy with it and
        /// changes it to cachefilepwd.
        /// </summary>
        static readonly string m_strTemplateDatabasePassword = "FFFaaahhh";
        /// <summary>
        /// Bare file name of the cache database. An empty value makes GetCacheFile fall back to
        /// LRData plus m_nMaxDataBaseNo plus .dLR, and InitDataBase sets it to that same form after
        /// an upgrade.
        /// </summary>
        private static string m_DataBaseFileName = "";
        #region 获取网站统计专用目录
        /// <summary>
        /// Highest cache schema number; at 0 the default file name is LRData0.dLR, and InitDataBase
        /// upgrades any file whose number is below it.
        /// </summary>
        private static readonly int m_nMaxDataBaseNo = 0;
        private static readonly string m_strDataBaseName = "LRData";//程序数据库名字
        private static readonly string m_strDataBaseSuffix = ".dLR";//数据库后缀名
        /// <summary>
        /// Returns the full path of this site's cache file, creating the folders and the file when
        /// they are missing, or logs and returns null when any step throws. A missing file is
        /// copied from data\LRData.dLR next to the executable and then re-keyed from the template
        /// password to cachefilepwd.
        /// </summary>
        public static string GetCacheFile()//获取网站统计专用目录
        {
            string strDirectory = null;
            try
            {
                string bss = Environment.GetFolderPath(Environment.SpecialFolder.Personal);//文档目录
                //创建目录-----
                bss += "\\网站统计\\";
                if (!Directory.Exists(bss))
                {
                    Directory.CreateDirectory(bss);
                }        
                // With websiteid 'abc12345678' the folder becomes Documents\网站统计\abc12345678\, and
                // the file name is appended directly because bss already ends in a backslash.
                bss += websiteid + "\\";
                if (!Directory.Exists(bss))
                {
                    Directory.CreateDirectory(bss);
                }
                //-------------

                string strTargetFileName;
                if (m_DataBaseFileName.Length > 0)
                {
                    strTargetFileName = bss + m_DataBaseFileName;
                }
                else
                {
                    // With no remembered name and m_nMaxDataBaseNo at 0, this gives LRData0.dLR,
                    // while the template keeps its unnumbered name LRData.dLR.
                    strTargetFileName = bss + m_strDataBaseName + m_nMaxDataBaseNo.ToString() + m_strDataBaseSuffix;
                }

                if (!File.Exists(strTargetFileName))
                {
                    //拷贝模板文件--
                    string strSourceFileName = Application.StartupPath + ("\\data\\" + m_strDataBaseName + m_strDataBaseSuffix);
                    // File.Copy without overwrite throws IOException if the target appears between
                    // the Exists check and here, and a missing template throws
                    // FileNotFoundException; either one is caught below and turned into null.
                    File.Copy(strSourceFileName, strTargetFileName);
                    // The copy still carries the template password, so it is changed to
                    // cachefilepwd right after copying; ReSetPWD takes Sql_o for this.
                    ReSetPWD(strTargetFileName, cachefilepwd, m_strTemplateDatabasePassword);
                    strDirectory = strTargetFileName;
                }
                else if (File.Exists(strTargetFileName))
                {
                    //文件属性为只读，会引起问题
                    if (File.GetAttributes(strTargetFileName) != FileAttributes.Normal)
                    {
                        // Any attribute set other than exactly Normal triggers this, such as
                        // ReadOnly or even Archive alone, so the file is always left writable for
                        // SQLite.
                        File.SetAttributes(strTargetFileName, FileAttributes.Normal);
                    }
                    strDirectory = strTargetFileName;
                }
            }
            catch(Exception ex)
            {
                // Every failure, including a path made invalid by websiteid, is logged and
                // reported as null rather than thrown.
                MyDeBug.debug("获取缓存文件路径异常：" + ex.ToString());
                return null;
            }
            return strDirectory;
        }
        #endregion        
        /// <summary>
        /// Opens database f with the current password op and changes it to np through
        /// SQLiteConnection.ChangePassword. Returns true on success and false on any exception,
        /// such as op not matching. Holds Sql_o throughout, so it cannot overlap CheckPWD or
        /// InitDataBase on another thread.
        /// </summary>
        public static bool ReSetPWD(string f, string np, string op)
        {
            try
            {
                #region 互斥锁
                LockFlagEnter();
                #endregion
                // Same shape as GetSQLiteConnectionString(path, password), but built from op, the
                // password the file has now.
                string cs = "Data Source=" + f + ";Password='{0}'";
                cs = string.Format(cs, op);
                using (var conn = new SQLiteConnection(cs))
                {
                    conn.Open();
                    // ChangePassword needs a connection already opened with the current key; after
                    // this, the file opens only with np.
                    conn.ChangePassword(np);
                    conn.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                #region 互斥释放锁
                LockFlagExit();
                #endregion
            }
        }
        /// <summary>
        /// Reports whether the cache file opens with cachefilepwd: true when Open succeeds and
        /// false on any exception. Because the path comes from GetCacheFile, a missing file is
        /// first copied and re-keyed, then checked.
        /// </summary>
        public static bool CheckPWD()
        {
            try
            {
                #region 互斥锁
                LockFlagEnter();
                #endregion
                // Sql_o is already held here, and the ReSetPWD that GetCacheFile may call
                // re-enters the same lock on this thread.
                string strTargetFileName = GetCacheFile();
                using (var conn = new SQLiteConnection(GetSQLiteConnectionString(strTargetFileName)))
                {
                    conn.Open();
                    conn.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                #region 互斥释放锁
                LockFlagExit();
                #endregion
            }
        }
        /// <summary>
        /// Deletes the cache file when CheckPWD fails, so the next GetCacheFile copies a fresh
        /// template keyed with cachefilepwd. This runs outside Sql_o.
        /// </summary>
        public static void CheckCacheFile()
        {
            //密码不正确，则删除缓存文件
            if (!CheckPWD())
            {
                // The path is fetched again here; a null from GetCacheFile makes File.Exists
                // return false, so nothing is deleted.
                string name = GetCacheFile();
                if (File.Exists(name))
                {
                    // File.Delete throws on a read-only file, so the attributes are reset first.
                    File.SetAttributes(name, FileAttributes.Normal);
                    File.Delete(name);
                }
            }
        }
        #region 初始化缓存库
        /// <summary>
        /// Prepares the cache for use: it picks the file name, drops a file that fails the password
        /// check, then upgrades an older numbered file step by step to m_nMaxDataBaseNo. It must
        /// run after websiteid and cachefilepwd are set. An upgrade failure is logged and
        /// swallowed, leaving m_DataBaseFileName as it was.
        /// </summary>
        public static void InitDataBase()
        {
            InitDataBaseName();
            CheckCacheFile();

            int nNo = 0;
            // The schema number is read back from the name by stripping 'LRData' and '.dLR':
            // 'LRData3.dLR' gives 3, while an empty name fails TryParse and leaves nNo at 0.
            int.TryParse(m_DataBaseFileName.Replace(m_strDataBaseName, "").Replace(m_strDataBaseSuffix, ""), out nNo);
            try
            {
                #region 锁对象
                LockFlagEnter();
                #endregion
                // Only a file numbered below m_nMaxDataBaseNo is upgraded; with the maximum at 0,
                // a file numbered 0 or more skips the whole block.
                if(nNo < m_nMaxDataBaseNo)
                {
                    //添加列
                    for(int i=(nNo + 1); i <= m_nMaxDataBaseNo; i++)
                    {
                        // Steps run in order from nNo+1 up to the maximum, so a file at 1 with a
                        // maximum of 3 gets the scripts for 2 and then 3, each applied on top of
                        // the last.
                        string strAlerSQL = GetDateBaseChangeSQL(i);
                        UpdateDataBaseChange(strAlerSQL);                     
                    }

                    //更改文件名
                    //源文件
                    string strSourceFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);//文档目录
                    //创建目录-----
                    strSourceFileName += "\\网站统计\\";
                    if (!Directory.Exists(strSourceFileName))
                    {
                        Directory.CreateDirectory(strSourceFileName);
                    }
                    strSourceFileName += websiteid;
                    if (!Directory.Exists(strSourceFileName))
                    {
                        Directory.CreateDirectory(strSourceFileName);
                    }
                    //-------------------------
                    strSourceFileName += "\\" + m_DataBaseFileName;
                    string strTargetFileName = strSourceFileName;
                    
                    File.Move(strSourceFileName, strTargetFileName);
                    // Once upgraded, the remembered name carries the maximum number, so the next
                    // GetCacheFile call resolves to that file.
                    m_DataBaseFileName = m_strDataBaseName + m_nMaxDataBaseNo + m_strDataBaseSuffix;
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("InitDataBase更改文件名发生异常：" + ex.ToString());
            }
            finally
            {
                #region 解锁对象
                LockFlagExit();
                #endregion
            }
        }
        /// <summary>
        /// Needs sn, serverurl and websiteid set, since both requests are built from them.
        /// chatkinds becomes '' when the sid kind request fails, and LROperator keeps its old value
        /// when the operator request fails.
        /// </summary>
        public static void Init()
        {
            chatkinds = GetSidKind();
            GetOperatorData();
        }
        #region 初始化数据库名称
        /// <summary>
        /// Makes sure the Documents\网站统计\&lt;websiteid&gt;\ folder exists and may set
        /// m_DataBaseFileName to a numbered name; when the loop sets nothing, the earlier value
        /// stays, which is '' on a first run.
        /// </summary>
        private static void InitDataBaseName()
        {
            //缓存文件
            string strDataFile;
            strDataFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal);//文档目录
            //创建目录-----
            strDataFile += "\\网站统计\\";
            if (!Directory.Exists(strDataFile))
            {
                Directory.CreateDirectory(strDataFile);
            }
            strDataFile += websiteid + "\\";
            if (!Directory.Exists(strDataFile))
            {
                Directory.CreateDirectory(strDataFile);
            }
            //-------------
            for (int nNo = 0; nNo < m_nMaxDataBaseNo; nNo++)
            {
                if (File.Exists(strDataFile))
                {
                    m_DataBaseFileName = m_strDataBaseName + nNo.ToString() + m_strDataBaseSuffix;
                    return;
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Returns the schema script for step nNo; it gives '' for every number, and
        /// UpdateDataBaseChange treats '' as nothing to run.
        /// </summary>
        private static string GetDateBaseChangeSQL(int nNo)
        {
            string strRet = "";
            return strRet;
        }
        /// <summary>
        /// 更新数据库
        /// </summary>
        /// <param name="strSql">要执行的语句</param>
        private static void UpdateDataBaseChange(object strSql)
        {
            // A null or empty script returns before any connection is opened; a non-string
            // argument makes the cast throw InvalidCastException.
            if (string.IsNullOrEmpty((string)strSql))
            {
                return;
            }
            using (SQLiteConnection conn = new SQLiteConnection(GetSQLiteConnectionString((string)strSql)))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = (string)strSql;
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Runs once before PublicClass is first used and after the field initializers, so the
        /// values set here replace the ones the initializers gave. The six thresholds feed
        /// GetTalkCountType in pairs.
        /// </summary>
        static PublicClass()
        {
            //全局配置
            m_dicSource = new Dictionary<string, string>();
            m_dicLandPage = new Dictionary<string, string>();
            m_listKeyword = new List<string>();
            //对话次数统计1，对话条数统计2
            JJDHWordCount = 10;
            JJDHOWordCount = 10;
            JHDHWordCount = 3;
            JHDHOWordCount = 3;
            PTDHWordCount = 0;
            PTDHOWordCount = 1;
        }

        #region Word条数类型配置
        /// <summary>
        /// Pairs of thresholds for the three levels GetTalkCountType checks from highest to lowest;
        /// the first of each pair is compared with the overall count and the second with the
        /// two-way count. The static constructor sets them to 10/10, 3/3 and 0/1.
        /// </summary>
        public static int JJDHWordCount;
        public static int JJDHOWordCount;
        public static int JHDHWordCount;
        public static int JHDHOWordCount;
        public static int PTDHWordCount;
        public static int PTDHOWordCount;
        public static string LRApplicationName = string.Empty;//软件安装名称

        // Members the form pieces use and no file of the part holds, written from their callers.
        /// <summary>Window handle of the main client (EllaTec) that messages go to; 0 when started alone.</summary>
        public static int LRAppID = 0;
        /// <summary>Version shown by the page (BindVersion): the assembly's version.</summary>
        public static string CymeRiaVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        // Advanced keyword query sent by the main client (WndProc "InitSeniorKeyword").
        public static string Columnkey = string.Empty;
        public static string TagColumnkey = string.Empty;
        public static int KeyDictionaryCount = 0;
        public static string[] arrSearchTitileValue = new string[0];
        public static string[] arrSid = new string[0];
        public static string[] arrterminal = new string[0];
        public static int Requirement = 0;
        public static string[] arrArea = new string[0];
        public static DateTime startTime = DateTime.MinValue;
        public static DateTime endTime = DateTime.MinValue;

        // Names (tables, columns, SQL) and locks that the report pieces read as PublicClass's own and that no copy holds:
        // the names are held back like the hidden strings (placeholders made from their names), the locks are plain.
        public const string qymodifieddate = "#PublicClass.qymodifieddate";
        public const string TurnOnMMapSQL = "#PublicClass.TurnOnMMapSQL";
        public const string PRAGMA_KEY = "#PublicClass.PRAGMA_KEY";
        public const string TableIndexName = "#PublicClass.TableIndexName";
        public const string SqlTableName = "#PublicClass.SqlTableName";
        public const string tableVoiceDomainDay = "#PublicClass.tableVoiceDomainDay";
        public const string OperatorFirst = "#PublicClass.OperatorFirst";
        public static string VoiceTableName(DateTime month)
        {
            return "#PublicClass.VoiceTableName";
        }
        /// <summary>
        /// An unnamed Mutex is local to this process and must be released by the thread that
        /// acquired it; ReleaseMutex on any other thread throws ApplicationException.
        /// </summary>
        public static readonly System.Threading.Mutex objLock = new System.Threading.Mutex();
        public static readonly System.Threading.Mutex m_mutexAllOperatorData = new System.Threading.Mutex();
        /// <summary>
        /// SupportsRecursion lets a thread take the lock again while it already holds it, but each
        /// Enter still needs its own matching Exit.
        /// </summary>
        public static readonly System.Threading.ReaderWriterLockSlim m_listVoiceDayTime_lock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

        public const string htmlfieldname = "#PublicClass.htmlfieldname";
        /// <summary>Field numbers by name (FluxData.4); the table is held back like the names above.</summary>
        public static readonly Dictionary<string, KvField> kv_1 = new Dictionary<string, KvField>();
        /// <summary>
        /// One field number looked up in kv_1 by name.
        /// </summary>
        public class KvField
        {
            public int Number { get; set; }
        }
        /// <summary>Seconds a history query may run (FluxData.4 allows 3.5 times this).</summary>
        public static int requestTimeOut = 30;
        /// <summary>A position's name (ColligateData.8); the table of names is not in the repo, so the code is its name.</summary>
        public static string GetPositionName(string position)
        {
            return position;
        }
        /// <summary>True when the history is already synced up to the start time (KeywordData.2).</summary>
        public static bool CompateTime(DateTime synced, DateTime start)
        {
            return synced >= start;
        }
        /// <summary>
        /// Win32 SetThreadExecutionState returns the previous state, which both wrappers below
        /// discard.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);
        /// <summary>Keeps the system awake while a sync writes (KeywordData.2).</summary>
        public static void PreventPowerOff()
        {
            // ES_CONTINUOUS (0x80000000) with ES_SYSTEM_REQUIRED (0x00000001) keeps the system
            // awake until the state is changed. The state belongs to the calling thread, so
            // AllowPowerOff must run on the same thread to clear it.
            SetThreadExecutionState(0x80000000 | 0x00000001);
        }
        /// <summary>Lets the system sleep again.</summary>
        public static void AllowPowerOff()
        {
            // ES_CONTINUOUS alone clears the system-required flag that PreventPowerOff set on this
            // thread.
            SetThreadExecutionState(0x80000000);
        }

        /// <summary>Every day from dtStart to dtEnd (dates only, both ends included), as the report syncs walk them.</summary>
        public static List<DateTime> GetDateList(DateTime dtStart, DateTime dtEnd)
        {
            List<DateTime> list = new List<DateTime>();
            // Times are dropped first, so 23:00 on day D through 01:00 on day D+2 gives three
            // days; a start after the end gives an empty list.
            for (DateTime d = dtStart.Date; d <= dtEnd.Date; d = d.AddDays(1))
            {
                list.Add(d);
            }
            return list;
        }

        /// <summary>The first day of every month from dtStart's month to dtEnd's month, both included.</summary>
        public static List<DateTime> GetRangeMonths(DateTime dtStart, DateTime dtEnd)
        {
            List<DateTime> list = new List<DateTime>();
            // The walk starts at the first of dtStart's month and is compared with dtEnd itself,
            // so dtEnd's month is reached whenever dtStart is not after dtEnd; a start month later
            // than dtEnd gives an empty list.
            for (DateTime m = new DateTime(dtStart.Year, dtStart.Month, 1); m <= dtEnd; m = m.AddMonths(1))
            {
                list.Add(m);
            }
            return list;
        }

        /// <summary>The text of a JSON value, "" when it is missing.</summary>
        public static string CheckString(object value)
        {
            // A DBNull value also gives '', through its own ToString.
            return value == null ? "" : value.ToString();
        }

        /// <summary>Opens an address in the default browser.</summary>
        public static void OpenBrowser(string url)
        {
            try
            {
                // Process.Start with an address hands it to the shell, which opens the registered
                // browser; a failure is only logged.
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("OpenBrowser:" + ex.ToString());
            }
        }

        /// <summary>Sends a text to the main client's window (WM_COPYDATA), when there is one.</summary>
        public static void sendAPPMessages(string text)
        {
            // 0 means no main client window is known, so nothing is sent.
            if (LRAppID == 0)
            {
                return;
            }
            ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
            cds.lpData = text;
            // cbData counts bytes in the system default ANSI code page plus one for the
            // terminating zero, so 'abc' gives 4 and a character that takes two bytes in that code
            // page counts twice.
            cds.cbData = System.Text.Encoding.Default.GetBytes(text).Length + 1;
            // SendMessage blocks until the target window has handled the message.
            ImportFromDLL.SendMessage((IntPtr)LRAppID, ImportFromDLL.WM_COPYDATA, IntPtr.Zero, ref cds);
        }
        public static bool LRDownLoadExcelPurview = false;//是否限制下载对话列表数量：true不限制；false限制50条;这样做的目的是：是否可以继续使用;false的话，不能再更新聊天记录了。
        #endregion
        #region 获取Word条数类型
        /// <summary>
        /// 获取Word条数类型
        /// </summary>
        /// <param name="nWordCount">Word条数</param>
        /// <param name="nOWordCount">客户与客服Word条数</param>
        /// <returns>类型值</returns>
        public static int GetTalkCountType(int nWordCount, int nOWordCount)
        {
            // Levels are checked from the highest down, and both counts must be strictly greater
            // than the level's pair. With the defaults, 12 and 11 give 7; 5 and 2 give 5, because
            // 2 is not above 3 but is above 1; a first count of 0 always gives 9.
            int nRetType = 9;
            if (nWordCount > JJDHWordCount && nOWordCount > JJDHOWordCount)
            {
                nRetType = 7;
            }
            else if (nWordCount > JHDHWordCount && nOWordCount > JHDHOWordCount)
            {
                nRetType = 6;
            }
            else if (nWordCount > PTDHWordCount && nOWordCount > PTDHOWordCount)
            {
                nRetType = 5;
            }
            return nRetType;
        }
        #endregion
        #region 缓存库数据
        /// <summary>
        /// Opens the history database with historyfilepwd, inserts a 'lrapp' = 'group' row into
        /// tbstate, then runs a table count whose single row is read and dropped. Any failure, such
        /// as a missing tbstate table, is logged and swallowed.
        /// </summary>
        private static void InitSQLiteDataCahce()
        {
            string strSql = "SELECT count(*) FROM sqlite_master WHERE type='table'";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(GetSQLiteConnectionString(historyfile, historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand comm = new SQLiteCommand(conn))
                    {
                        comm.CommandText = "INSERT INTO tbstate ('name', 'value') VALUES ('lrapp', 'group')";
                        // ExecuteScalar runs the INSERT, and the same command object is then
                        // reused with new text for the count query.
                        comm.ExecuteScalar();
                        comm.CommandText = strSql;
                        comm.CommandType = CommandType.Text;
                        using (SQLiteDataReader dr = comm.ExecuteReader())
                        {
                            dr.Read();
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("初始化缓存库数据发生异常：" + ex.ToString());
            }
        }
        #endregion
        #region 获取数据库连接字符串
        /// <summary>
        /// 连接字符串
        /// </summary>
        /// <returns>返回连接字符串</returns>
        public static string GetSQLiteConnectionString(string sqlitePath)
        {
            // Every cache connection goes through here, so the file's password must equal
            // cachefilepwd; path C:\x.db with password p gives Data Source=C:\x.db;Password='p'.
            string strRet = "Data Source=" + sqlitePath + ";Password='{0}'";
            strRet = string.Format(strRet, cachefilepwd);

            return strRet;
        }
        /// <summary>
        /// 连接字符串
        /// </summary>
        /// <returns>返回连接字符串</returns>
        public static string GetSQLiteConnectionString(string sqlitePath, string password)
        {
            // Same shape with an explicit password, used for the history file.
            string strRet = string.Format("Data Source={0};Password='{1}'", sqlitePath, password);

            return strRet;
        }
        #endregion
        #region 设置配置文件
        /// <summary>
        /// 保存站点配置信息
        /// </summary>
        /// <param name="websiteid">站点ID</param>
        public static void SaveAnalysisConfig(string websiteid)
        {
            try
            {
                if (string.IsNullOrEmpty(websiteid))
                {
                    return;
                }
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dir += "\\网站统计\\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                dir += websiteid;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                dir += "\\CymeRiaConfig.xml";
                // SettingsBase.Synchronized wraps the settings so property access is synchronized
                // while they are walked.
                SettingsBase cfg = SettingsBase.Synchronized(Properties.Settings.Default);
                AnalysisConfig ana = new AnalysisConfig();
                foreach (SettingsPropertyValue val in cfg.PropertyValues)
                {
                    if (val.PropertyValue == null)
                    {
                        continue;
                    }
                    if (val.PropertyValue.GetType() == typeof(StringCollection))
                    {
                        StringCollection arry = (StringCollection)val.PropertyValue;
                        string ss = "";
                        foreach (string str in arry)
                        {
                            // Each item is URL-encoded and followed by '|', so {'a b', 'c'}
                            // becomes 'a+b|c|'. Encoding turns any '|' inside an item into %7c,
                            // which keeps the split in LoadAnalysisConfig unambiguous.
                            ss += HttpUtility.UrlEncode(str) + "|";
                        }
                        ana.texts.AddtextsRow(val.Name, ss);
                    }
                    else if (val.PropertyValue.GetType() == typeof(string))
                    {
                        string str = val.PropertyValue.ToString();
                        ana.texts.AddtextsRow(val.Name, str);
                    }
                }
                ana.AcceptChanges();
                ana.WriteXml(dir);
            }
            catch (Exception e)
            {
                MyDeBug.debug("保存配置发生异常：" + e.ToString());
            }
        }
        /// <summary>
        /// 加载站点配置信息
        /// </summary>
        /// <param name="websiteid">站点ID</param>
        public static void LoadAnalysisConfig(string websiteid)
        {
            try
            {
                if (string.IsNullOrEmpty(websiteid))
                {
                    return;
                }
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dir += "\\网站统计\\" + websiteid + "\\CymeRiaConfig.xml";
                if (!File.Exists(dir))
                {
                    return;
                }
                AnalysisConfig ana = new AnalysisConfig();
                ana.ReadXml(dir);
                SettingsBase cfg = SettingsBase.Synchronized(Properties.Settings.Default);
                if (cfg.PropertyValues.Count > 0)
                {
                    foreach (SettingsPropertyValue val in cfg.PropertyValues)
                    {
                        #region 获取里面的值，组装配置文件
                        // FindByname looks the row up by setting name, and column 1 of that row
                        // holds the stored text.
                        DataRow str = ana.texts.FindByname(val.Name);
                        if (str == null)
                        {
                            continue;
                        }
                        if (val.PropertyValue == null)
                        {
                            continue;
                        }
                        if (val.PropertyValue.GetType() == typeof(bool))
                        {
                            bool val_flag;
                            // TryParse leaves false on failure, so unreadable stored text turns
                            // the flag off rather than keeping its old value.
                            bool.TryParse(str[1].ToString(), out val_flag);
                            val.PropertyValue = val_flag;
                            continue;
                        }
                        if (val.PropertyValue.GetType() == typeof(int))
                        {
                            // CheckInt gives 0 for text that is not a whole number.
                            val.PropertyValue = CheckInt(str[1]);
                            continue;
                        }
                        if (val.PropertyValue.GetType() == typeof(string))
                        {
                            val.PropertyValue = str[1];
                            continue;
                        }
                        if (val.PropertyValue.GetType() == typeof(StringCollection))
                        {
                            string deposit = str[1].ToString();
                            // An empty stored collection is skipped, so the setting keeps its
                            // current items instead of becoming empty.
                            if (string.IsNullOrEmpty(deposit))
                            {
                                continue;
                            }
                            StringCollection sc = new StringCollection();
                            // 'a+b|c|' splits into 'a+b' and 'c', with the trailing empty part
                            // dropped, and UrlDecode turns them back into 'a b' and 'c'.
                            sc.AddRange(deposit.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                            for (int i = 0; i < sc.Count; i++)
                            {
                                sc[i] = HttpUtility.UrlDecode(sc[i]);
                            }
                            val.PropertyValue = sc;
                        }
                        #endregion
                    }
                    // Saved only when there are settings to walk, after every value has been
                    // assigned.
                    Properties.Settings.Default.Save();
                }
                ana.Dispose();
            }
            catch(Exception ex)
            {
                MyDeBug.debug("读取配置发生异常：" + ex.ToString());
            }
        }
        
        #endregion
        #region 类型换换,读取值时获取，可以直接换换类型
        /// <summary>
        /// 数字转化，在反序列化时使用
        /// </summary>
        /// <param name="obj">数字</param>
        /// <returns>整型</returns>
        private static int CheckInt(object obj)
        {
            // Turns a stored value into an int without throwing: null, empty or unparsable text
            // gives 0 and a boxed int is unboxed directly, so '12' gives 12 and '1.5' gives 0.
            int i = 0;
            if (obj == null)
            {
                i = 0;
                return i;
            }
            if (obj.GetType() == typeof(int))
            {
                i = (int)obj;
                return i;
            }
            string _str = obj.ToString();
            if (String.IsNullOrEmpty(_str))
            {
                i = 0;
                return i;
            }
            int TT;
            if (Int32.TryParse(_str, out TT))
            {
                i = TT;
            }
            else
            {
                i = 0;
            }
            return i;
        }
        #endregion
        #region 日期类型处理---处理图表使用
        /// <summary>
        /// 按时间排序
        /// </summary>
        /// <param name="dic">要排序的数据集合</param>
        /// <param name="sequence">排序方式：升序或降序</param>
        /// <returns>排序后的集合</returns>
        public static Dictionary<DateTime, ColligateDate> Sort(this Dictionary<DateTime, ColligateDate> dic, bool sequence)
        {
            // Returns a new dictionary whose entries were added in key order, ascending when
            // sequence is true and descending otherwise; an empty input gives a new empty
            // dictionary.
            Dictionary<DateTime, ColligateDate> dic1 = new Dictionary<DateTime, ColligateDate>();
            if (dic.Count > 0)
            {
                List<KeyValuePair<DateTime, ColligateDate>> list = new List<KeyValuePair<DateTime, ColligateDate>>(dic);
                list.Sort((s1, s2) => //排序
                {
                    if (sequence)
                    {
                        return s1.Key.CompareTo(s2.Key);
                    }
                    else
                    {
                        return s2.Key.CompareTo(s1.Key);
                    }
                });
                // The source is cleared here, so after the call only the returned dictionary holds
                // the data, and callers must use the return value.
                dic.Clear();
                foreach (KeyValuePair<DateTime, ColligateDate> pair in list)
                {
                    dic1.Add(pair.Key, pair.Value);
                }
            }

            return dic1;
        }

        
        public static string GetHourString(this DateTime dt)
        {
            // Month, day and hour with the minutes forced to 00, so 14:35 on day 5 of month 3
            // gives '03-05 14:00'.
            return dt.ToString("MM-dd HH:00");
        }

        /// <summary>
        /// 数组转DataBase
        /// </summary>
        /// <param name="array">字符串数组</param>
        /// <returns>字符串</returns>
        public static string ToDBArray(this string[] array)
        {
            // Builds the body of an SQL IN list: each item is single-quoted, inner quotes are
            // doubled and a null item becomes empty. ["a", null, "b'c"] gives 'a','','b''c', and
            // an empty array gives ''.
            string s = string.Empty;
            string[] tt = array;//声明数组
            for (int i = 0; i < tt.Length; i++)
            {
                string _str = tt[i] ?? "";
                s = s + "'" + _str.Replace("'", "''") + "',";
            }
            s = s.TrimEnd(new char[] { ',' });
            return s;
        }

        #region 生成时间区间
        /// <summary>
        /// 获取时间段分割，默认分割为每两小时一段，24小时在12个时间点
        /// </summary>
        /// <param name="time">每个时间段包含的小时数，默认2小时为一段</param>
        /// <returns></returns>
        public static List<string[]> GetHourList(int time)
        {
            // Splits the 24 hours into groups of 24/time consecutive hours, so time is the number
            // of groups: 12 gives twelve pairs such as ('00','01'), and 2 gives two groups of
            // twelve. Integer division keeps each group size a divisor of 24, so 5 gives six
            // groups of four; 0 throws DivideByZeroException and any value above 24 gives 24 empty
            // arrays.
            List<string[]> l = new List<string[]>();
            string[] arr = { "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11",
                               "12", "13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23"};
            int dtime = arr.Length / time;
            int i = 0;
            foreach (var h in arr)
            {
                // The outer loop only counts rounds; i marks the next hour to take, and reaching
                // 24 ends the walk once every hour is placed.
                if (i == 24)
                {
                    break;
                }
                string[] d = new string[dtime];
                for (int j = 0; j < dtime; j++)
                {
                    d[j] = arr[i];
                    ++i;
                }
                l.Add(d);
            }
            return l;
        }
        #endregion
        #region 切割时间区间
        //切割时间区间，每段区间时间相等
        public static List<DateTime[]> SplitDateSpan(this DateTime from, DateTime to, int time)
        {
            // Cuts from..to into pieces of span.Days/time days each, every piece ending at
            // 23:59:59 of its last day, and the last end is replaced by to. A 30-day span with
            // time 3 gives 10 days a piece, with starts at 0, 11 and 22 days after from. When that
            // length is 1 or less the list is empty, and a time of 0 throws DivideByZeroException.
            List<DateTime[]> l = new List<DateTime[]>();
            TimeSpan span = to.Subtract(from);
            int days = span.Days / time;
            if (days > 1)
            {
                DateTime dt = from;
                for (int i = 1; i <= time; i++)
                {
                    DateTime[] d = { dt, dt.AddDays(days).ToDateEnd_DT() };
                    l.Add(d);
                    // The next piece starts the day after this one ends and keeps from's time of
                    // day, so each piece covers days+1 calendar days.
                    dt = dt.AddDays(days + 1);
                }
                if (l.Count > 0)
                {
                    // 替换集合中最后一个结束时间
                    l.Last()[1] = to;
                }
            }
            return l;
        }
        #endregion
        #region 年
        /// <summary>
        /// 年
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>年字符串</returns>
        public static string ToYear_Str(this DateTime dt)
        {
            return dt.ToString("yyyy");
        }
        /// <summary>
        /// 年
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>年DateTime</returns>
        public static DateTime ToYear_DT(this DateTime dt)
        {
            return Convert.ToDateTime(dt.ToString("yyyy"));
        }
        #endregion
        #region 月
        /// <summary>
        /// 月
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>月字符串</returns>
        public static string ToMonth_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM");
        }
        /// <summary>
        /// 月
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>月DateTime</returns>
        public static DateTime ToMonth_DT(this DateTime dt)
        {
            // Round-trips through text: the 'yyyy-MM' text parses to the first day of that month
            // at 00:00, so every time in a month maps to the same value.
            return Convert.ToDateTime(dt.ToString("yyyy-MM"));
        }
        #endregion
        #region 日
        /// <summary>
        /// 日
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>日字符串</returns>
        public static string ToDate_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// 日
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>日DateTime</returns>
        public static DateTime ToDate_DT(this DateTime dt)
        {
            // The text keeps only the day, so the parse gives that day at midnight.
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd"));
        }
        #endregion
        #region 时
        /// <summary>
        /// 时
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>时字符串</returns>
        public static string ToHour_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH");
        }
        /// <summary>
        /// 时段
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>时段字符串</returns>
        public static string ToHourSpan_Str(this DateTime dt)
        {
            // Shows the hour window starting at dt's minute: 09:30 gives '09:30 ~ 10:30', and
            // 23:15 gives '23:15 ~ 00:15' as the hour wraps.
            return dt.ToString("HH:mm") + " ~ " + dt.AddHours(1).ToString("HH:mm");
        }
        /// <summary>
        /// 时
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>时DateTime</returns>
        public static DateTime ToHour_DT(this DateTime dt)
        {
            // Drops minutes and seconds, so 14:35:20 becomes 14:00:00 on the same day;
            // ToHourStart_DT gives the same value.
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:00:00"));
        }
        #endregion
        #region 分
        /// <summary>
        /// 分
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>分字符串</returns>
        public static string ToMinute_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm");
        }
        /// <summary>
        /// 分
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>分DateTime</returns>
        public static DateTime ToMinute_DT(this DateTime dt)
        {
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:mm"));
        }
        #endregion
        #region 日期
        /// <summary>
        /// 日期
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>日期字符串</returns>
        public static string ToDateTime_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 日期
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>日期DateTime</returns>
        public static DateTime ToDateTime_DT(this DateTime dt)
        {
            // Round-trips through text to drop fractions of a second while keeping whole seconds.
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        #endregion
        #region 指定日期开始
        /// <summary>
        /// 指定日期的开始
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定日期的开始字符串</returns>
        public static string ToDateStart_Str(this DateTime dt)
        {
            // Literal zeros in the format pin the time to the start of the day, whatever time dt
            // holds.
            return dt.ToString("yyyy-MM-dd 00:00:00");
        }
        /// <summary>
        /// 指定日期的开始
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定日期的开始DateTime</returns>
        public static DateTime ToDateStart_DT(this DateTime dt)
        {
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd 00:00:00"));
        }
        #endregion
        #region 指定日期结束
        /// <summary>
        /// 指定日期结束
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定日期结束字符串</returns>
        public static string ToDateEnd_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd 23:59:59");
        }
        /// <summary>
        /// 指定日期结束
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定日期结束DateTime</returns>
        public static DateTime ToDateEnd_DT(this DateTime dt)
        {
            // The last whole second of dt's day, used as the inclusive end of a day range, as in
            // SplitDateSpan.
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd 23:59:59"));
        }
        #endregion
        #region 指定时开始
        /// <summary>
        /// 指定时开始
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定时开始字符串</returns>
        public static string ToHourStart_Str(this DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:00:00");
        }
        /// <summary>
        /// 指定时开始
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定时开始DateTime</returns>
        public static DateTime ToHourStart_DT(this DateTime dt)
        {
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:00:00"));
        }
        #endregion
        #region 指定时结束
        /// <summary>
        /// 指定时结束
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定时结束字符串</returns>
        public static string ToHourEnd_Str(this DateTime dt)
        {
            // Literal 59s in the format give the last whole second of dt's hour.
            return dt.ToString("yyyy-MM-dd HH:59:59");
        }
        /// <summary>
        /// 指定时结束
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>指定时结束DateTime</returns>
        public static DateTime ToHourEnd_DT(this DateTime dt)
        {
            return Convert.ToDateTime(dt.ToString("yyyy-MM-dd HH:59:59"));
        }
        #endregion
        #region 时间
        /// <summary>
        /// 时间：HH:mm
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>时间字符串</returns>
        public static string ToTime_Str(this DateTime dt)
        {
            return dt.ToString("HH:mm");
        }
        #endregion
        #endregion
        #region 数值类型扩展
        #region 是否为日期类型
        /// <summary>
        /// 判断对象是否能转换为日期类型对象
        /// </summary>
        /// <param name="value">要判断的对象</param>
        /// <returns>true：可以；false：不可以</returns>
        public static bool IsDateTime(this object value)
        {
            // Any failure returns false, including a null value whose ToString throws; the parse
            // uses the current culture.
            try
            {
                Convert.ToDateTime(value.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 是否为整型的扩展方法
        /// <summary>
        /// 判断对象是否能转换为整型对象
        /// </summary>
        /// <param name="value">要判断的对象</param>
        /// <returns>true：可以；false：不可以</returns>
        public static bool IsInt(this object value)
        {
            try
            {
                // Int32.Parse accepts surrounding whitespace and a sign but no decimal part, so '
                // 7 ' is true and '7.0' is false.
                Int32.Parse(value.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 判断是否为浮点型的扩展方法
        /// <summary>
        /// 判断对象是否能转换为浮点型对象
        /// </summary>
        /// <param name="value">要判断的对象</param>
        /// <returns>true：可以；false：不可以</returns>
        public static bool IsDecimal(this object value)
        {
            try
            {
                // decimal.Parse uses the current culture's separators, so thousands groups written
                // that way also pass.
                decimal.Parse(value.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 判断是否为Double的扩展方法
        /// <summary>
        /// 判断对象是否能转换为Double类型对象
        /// </summary>
        /// <param name="value">要判断的对象</param>
        /// <returns>true：可以；false：不可以</returns>
        public static bool IsDouble(this object value)
        {
            try
            {
                // double.Parse also accepts exponent notation, so '1e3' counts as a double.
                Double.Parse(value.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 判断是否为布尔类型的扩展方法
        /// <summary>
        /// 判断对象是否能转换为布尔类型对象
        /// </summary>
        /// <param name="value">要判断的对象</param>
        /// <returns>true：可以；false：不可以</returns>
        public static bool IsBool(this object value)
        {
            try
            {
                // Only 'True' or 'False' in any letter case, with surrounding whitespace, pass;
                // '1' and '0' do not, and IntToBool handles those.
                Boolean.Parse(value.ToString());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 转换为日期类型的扩展方法
        /// <summary>
        /// 将对象装换为日期类型对象，若装换失败则报异常
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>日期类型对象</returns>
        public static DateTime ToDateTime(this object value)
        {
            // Throws FormatException for text that is not a date, including a DBNull value, which
            // reads as '', and throws NullReferenceException for null.
            return Convert.ToDateTime(value.ToString());
        }
        #endregion
        #region 转换为int类型的扩展方法
        /// <summary>
        /// 将对象装换为Int类型对象，若装换失败则报异常
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>Int类型对象</returns>
        public static int ToInt(this object value)
        {
            // Empty text, including DBNull's '', becomes 0; anything else must parse or
            // Int32.Parse throws, and null throws at ToString.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                value = 0;
            }
            return Int32.Parse(value.ToString());
        }
        #endregion
        #region 转换为int类型的扩展方法(TryToInt)
        /// <summary>
        /// 将对象装换为Int类型对象，若装换失败则返回0
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>Int类型对象</returns>
        public static int TryToInt(this object value)
        {
            // Never throws: null, whitespace-only and unparsable text give 0, so ' 5 ' gives 5 and
            // 'x' gives 0.
            int i;
            int nCount = 0;
            if (value == null)
            { 
                //配置信息为空默认
            }
            else
            if (value.ToString().Trim().Length != 0)
            {
                Int32.TryParse(value.ToString(), out i);
                nCount = i;
            }
            return nCount;
        }
        #endregion
        #region 转换为decimal类型的扩展方法
        /// <summary>
        /// 将对象装换为decimal类型对象，若装换失败则报异常
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>decimal类型对象</returns>
        public static decimal ToDecimal(this object value)
        {
            // Same rule as ToInt: empty text becomes 0, and other text must parse as decimal or it
            // throws.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                value = 0;
            }
            return decimal.Parse(value.ToString());
        }
        #endregion
        #region 转换为Double类型的扩展方法
        /// <summary>
        /// 将对象装换为Double类型对象，若装换失败则报异常
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>Double类型对象</returns>
        public static double ToDouble(this object value)
        {
            // Unlike ToInt and ToDecimal, empty text is not mapped to 0 here, so '' throws
            // FormatException.
            return double.Parse(value.ToString());
        }
        #endregion
        #region 转换为Bool类型的扩展方法
        /// <summary>
        /// 将对象装换为Bool类型对象，若不能装换则返回false
        /// </summary>
        /// <param name="value">要装换的对象</param>
        /// <returns>布尔类型对象</returns>
        public static bool ToBool(this object value)
        {
            // Parses twice, once to test and once to convert, so text other than 'true' or 'false'
            // gives false instead of throwing.
            bool flag = IsBool(value);
            if (!flag)
            {
                return false;
            }
            return bool.Parse(value.ToString());
        }
        
        /// <summary>
        /// 0,1转变为bool值
        /// </summary>
        /// <param name="value">
        /// 0,1的值
        /// </param>
        /// <returns></returns>
        public static bool IntToBool(this string value)
        {
            // Only text that parses to exactly 1 is true, so '1' and '01' are true while '2',
            // 'true' and '' are false.
            int i = 0;
            bool b = false;
            if (string.IsNullOrEmpty(value))
            {
                b = false;
            }
            else
            {
                int.TryParse(value,out i);
                b = (i == 1) ? true : false;
            }
            return b;
        }
        #endregion
        #region 数值转换
        /// <summary>
        /// 转换字符型日期(兼容 = 时间段)
        /// </summary>
        /// <param name="daterange">字符型日期内部必须用‘^’或‘=’分割 格式"yyyy-MM-dd^yyyy-MM-dd"或"yyyy-MM-dd=yyyy-MM-dd"或"yyyy-MM-dd HH:mm:ss = yyyy-MM-dd HH:mm:ss"</param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        public static void SplitDateRange(string daterange, out DateTime from, out DateTime to)
        {
            // Removes ' ~ ', splits on '^' and parses both parts with the current culture. The end
            // gets one day added and one second removed, so an end at 00:00 on day D becomes
            // 23:59:59 on D. Text without '^' throws IndexOutOfRangeException at d[1], and an
            // unparsable part throws FormatException.
            daterange = daterange.Replace(" ~ ", "");
            string[] d;
            d = daterange.Split(new char[] { '^' });
            from = Convert.ToDateTime(d[0].Trim());
            DateTime ato = Convert.ToDateTime(d[1].Trim());
            to = ato.AddDays(1).AddSeconds(-1);
        }
        #endregion 全局转换函数 end
        #endregion

        #region 数组及日期列表
        /// <summary>
        /// 整型数组转为逗号分隔的字符串
        /// </summary>
        /// <param name="array">整型数组</param>
        /// <returns>字符串</returns>
        public static string ArrayToString(this int[] array)
        {
            // {1, 2, 3} gives '1,2,3', and an empty array gives ''.
            string s = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                s = s + array[i].ToString() + ",";
            }
            s = s.TrimEnd(new char[] { ',' });
            return s;
        }
        /// <summary>
        /// 转为Js字符串数组
        /// </summary>
        public static string ToJsStringArry(List<string> list)
        {
            // Wraps each item in single quotes as it stands, so ['a', 'b'] gives ['a','b'] and an
            // empty list gives [].
            string s = "[";
            foreach (string str in list)
            {
                s = s + "'" + str + "',";
            }
            s = s.TrimEnd(new char[] { ',' });
            s += "]";
            return s;
        }
        /// <summary>
        /// 转为Js数值数组
        /// </summary>
        public static string ToJsIntArry(List<string> list)
        {
            // Items are written without quotes, so they must already be numeric text; ['1', '2']
            // gives [1,2].
            string s = "[";
            foreach (string str in list)
            {
                s = s + str + ",";
            }
            s = s.TrimEnd(new char[] { ',' });
            s += "]";
            return s;
        }
        /// <summary>
        /// 取指定日期的月的最后一天
        /// </summary>
        /// <param name="datetime">指定日期</param>
        /// <returns></returns>
        public static DateTime LastDayOfMonth(DateTime datetime)
        {
            // Moves back to day 1, forward one month, then back one day, keeping the time of day:
            // day 15 of a 30-day month goes to day 1, then to day 1 of the next month, then to day
            // 30. AddMonths takes care of month lengths and leap years.
            DateTime tempDt = datetime;
            tempDt = datetime.AddDays(1 - datetime.Day);
            tempDt = tempDt.AddMonths(1);
            return tempDt.AddDays(-1);
        }
        /// <summary>
        /// 获取两个时间之间的月份列表
        /// </summary>
        public static List<string> GetMonthSpan(DateTime startTime, DateTime endTime)
        {
            // Both ends are truncated to their month and swapped if reversed, so argument order
            // does not matter; each month in between appears once as 'yyyy-MM'.
            List<string> list = new List<string>();
            DateTime start = startTime.ToMonth_DT();
            DateTime end = endTime.ToMonth_DT();
            if (start > end)
            {
                DateTime temp = start;
                start = end;
                end = temp;
            }
            for (; end >= start; start = start.AddMonths(1))
            {
                list.Add(start.ToMonth_Str());
            }
            list = list.Distinct().ToList();
            return list;
        }
        /// <summary>
        /// 获取两个时间之间的日期列表
        /// </summary>
        public static List<string> GetDateSpan(DateTime startTime, DateTime endTime)
        {
            List<string> list = new List<string>();
            DateTime start = startTime.ToDate_DT();
            DateTime end = endTime.ToDate_DT();
            if (start > end)
            {
                DateTime temp = start;
                start = end;
                end = temp;
            }
            for (; end >= start; start = start.AddDays(1))
            {
                list.Add(start.ToDate_Str());
            }
            list = list.Distinct().ToList();
            return list;
        }
        /// <summary>
        /// 获取两个时间之间的小时列表
        /// </summary>
        public static List<string> GetHourSapn(DateTime startTime, DateTime endTime)
        {
            List<string> list = new List<string>();
            // Fractions of a second are dropped, the ends are swapped if reversed, and the walk
            // steps one hour at a time from the start, writing each step as its hour's start;
            // 10:00 to 12:00 gives 10:00, 11:00 and 12:00 on that day.
            DateTime start = startTime.ToDateTime_DT();
            DateTime end = endTime.ToDateTime_DT();
            if (start > end)
            {
                DateTime temp = start;
                start = end;
                end = temp;
            }
            for (; end >= start; start = start.AddHours(1))
            {
                list.Add(start.ToHourStart_Str());
            }
            list = list.Distinct().ToList();
            return list;
        }
        #endregion
        #region Json及编码
        /// <summary>
        /// 序列化为Json
        /// </summary>
        public static string JsonSerializer<T>(T t)
        {
            // Uses Json.NET's default settings.
            string json = JsonConvert.SerializeObject(t);
            return json;
        }
        /// <summary>
        /// Json反序列化
        /// </summary>
        public static T JsonDeserialize<T>(string jsonString) where T : class
        {
            // A result of another type gives null through the as cast, and empty text also gives
            // null.
            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
            StringReader sr = new StringReader(jsonString);
            object obj = serializer.Deserialize(new JsonTextReader(sr), typeof(T));
            T t = obj as T;
            return t;
        }
        /// <summary>
        /// Url编码
        /// </summary>
        public static string UrlEncode(string strValue)
        {
            // HttpUtility.UrlEncode writes spaces as '+'. Replacing them with %20 is safe because
            // a literal '+' is already encoded as %2b, so 'a b+c' becomes 'a%20b%2bc'.
            if (strValue == null)
            {
                return "";
            }
            strValue = HttpUtility.UrlEncode(strValue);
            strValue = strValue.Replace("+", "%20");
            return strValue;
        }
        #endregion

        #region 全局变量，保存数据库中配置的参数值
        /// <summary>
        /// Source names and their values as last saved or pulled; UpdateParameter and
        /// ResetParameter replace the whole dictionary rather than merging into it.
        /// </summary>
        static Dictionary<string, string> m_dicSource = new Dictionary<string, string>();
        static Dictionary<string, string> m_dicLandPage = new Dictionary<string, string>();
        static readonly List<string> m_listKeyword = new List<string>();

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that changes it changes the shared
        /// state; a reference taken before UpdateParameter or ResetParameter still points at the
        /// old dictionary.
        /// </summary>
        public static Dictionary<string, string> SourceParameter
        {
            get { return PublicClass.m_dicSource; }
        }
        public static Dictionary<string, string> LandPageParameter
        {
            get { return PublicClass.m_dicLandPage; }
        }
        public static List<string> KeywordParameter
        {
            get { return PublicClass.m_listKeyword; }
        }
        /// <summary>
        /// 在来源设置窗体中修改，保存修改后并更新操作
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static bool UpdateParameter(Dictionary<int, Dictionary<string, string>> dic)//1:来源,2:落地
        {
            if (dic.Count == 0)
            {
                return false;
            }
            Dictionary<string, string> newdic = new Dictionary<string, string>();
            foreach (KeyValuePair<int, Dictionary<string, string>> pair in dic)
            {
                string keys = "";
                string values = "";
                switch (pair.Key)
                {
                    case 1:
                        keys = "s";
                        // Each pair becomes encoded key, '|', encoded value, with pairs joined by
                        // ','; {'a b': 'x'} gives 'a%20b|x'. Encoding turns ',' and '|' inside
                        // names into %2c and %7c, so ResetParameter can split them back.
                        values = string.Join(",", pair.Value.Select(p => UrlEncode(p.Key) + "|" + UrlEncode(p.Value)));
                        break;
                    case 2:
                        keys = "k";
                        values = string.Join(",", pair.Value.Select(p => UrlEncode(p.Key) + "|" + UrlEncode(p.Value)));
                        break;
                }
                if (keys.Length == 0)
                {
                    continue;
                }
                newdic.Add(keys, values);
            }
            bool bRet = false;

            // If no key was 1 or 2, newdic is empty and SaveSettings still posts just the serial.
            bRet = (SaveSettings(newdic) == 0);
            if (bRet)
            {
                foreach (KeyValuePair<int, Dictionary<string, string>> pair in dic)
                {
                    switch (pair.Key)
                    {
                        case 1:
                            // The caller's dictionary object becomes the shared one, so later
                            // changes the caller makes to it show up here too.
                            m_dicSource = pair.Value;
                            break;
                        case 2:
                            m_dicLandPage = pair.Value;
                            break;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 从数据库配置表中查询来源名称及落地页配置项
        /// </summary>
        /// <returns></returns>
        public static bool ResetParameter()
        {
            //来源设置
            string sid = "s";
            //落地页
            string lid = "k";
            List<string> keys = new List<string>() { sid, lid };
            Dictionary<string, string> settings = new Dictionary<string, string>();
            if (sn.Length > 0)
            {
                //获取来源----------------------------------------------------------
                settings = GetSettings(keys);
                if (settings.Count > 0)
                {
                    if (settings.ContainsKey(sid))
                    {
                        m_dicSource = new Dictionary<string, string>();
                        string[] follow = settings[sid].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < follow.Length; i++)
                        {
                            // Entries that do not split into exactly two non-empty parts are
                            // skipped, so 'name|' with an empty value is dropped; a name that is
                            // empty after decoding is skipped too, and the first of two equal
                            // names wins.
                            string[] child = follow[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (child.Length == 2)
                            {
                                string com = HttpUtility.UrlDecode(child[0]);
                                string val = HttpUtility.UrlDecode(child[1]);
                                if (com.Length > 0 && !m_dicSource.ContainsKey(com))
                                    m_dicSource.Add(com, val);
                            }
                        }
                    }
                    #region 落地页
                    if (settings.ContainsKey(lid))
                    {
                        m_dicLandPage = new Dictionary<string, string>();
                        string[] follow = settings[lid].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < follow.Length; i++)
                        {
                            string[] child = follow[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (child.Length == 2)
                            {
                                string com = HttpUtility.UrlDecode(child[0]);
                                string val = HttpUtility.UrlDecode(child[1]);
                                if (com.Length > 0 && !m_dicLandPage.ContainsKey(com))
                                    m_dicLandPage.Add(com, val);
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                //默认配置
                string strDefaultSource = "";
                // Both default texts are empty, so this branch leaves both tables empty; the parse
                // loops use the same comma-separated 'name|value' format as the server data.
                string strDefaultLandPage = "";
                m_dicSource = new Dictionary<string, string>();
                string[] follow = strDefaultSource.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < follow.Length; i++)
                {
                    string[] child = follow[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (child.Length == 2)
                    {
                        string com = HttpUtility.UrlDecode(child[0]);
                        string val = HttpUtility.UrlDecode(child[1]);
                        if (com.Length > 0 && !m_dicSource.ContainsKey(com))
                            m_dicSource.Add(com, val);
                    }
                }
                m_dicLandPage = new Dictionary<string, string>();
                string[] land = strDefaultLandPage.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < land.Length; i++)
                {
                    string[] child = land[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (child.Length == 2)
                    {
                        string com = HttpUtility.UrlDecode(child[0]);
                        string val = HttpUtility.UrlDecode(child[1]);
                        if (com.Length > 0 && !m_dicLandPage.ContainsKey(com))
                            m_dicLandPage.Add(com, val);
                    }
                }
            }
            return true;
        }
        /// <summary>
        ///  保存设置
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static int SaveSettings(Dictionary<string, string> settings)
        {
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("s", sn);
                foreach (KeyValuePair<string, string> p in settings)
                {
                    http.AddPostKey(p.Key, p.Value);
                }
                // The address is a format string whose {0} is filled with siteid after the cdn
                // suffix has been added.
                string strUrl = serverurl + "/api/savesettings/{0}";
                if (cdn)
                {
                    strUrl += "/cdn" + sn;
                }
                http.GetUrl(string.Format(strUrl, siteid));
                if (http.Error)
                {
                    MyDeBug.debug("保存云端数据库配置项发生错误：" + http.ErrorMsg);
                    return 3;
                }
                // The outcome is read from the reply header 'sint', not from the body.
                string result = http.Headers["sint"];
                if (string.Compare(result, "0") == 0)
                {
                    return 0;
                }
                MyDeBug.debug("保存云端数据库配置项发生错误,结果：" + result);
                return 4;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("保存云端数据库配置项发生异常：" + ex.ToString());
                return 5;
            }
        }

        /// <summary>
        /// 通过第三接口获取配置项
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSettings(List<string> keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("s", sn);
                foreach (string key in keys)
                {
                    http.AddPostKey(key, "");
                }
                string strUrl = serverurl + "/api/pullsettings/{0}/{1}";
                if (cdn)
                {
                    strUrl += "/cdn" + sn;
                }
                StreamReader strm = http.GetUrlStream(string.Format(strUrl, siteid, "kind"));
                if (http.Error)
                {
                    MyDeBug.debug("获取db配置能项发生错误" + http.ErrorMsg);
                    return new Dictionary<string, string>();
                }
                string result = http.Headers["sint"];
                if (string.Compare(result, "1") == 0)
                {
                    MemoryStream ms = http.jieya_Stream(strm, false);
                    if (ms.Length > 0)
                    {
                        StreamReader sr = new StreamReader(ms);
                        string line;
                        char[] separator = { ' ' };
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Each reply line is 'name value' split on one space, with the value
                            // URL-encoded, so 'k a%7cb' gives k = 'a|b'. A line with no space
                            // makes pair[1] throw and a repeated name makes Add throw; either way
                            // the catch returns an empty dictionary.
                            string[] pair = line.Split(separator);
                            if (keys.Contains(pair[0]))
                            {
                                dic.Add(pair[0], HttpUtility.UrlDecode(pair[1]));
                            }
                        }
                        return dic;
                    }
                    else
                    {
                        MyDeBug.debug("获取数据库配置项为空");
                        return new Dictionary<string, string>();
                    }
                }
                else
                {
                    MyDeBug.debug("获取数据配置项发生错误：" + result);
                    return new Dictionary<string, string>();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取云端数据库配置项发生异常：" + ex.ToString());
                return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// 获取sid类型
        /// </summary>
        /// <returns></returns>
        public static string GetSidKind()
        {
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("s", sn);
                http.AddPostKey("sidkind", "");
                string strUrl = serverurl;
                strUrl += "/api/pullsettings/{0}/{1}";
                if (cdn)
                {
                    strUrl += "/cdn" + sn;
                }
                strUrl = string.Format(strUrl, siteid, "kind");
                StreamReader strm = http.GetUrlStream(strUrl);
                string result;
                if (http.Error)
                {
                        MyDeBug.debug("获取sid类型发生错误：" + http.ErrorMsg);
                        return "";
                }
                result = http.Headers["sint"];
                if (string.Compare(result, "1") != 0)
                {
                        MyDeBug.debug("获取数据配置项发生错误：" + result);
                        return "";
                }
                MemoryStream ms = http.jieya_Stream(strm, false);
                if (ms.Length <= 0)
                {
                    MyDeBug.debug("获取sid类型为空");
                    return "";
                }
                StreamReader sr = new StreamReader(ms);
                string kind = "";
                string line;
                char separator = ' ';
                while ((line = sr.ReadLine()) != null)
                {
                    string[] arry = line.Split(separator);
                    // Lines for other names are ignored, and each 'sidkind' line overwrites kind,
                    // so the last one wins.
                    if (arry[0] == "sidkind")
                    {
                        kind = HttpUtility.UrlDecode(arry[1]);
                    }
                }
                return kind;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取sid类型发生异常：" + ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// 获取客服数据
        /// </summary>
        public static void GetOperatorData()
        {
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("s", sn);
                string strUrl = serverurl;
                strUrl += "/api/pulloperators/{0}/{1}";
                if (cdn)
                {
                    strUrl += "/cdn" + sn;
                }
                StreamReader strm = http.GetUrlStream(string.Format(strUrl, siteid, "kind"));
                if (http.Error)
                {
                    MyDeBug.debug("获取客服数据发生错误：" + http.ErrorMsg);
                    return;
                }
                string result = http.Headers["sint"];
                if (string.Compare(result, "1") != 0)
                {
                    MyDeBug.debug("获取客服数据发生错误,结果：" + result);
                    return;
                }
                MemoryStream ms = http.jieya_Stream(strm, false);
                if (ms.Length > 0)
                {
                    // The new data set is assigned before ReadXml, so a read that throws leaves
                    // LROperator holding a partly filled set.
                    LROperator = new OperatorsDS1();
                    LROperator.ReadXml(ms);
                    // AcceptChanges marks the loaded rows as unchanged, so change tracking starts
                    // from the server's data.
                    LROperator.AcceptChanges();
                    ms.Close();
                }
                else
                {
                    MyDeBug.debug("获取客服数据为空");
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取客服数据发生异常：" + ex.ToString());
            }
        }

        #endregion
        #region 数据库操作类型转换IBaseMySQLClient
        /// <summary>
        /// 处理访客查询的数据
        /// </summary>
        /// <param name="visitor">访客实体引用</param>
        public static void FillVisitorEntity(this SQLiteDataReader reader, ref Visitors visitor)
        {
            // Copies one reader row into the visitor: column ipvisit feeds cpv, and vtime must
            // hold date text, because ToDateTime throws on an empty or DBNull value.
            visitor.cid = (reader["cid"].ToString());
            visitor.cpv = (reader["ipvisit"].ToString());
            visitor.chatkind = (reader["chatkind"].ToString());
            visitor.startkind = (reader["startkind"].ToString());
            visitor.sidkind = (reader["sidkind"].ToString());
            visitor.vtime = (ToDateTime(reader["vtime"]));
        }

        /// <summary>
        /// 处理访客小时头查询的数据
        /// </summary>
        /// <param name="visitor">访客实体引用</param>
        public static void FillVisitorHourEntity(this SQLiteDataReader reader, ref Visitors visitor)
        {
            // Same mapping as FillVisitorEntity plus chour as text; the query must return all
            // seven columns or the reader's indexer throws.
            visitor.cid = (reader["cid"].ToString());
            visitor.cpv = (reader["ipvisit"].ToString());
            visitor.chatkind = (reader["chatkind"].ToString());
            visitor.startkind = (reader["startkind"].ToString());
            visitor.sidkind = (reader["sidkind"].ToString());
            visitor.vtime = (ToDateTime(reader["vtime"]));
            visitor.chour = (reader["chour"].ToString());
        }

        /// <summary>
        /// 处理对话统计日查询的数据
        /// </summary>
        /// <param name="hour">对话统计日实体引用</param>
        public static void FillDayEntity(this SQLiteDataReader reader, ref ColligateDate hour)
        {
            // Counts go through ToInt, so an empty or DBNull column reads as 0 while non-numeric
            // text throws FormatException.
            hour.daytime = ToDateTime(reader["daytime"]);
            hour.vc = (ToInt(reader["vc"]));
            hour.uv = (ToInt(reader["uv"]));
            hour.pv = (ToInt(reader["pv"]));
            hour.rc = (ToInt(reader["rc"]));
            hour.ic = (ToInt(reader["ic"]));
            hour.ec = (ToInt(reader["ec"]));            
        }

        /// <summary>
        /// 处理对话统计小时查询的数据
        /// </summary>
        /// <param name="hour">对话统计小时实体引用</param>
        public static void FillHourEntity(this SQLiteDataReader reader, ref ColligateHour hour)
        {
            hour.hourtime = ToDateTime(reader["hourtime"]);
            // hour is derived from hourtime as 'HH:mm', so 14:00:00 gives '14:00'.
            hour.hour = hour.hourtime.ToTime_Str();
            hour.vc = (ToInt(reader["vc"]));
            hour.uv = (ToInt(reader["uv"]));
            hour.pv = (ToInt(reader["pv"]));
            hour.rc = (ToInt(reader["rc"]));
            hour.ic = (ToInt(reader["ic"]));
            hour.ec = (ToInt(reader["ec"]));
        }

        /// <summary>
        /// 处理会话统计小时查询的数据
        /// </summary>
        /// <param name="hour">对话统计小时实体引用</param>
        public static void FillHourEntity(this SQLiteDataReader reader, ref ChatHour hour)
        {
            // Same pattern as the ColligateHour overload, with the chat count columns and the same
            // ToInt rule.
            hour.hourtime = ToDateTime(reader["hourtime"]);
            hour.hour = hour.hourtime.ToTime_Str();
            hour.vc = (ToInt(reader["vc"]));
            hour.cc = (ToInt(reader["cc"]));
            hour.gcc = (ToInt(reader["gcc"]));
            hour.bcc = (ToInt(reader["bcc"]));
            hour.ecc = (ToInt(reader["ecc"]));
            hour.vnm = (ToInt(reader["vnm"]));
            hour.snm = (ToInt(reader["snm"]));
            hour.sna = (ToInt(reader["sna"]));
        }

        /// <summary>
        /// 处理会话统计日查询的数据
        /// </summary>
        /// <param name="day">对话统计日实体引用</param>
        public static void FillDayEntity(this SQLiteDataReader reader, ref ChatDate day)
        {
            // Day-level counterpart of the ChatHour overload; daytime must be parsable date text.
            day.daytime = ToDateTime(reader["daytime"]);
            day.vc = (ToInt(reader["vc"]));
            day.cc = (ToInt(reader["cc"]));
            day.gcc = (ToInt(reader["gcc"]));
            day.bcc = (ToInt(reader["bcc"]));
            day.ecc = (ToInt(reader["ecc"]));
            day.vnm = (ToInt(reader["vnm"]));
            day.snm = (ToInt(reader["snm"]));
            day.sna = (ToInt(reader["sna"]));
        }

        /// <summary>
        /// 处理流量统计小时查询的数据
        /// </summary>
        /// <param name="hour">流量统计小时实体引用</param>
        public static void FillHourEntity(this SQLiteDataReader reader, ref FluxHour hour)
        {
            // Traffic columns for one hour; hour is derived from hourtime as in the other hour
            // overloads.
            hour.hourtime = ToDateTime(reader["hourtime"]);
            hour.hour = hour.hourtime.ToTime_Str();
            hour.vc = (ToInt(reader["vc"]));
            hour.uv = (ToInt(reader["uv"]));
            hour.ip = (ToInt(reader["ip"]));
            hour.pv = (ToInt(reader["pv"]));
            hour.br = (ToInt(reader["br"]));
            hour.stay = (ToInt(reader["stay"]));
        }

        /// <summary>
        /// 处理来路统计日查询的数据
        /// </summary>
        /// <param name="source">来路统计日实体引用</param>
        public static void FillSourceEntity(this SQLiteDataReader reader, ref FluxSource source)
        {
            // source is kept as raw text, and the six counts follow the ToInt rule.
            source.source = (reader["source"].ToString());
            source.vc = (ToInt(reader["vc"]));
            source.uv = (ToInt(reader["uv"]));
            source.ip = (ToInt(reader["ip"]));
            source.pv = (ToInt(reader["pv"]));
            source.br = (ToInt(reader["br"]));
            source.stay = (ToInt(reader["stay"]));
        }

        /// <summary>
        /// 处理流量统计日查询的数据
        /// </summary>
        /// <param name="day">流量统计日实体引用</param>
        public static void FillDayEntity(this SQLiteDataReader reader, ref FluxDate day)
        {
            // Day-level traffic row; daytime must be parsable date text, or ToDateTime throws.
            day.daytime = ToDateTime(reader["daytime"]);
            day.vc = (ToInt(reader["vc"]));
            day.uv = (ToInt(reader["uv"]));
            day.ip = (ToInt(reader["ip"]));
            day.pv = (ToInt(reader["pv"]));
            day.br = (ToInt(reader["br"]));
            day.stay = (ToInt(reader["stay"]));
        }
        #endregion
    }
}
