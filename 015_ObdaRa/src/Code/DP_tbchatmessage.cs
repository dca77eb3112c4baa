/*
 * Wraps one SQLite table of chat messages in a per-site database file, offering create, insert,
 * update, delete and a few read queries. The constructor resolves the file path from configuration
 * and the site id, optionally creates the file, and then sets the connection string and the
 * SQLiteDBHelper that every other method uses. Each public method returns early with false, null
 * or 0 when either of those is unset. The column list and placeholder list fields are shared by
 * both insert methods and the chat-id query, so a column change must touch the create statement,
 * both lists and both parameter arrays. Errors are written to ErrorLog rather than thrown, and
 * failures come back as false, null or 0.
 */
using EllaTec.Codes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using ObdaRa.Code.Common;

namespace ObdaRa.Code
{
    //DAL tbchatmessage
    public class DP_tbchatmessage
    {
        /// <summary>
        /// The helper through which all queries run; it stays null when the database file is
        /// missing, which turns every public method into an early return.
        /// </summary>
        public SQLiteDBHelper _DataProvide = null;
        /// <summary>
        /// Set to "Data Source=&lt;path&gt;" only once the file is known to exist; an empty value
        /// marks the instance as unusable.
        /// </summary>
        private string sqlitedb_connection_str = null;
        /// <summary>
        /// id is the primary key, so inserting a duplicate id fails and the insert methods return
        /// false. The sendtime default applies only when the column is left out of an INSERT; the
        /// inserts here always list it, so a null sendtime is stored as NULL.
        /// </summary>
        private string createTableSqlText = @"Create TABLE tbchatmessage (id text,chatid text,datamonth datetime,msgtype numeric(18, 0),sendtime datetime Default (CURRENT_TIMESTAMP),content text,name text,msgsource numeric(18, 0),ticks numeric(18, 0),param1 text,param2 text,param3 text,param4 text,param5 text,param6 text,param7 text,param8 text,param9 text,param10 text,param11 text,param12 text,param13 text,param14 text,param15 text,PRIMARY KEY(id));";
        /// <summary>
        /// Column order must match addFiledsValue position by position, because the INSERT pairs
        /// them. This list is also reused as the SELECT list in GetChatMessageByChatIds.
        /// </summary>
        private string addFileds = @"id,chatid,datamonth,msgtype,sendtime,content,name,msgsource,ticks,param1,param2,param3,param4,param5,param6,param7,param8,param9,param10,param11,param12,param13,param14,param15";
        /// <summary>
        /// Placeholder names must match the SQLiteParameter names built in AddList and AddData, or
        /// those values are not bound.
        /// </summary>
        private string addFiledsValue = @"@id,@chatid,@datamonth,@msgtype,@sendtime,@content,@name,@msgsource,@ticks,@param1,@param2,@param3,@param4,@param5,@param6,@param7,@param8,@param9,@param10,@param11,@param12,@param13,@param14,@param15";

