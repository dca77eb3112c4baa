/*
 * Builds a chat session statistics query against a site's local SQLite database and pushes the
 * results into an embedded browser frame for spreadsheet export. ExportExcel turns the date range
 * into per-day or per-hour columns and gathers the optional filters into one SQL fragment with
 * named parameters. It then runs three variants of the same query: all sessions, mobile sessions
 * (ismobileclient=1) and non-mobile sessions (ismobileclient=0). The tt values, the column labels
 * and the grouping mode are serialized to JSON and passed to window.getFileData in the ExcelInfo
 * frame. ToSqlNumber turns numeric filter strings into long values before they are bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Net.HtmlUI;
using System.Threading.Tasks;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ZalneZo
{
    public partial class GetChat : JSObject
    {


        /// <summary>
        /// Because the method is async void, the caller cannot await it; all work runs on a
        /// background task, and any exception raised inside is logged rather than passed back.
        /// Every argument is a raw string, and an empty or null filter is skipped.
        /// </summary>
        public async void ExportExcel(
             string strStartTime,
            string strEndTime,
             string cid,
             string keyword,
            string ismobile,
             string nowcusname,
             string cusmsgcount,
             string cusmsgcountmax,
             string vismsgcount,
              string vismsgcountmax,
              string isstydy,
            string producttype)
        {

            await Task.Factory.StartNew(() =>
            {

                String strSql = "";
                try
                {
                    DateTime sdd = DateTime.MinValue;
                    DateTime edd = DateTime.MinValue;
                    // If the text cannot be parsed, TryParse leaves DateTime.MinValue, so a bad
                    // start paired with a good end gives a very large day count.
                    System.DateTime.TryParse(strStartTime, out sdd);
                    System.DateTime.TryParse(strEndTime, out edd);

                    // ts.Days keeps only whole days. Dates three days apart give 3, so days
                    // becomes 4 day columns. The same date gives 0, which switches to hour mode
                    // with days 24 and group 2.
                    TimeSpan ts = edd.Subtract(sdd);
                    int days = ts.Days;
                    int group = 1;
                    if (days == 0)
                    {
                        days = 24;
                        group = 2;
                    }
                    else
                    {
                        days += 1;
                    }

                    DataSet ds = new DataSet();
                    string dsSelectString = "";
                    string dsUnion1 = "";
                    string dsUnion2 = "";
                    JArray jobjarray = new JArray();
                    string strMemo = "";
                    Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                    // An isstydy of "0" selects IsStrSolve=0, and any other non-empty value
                    // selects IsStrSolve=1. This piece has no leading "and", while every later
                    // piece starts with one.
                    if (!string.IsNullOrEmpty(isstydy))
                    {
                        if (isstydy.Equals("0")) strMemo = "IsStrSolve=0 ";
                        else strMemo = "IsStrSolve=1 ";
                    }
                    // "k" only requires a MsgHashCode. Any other value compares the low four bits
                    // of SiteStat with the bound value and then splits on bit 32 of SSRightCode:
                    // set for "c", clear otherwise.
                    if (!string.IsNullOrEmpty(producttype))
                    {
                        if (producttype == "k") strMemo += "and MsgHashCode is not null ";
                        else if (producttype == "c")
                        {
                            strMemo += "and ((SiteStat&15)=@producttype and b.SSRightCode&32=32) ";
                            sqlParams["@producttype"] = ToSqlNumber(producttype);
                        }
                        else
                        {
                            strMemo += "and ((SiteStat&15)=@producttype and b.SSRightCode&32<>32) ";
                            sqlParams["@producttype"] = ToSqlNumber(producttype);
                        }
                    }
                    StringBuilder sbwhere = new StringBuilder();
                    // Each filter adds SQL text with a named placeholder and stores its value in
                    // sqlParams under the same key, so user text is bound as a parameter instead
                    // of being spliced into the SQL.
                    if (!string.IsNullOrEmpty(cid))  //访客ID
                    {
                        strMemo += "and CrNumber=@cid ";
                        sqlParams["@cid"] = cid;
                    }
                    if (!string.IsNullOrEmpty(keyword)) //关键词
                    {
                        strMemo += "and keyword like @keyword ";
                        // Wrapping the keyword in % makes LIKE match it anywhere in the column.
                        sqlParams["@keyword"] = "%" + keyword + "%";
                    }
                    if (!string.IsNullOrEmpty(nowcusname))
                    {
                        strMemo += "and a.SSName like @nowcusname ";
                        sqlParams["@nowcusname"] = "%" + nowcusname + "%";
                    }
                    //会话统计分组
                    if (!string.IsNullOrEmpty(cusmsgcount))
                    {
                        // The range is half-open, [min, max). An empty max becomes 99999999, so in
                        // practice only the lower bound applies.
                        strMemo += "and (NewMsgNum>=@cusmsgcount and  NewMsgNum<@cusmsgcountmax)";
                        sqlParams["@cusmsgcount"] = ToSqlNumber(cusmsgcount);
                        sqlParams["@cusmsgcountmax"] = ToSqlNumber(string.IsNullOrEmpty(cusmsgcountmax) ? "99999999" : cusmsgcountmax);
                    }
                    if (!string.IsNullOrEmpty(vismsgcount))
                    {
                        // Both subqueries count the same messages: MsgRight 'M', Useless not 2,
                        // same site, sent to this session (IdxRecToSS = IdxSS), and sent strictly
                        // between a.DT and a.DT4. The count must be at most @vismsgcount and below
                        // @vismsgcountmax.
                        strMemo += "and ( (select count(SendTime) from Message c where c.MsgRight='M' and c.Useless<>2 and c.SiteId=b.SiteId and c.IdxRecToSS=a.IdxSS and SendTime <a.DT4 and SendTime>a.DT)<=@vismsgcount and  (select count(SendTime) from Message c where c.MsgRight='M' and c.Useless<>2 and c.SiteId=b.SiteId  and c.IdxRecToSS=a.IdxSS and SendTime <a.DT4 and SendTime>a.DT)<@vismsgcountmax )";
                        sqlParams["@vismsgcount"] = ToSqlNumber(vismsgcount);
                        sqlParams["@vismsgcountmax"] = ToSqlNumber(string.IsNullOrEmpty(vismsgcountmax) ? "99999999" : vismsgcountmax);
                    }



                    if (group == 1)  //天
                    {
                        sbwhere.Append("SELECT SUM (");
                        // One quoted, zero-padded name is added per day ('01' to 'NN'), separated
                        // by commas. Each label uses i+1, so with days 4 the labels are 2日 to 5日.
                        for (int i = 1; i <= days; i++)
                        {
                            sbwhere.AppendFormat(" '{0}' ", (i.ToString()).PadLeft(2, '0'));
                            if (i != days) sbwhere.Append(", ");

                            jobjarray.Add(((i + 1).ToString()) + '日');
                        }
                        sbwhere.Append(")  ");
                        // Both date bounds are written straight into the SQL as midnight of the
                        // start and end dates. Any time of day in the inputs is dropped, and the
                        // end date itself falls outside the range.
                        dsSelectString += string.Format(@" select sessionid,dt from Session a,SiteInList b where a.SiteID = b.SiteId   and '{0}' <= dt and dt < '{1}' ", sdd.ToString("yyyy-MM-dd") + " 00:00:00", edd.ToString("yyyy-MM-dd") + " 00:00:00");
                        dsSelectString += strMemo;
                        // In day mode only, an ismobile of "s" limits the query to non-mobile
                        // sessions whose EqINFO is null. A null ismobile throws here and ends up
                        // in the catch block.
                        if (ismobile.Equals("s")) dsSelectString += string.IsNullOrEmpty(ismobile) ? "" : " and EqINFO is null and ismobileclient=0";
                    }
                    else if (group == 2) //小时
                    {
                        sbwhere.Append("SELECT SUM (");
                        // Hour mode loops from 0 through 24 inclusive, which gives 25 columns,
                        // '00' to '24', with labels 0时 to 24时.
                        for (int i = 0; i <= days; i++)
                        {
                            sbwhere.AppendFormat(" '{0}' ", (i.ToString()).PadLeft(2, '0'));
                            if (i != days) sbwhere.Append(", ");

                            jobjarray.Add(((i).ToString()) + "时");
                        }
                        sbwhere.Append(")  ");
                        dsSelectString += string.Format(@"select sessionid,dt from Session a,SiteInList b  where  a.SiteID = b.SiteId  and '{0}' <= dt and dt < '{1}'  ", sdd.ToString("yyyy-MM-dd") + " 00:00:00", edd.ToString("yyyy-MM-dd") + " 00:00:00");
                        dsSelectString += strMemo;

                    }
                    // The mobile flag is appended after all filters, so both variants share every
                    // filter of the base query.
                    dsUnion1 = dsSelectString + " and ismobileclient=1 ";
                    dsUnion2 = dsSelectString + " and ismobileclient=0 ";
                    // Each inner select is grouped by sessionid, so a session counts once before
                    // the outer SUM.
                    string strSqlP = sbwhere.ToString() + "AS tt FROM(" + dsSelectString + " group by sessionid)";
                    string strSqlF = sbwhere.ToString() + "AS tt FROM(" + dsUnion1 + " group by sessionid) ";
                    string strSqlTT = sbwhere.ToString() + "AS tt FROM(" + dsUnion2 + " group by sessionid) ";


                    // The database file is chosen from the current site id joined with
                    // tomatter_CID, and GetServerPath.dealconStr resolves it to a path.
                    string schatid = PublicClass.currentSiteId+ PublicClass.tomatter_CID;
                    string sDBPath = GetServerPath.dealconStr("", PublicClass.CurrentDirectory, schatid, 0);
                    using (SQLiteConnection conn = new SQLiteConnection(("Data source=" + sDBPath)))
                    {
                        PublicClass.ConnectDB();
                        conn.Open();


                        // The transaction is never committed, so disposing it rolls it back; since
                        // the command only reads, nothing changes.
                        using (SQLiteTransaction sqlTran = conn.BeginTransaction())
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                // The three queries are sent as one command joined by union all.
                                // Every collected parameter is bound once, so each placeholder
                                // serves all three parts.
                                cmd.CommandText = string.Format(strSqlP + " union all  " + strSqlF + " union all  " + strSqlTT);
                                foreach (KeyValuePair<string, object> sqlParam in sqlParams)
                                {
                                    cmd.Parameters.AddWithValue(sqlParam.Key, sqlParam.Value);
                                }

                                SQLiteDataAdapter chkda;
                                chkda = new SQLiteDataAdapter(cmd);


                                chkda.Fill(ds);
                            }
                        }
                    }

                    // Tables are read by the default names a data adapter gives result sets. The
                    // tt values of Table, Table1 and Table2 become strings in jobjarrayP,
                    // jobjarrayF and jobjarrayTT, in row order.
                    DataTable dt = ds.Tables["Table"];
                    DataTable dtP = ds.Tables["Table1"];

                    DataTable dtF = ds.Tables["Table2"];

                    JArray jobjarrayP = new JArray();
                    JArray jobjarrayF = new JArray();
                    JArray jobjarrayTT = new JArray();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        jobjarrayP.Add(dt.Rows[i]["tt"].ToString());
                    }
                    for (int i = 0; i < dtP.Rows.Count; i++)
                    {
                        jobjarrayF.Add(dtP.Rows[i]["tt"].ToString());
                    }
                    for (int i = 0; i < dtF.Rows.Count; i++)
                    {
                        jobjarrayTT.Add(dtF.Rows[i]["tt"].ToString());
                    }


                    // Each JSON array is wrapped in single quotes as a JavaScript string literal.
                    // They are followed by the group number (1 for days, 2 for hours) and an empty
                    // final argument.
                    pForm.Chromium.Browser.GetFrame("ExcelInfo").ExecuteJavaScript("window.getFileData('" + JsonConvert.SerializeObject(jobjarrayP) + "','" + JsonConvert.SerializeObject(jobjarrayF) + "','" + JsonConvert.SerializeObject(jobjarrayTT) + "','" + JsonConvert.SerializeObject(jobjarray) + "','" + group + "','')");




                }
                catch (Exception ex)
                {
                    // Failures in parsing, in the query or in the frame call are logged here
                    // together with the exception and never reach the caller.
                    MyDebug.debug("导出到EXCEL表时出现异常：", ex);
                    MyDebug.debug(strSql);
                }
                finally
                {
                    // GC.Collect runs after every export, whether it succeeded or failed.
                    GC.Collect();
                }
            });


        }

        /// <summary>
        /// Returns a long when the whole string parses as one; otherwise it returns the original
        /// string, so a non-numeric value such as "c" is bound as text.
        /// </summary>
        private static object ToSqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, out number)) return number;
            return value;
        }
    }
}
