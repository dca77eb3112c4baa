/*
 * Reads one site's local chat history from a password-protected SQLite file and returns it as
 * ADO.NET tables for display. Both methods follow the same path: they resolve the file with
 * SqlLiteUtil.GetHistoryFileWithCheck, open it with the site's HistoryPWD, and match CHATSESSION
 * rows by a key built from the chat's OuName. The matched session IDs then select their messages
 * from OPERATEHISTORY, oldest first. Any failure is logged, and the caller gets the pre-shaped
 * tables with whatever rows were loaded before the error.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// Returns a DataSet whose first table holds matching sessions and whose second holds their
        /// messages; searchtype 0 bounds sessions by start time only, and any other value also
        /// applies endtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static DataSet GetChatHistoryTab(int searchtype, DateTime starttime, DateTime endtime, ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // Both tables get their columns up front, so callers see the same schema even when the
            // file is missing, nothing matches or the query throws.
            DataSet dataSet = new DataSet();
            DataTable dbmark = new DataTable();
            dbmark.Columns.Add("ID", typeof(long));
            dbmark.Columns.Add("STARTTIME", typeof(DateTime));
            dbmark.Columns.Add("ENDTIME", typeof(DateTime));
            dbmark.Columns.Add("CLIENTNAME", typeof(string));
            dbmark.Columns.Add("EMAIL", typeof(string));
            dbmark.Columns.Add("REQUESTFROM", typeof(string));
            DataTable dstable = new DataTable();
            dstable.Columns.Add("ID", typeof(long));
            dstable.Columns.Add("CHATID", typeof(long));
            dstable.Columns.Add("OPTYPE", typeof(int));
            dstable.Columns.Add("OPERATETIME", typeof(DateTime));
            dstable.Columns.Add("MESSAGE", typeof(string));
            dstable.Columns.Add("COLOR", typeof(string));
            // An empty path means no usable history file for this site; the method then skips all
            // queries and returns the two empty tables.
            string dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool isdbpathok = !string.IsNullOrEmpty(dbPath);
            if (isdbpathok)
            {
                try
                {
                    string connstr = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD);
                    using (SQLiteConnection sqlconn = new SQLiteConnection(connstr))
                    {
                        sqlconn.Open();
                        using (SQLiteCommand sqlcmdmark = new SQLiteCommand(sqlconn))
                        {
                            // Sessions are keyed by the chat's other party (OuName: the visitor's
                            // session id, or the other operator's name with the first three
                            // characters of the session ID appended while the chat is in the
                            // OoChating state). Substring(0, 3) throws if SessionID has fewer than
                            // three characters; the catch below logs it and the method returns
                            // empty tables.
                            SQLiteParameter paramPre = new SQLiteParameter("@SESSIONIDPRE3", chatItem.Status == EnumChatState.OoChating ? chatItem.OuName.Trim() + chatItem.SessionID.Substring(0, 3) : chatItem.OuName.Trim());
                            sqlcmdmark.Parameters.Add(paramPre);
                            // Both times are sent as text in the fixed "yyyy-MM-dd HH:mm:ss"
                            // layout, e.g. 2:05 PM becomes "14:05:00".
                            sqlcmdmark.Parameters.Add(new SQLiteParameter("@STARTTIME", starttime.ToString("yyyy-MM-dd HH:mm:ss")));
                            sqlcmdmark.Parameters.Add(new SQLiteParameter("@ENDTIME", endtime.ToString("yyyy-MM-dd HH:mm:ss")));
                            // ModChatItem.ToEmail stands nowhere: sqlcmdmark.Parameters.Add(new SQLiteParameter("@CLIENTEMAIL", chatItem.ToEmail));
                            string addstr = "";
                            bool isszbook = false;
                            // The ZBOOKMY filter applies only when all three hold: ShowAllHistory
                            // is off, the user has purview k16, and the chat has a non-empty
                            // zbookmy; otherwise every matching session is returned.
                            if (!swtItem.ShowAllHistory && swtItem.SwtLoginResult.CurrentUserPurviews.Contains(EnumOperatorPurview.k16))
                            {
                                isszbook = !string.IsNullOrEmpty(chatItem.zbookmy);
                            }
                            if (isszbook)
                            {
                                addstr = addstr + " AND ZBOOKMY=@ZBOOKMY ";
                                sqlcmdmark.Parameters.Add(new SQLiteParameter("@ZBOOKMY", chatItem.zbookmy));
                            }
                            // With searchtype 0, sessions from starttime onward are returned with
                            // no upper limit; any other searchtype also requires
                            // STARTTIME<=@ENDTIME.
                            bool isloadmore = searchtype == 0;
                            if (isloadmore)
                            {
                                sqlcmdmark.CommandText = "SELECT ID,STARTTIME,ENDTIME,CLIENTNAME,EMAIL,REQUESTFROM FROM CHATSESSION WHERE SESSIONID=@SESSIONIDPRE3 AND CLIENTEMAIL=@CLIENTEMAIL AND STARTTIME>=@STARTTIME" + addstr;
                            }
                            else
                            {
                                sqlcmdmark.CommandText = "SELECT ID,STARTTIME,ENDTIME,CLIENTNAME,EMAIL,REQUESTFROM FROM CHATSESSION WHERE SESSIONID=@SESSIONIDPRE3 AND CLIENTEMAIL=@CLIENTEMAIL AND STARTTIME>=@STARTTIME AND STARTTIME<=@ENDTIME" + addstr;
                            }
                            SQLiteDataReader readermark = sqlcmdmark.ExecuteReader(CommandBehavior.Default);
                            dbmark.Load(readermark);
                            // The second query runs only when at least one session matched, so the
                            // IN list below is never empty.
                            bool hasmark = dbmark != null && dbmark.Rows.Count > 0;
                            if (hasmark)
                            {
                                // The IN list is joined from the long IDs just loaded, e.g.
                                // sessions 7 and 12 give "IN(7,12)", and all their messages come
                                // back in one table sorted by OPERATETIME.
                                sqlcmdmark.CommandText = "SELECT ID,CHATID,OPTYPE,OPERATETIME,MESSAGE,COLOR FROM OPERATEHISTORY WHERE CHATID IN(" + string.Join(",", dbmark.AsEnumerable().Select(r => r.Field<long>("ID"))) + ") ORDER BY OPERATETIME ASC";
                                // CloseConnection closes the connection when this reader is
                                // closed; the using blocks still dispose the command and
                                // connection afterwards.
                                SQLiteDataReader reader = sqlcmdmark.ExecuteReader(CommandBehavior.CloseConnection);
                                dstable.Load(reader);
                            }
                            else
                            {
                                // With no sessions, the connection is closed here before the using
                                // block disposes it.
                                sqlconn.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The same log label is used by both methods, so the exception text is what
                    // tells them apart.
                    ErrorLog.AddErrorLog(ex, "Method: Getswtdown");
                }
            }
            // Tables are added in a fixed order, sessions at index 0 and messages at index 1,
            // which is how callers tell them apart.
            dataSet.Tables.Add(dbmark);
            dataSet.Tables.Add(dstable);
            return dataSet;
        }

        /// <summary>
        /// Loads the messages of one earlier session for this chat that is not yet in
        /// HistoryChatLoadIDList, so repeated calls can step back through history one session at a
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static DataTable GetChatHistoryByVisitorID(ModChatItem chatItem, ModSwtPoolSyncItem swtItem)
        {
            // The schema matches the message table of GetChatHistoryTab, and the table is returned
            // empty when no file, no session or an error occurs.
            DataTable dbtable = new DataTable();
            dbtable.Columns.Add("ID", typeof(long));
            dbtable.Columns.Add("CHATID", typeof(long));
            dbtable.Columns.Add("OPTYPE", typeof(int));
            dbtable.Columns.Add("OPERATETIME", typeof(DateTime));
            dbtable.Columns.Add("MESSAGE", typeof(string));
            dbtable.Columns.Add("COLOR", typeof(string));
            string dbPath = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool isdbpathok = !string.IsNullOrEmpty(dbPath);
            if (isdbpathok)
            {
                try
                {
                    string connstr = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(dbPath, swtItem.SwtLoginResult.HistoryPWD);
                    using (SQLiteConnection sqlconn = new SQLiteConnection(connstr))
                    {
                        sqlconn.Open();
                        using (SQLiteCommand sqlcmd = new SQLiteCommand(sqlconn))
                        {
                            // Same session key as GetChatHistoryTab, including the three-character
                            // prefix for OoChating chats, with the same failure if SessionID is
                            // shorter.
                            SQLiteParameter param = new SQLiteParameter("@SESSIONIDPRE3", chatItem.Status == EnumChatState.OoChating ? chatItem.OuName.Trim() + chatItem.SessionID.Substring(0, 3) : chatItem.OuName.Trim());
                            sqlcmd.Parameters.Add(param);
                            string addstr = "";
                            if (chatItem.HistoryChatLoadIDList.Count != 0)
                            {
                                // Session IDs already shown are excluded, e.g. a list of 3 and 9
                                // gives "AND ID NOT in(3,9) ".
                                addstr = $"AND ID NOT in({string.Join(",", chatItem.HistoryChatLoadIDList)}) ";
                            }
                            else
                            {
                                addstr = "";
                            }
                            bool isszbook = false;
                            // Same ZBOOKMY rule as in GetChatHistoryTab: it applies only without
                            // ShowAllHistory, with purview k16 and a non-empty zbookmy.
                            if (!swtItem.ShowAllHistory && swtItem.SwtLoginResult.CurrentUserPurviews.Contains(EnumOperatorPurview.k16))
                            {
                                isszbook = !string.IsNullOrEmpty(chatItem.zbookmy);
                            }
                            if (isszbook)
                            {
                                addstr = addstr + " AND ZBOOKMY=@ZBOOKMY ";
                                sqlcmd.Parameters.Add(new SQLiteParameter("@ZBOOKMY", chatItem.zbookmy));
                            }
                            // The query has no ORDER BY, so which matching session comes back
                            // first is up to SQLite.
                            sqlcmd.CommandText = "SELECT ID FROM CHATSESSION WHERE SESSIONID=@SESSIONIDPRE3 " + addstr;
                            // ExecuteScalar returns only the first row's ID; with no row it yields
                            // null, which Convert.ToInt64 turns into 0.
                            long outstartID = Convert.ToInt64(sqlcmd.ExecuteScalar());
                            // An ID of 0 or less is treated as no session found, leaving the
                            // message table empty.
                            bool hasthesessionid = outstartID > 0;
                            if (hasthesessionid)
                            {
                                // Records the loaded session ID, as text, under this chat's
                                // operator account, replacing any earlier entry.
                                // GuiTool stands nowhere: AsApplication.ChatList[GuiTool.GetOuAccountFromChatItem(chatItem)] = outstartID.ToString();
                                SQLiteParameter paramID = new SQLiteParameter("@SessionID", outstartID);
                                sqlcmd.Parameters.Add(paramID);
                                sqlcmd.CommandText = "SELECT ID,CHATID,OPTYPE,OPERATETIME,MESSAGE,COLOR FROM OPERATEHISTORY WHERE CHATID=@SessionID ORDER BY OPERATETIME ASC";
                                // Only messages of this one session are loaded, oldest first;
                                // CloseConnection ties the connection's closing to this reader.
                                SQLiteDataReader reader = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                                dbtable.Load(reader);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure the table keeps any rows already loaded, which normally means it
                    // is empty.
                    ErrorLog.AddErrorLog(ex, "Method: Getswtdown");
                }
            }
            return dbtable;
        }
    }
}
