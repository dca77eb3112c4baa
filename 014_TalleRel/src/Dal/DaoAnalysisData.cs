/*
 * Builds JSON strings for an analytics view, using a remote HTTP service and SQLite databases kept
 * under the site's TinyProgram data folder. GetQrImgData posts the caller's payload to a remote
 * endpoint keyed by the site id and wraps the reply in a success/result/error envelope. GetAysData
 * and GetData run several aggregate queries against the client and chat databases. Both call
 * LockHistoryClass.LockFlagEnter first and LockFlagExit in a finally block, so the flag is
 * released even when a query throws. AddSourceParameters turns a comma-separated source list into
 * numbered parameters for SQL IN clauses. On failure, the two analytics methods log the exception
 * and return whatever arrays were filled so far instead of throwing.
 */
using TalleRel.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Web;

namespace TalleRel.Dal
{
  /// <summary>
  /// Holds only static methods and no fields, so calls share no instance state; each query opens
  /// and closes its own connection.
  /// </summary>
  public  class DaoAnalysisData
    {

        /// <summary>
        /// 获取二维码列表
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetQrImgData(string para)
        {
            // success starts false, so an empty reply, an exception or a reply without a true
            // success field all report failure.
            bool success = false;
            string errorstr = "";
            JObject jo = new JObject();

            // result stays an empty object unless the reply parses, so the envelope always carries
            // a result key.
            JObject result = new JObject();
            try
            {
                // The site id goes into the query string and para is sent unchanged as the POST
                // body.
                string url = "https://wkbservice.example/api/Appbind.ashx?action=getqransdata&siteid=" + SystemPara.Siteid ;
                string httprequstresult = HttpUtil.SendHttpPost(url, para);

                // The code treats an empty reply as a timeout and throws, so the catch below
                // records that message as the error.
                if(httprequstresult.Length > 0)
                {
                    result = JObject.Parse(httprequstresult);
                    // A reply without a success field makes ToString throw on null, and that lands
                    // in the catch.
                    success = Convert.ToBoolean(result["success"].ToString());
                }
                else
                {
                    throw new Exception("获取二维码超时");
                }

                if (!success)
                {
                    // The remote error text is copied only when the service itself reports
                    // failure.
                    errorstr = Convert.ToString(result["error"]);
                }
            }
            catch (Exception ex)
            {
                // The exception message replaces any earlier error. result may still hold a parsed
                // reply if the failure happened after parsing.
                errorstr = ex.Message;
                MyDebug.debug("获取二维码信息", ex);
            }

            // The envelope always has three keys: success (bool), result (object) and error
            // (string, empty on success).
            jo.Add("success", success);
            jo.Add("result", result);
            jo.Add("error", errorstr);

            string strResult = jo.ToString();
            return strResult;
        }
        /// <summary>
        /// 接入质量
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetAysData(string para)
        {
            // qualitys receives one object from the client query and then one from the chat query,
            // so readers tell them apart by position.
            JArray qualitys = new JArray();
            JArray towns = new JArray();
            JArray months = new JArray();
            JObject outjo = new JObject();
            try
            {
                // 引入线程锁，防止死锁问题
                LockHistoryClass.LockFlagEnter();
                // para must be a JSON object with starttime, endtime, qrimglist and userlist. A
                // missing key throws on null, and every array is then returned empty.
                JObject paraObj = JObject.Parse(para);
                string starttime = paraObj["starttime"].ToString();
                string endtime = paraObj["endtime"].ToString();
                string qrimglist = paraObj["qrimglist"].ToString();
                string userlist = paraObj["userlist"].ToString();


                // quireTime holds the optional IN-clause fragment. It is rebuilt for each command
                // because the @source parameters belong to the command they were added to.
                string quireTime = "";

                /******************接入质量******************/
                //创建连接数据库
                string filepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                // The first block reads the clients database.
                string filepath2 = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                string sqliteconnstr = "data source=" + filepath2;
                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // An empty qrimglist means no source filter at all.
                            if (qrimglist != "")
                            {
                                quireTime = " AND source in(" + AddSourceParameters(cmd, qrimglist) + ")";
                            }
                            //接入分类
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // A row with a mobile value counts only as mobile, and a WeChat row
                            // counts only when mobile is empty, so the two totals never overlap; a
                            // row with both counts once, under mobile.
                            sb.Append(" ifnull(sum((case when mobile != ''  then 1 else 0 end)),0) as mobilenum, ");
                            sb.Append(" ifnull(sum((case when wechatcode != '' and mobile ='' then 1 else 0 end)),0) as wechatcodenum");
                            sb.Append(" from tb_clients ");
                            // This query has only a lower time bound. The province and month
                            // queries below also use the end time.
                            sb.Append(" where createtime > @starttime" + quireTime + "");

                            cmd.CommandText = sb.ToString();
                            // The start time is bound as a DateTime here. Convert.ToDateTime
                            // throws on an unparsable string, which empties the result.
                            SQLiteParameter starttimeparameter = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));                
                            cmd.Parameters.Add(starttimeparameter);
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jd = new JObject();
                                    // The output keys are forelectricitynum and wxcodenum, not the
                                    // SQL column names.
                                    jd.Add("forelectricitynum", Convert.ToString(sdr["mobilenum"].ToString()));
                                    jd.Add("wxcodenum", Convert.ToString(sdr["wechatcodenum"].ToString()));
                                    qualitys.Add(jd);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }

