/*
 * Runs SQLite queries and writes against one stored connection string. Each public method opens a
 * fresh connection, runs text SQL with optional parameters and a command timeout, then closes and
 * disposes everything before it returns. Reads (data set, scalar) take a reader lock and writes
 * take a writer lock, both obtained from NetLock for the connection string. With ReaderWriterLock,
 * readers can overlap while a writer holds the lock alone. The table, row and existence methods
 * are built on the data set and scalar methods. Errors are caught and come back as an empty or
 * null result, -1 or false, with the details in the ref strException string.
 */
using EllaTec.Codes;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;

namespace ObdaRa.Code.Common
{
    /// <summary>
    /// SQLite帮助代码
    /// </summary>
    public class SQLiteDBHelper
    {
        #region 私有变量

        /// <summary>
        /// sqlite数据库连接字符串
        /// </summary>
        private string connectionString;

        #endregion 私有变量


        #region 构造函数
        /// <summary>
        /// Only stores the connection string; nothing is opened or checked here. A null or empty
        /// value is accepted at this point and shows up later: every public method rejects it with
        /// a message in strException before any lock or connection is taken.
        /// </summary>
        public SQLiteDBHelper(string sqlitedb_connection_str)
        {
            this.connectionString = string.Empty;

            try
            {
                this.connectionString = sqlitedb_connection_str;
            }
            catch
            {

            }
        }

        #endregion 构造函数


        #region 公共方法

