/*
 * Reads filtered status statistics for one IndexId from a local SQLite store, either as a paged
 * JSON result or as a three-table DataSet for export. Both methods build the same WHERE fragment
 * from the request: an IndexId equality plus an optional whole-day InsertTime range. The query
 * method hands that fragment to the pager and wraps the table and paging figures in a JSON
 * envelope. The export method uses the fragment in a detail query and a per-IndexId summary query,
 * and adds a third table only when the paging check passes.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Web.Configuration;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;

namespace ZenteTo.Common
{
    internal partial class GetLocalData
    {
        #region 数据统计

        /// <summary>
        /// 数据统计查询
        /// </summary>
        /// <param name="reqObj">查询参数</param>
        /// <returns>返回数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetStatisticsStatusData(object reqObj)
        {
            string ret = string.Empty;
            StringBuilder strWhere = null;
            string indexId = reqObj.GetObjectValue("indexId");
            string startTime = reqObj.GetObjectValue("startTime");
            string endTime = reqObj.GetObjectValue("endTime");
            // The page index and size pass through LogicCaseZero before use, and both go to the
            // pager unchanged.
            int intPageIndex = reqObj.GetObjectValue("pageIndex").LogicCaseZero();
            int intPageSize = reqObj.GetObjectValue("pageSize").LogicCaseZero();
            string sqliteWhere = string.Empty;
            int pageCounts;

            //开始执行数据查询
            try
            {
                strWhere = new StringBuilder();
                if (!string.IsNullOrEmpty(indexId))
                {
                    // Doubling single quotes keeps the value inside the quoted SQL literal, so
                    // O'Neil becomes O''Neil. Every clause added to strWhere starts with " and ",
                    // which makes the fragment a leading chain of conjunctions.
                    strWhere.Append(string.Format(@" and IndexId='{0}'", indexId.Replace("'", "''")));
                }
                else
                {
                    // A missing indexId returns a failure envelope before any database access.
                    return OutRet.JsonResult(Enums.TypeKeys.FALSE, null, "指标ID参数不可为空");
                }

                DateTime? start_Time = startTime.GetNullableDateTime();
                DateTime? end_Time = endTime.GetNullableDateTime();
                if (start_Time != null)
                {
                    // Only the date part of the start value is kept and set to midnight, so a
                    // start of 15:30 still includes that whole day.
                    strWhere.Append(string.Format(@" and InsertTime>='{0}'", start_Time.Value.Date.ToString("yyyy-MM-dd 00:00:00")));
                }
                if (end_Time != null)
                {
                    // The end value becomes 23:59:59 of its day, which makes the range inclusive
                    // of the full end day.
                    strWhere.Append(string.Format(@" and InsertTime<='{0}'", end_Time.Value.Date.ToString("yyyy-MM-dd 23:59:59")));
                }
                sqliteWhere = string.Format("{0}", strWhere);
                DataAccessSqlite db = new DataAccessSqlite();
                DataTable dt = db.GetPager(StorageTable.StatisticsStatus, sqliteWhere, intPageIndex, intPageSize, out pageCounts);
                if (dt != null)
                {
                    // The total from GetPager and the requested index and size go into the
                    // envelope so the caller can page.
                    ret = OutRet.JsonResultData(Enums.TypeKeys.TRUE, dt, string.Empty, pageCounts, intPageIndex, intPageSize);
                }
                else
                {
                    ret = OutRet.JsonResult(Enums.TypeKeys.FALSE, null, "暂无数据");
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a generic failure message, and the exception details are
                // dropped.
                ret = OutRet.JsonResult(Enums.TypeKeys.FALSE, null, "无法获取数据");
            }
            return ret;
        }
        /// <summary>
        /// 数据统计导出
        /// </summary>
        /// <param name="reqObj">查询参数</param>
        /// <returns>DataSet</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DataSet GetDailyStatisticsDataForExport(object reqObj)
        {
            DataSet ret = null;
            StringBuilder strWhere = null;
            string indexId = reqObj.GetObjectValue("indexId");
            string startTime = reqObj.GetObjectValue("startTime");
            string endTime = reqObj.GetObjectValue("endTime");
            int intPageIndex = reqObj.GetObjectValue("pageIndex").LogicCaseZero();
            int intPageSize = reqObj.GetObjectValue("pageSize").LogicCaseZero();
            string sqliteSql = string.Empty;
            string sqliteTj = string.Empty;
            string orderby = " order by IndexId";
            DataTable dtTj = null;
            DataSet dsResult = null;
            //开始执行数据查询
            try
            {
                strWhere = new StringBuilder();
                if (!string.IsNullOrEmpty(indexId))
                {
                    strWhere.Append(string.Format(@" and IndexId='{0}'", indexId.Replace("'", "''")));
                }
                else
                {
                    // The export returns null in three cases: an empty indexId, a failing paging
                    // check, or an exception.
                    return null;
                }
                DateTime? start_Time = startTime.GetNullableDateTime();
                DateTime? end_Time = endTime.GetNullableDateTime();
                if (start_Time != null)
                {
                    strWhere.Append(string.Format(@" and InsertTime>='{0}'", start_Time.Value.Date.ToString("yyyy-MM-dd 00:00:00")));
                }
                if (end_Time != null)
                {
                    strWhere.Append(string.Format(@" and InsertTime<='{0}'", end_Time.Value.Date.ToString("yyyy-MM-dd 23:59:59")));
                }
                // Groups rows per IndexId whose IndexId is absent from Net_Comment_Search and
                // whose hEndTime is null. The latest InsertTime is reported as the later state and
                // the earliest as the earlier state. The change count is the row count, reduced by
                // one when some statisticsstatus row has an InsertTime earlier than the group's
                // minimum. For example, a group of 5 rows with such an earlier row reports "4".
                sqliteTj = string.Format("select IndexId as '指标ID',max(InsertTime) as '后期状态',min(InsertTime) as '前期状态' ,CASE WHEN (EXISTS(select * from statisticsstatus where InsertTime<min(s.InsertTime))) THEN cast(count(1)-1 as string) else cast(count(1) as string) END as '变化次数'  from statisticsstatus as s where exists(select distinct(indexid) from statisticsstatus where IndexId not in(select IndexId from Net_Comment_Search) and s.IndexId=IndexId) and hEndTime is null {0} group by indexid", strWhere);
                // The detail query returns every column of the matching rows plus a derived label
                // column and reuses the same filter fragment. Unlike the summary, it does not
                // require hEndTime to be null.
                sqliteSql = string.Format("select *,CASE IndexId WHEN IndexId in(select IndexId from Net_Comment_Search) THEN '已分配' else '未分配' END as '分配状态' from statisticsstatus as s where exists(select distinct(indexid) from statisticsstatus where IndexId not in(select IndexId from Net_Comment_Search) and s.IndexId=IndexId) {0}", strWhere);
                DataAccessSqlite db = new DataAccessSqlite();


                // GetPager takes the full detail SQL and the IndexId ordering, and reports a total
                // through pageCounts.
                DataTable dt = db.GetPager(sqliteSql, orderby, intPageIndex, intPageSize, out int pageCounts);
                dt.TableName = "数据表";

                #region 导出位置
                bool isyes = false;
                // Example: pageIndex 2, pageSize 10 and pageCounts 12 give 12 >= 12, so the export
                // is built. With pageCounts 30 the method returns null.
                if (intPageIndex + intPageSize >= pageCounts)
                {
                    isyes = true;
                }
                if (isyes)
                {
                    dsResult = (DataSet)db.RunSql(sqliteTj);
                    dtTj = (DataTable)dsResult.Tables[0];
                    dtTj.TableName = "区间统计表";
                    StringBuilder smSql = new StringBuilder();
                    // The company is taken from the first IndexId that statisticsstatus yields
                    // when grouped. Only tddbweibo rows with do_task=1 are included.
                    smSql.Append(string.Format("select save_name as '网站' from tddbweibo where company_id=(select company_id from net_comment_search where indexid=(select IndexId from statisticsstatus group by indexid limit 0,1)) and do_task=1"));
                    // UNION ALL keeps duplicates, so each constant label below appears once for
                    // every matching tddbweibo row.
                    smSql.Append(" UNION ALL");
                    smSql.Append(string.Format(" select '采集链接' as '网站' from tddbweibo where company_id=(select company_id from net_comment_search where indexid =(select IndexId from statisticsstatus group by indexid limit 0,1)) and do_task=1"));
                    smSql.Append(" UNION ALL");
                    smSql.Append(string.Format(" select '采集类型' as '网站' from tddbweibo where company_id=(select company_id from net_comment_search where indexid =(select IndexId from statisticsstatus group by indexid limit 0,1)) and do_task=1"));
                    smSql.Append(" UNION ALL");
                    smSql.Append(string.Format(" select '采集状态' as '网站' from tddbweibo where company_id=(select company_id from net_comment_search where indexid =(select IndexId from statisticsstatus group by indexid limit 0,1)) and do_task=1"));
                    DataSet dsTj = new DataSet();
                    DataTable dtSmTj = ((DataSet)db.RunSql(smSql.ToString())).Tables[0];
                    dtSmTj.TableName = "数据说明";
                    // Copies are needed because a DataTable can belong to only one DataSet, and
                    // the summary and explanation tables already belong to the sets that RunSql
                    // returned. The resulting table order is detail, interval summary,
                    // explanation.
                    dsTj.Tables.Add(dt.Copy());
                    dsTj.Tables.Add(dtTj.Copy());
                    dsTj.Tables.Add(dtSmTj.Copy());
                    ret = dsTj;
                }
                else
                {
                    ret = null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                ret = null;
            }

            return ret;
        }
        #endregion
    }
}