                /******************关于会话******************/
                //创建连接数据库
                filepath2 = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                sqliteconnstr = "data source=" + filepath2;
                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // This resets the fragment, so an empty qrimglist leaves no filter
                            // from the previous block.
                            quireTime = "";
                            if (qrimglist != "")
                            {
                                quireTime = quireTime + " AND source in(" + AddSourceParameters(cmd, qrimglist) + ")";
                            }
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            sb.Append(" count(*) as totalcall, ");
                            // The tiers depend on cusmsgcount, and each also needs vismsgcount >
                            // 0: ≥10 is rattling, 5–9 is preferably, 2–4 is general. For example,
                            // cus=7 and vis=3 counts as preferablytalk and also as validtalk.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as rattlingtalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 5 and CAST(cusmsgcount AS int) < 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as preferablytalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 2 and CAST(cusmsgcount AS int)< 5 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as generaltalk, ");
                            // validtalk needs both counts to be nonzero, while invalidtalk takes
                            // any chat where either is zero, so each chat falls in exactly one of
                            // these two. cus=1 and vis=4 is valid but lands in no tier; cus=0 and
                            // vis=2 is invalid.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) != 0 and CAST(vismsgcount AS int) != 0 then 1 else 0 end)),0) as validtalk, ");
                            sb.Append(" ifnull(sum((case when (CAST(cusmsgcount AS int)=0 and CAST(vismsgcount AS int) != 0)or(CAST(cusmsgcount AS int)!=0 and CAST(vismsgcount AS int) = 0)or(CAST(cusmsgcount AS int) = 0 and CAST(vismsgcount AS int) = 0) then 1 else 0 end)),0) as invalidtalk ");
                            sb.Append(" from tb_chat");
                            // A chat is counted only if it was created after the start and ended
                            // before the end, with both bounds exclusive.
                            sb.Append(" where createtime > @starttime and endtime < @endtime " + quireTime + "");

                            cmd.CommandText = sb.ToString();

                            SQLiteParameter starttimeparameter = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                            SQLiteParameter endtimeparameter = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                            cmd.Parameters.Add(starttimeparameter);
                            cmd.Parameters.Add(endtimeparameter);

