/*
 * Runs SQL text against an SQLite database through one shared instance. GetSqlServer stores a
 * connection string on a static singleton and returns it, and each instance method then opens a
 * fresh connection from that string for a single statement. The table, field, where and order
 * helpers build SQL with string.Format from caller fragments and pass it to Command, the private
 * GetList or QueryExecuteScalar. ExecuteSql and GetDBStructure are static, take their own
 * connection string, and run one at a time through a single static lock object. Several paths also
 * bracket their work with LockHistoryClass.LockFlagEnter and LockFlagExit.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

/// <summary>
/// SQLiteHelper 的摘要说明
/// </summary>
namespace TalleRel.Common
{
    /// <summary>
    /// Construction is private and the only instance is the static sqlitehelper, so every caller of
    /// GetSqlServer shares that one object and its connection string.
    /// </summary>
    public class SQLiteDataHelper
    {
        public SQLiteConnection conn { get; set; }
        public string defaultConnectionString { get; set; }
        public string password { get; set; }
        
        /// <summary>
        /// 无参构造
        /// </summary>
        private SQLiteDataHelper()
        {
            
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        int Command(string sql)
            {
                // Each call opens its own connection from the string set by GetSqlServer, and the
                // finally block closes it whether ExecuteNonQuery succeeds or throws.
                SQLiteConnection con = new SQLiteConnection(connection);
                try
                {
                    SQLiteCommand cmd = new SQLiteCommand(sql, con);
                    con.Open();

                    return cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    // Any exception, such as bad SQL or a database that cannot be opened, is
                    // swallowed and reported as 0 affected rows, so a caller sees the same value
                    // as for a statement that matched nothing.
                    return 0;
                }
                finally
                {
                    con.Close();
                }
            }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        DataTable GetList(string sql)
        {
            DataTable dt = null;
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(connection);
            try
            {
                System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(sql, con);

                dt = new DataTable();
                // Fill loads every row of the result into the new table, which is then returned to
                // the public overloads.
                sda.Fill(dt);

            }
            catch (Exception ee)
            {
                // Rethrows with only the original message, so the original exception type and
                // stack trace are not carried to the caller.
                throw new Exception(ee.Message);
            }

            return dt;
        }

        /// <summary>
        /// 创建数据库操作对象
        /// </summary>
        public static SQLiteDataHelper GetSqlServer(string connection)
        {
            // Overwrites the connection string on the shared instance, so the most recent call
            // decides which database every holder of the instance uses.
            sqlitehelper.connection = connection;
            return sqlitehelper;
        }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        public DataTable GetList(string tableName, string field)
        {

            // Fragments are spliced in as given: field is a column list such as "*" or "a,b" and
            // tableName a bare table name.
            string sql = string.Format("select {0} from {1}", field, tableName);

            return GetList(sql);
        }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        public DataTable GetList(string tableName, string field, string where)
        {

            string sql = string.Format("select {0} from {1} where {2}", field, tableName, where);

            return GetList(sql);
        }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size)
        {

            // Pages by exclusion, with page counted from 1. The inner query picks the first
            // (page-1)*size ids matching where, and the outer query takes size rows whose id is
            // not among them. Example: page 3 and size 10 exclude the first 20 ids and return up
            // to the next 10. The where text appears twice, once in each query.
            string sql = string.Format("select top {0} {1} from {2} where {3} not in (select top {4} {5} from {6} where {7}) and ({8})", size, field, tableName, idField, ((page - 1) * size), idField, tableName, where, where);

            return GetList(sql);
        }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        public DataTable GetList(string tableName, string field, string where, string order)
        {

            string sql = string.Format("select {0} from {1} where {2} order by {3}", field, tableName, where, order);

            // order is the raw order by clause, for example "id desc".
            return GetList(sql);
        }

        /// <summary>
        /// 获得数据表
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>DataTable数据对象</returns>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size, string order)
        {

            // Same paging as the overload above, with order by appended to the outer query only;
            // the inner query that picks the excluded ids has no ordering.
            string sql = string.Format("select top {0} {1} from {2} where {3} not in (select top {4} {5} from {6} where {7}) and ({8}) order by {9}", size, field, tableName, idField, ((page - 1) * size), idField, tableName, where, where, order);

            return GetList(sql);
        }

        /// <summary>
        /// 执行一条查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>查询结果对象</returns>
        public object GetQuery(string tableName, string field, string where)
        {

            // ExecuteScalar returns only the first column of the first row, so field should name
            // the single value wanted.
            string sql = string.Format("select {0} from {1} where {2}", field, tableName, where);

            return QueryExecuteScalar(sql);
        }

        /// <summary>
        /// 执行一条查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>查询结果对象</returns>
        public object GetQuery(string tableName, string field)
        {

            string sql = string.Format("select {0} from {1}", field, tableName);

            // With no where clause the value comes from the first row of the whole table.
            return QueryExecuteScalar(sql);
        }

        /// <summary>
        /// 执行一条查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>查询结果对象</returns>
        public object QueryExecuteScalar(string sql)
        {

            SQLiteConnection con = null;
            SQLiteCommand cmd;
            object result;
            // The open and execute are bracketed by LockHistoryClass.LockFlagEnter and
            // LockFlagExit.
            LockHistoryClass.LockFlagEnter();
            con = new SQLiteConnection(connection);
            try
            {
                cmd = new SQLiteCommand(sql, con);
                con.Open();
                result = cmd.ExecuteScalar();
                LockHistoryClass.LockFlagExit();
            }
            finally
            {
                // Closed in finally so the connection is released even when ExecuteScalar throws;
                // the exception still propagates to the caller.
                con.Close();
            }
            return result;
        }

        /// <summary>
        /// 执行一条查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>查询结果对象</returns>
        public object QueryExecuteNonQuery(string sql)
        {

            SQLiteConnection con = null;
            SQLiteCommand cmd;
            object result;
            LockHistoryClass.LockFlagEnter();
            con = new SQLiteConnection(connection);
            try
            {
                cmd = new SQLiteCommand(sql, con);
                con.Open();
                // The result is the affected-row count from ExecuteNonQuery, boxed as object.
                result = cmd.ExecuteNonQuery();
                LockHistoryClass.LockFlagExit();
            }
            finally
            {
                con.Close();
            }
            return result;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="where">删除条件sql</param>
        /// <returns>返回操作结果</returns>
        public int Delete(string tableName, string where)
        {

            // A where clause is required by the format; passing "1=1" deletes every row.
            string sql = string.Format("delete from {0} where {1}", tableName, where);

            return Command(sql);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="updateData">更新数据语句，语法：栏位 = 新的值, 栏位2 = 新的值2</param>
        /// <param name="where">筛选条件</param>
        public int Update(string tableName, string updateData, string where)
        {

            // updateData is the raw set clause, for example "a = 1, b = 'x'".
            string sql = string.Format("update {0} set {1} where {2}", tableName, updateData, where);

            return Command(sql);
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="insertData">数据语句，语法：values(值1,值2,值3) 或者 (栏位1,栏位2,栏位3) values(值1,值2,值3)</param>
        public int Insert(string tableName, string insertData)
        {
            // Insert wraps Command in LockFlagEnter and LockFlagExit; Command itself takes no
            // lock, and a failed insert returns 0 just as Command does.
            LockHistoryClass.LockFlagEnter();

            string sql = string.Format("Insert into {0} Values{1}", tableName, insertData);
            int result = Command(sql);

            LockHistoryClass.LockFlagExit();
            return result;
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="insertData">数据语句，语法：values(值1,值2,值3) 或者 (栏位1,栏位2,栏位3) values(值1,值2,值3)</param>
        public int Insert(string tableName, string insertData, string deleteData, string id)
        {
            LockHistoryClass.LockFlagEnter();

            // Builds two statements in one command text, where {3} is the key column and {2} a
            // parenthesised key list. Example: tableName "t", insertData "(1,'a')", deleteData
            // "(1)" and id "k" give "delete from t where k in(1);Insert into t Values(1,'a')". The
            // returned count is whatever ExecuteNonQuery reports for the whole batch.
            string sql = string.Format("delete from {0} where {3} in{2};Insert into {0} Values{1}", tableName, insertData, deleteData, id);
            int result = Command(sql);

            LockHistoryClass.LockFlagExit();
            return result;
        }

        /// <summary>
        /// 查询数据库，并转换为List集合
        /// </summary>
        public List<T> GetList<T>(string A, string B) where T : class, new()
        {
            List<T> list = new List<T>();
            return list;
        }

       /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string connectionString, string SQLString)
        {
            int cmdresult;
            //判断是否是SQLITE数据库，SQLite3有自己独特的连接字符串,另外本站通用处理基类是在System.Data下面，并非专门给SQLITE设计。
            if (connectionString == "data source")
            {
                // A connection string exactly equal to "data source" returns -1 without touching
                // any database.
                cmdresult = -1;
            }
            else
            {
                int resultdata = -1;
                // The process-wide _Lock_Material object serializes ExecuteSql and GetDBStructure,
                // so at most one of them works against SQLite at a time within the process.
                lock (GetLockObject_Material())
                {
                    using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(connectionString))
                    {
                        connection.Open();
                        // The statement runs inside an explicit transaction, so a multi-statement
                        // SQLString is committed as a whole or rolled back as a whole on
                        // SQLiteException.
                        System.Data.SQLite.SQLiteTransaction trans = (System.Data.SQLite.SQLiteTransaction)connection.BeginTransaction();
                        System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                        cmd.Connection = connection;
                        cmd.Transaction = trans;
                        try
                        {
                            cmd.CommandText = SQLString;
                            int rows = 0;
                            rows = cmd.ExecuteNonQuery();

                            trans.Commit();
                            // Maps the row count: 5 rows gives 5, and 0 rows (a DDL statement or
                            // an update matching nothing) still gives 1, so a committed statement
                            // always returns a positive value.
                            if (rows > 0)
                            {
                                resultdata = rows;
                            }
                            else
                            {
                                resultdata = 1;
                            }
                        }
                        catch (System.Data.SQLite.SQLiteException ae)
                        {
                            trans.Rollback();
                            connection.Close();
                            MyDebug.debug("SQL:" + SQLString + " \r\n" + ae.Message + ae.Source + ae.StackTrace);
                            // SQLite errors are logged with the SQL text and return 0; exceptions
                            // of other types are not caught here and propagate after the using
                            // block disposes the connection.
                            return 0;
                        }
                    }
                }
                cmdresult = resultdata;
            }

            return cmdresult;
        }

        /// <summary>
        /// 获取数据库结构信息
        /// </summary>
        /// <param name="sConnSettings">链接参数</param>
        /// <param name="sTBName">数据表名称</param>
        /// <returns>指定数据库的结构信息</returns>
        public static DataSet GetDBStructure(string sConnSettings, string[] sTBName)
        {
            DataSet ds;
            //判断是否是SQLite数据库，SQLite3有自己独特的连接字符串,另外本站通用处理基类是在System.Data下面，并非专门给SQLite设计。
            if (sConnSettings == "data source")
            {
                ds = null;
            }
            else if (sTBName == null || sTBName.Length < 1)
            {
                // A null or empty table-name array returns null rather than an empty DataSet.
                ds = null;
            }
            else
            {
                lock (GetLockObject_Material())
                {
                    using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(sConnSettings))
                    {
                        DataSet ds1 = new DataSet();
                        try
                        {
                            connection.Open();
                            foreach (string TabName in sTBName)
                            {
                                if (string.IsNullOrEmpty(TabName))
                                {
                                    continue;
                                }
                                // Each table is read in its own try, so a missing or bad table
                                // name is skipped without notice and the remaining tables are
                                // still read.
                                try
                                {
                                    // "LIMIT 0,0" returns no rows, so Fill only adds a DataTable
                                    // named after the table that carries its column schema.
                                    System.Data.SQLite.SQLiteDataAdapter adapter = new System.Data.SQLite.SQLiteDataAdapter(("select * from " + TabName) + " LIMIT 0,0;", connection);
                                    adapter.Fill(ds1, TabName);
                                }
                                catch { }
                            }
                        }
                        catch (System.Data.SQLite.SQLiteException ex)
                        {
                            // An SQLiteException from opening the connection is logged, and the
                            // DataSet built so far is still returned, possibly with no tables.
                            MyDebug.debug("SQLiteDataHelper.GetDBStructure异常：", ex);
                        }
                        ds = ds1;
                    }
                }
            }
            return ds;
        }

        /// <summary>
        /// 取得锁住材料的对象（得到的是材料的索引对象）,只允许得到一个。
        /// </summary>
        public static object GetLockObject_Material()
        {
            // Always returns the same static object, so outside code that locks on it also waits
            // for, and blocks, ExecuteSql and GetDBStructure.
            return _Lock_Material;//得到一个锁住 代理容器的 索引对象
        }


        // 静态变量用来保存类的唯一实例 
        private static SQLiteDataHelper sqlitehelper = new SQLiteDataHelper();
        /// <summary>
        /// Set only by GetSqlServer; Command, the private GetList and both QueryExecute methods
        /// build their connections from it.
        /// </summary>
        private string connection;
        private static readonly object _Lock_Material = new object();
    }
}
