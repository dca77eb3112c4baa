/*
 * Reads chat rows for a time window from the SQLite history database, whose connection string is
 * built from PublicClass.historyfile and historyfilepwd. Each row becomes a day or hour report
 * entity through PublicClass.FillDayEntity or FillHourEntity. The history pair gathers all
 * matching rows, finds the newest lastUpdateTime and hands list and timestamp to AddChatDate or
 * AddChatHour under a month key. The real-time variants return their lists instead and can narrow
 * them by source, monitored address and landing page. Every method opens its own connection,
 * checks the BackgroundWorker before each row, and logs exceptions instead of rethrowing, so
 * callers see empty or partial results rather than errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CymeRia.Code.ReportModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// These are static, so one instance of each list exists per process and is shared by every
        /// caller and every worker thread that reaches this class; each starts as an empty list.
        /// </summary>
        private static System.Collections.Generic.List<CymeRia.Code.ReportData.ChatData.SourceChatDay>
            m_listSourceChatDay = new System.Collections.Generic.List<ChatData.SourceChatDay>();
        private static System.Collections.Generic.List<CymeRia.Code.ReportData.ChatData.TalkPageChatDay>
            m_listTalkPageChatDay = new System.Collections.Generic.List<ChatData.TalkPageChatDay>();
        private static System.Collections.Generic.List<CymeRia.Code.ReportData.ChatData.AreaChatDay>
            m_listAreaChatDay = new System.Collections.Generic.List<ChatData.AreaChatDay>();
        private static System.Collections.Generic.List<CymeRia.Code.ReportData.ChatData.DepartmentChatDay>
            m_listDepartmentChatDay = new System.Collections.Generic.List<ChatData.DepartmentChatDay>();
        private static System.Collections.Generic.List<CymeRia.Code.ReportData.ChatData.ChatDayTime>
            m_listChatDayTimeDay = new System.Collections.Generic.List<ChatData.ChatDayTime>();

        #region 历史记录

        /// <summary>
        /// 取出天报表数据并存入缓存
        /// </summary>
        /// <param name="month">月</param>
        /// <param name="fromTime">开始日</param>
        /// <param name="toTime">结束日</param>
        public static void GetAndSaveChatDay(string month, DateTime fromTime, DateTime toTime,
            BackgroundWorker worker)
        {
            // Any failure, whether opening the database, running the query, filling an entity or
            // storing through AddChatDate, is caught below, logged and swallowed. Nothing is
            // stored for the window and the caller is not told.
            try
            {
                ChatDate chatDateReport;
                // The whole window is held in memory before anything is stored, because
                // AddChatDate receives the finished list in a single call.
                List<ChatDate> chatDateList = new List<ChatDate>();
                using (SQLiteConnection conn = new SQLiteConnection(
                    PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand SQLcmd = new SQLiteCommand(conn))
                    {
                        // Both bounds are bound as the string from ToDateTime_Str. BETWEEN is
                        // inclusive at both ends: fromTime 00:00:00 and toTime 23:59:59 of one day
                        // take that day's rows, including one stamped exactly 23:59:59.
                        SQLiteParameter ftime = new SQLiteParameter("@fromTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ftime);
                        ftime.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter ttime = new SQLiteParameter("@toTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ttime);
                        ttime.Value = PublicClass.ToDateTime_Str(toTime);
                        // Only rows with canceltype not 2 and validtype 1 count. lastUpdateTime is
                        // selected here so the newest update in the window can be found after
                        // reading.
                        string sqlText = @"SELECT chat.time ,chat.landingpage ,chat.sourceId ,chat.monitoraddressId ,chat.serversessionid ,chat.visitorsessionid ,chat.visitorid ,chat.duration ,chat.visitorLevel ,chat.bCancelInvit,chat.exittype,chat.chatRequestQueueTime,chat.lastUpdateTime from chat where chat.time between @fromTime and @toTime and canceltype<>2 and validtype=1 ";
                        SQLcmd.CommandText = sqlText;
                        using (SQLiteDataReader reader = SQLcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cancellation is checked before each row. Returning here skips
                                // AddChatDate, so the rows read so far are dropped and nothing
                                // from this window is stored.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                else
                                {
                                    chatDateReport = new ChatDate();
                                    PublicClass.FillDayEntity(reader, ref chatDateReport);
                                    chatDateList.Add(chatDateReport);
                                }
                            }
                        }
                        // This guard is what keeps First() from running on an empty sequence,
                        // where it would throw. An empty window therefore never reaches
                        // AddChatDate.
                        if (chatDateList.Count() > 0)
                        {
                            // Takes the latest lastUpdateTime among the rows: rows updated at
                            // 10:05, 10:20 and 10:12 give 10:20. Rows that tie on the newest value
                            // give that same value.
                            DateTime lastDayUpdateTime =
                                chatDateList.OrderByDescending(o => o.lastUpdateTime).First().lastUpdateTime;
                            // The list, the month key, the newest update time and the worker are
                            // all passed on in one call.
                            AddChatDate(chatDateList, month, lastDayUpdateTime, worker);
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message prefix names the method, so log entries from the day and hour paths
                // can be told apart.
                MyDeBug.debug("GetAndSaveChatDay方法：" + ex.ToString());
            }
        }


        /// <summary>
        /// 取出小时报表数据并存入缓存
        /// </summary>
        /// <param name="month">月</param>
        /// <param name="fromTime">开始日</param>
        /// <param name="toTime">结束日</param>
        public static void GetAndSaveChatHour(string month, DateTime fromTime, DateTime toTime,
            BackgroundWorker worker)
        {
            // Same structure as the day history method. Errors are logged and swallowed, and
            // nothing is stored for the window when one occurs.
            try
            {
                ChatHour chatHourReport;
                // The list is filled completely before AddChatHour sees any of it.
                List<ChatHour> chatHourList = new List<ChatHour>();
                using (SQLiteConnection conn = new SQLiteConnection(
                    PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand SQLcmd = new SQLiteCommand(conn))
                    {
                        // The bounds are inclusive and are passed in ToDateTime_Str string form,
                        // exactly as in the day query.
                        SQLiteParameter ftime = new SQLiteParameter("@fromTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ftime);
                        ftime.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter ttime = new SQLiteParameter("@toTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ttime);
                        ttime.Value = PublicClass.ToDateTime_Str(toTime);
                        // The filter and the column list match the day history query. Only the
                        // entity filler and the storage call differ.
                        string sqlText = @"SELECT chat.time ,chat.landingpage ,chat.sourceId ,chat.monitoraddressId ,chat.serversessionid ,chat.visitorsessionid ,chat.visitorid ,chat.duration ,chat.visitorLevel ,chat.bCancelInvit,chat.exittype,chat.chatRequestQueueTime,chat.lastUpdateTime from chat where chat.time between @fromTime and @toTime and canceltype<>2 and validtype=1";
                        SQLcmd.CommandText = sqlText;
                        using (SQLiteDataReader reader = SQLcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cancelling mid-read returns before AddChatHour, so a partly read
                                // window is never stored.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                else
                                {
                                    chatHourReport = new ChatHour();
                                    PublicClass.FillHourEntity(reader, ref chatHourReport);
                                    chatHourList.Add(chatHourReport);
                                }
                            }
                        }
                        // This guard stops First() from throwing on an empty list. With no rows,
                        // AddChatHour is not called.
                        if (chatHourList.Count() > 0)
                        {
                            // Newest lastUpdateTime among the hour rows, found the same way as for
                            // the day rows.
                            DateTime lastHourUpdateTime =
                                chatHourList.OrderByDescending(o => o.lastUpdateTime).First().lastUpdateTime;
                            AddChatHour(chatHourList, month, lastHourUpdateTime, worker);
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("GetAndSaveChatHour方法：" + ex.ToString());
            }
        }

        #endregion

        #region  实时报表

        /// <summary>
        /// 实时报表
        /// </summary>
        public static List<ChatDate> GetAndSaveChatDay_SS(DateTime fromTime, DateTime toTime,
            string source, string address, string landPage, BackgroundWorker worker)
        {
            // The list is created outside the try, so the method returns it even after an
            // exception. The caller gets the rows read before the failure, or an empty list.
            List<ChatDate> chatDateList = new List<ChatDate>();
            try
            {
                using (SQLiteConnection conn =
                    new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile,
                        PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand SQLcmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter ftime = new SQLiteParameter("@fromTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ftime);
                        ftime.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter ttime = new SQLiteParameter("@toTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ttime);
                        ttime.Value = PublicClass.ToDateTime_Str(toTime);
                        // Unlike the history query, this column list stops at exittype and does
                        // not read lastUpdateTime.
                        string sqlText = @"SELECT chat.time ,chat.landingpage ,chat.sourceId ,chat.monitoraddressId ,chat.serversessionid ,chat.visitorsessionid ,chat.visitorid ,chat.duration ,chat.visitorLevel ,chat.bCancelInvit,chat.exittype from chat where chat.time between @fromTime and @toTime and canceltype<>2 and validtype=1 ";
                        // A null or empty filter adds no restriction. Each non-empty filter
                        // appends an AND clause with its own named parameter rather than splicing
                        // the value into the SQL. For example, source "3" with address empty and
                        // landPage "x" adds two clauses and two parameters.
                        if (!string.IsNullOrEmpty(source))
                        {
                            sqlText += @" and chat.sourceId = @source ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@source", source));
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sqlText += @" and chat.monitoraddressId = @address ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@address", address));
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sqlText += @" and chat.landingpage = @landPage ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@landPage", landPage));
                        }
                        // Rows whose isCallBack is 1 are also excluded. ifnull turns NULL into 0,
                        // so rows with no isCallBack value are kept.
                        sqlText += @" and ifnull(isCallBack,0)<>1 "; //不为邀请
                        SQLcmd.CommandText = sqlText;
                        using (SQLiteDataReader reader = SQLcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // On cancellation the rows gathered so far are returned, not an
                                // empty list, so the caller cannot tell a cut-short read from a
                                // complete one.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return chatDateList;
                                }
                                else
                                {
                                    ChatDate chatDateReport = new ChatDate();
                                    PublicClass.FillDayEntity(reader, ref chatDateReport);
                                    chatDateList.Add(chatDateReport);
                                }
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, and execution falls through to return whatever was
                // collected.
                MyDeBug.debug("GetAndSaveChatDay_SS方法：" + ex.ToString());
            }
            return chatDateList;
        }

        /// <summary>
        /// 实时报表
        /// </summary>
        public static List<ChatHour> GetAndSaveChatHour_SS(DateTime fromTime, DateTime toTime,
            string source, string address, string landPage, BackgroundWorker worker)
        {
            // Created before the try, so an exception still yields a list (partial or empty)
            // rather than null.
            List<ChatHour> chatHourList = new List<ChatHour>();
            try
            {
                using (SQLiteConnection conn =
                    new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile,
                        PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand SQLcmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter ftime = new SQLiteParameter("@fromTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ftime);
                        ftime.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter ttime = new SQLiteParameter("@toTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ttime);
                        ttime.Value = PublicClass.ToDateTime_Str(toTime);
                        // Same base filter and column list as the real-time day query. Rows go
                        // through FillHourEntity instead.
                        string sqlText = @"SELECT chat.time ,chat.landingpage ,chat.sourceId ,chat.monitoraddressId ,chat.serversessionid ,chat.visitorsessionid ,chat.visitorid ,chat.duration ,chat.visitorLevel ,chat.bCancelInvit,chat.exittype from chat where chat.time between @fromTime and @toTime and canceltype<>2 and validtype=1 ";
                        // Each optional filter is skipped when null or empty. A non-empty one adds
                        // both an AND clause and its matching parameter.
                        if (!string.IsNullOrEmpty(source))
                        {
                            sqlText += @" and chat.sourceId = @source ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@source", source));
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sqlText += @" and chat.monitoraddressId = @address ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@address", address));
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sqlText += @" and chat.landingpage = @landPage ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@landPage", landPage));
                        }
                        // ifnull keeps rows whose isCallBack is NULL and drops only those set to
                        // 1.
                        sqlText += @" and ifnull(isCallBack,0)<>1 ";//不包含邀请
                        SQLcmd.CommandText = sqlText;
                        using (SQLiteDataReader reader = SQLcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Returns the partial list on cancellation, the same as the day
                                // variant.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return chatHourList;
                                }
                                else
                                {
                                    ChatHour chatHourReport = new ChatHour();
                                    PublicClass.FillHourEntity(reader, ref chatHourReport);
                                    chatHourList.Add(chatHourReport);
                                }
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The partial or empty list is returned on the next line.
                MyDeBug.debug("GetAndSaveChatHour_SS方法：" + ex.ToString());
            }
            return chatHourList;
        }

        #endregion


        /// <summary>
        /// 实时报表
        /// </summary>
        public static void GetAndSaveChatDay_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime,
            string source, string address, string landPage,
            ref List<ChatDate> daylist, ref List<ChatDate> cdaylist,
            BackgroundWorker worker)
        {
            // Results come back through the two ref lists. If an exception occurs before they are
            // reassigned below, the caller's original lists are untouched; after that, the caller
            // gets new, partly filled lists.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile,
                        PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand SQLcmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter ftime = new SQLiteParameter("@fromTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ftime);
                        ftime.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter ttime = new SQLiteParameter("@toTime", DbType.DateTime);
                        SQLcmd.Parameters.Add(ttime);
                        ttime.Value = PublicClass.ToDateTime_Str(toTime);
                        // The second pair of bounds limits callback.createtime in the second
                        // statement, not chat.time.
                        SQLiteParameter cftime = new SQLiteParameter("@cfromTime", DbType.DateTime);
                        cftime.Value = PublicClass.ToDateTime_Str(cfromTime);
                        SQLcmd.Parameters.Add(cftime);
                        SQLiteParameter ctime = new SQLiteParameter("@ctoTime", DbType.DateTime);
                        ctime.Value = PublicClass.ToDateTime_Str(ctoTime);
                        SQLcmd.Parameters.Add(ctime);
                        // This first statement selects a wider column set than the other real-time
                        // queries: queue times, agent leave type, collectInfo, cancel details,
                        // talk-page entry time, the real-valid flag and the user-name type.
                        string sqlText = @"SELECT chat.time ,chat.landingpage ,chat.sourceId ,chat.monitoraddressId ,chat.serversessionid ,chat.visitorsessionid ,chat.visitorid ,chat.duration ,chat.visitorLevel ,chat.bCancelInvit,chat.exittype,chat.chatrequestqueuetime,chat.chatagentrequestqueuetime,chat.ChatAgentLeaveType,chat.collectInfo,chat.chatcanceltime,chat.ChatCancelType,chat.talkPageEnterTime,chat.IsRealValidChat,chat.ChatUserNameType  from chat where chat.time between @fromTime and @toTime and chat.canceltype<>2 and chat.validtype=1 ";
                        if (!string.IsNullOrEmpty(source))
                        {
                            sqlText += @" and chat.sourceId = @source ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@source", source));
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sqlText += @" and chat.monitoraddressId = @address ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@address", address));
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sqlText += @" and chat.landingpage = @landPage ";
                            SQLcmd.Parameters.Add(new SQLiteParameter("@landPage", landPage));
                        }
                        sqlText += @" and ifnull(chat.isCallBack,0)<>1 ";//不包含邀请
                        // The semicolon ends the first statement. Both statements run from one
                        // CommandText, and the reader exposes their rows as two result sets in
                        // order.
                        sqlText += @";";

                        // Chats joined to callback rows by sessionnumber equal to serversessionid,
                        // keeping those with talkpageenter 1, callback type 0 and sourceid above
                        // 0. The window is the callback creation time in cfromTime..ctoTime.
                        sqlText += @"SELECT chat.bcancelinvit,chat.monitoraddressid,chat.chatrequestqueuetime,chat.chatagentrequestqueuetime,chat.ChatAgentLeaveType,chat.collectInfo,chat.time,chat.chatcanceltime,chat.ChatCancelType,chat.talkPageEnterTime,chat.IsRealValidChat,chat.ChatUserNameType,chat.exittype,chat.duration,chat.visitorid,chat.callbacktime  from chat inner join callback on callback.sessionnumber=chat.serversessionid where chat.talkpageenter=1 and callback.type=0 and chat.sourceid>0 and callback.createtime between @cfromTime and @ctoTime  and chat.canceltype<>2 and chat.validtype=1  and  ifnull(chat.isCallBack,0)<>1 ";

                        // No parameters are added here. The second statement refers to the same
                        // @source, @address and @landPage already added for the first, because
                        // both statements share the command's parameter collection.
                        if (!string.IsNullOrEmpty(source))
                        {
                            sqlText += @" and chat.sourceId = @source ";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sqlText += @" and chat.monitoraddressId = @address ";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sqlText += @" and chat.landingpage = @landPage ";
                        }
                        // The ifnull clause is closed off here so the second statement ends after
                        // any optional filters.
                        sqlText += @" and ifnull(chat.isCallBack,0)<>1";
                        SQLcmd.CommandText = sqlText;
                        // Both statements run when the reader is created, so a syntax or binding
                        // error in either one is thrown here.
                        using (SQLiteDataReader reader = SQLcmd.ExecuteReader())
                        {
                            // The ref lists are replaced only after ExecuteReader succeeds. A
                            // query failure therefore leaves the caller's lists as they were.
                            daylist = new List<ChatDate>();
                            cdaylist = new List<ChatDate>();
                            ChatDate chatDateReport;
                            while (reader.Read())
                            {
                                // Cancellation returns straight away. daylist keeps the rows read
                                // so far and cdaylist stays empty.
                                if (worker.CancellationPending)
                                    return;
                                chatDateReport = new ChatDate();
                                PublicClass.FillDayEntity(reader, ref chatDateReport);
                                daylist.Add(chatDateReport);
                            }
                            // NextResult moves to the callback statement's rows. If there is no
                            // second result set, cdaylist stays empty.
                            if (reader.NextResult())
                            {
                                while (reader.Read())
                                {
                                    // Cancellation during the second result set leaves daylist
                                    // complete and cdaylist partial.
                                    if (worker.CancellationPending)
                                        return;
                                    chatDateReport = new ChatDate();
                                    // The callback rows go through the same FillDayEntity as the
                                    // first set, even though their column list differs: it
                                    // includes callbacktime and leaves out landingpage and the
                                    // session ids.
                                    PublicClass.FillDayEntity(reader, ref chatDateReport);
                                    cdaylist.Add(chatDateReport);
                                }
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // This overload logs under the same method name as the single-list real-time day
                // method, so their log entries share a prefix.
                MyDeBug.debug("GetAndSaveChatDay_SS方法：" + ex.ToString());
            }
        }
    }
}
