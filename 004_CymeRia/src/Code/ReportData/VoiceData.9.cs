/*
 * Builds a per-day, per-domain connection-count report for a date range from a SQLite statistics
 * table and returns it as a JavaScript-style object literal string. The query sums each counter
 * per stored date and domain, and every row feeds two collections: a list of per-day records and a
 * dictionary of running per-domain totals keyed by domain name. The totals rank domains by
 * connection count, and at most the top ten become the report's series, while the per-day list
 * supplies each day's value. Days come from an inline helper that lists every calendar date
 * between the bounds, so days with no rows still appear with zeros.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 语音应用报表模块
    /// </summary>
    public partial class VoiceData
    {
        #region 数据模型接口

        /// <summary>
        /// Runs once before the class is first used, so the static lists and the lock object exist
        /// before any member reads them.
        /// </summary>
        static VoiceData()
        {
            o_SourceVisitors = new object();
            m_listVoiceDayTime = new List<VoiceDayTime>();
            m_listVoiceSourceDay = new List<VoiceSourceDay>();
            m_listVoiceDomainDay = new List<VoiceDomainDay>();
        }
        #endregion

        #region 本地应用域名统计

        /// <summary>
        /// 获取域名统计报告
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        public string GetVoiceDomainJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {   
        // Sums every counter per (date, domain) pair. Rows come newest date first and, within a
        // date, by descending total flow, but that order does not carry into the output, which is
        // re-sorted and re-walked below.
        StringBuilder strSQL = new StringBuilder();
            strSQL.Append(" SELECT TStatDate,TDomain,sum(iFlow) iTotalFlow ,sum(iFlowNum) iTotalFlowNum");
            strSQL.Append(" ,sum(iHttpFlow) iTotalHttpFlow ,sum(iHttpFlowNum) iTotalHttpFlowNum ,sum( iTransChannelFlow) iTotalFlowNum ");
            strSQL.Append(" ,sum( iTransChannelConn ) iTotalTransChannelFlow ");
            strSQL.Append(" ,sum( iRSTNum ) iTotalRSTNum,sum( iNoRSTNum) iTotalNoRSTNum,sum( iICMPNum) iTotalICMPNum,sum( iUDPNum) iTotalUDPNum ");
            strSQL.Append(" ,sum( iOtherProtocolNum ) iTotalOtherNum,sum( iExceptionNum ) iTotalExceptionNum,sum( iReTransNum ) iTotalReTransNum ");
            strSQL.Append(" ,sum( iFSTimeAll ) iTotalFSTimeAll,sum( iHttpStatusCode4xx5xx ) iTotalStatusCode,sum(iTurnEffecat) iTotalTurnEffecat ");
            strSQL.Append(" From TB_SPID_156_201 ");
            // BETWEEN is inclusive at both ends, and the bounds are bound as DbType.Date
            // parameters rather than spliced into the SQL text.
            strSQL.Append(" WHERE TStatDate BETWEEN @StartDate AND @EndDate ");
            strSQL.Append(" GROUP BY TStatDate,TDomain Order by TStatDate desc,iTotalFlow desc ");

            // The two parameters are positional: index 0 is the start bound and index 1 is the end
            // bound.
            SQLiteParameter[] sqlParams ={
                                          new SQLiteParameter("@StartDate",DbType.Date),
                                          new SQLiteParameter("@EndDate",DbType.Date)                                          
                                          };
            sqlParams[0].Value = dtStart;
            sqlParams[1].Value = dtEnd;
            // Turns two instants into the inclusive list of calendar days between them, in
            // ascending order. For example, a start late on day D and an end early on day D+2
            // yield three entries: D, D+1 and D+2.
            Func<DateTime, DateTime, List<DateTime>> exFuncDateRange = (dtOne, dtTwo) =>
            {
                var days = new List<DateTime>();
                int daysCount = 0;
                // Round-tripping through a "yyyy-MM-dd" string drops the time of day, so each
                // bound becomes midnight of its date.
                DateTime dtLeft = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dtRight = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed bounds are swapped, so the helper works whichever argument is later.
                if (dtLeft > dtRight)
                {
                    var dtTemp = dtLeft;
                    dtLeft = dtRight;
                    dtRight = dtTemp;
                }
                // With equal bounds the loop runs once, so a single-day range still produces one
                // entry.
                while (dtRight >= dtLeft)
                {
                    daysCount++;
                    if (!days.Contains(dtLeft))
                    {
                        days.Add(dtLeft);
                    }
                    dtLeft = dtLeft.AddDays(1);
                }
                return days;
            };

            string result = string.Empty;

            // dictVoiceDomain keeps one running total per domain across all days and is used for
            // ranking; listVoiceDomainDay keeps one record per row and is used to look up each
            // day's value.
            Dictionary<string, VoiceDomain> dictVoiceDomain = new Dictionary<string, VoiceDomain>();
            List<VoiceDomainDay> listVoiceDomainDay = new List<VoiceDomainDay>();
            try
            {
                // Both the connection and the reader are in using blocks, so they are disposed
                // even when a row throws.
                string strSqlConn = PublicClass.GetSQLiteConnectionString("SQLiteDB", "SQLiteDB");
                using (SQLiteConnection sqlCon = new SQLiteConnection(strSqlConn))
                {
                    sqlCon.Open();
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(sqlCon))
                    {
                        sqlCmd.CommandText = strSQL.ToString();
                        sqlCmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter sqlParam in sqlParams)
                        {
                            sqlCmd.Parameters.Add(sqlParam);
                        }
                        using (SQLiteDataReader sqlReader = sqlCmd.ExecuteReader())
                        {
                            while (sqlReader.Read())
                            {
                                string strDomain = sqlReader["TDomain"].ToString();
                                // Rows with a null or whitespace-only domain are grouped under the
                                // single key "Empty".
                                if (strDomain == null || strDomain.Trim().Length == 0)
                                {
                                    strDomain = "Empty";
                                }
                                // int.TryParse leaves a value at 0 when its text is not a valid
                                // 32-bit integer, including DBNull or sums too large for an int.
                                int iTotalConn = 0, iTotalFlow = 0;
                                int.TryParse(sqlReader["iTotalConn"].ToString(), out iTotalConn);
                                int.TryParse(sqlReader["iTotalFlow"].ToString(), out iTotalFlow);
                                int iTotalHttpFlow = 0, iTotalFSTimeAll = 0, iTotalStatusCode = 0;
                                int.TryParse(sqlReader["iTotalHttpFlow"].ToString(), out iTotalHttpFlow);
                                int.TryParse(sqlReader["iTotalFSTimeAll"].ToString(), out iTotalFSTimeAll);
                                int.TryParse(sqlReader["iTotalStatusCode"].ToString(), out iTotalStatusCode);

                                int iTotalTransChannelFlow = 0, iTotalTransChannelConn = 0;
                                int.TryParse(sqlReader["iTotalTransChannelFlow"].ToString(), out iTotalTransChannelFlow);

                                int iTotalRST = 0, iTotalNoRST = 0, iTotalICMP = 0;
                                int.TryParse(sqlReader["iTotalRSTNum"].ToString(), out iTotalRST);
                                int.TryParse(sqlReader["iTotalNoRSTNum"].ToString(), out iTotalNoRST);
                                int.TryParse(sqlReader["iTotalICMPNum"].ToString(), out iTotalICMP);
                                int.TryParse(sqlReader["iTotalTransChannelConn"].ToString(), out iTotalTransChannelConn);
                                // The turn-effect column is turned into a key-to-count map by
                                // GetTurnEffecatValue; later steps merge these maps by key.
                                string strTurneffectDict = sqlReader["iTotalTurnEffecat"].ToString();
                                Dictionary<int, int> dicTurnEffect = GetTurnEffecatValue(strTurneffectDict);

                                // A row whose date is empty or unparsable stays at
                                // DateTime.MinValue. It is then left out of the per-day list but
                                // still added to the per-domain totals below.
                                string strDay = sqlReader["TStatDate"].ToString();
                                DateTime tDay = DateTime.MinValue;
                                if (strDay.Length > 0)
                                {
                                    DateTime.TryParse(strDay, out tDay);
                                }
                                // The per-day record shares the dicTurnEffect instance with the
                                // domain total when that domain is first seen, so later merges
                                // into that total also show through this record.
                                if (tDay != DateTime.MinValue)
                                {
                                    VoiceDomainDay objDay = new VoiceDomainDay();
                                    objDay.TStatDate = tDay;
                                    objDay.TDomain = strDomain;
                                    objDay.iConn = iTotalConn;
                                    objDay.iFlow = iTotalFlow;
                                    objDay.iHttpFlow = iTotalHttpFlow + objDay.iHttpFlow;
                                    objDay.iTransChannelConn = iTotalTransChannelConn + objDay.iTransChannelConn;
                                    objDay.iFSTimesAll = iTotalFSTimeAll + objDay.iFSTimesAll;
                                    objDay.iStatusCode = iTotalStatusCode + objDay.iStatusCode;
                                    objDay.iTransChannelFlow = iTotalTransChannelFlow + objDay.iTransChannelFlow;
                                    objDay.iRST = iTotalRST + objDay.iRST;
                                    objDay.iNoRST = iTotalNoRST + objDay.iNoRST;
                                    objDay.iICMP = iTotalICMP + objDay.iICMP;
                                    objDay.turneffect = dicTurnEffect;
                                    listVoiceDomainDay.Add(objDay);
                                }
                                // Each counter of an existing total is increased by this row's
                                // values, and turn-effect counts are merged key by key. For
                                // example, an existing {1:2} merged with {1:3, 4:1} becomes {1:5,
                                // 4:1}.
                                if (dictVoiceDomain.ContainsKey(strDomain))
                                {
                                    dictVoiceDomain[strDomain].iConn += iTotalConn;
                                    dictVoiceDomain[strDomain].iFlow += iTotalFlow;
                                    dictVoiceDomain[strDomain].iHttpFlow += iTotalHttpFlow;
                                    dictVoiceDomain[strDomain].iFSTimesAll += iTotalFSTimeAll;
                                    dictVoiceDomain[strDomain].iStatusCode += iTotalStatusCode;
                                    dictVoiceDomain[strDomain].iTransChannelFlow += iTotalTransChannelFlow;
                                    dictVoiceDomain[strDomain].iRST += iTotalRST;
                                    dictVoiceDomain[strDomain].iNoRST += iTotalNoRST;
                                    dictVoiceDomain[strDomain].iICMP += iTotalICMP;
                                    dictVoiceDomain[strDomain].iTransChannelConn += iTotalTransChannelConn;

                                    if (dicTurnEffect.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> effect in dicTurnEffect)
                                        {
                                            if (dictVoiceDomain[strDomain].turneffect.ContainsKey(effect.Key))
                                            {
                                                Dictionary<int, int> preturneffect = dictVoiceDomain[strDomain].turneffect;
                                                preturneffect[effect.Key] = preturneffect[effect.Key] + effect.Value;
                                            }
                                            else
                                            {
                                                dictVoiceDomain[strDomain].turneffect.Add(effect.Key, effect.Value);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The first row for a domain seeds its total. The row's
                                    // turn-effect dictionary becomes the total's own map, and
                                    // later rows add into it.
                                    VoiceDomain model = new VoiceDomain();
                                    model.TDomain = strDomain;
                                    model.iConn = iTotalConn;
                                    model.iFlow = iTotalFlow;
                                    model.iHttpFlow += iTotalHttpFlow;
                                    model.iFSTimesAll += iTotalFSTimeAll;
                                    model.iStatusCode += iTotalStatusCode;
                                    model.iTransChannelFlow += iTotalTransChannelFlow;
                                    model.iRST += iTotalRST;
                                    model.iNoRST += iTotalNoRST;
                                    model.iICMP += iTotalICMP;
                                    model.turneffect = dicTurnEffect;
                                    model.iTransChannelConn += iTotalTransChannelConn;
                                    dictVoiceDomain.Add(strDomain, model);
                                }
                            }
                            sqlReader.Close();
                        }
                    }
                    sqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The method goes on to build the report from whatever
                // rows were collected before the error, which may be none.
                MyDeBug.debug("域名流量统计异常 --> " + ex.ToString());
            }
            // Domains are ranked by total connections across the whole range, highest first. That
            // ranking sets both the caption order and which domains get per-day values.
            List<VoiceDomain> listOrder = dictVoiceDomain.Values.ToList()
                .OrderByDescending(p => p.iConn)
                .ToList();
            // The caption lists every domain in ranked order, not just the ten shown per day. With
            // domains a and b it becomes a','b, which the final concatenation wraps as ['a','b'].
            var strCaption = string.Join("','", listOrder.Select(p => p.TDomain));
            StringBuilder strJson = new StringBuilder();
            int iMaxCount = 0;
            // Caps the per-day series at ten domains, or fewer when fewer domains were found.
            if (listOrder.Count < 10)
            {
                iMaxCount = listOrder.Count;
            }
            else
            {
                iMaxCount = 10;
            }
           // Days are generated from the requested bounds rather than from the rows returned, so
           // every day in the range gets an entry, with zeros where no data exists.
           var days = exFuncDateRange(dtStart, dtEnd);
            foreach (DateTime day in days)
            {
                // Each day opens an object whose date key is formatted as yyyyMMdd.
                strJson.AppendFormat("{{date:'{0}'{1}", day.ToString("yyyyMMdd"), ",");
                StringBuilder strItemByDate = new StringBuilder();
                for (int i = 0; i < iMaxCount; i++)
                {
                    var item = listOrder[i];
                    int val = 0;
                    // The match needs both an exact DateTime equality with the midnight day value
                    // and the same domain name; otherwise the value stays 0. Any followed by Find
                    // scans the list twice, and Find returns the first match.
                    bool exits = listVoiceDomainDay.Any(p => p.TStatDate == day && p.TDomain == item.TDomain);
                    if (exits)
                    {
                        val = listVoiceDomainDay.Find(p => p.TStatDate == day && p.TDomain == item.TDomain).iConn;
                    }
                    // Keys are lowercased domain names in single quotes, while the caption keeps
                    // the original case. Each entry ends with a comma that is stripped after the
                    // loop.
                    strItemByDate.AppendFormat("'{0}':{1}{2}",
                                                    item.TDomain.ToLower(),
                                                    val.ToString(),
                                                    ","
                                               );
                }
                // Removes the trailing comma left by the last domain entry.
                if (strItemByDate.Length > 0)
                {
                    strItemByDate.Remove(strItemByDate.Length - 1, 1);
                }
                strJson.Append(strItemByDate.ToString());
                strJson.Append("},");
            }

            // Wraps everything as {caption:[...],items:[...]}, after cutting the comma left after
            // the last day object. Keys are unquoted and strings use single quotes, so the result
            // is a JavaScript object literal rather than strict JSON.
            result = "{caption:['" + strCaption + "'],items:["
                    + (strJson.Length > 0 ? strJson.ToString().Substring(0, strJson.Length - 1).ToString() : "")
                    + "]}";

            return result;
        }

        #endregion
    }
}
