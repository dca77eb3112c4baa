/*
 * Reads agent and visitor statistics from a SQLite store whose file path and connection string
 * come from GetFilePath and GetConnectionString, both given a ModSwtPoolSyncItem. Each method
 * opens its own connection, runs a parameterized query and returns a JArray, DataTable or count.
 * When the path is empty or an exception is caught and logged through ErrorLog, the methods that
 * check or catch return an empty or partly built result. The main computation is per-agent online
 * time: agents are first seeded from agentonlinezooslog, then agentlogs events in the date range
 * are folded into running totals in seconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Properties;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 历史记录统计
    /// </summary>
    public partial class DaoSwtDownHistory2
    {

        /// <summary>
        /// 获取线上时长统计
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray GetOperatorOnLineTime(ModSwtPoolSyncItem swtItem,DateTime starttime, DateTime endtime,string oname1="")
        {
          

            // Result array; it stays empty when no path is found, the agentlogs range has no rows,
            // or an exception is thrown.
            var list = new JArray();

            try
            {

                // An empty path means there is no database to read, so the empty array is returned
                // without opening a connection.
                var ustr = GetFilePath(swtItem);
                if (string.IsNullOrEmpty(ustr))
                {
                  
                    return list;
                }
                using (var conn = new SQLiteConnection(GetConnectionString(ustr, swtItem.SwtLoginResult)))
                {
                    conn.Open();
                    //系统用户列表
                    var cmd = new SQLiteCommand(conn);

                    // Bounds are passed as formatted strings. @startday and @finstarttime are the
                    // day before starttime and that day's last second, @startdayetime is
                    // starttime's date, and @startdayetime2 is the last second of endtime's date,
                    // so whole days are covered. Example: a start on the 10th and an end on the
                    // 12th give the 9th, the 9th 23:59:59, the 10th, and the 12th 23:59:59.
                    cmd.Parameters.Add(new SQLiteParameter("@startday", starttime.AddDays(-1).ToString("yyyy-MM-dd")));
                    cmd.Parameters.Add(new SQLiteParameter("@finstarttime", starttime.AddDays(-1).ToString("yyyy-MM-dd 23:59:59")));
                    cmd.Parameters.Add(new SQLiteParameter("@startdayetime", starttime.ToString("yyyy-MM-dd")));
                    cmd.Parameters.Add(new SQLiteParameter("@startdayetime2", endtime.ToString("yyyy-MM-dd 23:59:59")));
                    string onameWhere = "";
                    // The oName fragment is appended to each of the three branches of the first
                    // statement, and @oName is bound only when a name is given, so with no name
                    // every branch runs unfiltered.
                    if (!string.IsNullOrEmpty(oname1))
                    {
                        onameWhere = string.IsNullOrEmpty(oname1) ? "" : " and oName=@oName ";
                        cmd.Parameters.Add(new SQLiteParameter("@oName", oname1));
                    }
                    // Two statements run in one command. The first unions distinct user ids from
                    // agentonlinezooslog under three login/logout windows; UNION keeps each id
                    // once, which res.Add below relies on. The second returns every agentlogs row
                    // with logintime in range, sorted by empid then logintime so each agent's
                    // events are folded in time order.
                    cmd.CommandText = $@"select userid as oName from agentlogs where userid in ( select distinct aoz.userid from agentonlinezooslog 
                                        aoz   where aoz.LoginTime>=@startday and aoz.InsertTime>@finstarttime and LogoutTime <= '9999-12-31'{ onameWhere }) 
                                        union select distinct aoz2.userid from agentonlinezooslog aoz2 where aoz2.LoginTime<@startday 
                                        and aoz2.LogoutTime >@startdayetime and aoz2.LogoutTime < @startdayetime2 { onameWhere }  union
                                        select distinct aoz3.userid from agentonlinezooslog aoz3 where
                                        aoz3.LogoutTime > @startdayetime and aoz3.LogoutTime <'9999-12-31'{ onameWhere };
                                        select agentlogs.*, agentlogs.empid as oName from agentlogs where logintime between @startdayetime and @startdayetime2 order by empid, logintime asc";

                    DataSet userids = new DataSet();
                    // DataSet.Load maps result sets in order, so Tables[0] holds the unioned user
                    // ids and Tables[1] holds the agentlogs events.
                    var cursor = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.Default);
                    //填充到DataSet
                    userids.Load(cursor, LoadOption.OverwriteChanges, new string[] { "userid", "agentlogs" });

                    //查找在线时长
                    if (userids != null && userids.Tables.Count > 0 && userids.Tables[1].Rows.Count > 0)
                    {
                        // Per-agent state: the time of the last counted event, the accumulated
                        // seconds, and whether that last event was "login" or "logout".
                        Dictionary<string, Tuple<DateTime, double, string>> res = new Dictionary<string, Tuple<DateTime, double, string>>();//初始化存储在线时长中间变量

                        foreach (DataRow row in userids.Tables[0].Rows)
                        {
                            string oname = row["oName"]+"";
                            // Each seeded agent starts counting from midnight of starttime with
                            // zero seconds, so a first event at 09:00 adds 32400 seconds.
                            DateTime dt2 = DateTime.Parse(starttime.ToString("yyyy-MM-dd"));
                            // Add throws on a duplicate key; that exception would be caught below
                            // and leave the array empty.
                            res.Add(oname, new Tuple<DateTime, double, string>(dt2, 0, "login"));//初始化客服状态
                        }
                        //填充到res中
                        foreach (DataRow now in userids.Tables[1].Rows)
                        {
                            string uname = now["oName"]+"";
                            DateTime dt = DateTime.Parse(now["logintime"]+"");
                            // The action column is parsed as an integer and cast to
                            // EnumSwtActKind; only LoginOut counts as a logout, and every other
                            // action is treated as login activity.
                            EnumSwtActKind eako = (EnumSwtActKind)int.Parse(now["action"]+"");
                            bool flag;
                            if (eako != EnumSwtActKind.LoginOut)
                            {
                                //判断是否第一次，第一次赋值为0秒，
                                flag = !res.ContainsKey(uname);
                                // An agent not seeded from Tables[0] is added on its first event
                                // with zero seconds, and counting starts at that event's time.
                                if (flag)
                                {
                                    res.Add(uname, new Tuple<DateTime, double, string>(dt, 0, "login"));
                                    continue;
                                }
                                //不是第一次，更新刷新更新时间
                                Tuple<DateTime, double, string> data = res[uname];
                                // Each later event adds the seconds since the agent's previous
                                // event, whatever the previous state was. Example: events at 09:00
                                // and 10:30 raise the total by 5400.
                                TimeSpan ts = dt - data.Item1;
                                double onlinetime = ts.TotalSeconds + data.Item2;
                                res[uname] = new Tuple<DateTime, double, string>(dt, onlinetime, "login");
                                continue;

                            }
                            else
                            {
                                // A logout for an agent with no state yet is skipped, because
                                // there is no earlier time to measure from.
                                flag = !res.ContainsKey(uname);
                                //如果还没有登录过就退出，需要在初始化时填充初始值
                                if (flag)
                                {
                                    continue;
                                }
                                Tuple<DateTime, double, string> data2 = res[uname];
                                TimeSpan ts2 = dt - data2.Item1;
                                double onlinetime2 = ts2.TotalSeconds + data2.Item2;
                                // The logout still adds the elapsed time, and marking the state
                                // "logout" stops the open-ended extension applied below.
                                res[uname] = new Tuple<DateTime, double, string>(dt, onlinetime2, "logout");
                            }
                        }

                        foreach (KeyValuePair<string, Tuple<DateTime, double, string>> key in res)
                        {
                            // An agent whose last event was a login, or who has no counted
                            // seconds, is treated as still online, and the time from the last
                            // event to DateTime.Now is added. Example: a total of 3600 with the
                            // last login two hours ago yields 10800, while 3600 ending in a logout
                            // stays 3600.
                            bool flag2 = key.Value.Item2 == 0.0;
                            double onlinetime3 = key.Value.Item2;
                            if (flag2 || key.Value.Item3 == "login")
                            {
                                TimeSpan ts2 = DateTime.Now - key.Value.Item1;
                                onlinetime3 = onlinetime3 + ts2.TotalSeconds;
                            }
                            //转换为json
                            var obj = new JObject
                            {
                                { "oName", key.Key },
                                { "onlinetime", onlinetime3 }
                            };
                            list.Add(obj);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with an empty message, and the entries added so far are
                // returned.
                ErrorLog.AddErrorLog(e, $"");
            }
            return list;
        }

        /// <summary>
        /// 获取所有用户记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetAllChat(ModSwtPoolSyncItem swtItem,DateTime starttime, DateTime endtime)
        {
            // Returned empty when no path is found or the query fails.
            var list = new DataTable();
            try
            {

                var ustr = GetFilePath(swtItem);
                if (string.IsNullOrEmpty(ustr))
                    return list;
                using (var conn = new SQLiteConnection(GetConnectionString(ustr, swtItem.SwtLoginResult)))
                {
                    conn.Open();
                    //系统用户列表
                    var cmd = new SQLiteCommand(conn);

                    // The lower bound is starttime's date and the upper bound is the last second
                    // of endtime's date, both as strings, so BETWEEN spans whole days.
                    cmd.Parameters.Add(new SQLiteParameter("@startdayetime", starttime.ToString("yyyy-MM-dd")));
                    cmd.Parameters.Add(new SQLiteParameter("@startdayetime2", endtime.ToString("yyyy-MM-dd 23:59:59")));
                    // GROUP BY yields each userid once among vis_stateloginlogs rows whose
                    // reportdate is in range.
                    cmd.CommandText = $@"select userid from vis_stateloginlogs where reportdate between @startdayetime and @startdayetime2 group by userid";
                    SQLiteDataReader sqLite = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.Default);

                    // Load builds the columns from the reader, which gives a single userid column.
                    list.Load(sqLite);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, $"");
            }
            return list;
        }


        /// <summary>
        /// 获取访客聊天记录
        /// </summary>
        /// <param name="hid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetChatHistoryMsgTab(string hid, ModSwtPoolSyncItem swtItem)
        {
            // Columns I, Files, T, U, PN and D are declared before loading, so they exist with
            // these types even when nothing is loaded; Load adds the query's other columns and
            // fills those whose names match.
            var data = new DataTable();
            data.Columns.Add("I", typeof(bool));
            data.Columns.Add("Files", typeof(bool));
            data.Columns.Add("T", typeof(object));
            data.Columns.Add("U", typeof(long));
            data.Columns.Add("PN", typeof(string));
            data.Columns.Add("D", typeof(string));

            // This check sits outside the try, so an empty path returns the table with only the
            // predeclared columns.
            var ustr = GetFilePath(swtItem);
            if (string.IsNullOrEmpty(ustr))
                return data;
            try
            {
                using (var conn = new SQLiteConnection(GetConnectionString(ustr, swtItem.SwtLoginResult)))
                {
                    conn.Open();

                    //系统用户列表
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        // Selects all messages of one chat id in sendtime order.
                        cmd.CommandText = @"select * from vis_chatcontentlogs where chatid=@chatid order by sendtime asc ";
                        cmd.Parameters.Add(new SQLiteParameter("@chatid", hid));
                        // CloseConnection ties the connection to the reader's lifetime; the
                        // explicit Close and the using block also close it.
                        SQLiteDataReader accounts = (SQLiteDataReader)cmd.ExecuteReader(CommandBehavior.CloseConnection);

                        data.Load(accounts);
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with a fixed tag, and the table is returned with whatever was
                // loaded.
                ErrorLog.AddErrorLog(e, $"HisChatRecordsService-GetChatHistoryMsgTab");
            }

            return data;
        }


        /// <summary>
        /// 根据ID获取访客浏览次数
        /// </summary>
        /// <param name="cid"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetTotalFangWenCount(ModSwtPoolSyncItem swtItem,string cid)
        {
            var fvcount = 0;

            // A null or empty id returns 0 without touching the database.
            if (string.IsNullOrEmpty(cid)) return fvcount;

            var ustr = GetFilePath(swtItem);
            {
                try
                {
                    using (var conn = new SQLiteConnection(GetConnectionString(ustr, swtItem.SwtLoginResult)))
                    {
                        conn.Open();
                        // The query runs inside a transaction that the using block disposes
                        // without a commit.
                        using (SQLiteTransaction trans = conn.BeginTransaction())
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // COUNT(1) counts every visit row carrying this visitor id.
                            const string sql = @" SELECT COUNT(1) FROM vis_visitorhistoryvisitlogs WHERE visitorid = @VisitorId";
                            // The parameter is typed as a string before its value is assigned.
                            SQLiteParameter vid = new SQLiteParameter("@VisitorId", System.Data.DbType.String);
                            cmd.Parameters.Add(vid);
                            vid.Value = cid;
                            cmd.CommandText = sql;
                            cmd.Connection = conn;
                            // SQLite returns the count as a 64-bit integer, which is turned into
                            // text and parsed as int.
                            fvcount = int.Parse(cmd.ExecuteScalar().ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // On any error the count stays 0.
                    ErrorLog.AddErrorLog(e, "");
                }
            }

            return fvcount;
        }
    }
}
