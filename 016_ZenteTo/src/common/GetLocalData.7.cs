/*
 * Reads search fields from a request object and builds a filtered, ordered query over
 * T_Local_WeiboList, then returns one page of matching posts in a DataSet for export. Filter
 * conditions go into sbWhere and the ordering clause into sbWhere1. Both are spliced into a
 * row_number() query, which DataAccessSqlite.GetPager runs together with the serialized time
 * bounds. When pageSize is zero or less, no query runs and the DataSet holds an empty table.
 * EscapeSqlLiteral doubles single quotes in values placed inside quoted literals.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo.Common
{
    internal partial class GetLocalData
    {
        #region 作品列表导出

        /// <summary>
        /// 微博作品列表(导出时用)
        /// </summary>
        /// <param name="reqObj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DataSet GetHistoryDataWeiboListForExport(object reqObj)
        {
            DataSet ds = new DataSet();
            // Every fragment appended here begins with " and ", so it can follow the fixed
            // "WeiboId != ''" condition in any combination.
            StringBuilder sbWhere = new StringBuilder();
            // Holds the ordering clause; the branches below always leave an "order by" in it.
            StringBuilder sbWhere1 = new StringBuilder();

            string strSearchValue = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "searchValue"));
            string loginName = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "loginName"));
            string accountId = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "accountId"));
            string sceneId = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "sceneId"));
            string sceneName = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "sceneName"));
            JToken jsearchContent = (JToken)DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "searchContent");
            JToken jsearchSubContent = (JToken)DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "searchSubContent");
            int pageSize = (int)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToInt(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "pageSize"));
            string fansnickname = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "fansnickname"));
            string keyword = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "keyword"));
            string starttime = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "starttime"));
            string endtime = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "endtime"));
            string sortname = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "sortname"));
            string sortorder = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "sortorder"));
            JToken jweiboType = (JToken)DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "weiboType");
            string operTypeName = (string)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToString(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "operType"));
            // The login filter applies only when IsAdminPermission is "0"; for any other value,
            // rows from every login are included.
            if (!string.IsNullOrWhiteSpace(loginName) && PublicData.IsAdminPermission == "0")
            {
                sbWhere.AppendFormat(" and LoginName='{0}'", EscapeSqlLiteral(loginName));
            }
            if (!string.IsNullOrWhiteSpace(accountId))
            {
                sbWhere.AppendFormat(" and AccountId='{0}'", EscapeSqlLiteral(accountId));
            }
            // searchContent and searchSubContent act only as switches, since only their element
            // count is checked; the text matched is always strSearchValue, and both filters can
            // apply at once.
            if (jsearchContent != null && jsearchContent.Count<JToken>() > 0)
            {
                sbWhere.AppendFormat(" and WeiboContent like '%{0}%'", EscapeSqlLiteral(strSearchValue));
            }
            if (jsearchSubContent != null && jsearchSubContent.Count<JToken>() > 0)
            {
                // The same value is tried against three columns joined by OR, wrapped in
                // parentheses so the group combines with the other AND conditions.
                sbWhere.AppendFormat(" and (WeiboContent like '%{0}%' or RelAuthorName like '%{0}%' or RelContent like '%{0}%')", EscapeSqlLiteral(strSearchValue));
            }
            if (!string.IsNullOrWhiteSpace(fansnickname))
            {
                sbWhere.AppendFormat(" and AuthorName='{0}'", EscapeSqlLiteral(fansnickname));
            }
            if (!string.IsNullOrWhiteSpace(sceneId))
            {
                sbWhere.AppendFormat(" and SortClassId='{0}'", EscapeSqlLiteral(sceneId));
            }
            if (!string.IsNullOrWhiteSpace(sceneName))
            {
                sbWhere.AppendFormat(" and SortClassName like '%{0}%'", EscapeSqlLiteral(sceneName));
            }
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                sbWhere.AppendFormat(" and WeiboContent like '%{0}%'", EscapeSqlLiteral(keyword));
            }
            if (!string.IsNullOrWhiteSpace(starttime))
            {
                // Convert.ToDateTime throws on text it cannot parse; a parsed value is rewritten
                // in the fixed "yyyy-MM-dd HH:mm:ss" layout before being compared with PubTime.
                DateTime starttime1 = Convert.ToDateTime(starttime);
                sbWhere.AppendFormat(" and PubTime>='{0}'", starttime1.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(endtime))
            {
                DateTime endtime1 = Convert.ToDateTime(endtime);
                sbWhere.AppendFormat(" and PubTime<='{0}'", endtime1.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // pageIndex is passed unchanged to GetPager along with pageSize.
            int pageIndex = (int)DALDELIO.WeiBo.Framework.JObjectHelper.ConvertToInt(DALDELIO.WeiBo.Framework.JObjectHelper.GetMember(reqObj, "pageIndex"));
            if (!string.IsNullOrWhiteSpace(sortname))
            {
                // A "_1" suffix marks descending order, so "PubTime_1" becomes "order by PubTime
                // desc"; other sortname text is inserted as given.
                sortname = sortname.Replace("_1", " desc");
                sbWhere1.AppendFormat(" order by {0}", sortname);
            }
            if (!string.IsNullOrWhiteSpace(sortorder))
            {
                if (string.IsNullOrWhiteSpace(sortname))
                {
                    sbWhere1.Append(" order by PubTime");
                }

                // Only a trimmed, case-insensitive "asc" gives ascending order; any other
                // sortorder value gives "desc".
                sbWhere1.AppendFormat(" {0}", sortorder.Trim().Equals("asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc");
            }
            else
            {
                if (string.IsNullOrWhiteSpace(sortname))
                {
                    // With neither sortname nor sortorder given, results default to newest first.
                    sbWhere1.Append(" order by PubTime desc");
                }
            }

            if (jweiboType != null && jweiboType.Count<JToken>() > 0)
            {
                int i = 0;
                foreach (JToken jToken in jweiboType)
                {
                    i++;
                    // Each entry's "ticket" string is inserted directly as a condition, and the
                    // entries are joined with OR in one group, e.g. three entries give " and (t1
                    // or t2 or t3)".
                    sbWhere.AppendFormat("{0}{1}", i == 1 ? " and (" : " or ", (string)JObjectHelper.ConvertToString(JObjectHelper.GetMember(jToken, "ticket")));
                }
                sbWhere.Append(")");
            }

            // sbWhere1 appears twice, as the OVER clause that numbers the rows and as the outer
            // query's ordering, so rownumber follows the requested sort order.
            string sql = "select row_number() OVER(" + sbWhere1.ToString() + ") as rownumber,LoginName, AccountName, WeiboId, WeiboContent, AuthorName, PubTime, Bimg, Mimg, Simg,RelMid"
                + ",RelWeiboId,RelAuthorName,RelContent,RelBimg,RelMimg,RelSimg,RelWeiboTime,IsDeleted from (select *  from T_Local_WeiboList where WeiboId != '' " + sbWhere.ToString() + ") A1 WHERE WeiboId != ''" + sbWhere1.ToString();
            DataTable dt = new DataTable();
            // The query runs only for a positive pageSize; otherwise dt stays the empty table
            // created above.
            if (pageSize > 0)
            {
                // 查询数据库时,客户端传空是没有办法替换的，导致查询失败，所以将空替换为null.
                string beginTime = null;
                if (!string.IsNullOrWhiteSpace(starttime))
                {
                    beginTime = Convert.ToDateTime(starttime).ToString("yyyy-MM-dd HH:mm:ss");
                }

                // 查询数据库时,客户端传空是没有办法替换的，导致查询失败，所以将空替换为null.
                string endTime = null;
                if (!string.IsNullOrWhiteSpace(endtime))
                {
                    endTime = Convert.ToDateTime(endtime).ToString("yyyy-MM-dd HH:mm:ss");
                }

                DataAccessSqlite DAL = new DataAccessSqlite();

                // The full SQL, the operType value as "sort" and the time bounds (null when not
                // given) are bundled into one serialized string for GetPager.
                string paramStr = DALDELIO.WeiBo.Framework.JObjectHelper.Serialize(new
                {
                    fitlerCondition = sql,
                    sort = operTypeName,
                    beginTime = beginTime,
                    endTime = endTime
                });
                int totalCount = 0;
                // GetPager's total count is stored in a local variable and not used further.
                dt = DAL.GetPager(paramStr, sql, pageSize, pageIndex, out totalCount);
            }

            // This guard makes sure the DataSet always carries exactly one table, even if GetPager
            // returns null.
            if (dt == null)
            {
                dt = new DataTable();
            }

            // Copy gives a table that no DataSet owns, so Add does not throw even if dt already
            // belongs to another DataSet.
            ds.Tables.Add(dt.Copy());
            return ds;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each quote keeps a value inside its SQL string literal, e.g. it's becomes
            // it''s. A null value stays null, and AppendFormat then writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion 作品列表导出
    }
}
