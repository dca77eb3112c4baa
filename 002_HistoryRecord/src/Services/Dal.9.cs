/*
 * Reads the stored CREATE TABLE text of the current user's search-record table from the history
 * SQLite database, and passes leave-message queries through to the leave-message data layer. Both
 * table readers first check the account's search-record flag and that the table exists, then query
 * sqlite_master while holding the shared history lock. On a corruption error they reindex the
 * database, recreate the table and return an empty string.
 */
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Services.ServicesInterfaces;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        /// <summary>
        /// The table name is the login name plus "SearchRecord", so login "abc" reads row
        /// "abcSearchRecord". The method returns that table's CREATE statement, from which its
        /// columns can be checked. It returns empty when the feature is off, the table is absent or
        /// the query fails, and null when no row matches.
        /// </summary>
        public async Task<string> CheckHistoryDbSearchRecordTableHasColumn()
        {
            if (!PublicData.Instance.HistoryInitData.canUseSearchRecord)
            {
                Logger.AddDevLog("该用户没有开通搜索记录功能，不需要判断");
                return "";
            }
            var IsExist = await CheckSearchRecordTableExists();
            if (IsExist)
            {
                var sconnstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
                using (var conn = sqH.GetConn(sconnstr))
                {
                    var sql = "select sql from sqlite_master where type='table' and name=@name";
                    // The lock is taken before the try and released in the finally, so it is freed
                    // both on the return inside the try and after the catch path.
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        var tableColumn = conn.QueryFirstOrDefault<string>(sql, new { name = PublicData.Instance.HistoryInitData.loginname + "SearchRecord" });
                        Logger.AddDevLog("搜索记录的数据库字段：" + tableColumn);
                        return tableColumn;
                    }
                    catch (Exception e)
                    {
                        Logger.debug("根据上下文获取信息最新一条聊天记录:", e);
                        // Only an error whose message mentions "malformed" triggers a repair:
                        // reindex rebuilds every index, then the table is recreated while the lock
                        // is still held. Other errors are only logged.
                        if (e.Message.Contains("malformed"))
                        {
                            var reindexsql = "reindex;";
                            conn.ExecuteScalar(reindexsql);//reindex

                            await CreateSearchRecordTable();
                        }
                    }
                    finally { LockHistoryClass.LockFlagExit(); }
                }
            }
            return "";
        }

        /// <summary>
        /// Follows the same flow as the method above but filters on tbl_name; for rows of type
        /// 'table' this column equals name, so the same statement text comes back.
        /// </summary>
        public async Task<string> GetSearchRecordTableCreateSql()
        {
            if (!PublicData.Instance.HistoryInitData.canUseSearchRecord)
            {
                Logger.AddDevLog("该用户没有开通搜索记录功能，不需要获取表结构");
                return "";
            }
            var isExist = await CheckSearchRecordTableExists();
            if (isExist)
            {
                var sconnstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
                using (var conn = sqH.GetConn(sconnstr))
                {
                    var sql = "select sql from sqlite_master where type='table' and tbl_name=@name";
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        var tableSql = conn.QueryFirstOrDefault<string>(sql, new { name = PublicData.Instance.HistoryInitData.loginname + "SearchRecord" });
                        Logger.AddDevLog("搜索记录的表结构：" + tableSql);
                        return tableSql;
                    }
                    catch (Exception e)
                    {
                        Logger.debug("获取搜索记录表结构异常:", e);
                        if (e.Message.Contains("malformed"))
                        {
                            var reindexsql = "reindex;";
                            conn.ExecuteScalar(reindexsql);

                            await CreateSearchRecordTable();
                        }
                    }
                    finally { LockHistoryClass.LockFlagExit(); }
                }
            }
            return "";
        }

        /// <summary>
        /// 获取留言信息，顺便包含总数量，兼容sqlite
        /// </summary>
        /// <param name="model">查询留言实体</param>
        /// <returns>元组（数据列表，总数）</returns>
        public async Task<Tuple<List<LeaveMsgs>, int>> GetLeaveMsgs(LeaveMsgFiltersModel model)
        {
            // Both the list and the total count come unchanged from _leaveMessageDal.
            return await _leaveMessageDal.GetLeaveMsgs(model);
        }

        public async Task<LeaveMsgs> GetLeaveMsgById(string id)
        {
            return await _leaveMessageDal.GetLeaveMsgById(id);
        }
    }
}
