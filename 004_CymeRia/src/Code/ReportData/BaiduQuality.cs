/*
 * Reads rows from the BaiduQuality table in the local SQLite history database and drives a
 * month-by-month sync over a date range. The two query methods build the same filter: an inclusive
 * vtime range plus an AND clause for each non-empty criterion. The paged method adds LIMIT/OFFSET,
 * runs a second COUNT query over the same filter and hand-builds a JSON string. The full-data
 * method returns the raw DataTable. StartSyncBaiduQualityDayData splits a range into calendar
 * months and calls SyncBaiduQualityDayData once per month, checking the BackgroundWorker for
 * cancellation between months.
 */
using System;
using System.Data;
using Net.HtmlUI;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Newtonsoft.Json;


namespace CymeRia.Code.ReportData
{
	public partial class BaiduQuality
	{
        #region 百度强服比

        /// <summary>
        /// Takes the monitor on the shared o_SourceVisitors object, blocking until no other thread
        /// holds it; every call must be matched by LockFlagExit on the same thread.
        /// </summary>
        private static void LockFlagEnter()
        {
            Monitor.Enter(o_SourceVisitors);
        }

        /// <summary>
        /// Releases the monitor taken by LockFlagEnter; Monitor.Exit throws
        /// SynchronizationLockException if the calling thread does not hold it.
        /// </summary>
        private static void LockFlagExit()
        {
            Monitor.Exit(o_SourceVisitors);
        }

