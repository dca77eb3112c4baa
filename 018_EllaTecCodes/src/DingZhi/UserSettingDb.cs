/*
 * Keeps a local SQLite file, UserSetting.db, that holds a history of account settings as rows in
 * the table ZoosLR整理軟體_dingzhi2026. Each database method resolves the file path through
 * GetCustomEllaTecDataPath, which creates folders as needed, and opens its own short-lived
 * connection. SaveAccountSetting is the entry point for writes: it reads the stored version,
 * compares it with the incoming one, and calls Insert_dingzhi2026_Setting, which creates the table
 * on first use. GetLow_dingzhiDingJiLimitTimeJson reads back the JSON of the newest row. Errors
 * are passed to ErrorLog and are not rethrown, so the methods fall back to an empty string, false
 * or no write.
 */
using System; // Exception
using System.Data; // DbType
using System.Data.SQLite; // SQLiteConnection, SQLiteCommand, SQLiteParameter
using System.IO; // Directory
using System.Text; // StringBuilder

using EllaTec.Codes; // BelnoRix
using EllaTec.Codes.Common; // ErrorLog
using EllaTec.Codes.DingZhi; // BRIBETIX_AccountSetting
using EllaTec.Codes.Pool; // AsApplication, SystemPara

namespace EllaTec.Codes.DingZhi
{
    internal class UserSettingDb
    {
        /// <summary>
        /// 取得 UserSetting.db 檔案路徑。
        /// 系統設定中的 GlobalParaSetting_CustomEllaTecDataPath 有值時使用該資料夾，
        /// 否則使用 我的文件\FB\ZoosLR用戶設定。
        /// </summary>
        private static string GetCustomEllaTecDataPath()
        {
            // If anything below throws, the caller gets whatever dataPath held at that moment: an
            // empty string if reading the settings failed, or a folder path without the file name
            // if a CreateDirectory call failed.
            string dataPath = "";

            try
            {
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                {
                    // Personal is the user's Documents folder. The trailing backslash matters
                    // because the subfolder name is appended directly further down.
                    dataPath =
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                        + @"\FB\ZoosLR用戶設定\";
                }
                else
                {
                    // The custom value is used unchanged, so a value such as D:\Data\ yields
                    // D:\Data\ZoosLR整理軟體\UserSetting.db.
                    dataPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }

                if (!Directory.Exists(dataPath))
                {
                    // CreateDirectory also creates any missing parent folders, such as FB under
                    // Documents.
                    Directory.CreateDirectory(dataPath);
                }

                string subFolder = "ZoosLR整理軟體";

                // In debug runs each AccountSiteID gets its own folder and therefore its own
                // database file; otherwise every account shares one file.
                if (SystemPara.IsDebug)
                {
                    subFolder = AsApplication.UserInfo.AccountSiteID;
                }

                dataPath = dataPath + subFolder + @"\";

                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }

                dataPath = dataPath + "UserSetting.db";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "取得取得 UserSetting.db 檔案所在資料夾發生錯誤");
            }