        /// <summary>
        /// 获取类实例
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public DP_tbchatmessage Instance()
        {
            // Asks for the database file to be created when missing but skips the table check;
            // each call builds a fresh instance rather than returning a shared one.
            try
            {
                return new DP_tbchatmessage(true, false);
            }
            catch
            {
                // Callers must be ready for a null instance here.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DP_tbchatmessage(bool isDealDbFileWhenFileNotExist, bool isDealTableWhenTableNotExist)
        {
            try
            {
                // Reset first, so any early return or caught exception leaves the instance in the
                // unusable state that the other methods check for.
                _DataProvide = null;
                sqlitedb_connection_str = string.Empty;
                // The file lives under the configured root, in a folder named by the site id, then
                // in a db subfolder.
                string dbFilePath = Path.Combine(Config.DBFilePath, AsApplication.Config.SiteID.ToString(), "db", PublicClass.chatAndMsgDbFileName);
                if (string.IsNullOrEmpty(dbFilePath))
                {
                    return;
                }

                bool isExistDB = DiskFileManage.FileExists(dbFilePath);
                // The file is created only when the caller asked for it. The existence flag is
                // read again afterwards, so a failed creation still leads to the early return
                // below.
                if (isDealDbFileWhenFileNotExist && !isExistDB)
                {
                    DiskFileManage.CreateDBFile(dbFilePath);
                    CreateTable();
                    isExistDB = DiskFileManage.FileExists(dbFilePath);
                }
                if (!isExistDB)
                {
                    return;
                }

                sqlitedb_connection_str = string.Format("Data Source={0}", dbFilePath);

                _DataProvide = new SQLiteDBHelper(sqlitedb_connection_str);

                // Table creation on an existing file is opt-in. Instance() passes false, so
                // callers that rely on it must call CheckExistTable and CreateTable themselves.
                if (isDealTableWhenTableNotExist && _DataProvide != null)
                {
                    bool isExist = CheckExistTable();
                    if (!isExist)
                    {
                        bool isSucc = CreateTable();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.ctor");
            }

        }


        /// <summary>
        /// 批量添加数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddList(List<tbchatmessageModel> itemList)
        {
            // Inserts many rows through a single helper call, with one parameter array per row.
            bool res = false;

            try
            {
                // A null or empty list, or an unusable instance, returns false without touching
                // the database.
                if (itemList == null || itemList.Count <= 0 || string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                string error = string.Empty;

                // One statement text is shared by every row; only the parameter array differs from
                // row to row.
                string sqlStr = string.Format("INSERT INTO tbchatmessage({0}) VALUES ({1})", addFileds, addFiledsValue);
                List<System.Data.SQLite.SQLiteParameter[]> linkParamters = new List<System.Data.SQLite.SQLiteParameter[]>();

                foreach (var item in itemList)
                {
                    // Rows without an id are dropped silently. For example, three items where one
                    // has an empty id produce two parameter arrays.
                    if (string.IsNullOrEmpty(item.id))
                    {
                        continue;
                    }

                    var param = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@id", item.id),
                        new SQLiteParameter("@chatid", item.chatid),
                        new SQLiteParameter("@datamonth", item.datamonth),
                        new SQLiteParameter("@msgtype", item.msgtype),
                        new SQLiteParameter("@sendtime", item.sendtime),
                        new SQLiteParameter("@content", item.content),
                        new SQLiteParameter("@name", item.name),
                        new SQLiteParameter("@msgsource", item.msgsource),
                        new SQLiteParameter("@ticks", item.ticks),
                        new SQLiteParameter("@param1", item.param1),
                        new SQLiteParameter("@param2", item.param2),
                        new SQLiteParameter("@param3", item.param3),
                        new SQLiteParameter("@param4", item.param4),
                        new SQLiteParameter("@param5", item.param5),
                        new SQLiteParameter("@param6", item.param6),
                        new SQLiteParameter("@param7", item.param7),
                        new SQLiteParameter("@param8", item.param8),
                        new SQLiteParameter("@param9", item.param9),
                        new SQLiteParameter("@param10", item.param10),
                        new SQLiteParameter("@param11", item.param11),
                        new SQLiteParameter("@param12", item.param12),
                        new SQLiteParameter("@param13", item.param13),
                        new SQLiteParameter("@param14", item.param14),
                        new SQLiteParameter("@param15", item.param15)
                    };


                    linkParamters.Add(param);
                }

                // All rows go in one call with a fixed 300 second timeout. The result is treated
                // as a count: zero or below means failure, and the error text, if any, is logged.
                long res1 = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime3(sqlStr, linkParamters, 300, ref error, true);      //timeout
                if (res1 <= 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("批量添加数据失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    // A non-empty error text on success is logged but does not change the true
                    // result.
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("批量添加数据成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.Add");
                res = false;
                return res;
            }


            return res;
        }


        /// <summary>
        /// 添加数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddData(tbchatmessageModel item, int timeout = 15)
        {
            // Single-row insert that uses the same column mapping as AddList but takes a timeout
            // from the caller.
            bool res = false;

            try
            {
                // A missing id is rejected here, before any SQL is built.
                if (item == null || string.IsNullOrEmpty(item.id) || string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                // A zero or negative timeout falls back to 15 seconds; the same rule recurs in
                // every method that takes a timeout.
                if (timeout <= 0)
                {
                    timeout = 15;
                }

                string error = string.Empty;

                string sqlStr = string.Format("INSERT INTO tbchatmessage ({0}) VALUES ({1})", addFileds, addFiledsValue);
                var param = new SQLiteParameter[]
                {
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@chatid", item.chatid),
                    new SQLiteParameter("@datamonth", item.datamonth),
                    new SQLiteParameter("@msgtype", item.msgtype),
                    new SQLiteParameter("@sendtime", item.sendtime),
                    new SQLiteParameter("@content", item.content),
                    new SQLiteParameter("@name", item.name),
                    new SQLiteParameter("@msgsource", item.msgsource),
                    new SQLiteParameter("@ticks", item.ticks),
                    new SQLiteParameter("@param1", item.param1),
                    new SQLiteParameter("@param2", item.param2),
                    new SQLiteParameter("@param3", item.param3),
                    new SQLiteParameter("@param4", item.param4),
                    new SQLiteParameter("@param5", item.param5),
                    new SQLiteParameter("@param6", item.param6),
                    new SQLiteParameter("@param7", item.param7),
                    new SQLiteParameter("@param8", item.param8),
                    new SQLiteParameter("@param9", item.param9),
                    new SQLiteParameter("@param10", item.param10),
                    new SQLiteParameter("@param11", item.param11),
                    new SQLiteParameter("@param12", item.param12),
                    new SQLiteParameter("@param13", item.param13),
                    new SQLiteParameter("@param14", item.param14),
                    new SQLiteParameter("@param15", item.param15)
                };
                int res1 = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sqlStr, param, timeout, ref error, true);
                // Zero or below counts as failure, so a call that inserts no row returns false.
                if (res1 <= 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("添加数据失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("添加数据成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.Add");
                res = false;
                return res;
            }

            return res;
        }


        /// <summary>
        /// 更新数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateData(Dictionary<string, object> objModify, string sWhere, int timeout = 15)
        {
            // Builds "UPDATE ... SET col=@col,..." from the dictionary keys and binds each value
            // under the same name.
            bool res = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                // An empty or null dictionary returns false, because a SET clause needs at least
                // one column.
                if (objModify == null || objModify.Count < 1)
                {
                    return res;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                int i = 0;

                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append("UPDATE tbchatmessage SET ");

                // One parameter per key; i indexes both the array and the comma placement.
                var param = new System.Data.SQLite.SQLiteParameter[objModify.Count];
                foreach (KeyValuePair<String, object> kvp in objModify)
                {
                    param[i] = new System.Data.SQLite.SQLiteParameter(string.Format("@{0}", kvp.Key), kvp.Value);
                    if (i > 0)
                    {
                        sbSQL.Append(",");
                    }

                    // Keys are written into the SQL text unchanged, as both column names and
                    // parameter names, so each key must be an actual column. Example:
                    // {content:"hi", name:"Li"} with sWhere "id='7'" gives "UPDATE tbchatmessage
                    // SET content=@content,name=@name WHERE id='7'".
                    sbSQL.Append(kvp.Key).Append("=").Append("@").Append(kvp.Key);
                    i++;
                }


                // When sWhere is empty, no WHERE clause is added and every row in the table is
                // updated.
                if (!string.IsNullOrEmpty(sWhere))
                {
                    // sWhere is appended as raw SQL text; any values inside it are not bound as
                    // parameters.
                    sbSQL.Append(" WHERE ").Append(sWhere);
                }

                string error = string.Empty;

                int result = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sbSQL.ToString(), param, timeout, ref error, true);
                // A result of 0 counts as failure, so an update that matches no rows returns
                // false.
                if (result <= 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("更新数据失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("更新数据成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.Modify");
                res = false;
                return res;
            }

            return res;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteData(string sWhere, int timeout = 15)
        {
            // Deletes the rows that match a raw SQL condition given by the caller.
            bool res = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                // Unlike UpdateData, an empty condition is refused, so this method cannot clear
                // the whole table.
                if (string.IsNullOrEmpty(sWhere))
                {
                    return res;
                }

                // Example: "chatid='c1'" gives "DELETE FROM tbchatmessage WHERE chatid='c1'".
                string sqlStr = string.Format("DELETE FROM tbchatmessage WHERE {0}", sWhere);

                string error = string.Empty;

                int result = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sqlStr, null, timeout, ref error, true);
                // A delete that removes nothing also counts as failure and returns false.
                if (result <= 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("删除数据失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("删除数据成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.Delete");
                res = false;
                return res;
            }

            return res;
        }

        /// <summary>
        /// 检查表是否存在
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckExistTable(int timeout = 15)
        {
            // Counts the sqlite_master entries of type table named tbchatmessage; any count above
            // zero means the table exists.
            bool res = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                string sqlStr = "SELECT COUNT(*) FROM sqlite_master where type='table' and name='tbchatmessage'";
                string error = string.Empty;
                object result = _DataProvide.GetExecuteScalarDataWithParamWithTime(sqlStr, null, timeout, ref error);
                int resInt = 0;
                bool isExist = false;
                // A null scalar leaves resInt at 0, so the method reports the table as missing.
                if (result != null)
                {
                    isExist = true;
                    resInt = result.ToInt();
                }

                if (resInt <= 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("检查数据库表是否存在失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("检查数据库表是否存在成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.CheckExistTable");
                res = false;
                return res;
            }

            return res;
        }

        /// <summary>
        /// 创建表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreateTable(int timeout = 15)
        {
            // Runs the stored CREATE TABLE statement. Because that statement has no IF NOT EXISTS,
            // running it when the table already exists makes SQLite raise an error, which ends in
            // false.
            bool res = false;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return res;
                }

                if (timeout <= 0)
                {
                    timeout = 15;
                }

                string sqlStr = createTableSqlText;
                string error = string.Empty;
                int result = _DataProvide.ExecuteSqlWithTransactionWithParamWithTime1(sqlStr, null, timeout, ref error, true);
                // Unlike the other write methods, only a negative result counts as failure here; a
                // zero result counts as success.
                if (result < 0)
                {
                    res = false;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("创建数据库表失败，错误原因为：{0}", error));
                    }
                }
                else
                {
                    res = true;
                    if (!string.IsNullOrEmpty(error))
                    {
                        ErrorLog.AddLog(string.Format("创建数据库表成功，但回传消息为：{0}", error));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.CreateTable");
                res = false;
                return res;
            }

            return res;
        }


        /// <summary>
        /// 获取数据库表的结构
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Data.DataTable GetDBTableStructure()
        {
            System.Data.DataTable resDataTable = null;

            try
            {
                if (string.IsNullOrEmpty(sqlitedb_connection_str) || _DataProvide == null)
                {
                    return resDataTable;
                }


                string sqlStr = "PRAGMA TABLE_INFO (tbchatmessage)";
                string error = string.Empty;


                // Uses a fixed 30 second timeout, since this method has no timeout parameter.
                resDataTable = _DataProvide.GetDataTableWithParamWithTime(sqlStr, null, 30, ref error);

                if (!string.IsNullOrEmpty(error))
                {
                    ErrorLog.AddLog(string.Format("获取数据库表的结构成功，但回传消息为：{0}", error));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.GetDBTableStructure");
            }

            return resDataTable;
        }

        /// <summary>
        /// 获取数据库表的最大ticks
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetDBTableMaxTicks()
        {
            // Returns the largest ticks value, or 0 when the instance is unusable, the query fails
            // or the value is negative.
            long result = 0;

            try
            {
                if (sqlitedb_connection_str.IsEmpty() || _DataProvide == null)
                {
                    return result;
                }


                string sqlStr = "SELECT MAX(ticks) FROM tbchatmessage";
                string error = string.Empty;

                // On an empty table MAX returns a single NULL row, so the conversion below decides
                // the result in that case.
                DataTable dt = _DataProvide.GetDataTableWithParamWithTime(sqlStr, null, 120, ref error);

                if (!string.IsNullOrEmpty(error))
                {
                    ErrorLog.AddLog(string.Format("获取数据库表的最大ticks，但回传消息为：{0}", error));
                }

                // Only the first cell of the first row is read, because MAX without GROUP BY
                // yields a single value.
                if (dt != null && dt.Rows.Count > 0)
                {
                    result = dt.Rows[0][0].ToLong();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.GetDBTableMaxTicks");
            }
            finally
            {
                // Runs even after an exception and clamps any negative result to 0, so callers
                // always receive a non-negative value.
                if (result < 0)
                {
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// 按chatId集合获取消息列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable GetChatMessageByChatIds(List<string> chatIds)
        {
            // Fetches every column of all messages belonging to the given chats, newest sendtime
            // first.
            DataTable result = null;
            try
            {
                // A null chatIds throws at this check and is caught below, so null input also
                // yields null.
                if (sqlitedb_connection_str.IsEmpty() || _DataProvide == null || chatIds.Count == 0)
                {
                    return result;
                }
                StringBuilder sbIds = new StringBuilder();
                var param = new SQLiteParameter[chatIds.Count];
                // Each id gets its own numbered placeholder, so the ids are bound as parameters
                // rather than spliced into the SQL. For example, ["a","b"] gives
                // "@chatid0,@chatid1", bound to "a" and "b".
                for (int i = 0; i < chatIds.Count; i++)
                {
                    if (i > 0)
                    {
                        sbIds.Append(",");
                    }
                    sbIds.Append("@chatid").Append(i);
                    param[i] = new SQLiteParameter(string.Format("@chatid{0}", i), chatIds[i]);
                }
                string sqlStr = @"SELECT {0} FROM tbchatmessage WHERE chatid in ({1}) ORDER BY sendtime desc";
                sqlStr = string.Format(sqlStr, addFileds, sbIds.ToString());
                string error = string.Empty;
                // Uses a fixed 120 second timeout. The result is null if an exception is caught.
                result = _DataProvide.GetDataTableWithParamWithTime(sqlStr, param, 120, ref error);
                if (!string.IsNullOrEmpty(error))
                {
                    ErrorLog.AddLog(string.Format("获取数据库表的结构成功，但回传消息为：{0}", error));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DP_tbchatmessage.GetChatMessageByChatIds");
            }
            return result;
        }
    }
}
