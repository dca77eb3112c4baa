/*
 * Runs SQLite queries and updates against the 历史记录 database through Dapper, each on a thread-pool
 * task started with Task.Factory.StartNew. Every method resolves a connection string with
 * GetDBConnStr, opens a connection through sqH.GetConn, and wraps the database call between
 * LockHistoryClass.LockFlagEnter and LockFlagExit, with the exit in a finally block so every enter
 * is matched even when the call throws. Failures are logged through Logger.debug and turned into a
 * fallback result instead of being rethrown: zero rows for updates, null for single reads, and
 * whatever was already gathered for paging.
 */
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Services.ServicesInterfaces;

using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

using Model = HistoryRecord.Common.CommonEnum;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        /// <summary>
        /// Returns one page of rows mapped to T together with the total number of rows sqlText
        /// yields, running two queries on the same connection: a count, then the paged select.
        /// tableName is not read by this method.
        /// </summary>
        public async Task<Tuple<List<T>, int>> ExecutePageSQL<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortProperty, string sortDirection) where T : class
        {
            return await Task.Factory.StartNew(() =>
            {
                string connStr = GetDBConnStr(dbType);
                int totalCount = 0;
                List<T> dtTemp = new List<T>();

                // The enter happens before the try, so LockFlagExit in finally runs only once
                // LockFlagEnter has returned.
                LockHistoryClass.LockFlagEnter();

                try
                {
                    using (var conn = sqH.GetConn(connStr))
                    {
                        // Wrapping sqlText as a subquery counts every matching row before any
                        // LIMIT, so totalCount is the full total and not the size of the page.
                        string sqlCount = $@"select count(*) from ({sqlText}) t";
                        totalCount = conn.QueryFirst<int>(sqlCount);

                        // When the count is zero the page query is skipped and an empty list is
                        // returned with a count of 0.
                        if (totalCount > 0)
                        {
                            // sortProperty is used only when it consists solely of word characters
                            // and dots, such as "t.name"; otherwise, or when it is null or empty,
                            // ordering falls back to "id desc", which needs an id column in the
                            // result. The direction is desc only for a case-insensitive "desc";
                            // any other value, null included, gives asc.
                            var orderPart = !string.IsNullOrEmpty(sortProperty) && Regex.IsMatch(sortProperty, @"^[\w\.]+$")
                                          ? $"order by {sortProperty} {(string.Equals(sortDirection, "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc")}"
                                          : "order by id desc";

                            // pageIndex is one-based: pageIndex 3 with pageSize 20 gives LIMIT 20
                            // OFFSET 40, which returns rows 41 to 60 of the ordered result.
                            var sqlData = $@"{sqlText} {orderPart} LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize};";

                            dtTemp = conn.Query<T>(sqlData).ToList();
                        }

                        return new Tuple<List<T>, int>(dtTemp, totalCount);
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug($@"ExecutePageSQL | {ex.ToString()}", ex);
                    // If the count succeeded but the page query threw, the caller receives an
                    // empty list with the real totalCount, so a non-zero count does not guarantee
                    // rows.
                    return new Tuple<List<T>, int>(dtTemp, totalCount);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }

        /// <summary>
        /// Returns the first row of sqlText mapped to T, with param supplying the named values;
        /// both "no row found" and a caught exception produce null, so callers cannot tell them
        /// apart.
        /// </summary>
        public async Task<T> ExecuteOneSQL<T>(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param) where T : class
        {
            return await Task.Factory.StartNew(() =>
            {
                LockHistoryClass.LockFlagEnter();

                try
                {
                    string connStr = GetDBConnStr(dbType);

                    using (var conn = sqH.GetConn(connStr))
                    {
                        return conn.QueryFirstOrDefault<T>(sqlText, param);                        
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug($@"ExecuteOneSQL | {ex.ToString()}", ex);
                    return null;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }

        /// <summary>
        /// 修改员工备注
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="cname"></param>
        /// <param name="adminnote"></param>
        /// <returns></returns>
        public async Task<int> SetUserInfo(string sid, string cname, string adminnote)
        {
            // The connection is opened before the task starts; because the await sits inside the
            // using block, it stays open until the task completes and is disposed only afterwards.
            string connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);

            using (var conn = sqH.GetConn(connStr))
            {
                string sqlText = $"update userconfig set cname=?, adminnote=? where CompassUserId=? ";

                List<SQLiteParameter> paras = new List<SQLiteParameter>();
                SQLiteParameter p1 = new SQLiteParameter("cname", System.Data.DbType.String);
                p1.Value = cname;
                SQLiteParameter p2 = new SQLiteParameter("adminnote", System.Data.DbType.String);
                p2.Value = adminnote;
                SQLiteParameter p3 = new SQLiteParameter("compassUserId", System.Data.DbType.String);
                p3.Value = sid;
                paras.Add(p3);
                paras.Add(p1);
                paras.Add(p2);

                // The lock is taken inside the task, so it guards only the Execute call and not
                // the parameter setup done on the caller's thread.
                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();

                    try
                    {
                        // Execute returns the number of affected rows; a caught exception is
                        // reported as 0, the same value as an update that matched nothing.
                        return conn.Execute(sqlText, paras.ToArray());
                    }
                    catch (Exception ex)
                    {
                        Logger.debug($@"setUserInfo | {ex.ToString()}", ex);
                        return 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                });
            }
        }

        /// <summary>
        /// 修改最后处理的标记
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="sidKind"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public async Task<int> SetLogHandle(string sid, string sidKind, DateTime startTime, DateTime endTime)
        {
            string connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);

            using (var conn = sqH.GetConn(connStr))
            {
                // Dapper binds the @ placeholders by name from DynamicParameters, so the order of
                // the Add calls below does not affect which value goes where.
                string sqlText = $"update logHandle set starttime=@starttime,endtime=@endtime where sidKind=@sidKind and sid=@sid ";

                var param = new DynamicParameters();
                param.Add("@sidKind", sidKind);
                param.Add("@sid", sid);
                param.Add("@starttime", startTime);
                param.Add("@endtime", endTime);

                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();

                    try
                    {
                        // Only rows matching both sidKind and sid are updated; if no such row
                        // exists nothing is inserted and the result is 0.
                        return conn.Execute(sqlText, param);
                    }
                    catch (Exception ex)
                    {
                        Logger.debug($@"setLogHandle | {ex.ToString()}", ex);
                        return 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                });
            }
        }

        /// <summary>
        /// 修改背景色
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="colors"></param>
        /// <param name="colornames"></param>
        /// <returns></returns>
        public async Task<int> SetLogTypeColor(string cid, int colors, string colornames)
        {
            string connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);

            using (var conn = sqH.GetConn(connStr))
            {
                string sqlText = $"update logType set colors=@colors,colornames=@colornames where cid=@cid";

                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();

                    try
                    {
                        // The anonymous object's property names must match the @colors,
                        // @colornames and @cid placeholders, since Dapper binds them by name.
                        return conn.Execute(sqlText, new {
                            colors = colors,
                            colornames = colornames,
                            cid = cid
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.debug($@"SetLogTypeColor | {ex.ToString()}", ex);
                        return 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                });
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="value"></param>
        /// <param name="id"></param>
        public async Task<int> SetLogTypeValue(int value, int id)
        {
            string connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);

            using (var conn = sqH.GetConn(connStr))
            {
                // Only the value column of the row with the given id changes; an unknown id
                // updates nothing and returns 0.
                string sqlText = $"update logType set value=@value where id=@id";

                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();

                    try
                    {
                        return conn.Execute(sqlText, new
                        {
                            value = value,
                            id = id
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.debug($@"SetLogTypeValue | {ex.ToString()}", ex);
                        return 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                });
            }
        }
    }
}
