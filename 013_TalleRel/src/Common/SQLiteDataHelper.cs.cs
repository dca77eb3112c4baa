/*
 * Wraps database access behind one shared helper instance: GetSqlServer sets its connection
 * string, and every instance method reads it. Callers pass table names, field lists, where clauses
 * and value lists as raw text, which are formatted into SQL and run through Command for
 * non-queries, GetList for row sets, or the QueryExecute methods. Two methods instead build
 * parameterized SQLiteCommand objects without a connection and leave execution to the caller. The
 * static ExecuteSql and GetDBStructure take their own connection string and run one at a time by
 * locking a single shared object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Web;
using TalleRel;

namespace TalleRel.Common
{
    public class SQLiteDataHelper
    {
        /// <summary>
        /// The only instance, created when the type is first used; with the private constructor,
        /// GetSqlServer is the one way callers reach it.
        /// </summary>
        private static SQLiteDataHelper sqlitehelper = new SQLiteDataHelper();
        /// <summary>
        /// Connection string read by all instance methods; it is shared by every caller, so the
        /// most recent GetSqlServer call decides which database each later call uses.
        /// </summary>
        string connection;
        /// <summary>
        /// Shared lock target handed out by GetLockObject_Material; ExecuteSql and GetDBStructure
        /// lock on it so their bodies never overlap within the process.
        /// </summary>
        private static readonly object _Lock_Material = new object();

        private SQLiteDataHelper()
        {
        }

        public SQLiteConnection conn { get; set; }
        public string defaultConnectionString { get; set; }
        public string password { get; set; }

        /// <summary>
        /// Runs one non-query on a fresh connection and returns the affected-row count, but on any
        /// exception it logs the message and returns 0, so callers cannot tell a failure from a
        /// statement that touched no rows.
        /// </summary>
        int Command(string sql)
        {
            SQLiteConnection myConn = new SQLiteConnection(connection);
            try
            {
                SQLiteCommand myCommand = new SQLiteCommand(sql, myConn);
                myConn.Open();
                int result = myCommand.ExecuteNonQuery();
                return result;
            }
            catch (Exception e)
            {
                MyDebug.debug("Command Error:" + e.Message);
                return 0;
            }
            finally
            {
                // Runs on success and failure alike, so the connection opened in the try block is
                // closed before the method returns.
                myConn.Close();
            }
        }
        /// <summary>
        /// Fills and returns a DataTable using System.Data.SqlClient connection and adapter types
        /// built from the shared connection string; the adapter opens and closes the connection
        /// itself during Fill.
        /// </summary>
        DataTable GetList(string sql)
        {
            DataTable dt = null;
            System.Data.SqlClient.SqlConnection myConn = new System.Data.SqlClient.SqlConnection(connection);
            try
            {
                System.Data.SqlClient.SqlDataAdapter myCommand = new System.Data.SqlClient.SqlDataAdapter(sql, myConn);
                dt = new DataTable();
                myCommand.Fill(dt);
                return dt;
            }
            catch (Exception e)
            {
                // Rethrows with only the original message, so the caller sees a plain Exception
                // without the inner stack trace or exception type.
                throw new Exception(e.Message);
            }
        }
 

        /// <summary>
        /// Overwrites the shared connection string and returns the single instance, so the string
        /// must be set through this call before any instance method runs.
        /// </summary>
        public static SQLiteDataHelper GetSqlServer(string connection)
        {
            sqlitehelper.connection = connection;
            return sqlitehelper;
        }

        /// <summary>
        /// tableName 表名，field 字段名不加括号
        /// </summary>
        public DataTable GetList(string tableName, string field)
        {
            // Field and table text go into the SQL as given, so several fields must already be
            // comma-separated, for example field "id,name".
            string sql = string.Format("select {0} from {1}", field, tableName);
            return GetList(sql);
        }
        /// <summary>
        /// tableName表名，field字段,where条件，不要加where
        /// </summary>
        public DataTable GetList(string tableName, string field,string where)
        {
            string sql = string.Format("select {0} from {1} where {2}", field,tableName,where);
            return GetList(sql);
        }
        /// <summary>
        /// tableName表名，field字段,where条件，不要加where,idField主键,page页码（从1开始），size页面记录数
        /// </summary>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size)
        {
            // Skips earlier pages by excluding the first (page-1)*size ids; for page 3 and size 10
            // this produces "select top 10 ... where id not in (select top 20 id from T where W)
            // and (W)". Page 1 gives a top 0 subquery, so no rows are excluded. The where text
            // appears twice, so it must be valid both inside the subquery and in parentheses.
            string sql = string.Format("select top {0} {1} from {2} where {3} not in (select top {4} {5} from {6} where {7}) and ({8})", size, field, tableName, idField, (page - 1) * size, idField, tableName, where, where);
            return GetList(sql);
        }
        /// <summary>
        /// tableName表名，field字段,where条件，不要加where,order排列依据字段
        /// </summary>
        public DataTable GetList(string tableName, string field, string where,string order)
        {
            string sql = string.Format("select {0} from {1} where {2} order by {3}", field, tableName, where, order);
            return GetList(sql);
        }
        /// <summary>
        /// tableName表名，field字段,where条件，不要加where,idField主键,page页码（从1开始），size页面记录数,order排列依据字段
        /// </summary>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size, string order)
        {
            // Same paging as the overload without order, plus an order by on the outer query only;
            // the inner top n subquery has no ordering of its own.
            string sql = string.Format("select top {0} {1} from {2} where {3} not in (select top {4} {5} from {6} where {7}) and ({8}) order by {9}", size, field, tableName, idField, (page - 1) * size, idField, tableName, where, where, order);
            return GetList(sql);
        }
        /// <summary>
        /// 查询标量数据,tableNam表名，field字段，where条件
        /// </summary>
        public object GetQuery(string tableName, string field,string where)
        {
            string sql = string.Format("select {0} from {1} where {2}",field,tableName,where);
            return QueryExecuteScalar(sql);
        }
        /// <summary>
        /// 查询标量数据,tableName表名，field字段
        /// </summary>
        public object GetQuery(string tableName, string field)
        {
            string sql = string.Format("select {0} from {1}",field,tableName);
            return QueryExecuteScalar(sql);
        }
        /// <summary>
        /// Returns the first column of the first row, or null when no row matches. Unlike Command,
        /// exceptions from Open or ExecuteScalar are not caught and reach the caller.
        /// </summary>
        public object QueryExecuteScalar(string sql)
        {
            SQLiteConnection conn=null;
            SQLiteCommand cmd=null;
            object result=null;
            // LockHistoryClass.LockFlagEnter and LockFlagExit bracket the connection work here and
            // in QueryExecuteNonQuery and both Insert overloads.
            LockHistoryClass.LockFlagEnter();
            conn=new SQLiteConnection(connection);
            cmd = new SQLiteCommand(sql, conn);
            conn.Open();
            result=cmd.ExecuteScalar();
            LockHistoryClass.LockFlagExit();
            return result;
        }
        /// <summary>
        /// Same steps as QueryExecuteScalar, but returns the ExecuteNonQuery row count boxed as an
        /// object.
        /// </summary>
        public object QueryExecuteNonQuery(string sql)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;
            object result = null;
            LockHistoryClass.LockFlagEnter();
            conn = new SQLiteConnection(connection);
            cmd = new SQLiteCommand(sql, conn);
            conn.Open();
            result = cmd.ExecuteNonQuery();
            LockHistoryClass.LockFlagExit();
            return result;
        }

        /// <summary>
        /// 执行删除数据表，tableName 表名，where 查询条件
        /// </summary>
        public int Delete(string tableName, string where)
        {
            // An empty where text yields "where " with nothing after it, so the caller must always
            // supply a condition.
            string sql = string.Format("delete from {0} where {1}", tableName, where);
            return Command(sql);
        }
        /// <summary>
        /// 执行更新数据表，tableName 表名，updateData 更新数据，where 查询条件
        /// updateData="productname='123',productType='111'"
        /// </summary>
        public int Update(string tableName, string updateData, string where)
        {
            // updateData is placed after set as written, so each string value needs its own
            // quotes, as in the summary example.
            string sql = string.Format("update {0} set {1} where {2}", tableName, updateData, where);
            return Command(sql);
        }
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <returns></returns>
        public int Insert(string tableName, string insertData)
        {
            string sql;
            int returnData;
            LockHistoryClass.LockFlagEnter();
            // insertData must include the parentheses, for example "(1,'a')" gives "Insert into T
            // Values(1,'a')", and it must list a value for every column in table order.
            sql = string.Format("Insert into {0} Values{1}", tableName, insertData);
            returnData = Command(sql);
            LockHistoryClass.LockFlagExit();
            return returnData;
        }

        /// <summary>
        /// 插入数据或替换数据
        /// </summary>
        public int Insert(string tableName, string insertData, string deleteData,string id)
        {
            string sql;
            int returnData;
            LockHistoryClass.LockFlagEnter();
            // Builds two statements run as one command; with tableName T, insertData "(1,'a')",
            // deleteData "(1)" and id "cid" it gives "delete from T where cid in(1);Insert into T
            // Values(1,'a')", removing any existing row with that key before inserting.
            sql = string.Format("delete from {0} where {3} in{2};Insert into {0} Values{1}", tableName, insertData, deleteData, id);
            returnData = Command(sql);
            LockHistoryClass.LockFlagExit();
            return returnData;
        }

        public List<T> GetList<T>(string A, string B) where T : class, new()
        {
            return new List<T> { };
        }

        /// <summary>
        /// Returns an unexecuted command with no connection assigned; the caller must set
        /// Connection before running it. The cid value is bound as a parameter rather than pasted
        /// into the SQL.
        /// </summary>
        public SQLiteCommand DeleteByCid(string tbname, string cid)
        {
            string sql;
            SQLiteParameter[] parameters;
            sql = string.Concat("delete from ", tbname, " where cid=@cid");
            parameters = new[]
                        {
                            new SQLiteParameter("@cid", cid)
                        };
            SQLiteCommand command = new SQLiteCommand();
            command.CommandText = sql;
            command.Parameters.AddRange(parameters);
            return command;
        }

        public SQLiteCommand Insert(string tbname, string mobile, string openid, string cid, string avatarurl, string city, string country, string gender,
        string language, string nickName, string province, string age, string sex, string wechatcode, string qq, string groupid, string bisval, string tagval, string remark,
            string createtime, string tick, string type, string source, string mark1 )
        {
            // The first column receives null and the other 23 values are bound by name, so the
            // table must have exactly 24 columns in this order; if the first is an INTEGER PRIMARY
            // KEY, SQLite assigns the next rowid.
            string sql = string.Concat("INSERT INTO ", tbname,
                " VALUES(null,@mobile,@openid,@cid,@avatarurl,@city,@country,@gender,@language,@nickName,@province,@age,@sex,@wechatcode,@qq,@groupid,@bisval,@tagval,@remark,@createtime,@tick,@type,@source,@mark1)");
            SQLiteParameter[] parameters = new[]
            {
                new SQLiteParameter("@mobile", mobile),
                new SQLiteParameter("@openid", openid),
                new SQLiteParameter("@openid", openid),
                new SQLiteParameter("@cid", cid),
                new SQLiteParameter("@avatarurl", avatarurl),
                new SQLiteParameter("@city", city),
                new SQLiteParameter("@country", country),
                new SQLiteParameter("@gender", gender),
                new SQLiteParameter("@language", language),
                new SQLiteParameter("@nickName", nickName),

                new SQLiteParameter("@province", province),
                new SQLiteParameter("@age", age),
                new SQLiteParameter("@sex", sex),
                new SQLiteParameter("@wechatcode", wechatcode),
                new SQLiteParameter("@qq", qq),
                new SQLiteParameter("@groupid", groupid),
                new SQLiteParameter("@bisval", bisval),
                new SQLiteParameter("@tagval", tagval),
                new SQLiteParameter("@remark", remark),
                new SQLiteParameter("@createtime", createtime),

                new SQLiteParameter("@tick", tick),
                new SQLiteParameter("@type", type),
                new SQLiteParameter("@source", source),

                new SQLiteParameter("@mark1", mark1),
            };
            // Like DeleteByCid, the command carries no connection or transaction; the caller
            // supplies them before execution.
            SQLiteCommand command = new SQLiteCommand();
            command.CommandText = sql;
            command.Parameters.AddRange(parameters);
            return command;
        }

        //插入数据 直接使用SQLString
        public static int ExecuteSql(string connectionString, string SQLString)
        {
            // A connection string of exactly "data source" is treated as not configured and
            // returns -1 without touching the database.
            if (connectionString == "data source")
                return -1;
            int cmdresult;
            lock (GetLockObject_Material())
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    SQLiteTransaction tansaction = connection.BeginTransaction();
                    SQLiteCommand command = new SQLiteCommand();
                    command.Connection = connection;
                    command.Transaction = tansaction;
                    SQLiteCommand cmd = command;
                    try
                    {
                        cmd.CommandText = SQLString;
                        int rowAffected = cmd.ExecuteNonQuery();
                        tansaction.Commit();
                        // A successful statement that changed no rows still reports 1, so only a
                        // SQLiteException yields 0; other exception types are not caught and
                        // propagate after the using block disposes the connection.
                        cmdresult = rowAffected > 0 ? rowAffected : 1;
                    }
                    catch (System.Data.SQLite.SQLiteException E)
                    {
                        // Rolls back the transaction so nothing from the failed statement is kept,
                        // then logs the SQL text with the error.
                        tansaction.Rollback();
                        connection.Close();
                        MyDebug.debug("SQL:" + SQLString + " \r\n" + E.Message + E.Source + E.StackTrace);
                        cmdresult = 0;
                    }
                }
            }
            return cmdresult;
        }

        /// <summary>
        /// Returns a DataSet holding one empty DataTable per table name, named after it, so callers
        /// can read column definitions without loading rows. It returns null for the "data source"
        /// placeholder or a null or empty name array.
        /// </summary>
        public static DataSet GetDBStructure(string sConnSettings, string[] sTBName)
        {
            if (sConnSettings == "data source")
                return null;
            if (sTBName == null || sTBName.Length < 1)
                return null;
            lock (GetLockObject_Material())
            {
                using (SQLiteConnection connection = new SQLiteConnection(sConnSettings))
                {
                    DataSet dataset = new DataSet();
                    try
                    {
                        connection.Open();
                        foreach (string text in sTBName)
                        {
                            // Null or empty names are skipped rather than producing an invalid
                            // select.
                            if (string.IsNullOrEmpty(text))
                                continue;
                            try
                            {
                                // LIMIT 0,0 returns no rows while the adapter still builds the
                                // table's columns; a name that fails, such as a missing table, is
                                // silently left out of the result.
                                SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter("select * from " + text + " LIMIT 0,0;", connection);
                                dataAdapter.Fill(dataset, text);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (SQLiteException eb)
                    {
                        // Errors outside the per-table loop, such as a failed Open, are logged,
                        // and the DataSet filled so far is still returned.
                        MyDebug.debug("SQLiteDataHelper.GetDBStructure异常：", eb);
                    }
                    return dataset;
                }
            }
        }

        /// <summary>
        /// Exposes the shared lock object so other code can take the same lock that the static
        /// database methods use.
        /// </summary>
        public static object GetLockObject_Material()
        {
            return _Lock_Material;
        }
    }
}
