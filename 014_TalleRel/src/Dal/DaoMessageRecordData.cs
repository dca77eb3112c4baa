/*
 * Reads, syncs and updates visitor messages kept in a local SQLite table tb_messages, and returns
 * each outcome as a JSON string with a success flag. GetMessageRecordData pages and filters the
 * local rows. SynMessageRecordData pulls rows per month from a remote HTTP API, sending the
 * largest ticks value that GetMaxTick finds locally, and hands the reply to SaveMessgeDaTa for
 * insertion. UpdateMessageRecord and BacthUpdateMessageRecord post status changes to the same API
 * and then rerun SynMessageRecordData so the local copy picks up the change. Each method that
 * touches the local database first calls LockHistoryClass.LockFlagEnter, and a few methods only
 * read or set flags on SystemPara.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using TalleRel.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace TalleRel.Dal
{
    /// <summary>
    /// Every member is static and takes its input as one JSON text argument, so nothing is kept
    /// between calls beyond what SystemPara holds.
    /// </summary>
    class DaoMessageRecordData
    {
        /// <summary>
        /// 获取本地留言List
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetMessageRecordData(object para)
        {
            JArray list = new JArray();
            JObject result = new JObject();
            string error = "";
            bool success = false;
            int totalCount = 0;
            int totalPage = 0;
            
            try
            {
                LockHistoryClass.LockFlagEnter();
                //获取本地留言列表
                JObject objPara = (JObject)JObject.Parse(para.ToString());
                string starttime = objPara["starttime"].ToString();
                string endtime = objPara["endtime"].ToString();
                string curPage = objPara["curpage"].ToString();
                string pageSize = objPara["pagesize"].ToString();
                string messageStatus = objPara["messagestatus"].ToString();
                string regexValue = objPara["messageinpmesexplain"].ToString();
                string remarkValue = objPara["messageRemark"].ToString();
                // sb2 collects the same optional filters as sb but no ordering or paging, so the
                // count query at the end counts exactly the rows the page query draws from.
                StringBuilder sb2 = new StringBuilder();
                string dataFilepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + @"\TinyProgram", PublicClass.clientsDbFileName);//客服数据资料库文件路径;
                MyDebug.debug("本次查询留言数据文件存放：" + dataFilepath);
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + dataFilepath))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select *");
                            sb.Append(" from tb_messages ");
                            // Both bounds are strict, so a row whose addtime equals starttime or
                            // endtime is left out.
                            sb.Append(" where @starttime<addtime AND @endtime>addtime");
                            SQLiteParameter para0 = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                            SQLiteParameter para1 = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                            // Rows to skip for the requested page: curpage 3 with pagesize 20
                            // gives (3 - 1) * 20 = 40, so the page starts at the 41st newest
                            // matching row.
                            SQLiteParameter para2 = new SQLiteParameter("@skipCount", (Int32.Parse(curPage) - 1) * Int32.Parse(pageSize));
                            SQLiteParameter para3 = new SQLiteParameter("@pageSize", Convert.ToInt32(pageSize));
                            cmd.Parameters.Add(para0);
                            cmd.Parameters.Add(para1);
                            cmd.Parameters.Add(para2);
                            cmd.Parameters.Add(para3);

                            // messagestatus picks one of four combinations of the status column
                            // and whether remarks is filled: "0" is status 1 with remarks, "1" is
                            // status 1 without, "2" is status 0 with, "3" is status 0 without. An
                            // empty or any other value adds no filter.
                            if (messageStatus.Length != 0)
                            {
                                if (messageStatus == "0")
                                {
                                    sb.Append(" AND status=1");
                                    // A remarks value counts as empty when it is either '' or the
                                    // text '[]'.
                                    sb.Append(" AND (remarks!='' and remarks!='[]')");
                                    sb2.Append(" AND status=1");
                                    sb2.Append(" AND (remarks!='' and remarks!='[]')");
                                }
                                else if (messageStatus == "1")
                                {
                                    sb.Append(" AND status=1");
                                    sb.Append(" AND (remarks='' or remarks='[]')");
                                    sb2.Append(" AND status=1");
                                    sb2.Append(" AND (remarks='' or remarks='[]')");
                                }
                                else if (messageStatus == "2")
                                {
                                    sb.Append(" AND status=0");
                                    sb.Append(" AND (remarks!='' and remarks!='[]')");
                                    sb2.Append(" AND status=0");
                                    sb2.Append(" AND (remarks!='' and remarks!='[]')");
                                }
                                else if (messageStatus == "3")
                                {
                                    sb.Append(" AND status=0");
                                    sb.Append(" AND (remarks='' or remarks='[]')");
                                    sb2.Append(" AND status=0");
                                    sb2.Append(" AND (remarks='' or remarks='[]')");
                                }
                            }

                            // One search text is matched as a substring against name, phone and
                            // content, and the single @messageinpmesexplain parameter serves all
                            // three LIKE clauses.
                            if (regexValue.Length != 0)
                            {
                                sb.Append(" AND (name like @messageinpmesexplain");
                                sb.Append(" or phone like @messageinpmesexplain");
                                sb.Append(" or content like @messageinpmesexplain)");
                                sb2.Append(" AND (name like @messageinpmesexplain");
                                sb2.Append(" or phone like @messageinpmesexplain");
                                sb2.Append(" or content like @messageinpmesexplain)");

                                // Wrapping the text in % makes a contains match; a % or _ typed by
                                // the user keeps its LIKE meaning.
                                SQLiteParameter para5 = new SQLiteParameter("@messageinpmesexplain", "%" + regexValue + "%");

                                cmd.Parameters.Add(para5);
                            }

                            // The remark filter matches anywhere in the raw remarks text, which
                            // for JSON remarks includes keys and earlier entries, not only the
                            // last remark that the list shows.
                            if (remarkValue.Length > 0)
                            {
                                sb.Append(" AND remarks like @messageRemark");
                                sb2.Append(" AND remarks like @messageRemark");

                                SQLiteParameter para6 = new SQLiteParameter("@messageRemark", "%" + remarkValue + "%");

                                cmd.Parameters.Add(para6);
                            }

                            // Ordering newest first is applied before LIMIT and OFFSET, so page 1
                            // always holds the most recent rows in the filtered range.
                            sb.Append(" ORDER BY addtime desc limit @pageSize offset @skipCount ");

                            cmd.CommandText = sb.ToString();
                            MyDebug.debug("获取本地留言查询sql" + sb.ToString());

                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jo = new JObject();
                                    jo.Add("id", dr["id"].ToString());
                                    jo.Add("title", dr["title"].ToString());
                                    jo.Add("name", dr["name"].ToString());
                                    jo.Add("content", dr["content"].ToString());
                                    jo.Add("phone", dr["phone"].ToString());
                                    jo.Add("addtime", dr["addtime"].ToString());
                                    jo.Add("status", dr["status"].ToString());
                                    // A length greater than 2 skips both '' and '[]', so only rows
                                    // with real remark content try the JSON path.
                                    if (dr["remarks"].ToString().Length > 2)
                                    {
                                        //remarks 需要处理 取最后一项
                                        try
                                        {
                                            // Remarks are read as a JSON array of objects, and
                                            // only the last element's remark field is shown, with
                                            // ifexitdata "1". Text that is not an array, an empty
                                            // array such as "[ ]", or a last element without
                                            // remark all throw here and fall to the catch, which
                                            // returns the raw text with ifexitdata "0".
                                            JArray jadata = JArray.Parse(dr["remarks"].ToString());
                                            //最后一项
                                            JObject jo1 = (JObject)JObject.Parse(jadata[jadata.Count - 1].ToString());
                                            jo.Add("remarks", jo1["remark"].ToString());
                                            jo.Add("ifexitdata", "1");
                                        }
                                        catch (Exception)
                                        {
                                            //不是json字符串异常则直接返回
                                            jo.Add("remarks", dr["remarks"].ToString());
                                            jo.Add("ifexitdata", "0");
                                        }
                                        
                                    }
                                    else
                                    {
                                        jo.Add("remarks", "");
                                        jo.Add("ifexitdata", "0");
                                    }

                                    list.Add(jo);
                                }
                                //关闭dr
                                dr.Close();
                            }

                            //计算总数
                            cmd.CommandText = "select count(*) as count from tb_messages where @starttime<addtime AND @endtime>addtime" + sb2.ToString();
                            // The count statement repeats the time range and appends sb2, so total
                            // covers every row that matches the filters, not just this page.
                            SQLiteParameter para9 = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                            SQLiteParameter para10 = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                            SQLiteParameter para11 = new SQLiteParameter("@messageinpmesexplain", "%" + regexValue + "%");
                            SQLiteParameter para12 = new SQLiteParameter("@messageRemark", "%" + remarkValue + "%");

                            MyDebug.debug("查询完成，准备查询数量sql" + cmd.CommandText);

                            cmd.Parameters.Add(para9);
                            cmd.Parameters.Add(para10);
                            cmd.Parameters.Add(para11);
                            cmd.Parameters.Add(para12);

                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // count(*) yields a single row, so the loop assigns totalCount
                                    // once.
                                    totalCount = Int32.Parse(dr["count"].ToString());
                                }
                                dr.Close();
                            }

                            // Ceiling division: 45 rows with pagesize 20 gives 45 / 20 = 2 with a
                            // remainder of 5, so totalpage becomes 3, while 40 rows gives exactly
                            // 2. A pagesize of 0 reaches this point with an empty page and throws
                            // DivideByZeroException, so success stays false.
                            totalPage = totalCount / Int32.Parse(pageSize);
                            if (totalCount % Int32.Parse(pageSize) > 0)
                                totalPage++;
                            
                            // The commit comes after both reads, and success is set only once the
                            // whole sequence, including the count, has completed.
                            tran.Commit();

                            success = true;
                            MyDebug.debug("数量查询完成");
                        }

                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged: error stays empty, and any rows already read remain in
                // list.
                MyDebug.debug("获取本地留言数据失败：" + ex.Message + " ex：" + ex.StackTrace);
            }

            result.Add("success", success);
            result.Add("error", error);
            result.Add("list", list);
            result.Add("total", totalCount);
            result.Add("totalpage", totalPage);

            return result.ToString();
        }

        /// <summary>
        /// 同步留言数据
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SynMessageRecordData(object para)
        {
            bool success = false;
            string error = "";
            JObject result = new JObject();
            JObject resultObj = new JObject();
            long tick = 0l;
            // isFirst stays true until a month's save fails, and it decides the final success
            // flag.
            bool isFirst = true;
            // GetMaxTick reads from this file; SaveMessgeDaTa builds the same path on its own.
            string filePath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + @"\TinyProgram", "tb_clients.config");

            try
            {
                //需要同步的月份，以逗号分隔
                string monthStr = (string)TalleRel.Common.DateTimeDispose.ComputationMonthTime(para);

                if (monthStr.Length > 0)
                {
                    // The month list ends with a comma, which is cut off before splitting:
                    // "2016-07,2016-08," becomes 2016-07 and 2016-08. An empty list goes to the
                    // else branch instead.
                    string[] dates = monthStr.Substring(0, monthStr.Length - 1).Split(',');

                    for (int j = 0; j < dates.Length; j++)
                    {
                        //取到该月份本地存储的最大tick
                        string maxTbName = GetMaxTick(dates[j], "tb_messages", filePath);
                        // GetMaxTick returns an empty string when it fails, and that is sent as
                        // ticks 0. Text that Int64.Parse cannot read throws and ends the whole
                        // sync in the outer catch.
                        if (maxTbName != "")
                        {
                            tick = Int64.Parse(maxTbName);
                        }
                        else
                        {
                            tick = 0;
                        }

                        JObject jo = new JObject();
                        // yearmonth drops the dash, so 2016-07 is sent as 201607.
                        jo.Add("yearmonth", dates[j].Replace("-", ""));
                        //表示本地数据库存储的最大时间
                        jo.Add("ticks", tick);
                        jo.Add("limit", 200);

                        string remark = "http://leavingmsg.dalvetra.com/";
                        int updateType = 5;
                        string url = string.Format(@"{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=synchistory", remark, updateType, SystemPara.Siteid);

                        //数据签名
                        string datakeyStr = string.Format("{0}{1}{2}", updateType, "YOUR_SIGN_SALT", SystemPara.Siteid);
                        // The compact JSON and a key string made of updateType, a fixed text and
                        // Siteid go through LrPoint.EnString, and its output is the entire POST
                        // body.
                        string datakey = LrPoint.EnString(jo.ToString(Newtonsoft.Json.Formatting.None), datakeyStr, false);

                        string strRes = TalleRel.Common.HttpUtil.SendHttpPost(url, datakey, 30000);

                        // The reply is parsed right away, so an empty or non-JSON reply throws,
                        // skips the remaining months and skips the BisIfShowHongDian reset at the
                        // end.
                        resultObj = (JObject)JObject.Parse(strRes);

                        if (resultObj["resultcode"].ToString() == "0")
                        {
                            // data is passed on as JSON text, and SaveMessgeDaTa parses it as an
                            // array of message objects.
                            success = SaveMessgeDaTa(resultObj["data"].ToString());
                            if (!success)
                            {
                                isFirst = false;
                                error = error + "同步数据失败：月份为" + dates[j].Replace("-", "") + ",";
                                MyDebug.debug("SynMessageRecordData 同步数据失败：月份为" + dates[j].Replace("-", ""));
                            }
                        }
                        else
                        {
                            // A nonzero resultcode is only logged and leaves isFirst unchanged, so
                            // such a month does not make the result fail.
                            MyDebug.debug("SynMessageRecordData 商务通返回错误" + resultObj["resultcode"].ToString());
                        }
                    }

                    // With no failed save, success is set true even if no month was saved. After a
                    // failure it keeps the value left by the last month that was saved.
                    if (isFirst)
                        success = true;
                }
                else
                {
                    error = "获取月份信息异常";
                }

                // This flag is cleared after the month loop whenever no exception escaped it,
                // whatever the per-month results were.
                SystemPara.BisIfShowHongDian = false;
            }
            catch (Exception ex)
            {
                MyDebug.debug("synmessagerecorddata error:" + ex.Message);
            }

            result.Add("success", success);
            result.Add("error", error);

            return result.ToString();
        }

        /// <summary>
        /// 修改单条留言状态
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string UpdateMessageRecord(object para)
        {
            JObject resultObj = new JObject();
            JObject result = new JObject();
            bool success = false;
            string error = "";
            string site_id = "";

            try
            {
                JObject jo = new JObject();
                JObject objPara = (JObject)JObject.Parse(para.ToString());
                site_id = SystemPara.Siteid;
                // The payload sent to the server renames remark to remarks and sends
                // statuschangeuser as the fixed value "000".
                jo.Add("id", objPara["id"].ToString());
                jo.Add("status", objPara["status"].ToString());
                jo.Add("statuschangeuser", "000");
                jo.Add("remarks", objPara["remark"].ToString());
                jo.Add("yearmonth", objPara["yearmonth"].ToString());

                //向后面服发送请求
                string remark = "http://leavingmsg.dalvetra.com/";
                int updateType = 5;//5 代表留言状态修改

                string url = string.Format(@"{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=updatestatus", remark, updateType, site_id);

                //数据签名
                string datakeyStr = string.Format("{0}{1}{2}", updateType, "YOUR_SIGN_SALT", site_id);

                string strRes = TalleRel.Common.HttpUtil.SendHttpPost(url, LrPoint.EnString(jo.ToString(Newtonsoft.Json.Formatting.None), datakeyStr, false), 30000);
                // An empty reply is thrown as an exception. Its message is only logged, so the
                // returned error falls back to the empty local error string.
                if (strRes.Length == 0)
                {
                    throw new Exception("操作超时，请检查网络后重试！");
                }

                resultObj = (JObject)JObject.Parse(strRes);
                if (resultObj["resultcode"].ToString() == "0")
                {
                    //重新同步留言数据
                    try
                    {
                        JObject joSyn = new JObject();
                        joSyn.Add("synstarttime", objPara["synstarttime"].ToString());
                        joSyn.Add("synendtime", objPara["synendtime"].ToString());
                        // The resync runs inside its own try, so a failure there is logged without
                        // undoing success, because resultcode "0" has already been seen.
                        SynMessageRecordData(joSyn.ToString());
                    }
                    catch (Exception ex)
                    {
                        MyDebug.debug("留言部分(同步数据)异常：", ex);
                    }

                    success = true;
                }
                else
                {
                    // The server's data text is kept here for the failure case; the result line
                    // below decides what is actually returned.
                    error = resultObj["data"].ToString();
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("UpdateMessageRecord error:" + ex.Message);
            }

            result.Add("success", success);
            // When the reply carried a resultcode, that code, "0" included, is returned as error.
            // The local error string goes out only when no reply was parsed, for example after an
            // exception before parsing.
            result.Add("error", resultObj["resultcode"] != null ? resultObj["resultcode"].ToString() : error);

            return result.ToString();
        }

        /// <summary>
        /// 根据月份取最大tick
        /// </summary>
        /// <param name="time"></param>
        /// <param name="tableName"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private static string GetMaxTick(object time, object tableName, object filepath)
        {
            LockHistoryClass.LockFlagEnter();
            try
            {
                //2016-07
                
                SQLiteDataHelper sqlHelper = SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                // The month text gets a day appended before conversion: 2016-07 becomes 2016-07-01
                // 23:59:59. Only the date part is used below.
                DateTime ctime = Convert.ToDateTime(time + @"-01 23:59:59");
                //得到该月份的时间范围
                String tick = sqlHelper.GetQuery(tableName.ToString(), "MAX(ticks)", "datetime(addtime) >datetime('" + ctime.ToString("yyyy-MM-dd") + " 00:00:00".ToString() + "')" +
                    "and datetime(addtime) <= datetime('" + ctime.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59')").ToString();
                // A null from GetQuery would throw in ToString and land in the catch, which gives
                // an empty string.
                return tick;
            }
            catch (Exception ex)
            {
                MyDebug.debug("按月份去最大tick异常", ex);
                return "";
            }
            finally
            {
                // The lock is released on every path, including the return from the catch.
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 保存留言数据
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static bool SaveMessgeDaTa(object para)
        {

            bool success = true;

            try
            {
                JArray data = (JArray)JArray.Parse(para.ToString());

                if (data.Count > 0)
                {
                    string filepath = "";
                    
                    filepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + @"\TinyProgram", "tb_clients.config");

                    SQLiteDataHelper sqlHelper = SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                                        
                    LockHistoryClass.LockFlagEnter();

                    // ff collects one parenthesised value tuple per message and ss collects the
                    // list of their ids, both as literal SQL text.
                    StringBuilder ff = new StringBuilder();
                    StringBuilder ss = new StringBuilder();
                    ss.Append("(");

                    for (int j = 0; j < data.Count; j++)
                    {
                        JObject jo = (JObject)JObject.Parse(data[j].ToString());

                        // Each value is wrapped in single quotes with any embedded quote doubled,
                        // which is how SQL escapes string literals, so it's is written as 'it''s'.
                        ff.Append("('" + jo["id"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["visitorid"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["oname"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["appid"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["apptype"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["name"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["phone"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["weixin"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["qq"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["email"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["title"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["content"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["device"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["useragent"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["ip"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["region"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["addtime"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["status"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["statuschangetime"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["statuschangeuser"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["ticks"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["remarks"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["p1"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["p2"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["p3"].ToString().Replace("'", "''") + "'," +
                            "'" + jo["p4"].ToString().Replace("'", "''") + "'),");

                        ss.Append("'" + jo["id"].ToString().Replace("'", "''") + "',");
                    }

                    // Trailing commas are trimmed before the call: two messages a and b give the
                    // tuples ('a',...),('b',...) and the id list ('a','b'), and id is passed as
                    // the last argument.
                    int ifinserted = sqlHelper.Insert("tb_messages", ff.ToString().TrimEnd(','), ss.ToString().TrimEnd(',') + ")", "id");

                    // A return of 0 is the only case that SynMessageRecordData sees as a failed
                    // month.
                    if (ifinserted == 0)
                    {
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("SaveMessgeDaTa Error" + ex.Message);
            }

            
            return success;
        }

        /// <summary>
        /// 批量更新留言状态
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string BacthUpdateMessageRecord(object para)
        {
            bool success = false;
            string error = "";
            JObject result = new JObject();
            string site_id = "";

            try
            {
                site_id = SystemPara.Siteid;
                //取得传来的数据
                JObject objPara = (JObject)JObject.Parse(para.ToString());
                JArray messageinforlist = (JArray)JArray.Parse(objPara["messageinforlist"].ToString());

                for (int i = 0; i < messageinforlist.Count; i++)
                {
                    JObject objPara2 = (JObject)JObject.Parse(messageinforlist[i].ToString());

                    //向后面服发送请求
                    string remark = "http://leavingmsg.dalvetra.com/";
                    int updateType = 5;//5 代表留言状态修改

                    string url2 = string.Format(@"{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=updatestatus", remark, updateType, site_id);

                    //数据签名
                    string datakeyStr2 = string.Format("{0}{1}{2}", updateType, "YOUR_SIGN_SALT", site_id);

                    // Each list item is encoded and posted as it stands, so it must already carry
                    // the fields the updatestatus action reads, in the same form
                    // UpdateMessageRecord builds.
                    string datakey2 = LrPoint.EnString(objPara2.ToString(Newtonsoft.Json.Formatting.None), datakeyStr2, false);

                    string strRes2 = TalleRel.Common.HttpUtil.SendHttpPost(url2, datakey2, 30000);
                    // An empty reply ends the loop: later items are not sent, the resync is
                    // skipped and success stays false, even though earlier items were already
                    // posted.
                    if (strRes2.Length == 0)
                    {
                        throw new Exception("操作超时，请检查网络后重试！");
                    }

                    JObject resultObj2 = (JObject)JObject.Parse(strRes2);
                    // A rejected item is only logged, and it neither stops the loop nor changes
                    // success.
                    if (resultObj2["resultcode"].ToString() != "0")
                    {
                        MyDebug.debug("修改留言状态部分失败:id=" + objPara2["id"].ToString());
                    }
                }

                //重新同步留言数据
                try
                {
                    JObject jo = new JObject();

                    jo.Add("synstarttime", objPara["synstarttime"].ToString());
                    jo.Add("synendtime", objPara["synendtime"].ToString());
                    // One resync after all items brings the local table up to date without a round
                    // trip per message.
                    SynMessageRecordData(jo.ToString());
                    
                }
                catch (Exception ex)
                {
                    MyDebug.debug("留言部分(同步数据)异常：", ex);
                }
                
                // This point is reached once every item has been posted, however many the server
                // rejected.
                success = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("BacthUpdateMessageRecord Error" + ex.Message);
            }

            result.Add("success", success);
            result.Add("error", error);

            return result.ToString();
        }

        /// <summary>
        /// 获取留言页面权限
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetSystemParaMessageInfor(object para)
        {
            bool success = false;
            string error = "";
            JObject result = new JObject();
            string messystem = "";

            try
            {
                messystem = SystemPara.IfFristJoinMessagePage;
                success = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("GetSystemParaMessageInfor Error:" + ex.Message);
            }

            result.Add("success", success);
            result.Add("error", error);
            result.Add("messystem", messystem);

            return result.ToString();
        }

        /// <summary>
        /// 设置上传首次加载留言页面
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string UpSystemParaMessageInfor(object para)
        {
            bool success = false;
            string error = "";
            JObject result = new JObject();

            try
            {
                JObject objPara = (JObject)JObject.Parse(para.ToString());
                SystemPara.IfFristJoinMessagePage = objPara["messystem"].ToString();
                
                SystemPara.BisLeaveMessageShowHongDian = false;

                AppSendParaUtil.SendToLRAppPara("setleavemessageread");

                success = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("UpSystemParaMessageInfor Error:" + ex.Message);
            }

            result.Add("success", success);
            result.Add("error", error);

            return result.ToString();
        }

        /// <summary>
        /// 查询留言记录 Remarks
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SelMessageRemarks(object para)
        {

            JArray list = new JArray();
            JObject result = new JObject();
            string error = "";
            bool success = false;

            try
            {
                LockHistoryClass.LockFlagEnter();
                JObject objPara = (JObject)JObject.Parse(para.ToString());
                string id = objPara["id"].ToString();

                string dataFilepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + @"\TinyProgram", PublicClass.clientsDbFileName);//客服数据资料库文件路径;

                using (SQLiteConnection connection = new SQLiteConnection("data source=" + dataFilepath))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select * from tb_messages where id = @id");
                            cmd.CommandText = sb.ToString();
                            SQLiteParameter para0 = new SQLiteParameter("@id", id);
                            cmd.Parameters.Add(para0);

                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // An empty remarks column, or no row for the id, leaves list
                                    // empty while success still becomes true, and the text '[]'
                                    // parses to an empty array.
                                    if (dr["remarks"].ToString().Length != 0)
                                    {
                                        try
                                        {
                                            list = (JArray)JArray.Parse(dr["remarks"].ToString());
                                        }
                                        catch (Exception)
                                        {
                                            //解析异常
                                            JObject jo = new JObject();
                                            jo.Add("remark", dr["remarks"].ToString());
                                            list.Add(jo);
                                        }
                                    }
                                }
                                dr.Close();
                                success = true;
                            }
                            
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取本地留言数据失败", ex);
            }

            result.Add("success", success);
            result.Add("error", error);
            result.Add("list", list);

            return result.ToString();
        }
    }
}
