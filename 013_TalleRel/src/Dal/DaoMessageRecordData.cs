/*
 * Reads, syncs and edits visitor message records. Paged queries and tag lookups read the local
 * SQLite tb_messages table, while status changes are posted in encrypted form to a remote message
 * API. Sync goes through each month listed by DateTimeDispose.ComputationMonthTime. For each month
 * it asks GetMaxTick for the highest stored ticks, requests newer records and passes the returned
 * array to SaveMessgeDaTa for a bulk insert. UpdateMessageRecord and BacthUpdateMessageRecord run
 * SynMessageRecordData after posting, so the local table picks up the new status. Public methods
 * take a JSON string and return a JSON string with success and error fields, logging exceptions
 * through MyDebug instead of throwing.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using System.Text;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using TalleRel.Common;
using IxreDor.Common;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace TalleRel.Dal
{
    /// <summary>
    /// Holds only static methods and no fields; site id, paths and flags come from SystemPara and
    /// PublicClass.
    /// </summary>
    class DaoMessageRecordData
    {
        //根据日期，分页查询
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessageRecordData(object para)
        {
            // Taken before any work and released just before the return. Because the catch
            // swallows exceptions and falls through, the release also runs when parsing or a query
            // fails.
            LockHistoryClass.LockFlagEnter();
            bool isSuccess = false;
            string errorInfor = "";
            // total and totalPage stay 0 when the query fails, so a failed call reports zero
            // counts.
            int totalPage = 0;
            int total = 0;
            JArray list = new JArray();
            try
            {
                // Each listed key must be present. A missing key makes the indexer yield null, and
                // ToString then throws into the catch, giving success false.
                JObject inforObject = (JObject)JObject.Parse((string)para);
                string starttime = inforObject["starttime"].ToString();
                string endtime = inforObject["endtime"].ToString();
                string curpage = inforObject["curpage"].ToString();
                string pagesize = inforObject["pagesize"].ToString();
                string messagestatus = inforObject["messagestatus"].ToString();
                string messageinpmesexplain = inforObject["messageinpmesexplain"].ToString();
                string messageRemark = inforObject["messageRemark"].ToString();
                string dataBasePath = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                using (SQLiteConnection sqlcon = new SQLiteConnection("data source=" + dataBasePath))
                {
                    sqlcon.Open();
                    // The transaction only wraps the two reads below. It is committed after both
                    // finish.
                    using (SQLiteTransaction tran = sqlcon.BeginTransaction())
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(sqlcon))
                    {
                        StringBuilder strSql = new StringBuilder();
                        strSql.Append(" select *");
                        strSql.Append(" from tb_messages ");
                        // Both bounds are exclusive, so a row whose addtime equals starttime or
                        // endtime is left out.
                        strSql.Append(" where @starttime<addtime AND @endtime>addtime");
                        SQLiteParameter parameter1 = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                        SQLiteParameter parameter2 = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                        // The offset for the requested page: curpage 3 with pagesize 20 gives 40,
                        // so rows 41 to 60 are returned in newest-first order. curpage 1 gives 0.
                        SQLiteParameter parameter3 = new SQLiteParameter("@skipCount", (int.Parse(curpage) - 1) * int.Parse(pagesize));
                        SQLiteParameter parameter4 = new SQLiteParameter("@pageSize", Convert.ToInt32(pagesize));
                        sqlCmd.Parameters.Add(parameter1);
                        sqlCmd.Parameters.Add(parameter2);
                        sqlCmd.Parameters.Add(parameter3);
                        sqlCmd.Parameters.Add(parameter4);
                        // Picks one of four combinations of the status flag and whether remarks
                        // holds tags. Remarks count as empty when they are '' or '[]'. An empty
                        // messagestatus, or any value other than "0" to "3", adds no condition.
                        if (messagestatus.Length != 0)
                        {
                            if (messagestatus == "0")
                            {
                                strSql.Append(" AND status=1");
                                strSql.Append(" AND (remarks!='' and remarks!='[]')");
                            }
                            else if (messagestatus == "1")
                            {
                                strSql.Append(" AND status=1");
                                strSql.Append(" AND (remarks='' or remarks='[]')");
                            }
                            else if (messagestatus == "2")
                            {
                                strSql.Append(" AND status=0");
                                strSql.Append(" AND (remarks!='' and remarks!='[]')");
                            }
                            else if (messagestatus == "3")
                            {
                                strSql.Append(" AND status=0");
                                strSql.Append(" AND (remarks='' or remarks='[]')");
                            }
                        }
                        if (messageinpmesexplain.Length != 0)
                        {
                            strSql.Append(" AND (name like @messageinpmesexplain");
                            strSql.Append(" or phone like @messageinpmesexplain");
                            strSql.Append(" or content like @messageinpmesexplain)");
                            // The term is wrapped in % so it matches anywhere in name, phone or
                            // content. The one parameter serves all three LIKE clauses.
                            SQLiteParameter parameter8 = new SQLiteParameter("@messageinpmesexplain", "%" + messageinpmesexplain + "%");
                            sqlCmd.Parameters.Add(parameter8);
                        }
                        // Matches the term anywhere inside the raw remarks JSON text, not only
                        // inside a single tag.
                        if (messageRemark.Length > 0)
                        {
                            strSql.Append(" AND remarks like @messageRemark");
                            SQLiteParameter parameter9 = new SQLiteParameter("@messageRemark", "%" + messageRemark + "%");
                            sqlCmd.Parameters.Add(parameter9);
                        }
                        // Must be appended after every filter, because ORDER BY and LIMIT end the
                        // statement. @pageSize and @skipCount were bound before the filters were
                        // chosen.
                        strSql.Append(" ORDER BY addtime desc limit @pageSize offset @skipCount ");
                        sqlCmd.CommandText = strSql.ToString();
                        using (SQLiteDataReader sdr = sqlCmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                JObject jsonObjItem1 = new JObject();
                                jsonObjItem1.Add("id", sdr["id"].ToString());
                                jsonObjItem1.Add("title", sdr["title"].ToString());
                                jsonObjItem1.Add("name", sdr["name"].ToString());
                                jsonObjItem1.Add("content", sdr["content"].ToString());
                                jsonObjItem1.Add("phone", sdr["phone"].ToString());
                                jsonObjItem1.Add("addtime", sdr["addtime"].ToString());
                                jsonObjItem1.Add("status", sdr["status"].ToString());
                                // Remarks are a JSON array of objects carrying a remark field. A
                                // length over 2 rules out '' and '[]'. Only the last element's
                                // remark is returned: [{"remark":"a"},{"remark":"b"}] yields "b"
                                // with ifexitdata "1".
                                if (sdr["remarks"].ToString().Length > 2)
                                {
                                    JArray jsonObjItemArray = JArray.Parse(sdr["remarks"].ToString());
                                    JObject jsonObjItemArray1 = (JObject)JObject.Parse(jsonObjItemArray[jsonObjItemArray.Count - 1].ToString());
                                    jsonObjItem1.Add("remarks", jsonObjItemArray1["remark"].ToString());
                                    jsonObjItem1.Add("ifexitdata", "1");
                                }
                                else
                                {
                                    jsonObjItem1.Add("remarks", "");
                                    jsonObjItem1.Add("ifexitdata", "0");
                                }
                                list.Add(jsonObjItem1);
                            }
                            sdr.Close();
                        }
                        // The count reuses sqlCmd with new text. It applies the same date range
                        // and status conditions as the page query, so total and totalpage follow
                        // those conditions.
                        string selString = "select count(*) as count from tb_messages where @starttime<addtime AND @endtime>addtime";
                        SQLiteParameter parameter4a = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                        SQLiteParameter parameter5a = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                        sqlCmd.Parameters.Add(parameter4a);
                        sqlCmd.Parameters.Add(parameter5a);
                        if (messagestatus.Length != 0)
                        {
                            StringBuilder strSqla = new StringBuilder();
                            if (messagestatus == "0")
                            {
                                strSqla.Append(" AND status=1");
                                strSqla.Append(" AND (remarks!='' and remarks!='[]')");
                            }
                            else if (messagestatus == "1")
                            {
                                strSqla.Append(" AND status=1");
                                strSqla.Append(" AND (remarks='' or remarks='[]')");
                            }
                            else if (messagestatus == "2")
                            {
                                strSqla.Append(" AND status=0");
                                strSqla.Append(" AND (remarks!='' and remarks!='[]')");
                            }
                            else if (messagestatus == "3")
                            {
                                strSqla.Append(" AND status=0");
                                strSqla.Append(" AND (remarks='' or remarks='[]')");
                            }
                            selString += strSqla;
                        }
                        sqlCmd.CommandText = selString.ToString();
                        SQLiteDataReader sdra = (SQLiteDataReader)sqlCmd.ExecuteReader();
                        using (sdra)
                        {
                            // count(*) returns one row, so total is set once.
                            while (sdra.Read())
                            {
                                total = int.Parse(sdra["count"].ToString());
                            }
                            sdra.Close();
                        }
                        // Rounds up: total 45 with pagesize 20 gives 2 remainder 5, so 3 pages.
                        // total 0 gives 0. A pagesize of 0 throws here and ends in the catch.
                        totalPage = total / int.Parse(pagesize);
                        if (total % int.Parse(pagesize) > 0)
                        {
                            totalPage++;
                        }
                        // Success is marked only after both reads finish. If the count fails, list
                        // may already hold rows while success is false.
                        tran.Commit();
                        isSuccess = true;
                    }
                    sqlcon.Close();
                }
            }
            catch (Exception error)
            {
                MyDebug.debug("获取本地留言数据失败", error);
            }
            // Built on every path, so callers always receive the same fields.
            JObject returnObje = new JObject();
            returnObje.Add("success", isSuccess);
            returnObje.Add("error", errorInfor);
            returnObje.Add("list", list);
            returnObje.Add("total", total);
            returnObje.Add("totalpage", totalPage);
            string reurnString = returnObje.ToString();
            LockHistoryClass.LockFlagExit();
            return reurnString;
        }

        //同步留言数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SynMessageRecordData(object para)
        {
            bool isSuccess = false;
            string errorInfor = "";
            long ticks = 0;
            // isSuccess is overwritten on each month, so the final result comes from allSaved,
            // which turns false after any month whose save fails.
            bool allSaved = true;
            JObject returnObject = new JObject();
            // Path of the local database passed to GetMaxTick. SaveMessgeDaTa builds the same path
            // itself.
            string proname = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
            try
            {
                // The month list ends with a comma. The trailing separator is cut before
                // splitting, so n months give n year-month items. An empty list skips the sync and
                // reports the error below.
                string monthString = (string)DateTimeDispose.ComputationMonthTime(para);
                if (monthString.Length > 0)
                {
                    string[] timeArray = monthString.Substring(0, monthString.Length - 1).Split(new char[] { ',' });
                    for (int j = 0; j < timeArray.Length; j++)
                    {
                        //上次成功下载的数据
                        string hisMaxTick = GetMaxTick(timeArray[j], "tb_messages", proname);
                        // An empty result from GetMaxTick, whether no rows or a failure, becomes
                        // ticks 0, which requests the month from its start.
                        if (hisMaxTick == "") { ticks = 0; }
                        else { ticks = long.Parse(hisMaxTick); }
                        JObject para1 = new JObject();
                        // yearmonth is sent without the hyphen. Only records with ticks beyond the
                        // stored maximum are requested, up to 200 per month in a single request.
                        para1.Add("yearmonth", timeArray[j].Replace("-", ""));
                        para1.Add("ticks", ticks);
                        para1.Add("limit", 200);
                        // The compact JSON is encrypted by LrPoint.EnString with a key built from
                        // "9", fixed text and the site id. UpdateMessageRecord and
                        // BacthUpdateMessageRecord build the same key.
                        string postRecord = LrPoint.EnString(para1.ToString(Formatting.None), (string)("9" + "YOUR_KEY_SALT" + SystemPara.Siteid), false);
                        int TimeLeng = 30000;
                        string postUrl = "http://messages.example/";
                        string url = (string)String.Format("{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=synchistory", postUrl, 9, SystemPara.Siteid);
                        // TimeLeng is passed as the third argument of SendHttpPost. A response
                        // that is not JSON throws and stops the remaining months.
                        string resultString = (string)TalleRel.Common.HttpUtil.SendHttpPost(url, postRecord, TimeLeng);
                        JObject resultObject = (JObject)JObject.Parse(resultString);
                        // Only resultcode "0" carries a data array to save. Other codes are logged
                        // without clearing allSaved, so they don't fail the overall result.
                        if (resultObject["resultcode"].ToString() == "0")
                        {
                            isSuccess = SaveMessgeDaTa(resultObject["data"].ToString());
                            if (!isSuccess)
                            {
                                allSaved = false;
                                errorInfor += "同步数据失败：月份为" + timeArray[j].Replace("-", "") + ",";
                                MyDebug.debug("SynMessageRecordData 同步数据失败：月份为" + timeArray[j].Replace("-", ""));
                            }
                        }
                        else
                        {
                            MyDebug.debug("SynMessageRecordData 商务通返回错误" + resultObject["resultcode"].ToString());
                        }
                    }
                    if (allSaved)
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    errorInfor = "获取月份信息异常";
                }
                //重置留言状态
                SystemPara.BisLeaveMessageShowHongDian = false;
            }
            catch (Exception error)
            {
                MyDebug.debug("synmessagerecorddata error:" + error.Message);
            }
            returnObject.Add("success", isSuccess);
            returnObject.Add("error", errorInfor);
            string reslutResutl = returnObject.ToString();
            return reslutResutl;
        }

        //修改留言状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpdateMessageRecord(object para)
        {
            bool isSuccess = false;
            string errorInfor = "";
            JObject main = new JObject();
            JObject resultObject = new JObject();
            try
            {
                // Forwards id, status, remark (sent as remarks) and yearmonth from the caller. The
                // yearmonth tells the remote side which month holds the record.
                JObject para1 = new JObject();
                JObject paraObject = (JObject)JObject.Parse((string)para);
                para1.Add("id", paraObject["id"].ToString());
                para1.Add("status", paraObject["status"].ToString());
                para1.Add("statuschangeuser", "000");//固定为000，操作人无用，统一归为管理员操作
                para1.Add("remarks", paraObject["remark"].ToString());
                para1.Add("yearmonth", paraObject["yearmonth"].ToString());
                string postRecord = LrPoint.EnString(para1.ToString(Formatting.None), (string)("9" + "YOUR_KEY_SALT" + SystemPara.Siteid), false);
                int TimeLeng = 30000;
                string postUrl = "http://messages.example/";
                string url = (string)String.Format("{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=updatestatus", postUrl, 9, SystemPara.Siteid);
                string resultString = (string)TalleRel.Common.HttpUtil.SendHttpPost(url, postRecord, TimeLeng);
                // An empty response is treated as a timeout. The exception is caught below, so its
                // text reaches only the log, not the caller.
                if (resultString.Length == 0)
                {
                    throw new Exception("操作超时，请检查网络后重试！");
                }
                else
                {
                    resultObject = (JObject)JObject.Parse(resultString);
                    // On resultcode "0" the edit has already been applied remotely. A failing
                    // resync is only logged and does not turn success back to false.
                    if (resultObject["resultcode"].ToString() == "0")
                    {
                        try
                        {
                            JObject parasync = new JObject();
                            //同步对应时间段留言数据
                            parasync.Add("synstarttime", paraObject["synstarttime"].ToString());
                            parasync.Add("synendtime", paraObject["synendtime"].ToString());

                            string excutePara = parasync.ToString();
                            // Its JSON result is discarded. Only its side effects on the local
                            // table and the unread flag matter here.
                            SynMessageRecordData(excutePara);
                        }
                        catch (Exception error)
                        {
                            MyDebug.debug("留言部分(同步数据)异常：", error);
                        }
                        isSuccess = true;
                    }
                    else
                    {
                        errorInfor = resultObject["data"].ToString();
                    }
                }
            }
            catch (Exception error)
            {
                MyDebug.debug("UpdateMessageRecord error:" + error.Message);
            }
            main.Add("success", isSuccess);
            // The error field carries the remote resultcode, or "" when no response was parsed.
            main.Add("error", resultObject["resultcode"] == null ? "" : resultObject["resultcode"].ToString());

            string reslutResutl = main.ToString();
            return reslutResutl;
        }

        /// <summary>
        /// Returns, as text, MAX(ticks) of the rows whose addtime falls in the month given as a
        /// year-month string. "-01" is appended to form the month's first day. The shared lock is
        /// held for the query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //取最大ticks
        private static string GetMaxTick(string time, string tableName, string filepath)
        {
            LockHistoryClass.LockFlagEnter();
            try
            {

                SQLiteDataHelper dataBase = SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                // First day of the month at 23:59:59. For a 30-day month, adding one month reaches
                // day 1 of the next month, and subtracting one day gives day 30, the upper bound
                // below. The lower bound is exclusive at 00:00:00 on day 1.
                DateTime dtTime = Convert.ToDateTime(time + "-01 23:59:59");
                string ticksnow = dataBase.GetQuery(tableName, "MAX(ticks)", "datetime(addtime) >datetime('" + time + "-01" + " 00:00:00".ToString()
                                + "')and datetime(addtime) <= datetime('" + dtTime.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59')").ToString();
                return ticksnow;
            }
            catch (Exception error)
            {
                MyDebug.debug("按月份去最大tick异常", error);
                // Any failure returns "". SynMessageRecordData reads that as ticks 0 and requests
                // the whole month again.
                return "";
            }
            finally
            {
                // Releases the lock on both the return path and the error path.
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 保存留言数据到本地数据库
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SaveMessgeDaTa(object para)
        {
            // Starts true, so an empty array inserts nothing and returns true.
            bool success = true;
            try
            {
                JArray array = (JArray)JArray.Parse((string)para);
                if (array.Count != 0)
                {
                    string dataPath = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                    SQLiteDataHelper dataBase = SQLiteDataHelper.GetSqlServer("data source=" + dataPath);
                    LockHistoryClass.LockFlagEnter();
                    int i = 0;
                    // strBulder collects one value tuple per record. strBulderRow collects the
                    // quoted ids. For records with ids 7 and 9 it ends as ('7','9') after trimming
                    // the trailing comma and adding the closing parenthesis.
                    StringBuilder strBulder = new StringBuilder();
                    StringBuilder strBulderRow = new StringBuilder();
                    strBulderRow.Append("(");
                    while (i < array.Count)
                    {
                        JObject ja = (JObject)JObject.Parse((array[i]).ToString());
                        i++;
                        strBulderRow.Append("'" + SqlText(ja["id"]) + "',");
                        // Twenty-six fields in a fixed order, each written as a single-quoted
                        // literal through SqlText. A record missing any of these keys throws and
                        // fails the whole batch into the catch.
                        strBulder.Append("('" + SqlText(ja["id"]) + "','" + SqlText(ja["visitorid"]) + "','" + SqlText(ja["oname"]) + "','" + SqlText(ja["appid"]) + "','" + SqlText(ja["apptype"]) + "','" + SqlText(ja["name"]) + "','" + SqlText(ja["phone"]) + "','" + SqlText(ja["weixin"]) + "','" + SqlText(ja["qq"]) + "','" + SqlText(ja["email"]) + "','" + SqlText(ja["title"]) + "','" + SqlText(ja["content"]) + "','" + SqlText(ja["device"]) + "','" + SqlText(ja["useragent"]) + "','" + SqlText(ja["ip"]) + "','" + SqlText(ja["region"]) + "','" + SqlText(ja["addtime"]) + "','" + SqlText(ja["status"]) + "','" + SqlText(ja["statuschangetime"]) + "','" + SqlText(ja["statuschangeuser"]) + "','" + SqlText(ja["ticks"]) + "','" + SqlText(ja["remarks"]) + "','" + SqlText(ja["p1"]) + "','" + SqlText(ja["p2"]) + "','" + SqlText(ja["p3"]) + "','" + SqlText(ja["p4"]) + "'),");
                    }
                    // Passes the table, the comma-joined tuples, the id list and the key column
                    // name "id". A return of 0 is treated as a failed save.
                    bool ifInsert = (int)dataBase.Insert("tb_messages", (string)strBulder.ToString().TrimEnd(','), (string)strBulderRow.ToString().TrimEnd(',') + ")", "id") != 0;
                    if (!ifInsert)
                    {
                        success = false;
                    }
                }
            }
            catch (Exception error)
            {
                MyDebug.debug("SaveMessgeDaTa Error" + error.Message);
            }
            return success;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a single-quoted SQL literal, for
        /// example O'Neil becomes O''Neil. A null token throws.
        /// </summary>
        private static string SqlText(JToken value)
        {
            return value.ToString().Replace("'", "''");
        }

        //批量修改留言状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BacthUpdateMessageRecord(object para)
        {
            bool isSuccess = false;
            string errorinfor = "";
            JObject resultObject = new JObject();
            try
            {
                string sitId = SystemPara.Siteid;
                JObject paraJsonObj = (JObject)JObject.Parse((string)para);
                // messageinforlist holds a JSON array. Each element is encrypted and posted
                // unchanged, so it must already carry the fields the updatestatus action expects.
                JArray ArrayList = (JArray)JArray.Parse((string)paraJsonObj["messageinforlist"].ToString());
                for (int i = 0; i < ArrayList.Count; i++)
                {
                    JObject para1 = (JObject)JObject.Parse((ArrayList[i]).ToString());
                    string postRecord = LrPoint.EnString(para1.ToString(Formatting.None), (string)("9" + "YOUR_KEY_SALT" + sitId), false);
                    int TimeLeng = 30000;
                    string postUrl = "http://messages.example/";
                    string url = (string)String.Format("{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=updatestatus", postUrl, 9, sitId);
                    string resultString = (string)TalleRel.Common.HttpUtil.SendHttpPost(url, postRecord, TimeLeng);
                    // An empty response aborts the remaining items and skips the resync. Items
                    // posted before it stay changed remotely while the result reports failure.
                    if (resultString.Length == 0)
                    {
                        throw new Exception("操作超时，请检查网络后重试！");
                    }
                    else
                    {
                        resultObject = (JObject)JObject.Parse(resultString);
                        // A failure on one item is only logged. The loop goes on, and the call can
                        // still report success.
                        if (resultObject["resultcode"].ToString() != "0")
                        {
                            MyDebug.debug("修改留言状态部分失败:id=" + para1["id"].ToString());
                        }
                    }
                }
                //同步数据
                try
                {
                    JObject parasync = new JObject();
                    //同步对应时间段留言数据
                    parasync.Add("synstarttime", paraJsonObj["synstarttime"].ToString());
                    parasync.Add("synendtime", paraJsonObj["synendtime"].ToString());

                    string excutePara = parasync.ToString();
                    SynMessageRecordData(excutePara);
                }
                catch (Exception error)
                {
                    MyDebug.debug("留言部分(同步数据)异常：", error);
                }
                // Reached once every item was posted, whether or not each was accepted and whether
                // or not the resync worked.
                isSuccess = true;
            }
            catch (Exception error)
            {
                MyDebug.debug("BacthUpdateMessageRecord Error" + error.Message);
            }
            JObject returnObje = new JObject();
            returnObje.Add("success", isSuccess);
            returnObje.Add("error", errorinfor);

            string reslutResutl = returnObje.ToString();
            return reslutResutl;
        }

        //获取系统配置对应名称的内容
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSystemParaMessageInfor(object para)
        {
            bool isSuccess = false;
            string errorInfor = "";
            string messgeFirsValue = "";
            JObject jsonObjItem = new JObject();
            try
            {
                // Returns the stored SystemPara.IfFristJoinMessagePage value as messystem. Success
                // is false only if reading that property throws.
                messgeFirsValue = SystemPara.IfFristJoinMessagePage;
                isSuccess = true;
            }
            catch (Exception error)
            {
                MyDebug.debug("GetSystemParaMessageInfor Error:" + error.Message);
            }
            jsonObjItem.Add("success", isSuccess);
            jsonObjItem.Add("error", errorInfor);
            jsonObjItem.Add("messystem", messgeFirsValue);
            string reslutResutl = jsonObjItem.ToString();
            return reslutResutl;
        }

        //修改系统配置对应名称的内容
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpSystemParaMessageInfor(object para)
        {
            bool isSuccess = false;
            string errorInfor = "";
            JObject jsonObjItem = new JObject();
            try
            {
                JObject jsonPara = (JObject)JObject.Parse((string)para);
                // Stores the caller's messystem value, then clears the unread marker and tells the
                // app to mark messages read. A missing key throws before either happens.
                SystemPara.IfFristJoinMessagePage = jsonPara["messystem"].ToString();
                //重置留言状态
                SystemPara.BisLeaveMessageShowHongDian = false;
                //发送到APP修改APP 未读数量
                AppSendParaUtil.SendToLRAppPara("setleavemessageread");
                isSuccess = true;
            }
            catch (Exception error)
            {
                MyDebug.debug("UpSystemParaMessageInfor Error:" + error.Message);
            }
            jsonObjItem.Add("success", isSuccess);
            jsonObjItem.Add("error", errorInfor);
            string reslutResutl = jsonObjItem.ToString();
            return reslutResutl;
        }

        #region 获取留言标签

        /// <summary>
        /// 读取留言标签
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SelMessageRemarks(object para)
        {
            // Held for the whole lookup and released just before the return, including after a
            // caught failure.
            LockHistoryClass.LockFlagEnter();
            bool isSuccess = false;
            string errorInfor = "";
            JArray remaksArray = new JArray();
            JObject jsonObjItem = new JObject();
            try
            {
                JObject jsonObj = (JObject)JObject.Parse((string)para);
                string id = jsonObj["id"].ToString();
                string dataBasePath = (string)PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                using (SQLiteConnection sqlcon = new SQLiteConnection("data source=" + dataBasePath))
                {
                    sqlcon.Open();
                    using (SQLiteTransaction tran = sqlcon.BeginTransaction())
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(sqlcon))
                    {
                        StringBuilder strSql = new StringBuilder();
                        strSql.Append(" select * from tb_messages where id = @id");
                        sqlCmd.CommandText = strSql.ToString();
                        SQLiteParameter parameter = new SQLiteParameter("@id", id);
                        sqlCmd.Parameters.Add(parameter);
                        SQLiteDataReader sdr = (SQLiteDataReader)sqlCmd.ExecuteReader();
                        using (sdr)
                        {
                            while (sdr.Read())
                            {
                                // Empty remarks leave an empty list. If several rows shared the
                                // id, the last one read would win. Remarks that are not a JSON
                                // array throw, giving success false.
                                if (sdr["remarks"].ToString().Length != 0)
                                {
                                    remaksArray = JArray.Parse(sdr["remarks"].ToString());
                                }
                            }
                            sdr.Close();
                            // Set even when no row matched, so an unknown id returns success with
                            // an empty list.
                            isSuccess = true;
                        }
                    }
                    sqlcon.Close();
                }
            }
            catch (Exception error)
            {
                MyDebug.debug("获取本地留言数据失败", error);
            }
            jsonObjItem.Add("success", isSuccess);
            jsonObjItem.Add("error", errorInfor);
            jsonObjItem.Add("list", remaksArray);
            string reslutResutl = jsonObjItem.ToString();
            LockHistoryClass.LockFlagExit();
            return reslutResutl;
        }
        #endregion
    }
}
