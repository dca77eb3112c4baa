/*
 * Handles callback-style requests: the methods that take arguments read a JSON string from
 * args[1], and each string-returning method answers with a JSON envelope whose action names a
 * callback and whose text holds either a message or an already serialized inner JSON object.
 * GetHistoryData and GetOfflineMsg split a start/end range into monthly dates and pass each one to
 * sync helpers defined elsewhere in the class. SetReportList and GetReportList write and read the
 * same Report.txt under the user's documents folder for the current site. GetChatWithPagingSyn
 * filters chat sessions across two SQLite files and returns one page, a total count and export
 * rows for that page.
 */
namespace ObdaNor
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using System.Runtime.CompilerServices;
using ObviNor.Common;

    internal partial class FrmJSAPI_Info
    {
        /// <summary>
        /// Ignores any request and always answers GetJurisdictionCallBack with
        /// LRPara.SYSTEM_ERRORMSG as its text, so the caller gets the same fixed message every
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetJurisdiction()
        {
            JObject obj3 = new JObject();
            obj3.Add("action", "GetJurisdictionCallBack");
            obj3.Add("text", LRPara.SYSTEM_ERRORMSG);
            return obj3.ToString(Formatting.None, new JsonConverter[0]);
        }

        /// <summary>
        /// Syncs history for a period given in args[1] as startTime and endTime. The archive sync
        /// runs once, then the chat and message syncs run once per month date. Success stays true
        /// only while every helper returns true. An exception is logged and the method still
        /// answers, under the action name GetCompanyInfoCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHistoryData(List<string> args)
        {
            JObject obj3 = new JObject();
            JObject obj4 = new JObject();
            bool flag = true;
            string str2 = string.Empty;
            try
            {
                JObject obj5 = JObject.Parse(args[1]);
                // The helper call comes before "&& flag" because && short-circuits. If the
                // operands were swapped, one earlier failure would skip every later sync. In this
                // order each call always runs and flag only accumulates the results.
                flag = this.GetArchiveData() && flag;
                // A missing startTime or endTime key yields null here, and the ToString call
                // throws; the catch below logs it.
                MyDebug.debug("同步数据开始时间" + obj5["startTime"].ToString());
                MyDebug.debug("同步数据结束时间" + obj5["endTime"].ToString());
                // Convert.ToDateTime parses with the current culture, so the expected date text
                // depends on the machine's regional settings.
                DateTime time = Convert.ToDateTime(obj5["startTime"].ToString());
                DateTime time2 = Convert.ToDateTime(obj5["endTime"].ToString());
                List<DateTime> list = new List<DateTime>();
                // GetMonth's result decides how many dates are synced. For a positive n the loop
                // adds n + 1 dates, from start plus 0 months to start plus n months; n = 2 gives
                // start, start + 1 month and start + 2 months. Zero or a negative result syncs the
                // start date alone.
                int month = this.GetMonth(time, time2);
                if (month > 0)
                {
                    for (int i = 0; i <= month; i++)
                    {
                        // AddMonths clamps the day to the target month's length, so a start on the
                        // 31st lands on the last day of a shorter month.
                        list.Add(time.AddMonths(i));
                    }
                }
                else
                {
                    list.Add(time);
                }
                foreach (DateTime time3 in list)
                {
                    // Both syncs run for each month date, chat before messages. Each result is
                    // folded into flag the same way as the archive sync.
                    flag = this.GetChatData(time3) && flag;
                    flag = this.GetMsgData(time3) && flag;
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug("FrmJSAPI_Info_GetHistoryData" + exception.ToString() + "1 :" + exception.Source + "2 :" + exception.StackTrace);
                str2 = "数据同步失败";
            }
            obj4.Add("success", flag);
            obj3.Add("action", "GetCompanyInfoCallBack");
            // text holds the inner object already serialized to a string, so a receiver must parse
            // the envelope and then parse text again.
            obj3.Add("text", obj4.ToString(Formatting.None, new JsonConverter[0]));
            return obj3.ToString(Formatting.None, new JsonConverter[0]);
        }

        /// <summary>
        /// Uses the same month splitting as GetHistoryData. Here each month date goes only to
        /// GetMessAge, no archive sync runs first, and the reply uses GetOfflineMsgCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetOfflineMsg(List<string> args)
        {
            JObject obj3 = new JObject();
            JObject obj5 = new JObject();
            bool flag = true;
            string str2 = string.Empty;
            try
            {
                JObject obj4 = JObject.Parse(args[1]);
                DateTime time = Convert.ToDateTime(obj4["startTime"].ToString());
                DateTime time2 = Convert.ToDateTime(obj4["endTime"].ToString());
                List<DateTime> list = new List<DateTime>();
                int month = this.GetMonth(time, time2);
                if (month > 0)
                {
                    for (int i = 0; i <= month; i++)
                    {
                        list.Add(time.AddMonths(i));
                    }
                }
                else
                {
                    list.Add(time);
                }
                foreach (DateTime time3 in list)
                {
                    // The helper runs before "&& flag", so every month is attempted even after a
                    // false result.
                    flag = this.GetMessAge(time3) && flag;
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug("FrmJSAPI_Info_GetHistoryData" + exception.ToString());
                str2 = "数据同步失败";
            }
            obj5.Add("success", flag);
            obj3.Add("action", "GetOfflineMsgCallBack");
            obj3.Add("text", obj5.ToString(Formatting.None, new JsonConverter[0]));
            return obj3.ToString(Formatting.None, new JsonConverter[0]);
        }

        /// <summary>
        /// Replaces Report.txt under Documents\LR_Data\&lt;site id&gt; with the UTF-8 bytes of
        /// args[1]. Nothing is returned, errors are only logged, and the finally block closes the
        /// stream whether or not writing succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetReportList(List<string> args)
        {
            JObject obj3 = new JObject();
            JObject obj4 = new JObject();
            bool flag = true;
            string str = string.Empty;
            // GetReportList reads from this same folder. Both build it from the Personal special
            // folder and LRPara.SITEID, so a change to one must be matched in the other.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\LR_Data\{0}", LRPara.SITEID);
            FileStream stream = null;
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Deleting first matters because File.OpenWrite does not truncate. Writing a
                // shorter report over an older, longer file would otherwise leave the old tail at
                // the end.
                if (System.IO.File.Exists(path + @"\Report.txt"))
                {
                    System.IO.File.Delete(path + @"\Report.txt");
                }
                // File.Create returns an open FileStream. Closing it at once releases the handle
                // so that OpenWrite below can open the file again.
                System.IO.File.Create(path + @"\Report.txt").Close();
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(args[1]);
                stream = System.IO.File.OpenWrite(path + @"\Report.txt");
                stream.Position = 0L;
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception exception)
            {
                MyDebug.debug("FrmJSAPI_Info_SetReportList" + exception.ToString());
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Returns Report.txt's contents as data in a GetReportListCallBack reply. A missing file
        /// or a read error yields an empty data string, and success is always true because flag is
        /// never changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReportList(List<string> args)
        {
            StreamReader reader = null;
            JObject obj3 = new JObject();
            JObject obj4 = new JObject();
            bool flag = true;
            string str = string.Empty;
            string path = "";
            try
            {
                string str3 = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\LR_Data\{0}", LRPara.SITEID) + @"\Report.txt";
                if (System.IO.File.Exists(str3))
                {
                    reader = new StreamReader(str3, System.Text.Encoding.UTF8);
                    string line;
                    // Lines are joined with no separator, so stored line breaks are dropped: two
                    // lines "a" and "b" come back as "ab".
                    while ((line = reader.ReadLine()) != null)
                    {
                        path = path + line.ToString();
                    }
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug("FrmJSAPI_Info_GetReportList" + exception.ToString());
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            obj4.Add("data", path);
            obj4.Add("success", flag);
            obj3.Add("action", "GetReportListCallBack");
            obj3.Add("text", obj4.ToString(Formatting.None, new JsonConverter[0]));
            return obj3.ToString(Formatting.None, new JsonConverter[0]);
        }

        /// <summary>
        /// Searches chat sessions using filters from args[1] in three phases. The first reads
        /// tb_clients from tb_clients.config to apply the client filters and gather huifangcount
        /// values. The second queries tb_chat joined with tb_msg in baiduapp.config for one page
        /// and a total count. The third reloads the messages of that page's sessions for export.
        /// Only the first two phases decide success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChatWithPagingSyn(List<string> args)
        {
            JObject obj = new JObject();
            JObject obj3 = new JObject();
            JObject obj4 = new JObject();
            string str2 = string.Empty;
            bool flag2 = false;
            string str3 = "";
            string str4 = "";
            JArray array = new JArray();
            JArray array2 = new JArray();
            JArray array3 = new JArray();
            try
            {
                // Every key read here must be present. A missing key yields null and throws; the
                // outer catch logs it, and the reply goes out with success false and empty lists.
                // Empty strings mean no filter. pagesize and pageindex must be integer text, or
                // int.Parse throws.
                JObject obj5 = JObject.Parse(args[1]);
                string str5 = obj5["starttime"].ToString();
                string str6 = obj5["endtime"].ToString();
                string str7 = obj5["receptioncus"].ToString();
                string str8 = obj5["talktype"].ToString();
                string str9 = obj5["talksource"].ToString();
                string str10 = obj5["mobile"].ToString();
                string str11 = obj5["cid"].ToString();
                string str12 = obj5["talkevaluate"].ToString();
                string str13 = obj5["wechat"].ToString();
                string str14 = obj5["qrcode"].ToString();
                string str15 = obj5["remark"].ToString();
                string str16 = obj5["historymsg"].ToString();
                int num = int.Parse(obj5["pagesize"].ToString());
                int num2 = int.Parse(obj5["pageindex"].ToString());
                try
                {
                    string path = "";
                    string str18 = "";
                    string dataPath = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "tb_clients.config");
                    SQLiteConnection connection = new SQLiteConnection("data source=" + dataPath);
                    connection.Open();
                    SQLiteCommand command = new SQLiteCommand(connection);
                    string str20 = "";
                    // Each client filter that is supplied appends a LIKE condition ending in "
                    // and", plus a bound parameter wrapped in % for substring matching. Cutting
                    // three characters below removes the last "and" and leaves a harmless trailing
                    // space.
                    if (str10.Length > 0)
                    {
                        str20 = str20 + " mobile like @mobile and";
                        SQLiteParameter parameter = new SQLiteParameter("@mobile", "%" + str10 + "%");
                        command.Parameters.Add(parameter);
                    }
                    if (str13.Length > 0)
                    {
                        str20 = str20 + " wechatcode like @wechatcode and";
                        SQLiteParameter parameter2 = new SQLiteParameter("@wechatcode", "%" + str13 + "%");
                        command.Parameters.Add(parameter2);
                    }
                    if (str15.Length > 0)
                    {
                        str20 = str20 + " remark like @remark and";
                        SQLiteParameter parameter3 = new SQLiteParameter("@remark", "%" + str15 + "%");
                        command.Parameters.Add(parameter3);
                    }
                    if (str20.Length > 0)
                    {
                        str20 = " where " + str20.Substring(0, str20.Length - 3);
                    }
                    // Grouping by cid gives one row per client, carrying its huifangcount.
                    command.CommandText = string.Format("select cid,huifangcount from tb_clients {0} GROUP BY cid", str20);
                    SQLiteDataReader reader = command.ExecuteReader();
                    // flag3 records whether any client filter was given. Only then do the found
                    // cids restrict the chat query.
                    bool flag3 = false;
                    if ((((str10.Length > 0) || (str13.Length > 0)) || (str15.Length > 0)))
                    {
                        flag3 = true;
                    }
                    while (reader.Read())
                    {
                        if (flag3)
                        {
                            // Each cid is quoted with its single quotes doubled, building a
                            // literal list such as 'a','b' for an IN clause. str18 gathers
                            // comma-separated cid|huifangcount pairs for the per-row lookup.
                            path = path + "'" + reader["cid"]?.ToString().Replace("'", "''") + "',";
                        }
                        str18 = str18 + reader["cid"]?.ToString() + "|" + reader["huifangcount"]?.ToString() + ",";
                    }
                    connection.Close();
                    // Both lists drop their trailing comma here.
                    if (str18.Length > 0)
                    {
                        if (flag3)
                        {
                            path = path.Substring(0, path.Length - 1);
                        }
                        str18 = str18.Substring(0, str18.Length - 1);
                    }
                    else
                    {
                        flag2 = true;
                        str4 = "0";
                    }
                    string str22 = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "baiduapp.config");
                    SQLiteConnection connection2 = new SQLiteConnection("data source=" + str22);
                    connection2.Open();
                    SQLiteCommand command2 = new SQLiteCommand(connection2);
                    string str23 = "";
                    // starttime is padded to 00:00:00 and endtime to 23:59:59, so a plain date
                    // selects whole days. The comparisons are strict, so a session created exactly
                    // at 00:00:00 on the start day is left out.
                    if (str5.Length > 0)
                    {
                        str23 = str23 + " datetime(a.createtime)>@createtime and";
                        SQLiteParameter parameter4 = new SQLiteParameter("@createtime", str5 + " 00:00:00");
                        command2.Parameters.Add(parameter4);
                    }
                    if (str6.Length > 0)
                    {
                        str23 = str23 + " datetime(a.endtime)<@endtime and";
                        SQLiteParameter parameter5 = new SQLiteParameter("@endtime", str6 + " 23:59:59");
                        command2.Parameters.Add(parameter5);
                    }
                    if (str7.Length > 0)
                    {
                        str23 = str23 + " a.nowcusname=@nowcusname and";
                        SQLiteParameter parameter6 = new SQLiteParameter("@nowcusname", str7);
                        command2.Parameters.Add(parameter6);
                    }
                    // talktype picks a band of vismsgcount, and each band also requires
                    // cusmsgcount above 0: "1" means 10 or more, "2" means 5 to 9, and "3" means 2
                    // to 4. Any other non-empty value adds no condition.
                    if (str8.Length > 0)
                    {
                        if (str8.Equals("1"))
                        {
                            str23 = str23 + " cast(a.vismsgcount as int) >= 10 and cast(a.cusmsgcount as int) > 0 and";
                        }
                        else if (str8.Equals("2"))
                        {
                            str23 = str23 + " cast(a.vismsgcount as int) >= 5 and cast(a.vismsgcount as int) < 10 and cast(a.cusmsgcount as int) > 0 and";
                        }
                        else if (str8.Equals("3"))
                        {
                            str23 = str23 + " cast(a.vismsgcount as int) >= 2 and cast(a.vismsgcount as int)< 5 and cast(a.cusmsgcount as int) > 0 and";
                        }
                    }
                    if (str11.Length > 0)
                    {
                        str23 = str23 + " a.cid like @cid and";
                        SQLiteParameter parameter7 = new SQLiteParameter("@cid", "%" + str11 + "%");
                        command2.Parameters.Add(parameter7);
                    }
                    // Added only when a client filter was given and the client query produced
                    // cids.
                    if (path.Length > 0)
                    {
                        str23 = str23 + " a.cid in(" + path + ") and";
                    }
                    if (str14.Length > 0)
                    {
                        str23 = str23 + " a.source=@source and";
                        SQLiteParameter parameter8 = new SQLiteParameter("@source", str14);
                        command2.Parameters.Add(parameter8);
                    }
                    if (str16.Length > 0)
                    {
                        str23 = str23 + " b.content like @historymsg and";
                        SQLiteParameter parameter9 = new SQLiteParameter("@historymsg", "%" + str16 + "%");
                        command2.Parameters.Add(parameter9);
                    }
                    if (str23.Length > 0)
                    {
                        // str23 begins with a space, so prefixing "where" gives a valid clause,
                        // and trimming three characters drops the final "and".
                        str23 = "where" + str23.Substring(0, str23.Length - 3);
                    }
                    // pageindex is 1-based: pagesize 20 with pageindex 3 gives OFFSET 40, which
                    // returns rows 41 to 60. Grouping by b.sid keeps one row per session even
                    // though the join repeats the chat row for each message.
                    string str24 = " GROUP BY b.sid ORDER BY a.createtime desc limit @pagesize OFFSET @pageindex";
                    SQLiteParameter parameter10 = new SQLiteParameter("@pagesize", num);
                    SQLiteParameter parameter11 = new SQLiteParameter("@pageindex", (num2 - 1) * num);
                    command2.Parameters.Add(parameter10);
                    command2.Parameters.Add(parameter11);
                    command2.CommandText = "select * from tb_chat a left join tb_msg b on a.sid = b.sid " + str23 + str24;
                    using (SQLiteDataReader reader2 = command2.ExecuteReader())
                    {
                        // The cid|huifangcount pairs are split once per call. Each row then scans
                        // them in order and takes the first cid match, using "0" when nothing
                        // matches or no client rows were found.
                        string[] strArray = null;
                        if (str18.Length > 0)
                        {
                            strArray = str18.Split(new char[] { ',' });
                        }
                        while (reader2.Read())
                        {
                            JObject obj6 = new JObject();
                            obj6.Add("cid", reader2["cid"].ToString());
                            obj6.Add("sid", reader2["sid"].ToString());
                            // The page's sids are kept for the export query below.
                            array2.Add(reader2["sid"].ToString());
                            obj6.Add("createtime", reader2["createtime"].ToString());
                            obj6.Add("endtime", reader2["endtime"].ToString());
                            obj6.Add("cusmsgcount", reader2["cusmsgcount"].ToString());
                            obj6.Add("vismsgcount", reader2["vismsgcount"].ToString());
                            if (strArray == null || strArray.Length == 0)
                            {
                                obj6.Add("huifangcount", "0");
                            }
                            else
                            {
                                string str25 = "0";
                                foreach (string str26 in strArray)
                                {
                                    string[] strArray2 = str26.Split(new char[] { '|' });
                                    if (reader2["cid"].ToString().Equals(strArray2[0]))
                                    {
                                        str25 = strArray2[1];
                                        break;
                                    }
                                }
                                obj6.Add("huifangcount", str25);
                            }
                            obj6.Add("ip", reader2["ip"].ToString());
                            obj6.Add("ipmark", reader2["ipmark"].ToString());
                            obj6.Add("trails", reader2["trails"].ToString());
                            obj6.Add("lastcusname", reader2["lastcusname"].ToString());
                            obj6.Add("nowcusname", reader2["nowcusname"].ToString());
                            obj6.Add("scene", reader2["scene"].ToString());
                            array.Add(obj6);
                        }
                    }
                    // Counts the same filtered, grouped set without LIMIT and OFFSET, reusing
                    // command2 and its bound parameters. The result is the total across all pages,
                    // for example 45 when the page size is 20 and there are three pages.
                    command2.CommandText = "select count(*) as count from (select * from tb_chat a left join tb_msg b on a.sid = b.sid  " + str23 + " group by b.sid )";
                    string str27 = "";
                    using (SQLiteDataReader reader3 = command2.ExecuteReader())
                    {
                        while (reader3.Read())
                        {
                            str27 = reader3["count"].ToString();
                        }
                    }
                    connection2.Close();
                    // success and totalcount are set only after both queries finish. Any exception
                    // in this phase sets success to false and puts the message into error.
                    flag2 = true;
                    str4 = str27;
                }
                catch (Exception exception)
                {
                    flag2 = false;
                    str3 = "获取数据失败：" + exception.Message;
                    MyDebug.debug("FrmJSAPI_Info_GetChatWithPagingSyn 获取数据失败：" + exception.ToString());
                }
                // The export phase runs whether or not the page query succeeded. Its own failures
                // are only logged and never change success.
                try
                {
                    string str28 = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "baiduapp.config");
                    SQLiteConnection connection3 = new SQLiteConnection("data source=" + str28);
                    connection3.Open();
                    SQLiteCommand command3 = new SQLiteCommand(connection3);
                    string str29 = "";
                    if (str5.Length > 0)
                    {
                        str29 = str29 + " datetime(a.createtime)>@createtime and";
                        SQLiteParameter parameter12 = new SQLiteParameter("@createtime", str5 + " 00:00:00");
                        command3.Parameters.Add(parameter12);
                    }
                    if (str6.Length > 0)
                    {
                        str29 = str29 + " datetime(a.endtime)<@endtime and";
                        SQLiteParameter parameter13 = new SQLiteParameter("@endtime", str6 + " 23:59:59");
                        command3.Parameters.Add(parameter13);
                    }
                    // Limits export rows to the sessions on the current page. When the page is
                    // empty, no sid condition is added, so the export holds every message that
                    // passes the date filters alone.
                    if (array2.Count > 0)
                    {
                        string str30 = "";
                        for (int i = 0; i < array2.Count; i++)
                        {
                            if (i == (array2.Count - 1))
                            {
                                str30 = str30 + "'" + array2[i]?.ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                str30 = str30 + "'" + array2[i]?.ToString().Replace("'", "''") + "',";
                            }
                        }
                        str29 = str29 + " a.sid in(" + str30 + ") and";
                    }
                    if (str29.Length > 0)
                    {
                        str29 = "where" + str29.Substring(0, str29.Length - 3);
                    }
                    string str32 = " ORDER BY a.createtime desc";
                    // Starting from tb_msg gives one export row per message, newest session first.
                    // Each row carries its content and source alongside the session fields.
                    command3.CommandText = "select * from tb_msg b left join tb_chat a on a.sid = b.sid " + str29 + str32;
                    using (SQLiteDataReader reader4 = command3.ExecuteReader())
                    {
                        while (reader4.Read())
                        {
                            JObject obj7 = new JObject();
                            obj7.Add("cid", reader4["cid"].ToString());
                            obj7.Add("sid", reader4["sid"].ToString());
                            obj7.Add("createtime", reader4["createtime"].ToString());
                            obj7.Add("endtime", reader4["endtime"].ToString());
                            obj7.Add("cusmsgcount", reader4["cusmsgcount"].ToString());
                            obj7.Add("vismsgcount", reader4["vismsgcount"].ToString());
                            obj7.Add("ip", reader4["ip"].ToString());
                            obj7.Add("ipmark", reader4["ipmark"].ToString());
                            obj7.Add("trails", reader4["trails"].ToString());
                            obj7.Add("lastcusname", reader4["lastcusname"].ToString());
                            obj7.Add("nowcusname", reader4["nowcusname"].ToString());
                            obj7.Add("scene", reader4["scene"].ToString());
                            obj7.Add("content", reader4["content"].ToString());
                            obj7.Add("source", reader4["source"].ToString());
                            array3.Add(obj7);
                        }
                    }
                }
                catch (Exception exception2)
                {
                    MyDebug.debug("FrmJSAPI_Info_GetChatWithPagingSyn 获取导出数据失败：" + exception2.ToString());
                }
            }
            catch (Exception exception3)
            {
                MyDebug.debug("FrmJSAPI_Info_GetChatWithPagingSyn 555：" + exception3.ToString());
            }
            // All five fields are written even after an outer failure, in which case list and
            // listexport are empty arrays.
            obj3.Add("list", array);
            obj3.Add("listexport", array3);
            obj3.Add("totalcount", str4);
            obj3.Add("error", str3);
            obj3.Add("success", flag2);
            // data is included only on success. success is read back from obj3 as the string True
            // or False and converted, which gives the same value as flag2.
            if (Convert.ToBoolean(obj3["success"].ToString()))
            {
                obj4.Add("data", obj3);
            }
            obj4.Add("success", Convert.ToBoolean(obj3["success"].ToString()));
            obj.Add("action", "GetChatWithPagingSynCallBack");
            // As in the other methods, text is a serialized JSON string nested in the envelope.
            obj.Add("text", obj4.ToString(Formatting.None, new JsonConverter[0]));
            return obj.ToString(Formatting.None, new JsonConverter[0]);
        }
    }
}
