/*
 * Data-access methods of the partial Dal class: wrappers that run blocking lookups on the thread
 * pool and return JSON-shaped results, table-existence checks against sqlite_master in the 历史记录
 * database, and inserts into SearchRecord. Each database method opens its own connection from
 * GetDBConnStr, then brackets the command with LockHistoryClass.LockFlagEnter and LockFlagExit,
 * with the exit in a finally block so it runs even when the command throws. Errors are logged
 * through Logger.debug and become false or 0 instead of being rethrown, so callers learn of
 * failure only from the return value. Both insert methods check the canUseSearchRecord flag first,
 * then make sure the table exists, then insert one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using HistoryRecord.Services.ServicesInterfaces;
using AutoMapper;
using HistoryRecord;
using HistoryRecord.Common;
using HistoryRecord.Model.BaiduNM;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {

        /// <summary>
        /// 异步获取舆情数据
        /// </summary>
        public async Task<JObject> AsyncGetNMSelectData(string datatype, string authkey, string itemtypeid)
        {
            Logger.AddDevLog("AsyncGetNMSelectData");
            // StartNew runs the synchronous GetNMSelectData on a thread-pool thread so the caller
            // is not blocked; an exception thrown inside it surfaces at this await.
            return await Task.Factory.StartNew(() => GetNMSelectData(datatype, authkey, itemtypeid));
        }

        public async Task<JObject> AsyncGetAllItemInfoData(string datatype, string authkey)
        {
            Logger.AddDevLog("AsyncGetAllItemInfoData");
            // Same thread-pool wrapper around getAllItemInfoData, which never throws, so awaiting
            // it always yields a JObject.
            return await Task.Factory.StartNew(() => getAllItemInfoData(datatype, authkey));
        }

        /// <summary>
        /// Builds a JObject with retcode, text and data keys: retcode 0 with the items as a JArray
        /// when GetAllItemInfo returns true, retcode 1 with null data when it returns false or
        /// anything throws.
        /// </summary>
        private JObject getAllItemInfoData(string datatype, string authkey)
        {
            var result = new JObject();
            try
            {
                List<BaiduNM_ItemInfoData> datalist = new List<BaiduNM_ItemInfoData>();
                string error = string.Empty;
                // GetAllItemInfo fills datalist and error through ref parameters; error is not
                // read here, so failure detail reaches the caller only through the boolean.
                var ret = PeldetraManager.GetAllItemInfo(datatype, authkey, ref datalist, ref error);
                if (ret)
                {
                    result.Add("retcode", 0);
                    result.Add("text", "成功");
                    // Serializing and then parsing turns the typed list into a JArray; an empty
                    // list gives an empty array rather than null.
                    result.Add("data", JArray.Parse(JsonConvert.SerializeObject(datalist)));
                }
                else
                {
                    result.Add("retcode", 1);
                    result.Add("text", "失败");
                    result.Add("data", null);
                }
            }
            catch (Exception ex)
            {
                result.Add("retcode", 1);
                result.Add("text", "失败");
                result.Add("data", null);
                Logger.debug("获取舆情设置出错。", ex);
            }
            return result;
        }
        /// <summary>
        /// Counts sqlite_master rows of type table named SearchRecord; any nonzero count gives
        /// true, while a missing table and a failed query both give false.
        /// </summary>
        public async Task<bool> AsyncCheckSearchRecordTableExists()
        {
            var sqlHelper = new LRHistoryRecordExtend.Common.SqliteHelper();
            var count = 0;
            var sql = "Select count(*) " +
                      "From sqlite_master where type='table' and name='SearchRecord'";


            var connstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqlHelper.GetConn(connstr))
            {
                // The lock is taken after the connection is opened and released in finally, before
                // the using block disposes the connection.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    count = conn.ExecuteScalar<int>(sql);
                    return count == 0 ? false : true;
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                    Logger.debug($"{System.Reflection.MethodBase.GetCurrentMethod().Name}执行出错", exception);
                    return false;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

            }
        }

        /// <summary>
        /// Same check as the SearchRecord one, applied to the V_visitors table name.
        /// </summary>
        public async Task<bool> AsyncCheckV_visitorsExists()
        {
            var sqlHelper = new LRHistoryRecordExtend.Common.SqliteHelper();
            var count = 0;
            var sql = "Select count(*) " +
                      "From sqlite_master where type='table' and name='V_visitors'";


            var connstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqlHelper.GetConn(connstr))
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    count = conn.ExecuteScalar<int>(sql);
                    return count == 0 ? false : true;
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                    Logger.debug($"{System.Reflection.MethodBase.GetCurrentMethod().Name}执行出错", exception);
                    return false;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }
        }

        /// <summary>
        /// Returns 0 without touching the database when CheckV_visitorsExists reports false;
        /// otherwise it runs the CREATE TABLE below and returns what Execute reports, or 0 if it
        /// throws.
        /// </summary>
        public async Task<int> AsyncCreateV_visitorsTable()
        {
            bool isExists = await CheckV_visitorsExists();
            if (isExists == false)
            {
                Logger.debug("V_visitors不存在");
                return 0;
            }

            var connstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connstr))
            {
                var sql = new StringBuilder();
                sql.Append("CREATE TABLE \"V_visitors\"  (");
                sql.Append("\"userid\" varchar(50) NOT NULL,");
                sql.Append("\"username\" varchar(50) NOT NULL,");
                sql.Append("\"login\" datetime NOT NULL,");
                sql.Append("\"lastvisit\" datetime NOT NULL,");
                // SQLite ignores the (5) length: a type name containing INT gets INTEGER affinity,
                // varchar gets TEXT and datetime gets NUMERIC affinity.
                sql.Append("\"visitscount\" int(5) NOT NULL");
                sql.Append(");");
                LockHistoryClass.LockFlagEnter();
                try
                {
                    return conn.Execute(sql.ToString());
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                    Logger.debug($"{System.Reflection.MethodBase.GetCurrentMethod().Name}执行出错", exception);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }
        }

        /// <summary>
        /// Inserts a Type 1 row that holds the given JSON text in Content and an empty ReportName;
        /// returns the affected row count, normally 1, or 0 when the permission flag is off or the
        /// insert fails.
        /// </summary>
        public async Task<int> InsertSearchRecord(string jsonString)
        {
            if (PublicData.Instance.HistoryInitData.canUseSearchRecord == false)
            {
                Logger.AddDevLog("无搜索记录模块权报");
                return 0;
            }

            //检查是否有SearchRecord权限表，没有则创建
            bool isExists = await CheckSearchRecordTableExists();
            if (isExists == false)
            {
                // The result of creating the table is not checked; if creation fails, the insert
                // below throws and the method returns 0.
                await CreateSearchRecordTable();
            }

            var connstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connstr))
            {
                // Dapper binds each @name to the property of the same name on the anonymous object
                // below; SQLite accepts the bracketed column names.
                var sql =
                  @"insert into [SearchRecord] ([Type], [Loginname], [Createtime], [Content], [ReportName]) 
                values 
(@Type, @Loginname, @Createtime, @Content, @ReportName);";

                // Createtime is local time from DateTime.Now, and Loginname comes from the shared
                // HistoryInitData at call time.
                var obj = new
                {
                    Type = 1,
                    Loginname = PublicData.Instance.HistoryInitData.loginname,
                    Createtime = DateTime.Now,
                    Content = jsonString,
                    ReportName = string.Empty,
                };
                LockHistoryClass.LockFlagEnter();
                try
                {
                    int result = conn.Execute(sql, obj);
                    Logger.AddDevLog("InsertSearchRecord：" + result.ToString());
                    return result;
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                    Logger.debug($"{System.Reflection.MethodBase.GetCurrentMethod().Name}执行出错", exception);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                
            }
        }

        /// <summary>
        /// Inserts a Type 2 row with empty Content and the report name, taking the same permission
        /// and table-creation steps as InsertSearchRecord.
        /// </summary>
        public async Task<int> InsertSearchRecordReport(string ReportName)
        {
            if (PublicData.Instance.HistoryInitData.canUseSearchRecord == false)
            {
                Logger.AddDevLog("无搜索记录模块权报");
                return 0;
            }

            //检查是否有SearchRecord权限表，没有则创建
            bool isExists = await CheckSearchRecordTableExists();
            if (isExists == false)
            {
                await CreateSearchRecordTable();
            }

            var connstr = GetDBConnStr(CommonEnum.SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connstr))
            {
                var sql =
                  @"insert into [SearchRecord] ([Type], [Loginname], [Createtime], [Content], [ReportName]) 
                values 
(@Type, @Loginname, @Createtime, @Content, @ReportName);";

                var obj = new
                {
                    Type = 2,
                    Loginname = PublicData.Instance.HistoryInitData.loginname,
                    Createtime = DateTime.Now,
                    Content = string.Empty,
                    ReportName = string.IsNullOrEmpty(ReportName) ? PublicData.Instance.DefaultReportName : ReportName,
                };
                // The lock covers only the Execute call; the permission check and table creation
                // above run outside it.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    int result = conn.Execute(sql, obj);
                    Logger.AddDevLog("InsertSearchRecordReport：" + result.ToString());
                    return result;
                }
                catch (Exception ex)
                {
                    Exception exception = ex;
                    Logger.debug($"{System.Reflection.MethodBase.GetCurrentMethod().Name}执行出错", exception);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }
        }
    }
}
