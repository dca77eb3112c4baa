/*
 * Stores named setting strings in a per-site SQLite table called SettingInfo, with one row per Id.
 * Every method opens its own connection on the file path that DBConfig.GetDbPath gives for the
 * site. The write and read methods first ask DBConfig whether the table exists and call
 * CreateTable_SettingInfo when it does not, so callers need no setup step before first use.
 * Exceptions are logged through ErrorLog and turned into a return value (false, -1 or null)
 * instead of being rethrown.
 */
using System;
using System.Data.SQLite;
using System.Dynamic;
using System.Linq;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.CustomizationSettingsDB.Models;

namespace EllaTec.Codes.DingZhi.CustomizationSettingsDB.DAO
{
    public class SettingInfoDao
    {
        /// <summary>
        /// 创建表
        /// </summary>
        public static bool CreateTable_SettingInfo(string siteId)
        {
            string dbPath = DBConfig.GetDbPath(siteId);
            // A null path means the site has no database file to open, so the method reports
            // failure without creating a connection.
            if (dbPath == null)
            {
                return false;
            }

            try
            {
                using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source=" + dbPath + ";Password=YOUR_DB_PASSWORD")))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        StringBuilder strSql = new StringBuilder();
                        // The statement has no "if not exists", so running it on a database that
                        // already has the table throws; the catch below turns that into false,
                        // which is why callers check for the table first.
                        strSql.AppendLine("create table SettingInfo (");
                        strSql.AppendLine("[Id] char(38) not null,");
                        strSql.AppendLine("[SettingName] nvarchar(50) null,");
                        strSql.AppendLine("[SettingContent] nvarchar(4000) null,");
                        strSql.AppendLine("[CreateTime] datetime null,");
                        strSql.AppendLine("[UpdateTime] datetime null,");
                        strSql.AppendLine("[Remark] nvarchar(300) null,");

                        // The primary key on Id is what lets the insert-or-replace below overwrite
                        // an existing row instead of adding a second one.
                        strSql.AppendLine("constraint [PK_SettingInfo] primary key ([Id])");
                        strSql.AppendLine(");");
                        cmd.CommandText = strSql.ToString();
                        int n = cmd.ExecuteNonQuery();

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CreateTable_SettingInfo");
                return false;
            }
        }

        /// <summary>
        /// 增加或修改
        /// </summary>
        public static int InsertOrReplace(string siteId, SettingInfo model)
        {
            int val = 0;

            try
            {
                // The check short-circuits, so the table is only created when it is missing. If
                // both the check and the creation fail, val stays 0, which callers can tell apart
                // from -1 for an exception.
                if (DBConfig.CheckTableExists(siteId, "SettingInfo") || CreateTable_SettingInfo(siteId))
                {
                    using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source=" + DBConfig.GetDbPath(siteId) + ";Password=YOUR_DB_PASSWORD")))
                    {
                        con.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(con))
                        {
                            StringBuilder sql = new StringBuilder();
                            // When a row with the same Id exists, SQLite replaces the whole row,
                            // so CreateTime and every other column take the model's values.
                            // SettingName has no unique constraint, so two Ids may share a name.
                            sql.Append("insert or replace into [SettingInfo] ([Id],[SettingName],[SettingContent],[CreateTime],[UpdateTime],[Remark])");
                            sql.Append(" values(@Id,@SettingName,@SettingContent,@CreateTime,@UpdateTime,@Remark)");
                            cmd.Parameters.Add(new SQLiteParameter("Id", model.Id));
                            cmd.Parameters.Add(new SQLiteParameter("SettingName", model.SettingName));
                            cmd.Parameters.Add(new SQLiteParameter("SettingContent", model.SettingContent));
                            cmd.Parameters.Add(new SQLiteParameter("CreateTime", model.CreateTime));
                            cmd.Parameters.Add(new SQLiteParameter("UpdateTime", model.UpdateTime));
                            cmd.Parameters.Add(new SQLiteParameter("Remark", model.Remark));
                            cmd.CommandText = sql.ToString();
                            val = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SettingInfo_InsertOrReplace");
                val = -1;
            }

            return val;
        }

        /// <summary>
        /// 根据名字获得内容
        /// </summary>
        public static string GetSettingContentByName(string siteId, string settingName)
        {
            string val = null;

            try
            {
                // A read on a site without the table creates an empty table as a side effect and
                // then finds nothing, returning null.
                if (DBConfig.CheckTableExists(siteId, "SettingInfo") || CreateTable_SettingInfo(siteId))
                {
                    using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source=" + DBConfig.GetDbPath(siteId) + ";Password=YOUR_DB_PASSWORD")))
                    {
                        con.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(con))
                        {
                            string sql = "select a.[SettingContent] from [SettingInfo] as a Where a.[SettingName] = @SettingName";
                            // A null name is sent as DBNull, and since "= NULL" never matches in
                            // SQL, the query returns no row and the method returns null.
                            cmd.Parameters.Add(new SQLiteParameter("SettingName", (object)settingName ?? DBNull.Value));
                            cmd.CommandText = sql;
                            object obj = cmd.ExecuteScalar();
                            // ExecuteScalar gives null when no row matches, and only the first
                            // matching row is read when several share the name. A stored NULL
                            // content comes back as DBNull, whose ToString() is an empty string,
                            // so it yields "" rather than null.
                            if (obj != null)
                            {
                                val = obj.ToString();
                            }
                        }
                    }
                }
                return val;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SettingInfo_GetModelByName " + string.Format("siteId={0}&settingName={1}", siteId, settingName));
                return val;
            }
        }
    }
}
