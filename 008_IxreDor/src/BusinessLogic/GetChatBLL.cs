/*
 * Exposes a set of named JavaScript functions to an embedded Chromium page and answers them by
 * running work and calling back into the page's "mainframe" frame. Statistics requests are checked
 * against the site-expiry and admin flags, then queued as named tasks on a shared background
 * thread so the handler returns at once. The static methods build the result: per-day counts come
 * from two local SQLite databases, are joined by date in MergeDataTable, and are then combined
 * with optional history rows into a JSON string whose "data" array holds one object per day.
 * Exceptions in these paths are caught and logged, and the method returns an empty or partial
 * result instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreDor.Common;
using System.IO.Compression;
using NPOI.HSSF.Util;
using System.Web;
using System.Data;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        /// <summary>
        /// The form whose Chromium browser receives the page callbacks; it is set once in the
        /// constructor and used by every handler that answers the page.
        /// </summary>
        frmMain pForm;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal GetChatBLL(frmMain parentForm)
        {
            pForm = parentForm;
            // Each string is the function name page script calls, and the attached handler runs
            // when it is invoked; renaming a string breaks the page's calls with no compile error.
            AddFunction("getChatOpt").Execute += new CfrV8HandlerExecuteEventHandler(GetChatWithPaging);
            AddFunction("sendMsgGao").Execute += new CfrV8HandlerExecuteEventHandler(GetChatWithPagingGao);
            AddFunction("getTypePhone").Execute += new CfrV8HandlerExecuteEventHandler(getTypePhone);
            AddFunction("getRightDetailInfo").Execute += new CfrV8HandlerExecuteEventHandler(GetRightDetailInfo);
            AddFunction("updateNotInformationOpt").Execute += new CfrV8HandlerExecuteEventHandler(UpdateCustomerArchive);
            AddFunction("playAudioOpt").Execute += new CfrV8HandlerExecuteEventHandler(PlayAudio);
            AddFunction("returnVisitOpt").Execute += new CfrV8HandlerExecuteEventHandler(ReturnVisit);
            AddFunction("getStatisticData").Execute += new CfrV8HandlerExecuteEventHandler(GetStatisticData);
            AddFunction("getPhoneStatisticData").Execute += new CfrV8HandlerExecuteEventHandler(GetPhoneStatisticData);
            AddFunction("GetPhoneWakeStatisticData").Execute += new CfrV8HandlerExecuteEventHandler(GetPhoneWakeStatisticData);
            AddFunction("talkexcelall").Execute += new CfrV8HandlerExecuteEventHandler(talkexcelall);
            AddFunction("talkexcelallGao").Execute += new CfrV8HandlerExecuteEventHandler(talkexcelallGao);
            AddFunction("getReturnVisitMessage").Execute += new CfrV8HandlerExecuteEventHandler(GetReturnVisitMessage);
            AddFunction("copyTextToClipboard").Execute += new CfrV8HandlerExecuteEventHandler(CopyTextToClipboard);
        }
        #region 复制文本文件
        /// <summary>
        /// 复制文本文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyTextToClipboard(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The page sends the text URL-encoded, so it is decoded before it is placed on the
                // clipboard; Clipboard.SetText throws on null or empty text, and that path ends in
                // the failure notice below.
                string param = e.Arguments[0].StringValue;
                Clipboard.SetText(HttpUtility.UrlDecode(param));
                // The message goes through JsonConvert so it becomes a quoted JavaScript string
                // literal with its quotes escaped, which keeps the injected script well formed.
                pForm.Chromium.Browser.GetFrame("mainframe").ExecuteJavaScript("OpenNotifyMessage(" + JsonConvert.SerializeObject("已复制成功！") + ");");
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("复制文本文件失败～" + ex.ToString());
                pForm.Chromium.Browser.GetFrame("mainframe").ExecuteJavaScript("OpenNotifyMessage(" + JsonConvert.SerializeObject("复制文本文件失败，请手动复制！") + ");");
            }
        }
        #endregion
        #region 返回给定类目到详情及的审查信息
        /// <summary>
        /// 返回给定类目到详情及的审查信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetReturnVisitMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string visitID = string.Empty;
            // With no argument, or an empty one, visitID stays empty and is still passed to
            // SearchCustomsMassDetail.
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                visitID = e.Arguments[0].ToString().Trim();
            }
            try
            {
                List<Model.Jsons.CustomsMass.CustomsDetailMassModel> reData = SearchCustomsMassDetail(visitID);
                // The list is serialized as a JSON array straight into the callback call; if
                // anything throws, the catch only logs and the callback is never invoked.
                pForm.Chromium.Browser.GetFrame("mainframe").ExecuteJavaScript("getReturnVisitMessageCallback(" + JsonConvert.SerializeObject(reData) + ");");
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("GetRightDetailInfo", ex);
            }
        }
        #endregion
        #region 获取统计信息
        /// <summary>
        /// 获取统计信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetStatisticData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // An expired site or an admin flag of "0" stops the request before any task is queued;
            // the injected script hides several page panels and shows the error object.
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "0")
            {
                pForm.Chromium.ExecuteJavascript("var jsErrorMessage={tipscode:0,message:'此站点已到期或管理员权限过期，请联系管理员续费！'}; $('.GetHistoryTalkState').hide();$('#HistoryAttr').hide();$('#BlockList').hide();$('#TemplateManage').hide();$('#Setting').hide();ShowErrorMessage(jsErrorMessage);");
                return;
            }
            // The raw first argument is kept as text and becomes the task's Para; nothing is
            // parsed or checked here.
            string para = ((object)e.Arguments[0]).ToString();
            //开始获取数据
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "LoadStatisticData";
            back.Para = para;
            // AddTask only hands the work to the background thread, so results reach the page
            // later through whatever handles the "LoadStatisticData" task name.
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        // The phone and wake statistics: their handlers were missing, their work stands in the dispatcher's
        // cases LoadPagePhoneStatistic and LoadPageWakeUpStatistic, which read the days from the server.
        private void GetPhoneStatisticData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike GetStatisticData, a blocked request returns silently here and the page gets
            // no message.
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "0")
            {
                return;
            }
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "LoadPagePhoneStatistic";
            // The page argument is passed through unchanged as the task parameter.
            back.Para = ((object)e.Arguments[0]).ToString();
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        private void GetPhoneWakeStatisticData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "0")
            {
                return;
            }
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "LoadPageWakeUpStatistic";
            // Same pattern as the phone statistics handler, queued under a different task name.
            back.Para = ((object)e.Arguments[0]).ToString();
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>The days of phone-push statistics from startdate to enddate, as the server answers them; null when it cannot be read.</summary>
        public static JArray GetPhoneStatisticDataServer(string para) => GetStatisticDays("Interface/GetPhoneStatisticData", para);

        /// <summary>The days of wake statistics from startdate to enddate; an empty list when the server cannot be read.</summary>
        public static JArray GetPhoneWakeStatisticDataServer(string para) => GetStatisticDays("Interface/GetPhoneWakeStatisticData", para) ?? new JArray();

        /// <summary>
        /// Parses para as a JSON object, sets "siteid" (overwriting any value the caller sent),
        /// posts it compactly to the server base URL plus path, and returns the "data" array only
        /// when "result" reads true; a parse error, a failed post, a false result or a non-array
        /// "data" all end in null, with exceptions logged under the path.
        /// </summary>
        static JArray GetStatisticDays(string path, string para)
        {
            try
            {
                JObject paraObj = JObject.Parse(para);
                paraObj["siteid"] = PublicData.Instance.InitData.WebSiteID;
                JObject result = JObject.Parse(HttpUtil.SendHttpPostNew(PublicData.Instance.InitData.QuickApp_Server_URL + path, paraObj.ToString(Newtonsoft.Json.Formatting.None)));
                // A missing "result" key gives a null token, which Convert.ToBoolean turns into
                // false, so the method falls through to null.
                if (Convert.ToBoolean(result["result"]))
                {
                    // The cast throws when "data" is not an array; the catch then logs and null is
                    // returned.
                    return (JArray)result["data"];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(path, ex);
            }
            return null;
        }
        #endregion
        #region 获取统计数据
        /// <summary>
        /// 获取统计数据
        /// </summary>
        /// <param name="para">参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStatisticDataServer(string para)
        {
            try
            {
                // para must be a JSON object; a missing "btime" or "etime" key becomes an empty
                // string through Convert.ToString, which the SQL then compares as an empty date.
                JObject paraObj = JObject.Parse(para);
                string sid = PublicData.Instance.InitData.WebSiteID;
                string btime = Convert.ToString(paraObj["btime"]);
                string etime = Convert.ToString(paraObj["etime"]);
                // Both tables start empty and stay that way when the track file exists or the
                // column check fails; MergeStatisticDataWf then writes zero for all four swt
                // fields.
                DataTable aiTable = new DataTable();
                DataTable newTable = new DataTable();
                // History rows are read only when no file exists at isReadSwtTrackPath.
                if (!File.Exists(PublicClass.isReadSwtTrackPath))
                {
                    #region 获取历史数据
                    // Rows are copied below through row.ItemArray, which is positional, so these
                    // six columns must stay in the same order as the columns of the table
                    // GetSwtHistoryData returns.
                    newTable.Columns.Add("swtTime", typeof(string));
                    newTable.Columns.Add("swtAccount", typeof(string));
                    newTable.Columns.Add("swtData", typeof(string));
                    newTable.Columns.Add("swtResult", typeof(string));
                    newTable.Columns.Add("swtAppName", typeof(string));
                    newTable.Columns.Add("swtAppVersion", typeof(string));
                    // History is read only when this column check passes; otherwise both history
                    // tables remain empty.
                    if (UpdateLocalTempDBStructure.GetSwtDataColumn(new string[] { "swtAppName" }, new string[] { "swtTime", "swtAccount", "swtData", "swtResult", "swtTime", "swtAppName", "swtAppVersion" }))
                    {
                        // aiTable may come back null here; the guard below and the null check in
                        // MergeStatisticDataWf both cover that case.
                        aiTable = GetSwtHistoryData(btime, etime);
                        if (aiTable != null && aiTable.Rows.Count > 0)
                        {
                            // newTable holds the same rows as aiTable minus those from "TordeLio2".
                            // aiTable itself stays unfiltered and feeds swtqc and swtss.
                            DataRow[] rows = aiTable.Select("swtAppName<>'TordeLio2'");
                            foreach (DataRow row in rows)
                            {
                                newTable.Rows.Add(row.ItemArray);
                            }
                        }
                    }
                    #endregion
                }
                // If either statistics query returns null, MergeDataTable throws on it and the
                // outer catch turns the whole call into an empty string.
                DataTable StatisticTable = GetStatisticTable(btime, etime);
                //获取智能提醒等统计数据
                DataTable awakedTable = GetStatisticTableawakedCount(btime, etime);
                // The join keeps StatisticTable's rows and order; a day with no matching awakened
                // row gets "0" in the awakened columns.
                awakedTable = MergeDataTable(StatisticTable, awakedTable, "mydate");
                //合并历史数据和本地数据
                string data = MergeStatisticDataWf(awakedTable, aiTable, newTable);
                return data;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("GetStatisticDataServer", ex);
            }
            // An exception gives an empty string, while a query that simply finds no days gives
            // "{}" from MergeStatisticDataWf, so callers can see two different empty shapes.
            return "";
        }
        #endregion
        #region 获取统计日志列表数据
        /// <summary>
        /// 获取统计数据
        /// </summary>
        /// <param name="btime">开始时间</param>
        /// <param name="etime">结束时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetStatisticTable(string btime, string etime)
        {
            // Points at this site's chat-and-message database file under the data folder.
            string localDBpath = @"URI=file:" + PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "\\", PublicClass.chatAndMsgDbFileName);
            try
            {
                // One row per calendar day of createtime in the inclusive btime–etime range;
                // visitorcount is a count of the whole recent-chat table, so every day repeats the
                // same number, and talklength adds visitor msg_voice_length to service or robot
                // ane_mes_voice_start. Both dates pass through SqlText before they are placed
                // inside the quotes.
                string sql = string.Format(@"
                                select date(createtime) as mydate,
                                count(case when SendType='visitor' and MsgType<>'txt' then 1 else null end) as visitorblockcount,
                                (select count(*) from " + PublicClass.recentChatDbTableName + @") as visitorcount,
                                    count(case when IsInvalidSession=0 and ane_mes_voice_start='0' then 1 else null end) as onlinecount,
                                    count(case when IsInvalidSession=0 and ane_mes_voice_start<>'0' then 1 else null end) as outletcount,
                                    count(case when (SendType='visitor' or SendType='robot')   then 1 else null end) as receivecount,
                                    (ifnull(sum(case when SendType='visitor' then msg_voice_length else 0 end),0)+ifnull(sum(case when (SendType='service' or SendType='robot')then ane_mes_voice_start else 0 end),0)) as talklength,
                                    ifnull(sum(case when SendType='visitor' then msg_voice_length else 0 end),0) as recievetime,
                                    count(case when MsgType='voice' or MsgType='Audio'  or MsgType='audio' then 1 else null end) as voicetimes,        
                                    count(case when SendType='service' and MsgType='txt' then 1 else null end) as sendcount
                                    from " + PublicClass.allMsgDbTableName + @"  where date(createtime) between '" + SqlText(btime) + "' and '" + SqlText(etime) + @"'
                                    group by
                                    date(createtime)
                                    order by
                                    date(createtime)
                                ");
                // The rows come back already ordered by date, which fixes the row order of every
                // merged table built from them.
                DataTable dt = SQLiteDataHelper.QueryCommand(sql, localDBpath);
                return dt;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("GetChatWithPaging", ex);
                return null;
            }
        }
        /// <summary>
        /// 获取统计数据
        /// </summary>
        /// <param name="btime">开始时间</param>
        /// <param name="etime">结束时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetStatisticTableawakedCount(string btime, string etime)
        {
            // The awakened counts are read from the site's customs-mass database file rather than
            // the chat database.
            string localDBpath = @"URI=file:" + PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "\\", PublicClass.customsMassDbFileName);
            try
            {
                // The two sums are subqueries over the whole date range, not per day; for example,
                // range totals of 7 awakenings and 3 successes across three days give three rows
                // that each show 7 and 3.
                string sql = string.Format(@"
                                select 
                                (select ifnull(sum(AwakenCount),0) from " + PublicClass.customsMassDbTableName + @"  where  date(AwakenTime) between '{0}' and '{1}' ) as awakedcount, 
                                (select ifnull(sum(AwakenSuccessCount),0) from " + PublicClass.customsMassDbTableName + @"  where  date(AwakenTime) between '{2}' and '{3}') as awakedsuccesscount,date(createtime) as mydate from " + PublicClass.allMsgDbTableName + @" where date(createtime) between '{0}' and '{1}'
                                group by date(createtime) 
                                order by
                                date(createtime)",
                    SqlText(btime), SqlText(etime), SqlText(btime), SqlText(etime));
                DataTable dt = SQLiteDataHelper.QueryCommand(sql, localDBpath);
                // A null or empty result is replaced by a single zero row dated btime, so the
                // merge always finds the mydate, awakedcount and awakedsuccesscount columns; a
                // btime that Convert.ToDateTime cannot parse throws and the method returns null.
                if (dt == null)
                {
                    dt = new DataTable();
                    dt.Columns.Add("mydate", typeof(string));
                    dt.Columns.Add("awakedcount", typeof(string));
                    dt.Columns.Add("awakedsuccesscount", typeof(string));
                    var row = dt.NewRow();
                    row["mydate"] = Convert.ToDateTime(btime).ToString("yyyy-MM-dd");
                    row["awakedcount"] = "0";
                    row["awakedsuccesscount"] = "0";
                    dt.Rows.Add(row);
                }
                else if (dt.Rows.Count == 0)
                {
                    var row = dt.NewRow();
                    row["mydate"] = Convert.ToDateTime(btime).ToString("yyyy-MM-dd");
                    row["awakedcount"] = "0";
                    row["awakedsuccesscount"] = "0";
                    dt.Rows.Add(row);
                }
                return dt;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("GetChatWithPaging", ex);
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, so a'b becomes
        /// a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 把DataTable中的数据按照KeyColNmae列的值相同为原则合并，重载非Null列为Null列
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <param name="KeyColName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DataTable MergeDataTable(DataTable dt1, DataTable dt2, string KeyColName)
        {
            // The result has dt1's columns followed by dt2's non-key columns, one row per dt1 row;
            // the columns are added without a type, so they hold strings and every value is stored
            // through ToString.
            DataTable newTable = new DataTable();//目标数据表
            // Both key indexes stay 0 when no column carries KeyColName, so the first column of
            // each table is then compared instead.
            int i = 0, j = 0, k = 0, KeyColIndex = 0, NewKeyIndex = 0;
            newTable.TableName = dt1.TableName;

            for (i = 0; i < dt1.Columns.Count; i++)     //复制第1个数据表的列
            {
                if (dt1.Columns[i].ColumnName == KeyColName)
                    KeyColIndex = i;
                newTable.Columns.Add(dt1.Columns[i].ColumnName);
            }
            // A non-key dt2 column whose name already exists in dt1 makes Columns.Add throw a
            // DuplicateNameException.
            for (j = 0; j < dt2.Columns.Count; j++)     //复制第2个数据表的列（滤掉重复列）
            {
                if (dt2.Columns[j].ColumnName == KeyColName)
                    NewKeyIndex = j;
                else
                    newTable.Columns.Add(dt2.Columns[j].ColumnName);
            }

            for (i = 0; i < dt1.Rows.Count; i++)    //创建和第1个数据表相等的行数
            {
                DataRow row = newTable.NewRow();
                newTable.Rows.Add(row);
            }
            // After the copy loop, j equals dt1.Columns.Count, which is the position of the first
            // dt2 column in newTable; the branches below advance j from there.
            for (i = 0; i < dt1.Rows.Count; i++)    //循环所有数据行
            {
                int IsHave = -1;
                for (j = 0; j < dt1.Columns.Count; j++)
                {
                    newTable.Rows[i][j] = dt1.Rows[i][j].ToString();//把第1个数据表的数据全部填入指定表
                }

                //查找第2个数据表中是否有KeyColName列的值相同的行
                for (k = 0; k < dt2.Rows.Count; k++)
                {
                    // Keys are compared as strings, and when several dt2 rows share a key the last
                    // one wins.
                    if (dt1.Rows[i][KeyColIndex].ToString() == dt2.Rows[k][NewKeyIndex].ToString())
                        IsHave = k;
                }

                //有值相同的行进行合并
                if (IsHave != -1)
                {
                    // Copies the matched dt2 row's non-key values in column order into the slots
                    // after the dt1 values.
                    for (k = 0; k < dt2.Columns.Count; k++)
                    {
                        if (k == NewKeyIndex) continue;//滤掉第2个数据表的重复列
                        newTable.Rows[i][j] = dt2.Rows[IsHave][k].ToString();
                        j++;
                    }
                }
                else//没有数据表示给空值
                {
                    // An unmatched row gets "0" in every remaining column; for example, three dt1
                    // days with only one dt2 match leave the other two days with "0" awakened
                    // counts.
                    for (k = j; k < newTable.Columns.Count; k++)
                    {
                        newTable.Rows[i][j] ="0";
                        j++;
                    }
                }
            }
            // dt2 rows whose key has no dt1 row are dropped, so only dt1's dates appear in the
            // result.
            return newTable;
        }
        /// <summary>
        /// Turns the merged per-day table into JSON, adding four history counts per day taken from
        /// the unfiltered and filtered history tables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string MergeStatisticDataWf(DataTable dt, DataTable historyTable, DataTable historyTableNew)
        {
            JObject resultObj = new JObject();
            JArray resulArr = new JArray();
            try
            {
                // With no rows the method returns "{}" with no "data" key.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow myRow in dt.Rows)
                    {
                        JObject itemObj = new JObject();
                        itemObj.Add("mydate", myRow["mydate"].ToString());
                        itemObj.Add("onlinecount", myRow["onlinecount"].ToString());  //咨询人数
                        itemObj.Add("outletcount", myRow["outletcount"].ToString());  //接单客户数量
                        string visitorcountStr = myRow["visitorcount"].ToString();//会话量
                        // An empty visitorcount, such as a DBNull rendered as text, is written as
                        // "0".
                        itemObj.Add("visitorcount", visitorcountStr.Length >= 1 ? visitorcountStr : "0");
                        itemObj.Add("awakedcount", myRow["awakedcount"].ToString());
                        itemObj.Add("awakedsuccesscount", myRow["awakedsuccesscount"].ToString());
                        if (historyTable == null || historyTable.Rows.Count == 0)
                        {
                            itemObj.Add("swtqc", "0");
                            itemObj.Add("swtss", "0");
                            itemObj.Add("swtda", "0");
                            itemObj.Add("swtzy", "0");
                        }
                        else
                        {
                            // A history row belongs to a day when its swtTime text contains the
                            // mydate string, so a timestamp that begins with that date matches it;
                            // a null swtTime throws once it is counted, and the catch returns "{}"
                            // because "data" has not been added yet.
                            var rowResult = historyTable.AsEnumerable().Where(p => p.Field<string>("swtTime").Contains(myRow["mydate"].ToString()));
                            var rowResultNew = historyTableNew.AsEnumerable().Where(p => p.Field<string>("swtTime").Contains(myRow["mydate"].ToString()));
                            // Keeps filtered rows whose swtAppName equals the literal and whose
                            // swtResult, read as an integer, exceeds 5; a value containing
                            // "HighFreq" counts as 0 and drops out, while a non-numeric value
                            // throws when Count runs, because the query is evaluated lazily.
                            var rowQc = rowResultNew.Where(p => p.Field<string>("swtAppName") == "临人快" && int.Parse(((p.Field<string>("swtResult"))).Contains("HighFreq") ? "0" : p.Field<string>("swtResult")) > 5);
                            // swtqc counts every history row of the day, unfiltered by app name.
                            // swtda and swtzy use the table that excludes "TordeLio2" rows.
                            itemObj.Add("swtqc", rowResult.Count());
                            // swtss counts distinct swtTime values for the day, swtda counts
                            // distinct accounts in the filtered table, and swtzy counts distinct
                            // accounts among the qualifying rows; these four are written as JSON
                            // numbers, while the other fields are strings.
                            itemObj.Add("swtss", rowResult.GroupBy(p => p.Field<string>("swtTime")).ToList().Count());
                            itemObj.Add("swtda", rowResultNew.GroupBy(p => p.Field<string>("swtAccount")).ToList().Count());
                            itemObj.Add("swtzy", rowQc.GroupBy(p => p.Field<string>("swtAccount")).ToList().Count());
                        }
                        resulArr.Add(itemObj);
                    }
                    resultObj.Add("data", resulArr);
                }
                // Returning here and after the catch gives the same object, so a failure midway
                // returns "{}" rather than partial days.
                return resultObj.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("MergeStatisticData", ex);
            }
            return resultObj.ToString();
        }
        /// <summary>
        /// Adds swtqc, swtss and swtzy, but not swtda, to each day object of a JSON reply, matching
        /// history rows by the same substring rule on swtTime; a null historyTable throws, and the
        /// catch then returns "{}".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string MergeStatisticData(JObject jobj, DataTable historyTable)
        {
            JObject resultObj = new JObject();
            JArray resulArr = new JArray();
            try
            {
                // bool.Parse accepts "True" or "true" in any case; any other text, or a missing
                // "state", throws and the catch returns "{}".
                if (bool.Parse(jobj["state"].ToString()))
                {
                    JArray resu = JArray.Parse(jobj["data"].ToString());
                    foreach (JToken element in resu)
                    {
                        // Each element is re-parsed from its text, so the added fields go onto a
                        // fresh object and resu itself is left unchanged.
                        var itemObj = JObject.Parse(element.ToString());
                        var rowResult = historyTable.AsEnumerable().Where(p => p.Field<string>("swtTime").Contains(itemObj["mydate"].ToString()));
                        var rowQc = rowResult.Where(p => p.Field<string>("swtAppName") == "临人快" && int.Parse(((p.Field<string>("swtResult"))).Contains("HighFreq") ? "0" : p.Field<string>("swtResult")) > 5);
                        itemObj.Add("swtqc", rowResult.Count());
                        itemObj.Add("swtss", rowResult.GroupBy(p => p.Field<string>("swtTime")).ToList().Count());
                        itemObj.Add("swtzy", rowQc.GroupBy(p => p.Field<string>("swtAccount")).ToList().Count());
                        resulArr.Add(itemObj);
                    }
                    resultObj.Add("data", resulArr);
                }
                return resultObj.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("MergeStatisticData", ex);
            }
            return resultObj.ToString();
        }


        /// <summary>
        /// Returns whether ua contains the literal text; a null ua throws inside the try and yields
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CanAwake(string ua)
        {
            try
            {
                return ua.Contains("1加123");
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
