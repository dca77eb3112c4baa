/*
 * Builds analysis reports for one site as JSON strings. GetQrImgData sends the caller's JSON to a
 * remote analysis endpoint and wraps the reply in a success, error and result envelope. GetAysData
 * and GetData read two local SQLite files in the site's TinyProgram folder, one holding chat
 * records and one holding clients, and run fixed aggregate queries over them. Both local readers
 * call LockHistoryClass.LockFlagEnter before their work and LockFlagExit in finally, so the exit
 * also runs on failure. BuildSourceFilter serves GetAysData by turning a comma-separated source
 * list into a parameterised IN clause on the command it is given.
 */
using TalleRel.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Text;


namespace TalleRel.Dal
{
    /// <summary>
    /// Holds only static methods. Each database method opens and closes its own connections, and
    /// the site id comes from SystemPara.Siteid on every call.
    /// </summary>
    public class DaoAnalysisData
    {
        /// <summary>
        /// 获取二维码分析数据
        /// </summary>
        /// <returns></returns>
        public static string GetQrImgData(string para)
        {
            // The keys success, error and result are added whatever happens, so callers can always
            // read all three. success stays false unless the remote reply itself says true.
            bool successResult = false;
            string errorMsg = "";
            JObject totalResult = new JObject();        
            // Starts as an empty object so the envelope still has a result when the request or
            // parsing fails. After a successful parse it keeps the remote reply, even when that
            // reply reports failure.
            JObject result = new JObject();
            try
            {
                // The site id goes into the query string, while para is sent unchanged as the POST
                // body.
                string serverurl = "https://analysis.example/api/Appbind.ashx?action=getqransdata&siteid=" + SystemPara.Siteid;
                string response = HttpUtil.SendHttpPost(serverurl, para);

                // If response is null, reading Length throws, and the catch below turns that into
                // the error text.
                bool responseFlag = response.Length != 0;

                if (responseFlag)
                {
                    result = (JObject)JObject.Parse(response);

                    // A reply without a success key gives null here, and calling ToString on null
                    // throws. Text that is neither true nor false makes Convert.ToBoolean throw as
                    // well. Both cases end in the catch with success false.
                    bool isSuccessResponse = Convert.ToBoolean((result["success"]).ToString());

                    if (isSuccessResponse)
                    {
                        successResult = true;
                    }
                    else
                    {
                        // The remote error value is copied as-is, and successResult stays false.
                        errorMsg = Convert.ToString(result["error"]);
                    }
                }
                else
                {
                    // An empty body is treated as a failure by throwing. It then goes through the
                    // same catch and logging path as network or parse errors.
                    throw new Exception("获取二维码超时");
                }

            }
            catch (Exception ex)
            {
                // The exception message becomes the envelope's error, and the full exception goes
                // to MyDebug.
                errorMsg = ex.Message;
                MyDebug.debug("获取二维码信息", ex);
            }

            totalResult.Add("success", successResult);
            totalResult.Add("error", errorMsg);
            totalResult.Add("result", result);

            return totalResult.ToString();
        }

