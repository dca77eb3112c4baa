using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Threading;

using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

using Dapper;
using System.Data.SQLite;
using Newtonsoft.Json;
using EllaTec.Codes.JsonEntity.BaiduQuality;
using EllaTec.Codes.Model.Mod;
using System.Text.RegularExpressions;


namespace EllaTec.Codes.Dal
{
    public class DaoBaiduQualityServer
    {
        public bool IsBaiduQualityActivated { get; set; }
        public DaoBaiduQualityServer()
        {
            IsBaiduQualityActivated = true;

            // Parsing runs only on a non-empty setting string. Malformed JSON throws out of the
            // constructor, because nothing here catches it.
            if (BelnoRix.IsNotEmpty(AsApplication.SystemSettingInfo.SystemParaSetting_History_Personal_Usage_Settings))
            {
                JObject obj = JObject.Parse(AsApplication.SystemSettingInfo.SystemParaSetting_History_Personal_Usage_Settings);
                if (obj != null)
                {
                    if (obj.ContainsKey("IsBaiduQualityActivated"))
                    {
                        // A stored true turns the feature off and a stored false turns it on,
                        // because the value is negated here. Any value read here returns at once,
                        // so the default below is never applied.
                        IsBaiduQualityActivated = !obj.GetValue("IsBaiduQualityActivated").ToBool();
                        return;
                    }
                }
            }

            // The feature defaults to on when the setting is empty, cannot be parsed into an
            // object, or has no IsBaiduQualityActivated key.
            IsBaiduQualityActivated = true;

        }

        /// <summary>
        /// Pulls every ssidList fragment out of the text, from the keyword up to the first closing
        /// bracket after it. The match is case-insensitive and non-greedy.
        /// </summary>
        public static List<string> GetBaiduSsidByRegex(string text)
        {
            // 解析ssidList
            MatchCollection matches = Regex.Matches(text, "ssidList.*?\\]", RegexOptions.IgnoreCase);
            // With no match the method returns null rather than an empty list, so callers must
            // check for null.
            if (matches.Count > 0)
            {
                List<string> ssidList = new List<string>();

                foreach (var match in matches)
                {
                    // Strips the fixed prefix and suffix from each match. A fragment with a
                    // different layout keeps its extra text, and a list with several entries stays
                    // as one string.
                    ssidList.Add(match.ToString().Replace("ssidList&q;:[&q;", "").Replace("&q;]", ""));
                }

                return ssidList;
            }
            else
            {
                // Logs the raw text only in debug mode, and only when the capture marker is
                // present, so unrelated text does not fill the log.
                if (SystemPara.IsDebug && text.Contains("已捕获质检参数SSID"))
                {
                    ErrorLog.AddLogOneDay("GetSsidByRegex: " + text);
                }

                return null;
            }
        }

        #region 百度质检的结构操作

        /// <summary>
        /// Creates the visitor table in the site's encrypted history database. IF NOT EXISTS makes
        /// repeated calls harmless. Returns false when the database file cannot be found or the
        /// statement throws.
        /// </summary>
        public bool CreateBaiduVisitorsTable(ModSwtPoolSyncItem swtItem)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            // A null path means no usable history file for this site and password. Every method in
            // this class stops early in that case.
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (null == dbPath)
            {
                return false;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("CREATE TABLE IF NOT EXISTS [t_baidu_visitor] (");
                        sb.Append("[Id] INTEGER PRIMARY KEY autoincrement,");
                        sb.Append("[Baidu_SSID] Nvarchar(200),");
                        sb.Append("[Baidu_AccountID] bigint default 0,");
                        sb.Append("[SWT_ID] Nvarchar(200),");
                        sb.Append("[SWT_CID] Nvarchar(200),");
                        sb.Append("[SWT_SID] Nvarchar(200),");
                        sb.Append("[SyncDataDay] datetime,");
                        sb.Append("[SyncDataVersionNum] bigint,");
                        sb.Append("[Ticks] bigint default 0,");
                        sb.Append("[Create_Time] datetime)");

                        cmd.CommandText = sb.ToString();

                        int i = cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "CreateBaiduVisitorsTable出错");
            }

