/*
 * Runs SQL against SQLite databases, plus a set of SELECT helpers for SQL Server. A single shared
 * instance is returned by GetSqlServer, which stores a connection string on it; the SQL Server
 * GetList overloads and the empty-path branch of QueryExecuteScalar read that stored string. The
 * other methods take a connection string on each call and open their own connection. Queries are
 * built by pasting caller fragments into string.Format templates. Writes are serialized either
 * through LockHistoryClass or through the _Lock_Material object, and these are two separate locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Collections.Concurrent;
using Newtonsoft.Json;
//数据访问工具类
namespace IxreDor.Common
{
    public class SQLiteDataHelper
    {
        #region 单例实例定义区域

        /// <summary>
        /// 全局静态SQLiteDataHelper实例类
        /// </summary>
        private static SQLiteDataHelper sqlitehelper = new SQLiteDataHelper();

        #endregion

        #region 自动属性（AutoProperty）
        /// <summary>
        /// 数据库连接载体
        /// </summary>
        private SQLiteConnection _conn;

        /// <summary>
        /// 数据库默认连接字段
        /// </summary>
        private string _defaultConnectionString;
        
        /// <summary>
        /// 数据库连接自定义字段
        /// </summary>
        private string connection;

        /// <summary>
        /// 加密数据库密码
        /// </summary>
        private string _password;

        #endregion

        #region 访问器和修改器（Accessor和Modifier）

        /// <summary>
        /// 获取或设置数据库连接对象
        /// </summary>
        public SQLiteConnection conn { get => _conn; set => _conn = value; }

        /// <summary>
        /// 设置或获取数据库连接字段【访问器/修改器】（Accessor/Modifier）
        /// </summary>
        public string defaultConnectionString { get => _defaultConnectionString; set => _defaultConnectionString = value; }
        
        /// <summary>
        /// 设置或获取加密数据库密码字段【访问器/修改器】（Accessor/Modifier）
        /// </summary>
        public string password { get => _password; set => _password = value; }
        #endregion

        #region 默认构造函数（Constructor）

        /// <summary>
        /// The constructor is private, so the static sqlitehelper field holds the only instance,
        /// and callers reach it through GetSqlServer.
        /// </summary>
        private SQLiteDataHelper()
        {
           
        }
        #endregion
        #region SQLite Command
        /// <summary>  
        /// SQLite Commond操作 
        /// </summary>  
        /// <param  name="sql">SQL语句</param>  
        /// <param  name="conn1">自定义数据库连接地址</param> 
        /// <returns>是否操作正常</returns>  
        private int Command(string sql, string conn1)
        {
            // A new connection is built from the caller's string on every call, and the finally
            // block closes it whether the statement succeeds or throws.
            SQLiteConnection sqlcon = new SQLiteConnection(conn1);
            try
            {
                SQLiteCommand sqlcmd = new SQLiteCommand(sql, sqlcon);
                sqlcon.Open();
                // ExecuteNonQuery returns the number of rows affected, which Delete, Update,
                // UpdateNew and Insert pass straight back to their callers.
                return sqlcmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Every exception is swallowed here, so a failed statement and a statement that
                // matched no rows both come back as 0.
                return 0;
            }
            finally
            {
                sqlcon.Close();
            }
        }
        /// <summary>
        /// SQLite QueryCommand操作
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="connection">自定义数据库连接信息</param>
        /// <returns>返回DataTable</returns>  
        public static DataTable QueryCommand(string sql, string connection)
        {
            // The table is created before the try, so callers get a DataTable back even when the
            // query fails; it may be empty or only partly loaded.
            DataTable dt = new DataTable();
            SQLiteConnection sqlcon = new SQLiteConnection(connection);

            SQLiteDataReader msd = null;
            try
            {
                sqlcon.Open();

                SQLiteCommand sqlcmd = new SQLiteCommand(sql, sqlcon);
                // CloseConnection makes closing the reader also close the connection; the finally
                // block still closes both, and closing twice has no further effect.
                msd = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                dt.Load(msd);
            }
            catch (Exception)
            {
                // On failure the same table object is returned without any logging, so the caller
                // cannot tell an error from an empty result.
                return dt;
            }
            finally
            {
                if (msd != null) msd.Close();
                if (sqlcon != null) sqlcon.Close();
            }
            return dt;
        }
        #endregion

        #region MSSQLServer操作

        /// <summary>
        /// MSSQLServer操作
        /// </summary>
        private DataTable GetList(string sql)
        {
            // Reads the connection field set by GetSqlServer. SqlDataAdapter.Fill opens a closed
            // connection itself and closes it again afterwards, so there is no explicit Open here.
            SqlConnection dbcon = new SqlConnection(connection);
            try
            {
                SqlDataAdapter ad = new SqlDataAdapter(sql, dbcon);
                DataTable list = new DataTable();

                ad.Fill(list);

                return list;
            }
            catch (System.Exception ex)
            {
                // Rethrows as a plain Exception that carries only the message, so the original
                // exception type and stack trace do not reach the caller.
                throw new System.Exception(ex.Message);
            }
        }
        /// <summary>
        /// 初始化数据库访问类
        /// </summary>
        /// <param name="connection">数据库连接信息</param>
        public static SQLiteDataHelper GetSqlServer(string connection)
        {
            // The string is written onto the shared instance, so it stays in force for every
            // holder of that instance until the next GetSqlServer call replaces it.
            sqlitehelper.connection = connection;
            return sqlitehelper;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        public DataTable GetList(string tableName, string field)
        {
            // The field and table name are inserted verbatim, e.g. field "id,name" and tableName
            // "users" give "select id,name from users".
            string sqlstr = string.Format("select {0} from {1}", field, tableName);
            return GetList(sqlstr);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        public DataTable GetList(string tableName, string field, string where)
        {
            // The template adds no WHERE keyword, so the fragment must carry it: where "where
            // id>5" produces "select name from t where id>5".
            string sqlstr = string.Format("select {0} from {1} {2}", field, tableName, where);
            return GetList(sqlstr);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="idField">数据源中的主键字段</param>
        /// <param name="page">当前页数</param>
        /// <param name="size">每页条数</param>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size)
        {
            // Paging skips earlier rows through a NOT IN subquery. For page 3 and size 10, the
            // outer query takes top 10 rows whose idField is not among the top 20 (that is,
            // (3-1)*10) ids, so rows 21–30 are returned. For page 1 the subquery is top 0, which
            // excludes nothing.
            string sqlstr = string.Format(@"select top {0} {1} from {2} where {3} not 
        in(select top {4} {5} from {6} {7}) {8}", size, field, tableName, idField, (page - 1) * size, idField, tableName, where, where);
            return GetList(sqlstr);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="order">排序信息</param>
        public DataTable GetList(string tableName, string field, string where, string order)
        {
            // Unlike where, the order fragment must omit the keyword, because "order by" is
            // already in the template; for example order "id desc".
            string sqlstr = string.Format("select {0} from {1} {2} order by {3}", field, tableName, where, order);
            return GetList(sqlstr);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="idField">数据源中的主键字段</param>
        /// <param name="page">当前页数</param>
        /// <param name="size">每页条数</param>
        /// <param name="order">排序信息</param>
        public DataTable GetList(string tableName, string field, string where, string idField, int page, int size, string order)
        {
            // This is the same skip-by-subquery paging as the overload without ordering, with
            // "order by {9}" appended to the outer query.
            string sqlstr = string.Format(@"select top {0} {1} from {2} where {3} not 
        in(select top {4} {5} from {6} {7}) {8} order by {9}", size, field, tableName, idField, (page - 1) * size, idField, tableName, where, where, order);
            return GetList(sqlstr);
        }
        #endregion

        #region SQLite操作
        /// <summary>
        /// 用SQLite查询并返回第一个查询
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="path">数据库地址</param>
        /// <returns>返回object</returns>
        public object GetQuery(string tableName, string field, string where, string path)
        {
            // Despite its name, path is handed to QueryExecuteScalar as a SQLite connection
            // string, and an empty path switches to the stored connection field.
            string sqlite_sql = string.Format("select {0} from {1} {2}", field, tableName, where);
            return QueryExecuteScalar(sqlite_sql, path);
        }
        /// <summary>
        /// 用SQLite查询并返回第一个查询
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="path">数据库地址</param>
        /// <returns>返回object</returns>
        public object QueryExecuteScalar(string sql, string path)
        {
            // A non-empty path opens its own connection with no locking. ExecuteScalar returns the
            // first column of the first row, or null when no rows come back.
            if (path != "")
            {
                SQLiteConnection sqlcon = new SQLiteConnection(path);
                SQLiteCommand sqlcmd = new SQLiteCommand(sql, sqlcon);
                sqlcon.Open();
                object obj = sqlcmd.ExecuteScalar();
                return obj;
            }
            else
            {
                //加锁
                LockHistoryClass.LockFlagEnter();
                // The try/finally makes sure LockFlagExit is reached after LockFlagEnter even when
                // Open or ExecuteScalar throws.
                try
                {
                    SQLiteConnection sqlcon = new SQLiteConnection(connection);
                    SQLiteCommand sqlcmd = new SQLiteCommand(sql, sqlcon);
                    sqlcon.Open();
                    object obj = sqlcmd.ExecuteScalar();
                    return obj;
                }
                finally
                {
                    //解锁 (also when the query throws, else the lock stays held and every later database call waits forever)
                    LockHistoryClass.LockFlagExit();
                }
            }
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="where">删除条件</param>
        /// <param name="conn1">数据库连接</param>
        public int Delete(string tableName, string where, string conn1)
        {
            // Here the template supplies the WHERE keyword itself, so where should be a bare
            // condition such as "id=3", unlike the GetList overloads.
            string sqlite_sql = string.Format("delete from {0} where {1}", tableName, where);
            return Command(sqlite_sql, conn1);
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="updateData">修改数据内容</param>
        /// <param name="where">修改条件</param>
        /// <param name="conn1">数据库连接</param>
        public int Update(string tableName, string updateData, string where, string conn1)
        {
            // updateData is the SET list as raw SQL, e.g. "name='a', age=2", placed between "set"
            // and "where".
            string sqlite_sql = string.Format("update {0} set {1} where {2}", tableName, updateData, where);
            return Command(sqlite_sql, conn1);
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="updateData">修改数据内容</param>
        /// <param name="conn1">数据库连接</param>
        public int UpdateNew(string updateData, string conn1)
        {
            // The whole statement is supplied by the caller and run unchanged through Command, so
            // failures come back as 0.
            return Command(updateData, conn1);
        }
        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="insertData">新增数据内容</param>
        /// <param name="conn1">数据库连接</param>
        public int Insert(string tableName, string insertData, string conn1)
        {
            //加锁
            LockHistoryClass.LockFlagEnter();
            // insertData must hold the column list and the VALUES clause, e.g. "(a,b) values
            // (1,2)". The statement runs while the LockHistoryClass lock is held, the same lock
            // that QueryExecuteScalar takes on its empty-path branch.
            string sqlite_sql = string.Format("insert into {0} {1}", tableName, insertData);
            int res = Command(sqlite_sql, conn1);
            //解锁
            LockHistoryClass.LockFlagExit();
            return res;
        }
        #endregion

        #region
        public List<T> GetList<T>(string A, string B) where T : class, new()
        {
            return new List<T>();
        }
        #endregion
        
        #region SQLite用户登录验证判断
        /// <summary>
        /// 用SQLite查询并返回第一个查询【静态方法】
        /// </summary>
        /// <param name="sConnSettings">数据库连接设置</param>
        /// <param name="tableName">表名</param>
        /// <param name="field">要查询的字段</param>
        /// <param name="where">查询条件</param>
        /// <returns>返回object</returns>
        public static object GetQueryExecuteScalar(string sConnSettings, string tableName, string field, string where)
        {
            // This method is static and takes its own connection string, so it does not depend on
            // the connection stored by GetSqlServer.
            string sqlite_sql = string.Format("select {0} from {1} {2}", field, tableName, where);
            // The using block disposes the connection on every exit path, including the return
            // from the catch.
            using (SQLiteConnection sqlcon = new SQLiteConnection(sConnSettings))
            {
                try
                {
                    sqlcon.Open();
                    SQLiteCommand sqlcmd = new SQLiteCommand(sqlite_sql, sqlcon);
                    object obj = sqlcmd.ExecuteScalar();
                    return obj;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("数据库访问错误：", ex);
                    // Failure returns an empty string rather than null, so callers can tell a
                    // logged database error ("") from a query that found no rows (null from
                    // ExecuteScalar).
                    return "";
                }
            }
        }
        #endregion
        #region 用SQLite执行SQL语句，返回影响的记录数
        /// <summary>
        /// 用SQLite执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="connectionString">连接数据库字符串</param>
        /// <param name="SQLString">SQL语句</param>
        ///  <returns>影响的记录数</returns>
        public static int ExecuteSql(string connectionString, string SQLString)
        {
            // An empty connection string returns -1 without touching the database; only the empty
            // string is checked here, not null.
            if (connectionString == "") return -1;

            int cmdresult = 0;
            //加锁
            lock (GetLockObject_Material())
            {

                // The connection is opened inside the _Lock_Material lock, so ExecuteSql and
                // GetDBStructure calls run one at a time within this process.
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    // The statement runs inside a transaction, so if ExecuteNonQuery throws a
                    // SQLiteException, the rollback undoes any partial changes.
                    SQLiteTransaction trans = connection.BeginTransaction();
                    SQLiteCommand cmd = new SQLiteCommand
                    {
                        Connection = connection,
                        Transaction = trans
                    };
                    try
                    {
                        cmd.CommandText = SQLString; //执行更新命令
                        cmdresult = cmd.ExecuteNonQuery();
                        trans.Commit();
                        // A result of 0 rows is reported as 1. For example, an UPDATE that matches
                        // nothing, or a DDL statement, still returns 1, so any positive value
                        // means committed, 0 means rolled back, and -1 means an empty connection
                        // string.
                        return cmdresult > 0 ? cmdresult : 1;
                    }
                    catch (SQLiteException e)
                    {
                        // Only SQLiteException is caught; other exceptions leave through the using
                        // block, which disposes the connection, and the lock statement releases
                        // the lock.
                        trans.Rollback();//异常则回滚
                        connection.Close();
                        ErrorLog.AddDebug("出现异常错误：" + SQLString + "\r\n" + e.Message + e.Source + e.StackTrace);
                        return 0;
                    }
                }
            }
        }
        #endregion
        #region 获取数据库表结构
        /// <summary>
        /// 获取数据库表结构【静态方法】
        /// </summary>
        /// <param name="sConnSettings">数据库连接设置</param>
        /// <param name="sTBName">查询表名数组</param>
        /// <returns>返回libr库结构集合</returns>
        public static DataSet GetDBStructure(string sConnSettings, string[] sTBName)
        {
            // A null or empty array of table names also returns null before any lock is taken or
            // connection opened.
            if (sConnSettings == "") return null;
            if (sTBName == null || sTBName.Length < 1) return null;
            //加锁
            lock (GetLockObject_Material())
            {

                using (SQLiteConnection sqlcon = new SQLiteConnection(sConnSettings))
                {
                    DataSet dataSet = new DataSet();
                    try
                    {
                        sqlcon.Open();
                        // Empty names are skipped, so an array such as {"users", "", "orders"}
                        // fills at most two tables.
                        foreach (var SQLstring in sTBName)
                        {
                            if (string.IsNullOrEmpty(SQLstring))
                            {
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    // The condition 1=2 matches no rows, so Fill creates only the
                                    // column schema, in a DataTable named after the entry. An
                                    // invalid name throws and is skipped by the inner catch.
                                    var sqlda = new SQLiteDataAdapter("select * from " + SQLstring + " where 1=2", sqlcon);
                                    sqlda.Fill(dataSet, SQLstring);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        // This outer catch mainly covers Open failing; the error is logged and the
                        // DataSet is still returned, empty or with whatever tables were filled.
                        ErrorLog.AddDebug("数据库访问错误：", ex);
                    }
                    return dataSet;
                }
            }
        }
        #endregion

        #region 返回字典型Process处理锁锁定对象
        /// <summary>
        /// Exposing the lock object lets code outside this class lock the same object and so
        /// serialize its work with ExecuteSql and GetDBStructure.
        /// </summary>
        public static object GetLockObject_Material()
        {
            return _Lock_Material;
        }
        /// <summary>
        /// The object is static and readonly, so every caller of GetLockObject_Material gets the
        /// same instance for the life of the process.
        /// </summary>
        private readonly static object _Lock_Material = new object();
        #endregion
    }
}