            return dataPath;
        }


        /// <summary>
        /// 檢查 UserSetting.db 中是否已有指定的資料表。
        /// </summary>
        private static bool IsTableExist(string tableName)
        {
            bool isExist = false;
            string dbFilePath = GetCustomEllaTecDataPath();

            if (dbFilePath == null)
            {
                return isExist;
            }

            try
            {
                // Version=3 selects the SQLite 3 format. Opening a connection to a path with no
                // file creates an empty database there, so this check can leave a new empty file
                // behind.
                string connectionString =
                    string.Format(@"Data Source={0};Version=3;",
                        dbFilePath);

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        int count = 0;

                        // sqlite_master lists the schema objects. The bound parameter makes the
                        // query match the given table name exactly.
                        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";

                        SQLiteParameter nameParameter =
                            new SQLiteParameter("@name", DbType.String);
                        command.Parameters.Add(nameParameter);
                        // Setting the value after Add is fine, because the value is read only when
                        // the command executes.
                        nameParameter.Value = tableName;

                        // COUNT(*) comes back as a 64-bit integer and is converted here. It is 1
                        // when the table exists and 0 when it does not.
                        count = Convert.ToInt32(command.ExecuteScalar());
                        isExist = count != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "測試連線用戶設定資料庫有誤");
                // A failed check counts as "table absent", which makes Insert_dingzhi2026_Setting
                // attempt CREATE TABLE.
                isExist = false;
            }

            return isExist;
        }


        /// <summary>
        /// 在 UserSetting.db 中建立 ZoosLR整理軟體_dingzhi2026 資料表。
        /// </summary>
        private static bool CreateTable()
        {
            bool isCreated = false;
            string dbFilePath = GetCustomEllaTecDataPath();

            if (dbFilePath == null)
            {
                return isCreated;
            }

            try
            {
                string connectionString =
                    string.Format(@"Data Source={0};Version=3;",
                        dbFilePath);

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        StringBuilder sql = new StringBuilder();
                        // There is no IF NOT EXISTS, so running this against an existing table
                        // throws. The error is logged and the method returns false.
                        sql.AppendLine("CREATE TABLE ZoosLR整理軟體_dingzhi2026");
                        sql.AppendLine("(");
                        // With AUTOINCREMENT, ids are never reused, even after rows are deleted.
                        sql.AppendLine("    id INTEGER PRIMARY KEY AUTOINCREMENT,");
                        sql.AppendLine("    timeslog DATETIME,");
                        sql.AppendLine("    dingzhicode TEXT,");
                        // As Insert_dingzhi2026_Setting fills it, dingzhiauth holds the setting's
                        // version string and version holds the whole setting as JSON.
                        sql.AppendLine("    dingzhiauth TEXT,");
                        sql.AppendLine("    version TEXT");
                        sql.AppendLine(")");

                        command.CommandText = sql.ToString();
                        command.ExecuteNonQuery();

                        isCreated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "檢查 ZoosLR整理軟體_dingzhi2026 授權資料有誤");
                isCreated = false;
            }

            return isCreated;
        }


        /// <summary>
        /// 取得目前記錄在 ZoosLR整理軟體_dingzhi2026 中的版本號。
        /// </summary>
        private static string Get_dingzhiauth()
        {
            string storedValue = "";

            try
            {
                // The path is resolved inside the try, so a failure there is logged and an empty
                // string is returned.
                string dbFilePath = GetCustomEllaTecDataPath();
                string connectionString =
                    string.Format(@"Data Source={0};Version=3;",
                        dbFilePath);

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        StringBuilder sql = new StringBuilder();
                        sql.AppendLine("SELECT");
                        sql.AppendLine("    dingzhiauth");
                        sql.AppendLine("FROM");
                        sql.AppendLine("    ZoosLR整理軟體_dingzhi2026");
                        sql.AppendLine("WHERE");
                        // This literal must match the fixed dingzhicode value that
                        // Insert_dingzhi2026_Setting writes, or no row is found.
                        sql.AppendLine("    dingzhicode = 'ZoosLR整理軟體'");
                        sql.AppendLine("LIMIT 1");

                        command.CommandText = sql.ToString();
                        object result = command.ExecuteScalar();

                        // ExecuteScalar returns null when no row matches. A missing table throws
                        // instead, which the catch turns into "". SaveAccountSetting treats either
                        // result as "no record yet".
                        if (result != null)
                        {
                            storedValue = result.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "取得ZoosLR整理軟體_dingzhi2026最新一筆version有誤");
            }

            return storedValue;
        }


        /// <summary>
        /// 新增整理軟體本機帳號設定，資料表不存在時先建立。
        /// </summary>
        private static void Insert_dingzhi2026_Setting(object accountSetting)
        {
            try
            {
                bool canInsert = false;
                // The table is created lazily on the first save, so reads made before any save go
                // through their catch blocks.
                if (!IsTableExist("ZoosLR整理軟體_dingzhi2026"))
                {
                    // If creation fails, canInsert stays false and nothing is written.
                    canInsert = CreateTable();
                }
                else
                {
                    canInsert = true;
                }

                if (canInsert)
                {
                    string dbFilePath = GetCustomEllaTecDataPath();
                    string connectionString =
                        string.Format(@"Data Source={0};Version=3;",
                            dbFilePath);

                    using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                    {
                        connection.Open();

                        using (SQLiteCommand command = new SQLiteCommand(connection))
                        {
                            StringBuilder sql = new StringBuilder();
                            sql.Append("INSERT INTO ZoosLR整理軟體_dingzhi2026 (");
                            sql.Append("timeslog, dingzhicode, ");
                            sql.Append("dingzhiauth, ");
                            sql.Append("version");
                            sql.Append(")");
                            sql.Append(" VALUES (");
                            // dingzhicode is a fixed literal rather than a parameter. Both read
                            // queries filter on this same value.
                            sql.Append("@timeslog, 'ZoosLR整理軟體', ");
                            sql.Append("@dingzhiauth, ");
                            sql.Append("@version");
                            sql.Append(")");

                            command.CommandText = sql.ToString();

                            SQLiteParameter timeslogParameter =
                                new SQLiteParameter("@timeslog", DbType.DateTime);
                            SQLiteParameter dingzhiauthParameter =
                                new SQLiteParameter("@dingzhiauth", DbType.String);
                            SQLiteParameter versionParameter =
                                new SQLiteParameter("@version", DbType.String);

                            command.Parameters.Add(timeslogParameter);
                            command.Parameters.Add(dingzhiauthParameter);
                            command.Parameters.Add(versionParameter);

                            // The timestamp is local time. GetLow_dingzhiDingJiLimitTimeJson sorts
                            // on it to pick the newest row.
                            timeslogParameter.Value = DateTime.Now;
                            // This cast throws if accountSetting is not a BRIBETIX_AccountSetting.
                            // The outer catch logs that case.
                            dingzhiauthParameter.Value = ((BRIBETIX_AccountSetting)accountSetting).version;
                            // The full object is stored as compact JSON. This is the value that
                            // GetLow_dingzhiDingJiLimitTimeJson later returns.
                            versionParameter.Value = Newtonsoft.Json.JsonConvert.SerializeObject(accountSetting, Newtonsoft.Json.Formatting.None);

                            // The inner try gives insert failures their own log message, separate
                            // from connection or table failures.
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, "新增或更新整理軟體本機帳號設定有誤");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "建立資料庫連線，新增或更新整理軟體本機帳號設定有誤");
            }
        }


        /// <summary>
        /// 取得 ZoosLR整理軟體_dingzhi2026 最新一筆 version JSON。
        /// </summary>
        public static string GetLow_dingzhiDingJiLimitTimeJson()
        {
            // Returns "" when the file, table or a matching row is missing.
            string versionJson = "";

            try
            {
                string dbFilePath = GetCustomEllaTecDataPath();
                string connectionString =
                    string.Format(@"Data Source={0};Version=3;",
                        dbFilePath);

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        StringBuilder sql = new StringBuilder();
                        sql.AppendLine("SELECT");
                        sql.AppendLine("    version");
                        sql.AppendLine("FROM");
                        sql.AppendLine("    ZoosLR整理軟體_dingzhi2026");
                        sql.AppendLine("WHERE");
                        sql.AppendLine("    dingzhicode = 'ZoosLR整理軟體'");
                        sql.AppendLine("ORDER BY");
                        // The newest timestamp wins. rowid, which is the same as id here, breaks
                        // ties between rows saved with the same timestamp by preferring the later
                        // insert.
                        sql.AppendLine("    timeslog DESC,");
                        sql.AppendLine("    rowid DESC");
                        sql.AppendLine("LIMIT 1");

                        command.CommandText = sql.ToString();
                        object result = command.ExecuteScalar();

                        if (result != null)
                        {
                            versionJson = result.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "取得ZoosLR整理軟體_dingzhi2026最新一筆version有誤");
            }

            return versionJson;
        }


        /// <summary>
        /// 登入後記錄帳號設定到用戶端：
        /// 用戶端尚無紀錄時直接寫入，已有紀錄時只在版本號較新時寫入。
        /// </summary>
        public static void SaveAccountSetting(object accountSetting)
        {
            try
            {
                // Reads the dingzhiauth column, which holds the version string of a stored row.
                string storedVersion = Get_dingzhiauth();

                // An identical version means there is nothing to save. For example, stored "5" and
                // incoming "5" return at once.
                if (storedVersion == ((BRIBETIX_AccountSetting)accountSetting).version)
                {
                    return;
                }

                // No stored version but a non-empty incoming one: this is the first save, so it is
                // written without any number check.
                if (!BelnoRix.IsNotEmpty(storedVersion)
                    && BelnoRix.IsNotEmpty(((BRIBETIX_AccountSetting)accountSetting).version))
                {
                    Insert_dingzhi2026_Setting(accountSetting);
                }
                else if (BelnoRix.IsNotEmpty(storedVersion)
                    && BelnoRix.IsNotEmpty(((BRIBETIX_AccountSetting)accountSetting).version))
                {
                    long oldVersion = 0L;
                    long newVersion = 0L;

                    // Both versions must parse as long, otherwise nothing is written. Comparing
                    // numerically means stored "20" and incoming "3" skip the write, even though
                    // "3" sorts after "20" as a string.
                    if (long.TryParse(Get_dingzhiauth(), out oldVersion)
                        && long.TryParse(((BRIBETIX_AccountSetting)accountSetting).version, out newVersion))
                    {
                        // Only a strictly larger number is written; for example, stored 20 and
                        // incoming 21 inserts a new row. Older rows are kept, so the table grows
                        // into a history.
                        if (newVersion > oldVersion)
                        {
                            Insert_dingzhi2026_Setting(accountSetting);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, including a failed cast of accountSetting to
                // BRIBETIX_AccountSetting, is logged and swallowed, so a failed save never
                // reaches the caller.
                ErrorLog.AddErrorLog(ex, "取得登入帳號紀錄有誤");
            }
        }
    }
}
