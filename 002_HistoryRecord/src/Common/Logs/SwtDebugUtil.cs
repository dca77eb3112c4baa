/*
 * Stores message rows from a DataSet and HTTP request/response traces in per-site SQLite files
 * that roll over every hour. Each operation resolves the file path afresh from the current clock
 * hour, looks in sqlite_master for its table, creates the table if it is missing, and then opens
 * its own connection to write. SaveSwtMessage writes synchronously through a data adapter. The two
 * HttpTracker methods hand their work to a background task and return without waiting for it.
 * Exceptions raised inside these methods are logged through Logger.debug and swallowed, so callers
 * get false, -1 or nothing instead of an exception.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace HistoryRecord.Common.Logs
{
    public class SwtDebugUtil
    {
        #region 获取交互文件

        /// <summary>
        /// Builds the path base + siteId + "SwtTracker\" + an hour stamp + ".db" and creates the
        /// folders on the way. Because the stamp has hour precision, every clock hour gets a
        /// separate database file. Each call reads DateTime.Now again, so two calls made either
        /// side of an hour boundary resolve to different files.
        /// </summary>
        private static string getSwtMessageFilePath(string siteId)
        {
            string text = "";
            string result;
            try
            {
                // The base folder comes from the shared website id in PublicData, not from the
                // siteId argument; siteId only selects the subfolder.
                text = DBConn.GetLRDataPath(PublicData.Instance.HistoryInitData.websiteid, "");
                if (!System.IO.Directory.Exists(text))
                {
                    System.IO.Directory.CreateDirectory(text);
                }
                // No separator is inserted before siteId, so the value returned by GetLRDataPath
                // must already end with one for the subfolder to sit inside it.
                text = text + siteId + "SwtTracker";
                if (!System.IO.Directory.Exists(text))
                {
                    System.IO.Directory.CreateDirectory(text);
                }
                // The stamp "yyyyMMddHH" is year, month, day and 24-hour hour, so a call at 14:59
                // and one at 15:00 on the same day name different files.
                text = text + "\\" + DateTime.Now.ToString("yyyyMMddHH") + ".db";
                result = text;
            }
            catch (Exception ex)
            {
                Logger.debug("获取交互文件", ex);
                // On failure the partially built path is returned, which may be only the base
                // folder or the initial empty string. It is null only when the base lookup itself
                // gave null, and that is the one case the callers' null checks catch.
                result = text;
            }
            return result;
        }

        #endregion

        #region 判断交互跟踪器中表存不存在

        /// <summary>
        /// The parameter named sql carries a table name, not a statement. Returns true only when
        /// sqlite_master lists a table with exactly that name in the current hour's file.
        /// </summary>
        private static bool CheckSwtTrackerTableIsExist(string sql, string siteId)
        {
            bool result;
            string swtMessageFilePath = getSwtMessageFilePath(siteId);
            if (swtMessageFilePath == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    // Opening a connection to a file that does not exist yet creates an empty
                    // database, so this check also brings the hour's file into being.
                    using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", swtMessageFilePath)))
                    {
                        sqliteConnection.Open();
                        using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
                        {
                            int num = 0;
                            // The name is bound as a parameter rather than concatenated, and the
                            // query matches only entries of type 'table'.
                            string text = "select count(*) from sqlite_master where type='table' and name = @name";
                            sqliteCommand.CommandText = text;
                            sqliteCommand.Parameters.Add(new SQLiteParameter("@name", sql));
                            num = Convert.ToInt32(sqliteCommand.ExecuteScalar());
                            result = (num != 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("判断交互跟踪器中表存不存在", ex);
                    // Any error, including a failure to open the file, is reported as "table
                    // missing", and the caller will then try to create the table.
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 创建交互跟踪器表结构

        /// <summary>
        /// Because the statement uses "if not exists", running it on a file that already has
        /// SwtMessage changes nothing and still returns true.
        /// </summary>
        private static bool CreateSwtTrackerTable(string siteId)
        {
            string swtMessageFilePath = getSwtMessageFilePath(siteId);
            bool result;
            if (swtMessageFilePath == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", swtMessageFilePath)))
                    {
                        sqliteConnection.Open();
                        using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            stringBuilder.AppendLine("CREATE TABLE if not exists SwtMessage (");
                            // Id is the autoincrement key. SaveSwtMessage relies on it as the
                            // primary key for the adapter's generated update and delete commands.
                            stringBuilder.AppendLine("Id Integer PRIMARY KEY AUTOINCREMENT,");
                            stringBuilder.AppendLine("CId bigInt(30) default NULL,");
                            stringBuilder.AppendLine("SId bigInt(30) default NULL,");
                            stringBuilder.AppendLine("MessageType Varchar(50) default NULL,");
                            stringBuilder.AppendLine("MessageDate datetime default NULL,");
                            stringBuilder.AppendLine("OperatorName Varchar(50) default NULL,");
                            stringBuilder.AppendLine("SenderName Varchar(50) default NULL,");
                            stringBuilder.AppendLine("ReceiverName Varchar(50) default NULL,");
                            stringBuilder.AppendLine("Content Varchar(50) default NULL,");
                            stringBuilder.AppendLine("Excute bit default 0");
                            stringBuilder.AppendLine(" );");
                            sqliteCommand.CommandText = stringBuilder.ToString();
                            int num = sqliteCommand.ExecuteNonQuery();
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("创建RequestAnalyze_TemplateDataInfo表异常", ex);
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 保存消息

        /// <summary>
        /// Ensures the SwtMessage table exists, then writes only the first table of the DataSet.
        /// Nothing is written if table creation failed, the DataSet is null, it has no tables, or
        /// its first table has no rows.
        /// </summary>
        public static void SaveSwtMessage(string siteId, DataSet swtMessageData)
        {
            try
            {
                bool flag = false;
                // The check, the creation and the write each compute the path separately, so they
                // all target the file for whatever hour it is when each one runs.
                if (!CheckSwtTrackerTableIsExist("SwtMessage", siteId))
                {
                    flag = CreateSwtTrackerTable(siteId);
                }
                else
                {
                    flag = true;
                }
                if (flag && swtMessageData != null && swtMessageData.Tables.Count > 0 && swtMessageData.Tables[0].Rows.Count > 0)
                {
                    using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", getSwtMessageFilePath(siteId))))
                    {
                        // The connection is not opened here; the adapter opens and closes it
                        // around Update.
                        SQLiteDataAdapter sqliteDataAdapter = new SQLiteDataAdapter("select * from SwtMessage", sqliteConnection);
                        // The command builder derives INSERT, UPDATE and DELETE statements from
                        // the schema of "select * from SwtMessage". The DataTable's column names
                        // must therefore match that table's columns.
                        SQLiteCommandBuilder sqliteCommandBuilder = new SQLiteCommandBuilder(sqliteDataAdapter);
                        // Rows are applied according to their RowState: Added rows are inserted,
                        // Modified rows are updated, Deleted rows are deleted by key, and
                        // Unchanged rows are skipped.
                        sqliteDataAdapter.Update(swtMessageData.Tables[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug("保存到交互跟踪器", ex);
            }
        }

        #endregion

        #region 创建HttpTarcker 表

        /// <summary>
        /// Creates the HttpTracker_record table in the current hour's file. Like the message table,
        /// it is idempotent through "if not exists", returns true on success or if the table
        /// already exists, and returns false after logging an error.
        /// </summary>
        private static bool CreateHttpTrackerTable(string siteId)
        {
            string swtMessageFilePath = getSwtMessageFilePath(siteId);
            bool result;
            if (swtMessageFilePath == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    using (SQLiteConnection sqliteConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", swtMessageFilePath)))
                    {
                        sqliteConnection.Open();
                        using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            stringBuilder.AppendLine("CREATE TABLE if not exists HttpTracker_record (");
                            stringBuilder.AppendLine("id Integer PRIMARY KEY AUTOINCREMENT,");
                            stringBuilder.AppendLine("CId bigint(30) default NULL,");
                            stringBuilder.AppendLine("SId bigint(30) default NULL,");
                            stringBuilder.AppendLine("sessionID text(64) default NULL,");
                            stringBuilder.AppendLine("versionID text(64) default NULL,");
                            stringBuilder.AppendLine("appsystem text(64) default NULL,");
                            stringBuilder.AppendLine("Message_Index text(64) default NULL,");
                            stringBuilder.AppendLine("omoperator text(64) default NULL,");
                            stringBuilder.AppendLine("url_host text(64) default NULL,");
                            stringBuilder.AppendLine("url_path text(300) default NULL,");
                            stringBuilder.AppendLine("url_query text(200) default NULL,");
                            stringBuilder.AppendLine("req text(250) default NULL,");
                            stringBuilder.AppendLine("resp text(250) default NULL,");
                            stringBuilder.AppendLine("req_time datetime default NULL,");
                            stringBuilder.AppendLine("resp_time datetime default NULL,");
                            stringBuilder.AppendLine("extended_field1 text(64) default NULL,");
                            stringBuilder.AppendLine("extended_field2 text(64) default NULL,");
                            stringBuilder.AppendLine("extended_field3 text(64) default NULL,");
                            stringBuilder.AppendLine("extended_field4 text(64) default NULL");
                            stringBuilder.AppendLine(" )");
                            sqliteCommand.CommandText = stringBuilder.ToString();
                            int num = sqliteCommand.ExecuteNonQuery();
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("创建HttpTracker_Record表异常", ex);
                    result = false;
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Writes one trace row on a thread-pool task. The caller continues at once, and any error
        /// surfaces only in the log.
        /// </summary>
        public static int HttpTracker_Insert(HttpTrackerModel model)
        {
            int newid = -1;
            TaskFactory ctlTask = new TaskFactory();
            // The lambda captures model and newid. Its ensure-table, open and insert steps all run
            // after this method may already have returned.
            ctlTask.StartNew(() =>
            {
                try
                {
                    bool flag = false;
                    if (!CheckSwtTrackerTableIsExist("HttpTracker_record", model.siteId))
                    {
                        flag = CreateHttpTrackerTable(model.siteId);
                    }
                    else
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source={0};Version=3;", getSwtMessageFilePath(model.siteId))))
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(con))
                            {
                                // The values use positional "?" placeholders. The parameters below
                                // are added in the same order as this column list, so their order
                                // must stay aligned with it.
                                string sql = "INSERT INTO HttpTracker_record (CId,SId,omoperator,url_host,url_path,url_query,req,resp,req_time,resp_time,extended_field1,extended_field2,extended_field3,extended_field4)"
                                               + " VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                                cmd.CommandText = sql;
                                cmd.Parameters.Add(new SQLiteParameter("@CId", model.cid));
                                cmd.Parameters.Add(new SQLiteParameter("@SId", model.sid));
                                cmd.Parameters.Add(new SQLiteParameter("@omoperator", model.operatorName));
                                cmd.Parameters.Add(new SQLiteParameter("@url_host", model.url_host));
                                cmd.Parameters.Add(new SQLiteParameter("@url_path", model.url_path));
                                cmd.Parameters.Add(new SQLiteParameter("@url_query", model.url_query));
                                cmd.Parameters.Add(new SQLiteParameter("@req", model.req));
                                cmd.Parameters.Add(new SQLiteParameter("@resp", model.resp));
                                // Both req_time and resp_time are stamped with the insert moment;
                                // any time values carried by the model are not used here.
                                cmd.Parameters.Add(new SQLiteParameter("@req_time", DateTime.Now));
                                cmd.Parameters.Add(new SQLiteParameter("@resp_time", DateTime.Now));
                                cmd.Parameters.Add(new SQLiteParameter("@extended_field1", model.extended_field1));
                                cmd.Parameters.Add(new SQLiteParameter("@extended_field2", model.extended_field2));
                                cmd.Parameters.Add(new SQLiteParameter("@extended_field3", model.extended_field3));
                                cmd.Parameters.Add(new SQLiteParameter("@extended_field4", model.extended_field4));
                                con.Open();
                                // ExecuteNonQuery returns the number of affected rows, so a
                                // successful insert stores 1 here, not the new row id.
                                newid = cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("HttpTracker_Insert", ex);
                }
            });
            // The task is not awaited, so this reads newid at return time, before the task may
            // have assigned it.
            return newid;
        }

        /// <summary>
        /// Updates resp, resp_time and extended_field2 of the row whose id equals model.id, on a
        /// background task, in the same way as the insert.
        /// </summary>
        public static int HttpTracker_Update(HttpTrackerModel model)
        {
            int newid = -1;
            TaskFactory ctlTask = new TaskFactory();
            ctlTask.StartNew(() =>
            {
                try
                {
                    bool flag = false;
                    // If the table has just been created, the update finds no rows. Only rows in
                    // the current hour's file can match the id, so a row inserted during an
                    // earlier hour is not reached.
                    if (!CheckSwtTrackerTableIsExist("HttpTracker_record", model.siteId))
                    {
                        flag = CreateHttpTrackerTable(model.siteId);
                    }
                    else
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        using (SQLiteConnection con = new SQLiteConnection(string.Format("Data Source={0};Version=3;", getSwtMessageFilePath(model.siteId))))
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(con))
                            {
                                string sql = "update HttpTracker_record set resp=@resp,resp_time=@resp_time, extended_field2 = @extended_field2 where id = @id";
                                cmd.CommandText = sql;
                                // Unlike the insert, this statement uses named placeholders, so
                                // parameters bind by name rather than by position.
                                cmd.Parameters.Add(new SQLiteParameter("@id", model.id));                          
                                cmd.Parameters.Add(new SQLiteParameter("@resp", model.resp));
                                cmd.Parameters.Add(new SQLiteParameter("@resp_time", model.resp_time));                          
                                cmd.Parameters.Add(new SQLiteParameter("@extended_field2", model.extended_field2));
                                con.Open();
                                newid = cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("HttpTracker_Update", ex);
                }
            });
            // As in the insert, the task is not awaited; the affected-row count set inside it is
            // not guaranteed to be visible here.
            return newid;
        }

    }
}
