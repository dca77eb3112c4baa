/*
 * Serves one page of visit-archive rows from the current site's SQLite database to page script,
 * along with the total number of matching rows. The constructor binds the script function
 * GetArchive to GetArchiveWithPaging. That handler reads eight string arguments and builds two
 * queries with the same optional filters. One query fetches the requested page and the other
 * counts every match, both inside one transaction. Results go back through a call to
 * window.ReceiveData in the browser's "main" frame, not through a return value. If anything
 * throws, the error is only logged and the page receives no callback.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons.AsycArchiveData;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
namespace IxreDor.BusinessLogic {
    public class ArchiveBLL : JSObject {
        /// <summary>
        /// Form whose embedded Chromium browser receives the query results. It is set once by the
        /// constructor.
        /// </summary>
        private frmMain pForm;
        internal ArchiveBLL(frmMain parentForm){
            // The name passed to AddFunction is the name page script uses to call
            // GetArchiveWithPaging.
            pForm = parentForm;this.AddFunction("GetArchive").Execute += this.GetArchiveWithPaging;}
        /// <summary>
        /// Arguments by position: 0 from-time, 1 to-time, 2 one-based page index, 3 page size, 4
        /// tag id, 5 group id, 6 cid, 7 search type. Only argument 0 is checked; if it is missing
        /// or empty, the handler does nothing and sends no callback.
        /// </summary>
        private void GetArchiveWithPaging(object sender, CfrV8HandlerExecuteEventArgs e){
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString())){
                string text = e.Arguments[0].ToString(); string text2 = e.Arguments[1].ToString();
                string pindex = e.Arguments[2].ToString(); string psize = e.Arguments[3].ToString();
                string tagIdList = e.Arguments[4].ToString().Trim(); string team = e.Arguments[5].ToString().Trim();
                string hidLoginIdentifier = e.Arguments[6].ToString().Trim(); string hidsearchtype = e.Arguments[7].ToString();
                // The third value passed to ReceiveData is always "False", whatever argument 7
                // held. The list and count start empty and zero and are filled by the two queries
                // below.
                hidsearchtype = "False"; List<ArchiveModel> list = new List<ArchiveModel>(); int backTotalCount = 0;
                // The database file is looked up under a folder named after the current site id,
                // so each site reads its own clients database.
                string tordeLioDataPath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "\\", PublicClass.clientsDbFileName);
                try {
                    using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source=" + tordeLioDataPath)){
                        sqliteConnection.Open();
                        // The page query and the count query run in one transaction, which is
                        // committed after the count has been read.
                        using (SQLiteTransaction sqliteTransaction = sqliteConnection.BeginTransaction()){
                            using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection)){
                                // Each optional filter adds a fixed SQL fragment only when its
                                // argument is non-empty, and the parameter of the same name is
                                // added below under the same condition, so the two must be changed
                                // together. The tag fragment matches tagval as a comma-separated
                                // list holding the id in the middle, at the end, at the start, or
                                // as the only entry. For example, @tagid "7" matches "3,7,9" but
                                // not "17,8". Returned ids get the prefix archivevisitu_.
                                sqliteCommand.CommandText = string.Format("SELECT \r\n 'archivevisitu_'||id as id, remarkname, age, bisval, \r\n cid, createtime, devbrand, devcode, devfactor, devmac, devver, \r\n groupid, mobile, positionx, positionx, qq, remark, rpname, rpver, screenheight, \r\n screenwidth, sex, sysarea, syslng, sysname, sysver, tagval, tick, wechatcode \r\n FROM archivevisitu a \r\n WHERE 1=1 {0} \r\n {1} {2} \r\n AND createtime>=@frmTime AND createtime<=@toTime \r\n ORDER BY createtime DESC LIMIT @outIndex,@pageSize; \r\n"
                                , string.IsNullOrEmpty(tagIdList) ? "" : " AND (tagval LIKE '%,' || @tagid || ',%' OR tagval LIKE '%,' || @tagid OR tagval LIKE @tagid || ',%' OR tagval=@tagid) "
                                , string.IsNullOrEmpty(team) ? "" : " AND a.groupid = @孼got "
                                , string.IsNullOrEmpty(hidLoginIdentifier) ? "" : " AND a.cid = @cid ");
                                // Convert.ToDateTime parses with the current culture; text it
                                // cannot parse throws a FormatException, which the catch below
                                // handles.
                                SQLiteParameter value = new SQLiteParameter("@frmTime", Convert.ToDateTime(text));
                                SQLiteParameter value2 = new SQLiteParameter("@toTime", Convert.ToDateTime(text2));
                                // Converts the one-based page number into the number of rows to
                                // skip. For page 3 with size 20, (3-1)*20 = 40 rows are skipped,
                                // so rows 41 to 60 come back; page 1 skips none.
                                SQLiteParameter value3 = new SQLiteParameter("@outIndex", (int.Parse(pindex) - 1) * int.Parse(psize));
                                SQLiteParameter value4 = new SQLiteParameter("@pageSize", psize);
                                sqliteCommand.Parameters.Add(value); sqliteCommand.Parameters.Add(value2);
                                sqliteCommand.Parameters.Add(value3); sqliteCommand.Parameters.Add(value4);
                                // The tag, group and cid parameters are added only when their SQL
                                // fragments were added above.
                                if (!string.IsNullOrEmpty(tagIdList)){
                                    SQLiteParameter valueTag = new SQLiteParameter("@tagid", tagIdList); sqliteCommand.Parameters.Add(valueTag);
                                }
                                if (!string.IsNullOrEmpty(team)){
                                    SQLiteParameter value6 = new SQLiteParameter("@孼got", team); sqliteCommand.Parameters.Add(value6); 
                                }
                                if (!string.IsNullOrEmpty(hidLoginIdentifier)){
                                    SQLiteParameter value5 = new SQLiteParameter("@cid", hidLoginIdentifier); sqliteCommand.Parameters.Add(value5); 
                                }
                                // Rows arrive newest first. Each column is read by name and turned
                                // into a string, so a database NULL becomes an empty string in the
                                // model.
                                using (SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader()){
                                    while (sqliteDataReader.Read()){
                                        ArchiveModel archiveModel = new ArchiveModel
                                        {
                                            id = sqliteDataReader["id"].ToString(),
                                            remarkname = sqliteDataReader["remarkname"].ToString(),
                                            age = sqliteDataReader["age"].ToString(),
                                            bisval = sqliteDataReader["bisval"].ToString(),
                                            cid = sqliteDataReader["cid"].ToString(),
                                            createtime = sqliteDataReader["createtime"].ToString(),
                                            devbrand = sqliteDataReader["devbrand"].ToString(),
                                            devcode = sqliteDataReader["devcode"].ToString(),
                                            devfactor = sqliteDataReader["devfactor"].ToString(),
                                            devmac = sqliteDataReader["devmac"].ToString(),
                                            devver = sqliteDataReader["devver"].ToString(),
                                            groupid = sqliteDataReader["groupid"].ToString(),
                                            mobile = sqliteDataReader["mobile"].ToString(),
                                            positionx = sqliteDataReader["positionx"].ToString(),
                                            qq = sqliteDataReader["qq"].ToString(),
                                            remark = sqliteDataReader["remark"].ToString(),
                                            rpname = sqliteDataReader["rpname"].ToString(),
                                            rpver = sqliteDataReader["rpver"].ToString(),
                                            screenheight = sqliteDataReader["screenheight"].ToString(),
                                            screenwidth = sqliteDataReader["screenwidth"].ToString(),
                                            sex = sqliteDataReader["sex"].ToString(),
                                            sysarea = sqliteDataReader["sysarea"].ToString(),
                                            syslng = sqliteDataReader["syslng"].ToString(),
                                            sysname = sqliteDataReader["sysname"].ToString(),
                                            sysver = sqliteDataReader["sysver"].ToString(),
                                            tagval = sqliteDataReader["tagval"].ToString(),
                                            tick = sqliteDataReader["tick"].ToString(),
                                            wechatcode = sqliteDataReader["wechatcode"].ToString()
                                        }; list.Add(archiveModel); } } }
                            // The count uses the same WHERE conditions but no ORDER BY or LIMIT,
                            // so it reports every matching row across all pages, not just the page
                            // returned above.
                            using (SQLiteCommand sqliteCommand2 = new SQLiteCommand(sqliteConnection)){
                                sqliteCommand2.CommandText = string.Format("SELECT count(*) as 'recordcount' FROM archivevisitu a\r\n WHERE 1=1 {0}\r\n {1} {2} AND a.createtime>=@frmTime AND a.createtime<=@toTime \r\n ;  "
                                , string.IsNullOrEmpty(tagIdList) ? "" : " AND (tagval LIKE '%,' || @tagid || ',%' OR tagval LIKE '%,' || @tagid OR tagval LIKE @tagid || ',%' OR tagval=@tagid) "
                                , string.IsNullOrEmpty(team) ? "" : " AND a.groupid = @孼got "
                                , string.IsNullOrEmpty(hidLoginIdentifier) ? "" : " AND a.cid = @cid ");
                                // The second command has its own parameter collection, so the time
                                // and filter parameters are built again for it.
                                SQLiteParameter value7 = new SQLiteParameter("@frmTime", Convert.ToDateTime(text));
                                SQLiteParameter value8 = new SQLiteParameter("@toTime", Convert.ToDateTime(text2));
                                sqliteCommand2.Parameters.Add(value7); sqliteCommand2.Parameters.Add(value8);
                                if (!string.IsNullOrEmpty(tagIdList)){
                                    SQLiteParameter valueTag2 = new SQLiteParameter("@tagid", tagIdList); sqliteCommand2.Parameters.Add(valueTag2);
                                }
                                if (!string.IsNullOrEmpty(team)){
                                    SQLiteParameter value10 = new SQLiteParameter("@孼got", team); sqliteCommand2.Parameters.Add(value10); 
                                }
                                if (!string.IsNullOrEmpty(hidLoginIdentifier)){
                                    SQLiteParameter value9 = new SQLiteParameter("@cid", hidLoginIdentifier); sqliteCommand2.Parameters.Add(value9); 
                                }
                                using (SQLiteDataReader sqliteDataReader2 = sqliteCommand2.ExecuteReader()){
                                    while (sqliteDataReader2.Read()){
                                        // The count query yields a single row. After the
                                        // transaction commits, the list is serialized to JSON and
                                        // wrapped by JsonConvert.ToString as a single-quoted
                                        // JavaScript string literal. ReceiveData therefore gets
                                        // the JSON text, then the total and the search type, both
                                        // as strings.
                                        backTotalCount = int.Parse(sqliteDataReader2["recordcount"].ToString());
                                    }
                                }sqliteTransaction.Commit();
                            }
                        }pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("window.ReceiveData(" + JsonConvert.ToString(JsonConvert.SerializeObject(list), '\'') + ", '" + backTotalCount.ToString() + "', '" + hidsearchtype + "');");
                    }
                }
                catch (Exception ex)
                {
                    // Errors from argument parsing, the database or the script call are all logged
                    // under "GetArchive" and swallowed.
                    ErrorLog.AddDebug("GetArchive", ex);
                }
            }
        }
    }
}
