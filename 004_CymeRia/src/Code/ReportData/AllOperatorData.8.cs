/*
 * Builds a JSON report of how much each operator handled in the 惠买卡转信用卡 category, day by day, over
 * a date range read from the SQLite cache file. A grouped SQL query returns one row per operator
 * and date-detail value, with the sums of eight category columns. The read loop feeds two
 * structures: a dictionary of per-operator totals and a list of per-day rows. The totals rank the
 * operators, and the per-day rows fill in daily counts for the top ten of them. If the read
 * throws, the error goes to a message box and the method still returns JSON built from the rows
 * read before the failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// 获取所有坐席通话量和占比
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOperatorTalkMarkJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            #region 数据统计

            // Only the ranked operator list on this object is used, and it is filled after the
            // query finishes.
            AllOperatorDataObj op = new AllOperatorDataObj();
            StringBuilder sqlsb = new StringBuilder();

            #region 查询通话量及通话款

            // The query returns the operator, the date-detail value and eight category sums. Each
            // sum is aliased so the reader below can look it up by the same name.
            sqlsb.Append("select ");
            sqlsb.Append(ReportDataParameter.DB.detName_InfoDate + ",");
            sqlsb.Append(ReportDataParameter.DB.detName_operatorName + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.惠买卡转信用卡 + ")" + ReportDataParameter.DB.detName_HMKZXYKNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.买单吧转账 + ")" + ReportDataParameter.DB.detName_MDBZZNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.卡转卡 + ")" + ReportDataParameter.DB.detName_KZKNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.信用卡还款 + ")" + ReportDataParameter.DB.detName_XYKHKNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.白金卡办理 + ")" + ReportDataParameter.DB.detName_BJKBLNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.账务查询 + ")" + ReportDataParameter.DB.detName_ZWCXNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.登录密码修改 + ")" + ReportDataParameter.DB.detName_DLMMNum + ",");
            sqlsb.Append("sum(" + ReportDataParameter.DB.cc_detail_filed.POSMEI绑定 + ")" + ReportDataParameter.DB.detName_POS + ",");
            // The turn-effect detail string and the date columns are selected but are not
            // aggregated or part of the grouping.
            sqlsb.Append(ReportDataParameter.DB.detName_turneffectDetail + ",");
            sqlsb.Append(ReportDataParameter.DB.detName_InfoDateDetails);
            sqlsb.Append(" from ");
            sqlsb.Append(ReportDataParameter.DB.tableName_cc_detail + " ");
            sqlsb.Append(" where ");
            // The range is inclusive at both ends and is compared on the InfoDate column, while
            // the rows are grouped by the date-details column.
            sqlsb.Append(ReportDataParameter.DB.detName_InfoDate + ">=@" + ReportDataParameter.Start + " and ");
            sqlsb.Append(ReportDataParameter.DB.detName_InfoDate + "<=@" + ReportDataParameter.End + " ");
            sqlsb.Append(" group by ");
            sqlsb.Append(ReportDataParameter.DB.detName_InfoDateDetails + ",");
            sqlsb.Append(ReportDataParameter.DB.detName_operatorName + " ");

            #endregion

            // The parameter names match the @-placeholders added above. Their values are assigned
            // separately before the command runs.
            SQLiteParameter[] dbParamDict = new SQLiteParameter[]{
                new SQLiteParameter(ReportDataParameter.Start, DbType.Date),
                new SQLiteParameter(ReportDataParameter.End, DbType.Date)
            };

            #endregion

            #region 获取数据

            // Both bounds are bound as they arrive, with any time of day. The day list further
            // down truncates them to whole days instead.
            dbParamDict[0].Value = dtStart;
            dbParamDict[1].Value = dtEnd;

            #endregion

            #region 数据转换

            // Holds one running total per operator code, summed across every row read for that
            // operator.
            Dictionary<string, OperatorTalkMark> dic = new Dictionary<string, OperatorTalkMark>();
            // Holds one entry per row whose date detail parsed, and is searched later for the
            // daily counts.
            List<OperatorTalkMarkDay> listOrderDays = new List<OperatorTalkMarkDay>();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                {
                    conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sqlsb.ToString();
                        cmd.CommandType = CommandType.Text;
                        // Each parameter object is attached to this single command only.
                        foreach (SQLiteParameter p in dbParamDict)
                        {
                            cmd.Parameters.Add(p);
                        }

                        using (SQLiteDataReader reader = cmd.ExecuteReader() as SQLiteDataReader)
                        {
                            while (reader.Read())
                            {
                                // Rows with a blank or whitespace-only operator name are skipped
                                // entirely, so they count in neither the totals nor the daily
                                // list.
                                string sOperatorCode = reader[ReportDataParameter.DB.detName_operatorName].ToString();
                                if (sOperatorCode == null || sOperatorCode.Trim().Length == 0)
                                {
                                    continue;
                                }

                                int iHMKZXYK = 0,
                                    iMDBZZ = 0,
                                    iKZK = 0,
                                    iXYKHK = 0,
                                    iBJKBG = 0,
                                    iZWCX = 0,
                                    iDLMMXG = 0,
                                    iPOSMEIBD = 0;


                                // A database NULL turns into an empty string, TryParse fails on
                                // it, and the count becomes 0. Any non-integer text also becomes
                                // 0.
                                int.TryParse(reader[ReportDataParameter.DB.detName_HMKZXYKNum].ToString(), out iHMKZXYK);
                                int.TryParse(reader[ReportDataParameter.DB.detName_MDBZZNum].ToString(), out iMDBZZ);
                                int.TryParse(reader[ReportDataParameter.DB.detName_KZKNum].ToString(), out iKZK);
                                int.TryParse(reader[ReportDataParameter.DB.detName_XYKHKNum].ToString(), out iXYKHK);
                                int.TryParse(reader[ReportDataParameter.DB.detName_BJKBLNum].ToString(), out iBJKBG);
                                int.TryParse(reader[ReportDataParameter.DB.detName_ZWCXNum].ToString(), out iZWCX);
                                int.TryParse(reader[ReportDataParameter.DB.detName_DLMMNum].ToString(), out iDLMMXG);
                                int.TryParse(reader[ReportDataParameter.DB.detName_POS].ToString(), out iPOSMEIBD);

                                string sturneffectDetail = reader[ReportDataParameter.DB.detName_turneffectDetail].ToString();
                                // The detail text becomes a map of integer keys to counts, which
                                // is merged into the operator's totals below.
                                Dictionary<int, int> turneffectDetail = GetTurnEffecatValue(sturneffectDetail);

                                // If the date detail is empty or fails to parse, time stays at
                                // DateTime.MinValue.
                                string datetime = reader[ReportDataParameter.DB.detName_InfoDateDetails].ToString();
                                DateTime time = DateTime.MinValue;

                                if (datetime.Length > 0)
                                {
                                    DateTime.TryParse(datetime, out time);
                                }

                                #region 转化量

                                // A row without a usable date still adds to the operator's totals
                                // but never shows up in a daily count.
                                if (time != DateTime.MinValue)
                                {
                                    listOrderDays.Add(new OperatorTalkMarkDay()
                                    {
                                        thatDay = time,
                                        operatorCode = sOperatorCode,
                                        turneffect_HMKZXYK = iHMKZXYK,
                                        turneffect_MDBZZ = iMDBZZ,
                                        turneffect_KZK = iKZK,
                                        turneffect_XYKHK = iXYKHK,
                                        turneffect_BJKBG = iBJKBG,
                                        turneffect_ZWCX = iZWCX,
                                        turneffect_DLMMXG = iDLMMXG,
                                        turneffect_POSMEIBD = iPOSMEIBD,
                                        turneffect = turneffectDetail
                                    });
                                }

                                #endregion

                                // On a repeat operator, each category sum is added to the stored
                                // total and the detail map is merged key by key. A key seen for
                                // the first time is inserted with its count.
                                if (dic.ContainsKey(sOperatorCode))
                                {
                                    dic[sOperatorCode].turneffect_HMKZXYK += iHMKZXYK;
                                    dic[sOperatorCode].turneffect_MDBZZ += iMDBZZ;
                                    dic[sOperatorCode].turneffect_KZK += iKZK;
                                    dic[sOperatorCode].turneffect_XYKHK += iXYKHK;
                                    dic[sOperatorCode].turneffect_BJKBG += iBJKBG;
                                    dic[sOperatorCode].turneffect_ZWCX += iZWCX;
                                    dic[sOperatorCode].turneffect_DLMMXG += iDLMMXG;
                                    dic[sOperatorCode].turneffect_POSMEIBD += iPOSMEIBD;

                                    if (turneffectDetail.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> ttt in turneffectDetail)
                                        {
                                            if (dic[sOperatorCode].turneffect.ContainsKey(ttt.Key))
                                            {
                                                dic[sOperatorCode].turneffect[ttt.Key] += ttt.Value;
                                            }
                                            else
                                            {
                                                dic[sOperatorCode].turneffect.Add(ttt.Key, ttt.Value);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // On the first row for an operator, its counts start the
                                    // totals and the row's own detail map object is stored as that
                                    // operator's map.
                                    dic.Add(sOperatorCode, new OperatorTalkMark()
                                    {
                                        operatorCode = sOperatorCode,
                                        turneffect_HMKZXYK = iHMKZXYK,
                                        turneffect_MDBZZ = iMDBZZ,
                                        turneffect_KZK = iKZK,
                                        turneffect_XYKHK = iXYKHK,
                                        turneffect_BJKBG = iBJKBG,
                                        turneffect_ZWCX = iZWCX,
                                        turneffect_DLMMXG = iDLMMXG,
                                        turneffect_POSMEIBD = iPOSMEIBD,
                                        turneffect = turneffectDetail
                                    });
                                }
                            }

                            reader.Close();
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception e1)
            {
                // Only a message box is shown. Execution continues with the rows gathered so far,
                // so a failed read gives a report that is partial or empty.
                MessageBox.Show("GetOperatorTalkMarkJSON发生错误" + e1.ToString());
            }
            // Operators are ranked by their total 惠买卡转信用卡 count, highest first. This order decides
            // which ten appear in the daily data.
            op.listOrder = dic.Values.ToList().OrderByDescending(p => p.turneffect_HMKZXYK).ToList();

            // Every ranked operator code goes into this string, joined by the Gap separator, even
            // those past the top ten.
            string strorder = string.Join(ReportDataParameter.Gap, op.listOrder.Select(p => p.operatorCode));

            #endregion

            #region 方法内转换

            // Returns every calendar day from one date to the other, both ends included.
            var GetRate = new Func<DateTime, DateTime, List<DateTime>>((dtOne, dtTwo) =>
            {
                List<DateTime> list = new List<DateTime>();
                int iDay = 0;
                // Formatting to yyyy-MM-dd and parsing back drops the time of day, so each day
                // value sits at midnight.
                DateTime start = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime end = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed bounds are swapped, so the list comes out ascending either way.
                if (start > end)
                {
                    DateTime temp = start;
                    start = end;
                    end = temp;
                }
                // Example: a start at 09:30 on one day and an end at 08:00 two days later are cut
                // down to midnights, which gives three entries.
                for (; end >= start; start = start.AddDays(1))
                {
                    iDay++;
                    if (!list.Contains(start))
                    {
                        list.Add(start);
                    }
                }
                return list;
            });

            List<DateTime> listTime = GetRate(dtStart, dtEnd);

            #endregion

            #region 拼接数据

            StringBuilder sbData = new StringBuilder();

            // At most ten operators, taken from the top of the ranking, get keys in each day
            // object.
            int iOrder = op.listOrder.Count > 10 ? 10 : op.listOrder.Count;

            // Every day in the range gets an object, even days with no rows at all.
            foreach (DateTime day in listTime)
            {
                DateTime thatDay = day;
                sbData.Append("{\"date\":\"" + thatDay.ToString("yyyy-MM-dd") + "\",");

                StringBuilder sbDay = new StringBuilder();
                for (int index = 0; index < iOrder; index++)
                {
                    string code = op.listOrder[index].operatorCode;
                    int iNum = 0;
                    // A row matches only when its parsed time equals the day exactly, midnight
                    // included, and the operator code is the same. Otherwise the count stays 0.
                    if (listOrderDays.Any(p => p.thatDay == thatDay && p.operatorCode == code))
                    {
                        // Only the 惠买卡转信用卡 count of the first matching row is used. The other
                        // categories are not written to the daily data.
                        iNum = listOrderDays.Find(p => p.thatDay == thatDay && p.operatorCode == code).turneffect_HMKZXYK;
                    }
                    // Each operator code becomes a JSON key with its count for that day, followed
                    // by a comma.
                    sbDay.Append("\"" + code + "\":" + iNum.ToString() + ",");
                }

                // Removes the comma after the last operator entry, so the object closes cleanly
                // when at least one operator exists.
                if (sbDay.Length > 0)
                {
                    sbDay.Remove(sbDay.Length - 1, 1);
                }
                sbData.Append(sbDay.ToString());
                sbData.Append("},");
            }

            // Removes the comma left after the last day object.
            if (sbData.Length > 0)
            {
                sbData.Remove(sbData.Length - 1, 1);
            }

            #endregion

            // The result has the form {"orderOperarotCode":"codes joined by
            // Gap","data":[{"date":"yyyy-MM-dd","code":count,...},...]}, with the key spelled
            // exactly as written here.
            return "{\"orderOperarotCode\":\"" + strorder + "\",\"data\":[" + sbData.ToString() + "]}";
        }
    }
}
