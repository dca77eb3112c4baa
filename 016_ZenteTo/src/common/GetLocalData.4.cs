/*
 * Builds the statistics responses from the local SQLite weibo table as JSON strings. Both entry
 * methods read userId, startTime, endTime, pageSize and pageIndex from a request dictionary and
 * turn them into one shared SQL filter. They run a paged row query, a total-count query and one
 * more aggregate query through a single DataAccessSqlite instance. The three tables are serialized
 * separately and combined by an OutRet helper with the paging figures. QuoteIdList turns the
 * comma-separated user IDs into the SQL IN list used by both methods.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenteTo.Common
{
    /// <summary>
    /// 本地数据库查询
    /// </summary>
    internal partial class GetLocalData
    {

        #region 统计

        /// <summary>
        /// 获取统计数据，表格中数据从数据库获取，需要分页
        /// </summary>
        /// <param name="reqObj"></param>
        /// <returns>用Json字符串表示的数据集</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetStatisticsData(object reqObj)
        {
            string jsonRet = string.Empty;
            var sbWhere = new StringBuilder();

            //sql参数
            var req = (Dictionary<string, object>)reqObj;
            // A missing key throws KeyNotFoundException, and a null value here throws on ToString.
            // Convert.ToInt32 turns a null page value into 0.
            string userIdStr = req["userId"].ToString();
            string startTime = req["startTime"].ToString().Trim();
            string endTime = req["endTime"].ToString().Trim();
            int pageSize = Convert.ToInt32(req["pageSize"]);
            int pageIndex = Convert.ToInt32(req["pageIndex"]);

            // Returns an error JSON before any database work, so an empty ID never reaches the
            // queries.
            if (String.IsNullOrEmpty(userIdStr))
            {
                jsonRet = OutRet.JsonResult("error", null, "用户ID不能为空");
                return jsonRet;
            }
            // The literal "all" drops the user filter. Any other value is treated as a
            // comma-separated ID list, so "12, 34" becomes userid in ( '12','34' ).
            if (userIdStr != "all")
            {
                sbWhere.Append(" and userid in ( " + QuoteIdList(userIdStr) + " ) ");
            }
            if (!String.IsNullOrEmpty(startTime))
            {
                // DateTime.Parse throws on text it cannot read. Only the date part is kept,
                // formatted as yyyy-MM-dd, and the bound is strict (>), so rows equal to that
                // string are excluded.
                DateTime dtStartTime = DateTime.Parse(startTime);
                sbWhere.AppendFormat(" and createdTimeDate > '{0}'", dtStartTime.Date.ToString("yyyy-MM-dd"));
            }
            if (!String.IsNullOrEmpty(endTime))
            {
                DateTime dtEndTime = DateTime.Parse(endTime);
                // Also strict (<), mirroring the start bound.
                sbWhere.AppendFormat(" and createdTimeDate < '{0}'", dtEndTime.Date.ToString("yyyy-MM-dd"));
            }

            string orderBy = " order by createdTimeDate desc";
            // "where 1=1" lets every optional filter begin with " and " whether or not earlier
            // filters were added.
            string pagerSql = string.Format("select * from weiboinfo where 1=1 {0} {1}", sbWhere, orderBy);
            string pagerCountSql = string.Format("select * from weiboinfo where 1=1 {0} {1}", sbWhere, orderBy);
            int recordCount = 0;

            var fs = new DataAccessSqlite();
            // GetPager takes the page query and the count query and reports the matching-row total
            // through recordCount. A null table is treated as a failed query.
            DataTable dtPager = fs.GetPager(pagerSql, pagerCountSql, pageSize, pageIndex, out recordCount);
            if (dtPager == null)
            {
                jsonRet = OutRet.JsonResult("error", null, "查询数据失败");
                return jsonRet;
            }

            // Uses the same filter but no paging, so the count covers every matching row, not only
            // the current page.
            string sql = "select count(id) as 转发总数 from weiboinfo where 1=1" + sbWhere.ToString();
            DataTable dtTotal = null;
            DataSet dsData = (DataSet)fs.ExecuteGetDataSql(sql);
            // A missing result set becomes an empty table, so serialization still yields a JSON
            // array.
            if (dsData == null || dsData.Tables == null || dsData.Tables.Count == 0)
            {
                dtTotal = new DataTable();
            }
            else
            {
                dtTotal = dsData.Tables[0];
            }

            // The sums span all filtered rows. With no matching rows, SQL SUM returns NULL in each
            // column rather than zero.
            string sumSql = "select sum(forwardcount) as 转发 , sum(commentcount) as 评论 , sum(likecount) as 点赞 from weiboinfo where 1=1" + sbWhere.ToString();
            DataTable dtSum = null;
            DataSet dsSum = (DataSet)fs.ExecuteGetDataSql(sumSql);
            if (dsSum == null || dsSum.Tables == null || dsSum.Tables.Count == 0)
            {
                dtSum = new DataTable();
            }
            else
            {
                dtSum = dsSum.Tables[0];
            }

            // IsoDateTimeConverter writes any date columns in ISO 8601 form.
            string sumJson = JsonConvert.SerializeObject(dtSum, new IsoDateTimeConverter());
            string pagerJson = JsonConvert.SerializeObject(dtPager, new IsoDateTimeConverter());
            string totalJson = JsonConvert.SerializeObject(dtTotal, new IsoDateTimeConverter());

            // The three JSON strings are embedded alongside recordCount, pageSize and pageIndex so
            // the caller can render paging.
            jsonRet = OutRet.JsonResultDataForStatistics("json", pagerJson, sumJson, totalJson, String.Empty, recordCount, pageSize, pageIndex);
            return jsonRet;
        }
        #endregion

        #region 日统计

        /// <summary>
        /// 获取日统计数据，表格中数据从数据库获取，需要分页
        /// </summary>
        /// <param name="reqObj"></param>
        /// <returns>用Json字符串表示的数据集</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetDailyStatisticsData(object reqObj)
        {
            string jsonRet = string.Empty;
            var sbWhere = new StringBuilder();
            // Receives exactly the same clauses as sbWhere and feeds only the total-count query.
            var sbCountWhere = new StringBuilder();

            //sql参数
            var req = (Dictionary<string, object>)reqObj;
            string userIdStr = req["userId"].ToString();
            string startTime = req["startTime"].ToString().Trim();
            string endTime = req["endTime"].ToString().Trim();
            int pageSize = Convert.ToInt32(req["pageSize"]);
            int pageIndex = Convert.ToInt32(req["pageIndex"]);

            if (String.IsNullOrEmpty(userIdStr))
            {
                jsonRet = OutRet.JsonResult("error", null, "用户ID不能为空");
                return jsonRet;
            }
            if (userIdStr != "all")
            {
                sbWhere.Append(" and userid in ( " + QuoteIdList(userIdStr) + " ) ");
                sbCountWhere.Append(" and userid in ( " + QuoteIdList(userIdStr) + " ) ");
            }
            if (!String.IsNullOrEmpty(startTime))
            {
                DateTime dtStartTime = DateTime.Parse(startTime);
                sbWhere.AppendFormat(" and createdTimeDate > '{0}'", dtStartTime.Date.ToString("yyyy-MM-dd"));
                sbCountWhere.AppendFormat(" and createdTimeDate > '{0}'", dtStartTime.Date.ToString("yyyy-MM-dd"));
            }
            if (!String.IsNullOrEmpty(endTime))
            {
                DateTime dtEndTime = DateTime.Parse(endTime);
                sbWhere.AppendFormat(" and createdTimeDate < '{0}'", dtEndTime.Date.ToString("yyyy-MM-dd"));
                sbCountWhere.AppendFormat(" and createdTimeDate < '{0}'", dtEndTime.Date.ToString("yyyy-MM-dd"));
            }

            string orderBy = " order by createdTimeDate desc";
            // Returns only the row id and its creation time, aliased for display.
            string pagerSql = string.Format("select id , createdTimeDate as 微博发布时间 from weiboinfo where 1=1 {0} {1}", sbWhere, orderBy);
            // Same filter as the page query but without ORDER BY.
            string pagerCountSql = string.Format("select id , createdTimeDate as 微博发布时间 from weiboinfo where 1=1 {0} {1}", sbWhere, string.Empty);
            int recordCount = 0;

            var fs = new DataAccessSqlite();
            DataTable dtPager = fs.GetPager(pagerSql, pagerCountSql, pageSize, pageIndex, out recordCount);
            if (dtPager == null)
            {
                jsonRet = OutRet.JsonResult("error", null, "查询数据失败");
                return jsonRet;
            }

            string sql = "select count(id) as 转发总数 from weiboinfo where 1=1" + sbCountWhere.ToString();
            DataTable dtTotal = null;
            DataSet dsData = (DataSet)fs.ExecuteGetDataSql(sql);
            if (dsData == null || dsData.Tables == null || dsData.Tables.Count == 0)
            {
                dtTotal = new DataTable();
            }
            else
            {
                dtTotal = dsData.Tables[0];
            }

            DataTable dtStatistics = null;
            // Has no WHERE clause, so every row of weiboDailyStatistics is returned regardless of
            // the user or date filter.
            DataSet dsStatistics = (DataSet)fs.ExecuteGetDataSql("select forwardcount as 转发 , commentcount as 评论 ,likecount as 点赞 , usersourcecount as 被赞数 , userfollow as 粉丝人数 , userfriend as 关注人数, weiBoId as 微博ID from weiboDailyStatistics");
            if (dsStatistics == null || dsStatistics.Tables == null || dsStatistics.Tables.Count == 0)
            {
                dtStatistics = new DataTable();
            }
            else
            {
                dtStatistics = dsStatistics.Tables[0];
            }

            string pagerJson = JsonConvert.SerializeObject(dtPager, new IsoDateTimeConverter());
            string totalJson = JsonConvert.SerializeObject(dtTotal, new IsoDateTimeConverter());
            string statisticsJson = JsonConvert.SerializeObject(dtStatistics, new IsoDateTimeConverter());

            // Combines the page, total and daily-statistics JSON with the paging figures.
            jsonRet = OutRet.JsonResultDataForDaily("json", pagerJson, totalJson, statisticsJson, String.Empty, recordCount, pageSize, pageIndex);
            return jsonRet;
        }
        #endregion

        /// <summary>
        /// 将以逗号分隔的ID转换为带引号的SQL列表
        /// </summary>
        private static string QuoteIdList(string ids)
        {
            // Each ID is trimmed, and any single quote is doubled before wrapping in quotes, so
            // ab'c becomes 'ab''c'. An empty segment, as from a trailing comma, becomes ''.
            return string.Join(",", ids.Split(',').Select(id => "'" + id.Trim().Replace("'", "''") + "'"));
        }
    }
}
