/*
 * Exposes history requests and chat deletion to a Chromium page as JavaScript functions, and
 * buffers, writes and backs up chat and message records for the current site. Page calls land in
 * V8 handlers that queue the real work on thread-pool threads; results and errors go back by
 * running JavaScript in the main window's mainFrame. A requested date range is cut into
 * month-sized chunks, and each chunk is handed to AsyncAllChatAndMsgHistory. The save helpers
 * share two lists, allChatList and allMsgList, and every change to them happens under a lock on
 * the list itself. Records are appended to a list, the day's database file is created or
 * recreated, and the list is saved; a failed save is retried once a second before the records go
 * to a text backup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace ZalneZo
{
    partial class AsycData:JSObject
    {
        /// <summary>
        /// Chats waiting to be written by SaveChatDataNew. GetChatData fills it, and todayChat and
        /// Chat drain it. It is emptied after a successful save, after each failed retry, past
        /// 10000 entries, after a backup, and whenever a database file has to be recreated.
        /// </summary>
        List<ModChat> allChatList = new List<ModChat>();
        /// <summary>
        /// Messages waiting to be written by SaveMsgData. GetMsgData fills it, and todayMsg and Msg
        /// drain it. It is emptied under the same conditions as allChatList, and a -9 recreate in
        /// any chat or message method clears both lists together.
        /// </summary>
        List<ModMsg> allMsgList = new List<ModMsg>();
        /// <summary>
        /// Main window. Its Chromium browser's mainFrame is where delete callbacks and error
        /// messages are sent as JavaScript.
        /// </summary>
        frmMain pForm;
        /// <summary>
        /// Registers three functions on this JavaScript object so page script can call them by
        /// name. Each call raises Execute, which is routed to the handler named beside it.
        /// </summary>
        public AsycData(frmMain parentForm)
        {
            this.pForm = parentForm;
            // save_history_data is served by GetHistoryData, and the page passes a range start and
            // a range end as its first two arguments.
            this.AddFunction("save_history_data").Execute += new CfrV8HandlerExecuteEventHandler(GetHistoryData);
            this.AddFunction("delete_chat").Execute += new CfrV8HandlerExecuteEventHandler(DeleteChat);
            this.AddFunction("getcidhistorydata").Execute += new CfrV8HandlerExecuteEventHandler(GetCidHistoryData);
        }


        /// <summary>
        /// asyncGetHistoryData
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetHistoryData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Gathers the first two page arguments as strings. When the arguments are null, there
            // are none, or the first two are empty, the call returns before anything is queued.
            JArray para = new JArray();
            if (e.Arguments != null && e.Arguments.Length > 0 && string.IsNullOrEmpty(e.Arguments[0].ToString()) == false && string.IsNullOrEmpty(e.Arguments[1].ToString()) == false)
            {
                para.Add((JToken)e.Arguments[0].StringValue);
                para.Add((JToken)e.Arguments[1].StringValue);
            }
            else
            {
                // Nothing is queued and nothing is sent back to the page on this path.
                return;
            }

            // The work runs on a pool thread so the V8 handler returns at once and the page is not
            // blocked while data is fetched and saved. The worker reads "start,end" (the array's
            // JSON text, brackets and quotes, was handed on before and never parsed as a date).
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetHistoryData), string.Join(",", para));
        }


        /// <summary>
        /// Worker for a history request, expecting text shaped as start,end. A range that reaches
        /// into a later month is split into month chunks, and each chunk is passed to
        /// AsyncAllChatAndMsgHistory, oldest first. A range inside one month goes through as a
        /// single call. The method contains no await, so it runs start to finish on the pool thread
        /// that picked it up.
        /// </summary>
        async void AsyncGetHistoryData(object para)
        {
            // para is either the joined string from GetHistoryData or the empty JArray queued by
            // AsyncDeleteChat. The text of that empty JArray is [], which fails date parsing and
            // ends in the catch branch.
            string ls_para = para.ToString();

            // Records whether the input failed to parse as two dates (true) or went through the
            // month logic (false).
            bool paraIsDay = false;
            // Collects one JToken per call to AsyncAllChatAndMsgHistory, in the order the calls
            // were made.
            JArray ret = new JArray();

            try
            {
                DateTime date1 = new DateTime();
                DateTime date2 = new DateTime();
                // Split(',')[0] and [1] need at least one comma: text without one throws
                // IndexOutOfRangeException, and a half that is not a date throws FormatException.
                // Both exceptions divert to the catch branch. Parsing follows the current culture,
                // and any time of day in either half is kept.
                date1 = Convert.ToDateTime(ls_para.Split(',')[0]);
                date2 = Convert.ToDateTime(ls_para.Split(',')[1]);
                // GetMonth compares only year and month. The end is moved one day later, so a
                // range ending on a month's last day counts as reaching the next month. Example:
                // start on the 3rd and end on the 20th of one month gives 0, which takes the
                // single-call branch. An end on the 2nd of the following month gives 1, which
                // splits the range.
                if (GetMonth(date1.Date, date2.Date.AddDays(1)) >= 1)
                {
                    // Starts at the first day of the end's month and walks back one month at a
                    // time, keeping every month start not earlier than date1, so the list is
                    // newest first. Example: a start on the 1st of month M with an end in M+2
                    // gives [M+2, M+1, M]. A start on the 15th of M gives only [M+2, M+1].
                    DateTime dateDel = new DateTime(date2.Year, date2.Month, 1);
                    List<DateTime> dateList = new List<DateTime>();
                    while (dateDel >= date1)
                    {
                        dateList.Add(dateDel);
                        dateDel = dateDel.AddMonths(-1);
                    }
                    // If the range starts after the 1st and ends on the last day of that same
                    // month, GetMonth still returns 1. No month start lies inside the range,
                    // though, so dateList stays empty and no call is made.
                    string dateStr1 = "";
                    string dateStr2 = "";
                    //按月获取聊天数据
                    for (int i = dateList.Count - 1; i >= 0; i--)
                    {
                        // The loop walks dateList oldest first. The first chunk starts at date1
                        // itself and the last ends at date2; every other chunk runs from
                        // dateList[i] to the next newer start dateList[i-1]. Trace, start on the
                        // 15th of M and end on the 10th of M+2: the list is [M+2, M+1], so i=1
                        // gives date1 to the 1st of M+2 and i=0 gives the 1st of M+2 to date2.
                        // With a start on the 1st of M, the chunks are M to M+1, M+1 to M+2, and
                        // M+2 to date2.
                        if (i == dateList.Count - 1)
                        {
                            dateStr1 = date1.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            dateStr1 = dateList[i].ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        if (i == 0)
                        {
                            dateStr2 = date2.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            // A chunk ends at exactly the instant the next one starts, so adjacent
                            // chunks share that boundary value.
                            dateStr2 = dateList[i - 1].ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        // Each chunk goes out as one start,end string, both parts in yyyy-MM-dd
                        // HH:mm:ss form.
                        ret.Add((JToken)AsyncAllChatAndMsgHistory(dateStr1 + "," + dateStr2));
                    }
                }
                else//一个月内获取数据
                {
                    // Within one month the page's text is passed on unchanged, so its date format
                    // is whatever the page sent, not the reformatted one used for chunks.
                    ret.Add((JToken)AsyncAllChatAndMsgHistory(ls_para));
                }
                paraIsDay = false;
            }
            catch
            {
                // Any exception in the try block lands here, including parse failures and failures
                // inside AsyncAllChatAndMsgHistory during chunking. The whole input text is then
                // sent in one more call, and chunks already added to ret stay there.
                paraIsDay = true;
                ret.Add((JToken)AsyncAllChatAndMsgHistory(ls_para));
            }
        }


        /// <summary>
        /// asyncDeleteChat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteChat(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Without a usable first argument, para stays empty and the worker is still queued. An
            // empty string is neither all nor a parsable date, so the page is told the deletion
            // failed.
            string para = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && string.IsNullOrEmpty(e.Arguments[0].ToString()) == false)
            {
                para = e.Arguments[0].StringValue.ToString();
            }

            // The handler returns at once; the outcome reaches the page later through
            // delete_chat_callback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteChat), para);
        }

        /// <summary>
        /// Deletes this site's chat data either entirely or by a date, tells the page the outcome,
        /// and then queues a history refresh. The database path carries only the site id and a
        /// dash, unlike the per-day paths built by the save methods.
        /// </summary>
        void AsyncDeleteChat(object para)
        {
            JArray ret = new JArray();
            // Stays false unless BalChatMsg.DeleteAll returns true; any exception leaves it false.
            bool deleted = false;
            string date = para.ToString();
            try
            {
                try
                {
                    string _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-", ".DB");
                    // all is matched exactly and case-sensitively, and passes null as the date to
                    // DeleteAll.
                    if (date == "all")
                    {
                        deleted = BalChatMsg.DeleteAll(_ChatAndMsgFilePath, null);
                    }
                    else
                    {
                        // Any other text must parse with Convert.ToDateTime under the current
                        // culture. A failure throws and goes to the catch below.
                        DateTime deleteDate = Convert.ToDateTime(date);
                        deleted = BalChatMsg.DeleteAll(_ChatAndMsgFilePath, deleteDate);
                    }
                }
                catch (Exception e)
                {
                    // The error is logged, and the page shows a message asking the user to delete
                    // the data by hand. The message is JSON-serialized, so its double quotes
                    // arrive inside the single-quoted JavaScript literal.
                    MyDebug.debug(e);
                    this.pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript
                        (string.Concat("layer_msg('", JsonConvert.SerializeObject("数据删除出现异常，请手动删除"), "');"));
                }
            }
            finally
            {
                // Runs in the finally block, so the page gets its callback even when the catch
                // block itself throws. SerializeObject turns the flag into true or false inside
                // single quotes, so the page receives the string 'true' or 'false' rather than a
                // boolean.
                this.pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript
                    (string.Concat("delete_chat_callback('", JsonConvert.SerializeObject(deleted), "');"));
            }

            // ret is still an empty JArray here. Its text [] is not a date, so AsyncGetHistoryData
            // takes its fallback branch and passes [] on to AsyncAllChatAndMsgHistory as a whole.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetHistoryData), ret);
        }

        #region 获取、保存仿佛数据+异步

        /// <summary>
        /// 保存聊天数据
        /// </summary>
        /// <param name="chatDataList"></param>
        async private Task<int> SaveChatData(List<ModChat> chatDataList)
        {
            // Hands the list to BalChatMsg.InsertChat without a file path and returns its count.
            // GettodayChatData treats a count above zero as success.
            int succeed = 0;

            succeed = await BalChatMsg.InsertChat(chatDataList);

            return succeed;
        }

        /// <summary>
        /// 保存聊天数据
        /// </summary>
        /// <param name="chatDataList"></param>
        async private Task<int> SaveChatDataNew(List<ModChat> chatDataList)
        {
            // Copies each chat into a DataTable whose column names match the @-parameters of the
            // REPLACE statement below, then writes the table in one transaction. It returns the
            // result of SqliteHelper.RunInTransaction, which callers treat as success when above
            // zero.
            int succeed = 0;
            DataTable dtNew = new DataTable();
            // BeginLoadData suspends notifications, index upkeep and constraint checks until
            // EndLoadData, which speeds up adding many rows.
            dtNew.BeginLoadData();

            // Every column is a string except chatdate, which holds a DateTime. The chat's time is
            // stored as text in time and as its date part in chatdate.
            dtNew.Columns.Add("___id", Type.GetType("System.String")); dtNew.Columns.Add("cid", Type.GetType("System.String"));
            dtNew.Columns.Add("uname", Type.GetType("System.String"));
            dtNew.Columns.Add("time", Type.GetType("System.String")); dtNew.Columns.Add("ctext", Type.GetType("System.String"));
            dtNew.Columns.Add("kfid", Type.GetType("System.String")); dtNew.Columns.Add("kfname", Type.GetType("System.String"));
            dtNew.Columns.Add("groupid", Type.GetType("System.String"));
            dtNew.Columns.Add("ukey", Type.GetType("System.String")); dtNew.Columns.Add("source", Type.GetType("System.String"));
            dtNew.Columns.Add("localname", Type.GetType("System.String")); dtNew.Columns.Add("localid", Type.GetType("System.String"));
            dtNew.Columns.Add("city", Type.GetType("System.String"));
            dtNew.Columns.Add("theme", Type.GetType("System.String")); dtNew.Columns.Add("htmltext", Type.GetType("System.String"));
            dtNew.Columns.Add("kfinfo", Type.GetType("System.String"));
            dtNew.Columns.Add("content", Type.GetType("System.String")); dtNew.Columns.Add("msgtype", Type.GetType("System.String"));
            dtNew.Columns.Add("chatdate", Type.GetType("System.DateTime"));

            for (int i = 0; i < chatDataList.Count; i++)
            {
                DataRow dr = dtNew.NewRow();
                // The row key is built from the chat's Id, its Cid and the current site id. It is
                // the value REPLACE uses to find a stored copy of the same chat.
                dr["___id"] = chatDataList[i].Id + chatDataList[i].Cid + PublicClass.currentSiteId;
                dr["cid"] = chatDataList[i].Cid;
                // LogChatUser() is called separately for uname, kfid and groupid, so it runs three
                // times per row.
                dr["uname"] = chatDataList[i].LogChatUser().uname;
                dr["time"] = chatDataList[i].time;
                dr["ctext"] = chatDataList[i].ctext;
                dr["kfid"] = chatDataList[i].LogChatUser().id;
                dr["kfname"] = chatDataList[i].kfname;
                dr["groupid"] = chatDataList[i].LogChatUser().groupid;
                dr["ukey"] = chatDataList[i].ukey;
                dr["source"] = chatDataList[i].source;
                dr["localname"] = chatDataList[i].localname;
                dr["localid"] = chatDataList[i].localid;
                dr["city"] = chatDataList[i].city;
                dr["theme"] = chatDataList[i].theme;
                dr["htmltext"] = chatDataList[i].htmltext;
                dr["kfinfo"] = chatDataList[i].kfinfo;
                dr["content"] = chatDataList[i].content;
                dr["msgtype"] = chatDataList[i].msgtype;
                // Only the day is kept here; the time part is midnight.
                dr["chatdate"] = chatDataList[i].time.Date;
                dtNew.Rows.Add(dr);
            }
            dtNew.EndLoadData();

            string _ChatAndMsgFilePath = "";
            // The target file is chosen from the first chat's day only, so every row in the batch
            // goes to that day's file. An empty list leaves the path empty.
            if (chatDataList.Count > 0)
            {
                string chatdate = chatDataList[0].time.Date.ToString("yyyy-MM-dd");
                _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + chatdate, ".DB");
            }


            // RemoveDublicate is applied to the table before writing. REPLACE INTO makes SQLite
            // delete any stored row that conflicts on a unique key and then insert the new one, so
            // saving the same chat again overwrites it instead of failing.
            succeed = await SqliteHelper.RunInTransaction(SqliteHelper.RemoveDublicate(dtNew), " replace into   " + ModChat.Tablename() +
                    "       (___id,cid,uname,time,ctext,kfid,kfname,groupid,ukey,source,localname,localid,city,theme,htmltext,kfinfo,content,msgtype,chatdate)" +
                    "       values(@___id,@cid,@uname,@time,@ctext,@kfid,@kfname,@groupid,@ukey,@source,@localname,@localid,@city,@theme,@htmltext,@kfinfo,@content,@msgtype,@chatdate)"
                    , _ChatAndMsgFilePath
                    );
            return succeed;

        }

        /// <summary>
        /// 每次获取当前时间段聊天数据
        /// </summary>
        async Task<bool> GetChatData(DateTime time)
        {
            // Gathers one day's chats into allChatList, makes sure that day's database file
            // exists, and saves the whole shared list with SaveChatDataNew. A failed save is
            // retried once a second until a save succeeds, the list passes 10000 entries, or 1000
            // retries have failed, at which point the buffer goes to a text backup. Returns true
            // only when the last save returned a positive count. Any exception is logged and gives
            // false.
            try
            {
                //Get Max tick

                //Set para
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("_date", time.Date.ToString("yyyy-MM-dd"));
                JObject data = new JObject();
                // Holds the raw JSON text of each chat, one entry per row.
                ConcurrentBag<string> crmBag = new ConcurrentBag<string>();

                string chatdate = time.Date.ToString("yyyy-MM-dd");
                // The day's database file is named from the site id and the date in yyyy-MM-dd
                // form.
                string _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + chatdate, ".DB");

                string maxTick = await GetMaxTick(time.Date, ModChat.Tablename(), _ChatAndMsgFilePath);
                //Get raw chat data
                foreach (JProperty item in data.Properties())
                {
                    // The row member of each entry is the JSON text of one chat.
                    JObject row = (JObject)data[item.ToString()];
                    crmBag.Add(row["row"].ToString());
                }

                List<ModChat> chatDataListAll = new List<ModChat>();
                foreach (var item in crmBag)
                {
                    // Items come out in the bag's enumeration order, which for ConcurrentBag is
                    // not the order they were added.
                    ModChat modChat = JsonConvert.DeserializeObject<ModChat>(item);
                    try
                    {
                        // city is copied up from userinfo. When that fails, for example because
                        // userinfo is missing, the exception is logged and the chat is still kept
                        // with city as deserialized.
                        modChat.city = modChat.userinfo.city;
                    }
                    catch (Exception e)
                    {
                        MyDebug.debug(e);

                    }
                    chatDataListAll.Add(modChat);
                }
                // New chats join whatever is already waiting in the shared list, so one save may
                // carry rows left by earlier calls or added by other threads.
                lock (allChatList)
                {
                    allChatList.AddRange(chatDataListAll);
                }

                // A -9 from CreateChatAndMsgFile triggers a reset: the file is deleted, both
                // shared lists are emptied (including the chats queued just above), and the file
                // is created again. returnCode then holds the second attempt's result, and later
                // file deletions check that value.
                int returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(_ChatAndMsgFilePath))
                        File.Delete(_ChatAndMsgFilePath);

                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                }

                List<ModChat> allchatDatasResult;
                lock (allChatList)
                {
                    // This copies the reference, not the list. allchatDatasResult and allChatList
                    // are the same object, so every later Clear on allChatList also empties what
                    // is being saved or backed up.
                    allchatDatasResult = allChatList;
                }
                // SaveChatDataNew picks its own file from the first buffered chat's day. That file
                // differs from _ChatAndMsgFilePath when rows from another day are still waiting.
                int succeed = await SaveChatDataNew(allchatDatasResult);
                if (succeed > 0)
                {
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                }
                else
                {
                    // Retry loop in which sendCount counts passes. Before anything else on each
                    // pass, a list over 10000 entries is dropped without saving. Passes 1 to 1000
                    // each sleep one second and save again, so the worker can be held for about
                    // 1000 seconds; pass 1001 writes the backup instead.
                    int sendCount = 0;
                    while (true)
                    {
                        sendCount += 1;
                        if (allChatList.Count > 10000)
                        {
                            lock (allChatList)
                            {
                                allChatList.Clear();
                            }

                            // The day's file is deleted only when creation still reported -9 after
                            // its second attempt.
                            if (returnCode == -9)
                            {
                                if (File.Exists(_ChatAndMsgFilePath))
                                    File.Delete(_ChatAndMsgFilePath);
                            }

                            break;
                        }
                        else if (sendCount > 1000)
                        {

                            //保存失败,备份数据
                            if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                            {
                                // The backup text file is named from the site id and the chat day
                                // and is created when missing. Each buffered item's text is
                                // appended followed by a blank line. Because allchatDatasResult is
                                // the shared list, it holds only what arrived since the last
                                // failed retry cleared it.
                                File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                            }
                            for (int i = 0; i < allchatDatasResult.Count; i++)
                            {
                                File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allchatDatasResult[i] + "\r\n\r\n");
                            }
                            lock (allChatList)
                            {
                                allChatList.Clear();
                            }
                            if (returnCode == -9)
                            {
                                if (File.Exists(_ChatAndMsgFilePath))
                                    File.Delete(_ChatAndMsgFilePath);
                            }


                            break;
                        }
                        // Thread.Sleep blocks the pool thread for the whole second; this wait does
                        // not yield.
                        Thread.Sleep(1000);
                        // Reassigns the same reference, so the retry saves whatever other callers
                        // have added since the list was last cleared.
                        allchatDatasResult = allChatList;

                        succeed = await SaveChatDataNew(allchatDatasResult);

                        if (succeed > 0)
                        {
                            lock (allChatList)
                            {
                                allChatList.Clear();
                            }
                            break;
                        }
                        else
                            lock (allChatList)
                            {
                                // A failed retry discards the buffered rows, so the next pass only
                                // tries rows added during its one-second wait.
                                allChatList.Clear();
                            }

                    }

                }
                // Leaving the loop through the 10000 limit or the backup keeps the last failing
                // count, so those paths report false.
                return succeed > 0 ? true : false;


            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return false;
            }


        }

        /// <summary>
        /// 获取聊天数据
        /// </summary>
        async Task<bool> GettodayChatData(DateTime time)
        {
            // Gathers one day's chats into a local list, makes sure the day's file exists, and
            // saves them once through SaveChatData with no retry or backup. A -9 from file
            // creation still empties both shared lists.
            try
            {
                //Get Max tick

                //Set para
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("_date", time.Date.ToString("yyyy-MM-dd"));

                JObject data = new JObject();
                ConcurrentBag<string> crmBag = new ConcurrentBag<string>();

                string chatdate = time.Date.ToString("yyyy-MM-dd");
                string _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + chatdate, ".DB");


                string maxTick = await GetMaxTick(time.Date, ModChat.Tablename(), _ChatAndMsgFilePath);


                //Get raw chat data
                foreach (JProperty item in data.Properties())
                {
                    JObject row = (JObject)data[item.ToString()];
                    crmBag.Add(row["row"].ToString());
                }

                // This list is local, so a failed save leaves nothing queued for later saves.
                List<ModChat> chatDataList = new List<ModChat>();
                foreach (var item in crmBag)
                {
                    ModChat modChat = JsonConvert.DeserializeObject<ModChat>(item);
                    try
                    {
                        modChat.city = modChat.userinfo.city;
                    }
                    catch (Exception e)
                    {
                        MyDebug.debug(e);


                    }
                    chatDataList.Add(modChat);
                }
                //Parse and Save
                int returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(_ChatAndMsgFilePath))
                        File.Delete(_ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                }


                // The rows go through BalChatMsg.InsertChat rather than the DataTable path, and
                // the day's path is not passed along.
                int succeed = await SaveChatData(chatDataList);

                return succeed > 0 ? true : false;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return false;
            }

        }

        /// <summary>
        /// asynctodayChat
        /// </summary>
        async Task<int> todayChat(DateTime time, string ChatAndMsgFilePath)
        {
            // Saves whatever chats are already buffered in allChatList and fetches nothing itself.
            // ChatAndMsgFilePath is only created and, on the -9 paths, deleted; the rows go to the
            // file SaveChatDataNew picks from the first buffered chat. time only names the backup
            // file. Returns the last save count, or 0 after a logged exception.
            try
            {
                int returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(ChatAndMsgFilePath))
                        File.Delete(ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                }

                List<ModChat> allchatDatasResult;
                lock (allChatList)
                {
                    // Same object as allChatList, so clearing the buffer also empties this
                    // variable.
                    allchatDatasResult = allChatList;
                }
                int succeed = await SaveChatDataNew(allchatDatasResult);

                // A first save above zero clears the buffer and returns at once; otherwise the
                // retry loop below runs with the same limits as in GetChatData.
                if (succeed > 0)
                {
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    return succeed;
                }

                int sendCount = 0;
                while (true)
                {
                    sendCount += 1;
                    // A buffer over 10000 entries is dropped without a backup, and the loop ends
                    // with the last failing count.
                    if (allChatList.Count > 10000)
                    {
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }

                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }
                        break;
                    }
                    else if (sendCount > 1000)
                    {

                        //保存失败,备份数据
                        if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                        {
                            // Backup file named from the site id and the chat day, created when
                            // missing. It receives each buffered item's text followed by a blank
                            // line.
                            File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                        }
                        for (int i = 0; i < allchatDatasResult.Count; i++)
                        {
                            File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allchatDatasResult[i] + "\r\n\r\n");
                        }
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }

                        break;
                    }
                    Thread.Sleep(1000);
                    // Same reference again; the retry saves what arrived during the one-second
                    // wait.
                    allchatDatasResult = allChatList;

                    succeed = await SaveChatDataNew(allchatDatasResult);

                    if (succeed > 0)
                    {
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }
                        break;
                    }
                    else
                        lock (allChatList)
                        {
                            // The failed rows are discarded before the next pass.
                            allChatList.Clear();
                        }
                }
                // A positive value means the last save succeeded. Zero or less means the rows were
                // dropped or written to the backup file.
                return succeed;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return 0;
            }
        }

        /// <summary>
        /// asyncChat
        /// </summary>
        async Task<int> Chat(DateTime time, string ChatAndMsgFilePath)
        {
            // Follows the same steps and limits as todayChat: create or recreate the file, save
            // the shared chat buffer, retry once a second, and fall back to the backup file.
            // Returns the last save count, or 0 after a logged exception.
            try
            {
                int returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(ChatAndMsgFilePath))
                        File.Delete(ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                }

                List<ModChat> allchatDatasResult;
                lock (allChatList)
                {
                    // Same object as allChatList, not a snapshot.
                    allchatDatasResult = allChatList;
                }
                int succeed = await SaveChatDataNew(allchatDatasResult);

                if (succeed > 0)
                {
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    return succeed;
                }

                int sendCount = 0;
                while (true)
                {
                    sendCount += 1;
                    // Over 10000 buffered chats, the list is dropped without saving.
                    if (allChatList.Count > 10000)
                    {
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }

                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }
                        break;
                    }
                    else if (sendCount > 1000)
                    {

                        //保存失败,备份数据
                        if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                        {
                            // Backup file for this chat day, created when missing before the
                            // buffered items are appended.
                            File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                        }
                        for (int i = 0; i < allchatDatasResult.Count; i++)
                        {
                            File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allchatDatasResult[i] + "\r\n\r\n");
                        }
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }

                        break;
                    }
                    Thread.Sleep(1000);
                    // Picks up whatever other callers added during the wait, since it is the same
                    // list.
                    allchatDatasResult = allChatList;

                    succeed = await SaveChatDataNew(allchatDatasResult);

                    if (succeed > 0)
                    {
                        lock (allChatList)
                        {
                            allChatList.Clear();
                        }
                        break;
                    }
                    else
                        lock (allChatList)
                        {
                            // A failed retry empties the buffer before the next pass.
                            allChatList.Clear();
                        }
                }
                return succeed;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return 0;
            }
        }

        /// <summary>
        /// 保存消息数据
        /// </summary>
        /// <param name="msgDataList"></param>
        async private Task<int> SaveMsgData(List<ModMsg> msgDataList)
        {
            // Hands the list to BalChatMsg.InsertMsg and returns its count. No file path is
            // passed, so the target is chosen inside BalChatMsg.
            int succeed = 0;

            succeed = await BalChatMsg.InsertMsg(msgDataList);

            return succeed;
        }

        /// <summary>
        /// 每次获取当前时间段消息数据
        /// </summary>
        async Task<bool> GetMsgData(DateTime time)
        {
            // Message counterpart of GetChatData. Rows join allMsgList, the day's file is created
            // or recreated, and the shared list is saved through SaveMsgData with the same retry,
            // 10000-entry limit and text backup. Messages get no field copied after
            // deserialization.
            try
            {
                //Get Max tick

                //Set para
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("_date", time.Date.ToString("yyyy-MM-dd"));

                JObject data = new JObject();
                ConcurrentBag<string> msgBag = new ConcurrentBag<string>();
                string chatdate = time.Date.ToString("yyyy-MM-dd");
                string _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + chatdate, ".DB");
                string maxTick = await GetMaxTick(time.Date, ModMsg.Tablename(), _ChatAndMsgFilePath);
                //Get raw msg data
                foreach (JProperty item in data.Properties())
                {
                    JObject row = (JObject)data[item.ToString()];
                    msgBag.Add(row["row"].ToString());
                }

                List<ModMsg> msgDataListAll = new List<ModMsg>();
                foreach (var item in msgBag)
                {
                    // Each row text becomes one ModMsg. A malformed row throws, which ends the
                    // whole call with false.
                    msgDataListAll.Add(JsonConvert.DeserializeObject<ModMsg>(item));
                }
                lock (allMsgList)
                {
                    allMsgList.AddRange(msgDataListAll);
                }

                // A -9 here deletes and recreates the file and empties both shared lists,
                // including the messages queued just above.
                int returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(_ChatAndMsgFilePath))
                        File.Delete(_ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                }
                List<ModMsg> allmegDatasResult;
                lock (allMsgList)
                {
                    // This copies the reference, so clearing allMsgList also empties
                    // allmegDatasResult.
                    allmegDatasResult = allMsgList;
                }
                int succeed = await SaveMsgData(allmegDatasResult);


                if (succeed > 0)
                {
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                }
                else
                {
                    int sendCount = 0;
                    while (true)
                    {
                        sendCount += 1;
                        // Over 10000 buffered messages, the list is dropped without saving or
                        // backup.
                        if (allMsgList.Count > 10000)
                        {
                            lock (allMsgList)
                            {
                                allMsgList.Clear();
                            }
                            if (returnCode == -9)
                            {
                                if (File.Exists(_ChatAndMsgFilePath))
                                    File.Delete(_ChatAndMsgFilePath);
                            }

                            break;
                        }
                        else if (sendCount > 1000)
                        {
                            //保存失败,备份数据
                            if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                            {
                                // Backup file named from the site id and the message day. It gets
                                // each buffered item's text followed by a blank line, and holds
                                // only what arrived since the last failed retry.
                                File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                            }
                            for (int i = 0; i < allmegDatasResult.Count; i++)
                            {
                                File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allmegDatasResult[i] + "\r\n\r\n");
                            }
                            lock (allMsgList)
                            {
                                allMsgList.Clear();
                            }
                            if (returnCode == -9)
                            {
                                if (File.Exists(_ChatAndMsgFilePath))
                                    File.Delete(_ChatAndMsgFilePath);
                            }

                            break;
                        }
                        Thread.Sleep(1000);
                        // Same list again; the retry saves what arrived during the one-second
                        // wait.
                        allmegDatasResult = allMsgList;

                        succeed = await SaveMsgData(allmegDatasResult);

                        if (succeed > 0)
                        {
                            lock (allMsgList)
                            {
                                allMsgList.Clear();
                            }
                            break;
                        }
                        else
                            lock (allMsgList)
                            {
                                // A failed retry discards the buffered messages.
                                allMsgList.Clear();
                            }

                    }

                }
                // True only when the last save returned a positive count.
                return succeed > 0 ? true : false;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return false;
            }


        }

        /// <summary>
        /// 获取消息数据
        /// </summary>
        async Task<bool> GettodayMsgData(DateTime time)
        {
            // Gathers one day's messages into a local list and saves them once through
            // SaveMsgData, with no retry or backup. A -9 from file creation still empties both
            // shared lists.
            try
            {
                //Get Max tick

                //Set para
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("_date", time.Date.ToString("yyyy-MM-dd"));

                JObject data = new JObject();
                ConcurrentBag<string> msgBag = new ConcurrentBag<string>();
                string chatdate = time.Date.ToString("yyyy-MM-dd");
                string _ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + chatdate, ".DB");
                string maxTick = await GetMaxTick(time.Date, ModMsg.Tablename(), _ChatAndMsgFilePath);
                //Get raw msg data
                foreach (JProperty item in data.Properties())
                {
                    JObject row = (JObject)data[item.ToString()];
                    msgBag.Add(row["row"].ToString());
                }

                List<ModMsg> msgDataList = new List<ModMsg>();
                foreach (var item in msgBag)
                {
                    msgDataList.Add(JsonConvert.DeserializeObject<ModMsg>(item));
                }

                //Parse and Save
                int returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(_ChatAndMsgFilePath))
                        File.Delete(_ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(_ChatAndMsgFilePath);
                }


                // The per-day path is used only for file creation; SaveMsgData receives just the
                // list.
                int succeed = await SaveMsgData(msgDataList);

                return succeed > 0 ? true : false;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return false;
            }
        }

        /// <summary>
        /// asynctodayMsg
        /// </summary>
        async Task<int> todayMsg(DateTime time, string ChatAndMsgFilePath)
        {
            // Saves whatever messages are already buffered in allMsgList and fetches nothing
            // itself. ChatAndMsgFilePath is only created and, on the -9 paths, deleted, and time
            // only names the backup file. Returns the last save count, or 0 after a logged
            // exception.
            try
            {
                int returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(ChatAndMsgFilePath))
                        File.Delete(ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                }


                List<ModMsg> allmegDatasResult;
                lock (allMsgList)
                {
                    // Same object as allMsgList, not a snapshot.
                    allmegDatasResult = allMsgList;
                }
                int succeed = await SaveMsgData(allmegDatasResult);

                if (succeed > 0)
                {
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    return succeed;
                }

                int sendCount = 0;
                while (true)
                {
                    sendCount += 1;
                    // Over 10000 buffered messages, the list is dropped and the loop ends with the
                    // last failing count.
                    if (allMsgList.Count > 10000)
                    {
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }
                        break;
                    }
                    else if (sendCount > 1000)
                    {
                        //保存失败,备份数据
                        if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                        {
                            // Backup file for this message day, created when missing.
                            File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                        }
                        for (int i = 0; i < allmegDatasResult.Count; i++)
                        {
                            File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allmegDatasResult[i] + "\r\n\r\n");
                        }
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }

                        break;
                    }
                    Thread.Sleep(1000);
                    // Picks up messages added during the one-second wait.
                    allmegDatasResult = allMsgList;

                    succeed = await SaveMsgData(allmegDatasResult);

                    if (succeed > 0)
                    {
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        break;
                    }
                    else
                        lock (allMsgList)
                        {
                            // A failed retry empties the buffer before the next pass.
                            allMsgList.Clear();
                        }

                }
                // Positive means the last save succeeded; otherwise the messages were dropped or
                // backed up.
                return succeed;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return 0;
            }
        }

        /// <summary>
        /// asyncMsg
        /// </summary>
        async Task<int> Msg(DateTime time, string ChatAndMsgFilePath)
        {
            // Follows the same steps and limits as todayMsg on the shared message buffer. Returns
            // the last save count, or 0 after a logged exception.
            try
            {
                int returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                if (returnCode == -9)
                {
                    if (File.Exists(ChatAndMsgFilePath))
                        File.Delete(ChatAndMsgFilePath);
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    lock (allChatList)
                    {
                        allChatList.Clear();
                    }
                    returnCode = BalChatMsg.CreateChatAndMsgFile(ChatAndMsgFilePath);
                }


                List<ModMsg> allmegDatasResult;
                lock (allMsgList)
                {
                    // Same object as allMsgList, so a later Clear also empties it.
                    allmegDatasResult = allMsgList;
                }
                int succeed = await SaveMsgData(allmegDatasResult);

                if (succeed > 0)
                {
                    lock (allMsgList)
                    {
                        allMsgList.Clear();
                    }
                    return succeed;
                }

                int sendCount = 0;
                while (true)
                {
                    sendCount += 1;
                    // Over 10000 buffered messages, the list is dropped without saving.
                    if (allMsgList.Count > 10000)
                    {
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }
                        break;
                    }
                    else if (sendCount > 1000)
                    {
                        //保存失败,备份数据
                        if (File.Exists(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt")) == false)
                        {
                            // Backup file for this message day, created when missing before
                            // appending.
                            File.Create(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"));
                        }
                        for (int i = 0; i < allmegDatasResult.Count; i++)
                        {
                            File.AppendAllText(PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "-" + time.Date.ToString("yyyyMMmm"), ".txt"), allmegDatasResult[i] + "\r\n\r\n");
                        }
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        if (returnCode == -9)
                        {
                            if (File.Exists(ChatAndMsgFilePath))
                                File.Delete(ChatAndMsgFilePath);
                        }

                        break;
                    }
                    Thread.Sleep(1000);
                    // Same list again, now holding only what arrived during the wait.
                    allmegDatasResult = allMsgList;

                    succeed = await SaveMsgData(allmegDatasResult);

                    if (succeed > 0)
                    {
                        lock (allMsgList)
                        {
                            allMsgList.Clear();
                        }
                        break;
                    }
                    else
                        lock (allMsgList)
                        {
                            // Failed rows are discarded before the next pass.
                            allMsgList.Clear();
                        }

                }
                // Returns the last save count, which stays at or below zero when the loop ended
                // through the limit or the backup.
                return succeed;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return 0;
            }
        }




        /// <summary>
        /// 获取日志最大时间
        /// </summary>
        async Task<string> GetMaxTick(DateTime time, string tableName, string filepath)
        {
            try
            {
                // Returns the same fixed timestamp text whatever table, file or day is passed.
                return "1970/1/1 0:00:00";
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                return "1970/1/1 0:00:00";
            }

        }
        /// <summary>
        /// Counts calendar-month steps between two times from year and month alone, ignoring days
        /// and time of day. An end month before the start month gives a negative count.
        /// </summary>
        public int GetMonth(DateTime startTime, DateTime endTime)
        {
            try
            {
                //计算开始时间和结束时间相差的月份
                int startYear = startTime.Year;
                int startMonth = startTime.Month;
                int endYear = endTime.Year;
                int endMonth = endTime.Month;
                // Example: a start in November of one year and an end in February of the next
                // gives 1 × 12 + (2 − 11) = 3. The last day of one month and the first day of the
                // next give 1.
                int month = (endYear - startYear) * 12 + (endMonth - startMonth);
                return month;
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                this.pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript
                    (string.Concat("layer_msg('", JsonConvert.SerializeObject("数据删除出现异常，请手动删除"), "');"));
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// asyncGetCidHistoryData
        /// </summary>
        /// <param name="para"></param>
        /// <param name="e"></param>
        async void GetCidHistoryData(object para, CfrV8HandlerExecuteEventArgs e)
        {
            // para receives the event's sender, not a page argument; the page's own arguments are
            // in e.Arguments.
            string uid = para.ToString();

        }
    }
}
