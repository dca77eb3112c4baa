/*
 * Wraps System.Data.SQLite for the program's local databases: each query or update helper opens
 * its own connection from the given connection text, runs one command and closes the connection in
 * a finally block. GetConnection and GetCommand are the building blocks that the DataSet,
 * DataTable, non-query, scalar and transaction helpers call in that order. Any failure surfaces as
 * a plain Exception carrying only the original message. The static lock is shared across threads
 * but is taken only by the two-argument ExecuteNonQuery. GetDbDir and ChangePassword are
 * standalone utilities that do not go through GetConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.Threading;

namespace EllaTec.Codes.DBHelper
{
    public class SqliteHelper
    {
        /// <summary>
        /// Static, so one lock covers every thread and every database path; no reader lock is ever
        /// taken, so queries and the other helpers run without waiting on it.
        /// </summary>
        private static ReaderWriterLock s_rwlock = new ReaderWriterLock();  //Sqlite多线程执行操作时提示无法访问已关闭的文件问题，加线程读写锁解决。
        /// <summary>
        /// The folder of the local SQLite databases (the program's data folder, ending with a separator).
        /// </summary>
        public static string GetDbDir()
        {
            // A null or empty setting is returned unchanged, with no separator added.
            string dir = EllaTec.Codes.Pool.SystemPara.LocalDataPath;
            // Either slash counts as a separator, so "C:\data" becomes "C:\data\" while "C:/data/"
            // stays as it is.
            if (!string.IsNullOrEmpty(dir) && !dir.EndsWith("\\") && !dir.EndsWith("/"))
            {
                dir += "\\";
            }
            return dir;
        }

        /// <summary>
        /// Re-keys the database file dbFile from oldPassword to newPassword (an empty old password opens it unkeyed).
        /// </summary>
        public static void ChangePassword(string dbFile, string newPassword, string oldPassword)
        {
            // Without an old password the connection string carries no Password key, so an
            // unencrypted file can be opened and given its first key.
            string conn = "Data Source=" + dbFile + (string.IsNullOrEmpty(oldPassword) ? "" : ";Password=" + oldPassword);
            using (SQLiteConnection con = new SQLiteConnection(conn))
            {
                con.Open();
                // Requires an open connection, which is why Open comes first; the using block
                // disposes the connection afterwards whether or not the re-key succeeds.
                con.ChangePassword(newPassword);
            }
        }

        /// <summary>
        /// 获取SQLite数据库链接
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static SQLiteConnection GetConnection(string path)
        {
            try
            {
                SQLiteConnection con;
                //创建数据库
                if (!path.ToLower().Contains(".db"))
                    path = ".db" + path;
                // The whole path argument is handed to the constructor as a connection string, so
                // callers pass full connection text such as a Data Source entry rather than a bare
                // file name.
                con = new SQLiteConnection(path);
                // A freshly constructed connection is never open, so this always opens it; the
                // caller owns the returned connection and must close it.
                if (con.State != ConnectionState.Open)
                    con.Open();
                return con;
            }
            catch (Exception ex)
            {
                // Rethrowing as a new Exception keeps only the message text; the original
                // exception type, inner exception and stack are not passed on.
                throw new Exception(ex.Message.ToString());

            }
        }

        /// <summary>
        /// 得到SqlCommand对象
        /// </summary>
        /// <param name="cmdText">sql语句</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static SQLiteCommand GetCommand(string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            // No connection is set here, so the caller must assign one before executing;
            // ExecuteTrans does this for every command it receives.
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            // A null parameter array means the command runs with no parameters; a non-null array
            // is added in its given order.
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }    

        /// <summary>
        /// 得到SqlCommand对象
        /// </summary>
        /// <param name="con">数据库链接对象</param>
        /// <param name="cmdText">sql语句</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static SQLiteCommand GetCommand(SQLiteConnection con, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            SQLiteCommand cmd = new SQLiteCommand();   
            // Binding the connection here lets the adapter or reader helpers execute the command
            // directly.
            cmd.Connection = con;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }

        /// <summary>
        /// 执行SQL语句返回DATASET
        /// </summary>
        /// <param name="path">数据库</param>
        /// <param name="cmdText">SQL语句</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string path, string cmdText)
        {
            SQLiteConnection con = null;
            DataSet ds=null;
            // The DataSet is created before the try, but on any failure the method throws instead
            // of returning it.
            ds = new DataSet();
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = new SQLiteCommand(cmdText, con);
                SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                // Fill leaves an already open connection open, so the finally block is what closes
                // it.
                sda.Fill(ds);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
            return ds;
        }

        /// <summary>
        /// 执行SQL语句返回DATASET
        /// </summary>
        /// <param name="path">数据库</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            SQLiteConnection con = null;
            DataSet ds = null;
            ds = new DataSet();
            try
            {

                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = (SQLiteCommand)GetCommand(con, cmdText, cmdType, cmdParms);
                SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                sda.Fill(ds);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
            return ds;
        }


        /// <summary>
        /// 执行SQL语句返回DataTable
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdText">SQL语句</param>
        /// <returns></returns>
        public static DataTable GetDataTable(string path, string cmdText)
        {
            SQLiteConnection con =null;
            SQLiteDataReader reader =null;
             DataTable dt =null;
             dt = new DataTable();
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = new SQLiteCommand(cmdText, con);
                // CloseConnection makes closing the reader also close the connection; the explicit
                // close of the connection in finally then also covers a failure before the reader
                // exists.
                reader = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // Load reads every remaining row from the reader into the table, so the reader is
                // fully consumed before it is closed.
                dt.Load(reader);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                // The reader is closed before the connection; closing an already closed connection
                // is a no-op in ADO.NET.
                if (reader != null)
                    reader.Close();
                if (con != null)
                    con.Close();
            }
            return dt;
        }

        /// <summary>
        /// 执行SQL语句返回DataTable
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static DataTable GetDataTable(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            SQLiteConnection con = null;
            SQLiteDataReader reader = null;
            DataTable dt = null;
            dt = new DataTable();
            try
            {

                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = (SQLiteCommand)GetCommand(con, cmdText, cmdType, cmdParms);
                reader = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.CloseConnection);
                dt.Load(reader);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (con != null)
                    con.Close();
            }
            return dt;
        }


        /// <summary>
        /// 执行SQL语句返回受影响行数
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdText">SQL语句</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string path, string cmdText)
        {
            SQLiteConnection con = null;
            int int_affecteRows = 0;
            try
            {
                // A timeout of -1 waits without limit, so concurrent calls to this overload run
                // one at a time.
                s_rwlock.AcquireWriterLock(-1);
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = new SQLiteCommand(cmdText, con);
                int_affecteRows = cmd.ExecuteNonQuery();
                // Returning inside the try still runs the finally block, so the connection is
                // closed and the writer lock released only after the row count is read.
                return int_affecteRows;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
                // Runs after the connection is closed, so no other writer using this overload gets
                // in while this connection is still open.
                s_rwlock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 执行SQL语句返回受影响行数
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            SQLiteConnection con = null;
            int int_affecteRows = 0;
            try
            {
                // This overload does not take the writer lock, so it is not serialized with the
                // two-argument version.
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = (SQLiteCommand)GetCommand(con, cmdText, cmdType, cmdParms);
                int_affecteRows = cmd.ExecuteNonQuery();
                // Empties the command's parameter collection once execution succeeds; when
                // execution throws, this step is skipped and the parameters stay attached.
                cmd.Parameters.Clear();
                return int_affecteRows;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句返回第一行第一列的内容
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdText">SQL语句</param>
        /// <returns></returns>
        public static string ExecuteScalar(string path, string cmdText)
        {
            SQLiteConnection con = null;
            string string_value;
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = new SQLiteCommand(cmdText, con);
                // ExecuteScalar yields null when the query returns no rows, so ToString then
                // throws and the caller gets a wrapped exception; a SQL NULL comes back as DBNull,
                // whose text is an empty string.
                string_value = cmd.ExecuteScalar().ToString();
                return string_value;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句返回第一行第一列的内容
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">执行命令方式（sql语句还是存储过程）</param>
        /// <param name="cmdParms">命令属性</param>
        /// <returns></returns>
        public static object ExecuteScalar(string path, string cmdText, CommandType cmdType, SQLiteParameter[] cmdParms)
        {
            SQLiteConnection con = null;
            object obj = null;
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                SQLiteCommand cmd = (SQLiteCommand)GetCommand(con, cmdText, cmdType, cmdParms);
                // The raw first-column value is returned unconverted: null when there are no rows,
                // DBNull for a SQL NULL.
                obj = cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
            return obj;

        }

        /// <summary>
        /// 多条sql操作：事务(TRANSACTION)。
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmds">所有sql语句的数组</param>
        /// <returns></returns>
        public static bool ExecuteTrans(string path,SQLiteCommand[] cmds)
        {
            SQLiteConnection con = null;
            SQLiteTransaction trans = null;
            bool returnValue = false;
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                // One transaction on one connection covers every command, so either all of their
                // changes are committed or none are.
                trans = (SQLiteTransaction)con.BeginTransaction();
                foreach (SQLiteCommand cmd in cmds)
                {
                    // Each command is bound to this method's connection and transaction,
                    // overwriting whatever connection it carried; after the method the commands
                    // still point at the now closed connection.
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    // Commands run in array order; the first one that throws skips the rest and
                    // goes to the rollback.
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                // The method either returns true here or throws, so a false result never reaches
                // the caller; an empty array commits an empty transaction and returns true.
                returnValue = true;
            }
            catch (Exception ex)
            {
                // A failure before BeginTransaction leaves trans null, so there is nothing to roll
                // back; otherwise the rollback discards changes from the commands that already
                // ran.
                if (trans != null)
                    trans.Rollback();
                throw new Exception(ex.Message.ToString());
            }
            finally
            {

                if (con != null)
                    con.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// 多条sql操作：事务(TRANSACTION)。
        /// </summary>
        /// <param name="path">数据库路径</param>
        /// <param name="cmds">泛型封装的sql集合</param>
        /// <returns></returns>
        public static bool ExecuteTrans(string path, List<SQLiteCommand> cmds)
        {
            SQLiteConnection con = null;
            SQLiteTransaction trans = null;
            bool returnValue = false;
            try
            {
                con = (SQLiteConnection)GetConnection(path);
                trans = (SQLiteTransaction)con.BeginTransaction();

                // Same flow as the array overload: a null list fails at this loop, is rolled back
                // and is rethrown as a plain Exception.
                foreach (SQLiteCommand cmd in cmds)
                {
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.ExecuteNonQuery();
                }
                // Commit runs only after every command in the list has executed without error.
                trans.Commit();
                returnValue = true;
            }
            catch (Exception ex)
            {
                if (trans != null)
                    trans.Rollback();
                throw new Exception(ex.Message.ToString());
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
            return returnValue;
        }



    }
}