        /// <summary>
        /// 获取百度强服比（分页）
        /// </summary>
        /// <param name="dtStart">开始日期</param>
        /// <param name="dtEnd">结束日期</param>
        /// <param name="strCid">分公司ID</param>
        /// <param name="strSid">营业部ID</param>
        /// <param name="strBaiduAccount">百度账号</param>
        /// <param name="nPageSize">每页记录数</param>
        /// <param name="nPageIndex">当前页码</param>
        /// <param name="strBaiduID">百度账户ID</param>
        /// <param name="strArea">区域_城市_营业部</param>
        /// <param name="strOperator">客服</param>
        /// <param name="strOperators">回答客服</param>
        /// <param name="worker"></param>
        /// <returns></returns>
        public string GetBaiduQualityDetailJSONPager(DateTime dtStart, DateTime dtEnd, string strCid,
            string strSid, string strBaiduAccount, int nPageSize, int nPageIndex, string strBaiduID,
            string strArea, string strOperator, string strOperators, BackgroundWorker worker)
        {
            // An empty filter string means "do not filter on this column"; a null string throws
            // NullReferenceException on .Length, so callers must pass empty strings.
            StringBuilder strContentSql = new StringBuilder();
            #region 账号
            // Both ends of the range are inclusive and are compared against parameters typed
            // DbType.Date.
            strContentSql.Append(" SELECT * FROM BaiduQuality WHERE vtime>=@StartDate AND vtime<=@EndTime ");
            if (strSid.Length > 0)
            {
                strContentSql.Append(" AND SWT_SID=@Sid ");
            }
            if (strCid.Length > 0)
            {
                strContentSql.Append(" AND SWT_CID=@Cid ");
            }
            if (strBaiduAccount.Length > 0)
            {
                strContentSql.Append(" AND Baidu_AccountID=@AccountID ");
            }
            if (strBaiduID.Length > 0)
            {
                strContentSql.Append(" AND Baidu_SSID=@BaiduID");
            }
            if (strArea.Length > 0)
            {
                // The @Area value is wrapped in % on both sides, so this is a substring match: an
                // area text X matches any ipfrom containing X. Any % or _ inside the input also
                // act as LIKE wildcards.
                strContentSql.Append(" AND ipfrom LIKE @Area ");
            }
            if (strOperator.Length > 0)
            {
                strContentSql.Append(" AND Operator=@Operator");
            }
            if (strOperators.Length > 0)
            {
                strContentSql.Append(" AND Operators LIKE @Operators ");
            }
            // The fixed ordering keeps the row order the same between requests, so consecutive
            // pages do not overlap or skip rows.
            strContentSql.Append(" ORDER BY vtime ASC , id Desc");
            #endregion
            #region 分页，由于要统计，Total不能DESC

            // Two SQL texts come from one filter: the COUNT wrapper, which is never paged, and the
            // content query, which may get LIMIT/OFFSET appended below.
            StringBuilder strTotalSql = new StringBuilder();
            StringBuilder strContent = new StringBuilder();
            //总数sql
            strTotalSql.Append(" SELECT COUNT(1) AS TOTAL FROM (" + strContentSql.ToString() + ") TT ");
            //内容sql
            strContent.Append(strContentSql.ToString());
            #endregion
            #region 参数

            // Every filter parameter is created and assigned whether or not its clause was
            // appended. This set omits @Start and @Size because the COUNT query has no LIMIT.
            SQLiteParameter[] parssTotal = new SQLiteParameter[] { 
                new SQLiteParameter("@Sid", DbType.String),
                new SQLiteParameter("@Cid", DbType.String),
                new SQLiteParameter("@AccountID", DbType.String),
                new SQLiteParameter("@StartDate", DbType.Date),
                new SQLiteParameter("@EndTime", DbType.Date),
                new SQLiteParameter("@BaiduID", DbType.String),
                new SQLiteParameter("@Area", DbType.String),
                new SQLiteParameter("@Operator", DbType.String),
                new SQLiteParameter("@Operators", DbType.String)};

            parssTotal[0].Value = strSid;
            parssTotal[1].Value = strCid;
            parssTotal[2].Value = strBaiduAccount;
            parssTotal[3].Value = dtStart;
            parssTotal[4].Value = dtEnd;
            parssTotal[5].Value = strBaiduID;
            parssTotal[6].Value = "%" + strArea + "%";
            parssTotal[7].Value = strOperator;
            parssTotal[8].Value = "%" + strOperators + "%";

            #region 设置参数


            // nStart stays 0 when paging is off; it is also used later to number the output rows
            // across pages.
            int nStart = 0;
            int nSize = 0;

            // Page 0 is treated as page 1. A negative page index or a page size of zero or less
            // skips LIMIT, so the whole filtered result is returned. Example: page 3 with size 20
            // gives OFFSET 40 LIMIT 20, and those rows are numbered 41 to 60.
            if (nPageIndex == 0) nPageIndex = 1;
            //如果当前页大于0，每页记录数大于0
            if (nPageIndex > 0 && nPageSize > 0)
            {
                //内容sql
                strContent.Append(" limit @Size OFFSET @Start ");
                //开始记录数 每页记录数*（当前页码-1）
                nStart = (nPageIndex - 1) * nPageSize;
                //每页记录数
                nSize = nPageSize;
            }
            #endregion
            // The content query's own parameter set includes @Start and @Size in addition to the
            // filter values.
            SQLiteParameter[] parssContent = new SQLiteParameter[] { 
                new SQLiteParameter("@Sid", DbType.String),
                new SQLiteParameter("@Cid", DbType.String),
                new SQLiteParameter("@AccountID", DbType.String),
                new SQLiteParameter("@StartDate", DbType.Date),
                new SQLiteParameter("@EndTime", DbType.Date),
                new SQLiteParameter("@Start", DbType.Int32),
                new SQLiteParameter("@Size", DbType.Int32),
                new SQLiteParameter("@BaiduID", DbType.String),
                new SQLiteParameter("@Area", DbType.String),
                new SQLiteParameter("@Operator", DbType.String),
                new SQLiteParameter("@Operators", DbType.String)};

            parssContent[0].Value = strSid;
            parssContent[1].Value = strCid;
            parssContent[2].Value = strBaiduAccount;
            parssContent[3].Value = dtStart;
            parssContent[4].Value = dtEnd;
            parssContent[5].Value = nStart;
            parssContent[6].Value = nSize;
            parssContent[7].Value = strBaiduID;
            parssContent[8].Value = "%" + strArea + "%";
            parssContent[9].Value = strOperator;
            parssContent[10].Value = "%" + strOperators + "%";
            #endregion

            DataSet dsList = new DataSet();
            DataSet dsTotal = new DataSet();
            try
            {
                // The connection string comes from PublicClass's history file and password; the
                // using block closes the connection even if a query throws.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand comm = new SQLiteCommand(conn))
                    {
                        //SQLitePRAGMA命令是一个特殊的命令 用于控制运行环境或查询返回运行时间临时的环境变量 PRAGMA 语句不能用事物回滚操作
                        comm.CommandText = "PRAGMA cache_size=8000;";
                        comm.ExecuteScalar();
                        // The content query runs first, then the COUNT query reuses this same
                        // command object.
                        comm.CommandText = strContent.ToString();
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parssContent)
                        {
                            comm.Parameters.Add(parameter);
                        }
                        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(comm))
                        {
                            adapter.Fill(dsList, "ds");
                            // Clearing the parameters empties the command for the COUNT query,
                            // which is bound from its own parameter array.
                            comm.Parameters.Clear();
                        }

                        #region 总数Sql
                        comm.CommandText = strTotalSql.ToString();
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parssTotal)
                        {
                            comm.Parameters.Add(parameter);
                        }
                        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(comm))
                        {
                            adapter.Fill(dsTotal, "ds");
                            comm.Parameters.Clear();
                        }
                        #endregion
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("BaiduQuality------GetBaiduQualityDetailJSONPager:" + ex.ToString());
                // Any failure in opening the database or in either query returns this fallback.
                // Unlike the success result, it has no pageindex key.
                return "{\"total\":\"0\",\"data\":[]}";
            }
            int nTotal = 0;
            // If the count cannot be parsed, nTotal stays 0. DataColumnCollection name lookup
            // falls back to a case-insensitive match, so "Total" finds the TOTAL alias.
            if (dsTotal != null && dsTotal.Tables[0].Rows.Count > 0)
                int.TryParse(dsTotal.Tables[0].Rows[0]["Total"].ToString(), out nTotal);

            StringBuilder sbJson = new StringBuilder();
            // Each row becomes one JSON object with every value written as a quoted string. The
            // "id" is the row's 1-based position in the whole filtered result, not the table's id
            // column.
            for (int i = 0; i < dsList.Tables[0].Rows.Count; i++)
            {
                DateTime dVisitTimeBegin = DateTime.MinValue;
                // A NULL vtime comes back as DBNull, not null, so this check passes. DBNull's
                // string is empty, TryParse then fails, and dVisitTimeBegin keeps MinValue, which
                // is written as an empty vtime.
                if (dsList.Tables[0].Rows[i]["vtime"] != null)
                {
                    DateTime.TryParse(dsList.Tables[0].Rows[i]["vtime"].ToString(), out dVisitTimeBegin);
                }

                sbJson.Append("{\"id\":\"" + (nStart + i + 1).ToString() + "\",\"Baidu_SSID\":\""
                    + dsList.Tables[0].Rows[i]["Baidu_SSID"].ToString() + "\",\"Baidu_AccountID\":\""
                    + dsList.Tables[0].Rows[i]["Baidu_AccountID"].ToString() + "\",\"SWT_CID\":\""
                    + dsList.Tables[0].Rows[i]["SWT_CID"].ToString() + "\",\"SWT_SID\":\""
                    + dsList.Tables[0].Rows[i]["SWT_SID"].ToString() + "\",\"service_score\":\""
                    + dsList.Tables[0].Rows[i]["service_score"].ToString() + "\",\"quality_score\":\""
                    + dsList.Tables[0].Rows[i]["quality_score"].ToString() + "\",\"aver_time_score\":\""
                    + dsList.Tables[0].Rows[i]["aver_time_score"].ToString() + "\",\"first_time_score\":\""
                    + dsList.Tables[0].Rows[i]["first_time_score"].ToString() + "\",\"max_time_score\":\""
                    + dsList.Tables[0].Rows[i]["max_time_score"].ToString() + "\",\"lose_num_score\":\""
                    + dsList.Tables[0].Rows[i]["lose_num_score"].ToString() + "\",\"service_bad_score\":\""
                    + dsList.Tables[0].Rows[i]["service_bad_score"].ToString() + "\",\"service_negative_score\":\""
                    + dsList.Tables[0].Rows[i]["service_negative_score"].ToString() + "\",\"service_satisfied_score\":\""
                    + dsList.Tables[0].Rows[i]["service_satisfied_score"].ToString() + "\",\"reply_duplicate_score\":\""
                    + dsList.Tables[0].Rows[i]["reply_duplicate_score"].ToString() + "\",\"reply_more_contact_score\":\""
                    + dsList.Tables[0].Rows[i]["reply_more_contact_score"].ToString() + "\",\"reply_invalid_score\":\""
                    + dsList.Tables[0].Rows[i]["reply_invalid_score"].ToString() + "\",\"reply_satisfied_score\":\""
                    + dsList.Tables[0].Rows[i]["reply_satisfied_score"].ToString() + "\",\"ipfrom\":\""
                    + dsList.Tables[0].Rows[i]["ipfrom"].ToString() + "\",\"Operator\":\""
                    + dsList.Tables[0].Rows[i]["Operator"].ToString() + "\",\"Operators\":\""
                    + dsList.Tables[0].Rows[i]["Operators"].ToString() + "\",\"vtime\":\""
                    + (dVisitTimeBegin == DateTime.MinValue ? "" : dVisitTimeBegin.ToString("yyyy-MM-dd"))
                    + "\"},");
            }
            // Drops the trailing comma left by the last object; with no rows nothing is removed
            // and data stays [].
            if (sbJson.Length > 0)
            {
                sbJson.Remove(sbJson.Length - 1, 1);
            }

            // total is the count of all matching rows, independent of the page. pageindex echoes
            // the normalized value, so a request for page 0 reports 1.
            return "{\"total\":\"" + nTotal.ToString() + "\",\"pageindex\":\"" + nPageIndex.ToString() + "\", \"data\":[" + sbJson.ToString() + "]}";
        }

        /// <summary>
        /// 获取百度强服比（全部数据）
        /// </summary>
        /// <param name="dtStart">开始日期</param>
        /// <param name="dtEnd">结束日期</param>
        /// <param name="strCid">分公司ID</param>
        /// <param name="strSid">营业部ID</param>
        /// <param name="strBaiduAccount">百度账号</param>
        /// <param name="strBaiduID">百度账户ID</param>
        /// <param name="strArea">区域_城市_营业部</param>
        /// <param name="strOperator">客服</param>
        /// <param name="strOperators">回答客服</param>
        /// <returns></returns>
        public DataTable GetBaiduQualityDetailData(DateTime dtStart, DateTime dtEnd,
            string strCid, string strSid, string strBaiduAccount, string strBaiduID, string strArea, string strOperator, string strOperators)
        {
            // Uses the same filter and ordering as the paged method but returns every matching
            // row. A null result means either a query failure or zero matching rows, so callers
            // cannot tell the two apart.
            StringBuilder strContentSql = new StringBuilder();
            #region 账号
            strContentSql.Append(" SELECT * FROM BaiduQuality WHERE vtime>=@StartDate AND vtime<=@EndTime ");
            if (strSid.Length > 0)
            {
                strContentSql.Append(" AND SWT_SID=@Sid ");
            }
            if (strCid.Length > 0)
            {
                strContentSql.Append(" AND SWT_CID=@Cid ");
            }
            if (strBaiduAccount.Length > 0)
            {
                strContentSql.Append(" AND Baidu_AccountID=@AccountID ");
            }
            if (strBaiduID.Length > 0)
            {
                strContentSql.Append(" AND Baidu_SSID=@BaiduID");
            }
            if (strArea.Length > 0)
            {
                strContentSql.Append(" AND ipfrom LIKE @Area ");
            }
            if (strOperator.Length > 0)
            {
                strContentSql.Append(" AND Operator=@Operator");
            }
            if (strOperators.Length > 0)
            {
                strContentSql.Append(" AND Operators LIKE @Operators ");
            }
            strContentSql.Append(" ORDER BY vtime ASC , id Desc");
            #endregion
            #region 分页，由于要统计，Total不能DESC

            StringBuilder strContent = new StringBuilder();
            //内容sql
            strContent.Append(strContentSql.ToString());
            #endregion
            #region 参数
            // Only the nine filter parameters are needed because this query has no LIMIT/OFFSET.
            SQLiteParameter[] parssContent = new SQLiteParameter[] { 
                new SQLiteParameter("@Sid", DbType.String),
                new SQLiteParameter("@Cid", DbType.String),
                new SQLiteParameter("@AccountID", DbType.String),
                new SQLiteParameter("@StartDate", DbType.Date),
                new SQLiteParameter("@EndTime", DbType.Date),
                new SQLiteParameter("@BaiduID", DbType.String),
                new SQLiteParameter("@Area", DbType.String),
                new SQLiteParameter("@Operator", DbType.String),
                new SQLiteParameter("@Operators", DbType.String)};

            parssContent[0].Value = strSid;
            parssContent[1].Value = strCid;
            parssContent[2].Value = strBaiduAccount;
            parssContent[3].Value = dtStart;
            parssContent[4].Value = dtEnd;
            parssContent[5].Value = strBaiduID;
            parssContent[6].Value = "%" + strArea + "%";
            parssContent[7].Value = strOperator;
            parssContent[8].Value = "%" + strOperators + "%";
            #endregion
            DataSet dsList = new DataSet();
            DataSet dsTotal = new DataSet();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand comm = new SQLiteCommand(conn))
                    {
                        //SQLitePRAGMA命令是一个特殊的命令 用于控制运行环境或查询返回运行时间临时的环境变量 PRAGMA 语句不能用事物回滚操作
                        comm.CommandText = "PRAGMA cache_size=8000;";
                        comm.ExecuteScalar();
                        comm.CommandText = strContent.ToString();
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parssContent)
                        {
                            comm.Parameters.Add(parameter);
                        }
                        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(comm))
                        {
                            adapter.Fill(dsList, "ds");
                            comm.Parameters.Clear();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("BaiduQuality------GetBaiduQualityDetailJSON:" + ex.ToString());
                // Errors are logged through MyDeBug and reported to the caller only as null.
                return null;
            }

            // An empty result is turned into null as well, so callers only receive a table that
            // has at least one row.
            if (dsList == null || dsList.Tables.Count <= 0 || dsList.Tables[0].Rows.Count <= 0)
                return null;

            return dsList.Tables[0];
        }
        #region 百度强服比按天同步
        /// <summary>
        /// 开始同步百度强服比数据 按天同步
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        public void StartSyncBaiduQualityDayData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            #region 获取时间段内的所有月份
            // Returns the first day of each calendar month touched by the range, in ascending
            // order. A range from mid-January to early March of one year yields entries for
            // January, February and March.
            Func<DateTime, DateTime, List<DateTime>> GetTimeSpanMonth = (dtOne, dtTwo) =>
            {
                List<DateTime> arrDate = new List<DateTime>();
                int num = 0;
                // Formatting as "yyyy-MM" and parsing back drops the day and time, giving the
                // first of the month at midnight; that parse depends on the current culture
                // accepting the format.
                DateTime time = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime time2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                // Reversed arguments are swapped, so the start and end may be given in either
                // order.
                if (time > time2)
                {
                    DateTime time3 = time;
                    time = time2;
                    time2 = time3;
                }
                // Inclusive loop, so a range that falls within a single month still yields one
                // entry.
                while (time2 >= time)
                {
                    num++;
                    if (!arrDate.Contains(time))
                    {
                        arrDate.Add(time);
                    }
                    time = time.AddMonths(1);
                }
                return arrDate;
            };
            #endregion
            //获取时间段内的所有月份列表
            List<DateTime> arrDateList = GetTimeSpanMonth(dtStart, dtEnd);
            foreach (DateTime time in arrDateList)
            {
                // Cancellation is only checked between months. A month already in progress runs to
                // completion, and months synced before the cancel are kept.
                if (worker.CancellationPending)
                {
                    return;
                }
                // Each call gets the first day of one month, months are processed one at a time in
                // ascending order, and the same worker is passed on.
                this.SyncBaiduQualityDayData(time , worker);
            }
        }
        #endregion
        #endregion
    }
}
