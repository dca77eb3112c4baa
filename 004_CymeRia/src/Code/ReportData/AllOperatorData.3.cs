/*
 * Builds a two-period landing-page comparison from the SQLite history database, and also holds
 * small helpers that convert between delimited strings and collections. GetAllOperatorContrast
 * runs one UNION ALL query whose halves are tagged 1 and 2 for the two date ranges. It then
 * expands each row's '|'-separated landpage list and returns "type|item" pairs joined by ';'. The
 * TurnEffect and Evaluation methods pair up as parser and formatter over the same two
 * one-character separators, and GetSidKind turns a '|' list into distinct integers. LockFlagEnter
 * and LockFlagExit take and release one shared monitor and must be paired on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.ComponentModel;
using CymeRia.Code.ReportModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// Returns every landing page seen in either period as "type|item" text, listing each page
        /// for both types. On cancellation or any exception it returns PublicClass.qymodifieddate
        /// as text instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAllOperatorContrast(DateTime dtStartOne, DateTime dtEndOne, DateTime dtStartTwo, DateTime dtEndTwo, string strRefer, string strAddress, string strLandPage,
            BackgroundWorker worker)
        {
            List<AllOperatorContrast> lstReportData = new List<AllOperatorContrast>();
            StringBuilder sbRows = new StringBuilder();
            // The first half tags its rows with pagetype 1 and covers the half-open range
            // [dtStartOne, dtEndOne).
            sbRows.Append(@"select 1 as pagetype,landpage,arrivecount,realuse,rsptime,siduse,spendcount from LPunitestat_all where request >= @sdt and request < @edt ");
            // An empty filter string adds no clause, so that criterion does not narrow the rows.
            bool isStrRefer = strRefer.Length > 0;
            if (isStrRefer)
            {
                sbRows.Append(" and referpage like @referpage ");
            }
            bool isStrAddress = strAddress.Length > 0;
            if (isStrAddress)
            {
                sbRows.Append(" and gpaddrs like @gpaddrs ");
            }
            bool isStrLandPage = strLandPage.Length > 0;
            if (isStrLandPage)
            {
                sbRows.Append(" and landpage like @landpage ");
            }
            // UNION ALL keeps every row from both halves. The second half repeats the same filter
            // clauses and reuses the same parameter names, so one value filters both periods.
            sbRows.Append(" union all ");
            sbRows.Append(@"select 2 as pagetype,landpage,arrivecount,realuse,rsptime,siduse,spendcount from LPunitestat_all where request >= @sdt1 and request < @edt1 ");
            if (isStrRefer)
            {
                sbRows.Append(" and referpage like @referpage ");
            }
            if (isStrAddress)
            {
                sbRows.Append(" and gpaddrs like @gpaddrs ");
            }
            if (isStrLandPage)
            {
                sbRows.Append(" and landpage like @landpage ");
            }
            // The code below sets values through fixed indexes 0 to 6, so this array order must
            // match those assignments. All seven parameters are bound even when a filter clause
            // was not appended.
            SQLiteParameter[] param = new SQLiteParameter[]{
                new SQLiteParameter("@sdt", System.Data.DbType.Date),new SQLiteParameter("@edt", System.Data.DbType.Date),new SQLiteParameter("@sdt1", System.Data.DbType.Date),new SQLiteParameter("@edt1", System.Data.DbType.Date),
                new SQLiteParameter("@referpage", System.Data.DbType.String),new SQLiteParameter("@gpaddrs", System.Data.DbType.String),
                new SQLiteParameter("@landpage", System.Data.DbType.String)
            };
            param[0].Value = dtStartOne;
            param[1].Value = dtEndOne;
            param[2].Value = dtStartTwo;
            param[3].Value = dtEndTwo;
            // Each filter value is wrapped in '%' so LIKE matches it anywhere in the column text.
            param[4].Value = string.Concat("%", strRefer, "%");
            param[5].Value = string.Concat("%", strAddress, "%");
            param[6].Value = string.Concat("%", strLandPage, "%");
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Checks cancellation once before any query runs, then again for each row read
                    // below.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return PublicClass.qymodifieddate.ToString();
                    }
                    using (SQLiteCommand cmdQuery = new SQLiteCommand(conn))
                    {
                        // TurnOnMMapSQL runs on the same connection before the report query,
                        // reusing the same command object.
                        cmdQuery.CommandText = PublicClass.TurnOnMMapSQL;
                        cmdQuery.ExecuteNonQuery();
                        cmdQuery.CommandText = sbRows.ToString();
                        cmdQuery.CommandType = System.Data.CommandType.Text;
                        foreach (var cur in param)
                        {
                            cmdQuery.Parameters.Add(cur);
                        }
                        using (System.Data.SQLite.SQLiteDataReader sdrQuery = (System.Data.SQLite.SQLiteDataReader)cmdQuery.ExecuteReader())
                        {
                            while (sdrQuery.Read())
                            {
                                TmpInfoForQuery tq = new TmpInfoForQuery();
                                if (worker.CancellationPending)
                                {
                                    sdrQuery.Close();
                                    conn.Close();
                                    return PublicClass.qymodifieddate.ToString();
                                }
                                string landpage = sdrQuery["landpage"].ToString();
                                // Rows with a blank landpage add nothing to the result.
                                if (landpage.Trim().Length == 0)
                                {
                                    continue;
                                }
                                int tmp_posArrive = 0;
                                int tmp_posCost = 0;
                                int tmp_posResp = 0;
                                int tmp_posCostNo = 0;
                                int tmp_posSpendCount = 0;
                                // A value that does not parse leaves the variable at 0, so bad or
                                // null columns count as zero.
                                int.TryParse(sdrQuery["arrivecount"].ToString(), out tmp_posArrive);
                                int.TryParse(sdrQuery["realuse"].ToString(), out tmp_posCost);
                                int.TryParse(sdrQuery["rsptime"].ToString(), out tmp_posResp);
                                int.TryParse(sdrQuery["siduse"].ToString(), out tmp_posCostNo);
                                int.TryParse(sdrQuery["spendcount"].ToString(), out tmp_posSpendCount);
                                int.TryParse(sdrQuery["pagetype"].ToString(), out tq.nType);
                                // One row may name several pages, and each page receives the row's
                                // full counts.
                                string[] landpages = landpage.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int posLp = 0; posLp < landpages.Length; posLp++)
                                {
                                    string item = landpages[posLp];
                                    // The lookup is a linear scan keyed on page text and period
                                    // type, so cost grows with the number of distinct pages.
                                    bool isExist = lstReportData.Any(p => p.item == item && p.nType == tq.nType);
                                    if (isExist)
                                    {
                                        AllOperatorContrast oReportData = lstReportData.Find(p => p.item == item && p.nType == tq.nType);
                                        oReportData.nCost += tmp_posCost;
                                        oReportData.nArrive += tmp_posArrive;
                                        oReportData.nResp += tmp_posResp;
                                        oReportData.nUse += tmp_posCostNo;
                                        oReportData.nSpendCount += tmp_posSpendCount;
                                    }
                                    else
                                    {
                                        // The first sighting of a page adds its real entry plus a
                                        // zeroed placeholder for the other period.
                                        AllOperatorContrast oReportData = new AllOperatorContrast();
                                        oReportData.nType = tq.nType;
                                        oReportData.item = item.Trim();
                                        oReportData.nCost = tmp_posCost;
                                        oReportData.nArrive = tmp_posArrive;
                                        oReportData.nResp = tmp_posResp;
                                        oReportData.nUse = tmp_posCostNo;
                                        oReportData.nSpendCount = tmp_posSpendCount;
                                        lstReportData.Add(oReportData);
                                        // Because of this placeholder, a later row from the other
                                        // period finds the page and adds into it instead of
                                        // creating a second entry.
                                        AllOperatorContrast oOtherData = new AllOperatorContrast();
                                        oOtherData.nType = tq.nType == 1 ? 2 : 1;
                                        oOtherData.item = item.Trim();
                                        oOtherData.nCost = 0;
                                        oOtherData.nArrive = 0;
                                        oOtherData.nResp = 0;
                                        oOtherData.nUse = 0;
                                        oOtherData.nSpendCount = 0;
                                        lstReportData.Add(oOtherData);
                                    }
                                }
                            }
                            sdrQuery.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception err)
            {
                // Logs the exception and returns the same value as a cancel.
                MyDeBug.debug("查询主表对比信息sql" + err.ToString());
                return PublicClass.qymodifieddate.ToString();
            }
            // Sorts by page text and puts type 1 before type 2, then keeps only the type and text.
            // For example, landpage "a|b" in period 1 gives "1|a;2|a;1|b;2|b".
            string tmp_strResult = string.Join(";", lstReportData.OrderBy(p => p.item).ThenBy(p => (p.nType == 1 ? 1 : 2)).Select(p => p.nType.ToString() + '|' + p.item).ToArray());
            return tmp_strResult;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LockFlagEnter()
        {
            // Blocks until the calling thread holds the monitor on o_SourceVisitors. Each call
            // must be matched by LockFlagExit on the same thread.
            System.Threading.Monitor.Enter(AllOperatorData.o_SourceVisitors);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LockFlagExit()
        {
            // Monitor.Exit throws SynchronizationLockException if the current thread does not hold
            // this monitor.
            System.Threading.Monitor.Exit(AllOperatorData.o_SourceVisitors);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Dictionary<int, int> GetTurnEffecatValue(object strResult)
        {
            // A non-string argument makes the cast throw InvalidCastException. Null or whitespace
            // returns an empty dictionary.
            if (strResult == null || ((string)strResult).Trim().Length == 0)
            {
                return new Dictionary<int, int>();
            }
            // Pairs are separated by the max character, and key from count by the min character.
            // GetTurnEffectResult uses the same two characters.
            string splitCompartMin = Encoding.UTF8.GetString(new byte[] { 08 }); //08
            string splitCompartMax = Encoding.UTF8.GetString(new byte[] { 27 }); //27
            Dictionary<int, int> dicRecord = new Dictionary<int, int>();
            string[] rows = ((string)strResult).Split(splitCompartMax.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string row in rows)
            {
                string[] cols = row.Split(splitCompartMin.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Empty pieces are dropped, so a pair whose count is blank has one column and is
                // skipped. GetTurnEffectResult writes a zero count as blank, so such pairs vanish
                // when read back.
                if (cols.Length != 2)
                {
                    continue;
                }
                int id;
                // An id or count that fails to parse becomes 0.
                int.TryParse(cols[0], out id);
                int count;
                int.TryParse(cols[1], out count);
                // Repeated ids are summed. For example, pairs (3,4) and (3,2) give {3: 6}.
                if (dicRecord.ContainsKey(id))
                {
                    dicRecord[id] += count;
                }
                else
                {
                    dicRecord.Add(id, count);
                }
            }
            return dicRecord;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetTurnEffectResult(Dictionary<int, int> dic)
        {
            // An empty dictionary gives an empty string, which GetTurnEffecatValue reads back as
            // an empty dictionary.
            if (dic.Count == 0)
            {
                return string.Empty;
            }
            string splitCompartMin = Encoding.UTF8.GetString(new byte[] { 08 }); //08
            string splitCompartMax = Encoding.UTF8.GetString(new byte[] { 27 }); //27
            // Pairs follow the dictionary's enumeration order. A zero count is written as an empty
            // string after the separator.
            string strResult = string.Join(splitCompartMax, (from p in dic select p.Key.ToString() + splitCompartMin + (p.Value == 0 ? "" : p.Value.ToString())));
            return strResult;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> GetSidKind(object strSidKind)
        {
            // Null or whitespace gives an empty list, and a non-string argument makes the cast
            // throw.
            if (strSidKind == null || ((string)strSidKind).Trim().Length == 0)
            {
                return new List<int>();
            }
            string[] rows = ((string)strSidKind).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> lstSidKind = new List<int>();
            foreach (string row in rows)
            {
                int iSidKind = -1;
                // TryParse sets the value to 0 when the token is not a number, so the -1 start
                // value is replaced. Only tokens that parse as negative numbers reach the skip
                // below.
                int.TryParse(row, out iSidKind);
                if (iSidKind < 0)
                {
                    continue;
                }
                // Keeps the first occurrence of each value in input order. For example,
                // "3|1|3|-2|x" gives [3, 1, 0].
                if (!lstSidKind.Contains(iSidKind))
                {
                    lstSidKind.Add(iSidKind);
                }
            }
            return lstSidKind;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, int> GetEvaluationValue(object strResult)
        {
            // Same parsing as GetTurnEffecatValue, but keys stay strings.
            if (strResult == null || ((string)strResult).Trim().Length == 0)
            {
                return new Dictionary<string, int>();
            }
            string splitCompartMin = Encoding.UTF8.GetString(new byte[] { 08 }); //08
            string splitCompartMax = Encoding.UTF8.GetString(new byte[] { 27 }); //27
            Dictionary<string, int> dicRecord = new Dictionary<string, int>();
            string[] rows = ((string)strResult).Split(splitCompartMax.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string row in rows)
            {
                string[] cols = row.Split(splitCompartMin.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (cols.Length != 2)
                {
                    continue;
                }
                // Keys are trimmed, so " a" and "a" are summed into one entry.
                string id = cols[0].Trim();
                int count;
                int.TryParse(cols[1], out count);
                if (dicRecord.ContainsKey(id))
                {
                    dicRecord[id] += count;
                }
                else
                {
                    dicRecord.Add(id, count);
                }
            }
            return dicRecord;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetEvaluationResult(Dictionary<string, int> dic)
        {
            if (dic.Count == 0)
            {
                return string.Empty;
            }
            string splitCompartMin = Encoding.UTF8.GetString(new byte[] { 08 }); //08
            string splitCompartMax = Encoding.UTF8.GetString(new byte[] { 27 }); //27
            // Mirrors GetTurnEffectResult with string keys written as they are. A zero count is
            // written as an empty string and is dropped when parsed back.
            string strResult = string.Join(splitCompartMax, (from p in dic select p.Key + splitCompartMin + (p.Value == 0 ? "" : p.Value.ToString())));
            return strResult;
        }
    }
}
