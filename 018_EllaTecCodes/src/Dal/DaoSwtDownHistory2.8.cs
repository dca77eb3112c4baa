/*
 * Reads per-customer SQLite databases and turns their rows into summaries.
 * GetSwtBodyStatisticsData collects order ids from SwtDownOrder in SwtBody.db. It then queries
 * each id again and folds the returned rows into a JObject of counters, sums, maxima and minima.
 * The Write helper stores each of these values, setting or adding an integer key.
 * GetVisitorVtimeStr reads visitor times from Swt.db in ascending order and returns the earliest
 * tick value of each month other than the month of the supplied ticks. Both methods find the
 * database folder through BaseModuleData.GetCustomerIDPath using the sync item's CustomerID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using Dapper;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 下线统计信息
    /// </summary>
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// 查询出下线统计信息
        /// </summary>
        public static JObject GetSwtBodyStatisticsData(ModSwtPoolSyncItem swtItem, string cid)
        {
            // Holds every statistic as an integer property; the caller receives it empty when no
            // orders are found or the first query fails.
            JObject retObj = new JObject();
            string dbFile = BaseModuleData.GetCustomerIDPath(swtItem.CustomerID) + "\\SwtBody.db";
            StringCollection orderIdList = new StringCollection();
            try
            {
                // SwtLoginResult is appended directly after the Data Source part, so it must
                // itself be valid connection-string text.
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbFile + ";" + swtItem.SwtLoginResult))
                {
                    conn.Open();
                    using (SQLiteTransaction tran = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            string query = @"SELECT";
                            query += " OrderId FROM SwtDownOrder";
                            SQLiteParameter param = new SQLiteParameter(@"@" + "CID", System.Data.DbType.String);
                            cmd.Parameters.Add(param);
                            param.Value = cid;
                            cmd.CommandText = query;
                            cmd.Connection = conn;
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {                                    
                                    orderIdList.Add(dr["OrderId"].ToString());
                                }
                            }
                        }
                        // With no order ids the empty JObject is returned, and the transaction is
                        // disposed without a commit.
                        if (orderIdList.Count == 0)
                        {
                            return retObj;
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            string query = @"SELECT";
                            query += " Status,OrderTotal,CurrencyTypeId,PayTypeId,ItemCount FROM SwtDownOrder WHERE InnerId=@InnerId";
                            // Each id is queried on its own, and every row returned for it updates
                            // the totals once.
                            foreach (string orderId in orderIdList)
                            {    //PendingAudit = 1, Audited = 2, PaymentInfoSaved = 3, Rejected = 4, Success = 5, Failed = 6, Cancelled = 7

                                int status;
                                int currencyTypeId;
                                int payTypeId;
                                int orderTotal;
                                int itemCount;
                                SQLiteParameter param = new SQLiteParameter(@"@" + "InnerId", System.Data.DbType.Int32);
                                cmd.Parameters.Add(param);
                                param.Value = orderId;
                                cmd.CommandText = query;
                                cmd.Connection = conn;
                                using (SQLiteDataReader dr = cmd.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        currencyTypeId = (int)dr["CurrencyTypeId"];
                                        status = (int)dr["Status"];
                                        payTypeId = (int)dr["PayTypeId"];
                                        // A key not yet written reads as null, which
                                        // Convert.ToInt32 turns into 0, so every counter starts
                                        // from zero without setup.
                                        Write(retObj, "OrderCount", Convert.ToInt32(retObj.GetValue("OrderCount")) + 1);
                                        orderTotal = Convert.ToInt32(dr["OrderTotal"]);
                                        Write(retObj, "MaxOrderTotal", Math.Max(Convert.ToInt32(retObj.GetValue("MaxOrderTotal")), orderTotal));
                                        Write(retObj, "OrderTotalSum", Convert.ToInt32(retObj.GetValue("OrderTotalSum")) + orderTotal);
                                        // Because MinOrderTotal also starts from that 0, it stays
                                        // 0 for non-negative totals and is then stored as 1. For
                                        // example, a first order with total 250 gives Math.Min(0,
                                        // 250) = 0, which is written as 1.
                                        int minOrderTotal = Math.Min(Convert.ToInt32(retObj.GetValue("MinOrderTotal")), orderTotal);
                                        Write(retObj, "MinOrderTotal", minOrderTotal == 0 ? 1 : minOrderTotal);
                                        // OtherCurrencyCount and PayTypeCount exclude each other:
                                        // an order with currency 2 never reaches PayTypeCount,
                                        // even when its pay type is 1. USDCount below is tested
                                        // independently of both.
                                        if (currencyTypeId == 2)
                                        {
                                            Write(retObj, "OtherCurrencyCount", Convert.ToInt32(retObj.GetValue("OtherCurrencyCount")) + 1);
                                        }
                                        else if (payTypeId == 1)
                                        {
                                            Write(retObj, "PayTypeCount", Convert.ToInt32(retObj.GetValue("PayTypeCount")) + 1);
                                        }
                                        if (currencyTypeId == 1)
                                        {
                                            Write(retObj, "USDCount", Convert.ToInt32(retObj.GetValue("USDCount")) + 1);
                                        }
                                        // Statuses 1, 5, 6 and 7 each have their own counter;
                                        // every other value, including 2, 3 and 4, goes to
                                        // OtherStatusCount.
                                        if (status == 1)
                                        {
                                            Write(retObj, "PendingAuditCount", Convert.ToInt32(retObj.GetValue("PendingAuditCount")) + 1);
                                        }
                                        else if (status == 5)
                                        {
                                            Write(retObj, "SuccessCount", Convert.ToInt32(retObj.GetValue("SuccessCount")) + 1);
                                        }
                                        else if (status == 6)
                                        {
                                            Write(retObj, "FailedCount", Convert.ToInt32(retObj.GetValue("FailedCount")) + 1);
                                        }
                                        else if (status == 7)
                                        {
                                            Write(retObj, "CancelledCount", Convert.ToInt32(retObj.GetValue("CancelledCount")) + 1);
                                        }
                                        else
                                        {
                                            Write(retObj, "OtherStatusCount", Convert.ToInt32(retObj.GetValue("OtherStatusCount")) + 1);
                                        }
                                        itemCount = Convert.ToInt32(dr["ItemCount"]);
                                        Write(retObj, "ItemCountSum", Convert.ToInt32(retObj.GetValue("ItemCountSum")) + itemCount);
                                        Write(retObj, "MaxItemCount", Math.Max(Convert.ToInt32(retObj.GetValue("MaxItemCount")), itemCount));
                                        // These minima also start from the 0 read for a missing
                                        // key; an item count of 3 gives Math.Min(0, 3) = 0 for
                                        // both.
                                        Write(retObj, "MinItemCount", Math.Min(Convert.ToInt32(retObj.GetValue("MinItemCount")), itemCount));
                                        if (itemCount > 0)
                                        {
                                            Write(retObj, "MinPositiveItemCount", Math.Min(Convert.ToInt32(retObj.GetValue("MinPositiveItemCount")), itemCount));
                                        }
                                    }
                                }

                            }
                        }
                        // Only reads happen inside the transaction, so the commit changes no data.
                        tran.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from opening, querying or the int casts is logged and swallowed.
                // The caller then gets whatever counters were written before the failure.
                ErrorLog.AddErrorLog(ex, "");
            }
            return retObj;
        }
        /// <summary>
        /// Sets prop to val when the key exists and adds it otherwise. swtBodyObj must be a JObject
        /// and prop a string, or the casts throw.
        /// </summary>
        static void Write(object swtBodyObj, object prop, int val)
        {
            if (((IDictionary<string, JToken>)swtBodyObj).ContainsKey((string)prop))
            {
                ((JObject)swtBodyObj)[(string)prop] = val;
            } else
            {
                ((JObject)swtBodyObj).Add((string)prop, val);
            }          
        }

        /// <summary>
        /// 根据customerId查询出指定月份最早的一条访客记录时间
        /// </summary>
        /// <param name="currentTicks">标准查询时间</param>
        public static string GetVisitorVtimeStr(string cid, string currentTicks, ModSwtPoolSyncItem swtItem)
        {
            // Stays empty when every visitor falls in the current month or no visitors exist.
            string vtimeStr = "";
            string swtDbPath = BaseModuleData.GetCustomerIDPath(swtItem.CustomerID) + "\\Swt.db"; ;
            // The ascending order is what makes the first row seen for each month that month's
            // earliest visit.
            string query = "SELECT Vtime FROM v_visitors WHERE CID=@CID ORDER BY Vtime ASC";
            List<V_visitors> vList = SqlLiteUtil.GetList<V_visitors>(swtDbPath, query, new DynamicParameters(new
            {
                CID = cid
            }));
            ArrayList monthList = new ArrayList();
            // currentTicks must be a decimal tick count; long.Parse throws otherwise, and nothing
            // here catches it. Month keys are built as Year-Month without zero padding, and
            // seeding the current month's key excludes its visitors.
            DateTime currentDateTime = new DateTime(long.Parse(currentTicks));
            monthList.Add(currentDateTime.Year + "-" + currentDateTime.Month);
            DateTime minVDateTime = DateTime.MinValue;
            foreach (V_visitors v in vList)
            {
                minVDateTime = v.Vtime;
                // Later visitors from a month already in monthList are skipped, so each month
                // contributes at most one entry.
                bool tag = !monthList.Contains(minVDateTime.Year + "-" + minVDateTime.Month);
                if (tag)
                {
                    // With visitors in months A, A and B and a current month C, the result is the
                    // ticks of the first A visit and the first B visit. Each is followed by a
                    // semicolon, including the last one.
                    vtimeStr += minVDateTime.Ticks + ";";
                    monthList.Add(minVDateTime.Year + "-" + minVDateTime.Month);
                }
            }
            // Callers splitting on ';' get a trailing empty element whenever the string is not
            // empty.
            return vtimeStr;
        }
    }
}