                            //获取会话质量接入数据
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jo1 = new JObject();
                                    // The total is parsed to int and then turned back to a string.
                                    // A non-numeric value would throw here.
                                    int totalcall = int.Parse(Convert.ToString(sdr["totalcall"].ToString()));
                                    jo1.Add("totalcall", Convert.ToString(totalcall));
                                    jo1.Add("rattlingtalk", Convert.ToString(sdr["rattlingtalk"].ToString()));
                                    jo1.Add("preferablytalk", Convert.ToString(sdr["preferablytalk"].ToString()));
                                    jo1.Add("generaltalk", Convert.ToString(sdr["generaltalk"].ToString()));
                                    jo1.Add("validtalk", Convert.ToString(sdr["validtalk"].ToString()));
                                    jo1.Add("invalidtalk", Convert.ToString(sdr["invalidtalk"].ToString()));
                                    qualitys.Add(jo1);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }

                // filepath points to the same clients database as the first block.
                sqliteconnstr = "data source=" + filepath;
                //创建连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // With an empty qrimglist, quireTime keeps the empty string that the
                            // chat block left behind.
                            if (qrimglist != "")
                            {
                                quireTime = " AND source in(" + AddSourceParameters(cmd, qrimglist) + ")";
                            }
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // This counts clients per province, biggest first, and the rows go out
                            // under the "source" key.
                            sb.Append(" province, COUNT(*) AS num FROM tb_clients");
                            sb.Append(" where createtime > @starttime and createtime < @endtime" + quireTime + "");
                            sb.Append(" GROUP BY province  Order by num desc");
                            cmd.CommandText = sb.ToString();
                            // Here the bounds are bound as the caller's raw strings rather than
                            // DateTime values, so createtime is compared against the text exactly
                            // as supplied.
                            cmd.Parameters.Add(new SQLiteParameter("@starttime", starttime));
                            cmd.Parameters.Add(new SQLiteParameter("@endtime", endtime));
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jd = new JObject();
                                    jd.Add("num", Convert.ToString(sdr["num"].ToString()));
                                    jd.Add("province", Convert.ToString(sdr["province"].ToString()));
                                    towns.Add(jd);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }
                DateTime startdate = Convert.ToDateTime(starttime);
                DateTime enddate = Convert.ToDateTime(endtime);
                // This counts whole calendar months between the two dates and ignores the days.
                // With a start in month 11 and an end in month 2 of the next year: 1*12 + (2-11) =
                // 3, which gives four month rows.
                int months_sum = (enddate.Year - startdate.Year) * 12 + (enddate.Month - startdate.Month);
                sqliteconnstr = "data source=" + filepath;
                //创建连接数据库
                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder sb = new StringBuilder();
                            // Derived table a lists every month in the range. The LEFT JOIN plus
                            // ifnull makes months with no clients come out as num 0 instead of
                            // being dropped.
                            sb.Append(" select a.month,ifnull(b.num,0) as num FROM( ");
                            // A range inside one month produces a single literal row. If the end
                            // falls before the start, months_sum is negative, nothing is appended,
                            // the SQL fails, and months stays empty through the catch.
                            if (months_sum == 0)
                            {
                               
                                sb.Append("select '"+ startdate.ToString("yyyy-MM") + "' AS month");

                            }
                            else
                            {
                                // The loop runs from 0 to months_sum inclusive, giving months_sum
                                // + 1 selects joined by UNION ALL, starting with the start month.
                                for (int i = 0; i <= months_sum; i++)
                                {
                                    if (i == 0)
                                    {
                                        sb.Append(" select '" + startdate.AddMonths(i).ToString("yyyy-MM") + "' AS month");

                                    }
                                    else
                                    {
                                        sb.Append(" UNION all select '" + startdate.AddMonths(i).ToString("yyyy-MM") + "' AS month");

                                    }
                                }
                            }

                            sb.Append(" ) a LEFT JOIN");
                            // strftime('%Y-%m') gives the same yyyy-MM text as the generated month
                            // literals, which is what lets the join match.
                            sb.Append(" (SELECT strftime('%Y-%m', createtime) AS month,count(*) as num from tb_clients");
                            // The day bounds are written as yyyy-MM-dd literals and are exclusive.
                            // A string comparison against a longer timestamp means rows on the
                            // start day itself still pass.
                            sb.Append(" WHERE createtime > '" + startdate.ToString("yyyy-MM-dd") + "' and createtime <  '" + enddate.ToString("yyyy-MM-dd") + "' ");
                            sb.Append(" GROUP BY strftime('%Y-%m', createtime) )b ON a.month = b.month");


                            cmd.CommandText = sb.ToString();
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jd = new JObject();
                                    // Each row gives one month label and its client count, in the
                                    // order of the generated months.
                                    jd.Add("month", Convert.ToString(sdr["month"].ToString()));

                                    jd.Add("num", Convert.ToString(sdr["num"].ToString()));
                                    months.Add(jd);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }


            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Arrays filled before the failure are
                // still returned, so the quality array may hold only its first object.
                MyDebug.debug("获取数据分析数据失败", ex);
            }
            finally
            {
                //引入线程锁，成功执行联系记录后释放锁
                LockHistoryClass.LockFlagExit();
            }


            // The response keys are quality, source (the province counts) and month, serialized
            // without indentation.
            outjo.Add("quality", qualitys);
            outjo.Add("source", towns);
            outjo.Add("month", months);
            string strResult = outjo.ToString(Newtonsoft.Json.Formatting.None);

            return strResult;
        }

        private static string AddSourceParameters(SQLiteCommand cmd, string list)
        {
            StringBuilder names = new StringBuilder();
            // Numbering restarts at 0 on each call, so names are unique only within one command.
            // Calling it twice on the same command would add duplicate names.
            int index = 0;
            foreach (string item in list.Split(','))
            {
                string value = item.Trim();
                // Blank items are skipped and use no index, so the names stay consecutive.
                if (value.Length == 0)
                {
                    continue;
                }
                char first = value[0];
                // Quotes are stripped only when the same quote character is at both ends and the
                // item has at least two characters. Doubled inner quotes are then collapsed, so
                // 'it''s' becomes it's.
                if (value.Length >= 2 && (first == '\'' || first == '"') && value[value.Length - 1] == first)
                {
                    string quote = first.ToString();
                    value = value.Substring(1, value.Length - 2).Replace(quote + quote, quote);
                }
                string name = "@source" + index;
                cmd.Parameters.Add(new SQLiteParameter(name, value));
                if (index > 0)
                {
                    names.Append(",");
                }
                names.Append(name);
                index++;
            }
            // When no usable items exist, "NULL" keeps the IN clause valid SQL. IN(NULL) matches
            // no rows, so an input such as ",," filters everything out.
            return index == 0 ? "NULL" : names.ToString();
        }

        //获取数据分析数据
        public static string GetData()
        {

            // jarray receives the chat-count object first and then the gender-count object.
            JArray jarray = new JArray();
            try
            {
                // 引入线程锁，防止死锁问题
                LockHistoryClass.LockFlagEnter();

                // filepath1 is the chat database that is opened; filepath2 is the clients database
                // that is attached later.
                string filepath1 = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                string filepath2 = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                string sqliteconnstr1 = "data source=" + filepath1;

                //创建连接数据库
                DateTime currNowtDate = DateTime.Parse(DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + " 00:00:00");
                // DayOfWeek puts Sunday at 0. The remap makes Monday 0 and Sunday 6, so on a
                // Wednesday (3), wd becomes 2 and the week starts two days back.
                int wd = Convert.ToInt32(currNowtDate.DayOfWeek);
                wd = wd == 0 ? 6 : wd - 1;
                int thisweek = -1 * wd;
                DateTime dtweekfist = currNowtDate.AddDays(thisweek);//本周周一
                // The upper bound is the next Monday at midnight, which covers all of Sunday.
                DateTime dtweeklast = dtweekfist.AddDays(7);//本周周末
                DateTime dtmonthstart = currNowtDate.AddDays(1 - currNowtDate.Day).Date;//本月第一天
                // Stepping back to day 1, adding a month and subtracting one second gives the last
                // second of this month. On day 17 that is AddDays(-16), then the month step.
                DateTime dtmonthend = currNowtDate.AddDays(1 - currNowtDate.Day).Date.AddMonths(1).AddSeconds(-1);//本月最后一天

                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr1))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // Both ranges are exclusive, so a chat created exactly at Monday
                            // midnight or at the first instant of the month is not counted.
                            sb.Append(" ifnull(sum((case when createtime > @dtweekfist AND createtime < @dtweeklast  then 1 else 0 end)),0) as weektalkcount,");
                            sb.Append(" ifnull(sum((case when createtime > @dtmonthstart AND createtime < @dtmonthend  then 1 else 0 end)),0) as monthtalkcount  ");
                            sb.Append(" FROM tb_chat ");
                            cmd.CommandText =  sb.ToString();
                            SQLiteParameter dtweekfistparameter = new SQLiteParameter("@dtweekfist", Convert.ToDateTime(dtweekfist));
                            SQLiteParameter dtweeklastrparameter = new SQLiteParameter("@dtweeklast", Convert.ToDateTime(dtweeklast));
                            SQLiteParameter dtmonthstartparameter = new SQLiteParameter("@dtmonthstart", Convert.ToDateTime(dtmonthstart));
                            SQLiteParameter dtmonthendparameter = new SQLiteParameter("@dtmonthend", Convert.ToDateTime(dtmonthend));
                            cmd.Parameters.Add(dtweekfistparameter);
                            cmd.Parameters.Add(dtweeklastrparameter);
                            cmd.Parameters.Add(dtmonthstartparameter);
                            cmd.Parameters.Add(dtmonthendparameter);
                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jo = new JObject();
                                    jo.Add("weektalkcount", Convert.ToString(sdr["weektalkcount"].ToString()));
                                    jo.Add("monthtalkcount", Convert.ToString(sdr["monthtalkcount"].ToString()));
                                    jarray.Add(jo);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }


                // The second query reuses the chat connection string so tb_chat stays in the main
                // schema while the clients file is attached as client.
                using (SQLiteConnection conn = new SQLiteConnection(sqliteconnstr1))
                {
                    conn.Open();
                    using (SQLiteTransaction sqlTransaction = (SQLiteTransaction)conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder sb = new StringBuilder();
                            // The path is bound as a parameter, and the ATTACH runs in the same
                            // command text as the select so the select can refer to
                            // client.tb_clients.
                            sb.Append("ATTACH DATABASE @path AS client;");
                            sb.Append("select ");
                            // visitorcount counts every client row with a non-null cid and has no
                            // time filter.
                            sb.Append(" count(client.tb_clients.cid) AS visitorcount,");
                            // Each client with gender code '1' or '2' counts once if its cid
                            // appears in any chat inside the window. Several chats in the window
                            // still add only one.
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekmancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekwomancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthmancount,");
                            sb.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthwomancount");
                            sb.Append(" from client.tb_clients ");

                            cmd.CommandText = sb.ToString();

                            SQLiteParameter pathparameter = new SQLiteParameter("@path", filepath2);
                            SQLiteParameter dtweekfistparameter = new SQLiteParameter("@dtweekfist", Convert.ToDateTime(dtweekfist));
                            SQLiteParameter dtweeklastrparameter = new SQLiteParameter("@dtweeklast", Convert.ToDateTime(dtweeklast));
                            SQLiteParameter dtmonthstartparameter = new SQLiteParameter("@dtmonthstart", Convert.ToDateTime(dtmonthstart));
                            SQLiteParameter dtmonthendparameter = new SQLiteParameter("@dtmonthend", Convert.ToDateTime(dtmonthend));
                            cmd.Parameters.Add(pathparameter);
                            cmd.Parameters.Add(dtweekfistparameter);
                            cmd.Parameters.Add(dtweeklastrparameter);
                            cmd.Parameters.Add(dtmonthstartparameter);
                            cmd.Parameters.Add(dtmonthendparameter);

                            using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    JObject jo = new JObject();
                                    jo.Add("weekmancount", Convert.ToString(sdr["weekmancount"].ToString()));
                                    jo.Add("weekwomancount", Convert.ToString(sdr["weekwomancount"].ToString()));
                                    jo.Add("monthmancount", Convert.ToString(sdr["monthmancount"].ToString()));
                                    jo.Add("monthwomancount", Convert.ToString(sdr["monthwomancount"].ToString()));
                                    jo.Add("visitorcount", Convert.ToString(sdr["visitorcount"].ToString()));
                                    jarray.Add(jo);
                                }
                            }
                        }
                        sqlTransaction.Commit();
                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed. The array may hold just the first object, or
                // nothing.
                MyDebug.debug("获取数据分析数据失败", ex);
            }
            finally
            {
                //引入线程锁，成功执行联系记录后释放锁
                LockHistoryClass.LockFlagExit();
            }
         


            // Unlike GetAysData, the array is serialized with Json.NET's default indented
            // formatting.
            string result = jarray.ToString();
            return result;
        }

    }
}