        /// <summary>
        /// 获取数据看图
        /// </summary>
        /// <returns></returns>
        public static string GetAysData(string para)
        {

            // Four queries fill these arrays in order. quality gets one object from the clients
            // file and then one from the chat file. source gets one object per province, and month
            // gets one per calendar month. A failure part way through returns whatever was
            // gathered before it and leaves the rest empty.
            JObject totalResult = new JObject();
            JArray quality = new JArray();
            JArray source = new JArray();
            JArray month = new JArray();
            try
            {
                // Enter sits inside try, so the finally below calls LockFlagExit even when
                // anything from here on throws.
                LockHistoryClass.LockFlagEnter();

                // para must be a JSON object with starttime, endtime, qrimglist and userlist. A
                // missing key gives null, ToString on it throws, and the method returns empty
                // arrays.
                JObject paraobj = (JObject)JObject.Parse(para);

                string st = paraobj["starttime"].ToString();
                string et = paraobj["endtime"].ToString();
                string qrimgstr = paraobj["qrimglist"].ToString();
                string userstr = paraobj["userlist"].ToString();

                // Both paths use the same site folder and differ only in file name, so chat and
                // client data are separate SQLite files.
                string chatdbdbpath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                string clidentdbdbpath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);

                //优质访客
                string qrusewhere = "";

                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clidentdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            // The filter is built on this same cmd because BuildSourceFilter adds
                            // its @sourceN parameters to it. The returned text begins with AND so
                            // it can follow the existing where condition. An empty qrimglist
                            // leaves the text empty and counts all sources.
                            if (qrimgstr != "") { qrusewhere = BuildSourceFilter(cmd, qrimgstr); }

                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // A client with a mobile counts in mobilenum. One with a wechatcode
                            // counts in wechatcodenum only when mobile is empty, so no client is
                            // counted twice. For example, a row with both set adds 1 to mobilenum
                            // only. ifnull turns the null sum from zero matching rows into 0.
                            sb.Append(" ifnull(sum((case when mobile != ''  then 1 else 0 end)),0) as mobilenum, ");
                            sb.Append(" ifnull(sum((case when wechatcode != '' and mobile ='' then 1 else 0 end)),0) as wechatcodenum");
                            sb.Append(" from tb_clients ");
                            // Only starttime bounds this count, and endtime is not applied. The
                            // comparison is strict, so a row stamped exactly at starttime is left
                            // out.
                            sb.Append(" where createtime > @starttime" + qrusewhere);


                            cmd.CommandText = sb.ToString();

                            SQLiteParameter parastarttime = new SQLiteParameter("@starttime", Convert.ToDateTime(st));
                            cmd.Parameters.Add(parastarttime);
                            // An aggregate without GROUP BY returns one row even when nothing
                            // matches. quality therefore gets one object here, keyed
                            // forelectricitynum and wxcodenum.
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    jitem.Add("forelectricitynum", (string)(reader["mobilenum"].ToString()));
                                    jitem.Add("wxcodenum", (string)(reader["wechatcodenum"].ToString()));
                                    quality.Add(jitem);
                                }
                            }

                        }
                        // The transaction only wraps a read. Commit ends it before the connection
                        // closes.
                        tx.Commit();
                    }
                    connection.Close();
                }


                //客服接待质量
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + chatdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            // This block uses a new command, so the filter text is rebuilt and
                            // BuildSourceFilter adds @sourceN again to this cmd.
                            qrusewhere = "";
                            if (qrimgstr != "") { qrusewhere = BuildSourceFilter(cmd, qrimgstr); }


                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            sb.Append(" count(*) as totalcall, ");
                            // The counts are cast to int before comparing. Chats with vismsgcount
                            // above 0 are tiered by cusmsgcount: 10 or more is rattlingtalk, 5 to
                            // 9 is preferablytalk, and 2 to 4 is generaltalk. For example,
                            // cusmsgcount 7 with vismsgcount 3 adds 1 to preferablytalk and 1 to
                            // validtalk. cusmsgcount 1 with vismsgcount 4 is valid but falls in no
                            // tier.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as rattlingtalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 5 and CAST(cusmsgcount AS int) < 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as preferablytalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 2 and CAST(cusmsgcount AS int)< 5 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as generaltalk, ");
                            // validtalk needs both counts non-zero, and invalidtalk covers the
                            // three cases where either is zero. For rows with both counts present,
                            // the two therefore add up to totalcall.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) != 0 and CAST(vismsgcount AS int) != 0 then 1 else 0 end)),0) as validtalk, ");
                            sb.Append(" ifnull(sum((case when (CAST(cusmsgcount AS int)=0 and CAST(vismsgcount AS int) != 0)or(CAST(cusmsgcount AS int)!=0 and CAST(vismsgcount AS int) = 0)or(CAST(cusmsgcount AS int) = 0 and CAST(vismsgcount AS int) = 0) then 1 else 0 end)),0) as invalidtalk ");
                            sb.Append(" from tb_chat");
                            // Both bounds are strict and apply to different columns: createtime
                            // must be after starttime, and the row's endtime must be before the
                            // requested end.
                            sb.Append(" where createtime > @starttime and endtime < @endtime " + qrusewhere);


                            cmd.CommandText = sb.ToString();

                            SQLiteParameter parastarttime = new SQLiteParameter("@starttime", Convert.ToDateTime(st));
                            SQLiteParameter paraendimt = new SQLiteParameter("@endtime", Convert.ToDateTime(et));
                            cmd.Parameters.Add(parastarttime);
                            cmd.Parameters.Add(paraendimt);
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    int totalcall = int.Parse(reader["totalcall"].ToString());
                                    jitem.Add("totalcall", (string)(totalcall.ToString()));
                                    jitem.Add("rattlingtalk", (string)(reader["rattlingtalk"].ToString()));
                                    jitem.Add("preferablytalk", (string)(reader["preferablytalk"].ToString()));
                                    jitem.Add("generaltalk", (string)(reader["generaltalk"].ToString()));
                                    jitem.Add("validtalk", (string)(reader["validtalk"].ToString()));
                                    jitem.Add("invalidtalk", (string)(reader["invalidtalk"].ToString()));
                                    // This is the second object in quality, after the clients
                                    // counts, so consumers tell the two apart by position and
                                    // keys.
                                    quality.Add(jitem);
                                }
                            }
                        }
                        tx.Commit();
                    }
                    connection.Close();
                }

                //来源
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clidentdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            // When qrimgstr is empty, qrusewhere still holds the empty string from
                            // the previous block. Otherwise the text is rebuilt, with its
                            // parameters added to this command.
                            if (qrimgstr != "") { qrusewhere = BuildSourceFilter(cmd, qrimgstr); }

                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            sb.Append(" province, COUNT(*) AS num FROM tb_clients");
                            sb.Append(" where createtime > @starttime and createtime < @endtime" + qrusewhere);
                            // Returns one row per province, largest count first. Provinces with no
                            // clients in range do not appear at all.
                            sb.Append(" GROUP BY province  Order by num desc");

                            cmd.CommandText = sb.ToString();

                            // Here the raw starttime and endtime strings are bound rather than
                            // converted DateTime values, so the comparison uses the text as the
                            // caller sent it.
                            SQLiteParameter parastarttime = new SQLiteParameter("@starttime", st);
                            SQLiteParameter paraendimt = new SQLiteParameter("@endtime", et);
                            cmd.Parameters.Add(parastarttime);
                            cmd.Parameters.Add(paraendimt);
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    jitem.Add("province", (string)(reader["province"].ToString()));
                                    jitem.Add("num", (string)(reader["num"].ToString()));
                                    source.Add(jitem);
                                }
                            }

                        }
                        tx.Commit();
                    }
                    connection.Close();
                }


                //月份
                DateTime startTime = DateTime.Parse(st);
                DateTime endTime = DateTime.Parse(et);
                // Counts calendar months between the two dates and ignores the day. For example, a
                // start in November and an end in February of the next year gives 1*12 + (2 - 11)
                // = 3, so the loop below emits four months.
                int monthsBetween = (endTime.Year - startTime.Year) * 12 + (endTime.Month - startTime.Month);


                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clidentdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            // The left side is an inline table with one literal row per month. The
                            // left join keeps months that have no clients, and ifnull turns their
                            // count into 0.
                            sb.Append(" select a.month,ifnull(b.num,0) as num FROM( ");
                            // If the end month comes before the start month, monthsBetween is
                            // negative and the loop adds no rows. The empty subquery then fails
                            // when the command runs, and month stays empty after the catch.
                            if (monthsBetween == 0)
                            {
                                sb.Append("select '" + startTime.ToString("yyyy-MM") + "' AS month");
                            }
                            else
                            {
                                // Each month literal comes from DateTime formatting as yyyy-MM.
                                // This matches strftime('%Y-%m') on the right side, so the join
                                // keys line up.
                                for (var j = 0; j <= monthsBetween; j++)
                                {

                                    if (j == 0)
                                    {
                                        sb.Append(" select '" + startTime.AddMonths(j).ToString("yyyy-MM") + "' AS month");
                                    }
                                    else
                                    {
                                        sb.Append(" UNION all select '" + startTime.AddMonths(j).ToString("yyyy-MM") + "' AS month");
                                    }
                                }
                            }
                            sb.Append(" ) a LEFT JOIN");
                            sb.Append(" (SELECT strftime('%Y-%m', createtime) AS month,count(*) as num from tb_clients");
                            // This range uses date literals instead of parameters, and the source
                            // filter is not applied. With text timestamps and strict comparison,
                            // rows on the start date that carry a time part still match because
                            // they sort after the bare date. Any row on the end date is excluded.
                            sb.Append(" WHERE createtime > '" + startTime.ToString("yyyy-MM-dd") + "' and createtime <  '" + endTime.ToString("yyyy-MM-dd") + "' ");
                            sb.Append(" GROUP BY strftime('%Y-%m', createtime) )b ON a.month = b.month");


                            cmd.CommandText = sb.ToString();

                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    jitem.Add("month", (string)(reader["month"].ToString()));
                                    jitem.Add("num", (string)(reader["num"].ToString()));
                                    month.Add(jitem);
                                }
                            }

                        }
                        tx.Commit();
                    }
                    connection.Close();
                }

            }
            catch (Exception ex)
            {
                // A failure in any block lands here. The method still returns all three arrays
                // with whatever they already held.
                MyDebug.debug("获取数据分析数据失败", ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }


            // Serialised without indentation. GetData and GetQrImgData use the default ToString,
            // which indents.
            totalResult.Add("quality", quality);
            totalResult.Add("source", source);
            totalResult.Add("month", month);

            return totalResult.ToString(Newtonsoft.Json.Formatting.None);
        }


        /// <summary>
        /// 获取数据概况
        /// </summary>
        /// <returns></returns>
        public static string GetData()
        {
            // Collects two objects in order: talk counts from the chat file, then gender and
            // visitor counts across both files. A failure in the second query leaves only the
            // first object.
            JArray jarray = new JArray();
            try
            {
                LockHistoryClass.LockFlagEnter();

                string chatdbdbpath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                string clidentdbdbpath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);

                // Rebuilds today's date from its parts with a 00:00:00 time, so the week and month
                // bounds start at midnight.
                string[] arry = new string[] { DateTime.Now.Year.ToString(), "-", DateTime.Now.Month.ToString(), "-", DateTime.Now.Day.ToString(), " 00:00:00" };
                DateTime theDate = DateTime.Parse(String.Concat(arry));//当前时间
                int dayWeek0 = Convert.ToInt32(theDate.DayOfWeek);
                // Converts DayOfWeek into days since Monday: Sunday's 0 becomes 7 and then 6, and
                // Wednesday's 3 becomes 2. On a Wednesday, diff is -2, so dtWeekFist is that
                // Monday at midnight and dtWeekLast is the following Monday at midnight.
                dayWeek0 = (dayWeek0 == 0 ? 7 : dayWeek0) - 1;
                int diff = dayWeek0 * -1;
                //本周开始和结束日期
                DateTime dtWeekFist = theDate.AddDays(diff);
                DateTime dtWeekLast = dtWeekFist.AddDays(7);
                //本月初和月尾
                DateTime dtMonthStart = theDate.AddDays(1 - theDate.Day).Date;//本月月初
                // The first of the month plus one month, minus one second, gives the last second
                // of the current month, 23:59:59 on its final day.
                DateTime dtMonthEnd = theDate.AddDays(1 - theDate.Day).Date.AddMonths(1).AddSeconds(-1);//本月月尾







                using (SQLiteConnection connection = new SQLiteConnection("data source=" + chatdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // There is no where clause, so each sum scans all of tb_chat. Both
                            // windows are strict, so a chat created exactly at Monday midnight, or
                            // at midnight on the first of the month, is not counted.
                            sb.Append(" ifnull(sum((case when createtime > @dtweekfist AND createtime < @dtweeklast  then 1 else 0 end)),0) as weektalkcount,");
                            sb.Append(" ifnull(sum((case when createtime > @dtmonthstart AND createtime < @dtmonthend  then 1 else 0 end)),0) as monthtalkcount  ");
                            sb.Append(" FROM tb_chat ");


                            cmd.CommandText = sb.ToString();

                            SQLiteParameter paradtweekfist = new SQLiteParameter("@dtweekfist", Convert.ToDateTime(dtWeekFist));
                            SQLiteParameter paradtweeklast = new SQLiteParameter("@dtweeklast", Convert.ToDateTime(dtWeekLast));
                            SQLiteParameter paradtmonthstart = new SQLiteParameter("@dtmonthstart", Convert.ToDateTime(dtMonthStart));
                            SQLiteParameter paradtmonthend = new SQLiteParameter("@dtmonthend", Convert.ToDateTime(dtMonthEnd));
                            cmd.Parameters.Add(paradtweekfist);
                            cmd.Parameters.Add(paradtweeklast);
                            cmd.Parameters.Add(paradtmonthstart);
                            cmd.Parameters.Add(paradtmonthend);
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    jitem.Add("weektalkcount", (string)(reader["weektalkcount"].ToString()));
                                    jitem.Add("monthtalkcount", (string)(reader["monthtalkcount"].ToString()));
                                    jarray.Add(jitem);
                                }
                            }

                        }
                        tx.Commit();
                    }
                    connection.Close();
                }



                using (SQLiteConnection connection = new SQLiteConnection("data source=" + chatdbdbpath))
                {
                    connection.Open();
                    using (SQLiteTransaction tx = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            // The attach makes the client file's tables reachable under the client
                            // prefix on this chat connection. The gender counts can then test
                            // client ids against tb_chat in one statement. The file path is bound
                            // as a parameter.
                            sb.Append("ATTACH DATABASE @path AS client;");
                            sb.Append(@"select ");
                            sb.Append(" count(client.tb_clients.cid) AS visitorcount,");
                            // Gender '1' feeds the mancount columns and '2' the womancount
                            // columns. A client counts once per window if their cid appears in any
                            // chat in that window, however many chats they had. visitorcount
                            // counts every client row with a non-null cid and has no date limit.
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekmancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekwomancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthmancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthwomancount");
                            sb.Append(" from client.tb_clients ");


                            cmd.CommandText = sb.ToString();


                            SQLiteParameter parapath = new SQLiteParameter("@path", clidentdbdbpath);
                            SQLiteParameter paradtweekfist = new SQLiteParameter("@dtweekfist", Convert.ToDateTime(dtWeekFist));
                            SQLiteParameter paradtweeklast = new SQLiteParameter("@dtweeklast", Convert.ToDateTime(dtWeekLast));
                            SQLiteParameter paradtmonthstart = new SQLiteParameter("@dtmonthstart", Convert.ToDateTime(dtMonthStart));
                            SQLiteParameter paradtmonthend = new SQLiteParameter("@dtmonthend", Convert.ToDateTime(dtMonthEnd));
                            cmd.Parameters.Add(parapath);
                            cmd.Parameters.Add(paradtweekfist);
                            cmd.Parameters.Add(paradtweeklast);
                            cmd.Parameters.Add(paradtmonthstart);
                            cmd.Parameters.Add(paradtmonthend);

                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jitem = new JObject();
                                    jitem.Add("weekmancount", (string)(reader["weekmancount"].ToString()));
                                    jitem.Add("weekwomancount", (string)(reader["weekwomancount"].ToString()));
                                    jitem.Add("monthmancount", (string)(reader["monthmancount"].ToString()));
                                    jitem.Add("monthwomancount", (string)(reader["monthwomancount"].ToString()));
                                    jitem.Add("visitorcount", (string)(reader["visitorcount"].ToString()));
                                    jarray.Add(jitem);
                                }
                            }
                        }
                        tx.Commit();
                    }
                    connection.Close();
                }

            }
            catch (Exception ex)
            {
                MyDebug.debug("获取数据分析数据失败", ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }


            // Returned as indented JSON by the default ToString.
            return jarray.ToString();
        }

        private static string BuildSourceFilter(SQLiteCommand cmd, string list)
        {
            string[] items = list.Split(',');
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                // The length check means a lone quote character is kept as-is rather than
                // stripped. An empty item between two commas is bound as an empty string.
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                string name = "@source" + i;
                if (i > 0) { names.Append(","); }
                names.Append(name);
                cmd.Parameters.Add(new SQLiteParameter(name, item));
            }
            return " AND source in(" + names.ToString() + ")";
        }
    }
}