            return false;
        }

        /// <summary>
        /// Creates the quality table. It has the same key columns as the visitor table, plus the
        /// score columns and spare extension columns. IF NOT EXISTS leaves an existing table and
        /// its data untouched.
        /// </summary>
        public bool CreateBaiduQualityTable(ModSwtPoolSyncItem swtItem)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return false;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb1 = new StringBuilder();
                        string tableName1 = "t_baidu_quality";
                        sb1.AppendLine("CREATE TABLE IF NOT EXISTS [" + tableName1 + "] (");
                        sb1.AppendLine("[ID] INTEGER PRIMARY KEY autoincrement,");
                        sb1.AppendLine("[SyncState] bigint default 0,");
                        sb1.AppendLine("[Baidu_SSID] Nvarchar(200),");
                        sb1.AppendLine("[Baidu_AccountID] bigint default 0,");
                        sb1.AppendLine("[SWT_ID] Nvarchar(200),");
                        sb1.AppendLine("[SWT_CID] Nvarchar(200),");
                        sb1.AppendLine("[SWT_SID] Nvarchar(200),");
                        sb1.AppendLine("[SyncDataDay] datetime,");
                        sb1.AppendLine("[SyncDataVersionNum] bigint,");
                        // Every score column defaults to 0.00, so a row inserted without a score
                        // reads as zero rather than null.
                        sb1.AppendLine("[service_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[quality_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[aver_time_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[first_time_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[max_time_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[lose_num_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[service_bad_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[service_negative_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[service_satisfied_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[reply_duplicate_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[reply_more_contact_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[reply_invalid_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[reply_satisfied_score] Decimal(8, 2) Default 0.00,");
                        sb1.AppendLine("[DataState] int default 0,");
                        sb1.AppendLine("[Remark] Nvarchar(1000),");
                        sb1.AppendLine("[ExtendField1] NVarchar(200),");
                        sb1.AppendLine("[ExtendField2] NVarchar(200),");
                        sb1.AppendLine("[ExtendField3] NVarchar(200),");
                        sb1.AppendLine("[ExtendField4] NVarchar(200),");
                        sb1.AppendLine("[ExtendField5] NVarchar(200),");
                        sb1.AppendLine("[ExtendField6] NVarchar(200),");
                        sb1.AppendLine("[ExtendField7] NVarchar(200),");
                        sb1.AppendLine("[ExtendField8] NVarchar(200),");
                        sb1.AppendLine("[ExtendField9] NVarchar(200),");
                        sb1.AppendLine("[ExtendField10] NVarchar(200),");
                        sb1.AppendLine("[Ticks] bigint default 0,");
                        sb1.AppendLine("[Create_Time] datetime,");
                        sb1.AppendLine("[Update_Time] datetime,");
                        sb1.AppendLine("[Sync_Time] datetime)");

                        cmd.CommandText = sb1.ToString();
                        int i = cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "CreateBaiduQualityTable出错");
            }

            return false;
        }

        public bool CheckBaiduVisitorsTableStructure(ModSwtPoolSyncItem swtItem)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return false;
            }


            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        string tableName = "t_baidu_quality";
                        cmd.CommandText = "PRAGMA table_info([" + tableName + "]);";

                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "百度质检表结构操作出错");
            }

            return false;
        }

        public bool CheckBaiduQualityTableStructure(ModSwtPoolSyncItem swtItem)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return false;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        string tableName = "t_baidu_quality";
                        cmd.CommandText = "PRAGMA table_info([" + tableName + "]);";

                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "百度质检表结构操作出错");
            }

            return false;
        }

        /// <summary>
        /// 检查表是否存在
        /// </summary>
        public bool CheckTableExists(ModSwtPoolSyncItem swtItem, string tableName)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return false;
            }

            string sql;
            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        int result = 0;

                        sql = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@tableName";
                        cmd.CommandText = sql;
                        cmd.Parameters.AddWithValue("@tableName", tableName);
                        result = Convert.ToInt32(cmd.ExecuteScalar());

                        // A count above zero means the table exists. Names in sqlite_master are
                        // unique per type, so the count is 0 or 1.
                        return result > 0 ? true : false;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "百度质检表结构操作出错");
            }

            return false;
        }
        #endregion

        #region 初始化百度质检的结构
        /// <summary>
        /// Ensures the visitor table exists. Returns false when the feature is switched off, so
        /// callers can skip all later steps.
        /// </summary>
        public bool InitBaiduVisitors(ModSwtPoolSyncItem swtItem)
        {
            #region 检测结构
            bool flag = IsBaiduQualityActivated;
            if (!flag)
            {
                CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "全局配置未开启!");
                return false;
            }
            // A missing table is created and the method returns at once, without running the
            // structure check.
            if (!CheckTableExists(swtItem, "t_baidu_visitor"))
            {
                if (CreateBaiduVisitorsTable(swtItem))
                {
                    return true;
                }

                return false;
            }

            // If the structure check fails, creation is attempted again. IF NOT EXISTS makes that
            // a no-op for a table that is already present.
            bool flag2 = CheckBaiduVisitorsTableStructure(swtItem);
            if (!flag2)
            {
                if (CreateBaiduVisitorsTable(swtItem))
                {
                    return true;
                }

                return false;
            }

            return true;
            #endregion
        }

        /// <summary>
        /// Ensures the quality table exists, following the same order as InitBaiduVisitors: feature
        /// flag, then existence, then structure.
        /// </summary>
        public bool InitBaiduQuality(ModSwtPoolSyncItem swtItem)
        {
            #region 检测结构
            bool flag = IsBaiduQualityActivated;
            if (!flag)
            {
                CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "全局配置未开启!");
                return false;
            }

            if (!CheckTableExists(swtItem, "t_baidu_quality"))
            {
                if (CreateBaiduQualityTable(swtItem))
                {
                    return true;
                }

                return false;
            }

            bool flag2 = CheckBaiduVisitorsTableStructure(swtItem);
            if (!flag2)
            {
                if (CreateBaiduQualityTable(swtItem))
                {
                    return true;
                }

                return false;
            }

            return true;
            #endregion
        }
        #endregion

        #region 按月删除百度质检数据
        /// <summary>
        /// 按月删除百度质检数据
        /// </summary>
        public static bool DeleteBaiduQualityByMonth(ModSwtPoolSyncItem swtItem, DateTime month)
        {
            string dbPath;

            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return false;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        int result = 0;

                        // The range covers the whole calendar month of the given date. Any day in
                        // a month maps to the first of that month up to, but not including, the
                        // first of the next month. December rolls over into January of the next
                        // year through AddMonths.
                        DateTime startTime = new DateTime(month.Year, month.Month, 1);
                        DateTime endTime = startTime.AddMonths(1);

                        string sql = "DELETE FROM t_baidu_quality WHERE Ticks >= " + startTime.ToString("yyyy-MM-dd HH:mm:ss") + " AND Ticks < " + endTime.ToString("yyyy-MM-dd HH:mm:ss") + ";";
                        cmd.CommandText = sql;
                        result = cmd.ExecuteNonQuery();

                        // Zero deleted rows returns false, the same as an error. An already empty
                        // month cannot be told apart from a failure.
                        return result > 0 ? true : false;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "百度质检表结构操作出错");
            }

            return false;
        }
        #endregion

        #region 添加百度质检数据

        /// <summary>
        /// 添加百度质检数据
        /// </summary>
        public static int AddBaiduQuality(ModSwtPoolSyncItem swtItem, BaiduQualityDetailData[] list)
        {
            int res;
            string dbPath;

            res = 0;
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (null == dbPath)
            {
                return -1;
            }

            try
            {
                try
                {
                    // Holds the process-wide lock for the whole insert, so two batches never write
                    // to the history database through this path at the same time.
                    LockBaiduQualityClass.LockFlagEnter();

                    using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                    {
                        conn.Open();

                        // One transaction around all inserts turns many small disk writes into a
                        // single commit. A failed row does not roll back the rows before it.
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                foreach (BaiduQualityDetailData model in list)
                                {
                                    // A fresh command and parameter set is built for each record,
                                    // so no value carries over from the previous record.
                                    using (SQLiteCommand cmd1 = new SQLiteCommand(conn))
                                    {
                                        StringBuilder sb1 = new StringBuilder();

                                        sb1.Append("INSERT INTO [t_baidu_quality](");
                                        sb1.Append("[ID],");
                                        sb1.Append("[SyncState],");
                                        sb1.Append("[SyncDataDay],");
                                        sb1.Append("[SyncDataVersionNum],");
                                        sb1.Append("[Baidu_SSID],");
                                        sb1.Append("[Baidu_AccountID],");
                                        sb1.Append("[SWT_ID],");
                                        sb1.Append("[SWT_CID],");
                                        sb1.Append("[SWT_SID],");
                                        sb1.Append("[service_score],");
                                        sb1.Append("[quality_score],");
                                        sb1.Append("[aver_time_score],");
                                        sb1.Append("[first_time_score],");
                                        sb1.Append("[max_time_score],");
                                        sb1.Append("[lose_num_score],");
                                        sb1.Append("[service_bad_score],");
                                        sb1.Append("[service_negative_score],");
                                        sb1.Append("[service_satisfied_score],");
                                        sb1.Append("[reply_duplicate_score],");
                                        sb1.Append("[reply_more_contact_score],");
                                        sb1.Append("[reply_invalid_score],");
                                        sb1.Append("[reply_satisfied_score],");
                                        sb1.Append("[DataState],");
                                        sb1.Append("[Remark],");
                                        sb1.Append("[ExtendField1],");
                                        sb1.Append("[ExtendField2],");
                                        sb1.Append("[ExtendField3],");
                                        sb1.Append("[ExtendField4],");
                                        sb1.Append("[ExtendField5],");
                                        sb1.Append("[ExtendField6],");
                                        sb1.Append("[ExtendField7],");
                                        sb1.Append("[ExtendField8],");
                                        sb1.Append("[ExtendField9],");
                                        sb1.Append("[ExtendField10],");
                                        sb1.Append("[Ticks],");
                                        sb1.Append("[Create_Time],");
                                        sb1.Append("[Update_Time],");
                                        sb1.Append("[Sync_Time]");
                                        sb1.Append(")");
                                        sb1.Append(" VALUES (");
                                        sb1.Append("@ID,");
                                        sb1.Append("@SyncState,");
                                        sb1.Append("@SyncDataDay,");
                                        sb1.Append("@SyncDataVersionNum,");
                                        sb1.Append("@Baidu_SSID,");
                                        sb1.Append("@Baidu_AccountID,");
                                        sb1.Append("@SWT_ID,");
                                        sb1.Append("@SWT_CID,");
                                        sb1.Append("@SWT_SID,");
                                        sb1.Append("@service_score,");
                                        sb1.Append("@quality_score,");
                                        sb1.Append("@aver_time_score,");
                                        sb1.Append("@first_time_score,");
                                        sb1.Append("@max_time_score,");
                                        sb1.Append("@lose_num_score,");
                                        sb1.Append("@service_bad_score,");
                                        sb1.Append("@service_negative_score,");
                                        sb1.Append("@service_satisfied_score,");
                                        sb1.Append("@reply_duplicate_score,");
                                        sb1.Append("@reply_more_contact_score,");
                                        sb1.Append("@reply_invalid_score,");
                                        sb1.Append("@reply_satisfied_score,");
                                        sb1.Append("@DataState,");
                                        sb1.Append("@Remark,");
                                        sb1.Append("@ExtendField1,");
                                        sb1.Append("@ExtendField2,");
                                        sb1.Append("@ExtendField3,");
                                        sb1.Append("@ExtendField4,");
                                        sb1.Append("@ExtendField5,");
                                        sb1.Append("@ExtendField6,");
                                        sb1.Append("@ExtendField7,");
                                        sb1.Append("@ExtendField8,");
                                        sb1.Append("@ExtendField9,");
                                        sb1.Append("@ExtendField10,");
                                        sb1.Append("@Ticks,");
                                        sb1.Append("@Create_Time,");
                                        sb1.Append("@Update_Time,");
                                        sb1.Append("@Sync_Time");
                                        sb1.Append(")");
                                        cmd1.CommandText = sb1.ToString();

                                        SQLiteParameter[] parameters = new SQLiteParameter[]
                                        {
                                            new SQLiteParameter("@ID", DbType.Int64),
                                            new SQLiteParameter("@SyncState", DbType.Int64),
                                            new SQLiteParameter("@SyncDataDay", DbType.DateTime),
                                            new SQLiteParameter("@SyncDataVersionNum", DbType.String),
                                            new SQLiteParameter("@Baidu_SSID", DbType.String),
                                            new SQLiteParameter("@Baidu_AccountID", DbType.String),
                                            new SQLiteParameter("@SWT_ID", DbType.String),
                                            new SQLiteParameter("@SWT_CID", DbType.String),
                                            new SQLiteParameter("@SWT_SID", DbType.String),

                                            new SQLiteParameter("@service_score", DbType.Decimal),
                                            new SQLiteParameter("@quality_score", DbType.Decimal),
                                            new SQLiteParameter("@aver_time_score", DbType.Decimal),
                                            new SQLiteParameter("@first_time_score", DbType.Decimal),
                                            new SQLiteParameter("@max_time_score", DbType.Decimal),
                                            new SQLiteParameter("@lose_num_score", DbType.Decimal),
                                            new SQLiteParameter("@service_bad_score", DbType.Decimal),
                                            new SQLiteParameter("@service_negative_score", DbType.Decimal),
                                            new SQLiteParameter("@service_satisfied_score", DbType.Decimal),
                                            new SQLiteParameter("@reply_duplicate_score", DbType.Decimal),
                                            new SQLiteParameter("@reply_more_contact_score", DbType.Decimal),
                                            new SQLiteParameter("@reply_invalid_score", DbType.Decimal),
                                            new SQLiteParameter("@reply_satisfied_score", DbType.Decimal),

                                            new SQLiteParameter("@DataState", DbType.Int32),
                                            new SQLiteParameter("@Remark", DbType.String),
                                            new SQLiteParameter("@ExtendField1", DbType.String),
                                            new SQLiteParameter("@ExtendField2", DbType.String),
                                            new SQLiteParameter("@ExtendField3", DbType.String),
                                            new SQLiteParameter("@ExtendField4", DbType.String),
                                            new SQLiteParameter("@ExtendField5", DbType.String),
                                            new SQLiteParameter("@ExtendField6", DbType.String),
                                            new SQLiteParameter("@ExtendField7", DbType.String),
                                            new SQLiteParameter("@ExtendField8", DbType.String),
                                            new SQLiteParameter("@ExtendField9", DbType.String),
                                            new SQLiteParameter("@ExtendField10", DbType.String),

                                            new SQLiteParameter("@Ticks", DbType.Int64),

                                            new SQLiteParameter("@Create_Time", DbType.DateTime),
                                            new SQLiteParameter("@Update_Time", DbType.DateTime),
                                            new SQLiteParameter("@Sync_Time", DbType.DateTime)
                                        };

                                        {
                                            // Parameters are added in the same order as the
                                            // placeholders. Because they are named, the values are
                                            // bound by name, not by position.
                                            cmd1.Parameters.Add(parameters[0]);
                                            cmd1.Parameters.Add(parameters[1]);
                                            cmd1.Parameters.Add(parameters[2]);
                                            cmd1.Parameters.Add(parameters[3]);
                                            cmd1.Parameters.Add(parameters[4]);
                                            cmd1.Parameters.Add(parameters[5]);
                                            cmd1.Parameters.Add(parameters[6]);
                                            cmd1.Parameters.Add(parameters[7]);
                                            cmd1.Parameters.Add(parameters[8]);

                                            cmd1.Parameters.Add(parameters[9]);
                                            cmd1.Parameters.Add(parameters[10]);
                                            cmd1.Parameters.Add(parameters[11]);
                                            cmd1.Parameters.Add(parameters[12]);
                                            cmd1.Parameters.Add(parameters[13]);
                                            cmd1.Parameters.Add(parameters[14]);
                                            cmd1.Parameters.Add(parameters[15]);
                                            cmd1.Parameters.Add(parameters[16]);
                                            cmd1.Parameters.Add(parameters[17]);
                                            cmd1.Parameters.Add(parameters[18]);
                                            cmd1.Parameters.Add(parameters[19]);
                                            cmd1.Parameters.Add(parameters[20]);
                                            cmd1.Parameters.Add(parameters[21]);

                                            cmd1.Parameters.Add(parameters[22]);
                                            cmd1.Parameters.Add(parameters[23]);
                                            cmd1.Parameters.Add(parameters[24]);
                                            cmd1.Parameters.Add(parameters[25]);
                                            cmd1.Parameters.Add(parameters[26]);
                                            cmd1.Parameters.Add(parameters[27]);
                                            cmd1.Parameters.Add(parameters[28]);
                                            cmd1.Parameters.Add(parameters[29]);
                                            cmd1.Parameters.Add(parameters[30]);
                                            cmd1.Parameters.Add(parameters[31]);
                                            cmd1.Parameters.Add(parameters[32]);
                                            cmd1.Parameters.Add(parameters[33]);

                                            cmd1.Parameters.Add(parameters[34]);

                                            cmd1.Parameters.Add(parameters[35]);
                                            cmd1.Parameters.Add(parameters[36]);
                                            cmd1.Parameters.Add(parameters[37]);
                                        }

                                        // ID is written explicitly instead of relying on
                                        // autoincrement. A record whose ID already exists breaks
                                        // the primary key; only that row fails, and it is logged
                                        // below.
                                        parameters[0].Value = model.ID;
                                        // SyncState is always stored as 0 for new rows, whatever
                                        // the record carries.
                                        parameters[1].Value = 0;
                                        parameters[2].Value = model.SyncDataDay;
                                        parameters[3].Value = model.SyncDataVersionNum;
                                        parameters[4].Value = model.Baidu_SSID;
                                        parameters[5].Value = model.Baidu_AccountID;
                                        parameters[6].Value = model.SWT_ID;
                                        parameters[7].Value = model.SWT_CID;
                                        parameters[8].Value = model.SWT_SID;

                                        parameters[9].Value = model.service_score;
                                        parameters[10].Value = model.quality_score;
                                        parameters[11].Value = model.aver_time_score;
                                        parameters[12].Value = model.first_time_score;
                                        parameters[13].Value = model.max_time_score;
                                        parameters[14].Value = model.lose_num_score;
                                        parameters[15].Value = model.service_bad_score;
                                        parameters[16].Value = model.service_negative_score;
                                        parameters[17].Value = model.service_satisfied_score;
                                        parameters[18].Value = model.reply_duplicate_score;
                                        parameters[19].Value = model.reply_more_contact_score;
                                        parameters[20].Value = model.reply_invalid_score;
                                        parameters[21].Value = model.reply_satisfied_score;

                                        parameters[22].Value = model.DataState;
                                        parameters[23].Value = model.Remark;
                                        parameters[24].Value = model.ExtendField1;
                                        parameters[25].Value = model.ExtendField2;
                                        parameters[26].Value = model.ExtendField3;
                                        parameters[27].Value = model.ExtendField4;
                                        parameters[28].Value = model.ExtendField5;
                                        parameters[29].Value = model.ExtendField6;
                                        parameters[30].Value = model.ExtendField7;
                                        parameters[31].Value = model.ExtendField8;
                                        parameters[32].Value = model.ExtendField9;
                                        parameters[33].Value = model.ExtendField10;

                                        parameters[34].Value = model.Ticks;
                                        parameters[35].Value = model.Create_Time;
                                        parameters[36].Value = model.Update_Time;
                                        // Sync_Time records the local time of this write, not a
                                        // value from the record.
                                        parameters[37].Value = DateTime.Now;

                                        // Errors on one row are logged and skipped, so the rest of
                                        // the batch still goes in. res counts only the rows that
                                        // succeeded.
                                        try
                                        {
                                            res += cmd1.ExecuteNonQuery();
                                        }
                                        catch(Exception err)
                                        {
                                            ErrorLog.AddErrorLog(err, "写入质检数据失败");
                                        }
                                    }
                                }
                            }

                            // The commit runs even when some rows failed, keeping every row that
                            // was inserted successfully.
                            tran.Commit();
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "AddBaiduQuality写入质检数据时出错");
                }
            }
            finally
            {
                // The lock is released in finally, so an exception cannot leave it held and block
                // later batches.
                LockBaiduQualityClass.LockFlagExit();
            }
            return res;
        }
        #endregion

        #region 合并数据
        /// <summary>
        /// 合并数据
        /// </summary>
        public static int MergeVisitorToQuality(ModSwtPoolSyncItem swtItem)
        {
            int res;

            string dbPath;
            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            res = 0;
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (null == dbPath)
            {
                return res;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb1 = new StringBuilder();

                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine("");

                        cmd.CommandText = sb1.ToString();
                        // ExecuteNonQuery reports the number of rows changed by the statement, and
                        // that count is what gets logged and returned.
                        res = cmd.ExecuteNonQuery();

                        CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "MergeVisitorToQuality合并数据:" + res.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "百度质检数据处理出错");
                res = 0;
            }

            return res;
        }

        /// <summary>
        /// Writes ready quality data back to the visitor records. Returns the affected-row count,
        /// or 0 on a missing database or on error.
        /// </summary>
        public static int QualityReadyFeedbackToVisitors(ModSwtPoolSyncItem swtItem)
        {
            int res;

            string dbPath;
            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "查询用户sqlDb文件失败，登录信息查找失败！");
            res = 0;
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return res;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb1 = new StringBuilder();

                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine("");
                        sb1.AppendLine(")");

                        cmd.CommandText = sb1.ToString();
                        res = cmd.ExecuteNonQuery();

                        CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "QualityReadyToVisitors合并数据:" + res.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "QualityReadyToVisitors出错");
                res = 0;
            }

            return res;
        }
        #endregion

        #region 获取指定月份数据中最大的Ticks
        /// <summary>
        /// 获取指定月份数据中最大的Ticks
        /// </summary>
        public static long GetLastTicksByMonth(ModSwtPoolSyncItem swtItem, DateTime month)
        {
            long res;

            string dbPath;
            res = 0;
            CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, string.Format("GetMaxTickByVisitors: {0}", month));
            dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (dbPath == null)
            {
                return res;
            }

            try
            {
                using (var conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Uses the same month boundaries as the delete: from the first day of the
                        // month up to the first day of the next month, exclusive.
                        DateTime startTime = new DateTime(month.Year, month.Month, 1);
                        DateTime endTime = startTime.AddMonths(1);

                        string sql1 = "SELECT MAX([Ticks]) FROM t_baidu_quality WHERE Ticks >= " + startTime.ToString("yyyy-MM-dd HH:mm:ss") + " AND Ticks < " + endTime.ToString("yyyy-MM-dd HH:mm:ss") + ";";

                        cmd.CommandText = sql1;

                        object objRes1 = cmd.ExecuteScalar();
                        // MAX over no rows yields DBNull rather than a number. Checking for Int64
                        // turns that case into 0 instead of letting a conversion throw.
                        if (objRes1.GetType().Name == "Int64")
                        {
                            res = Convert.ToInt64(objRes1);
                        }
                        else
                        {
                            res = 0;
                        }

                        CustomLog.AddDevLog(CustomLog.LogChannel.百度质检, "GetMaxTickByVisitors:" + res.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "百度质检数据处理出错");

                res = 0;
            }

            return res;
        }
        #endregion

        /// <summary>
        /// A single static lock object shared by every caller in the process. It serialises writes
        /// to the quality data.
        /// </summary>
        public class LockBaiduQualityClass
        {
            private static object lockFlag = new object();

            public static void LockFlagEnter()
            {
                // Monitor.Enter blocks until the lock is free. Every Enter must be matched by
                // LockFlagExit on the same thread.
                Monitor.Enter(lockFlag);
            }

            public static void LockFlagExit()
            {
                // Monitor.Exit throws if the calling thread does not hold the lock.
                Monitor.Exit(lockFlag);
            }

            public static bool LockFlagTryEnter()
            {
                // A timeout of -1 waits indefinitely, so this only returns once the lock has been
                // free at least once. The lock is released immediately, so this works as a wait
                // for writers to finish, not as a way to hold the lock.
                bool entered = Monitor.TryEnter(lockFlag, -1);
                if (entered)
                {
                    Monitor.Exit(lockFlag);
                }

                return entered;
            }
        }

    }
}
