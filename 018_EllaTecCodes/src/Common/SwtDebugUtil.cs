/*
 * Writes HTTP tracking records and notice messages into daily SQLite files under the application's
 * data folder, and deletes old files from the notice folder. Two path builders choose the file:
 * one per site id and day for the SWT and HTE tables, and one per day under EllaTec\SysLog for the
 * SNT table. Each write path first looks for its table in sqlite_master and creates it when
 * absent, then opens a fresh connection to the same path to insert or update. The single-row
 * insert and update run on a thread-pool task and do not wait for it, while the bulk inserts run
 * on the calling thread and group rows into transactions. Most failures are logged through
 * ErrorLog and swallowed; HttpTracker_BulkInsert rethrows instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography;

using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model;
using System.Threading.Tasks;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 存储一些代码测试需要使用的方法
    /// </summary>
    public class SwtDebugUtil
    {
        /// <summary>
        /// Builds the per-site, per-day database path used by the SWT and HTE tables. The base is
        /// the custom data path setting, or the Personal folder plus \Data when that setting is
        /// empty. The site id text is appended straight to that base, followed by a backslash and a
        /// file name of HttpTracker_ plus the yyyyMMdd local date plus .db. Each folder level is
        /// created if missing, so even a read-only caller changes the disk.
        /// </summary>
        static string GetLocalSqlite_LR_SWT_GetFilePath(object siteid)
        {
            string result = "";

            try
            {
                // The setting is read on every call, so changing it redirects all later reads and
                // writes without a restart.
                result = Pool.AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;

                if (true == String.IsNullOrEmpty(result))
                    result = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Data";

                if (false == Directory.Exists(result))
                    Directory.CreateDirectory(result);

                result = result + siteid + "\\";

                if (false == Directory.Exists(result))
                    Directory.CreateDirectory(result);

                // The date is taken from DateTime.Now on each call, so two calls on either side of
                // midnight resolve to two different files, each with its own tables.
                result = result + "HttpTracker_" + DateTime.Now.ToString("yyyyMMdd") + ".db";
            }
            catch (Exception err)
            {
                // After logging, the method returns whatever result held when the exception was
                // thrown, which may be a partly built folder path rather than a file path.
                ErrorLog.AddErrorLog(err, "Error GetLocalSqlite_LR_SWT_GetFilePath()");
            }

            return result;
        }

        /// <summary>
        /// Builds the path of the daily notice database under EllaTec\SysLog. It returns an empty
        /// string, not null, if creating a folder fails.
        /// </summary>
        static string GetLocalSqlite_LiveDataPath()
        {
            string result = "";

            try
            {
                result = Pool.AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;

                if (true == String.IsNullOrEmpty(result))
                    result = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Data";

                if (false == Directory.Exists(result))
                    Directory.CreateDirectory(result);

                // This folder is shared by all sites: unlike the per-site path, no site id goes
                // into it.
                result = result + "\\EllaTec\\SysLog";

                if (false == Directory.Exists(result))
                    Directory.CreateDirectory(result);

                // The C# literal holds \\yyyyMMdd, and in a custom date format a doubled backslash
                // emits one literal backslash. The result is therefore SysLog, a backslash, the
                // eight-digit local date and .db, giving one file per calendar day.
                result = result + DateTime.Today.ToString("\\\\yyyyMMdd") + ".db";
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "Error GetLocalSqlite_LiveDataPath()");
            }

            return result;
        }

        /// <summary>
        /// Reports whether a table with the given name exists in today's file for the site. It
        /// opens its own connection and closes it before returning, so callers then open a second
        /// connection to write.
        /// </summary>
        static bool CheckTableExist(object tableName, object siteid)
        {
            bool result = false;

            string filePath = GetLocalSqlite_LR_SWT_GetFilePath(siteid);

            if (null != filePath)
            {
                try
                {
                    // Opening a connection to a file that does not exist makes SQLite create an
                    // empty database, so the first check of the day also creates that day's file.
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + filePath + ";Version=3;")))
                    {
                        slConnection.Open();

                        using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                        {
                            // The name is placed into the SQL text directly; the callers in this
                            // class pass only the fixed names SWT and HTE.
                            slCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='" + tableName + "'";

                            // Table names are unique in sqlite_master, so the count is 0 or 1.
                            // ExecuteScalar returns it as a 64-bit integer, and Convert.ToInt32
                            // narrows it.
                            int tableCnt = Convert.ToInt32(slCommand.ExecuteScalar());
                            if (tableCnt != 0)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "Error CheckTableExist()");
                    // Any failure, such as a locked or unreadable file, reports the table as
                    // missing, which leads callers to attempt CREATE TABLE next.
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates table SWT in today's per-site file, with an autoincrement id and 16 further
        /// columns. The statement has no IF NOT EXISTS, so if the table is already there, SQLite
        /// raises an error, which is logged, and false is returned.
        /// </summary>
        static bool CreateSwtMessageDatabase(object siteid)
        {
            bool result = false;

            try
            {
                string filePath = GetLocalSqlite_LR_SWT_GetFilePath(siteid);

                if (null != filePath)
                {
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + filePath + ";Version=3;")))
                    {
                        slConnection.Open();

                        using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                        {
                            StringBuilder sbSql = new StringBuilder();

                            // The schema lines are joined with newlines, which SQLite treats as
                            // ordinary whitespace.
                            sbSql.AppendLine(" CREATE TABLE SWT");
                            sbSql.AppendLine(" (");
                            sbSql.AppendLine("     id  INTEGER PRIMARY KEY autoincrement ,");
                            sbSql.AppendLine("     cid  INTEGER,");
                            sbSql.AppendLine("     sid  INTEGER,");
                            sbSql.AppendLine("     operatorName VARCHAR(512) ,");
                            sbSql.AppendLine("     trackerType  VARCHAR(512) ,");
                            sbSql.AppendLine("     url              VARCHAR(512) ,");
                            sbSql.AppendLine("     url_host      VARCHAR(512) ,");
                            sbSql.AppendLine("     url_path      VARCHAR(512) ,");
                            sbSql.AppendLine("     url_query     VARCHAR(512) ,");
                            sbSql.AppendLine("     req              VARCHAR(512) ,");
                            sbSql.AppendLine("     resp             DATETIME,");
                            sbSql.AppendLine("     req_time         DATETIME,");
                            sbSql.AppendLine("     resp_time        VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field1  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field2  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field3  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field4  VARCHAR(512)");
                            sbSql.AppendLine(" );");

                            slCommand.CommandText = sbSql.ToString();

                            // The returned count is not used; success is decided only by the
                            // statement not throwing.
                            int countCreateTable = slCommand.ExecuteNonQuery();

                            result = true;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "Error CreateSwtMessageDatabase()");
            }

            return result;
        }

        /// <summary>
        /// 數據插入
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="swtMessageData"></param>
        public static void SaveSwtMessage(string siteId, DataSet swtMessageData)
        {
            //保存每条交互信息到本地sqlite表中(db文件+表都可能不存在)

            try
            {
                // isOk ends true only when SWT already existed or was created just now.
                bool isOk = false;

                //检测站点数据库+表是否存在
                if (CheckTableExist("SWT", siteId) == false)
                {
                    //创建站点数据库+表
                    isOk = CreateSwtMessageDatabase(siteId);
                }
                else isOk = true;

                // Only the first table of the DataSet is written. A null set, a set with no
                // tables, or an empty first table writes nothing, although the check and create
                // steps above have already run.
                if (isOk == true && swtMessageData != null && swtMessageData.Tables.Count > 0 && swtMessageData.Tables[0].Rows.Count > 0)
                {
                    // The connection is not opened here, because DataAdapter.Update opens a closed
                    // connection itself and closes it again when done.
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LR_SWT_GetFilePath(siteId) + ";Version=3;")))
                    {
                        //构建表结构
                        SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter("select * from SWT", slConnection);

                        // The builder attaches itself to the adapter and derives INSERT, UPDATE
                        // and DELETE commands from the select statement. The variable is never
                        // read, but creating it is what gives Update its commands.
                        SQLiteCommandBuilder sqlCmdBuilder = new SQLiteCommandBuilder(dataAdapter);

                        // Update walks the rows by RowState: Added rows are inserted, Modified
                        // rows updated, Deleted rows deleted and Unchanged rows skipped. Columns
                        // are matched by name to the SWT schema. By default the adapter accepts
                        // changes on each saved row, so calling again with the same table does not
                        // insert those rows twice.
                        dataAdapter.Update(swtMessageData.Tables[0]);
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "Error SaveSwtMessage()");
            }
        }

        #region 测试交互表

        /// <summary>
        /// Creates table HTE with the same columns as SWT, in the same per-site daily file. The
        /// same rules hold: an existing table makes the statement fail, and false is returned after
        /// logging.
        /// </summary>
        static bool CreateHttpTrackerTable(object siteid)
        {
            bool result = false;

            try
            {
                string filePath = GetLocalSqlite_LR_SWT_GetFilePath(siteid);

                if (null != filePath)
                {
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + filePath + ";Version=3;")))
                    {
                        slConnection.Open();

                        using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                        {
                            StringBuilder sbSql = new StringBuilder();

                            sbSql.AppendLine(" CREATE TABLE HTE");
                            sbSql.AppendLine(" (");
                            sbSql.AppendLine("     id  INTEGER PRIMARY KEY autoincrement ,");
                            sbSql.AppendLine("     cid  INTEGER,");
                            sbSql.AppendLine("     sid  INTEGER,");
                            sbSql.AppendLine("     operatorName VARCHAR(512) ,");
                            sbSql.AppendLine("     trackerType  VARCHAR(512) ,");
                            sbSql.AppendLine("     url              VARCHAR(512) ,");
                            sbSql.AppendLine("     url_host      VARCHAR(512) ,");
                            sbSql.AppendLine("     url_path      VARCHAR(512) ,");
                            sbSql.AppendLine("     url_query     VARCHAR(512) ,");
                            sbSql.AppendLine("     req              VARCHAR(512) ,");
                            sbSql.AppendLine("     resp             DATETIME,");
                            sbSql.AppendLine("     req_time         DATETIME,");
                            sbSql.AppendLine("     resp_time        VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field1  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field2  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field3  VARCHAR(512) ,");
                            sbSql.AppendLine("     extended_field4  VARCHAR(512)");
                            sbSql.AppendLine(" );");

                            slCommand.CommandText = sbSql.ToString();

                            int countCreateTable = slCommand.ExecuteNonQuery();

                            result = true;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "Error CreateHttpTrackerTable()");
            }

            return result;
        }

        /// <summary>
        /// 数据插入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static int HttpTracker_Insert(HttpTrackerModel model)
        {
            // The lambda captures result, so the task writes to this same local variable.
            int result = -1;

            // StartNew queues the work on the thread pool, and the method never waits on t. The
            // value returned is what result holds at that moment, which stays -1 unless the task
            // has already finished. Exceptions inside the task are logged there and never reach
            // the caller.
            Task t = Task.Factory.StartNew(() =>
            {
                try
                {
                    bool isOk = false;

                    // The check and the create run inside the task, each with its own connection,
                    // before the insert opens a third one.
                    if (CheckTableExist("HTE", model.siteId) == false)
                        isOk = CreateHttpTrackerTable(model.siteId);
                    else isOk = true;

                    if (isOk == true)
                    {
                        using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LR_SWT_GetFilePath(model.siteId) + ";Version=3;")))
                        {
                            using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                            {
                                // The column list has 15 names and leaves out id and url. id is
                                // filled by autoincrement, and url keeps its default for rows
                                // written here.
                                string sqlInsert = " insert into HTE"
                                        + "   (cid,sid,operatorName,trackerType,url_host,url_path,url_query,req,resp,req_time,resp_time,extended_field1,extended_field2,extended_field3,extended_field4) values"
                                        + " (@cid ,@sid ,@operatorName ,@trackerType ,@url_host ,@url_path ,@url_query ,@req ,@resp ,@req_time ,@resp_time ,@extended_field1 ,@extended_field2 ,@extended_field3 ,@extended_field4 )";

                                slCommand.CommandText = sqlInsert;

                                // The parameter names carry no @ prefix; System.Data.SQLite
                                // matches them to the @-prefixed placeholders in the text.
                                slCommand.Parameters.Add(new SQLiteParameter("cid", model.cid));
                                slCommand.Parameters.Add(new SQLiteParameter("sid", model.sid));

                                slCommand.Parameters.Add(new SQLiteParameter("operatorName", model.operatorName));
                                slCommand.Parameters.Add(new SQLiteParameter("trackerType", model.url));

                                slCommand.Parameters.Add(new SQLiteParameter("url_host", model.url_host));
                                slCommand.Parameters.Add(new SQLiteParameter("url_path", model.url_path));
                                slCommand.Parameters.Add(new SQLiteParameter("url_query", model.url_query));
                                slCommand.Parameters.Add(new SQLiteParameter("req", model.req));
                                slCommand.Parameters.Add(new SQLiteParameter("resp", model.resp));
                                // Both times are stamped with the local clock when the task runs,
                                // not taken from the model, so they can differ from the moment the
                                // caller made the record.
                                slCommand.Parameters.Add(new SQLiteParameter("req_time", DateTime.Now));

                                slCommand.Parameters.Add(new SQLiteParameter("resp_time", DateTime.Now));
                                slCommand.Parameters.Add(new SQLiteParameter("extended_field1", model.extended_field1));
                                slCommand.Parameters.Add(new SQLiteParameter("extended_field2", model.extended_field2));
                                slCommand.Parameters.Add(new SQLiteParameter("extended_field3", model.extended_field3));
                                slCommand.Parameters.Add(new SQLiteParameter("extended_field4", model.extended_field4));

                                // The connection only has to be open before execution; binding the
                                // parameters first does not need it.
                                slConnection.Open();

                                // ExecuteNonQuery returns the number of rows inserted, 1 on
                                // success, but this value is written only to the captured
                                // variable.
                                result = slCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "Error HttpTracker_Insert()");
                }
            });

            return result;
        }

        /// <summary>
        ///     具有创建表功能的批量插入
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="list"></param>
        public static void HttpTracker_BulkInsert(string siteId, List<HttpTrackerModel> list)
        {
            bool isOk = false;

            // The table check and creation follow the same pattern as the other writers and use
            // today's per-site path.
            if (CheckTableExist("HTE", siteId) == false)
                isOk = CreateHttpTrackerTable(siteId);
            else isOk = true;

            // This method has no outer catch. Failures while opening the file or preparing the
            // command reach the caller unwrapped, while failures in the row loop arrive wrapped by
            // the catch further down.
            using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LR_SWT_GetFilePath(siteId) + ";Version=3;")))
            {
                conn.Open();

                // One transaction covers the whole list, so either every row is committed together
                // or none of them is.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                using (SQLiteCommand command = new SQLiteCommand(conn))
                {
                    command.Transaction = transaction;

                    command.CommandText = @"INSERT INTO HTE"
                        + " (cid,sid,operatorName,trackerType,url_host,url_path,url_query,req,resp,req_time,resp_time,extended_field1,extended_field2,extended_field3,extended_field4) VALUES "
                        + "   (@cid,@sid,@operatorName,@trackerType,@url_host,@url_path,@url_query,@req,@resp,@req_time,@resp_time,@extended_field1,@extended_field2,@extended_field3,@extended_field4)";

                    // The parameters are declared once with their types and reused for every row;
                    // only their values change inside the loop, so the command text is prepared
                    // once.
                    command.Parameters.Add("cid", DbType.String);
                    command.Parameters.Add("sid", DbType.String);
                    command.Parameters.Add("operatorName", DbType.String);
                    command.Parameters.Add("trackerType", DbType.String);
                    command.Parameters.Add("url_host", DbType.String);
                    command.Parameters.Add("url_path", DbType.String);
                    command.Parameters.Add("url_query", DbType.String);
                    command.Parameters.Add("req", DbType.String);
                    command.Parameters.Add("resp", DbType.String);
                    command.Parameters.Add("req_time", DbType.DateTime);
                    command.Parameters.Add("resp_time", DbType.DateTime);
                    command.Parameters.Add("extended_field1", DbType.String);
                    command.Parameters.Add("extended_field2", DbType.String);
                    command.Parameters.Add("extended_field3", DbType.String);
                    command.Parameters.Add("extended_field4", DbType.String);

                    try
                    {
                        // An empty list runs no inserts and commits an empty transaction, though
                        // the file and table are still created. A null list throws on entering the
                        // loop and goes through the rollback path.
                        foreach (HttpTrackerModel model in list)
                        {
                            // The ?? operator stores SQL NULL for null fields, and the (object)
                            // cast gives both operands a common type.
                            command.Parameters["cid"].Value = model.cid ?? (object)DBNull.Value;
                            command.Parameters["sid"].Value = model.sid ?? (object)DBNull.Value;
                            command.Parameters["operatorName"].Value = model.operatorName ?? (object)DBNull.Value;
                            command.Parameters["trackerType"].Value = model.trackerType ?? (object)DBNull.Value;
                            command.Parameters["url_host"].Value = model.url_host ?? (object)DBNull.Value;
                            command.Parameters["url_path"].Value = model.url_path ?? (object)DBNull.Value;
                            command.Parameters["url_query"].Value = model.url_query ?? (object)DBNull.Value;
                            command.Parameters["req"].Value = model.req ?? (object)DBNull.Value;
                            command.Parameters["resp"].Value = model.resp ?? (object)DBNull.Value;
                            // The two time fields are assigned as they are, with no mapping to
                            // DBNull.
                            command.Parameters["req_time"].Value = model.req_time;
                            command.Parameters["resp_time"].Value = model.resp_time;
                            command.Parameters["extended_field1"].Value = model.extended_field1 ?? (object)DBNull.Value;
                            command.Parameters["extended_field2"].Value = model.extended_field2 ?? (object)DBNull.Value;
                            command.Parameters["extended_field3"].Value = model.extended_field3 ?? (object)DBNull.Value;
                            command.Parameters["extended_field4"].Value = model.extended_field4 ?? (object)DBNull.Value;
                            // Each insert runs inside the open transaction, and its row becomes
                            // durable only at Commit.
                            command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The rollback discards every row from this call. The error is then
                        // rethrown with the original as InnerException, so the caller sees this
                        // wrapper message.
                        transaction.Rollback();
                        throw new Exception("批量插入失败", ex);
                    }
                }
            }
        }

        /// <summary>
        ///     具有创建表功能的批量插入(性能版)
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="records"></param>
        /// <param name="BatchSize"></param>
        public static void HttpTracker_BulkInsert2(string siteId, List<HttpTrackerModel> records, int BatchSize = 1000)
        {
            // A null or empty list returns before any file or table is created.
            if (records == null || records.Count == 0) return;

            bool isOk = false;

            if (CheckTableExist("HTE", siteId) == false)
                isOk = CreateHttpTrackerTable(siteId);
            else isOk = true;

            // When the table could not be created, nothing further is done and no error reaches
            // the caller beyond the log entry.
            if (isOk == true)
            {
                using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LR_SWT_GetFilePath(siteId) + ";Version=3;")))
                {
                    try
                    {
                        conn.Open();

                        using (SQLiteCommand cmd = new SQLiteCommand(@"PRAGMA synchronous=OFF; PRAGMA journal_mode=MEMORY; PRAGMA cache_size=10000; PRAGMA temp_store=MEMORY;", conn))
                            cmd.ExecuteNonQuery();

                        //开启事务, 能极大提升数据插入速度
                        using (SQLiteCommand cmd = new SQLiteCommand(@"BEGIN TRANSACTION;", conn))
                            cmd.ExecuteNonQuery();

                        SQLiteTransaction transaction = null;
                        // This transaction holds no rows yet; the first pass through the loop
                        // commits it at once and opens the first real batch.
                        transaction = conn.BeginTransaction();

                        using (SQLiteCommand command = new SQLiteCommand(conn))
                        {
                            command.Transaction = transaction;

                            command.CommandText = @"
                            INSERT INTO HTE"
                            + " (cid,sid,operatorName,trackerType,url_host,url_path,url_query,req,resp,req_time,resp_time,extended_field1,extended_field2,extended_field3,extended_field4) VALUES "
                            + "   (@cid,@sid,@operatorName,@trackerType,@url_host,@url_path,@url_query,@req,@resp,@req_time,@resp_time,@extended_field1,@extended_field2,@extended_field3,@extended_field4)";

                            command.Parameters.Add("cid", DbType.String);
                            command.Parameters.Add("sid", DbType.String);
                            command.Parameters.Add("operatorName", DbType.String);
                            command.Parameters.Add("trackerType", DbType.String);
                            command.Parameters.Add("url_host", DbType.String);
                            command.Parameters.Add("url_path", DbType.String);
                            command.Parameters.Add("url_query", DbType.String);
                            command.Parameters.Add("req", DbType.String);
                            command.Parameters.Add("resp", DbType.String);
                            command.Parameters.Add("req_time", DbType.DateTime);
                            command.Parameters.Add("resp_time", DbType.DateTime);
                            command.Parameters.Add("extended_field1", DbType.String);
                            command.Parameters.Add("extended_field2", DbType.String);
                            command.Parameters.Add("extended_field3", DbType.String);
                            command.Parameters.Add("extended_field4", DbType.String);

                            try
                            {
                                // batchCount counts rows already executed. With BatchSize 1000 and
                                // 2500 records, the transaction is swapped before records 0, 1000
                                // and 2000, so the batches hold 1000, 1000 and 500 rows. A
                                // BatchSize of 0 makes the modulo throw DivideByZeroException on
                                // the first record, and that exception takes the rollback path.
                                int batchCount = 0;
                                foreach (HttpTrackerModel model in records)
                                {
                                    command.Parameters["cid"].Value = model.cid ?? (object)DBNull.Value;
                                    command.Parameters["sid"].Value = model.sid ?? (object)DBNull.Value;
                                    command.Parameters["operatorName"].Value = model.operatorName ?? (object)DBNull.Value;
                                    command.Parameters["trackerType"].Value = model.trackerType ?? (object)DBNull.Value;
                                    command.Parameters["url_host"].Value = model.url_host ?? (object)DBNull.Value;
                                    command.Parameters["url_path"].Value = model.url_path ?? (object)DBNull.Value;
                                    command.Parameters["url_query"].Value = model.url_query ?? (object)DBNull.Value;
                                    command.Parameters["req"].Value = model.req ?? (object)DBNull.Value;
                                    command.Parameters["resp"].Value = model.resp ?? (object)DBNull.Value;
                                    command.Parameters["req_time"].Value = model.req_time;
                                    command.Parameters["resp_time"].Value = model.resp_time;
                                    command.Parameters["extended_field1"].Value = model.extended_field1 ?? (object)DBNull.Value;
                                    command.Parameters["extended_field2"].Value = model.extended_field2 ?? (object)DBNull.Value;
                                    command.Parameters["extended_field3"].Value = model.extended_field3 ?? (object)DBNull.Value;
                                    command.Parameters["extended_field4"].Value = model.extended_field4 ?? (object)DBNull.Value;

                                    //分批提交（每 BatchSize 条提交一次）
                                    if (batchCount % BatchSize == 0)
                                    {
                                        // Commits the rows gathered since the last swap and
                                        // releases that transaction before a new one starts.
                                        transaction?.Commit();
                                        transaction?.Dispose();
                                        transaction = conn.BeginTransaction();
                                        // The command is moved to the new transaction so the
                                        // following rows join it.
                                        command.Transaction = transaction;
                                    }

                                    command.ExecuteNonQuery();
                                    batchCount++;
                                }

                                // Commits the last partial batch, for example the final 500 rows
                                // in the 2500-record case.
                                transaction?.Commit();
                            }
                            catch (Exception ex)
                            {
                                // The rollback undoes only the current batch. Batches committed
                                // earlier stay in the table, so a failure part-way leaves a prefix
                                // of the list saved.
                                transaction?.Rollback();

                                throw new Exception("批量插入失败", ex);
                            }
                        }

                        // Runs only when the loop succeeded; after a failure, the exception skips
                        // this line.
                        transaction?.Dispose();
                    }
                    catch (Exception err)
                    {
                        // The wrapped exception from the loop ends here after logging, so callers
                        // of this method get no sign of failure.
                        ErrorLog.AddErrorLog(err, "Error HttpTracker_BulkInsert2()");
                    }
                    finally
                    {
                        // Runs after success and after failure alike. It restores
                        // synchronous=NORMAL and then sends END TRANSACTION, which SQLite treats
                        // as COMMIT, for the transaction opened earlier by raw SQL.
                        using (SQLiteCommand cmd = new SQLiteCommand(@"PRAGMA synchronous=NORMAL;", conn)) cmd.ExecuteNonQuery();

                        //关闭事务, 能极大提升数据插入速度
                        using (SQLiteCommand cmd = new SQLiteCommand(@"END TRANSACTION;", conn)) cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// 數據更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static int HttpTracker_Update(HttpTrackerModel model)
        {
            // Same pattern as the single-row insert: result is captured by the task and returned
            // without waiting.
            int result = -1;

            Task t = Task.Factory.StartNew(() =>
            {
                try
                {
                    bool isOk = false;

                    // Runs the check-and-create step even for an update, so updating a missing
                    // table creates an empty one, and the update then changes no rows.
                    if (CheckTableExist("HTE", model.siteId) == false) isOk = CreateHttpTrackerTable(model.siteId);
                    else isOk = true;

                    if (isOk == true)
                    {
                        using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LR_SWT_GetFilePath(model.siteId) + ";Version=3;")))
                        {
                            using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                            {
                                // Only resp, resp_time and extended_field2 are changed, on the row
                                // chosen by id. SQLite column names are case-insensitive, so ID
                                // matches the id column.
                                string sqlInsert = " UPDATE HTE"
                                        + "   SET resp=@resp, resp_time=@resp_time, extended_field2=@extended_field2 "
                                        + "   WHERE ID=@id";

                                slCommand.CommandText = sqlInsert;

                                slCommand.Parameters.Add(new SQLiteParameter("id", model.id));

                                slCommand.Parameters.Add(new SQLiteParameter("resp", model.resp));
                                slCommand.Parameters.Add(new SQLiteParameter("resp_time", model.resp_time));
                                slCommand.Parameters.Add(new SQLiteParameter("extended_field2", model.extended_field2));

                                slConnection.Open();

                                // The count is 0 when no row has that id and 1 otherwise, but it
                                // reaches only the captured variable.
                                result = (int)slCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "Error HttpTracker_Update()");
                }
            });

            return result;
        }
        #endregion

        #region 赛果变化表
        /// <summary>
        /// Same test as CheckTableExist, but on the shared daily SysLog file rather than a per-site
        /// file, so it takes no site id. Opening the connection creates the file when it is
        /// missing.
        /// </summary>
        static bool CheckNoticeTableExist(object tableName)
        {
            bool result = false;
            string filePath = GetLocalSqlite_LiveDataPath();

            if (null != filePath)
            {
                try
                {
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + filePath + ";Version=3;")))
                    {
                        slConnection.Open();

                        using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                        {
                            slCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='" + tableName + "'";

                            int countCreateTable = Convert.ToInt32(slCommand.ExecuteScalar());

                            if (countCreateTable != 0)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "Error CheckNoticeTableExist()");
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 创建随心推表
        /// </summary>
        /// <returns></returns>
        public static bool CreateTable_NoticeMsg()
        {
            // isOK stays false unless the CREATE statement runs without throwing.
            bool isOK = false;
            var filePath = GetLocalSqlite_LiveDataPath();
            try
            {
                if (filePath != null)
                {
                    using (SQLiteConnection slConnection = new SQLiteConnection(String.Format("Data Source=" + filePath + ";Version=3;")))
                    {
                        slConnection.Open();
                        using (SQLiteCommand slCommand = new SQLiteCommand(slConnection))
                        {
                            StringBuilder sbSql = new StringBuilder();

                            // SNT has an autoincrement id and 12 further columns. BOOLEAN columns
                            // get numeric affinity in SQLite, and System.Data.SQLite stores true
                            // and false as 1 and 0.
                            sbSql.AppendLine(" CREATE TABLE SNT");
                            sbSql.AppendLine(" (");
                            sbSql.AppendLine("     id  INTEGER PRIMARY KEY autoincrement ,");
                            sbSql.AppendLine("     siteId  VARCHAR(512) ,");
                            sbSql.AppendLine("     sessionId  VARCHAR(512) ,");
                            sbSql.AppendLine("     msgID VARCHAR(512) ,");
                            sbSql.AppendLine("     msgTime  DATETIME,");
                            sbSql.AppendLine("     noticeType  VARCHAR(512) ,");
                            sbSql.AppendLine("     isNew  BOOLEAN,");
                            sbSql.AppendLine("     isNotice  BOOLEAN,");
                            sbSql.AppendLine("     isRobot  BOOLEAN,");
                            sbSql.AppendLine("     createTime  DATETIME,");
                            sbSql.AppendLine("     displayTime  DATETIME,");
                            sbSql.AppendLine("     eventDescription  VARCHAR(512) ,");
                            sbSql.AppendLine("     displayDescription  VARCHAR(512)");
                            sbSql.AppendLine(" );");

                            slCommand.CommandText = sbSql.ToString();

                            int countCreateTable = slCommand.ExecuteNonQuery();

                            isOK = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Error CreateTable_NoticeMsg()");
                // Returns false on any failure, including when SNT already exists.
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// 随心推 插入数据
        /// </summary>
        /// <param name="noticeList"></param>
        /// <param name="BatchSize"></param>
        public static void NoticeMsg_BulkInsert2(List<ModSwtNoticeMsgItem> noticeList, int BatchSize = 1000)
        {
            // A global switch: when it is off, the method returns at once and no file or table is
            // touched.
            if (!SystemPara.IsSaveNoticeRecordToDB) return;

            // A null or empty list returns before the check, so no daily file is created for it.
            if (noticeList == null || noticeList.Count == 0) return;

            bool isOk = false;
            // The table check and creation both use today's SysLog file.
            if (CheckNoticeTableExist("SNT") == false) isOk = CreateTable_NoticeMsg();
            else isOk = true;

            if (isOk == true)
            {
                using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=" + GetLocalSqlite_LiveDataPath() + ";Version=3;")))
                {
                    try
                    {
                        conn.Open();
                        SQLiteTransaction transaction = null;
                        transaction = conn.BeginTransaction(); using (SQLiteCommand command = new SQLiteCommand(conn))

                        {
                            command.Transaction = transaction;

                            command.CommandText = @"
                        INSERT INTO SNT"
                            + " (siteId,sessionId,msgID,msgTime,noticeType,isNew,isNotice,isRobot,createTime,displayTime,eventDescription,displayDescription) VALUES " +
                            "(@siteId,@sessionId,@msgID,@msgTime,@noticeType,@isNew,@isNotice,@isRobot,@createTime,@displayTime,@eventDescription,@displayDescription)";

                            command.Parameters.Add("siteId", DbType.String);
                            command.Parameters.Add("sessionId", DbType.String);
                            command.Parameters.Add("msgID", DbType.String);
                            command.Parameters.Add("msgTime", DbType.DateTime);
                            command.Parameters.Add("noticeType", DbType.String);
                            command.Parameters.Add("isNew", DbType.Boolean);
                            command.Parameters.Add("isNotice", DbType.Boolean);
                            command.Parameters.Add("isRobot", DbType.Boolean);
                            command.Parameters.Add("createTime", DbType.DateTime);
                            command.Parameters.Add("displayTime", DbType.DateTime);
                            command.Parameters.Add("eventDescription", DbType.String);
                            command.Parameters.Add("displayDescription", DbType.String);
                            try
                            {
                                int batchCount = 0;
                                foreach (ModSwtNoticeMsgItem model in noticeList)
                                {
                                    command.Parameters["siteId"].Value = model.SiteID ?? (object)DBNull.Value;
                                    command.Parameters["sessionId"].Value = model.SessionID ?? (object)DBNull.Value;
                                    command.Parameters["msgID"].Value = model.MsgId ?? (object)DBNull.Value;
                                    command.Parameters["msgTime"].Value = model.MsgTime;
                                    command.Parameters["noticeType"].Value = model.NoticeType.ToString() ?? (object)DBNull.Value;
                                    // The three flags go into the BOOLEAN columns and are stored
                                    // as 1 or 0.
                                    command.Parameters["isNew"].Value = model.IsNew;
                                    command.Parameters["isNotice"].Value = model.IsNotice;
                                    command.Parameters["isRobot"].Value = model.IsRobot;
                                    command.Parameters["createTime"].Value = model.CreateTime;
                                    // The time fields are assigned as they are, with no mapping to
                                    // DBNull.
                                    command.Parameters["displayTime"].Value = model.DisplayTime;
                                    command.Parameters["eventDescription"].Value = model.EventDescription ?? (object)DBNull.Value;
                                    command.Parameters["displayDescription"].Value = model.DisplayDescription ?? (object)DBNull.Value;
                                    //分批提交（每 BatchSize 条提交一次）
                                    if (batchCount % BatchSize == 0)
                                    {
                                        // The first record commits the empty starting transaction.
                                        // Each later swap commits BatchSize rows, 1000 by default,
                                        // and a BatchSize of 0 throws on the first record.
                                        transaction?.Commit();
                                        transaction?.Dispose();
                                        transaction = conn.BeginTransaction();
                                        command.Transaction = transaction;
                                    }

                                    command.ExecuteNonQuery();
                                    batchCount++;
                                }

                                // Commits the rows after the last swap; for 1500 notices with the
                                // default size, this is the final 500.
                                transaction?.Commit();
                            }
                            catch (Exception ex)
                            {
                                // Only the current batch is undone; earlier batches stay
                                // committed.
                                transaction?.Rollback();

                                throw new Exception("批量插入失败", ex);
                            }
                        }

                        // Reached only after success, because a failure rethrows past this line.
                        transaction?.Dispose();
                    }
                    catch (Exception err)
                    {
                        // The exception ends here after logging, so the caller is not told the
                        // save failed.
                        ErrorLog.AddErrorLog(err, "Error NoticeMsg_BulkInsert2()");

                        #region 附加记录
                        // The whole input list is then serialized by
                        // BelnoRix.ToJsonStrWithDeraultWay and written to the log. It includes
                        // rows that earlier batches had already committed, so the log can hold
                        // notices that are also in the database.
                        ErrorLog.AddLog("---记录保存失败的赔率-附加记录---" + BelnoRix.ToJsonStrWithDeraultWay(noticeList));
                        #endregion
                    }
                    finally
                    {
                    }
                }
            }
        }

        #endregion

        #region 删除随心推表
        /// <summary>
        /// 注: 包含删除db+gzip文件
        /// 删除过期的随心推记录文件 保留近days天的
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public static void ClearExpiredNoticeFiles(int days = 2)
        {
            try
            {
                string sReportPath = string.Empty;
                // Uses the same base-path rule as the path builders but never creates folders; if
                // either folder is missing, it returns quietly.
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                {
                    sReportPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Data";
                }
                else
                {
                    sReportPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }

                if (!Directory.Exists(sReportPath)) return;

                sReportPath = sReportPath + "\\EllaTec\\SysLog";

                if (!Directory.Exists(sReportPath)) return;

                System.IO.DirectoryInfo dicInfo = new System.IO.DirectoryInfo(sReportPath);
                // GetFiles lists every file at the top level of SysLog, not only .db files, so any
                // file there is subject to the age test. Subfolders are left alone.
                System.IO.FileInfo[] files = dicInfo.GetFiles();

                DateTime currentDate = DateTime.Today;

                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = files[i];
                    // With days=2, the cutoff is midnight two days before today. A file last
                    // written yesterday evening is kept, and one last written three days ago is
                    // deleted. With days=0, only files written since midnight today survive, and a
                    // negative value moves the cutoff into the future.
                    bool isExpired = fileInfo.LastWriteTime < currentDate.AddDays(-days);

                    if (isExpired)
                    {
                        // If a delete throws, for example because today's database is open
                        // elsewhere, the loop stops at the catch below, and the remaining files
                        // are left for a later call.
                        fileInfo.Delete();
                    }
                }
            }

            catch (Exception err)
            {
                // Any error is logged and swallowed, so callers cannot tell whether all expired
                // files were removed.
                ErrorLog.AddErrorLog(err, "Error ClearExpiredNoticeFiles");
            }
        }

        #endregion
    }
}