        #region GetDataSetWithParamWithTime(获取数据集(带参数))
        /// <summary>
        /// 获取数据集(带参数)
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <returns>成功则输出结果集,出错则输出空数据集</returns>
        public DataSet GetDataSetWithParamWithTime(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException)
        {
            // Created before validation so every path returns a non-null DataSet, including the
            // early exits. After a validation failure, or an error before Fill runs, the set has
            // no tables, and callers must check Tables.Count rather than null.
            DataSet ds = new DataSet();
            // Declared outside the try so the outer finally can reach it. It stays null when
            // NetLock gives back no lock, and then nothing is acquired or released.
            System.Threading.ReaderWriterLock lockObj = null;

            try
            {
                // Cleared first so a variable reused across calls does not carry a message from an
                // earlier call. For this method, a non-empty value after return means the call
                // failed.
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return ds;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要查询的Sql语句";
                    return ds;
                }

                // SQLiteCommand.CommandTimeout is in seconds. Zero or a negative value is replaced
                // with 3, so timeOut = 0 or timeOut = -5 both run with a 3-second timeout, while
                // timeOut = 30 is used as given.
                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                // Taken before the connection is opened and released in the outer finally, so the
                // lock covers opening, querying and closing.
                lockObj = NetLock.GetLockSqliteDB(connectionString, -1);
                if (lockObj != null)
                {
                    // -1 means an infinite wait: the thread blocks until no writer holds this
                    // lock. Other readers can hold it at the same time, so concurrent reads do not
                    // serialize each other here.
                    lockObj.AcquireReaderLock(-1);
                }

                // A new connection for each call; the class keeps no open connection, so the lock
                // is what orders access between threads of this process.
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sqlText, conn))
                    {
                        SQLiteDataAdapter adapter = null;
                        try
                        {
                            // The connection was just constructed, so Open always runs here. An
                            // Open failure, such as a missing database file or a bad path, is
                            // caught by the catch below and reported in strException.
                            if (conn.State != ConnectionState.Open)
                            {
                                conn.Open();
                            }
                            comm.CommandType = CommandType.Text;
                            comm.CommandTimeout = timeOut;
                            comm.Parameters.Clear();

                            // A null array means the SQL has no placeholders. The names in the
                            // array must match the placeholders in sqlText for SQLite to bind
                            // them.
                            if (cmdParms != null)
                            {
                                comm.Parameters.AddRange(cmdParms);
                            }

                            // The adapter uses this command, which already has its connection,
                            // parameters and timeout set.
                            adapter = new SQLiteDataAdapter(comm);
                            // Fill names the first result table "ds". A statement that returns
                            // more result sets adds tables named ds1, ds2 and so on; the table and
                            // row helpers read only Tables[0].
                            adapter.Fill(ds, "ds");
                        }
                        catch (Exception ex)
                        {
                            // The message carries the method name, the SQL, the parameters
                            // serialized as JSON and the exception. The DataSet is still returned,
                            // so the caller must read strException to tell a failed query from one
                            // that returned nothing.
                            StringBuilder sbEx = new StringBuilder();
                            sbEx.Append("GetDataSetWithParamWithTime:").AppendLine()
                                .Append(sqlText).AppendLine()
                                .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                                .Append(ex.ToString()).AppendLine()
                                .Append(ex.StackTrace).AppendLine();
                            strException = sbEx.ToString();
                        }
                        finally
                        {
                            // Closed and disposed explicitly here; the enclosing using blocks
                            // dispose the same objects again afterwards, which the Dispose pattern
                            // must tolerate. Each cleanup step has its own try so one failure does
                            // not skip the others.
                            if (conn != null)
                            {
                                try
                                {
                                    conn.Close();
                                    conn.Dispose();
                                }
                                catch { }
                            }

                            if (comm != null)
                            {
                                try
                                {
                                    // Clearing detaches the caller's SQLiteParameter objects from
                                    // this command before it is disposed, so the same array can be
                                    // passed to a later call.
                                    if (comm.Parameters != null)
                                    {
                                        comm.Parameters.Clear();
                                    }
                                    comm.Dispose();
                                }
                                catch { }
                            }

                            // The adapter is disposed last, after its command and connection.
                            if (adapter != null)
                            {
                                try
                                {
                                    if (adapter != null)
                                    {
                                        adapter.Dispose();
                                        adapter = null;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as lock acquisition or creating the
                // connection or command. It builds the same message format as the inner catch.
                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("GetDataSetWithParamWithTime:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }
            finally
            {
                try
                {
                    // Released in finally so a failed query does not leave the reader lock held. A
                    // held reader lock would block every writer, which waits with no timeout.
                    // Errors from the release are swallowed.
                    if (lockObj != null)
                    {
                        lockObj.ReleaseReaderLock();
                    }
                }
                catch { }
            }

            return ds;
        }
        #endregion GetDataSetWithParamWithTime(获取数据集(带参数))


        #region GetDataTableWithParamWithTime(获取数据表(带参数))
        /// <summary>
        /// 获取数据表(带参数)
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <returns>成功则输出结果表,出错则输出null</returns>
        public DataTable GetDataTableWithParamWithTime(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException)
        {
            // Null, not an empty table, is returned for invalid input, for errors and for a call
            // that yields no result set.
            DataTable table = null;
            System.Data.DataSet dtSet = null;

            try
            {
                strException = string.Empty;
                // These checks repeat the ones inside GetDataSetWithParamWithTime. They let this
                // method return null directly, with the same messages, instead of relying on the
                // empty DataSet from the callee.
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return null;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要查询的Sql语句";
                    return null;
                }

                // Normalised here, so the same check in the callee never changes the value a
                // second time.
                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                // strException passes through by ref, so a query error written by the callee
                // reaches this method's caller unchanged. The callee handles its own errors and
                // returns an empty DataSet, which leaves table null.
                dtSet = GetDataSetWithParamWithTime(sqlText, cmdParms, timeOut, ref strException);
                if (dtSet != null && dtSet.Tables != null && dtSet.Tables.Count > 0)
                {
                    // Only the first result set, named "ds", is returned. The table still belongs
                    // to dtSet.
                    table = dtSet.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // Reached only by exceptions the callee does not handle itself. In that case the
                // message starts with this method's name.
                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("GetDataTableWithParamWithTime:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }

            return table;
        }
        #endregion GetDataTableWithParamWithTime(获取数据表(带参数))


        #region GetDataRowWithParamWithTime(获取数据行(带参数))
        /// <summary>
        /// 获取数据行(带参数)
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <returns>成功则输出结果行,出错则输出null</returns>
        public DataRow GetDataRowWithParamWithTime(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException)
        {
            // Returns the first row of the first result set. It returns null when the query fails,
            // yields no table or yields zero rows. A null result with an empty strException
            // therefore means the query ran and matched nothing.
            DataRow row = null;
            System.Data.DataSet dtSet = null;

            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return null;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要查询的Sql语句";
                    return null;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                dtSet = GetDataSetWithParamWithTime(sqlText, cmdParms, timeOut, ref strException);
                // Each condition guards the index used by the next one, so zero tables or zero
                // rows gives null instead of an IndexOutOfRangeException.
                if (dtSet != null && dtSet.Tables != null && dtSet.Tables.Count > 0 && dtSet.Tables[0] != null && dtSet.Tables[0].Rows != null && dtSet.Tables[0].Rows.Count > 0)
                {
                    // The row keeps its Table reference. Columns can be read by name, as
                    // row["col"], and any further rows stay reachable through row.Table.
                    row = dtSet.Tables[0].Rows[0];
                }
            }
            catch (Exception ex)
            {
                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("GetDataRowWithParamWithTime:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }

            return row;
        }
        #endregion GetDataRowWithParamWithTime(获取数据行(带参数))


        #region IsExistsDataWithParamWithTime(检查是否存在(带参数))
        /// <summary>
        /// 检查是否存在(带参数)
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <returns>是否存在:存在则输出true,不存在则输出false</returns>
        public bool IsDataExistsWithParamWithTime(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException)
        {
            // Existence is judged from the scalar result alone. A first cell that is neither null
            // nor DBNull counts as found.
            bool isExist = false;
            object obj = null;

            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return isExist;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要查询的Sql语句";
                    return isExist;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                // Goes through the scalar method, so it runs under the same reader lock. That
                // method returns null both when no row comes back and when the query fails; only
                // strException tells the two apart.
                obj = GetExecuteScalarDataWithParamWithTime(sqlText, cmdParms, timeOut, ref strException);
                // Only null and DBNull count as absent, so the SQL should produce no row when
                // nothing exists. SELECT 1 FROM t WHERE id=@id gives 1 or null. SELECT COUNT(*)
                // always returns a row, and its 0 is not null, so it would report true.
                if (obj != null && obj != System.DBNull.Value)
                {
                    isExist = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception reported here makes the answer false, which looks the same to the
                // caller as data that does not exist.
                isExist = false;

                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("IsExistsDataWithParamWithTime:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }

            return isExist;
        }
        #endregion IsExistsDataWithParamWithTime(检查是否存在(带参数))


        #region GetExecuteScalarDataWithParamWithTime(执行存取第一行第一列的数据(带参数))
        /// <summary>
        /// 执行存取第一行第一列的数据(带参数)
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <returns>成功则输出执行结果,出错则输出null</returns>
        public object GetExecuteScalarDataWithParamWithTime(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException)
        {
            // Holds ExecuteScalar's result: the first column of the first row, or null when the
            // statement returns no rows. A SQL NULL in that cell comes back as DBNull.Value.
            object rt = null;

            System.Threading.ReaderWriterLock lockObj = null;
            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return rt;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要查询的Sql语句";
                    return rt;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                // Takes the same reader lock as GetDataSetWithParamWithTime, with the same
                // infinite wait. Scalar reads can therefore overlap other reads but not a write
                // made through this class.
                lockObj = NetLock.GetLockSqliteDB(connectionString, -1);
                if (lockObj != null)
                {
                    lockObj.AcquireReaderLock(-1);
                }

                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sqlText, conn))
                    {
                        try
                        {
                            if (conn.State != ConnectionState.Open)
                            {
                                conn.Open();
                            }
                            comm.CommandType = CommandType.Text;
                            comm.CommandTimeout = timeOut;
                            comm.Parameters.Clear();
                            if (cmdParms != null)
                            {
                                comm.Parameters.AddRange(cmdParms);
                            }
                            // Only the first cell is kept; any further rows and columns are
                            // dropped. The value is boxed with the type the provider reports, so
                            // callers should convert it rather than cast it directly.
                            rt = comm.ExecuteScalar();
                        }
                        catch (Exception ex)
                        {
                            StringBuilder sbEx = new StringBuilder();
                            sbEx.Append("GetExecuteScalarDataWithParamWithTime:").AppendLine()
                                .Append(sqlText).AppendLine()
                                .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                                .Append(ex.ToString()).AppendLine()
                                .Append(ex.StackTrace).AppendLine();
                            strException = sbEx.ToString();
                        }
                        finally
                        {
                            if (conn != null)
                            {
                                try
                                {
                                    conn.Close();
                                    conn.Dispose();
                                }
                                catch { }
                            }

                            if (comm != null)
                            {
                                try
                                {
                                    if (comm.Parameters != null)
                                    {
                                        comm.Parameters.Clear();
                                    }
                                    comm.Dispose();
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("GetExecuteScalarDataWithParamWithTime:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }
            finally
            {
                try
                {
                    if (lockObj != null)
                    {
                        lockObj.ReleaseReaderLock();
                    }
                }
                catch { }
            }

            return rt;
        }
        #endregion GetExecuteScalarDataWithParamWithTime(执行存取第一行第一列的数据(带参数))


        #region ExecuteSqlWithTransactionWithParamWithTime1(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行条数)
        /// <summary>
        /// 执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行条数
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="cmdParms">SQLite参数数组集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <param name="isUseTrans">是否使用事务</param>
        /// <returns>成功则输出大于0的数,否则出错则输出-1</returns>
        public int ExecuteSqlWithTransactionWithParamWithTime1(string sqlText, SQLiteParameter[] cmdParms, int timeOut, ref string strException, bool isUseTrans = true)
        {
            // -1 marks failure. On success the value is ExecuteNonQuery's affected-row count,
            // which can be 0 when the statement matched no rows.
            int responseVal = -1;

            System.Threading.ReaderWriterLock lockObj = null;
            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return responseVal;
                }

                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要执行的Sql语句";
                    return responseVal;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                // A writer lock waits with no timeout until every reader and any other writer has
                // released it, and keeps them out until the outer finally. A write through this
                // class therefore never overlaps a read or write made through it that uses the
                // same lock.
                lockObj = NetLock.GetLockSqliteDB(connectionString, -1);
                if (lockObj != null)
                {
                    lockObj.AcquireWriterLock(-1);
                }

                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteTransaction tran = null;
                    SQLiteCommand comm = null;

                    try
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }

                        #region 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接
                        using (SQLiteCommand cmdTest = new SQLiteCommand(conn))
                        {
                            cmdTest.CommandText = "PRAGMA SYNCHRONOUS=0;";
                            cmdTest.ExecuteScalar();
                            if (cmdTest != null)
                            {
                                cmdTest.Dispose();
                            }
                        }
                        #endregion 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接

                        // With isUseTrans false, tran stays null and the statement runs in
                        // SQLite's autocommit mode. Its changes are then durable as soon as
                        // ExecuteNonQuery returns, and there is nothing to roll back.
                        if (isUseTrans)
                        {
                            tran = (SQLiteTransaction)conn.BeginTransaction();
                        }

                        comm = new SQLiteCommand();
                        comm.Connection = conn;
                        // A null transaction is allowed here and means the command runs outside
                        // any transaction.
                        comm.Transaction = tran;
                        comm.CommandTimeout = timeOut;
                        comm.CommandType = CommandType.Text;
                        comm.CommandText = sqlText;

                        comm.Parameters.Clear();
                        if (cmdParms != null)
                        {
                            comm.Parameters.AddRange(cmdParms);
                        }

                        // Counts the rows changed by an INSERT, UPDATE or DELETE; an UPDATE that
                        // matches 4 rows returns 4.
                        responseVal = comm.ExecuteNonQuery();

                        if (isUseTrans)
                        {
                            // Commit is the last step that can fail. If it throws, the catch below
                            // resets the count and attempts a rollback.
                            tran.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reset because ExecuteNonQuery may already have stored a count before
                        // Commit or a later step threw. The caller then sees -1 together with the
                        // rolled-back state.
                        responseVal = -1;

                        if (isUseTrans)
                        {
                            if (tran != null)
                            {
                                // Rollback errors are swallowed so that the original exception is
                                // the one reported.
                                try
                                {
                                    tran.Rollback();
                                }
                                catch { }
                            }
                        }

                        StringBuilder sbEx = new StringBuilder();
                        sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime1:").AppendLine()
                            .Append(sqlText).AppendLine()
                            .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                            .Append(ex.ToString()).AppendLine()
                            .Append(ex.StackTrace).AppendLine();
                        // strException receives the exception text here, so the caller sees the
                        // error even though the count is -1.
                        strException = ex.ToString();
                    }
                    finally
                    {
                        if (isUseTrans)
                        {
                            // The transaction is disposed before the connection is closed, while
                            // its connection is still open.
                            if (tran != null)
                            {
                                try
                                {
                                    tran.Dispose();
                                    tran = null;
                                }
                                catch { }
                            }
                        }

                        if (conn != null)
                        {
                            try
                            {
                                conn.Close();
                                conn.Dispose();
                            }
                            catch { }
                        }

                        // The command is cleaned up after the connection; clearing its parameters
                        // frees the caller's array for reuse.
                        if (comm != null)
                        {
                            try
                            {
                                if (comm.Parameters != null)
                                {
                                    comm.Parameters.Clear();
                                }
                                comm.Dispose();
                                comm = null;
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached by failures outside the inner try, such as taking the writer lock or
                // creating the connection.
                responseVal = -1;

                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime1:").AppendLine()
                    .Append(sqlText).AppendLine()
                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace).AppendLine();
                strException = sbEx.ToString();
            }
            finally
            {
                try
                {
                    if (lockObj != null)
                    {
                        // Releasing in finally keeps a failed write from holding the writer lock.
                        // A held writer lock would block every later read and write that waits
                        // with no timeout.
                        lockObj.ReleaseWriterLock();
                    }
                }
                catch { }
            }

            return responseVal;
        }
        #endregion ExecuteSqlWithTransactionWithParamWithTime1(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行条数)


        #region ExecuteSqlWithTransactionWithParamWithTime2(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数)
        /// <summary>
        /// 执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数
        /// </summary>
        /// <param name="sqlTextList">sql语句集合</param>
        /// <param name="paramList">对应的参数集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <param name="isUseTrans">是否使用事务</param>
        /// <returns>成功则输出大于0的数,否则出错则输出-1</returns>
        public long ExecuteSqlWithTransactionWithParamWithTime2(System.Collections.Generic.List<string> sqlTextList, System.Collections.Generic.List<SQLiteParameter[]> paramList, int timeOut, ref string strException, bool isUseTrans = true)
        {
            // Stays -1 until some statement changes at least one row. After that it counts
            // statements that changed rows, not the rows themselves.
            long responseNum = -1;

            System.Threading.ReaderWriterLock lockObj = null;
            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return responseNum;
                }

                // Only a null or empty list is rejected here. Blank entries inside the list are
                // skipped in the loop rather than rejected.
                if (sqlTextList == null || sqlTextList.Count == 0)
                {
                    strException = "请输入要执行的Sql语句集合";
                    return responseNum;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                lockObj = NetLock.GetLockSqliteDB(connectionString, -1);
                if (lockObj != null)
                {
                    // One writer lock covers the whole list, so no read through this class sees a
                    // state partway through the batch.
                    lockObj.AcquireWriterLock(-1);
                }

                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteTransaction tran = null;
                    SQLiteCommand comm = null;

                    try
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }

                        #region 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接
                        using (SQLiteCommand cmdTest = new SQLiteCommand(conn))
                        {
                            cmdTest.CommandText = "PRAGMA SYNCHRONOUS=0;";
                            cmdTest.ExecuteScalar();
                            if (cmdTest != null)
                            {
                                cmdTest.Dispose();
                            }
                        }
                        #endregion 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接


                        if (isUseTrans)
                        {
                            // One transaction covers the whole list, so with isUseTrans the
                            // statements are committed or rolled back together.
                            tran = conn.BeginTransaction();
                        }

                        comm = new SQLiteCommand();
                        comm.Connection = conn;
                        comm.Transaction = tran;
                        comm.CommandTimeout = timeOut;
                        comm.CommandType = CommandType.Text;

                        // Collects failures of single statements separately from strException, so
                        // a failing statement does not stop the loop.
                        StringBuilder sbEx = new StringBuilder();

                        for (int i = 0; i < sqlTextList.Count; i++)
                        {
                            string sqlText = string.Empty;
                            SQLiteParameter[] cmdParms = null;
                            // A try for each statement: an exception is recorded and the loop goes
                            // on with the next statement, still inside the same transaction.
                            try
                            {
                                sqlText = sqlTextList[i].ToObjectString();
                                // Whitespace-only text is skipped: nothing runs and nothing is
                                // counted.
                                if (sqlText.Trim().Length > 0)
                                {
                                    // The same command object is reused for every statement, so
                                    // the previous statement's parameters are cleared before this
                                    // one's are bound.
                                    comm.Parameters.Clear();
                                    comm.CommandText = sqlText;

                                    // paramList is matched to sqlTextList by index. When paramList
                                    // is shorter, the remaining statements run with no parameters;
                                    // a null entry also means no parameters.
                                    if (i < paramList.Count)
                                    {
                                        cmdParms = paramList[i];
                                        if (cmdParms != null)
                                        {
                                            comm.Parameters.AddRange(cmdParms);
                                        }
                                    }

                                    int tmpVal = comm.ExecuteNonQuery();
                                    // A statement that changes one or more rows adds 1, whatever
                                    // its row count. For example, statements changing 5, 0 and 2
                                    // rows move the value -1 → 1, stay at 1, then reach 2, so the
                                    // result is 2.
                                    if (tmpVal > 0)
                                    {
                                        if (responseNum < 0)
                                        {
                                            responseNum = 0;
                                        }
                                        responseNum = responseNum + 1;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                sbEx.Append(JsonConvert.SerializeObject(sqlText)).AppendLine()
                                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                                    .Append(ex.ToString()).AppendLine()
                                    .Append(ex.StackTrace).AppendLine();
                            }
                        }

                        if (isUseTrans)
                        {
                            // Commit happens when at least one statement changed rows, even if
                            // others in the list threw. When none did, the transaction is rolled
                            // back and -1 is returned; this includes a list where every statement
                            // ran without error but matched nothing.
                            if (responseNum > 0)
                            {
                                tran.Commit();
                            }
                            else
                            {
                                tran.Rollback();
                            }
                        }

                        // Set only when some statement failed. A positive result can therefore
                        // arrive with a non-empty strException listing the failed statements and
                        // their parameters.
                        if (!string.IsNullOrEmpty(sbEx.ToString()))
                        {
                            StringBuilder strBld = new StringBuilder();
                            strBld.Append("ExecuteSqlWithTransactionWithParamWithTime2:").AppendLine()
                                .Append(sbEx.ToString()).AppendLine();
                            strException = strBld.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        responseNum = -1;

                        if (isUseTrans)
                        {
                            if (tran != null)
                            {
                                try
                                {
                                    tran.Rollback();
                                }
                                catch { }
                            }
                        }

                        // The whole statement list and all parameter arrays are serialized here,
                        // because the failing step is not tied to one statement.
                        StringBuilder sbEx = new StringBuilder();
                        sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime2:").AppendLine()
                            .Append(JsonConvert.SerializeObject(sqlTextList)).AppendLine()
                            .Append(JsonConvert.SerializeObject(paramList)).AppendLine()
                            .Append(ex.ToString()).AppendLine()
                            .Append(ex.StackTrace);
                        strException = sbEx.ToString();
                    }
                    finally
                    {
                        if (isUseTrans)
                        {
                            if (tran != null)
                            {
                                try
                                {
                                    tran.Dispose();
                                    tran = null;
                                }
                                catch { }
                            }
                        }
                        // The cleanup order is the same as in the single-statement method:
                        // transaction first, then connection, then command.
                        if (conn != null)
                        {
                            try
                            {
                                conn.Close();
                                conn.Dispose();
                            }
                            catch { }
                        }

                        if (comm != null)
                        {
                            try
                            {
                                if (comm.Parameters != null)
                                {
                                    comm.Parameters.Clear();
                                }
                                comm.Dispose();
                                comm = null;
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                responseNum = -1;

                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime2:").AppendLine()
                    .Append(JsonConvert.SerializeObject(sqlTextList)).AppendLine()
                    .Append(JsonConvert.SerializeObject(paramList)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace);
                strException = sbEx.ToString();
            }
            finally
            {
                try
                {
                    if (lockObj != null)
                    {
                        // The writer lock is held until every statement and the commit or rollback
                        // have finished.
                        lockObj.ReleaseWriterLock();
                    }
                }
                catch { }
            }

            return responseNum;
        }
        #endregion ExecuteSqlWithTransactionWithParamWithTime2(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数)


        #region ExecuteSqlWithTransactionWithParamWithTime3(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数)
        /// <summary>
        /// 执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数
        /// </summary>
        /// <param name="sqlText">sql语句</param>
        /// <param name="paramList">对应的参数集合</param>
        /// <param name="timeOut">超时时间</param>
        /// <param name="strException">输出异常信息字符串</param>
        /// <param name="isUseTrans">是否使用事务</param>
        /// <returns>影响总行数</returns>
        public long ExecuteSqlWithTransactionWithParamWithTime3(string sqlText, System.Collections.Generic.List<SQLiteParameter[]> paramList, int timeOut, ref string strException, bool isUseTrans = true)
        {
            // Counts the same way as the list version: -1 until an execution changes rows, then
            // the number of executions that did.
            long responseNum = -1;

            System.Threading.ReaderWriterLock lockObj = null;
            try
            {
                strException = string.Empty;
                if (string.IsNullOrEmpty(connectionString))
                {
                    strException = "请输入数据库连接字符串";
                    return responseNum;
                }

                // Only the SQL text is checked; the parameter list is first used by the loop
                // below.
                if (string.IsNullOrEmpty(sqlText))
                {
                    strException = "请输入要执行的Sql语句集合";
                    return responseNum;
                }

                if (timeOut <= 0)
                {
                    timeOut = 3;
                }

                lockObj = NetLock.GetLockSqliteDB(connectionString, -1);
                if (lockObj != null)
                {
                    // The writer lock covers all executions of the batch, so readers through this
                    // class see either none or all of the committed runs.
                    lockObj.AcquireWriterLock(-1);
                }

                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteTransaction tran = null;
                    SQLiteCommand comm = null;

                    try
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }

                        #region 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接
                        using (SQLiteCommand cmdTest = new SQLiteCommand(conn))
                        {
                            cmdTest.CommandText = "PRAGMA SYNCHRONOUS=0;";
                            cmdTest.ExecuteScalar();
                            if (cmdTest != null)
                            {
                                cmdTest.Dispose();
                            }
                        }
                        #endregion 执行前先测试是否写数据库状态,如果不是,则重新初始化该链接


                        if (isUseTrans)
                        {
                            // One transaction covers every execution, so with isUseTrans the runs
                            // are committed or rolled back together.
                            tran = conn.BeginTransaction();
                        }

                        comm = new SQLiteCommand();
                        comm.Connection = conn;
                        comm.Transaction = tran;
                        comm.CommandTimeout = timeOut;
                        comm.CommandType = CommandType.Text;

                        StringBuilder sbEx = new StringBuilder();

                        // The single SQL text runs once per parameter array, in list order. An
                        // empty list runs nothing, leaves -1 and, with a transaction, rolls back
                        // the empty transaction.
                        for (int i = 0; i < paramList.Count; i++)
                        {
                            SQLiteParameter[] cmdParms = null;
                            try
                            {
                                // The previous run's parameters are cleared before this array is
                                // bound, because the command object is reused.
                                comm.Parameters.Clear();
                                comm.CommandText = sqlText;
                                cmdParms = paramList[i];
                                // A null entry runs the statement once without parameters.
                                if (cmdParms != null)
                                {
                                    comm.Parameters.AddRange(cmdParms);
                                }

                                int tmpVal = comm.ExecuteNonQuery();
                                // Three arrays that each insert one row, where the second breaks a
                                // constraint, give 2. The failure is recorded in the error text
                                // and the loop continues.
                                if (tmpVal > 0)
                                {
                                    if (responseNum < 0)
                                    {
                                        responseNum = 0;
                                    }
                                    responseNum = responseNum + 1;
                                }
                            }
                            catch (Exception ex)
                            {
                                sbEx.Append(JsonConvert.SerializeObject(sqlText)).AppendLine()
                                    .Append(JsonConvert.SerializeObject(cmdParms)).AppendLine()
                                    .Append(ex.ToString()).AppendLine()
                                    .Append(ex.StackTrace).AppendLine();
                            }
                        }

                        if (isUseTrans)
                        {
                            // Commits when at least one run changed rows, even if other runs
                            // threw; otherwise everything is rolled back.
                            if (responseNum > 0)
                            {
                                tran.Commit();
                            }
                            else
                            {
                                tran.Rollback();
                            }
                        }

                        // As with the list version, a positive count can come back together with
                        // error text for the runs that failed.
                        if (!string.IsNullOrEmpty(sbEx.ToString()))
                        {
                            StringBuilder strBld = new StringBuilder();
                            strBld.Append("ExecuteSqlWithTransactionWithParamWithTime3:").AppendLine()
                                .Append(sbEx.ToString()).AppendLine();
                            strException = strBld.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        responseNum = -1;

                        if (isUseTrans)
                        {
                            if (tran != null)
                            {
                                try
                                {
                                    tran.Rollback();
                                }
                                catch { }
                            }
                        }

                        // The SQL and the whole parameter list are serialized, because the failing
                        // step is not tied to one run.
                        StringBuilder sbEx = new StringBuilder();
                        sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime3:").AppendLine()
                            .Append(JsonConvert.SerializeObject(sqlText)).AppendLine()
                            .Append(JsonConvert.SerializeObject(paramList)).AppendLine()
                            .Append(ex.ToString()).AppendLine()
                            .Append(ex.StackTrace);
                        strException = sbEx.ToString();
                    }
                    finally
                    {
                        if (isUseTrans)
                        {
                            if (tran != null)
                            {
                                try
                                {
                                    tran.Dispose();
                                    tran = null;
                                }
                                catch { }
                            }
                        }
                        if (conn != null)
                        {
                            try
                            {
                                conn.Close();
                                conn.Dispose();
                            }
                            catch { }
                        }

                        if (comm != null)
                        {
                            try
                            {
                                if (comm.Parameters != null)
                                {
                                    comm.Parameters.Clear();
                                }
                                comm.Dispose();
                                comm = null;
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                responseNum = -1;

                StringBuilder sbEx = new StringBuilder();
                sbEx.Append("ExecuteSqlWithTransactionWithParamWithTime3:").AppendLine()
                    .Append(JsonConvert.SerializeObject(sqlText)).AppendLine()
                    .Append(JsonConvert.SerializeObject(paramList)).AppendLine()
                    .Append(ex.ToString()).AppendLine()
                    .Append(ex.StackTrace);
                strException = sbEx.ToString();
            }
            finally
            {
                try
                {
                    if (lockObj != null)
                    {
                        // Released in finally, like the other write methods, so a failed batch
                        // does not keep readers and writers waiting forever.
                        lockObj.ReleaseWriterLock();
                    }
                }
                catch { }
            }

            return responseNum;
        }
        #endregion ExecuteSqlWithTransactionWithParamWithTime3(执行Sql Insert、Update、Dlete语句,事务中执行(带参数);返回执行后影响的总行数)

        #endregion 公共方法
    }
}
