/*
 * Builds a JSON chart payload that ranks operators by the evaluation item with the highest total
 * over a date range. Rows read from the SQLite cache file are parsed into per-item counts. Those
 * counts are summed in three places: overall per item, per operator, and per row with its
 * timestamp. The item with the largest overall total sets the ranking. The top ten operators by
 * that item become the series names, and each calendar day in the range gets one data object
 * holding each listed operator's value. Null is returned when no item was counted.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {

        #region 操作员评分
        /// <summary>
        /// 各操作员的单日评价项统计
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public String GetOperatorEvaluateJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            var selTop = new StringBuilder();
            selTop.Append("SELECT A.INSPECTORNO,A.INSPECTORNAME,A.EVALUATIONCRITERIA,A.ROWCREATETIME WHERE A.ROWCREATETIME BETWEEN :StartDate and  :EndDate  ORDER BY A.ROWCREATETIME ASC");

            var sql = selTop.ToString();

            // Named parameters carry the range bounds, so the dates are never formatted into the
            // SQL text.
            var parm = new SQLiteParameter[] {
                    new SQLiteParameter(":StartDate", DbType.Date),
                    new SQLiteParameter(":EndDate",DbType.Date)
                    };
            parm[0].Value = dtStart;
            parm[1].Value = dtEnd;

            // dicOrder totals each evaluation item across all operators and picks the ranking
            // item. dic holds each operator's running totals, keyed by INSPECTORNO. lisDay keeps
            // one entry per row that has a usable timestamp.
            var dicOrder = new Dictionary<String, Int32>();
            var dic = new Dictionary<String, OperatorEvaliate>();
            var lisDay = new List<OperatorEvaliateDay>();

            try
            {
                var connectStr = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                using (var cns = new SQLiteConnection(connectStr))
                {
                    cns.Open();
                    using (var cmd = new SQLiteCommand(cns))
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        foreach (var p in parm)
                        {
                            cmd.Parameters.Add(p);
                        }
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var strName = reader["INSPECTORNO"].ToString();
                                // Rows without an operator number are skipped entirely and count
                                // toward no total.
                                if (string.IsNullOrEmpty(strName) || strName.Trim().Length == 0) continue;
                                var strValue = reader["EVALUATIONCRITERIA"].ToString();
                                //求出项目评价综合列表
                                var evaluationInspector = GetEvaluationValue(strValue);
                                // Adds this row's item counts into the overall per-item totals,
                                // creating a key the first time an item is seen.
                                foreach (var p in evaluationInspector)
                                {
                                    var hasKey = dicOrder.ContainsKey(p.Key);
                                    if (hasKey)
                                    {
                                        dicOrder[p.Key] = dicOrder[p.Key] + p.Value;
                                        continue;
                                    }
                                    dicOrder.Add(p.Key, p.Value);
                                }

                                var sDate = reader["ROWCREATETIME"].ToString();
                                var dtCheckDateTime = DateTime.MinValue;
                                // An empty or unparsable timestamp leaves dtCheckDateTime at
                                // DateTime.MinValue, because TryParse writes the default on
                                // failure. Such rows still count toward the totals but are left
                                // out of the daily list below.
                                if (sDate.Length > 0) DateTime.TryParse(sDate, out dtCheckDateTime);

                                // 对各操作员的评分
                                if (dic.ContainsKey(strName))
                                {
                                    if (evaluationInspector.Count > 0)
                                    {
                                        foreach (var p in evaluationInspector)
                                        {
                                            // hasKey is true when the item is absent: new items
                                            // are added, and existing ones are summed.
                                            var hasKey = !dic[strName].evaluation.ContainsKey(p.Key);
                                            if (hasKey)
                                            {
                                                dic[strName].evaluation.Add(p.Key, p.Value);
                                                continue;
                                            }
                                            dic[strName].evaluation[p.Key] = dic[strName].evaluation[p.Key] + p.Value;
                                        }
                                    }
                                }
                                else
                                {
                                    // A new operator starts from this row's item counts.
                                    var o = new OperatorEvaliate
                                    {
                                        dt = strName,
                                        evaluation = evaluationInspector
                                    };
                                    dic.Add(strName, o);
                                }

                                // 各操作员的单日评分
                                if (dtCheckDateTime != DateTime.MinValue)
                                {
                                    // Each timed row becomes its own entry, so several rows for
                                    // the same operator and moment produce several entries.
                                    var d = new OperatorEvaliateDay
                                    {
                                        dtCheckDateTime = dtCheckDateTime,
                                        dt = strName,
                                        evaluation = evaluationInspector,
                                    };
                                    lisDay.Add(d);
                                };
                            }
                            reader.Close();
                        }
                    }
                    cns.Close();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and whatever was accumulated before the failure is still
                // used below.
                MyDeBug.debug("GetOperatorEvaluateJSON运行错误，信息=" + e.ToString());
            }

            // isExistData is true when nothing was counted, and then null is returned instead of
            // JSON.
            var isExistData = dicOrder.Count == 0;
            if (isExistData)
            {
                return null;
            }

            // The item with the largest overall total becomes the ranking key. Among equal totals,
            // the one added first wins, because OrderByDescending is stable.
            var maxOrderKey = dicOrder.OrderByDescending(p => p.Value).First();
            var strOrderKey = maxOrderKey.Key;

            // Every operator gets a zero for each item it never had, so the lookup by strOrderKey
            // below cannot miss.
            foreach (var k in dic)
            {
                foreach (var p in dicOrder)
                {
                    var hasKey = k.Value.evaluation.ContainsKey(p.Key);
                    if (hasKey)
                    {
                        continue;
                    }
                    k.Value.evaluation.Add(p.Key, 0);
                }
            }

            // Daily entries only need the ranking key, which defaults to zero.
            foreach (var k in lisDay)
            {
                if (k.evaluation.ContainsKey(strOrderKey))
                {
                    continue;
                }
                k.evaluation.Add(strOrderKey, 0);
            }

            // Operators are ordered by their total for the ranking key, highest first; for
            // example, totals 5, 8 and 2 give the order 8, 5, 2.
            var listOrder = dic.Values.ToList().OrderByDescending(p => p.evaluation[strOrderKey]).ToList();
            // Operator numbers are wrapped in quotes as they are, without escaping, to form the
            // names array.
            var strNames = string.Join(",", listOrder.Select(p => "\"" + p.dt + "\""));

            // Returns each calendar day from the earlier bound to the later one, both inclusive.
            var lisDateRange = new Func<DateTime, DateTime, List<DateTime>>((dtOne, dtTwo) =>
            {
                var liDate = new List<DateTime>();
                var dataCol = 0;
                // Formatting to yyyy-MM-dd and converting back drops the time of day, so a range
                // from 15:00 on one day to 09:00 two days later still yields three days.
                var start = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                var end = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed bounds are swapped, so the argument order does not matter.
                if (start > end)
                {
                    var dtSmp = start;
                    start = end;
                    end = dtSmp;
                }
                while (end >= start)
                {
                    dataCol += 1;
                    if (!liDate.Contains(start))
                    {
                        liDate.Add(start);
                    }
                    start = start.AddDays(1);
                }

                return liDate;
            });
            var lisDate = lisDateRange(dtStart, dtEnd);

            var sb = new StringBuilder();

            // Only the first ten ranked operators appear as columns; with fewer operators there
            // are fewer columns.
            var intLength = listOrder.Count() < 10 ? listOrder.Count() : 10;

            foreach (var p in lisDate)
            {
                sb.Append("{\"date\":\"" + p.ToString("yyyy-MM-dd") + "\",");

                var sbRow = new StringBuilder();
                for (var i = 0; i < intLength; i++)
                {
                    var value = 0;
                    // A day's value is the ranking-key count of the first daily entry for this
                    // operator whose timestamp equals that date at midnight. If there is no such
                    // entry, the value stays 0.
                    if (lisDay.Any(tc => tc.dtCheckDateTime == p && tc.dt == listOrder[i].dt))
                    {
                        value = lisDay.Find(tc => tc.dtCheckDateTime == p && tc.dt == listOrder[i].dt).evaluation[strOrderKey];
                    }
                    sbRow.Append("\"" + listOrder[i].dt + "\":" + value.ToString() + ",");
                }
                if (sbRow.Length > 0)
                {
                    // Drops the trailing comma after the last operator column.
                    sbRow.Remove(sbRow.Length - 1, 1);
                }
                sb.Append(sbRow.ToString());
                sb.Append("},");
            }

            var hasDate = sb.Length > 0;
            if (hasDate)
            {
                // Drops the trailing comma after the last day object.
                sb.Remove(sb.Length - 1, 1);
            }

            // The result has the shape
            // {"names":[...],"data":[{"date":...,operator:value,...},...]}.
            return "{\"names\":[" + strNames + "],\"data\":[" + sb.ToString() + "]}";
        }
        #endregion
    }

}
