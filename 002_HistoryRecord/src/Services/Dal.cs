/*
 * Data access for the history-record store. Each database method opens a fresh SQLite connection
 * from GetDBConnStr, runs one Dapper command or query, and disposes the connection, so no
 * connection or transaction outlives a call. The update, delete and insert helpers build
 * parameterized SQL against visitorchats and related tables and mostly go through
 * ExecuteUpdateSql. The paging methods splice caller text into a two-statement batch that returns
 * a total count and one page. A second group sends HTTP GETs to configured servers; after a server
 * success, the leave-message operations copy the change into the local store through
 * LeaveMessageDal. Paths, passwords, keys and URLs are read from shared singletons on every call,
 * so those must be set up before any method here runs.
 */
using Dapper;
using HistoryRecord.BLL.DingZhi;
using HistoryRecord.Common;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryFrm;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Services.ServicesInterfaces;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        #region 属性
        /// <summary>
        /// The path is recomputed on every read from the current websiteid and history file name,
        /// so a change to HistoryInitData takes effect on the next connection without any reset
        /// here.
        /// </summary>
        public static string historySqlitePath
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // If HistoryInitData is null at this point, the member access throws, so no
                // history connection can be built before that data is loaded.
                return DBConn.GetLRDataPath(PublicData.Instance.HistoryInitData.websiteid, PublicData.Instance.HistoryInitData.dbHistoryFileName);
            }
        }
        /// <summary>
        /// 恶意点击sqlite文件路径
        /// </summary>
        public static string maliceSqlitePath = null;

        /// <summary>
        /// 历史记录sqlite连接字符串
        /// </summary>
        public static string historyConn = null;
        public IBusinessUtil dingzhi = null;
        /// <summary>
        /// 恶意点击sqlite连接字符串
        /// </summary>
        public static string maliceConn = null;
        public LRHistoryRecordExtend.Common.SqliteHelper sqH;

        /// <summary>
        /// Each Dal instance owns its own LeaveMessageDal. The leave-message methods use it to
        /// mirror server-side changes into local rows and to read paged leave messages.
        /// </summary>
        public LeaveMessageDal _leaveMessageDal = new LeaveMessageDal();
        #endregion

        /// <summary>
        /// 获取连接串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDBConnStr(CommonEnum.SWTDBType type)
        {
            // The type is mapped to a file path and its password. Any value without its own case
            // falls back to the history database, so an unexpected enum value silently reads and
            // writes history data.
            var connstr = "";
            switch (type)
            {
                case CommonEnum.SWTDBType.历史记录:
                    connstr = DBConn.GetSQLiteConnectionString(historySqlitePath, PublicData.Instance.HistoryInitData.dbHistoryPWD);
                    break;
                case CommonEnum.SWTDBType.恶意点击:
                    // maliceSqlitePath is declared null, so this branch builds a string with a
                    // null path until something assigns the field.
                    connstr = DBConn.GetSQLiteConnectionString(maliceSqlitePath, PublicData.Instance.HistoryInitData.dbMaliciousPWD);
                    break;
                default:
                    connstr = DBConn.GetSQLiteConnectionString(historySqlitePath, PublicData.Instance.HistoryInitData.dbHistoryPWD);
                    break;
            }
            return connstr;
        }

        /// <summary>
        /// 异步执行更新sql
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="sqlText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> ExecuteUpdateSql(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param)
        {
            // The connection is not opened here because Dapper opens a closed connection for the
            // call and closes it again. The returned value is the affected-row count SQLite
            // reports; for text holding several statements, as in DeleteHistory, it covers all of
            // them.
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                return await conn.ExecuteAsync(sqlText, param);
            }
        }

        /// <summary>
        /// 异步获取列表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="sqlText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<List<T>> GetList<T>(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param) where T : class
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // QueryAsync buffers rows by default, and ToList turns them into the List the
                // signature promises before the using block disposes the connection.
                return (await conn.QueryAsync<T>(sqlText, param)).ToList();
            }
        }

        /// <summary>
        /// 获取列表数据(带分页)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<Tuple<List<T>, int>> GetListWithPage<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize) where T : class
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // sqlText is a condition fragment pasted verbatim after "where 1=1", so it must be
                // empty or begin with "and". The count statement uses the same filter without a
                // limit, so it gives the total number of matches. pageIndex is 1-based: pageIndex
                // 3 with pageSize 20 gives "limit 40,20", which is rows 41 to 60. pageIndex 0
                // gives a negative offset, which SQLite treats as zero.
                sqlText = string.Format(@"select count(0) from {0} where 1=1 {1};select * from {0} where 1=1 {1} limit {2},{3}"
                      , tableName
                      , sqlText
                      , (pageIndex - 1) * pageSize
                      , pageSize);
                using (var multi = await conn.QueryMultipleAsync(sqlText))
                {
                    // GridReader reads result sets in statement order, so the count must be read
                    // before the rows. The count statement always yields exactly one row, so
                    // ReadFirst has something to read even when no rows match.
                    int count = multi.ReadFirst<int>();
                    var outObjList = multi.Read<T>().ToList();

                    return Tuple.Create(outObjList, count);
                }
            }
        }

        /// <summary>
        /// 获取列表数据(带分页)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<Tuple<List<T>, int>> GetListWithPage<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortText) where T : class
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // sortText is inserted straight after "order by" and must be a valid sort list
                // such as "endtime desc". An empty sortText leaves a bare "order by" and the batch
                // fails to parse.
                sqlText = string.Format(@"select count(0) from {0} where 1=1 {1};select * from {0} where 1=1 {1} order by {2} limit {3},{4}"
                      , tableName
                      , sqlText
                      , sortText
                      , (pageIndex - 1) * pageSize
                      , pageSize);
                using (var multi = await conn.QueryMultipleAsync(sqlText))
                {
                    int count = multi.ReadFirst<int>();
                    var outObjList = multi.Read<T>().ToList();
                    return Tuple.Create(outObjList, count);
                }
            }
        }

        /// <summary>
        /// 获取列表数据(带分页与排序)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="sqlText"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortProperty"></param>
        /// <param name="sortDirection"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<Tuple<List<T>, int>> GetListWithPageAndSort<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortProperty, string sortDirection) where T : class
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // The sort clause is assembled from the two arguments. For example, sortProperty
                // "StartTime", sortDirection "desc", page 1 and size 10 give "order by StartTime
                // desc limit 0,10". An empty sortProperty produces an incomplete clause.
                sqlText = string.Format(@"select count(0) from {0} where 1=1 {1};select * from {0} where 1=1 {1}  {2} limit {3},{4}"
                      , tableName
                      , sqlText
                      , "order by " + sortProperty + " " + sortDirection
                      , (pageIndex - 1) * pageSize
                      , pageSize);
                using (var multi = await conn.QueryMultipleAsync(sqlText))
                {
                    int count = multi.ReadFirst<int>();
                    var outObjList = multi.Read<T>().ToList();
                    return Tuple.Create(outObjList, count);
                }
            }
        }

        /// <summary>
        /// 异步获取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbType"></param>
        /// <param name="sqlText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<T> GetSingle<T>(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param) where T : class
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // No matching row yields null. When several rows match, only the first one
                // returned is mapped.
                return await conn.QueryFirstOrDefaultAsync<T>(sqlText, param);
            }
        }

        /// <summary>
        /// 根据sid修改客户备注名与备注信息
        /// </summary>
        /// <param name="sid">sid</param>
        /// <param name="cname">备注名</param>
        /// <param name="adminnote">备注信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> UpdateVisitorChat_ForEditCustomer(string sid, string cname, string adminnote)
        {
            // The subquery limits the update to the sid's latest session, the row with the
            // greatest endtime. If several rows share that endtime, all of them are updated. An
            // unknown sid updates nothing and returns 0.
            string sql = @"update visitorchats set CName = @CName,AdminNote = @AdminNote where sid = @sid and endtime = (select max(endtime) from visitorchats  where sid = @sid)";

            DynamicParameters param = new DynamicParameters();
            param.Add("@sid", sid);
            param.Add("@CName", cname);
            param.Add("@AdminNote", adminnote);

            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 按会话起止时间更新sid与sidKind
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="sidKind"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> UpdateVisitorChatCategory(string sid, string sidKind, DateTime startTime, DateTime endTime)
        {
            DynamicParameters param = new DynamicParameters();
            param.Add("@sid", sid);
            param.Add("@sidKind", sidKind);
            param.Add("@starttime", startTime);
            param.Add("@endtime", endTime);
            // Rows are matched only on exact start and end time, not on their current sid, so
            // every chat stored with exactly those two timestamps is moved to the new sid and
            // sidKind.
            var sqlText = @"update visitorchats set sid = @sid, sidKind = @sidKind where starttime = @starttime and endtime  = @endtime ";
            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sqlText, param);
        }

        /// <summary>
        /// 根据客户cid可颜色
        /// </summary>
        /// <param name="cid">客户cid</param>
        /// <param name="colors">颜色int值</param>
        /// <param name="colornames">颜色值拼接string</param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<int> UpdateVisitorChat_ForCustomerType(string cid, int colors, string colornames)
        {
            // The match is on customerid alone, so every chat row of that customer receives the
            // same colors, whatever its session.
            string sql = @"update visitorchats set Colors = @Colors,ColorNames = @ColorNames where customerid = @cid";

            DynamicParameters param = new DynamicParameters();
            param.Add("@cid", cid);
            param.Add("@Colors", colors);
            param.Add("@ColorNames", colornames);

            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 更新(取消)屏蔽状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value">1 取消屏蔽,2屏蔽用户</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> UpdateVisitorBlock(int id, int value)
        {
            // value is written as given with no range check, and exactly one row is targeted by
            // its primary id.
            string sql = @"update visitorchats set IsBlock = @value where id = @id ";

            DynamicParameters param = new DynamicParameters();
            param.Add("@value", value);
            param.Add("@id", id);
            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 修改会话评分
        /// </summary>
        /// <param name="score">会话评分</param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<int> UpdateChatScore(DateTime startTime, DateTime endTime, string sid, string score,string remarks)
        {
            // The single score value is written to both the Score and Push columns. The session is
            // found by sid plus its exact start and end time.
            string sql = @"update visitorchats set Score = @Score,Push = @Score,Remarks = @Remarks where starttime = @starttime and endtime = @endtime and sid = @sid";

            DynamicParameters param = new DynamicParameters();
            param.Add("@Score", score);
            param.Add("@Remarks", remarks);

            param.Add("@starttime", startTime);
            param.Add("@endtime", endTime);
            param.Add("@sid", sid);
            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 修改会话评分
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<int> UpdateChatScore(string vid, string sid, string score, string remarks)
        {
            // Unlike the time-based overload, this one matches on vid and sid with SidKind 1, so
            // every such session of that visitor receives the score and remarks.
            string sql = @"update visitorchats set Score = @Score,Push = @Score,Remarks = @Remarks where vid = @vid and sid = @sid and SidKind=1 ";

            DynamicParameters param = new DynamicParameters();
            param.Add("@Score", score);
            param.Add("@Remarks", remarks);
            param.Add("@vid", vid);
            param.Add("@sid", sid);
            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 根据sid/时间段删除历史会话记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> DeleteHistory(DateTime startTime, DateTime endTime, string sid)
        {
            string sql = "", sqlprivate = "";

            // The sid branch deletes only rows whose SidKind is 1, leaving other kinds under the
            // same sid untouched.
            if (!string.IsNullOrEmpty(sid))
            {
                sql += "delete from visitorchats where SidKind=1 and sid = @Sid ;";
                sql += "delete from visitormessages where SidKind=1 and sid = @Sid ;";

                sqlprivate += "delete from privatechats where SidKind=1 and sid = @Sid ; ";
                sqlprivate += "delete from privatemessages where SidKind=1 and sid = @Sid ; ";
            }
            if (startTime != null && endTime != null)
            {
                // The time branch removes chats lying wholly inside the window (start at or after
                // StartTime and end at or before EndTime) and messages whose CTime falls in the
                // inclusive range.
                sql += " delete from visitorchats where EndTime <= @EndTime and StartTime >= @StartTime ;";
                sql += " delete from visitormessages where CTime <= @EndTime and CTime >= @StartTime ;";

                sqlprivate += " delete from privatechats where CreateTime <= @EndTime and CreateTime >= @StartTime ;";
                sqlprivate += " delete from privatemessages where CreateTime <= @EndTime and CreateTime >= @StartTime ;";
            }

            // Parameters are added only for the branches whose statements were appended. When both
            // branches run, their deletes execute one after another, so rows matching either the
            // sid or the window are removed, a union rather than an intersection.
            DynamicParameters param = new DynamicParameters();
            if (startTime != null && endTime != null)
            {
                param.Add("@EndTime", endTime);
                param.Add("@StartTime", startTime);
            }
            if (!string.IsNullOrEmpty(sid))
            {
                param.Add("@Sid", sid);
            }
            // The private-chat tables (sqlprivate) belong to a store this program has no database for (no SWTDBType names it).
            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 批量删除历史会话记录(根据vid)
        /// </summary>
        /// <param name="vidList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Tuple<int, string>> BatchDeleteHistory(List<string> vidList)
        {
            //让队列清空数据
            HardwareEventListener.Default.HistoryDataCache.Where(p => vidList.Contains(p.m_strParam.VisitorId)).ToList().ForEach(
                t=> {
                    // The matching cache entries are only flagged here, not removed from
                    // HistoryDataCache, and this happens before the database delete. A null
                    // vidList makes Contains throw before any row is touched.
                    t.Bdel = true;
                }
            );


            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // BeginTransaction needs an open connection, so the connection is opened
                // explicitly here instead of relying on Dapper.
                conn.Open();
                using (var trans = conn.BeginTransaction())
                {
                    int result = 0;
                    // Dapper expands a list parameter used with "in" into one parameter per
                    // element. For an empty list, it generates a clause that matches nothing.
                    var vidParam = new { vids = vidList };
                    string sql = "", sqlprivate = "";

                    sql += "delete from visitorchats where vid in @vids ;";
                    sql += "delete from visitormessages where vid in @vids ;";

                    sqlprivate += " delete from privatechats where vid in @vids ;";
                    sqlprivate += "delete from privatemessages where vid in @vids ;";

                    // These selects return one row per matching record, not per distinct vid, so a
                    // visitor with five messages adds five to the total.
                    string getChatListsql = @"select vid from visitorchats where vid in @vids";
                    string getMessageListsql = @"select vid from visitormessages where vid in @vids";
                    string getPrivateChatListsql = @"select vid from privatechats where vid in @vids";
                    string getPrivateMesgListsql = @"select vid from privatemessages where vid in @vids";

                    // The rows to delete are counted by reading them (ExecuteAsync of a select counts none, so the
                    // delete below never matched and was always rolled back).
                    result = result + (await conn.QueryAsync<string>(getChatListsql, vidParam, trans)).Count() + (await conn.QueryAsync<string>(getMessageListsql, vidParam, trans)).Count();
                  
                    result = result + (await conn.QueryAsync<string>(getPrivateChatListsql, vidParam, trans)).Count() + (await conn.QueryAsync<string>(getPrivateMesgListsql, vidParam, trans)).Count();

                    // The delete runs inside the transaction and is committed only when its
                    // reported row count equals the counted total; otherwise everything is rolled
                    // back. With an empty vidList both sides are 0, so the call commits and
                    // reports success.
                    if (await conn.ExecuteAsync(sql, vidParam, trans) == result)
                    {
                        // The private-table delete runs only on the success path, inside the same
                        // transaction and before Commit, and its own row count is not checked.
                        await conn.ExecuteAsync(sqlprivate, vidParam, trans);
                        trans.Commit();
                        // Item1 is 0 for success and 1 for failure, with a matching message in
                        // Item2. An exception instead leaves through the using blocks, and
                        // disposing an uncommitted transaction rolls it back.
                        return Tuple.Create(0, "删除成功");
                    }
                    else
                    {
                        trans.Rollback();
                        return Tuple.Create(1, "删除失败");
                    }
                }
            }
        }

        /// <summary>
        /// 根据sid与会话时间修改备注名与备注信息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="sid">sid</param>
        /// <param name="cname">备注名</param>
        /// <param name="adminnote">备注信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> EditCnameAndNote(DateTime startTime, DateTime endTime, string sid, string cname, string adminnote)
        {
            // One session is targeted by sid plus its exact start and end time, whereas
            // UpdateVisitorChat_ForEditCustomer picks the sid's latest session by itself.
            string sql = @"update visitorchats set CName = @CName,AdminNote = @AdminNote where sid = @sid and StartTime = @StartTime and EndTime = @EndTime";

            DynamicParameters param = new DynamicParameters();
            param.Add("@CName", cname);
            param.Add("@AdminNote", adminnote);
            param.Add("@StartTime", startTime);
            param.Add("@EndTime", endTime);
            param.Add("@sid", sid);

            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="searchcondition"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> GetListCount(CommonEnum.SWTDBType dbType, string tableName, string searchcondition)
        {
            // searchcondition is appended verbatim after "where 1=1" in the same way as the paging
            // filters, so it must be empty or begin with "and".
            string sqlText = "select count(0) from " + tableName + " where 1=1 " + searchcondition;

            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(dbType)))
            {
                // SQLite returns count as a 64-bit integer, and ExecuteScalarAsync<int> converts
                // it to int.
                return await conn.ExecuteScalarAsync<int>(sqlText);
            }
        }

        /// <summary>
        /// 获取访客数根据sqltext
        /// </summary>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<int> GetDistinctVisitorsCountBysql(string sqlText)
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // The caller supplies a complete select. Only the first column of the first row is
                // returned, after a terminating semicolon is appended and an empty parameter
                // object is bound.
                return await conn.ExecuteScalarAsync<int>(sqlText + ";", new { });
            }
        }

        /// <summary>
        /// 根据客户id（cid）更新客户名、备注信息
        /// </summary>
        /// <param name="cname">客户名</param>
        /// <param name="cid">客户id</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> UpdateCustomerInfo(string cname, string cid, string adminnote)
        {
            // Every chat row with this customerid receives the new name and note, not just one
            // session.
            string sql = @"update visitorchats set CName = @CName,AdminNote = @AdminNote where customerid = @cid";

            DynamicParameters param = new DynamicParameters();
            param.Add("@CName", cname);
            param.Add("@AdminNote", adminnote);
            param.Add("@cid", cid);

            return await ExecuteUpdateSql(CommonEnum.SWTDBType.历史记录, sql, param);
        }

        // HttpGetVisitorArchives: one copy stands in Dal.6.cs (the archive server's getChatVisitorArchives); the repeat here read another product's plugin.php.

        // HttpUpdateVisitorArchives: one copy stands in Dal.6.cs (the archive server's update); the repeat here read another product's plugin.php.

        // HttpGetLeaveMsg: one copy stands in Dal.7.cs (the download from the history server into tb_LeaveMsgs); the repeat here read another product's ClientMessage.ashx.

        // HttpDelLeaveMsg: one copy stands in Dal.7.cs (the history server's delete); the repeat here read another product's ClientMessage.ashx.

        /// <summary>
        /// 修改留言状态
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> HttpOperateLeaveMsg(HttpOperateLeaveMsg_json_input getModel)
        {
            var url = "/handler/ClientMessage.ashx";
            // The leading "&" is trimmed when the URL is built. For example, state 2 and id 15
            // give "?Type=OptMessage&handle_type=2&id=15". Values are concatenated without URL
            // encoding.
            var parmStr = "&Type=OptMessage&handle_type=" + getModel.state + "&id=" + getModel.id;

            // This request sits outside the try block, so a failure inside SendHttpGetAsync
            // reaches the caller instead of becoming false.
            var resStr = await HttpUtil.SendHttpGetAsync(PublicData.Instance.HistoryInitData.serverurl + url + "?" + parmStr.TrimStart('&'), 60000);

            try
            {
                var outPut = JsonConvert.DeserializeObject<LeaveMsgOperateOutPut>(resStr);
                // Only the exact text "true" in Result counts as success, and the local status is
                // changed only after the server accepts the change.
                if (outPut != null && outPut.Result == "true")
                {
                    _leaveMessageDal.UpdateLeaveMessageStatus(getModel.id, getModel.state);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // A response that cannot be parsed returns false. An exception from the local
                // update lands here too and also returns false, even though the server has already
                // applied the change.
                return false;
            }
        }

        /// <summary>
        /// 修改留言类型
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> HttpChangeLeaveMsgKind(HttpChangeLeaveMsgKind_json_input getModel)
        {
            var url = "/handler/ClientMessage.ashx";
            // The new kind travels in the "source" query parameter, and the URL is built the same
            // way as in HttpOperateLeaveMsg.
            var parmStr = "&Type=OptMessageKind&source=" + getModel.kind + "&id=" + getModel.id;

            var resStr = await HttpUtil.SendHttpGetAsync(PublicData.Instance.HistoryInitData.serverurl + url + "?" + parmStr.TrimStart('&'), 60000);

            try
            {
                var outPut = JsonConvert.DeserializeObject<LeaveMsgOperateOutPut>(resStr);
                if (outPut != null && outPut.Result == "true")
                {
                    // After server success, the local row is changed through
                    // ChangeLeaveMessageStatus with the kind value. Parse or local-update
                    // exceptions are turned into false by the catch below.
                    _leaveMessageDal.ChangeLeaveMessageStatus(getModel.id, getModel.kind);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 获取手机号码
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> HttpGetHiddenTel(HttpGetHiddenTel_json_input getModel)
        {
            var default_url = HardwareEventListener.Default.DEFAULT_URL_RemortUrl;
            var urlPath = "/plugin.php?id=mobile_plugin&mod=visit_account";
            // urlPath already carries the "?", so this query begins with "&" and is appended
            // directly.
            var query = string.Format("&mod={0}&type={1}&tel_id={2}&endtick={3}", "customer", getModel.type, getModel.tel_id, getModel.endtick);
            var url = default_url + urlPath;
            // This call uses a 10-second timeout instead of the 60 seconds used elsewhere here,
            // and the raw response text is returned without parsing.
            var content = await HttpUtil.SendHttpGetAsync(url + query, 10000);
            return content;
        }


        /// <summary>
        /// The configured app auth key and the caller's JSON text are sent as query values without
        /// URL encoding, and the reply is parsed into a JObject. A reply that is not a JSON object
        /// makes the deserialization throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<JObject> BaiduNMCommonConfig(string strJsonPara)
        {
            var authkey = HardwareEventListener.Default.SwtSetting.AppAuthKey;
            var default_url = HardwareEventListener.Default.GlobalSetting.UrlConfig.VipDomain_BASE_URL;
            var urlPath = "/Service/API/auth_get_common_config.ashx";
            var query = string.Format(@"appauthkey={0}&jsonpara={1}", authkey, strJsonPara);
            var url = default_url + urlPath;
            var content = await HttpUtil.SendHttpGetAsync(url + "?" + query, 60000);
            var jo = JsonConvert.DeserializeObject<JObject>(content);
            return jo;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<JObject> GetBaiduNMData(string datatype, string authkey, string itemtypeid)
        {
            // A null or empty authkey falls back to the configured app key, so callers may pass
            // either their own key or nothing.
            if (string.IsNullOrEmpty(authkey))
            {
                authkey = HardwareEventListener.Default.SwtSetting.AppAuthKey;
            }

            var default_url = HardwareEventListener.Default.GlobalSetting.UrlConfig.VipDomain_BASE_URL;
            var urlPath = "/Service/API/auth_client_get_data_list.ashx";
            var query = string.Format(@"appauthkey={0}&type={1}&itemtypeid={2}", authkey, datatype, itemtypeid);
            var url = default_url + urlPath;
            var content = await HttpUtil.SendHttpGetAsync(url + "?" + query, 60000);

            var jo = JsonConvert.DeserializeObject<JObject>(content);
            return jo;
        }

        /// <summary>
        /// 获取项目类型
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<JObject> GetBaiduNMItemListTypeData(string datatype, string authkey)
        {
            if (string.IsNullOrEmpty(authkey))
            {
                authkey = HardwareEventListener.Default.SwtSetting.AppAuthKey;
            }

            var default_url = HardwareEventListener.Default.GlobalSetting.UrlConfig.VipDomain_BASE_URL;
            var urlPath = "/Service/API/auth_client_get_data_list.ashx";
            // This is the same endpoint as GetBaiduNMData but without itemtypeid, using the same
            // rule for an empty authkey.
            var query = $"appauthkey={authkey}&type={datatype}";
            var url = default_url + urlPath;
            var content = await HttpUtil.SendHttpGetAsync(url + "?" + query, 60000);

            var jo = JsonConvert.DeserializeObject<JObject>(content);
            return jo;
        }

        /// <summary>
        /// 检测Record查询记录表是否存在
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> CheckSearchRecordTableExists()
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // The lookup query depends on the mode, but it runs on the SQLite connection built
                // above. Any returned row means the table exists, and only whether the mapped row
                // is null matters.
                string sqltext = HardwareEventListener.Default.IsMySQLMode() ? @"SELECT * FROM information_schema.tables WHERE table_name ='SearchRecord'" : @"SELECT * FROM sqlite_master WHERE type = 'table' AND name = 'SearchRecord' ";
                return await conn.QueryFirstOrDefaultAsync<Tuple<string>>(sqltext) != null;
            }
        }

        /// <summary>
        /// 检测v_visitors查询记录表是否存在
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> CheckV_visitorsExists()
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // The same existence test is applied to the name v_visitors.
                string sqltext = HardwareEventListener.Default.IsMySQLMode() ? @"SELECT * FROM information_schema.tables WHERE table_name ='v_visitors'" : @"SELECT * FROM sqlite_master WHERE type = 'table' AND name = 'v_visitors' ";
                return await conn.QueryFirstOrDefaultAsync<Tuple<string>>(sqltext) != null;
            }
        }

        /// <summary>
        /// 创建Record查询记录表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> CreateSearchRecordTable()
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // "if not exists" lets this run on every start without failing when the table is
                // already there. Because id autoincrements, GetLastSearchRecord can take the
                // newest entry by id.
                var sql = HardwareEventListener.Default.IsMySQLMode() ? @"CREATE TABLE if not exists SearchRecord(id int auto_increment NOT NULL, starttime DATETIME NOT NULL, endtime DATETIME NOT NULL, urlparam text NOT NULL, visitortotal int NOT NULL, primary key (id))" : @"
                    CREATE TABLE if not exists SearchRecord(
	                    id   INTEGER PRIMARY KEY AUTOINCREMENT              NOT NULL,
	                    starttime  datetime NOT NULL,
	                    endtime datetime NOT NULL,
	                    urlparam text NOT NULL,
	                    visitortotal int NOT NULL
                    )";
                return await conn.ExecuteAsync(sql);
            }
        }

        /// <summary>
        /// 添加查询记录
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> AddSearchRecord(string jsonString)
        {
            // The JSON must be an object with starttime, endtime, urlparam and visitortotal; a
            // non-object fails the cast. A missing key turns into a null parameter, and the NOT
            // NULL columns then reject the insert.
            JObject jo = (JObject)JsonConvert.DeserializeObject(jsonString);
            string sql = @"
                INSERT INTO SearchRecord(starttime,endtime,urlparam,visitortotal)
                values(@starttime,@endtime,@urlparam,@visitortotal)";

            DynamicParameters param = new DynamicParameters();

            param.Add("@starttime", (string)jo["starttime"]);
            param.Add("@endtime", (string)jo["endtime"]);
            param.Add("@urlparam", (string)jo["urlparam"]);
            // visitortotal is bound as text, and SQLite's integer column affinity stores numeric
            // text as a number.
            param.Add("@visitortotal", (string)jo["visitortotal"]);

            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                return await conn.ExecuteAsync(sql, param);
            }
        }

        /// <summary>
        /// 添加报表分类
        /// </summary>
        /// <param name="ReportName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> AddReportCategory(string ReportName)
        {
            string sql = @"INSERT INTO  ReportCategory (CategoryName,OrderNumber,istrue) values(@CategoryName,@OrderNumber,@istrue)";

            DynamicParameters param = new DynamicParameters();

            param.Add("@CategoryName", ReportName);
            // Every new category gets OrderNumber 1 and istrue 1, so it passes the istrue filter
            // in GetLastReportCategory.
            param.Add("@OrderNumber", "1");
            param.Add("@istrue", "1");

            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                return await conn.ExecuteScalarAsync<int>(sql, param);
            }
        }

        /// <summary>
        /// 获取上次查询记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> GetLastSearchRecord()
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                var sql = HardwareEventListener.Default.IsMySQLMode() ? @"select * from SearchRecord order by id desc limit 1" : @"select * from SearchRecord order by id desc limit 1";

                // The limit of 1 keeps QuerySingleOrDefault from seeing more than one row. The
                // Dapper row is turned into a JObject so that columns can be read by name.
                var row = await conn.QuerySingleOrDefaultAsync<object>(sql);
                JObject jo = row == null ? null : JObject.FromObject(row);
                if (jo != null)
                {
                    // The result is JSON text with single-quoted values, which Newtonsoft can
                    // parse. visitortotal is left unquoted as a number, giving for instance
                    // "{'starttime':'...','endtime':'...','urlparam':'...','visitortotal':12}".
                    return @"{
                            'starttime':" + "'" + jo["starttime"].ToString() + @"',
                            'endtime':" + "'" + jo["endtime"].ToString() + @"',
                            'urlparam':" + "'" + jo["urlparam"].ToString() + @"',
                            'visitortotal':" + jo["visitortotal"].ToString() + @" 
                        }";
                }
            }

            // An empty SearchRecord table ends up here and yields null.
            return null;
        }

        /// <summary>
        /// 取上次查看的报表分类Id
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> GetLastReportCategory()
        {
            using (IDbConnection conn = new SQLiteConnection(GetDBConnStr(CommonEnum.SWTDBType.历史记录)))
            {
                // The SQLite branch adds rowid as a tiebreaker, so among categories with equal
                // OrderNumber the one inserted first is chosen. The MySQL text leaves ties
                // unordered.
                var sql = HardwareEventListener.Default.IsMySQLMode() ? @"select CategoryID,CategoryName from ReportCategory where istrue = '1' order by OrderNumber asc limit 1" : @"select CategoryID,CategoryName from ReportCategory where istrue = '1' order by OrderNumber asc, rowid asc limit 1";

                var row = await conn.QuerySingleOrDefaultAsync<object>(sql);
                JObject jo = row == null ? null : JObject.FromObject(row);
                if (jo != null)
                {
                    // The CategoryID column is returned under the key "CategoryId", so readers of
                    // this text must use that spelling.
                    return @"{
                            'CategoryId':" + "'" + jo["CategoryID"].ToString() + @"',
                            'CategoryName':" + "'" + jo["CategoryName"].ToString() + @"'
                        }";
                }
            }

            // null means no category has istrue set to '1'.
            return null;
        }

        #region 留言第三期新增方法

        /// <summary>
        /// 从数据库中获取留言留言分页数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Tuple<List<LeaveMsgs>, int>> GetLeaveMsgFromDB(LeaveMsgFiltersModel model)
        {
            // Filtering, paging and the total count are handled entirely by LeaveMessageDal. The
            // tuple holds the page rows and the total number of matching rows.
            return await _leaveMessageDal.GetLeaveMsgs(model);
        }

        // GetLeaveMsgById: one copy stands in Dal.9.cs (it calls LeaveMessageDal.GetLeaveMsgById, which exists).
        #endregion

    }
}
