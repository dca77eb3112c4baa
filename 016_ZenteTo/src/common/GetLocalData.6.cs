/*
 * Builds an export data set for one keyword and an optional date range. The filter is assembled
 * once and reused for a paged query of DataInfo, a full query of DataInfo and a query of
 * weibo_search. The results come back as three tables named Pager, DataInfo and Weibo. Each one is
 * replaced by an empty table when its query yields nothing, so callers can look tables up by name.
 */
using ZenteTo.Common;
using NPOI.HSSF.Util;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenteTo.Common
{
    /// <summary>
    /// 本地数据获取
    /// </summary>
    internal partial class GetLocalData
    {

        #region 导出表格的统计结果数据

        /// <summary>
        /// 导出表格的统计结果数据
        /// </summary>
        /// <param name="reqObj">参数</param>
        /// <returns>统计结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DataSet GetStatisticsDataForExport(object reqObj)
        {
            DataSet dsResult = new DataSet();
            StringBuilder strWhere = new StringBuilder();
            StringBuilder wzwhere = new StringBuilder();
            string keyword = GetRequestData.RequestStr(reqObj, "keyword");   //HTTP POST 请求传递的关键词
            string startDatetime = GetRequestData.RequestStr(reqObj, "starttime");  //查询统计起始日期
            string endDatetime = GetRequestData.RequestStr(reqObj, "endtime");  //查询统计截至日期
            int pageSize = GetRequestData.RequestInt(reqObj, "limit");   //每页显示条目数
            int pageindex = GetRequestData.RequestInt(reqObj, "page");  //当前页码

            // A null or empty keyword returns a data set with no tables at all, unlike the later
            // paths, which always add all three named tables.
            if (string.IsNullOrEmpty(keyword))
            {
                return dsResult;
            }
            // The literal text "undefined" adds no keyword condition, so rows for every keyword
            // match.
            if (keyword != "undefined")  //根据关键词过滤数据库记录
            {
                // Doubling single quotes keeps the value inside the SQL string literal; for
                // example, O'Neil becomes 'O''Neil'.
                string keywordLiteral = "'" + keyword.Replace("'", "''") + "'";
                strWhere.Append(" and keyword = " + keywordLiteral);
                wzwhere.Append(" and keyword = " + keywordLiteral);
            }
            // Convert.ToDateTime throws a FormatException on unparseable text. Only the date part
            // is kept, written as yyyy-MM-dd.
            if (!string.IsNullOrEmpty(startDatetime))
            {
                DateTime start_Datetime = Convert.ToDateTime(startDatetime);
                strWhere.AppendFormat(" and PublishTime>='{0}'", start_Datetime.Date.ToString("yyyy-MM-dd"));
                wzwhere.AppendFormat(" and PublishTime>='{0}'", start_Datetime.Date.ToString("yyyy-MM-dd"));
            }
            if (!string.IsNullOrEmpty(endDatetime))
            {
                DateTime end_Datetime = Convert.ToDateTime(endDatetime);
                strWhere.AppendFormat(" and PublishTime<='{0}'", end_Datetime.Date.ToString("yyyy-MM-dd"));
                wzwhere.AppendFormat(" and PublishTime<='{0}'", end_Datetime.Date.ToString("yyyy-MM-dd"));
            }

            string sortcolumn = " order by PublishTime desc";     //统计排序
            // Every appended condition starts with " and", so "where 1=1" lets zero or more of
            // them follow uniformly.
            string table = string.Format("(select * from DataInfo where 1=1{0}{1})", strWhere, sortcolumn);  //统计查询表格
            // This is the same filtered subquery with no ordering; the out row count from GetPager
            // is not used afterwards.
            string pagerKey = string.Format("(select * from DataInfo where 1=1{0}{1})", strWhere, string.Empty);
            int maximumRows = 0;
            DataAccessSqlite dal = new DataAccessSqlite();
            DataTable dtPager = dal.GetPager(table, pagerKey, pageSize, pageindex, out maximumRows);    //查询表格
            if (dtPager == null)
            {
                dtPager = new DataTable();
            }
            dtPager.TableName = "Pager";
            // Copy adds a separate copy of the structure and data, which also avoids the
            // ArgumentException raised when adding a table already owned by another DataSet.
            dsResult.Tables.Add(dtPager.Copy());   //添加至查询结果

            // This query is unpaged, has a fixed column list and uses the same filter as the paged
            // query.
            string strSql = "select userID,ScreenName,PublishTime,Content,RepostsCount,CommentsCount,Source,PositiveCount,OppositionCount,ClassBorderSishuyu,keyword from DataInfo where 1=1" + strWhere;
            DataTable dt_Wangzhengweibo = null;
            DataSet ds = dal.ExecuteGetDataSql(strSql);  //SQL查询结果
            if (ds == null || ds.Tables == null || ds.Tables.Count == 0)
            {
                dt_Wangzhengweibo = new DataTable();
            }
            else
            {
                dt_Wangzhengweibo = ds.Tables[0];
            }
            dt_Wangzhengweibo.TableName = "DataInfo";
            dsResult.Tables.Add(dt_Wangzhengweibo.Copy());

            // The inner select renames create_at and search_weibo_keyword to PublishTime and
            // keyword, so the same strWhere conditions apply to weibo_search.
            string strSqlWeibo = "select * from (select user_id,create_at as PublishTime,text,search_weibo_keyword as keyword from weibo_search) t where 1=1" + strWhere;
            DataTable dt_Weibo = null;  //查询数据库中符合的微博数据
            DataSet dsWeibo = dal.ExecuteGetDataSql(strSqlWeibo);
            if (dsWeibo == null || dsWeibo.Tables == null || dsWeibo.Tables.Count == 0)
            {
                dt_Weibo = new DataTable();
            }
            else
            {
                dt_Weibo = dsWeibo.Tables[0];
            }
            dt_Weibo.TableName = "Weibo";
            dsResult.Tables.Add(dt_Weibo.Copy());   //添加至统计查询SQL结果

            return dsResult;
        }

        #endregion
    }
}
