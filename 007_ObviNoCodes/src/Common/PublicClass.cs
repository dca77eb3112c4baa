/*
 * Static helpers and process-wide settings for a desktop client: per-site SQLite database paths
 * and creation, DataTable-to-object mapping by reflection, and launching a URL in a browser.
 * CheckDbFile builds the file path with GetTordeLioDataPath, and only when the file is missing
 * does it create the folder, call CreateDbFile (which holds the LockHistoryClass flag) and then
 * run the caller's schema SQL through NewTable. ConvertTo turns each DataRow into a new T by
 * matching column names to public properties. OpenBrowser tries a fixed sequence of launch methods
 * and stops at the first that starts a process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ObviNo.Codes.Common
{
    /// <summary>
    /// All members are static, so the fields are shared by every caller in the process and have no
    /// synchronisation of their own.
    /// </summary>
    public class PublicClass
    {
        /// <summary>
        ///     当前场所ID
        /// </summary>
        public static string currentSiteId;

        /// <summary>
        ///     主标题
        /// </summary>
        public static string title;

        public static string ChatAndMsgDbFileName;

        public static bool isSync;

        #region 根据场所ID和数据库文件名获得数据库路径

        /// <summary>
        ///     根据场所ID和数据库文件名获得数据库路径
        /// </summary>
        public static string GetTordeLioDataPath(string webSiteId, string dbFileFullName)
        {
            // Plain string concatenation under the user's Documents folder. For example, site "12"
            // and file "a.db" give ...\Documents\weldaRex\TordeLioDataStore\12\a.db. An empty file
            // name leaves a trailing backslash, which CheckDbFile relies on to get the folder
            // path.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                   String.Format(@"\iLong\TordeLioDataStore\{0}\{1}", webSiteId, dbFileFullName);
        }

        #endregion

        #region  遍历表列放入集合

        /// <summary>
        ///     遍历表列放入集合
        /// </summary>
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            // A null table gives null rather than an empty list; a table with no rows gives an
            // empty list.
            if (table == null)
            {
                return null;
            }
            var rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }
            return ConvertTo<T>(rows);
        }

        #endregion

        #region  遍历表行放入集合

        /// <summary>
        ///     遍历表行放入集合
        /// </summary>
        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
            IList<T> list = null;
            if (rows != null)
            {
                list = new List<T>();
                foreach (var row in rows)
                {
                    var item = CreateItem<T>(row);
                    list.Add(item);
                }
            }
            return list;
        }

        #endregion

        #region  遍历对应属性

        /// <summary>
        ///     遍历对应属性
        /// </summary>
        private static T CreateItem<T>(object row)
        {
            // T needs a public parameterless constructor, because Activator.CreateInstance<T>
            // throws otherwise, and that exception is not caught here.
            var item = default(T);
            if (row == null) return item;
            item = Activator.CreateInstance<T>();
            foreach (DataColumn column in ((DataRow) row).Table.Columns)
            {
                //先去实体类中查找有没有该属性
                var columnName = column.ColumnName;
                // The lookup is by exact, case-sensitive column name against public instance
                // properties. A column with no matching property gives null here, and the
                // NullReferenceException from SetValue is swallowed below, so that column is
                // skipped.
                PropertyInfo prop = item.GetType().GetProperty(column.ColumnName);
                // Any failed assignment leaves the property at its constructor value with no
                // error. For example, a DBNull into an int property, or a long column into an int
                // property, throws inside SetValue and is ignored.
                try
                {
                    var val = ((DataRow) row)[columnName];
                    prop.SetValue(item, val, null);
                }
                catch
                {
                }
            }
            return item;
        }

        #endregion

        #region  校验数据文件

        /// <summary>
        ///     校验数据文件
        /// </summary>
        public static bool CheckDbFile(string websiteid, string fileName, string sql)
        {
            try
            {
                // Database files live under the site's dataDir subfolder. For example, site "12"
                // and "a.db" give ...\TordeLioDataStore\12\dataDir\a.db.
                var datapath = GetTordeLioDataPath(websiteid + @"\dataDir", fileName);

                // The SQL runs only when the file is new. An existing file returns true untouched,
                // so tables added to the SQL later are not created in older files.
                if (!File.Exists(datapath))
                {
                    // An empty file name yields the folder path with a trailing backslash, which
                    // CreateDirectory accepts.
                    var dirpath = GetTordeLioDataPath(websiteid + @"\dataDir", "");

                    if (!Directory.Exists(dirpath)) Directory.CreateDirectory(dirpath);

                    CreateDbFile(datapath);
                    NewTable(datapath, sql);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every failure turns into false. This includes the rethrow from NewTable, which
                // has already been logged, and the wrapped exception from CreateDbFile, which has
                // not.
                return false;
            }
        }

        #endregion

        #region  创建缺失数据表

        /// <summary>
        ///     创建缺失数据表
        /// </summary>
        public static void NewTable(string dbPath, string sql)
        {
            SQLiteConnection connection;
            try
            {
                connection = new SQLiteConnection(@"Data Source=" + dbPath);
                // A freshly constructed connection is closed, so this branch always runs and the
                // SQL is always executed.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    var insertCmd = new SQLiteCommand();
                    insertCmd.Connection = connection;

                    insertCmd.CommandText = sql;
                    // Runs the caller's SQL as a non-query, so any rows it would return are
                    // discarded.
                    insertCmd.ExecuteNonQuery();
                }
                connection.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "校验数据文件失败");
                // A bare throw keeps the original stack trace after logging, so CheckDbFile can
                // report failure.
                throw;
            }
            finally
            {
            }
        }

        #endregion

        #region  创建空数据库文件

        /// <summary>
        ///     创建空数据库文件
        /// </summary>
        public static bool CreateDbFile(string dbPath)
        {
            try
            {
                // The exit call in finally pairs with this enter even when file creation fails.
                LockHistoryClass.LockFlagEnter();
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception ex)
            {
                // The original exception type is replaced by a plain Exception carrying the path
                // and message. The method therefore never returns false; it either returns true or
                // throws.
                throw new Exception("校验数据文件“" + dbPath + "”发生异常：" + ex.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        #endregion

        #region  弹出指定网址

        /// <summary>
        ///     弹出指定网址
        /// </summary>
        public static bool OpenBrowser(string sUrl)
        {
            try
            {
                string install_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Replace("Documents", "");
                try
                {
                    const
                        string sKey = @"Software\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE";
                    // A missing value gives null, so this branch is skipped and the tempIeRut11
                    // check is tried next.
                    var ieExec = Registry.GetValue(sKey, null, null) as string;

                    if (ieExec != null)
                    {
                        var temp = ieExec.Split(new[] {'"'});
                        // Splitting a quoted path such as "C:\x\iexplore.exe" on quotes puts the
                        // path in element 1, which is used as the working directory for the helper
                        // tool.
                        ieExec = temp.Length >= 2 ? temp[1] : null;
                        var ProcessStartInfoTemp = new System.Diagnostics.ProcessStartInfo();
                        // The Tools paths are relative, so they resolve against the process's
                        // current directory rather than a fixed install folder.
                        ProcessStartInfoTemp.FileName = @"Tools\ie11-webbrowser.exe";
                        ProcessStartInfoTemp.Arguments = sUrl;
                        ProcessStartInfoTemp.WorkingDirectory = ieExec;
                        System.Diagnostics.Process.Start(ProcessStartInfoTemp);
                        return true;
                    }
                    else if (File.Exists(install_path + "tempIeRut11"))
                    {
                        //IE11
                        Process.Start(@"Tools\ie11-webbrowser.exe", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                try
                {
                    using (
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Clients\StartMenuInternet", false))
                    {
                        if (rk != null)
                        {
                            string values = string.Empty;

                            // An empty name reads the key's default value. The helper is started
                            // only when that value is a string.
                            var obj = rk.GetValue(values);
                            var type = rk.GetValueKind(values);

                            var check = type == RegistryValueKind.String;

                            if (check)
                            {
                                //IE11
                                Process.Start(@"Tools\ie11-webbrowser.exe", sUrl);
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    var value = File.Exists(install_path + "tempIe10");
                    if (value)
                    {
                        //IE10
                        Process.Start(@"Tools\ie10-webbrowser.exe", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                try
                {
                    var value = File.Exists(install_path + "tempIe9");
                    if (value)
                    {
                        //IE9
                        Process.Start(@"Tools\ie9-webbrowser.exe", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                //以IE11为优先
                try
                {
                    // From here the marker files themselves are started as programs with the URL
                    // as argument, checked in the order 11, 10, 9.
                    var value = File.Exists(install_path + "tempIe11");
                    if (value)
                    {
                        //IE11
                        Process.Start(install_path + "tempIe11", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                try
                {
                    var value = File.Exists(install_path + "tempIe10");
                    if (value)
                    {
                        //IE10
                        Process.Start(install_path + "tempIe10", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                try
                {
                    var value = File.Exists(install_path + "tempIe9");
                    if (value)
                    {
                        //IE9
                        Process.Start(install_path + "tempIe9", sUrl);
                        return true;
                    }
                }
                catch
                {
                }

                try
                {
                    using (
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Clients\StartMenuInternet\", false))
                    {
                        // Firefox and then Chrome are tried at fixed Program Files paths, but only
                        // if the StartMenuInternet key exists.
                        if (rk != null)
                        {
                            //Mozilla Firefox
                            if (File.Exists(@"C:\Program Files\Mozilla Firefox\firefox.exe"))
                            {
                                Process.Start(@"C:\Program Files\Mozilla Firefox\firefox.exe", sUrl);
                                return true;
                            }

                            //Google Chrome
                            if (File.Exists(@"C:\Program Files\Google\Chrome\Application\chrome.exe"))
                            {
                                Process.Start(@"C:\Program Files\Google\Chrome\Application\chrome.exe", sUrl);
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    //IE6
                    if (sUrl.Contains("https"))
                    {
                        sUrl = sUrl.Replace("https", "http");
                        Process.Start("iexplore", sUrl);
                    }
                }
                catch (Exception ex)
                {
                    // The URL, possibly already downgraded to http, is copied to the clipboard. A
                    // null sUrl reaches here through the Contains call, and SetDataObject(null)
                    // then throws, so the outer catch returns false.
                    Clipboard.SetDataObject(sUrl);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return false;
        }

        #endregion
    }
}
