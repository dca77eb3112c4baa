/*
 * Rebuilds the per-day statistics rows in a local SQLite store and records the sync position of
 * each table and account. DealStatisticsData reads the saved dates and the fan-type list, then
 * calls DealDailyDataFunc, which clears rows from the last counted day onward and refills them
 * through UpdateFensiTypeStatisticsData and then UpdateEventStatisticsData. Both of those write
 * placeholder rows per account and day, and both keep the single 'defaultKey' row of
 * t_oba_statisticsmaxvalue. GetDateInterval supplies the day list for both. DicSyncTicks is the
 * shared state: GetCheckSynData serialises it to JSON, and UpdateTicksTable writes it back as
 * insert or update statements.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using Net.HtmlUI;
using System.Diagnostics;
using System.Web;
using System.Security.Cryptography;

using ZenteTo.Common;

namespace ZenteTo
{
    /// <summary>
    ///数据同步
    /// </summary>
    partial class SynData
    {
        /// <summary>
        /// 初始化 最大时间戳
        /// </summary>
        private void InitMaxTicks(DataAccessSqlite dac)
        {
            //账户表
            _dicSyncAccountDataBeginTics.Clear();
            //留痕微博表
            _dicSyncMsgDataBeginTics.Clear();
            //客户名称表
            _dicSyncCustomerDataBeginTics.Clear();

            // Only emptied here; entries are read later under keys built from table name and
            // account id, so it must be filled again before GetCheckSynData or UpdateTicksTable
            // runs.
            DicSyncTicks.Clear();

            // Each entry of PublicData.ConfigWeibo is handled in parallel; several entries may
            // share one StationID, so the Contains checks below ask GetTicks once per station and
            // table.
            Parallel.ForEach(PublicData.ConfigWeibo, config =>
            {
                string stationID = config["StationID"].ToString();

                //初始化 帐号
                if (!_dicSyncAccountDataBeginTics.Keys.Contains(stationID))
                {
                    // The account, message and customer tables are each looked up with the same
                    // LrID and station, and the result is stored under the station id.
                    var ticsArray = GetTicks(PublicData.AbtAccountTableName, PublicData.LrID, stationID, dac);
                    _dicSyncAccountDataBeginTics.Add(stationID, ticsArray);
                }

                //初始化 留痕微博
                if (!_dicSyncMsgDataBeginTics.Keys.Contains(stationID))
                {
                    var ticsArray = GetTicks(PublicData.AbtMsgTableName, PublicData.LrID, stationID, dac);
                    _dicSyncMsgDataBeginTics.Add(stationID, ticsArray);
                }

                //初始化 客户
                if (!_dicSyncCustomerDataBeginTics.Keys.Contains(stationID))
                {
                    var ticsArray = GetTicks(PublicData.AbtCustomerTableName, PublicData.LrID, stationID, dac);
                    _dicSyncCustomerDataBeginTics.Add(stationID, ticsArray);
                }
            });
        }

        /// <summary>
        /// 获取需要同步检查的数据
        /// </summary>
        /// <returns></returns>
        private string GetCheckSynData(string stationID)
        {
            // Result shape: {LrID, StationID, Account:[{WeiboId, TbSynTics:[{TbName, Max, Min},
            // ...]}, ...]}, one Account item per matching configuration entry.
            JObject jObjCheckData = new JObject();

            //未激活、激活失败的则其他数据都为空
            var lstConfig = PublicData.ConfigWeibo.Where(m => m["StationID"].ToString() == stationID);
            // A station with no configuration entry yields null rather than an empty JSON object.
            if (lstConfig == null || lstConfig.Count() == 0)
            {
                return null;
            }

            var accountValues = new List<JObject>();
            var ticArrayValues = new List<JObject>();
            jObjCheckData.Add(new JProperty("LrID", PublicData.LrID));
            jObjCheckData.Add(new JProperty("StationID", stationID));
            foreach (var config in lstConfig)
            {
                // A configuration entry without a WeiboId property makes this line throw, and
                // nothing in this method catches it.
                string weiboId = config["WeiboId"].ToString();
                var jArray = new JObject();
                jArray.Add(new JProperty("WeiboId", weiboId));
                // The list is reused across accounts; ToArray below copies its current items into
                // the JSON before the next Clear.
                ticArrayValues.Clear();
                foreach (var tableName in PublicData.DBTableNames)
                {
                    var tempTic = new JObject();
                    tempTic.Add(new JProperty("TbName", tableName));
                    // The DicSyncTicks key is the table name joined directly to the account id; a
                    // missing key throws KeyNotFoundException.
                    tempTic.Add(new JProperty("Max", DicSyncTicks[tableName + weiboId]["Max"]));
                    tempTic.Add(new JProperty("Min", DicSyncTicks[tableName + weiboId]["Min"]));
                    ticArrayValues.Add(tempTic);
                }
                jArray.Add(new JProperty("TbSynTics", ticArrayValues.ToArray()));
                accountValues.Add(jArray);
            }
            jObjCheckData.Add(new JProperty("Account", accountValues.ToArray()));

            string synData = string.Empty;
            if (lstConfig != null)
            {
                synData = jObjCheckData.ToString();
            }

            return synData;
        }

        /// <summary>
        /// 重置时间戳设置表中的值，为后续同步数据准备。
        /// </summary>
        /// <param name="dac"></param>
        /// <param name="key">标记key</param>
        private void ResetTicksTableValue(DataAccessSqlite dac, string key)
        {
            // bool.ToString gives "False", so the flag stored for this key is the text False.
            string sql = string.Format(PublicData.SqlUpdatePublicParaTableValue, key, false.ToString());//重始为 Flase
            dac.ExecuteSql(sql);
        }

        /// <summary>
        /// 计算统计数据
        /// </summary>
        /// <param name="dac"></param>
        private void DealStatisticsData(DataAccessSqlite dac)
        {
            // Any exception in the whole chain is caught and dropped, so a failed recalculation
            // leaves the tables as far as they got and reports no progress.
            try
            {
                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Start();
                }

                // The three dates are read up front and passed down; DealDailyDataFunc decides
                // from them which days get rebuilt.
                string maxDate = GetMaxDateValue(dac);//从t_oba_statisticsmaxvalue表获取本地maxDate

                string dateinterval = GetDateintervalValue(dac);
                string lastSynDataDate = GetLastDateValue(dac);

                // Each entry must have the form "code|name"; UpdateFensiTypeStatisticsData splits
                // it on '|' and reads both parts.
                var fensiTypeList = CommonClass.GetFensiTypeList();

                //处理当日的统计数据
                DealDailyDataFunc(dac, fensiTypeList, maxDate, dateinterval, lastSynDataDate);

                //向主服务窗体 汇报同步进度
                CalcProcess(@"初始化当日统计数据成功", 1, 1);

                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Stop();
                    Loger.Debug(@"完成统计数据计算，总计用时：" + ((Stopwatch)_watch).Elapsed.TotalSeconds + @"s", "");
                }
            }
            catch
            {
            }
            finally
            {
                // The stopwatch is reset even after an exception, so the next timing starts from
                // zero.
                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Reset();
                }
            }
        }

        /// <summary>
        /// 处理当日的统计数据 
        /// </summary> 
        private void DealDailyDataFunc(DataAccessSqlite dac, List<string> fensiTypeLst, string maxCountDate, string dateinterval, string lastSynDataDate)
        {
            var dates = dateinterval.Split('|');

            // Saved dates take priority over the interval. Example: maxCountDate empty,
            // lastSynDataDate empty, dateinterval "A|B" gives begin A and end B. An empty
            // dateinterval splits into one empty string, so beginDate stays empty and both update
            // methods return at once.
            string beginDate = string.IsNullOrEmpty(maxCountDate) ? ((dates == null || dates.Length == 0) ? string.Empty : dates[0]) : maxCountDate;
            string endDate = string.IsNullOrEmpty(lastSynDataDate) ? ((dates == null || dates.Length <= 1) ? string.Empty : dates[1]) : lastSynDataDate;

            // Rows are deleted only when a last counted day exists, so the days about to be
            // inserted again start empty in both statistics tables.
            if (!string.IsNullOrEmpty(maxCountDate))
            {
                try
                {
                    // This timing covers only the two DELETE statements and is reset in finally.
                    if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                    {
                        ((Stopwatch)_watchForEveryUpdate).Start();
                    }

                    string sql = string.Format(@"DELETE FROM Abt_OBA_CustomerPraiseTrendStatistics WHERE WBCreatedDate >= '{0}' ", maxCountDate);
                    dac.ExecuteSql(sql);

                    string sql2 = string.Format(@"
                        DELETE FROM Abt_OBA_FensiTypeStatistics   
                        WHERE WBDayTime >= '{0}' ", maxCountDate);
                    dac.ExecuteSql(sql2);

                    if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                    {
                        ((Stopwatch)_watchForEveryUpdate).Stop();
                        Loger.Debug(string.Format(@"sql用时：{0}s，执行sql：{1} ，{2} ", ((Stopwatch)_watchForEveryUpdate).Elapsed.TotalSeconds, sql, sql2), "");
                    }
                }
                catch
                {
                }
                finally
                {
                    if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                    {
                        ((Stopwatch)_watchForEveryUpdate).Reset();
                    }
                }
            }

            //更新 Abt_OBA_FensiTypeStatistics 数据
            UpdateFensiTypeStatisticsData(beginDate, endDate, fensiTypeLst, dac);
            //更新 Abt_OBA_EventStatistics 数据
            UpdateEventStatisticsData(beginDate, endDate, dac);
        }

        /// <summary>
        /// 更新 Abt_OBA_FensiTypeStatistics 数据
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="fensiTypeLst"></param>
        /// <param name="dac"></param>
        private void UpdateFensiTypeStatisticsData(string beginDate, string endDate, List<string> fensiTypeLst, DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Start();
                }

                // Nothing is written without both dates and at least one fan type. The stopwatch
                // has already started, and finally still resets it.
                if (string.IsNullOrEmpty(beginDate)
                    || string.IsNullOrEmpty(endDate)
                    || fensiTypeLst == null
                    || fensiTypeLst.Count == 0)
                {
                    return;
                }

                //待执行的SQL，统一处理
                StringBuilder sbSql = new StringBuilder();
                StringBuilder sbUpdateSql = new StringBuilder();

                // DateTime.Parse throws on text it cannot read; the empty catch then ends the
                // method with nothing written.
                List<string> lst = GetDateInterval(DateTime.Parse(beginDate), DateTime.Parse(endDate));
                foreach (var config in PublicData.ConfigWeibo)
                {
                    string weiboId = config["WeiboId"].ToString();
                    // Accounts with an empty id get no rows.
                    if (string.IsNullOrEmpty(weiboId))
                    {
                        continue;
                    }
                    // The id is escaped once here because it goes into every SELECT below.
                    weiboId = EscapeSqlLiteral(weiboId);

                    StringBuilder value = new StringBuilder();
                    foreach (var dtStr in lst)
                    {
                        foreach (var fensiType in fensiTypeLst)
                        {
                            // Index 1 throws IndexOutOfRangeException for an entry without '|',
                            // which the catch swallows and so stops all remaining accounts.
                            string ft = EscapeSqlLiteral(fensiType.Split('|')[0]);
                            string ftName = EscapeSqlLiteral(fensiType.Split('|')[1]);
                            // Each block is one seven-column row: account id, type code, type
                            // name, day, the constant 1, the raw type entry, and today's date.
                            // Example: 2 days and 3 types give 6 blocks per account.
                            string v = string.Format(@"
                            SELECT '{0}', '{1}', '{2}', '{3}', {4}, {5}, '{6}'  
                            UNION ALL
                            ", weiboId, ft, ftName, dtStr, 1, fensiType, DateTime.Now.ToString("yyyy-MM-dd"));
                            value.Append(v);
                        }
                    }

                    // union all 有数据，且最后的是“union all”             
                    if (!string.IsNullOrEmpty(value.ToString()))
                    {
                        List<string> succesAccount = new List<string>();
                        // Each account's whole block text is sent as a one-item list to
                        // ExecuteSqlTran, so accounts are written one call at a time.
                        succesAccount.Add(value.ToString());
                        dac.ExecuteSqlTran(succesAccount);
                    }

                }

                //更新 t_oba_statisticsmaxvalue 的时间戳
                string todayDate = DateTime.Now.ToString("yyyy-MM-dd");
                // Built here but run below only after the 'defaultKey' row is known to exist. It
                // sets DateValue to the begin day and both MaxCountDate and SynDataDate to today.
                sbUpdateSql.AppendFormat(@"
                    UPDATE t_oba_statisticsmaxvalue SET DateValue='{0}' ,MaxCountDate='{1}',SynDataDate='{2}' WHERE Id = 'defaultKey'", DateTime.Parse(beginDate).ToString("yyyy-MM-dd"), todayDate, todayDate);

                string sql = string.Empty;
                if (fensiTypeLst != null && fensiTypeLst.Count > 0)
                {
                    // Inserts the 'defaultKey' row only when it is absent, so the UPDATE
                    // statements that follow always have a row to change.
                    sql = @"
                    INSERT INTO t_oba_statisticsmaxvalue (Id) 
                    SELECT 'defaultKey'
                    WHERE NOT EXISTS (SELECT 1 FROM  t_oba_statisticsmaxvalue WHERE Id = 'defaultKey')
                ";
                    dac.ExecuteSql(sql);
                    dac.ExecuteSql(sbUpdateSql.ToString());

                    // Writes DateValue again as the begin day alone; UpdateEventStatisticsData
                    // later overwrites it with its pipe-joined form.
                    sbSql.Append(string.Format(@"
                    UPDATE t_oba_statisticsmaxvalue 
                    SET DateValue = '{0}' 
                    WHERE Id = 'defaultKey' ", DateTime.Parse(beginDate).ToString("yyyy-MM-dd")));
                    dac.ExecuteSql(sbSql.ToString());
                }

                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Stop();
                    Loger.Debug(string.Format(@"sql用时：{0}s，执行SQL：{1} ，{2} ，{3} ", ((Stopwatch)_watchForEveryUpdate).Elapsed.TotalSeconds, sql, sbUpdateSql.ToString(), sbSql.ToString()), "");
                }
            }
            catch
            {
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Reset();
                }
            }
        }

        /// <summary>
        /// Fills one placeholder row per account and day for the '-1' type, recounts those rows
        /// from Abt_CustomerMsg, and records the begin, counted and synced dates. It runs after
        /// UpdateFensiTypeStatisticsData, so its DateValue is the one that stays.
        /// </summary>
        private void UpdateEventStatisticsData(string beginDate, string endDate, DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Start();
                }

                // Only the dates are checked here; fan types do not matter to this table.
                if (string.IsNullOrEmpty(beginDate) || string.IsNullOrEmpty(endDate))
                {
                    return;
                }

                StringBuilder sbSql = new StringBuilder();

                List<string> lst = GetDateInterval(DateTime.Parse(beginDate), DateTime.Parse(endDate));
                foreach (var config in PublicData.ConfigWeibo)
                {
                    StringBuilder value = new StringBuilder();

                    string weiboId = config["WeiboId"].ToString();
                    if (string.IsNullOrEmpty(weiboId))
                    {
                        continue;
                    }
                    weiboId = EscapeSqlLiteral(weiboId);

                    foreach (var dtStr in lst)
                    {
                        // Columns: account id, '-1', '负&敏', day, 0, '-1', today's date. Format
                        // index {2} is used twice, for the type code and the type entry.
                        string v = string.Format(@"
                        SELECT '{0}', '{2}', '负&敏', '{1}', 0, '{2}', '{3}'  
                        UNION ALL
                        ", weiboId, dtStr, "-1", DateTime.Now.ToString("yyyy-MM-dd"));

                        value.Append(v);
                    }

                    // union all 有数据，且最后的是“union all”             
                    if (!string.IsNullOrEmpty(value.ToString()))
                    {
                        List<string> succesAccount = new List<string>();
                        succesAccount.Add(value.ToString());
                        dac.ExecuteSqlTran(succesAccount);
                    }
                }

                //更新 t_oba_statisticsmaxvalue 的时间戳
                string insertSql = @"
                    INSERT INTO t_oba_statisticsmaxvalue (Id) 
                    SELECT 'defaultKey'
                    WHERE NOT EXISTS (SELECT 1 FROM  t_oba_statisticsmaxvalue WHERE Id = 'defaultKey')
                ";
                // Same insert-if-absent step as in UpdateFensiTypeStatisticsData, so this method
                // also works when the other one returned early.
                dac.ExecuteSql(insertSql);

                string todayDate = DateTime.Now.ToString("yyyy-MM-dd");
                // DateValue becomes "begin|today|today", using the same '|' separator
                // DealDailyDataFunc splits the date interval on.
                string sql = string.Format(@"UPDATE t_oba_statisticsmaxvalue SET MaxCountDate = '{1}', SynDataDate = '{2}', DateValue = '{0}|{1}|{2}' WHERE Id = 'defaultKey'", beginDate, todayDate, todayDate);
                dac.ExecuteSql(sql);

                // Runs after the rows are inserted, so the subqueries fill in counts for the
                // placeholder rows just written.
                sbSql.Append(GetUpdateStatisticsDataSql(beginDate));
                dac.ExecuteSql(sbSql.ToString());

                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Stop();
                    Loger.Debug(string.Format(@"sql用时：{0}s，执行SQL：{1} ，{2} ，{3} ", ((Stopwatch)_watchForEveryUpdate).Elapsed.TotalSeconds, insertSql, sql, sbSql.ToString()), "");
                }
            }
            catch
            {
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch)
                {
                    ((Stopwatch)_watchForEveryUpdate).Reset();
                }
            }
        }

        /// <summary>
        /// 获取时间区间（以天为单位）的所有日期，左右都为闭区间
        /// </summary>
        /// <param name="begin">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns>格式：yyyy-MM-dd</returns>
        private List<string> GetDateInterval(DateTime begin, DateTime end)
        {
            List<string> lst = new List<string>();
            // TimeSpan.Days truncates toward zero; an end earlier than begin by a day or more
            // gives an empty list.
            TimeSpan ts = end - begin;
            if (ts.Days < 0)
            {
                return lst;
            }

            //两种情况：开始、结束日期是同一天；开始、结束日期是不同一天
            DateTime dt = begin.Date;
            // Both values are compared at midnight, so any two times on the same calendar day give
            // one entry.
            if (dt.Equals(end.Date))
            {
                lst.Add(begin.Date.ToString("yyyy-MM-dd"));
                return lst;
            }

            //开始、结束日期是不同一天
            for (int i = 0; i <= ts.Days; i++)
            {
                dt = begin.AddDays(i).Date;
                string dtStr = dt.ToString("yyyy-MM-dd");
                lst.Add(dtStr);
            }

            // Adds the end day when the loop missed it. Example: begin day 1 at 23:00, end day 2
            // at 01:00 gives ts.Days 0, so the loop adds day 1 only and this adds day 2.
            if (!lst.Contains(end.Date.ToString("yyyy-MM-dd")))
            {
                lst.Add(end.Date.ToString("yyyy-MM-dd"));
            }

            return lst;
        }

        /// <summary>
        /// Builds one UPDATE that recomputes the three counters of every '-1' row on or after the
        /// given day.
        /// </summary>
        private string GetUpdateStatisticsDataSql(string date)
        {
            StringBuilder sbUpdateSql = new StringBuilder();
            // SQLite's date() turns Created into yyyy-MM-dd, the same format as WBDayTime. WBCount
            // counts the account's non-deleted messages that day, WBPositive those with IsValid 1,
            // WBVotive those with IsValid 0, and IFNULL stores 0 when no count is returned.
            sbUpdateSql.Append(string.Format(@"
                UPDATE Abt_OBA_FensiTypeStatistics 
                SET WBCount = IFNULL(
                    (SELECT COUNT(d.CId) FROM Abt_CustomerMsg d 
                    WHERE d.CreatedWeiBoID = Abt_OBA_FensiTypeStatistics.WeiboId 
                    AND d.IsDelete = 0 
                    AND date(d.Created) = Abt_OBA_FensiTypeStatistics.WBDayTime), 0),
                WBPositive = IFNULL(
                    (SELECT COUNT(d.AID) FROM Abt_CustomerMsg d 
                    WHERE d.IsValid = 1 AND d.IsDelete = 0 
                    AND d.CreatedWeiBoID = Abt_OBA_FensiTypeStatistics.WeiboId 
                    AND date(d.Created) = Abt_OBA_FensiTypeStatistics.WBDayTime), 0),
                WBVotive = IFNULL(
                    (SELECT COUNT(d.AID) FROM Abt_CustomerMsg d 
                    WHERE d.IsValid = 0 AND d.IsDelete = 0 
                    AND d.CreatedWeiBoID = Abt_OBA_FensiTypeStatistics.WeiboId 
                    AND date(d.Created) = Abt_OBA_FensiTypeStatistics.WBDayTime), 0)
                WHERE WBDayTime >= '{0}' 
                AND WBFensiType = '-1'; ", date));
            return sbUpdateSql.ToString();
        }

        /// <summary>
        /// Writes the Max value of each DicSyncTicks entry into the ticks table: one insert when no
        /// record exists for that key, otherwise an update. All statements run as one batch.
        /// </summary>
        private void UpdateTicksTable(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Start();
                }

                StringBuilder sb = new StringBuilder();

                // Insert statements are built by joining strings; the update text is a format
                // template filled per entry.
                string insertSql = "insert into " + PublicData.TSynTicksDataTableName + " (TbName,WBID,Ticks) VALUES ";
                string updateSql = @"update " + PublicData.TSynTicksDataTableName + " set Ticks = '{0}' where WBID = '{1}' and TbName = '{2}';";

                Parallel.ForEach(DicSyncTicks, (kv, loopState) =>
                {
                    JObject jObj = kv.Value;
                    var key = kv.Key;
                    // The account id is taken as the second piece of the key split on '_'; a key
                    // without '_' throws IndexOutOfRangeException.
                    var tabArr = key.Split('_');

                    string weiboId = EscapeSqlLiteral(tabArr[1]);
                    string tbName = EscapeSqlLiteral(jObj["TbName"].ToString());
                    string maxTicks = EscapeSqlLiteral(jObj["Max"].ToString());
                    // One query per entry decides between insert and update, using the whole key
                    // rather than the table and account parts.
                    bool hasTicksRecord = HasTicksRecord(dac, key);
                    //插入或更新      
                    if (!hasTicksRecord)
                    {
                        sb.Append(insertSql + @" ('" + tbName + @"', '" + weiboId + @"', '" + maxTicks + @"');");
                    }
                    else
                    {
                        sb.Append(string.Format(updateSql, maxTicks, weiboId, tbName));
                    }
                });

                // Every statement goes to the database in a single ExecuteSql call; an empty
                // dictionary sends an empty string.
                dac.ExecuteSql(sb.ToString());

                //向主服务窗体 汇报同步进度
                CalcProcess(@"已更新各表统计进度", .5, 1);

                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Stop();
                    Loger.Debug(@"完成表统计进度，总计用时：" + ((Stopwatch)_watch).Elapsed.TotalSeconds + @"s", "");
                }
            }
            catch
            {
            }
            finally
            {
                ((Stopwatch)_watch).Reset();
            }
        }

        /// <summary>
        /// 数据表、门店是否存在记录的时间戳
        /// </summary>
        /// <param name="dac"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool HasTicksRecord(DataAccessSqlite dac, string key)
        {
            // The key is escaped before it goes into the configured query template.
            string sql = string.Format(PublicData.SqlTSynTicksDataTableValue, EscapeSqlLiteral(key));
            DataSet ds = (DataSet)dac.ExecuteSqlDataSet(sql);

            // True only when the first result table holds at least one row; a null DataSet or no
            // tables counts as no record.
            bool hasTicksRecord = (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) ? false : true;
            return hasTicksRecord;
        }

        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote, e.g. a'b becomes a''b, so the value can sit inside '...'
            // in SQL; null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 重新开始计时
        /// </summary>
        private void StartWatch()
        {
            // Does nothing when timing is disabled; otherwise Reset then Start makes the elapsed
            // time begin at zero.
            if (!PublicData.IsOpenStopWatch)
            {
                return;
            }

            ((Stopwatch)_watch).Reset();
            ((Stopwatch)_watch).Start();
        }
    }
}
