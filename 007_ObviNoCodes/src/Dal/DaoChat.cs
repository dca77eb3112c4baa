/*
 * Reads chat sessions and their messages from a per-site SQLite database, where the tables are
 * WxChat and WxMsg. Each query method builds its SQL by splicing escaped values into string
 * literals. It runs the SQL through SQLiteDataHelper against a path built from PublicData.SiteID
 * and PublicClass.ChatAndMsgDbFileName. Every public method catches any exception and logs it
 * under the declaring type and method name. The caller then gets null or default values instead of
 * an exception.
 */
namespace ObviNo.Codes.Dal
{
    using ObviNo.Codes.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    using static DorreBex.Code.BelnoRix;
    /// <summary>
    /// All members are static and hold no state of their own, so calls can be made in any order.
    /// </summary>
    public class DaoChat
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input returns null, which string concatenation turns into empty
        /// text, so the query then compares against ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Without inlining, the method keeps its own frame, so GetCurrentMethod in the catch block
        /// names this method in the error log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<DataTable, string, string> GetMsgInfoBySessionId(string sessionid)
        {
            DataTable item = null;
            string str = string.Empty;
            string str2 = string.Empty;
            try
            {
                // Two statements run in one batch. The first gets the newest message of the
                // session (highest id, offset 0, one row) and fills Tables[0]. The second gets the
                // matching chat row and fills Tables[1].
                string sql = "SELECT * from WxMsg where talkid='" + EscapeSql(sessionid) + "' order by id desc limit 0,1; select UserName,DisplayName from WxChat where UserName='" + EscapeSql(sessionid) + "'";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                // The check only requires one table. If there is no chat row, Tables[1].Rows[0]
                // throws and the catch logs it. In that case item still holds the message table
                // assigned above, and both names stay empty.
                if ((set != null) && (set.Tables.Count >= 1))
                {
                    item = set.Tables[0];
                    str = set.Tables[1].Rows[0]["DisplayName"].ToObjectString();
                    str2 = set.Tables[1].Rows[0]["UserName"].ToObjectString();
                }
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
            }
            // Item1 is the message table or null, Item2 is DisplayName and Item3 is UserName; the
            // names are empty strings when not read.
            return new Tuple<DataTable, string, string>(item, str, str2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetSessionInfoByOpenid(string openid)
        {
            DataTable table;
            try
            {
                string sql = "SELECT * from WxChat where UserName='" + EscapeSql(openid) + "'";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                // Null is returned both when the query gives no DataSet and when the DataSet has
                // no tables.
                table = set != null && set.Tables.Count>0 ? set.Tables[0] : null;
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
                table = null;
            }
            return table;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetMsgInfoBySessionid(string sessionid)
        {
            DataTable table;
            try
            {
                // Returns every message of the session, in no stated order, unlike the single-row
                // lookup above.
                string sql = "SELECT * from WxMsg where talkid='" + EscapeSql(sessionid) + "'";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                if ((set != null) && (set.Tables.Count >= 1))
                {
                    table = set.Tables[0];
                }
                else
                {
                    table = null;
                }
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
                table = null;
            }
            return table;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetMsgInfoByServiceusername(string serviceusername)
        {
            DataTable table;
            try
            {
                // Filters on the talker column rather than talkid, so rows are selected by the
                // service account name instead of the session.
                string sql = "SELECT * from WxMsg where talker = '" + EscapeSql(serviceusername) + "'";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                if ((set != null) && (set.Tables.Count >= 1))
                {
                    table = set.Tables[0];
                }
                else
                {
                    table = null;
                }
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
                table = null;
            }
            return table;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetMsgInfoBySessionids(List<string> sessionids)
        {
            DataTable table = null;
            try
            {
                // Each id is escaped on its own before the list is spliced into the IN clause, so
                // a quote inside one id cannot end its literal.
                List<string> escaped = sessionids == null ? null : sessionids.ConvertAll(EscapeSql);
                // Rows come back newest first, by descending id.
                string sql = "select * from WxMsg where talkid in('" + escaped.ToListString<string>("','") + "') order by id desc";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                if ((set != null) && (set.Tables.Count >= 1))
                {
                    table = set.Tables[0];
                }
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
            }
            return table;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetSessionid(string sessionid)
        {
            DataTable table;
            try
            {
                // Runs the same lookup as GetSessionInfoByOpenid and differs only in the null
                // checks before reading Tables[0].
                string sql = "SELECT * from WxChat where UserName = '" + EscapeSql(sessionid) + "'";
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql);
                if ((set != null) && (set.Tables.Count >= 1))
                {
                    table = set.Tables[0];
                }
                else
                {
                    table = null;
                }
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
                table = null;
            }
            return table;
        }

        /// <summary>
        /// The statement is passed on as given, with no escaping, so the caller controls its full
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddColoums(string sql)
        {
            try
            {
                // Runs as a non-query with a null third argument. Any failure is logged and
                // swallowed, so the caller cannot tell whether the statement ran.
                SQLiteDataHelper.ExecuteSql(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), sql, null);
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
            }
        }
    }
}
