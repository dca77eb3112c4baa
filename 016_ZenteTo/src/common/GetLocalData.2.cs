/*
 * Builds and runs a paged SQLite query over rows from a table named in the request plus its
 * "_history" companion, and returns them in a JSON envelope. GetHistoryDataWeiboList reads filter
 * fields from a JObject and appends each active filter twice: once with the "a." alias for the
 * main table and once unqualified for the history table. The two halves are joined with UNION ALL.
 * Values placed inside quoted literals pass through EscapeSqlValue, and the table name is spliced
 * in as an identifier only after IsTableNamePart accepts it. The query and a count query without
 * ordering go to DataAccessSqlite.GetPager, and its DataTable is wrapped through OutRet.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenteTo.Common
{
    partial class GetLocalData
    {

        /// <summary>
		/// 拉取指定用户的微博列表
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHistoryDataWeiboList(object reqObj)
        {
            // dataJson is only filled on the success path; returnJsonString receives one of two
            // envelopes near the end.
            string returnJsonString, dataJson = string.Empty;
            // condition targets the main table under alias a, and historyCondition holds the same
            // filters unqualified, because the alias belongs only to the first SELECT.
            StringBuilder condition = new StringBuilder(), historyCondition = new StringBuilder();
            int pageIndex, pageSize;

            // The cast assumes reqObj is a JObject; any other type throws InvalidCastException
            // here.
            JObject request = (JObject)reqObj;

            // Fields read with ToString() must be present: the JObject indexer yields null for a
            // missing key, and the call then throws. Fields read through Convert.ToString become
            // an empty string instead.
            var keyword = request["keyword"].ToString().Trim(); //关键字
            var beginTime = request["beginTime"].ToString().Trim(); //创建时间-开始
            var endTime = request["endTime"].ToString().Trim(); //创建时间-结束
            var publishBeginTime = request["publishBeginTime"].ToString().Trim(); //发布时间-开始
            var publishEndTime = request["publishEndTime"].ToString().Trim(); //发布时间-结束
            var tableName = request["tableName"].ToString();
            // The table name is concatenated as an identifier, where quote doubling does not
            // apply, so only letters, digits and underscores may pass. Any other value returns the
            // failure envelope before any SQL is built.
            if (!IsTableNamePart(tableName))
            {
                return OutRet.JsonResult("0", null, "获取历史微博失败");
            }
            // The history table name is this same value followed by "_history" in the SQL below.
            var dataSource = PublicData.WeiboHeadImageURL + tableName;

            pageIndex = Convert.ToInt32(request["pageIndex"]);
            pageSize = Convert.ToInt32(request["pageSize"]);

            var firstSortType = request["firstSortType"].ToString();
            var secondSortType = request["secondSortType"].ToString();
            var sortField = request["sortField"].ToString();
            var userId = request["userId"].ToString();
            // typeList is counted below without a null check, so the request must carry it.
            // mediaList is checked and may be absent.
            JToken typeList = request["typeList"];
            var nickName = Convert.ToString(request["nickName"]); //用户昵称
            var title = Convert.ToString(request["title"]); //标题
            var platform = Convert.ToString(request["platform"]); //平台
            var author = Convert.ToString(request["author"]); //作者
            var publishState = request["publishState"].ToString(); //发布状态
            JToken mediaList = request["mediaList"];
            var status = request["status"].ToString(); //状态

            // An explicit userId wins, then GetDefaultUserId. If both are empty, no user filter is
            // added.
            if (!string.IsNullOrEmpty(userId))
            {
                condition.Append(" and a.user_id='" + EscapeSqlValue(userId) + "'");
                historyCondition.Append(" and user_id='" + EscapeSqlValue(userId) + "'");
            }
            else
            {
                var defaultUserId = GetDefaultUserId();
                if (!string.IsNullOrEmpty(defaultUserId))
                {
                    condition.Append(" and a.user_id='" + EscapeSqlValue(defaultUserId) + "'");
                    historyCondition.Append(" and user_id='" + EscapeSqlValue(defaultUserId) + "'");
                }
            }

            if (!string.IsNullOrEmpty(platform))
            {
                StringBuilder platformCondition = new StringBuilder(), historyPlatformCondition = new StringBuilder();
                int platformIndex = 0;
                // Each platform entry becomes a like pattern joined by "or" and wrapped in
                // parentheses, so the "or" stays inside the surrounding "and" chain. For example,
                // ["a","b"] gives " and (a.platform like '%a%' or a.platform like '%b%')".
                foreach (JToken item in request["platform"])
                {
                    // The leading % is added before escaping and the trailing one by the format
                    // string. Only single quotes are doubled, so % and _ inside an entry still act
                    // as wildcards.
                    platformCondition.AppendFormat("{1}a.platform like '{0}%'", EscapeSqlValue("%" + item.ToString()), platformIndex == 0 ? "" : " or ");
                    historyPlatformCondition.AppendFormat("{1}platform like '{0}%'", EscapeSqlValue("%" + item.ToString()), platformIndex == 0 ? "" : " or ");
                    platformIndex++;
                }
                condition.AppendFormat(" and ({1})", platform, platformCondition.ToString());
                historyCondition.AppendFormat(" and ({1})", platform, historyPlatformCondition.ToString());
            }

            if (mediaList != null && mediaList.Count() > 0)
            {
                StringBuilder mediaCondition = new StringBuilder(), historyMediaCondition = new StringBuilder();
                int mediaIndex = 0;
                // Media entries match exactly and are joined with "or". The whole block is skipped
                // when the list is missing or empty.
                foreach (JToken item in mediaList)
                {
                    mediaCondition.AppendFormat("{1}a.media='{0}'", EscapeSqlValue("" + item.ToString()), mediaIndex == 0 ? "" : " or ");
                    historyMediaCondition.AppendFormat("{1}media='{0}'", EscapeSqlValue("" + item.ToString()), mediaIndex == 0 ? "" : " or ");
                    mediaIndex++;
                }
                condition.AppendFormat(" and ({0})", mediaCondition);
                historyCondition.AppendFormat(" and ({0})", historyMediaCondition);
            }

            if (typeList.Count() > 0)
            {
                StringBuilder typeCondition = new StringBuilder(), historyTypeCondition = new StringBuilder();
                int typeIndex = 0;
                // Type entries follow the same exact-match "or" pattern as media.
                foreach (JToken item in typeList)
                {
                    typeCondition.AppendFormat("{1}a.type='{0}'", EscapeSqlValue("" + item.ToString()), typeIndex == 0 ? "" : " or ");
                    historyTypeCondition.AppendFormat("{1}type='{0}'", EscapeSqlValue("" + item.ToString()), typeIndex == 0 ? "" : " or ");
                    typeIndex++;
                }
                condition.AppendFormat(" and ({0})", typeCondition);
                historyCondition.AppendFormat(" and ({0})", historyTypeCondition);
            }

            if (!string.IsNullOrEmpty(status))
            {
                // Status "1" keeps status=1, and any other non-empty value, such as "0" or "3",
                // selects status<>1. The raw value is appended only in the branch where it is
                // known to be "1".
                if (status == "1")
                {
                    condition.Append(" and a.status=" + status);
                    historyCondition.Append(" and status=" + status);
                }
                else
                {
                    condition.Append(string.Format(" and a.status<>1"));
                    historyCondition.Append(string.Format(" and status<>1"));
                }
            }

            if (!string.IsNullOrEmpty(publishState))
            {
                // publishState "2" keeps publish_state=2, and any other non-empty value selects
                // publish_state<>2.
                if (publishState == "2")
                {
                    condition.Append(" and a.publish_state=" + publishState);
                    historyCondition.Append(" and publish_state=" + publishState);
                }
                else
                {
                    condition.Append(string.Format(" and a.publish_state<>2"));
                    historyCondition.Append(string.Format(" and publish_state<>2"));
                }
            }

            if (!string.IsNullOrEmpty(author))
            {
                condition.AppendFormat(" and a.author like '%{0}%'", EscapeSqlValue(author));
                historyCondition.AppendFormat(" and author like '%{0}%'", EscapeSqlValue(author));
            }

            if (!string.IsNullOrEmpty(nickName))
            {
                condition.AppendFormat(" and a.nick_name like '%{0}%'", EscapeSqlValue(nickName));
                historyCondition.AppendFormat(" and nick_name like '%{0}%'", EscapeSqlValue(nickName));
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                // The content filter goes into condition only, so history rows are not narrowed by
                // keyword.
                condition.AppendFormat(" and a.content like '%{0}%'", EscapeSqlValue(keyword));
            }

            if (!string.IsNullOrEmpty(title))
            {
                condition.AppendFormat(" and a.title like '%{0}%'", EscapeSqlValue(title));
                historyCondition.AppendFormat(" and title like '%{0}%'", EscapeSqlValue(title));
            }

            if (!string.IsNullOrEmpty(beginTime))
            {
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // unparsable text. The result is written as fixed-width 14-digit yyyyMMddHHmmss
                // text, and such strings compare in the same order as the times they encode.
                DateTime begin = Convert.ToDateTime(beginTime);
                condition.AppendFormat(" and a.create_time>='{0}'", begin.ToString("yyyyMMddHHmmss"));
                historyCondition.AppendFormat(" and create_time>='{0}'", begin.ToString("yyyyMMddHHmmss"));
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                DateTime end = Convert.ToDateTime(endTime);
                condition.AppendFormat(" and a.create_time<='{0}'", end.ToString("yyyyMMddHHmmss"));
                historyCondition.AppendFormat(" and create_time<='{0}'", end.ToString("yyyyMMddHHmmss"));
            }

            if (!string.IsNullOrEmpty(publishBeginTime))
            {
                DateTime publishBegin = Convert.ToDateTime(publishBeginTime);
                condition.AppendFormat(" and a.publish_time>='{0}'", publishBegin.ToString("yyyyMMddHHmmss"));
                historyCondition.AppendFormat(" and publish_time>='{0}'", publishBegin.ToString("yyyyMMddHHmmss"));
            }

            if (!string.IsNullOrEmpty(publishEndTime))
            {
                DateTime publishEnd = Convert.ToDateTime(publishEndTime);
                condition.AppendFormat(" and a.publish_time<='{0}'", publishEnd.ToString("yyyyMMddHHmmss"));
                historyCondition.AppendFormat(" and publish_time<='{0}'", publishEnd.ToString("yyyyMMddHHmmss"));
            }

            //非管理员只查看自己的数据
            if (string.Equals(PublicData.IsAdminPermission, "0") && PublicData.NoPerviewViewHistory)
            {
                // This limit applies only when both settings hold: IsAdminPermission equals "0"
                // and NoPerviewViewHistory is true.
                condition.AppendFormat(" and a.login_name='{0}'", EscapeSqlValue(PublicData.LoginName));
                historyCondition.AppendFormat(" and login_name='{0}'", EscapeSqlValue(PublicData.LoginName));
            }

            // A blank sort type gives descending order and any non-blank value gives ascending;
            // for example, firstSortType "x" yields " asc". publishTime uses the first type and
            // createTime the second. Any other sortField leaves orderBy empty.
            string firstOrder = string.IsNullOrWhiteSpace(firstSortType) ? " desc" : " asc";
            string secondOrder = string.IsNullOrWhiteSpace(secondSortType) ? " desc" : " asc";
            string orderBy = string.Empty;
            if (!string.IsNullOrEmpty(sortField))
            {
                if (sortField == "publishTime")
                {
                    // The column is unqualified because an ORDER BY after UNION ALL applies to the
                    // whole compound result and cannot use alias a.
                    orderBy = " order by publish_time" + firstOrder;
                }
                else if (sortField == "createTime")
                {
                    orderBy = " order by create_time" + secondOrder;
                }
            }

            // The is_deleted=0 filter is added to the main-table condition only, after all request
            // filters.
            condition.AppendFormat(" and a.is_deleted=0");

            // Placeholders: {0} is the column list, {1} the table, {2} the main filters, {4} the
            // history filters and {3} a trailing ORDER BY. Both SELECTs use *, and UNION ALL needs
            // the same column count on each side, so both tables must have matching column counts.
            string sql = string.Format("select {0} from {1} a where 1=1{2} union all select {0} from {1}_history where 1=1{4}{3}", "*", dataSource, condition.ToString(), orderBy, historyCondition.ToString());
            // The count query is the same text without ordering.
            string countSql = string.Format("select {0} from {1} a where 1=1{2} union all select {0} from {1}_history where 1=1{4}{3}", "*", dataSource, condition.ToString(), string.Empty, historyCondition.ToString());

            int dataNum = 0;
            DataAccessSqlite dataAccessSqlite = new DataAccessSqlite();
            // GetPager receives both queries and the page values and returns the total row count
            // through dataNum. A null table produces the failure envelope.
            DataTable dataTable = dataAccessSqlite.GetPager(sql, countSql, pageIndex, pageSize, out dataNum);
            if (dataTable == null)
            {
                returnJsonString = OutRet.JsonResult("0", null, "获取历史微博失败");
            }
            else
            {
                // The DataTable is serialized to JSON text, which JsonResultData wraps with status
                // "1", the total count and the paging values.
                dataJson = JsonConvert.SerializeObject(dataTable, new JsonSerializerSettings());
                returnJsonString = OutRet.JsonResultData("1", dataJson, string.Empty, dataNum, pageIndex, pageSize);
            }
            return returnJsonString;
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps the value inside its '...' literal; for example, O'Neil
            // becomes O''Neil. Null comes back as null, which concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsTableNamePart(string value)
        {
            // Null is rejected, while an empty string has no characters to check and returns true.
            // char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones.
            if (value == null)
            {
                return false;
            }
            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
