using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// SaveData, which the history download (ModSwtDownHistory) calls for each chat package, stands nowhere in the repo
    /// (only its helpers' accessors, .13/.14, over the visitor and chat-word parameter models, whose column names are
    /// hidden strings). Written from its callers and the schema: each line of the package is one message, fields split on
    /// single spaces and HTML-encoded as in SaveLoginLog: sid cid cname operator kind ticks text. A message goes into the
    /// chat's visitors row and chatwords (the tables of ChatSQL0020Model that the history program reads) and into
    /// CHATSESSION/OPERATEHISTORY (the tables that this program's local history reads), the session row sharing the
    /// visitors row's id.
    /// </summary>
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// Saves the chat lines of one downloaded package into the site's history database.
        /// </summary>
        /// <param name="ms">the package's lines</param>
        /// <param name="beginLine">lines already saved from this file by an earlier run; they are skipped</param>
        /// <param name="savedLines">the file's lines read up to the end (the position saved with the tick); beginLine on failure</param>
        /// <param name="swtItem">the seat whose site is downloaded</param>
        /// <param name="isBaiduQualityActivated">passed by the download; nothing of it is used here</param>
        /// <param name="dataKind">"chat", "chatzip" or "chatfile" (where the lines came from)</param>
        /// <returns>"0" when committed, "-1" on an error, null without a history database</returns>
        public static string SaveData(Stream ms, int beginLine, out int savedLines, ModSwtPoolSyncItem swtItem, bool isBaiduQualityActivated, string dataKind)
        {
            savedLines = beginLine;
            string strLogPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (strLogPath == null)
            {
                return null;
            }
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(strLogPath, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    int lineNo = 0;
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    using (SQLiteCommand find = new SQLiteCommand("select id from visitors where sid=@sid and cid=@cid", conn))
                    using (SQLiteCommand addVisitor = new SQLiteCommand("insert into visitors(cid,sid,cname,vtime,websiteid,Operator) values(@cid,@sid,@cname,@vtime,@siteid,@operator); select last_insert_rowid();", conn))
                    using (SQLiteCommand addSession = new SQLiteCommand("insert into CHATSESSION(ID,SESSIONID,STARTTIME,ENDTIME,CLIENTNAME,EMAIL,REQUESTFROM) values(@id,@cid,@time,@time,@cname,'','')", conn))
                    using (SQLiteCommand addWord = new SQLiteCommand("insert into chatwords(vid,cid,sid,kind,amendtime,operator,text,cname) values(@id,@cid,@sid,@kind,@time,@operator,@text,@cname); update CHATSESSION set ENDTIME=@time where ID=@id; insert into OPERATEHISTORY(CHATID,OPTYPE,OPERATETIME,MESSAGE,COLOR) values(@id,@kind,@time,@text,'')", conn))
                    using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            lineNo++;
                            string[] arrStr = line.Split(' ');
                            // Lines saved by an earlier run of this file, and lines short of seven fields, are passed over.
                            if (lineNo <= beginLine || arrStr.Length < 7)
                            {
                                continue;
                            }
                            string sid = System.Web.HttpUtility.HtmlDecode(arrStr[0]);
                            string cid = System.Web.HttpUtility.HtmlDecode(arrStr[1]);
                            string cname = System.Web.HttpUtility.HtmlDecode(arrStr[2]);
                            string oper = System.Web.HttpUtility.HtmlDecode(arrStr[3]);
                            int kind = Convert.ToInt32(arrStr[4]);
                            DateTime time = new DateTime(Convert.ToInt64(arrStr[5]));
                            string text = System.Web.HttpUtility.HtmlDecode(arrStr[6]);

                            find.Parameters.Clear();
                            find.Parameters.AddWithValue("@sid", sid);
                            find.Parameters.AddWithValue("@cid", cid);
                            object found = find.ExecuteScalar();
                            long vid;
                            if (found == null || found == DBNull.Value)
                            {
                                addVisitor.Parameters.Clear();
                                addVisitor.Parameters.AddWithValue("@cid", cid);
                                addVisitor.Parameters.AddWithValue("@sid", sid);
                                addVisitor.Parameters.AddWithValue("@cname", cname);
                                addVisitor.Parameters.AddWithValue("@vtime", time.Ticks);
                                addVisitor.Parameters.AddWithValue("@siteid", swtItem.SiteId);
                                addVisitor.Parameters.AddWithValue("@operator", oper);
                                vid = Convert.ToInt64(addVisitor.ExecuteScalar());
                                addSession.Parameters.Clear();
                                addSession.Parameters.AddWithValue("@id", vid);
                                addSession.Parameters.AddWithValue("@cid", cid);
                                addSession.Parameters.Add(new SQLiteParameter("@time", DbType.DateTime) { Value = time });
                                addSession.Parameters.AddWithValue("@cname", cname);
                                addSession.ExecuteNonQuery();
                            }
                            else
                            {
                                vid = Convert.ToInt64(found);
                            }
                            addWord.Parameters.Clear();
                            addWord.Parameters.AddWithValue("@id", vid);
                            addWord.Parameters.AddWithValue("@cid", cid);
                            addWord.Parameters.AddWithValue("@sid", sid);
                            addWord.Parameters.AddWithValue("@kind", kind);
                            addWord.Parameters.Add(new SQLiteParameter("@time", DbType.DateTime) { Value = time });
                            addWord.Parameters.AddWithValue("@operator", oper);
                            addWord.Parameters.AddWithValue("@text", text);
                            addWord.Parameters.AddWithValue("@cname", cname);
                            addWord.ExecuteNonQuery();
                        }
                        trans.Commit();
                    }
                    savedLines = lineNo;
                    return "0";
                }
            }
            catch (Exception exp)
            {
                ErrorLog.AddErrorLog(exp, "DaoSwtDownHistory.SaveData error (" + dataKind + ")");
            }
            return "-1";
        }
    }
}
