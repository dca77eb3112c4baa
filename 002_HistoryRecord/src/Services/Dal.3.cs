/*
 * Runs read queries against a SQLite database chosen by an SWTDBType value, either as a plain
 * parameterised list or as a page plus a total count. The paged methods build a count statement
 * and a row statement from a table name, caller-supplied where text, the text returned by
 * dingzhi.CustomizedCondition(), optional ordering and an optional limit, and send both in one
 * QueryMultiple batch. Every method calls LockHistoryClass.LockFlagEnter before the query and
 * LockFlagExit in finally, and the async variants run the same body through Task.Factory.StartNew.
 * When a paged query on the history-record database fails with a message mentioning disk I/O or
 * malformed, the flag is released and DbExceptionRepairer is then given a database path and
 * password.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using Dapper;
using System.Data.Common;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using LRHistoryRecordExtend.DbFix;
using HistoryRecord.Common.Utils;


namespace HistoryRecord.Services
{
    /// <summary>
    ///  数据访问层操作
    /// </summary>
    public partial class Dal: IDal
    {
#pragma warning disable 1591
        #region 实用方法

        // GetList<T>: one copy stands in Dal.cs, the async one that IDal and the callers use.

        /// <summary>
        /// 异步获取数据列表
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="sqlText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<List<T>> GetListAsync<T>(SWTDBType dbType, string sqlText, DynamicParameters param = null) where T : class
        {
            // StartNew runs the lambda on a thread-pool thread, and the await hands back its
            // List<T>; an exception thrown inside the lambda faults the task and resurfaces at
            // this await.
            return await Task.Factory.StartNew(() =>
            {
                // Entered before the try so the LockFlagExit in finally pairs with a successful
                // enter; the connection-string lookup sits inside the try, so a failure there
                // still releases the flag.
                LockHistoryClass.LockFlagEnter();

                try
                {

                    // The dbType value alone decides which database file and credentials the query
                    // runs against.
                    var connStr = GetDBConnStr(dbType);

                    using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                    {
                        // Dapper binds the DynamicParameters to placeholders in sqlText and maps
                        // result columns onto T by name; with param left null the statement runs
                        // without parameters.
                        var data = dbConnection.Query<T>(sqlText, param);
                        // ToList runs inside the using block, so the list is complete before the
                        // connection is disposed.
                        return data.ToList();
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the paged methods, this one attempts no database repair; it only logs
                    // the failure and rethrows it with a bare throw.
                    Logger.debug("出现错误【GetListAsync】", ex);
                    throw;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }

        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="sqlText"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Tuple<List<T>, int> GetPageEntities<T>(SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize) where T : class
        {
            // err stays empty unless the catch fills it, and the repair checks in finally read
            // only this value, so a successful call never reaches DbExceptionRepairer.
            var err = String.Empty;
            int totalCount = 0;
            var rows = new List<T>();
            string limit = string.Empty;

            // Pages are 1-based: pageIndex 3 with pageSize 20 gives " limit 40,20", skipping 40
            // rows and taking 20. If either value is zero or negative no limit is added and every
            // matching row is returned.
            if (pageIndex > 0 && pageSize > 0)
            {
                limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
            }

            // The condition is appended directly after sqlText with no separator, so it has to be
            // empty or supply its own leading space and connector for the where clause to parse.
            var customWhere = dingzhi.CustomizedCondition();

            // Since " where " is always emitted, sqlText must be a complete condition. With
            // tableName "t", sqlText "1=1", an empty condition and page 2 of 10 this yields
            // "select * from t where 1=1 limit 10,10", while rowSql is the same filter without the
            // limit, so the count is the total number of matching rows.
            var sql = "select * from " + tableName + " where " + sqlText + customWhere + limit;
            var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere;

            // Both statements are logged before the flag is taken, so the log shows the SQL even
            // when the query later fails.
            Logger.AddDevLog("执行的SQL语句【" + dbType.ToDesc() + "】:" + sql);
            Logger.AddDevLog("执行的SQL数量语句【" + dbType.ToDesc() + "】:" + rowSql);

            LockHistoryClass.LockFlagEnter();

            try
            {
                //获取连接
                var connStr = GetDBConnStr(dbType);

                // The connection is opened per call and disposed at the end of this block, before
                // the finally runs.
                using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                {
                    // Both statements travel in one batch. The grid reader must be read in
                    // statement order: first the count, then the rows.
                    var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                    // The count result set has one row; FirstOrDefault yields 0 if no row comes
                    // back.
                    totalCount = data.Read<int>().ToList().FirstOrDefault();
                    rows = data.Read<T>().ToList();

                }
                return new Tuple<List<T>, int>(rows, totalCount);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the repair branches below decide by substring matches
                // on it.
                err = ex.Message;
                Logger.debug("出现错误【GetPageEntities】:", ex);
                // The finally below runs before the exception leaves the method, so the flag is
                // released and any repair is attempted first.
                throw ex;
            }
            finally
            {
                // The flag is released before repair starts, so the repair work does not run while
                // the flag is held.
                LockHistoryClass.LockFlagExit();

                /*
                 * 修复数据库
                 * 
                 * */
                try
                {
                    // string.Contains is an ordinal, case-sensitive match. A message containing
                    // both phrases passes both checks below, so the repair handler runs first and
                    // the rebuild handler after it.
                    if ((err.Contains("disk I/O") || err.Contains("malformed")))
                    {
                        // Failures on any other database type are only logged and rethrown, with
                        // no repair.
                        if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                        {
                            if (err.Contains("disk I/O"))
                            {
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                // This sync overload passes historyDataPath from
                                // PublicData.Instance.HistoryInitData, together with the
                                // history-database password and the original error message.
                                DbExceptionRepairer.DBExceptionHandler(err,
                                            PublicData.Instance.HistoryInitData.historyDataPath,
                                            PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }

                            if (err.Contains("malformed"))
                            {
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                // A "malformed" message leads to a file rebuild rather than the
                                // message-driven handler above.
                                DbExceptionRepairer.RebuildDBFile(PublicData.Instance.HistoryInitData.historyDataPath
                                    , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Errors from repair are logged and swallowed, so the exception already
                    // propagating from the query is not replaced by one from the repair step.
                    Logger.debug("修复数据库", ex);
                }
            }
        }

        /// <summary>
        /// 异步分页获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="sqlText"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<Tuple<List<T>, int>> GetPageEntitiesAsync<T>(SWTDBType dbType,string tableName, string sqlText, int pageIndex, int pageSize) where T : class
        {
            // Same steps as the sync overload, but run inside StartNew; the tuple returned by the
            // lambda becomes the awaited result.
            return await Task.Factory.StartNew(() =>
            {
                var err = String.Empty;

                int totalCount = 0;
                var rows = new List<T>();
                string limit = string.Empty;

                if (pageIndex > 0 && pageSize > 0)
                {
                    limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
                }

                var customWhere = dingzhi.CustomizedCondition();

                var sql = "select * from " + tableName + " where " + sqlText + customWhere + limit;
                var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere;

                // These log lines omit the database description that the sync overload includes.
                Logger.AddDevLog("异步执行的SQL语句:" + sql);
                Logger.AddDevLog("异步执行的SQL数量语句:" + rowSql);

                LockHistoryClass.LockFlagEnter();

                try
                {
                    //获取连接
                    var connStr = GetDBConnStr(dbType);

                    using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                    {
                        var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                        totalCount = data.Read<int>().ToList().FirstOrDefault();
                        rows = data.Read<T>().ToList();

                    }
                    return new Tuple<List<T>, int>(rows, totalCount);
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                    Logger.debug("出现错误【GetPageEntitiesAsync】:", ex);
                    // A bare throw keeps the original stack trace, and the finally below still
                    // runs before the task faults.
                    throw;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();

                    /*
                     * 修复数据库
                     * 
                     * */
                    try
                    {
                        if ((err.Contains("disk I/O") || err.Contains("malformed")))
                        {
                            if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                            {
                                if (err.Contains("disk I/O"))
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                    // The async overloads pass the historySqlitePath field as the
                                    // database path instead of HistoryInitData.historyDataPath.
                                    DbExceptionRepairer.DBExceptionHandler(err,
                                                historySqlitePath,
                                                PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }

                                if (err.Contains("malformed"))
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                    DbExceptionRepairer.RebuildDBFile(historySqlitePath
                                        , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("修复数据库", ex);
                    }

                }
            });
        }

        /// <summary>
        /// Same as the first overload, except sortText is appended after the custom condition.
        /// Nothing is inserted around it, so it must carry its own spacing and keyword, for example
        /// " order by id desc ".
        /// </summary>
        public Tuple<List<T>, int> GetPageEntities<T>(SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortText) where T : class
        {
            string err = String.Empty;
            int totalCount = 0;
            List<T> rows = new List<T>();
            string limit = string.Empty;

            if (pageIndex > 0 && pageSize > 0)
            {
                limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
            }

            var customWhere = dingzhi.CustomizedCondition();

            var sql = "select * from " + tableName + " where " + sqlText + customWhere + sortText + limit;
            // sortText also ends up in the count statement; SQLite accepts an order by on the
            // single-row count(*) query, and the total is unaffected.
            var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere + sortText;

            Logger.AddDevLog("执行的SQL语句【" + dbType.ToDesc() + "】:" + sql);
            Logger.AddDevLog("执行的SQL数量语句【" + dbType.ToDesc() + "】:" + rowSql);

            LockHistoryClass.LockFlagEnter();

            try
            {
                //获取连接
                var connStr = GetDBConnStr(dbType);

                using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                {
                    var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                    totalCount = data.Read<int>().ToList().FirstOrDefault();
                    rows = data.Read<T>().ToList();
                }
                return new Tuple<List<T>, int>(rows, totalCount);
            }
            catch (Exception ex)
            {
                err = ex.Message;
                Logger.debug("出现错误【GetPageEntities】:", ex);
                // Rethrown after logging; the finally still releases the flag and attempts repair
                // before the caller sees the exception.
                throw ex;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();

                /*
                * 修复数据库
                * 
                * */
                try
                {
                    if ((err.Contains("disk I/O") || err.Contains("malformed")))
                    {
                        if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                        {
                            if (err.Contains("disk I/O"))
                            {
                                // In this overload a message containing both phrases runs both
                                // handlers, repair first and rebuild second.
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                DbExceptionRepairer.DBExceptionHandler(err,
                                            PublicData.Instance.HistoryInitData.historyDataPath,
                                            PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }

                            if (err.Contains("malformed"))
                            {
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                DbExceptionRepairer.RebuildDBFile(PublicData.Instance.HistoryInitData.historyDataPath
                                    , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("修复数据库", ex);
                }
            }
        }

        /// <summary>
        /// Async counterpart of the sortText overload; it uses the historySqlitePath field for
        /// repair and rethrows failures so the task faults.
        /// </summary>
        public async Task<Tuple<List<T>, int>> GetPageEntitiesAsync<T>(SWTDBType dbType,string tableName, string sqlText, int pageIndex, int pageSize, string sortText) where T : class
        {
            return await Task.Factory.StartNew(() =>
            {
                string err = String.Empty;
                int totalCount = 0;
                List<T> rows = new List<T>();
                string limit = string.Empty;

                if (pageIndex > 0 && pageSize > 0)
                {
                    limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
                }
                var customWhere = dingzhi.CustomizedCondition();

                // Ordering comes after the custom condition and before the limit, so the limit
                // takes the page from the sorted rows.
                var sql = "select * from " + tableName + " where " + sqlText + customWhere + sortText + limit;
                var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere + sortText;

                Logger.AddDevLog("异步执行的SQL语句:" + sql);
                Logger.AddDevLog("异步执行的SQL数量语句:" + rowSql);

                LockHistoryClass.LockFlagEnter();

                try
                {
                    //获取连接
                    
                    var connStr = GetDBConnStr(dbType);

                    using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                    {
                        var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                        totalCount = data.Read<int>().ToList().FirstOrDefault();
                        rows = data.Read<T>().ToList();
                    }
                    return new Tuple<List<T>, int>(rows, totalCount);
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                    Logger.debug("出现错误【GetPageEntitiesAsync】:", ex);
                    // Rethrown so the awaiting caller sees the failure once the finally has run.
                    throw;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();

                    /*
                     * 修复数据库
                     * 
                     * */
                    try
                    {
                        if ((err.Contains("disk I/O") || err.Contains("malformed")))
                        {
                            if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                            {
                                if (err.Contains("disk I/O"))
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                    // The repair target here is historySqlitePath, the same as in
                                    // the other async overloads.
                                    DbExceptionRepairer.DBExceptionHandler(err,
                                                historySqlitePath,
                                                PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }

                                if (err.Contains("malformed"))
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                    DbExceptionRepairer.RebuildDBFile(historySqlitePath
                                        , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("修复数据库", ex);
                    }
                }
            });
        }

        /// <summary>
        /// Unlike the overloads above, this one logs and swallows query errors and always returns a
        /// tuple, so callers have to treat an empty list and a zero count as possibly meaning a
        /// failure.
        /// </summary>
        public Tuple<List<T>, int> GetPageEntities<T>(SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortProperty, string sortDirection) where T : class
        {
            string err = String.Empty;
            int totalCount = 0;
            List<T> rows = new List<T>();
            string limit = string.Empty;
            string sort = string.Empty;
            if (pageIndex > 0 && pageSize > 0)
            {
                limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
            }
            // Both values must be non-empty and not the literal "undefined". The direction check
            // is case-sensitive: sortProperty "addtime" with sortDirection "asc" becomes " order
            // by addtime DESC ".
            if (!string.IsNullOrEmpty(sortProperty) && sortProperty != "undefined" && !string.IsNullOrEmpty(sortDirection) && sortDirection != "undefined")
            {
                if (sortDirection != "ASC" && sortDirection != "DESC")
                {
                    sortDirection = "DESC";
                }
                sort = string.Format(" order by {0} {1} ", sortProperty, sortDirection);
            }
            else
            {
                // This branch formats the two values as given, without the ASC/DESC check above.
                sort = string.Format(" order by {0} {1} ", sortProperty, sortDirection);
            }

            var customWhere = dingzhi.CustomizedCondition();

            var sql = "select * from " + tableName + " where " + sqlText + customWhere + sort + limit;
            // The count statement also carries the order clause but not the limit, so totalCount
            // is still the full number of matching rows.
            var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere + sort;

            Logger.AddDevLog("执行的SQL语句【" + dbType.ToDesc() + "】:" + sql);
            Logger.AddDevLog("执行的SQL数量语句【" + dbType.ToDesc() + "】:" + rowSql);

            LockHistoryClass.LockFlagEnter();

            try
            {
                var connStr = GetDBConnStr(dbType);
                // Logs the database description just before the connection is opened, so the log
                // shows which database was being opened when a failure follows.
                Logger.AddDevLog("获取数据库连接【" + dbType.ToDesc() + "】");


                // The LrStopwatch scope encloses the connection, so it is disposed after the
                // connection and covers both the open and the batch read.
                using (LrStopwatch stopwatch = new LrStopwatch(EnumStopwatchSourceType.DB, "Dal.GetPageEntities", 3000))
                {
                    using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                    {
                        var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                        totalCount = data.Read<int>().ToList().FirstOrDefault();
                        rows = data.Read<T>().ToList();
                    }

                }
            }
            catch (Exception ex)
            {
                // The message is kept for the repair checks, and there is no rethrow after the log
                // line below.
                err = ex.Message;
                // Execution continues to the return below. If the failure came after the count was
                // read, the caller gets a non-zero totalCount with an empty row list.
                Logger.debug("出现错误【GetPageEntities2】:", ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();

                /*
                 * 修复数据库
                 * 
                 * */
                try
                {
                    if ((err.Contains("disk I/O") || err.Contains("malformed")))
                    {
                        if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                        {
                            // Here "malformed" takes precedence: a message containing both phrases
                            // only triggers the rebuild, and the message-driven handler runs only
                            // for disk I/O failures, so each failure reaches at most one handler.
                            if (err.Contains("malformed"))
                            {
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                // Uses HistoryInitData.historyDataPath, the same path the other
                                // sync overloads pass.
                                DbExceptionRepairer.RebuildDBFile(PublicData.Instance.HistoryInitData.historyDataPath
                                    , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }
                            else
                            {
                                Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                DbExceptionRepairer.DBExceptionHandler(err,
                                            PublicData.Instance.HistoryInitData.historyDataPath,
                                            PublicData.Instance.HistoryInitData.dbHistoryPWD);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Repair errors are logged and dropped, and the method still returns normally.
                    Logger.debug("修复数据库", ex);
                }
            }
            // Reached on both success and failure, after the flag has been released and any repair
            // attempted.
            return new Tuple<List<T>, int>(rows, totalCount);
        }

        /// <summary>
        /// The method has no async keyword and returns the StartNew task directly. Because the
        /// lambda catches query errors, the task completes normally with whatever rows and count
        /// were read.
        /// </summary>
        public Task<Tuple<List<T>, int>> GetPageEntitiesAsync<T>(SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortProperty, string sortDirection) where T : class
        {
            return Task.Factory.StartNew(() =>
            {
                string err = String.Empty;
                int totalCount = 0;
                List<T> rows = new List<T>();
                string limit = string.Empty;
                string sort = string.Empty;

                if (pageIndex > 0 && pageSize > 0)
                {
                    limit = " limit " + ((pageIndex - 1) * pageSize) + "," + pageSize;
                }
                // Same rule as the sync overload: non-empty, not "undefined", and any direction
                // other than exact "ASC" or "DESC" is replaced with "DESC".
                if (!string.IsNullOrEmpty(sortProperty) && sortProperty != "undefined" && !string.IsNullOrEmpty(sortDirection) && sortDirection != "undefined")
                {
                    if (sortDirection != "ASC" && sortDirection != "DESC")
                    {
                        sortDirection = "DESC";
                    }
                    sort = string.Format(" order by {0} {1} ", sortProperty, sortDirection);
                }
                else
                {
                    // As in the sync overload, this branch uses the two values as given.
                    sort = string.Format(" order by {0} {1} ", sortProperty, sortDirection);
                }

                var customWhere = dingzhi.CustomizedCondition();

                var sql = "select * from " + tableName + " where " + sqlText + customWhere + sort + limit;
                var rowSql = "select count(*) from " + tableName + " where " + sqlText + customWhere + sort;

                Logger.AddDevLog("异步执行的SQL语句:" + sql);
                Logger.AddDevLog("异步执行的SQL数量语句:" + rowSql);

                LockHistoryClass.LockFlagEnter();

                try
                {
                    var connStr = GetDBConnStr(dbType);
                    // Unlike the sync overload, this log line does not name the database type.
                    Logger.AddDevLog("获取数据库连接");

                    // The label passed to LrStopwatch marks this as the async path; otherwise the
                    // scope matches the sync overload.
                    using (LrStopwatch stopwatch = new LrStopwatch(EnumStopwatchSourceType.DB, "Dal.GetPageEntitiesAsync", 3000))
                    {
                        using (IDbConnection dbConnection = this.sqH.GetConn(connStr))
                        {
                            var data = dbConnection.QueryMultiple(rowSql + ";" + sql);
                            totalCount = data.Read<int>().ToList().FirstOrDefault();
                            rows = data.Read<T>().ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is recorded for the repair checks instead of faulting the task.
                    err = ex.Message;
                    Logger.debug("出现错误【GetPageEntitiesAsync2】:", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();

                    /*
                     * 修复数据库
                     * 
                     * */
                    try
                    {
                        if ((err.Contains("disk I/O") || err.Contains("malformed")))
                        {
                            if (dbType == HistoryRecord.Common.CommonEnum.SWTDBType.历史记录)
                            {
                                // The same precedence applies: "malformed" triggers only a rebuild
                                // of historySqlitePath, and other qualifying messages go to the
                                // message-driven handler.
                                if (err.Contains("malformed"))
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入重建程序");
                                    DbExceptionRepairer.RebuildDBFile(historySqlitePath
                                        , PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }
                                else
                                {
                                    Logger.debug("初步检测到数据库【历史记录】【" + PublicData.Instance.HistoryInitData.websiteid + "@" + PublicData.Instance.HistoryInitData.loginname + "】出现异常,开始进入修复程序");
                                    DbExceptionRepairer.DBExceptionHandler(err,
                                                historySqlitePath,
                                                PublicData.Instance.HistoryInitData.dbHistoryPWD);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Repair failures are logged and swallowed, so the task still completes
                        // normally.
                        Logger.debug("修复数据库", ex);

                    }
                }
                // Runs after the finally, giving the empty list and zero count on failure unless
                // the count was read before the error.
                return new Tuple<List<T>, int>(rows, totalCount);
            });
        }
        #endregion
#pragma warning restore 1591
    }
}
