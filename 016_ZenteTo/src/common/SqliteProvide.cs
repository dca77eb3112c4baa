/*
 * Runs SQL against SQLite databases named by a connection string, giving each call its own
 * short-lived connection. Every database-calling method first rejects an empty connection string
 * or the literal "ERROR PATH", then takes a lock object from LockUtils for that connection string.
 * It then opens the connection and runs "select 1" before the real work. SQLite failures are
 * logged through Loger.ErrLog, with PublicData.DBPwd removed from the path, and turned into -1, 0,
 * false or null instead of exceptions. Multi-statement methods share one transaction and commit
 * only if the whole batch gets through, and parameterized overloads bind through PrepareCommand.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace ZenteTo.Common
{
    /// <summary>
    /// Holds no fields and keeps nothing between calls; every member is static, and each one that
    /// touches a database takes the connection string as its first argument.
    /// </summary>
    public class SqliteProvide
    {
        /// <summary>
        /// Has no work to do because the class carries no instance state; none of the static
        /// methods need an instance.
        /// </summary>
        public SqliteProvide()
        {
        }

        /// <summary>
        /// 获取Sqlite最大值
        /// </summary>
        public static int GetMaxID(string connectionString, string FieldName, string TableName)
        {
            // A connection string equal to the literal "ERROR PATH" is treated exactly like a
            // missing one; both give -1 here without touching any database.
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return -1;
            }

            // Field and table names are pasted into the SQL text unquoted, so they must already be
            // valid SQLite identifiers; for FieldName Id and TableName Orders the text becomes
            // select Max(Id) from Orders.
            string strsql = string.Format("select Max({0}) from {1}", FieldName, TableName);

            object obj = SqliteProvide.GetSingle(connectionString, strsql);
            int index;
            // GetSingle returns null both when Max is NULL on an empty table and when the query
            // failed and was logged, so both cases yield 1. Otherwise the current maximum itself
            // comes back, not the next free value: a table whose largest Id is 41 gives 41.
            if (obj == null)
            {
                index = 1;
            }
            else
            {
                // Parsing the text form means a maximum outside the int range or a non-integer
                // value throws here instead of returning a number.
                index = int.Parse(obj.ToString());
            }

            return index;
        }
        /// <summary>
        /// 判断查询结果是否存在
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="strSql">查询语句</param>
        /// <returns>是否存在</returns>
        public static bool Exists(string connectionString, string strSql)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }
            // Any non-NULL first value counts as found, whatever it is. A count query that returns
            // 0 still yields true here, unlike the overload with parameters, which treats 0 as
            // absent. No row, SQL NULL and a logged failure all reach this point as null and give
            // false.
            object obj = GetSingle(connectionString, strSql);
            bool result;
            if (object.Equals(obj, null))
            {
                result = false;
            }
            else
            {
                if (object.Equals(obj, System.DBNull.Value))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
        /// <summary>
        /// 判断查询结果是否不为0
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="strSql">查询语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns>是否存在</returns>
        public static bool Exists(string connectionString, string strSql, params SQLiteParameter[] cmdParms)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }
            // A call that passes only SQL resolves to the two-argument Exists instead, so this
            // path is reached when the caller supplies parameters or an explicit array.
            object obj = SqliteProvide.GetSingle(connectionString, strSql, cmdParms);
            int cmdresult;

            // No row, SQL NULL and a logged failure all count as 0 and therefore as absent.
            if ((object.Equals(obj, null)) || (object.Equals(obj, System.DBNull.Value)))
            {
                cmdresult = 0;
            }
            else
            {
                // The first column must hold an integer in text form. For select count(*) with 3
                // matching rows, the value 3 gives true and 0 gives false; a text or fractional
                // value makes int.Parse throw out of this method.
                cmdresult = int.Parse(obj.ToString());

            }
            bool result;
            if (cmdresult == 0)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string connectionString, string SQLString)
        {
            int ret;

            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = -1;
                return ret;
            }
            // LockUtils supplies the lock object for this connection string. Monitor.Enter with
            // lockTaken lets the finally release the lock only if it was really acquired,
            // including on every early return below.
            object locker = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(locker, ref lockTaken);
                // A new connection is opened for this call and disposed on every exit path,
                // including the returns inside the transaction block.
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // The probe runs before the transaction starts and lies outside any catch.
                        // An SQLiteException from opening or from the probe therefore reaches the
                        // caller instead of becoming 0, while the finally still releases the lock.
                        cmd.CommandText = "select 1";
                        cmd.ExecuteScalar();
                    }

                    // The statement runs in its own transaction so the catch can roll it back
                    // explicitly before logging; exceptions other than SQLiteException are not
                    // caught here.
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand())
                        {
                            cmd.Connection = conn;
                            cmd.Transaction = trans;
                            try
                            {
                                cmd.CommandText = SQLString;
                                int rows = cmd.ExecuteNonQuery();
                                trans.Commit();
                                // Success is reported as at least 1. A statement that changes no
                                // rows, such as an UPDATE matching nothing or a CREATE TABLE,
                                // still returns 1, while 5 changed rows return 5. Callers can read
                                // -1 as an unusable connection string, 0 as a logged SQLite error
                                // and any positive value as success.
                                ret = rows > 0 ? rows : 1;
                                return ret;
                            }
                            catch (SQLiteException e)
                            {
                                // The transaction is rolled back and the connection closed before
                                // logging. The log gets the connection string with every
                                // occurrence of PublicData.DBPwd removed, plus the SQL that
                                // failed.
                                trans.Rollback();
                                conn.Close();
                                Loger.ErrLog(e, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));

                                ret = 0;
                                return ret;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(locker);
                }
            }
        }
        /// <summary>
        /// 执行带有超时的命令，若超时则判定为失败
        /// </summary>
        public static int ExecuteSqlByTime(string connectionString, string SQLString, int Times)
        {
            int ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = -1;
                return ret;
            }
            // Same lock pattern as ExecuteSql: the per-connection-string lock object is held until
            // the finally, and only released if Enter reported it taken.
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(SQLString, conn))
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        // CommandTimeout is measured in seconds, so Times = 30 lets the statement
                        // run for up to 30 seconds. An SQLiteException from opening, the probe or
                        // the statement lands in the catch below and gives 0.
                        cmd.CommandTimeout = Times;
                        // There is no transaction and the count is not adjusted. Unlike
                        // ExecuteSql, a statement that changes no rows returns 0 here, the same
                        // value a logged SQLiteException gives.
                        int res = cmd.ExecuteNonQuery();
                        ret = res;
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // The catch sits outside both using blocks, so the connection is already disposed
                // when the error is logged.
                Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                ret = 0;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static bool ExecuteSqlTran(string connectionString, List<string> SQLStringList)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }

            // The lock statement holds the lock for this connection string for the whole batch, so
            // no other call sharing that lock object can interleave statements with this
            // transaction. It is released on every exit, including exceptions.
            lock (LockUtils.GetLockObject(connectionString, -1))
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    // A newly created connection is always closed, so this check always opens it.
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }

                    using (SQLiteCommand cmdxx = new SQLiteCommand(conn))
                    {
                        cmdxx.CommandText = "select 1";
                        cmdxx.ExecuteScalar();
                    }

                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        // One command object carries every statement in the list; only its text
                        // changes between executions, and the transaction set here covers them
                        // all.
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = trans;
                        // errorMsg collects each statement just before it runs. On failure the log
                        // therefore lists every statement executed so far, the last being the one
                        // that failed or reported a negative count.
                        var errorMsg = new StringBuilder();

                        try
                        {
                            var flag = true;

                            // Statements run in list order, so a later statement may depend on
                            // rows written by an earlier one in the same transaction.
                            for (int n = 0; n < SQLStringList.Count; n++)
                            {
                                string strsql = SQLStringList[n].ToString();
                                // Items whose trimmed text is at most one character are skipped,
                                // so empty strings, whitespace and a lone ";" never reach SQLite.
                                // A null item throws NullReferenceException from ToString, which
                                // the SQLiteException catch does not handle.
                                if (strsql.Trim().Length > 1)
                                {
                                    errorMsg.AppendLine(strsql);
                                    cmd.CommandText = strsql;
                                    var result = cmd.ExecuteNonQuery();

                                    // A negative count stops the batch at once and leads to a
                                    // rollback of everything already run. With three statements
                                    // where the second reports -1, the first is undone and the
                                    // third never runs.
                                    if (result < 0)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                            }

                            // An empty list, or one holding only skipped items, still commits an
                            // empty transaction and returns true.
                            if (flag)
                            {
                                trans.Commit();
                                return true;
                            }
                            else
                            {
                                trans.Rollback();
                                Loger.ErrLog($"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                                return false;
                            }
                        }
                        catch (SQLiteException exception)
                        {
                            // Any SQLiteException, for example a constraint violation in one
                            // statement, undoes the whole batch. The log shows the path without
                            // PublicData.DBPwd and every statement reached.
                            trans.Rollback();
                            Loger.ErrLog(exception, $"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行表结构更新并返回
        /// </summary>
        public static bool ExecuteSqlAlter(string connectionString, List<string> SQLStringList)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }

            lock (LockUtils.GetLockObject(connectionString, -1))
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }

                    using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                    {
                        cmdx.CommandText = "select 1";
                        cmdx.ExecuteScalar();
                    }
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = trans;
                        var errorMsg = new StringBuilder();

                        try
                        {
                            // Same skipping rule as ExecuteSqlTran: items of one character or less
                            // after trimming are not executed.
                            for (int n = 0; n < SQLStringList.Count; n++)
                            {
                                string strsql = SQLStringList[n].ToString();
                                if (strsql.Trim().Length > 1)
                                {
                                    errorMsg.AppendLine(strsql);
                                    cmd.CommandText = strsql;
                                    // Unlike ExecuteSqlTran, the counts returned here are ignored;
                                    // only an SQLiteException aborts the batch, and it then rolls
                                    // back every statement already run.
                                    cmd.ExecuteNonQuery();
                                }
                            }

                            // Reaching this line means every non-blank statement ran without an
                            // SQLiteException. Other connections see the schema changes only after
                            // this commit.
                            trans.Commit();
                            return true;
                        }
                        catch (SQLiteException exception)
                        {
                            trans.Rollback();
                            Loger.ErrLog(exception, $"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static bool ExecuteSqlTran(string connectionString, List<string> SQLStringList, List<SQLiteParameter[]> paramlist)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }

            lock (LockUtils.GetLockObject(connectionString, -1))
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    // A newly created connection is closed, so it is opened unconditionally here
                    // before the probe.
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "select 1";
                        cmd.ExecuteScalar();
                    }
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = trans;
                        var errorMsg = new StringBuilder();

                        try
                        {
                            var flag = true;

                            for (int n = 0; n < SQLStringList.Count; n++)
                            {
                                string strsql = SQLStringList[n].ToString();
                                if (strsql.Trim().Length > 1)
                                {
                                    errorMsg.AppendLine(strsql);

                                    // paramlist is indexed with the same n as SQLStringList, so it
                                    // needs an array at every position whose statement is not
                                    // skipped. For statements [A, "", C], only paramlist[0] and
                                    // paramlist[2] are read. A paramlist that is too short throws
                                    // ArgumentOutOfRangeException, which the SQLiteException catch
                                    // does not handle.
                                    cmd.Parameters.AddRange(paramlist[n]);
                                    cmd.CommandText = strsql;

                                    var result = cmd.ExecuteNonQuery();

                                    // As in the overload without parameters, a negative count ends
                                    // the loop and the batch is rolled back below.
                                    if (result < 0)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                            }

                            if (flag)
                            {
                                trans.Commit();
                                return true;
                            }
                            else
                            {
                                trans.Rollback();
                                Loger.ErrLog($"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                                return false;
                            }
                        }
                        catch (SQLiteException exception)
                        {
                            // Any SQLiteException rolls back the whole batch, including statements
                            // that had already succeeded.
                            trans.Rollback();
                            Loger.ErrLog(exception, $"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                            return false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 在一个事务中批量导入数据
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="dic">key为SQL语句，value为该语句每次执行的参数</param>
        /// <returns>是否成功</returns>
        public static bool ImportData(string connectionString, Dictionary<string, List<SQLiteParameter[]>> dic)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return false;
            }

            // The lock is held across all keys and all parameter sets, so the whole import runs as
            // one serialized unit for this connection string.
            lock (LockUtils.GetLockObject(connectionString, -1))
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "select 1";
                        cmd.ExecuteScalar();
                    }
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = trans;
                        var errorMsg = new StringBuilder();

                        try
                        {
                            var flag = true;
                            // Dictionary keys are distinct, so each SQL text appears once and runs
                            // once per parameter array in its list. The order in which keys are
                            // visited follows Dictionary enumeration, which is not guaranteed.
                            foreach (var item in dic)
                            {
                                // A key whose list is null or empty runs nothing at all, rather
                                // than running its SQL once without parameters.
                                if (item.Value == null || item.Value.Count < 1)
                                {
                                    continue;
                                }
                                // For example, a key INSERT INTO t VALUES(@a) with three arrays
                                // runs that insert three times inside the one transaction, and
                                // errorMsg gains three copies of the key.
                                foreach (var param in item.Value)
                                {
                                    cmd.Parameters.AddRange(param);
                                    cmd.CommandText = item.Key;

                                    errorMsg.AppendLine(item.Key);

                                    var result = cmd.ExecuteNonQuery();

                                    if (result < 0)
                                    {
                                        flag = false;
                                        // This break leaves only the inner loop over parameter
                                        // arrays. Later keys still run, but flag stays false, so
                                        // the final step rolls all of them back.
                                        break;
                                    }
                                }
                            }

                            // There is one transaction for all rows of all keys. A failure on the
                            // very last row therefore also removes the first ones, and nothing is
                            // committed unless no execution reported a negative count.
                            if (flag)
                            {
                                trans.Commit();
                                return true;
                            }
                            else
                            {
                                trans.Rollback();
                                Loger.ErrLog($"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                                return false;
                            }
                        }
                        catch (SQLiteException exception)
                        {
                            // An SQLiteException on any row rolls back the entire import; the log
                            // lists every SQL text executed up to that point.
                            trans.Rollback();
                            Loger.ErrLog(exception, $"查询Path：{connectionString.Replace(PublicData.DBPwd, "")}", $"SQL语句：{errorMsg.ToString()}");
                            return false;
                        }
                    }
                }
            }
        }
        public static int ExecuteSql(string connectionString, string SQLString, string content)
        {
            int ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = -1;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand(SQLString, conn);
                    // The value is bound as DbType.String under the name @content, so SQLString
                    // refers to it by that name, e.g. UPDATE notes SET body=@content WHERE id=1.
                    SQLiteParameter myParameter = new SQLiteParameter("@content", DbType.String);
                    myParameter.Value = content;
                    cmd.Parameters.Add(myParameter);
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                        {
                            cmdxc.CommandText = "select 1";
                            cmdxc.ExecuteScalar();
                        }
                        // There is no transaction here; the statement takes effect as soon as it
                        // completes.
                        int res = cmd.ExecuteNonQuery();
                        ret = res;
                    }
                    catch (SQLiteException ex)
                    {
                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                        ret = 0;
                    }
                    finally
                    {
                        // Dispose and Close run on every path out of the try, before the outer
                        // finally releases the lock.
                        cmd.Dispose();
                        conn.Close();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 获取一个值
        /// </summary>
        public static object ExecuteSqlGet(string connectionString, string SQLString, string content)
        {
            object ret;

            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    // The statement and its @content string parameter are set up the same way as
                    // in the string-content ExecuteSql, but the value is read with ExecuteScalar.
                    SQLiteCommand cmd = new SQLiteCommand(SQLString, conn);
                    SQLiteParameter myParameter = new SQLiteParameter("@content", DbType.String);
                    myParameter.Value = content;
                    cmd.Parameters.Add(myParameter);
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                        {
                            cmdxc.CommandText = "select 1";
                            cmdxc.ExecuteScalar();
                        }
                        // Only the first column of the first row comes back. No row, SQL NULL and
                        // a logged SQLiteException all become null, so the return value alone
                        // cannot separate an empty result from a failure.
                        object obj3 = cmd.ExecuteScalar();
                        if (object.Equals(obj3, null) || object.Equals(obj3, System.DBNull.Value))
                        {
                            ret = null;
                            // Returning here still runs the inner finally, which disposes and
                            // closes, and then the outer one that releases the lock.
                            return ret;
                        }
                        ret = obj3;

                    }
                    catch (SQLiteException ex)
                    {
                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                        ret = null;
                    }
                    finally
                    {
                        cmd.Dispose();
                        conn.Close();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// sql语句执行差入二进制数据
        /// </summary>
        public static int ExecuteSqlInsertImg(string connectionString, string strSQL, byte[] fileBytes)
        {
            int ret;

            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = -1;
                return ret;
            }

            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand(strSQL, conn);
                    // The bytes go in unchanged as a single DbType.Binary parameter named @fs, so
                    // strSQL places @fs where the blob belongs, e.g. INSERT INTO pics(data)
                    // VALUES(@fs).
                    SQLiteParameter myParameter = new SQLiteParameter("@fs", DbType.Binary);
                    myParameter.Value = fileBytes;
                    cmd.Parameters.Add(myParameter);
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        // Returns the raw count: 1 for an insert of one row, 0 after a logged
                        // SQLiteException, and -1 was already used for an unusable connection
                        // string.
                        int result = cmd.ExecuteNonQuery();
                        ret = result;

                    }
                    catch (SQLiteException ex)
                    {
                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", strSQL));

                        ret = 0;
                    }
                    finally
                    {
                        cmd.Dispose();
                        conn.Close();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 执行一个结果第一行第一列
        /// </summary>
        public static object GetSingle(string connectionString, string SQLString)
        {
            object ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand(SQLString, conn);
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        // The value comes back as the provider typed it. GetMaxID and Exists
                        // convert it further through ToString.
                        object obj3 = cmd.ExecuteScalar();
                        // null stands for no row and for SQL NULL, and the catch below also
                        // returns null after logging. GetMaxID and both Exists overloads build
                        // their answers on this single null.
                        if (object.Equals(obj3, null) || object.Equals(obj3, System.DBNull.Value))
                        {
                            ret = null;
                            return ret;
                        }
                        ret = obj3;

                    }
                    catch (SQLiteException ex)
                    {
                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                        ret = null;
                    }
                    finally
                    {
                        cmd.Dispose();
                        conn.Close();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 返回SqliteDataReader对象结果集
        /// </summary>
        /// <param name="strSQL">a strSQL.</param>
        /// <returns>a SqliteDataReader.</returns>
        public static SQLiteDataReader ExecuteReader(string connectionString, string strSQL)
        {
            SQLiteDataReader ret;

            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                // The connection and command are not in using blocks, because the returned reader
                // still needs the open connection; it stays open after this method returns. The
                // lock is released on return, so rows are read outside the per-database lock.
                SQLiteConnection conn = new SQLiteConnection(connectionString);
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.CommandText = strSQL;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                try
                {
                    conn.Open();
                    using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                    {
                        cmdx.CommandText = "select 1";
                        cmdx.ExecuteScalar();
                    }
                    // On success the reader is handed back positioned before the first row.
                    SQLiteDataReader res = cmd.ExecuteReader();
                    ret = res;
                }
                catch (SQLiteException e)
                {
                    Loger.ErrLog(e, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", strSQL));
                    // A logged failure yields null, so callers check the result before reading.
                    ret = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 获取数据库表
        /// </summary>
        public static DataSet GetDBStructure(string connectionString, string[] sTBName)
        {
            DataSet ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }

            // A null or empty name array returns null. An array whose names are all blank or all
            // fail returns an empty DataSet, so null here means nothing was attempted.
            if (sTBName == null)
            {
                ret = null;
                return ret;
            }

            if (sTBName.Length < 1)
            {
                ret = null;
                return ret;
            }

            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {

                    DataSet ds = new DataSet();
                    StringBuilder strSQl = new StringBuilder();
                    try
                    {
                        conn.Open();

                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "select 1";
                            cmd.ExecuteScalar();
                        }
                        // Blank names are skipped. For {"users", "", "logs"}, only users and logs
                        // are queried.
                        foreach (var tablename in sTBName)
                        {
                            if (string.IsNullOrEmpty(tablename))
                            {
                                continue;
                            }
                            try
                            {
                                // Loads each table's full rows, not only its columns, into a
                                // DataTable named after that table.
                                string sl = string.Format("select * from {0}", tablename);
                                strSQl.AppendLine(sl);
                                SQLiteDataAdapter data = new SQLiteDataAdapter(sl, conn);
                                // The bare catch swallows every error for this one table, such as
                                // a missing table. That table is then simply absent from the
                                // DataSet, nothing is logged for it, and the loop goes on with the
                                // next name.
                                data.Fill(ds, tablename);
                            }
                            catch
                            { }
                        }
                    }
                    catch (SQLiteException exp)
                    {
                        // Because errors inside the loop are swallowed above, this catch is
                        // reached only by failures while opening the connection or running the
                        // probe.
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", strSQl.ToString()));
                    }
                    // The DataSet is returned even after a logged failure, possibly holding no
                    // tables.
                    ret = ds;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 根据表名来获取数据库结构
        /// </summary>
        public static DataSet GetDS_ByTableName(string connectionString, string[] tableNames)
        {
            DataSet ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }

            if (tableNames == null)
            {
                ret = null;
                return ret;
            }

            if (tableNames.Length < 1)
            {
                ret = null;
                return ret;
            }

            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    DataSet ds = new DataSet();
                    StringBuilder strSQl = new StringBuilder();
                    try
                    {
                        conn.Open();

                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = "select 1";
                            cmd.ExecuteScalar();
                        }
                        foreach (var tablename in tableNames)
                        {
                            if (string.IsNullOrEmpty(tablename))
                            {
                                continue;
                            }
                            try
                            {
                                string sql = string.Format("PRAGMA table_info({0})", tablename);
                                strSQl.AppendLine(sql);
                                SQLiteDataAdapter da = new SQLiteDataAdapter(sql, conn);
                                // Each result table is named after its source table, and errors
                                // for a single name are swallowed by the bare catch below, as in
                                // GetDBStructure.
                                da.Fill(ds, tablename);
                            }
                            catch
                            { }
                        }
                    }
                    catch (SQLiteException exp)
                    {
                        // Only opening or probe failures reach this catch; the DataSet built so
                        // far is still returned.
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", strSQl.ToString()));
                    }
                    ret = ds;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString)
        {
            DataSet ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    DataSet ds = new DataSet();
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        SQLiteDataAdapter data = new SQLiteDataAdapter(SQLString, conn);
                        // Rows land in a DataTable literally named "tablename", so callers read
                        // them through ds.Tables["tablename"] or ds.Tables[0].
                        data.Fill(ds, "tablename");
                    }
                    catch (SQLiteException exp)
                    {
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("SQL:{0}", SQLString));
                    }
                    // After a logged SQLiteException the DataSet is still returned, possibly
                    // empty. null comes back only for an unusable connection string.
                    ret = ds;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString, string TableName)
        {
            DataSet ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    DataSet ds = new DataSet();
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        SQLiteDataAdapter data = new SQLiteDataAdapter(SQLString, conn);
                        // Same as the two-argument Query except that the DataTable takes the
                        // caller's name. A call like Query(cs, sql, "Orders") resolves here
                        // because the third argument is a string.
                        data.Fill(ds, TableName);
                    }
                    catch (SQLiteException exp)
                    {
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("SQL:{0}", SQLString));
                    }
                    // As in the other Query overloads, a logged failure still returns the possibly
                    // empty DataSet, not null.
                    ret = ds;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }
        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString, int Times)
        {
            DataSet ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = null;
                return ret;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    DataSet ds = new DataSet();
                    try
                    {
                        conn.Open();
                        using (SQLiteCommand cmdx = new SQLiteCommand(conn))
                        {
                            cmdx.CommandText = "select 1";
                            cmdx.ExecuteScalar();
                        }
                        SQLiteDataAdapter data = new SQLiteDataAdapter(SQLString, conn);
                        // The timeout goes on the adapter's SelectCommand, the command Fill
                        // actually runs, and is in seconds. An int third argument such as
                        // Query(cs, sql, 60) selects this overload.
                        data.SelectCommand.CommandTimeout = Times;
                        data.Fill(ds, "tablename");
                    }
                    catch (SQLiteException exp)
                    {
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("SQL:{0}", SQLString));
                    }
                    ret = ds;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }

        /// <summary>
        /// 执行一个查询，返回受影响的总行数
        /// </summary>
        public static int ExecuteSql(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            int ret;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                ret = -1;
                return ret;
            }

            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    try
                    {
                        // PrepareCommand opens the connection and binds cmdParms. The probe below
                        // therefore runs on an already open connection and, unlike ExecuteSql
                        // without parameters, inside the try.
                        PrepareCommand(cmd, conn, null, SQLString, cmdParms);
                        using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                        {
                            cmdxc.CommandText = "select 1";
                            cmdxc.ExecuteScalar();
                        }
                        // There is no transaction; the raw count is returned, so a statement that
                        // changes no rows gives 0 here.
                        int res = cmd.ExecuteNonQuery();
                        // The collection is emptied once the statement has run, so the command no
                        // longer holds the caller's parameter objects when it is disposed.
                        cmd.Parameters.Clear();
                        ret = res;
                    }
                    catch (SQLiteException ex)
                    {
                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                        ret = 0;
                    }
                    catch (Exception exp)
                    {
                        // This second catch takes every other exception type too, so any failure,
                        // not only an SQLite one, ends in a log entry and 0.
                        Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                        ret = 0;
                    }
                    finally
                    {
                        cmd.Dispose();
                        conn.Close();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return ret;
        }

        /// <summary>
        /// 执行一个查询，返回受影响的总行数
        /// </summary>
        public static int ExecuteSqlByListParam(string connectionString, string SQLString, List<SQLiteParameter> cmdParms)
        {
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return -1;
            }

            lock (LockUtils.GetLockObject(connectionString, -1))
            {
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand())
                    {
                        try
                        {
                            // A null or empty list means no parameters. Otherwise the list is
                            // copied in order into an array, because PrepareCommand takes an
                            // array; three list items become param[0..2] in the same order.
                            if (cmdParms == null || cmdParms.Count < 1)
                            {
                                PrepareCommand(cmd, conn, null, SQLString, null);
                            }
                            else
                            {
                                SQLiteParameter[] param = new SQLiteParameter[cmdParms.Count];

                                for (int i = 0; i < cmdParms.Count; i++)
                                {
                                    param[i] = cmdParms[i];
                                }

                                PrepareCommand(cmd, conn, null, SQLString, param);
                            }


                            using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                            {
                                cmdxc.CommandText = "select 1";
                                cmdxc.ExecuteScalar();
                            }
                            int res = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                            // Returns the raw count, which can be 0 when nothing changed, the same
                            // value as the failure path below. Only SQLiteException is caught, so
                            // other exceptions reach the caller after the lock and connection are
                            // released.
                            return res;
                        }
                        catch (SQLiteException ex)
                        {
                            Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                            return 0;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">SQL语句的哈希表（key为sql语句，value是该语句的SQLiteParameter[]）</param>
        public static void ExecuteSqlTran(string connectionString, Hashtable SQLStringList)
        {
            // Returns nothing, so callers learn of a rollback only through the log; an unusable
            // connection string also returns silently.
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                return;
            }

            object locker = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(locker, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "select 1";
                        cmd.ExecuteScalar();
                    }
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        // The command is created without a connection or transaction;
                        // PrepareCommand supplies both for each entry.
                        SQLiteCommand cmd = new SQLiteCommand();
                        var errorMsg = new StringBuilder();
                        try
                        {

                            //循环
                            foreach (DictionaryEntry myDE in SQLStringList)
                            {
                                // Each key is a SQL text and each value its SQLiteParameter[].
                                // Hashtable enumeration order is not insertion order, so
                                // statements that depend on each other, such as a parent insert
                                // followed by a child insert, may run in either order.
                                string strsql = myDE.Key.ToString();

                                //获得alterSql的sql文本
                                errorMsg.AppendLine(strsql);

                                // A null value is allowed, since PrepareCommand skips a null
                                // array. A value of any other type throws InvalidCastException,
                                // and the catch below, which takes every exception type, then
                                // rolls back the batch.
                                SQLiteParameter[] cmdParms = (SQLiteParameter[])myDE.Value;

                                // Passing trans makes PrepareCommand put the reused command into
                                // this transaction. The connection is already open, so it is not
                                // reopened.
                                PrepareCommand(cmd, conn, trans, strsql, cmdParms);

                                // The count is not checked here; only an exception stops the
                                // batch.
                                int val = cmd.ExecuteNonQuery();
                                // Clearing before the next entry keeps one statement's parameters
                                // from being bound to the next one.
                                cmd.Parameters.Clear();
                            }

                            // All entries commit together, or, through the catch, none of them do.
                            trans.Commit();
                        }
                        catch (Exception E)
                        {
                            trans.Rollback();
                            Loger.ErrLog(E, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("SQL语句：{0}", errorMsg.ToString()));
                        }

                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(locker);
                }
            }
        }
        /// <summary>
        /// 获取单个对象，可以用于检验用户名和密码
        /// </summary>
        public static object GetSingle(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            object retObj;

            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                retObj = null;
                return retObj;
            }
            object locker = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(locker, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    try
                    {
                        // PrepareCommand opens the connection and binds the parameters before the
                        // probe runs.
                        PrepareCommand(cmd, conn, null, SQLString, cmdParms);
                        using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                        {
                            cmdxc.CommandText = "select 1";
                            cmdxc.ExecuteScalar();
                        }
                        object obj = cmd.ExecuteScalar();
                        cmd.Parameters.Clear();
                        // Same null mapping as the two-argument GetSingle: no row, SQL NULL and a
                        // logged failure all return null. Exists with parameters relies on this
                        // when it turns a count into true or false.
                        if (object.Equals(obj, null) || object.Equals(obj, System.DBNull.Value))
                        {
                            retObj = null;
                            return retObj;
                        }
                        retObj = obj;

                    }
                    catch (SQLiteException ex)
                    {
                        StringBuilder strPaHsb = new StringBuilder();
                        // Only parameter names are written to the log, one per line, not their
                        // values.
                        foreach (SQLiteParameter param in cmdParms)
                        {
                            strPaHsb.AppendFormat("{0}\r\n", param.ParameterName);
                        }

                        Loger.ErrLog(ex, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}\r\n{1}", SQLString, strPaHsb.ToString()));
                        retObj = null;
                    }
                    finally
                    {
                        cmd.Dispose();
                        conn.Close();
                    }
                }

            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(locker);
                }
            }
            return retObj;
        }
        /// <summary>
        /// 返回SqliteDataReader对象结果集
        /// </summary>
        /// <param name="SQLString">a SQLString.</param>
        /// <returns>a SqliteDataReader.</returns>
        public static SQLiteDataReader ExecuteReader(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            SQLiteDataReader retObj;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                retObj = null;
                return retObj;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                // As in the other ExecuteReader, the connection stays open for the returned reader
                // after this method returns; PrepareCommand opens it here. The lock is released on
                // return, so reading happens outside it.
                SQLiteConnection conn = new SQLiteConnection(connectionString);
                SQLiteCommand cmd = new SQLiteCommand();
                try
                {
                    PrepareCommand(cmd, conn, null, SQLString, cmdParms);
                    using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                    {
                        cmdxc.CommandText = "select 1";
                        cmdxc.ExecuteScalar();
                    }
                    SQLiteDataReader res = cmd.ExecuteReader();
                    cmd.Parameters.Clear();
                    retObj = res;
                }
                catch (SQLiteException e)
                {
                    Loger.ErrLog(e, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("UseSQL:{0}", SQLString));
                    // A logged SQLiteException yields null, so callers check the result before
                    // reading.
                    retObj = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return retObj;
        }
        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet Query(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            DataSet retObj;
            if (string.IsNullOrEmpty(connectionString) || connectionString == "ERROR PATH")
            {
                retObj = null;
                return retObj;
            }
            object obj2 = LockUtils.GetLockObject(connectionString, -1);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    // PrepareCommand and the probe run outside any catch. An SQLiteException while
                    // opening or probing therefore reaches the caller, while the finally still
                    // releases the lock.
                    PrepareCommand(cmd, conn, null, SQLString, cmdParms);
                    using (SQLiteCommand cmdxc = new SQLiteCommand(conn))
                    {
                        cmdxc.CommandText = "select 1";
                        cmdxc.ExecuteScalar();
                    }
                    // The adapter runs the prepared command itself, together with its bound
                    // parameters.
                    using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                    {
                        try
                        {
                            DataSet ds = new DataSet();
                            // As in the other Query overloads, the rows land in a DataTable named
                            // "tablename".
                            da.Fill(ds, "tablename");
                            cmd.Parameters.Clear();
                            retObj = ds;
                        }
                        catch (SQLiteException exp)
                        {
                            // The log adds the parameters serialized as JSON. Unlike the other
                            // Query overloads, a failed Fill here returns null rather than an
                            // empty DataSet.
                            Loger.ErrLog(exp, String.Format("Path:{0}", connectionString.Replace(PublicData.DBPwd, "")), String.Format("SQL:{0}\r\n{1}", SQLString, JsonConvert.SerializeObject(cmdParms)));
                            retObj = null;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj2);
                }
            }
            return retObj;
        }
        /// <summary>
        /// 准备命令：打开连接，设置语句、事务和参数
        /// </summary>
        public static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Opening only when the connection is not already open lets callers pass either a new
            // connection or one already in use, as the Hashtable ExecuteSqlTran does for each
            // entry.
            if ((conn.State != ConnectionState.Open))
            {
                conn.Open();
            }

            cmd.Connection = conn;

            // A null trans leaves whatever transaction the command already had untouched.
            if ((trans != null))
            {
                cmd.Transaction = trans;
            }

            cmd.CommandText = cmdText;

            if ((cmdParms != null))
            {
                foreach (SQLiteParameter parm in cmdParms)
                {
                    // Input and InputOutput parameters whose Value is null are changed in place to
                    // DBNull.Value, so the caller's own objects are modified and SQL NULL gets
                    // bound. Output and ReturnValue parameters are added as they are.
                    if ((((parm.Direction == ParameterDirection.InputOutput) || (parm.Direction == ParameterDirection.Input)) && (parm.Value == null)))
                    {
                        parm.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(parm);
                }
            }

            // Set last, so every call leaves the command as a plain text command whatever it was
            // before.
            cmd.CommandType = CommandType.Text;
        }

        /// <summary>
        /// 构建实体SQLiteParameter对象
        /// </summary>
        public static SQLiteParameter MakeSQLiteParameter(string name, DbType type, int size, object value)
        {
            // The size is passed to the parameter as given. The value is stored as is, and a null
            // is left for PrepareCommand to turn into DBNull.Value.
            SQLiteParameter param = new SQLiteParameter(name, type, size);
            param.Value = value;
            return param;
        }
        /// <summary>
        /// 构建实体SQLiteParameter对象
        /// </summary>
        public static SQLiteParameter MakeSQLiteParameter(string name, DbType type, object value)
        {
            // Same as the sized overload, but the parameter is created without a size; a null
            // value is again left for PrepareCommand to replace.
            SQLiteParameter param = new SQLiteParameter(name, type);
            param.Value = value;
            return param;
        }
    }
}
