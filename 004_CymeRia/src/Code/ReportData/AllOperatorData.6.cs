/*
 * Builds an operator quality report for a date range from three tables of the history SQLite
 * database and returns it as a tag-wrapped string that holds JSON fragments. A first pass sums
 * invitation send, response and timeout counts per operator name into a shared dictionary, and it
 * records each row's send count together with its response time. A second pass walks service
 * status rows and adds up the seconds spent in statuses 1, 2 and 3. A third pass pairs visitor
 * callback rows to collect first and later response gaps per operator. These results become pooled
 * averages, a ranking by response count, and one JSON object per calendar day for up to ten
 * top-ranked operators. Each database query catches and logs its own exceptions, so a failed query
 * leaves its part empty and the report is still built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// The SQL filters use only the date part of dtStart and dtEnd. The service-status walk
        /// also compares full DateTime values against both, and it checks dtEnd against the current
        /// time. The result holds websiteid, two pooled averages, the ranking string and the
        /// per-day JSON.
        /// </summary>
        public string GetOperatorQualityJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // anVar receives the callback dictionaries, the ranking and the averaging function,
            // and it is handed to every per-day object built at the end.
            an anVar = new an();
            StringBuilder oSQL = new StringBuilder();
            oSQL.Append(" SELECT ");
            oSQL.Append(" operatorname ");
            oSQL.Append(" ,topsendcount ");
            oSQL.Append(" ,topresponsecount ");
            oSQL.Append(" ,toptimeoutcount ");
            oSQL.Append(" ,userresponsevalue ");
            oSQL.Append(" FROM m_topinvitation ");
            // SQL excludes rows with an empty operator name and rows whose topstatus is 3. Names
            // made only of whitespace are dropped again in the loop.
            oSQL.Append(" WHERE operatorname!='' AND topstatus!=3 ");
            oSQL.Append(" AND date(invitationtime1) BETWEEN ? AND ? ");
            // The ? placeholders are bound in the order the parameters are added, so the start
            // value must stay first. The parameter names are not referenced by the SQL, and
            // BETWEEN makes both ends inclusive.
            SQLiteParameter[] paTopInvitation = new SQLiteParameter[] {
                new SQLiteParameter("dtFrom", DbType.Date),
                new SQLiteParameter("dtEnd", DbType.Date)
            };
            paTopInvitation[0].Value = dtStart;
            paTopInvitation[1].Value = dtEnd;
            // dicOQ is keyed by the exact operator name and is shared by all three passes. The
            // second pass adds operators it has not seen yet, and the final ranking is built from
            // its values.
            Dictionary<string, OperatorQuality> dicOQ = new Dictionary<string, OperatorQuality>();
            // listOCD keeps one entry per invitation row that has a parseable response time, with
            // that row's send count stored in iCity. The per-day output reads its values from
            // here.
            List<OperatorChatDay> listOCD = new List<OperatorChatDay>();
            try
            {
                string auth = PublicClass.historyfilepwd;
                using (SQLiteConnection connInst = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, auth)))
                {
                    connInst.Open();
                    using (SQLiteCommand cmdInst = new SQLiteCommand(connInst))
                    {
                        cmdInst.CommandText = oSQL.ToString();
                        cmdInst.CommandType = CommandType.Text;
                        foreach (SQLiteParameter spNow in paTopInvitation)
                        {
                            cmdInst.Parameters.Add(spNow);
                        }
                        using (SQLiteDataReader sdrNow = (SQLiteDataReader)cmdInst.ExecuteReader())
                        {
                            while (sdrNow.Read())
                            {
                                string strOName = sdrNow["operatorname"].ToString();
                                // ToString on a DBNull cell gives an empty string, so null names
                                // land here as blank and the row is skipped.
                                if (strOName == null || (strOName.Trim() ?? "").Length == 0)
                                {
                                    continue;
                                }
                                int iSend = 0;
                                // TryParse leaves 0 for an empty or non-numeric cell, so such a
                                // row still creates or keeps its operator entry but adds nothing
                                // to the totals.
                                int.TryParse(sdrNow["topsendcount"].ToString(), out iSend);
                                int iResponse = 0;
                                int.TryParse(sdrNow["topresponsecount"].ToString(), out iResponse);
                                int iTimeOut = 0;
                                int.TryParse(sdrNow["toptimeoutcount"].ToString(), out iTimeOut);
                                string strUserResponseValue = sdrNow["userresponsevalue"].ToString();
                                DateTime dtResponseTime = DateTime.MinValue;
                                if (strUserResponseValue.Length > 0)
                                {
                                    DateTime.TryParse(strUserResponseValue, out dtResponseTime);
                                }
                                // A missing or unparseable userresponsevalue leaves
                                // DateTime.MinValue. Such rows are kept out of listOCD but are
                                // still counted below.
                                if (dtResponseTime != DateTime.MinValue)
                                {
                                    OperatorChatDay ocdNow = new OperatorChatDay();
                                    ocdNow.ctTime = dtResponseTime;
                                    ocdNow.oName = strOName;
                                    ocdNow.iCity = iSend;
                                    listOCD.Add(ocdNow);
                                }
                                // The first row for a name creates the entry with that row's
                                // counts and zeroed time sums, and later rows add to it. The
                                // default comparer is case-sensitive, so names that differ only in
                                // case become separate entries here.
                                if (!dicOQ.ContainsKey(strOName))
                                {
                                    OperatorQuality oQNow = new OperatorQuality();
                                    oQNow.oName = strOName;
                                    oQNow.cntSend = iSend;
                                    oQNow.cntResponse = iResponse;
                                    oQNow.cntResponseTimeOut = iTimeOut;
                                    oQNow.AvgResponse = 0;
                                    oQNow.AvgFirstResponse = 0;
                                    oQNow.AvgResponseLeave = 0;
                                    dicOQ.Add(strOName, oQNow);
                                }
                                else
                                {
                                    OperatorQuality oQNow = dicOQ[strOName];
                                    oQNow.cntSend = oQNow.cntSend + iSend;
                                    oQNow.cntResponse = oQNow.cntResponse + iResponse;
                                    oQNow.cntResponseTimeOut = oQNow.cntResponseTimeOut + iTimeOut;
                                }
                            }
                            sdrNow.Close();
                        }
                    }
                    connInst.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure while reading ends this pass with the rows gathered so far, and the
                // method goes on to the next pass.
                MyDeBug.debug("GetOperatorQualityJSON " + ex.ToString());
            }
            {
                // Second pass: service status rows per operator, used to sum the seconds each
                // operator spent in statuses 1, 2 and 3.
                StringBuilder oSQLNowTwo = new StringBuilder();
                oSQLNowTwo.Append(" SELECT ");
                oSQLNowTwo.Append(" operatorname ");
                oSQLNowTwo.Append(" ,sa_dialnumber ");
                oSQLNowTwo.Append(" ,sa_callintime ");
                oSQLNowTwo.Append(" ,sa_servicestatus ");
                oSQLNowTwo.Append(" FROM m_serviceda ");
                oSQLNowTwo.Append(" WHERE operatorname!='' ");
                oSQLNowTwo.Append(" AND date(sa_callintime) BETWEEN ? AND ? ");
                SQLiteParameter[] paTelService = new SQLiteParameter[] {
                    new SQLiteParameter("dtStart", DbType.Date),
                    new SQLiteParameter("dtEnd", DbType.Date)
                };
                // Starting one day before dtStart lets the walk see the status already in effect
                // when the range opens. The part of that span before dtStart is cut off by the
                // clamping further down.
                paTelService[0].Value = dtStart.AddDays(-1);
                paTelService[1].Value = dtEnd;
                // Converts a cell to int. Null gives 0, a boxed int is unboxed, and anything else
                // goes through its string form, where an empty or non-numeric string gives 0. A
                // boxed long is not an int, so it takes the string path; DBNull becomes an empty
                // string and so 0.
                Func<object, int> fSQLInt = (object _o) =>
                {
                    if (_o == null)
                    {
                        return 0;
                    }
                    if (_o.GetType() == typeof(int))
                    {
                        return (int)_o;
                    }
                    string s1 = _o.ToString();
                    if (string.IsNullOrEmpty(s1))
                    {
                        return 0;
                    }
                    int iSQLInt = 0;
                    if (int.TryParse(s1, out iSQLInt))
                    {
                        return iSQLInt;
                    }
                    else
                    {
                        return 0;
                    }
                };
                // Each tuple holds operator name, status and call-in time, kept in the order the
                // reader returned the rows.
                List<Tuple<string, int, DateTime>> listTels = new List<Tuple<string, int, DateTime>>();
                try
                {
                    string auth = PublicClass.historyfilepwd;
                    using (SQLiteConnection connInst = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, auth)))
                    {
                        connInst.Open();
                        using (SQLiteCommand cmdInst = new SQLiteCommand(connInst))
                        {
                            cmdInst.CommandText = "PRAGMA synchronous=off";
                            cmdInst.ExecuteNonQuery();
                            cmdInst.CommandText = oSQLNowTwo.ToString();
                            cmdInst.CommandType = CommandType.Text;
                            foreach (SQLiteParameter spNow in paTelService)
                            {
                                cmdInst.Parameters.Add(spNow);
                            }
                            using (SQLiteDataReader sdrNow = (SQLiteDataReader)cmdInst.ExecuteReader())
                            {
                                string strOPhone = null;
                                int iSAStatus = 0;
                                DateTime dtCallIn = DateTime.MinValue;
                                while (sdrNow.Read())
                                {
                                    try
                                    {
                                        iSAStatus = fSQLInt(sdrNow["sa_servicestatus"]);
                                        strOPhone = sdrNow["operatorname"].ToString();
                                        // The direct cast throws when sa_callintime does not come
                                        // back as a DateTime. The catch then skips just that row.
                                        dtCallIn = (DateTime)sdrNow["sa_callintime"];
                                        listTels.Add(new Tuple<string, int, DateTime>(strOPhone, iSAStatus, dtCallIn));
                                    }
                                    catch (Exception exFor)
                                    {
                                        MyDeBug.debug("GetOperatorQualityJSON " + exFor.ToString());
                                    }
                                }
                                sdrNow.Close();
                            }
                        }
                        connInst.Close();
                    }
                }
                catch (Exception ex)
                {
                    MyDeBug.debug("GetOperatorQualityJSON " + ex.ToString());
                }
                // State carried from the previous row of the walk: its status, its time and its
                // resolved operator key.
                int iLastStatus = 0;
                DateTime dtLast = DateTime.MinValue;
                string strLastOName = "";
                // Returns the name itself when it is a key. Otherwise it returns the first key
                // equal to it after ToUpper on both, or an empty string when none matches.
                Func<Dictionary<string, OperatorQuality>, string, string> fGetDictionaryVal = (Dictionary<string, OperatorQuality> dicCheck, string strOName) =>
                {
                    if (dicCheck.ContainsKey(strOName)) { return strOName; }
                    else
                    {
                        string strGet = "";
                        foreach (KeyValuePair<string, OperatorQuality> kvOq in dicCheck)
                        {
                            if (kvOq.Key.ToUpper().Equals(strOName.ToUpper()))
                            {
                                strGet = kvOq.Key;
                                break;
                            }
                        }
                        return strGet;
                    }
                };
                // Resolves a name to an existing key, or adds a zeroed entry under the name as
                // given. The returned key is therefore present in dicOQ, so the indexer lookups in
                // the walk below find it.
                Func<string, string> fGetOrAddOperator = (string strOName) =>
                {
                    string strFound = fGetDictionaryVal(dicOQ, strOName);
                    if ((strFound ?? "").Length == 0)
                    {
                        OperatorQuality oQNow = new OperatorQuality();
                        oQNow.oName = strOName;
                        oQNow.cntSend = 0;
                        oQNow.cntResponse = 0;
                        oQNow.cntResponseTimeOut = 0;
                        oQNow.AvgResponse = 0;
                        oQNow.AvgFirstResponse = 0;
                        oQNow.AvgResponseLeave = 0;
                        dicOQ.Add(strOName, oQNow);
                        strFound = strOName;
                    }
                    return strFound;
                };
                // Each row closes the span opened by the previous row, and the time between them
                // is credited to the previous row's status. Consecutive rows are compared in list
                // order, so the sums depend on one operator's rows arriving together and in time
                // order.
                foreach (Tuple<string, int, DateTime> t1Now in listTels)
                {
                    string strONow = t1Now.Item1;
                    int iNow = t1Now.Item2;
                    DateTime dtNow = t1Now.Item3;
                    if ((strLastOName ?? "").Length == 0)
                    {
                        // With no previous operator, the row just opens a span and no time is
                        // counted.
                        strLastOName = fGetOrAddOperator(strONow);
                    }
                    else if (strLastOName == strONow)
                    {
                        // Same operator as before. The comparison is exact against the resolved
                        // previous key, so a name that differs only in case falls to the
                        // operator-change branch instead.
                        string strOInGet = fGetOrAddOperator(strONow);
                        // A span ending at or before dtStart lies wholly outside the range and
                        // adds nothing.
                        if (dtNow > dtStart)
                        {
                            OperatorQuality oQInst = dicOQ[strOInGet];
                            // The span start is clamped to dtStart. Example: dtStart is midnight,
                            // the previous row was at 23:00 the evening before and this row is at
                            // 01:00, so 3600 seconds are counted instead of 7200.
                            TimeSpan tsNowOne = dtNow - (dtLast > dtStart ? dtLast : dtStart);
                            // Status 1 feeds AvgResponse, 2 feeds AvgFirstResponse and 3 feeds
                            // AvgResponseLeave; any other previous status adds nothing. In this
                            // method these fields hold running sums of seconds, not averages.
                            if (iLastStatus == 1)
                            {
                                oQInst.AvgResponse = oQInst.AvgResponse + tsNowOne.TotalSeconds;
                            }
                            else if (iLastStatus == 2)
                            {
                                oQInst.AvgFirstResponse = oQInst.AvgFirstResponse + tsNowOne.TotalSeconds;
                            }
                            else if (iLastStatus == 3)
                            {
                                oQInst.AvgResponseLeave = oQInst.AvgResponseLeave + tsNowOne.TotalSeconds;
                            }
                        }
                        strLastOName = strOInGet;
                    }
                    else
                    {
                        // Operator changed: the previous operator's open span is closed at dtEnd
                        // if its status was 1, 2 or 3. This happens only when dtEnd is already
                        // earlier than the current time.
                        if ((iLastStatus == 1 || iLastStatus == 2 || iLastStatus == 3) && dtEnd < DateTime.Now)
                        {
                            OperatorQuality oQInst = dicOQ[strLastOName];
                            // The closing span runs from the later of the previous row's time and
                            // dtStart up to dtEnd.
                            TimeSpan tsNowOne = dtEnd - (dtLast > dtStart ? dtLast : dtStart);
                            if (iLastStatus == 1)
                            {
                                oQInst.AvgResponse = oQInst.AvgResponse + tsNowOne.TotalSeconds;
                            }
                            else if (iLastStatus == 2)
                            {
                                oQInst.AvgFirstResponse = oQInst.AvgFirstResponse + tsNowOne.TotalSeconds;
                            }
                            else
                            {
                                // The outer condition limits the status to 1, 2 or 3, so this
                                // branch handles status 3.
                                oQInst.AvgResponseLeave = oQInst.AvgResponseLeave + tsNowOne.TotalSeconds;
                            }
                        }
                        // The new operator opens a span at this row, with no time counted for it
                        // yet.
                        strLastOName = fGetOrAddOperator(strONow);
                    }
                    // Whichever branch ran, this row becomes the previous row for the next one.
                    iLastStatus = iNow;
                    dtLast = dtNow;
                }
            }
            // iBigAVG and iBigAVGCt stay 0 and strSecondTime stays empty when the callback pass
            // produces nothing to average or rank.
            int iBigAVG = 0;
            int iBigAVGCt = 0;
            string strSecondTime = "";
            {
                // Third pass: callback rows are paired per visitor to measure, in whole seconds,
                // how long an operator took to answer after a state 2 row.
                StringBuilder oSQL3 = new StringBuilder();
                oSQL3.Append(" SELECT ");
                oSQL3.Append(" operatorname ");
                oSQL3.Append(" ,visitorid ");
                oSQL3.Append(" ,servicestate ");
                oSQL3.Append(" ,visitortime ");
                oSQL3.Append(" ,servicetime ");
                oSQL3.Append(" FROM m_callback ");
                oSQL3.Append(" WHERE operatorname!='' ");
                oSQL3.Append(" AND date(visitortime) BETWEEN ? AND ? ");
                // The pairing relies on this ordering, because each gap is measured from an anchor
                // row to a later row of the same visitor.
                oSQL3.Append(" ORDER BY servicetime ");
                SQLiteParameter[] paEnterMessage = new SQLiteParameter[] {
                    new SQLiteParameter("dtStart", DbType.Date),
                    new SQLiteParameter("dtEnd", DbType.Date)
                };
                paEnterMessage[0].Value = dtStart;
                paEnterMessage[1].Value = dtEnd;
                // Both map an operator name to its list of gaps in seconds. dicResponse gets every
                // measured gap, while dicFirst gets only the first gap after tracking of a visitor
                // starts.
                Dictionary<string, List<int>> dicResponse = new Dictionary<string, List<int>>();
                Dictionary<string, List<int>> dicFirst = new Dictionary<string, List<int>>();
                try
                {
                    string auth = PublicClass.historyfilepwd;
                    using (SQLiteConnection connInst = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, auth)))
                    {
                        connInst.Open();
                        using (SQLiteCommand cmdInst = new SQLiteCommand(connInst))
                        {
                            cmdInst.CommandText = "PRAGMA synchronous=off";
                            cmdInst.ExecuteNonQuery();
                            cmdInst.CommandText = oSQL3.ToString();
                            cmdInst.CommandType = CommandType.Text;
                            foreach (SQLiteParameter spNow in paEnterMessage)
                            {
                                cmdInst.Parameters.Add(spNow);
                            }
                            // Pairing state: dtTempOne is the anchor time, strGuestTwo the tracked
                            // visitor, iCallInLevel the state of the last accepted row (0 before
                            // any), and bGetFirst marks that the next gap is the visitor's first.
                            DateTime dtTempOne = DateTime.MinValue;
                            string strGuestTwo = "";
                            int iCallInLevel = 0;
                            bool bGetFirst = false;
                            using (SQLiteDataReader sdrNow = (SQLiteDataReader)cmdInst.ExecuteReader())
                            {
                                while (sdrNow.Read())
                                {
                                    int iMemb = 0;
                                    int.TryParse(sdrNow["servicestate"].ToString(), out iMemb);
                                    string strMinGuest = sdrNow["visitorid"].ToString();
                                    string strDateLongTime = sdrNow["servicetime"].ToString();
                                    DateTime dtLongTime = DateTime.MinValue;
                                    // An empty or unparseable servicetime leaves DateTime.MinValue
                                    // as this row's time.
                                    if ((strDateLongTime ?? "").Length > 0)
                                    {
                                        DateTime.TryParse(strDateLongTime, out dtLongTime);
                                    }
                                    string strVisitorTime = "";
                                    try
                                    {
                                        strVisitorTime = sdrNow["visitortime"].ToString();
                                    }
                                    catch { }
                                    // Rows without a visitor time are ignored and do not change
                                    // the pairing state.
                                    if ((strVisitorTime ?? "").Length == 0)
                                    {
                                        continue;
                                    }
                                    string strOperatorName = sdrNow["operatorname"].ToString();
                                    // With nothing tracked, any row whose state is not 3 starts
                                    // tracking its visitor. The level is set to 2 whatever the
                                    // row's own state was, so the visitor's next row with a state
                                    // other than 2 is timed from here.
                                    if (iCallInLevel == 0)
                                    {
                                        if (iMemb == 3)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            bGetFirst = true;
                                            dtTempOne = dtLongTime;
                                            iCallInLevel = 2;
                                            strGuestTwo = strMinGuest;
                                        }
                                    }
                                    else
                                    {
                                        // Only one visitor is tracked at a time; rows of other
                                        // visitors are handled in the else branch below.
                                        if (strMinGuest.Equals(strGuestTwo))
                                        {
                                            // A repeat of the current state is ignored, so the
                                            // anchor stays at the first row of a run.
                                            if (iCallInLevel == iMemb)
                                            {
                                                continue;
                                            }
                                            else if (iMemb == 2)
                                            {
                                                // A new state 2 row moves the anchor to this row.
                                                // Gaps after it are timed from here and no longer
                                                // count as first gaps.
                                                dtTempOne = dtLongTime;
                                                iCallInLevel = iMemb;
                                                bGetFirst = false;
                                            }
                                            else
                                            {
                                                // A row without an operator name is skipped and does
                                                // not move the anchor.
                                                if ((strOperatorName ?? "").Length == 0)
                                                {
                                                    continue;
                                                }
                                                // Example for one visitor and operator A: state 2 at
                                                // 10:00:00 starts tracking, and state 1 at 10:00:30
                                                // records 30 in both dicFirst and dicResponse. State
                                                // 2 at 10:01:00 then moves the anchor, and state 1
                                                // at 10:01:45 records 45 in dicResponse only. The
                                                // int cast drops fractional seconds.
                                                TimeSpan ts = dtLongTime - dtTempOne;
                                                int iSeconds = (int)ts.TotalSeconds;
                                                if (bGetFirst)
                                                {
                                                    if (dicFirst.ContainsKey(strOperatorName))
                                                        dicFirst[strOperatorName].Add(iSeconds);
                                                    else
                                                        dicFirst.Add(strOperatorName, new List<int> { iSeconds });
                                                }
                                                if (dicResponse.ContainsKey(strOperatorName))
                                                    dicResponse[strOperatorName].Add(iSeconds);
                                                else
                                                    dicResponse.Add(strOperatorName, new List<int> { iSeconds });
                                                // The measured row becomes the new anchor and its
                                                // state the new level, so a following row with yet
                                                // another state is timed from here.
                                                dtTempOne = dtLongTime;
                                                iCallInLevel = iMemb;
                                                bGetFirst = false;
                                            }
                                        }
                                        else
                                        {
                                            // A row of another visitor replaces the tracked one
                                            // only when its state is 2, which opens a fresh first
                                            // gap. Other rows of untracked visitors are skipped.
                                            if (iMemb == 2)
                                            {
                                                dtTempOne = dtLongTime;
                                                iCallInLevel = iMemb;
                                                strGuestTwo = strMinGuest;
                                                bGetFirst = true;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                sdrNow.Close();
                            }
                        }
                        connInst.Close();
                    }
                }
                catch (Exception ex)
                {
                    MyDeBug.debug("GetOperatorQualityJSON " + ex.ToString());
                }
                // Both figures are pooled over all gaps of all operators, not averaged per
                // operator first. Example: A has 30 and 10 and B has 20, so the result is 60 / 3 =
                // 20.
                try
                {
                    if (dicFirst.Count() > 0)
                    {
                        double bigFor = 0;
                        int iBigCt = 0;
                        foreach (KeyValuePair<string, List<int>> kvNow in dicFirst)
                        {
                            if (kvNow.Value != null && kvNow.Value.Count() > 0)
                            {
                                // Enumerable.Sum over int is checked, so an overflowing total
                                // throws. The catch below then logs it, and any figure not yet
                                // computed stays 0.
                                bigFor += kvNow.Value.Sum();
                                iBigCt += kvNow.Value.Count();
                            }
                        }
                        if (iBigCt > 0)
                            iBigAVG = (int)(bigFor / iBigCt);
                    }
                    if (dicResponse.Count() > 0)
                    {
                        double bigFor = 0;
                        int iBigCt = 0;
                        foreach (KeyValuePair<string, List<int>> kvNow in dicResponse)
                        {
                            if (kvNow.Value != null && kvNow.Value.Count() > 0)
                            {
                                bigFor += kvNow.Value.Sum();
                                iBigCt += kvNow.Value.Count();
                            }
                        }
                        if (iBigCt > 0)
                            iBigAVGCt = (int)(bigFor / iBigCt);
                    }
                }
                catch (Exception ex)
                {
                    MyDeBug.debug("GetOperatorQualityJSON " + ex.ToString());
                }
                // These assignments also run when the callback query failed, in which case both
                // dictionaries are empty.
                anVar.dicFirst = dicFirst;
                anVar.dicResponse = dicResponse;
                // The ranking covers every operator in dicOQ, including ones the second pass added
                // with zero counts, ordered by total response count from highest to lowest.
                // OrderByDescending is stable, so ties keep the dictionary's enumeration order.
                anVar.listOrder = dicOQ.Values.ToList().OrderByDescending(p => p.cntResponse).ToList();
                // Gives one operator's average from a gap dictionary. It returns 0 for a blank
                // name, a null or empty dictionary, a missing name, or a null or empty list.
                Func<Dictionary<string, List<int>>, string, int> fChooseOName = (Dictionary<string, List<int>> dicData, string strChooseName) =>
                {
                    if (strChooseName == null || strChooseName.Trim().Length == 0 || dicData == null || dicData.Count == 0)
                    {
                        return 0;
                    }
                    else if (!dicData.ContainsKey(strChooseName))
                    {
                        return 0;
                    }
                    else if (dicData[strChooseName] == null || dicData[strChooseName].Count == 0)
                    {
                        return 0;
                    }
                    // Sum and Count are both int, so the division truncates before the value
                    // reaches the double: gaps of 5 and 6 give 5.
                    double dNowAVR = dicData[strChooseName].Sum() / dicData[strChooseName].Count;
                    return (int)dNowAVR;
                };
                anVar.GetSecondAVG = fChooseOName;
                // The selector anVar.sr yields one element per ranked operator, and these are
                // joined with commas in ranking order.
                strSecondTime = string.Join(",", anVar.listOrder.Select(anVar.sr));
            }
            // Lists each calendar day from the earlier bound to the later, both inclusive, after
            // dropping the time of day and swapping reversed bounds. Example: 10:00 on one day to
            // 08:00 two days later gives three dates at midnight.
            Func<DateTime, DateTime, List<DateTime>> getBetweenTime = (DateTime dtOne, DateTime dtTwo) =>
            {
                List<DateTime> listForDate = new List<DateTime>();
                int iDay = 0;
                DateTime dtStart2 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dtEnd2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (dtStart2 > dtEnd2)
                {
                    DateTime dtTemp = dtStart2;
                    dtStart2 = dtEnd2;
                    dtEnd2 = dtTemp;
                }
                while (dtStart2 <= dtEnd2)
                {
                    iDay++;
                    if (!listForDate.Contains(dtStart2))
                    {
                        listForDate.Add(dtStart2);
                    }
                    dtStart2 = dtStart2.AddDays(1);
                }
                return listForDate;
            };
            List<DateTime> listDate = getBetweenTime(dtStart, dtEnd);
            StringBuilder stbLine = new StringBuilder();
            // Every day lists the same first ten operators of the ranking, or all of them when
            // there are fewer, in ranking order.
            int iTopCount = anVar.listOrder.Count >= 10 ? 10 : anVar.listOrder.Count;
            foreach (DateTime dNow in listDate)
            {
                ao aoDay = new ao();
                aoDay.ss = anVar;
                aoDay.item = dNow;
                // Each day becomes an object with its date and a data array. The date text comes
                // from a fixed numeric pattern, so it is written without escaping.
                stbLine.Append("{\"date\":\"" + aoDay.item.ToString("yyyy-MM-dd") + "\",\"data\":[");
                StringBuilder stbCell = new StringBuilder();
                ap apIndex = new ap();
                apIndex.st = aoDay;
                // The loop counter lives on apIndex, so the predicates apIndex.su and apIndex.sv
                // can read the current operator index and, through apIndex.st, the current day
                // whenever Any and Find call them.
                for (apIndex.i = 0; apIndex.i < iTopCount; apIndex.i++)
                {
                    int iChatCount = 0;
                    // The value stays 0 unless apIndex.su matches some entry. In that case it is
                    // the iCity of the first entry that apIndex.sv matches, and any later matches
                    // are ignored.
                    if (listOCD.Any(apIndex.su))
                    {
                        iChatCount = listOCD.Find(apIndex.sv).iCity;
                    }
                    // The operator name is escaped with JavaScriptStringEncode because it sits
                    // inside a JSON string literal.
                    stbCell.Append("{\"name\":\"" + HttpUtility.JavaScriptStringEncode(anVar.listOrder[apIndex.i].oName) + "\",\"value\":" + iChatCount.ToString() + "},");
                }
                // Drops the comma after the last cell. With no ranked operators, the data array
                // stays empty.
                if (stbCell.Length > 0)
                {
                    stbCell.Remove(stbCell.Length - 1, 1);
                }
                stbLine.Append(stbCell.ToString());
                stbLine.Append("]},");
            }
            // Drops the comma after the last day. The day objects stay comma-separated, with no
            // enclosing brackets.
            if (stbLine.Length > 0)
            {
                stbLine.Remove(stbLine.Length - 1, 1);
            }
            // response carries the pooled first-gap average and secondresponse the pooled all-gap
            // average, both in whole seconds. Both are 0 when there is no callback data.
            string strReturn = "<tempset>"
                    + "<websiteid>" + PublicClass.websiteid + "</websiteid>"
                    + "<response>" + iBigAVG + "</response>"
                    + "<secondresponse>" + iBigAVGCt + "</secondresponse>"
                     + "<secondtime>" + strSecondTime + "</secondtime>"
                    + "<msghtml>" + stbLine.ToString() + "</msghtml>"
                + "</tempset>";
            return strReturn;
        }

    }
}
