/*
 * Builds the per-site path of the customization SQLite database file, creating its folders on the
 * way, and checks whether a named table exists in that file. GetDbPath takes the root from the
 * system settings' custom data path when that path is non-empty, and otherwise from the user's
 * Documents folder plus ELLATEC. It then adds the site folder, a CustomizationSettings subfolder
 * and the file name. CheckTableExists resolves the path through GetDbPath and queries
 * sqlite_master in that file. Both methods log errors and return a value instead of throwing.
 */
using System;
using System.Data.SQLite;
using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.CustomizationSettingsDB
{
    /// <summary>
    /// 客户定制配置数据库配置管理
    /// </summary>
    public class DBConfig
    {
        /// <summary>
        /// The parts of the connection string around the database path (OperationRecordDao joins them without
        /// separators); the same data source and password as SettingInfoDao opens.
        /// </summary>
        public const string Datasource = "Data Source=";

        public const string Password = ";Password=YOUR_DB_PASSWORD";

        /// <summary>
        /// 获取数据库文件路径
        /// </summary>
        /// <param name="siteId">站点ID，用于区分不同机器人站点的数据目录</param>
        /// <returns>数据库文件完整路径</returns>
        public static string GetDbPath(string siteId)
        {
            // Starts empty, so a failure before the first assignment returns an empty string,
            // while a later failure returns the partly built folder path without the file name.
            string dbPath = "";
            try
            {
                // 优先使用自定义路径
                bool useCustomPath = !string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath);
                if (useCustomPath)
                {
                    // 自定义路径模式
                    dbPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }
                else
                {
                    // 系统路径模式：存储在文档/ELLATEC 目录下
                    dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\ELLATEC\";
                }
                // 确保根目录存在
                if (!Directory.Exists(dbPath))
                {
                    Directory.CreateDirectory(dbPath);
                }
                // 按 siteId 区分不同机器人的目录
                dbPath += siteId + @"\CustomizationSettings";
                if (!Directory.Exists(dbPath))
                {
                    Directory.CreateDirectory(dbPath);
                }
                dbPath += @"\DingZhi_CustomizationSettings.db";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetDbPath错误");
            }
            return dbPath;
        }

        /// <summary>
        /// 检查指定表是否存在
        /// </summary>
        /// <param name="siteId">站点ID</param>
        /// <param name="tableName">表名</param>
        /// <returns>表是否存在</returns>
        public static bool CheckTableExists(string siteId, string tableName)
        {
            string dbPath = GetDbPath(siteId);
            bool exists = false;

            if (dbPath == null)
            {
                return false;
            }

            try
            {
                // Opening a missing file creates an empty database, so the check then finds no
                // table.
                using (SQLiteConnection connection = new SQLiteConnection(string.Format(@"Data Source={0}", dbPath)))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        // The name match uses SQLite's default case-sensitive comparison, so the
                        // table name must match in case.
                        command.CommandText = @"SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@tableName";
                        command.Parameters.AddWithValue("@tableName", tableName);
                        int count = Convert.ToInt32(command.ExecuteScalar());
                        exists = count != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CheckTableExists错误: siteId=" + siteId + ", tableName=" + tableName);
                exists = false;
            }
            return exists;
        }
    }
}
