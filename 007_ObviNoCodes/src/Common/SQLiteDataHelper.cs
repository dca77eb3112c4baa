/*
 * Static helpers that run SQL against SQLite databases given by connection string: transactional
 * batches, queries into a DataSet, scalar reads, single non-query statements and empty-table
 * schema reads. They serialize access in two separate ways. ExecuteSqlTran and Query bracket their
 * work with LockHistoryClass.LockFlagEnter and LockFlagExit, and ExecuteSql and GetDBStructure
 * share a monitor on the object from GetLockObject_Material. ExecuteScalar uses neither. Most
 * failures are logged through ErrorLog and turned into sentinel results (false, null, an empty
 * DataSet, "", 0 or -1), so callers must check the return value instead of catching exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace ObviNo.Codes.Common
{
    public class SQLiteDataHelper
    {
        /// <summary>
        /// Single instance built by the static constructor; the private constructor keeps other
        /// code from creating one.
        /// </summary>
        private static SQLiteDataHelper sqlitehelper;

        /// <summary>
        /// Connection string read only by GetList, which passes it to SqlClient rather than SQLite.
        /// </summary>
        private string connection;

        /// <summary>
        /// Monitor object shared by ExecuteSql and GetDBStructure so they never run at the same
        /// time in this process.
        /// </summary>
        private static readonly object _Lock_Material;

        private SQLiteDataHelper()
        {
        }

        /// <summary>
        /// Opens a new connection from conn1 for each call and returns the affected-row count. Any
        /// exception yields 0, which looks the same as a statement that matched no rows. The
        /// finally block closes the connection on both paths.
        /// </summary>
        private int Command(string sql, string conn1)
        {
            SQLiteConnection connection = new SQLiteConnection(conn1);
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(sql, connection);
                connection.Open();

                return cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// 查询数据表
        /// </summary>
        /// <param name="sql">sql 查询语句</param>
        /// <returns>返回要查询的数据表</returns>
        private DataTable GetList(string sql)
        {
            DataTable dt = null;
            // SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards,
            // so no explicit Open is needed here.
            SqlConnection connection = new SqlConnection(this.connection);
            try
            {
                SqlDataAdapter dap = new SqlDataAdapter(sql, connection);
                dt = new DataTable();
                dap.Fill(dt);

                return dt;
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception carrying only the message, so callers see neither
                // the provider exception type nor the original stack trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 执行sql语句的事务处理
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="SQLStringList">SQL命令字符串列表</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExecuteSqlTran(string connectionString, List<string> SQLStringList)
        {
            // Only an empty string is rejected here; null goes on to the SQLiteConnection
            // constructor.
            if (connectionString == "") return false;
            LockHistoryClass.LockFlagEnter();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                // All statements share this one transaction, so the batch is all-or-nothing: a
                // failure on statement 3 of 5 also undoes statements 1 and 2.
                SQLiteTransaction tran = conn.BeginTransaction();
                SQLiteCommand cmd = new SQLiteCommand();
                {
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    try
                    {
                        for (int n = 0; n < SQLStringList.Count; n++)
                        {
                            string strsql = SQLStringList[n].ToString();
                            // Entries whose trimmed length is 0 or 1, such as "" or ";", are
                            // skipped instead of being executed.
                            if (strsql.Trim().Length > 1)
                            {
                                cmd.CommandText = strsql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return true;
                    }
                    catch (SQLiteException ex)
                    {
                        tran.Rollback();
                        ErrorLog.AddErrorLog(ex, "ExecuteSqlTran" + connectionString + ex.Message + ex.Source + ex.StackTrace);
                        return false;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                }
            }
        }


        /// <summary>
        /// 执行sql语句的事务处理
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="SQLStringList">SQL命令字符串列表</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExecuteSqlTran(string connectionString, List<string> SQLStringList, List<SQLiteParameter[]> paraslist)
        {
            if (connectionString == "") return false;
            LockHistoryClass.LockFlagEnter();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                // Same all-or-nothing batch as the overload above, but each statement is bound to
                // its own parameter array.
                SQLiteTransaction tran = conn.BeginTransaction();
                SQLiteCommand cmd = new SQLiteCommand();
                {
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    try
                    {
                        for (int n = 0; n < SQLStringList.Count; n++)
                        {
                            string strsql = SQLStringList[n].ToString();
                            if (strsql.Trim().Length > 1)
                            {
                                cmd.CommandText = strsql;
                                // Cleared before each statement so parameters from the previous
                                // statement are not carried over.
                                cmd.Parameters.Clear();
                                // paraslist is matched to SQLStringList by position, so it needs
                                // at least as many entries. A skipped blank statement still uses
                                // up its index: with ["", "UPDATE …"], paraslist[1] goes to the
                                // UPDATE.
                                cmd.Parameters.AddRange(paraslist[n]);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return true;
                    }
                    catch (SQLiteException ex)
                    {
                        tran.Rollback();
                        ErrorLog.AddErrorLog(ex, "ExecuteSqlTran" + connectionString + ex.Message + ex.Source + ex.StackTrace);
                        return false;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                }
            }
        }
        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString)
        {
            // Returns null only for an empty connection string. Once past this check, the method
            // always returns a DataSet, even after a logged error.
            if (connectionString == "") return null;
            LockHistoryClass.LockFlagEnter();
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    // opened inside the try, so that a connection that fails to open still releases the lock
                    if (connection.State != ConnectionState.Open) connection.Open();
                    SQLiteDataAdapter command = new SQLiteDataAdapter(SQLString, connection);
                    // The result table is named "ds". After a logged SQLiteException the returned
                    // DataSet may have no tables, so callers should check Tables.Count before
                    // reading Tables[0].
                    command.Fill(ds, "ds");
                }
                catch (SQLiteException ex)
                {
                    ErrorLog.AddErrorLog(ex, "Query" + connectionString);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                return ds;
            }
        }

        /// <summary>
        /// 执行带参数的查询语句，返回DataSet
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="SQLString">查询语句</param>
        /// <param name="para">查询参数</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString, SQLiteParameter[] para)
        {
            if (connectionString == "") return null;
            LockHistoryClass.LockFlagEnter();
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    // opened inside the try, so that a connection that fails to open still releases the lock
                    if (connection.State != ConnectionState.Open) connection.Open();
                    SQLiteCommand command = new SQLiteCommand(SQLString, connection);
                    // para must not be null; unlike ExecuteSql, this method has no null check
                    // before AddRange.
                    command.Parameters.AddRange(para);
                    SQLiteDataAdapter da = new SQLiteDataAdapter(command);
                    da.Fill(ds, "ds");
                }
                catch (SQLiteException ex)
                {
                    ErrorLog.AddErrorLog(ex, "Query" + connectionString);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                return ds;
            }
        }
        /// <summary>
        /// 执行查询语句，返回object
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="sql">查询语句</param>
        /// <returns></returns>
        public static object ExecuteScalar(string connectionString, String sql)
        {
            // Skips the empty-string check and both locks used by the other public methods.
            SQLiteCommand command = null;
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            try
            {
                connection.Open();
                command = new SQLiteCommand(sql, connection);
                // ADO.NET ExecuteScalar returns the first column of the first row: null when there
                // are no rows, DBNull when that value is SQL NULL.
                object obj = command.ExecuteScalar();
                return obj;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ExecuteScalar");
                // Every failure returns an empty string, so a real empty-string result cannot be
                // told apart from an error.
                return "";
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }
        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string connectionString, String SQLString, SQLiteParameter[] para = null)
        {
            // Return values: -1 for an empty connection string, 0 after a rolled-back
            // SQLiteException, otherwise at least 1.
            if (connectionString == "") return -1;
            lock (GetLockObject_Material())
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    // Opened before the try block, so an open failure skips the logging and
                    // propagates to the caller; the using block still disposes the connection.
                    conn.Open();
                    SQLiteTransaction trans = (SQLiteTransaction)conn.BeginTransaction();

                    SQLiteCommand cmds = new SQLiteCommand();
                    cmds.Connection = conn;
                    cmds.Transaction = trans;

                    try
                    {
                        if (para != null && para.Length > 0) cmds.Parameters.AddRange(para);

                        cmds.CommandText = SQLString;

                        int rows = cmds.ExecuteNonQuery();

                        trans.Commit();
                        // A committed statement that affected no rows is still reported as 1. For
                        // example, an UPDATE matching nothing returns 1 rather than 0, so any
                        // positive result means success, not a row count.
                        if (rows <= 0)
                            return 1;
                        return rows;
                    }
                    catch (SQLiteException e)
                    {
                        // Rollback runs in its own try so the connection is closed even if the
                        // rollback throws.
                        try
                        {
                            trans.Rollback();
                        }
                        finally
                        {
                            conn.Close();
                        }
                        ErrorLog.AddErrorLog(e, "ExecuteSql" + SQLString + "\r\n数据库文件：" + connectionString + e.Message + e.Source + e.StackTrace);
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// 获取SQLite数据库中的表结构(通过指定的表名获取表结构)
        /// </summary>
        /// <param name="sConnSettings">连接配置</param>
        /// <param name="sTBName">数据表名</param>
        /// <returns>返回DataSet</returns>
        public static DataSet GetDBStructure(string sConnSettings, string[] sTBName)
        {
            if (sConnSettings == "")
            {
                return null;
            }
            // Returns null for an empty connection string or an empty or null name list, but an
            // empty DataSet when the names are present and none can be read.
            if (sTBName == null || sTBName.Length < 1)
            {
                return null;
            }
            lock (GetLockObject_Material())
            {
                using (SQLiteConnection connection = new SQLiteConnection(sConnSettings))
                {
                    DataSet dSet = new DataSet();
                    try
                    {
                        connection.Open();
                        // Names are processed one at a time, and each successful one adds a
                        // DataTable named exactly as given. Null or empty names are skipped.
                        foreach (string sName in sTBName)
                        {
                            if (string.IsNullOrEmpty(sName))
                            {
                                continue;
                            }

                            try
                            {
                                // The name is quoted as an identifier with inner quotes doubled;
                                // for example, my"t becomes "my""t". The 1<>1 condition matches no
                                // rows, so Fill creates only the columns and their types.
                                SQLiteDataAdapter dAdpter = new SQLiteDataAdapter("select * from  " + "\"" + sName.Replace("\"", "\"\"") + "\"" + " where 1<>1", connection);
                                dAdpter.Fill(dSet, sName);
                            }
                            catch (Exception)
                            {
                                //ignore
                            }
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        ErrorLog.AddErrorLog(ex, "GetDBStructure");
                    }
                    return dSet;
                }
            }
        }


        /// <summary>
        /// 获取专门用于材料图片处理的对象
        /// </summary>
        /// <returns></returns>
        public static object GetLockObject_Material()
        {
            return _Lock_Material;
        }

        /// <summary>
        /// Runs before any static member is used, so GetLockObject_Material never returns null.
        /// </summary>
        static SQLiteDataHelper()
        {
            sqlitehelper = new SQLiteDataHelper();
            _Lock_Material = new object();
        }
    }
}
