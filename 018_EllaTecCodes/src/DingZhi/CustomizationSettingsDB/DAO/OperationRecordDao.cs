/*
 * Records operator actions for a site by writing rows into that site's SQLite database, creating
 * the OperationRecord table on first use. Insert asks DBConfig whether the table exists and only
 * falls back to CreateTable_OperationRecord when it does not. Each call opens its own connection
 * from DBConfig's data source, site path and password, so the methods share no state. Exceptions
 * are logged through ErrorLog rather than thrown, and the caller sees them only as false or -1.
 */
using System;
using System.Text;
using Dapper;
using System.Data;
using System.Data.SQLite;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.CustomizationSettingsDB.Models;

namespace EllaTec.Codes.DingZhi.CustomizationSettingsDB.DAO
{
    /// <summary>
    /// Stateless holder of static helpers; every call opens and disposes its own connection.
    /// </summary>
    public class OperationRecordDao
    {
        /// <summary>
        /// 创建操作记录表
        /// </summary>
        /// <returns></returns>
        public static bool CreateTable_OperationRecord(string siteId)
        {
            string path = DBConfig.GetDbPath(siteId);
            // A null path means no database for the site, so it returns false before any
            // connection is attempted.
            if (null == path) return false;
            bool state = false;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection($"{DBConfig.Datasource}{path}{DBConfig.Password}"))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb = new StringBuilder();
                        // The statement has no IF NOT EXISTS, so running it when the table already
                        // exists throws, is logged and returns false; callers must check first, as
                        // Insert does.
                        sb.AppendLine("CREATE TABLE OperationRecord (");
                        sb.AppendLine("Id INTEGER PRIMARY KEY AUTOINCREMENT,");
                        sb.AppendLine("SiteId TEXT NOT NULL DEFAULT '',");
                        sb.AppendLine("OperationTime DATETIME NOT NULL DEFAULT '',");
                        sb.AppendLine("OperatorName TEXT NOT NULL DEFAULT '',");
                        sb.AppendLine("RecordInfo TEXT)");
                        cmd.CommandText = sb.ToString();
                        cmd.ExecuteNonQuery();
                        state = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "创建操作记录表异常");
                state = false;
            }

            return state;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static int Insert(string siteId, OperationRecord model)
        {
            int lastId = 0;
            try
            {
                // Short-circuit order matters: creation is tried only when the check reports no
                // table, and if both fail the method returns 0 without inserting.
                if (
                    DBConfig.CheckTableExists(siteId, "OperationRecord") || CreateTable_OperationRecord(siteId)
                )
                {
                    using (SQLiteConnection conn = new SQLiteConnection($"{DBConfig.Datasource}{DBConfig.GetDbPath(siteId)}{DBConfig.Password}"))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" INSERT INTO OperationRecord");
                            sb.Append(" (SiteId, OperationTime, OperatorName, RecordInfo)");
                            sb.Append(" VALUES");
                            sb.Append(" (@SiteId, @OperationTime, @OperatorName, @RecordInfo)");
                            cmd.CommandText = sb.ToString();
                            SQLiteParameter param1 = new SQLiteParameter("@SiteId", DbType.String);
                            // OperationTime is bound as DateTime so the provider formats it for
                            // the DATETIME column.
                            SQLiteParameter param2 = new SQLiteParameter("@OperationTime", DbType.DateTime);
                            SQLiteParameter param3 = new SQLiteParameter("@OperatorName", DbType.String);
                            SQLiteParameter param4 = new SQLiteParameter("@RecordInfo", DbType.String);
                            param1.Value = model.SiteId;
                            param2.Value = model.OperationTime;
                            param3.Value = model.OperatorName;
                            param4.Value = model.RecordInfo;
                            cmd.Parameters.Add(param1);
                            cmd.Parameters.Add(param2);
                            cmd.Parameters.Add(param3);
                            cmd.Parameters.Add(param4);
                            // ExecuteNonQuery yields the affected row count, so a successful
                            // insert returns 1, not the new Id.
                            lastId = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "操作记录 插入异常");
                // -1 marks an exception, distinct from 0 when the table could not be made.
                lastId = -1;
            }

            return lastId;
        }
    }
}
