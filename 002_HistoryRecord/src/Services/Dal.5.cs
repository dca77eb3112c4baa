/*
 * Writes malicious-click, violation, lock and company-name records into SQLite databases and links
 * violation logs to sid records, all through Dapper. Each method picks a connection string with
 * GetDBConnStr by database type, opens the connection through sqH, and runs its statement inside
 * Task.Factory.StartNew so the caller can await it. Every statement runs between
 * LockHistoryClass.LockFlagEnter and LockFlagExit, with the exit in a finally block so the flag is
 * released even when the statement throws. Database failures are logged and reported as a 0 count,
 * with an error text added in MatchWants, rather than thrown.
 */
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Services.ServicesInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        /// <summary>
        /// 插入恶意点击日志
        /// </summary>
        public async Task<int> AddMaliciousClicks(string sid, string score, string remarks, DateTime startTime,DateTime endTime)
        {
            // The connection is disposed only after the awaited insert finishes, because the await
            // sits inside the using block.
            var connStr = GetDBConnStr(CommonEnum.SWTDBType.恶意点击);
            using (var conn = sqH.GetConn(connStr))
            {
                var insertSql = @"INSERT INTO 恶意点击日志(
                                    Sid,恶心分值,备注信息,查询开始时间,查询结束时间)
                                  VALUES(@Sid,@恶心分值,@备注信息,@查询开始时间,@查询结束时间)";

                List<SQLiteParameter> paras = new List<SQLiteParameter>();
                var paras1 = new SQLiteParameter("@Sid", DbType.String) { Value = sid };
                paras.Add(paras1);
                // score arrives as text and is converted here, outside the try block, so a
                // non-numeric value such as "abc" throws FormatException from this method instead
                // of returning 0.
                var paras5 = new SQLiteParameter("@恶心分值", DbType.Int32) { Value = Convert.ToInt32(score) };
                paras.Add(paras5);
                var paras6 = new SQLiteParameter("@备注信息", DbType.String) { Value = remarks };
                paras.Add(paras6);
                var paras7 = new SQLiteParameter("@查询开始时间", DbType.DateTime) { Value = startTime };
                paras.Add(paras7);
                var paras8 = new SQLiteParameter("@查询结束时间", DbType.DateTime) { Value = endTime };
                paras.Add(paras8);
                // The insert runs on a pool thread. Execute returns the number of rows inserted,
                // which is 1 on success, and any exception is logged and mapped to 0.
                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        int count1 = conn.Execute(insertSql, paras.ToArray());
                        return count1;
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("执行SQl异常", ex);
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
        /// Records a violation of sid against vid in the history database. score is stored as the
        /// string passed, with no numeric conversion.
        /// </summary>
        public async Task<int> AddVioSidLog(string vid, string sid, string score, string remarks)
        {
            var connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connStr))
            {
                var sql = @"INSERT INTO [违规sid日志](
                                  SID,恶劣分值,备注信息,[违规vid])
                                 VALUES(@SID,@恶劣分值,@备注信息, @违规vid)";
                // Dapper matches these property names to the @-prefixed placeholders, so renaming
                // a property without renaming its placeholder breaks the binding.
                var sqlParam = new
                {
                    违规vid = vid,
                    SID = sid,
                    恶劣分值 = score,
                    备注信息 = remarks
                };
                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        return conn.Execute(sql, sqlParam);
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("执行SQL异常", ex);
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
        /// Inserts a lock period for sid. Nothing here checks that startTime precedes endTime or
        /// that the sid already has a lock record.
        /// </summary>
        public async Task<int> LockSid(DateTime startTime, DateTime endTime, string sid)
        {
            var connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connStr))
            {
                var insertSql = @"INSERT INTO 封锁sid记录(
                                    Sid,锁定开始时间,锁定结束时间)
                                  VALUES(@Sid,@锁定开始时间,@锁定结束时间)";

                // Dapper binds these named values the same way it binds the SQLiteParameter arrays
                // in the other insert methods.
                var paras = new DynamicParameters();
                paras.Add("@Sid", sid);
                paras.Add("@锁定开始时间", startTime);
                paras.Add("@锁定结束时间", endTime);

                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        int count1 = conn.Execute(insertSql, paras);
                        return count1;
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("执行SQL失败", ex);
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
        /// Copies into 被查询历史记录 each distinct vid from the list that has a violation log whose sid
        /// exists in sid信息. It returns the inserted row count and an error text that stays empty on
        /// success.
        /// </summary>
        public async Task<Tuple<int, string>> MatchWants(List<string> vidList)
        {
            return await Task.Factory.StartNew(() =>
            {

                int count = 0;
                string err = string.Empty;
                var connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
                // str keeps the raw values only for the log line. A null list throws here inside
                // the task, so the returned task faults instead of yielding a tuple.
                var str = string.Join(",", vidList);
                // Surrounding single quotes are stripped, so "'v1'" becomes "v1" and pre-quoted
                // ids still match. Null entries pass through unchanged.
                var vids = vidList.Select(v => v == null ? v : v.Trim('\'')).ToList();

                using (var conn = sqH.GetConn(connStr))
                {
                    // The time comparison uses only the day part, so a log from any time on the
                    // sid's originaltime day or later qualifies. Dapper expands @vids into one
                    // parameter per list item.
                    var matchSql = @"insert into  被查询历史记录 (vid)
SELECT DISTINCT a.vid from 违规sid日志 a inner join sid信息 b on a.sid=b.sid 
and a.vid in @vids and strftime('%Y-%m-%d',a.时间)>= strftime('%Y-%m-%d',B.originaltime) order by b.priority;";
                    Logger.AddDevLog("【MatchWants】关联SQL语句" + matchSql + " vid:" + str);
                    // Unlike the insert methods, the lock and the statement already run on the
                    // pool thread started above, together with opening the connection.
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        count = conn.Execute(matchSql, new { vids });
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("【MatchWants】关联出错", ex);
                        err = @"【MatchWants】关联出错-vid:" + ex.Message;
                        count = 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }



                }
                // The result is logged after the lock is released, so logging does not hold the
                // flag.
                Logger.AddDevLog(string.Format("【MatchWants】关联数量{0}失败原因{1}", count, err));
                return new Tuple<int, string>(count, err);
            });
        }


        /// <summary>
        /// Despite the name, this issues a plain INSERT. adminnote is stored in the 企业简称 column,
        /// and 修改时间 is filled by SQLite with the local current time.
        /// </summary>
        public async Task<int> AddOrUpdateCompanyLibrary(string sid, string cname, string adminnote, DateTime startTime, DateTime endTime)
        {
            var connStr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connStr))
            {
                List<SQLiteParameter> paras = new List<SQLiteParameter>();
                string sql =
    @"insert into 企业名称库(sid,企业名称,企业简称,修改时间,查询开始时间,查询结束时间) 
values (@sid,@cname,@adminnote,datetime('now','localtime'),@startTime,@endTime) ";
                SQLiteParameter paras1 = new SQLiteParameter("@sid", DbType.String);
                paras1.Value = sid;
                paras.Add(paras1);

                SQLiteParameter paras2 = new SQLiteParameter("@cname", DbType.String);
                paras2.Value = cname;
                paras.Add(paras2);

                SQLiteParameter paras3 = new SQLiteParameter("@adminnote", DbType.String);
                paras3.Value = adminnote;
                paras.Add(paras3);

                SQLiteParameter paras4 = new SQLiteParameter("@startTime", DbType.DateTime);
                paras4.Value = startTime;
                paras.Add(paras4);
                SQLiteParameter paras5 = new SQLiteParameter("@endTime", DbType.DateTime);
                paras5.Value = endTime;
                paras.Add(paras5);
                // Returns the inserted row count, or 0 after logging a failure.
                return await Task.Factory.StartNew(() =>
                {
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        int count = conn.Execute(sql, paras.ToArray());
                        return count;
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("插入企业名称异常", ex);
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
        /// Deletes rows from tableName in the database chosen by dbType. searchcondition is
        /// appended verbatim after the table name, so it must carry its own WHERE keyword, and an
        /// empty condition deletes every row.
        /// </summary>
        public async Task<Int32> DeleteEnterpriseQueries(string tableName, string searchcondition, CommonEnum.SWTDBType dbType)
        {
            return await Task.Factory.StartNew(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    int count = 0;
                    var deleteSql = $"delete from {tableName} {searchcondition}";
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        var connStr = GetDBConnStr(dbType);
                        using (var conn = sqH.GetConn(connStr))
                        {
                            count = conn.QueryFirstOrDefault<int>(deleteSql);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("删除数据库异常",ex);
                        // Rethrowing lets the outer catch log the error a second time and turn it
                        // into a 0 result.
                        throw ;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                   
                    return count;
                }
                catch (Exception ex)
                {
                    Logger.debug("删除数据库异常", ex);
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
