/*
 * Answers a paged, filtered chat query from the embedded browser and sends the result back as a
 * script call. The single method reads nineteen positional arguments from a JSON array and builds
 * one SQLite command of three statements from filter fragments and named parameters. It reads the
 * site database at a path built from the current site id into a DataSet. The third result set is
 * merged into the second, and its rows are added to the total in the first. Rows become Chat
 * objects, optionally only when a second per-row lookup finds a match. The method pairs them with
 * column definitions from the first report's visible columns and returns them through
 * ExecuteJavaScript.
 */
using ZalneZo;
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {

        /// <summary>
        /// Takes the browser's argument array as an object whose text is JSON. Any failure inside
        /// the try sends an error script instead of data. The script in the finally block is sent
        /// on both paths, after the data or error script.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynGetChatWithPaging(object para)
        {
            // This parse and cast sit before the try, so a payload that is not a JSON array throws
            // out of the method and neither the error script nor the final script is sent.
            JArray obj = (JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(para.ToString());
            try
            {
                // (a call this.queryInterface("echartsOption") stood here: a helper that exists nowhere and whose result was unused)
                string beginTime = obj[0].ToString();
                string endTime = obj[1].ToString();
                string currentPageNo = obj[2].ToString();
                string pageSize = obj[3].ToString();
                string filter_direction = obj[4].ToString();
                // Only this argument is URL-decoded; the others are used exactly as sent.
                string filter_type = HttpUtility.UrlDecode(obj[5].ToString());
                string filter_commentType = obj[6].ToString();
                string filter_chatDataType = obj[7].ToString();
                string dataType = obj[8].ToString();
                string filter_wechatFriend = obj[9].ToString();
                string filter_fileType = obj[10].ToString();
                string filter_zwlx = obj[11].ToString();
                string filter_redPacket = obj[12].ToString();
                string filter_keyword = obj[13].ToString();
                string filter_aceGroupId = obj[14].ToString();
                string filter_phoneNumber = obj[15].ToString();
                string filter_ds = obj[16].ToString();
                string multiData = obj[17].ToString();
                string filter_extra = obj[18].ToString();

                List<Chat> list = new List<Chat>();

                // The count starts from a fixed text and keeps it only if no later step overwrites
                // it from the query or the filtered list.
                string sqlCount = CefSharpLibrary.Globalization.GetString(45444);

                // Runs before the query below opens its own connection; its result is not used in
                // this method.
                GetDta(beginTime, endTime, filter_direction, filter_type, filter_commentType, filter_chatDataType, filter_wechatFriend, filter_fileType, filter_zwlx, filter_redPacket, filter_aceGroupId, filter_keyword);
                // The same database path serves both the main query and the per-row lookup further
                // down.
                string path = PublicClass.currentSiteId + CefSharpLibrary.Globalization.GetString(1706) + CefSharpLibrary.Globalization.GetString(1728);

                System.Data.DataSet ds = new System.Data.DataSet();

                using (var conn = new System.Data.SQLite.SQLiteConnection(CefSharpLibrary.Globalization.GetString(1426) + path))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = new System.Data.SQLite.SQLiteCommand(conn))
                        {
                            // The two fragments receive identical filter pieces, but only the main
                            // one starts with a base condition. The main condition goes into all
                            // three statements and the extra one is appended to the third. Because
                            // both use the same parameter names, one set of bound values serves
                            // every statement.
                            string condition = CefSharpLibrary.Globalization.GetString(45586);
                            string conditionExtra = "";

                            // For direction and type only the SQL fragment is added here; their
                            // parameters are bound after the command text is set, which works
                            // because SQLite parameters are matched by name, not by order.
                            condition += String.IsNullOrEmpty(filter_direction) ? "" : CefSharpLibrary.Globalization.GetString(45732);
                            condition += String.IsNullOrEmpty(filter_type) ? "" : CefSharpLibrary.Globalization.GetString(45764);
                            conditionExtra += String.IsNullOrEmpty(filter_direction) ? "" : CefSharpLibrary.Globalization.GetString(45732);
                            conditionExtra += String.IsNullOrEmpty(filter_type) ? "" : CefSharpLibrary.Globalization.GetString(45764);

                            // Each optional filter from here on adds its fragment and binds its
                            // parameter in the same step. An empty argument therefore leaves out
                            // both, and the command never holds a placeholder without a value.
                            if (!String.IsNullOrEmpty(filter_zwlx))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(45822);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(45822);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(45916), (object)filter_zwlx));
                            }

                            if (!String.IsNullOrEmpty(filter_redPacket))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(45944);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(45944);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(46044), (object)filter_redPacket));
                            }

                            if (!String.IsNullOrEmpty(filter_wechatFriend))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(46078);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(46078);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(46172), (object)filter_wechatFriend));
                            }

                            if (!String.IsNullOrEmpty(filter_fileType))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(46200);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(46200);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(46300), (object)filter_fileType));
                            }

                            if (!String.IsNullOrEmpty(filter_phoneNumber))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(46334);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(46334);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(46422), (object)filter_wechatFriend));
                            }

                            if (!String.IsNullOrEmpty(filter_ds))
                            {
                                condition += CefSharpLibrary.Globalization.GetString(46444);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(46444);
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(46538), (object)filter_fileType));
                            }

                            // Like direction and type, the chat data type gets its fragment now
                            // and its parameter in the block after the paging values.
                            condition += String.IsNullOrEmpty(filter_chatDataType) ? "" : CefSharpLibrary.Globalization.GetString(46566);
                            conditionExtra += String.IsNullOrEmpty(filter_chatDataType) ? "" : CefSharpLibrary.Globalization.GetString(46566);

                            //判断是否有groupid
                            if (!String.IsNullOrEmpty(filter_aceGroupId))
                            {
                                // The group id value picks one of two fixed fragments: one when it
                                // equals the same fixed text the count started from, another for
                                // any other non-empty value. No parameter for the group id is
                                // bound here.
                                if (filter_aceGroupId == CefSharpLibrary.Globalization.GetString(45444))
                                {
                                    condition += CefSharpLibrary.Globalization.GetString(46626);
                                    conditionExtra += CefSharpLibrary.Globalization.GetString(46626);
                                }
                                else
                                {
                                    condition += CefSharpLibrary.Globalization.GetString(46658);
                                    conditionExtra += CefSharpLibrary.Globalization.GetString(46658);
                                }
                            }

                            if (!String.IsNullOrEmpty(filter_extra))
                            {
                                // The free-form extra filter is written straight into the SQL text
                                // with each single quote doubled, so O'Brien becomes O''Brien and
                                // stays inside one SQL string literal.
                                condition += CefSharpLibrary.Globalization.GetString(46688) + filter_extra.Replace("'", "''") + CefSharpLibrary.Globalization.GetString(46728);
                                conditionExtra += CefSharpLibrary.Globalization.GetString(46688) + filter_extra.Replace("'", "''") + CefSharpLibrary.Globalization.GetString(46728);
                            }

                            // Unlike the other filters this tests for the empty string only, so a
                            // keyword is always applied when any text was sent.
                            if (filter_keyword != "")
                            {
                                // One special keyword adds a fixed fragment with no user text. A
                                // second special keyword is inserted as is, which only ever
                                // inserts that fixed text because it matched by equality. Any
                                // other keyword is inserted with its single quotes doubled.
                                if (filter_keyword.Equals(CefSharpLibrary.Globalization.GetString(46738)))
                                {
                                    condition += CefSharpLibrary.Globalization.GetString(46748);
                                    conditionExtra += CefSharpLibrary.Globalization.GetString(46748);
                                }
                                else if (filter_keyword.Equals(CefSharpLibrary.Globalization.GetString(46782)))
                                {
                                    condition += CefSharpLibrary.Globalization.GetString(46806) + filter_keyword + CefSharpLibrary.Globalization.GetString(46884);
                                    conditionExtra += CefSharpLibrary.Globalization.GetString(46806) + filter_keyword + CefSharpLibrary.Globalization.GetString(46884);
                                }
                                else
                                {
                                    condition += CefSharpLibrary.Globalization.GetString(46806) + filter_keyword.Replace("'", "''") + CefSharpLibrary.Globalization.GetString(46728);
                                    conditionExtra += CefSharpLibrary.Globalization.GetString(46806) + filter_keyword.Replace("'", "''") + CefSharpLibrary.Globalization.GetString(46728);
                                }
                            }

                            // A non-empty comment type chooses between two fragments depending on
                            // whether it equals one fixed text. In both cases the value itself is
                            // bound as a parameter further down.
                            if (filter_commentType != CefSharpLibrary.Globalization.GetString(7678))
                            {
                                condition += String.IsNullOrEmpty(filter_commentType) ? "" : CefSharpLibrary.Globalization.GetString(46982);
                                conditionExtra += String.IsNullOrEmpty(filter_commentType) ? "" : CefSharpLibrary.Globalization.GetString(46982);
                            }
                            else
                            {
                                condition += String.IsNullOrEmpty(filter_commentType) ? "" : CefSharpLibrary.Globalization.GetString(47020);
                                conditionExtra += String.IsNullOrEmpty(filter_commentType) ? "" : CefSharpLibrary.Globalization.GetString(47020);
                            }

                            // The ordering fragment is used only in the second statement, so only
                            // the paged rows are sorted.
                            string orderSql = CefSharpLibrary.Globalization.GetString(47072);
                            // Three statements are joined into one command text and the adapter
                            // turns each into its own table. The count comes first, the paged rows
                            // second, and the third statement uses both condition strings.
                            string sql = CefSharpLibrary.Globalization.GetString(47196) + condition + CefSharpLibrary.Globalization.GetString(47280);
                            sql = sql + CefSharpLibrary.Globalization.GetString(47286) + condition + orderSql + CefSharpLibrary.Globalization.GetString(47280);
                            sql = sql + CefSharpLibrary.Globalization.GetString(47346) + condition + CefSharpLibrary.Globalization.GetString(47758) + conditionExtra + CefSharpLibrary.Globalization.GetString(47280);
                            // With an empty argument list, Format only collapses doubled braces. A
                            // {0}-style placeholder left in the text would throw FormatException,
                            // which the catch turns into the error script.
                            cmd.CommandText = string.Format(sql, new object[0]);

                            // Both time bounds are parsed with Convert.ToDateTime under the
                            // current culture; text that does not parse throws into the catch.
                            cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47844), (object)Convert.ToDateTime(beginTime)));
                            cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47868), (object)Convert.ToDateTime(endTime)));
                            // The row offset is (page − 1) × page size. Page 3 with size 20 skips
                            // 40 rows, and page 1 skips none. Both values must parse as integers.
                            cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47888), (object)((Convert.ToInt32(currentPageNo) - 1) * Convert.ToInt32(pageSize))));
                            cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47912), (object)pageSize));

                            if (!String.IsNullOrEmpty(filter_direction))
                            {
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47934), (object)filter_direction));
                            }
                            if (!String.IsNullOrEmpty(filter_type))
                            {
                                // The type value is bound with the same fixed text added on both
                                // sides of it, not as the bare decoded value.
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47946), (object)(CefSharpLibrary.Globalization.GetString(47966) + filter_type + CefSharpLibrary.Globalization.GetString(47966))));
                            }
                            if (!String.IsNullOrEmpty(filter_commentType))
                            {
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47972), (object)filter_commentType));
                            }
                            if (!String.IsNullOrEmpty(filter_chatDataType))
                            {
                                cmd.Parameters.Add(new SQLiteParameter(CefSharpLibrary.Globalization.GetString(47994), (object)filter_chatDataType));
                            }

                            using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
                            {
                                // Fill adds one table per result set in statement order, which the
                                // indexes 0, 1 and 2 below depend on.
                                da.Fill(ds);
                            }
                        }
                    }
                }

                // Rows from the third statement are merged into the page rows, and the total in
                // the first table's first row grows by their number. For example, a total of 57
                // plus 3 extra rows is stored as "60". The inner test repeats the outer one.
                if (ds != null && ds.Tables[2].Rows.Count > 0)
                {
                    if (ds.Tables[2].Rows.Count > 0)
                        ds.Tables[1].Merge(ds.Tables[2]);
                    ds.Tables[0].Rows[0][CefSharpLibrary.Globalization.GetString(48020)] = (Convert.ToInt32(ds.Tables[0].Rows[0][CefSharpLibrary.Globalization.GetString(48020)]) + ds.Tables[2].Rows.Count).ToString();
                }

                if (ds != null && ds.Tables.Count > 1)
                {
                    // The total is read here, but the per-row lookup below may replace it with its
                    // own count.
                    sqlCount = ds.Tables[0].Rows[0][CefSharpLibrary.Globalization.GetString(48020)].ToString();

                    string dbPath = CefSharpLibrary.Globalization.GetString(48026);
                    string databasechatPath = CefSharpLibrary.Globalization.GetString(48188);

                    // The multi-data argument must parse as an integer; non-numeric text throws
                    // into the catch. Zero or less keeps every page row.
                    if (int.Parse(multiData) > 0)
                    {
                        using (var connection = new System.Data.SQLite.SQLiteConnection(CefSharpLibrary.Globalization.GetString(1426) + path))
                        {
                            connection.Open();
                            // One transaction wraps the whole lookup loop and is committed after
                            // the last row, so the loop's commands share it.
                            using (var transaction = connection.BeginTransaction())
                            {
                                using (var command = new System.Data.SQLite.SQLiteCommand(connection))
                                {
                                    foreach (DataRow row in ds.Tables[1].Rows)//每个数据
                                    {
                                        bool found = false;
                                        // The lookup text is rebuilt for each row. It places the
                                        // multi-data value and the row's group id, framed by
                                        // copies of one fixed text, into a format string.
                                        command.CommandText = string.Format(CefSharpLibrary.Globalization.GetString(48354), CefSharpLibrary.Globalization.GetString(48508) + multiData + CefSharpLibrary.Globalization.GetString(48516), CefSharpLibrary.Globalization.GetString(1326) + row[CefSharpLibrary.Globalization.GetString(48524)].ToString() + CefSharpLibrary.Globalization.GetString(1326));

                                        using (System.Data.SQLite.SQLiteDataReader rdr = command.ExecuteReader())
                                        {
                                            // Only the existence of at least one matching row
                                            // matters; the reader is closed before the next row's
                                            // command reuses the same command object.
                                            found = rdr.HasRows;
                                        }

                                        if (found)
                                        {
                                            Chat chat = new Chat();
                                            chat.id = row[CefSharpLibrary.Globalization.GetString(41986)].ToString();
                                            chat.groupId = row[CefSharpLibrary.Globalization.GetString(48524)].ToString();
                                            chat.groupName = row[CefSharpLibrary.Globalization.GetString(48534)].ToString();
                                            chat.fileName = row[CefSharpLibrary.Globalization.GetString(8114)].ToString();
                                            chat.grade = row[CefSharpLibrary.Globalization.GetString(48546)].ToString();
                                            chat.zxm = row[CefSharpLibrary.Globalization.GetString(48564)].ToString();
                                            chat.kbmj = row[CefSharpLibrary.Globalization.GetString(48588)].ToString();
                                            chat.kfzj = row[CefSharpLibrary.Globalization.GetString(48606)].ToString();
                                            chat.yhyb = row[CefSharpLibrary.Globalization.GetString(48614)].ToString();
                                            chat.zjsj = row[CefSharpLibrary.Globalization.GetString(48630)].ToString();
                                            chat.zjbz = row[CefSharpLibrary.Globalization.GetString(48646)].ToString();
                                            chat.zcje = row[CefSharpLibrary.Globalization.GetString(48670)].ToString();
                                            chat.kmje = row[CefSharpLibrary.Globalization.GetString(48696)].ToString();
                                            chat.xjlx = row[CefSharpLibrary.Globalization.GetString(48722)].ToString();
                                            chat.xjqs = row[CefSharpLibrary.Globalization.GetString(48748)].ToString();
                                            chat.remark = row[CefSharpLibrary.Globalization.GetString(48768)].ToString();
                                            chat.status = row[CefSharpLibrary.Globalization.GetString(48788)].ToString();
                                            chat.source = row[CefSharpLibrary.Globalization.GetString(48802)].ToString();
                                            // The DataRow indexer gives DBNull.Value rather than
                                            // null for a SQL NULL, and its text is empty. So the
                                            // result depends on the string comparison, choosing
                                            // the first path only when the value equals the fixed
                                            // text.
                                            chat.jcjg = row[CefSharpLibrary.Globalization.GetString(48816)] == null ? databasechatPath : (row[CefSharpLibrary.Globalization.GetString(48816)].ToString() == CefSharpLibrary.Globalization.GetString(7678) ? dbPath : databasechatPath);
                                            chat.gwmcjb = row[CefSharpLibrary.Globalization.GetString(42040)].ToString();
                                            chat.ph = row[CefSharpLibrary.Globalization.GetString(48830)].ToString();
                                            list.Add(chat);
                                        }
                                    }
                                    // After the lookup the total is the number of kept rows from
                                    // this page alone. For example, 20 page rows with 12 matches
                                    // report 12.
                                    sqlCount = list.Count().ToString();
                                }
                                transaction.Commit();
                            }
                        }
                    }
                    else
                    {
                        // Without the lookup every row of the page, including merged extra rows,
                        // becomes a Chat with the same field mapping as above.
                        foreach (DataRow row in ds.Tables[1].Rows)//每个数据
                        {
                            Chat chat = new Chat();
                            chat.id = row[CefSharpLibrary.Globalization.GetString(41986)].ToString();
                            chat.groupId = row[CefSharpLibrary.Globalization.GetString(48524)].ToString();
                            chat.groupName = row[CefSharpLibrary.Globalization.GetString(48534)].ToString();
                            chat.fileName = row[CefSharpLibrary.Globalization.GetString(8114)].ToString();
                            chat.grade = row[CefSharpLibrary.Globalization.GetString(48546)].ToString();
                            chat.zxm = row[CefSharpLibrary.Globalization.GetString(48564)].ToString();
                            chat.kbmj = row[CefSharpLibrary.Globalization.GetString(48588)].ToString();
                            chat.kfzj = row[CefSharpLibrary.Globalization.GetString(48606)].ToString();
                            chat.yhyb = row[CefSharpLibrary.Globalization.GetString(48614)].ToString();
                            chat.zjsj = row[CefSharpLibrary.Globalization.GetString(48630)].ToString();
                            chat.zjbz = row[CefSharpLibrary.Globalization.GetString(48646)].ToString();
                            chat.zcje = row[CefSharpLibrary.Globalization.GetString(48670)].ToString();
                            chat.kmje = row[CefSharpLibrary.Globalization.GetString(48696)].ToString();
                            chat.xjlx = row[CefSharpLibrary.Globalization.GetString(48722)].ToString();
                            chat.xjqs = row[CefSharpLibrary.Globalization.GetString(48748)].ToString();
                            chat.remark = row[CefSharpLibrary.Globalization.GetString(48768)].ToString();
                            chat.status = row[CefSharpLibrary.Globalization.GetString(48788)].ToString();
                            chat.source = row[CefSharpLibrary.Globalization.GetString(48802)].ToString();
                            chat.jcjg = row[CefSharpLibrary.Globalization.GetString(48816)] == null ? databasechatPath : (row[CefSharpLibrary.Globalization.GetString(48816)].ToString() == CefSharpLibrary.Globalization.GetString(7678) ? dbPath : databasechatPath);
                            chat.gwmcjb = row[CefSharpLibrary.Globalization.GetString(42040)].ToString();
                            chat.ph = row[CefSharpLibrary.Globalization.GetString(48830)].ToString();
                            list.Add(chat);
                        }
                    }
                }

                // Select mutates each Chat in place, so every item's index equals its id before
                // serialisation.
                list = list.Select(x => { x.index = x.id; return x; }).ToList();

                // A column is produced only where a Chat property name matches a visible entry in
                // the first report's column list. Its order therefore follows the property order,
                // and GetAllReport must return at least one report.
                PropertyInfo[] props = typeof(Chat).GetProperties();
                ReportXMLModel textReportXMLModel = PublicClass.GetAllReport()[0];
                List<HistoryMainTableColumn> cols = new List<HistoryMainTableColumn>();
                for (int i = 0; i < props.Length; i++)
                {
                    for (int j = 0; j < textReportXMLModel.ColumnList.Count; j++)
                    {
                        if (props[i].Name == textReportXMLModel.ColumnList[j].name && (bool)textReportXMLModel.ColumnList[j].visible)
                        {
                            // One named column is left out unless the current user's wlzt value
                            // equals one of two fixed texts.
                            if (PublicClass.currentUser.wlzt.ToString() != CefSharpLibrary.Globalization.GetString(48844) && PublicClass.currentUser.wlzt.ToString() != CefSharpLibrary.Globalization.GetString(48870) && textReportXMLModel.ColumnList[j].name.Equals(CefSharpLibrary.Globalization.GetString(42040))) continue;
                            // The title comes from the property's TitleAttrbute. A matched
                            // property without that attribute yields null here and throws, which
                            // ends in the error script. Every column gets the same sort flag
                            // parsed from one fixed text.
                            cols.Add(new HistoryMainTableColumn() { field = textReportXMLModel.ColumnList[j].name, title = ((TitleAttrbute)props[i].GetCustomAttributes(true).FirstOrDefault(x => x is TitleAttrbute)).title, sort = Convert.ToBoolean(CefSharpLibrary.Globalization.GetString(48896)), width = textReportXMLModel.ColumnList[j].colWith });
                        }
                    }
                }
                // Because every column carries the same sort value and OrderBy is stable, this
                // keeps the existing property order.
                cols = cols.OrderBy(x => x.sort).ToList();

                // The data script joins the serialised list, the total, the raw dataType text and
                // the serialised columns between fixed separators. It runs in one named frame of
                // the hosting browser.
                pForm.Chromium.Browser.GetFrame(CefSharpLibrary.Globalization.GetString(1634)).ExecuteJavaScript(CefSharpLibrary.Globalization.GetString(48912) + Newtonsoft.Json.JsonConvert.SerializeObject(list) + CefSharpLibrary.Globalization.GetString(45580) + sqlCount.ToString() + CefSharpLibrary.Globalization.GetString(45580) + dataType + CefSharpLibrary.Globalization.GetString(45580) + Newtonsoft.Json.JsonConvert.SerializeObject(cols) + CefSharpLibrary.Globalization.GetString(1700));
            }
            catch (Exception)
            {
                // The exception is discarded; the page only receives a serialised fixed message.
                pForm.Chromium.Browser.GetFrame(CefSharpLibrary.Globalization.GetString(1634)).ExecuteJavaScript(CefSharpLibrary.Globalization.GetString(1660) + Newtonsoft.Json.JsonConvert.SerializeObject(CefSharpLibrary.Globalization.GetString(6988)) + CefSharpLibrary.Globalization.GetString(1700));
            }
            finally
            {
                // Runs after both the data script and the error script, so the page always gets
                // this final call once the try has been entered.
                pForm.Chromium.Browser.GetFrame(CefSharpLibrary.Globalization.GetString(1634)).ExecuteJavaScript(CefSharpLibrary.Globalization.GetString(45542));
            }
        }
    }
}
