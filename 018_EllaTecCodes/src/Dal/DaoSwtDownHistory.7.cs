/*
 * Reads agent sign-in time, chat records and visit counts from a site's password-protected SQLite
 * chat history file. Every method resolves the file path with SqlLiteUtil.GetHistoryFileWithCheck
 * from the site id and history password, opens its own connection built from that path and
 * password, and runs one parameterised query. Three methods return an empty result when no path
 * comes back, while the visit count opens the connection without that check. Exceptions inside the
 * try blocks are logged through ErrorLog.AddErrorLog and the method returns whatever it has built,
 * usually an empty result. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        //获取坐席在线时长为Json，指定坐席可做多种查询
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Newtonsoft.Json.Linq.JArray GetOperatorOnLineTime(ModSwtPoolSyncItem swtItem
            , DateTime starttime, DateTime endtime, string oname1 = "")
        {
            // Returned as is when the history file is missing or an exception is caught, so
            // callers get an empty array instead of an error.
            Newtonsoft.Json.Linq.JArray jarr = new Newtonsoft.Json.Linq.JArray();
            try
            {
                // An empty or whitespace path means no usable history file for this site, and the
                // method stops before opening any connection.
                string pid = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                if (string.IsNullOrWhiteSpace(pid))
                {
                    return jarr;
                }
                // The using block disposes the connection on every exit path, including the early
                // return inside the result handling.
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(pid, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();

                    SQLiteCommand cmd = new SQLiteCommand(conn);
                    cmd.Parameters.Add(new SQLiteParameter(":s1", starttime.AddDays(-1).ToString("yyyy-MM-dd")));//读取前一天及之后的数据
                    cmd.Parameters.Add(new SQLiteParameter(":s2", starttime.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss")));
                    // The lower bound uses only the date part of starttime, so events from the
                    // start of that day onward match even if starttime carries a time of day; the
                    // upper bound keeps endtime's full time and is inclusive.
                    cmd.Parameters.Add(new SQLiteParameter(":s3", starttime.ToString("yyyy-MM-dd")));
                    cmd.Parameters.Add(new SQLiteParameter(":s4", endtime.ToString("yyyy-MM-dd HH:mm:ss")));

                    string oname1Str = "";
                    // Without a name, the placeholder becomes empty and all agents are returned;
                    // LIKE gets the value unchanged, so it matches the whole name unless the
                    // caller includes % or _ wildcards.
                    if (!string.IsNullOrWhiteSpace(oname1))
                    {
                        oname1Str = string.IsNullOrWhiteSpace(oname1) ? "" : @"     AND h.qrealname LIKE :oname1";
                        cmd.Parameters.Add(new SQLiteParameter(":oname1", oname1));
                    }
                    // Only sign-in and sign-out events are selected, with the enum values written
                    // into the SQL as integer text, and rows are sorted by agent name.
                    cmd.CommandText = @"SELECT h.qrealname AS qrealname, h.dceate AS dceate, h.strkind  FROM Tqueueuserhistory AS h 
                                        WHERE h.dceate>:s3 
                                          AND h.dceate<=:s4
                                          [QSTRING]
                                          AND (h.strkind='" + ((int)EnumSwtActKind.OnLine).ToString() + @"' OR h.strkind='" + ((int)EnumSwtActKind.LoginOut).ToString() + @"')
                                     ORDER BY h.qrealname";
                    // The placeholder is replaced after the text is assembled, so the optional
                    // name filter sits between the time bounds and the event-kind filter.
                    cmd.CommandText = cmd.CommandText.Replace("[QSTRING]", oname1Str);
                    DataSet ds = new DataSet();
                    SQLiteDataReader sdr = cmd.ExecuteReader() as SQLiteDataReader;
                    // The reader is loaded into a DataSet whose tables are named Table and Table1;
                    // the code below seeds from the first table and walks events from the second.
                    ds.Load(sdr, LoadOption.OverwriteChanges, new string[] { @"Table", @"Table1" });

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                    {
                        var lastData = new Dictionary<string, Tuple<DateTime, double, string>>();//{ 坐席：[最后一次时间，累计时长，状态] }
                        // Seeds each agent from the first table with midnight of the start day,
                        // zero seconds and an online state, so a later event is measured from that
                        // midnight.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            var key = (dr["qrealname"]).ToString();
                            lastData.Add(key, new Tuple<DateTime, double, string>(DateTime.Parse(starttime.ToString("yyyy-MM-dd")), 0.0, ((int)EnumSwtActKind.OnLine).ToString()));
                        }
                        foreach (DataRow dr in ds.Tables[1].Rows)
                        {
                            var key = (dr["qrealname"]).ToString();

                            DateTime sTime = DateTime.Parse(dr["dceate"].ToString()); //开始时间
                            EnumSwtActKind eKind = (EnumSwtActKind)Convert.ToInt32(dr["strkind"]);//签入/签出

                            // Any kind other than LoginOut counts as a sign-in.
                            bool isNewLogin = eKind != EnumSwtActKind.LoginOut;  //是否签入
                            if (isNewLogin)
                            {
                                if (lastData.ContainsKey(key))
                                {
                                    var lastRow = lastData[key];
                                    // Adds the time since the agent's previous event to the
                                    // running total. Example: last event 09:00, sign-in at 09:30
                                    // adds 1800 seconds and moves the reference time to 09:30.
                                    var diff = sTime - lastRow.Item1;
                                    lastData[key] = new Tuple<DateTime, double, string>(sTime, ((diff.TotalSeconds) + lastRow.Item2), ((int)EnumSwtActKind.OnLine).ToString());
                                }
                                else
                                {
                                    // A first sign-in for an unseeded agent only records the start
                                    // time with zero seconds.
                                    lastData.Add(key, new Tuple<DateTime, double, string>(sTime, 0.0, ((int)EnumSwtActKind.OnLine).ToString()));
                                }
                            }
                            else if (lastData.ContainsKey(key))
                            {
                                // A sign-out for an agent with no earlier entry is skipped because
                                // there is no start time to measure from. Example: sign-in 09:00
                                // then sign-out 11:00 gives 7200 seconds and a LoginOut state.
                                var lastRow = lastData[key];
                                var diff = sTime - lastRow.Item1;
                                lastData[key] = new Tuple<DateTime, double, string>(sTime, ((diff.TotalSeconds) + lastRow.Item2), ((int)EnumSwtActKind.LoginOut).ToString());
                            }
                        }

                        foreach (var item in lastData)
                        {//未签出的坐席，计算到当前时间
                            var totalSeconds = item.Value.Item2;
                            // Agents still online at their last event, and agents with no
                            // accumulated seconds, are extended from their last event time up to
                            // DateTime.Now, so the value grows while they stay signed in.
                            if (totalSeconds == 0 || item.Value.Item3 == ((int)EnumSwtActKind.OnLine).ToString())
                            {
                                totalSeconds += (DateTime.Now - item.Value.Item1).TotalSeconds;
                            }
                            // Each entry becomes an object with the agent name and the total in
                            // seconds as a double.
                            jarr.Add(new JObject { { "qrealname", item.Key }, { "diffValue", totalSeconds } });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetOperatorOnLineTime");
            }
            return jarr;
        }

        /// <summary>
        /// 获取历史对话信息(客服)
        /// </summary>
        /// <param name="swtItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetAllChat(ModSwtPoolSyncItem swtItem, DateTime starttime, DateTime endtime)
        {
            // Returned empty when the history file is missing or the query fails.
            DataTable dt = new DataTable();
            try
            {
                string pid = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                if (string.IsNullOrWhiteSpace(pid))
                {
                    return dt;
                }
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(pid, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();

                    SQLiteCommand cmdd = new SQLiteCommand(conn);
                    cmdd.Parameters.Add(new SQLiteParameter(":s3", starttime.ToString("yyyy-MM-dd")));
                    cmdd.Parameters.Add(new SQLiteParameter(":s4", endtime.ToString("yyyy-MM-dd HH:mm:ss")));
                    // Inner join, so chat records without a matching tserverdoc row are dropped;
                    // each row gets every tclrecord column plus the visitor's qip.
                    cmdd.CommandText = "select c.*,v.qip from tclrecord as c inner join tserverdoc as v on c.dreccode=v.dreccode where c.dstime>:s3 and c.dstime<=:s4 ";
                    SQLiteDataReader sdd = (SQLiteDataReader)cmdd.ExecuteReader(CommandBehavior.Default);
                    // DataTable.Load builds the columns from the reader's schema because the table
                    // starts with none.
                    dt.Load(sdd);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetOperatorOnLineTime");
            }
            return dt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetChatHistoryMsgTab(string hid, ModSwtPoolSyncItem swtItem)
        {
            // Predefined typed columns mean the loaded values must convert to these types, while
            // other result columns are added as Load finds them.
            DataTable dt = new DataTable();
            dt.Columns.Add("chatid", typeof(string));
            dt.Columns.Add("qip", typeof(string));
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("dstime", typeof(DateTime));
            dt.Columns.Add("queueid", typeof(long));
            dt.Columns.Add("qoperid", typeof(long));
            // The path lookup sits outside the try, so an exception thrown by it reaches the
            // caller instead of being logged here.
            string pid = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (string.IsNullOrWhiteSpace(pid))
            {
                return dt;
            }
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(pid, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Left join keeps the chat record even when no tserverdoc row matches; hid
                        // selects the single conversation by dreccode.
                        cmd.CommandText = "select * from tclrecord c left join tserverdoc v on c.dreccode=v.dreccode where c.dreccode=:s1 ";
                        cmd.Parameters.Add(new SQLiteParameter(":s1", hid));
                        // CloseConnection makes closing the reader also close the connection, and
                        // Load closes the reader once it has read all rows.
                        SQLiteDataReader sdd = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.CloseConnection);
                        dt.Load(sdd);
                        conn.Close();
                    }
                }
            }
            catch (Exception exh)
            {
                ErrorLog.AddErrorLog(exh, @"GetChatHistoryMsgTab");
            }
            return dt;
        }

        //获取总访问统计（根据特定访客编号）
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetTotalFangWenCount(ModSwtPoolSyncItem swtItem, string cid)
        {
            int totalFangWenCount = 0;
            // A blank visitor id returns 0 without touching the history file.
            if (string.IsNullOrWhiteSpace(cid)) return totalFangWenCount;
            string pid = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(pid, swtItem.SwtLoginResult.HistoryPWD)))
                {
                    conn.Open();
                    // The transaction is never committed, so disposing it rolls back, which
                    // changes nothing for this read-only count.
                    using (SQLiteTransaction trans = conn.BeginTransaction() as SQLiteTransaction)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            string strsql = "select count(1) from tqueue where dreccode=:t1 ";

                            cmd.CommandText = strsql;
                            SQLiteParameter sp = new SQLiteParameter(@"t1", DbType.String);
                            cmd.Parameters.Add(sp);
                            sp.Value = cid;
                            cmd.Connection = conn;
                            // count(1) always yields one row, so ExecuteScalar returns the number
                            // of tqueue rows with this dreccode, 0 when none match.
                            totalFangWenCount = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                }                
            }
            catch (Exception exv)
            {
                // Any failure is logged and the method returns 0, which callers cannot tell apart
                // from a visitor with no visits.
                ErrorLog.AddErrorLog(exv, @"");
            }
            return totalFangWenCount;
        }
    }
}
