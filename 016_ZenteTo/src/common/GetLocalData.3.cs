/*
 * Methods of a partial class that build SQL condition text from configuration data, update a
 * remark in SQLite, render a page of history rows as HTML inside a JSON reply, and read summary
 * dates from SQLite tables. Callers pass request data as a JToken and database access as an
 * untyped object that must be a DataAccessSqlite. The three date readers share the static
 * _watchForEveryUpdate stopwatch and time their query only while
 * PublicData.IsOpenEveryUpdateSqlAndWatch is set. Most methods catch every exception and return an
 * empty string, so callers cannot tell a failure from an empty result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Data;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Net;

namespace ZenteTo.Common
{
    partial class GetLocalData
    {
        /// <summary>
        /// Joins the userID of each JObject in PublicData.ConfigWeibo into a chain of CompanyID='x'
        /// OR clauses. Any exception raised while reading the entries, such as a non-JObject item,
        /// is swallowed and yields an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetAllCompanyIDs()
        {
            try
            {
                StringBuilder sbCompanyIDs = new StringBuilder();
                foreach (JObject item in PublicData.ConfigWeibo)
                {
                    sbCompanyIDs.AppendFormat("CompanyID='{0}' OR ", item["userID"].Value<string>());
                }
                // An empty builder means ConfigWeibo had no entries, so the caller gets an empty
                // string rather than a fragment.
                if ((sbCompanyIDs.ToString()) == string.Empty)
                {
                    return string.Empty;
                }
                return sbCompanyIDs.ToString().Substring(0, sbCompanyIDs.Length - 1);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 将配置表中的数据组合成一个条件
        /// </summary>
        /// <param name="jToken">配置数据</param>
        /// <returns>组合后的条件</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMultipleCondition(Object jToken)
        {
            // The argument is cast to IEnumerable<JToken>, so any other object throws and the
            // catch returns an empty string. Each token goes into the clause through its string
            // form, and the result starts with "AND (" so that it can follow an existing WHERE
            // condition.
            try
            {
                StringBuilder sbCompanyIDs = new StringBuilder();
                foreach (var item in (IEnumerable<JToken>)jToken)
                {
                    sbCompanyIDs.AppendFormat("CompanyID='{0}' OR ", item);
                }
                // With no tokens there is nothing to OR together, so no "AND (" prefix is emitted
                // either.
                if ((sbCompanyIDs.ToString()) == string.Empty)
                {
                    return string.Empty;
                }
                return "AND (" + (sbCompanyIDs.ToString().Substring(0, sbCompanyIDs.Length - 1));
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes simpleName into the remark column of WB_UserAllInfo for rows whose userid
        /// matches. Convert.ToString turns null into an empty string, and doubling single quotes
        /// keeps each value inside its quoted SQL literal. There is no try block, so whatever
        /// ExecuteSql throws reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateSimpleName(object companyID, object simpleName)
        {
                    DataAccessSqlite dataAccess = new DataAccessSqlite();
                    string sql = "";

                    sql = string.Format("UPDATE WB_UserAllInfo SET remark='{0}' WHERE userid ='{1}'", Convert.ToString(simpleName).Replace("'", "''"), Convert.ToString(companyID).Replace("'", "''"));

                    dataAccess.ExecuteSql(sql);
        }

        /// <summary>
        /// Reads paging and display fields from the request, fetches one page of rows through
        /// GetPager, sorts it by sendTime, and concatenates one HTML comment block per row. The
        /// result is wrapped by OutRet.JsonResultDataGetHistoryMsgAPI. Missing paging fields
        /// convert to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHistoryDataContainMsgAndComment(object reqObj)
        {
            var textContent = string.Empty;
            int curPageIndex ;
            int curPageSize ;

            string dateStartTime;
            string name;

            curPageIndex = Convert.ToInt32(((JToken)reqObj)["curPageIndex"]);
            curPageSize = Convert.ToInt32(((JToken)reqObj)["pageSize"]);
            dateStartTime = Convert.ToString(((JToken)reqObj)["dateStartTime"]);
            name = Convert.ToString(((JToken)reqObj)["name"]);
            // The head image address is the WeiboHeadImageURL prefix followed by the path sent in
            // the request.
            var headImageUrl = PublicData.WeiboHeadImageURL + Convert.ToString(((JToken)reqObj)["userHeadImageUrl"]);
            var txtID = Convert.ToString(((JToken)reqObj)["txtID"]);
            // Quote doubling keeps txtID inside the msgid literal, and the fragment begins with
            // AND, the same form GetMultipleCondition produces.
            string sql = string.Format(" AND msgid='{0}'", new object[] { txtID.Replace("'", "''"), headImageUrl, "", "sendTime", dateStartTime });
            DataAccessSqlite aDataAccessSqlite = new DataAccessSqlite();
            DataTable dtResult = aDataAccessSqlite.GetPager(sql, curPageIndex, curPageSize);
            // Only a null table gives the not-found reply. A non-null table with zero rows still
            // succeeds, with empty HTML content.
            if (dtResult == null)
            {
                return OutRet.JsonResult(PublicData.ReturnCode.WEIBOFIND_NOTFIND, null, "未找到相关微博");
            }
            DataView dv = dtResult.DefaultView;
            // Sorting the view ascending by sendTime and copying it with ToTable makes the loop
            // emit blocks from oldest to newest.
            dv.Sort = "sendTime";

            DataTable dt = dv.ToTable();
            textContent = string.Empty;
            foreach (DataRow tr in dt.Rows)
            {
                textContent += "<div class=\"comment\">";
                // The same encoded head image and name are repeated in every block, because they
                // come from the request and not from the row.
                textContent += "<div class=\"comment-head-Img\"><img alt=\"\" src=\"" 
                    + WebUtility.HtmlEncode(headImageUrl) + "\" /></div>";
                textContent += "<div class=\"comment-main-body\">";
                textContent += "<div class=\"FromUserName\"><font color=\"#FF0000\" size=\"4\" face=\"微软雅黑\">" + WebUtility.HtmlEncode(name) + "</font>";

                textContent += "<br/>" ;

                // A DBNull TYPE converts to an empty string, which is not "0", so such rows also
                // get the tag.
                if (tr["TYPE"].ToString() != "0")
                    textContent += "<font color=\"#9ACD32\" size=\"3\" face=\"微软雅黑\">[偶像发言]</font>";

                textContent += "<font color=\"#9ACD32\" size=\"3\" face=\"微软雅黑\">满意度:" + tr["Manyidu"] + "</font>";
                textContent += "<font color=\"#9ACD32\" size=\"3\" face=\"微软雅黑\">达标率:" + tr["Areatchieverate"] + "</font>";
                textContent += "<font color=\"#9ACD32\" size=\"3\" face=\"微软雅黑\">传播力:" + tr["Chuanbolistening"] + "</font>";
                textContent += "<font color=\"#9ACD32\" size=\"3\" face=\"微软雅黑\">美誉度:" + tr["Meiyudu"] + "</font>";


                textContent += "<font color=\"#999\" size=\"3\" face=\"微软雅黑\">" + tr["sendTime"] + "</font></div>";
                textContent += "<br/>";
                textContent += "<div class=\"FromCommentContent\"><font color=\"#000\" size=\"4\" face=\"微软雅黑\">" + tr["Title"] + "</font></div>";
                textContent += "</div>";
                textContent += "</div>";
            }
            // The total count passed is 0, while the page size and index are echoed back from the
            // request.
            return OutRet.JsonResultDataGetHistoryMsgAPI(PublicData.WeiboType.NORMAL, textContent, string.Empty, 0, curPageSize, curPageIndex);

        }

        /// <summary>
        /// 从DB数据库获取最大日期
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetMaxCountDate(object dac)
        {
            // Returns the latest sendTime in WB_UserComment as yyyy-MM-dd. An empty table makes
            // MAX return NULL, which converts to an empty string, so the result is empty. A value
            // that Convert.ToDateTime cannot parse is caught and also gives an empty string.
            string searchMaxDate = string.Empty;
            try
            {
                // The stopwatch is static and shared by the date readers. Reset in the finally
                // block returns it to zero even when an exception follows Start, so the next timed
                // call does not add to stale time.
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Start();
                }
                string selQueryTerm = "SELECT MAX(sendTime) FROM WB_UserComment";
                // dac must be a DataAccessSqlite. Any other object makes the cast throw, and the
                // catch returns an empty string.
                DataSet ds = (DataSet)((DataAccessSqlite)dac).Query(selQueryTerm);
                if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                {
                    var maxPerTime = ds.Tables[0].Rows[0][0].ToString();
                    if (!string.IsNullOrEmpty(maxPerTime))
                    {
                        searchMaxDate = Convert.ToDateTime(maxPerTime).ToString("yyyy-MM-dd");
                    }
                }
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Stop();
                    Loger.Debug(string.Format("获取最大发送时间耗时：{0}SQL语句：{1}", _watchForEveryUpdate.Elapsed.TotalSeconds, selQueryTerm), "");
                }
                return searchMaxDate;
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Reset();
                }
            }
        }

        /// <summary>
        /// 从DB数据库获取最近一次同步数据的时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLastSynDataDate(object dac)
        {
            // Follows the same steps and empty-string outcomes as GetMaxCountDate, but limits
            // CompanyID through a subquery on WB_UserInfo.remark. That subquery is built from
            // true.ToString(), which is "True".
            string searchMaxDate = string.Empty;
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Start();
                }
                string selQueryTerm = "SELECT MAX(sendTime) FROM WB_UserComment WHERE  CompanyID IN (SELECT userID  FROM WB_UserInfo WHERE remark = '" + true.ToString();
                DataSet ds = (DataSet)((DataAccessSqlite)dac).Query(selQueryTerm);
                if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                {
                    var maxPerTime = ds.Tables[0].Rows[0][0].ToString();
                    if (!string.IsNullOrEmpty(maxPerTime))
                    {
                        searchMaxDate = Convert.ToDateTime(maxPerTime).ToString("yyyy-MM-dd");
                    }
                }
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Stop();
                    Loger.Debug(string.Format("获取当前同步数据最大发送时间耗时：{0}SQL语句：{1}", _watchForEveryUpdate.Elapsed.TotalSeconds, selQueryTerm), "");
                }
                return searchMaxDate;
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Reset();
                }
            }
        }

        /// <summary>
        /// 从DB数据库获取日期范围
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetDateInterval(object dac)
        {
            // searchMaxDate starts at the current time and only moves down, so it ends as the
            // earliest watchDate read. searchMinDate starts at DateTime.MinValue and only moves
            // up, so it ends as the latest endDate read. With no rows, the result is today's date,
            // a comma, and DateTime.MinValue in yyyy-MM-dd form.
            var searchMaxDate = DateTime.Now;
            var searchMinDate = DateTime.MinValue;
            string dateInter = string.Empty;
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Start();
                }
                // Only the five most recent watchDate rows take part in the range.
                string selQueryTerm = "SELECT  watchDate FROM WB_DateTimeWatchDog  ORDER BY watchDate DESC LIMIT 5";
                DataSet ds = (DataSet)((DataAccessSqlite)dac).Query(selQueryTerm);
                if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // A DBNull or unparseable value makes Convert.ToDateTime throw, and the
                        // whole call then returns an empty string instead of a partial range.
                        var curDate = Convert.ToDateTime(dr["watchDate"]);
                        if (curDate < searchMaxDate)
                        {
                            searchMaxDate = curDate;
                        }
                        var endDate = Convert.ToDateTime(dr["endDate"]);
                        if (endDate > searchMinDate)
                        {
                            searchMinDate = endDate;
                        }
                    }
                }
                // The output is the two dates joined by a comma, earliest watchDate first.
                dateInter = searchMaxDate.ToString("yyyy-MM-dd") + "," + searchMinDate.ToString("yyyy-MM-dd");
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Stop();
                    Loger.Debug(string.Format("获取车辆信息、详细信息中三个日期时间范围耗时：{0}SQL语句：{1}", _watchForEveryUpdate.Elapsed.TotalSeconds, selQueryTerm), "");
                }
                return dateInter;
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    _watchForEveryUpdate.Reset();
                }
            }
        }


    }
}
