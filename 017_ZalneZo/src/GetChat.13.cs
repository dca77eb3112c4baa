/*
 * Builds and runs a per-day or per-hour statistics query over the site's SQLite data, then hands
 * the three resulting series and their labels on as one string. tf parses the time range and picks
 * the bucket size. For each bucket it appends one fragment to each of three SQL strings, with
 * conditions from BuildConditions. It runs the joined text, reads one named column from each of
 * three named tables, and joins the values, labels and mode with a fixed separator. Escape and
 * Number shape user values before they go into the SQL text, and GetText supplies every literal by
 * id.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Data.SQLite;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;

using NPOI.SS.UserModel;

using NPOI.XSSF.UserModel;
using NPOI.SS.Util;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    public partial class GetChat : Net.HtmlUI.JSObject
    {
        private sealed partial class ay
        {
            internal void tf()
            {
                string sql = "";
                try
                {
                    DateTime startTime = DateTime.MinValue;
                    DateTime endTime = DateTime.MinValue;
                    // A failed parse leaves the value at DateTime.MinValue, so if both parses fail
                    // the span is zero and hour mode is chosen.
                    DateTime.TryParse(strStartTime, out startTime);
                    DateTime.TryParse(strEndTime, out endTime);
                    TimeSpan span = endTime.Subtract(startTime);
                    // Days is truncated, so any range shorter than a full day counts as zero, even
                    // across midnight.
                    int count = span.Days;
                    int mode = 1;
                    // A zero-day range becomes 24 hourly buckets from startTime (mode 2).
                    // Otherwise the range is counted inclusively, so start and end three days
                    // apart give four daily buckets (mode 1).
                    if (count == 0)
                    {
                        count = 24;
                        mode = 2;
                    }
                    else
                    {
                        // A negative span stays at zero or below after the increment, so the loop
                        // below never runs.
                        count++;
                    }

                    DataSet dataSet = new DataSet();
                    string sql1 = "";
                    string sql2 = "";
                    string sql3 = "";
                    JArray labels = new JArray();

                    // filter gathers the study and product-type fragments once, and
                    // BuildConditions appends it to every bucket's conditions.
                    string filter = "";
                    if (!string.IsNullOrEmpty(isstydy))
                    {
                        if (isstydy.Equals(GetText(45444)))
                        {
                            filter = GetText(46626);
                        }
                        else
                        {
                            filter = GetText(46658);
                        }
                    }
                    if (!string.IsNullOrEmpty(producttype))
                    {
                        // Two specific product-type texts take their own branches. The first adds
                        // a fixed fragment without the value; the others embed the escaped value
                        // and differ only in the closing fragment.
                        if (producttype == GetText(46738))
                        {
                            filter = filter + GetText(110096);
                        }
                        else if (producttype == GetText(46782))
                        {
                            filter = filter + GetText(46806) + Escape(producttype) + GetText(46884);
                        }
                        else
                        {
                            filter = filter + GetText(46806) + Escape(producttype) + GetText(46728);
                        }
                    }

                    if (mode == 1)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            string day = startTime.AddDays(i).ToString(GetText(84816));
                            // The conditions are rebuilt on every pass even though its inputs
                            // don't change inside the loop.
                            string conditions = BuildConditions(false, filter);
                            sql1 += GetText(110128) + day + GetText(110252) + day + GetText(110312) + conditions;
                            sql2 += GetText(110128) + day + GetText(110252) + day + GetText(110666) + conditions;
                            sql3 += GetText(110128) + day + GetText(110252) + day + GetText(110726) + conditions;
                            // The extra fragment is added only in day mode, after the conditions.
                            // An empty ismobile adds nothing, and a non-empty value adds a fixed
                            // fragment, not the value itself.
                            if (ismobile != GetText(7678))
                            {
                                string mobile = string.IsNullOrEmpty(ismobile) ? "" : GetText(110780);
                                sql1 += mobile;
                                sql2 += mobile;
                                sql3 += mobile;
                            }
                            // Day labels count from 1, so a four-day range yields labels 1 to 4
                            // with the suffix.
                            labels.Add((i + 1).ToString() + GetText(110814));
                        }
                    }
                    else if (mode == 2)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            string hour = startTime.AddHours(i).ToString(GetText(110820));
                            string conditions = BuildConditions(true, filter);
                            sql1 += GetText(110128) + hour + GetText(110850) + hour + GetText(110906) + conditions;
                            sql2 += GetText(110128) + hour + GetText(110850) + hour + GetText(111036) + conditions;
                            sql3 += GetText(110128) + hour + GetText(110850) + hour + GetText(111090) + conditions;
                            // Hour labels count from 0, giving 0 to 23 with the suffix.
                            labels.Add(i.ToString() + GetText(111138));
                        }
                    }
                    // Each string loses its last ten characters. If no bucket was appended the
                    // string is empty, Substring throws, and the catch below handles it.
                    sql1 = sql1.Substring(0, sql1.Length - 10);
                    sql2 = sql2.Substring(0, sql2.Length - 10);
                    sql3 = sql3.Substring(0, sql3.Length - 10);

                    // sql keeps the joined text so the catch block can pass it on. If an exception
                    // happens earlier, it is still the empty string.
                    sql = sql1 + GetText(47280) + sql2 + GetText(47280) + sql3;
                    string dbPath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + GetText(1706), GetText(1728));
                    using (SQLiteConnection conn = new SQLiteConnection(GetText(1426) + dbPath))
                    {
                        conn.Open();
                        using (SQLiteTransaction trans = conn.BeginTransaction())
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                // The same three queries, joined with the same separator, become
                                // the command text. string.Format with no arguments treats braces
                                // in the text as format items.
                                cmd.CommandText = string.Format(sql1 + GetText(47280) + sql2 + GetText(47280) + sql3);
                                SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                                // The adapter and the empty DataSet go to a helper. The tables
                                // read below are looked up by name in dataSet afterward.
                                BOxWw5pZWFcYn4dsFgA(adapter, dataSet);
                            }
                        }
                    }

                    // The three series come from separately named tables, in the same order as
                    // sql1, sql2 and sql3.
                    DataTable table1 = (DataTable)p02rkXp2nttlRWJP2jc(SBH78ZpQFHrvi4Rcncm(dataSet), GetText(111144));
                    DataTable table2 = (DataTable)p02rkXp2nttlRWJP2jc(SBH78ZpQFHrvi4Rcncm(dataSet), GetText(111158));
                    DataTable table3 = (DataTable)p02rkXp2nttlRWJP2jc(SBH78ZpQFHrvi4Rcncm(dataSet), GetText(111174));
                    JArray values1 = new JArray();
                    JArray values2 = new JArray();
                    JArray values3 = new JArray();
                    for (int i = 0; i < m8sUcjperRmJP7BNFlq(XC5iStpV97lSaKiK8p0(table1)); i++)
                    {
                        // Each loop reads the same named field from every index of its table and
                        // stores it as text, so series lengths follow the row counts.
                        values1.Add(Vc6WfWpCtpcO2Pcsux9(YluhJcp1KYsmrTsgvMY(XC5iStpV97lSaKiK8p0(table1), i), GetText(111190)).ToString());
                    }
                    for (int i = 0; i < m8sUcjperRmJP7BNFlq(XC5iStpV97lSaKiK8p0(table2)); i++)
                    {
                        values2.Add(Vc6WfWpCtpcO2Pcsux9(YluhJcp1KYsmrTsgvMY(XC5iStpV97lSaKiK8p0(table2), i), GetText(111190)).ToString());
                    }
                    for (int i = 0; i < m8sUcjperRmJP7BNFlq(XC5iStpV97lSaKiK8p0(table3)); i++)
                    {
                        values3.Add(Vc6WfWpCtpcO2Pcsux9(YluhJcp1KYsmrTsgvMY(XC5iStpV97lSaKiK8p0(table3), i), GetText(111190)).ToString());
                    }

                    // The payload joins values1, values2, values3, labels and mode with one
                    // separator between a leading and a closing fragment. Its receiver is reached
                    // through te.pForm.
                    AHodTHpaoSLlRJ5b7Qf(euuy6Ip4vkXAbfu0IwC(Irgn0VpcMsjcjb5L2J9(iN6vmmpSXd380u4eSI1(te.pForm)), GetText(1634)),
                        GetText(111212) + (string)cOf67spvbpH1I5oEgt7(values1)
                        + GetText(45580) + (string)cOf67spvbpH1I5oEgt7(values2)
                        + GetText(45580) + (string)cOf67spvbpH1I5oEgt7(values3)
                        + GetText(45580) + (string)cOf67spvbpH1I5oEgt7(labels)
                        + GetText(45580) + mode.ToString() + GetText(1700));
                }
                catch (Exception ex)
                {
                    // The message id and the exception go to one helper, and the SQL text goes to
                    // another.
                    PwVwtBpjg9Vc6VOw6Ba(GetText(111238), ex);
                    YCUFT5pUxCcPJkY7CsV(sql);
                }
            }

            private string BuildConditions(bool byHour, string filter)
            {
                // byHour swaps the fragment ids for the three text filters and their closing
                // fragment. The message-count ranges use the same ids in both modes.
                string close = GetText(byHour ? 110948 : 82242);
                string conditions = "";
                conditions += string.IsNullOrEmpty(cid) ? "" : GetText(byHour ? 110924 : 110336) + Escape(cid) + close;
                conditions += string.IsNullOrEmpty(keyword) ? "" : GetText(byHour ? 110956 : 110358) + Escape(keyword) + close;
                conditions += string.IsNullOrEmpty(nowcusname) ? "" : GetText(byHour ? 110998 : 110398) + Escape(nowcusname) + close;
                // A range is added only when its minimum is given. A missing maximum falls back to
                // a fixed fragment. A whitespace-only value passes the emptiness check but makes
                // Number throw.
                conditions += string.IsNullOrEmpty(cusmsgcount) ? "" : GetText(110434) + Number(cusmsgcount) + GetText(110514) + (string.IsNullOrEmpty(cusmsgcountmax) ? GetText(110530) : Number(cusmsgcountmax)) + GetText(82242);
                conditions += string.IsNullOrEmpty(vismsgcount) ? "" : GetText(110546) + Number(vismsgcount) + GetText(110626) + (string.IsNullOrEmpty(vismsgcountmax) ? GetText(110530) : Number(vismsgcountmax)) + GetText(82242);
                conditions += filter;
                // Every conditions string ends with the same final fragment, after the shared
                // filter.
                conditions += GetText(110640);
                return conditions;
            }

            private static string Escape(string value)
            {
                // Doubling single quotes lets a value sit inside a single-quoted SQL literal, so
                // O'Neil becomes O''Neil. A null stays null and concatenates as nothing.
                return value == null ? null : value.Replace("'", "''");
            }

            private static string Number(string value)
            {
                // Parsing with the invariant culture and re-formatting turns 1,000.50 into
                // 1000.50. Text that isn't a number throws FormatException, which reaches the
                // catch in tf.
                return decimal.Parse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }

            private static string GetText(int id)
            {
                // Every literal in the class comes through this lookup by numeric id, with the
                // result cast to string.
                return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
            }
        }
    }
}
