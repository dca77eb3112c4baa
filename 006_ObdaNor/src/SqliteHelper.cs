/*
 * Wraps System.Data.SQLite access to a database file so that each call opens its own connection
 * from a file path, runs one statement or a batch, and closes the connection before returning.
 * GetConnection and the GetCommand overloads are the building blocks. The query, scalar, non-query
 * and transaction methods all call GetConnection, and those that take parameters also call the
 * connection-taking GetCommand. No connection is shared between calls; the only shared state is a
 * static reader-writer lock, which only the unparameterised ExecuteNonQuery takes. Failures are
 * rethrown as a plain Exception carrying only the original message, so callers cannot catch
 * SQLiteException by type.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

namespace ObdaNor
{
    public class SqliteHelper
    {
        /// <summary>
        /// Process-wide lock shared by every caller of the class. Only the two-argument
        /// ExecuteNonQuery takes it, as a writer, so those writes run one at a time while all other
        /// methods ignore it.
        /// </summary>
        private static System.Threading.ReaderWriterLock m_lock = new System.Threading.ReaderWriterLock();

        /// <summary>  
        /// 得到SQLiteConnection连接  
        /// </summary>  
        /// <param name="path"> 数据库 连接路径</param>  
        /// <returns>SQLiteConnection</returns>  
        public static SQLiteConnection GetConnection(string path) {
            SQLiteConnection con = null;
            try {
                // The connection string holds only the data source, e.g. path "data.db" gives
                // "Data Source =data.db".
                string connectionstring = "Data Source =" + path;
                con = new SQLiteConnection(connectionstring);
                // A freshly constructed connection is closed, so Open always runs here.
                if (con.State != ConnectionState.Open) {
                    con.Open();
                }
            } catch (Exception ex) { throw new Exception(ex.Message.ToString()); }
            // The returned connection is already open; the caller owns it and must close it.
            return con;
        }

        /// <summary>  
        /// 得到SQLiteCommand  
        /// </summary>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        /// <returns>SQLiteCommand</returns>  
        public static SQLiteCommand GetCommand(string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            // The command has no connection and cannot run until one is set, as ExecuteTrans does
            // before executing each command.
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            // A null parameter array is allowed and simply adds nothing.
            if (cmdParms != null) {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }

        /// <summary>  
        /// 得到SQLiteCommand  
        /// </summary>  
        /// <param name="con">SQLiteConnection连接</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        /// <returns>SQLiteCommand</returns>  
        public static SQLiteCommand GetCommand(SQLiteConnection con, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            SQLiteCommand cmd = new SQLiteCommand();
            // Binds the caller's connection; the command itself neither opens nor closes it.
            cmd.Connection = con;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            if (cmdParms != null) {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }

        /// <summary>
        /// 实现一个事务，此事务需要本机支持事务。
        /// </summary>
        public static bool ExecuteTrans(string path, SQLiteCommand[] cmds) {
            SQLiteConnection conn = null;
            SQLiteTransaction trans = null;
            bool blResult = false;
            try {
                conn = GetConnection(path);
                // All commands run inside one transaction on one new connection, so either every
                // statement commits or none does.
                trans = conn.BeginTransaction();
                for (int pos = 0; pos < cmds.Length; pos++) {
                    SQLiteCommand cmd = cmds[pos];
                    // Each command's Connection and Transaction are overwritten, so commands built
                    // by the connection-less GetCommand work here, and any connection they held
                    // before is replaced.
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    // Commands run in array order; the first one that throws stops the loop and
                    // jumps to the rollback.
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();//提交事务
                // The method either returns true or throws; no path returns false. An empty array
                // begins and commits an empty transaction and returns true.
                blResult = true;
            } catch (Exception ex) {
                // trans is null only when opening or beginning the transaction failed, in which
                // case nothing was written.
                if (trans != null)
                    trans.Rollback();
                throw new Exception(ex.Message.ToString());
            } finally {
                // The connection is closed on both success and failure, while the commands still
                // hold references to it afterwards.
                if (conn != null)
                    conn.Close();
            }
            return blResult;
        }

        /// <summary>
        /// 执行SQLite事务
        /// </summary>
        /// <param name="path">SQLite数据库文件路径</param>
        /// <param name="cmds">SQLiteCommand数组对象</param>
        public static bool ExecuteTrans(string path, List<SQLiteCommand> cmds) {
            SQLiteConnection conn = null;
            SQLiteTransaction trans = null;
            bool blResult = false;
            try {
                conn = GetConnection(path);
                trans = conn.BeginTransaction();

                // Same as the array overload but walks the list with foreach; a null list throws
                // inside the try and is rethrown as a plain Exception.
                foreach (SQLiteCommand cmd in cmds) {
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();//提交事务
                blResult = true;
            } catch (Exception ex) {
                if (trans != null)
                    trans.Rollback();
                throw new Exception(ex.Message.ToString());
            } finally {
                if (conn != null)
                    conn.Close();
            }
            return blResult;
        }

        /// <summary>  
        /// 得到DataSet  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <returns>DataSet</returns>  
        public static DataSet GetDataSet(string path, string cmdText) {
            SQLiteConnection conn = null;
            DataSet ds = new DataSet();
            try {
                try {
                    conn = GetConnection(path);
                    // The text runs without parameters, so any values must already be inside the
                    // SQL string.
                    SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);
                    SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                    // Fill adds one table per result set the SQL returns; for example "SELECT a
                    // FROM t; SELECT b FROM u" gives ds.Tables[0] and ds.Tables[1].
                    sda.Fill(ds);
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                // The adapter leaves an already open connection open, so it is closed here.
                if (conn != null)
                    conn.Close();
            }
            return ds;
        }

        /// <summary>  
        /// 得到DataSet  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        /// <returns>DataSet</returns>  
        public static DataSet GetDataSet(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            SQLiteConnection conn = null;
            DataSet ds = new DataSet();
            try {
                try {
                    conn = GetConnection(path);
                    // Parameters are attached to the command; with CommandType.Text they supply
                    // the placeholders in cmdText.
                    SQLiteCommand cmd = GetCommand(conn, cmdText, cmdType, cmdParms);
                    SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(ds);
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (conn != null)
                    conn.Close();
            }
            return ds;
        }

        /// <summary>  
        /// 得到DataTable  
        /// </summary>  
        public static DataTable GetDataTable(string path, string cmdText) {
            SQLiteConnection conn = null;
            SQLiteDataReader sdr = null;
            DataTable dt = new DataTable();
            try {
                try {
                    conn = GetConnection(path);
                    SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);
                    // CloseConnection ties the connection to the reader, so closing the reader in
                    // finally also closes the connection.
                    sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // Load reads the whole result into the table, so the returned table needs no
                    // open connection.
                    dt.Load(sdr);
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (sdr != null)
                    sdr.Close();

                // Closing an already closed connection does nothing, so this second close is
                // harmless and covers failures that happen before the reader exists.
                if (conn != null)
                    conn.Close();
            }
            return dt;
        }

        /// <summary>  
        /// 得到DataTable  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        /// <returns>DataTable</returns>  
        public static DataTable GetDataTable(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            SQLiteConnection conn = null;
            SQLiteDataReader sdr = null;
            DataTable dt = new DataTable();
            try {
                try {
                    conn = GetConnection(path);
                    SQLiteCommand cmd = GetCommand(conn, cmdText, cmdType, cmdParms);
                    sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    dt.Load(sdr);
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (sdr != null)
                    sdr.Close();

                if (conn != null)
                    conn.Close();
            }
            return dt;
        }

        /// <summary>  
        /// 执行SQLiteCommand  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        public static int ExecuteNonQuery(string path, string cmdText) {
            SQLiteConnection conn = null;
            int val;
            try {
                try {
                    // An argument of -1 waits with no timeout until no other writer holds the
                    // lock.
                    m_lock.AcquireWriterLock(-1);
                    conn = GetConnection(path);
                    SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);
                    // Returns the number of rows changed by the statement, e.g. an UPDATE matching
                    // 3 rows gives 3.
                    val = cmd.ExecuteNonQuery();
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (conn != null)
                    conn.Close();

                // The lock is released after the connection closes, so the next writer starts only
                // once this writer's connection is gone.
                m_lock.ReleaseWriterLock();
            }
            return val;
        }

        /// <summary>  
        /// 执行SQLiteCommand  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        public static int ExecuteNonQuery(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            SQLiteConnection conn = null;
            int num3;
            try {
                try {
                    conn = GetConnection(path);
                    SQLiteCommand cmd = GetCommand(conn, cmdText, cmdType, cmdParms);
                    // Unlike the two-argument overload, this runs without the static lock.
                    num3 = cmd.ExecuteNonQuery();
                    // Clearing removes the caller's parameter objects from this command after it
                    // runs; this step is skipped when execution throws.
                    cmd.Parameters.Clear();
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (conn != null)
                    conn.Close();
            }
            return num3;
        }

        /// <summary>  
        /// 执行SQLiteCommand  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        public static string ExecuteScalar(string path, string cmdText) {
            SQLiteConnection conn = null;
            string val;
            try {
                try {
                    conn = GetConnection(path);
                    SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);
                    // ExecuteScalar gives the first column of the first row. With no rows it
                    // returns null, and calling ToString on null throws, which is rethrown as a
                    // plain Exception.
                    val = cmd.ExecuteScalar().ToString();
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (conn != null)
                    conn.Close();
            }
            return val;
        }

        /// <summary>  
        /// 执行SQLiteCommand  
        /// </summary>  
        /// <param name="path">数据库连接文件路径</param>  
        /// <param name="cmdText">Sql语句</param>  
        /// <param name="cmdType">命令类型</param>  
        /// <param name="cmdParms">Sql参数</param>  
        public static object ExecuteScalar(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms) {
            SQLiteConnection conn = null;
            object val;
            try {
                try {
                    conn = GetConnection(path);
                    SQLiteCommand cmd = GetCommand(conn, cmdText, cmdType, cmdParms);
                    // The raw value is returned: null when the query yields no rows, otherwise the
                    // first column of the first row, with DBNull for SQL NULL.
                    val = cmd.ExecuteScalar();
                } catch (Exception ex) {
                    throw new Exception(ex.Message.ToString());
                }
            } finally {
                if (conn != null)
                    conn.Close();
            }
            return val;
        }
    }
}
