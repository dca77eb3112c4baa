/*
 * Holds application-wide static settings and names, and creates per-site SQLite database files
 * under the IxreDor folder in Documents. CheckDbFile builds the file path with
 * GetTordeLioDataPath. When that file is missing, it makes the site folder, creates an empty file
 * through CreateDbFile while holding LockHistoryClass's lock, and runs the caller's SQL through
 * NewTable to define the tables. ConvertTo maps DataTable rows onto new objects of T by matching
 * column names to property names.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace IxreDor.Common
{
    public class PublicClass
    {

        /// <summary>
        /// 当前站点
        /// </summary>
        public static string currentSiteId;

        /// <summary>
        /// 系统标题
        /// </summary>
        public static string title = "猎人客户端(24063";

        /// <summary>
        /// 聊天记录
        /// </summary>
        public static string chatAndMsgDbFileName = "chatHistory";

        /// <summary>
        /// 客户资料
        /// </summary>
        public static string clientsDbFileName = "customs_db";

        /// <summary>
        /// 售后数据
        /// </summary>
        public static string customsMassDbFileName = "customsMass_db";

        /// <summary>
        /// 最大客服数量（默认-1 不限制）
        /// </summary>
        public static string maxAppCount;

        public static string bratatoDoMainUrl = "";

        public static bool CDNMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int num = 0;
                // CDNMode only mirrors cdnhttp: it is true exactly when cdnhttp is true.
                if (cdnhttp)
                {
                    num = 1;
                }
                return num == 1;
            }
        }

        public static string isReadSwtTrackPath = "";

        public static string swtHistoryDBName = "HunterHistory.db";
        public static string swtHistoryDBPw = "Hunter#";

        public static string quickpara;

        public static string isShowBratatoDiv = "";

        public static bool cdnhttp = false;

        public static bool isfirst = false;

        public static string sendTime = "";

        public static bool isSync = false;

        public static bool isSitePastDue = false;

        public static string isAdmin = "";

        public static string IsSuccessOpenFunction = "";

        /// <summary>
        /// 判断两个时间是否相等
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDateEqual(string t1, string t2)
        {
            // Only the calendar date is compared, so two times on the same day but at different
            // hours are equal. Null or unparsable input returns false instead of throwing, and
            // parsing follows the current culture.
            try
            {
                DateTime d1 = DateTime.Parse(t1);
                DateTime d2 = DateTime.Parse(t2);
                return d1.ToString("yyyy-MM-dd").Equals(d2.ToString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public static string editionid = "";

        public static string robotid = "";

        // Tables that the statistics read: the ones AsycDataBLL (msgs, chats) and ClientVisitBLL (Constant.CUSTOMSMASS) fill.
        public static string allMsgDbTableName = "msgs";
        public static string recentChatDbTableName = "chats";
        public static string customsMassDbTableName = Constant.CUSTOMSMASS;

        /// <summary>The archives database that AsycDataBLL fills, where the visitor profile is updated.</summary>
        public static string ValidDBPath => GetTordeLioDataPath(currentSiteId + "_chats", "archives.db");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTordeLioDataPath(string webSiteId, string dbFileFullName)
        {
            // The result is Documents\IxreDor\{site}\{file}. CheckDbFile appends "\" to the
            // site, which yields a doubled separator that Windows treats as one. An empty file
            // name gives the site folder.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + string.Format(@"\IxreDor\{0}\{1}", webSiteId, dbFileFullName);
        }
        /// <summary>
        /// 将dt转换为实体集合
        /// 类型是那种数据库转换过来的集合类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            // A null table gives null, while a table with no rows gives an empty list.
            if (table == null)
            {
                return null;
            }
            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }
            return ConvertTo<T>(rows);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
            IList<T> list = null;

            if (rows != null)
            {
                list = new List<T>();

                foreach (DataRow row in rows)
                {
                    T item = CreateItem<T>(row);
                    list.Add(item);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static T CreateItem<T>(DataRow row)
        {
            T obj = default(T);
            if (row != null)
            {
                // T needs a public parameterless constructor; otherwise Activator.CreateInstance
                // throws, and that exception is not caught here.
                obj = Activator.CreateInstance<T>();

                foreach (DataColumn column in row.Table.Columns)
                {
                    // GetProperty matches public properties by exact case. A column with no
                    // matching property leaves prop null, so SetValue throws and the catch skips
                    // that column. A type mismatch is skipped the same way, for example an Int64
                    // value from SQLite going into an int property, or DBNull going into a string
                    // property.
                    PropertyInfo prop = obj.GetType().GetProperty(column.ColumnName);
                    try
                    {
                        object value = row[column.ColumnName];
                        prop.SetValue(obj, value, null);
                    }
                    catch
                    {
                    }
                }
            }
            return obj;
        }
        /// <summary>
        /// 根据网站ID创建数据库文件
        /// </summary>
        /// <param name="websiteid"></param>
        /// <param name="fileName"></param>
        /// <param name="sql"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckDbFile(string websiteid, string fileName, string sql)
        {
            try
            {
                string _filePath = GetTordeLioDataPath(websiteid + @"\", fileName);
                // An existing file is left untouched, and the SQL runs only for a file created
                // here.
                if (!File.Exists(_filePath))
                {
                    string _oldFilePath = GetTordeLioDataPath(websiteid + @"\", "");
                    if (!System.IO.Directory.Exists(_oldFilePath))
                    {
                        // CreateDirectory also creates Documents\IxreDor if it is missing.
                        System.IO.Directory.CreateDirectory(_oldFilePath);
                        CreateDbFile(_filePath);
                    }
                    else
                    {
                        CreateDbFile(_filePath);
                    }
                    // If creation or the SQL fails, the catch below logs the failure and returns
                    // false, leaving any file already created in place.
                    NewTable(_filePath, sql);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The entry holds the site id, file name, SQL text and full exception, and it is
                // written only while TimestampHelper.IsLoggerActivity is true.
                ErrorLog.AddLogOneDay("validate local database file error：" + websiteid + ",file:" + fileName + "," + sql + "," + ex.ToString());
                return false;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NewTable(string dbPath, string sql)
        {
            SQLiteConnection conn = null;
            try
            {
                conn = new SQLiteConnection("Data Source=" + dbPath);
                // A newly constructed connection is closed, so this branch runs on every call.
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                    SQLiteCommand cmdCreateTable = new SQLiteCommand();
                    cmdCreateTable.Connection = conn;
                    cmdCreateTable.CommandText = sql;
                    cmdCreateTable.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace, so CheckDbFile can catch the
                // failure and report it.
                ErrorLog.AddLogOneDay("create file error：" + dbPath + "," + sql + "," + ex.ToString());
                throw;
            }
            finally
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateDbFile(string dbPath)
        {
            try
            {
                // The lock serializes file creation across threads, and finally releases it
                // whether CreateFile succeeds or fails.
                LockHistoryClass.LockFlagEnter();
                // CreateFile writes a zero-byte file, which SQLite fills in when the connection in
                // NewTable first uses it.
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message, not its type or stack
                // trace.
                throw new Exception("Failed to create database file：" + dbPath + ",error：" + ex.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
    }
}
