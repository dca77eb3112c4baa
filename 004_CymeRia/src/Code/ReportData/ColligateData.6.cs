/*
 * Reads daily and hourly summary rows for the comprehensive report from the SQLite cache file, and
 * converts some encoded helper fields. The two Get methods each open their own connection and bind
 * an inclusive date range. They sum the LR_ColligateDate counters per day or per day-and-hour and
 * pass each row to a PublicClass fill routine. Both stop early and return what they have when the
 * BackgroundWorker asks to cancel. The private helpers parse and rebuild a two-level delimited
 * key/value string and a pipe-delimited list of kinds, and one pair of methods wraps a Monitor on
 * the shared o_SourceVisitors object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using CymeRia.Code.ReportModel;
using System.Windows.Forms;
using System.ComponentModel;
namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// 获取综合分析报表时间数据
        /// </summary>
        public static List<ColligateDate> GetColligateDate(DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            // Returned even on error or cancellation, so callers may get a partial or empty list
            // rather than an exception.
            List<ColligateDate> lstRet = new List<ColligateDate>();
            try
            {
                string strCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection sqlConn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strCacheFile)))
                {
                    sqlConn.Open();
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(sqlConn))
                    {
                        SQLiteParameter sqlParam1 = new SQLiteParameter("@FromTime", System.Data.DbType.DateTime);
                        sqlCmd.Parameters.Add(sqlParam1);
                        sqlParam1.Value = fromTime.ToDateTime_Str();
                        SQLiteParameter sqlParam2 = new SQLiteParameter("@ToTime", System.Data.DbType.DateTime);
                        sqlCmd.Parameters.Add(sqlParam2);
                        sqlParam2.Value = toTime.ToDateTime_Str();
                        // Both bounds are inclusive. Grouping only by SDate merges every row of a
                        // day, hours included, into one summed row, and results come in ascending
                        // date order.
                        sqlCmd.CommandText = @"select SDate,SYear,SMonth,SWeekOfYear,SDayOfYear,SDay, sum(SessionCount) as SessionCount,sum(PageViewCount) as PageViewCount,
sum(DirectVisitorCount) as DirectVisitorCount,sum(InvilateToVisitorCount) as InvilateToVisitorCount,sum(SearchVisitorCount) as SearchVisitorCount,
sum(ReferVisitorCount) as ReferVisitorCount,sum(IPCount) as IPCount,sum(VisitorCount) as VisitorCount,sum(ServerVisitorCount) as ServerVisitorCount,
sum(RobotVisitorCount) as RobotVisitorCount,sum(CustomerVisitorCount) as CustomerVisitorCount, 
sum(BouncePageTime) as BouncePageTime, sum(BouncePageTime) as TotalBouncePageTime,
sum(VisitorDepth) as VisitorDepth from LR_ColligateDate where SDate>=@FromTime and SDate<=@ToTime GROUP BY SDate order by SDate";
                        using (SQLiteDataReader reader = sqlCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Checked once per row before filling, so a cancel request returns
                                // the rows read so far without the current one. A null worker
                                // throws here, and the catch below logs it.
                                if (worker.CancellationPending)
                                {
                                    sqlConn.Close();
                                    return lstRet;
                                }
                                ColligateDate _Item = new ColligateDate();
                                PublicClass.FillDayEntity(reader, ref _Item);
                                lstRet.Add(_Item);
                            }
                        }
                        sqlConn.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure, such as a missing cache file or a bad query, is only logged. The
                // method then returns whatever rows were added before the error.
                MyDeBug.debug("获取综合分析每天数据出错啦！" + exp.ToString());
            }
            return lstRet;
        }
        /// <summary>
        /// 获取综合分析报表时间数据(小时)
        /// </summary>
        public static List<ColligateHour> GetColligateHour(DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            List<ColligateHour> lstRet = new List<ColligateHour>();
            try
            {
                string strCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection sqlConn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strCacheFile)))
                {
                    sqlConn.Open();
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(sqlConn))
                    {
                        SQLiteParameter sqlParam1 = new SQLiteParameter("@FromTime", System.Data.DbType.DateTime);
                        sqlCmd.Parameters.Add(sqlParam1);
                        sqlParam1.Value = fromTime.ToDateTime_Str();
                        SQLiteParameter sqlParam2 = new SQLiteParameter("@ToTime", System.Data.DbType.DateTime);
                        sqlCmd.Parameters.Add(sqlParam2);
                        sqlParam2.Value = toTime.ToDateTime_Str();
                        // Same aggregation as the daily query but grouped by SDate and SHour,
                        // giving one row per hour present in the data, ordered by day and then
                        // hour. Hours with no rows are absent rather than zero.
                        sqlCmd.CommandText = @"select SDate,SYear,SMonth,SWeekOfYear,SDayOfYear,SDay,SHour, sum(SessionCount) as SessionCount,sum(PageViewCount) as PageViewCount,
sum(DirectVisitorCount) as DirectVisitorCount,sum(InvilateToVisitorCount) as InvilateToVisitorCount,sum(SearchVisitorCount) as SearchVisitorCount,
sum(ReferVisitorCount) as ReferVisitorCount,sum(IPCount) as IPCount,sum(VisitorCount) as VisitorCount,sum(ServerVisitorCount) as ServerVisitorCount,
sum(RobotVisitorCount) as RobotVisitorCount,sum(CustomerVisitorCount) as CustomerVisitorCount,
sum(BouncePageTime) as BouncePageTime, sum(BouncePageTime) as TotalBouncePageTime,
sum(VisitorDepth) as VisitorDepth from LR_ColligateDate where SDate>=@FromTime and SDate<=@ToTime GROUP BY SDate,SHour order by SDate,SHour";
                        using (SQLiteDataReader reader = sqlCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (worker.CancellationPending)
                                {
                                    sqlConn.Close();
                                    return lstRet;
                                }
                                ColligateHour _Item = new ColligateHour();
                                PublicClass.FillHourEntity(reader, ref _Item);
                                lstRet.Add(_Item);
                            }
                        }
                        sqlConn.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                MyDeBug.debug("获取综合分析小时数据出错啦！" + exp.ToString());
            }
            return lstRet;
        }
        /// <summary>
        /// Enter and exit must be called in pairs on the same thread, because Monitor.Exit throws
        /// SynchronizationLockException if the calling thread does not hold the lock.
        /// </summary>
        static void LockFlagEnter()
        {
            System.Threading.Monitor.Enter(o_SourceVisitors);
        }
        static void LockFlagExit()
        {
            System.Threading.Monitor.Exit(o_SourceVisitors);
        }

        private static Dictionary<int, int> GetTurnEffecatValue(object strResult)
        {
            ///无数据
            if (strResult == null || strResult.ToString().Trim().Length == 0) return new Dictionary<int, int>();
            // Two one-byte separator strings: strCompart splits the entries and strCompartMin
            // splits each entry into key and value. GetTurnEffectResult builds the same pair, so
            // the two methods must stay in step.
            string strCompartMin = Encoding.UTF8.GetString(new byte[] { (byte)8 });
            string strCompart = Encoding.UTF8.GetString(new byte[] { (byte)27 });
            Dictionary<int, int> dictRet = new Dictionary<int, int>();
            string[] vs = strResult.ToString().Split(strCompart.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in vs)
            {
                string[] vs_item = item.Split(strCompartMin.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Entries that do not split into exactly a key and a value are dropped silently.
                if (vs_item.Length != 2)
                {
                    continue;
                }
                int iIdx = 0;
                int iValue = 0;
                // TryParse sets the out value to 0 on failure, so a non-numeric key or value
                // counts as 0 rather than being skipped.
                int.TryParse(vs_item[0], out iIdx);
                int.TryParse(vs_item[1], out iValue);
                // Repeated keys are summed. With S as the outer and T as the inner separator,
                // "3T5S3T2S7T1" yields {3: 7, 7: 1}.
                if (dictRet.ContainsKey(iIdx)) dictRet[iIdx] += iValue;
                else dictRet.Add(iIdx, iValue);
            }
            return dictRet;
        }
        private static string GetTurnEffectResult(Dictionary<int, int> dic)
        {
            if (dic.Count == 0) return "";
            string strCompartMin = Encoding.UTF8.GetString(new byte[] { (byte)8 });
            string strCompart = Encoding.UTF8.GetString(new byte[] { (byte)27 });
            // Inverse of GetTurnEffecatValue: {3: 7, 7: 1} becomes "3T7S7T1" in dictionary
            // enumeration order. An empty dictionary gives an empty string, which the parser maps
            // back to an empty dictionary.
            string strRet = string.Join(strCompart, dic.Select(p => p.Key + strCompartMin + p.Value).ToArray());
            return strRet;
        }

        private static List<int> GetSidKind(object strSidKind)
        {
            if (strSidKind == null || strSidKind.ToString().Trim().Length == 0) return new List<int>();
            string[] vs = strSidKind.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> iRet = new List<int>();
            foreach (string item in vs)
            {
                int kind = -1;
                // On a failed parse TryParse overwrites the -1 with 0, so only parsed negative
                // numbers reach the skip below, while non-numeric items become kind 0.
                int.TryParse(item, out kind);
                if (kind < 0)
                {
                    continue;
                }
                // Keeps first-occurrence order without duplicates, so "2|x|2|-4|5" gives [2, 0,
                // 5].
                if (!iRet.Contains(kind)) iRet.Add(kind);
            }
            return iRet;
        }
    }
}
