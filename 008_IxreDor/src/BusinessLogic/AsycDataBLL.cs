/*
 * Copies visitor archives, chat sessions, messages and per-session summary counts from remote HTTP
 * interfaces into local SQLite files, and reports progress and results to the embedded Chromium
 * page. The constructor that takes the form registers GetHistoryData and GetCommentData as
 * functions that page script can call. GetHistoryData syncs archives, then chats and messages
 * month by month, then visits; GetCommentData and AutoCommentDataList sync summaries per month;
 * AutoHistoryData repeats the archive sync every ten minutes. Each pager posts a cursor taken from
 * local or just-saved data with a page size of 200, stores the page, and calls itself until the
 * server returns no rows or, for most pagers, SignError. Most database work is wrapped in
 * LockHistoryClass.LockFlagEnter/Exit, PublicClass.isSync marks a running history or periodic
 * sync, and asycState collects success across steps for the final message.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreDor.Common;
using IxreDor.Model;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.AsycArchiveData;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Chromium;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// Exposed to page script as a JSObject. The lists and asycState belong to each instance, while
    /// pForm is static and shared, so an instance built without a form depends on an earlier
    /// construction with one whenever it sends JavaScript.
    /// </summary>
    class AsycDataBLL : JSObject
    {
        private List<MsgModel> allMsgList = new List<MsgModel>();
        private List<ArchiveModel> allArchiveList = new List<ArchiveModel>();
        private List<ChatModel> allChatList = new List<ChatModel>();
        /// <summary>
        /// Static, so every instance, including ones built with the parameterless constructor,
        /// sends its progress and status scripts through the form given to the most recent
        /// construction with a form.
        /// </summary>
        public static frmMain pForm;
        /// <summary>
        /// GetHistoryData and AutoHistoryData overwrite this with the archive result, and each
        /// later step is ANDed into it, so one failed month makes the final report a failure.
        /// AutoCommentDataList and GetCommentData only AND into it, so they start from whatever
        /// value the previous run left.
        /// </summary>
        private bool asycState = true;//是否同步成功

        internal AsycDataBLL(frmMain parentForm)
        {
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<ArchiveModel>();
            asycState = true;
            pForm = parentForm;

            // Registers the two functions that page script may call on this object. Each call
            // raises Execute, and the handler reads its inputs from e.Arguments.
            this.AddFunction("GetHistoryData").Execute += GetHistoryData;
            this.AddFunction("GetCommentData").Execute += GetCommentData;
        }
        /// <summary>
        /// Registers no page functions and does not set pForm, so an instance made this way can run
        /// syncs but relies on pForm already being set for any JavaScript it sends.
        /// </summary>
        internal AsycDataBLL()
        {
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<ArchiveModel>();
            asycState = true;
        }
        //拼接SQL字符串值时转义单引号
        private static string SqlValue(object value)
        {
            // Turns null into an empty string and doubles each single quote, so the value can sit
            // inside a '...' SQL literal; for example, O'Hara becomes O''Hara. Fields below that
            // call Replace("'", "") directly drop quotes instead, and they throw
            // NullReferenceException on null, which the surrounding catch turns into a failed
            // save.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        //获取聊天表本月的最大tick
        private async Task<string> GetMaxTick(DateTime time, string tableName, string filepath)
        {
            // Runs the query on a thread-pool task and awaits it, so the lock is taken and
            // released on that worker thread. The where clause bounds Tick by two strings built
            // from time. For 2024-03-15 the last-of-month date is 2024-03-31, which gives
            // "Tick<='2024-3' and Tick>='2024-03'". Any exception is logged and returns "", which
            // each caller turns into the cursor "0".
            return await Task.Factory.StartNew<string>(() =>
            {
                // The lock is entered before the try, so the finally only releases a lock this
                // task actually took.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    string maxtick = "";
                    SQLiteDataHelper helper = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    // The last calendar day of time's month. Only its year and month reach the
                    // query, because it is formatted as yyyy-MM.
                    DateTime startime = new DateTime(time.Year, time.Month, DateTime.DaysInMonth(time.Year, time.Month));
                    // Only the column spelling differs between the two branches: chats uses Tick,
                    // and any other table, such as msgs, uses tick.
                    if (tableName == "chats")
                    {
                        maxtick = "Tick<='" + time.ToString("yyyy-M") + "' and Tick>='" + startime.ToString("yyyy-MM") + "'";
                    }
                    else
                    {
                        maxtick = "tick<='" + time.ToString("yyyy-M") + "' and tick>='" + startime.ToString("yyyy-MM") + "'";
                    }
                    // Takes max(Tick) over the filtered rows and turns the helper's result into
                    // text with ToString.
                    string maxtickA = helper.GetQuery(tableName, "max(Tick)", maxtick, "").ToString();//查找当前月份
                    return maxtickA;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("获取聊天表本月的最大tick", ex);
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

        }
        /// <summary>
        /// Whole-table variant: the empty condition asks for max(Tick) over every row, and
        /// GetArchiveData uses the result as its archive paging cursor. Errors are logged and give
        /// "".
        /// </summary>
        private async Task<string> GetMaxTick(string tableName, string filepath)
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    SQLiteDataHelper helper = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    string query = "";
                    string maxtickA = helper.GetQuery(tableName, "max(Tick)", query, "").ToString();
                    return maxtickA;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("获取聊天表本月的最大tick", ex);
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

        }
        //保存信息记录数据
        private async Task<int> SaveMsgData(List<MsgModel> msgDataList)
        {
            // Unlike the other save methods, this body has no await, so it builds the rows and
            // inserts them on the calling thread while holding the lock. It returns Insert's
            // result; 0, which is also returned after any exception, makes GetMsgData stop and
            // mark the sync failed.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
            SQLiteDataHelper msgrecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder sb = new StringBuilder();
                // Each message adds nine quoted values, each followed by a comma, with no other
                // row separator, so the field order here is the order in which Insert receives the
                // values for the msgs table.
                foreach (MsgModel item in msgDataList)
                {
                    sb.Append("'" + SqlValue(item.msgid) + "'," + "'" + SqlValue(item.sid) + "'," + "'" + SqlValue(item.cid) + "'," + "'" + SqlValue(item.tick) + "'," + "'" + item.createtime.Replace("'", "") + "'," + "'" + item.source.Replace("'", "") + "'," + "'" + item.msgtype.Replace("'", "") + "'," + "'" + item.content.Replace("'", "") + "'," + "'" + item.swtusername.Replace("'", "") + "',");
                }
                // TrimEnd removes the final comma left by the last value.
                return msgrecord.Insert("msgs", sb.ToString().TrimEnd(','), "Data Source=" + filepath);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存信息记录数据错误", ex);
                // The whole failed page is serialized to the log so its rows can be inspected.
                ErrorLog.AddDebug("信息数据" + JsonConvert.SerializeObject(msgDataList));
                return 0;
            }

            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        //获取历史数据最小日期
        private async Task<string> GetMinTick(string tableName, string filepath, string newticks, DateTime time)
        {
            // Decides the message cursor when the server reports newticks during a month-end
            // check. It finds the smallest local Tick at or above newticks. If that equals
            // newticks, the server's tick is already stored and the result is the largest local
            // Tick not past the month-end string; otherwise the result is "", which GetMsgData
            // maps to the cursor "0".
            return await Task.Factory.StartNew<string>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    SQLiteDataHelper helper = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    // The last day of time's month when time is the first; for example, 2024-03-01
                    // becomes 2024-03-31, and formatting as yyyy-MM gives "Tick<='2024-03'".
                    DateTime enddate = time.AddMonths(1).AddDays(-1);
                    string factquery = "Tick<='" + enddate.ToString("yyyy-MM") + "'";
                    //进行比对查找
                    string query = "Tick>=" + long.Parse(newticks).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string maxtickA = helper.GetQuery(tableName, "min(Tick)", query, "").ToString();
                    string minticks = "";
                    if (maxtickA == newticks)
                    {
                        minticks = helper.GetQuery(tableName, "max(Tick)", factquery, "").ToString();
                    }
                    return minticks;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("获取聊天表本月的最大tick", ex);
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

        }
        //保存访客档案
        private async Task<int> SaveArchiveData(ArchiveModel archive)
        {
            // The path and helper are created on the caller's thread; only the insert runs inside
            // the locked task.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "archives.db");
            SQLiteDataHelper arvhiveRecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            return await Task.Factory.StartNew<int>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // One row of 35 values. Only cid, wechatcode and mark2 go through SqlValue;
                    // the rest call Replace directly. A null in any of those throws, the catch
                    // returns 0, and GetArchiveData stops with false.
                    sb.Append("'" + SqlValue(archive.cid) + "'," + "'" + archive.devmac.Replace("'", "") + "'," + "'" + archive.devbrand.Replace("'", "") + "'," + "'" + archive.devfactor.Replace("'", "") + "'," + "'" + archive.devver.Replace("'", "") + "'," + "'" + archive.devcode.Replace("'", "") + "'," + "'" + archive.sysname.Replace("'", "") + "'," + "'" + archive.sysver.Replace("'", "") + "'," + "'" + archive.rpname.Replace("'", "") + "'," + "'" + archive.rpver.Replace("'", "") + "'," + "'" + archive.syslng.Replace("'", "") + "'," + "'" + archive.sysarea.Replace("'", "") + "'," + "'" + archive.screenwidth.Replace("'", "") + "'," + "'" + archive.screenheight.Replace("'", "") + "'," + "'" + archive.positionx.Replace("'", "") + "'," + "'" + archive.positiony.Replace("'", "") + "'," + "'" + archive.age.Replace("'", "") + "'," + "'" + archive.sex.Replace("'", "") + "'," + "'" + archive.mobile.Replace("'", "") + "'," + "'" + SqlValue(archive.wechatcode) + "'," + "'" + archive.qq.Replace("'", "") + "'," + "'" + archive.groupid.Replace("'", "") + "'," + "'" + archive.bisval.Replace("'", "") + "'," + "'" + archive.tagval.Replace("'", "") + "'," + "'" + archive.remark.Replace("'", "") + "'," + "'" + archive.createtime.Replace("'", "") + "'," + "'" + archive.tick.Replace("'", "") + "'," + "'" + archive.remarkname.Replace("'", "") + "'," + "'" + archive.mark1.Replace("'", "") + "'," + "'" + archive.qaid.Replace("'", "") + "'," + "'" + archive.pushid.Replace("'", "") + "'," + "'" + archive.cusmsgcount.Replace("'", "") + "'," + "'" + archive.vismsgcount.Replace("'", "") + "'," + "'" + archive.huifangcount.Replace("'", "") + "'," + "'" + SqlValue(archive.mark2) + "',");
                    return arvhiveRecord.Insert("archives", sb.ToString().TrimEnd(','), "Data Source=" + filepath);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("保存访客档案出错", ex);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

            });
        }
        //更新访客档案
        private async Task<int> UpdateArchiveData(ArchiveModel archiveData)
        {
            // The file name is built from PublicData.Instance.InitData.WebSiteID, whereas the
            // insert path uses PublicClass.currentSiteId. The two resolve to the same archives.db
            // only while these ids agree.
            string filepath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "_chats", "archives.db");
            SQLiteDataHelper arvhiveRecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            return await Task.Factory.StartNew<int>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // Sets 18 columns, all through SqlValue. The device, system, position and
                    // createtime columns written on insert are left as they are.
                    sb.Append("tick='" + SqlValue(archiveData.tick) + "'," + "age='" + SqlValue(archiveData.age) + "'," + "sex='" + SqlValue(archiveData.sex) + "'," + "mobile='" + SqlValue(archiveData.mobile) + "'," + "wechatcode='" + SqlValue(archiveData.wechatcode) + "'," + "qq='" + SqlValue(archiveData.qq) + "'," + "groupid='" + SqlValue(archiveData.groupid) + "'," + "bisval='" + SqlValue(archiveData.bisval) + "'," + "tagval='" + SqlValue(archiveData.tagval) + "'," + "remark='" + SqlValue(archiveData.remark) + "'," + "remarkname='" + SqlValue(archiveData.remarkname) + "'" + ",mark1='" + SqlValue(archiveData.mark1) + "'" + ",qaid='" + SqlValue(archiveData.qaid) + "'" + ",pushid='" + SqlValue(archiveData.pushid) + "'" + ",cusmsgcount='" + SqlValue(archiveData.cusmsgcount) + "'" + ",vismsgcount='" + SqlValue(archiveData.vismsgcount) + "'" + ",huifangcount='" + SqlValue(archiveData.huifangcount) + "'" + ",mark2='" + SqlValue(archiveData.mark2) + "',");
                    // Matches on cid and returns Update's affected-row count. A result of 0 means
                    // no local row matched or the update failed, and GetArchiveData then stops
                    // with false.
                    return arvhiveRecord.Update("archives", sb.ToString().TrimEnd(','), "cid='" + SqlValue(archiveData.cid) + "'", "Data Source=" + filepath);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("更新访客档案记录出错", ex);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

            });
        }
        //保存聊天记录
        private async Task<int> SaveChatData(List<ChatModel> chatDataList)
        {
            // The path and helper are prepared on the caller's thread, and then the whole page is
            // inserted in one locked task.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
            SQLiteDataHelper chatRecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            return await Task.Factory.StartNew<int>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ChatModel item in chatDataList)
                    {
                        // Adds 25 values per chat, in the order Insert receives them for the chats
                        // table. The three count fields are written with ToString, and Keyword
                        // through Trails use Replace, so a null among those fields throws and the
                        // save returns 0.
                        sb.Append("'" + SqlValue(item.Sid) + "'," + "'" + SqlValue(item.Tick) + "'," + "'" + SqlValue(item.Cid) + "'," + "'" + item.Keyword.Replace("'", "") + "'," + "'" + item.CreateTime.Replace("'", "") + "'," + "'" + item.EndTime.Replace("'", "") + "'," + "'" + item.IP.Replace("'", "") + "'," + "'" + item.IPMark.Replace("'", "") + "'," + "'" + item.Trails.Replace("'", "") + "'," + "'" + SqlValue(item.LastCusName) + "'," + "'" + SqlValue(item.NowCusName) + "'," + "'" + item.CusMsgCount.ToString() + "'," + "'" + item.VisMsgCount.ToString() + "'," + "'" + item.VisCount.ToString() + "'," + "'" + SqlValue(item.IsMobile) + "'," + "'" + SqlValue(item.Sysmsgcount) + "'," + "'" + SqlValue(item.Ots) + "'," + "'" + SqlValue(item.Siteid) + "'," + "'" + SqlValue(item.Qaid) + "'," + "'" + SqlValue(item.Pushid) + "'," + "'" + SqlValue(item.Devbrand) + "'," + "'" + SqlValue(item.mark2) + "'," + "'" + SqlValue(item.lr_cid) + "'," + "'" + SqlValue(item.lr_sid) + "'," + "'" + SqlValue(item.mark3) + "',");
                    }
                    return chatRecord.Insert("chats", sb.ToString().TrimEnd(','), "Data Source=" + filepath);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("保存聊天记录出错", ex);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

            });
        }
        //计算月份间隔
        public int GetMonth(DateTime startTime, DateTime endTime)
        {
            // Counts calendar months between the two dates, ignoring days: 2023-11-30 to
            // 2024-02-01 gives 12 × 1 + (2 − 11) = 3. A later start gives a negative number, which
            // callers treat like 0 by processing only the start month.
            try
            {
                int startYear = startTime.Year;
                int endYear = endTime.Year;
                int startMonth = startTime.Month;
                int endMonth = endTime.Month;
                int months = (12 * (endYear - startYear) + (endMonth - startMonth));
                return months;
            }
            catch (Exception)
            {
                throw;
            }
        }

        //自动同步
        public async void AutoHistoryData()
        {
            // Loops forever. Because the method is async void and sleeps before its first await,
            // the calling thread is held for the first ten-minute interval. Only visitor archives
            // are pulled here, not chats, messages or summaries.
            while (true)
            {
                Thread.Sleep(600000);//同步间隔时间，10分钟
                // A pass is skipped while GetHistoryData or another sync holds PublicClass.isSync.
                // The finally below clears the flag again after every pass that sets it.
                if (!PublicClass.isSync)
                {
                    try
                    {
                        allMsgList.Clear();
                        allChatList.Clear();
                        allArchiveList.Clear();
                        // Set before the archive sync starts, so a GetHistoryData call during this
                        // pass returns early.
                        PublicClass.isSync = true;
                        //同步访客档案
                        asycState = await this.GetArchiveData(0);//获取访客档案数据
                        if (!asycState)
                        {
                            ErrorLog.AddDebug("访客数据获取失败！");
                        }
                    }

                    catch (Exception ex)
                    {
                        ErrorLog.AddDebug("自动同步数据错误", ex);
                    }
                    finally
                    {
                        PublicClass.isSync = false;
                    }

                }
            }
        }
        /// <summary>
        /// 获取下一页客户档案
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetArchiveData(float countclient)
        {
            // Pages through archives recursively. Each call reads the local max Tick, posts it
            // with page size 200, stores every returned archive and calls itself again, so the
            // cursor moves only as far as the stored rows raise the local max. It returns true on
            // an empty successful page or SignError, and false on any failed save or exception.
            // Each page adds one await level.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "archives.db");//获取本地最大tick
            // The cursor is read before the try, but GetMaxTick catches its own errors and returns
            // "".
            string tempticknew = await this.GetMaxTick("archives", filepath);
            try
            {
                // An empty cursor from GetMaxTick is sent as "0".
                AsycCustomerArchivesRequestModel model = new AsycCustomerArchivesRequestModel
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    maxtick = tempticknew == "" ? "0" : tempticknew,
                    pagesize = "200",
                };
                string strJson = JsonConvert.SerializeObject(model);
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetArchiveData";
                string result = HttpUtil.SendHttpPost(url, strJson);

                // A fixed 500 ms pause after each request; Thread.Sleep blocks the current thread.
                Thread.Sleep(500);
                ArchiveRequestResult archiveRequestResult = JsonConvert.DeserializeObject<ArchiveRequestResult>(result);
                // The sendtime from every page overwrites the shared PublicClass.sendTime.
                PublicClass.sendTime = archiveRequestResult.sendtime;
                // && binds tighter than ||, so this reads as (success and empty list) or (error is
                // SignError). If the first part is false and error is null, Equals throws and the
                // catch returns false. A failed response that meets neither test goes on into the
                // loop below.
                if (archiveRequestResult.success && archiveRequestResult.list.Count == 0 || archiveRequestResult.error.Equals("SignError"))
                {
                    return true;
                }
                foreach (ArchiveModel archive in archiveRequestResult.list)
                {
                    // A local archive with a null cid counts as missing, so the record is inserted
                    // rather than updated.
                    ArchiveModel archModel = new GetChatBLL().GetArchiveData(archive.cid);
                    if (archModel == null || archModel.cid == null)//本地没有档案则保存档案
                    {

                        int savedangan = await this.SaveArchiveData(archive);
                        if (savedangan == 0)
                        {
                            return false;
                        }
                    }
                    else//本地有档案则更新档案
                    {
                        int updatedangan = await this.UpdateArchiveData(archive);
                        if (updatedangan == 0)
                        {
                            return false;
                        }
                    }
                }
                //处理进度
                if (countclient != 0)
                {
                    // Progress per page is 200 divided by the server's total, scaled by 10000:
                    // with countclient 1000, it sends 2000 with stage code 1. The value counts a
                    // full page even when the last page is shorter. The zero check above keeps
                    // 200/0, which is infinity for float, from reaching Convert.ToInt32, which
                    // would throw OverflowException.
                    float totalcount = 200;
                    float denominator = countclient;
                    float csavejd = (float)totalcount / denominator;
                    int csavejdNum = Convert.ToInt32(csavejd * 10000);
                    pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 1 + ");void(0);");
                }
                // Recurses for the next page; the cursor is re-read from the database, not passed
                // along.
                return await this.GetArchiveData(countclient);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("访客档案保存/更新出错", ex);
                return false;
            }
        }
        /// <summary>
        /// 获取下一页聊天数据
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetChatData(DateTime time,float countchat,int countchatnum)
        {
            // Uses the same recursive paging as GetArchiveData, but for one month of chats. The
            // cursor is the local max Tick inside time's month, and year and month are sent with
            // it. A failed save sets asycState to false as well as returning false.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");//获取本地最大tick
            //获取聊天表当前月份最大Tick值，作为获取数据的查找标识
            string tempticknew = await this.GetMaxTick(time, "chats", filepath);
            try
            {
                AsycDataRequestModel model = new AsycDataRequestModel
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    year = time.Year.ToString(),
                    month = time.Month.ToString(),
                    maxtick = tempticknew == "" ? "0" : tempticknew,
                    pagesize = "200"
                };
                string strJson = JsonConvert.SerializeObject(model);
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetChatData";
                string result = HttpUtil.SendHttpPostNew(url, strJson);
                Thread.Sleep(500);
                AsycChatDataResult asycChatDataResult = JsonConvert.DeserializeObject<AsycChatDataResult>(result);
                // Stops with true on SignError with Success false, or on a successful empty page
                // whose Error is empty. Any other response goes on to SaveChatData; if its List is
                // null, the foreach there throws, the save returns 0, and this call returns false.
                if (asycChatDataResult.Success == false && asycChatDataResult.Error == "SignError" || asycChatDataResult.Success && asycChatDataResult.Error == "" && asycChatDataResult.List.Count == 0)//如果验证失败退出或者，成功但没有数据
                {
                    return true;
                }
                int chatsaveR = await this.SaveChatData(asycChatDataResult.List);
                if (chatsaveR == 0)
                {
                    asycState = false;
                    return false;
                }
                //处理进度
                if (countchat != 0 && countchatnum != 0)
                {
                    // Uses the same formula as the archive stage, with stage code 2 and the number
                    // of months as a third argument; for example, countchat 400 gives 200 ÷ 400 ×
                    // 10000 = 5000.
                    float totalcount = 200;
                    float denominator = countchat;
                    float csavejd = (float)totalcount / denominator;
                    int csavejdNum = Convert.ToInt32(csavejd * 10000);
                    pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 2 + "," + countchatnum + ");void(0);");
                }
                // The next page is found by re-reading the local max Tick, which the save has just
                // raised.
                return await this.GetChatData(time, countchat, countchatnum);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("访客聊天记录保存出错", ex);
                return false;
            }
        }
        /// <summary>
        /// 获取下一页信息数据
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetMsgData(DateTime time, string tempticknew, float countmsg, int countmsgnum)
        {
            // Pages through one month of messages. Unlike the chat pager, the cursor is passed in.
            // An empty cursor on the first call makes it read the local max tick of msgs for that
            // month, and later calls pass the tick of the last message saved. It returns true on
            // SignError or an empty successful page, and false on a failed save or any exception.
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");//获取本地最大tick
            if (tempticknew.Length == 0)
            {
                tempticknew = await this.GetMaxTick(time, "msgs", filepath);
            }
            try
            {
                // The cursor is read as .NET DateTime ticks. If that instant falls on the last day
                // of its month, one day later is in another month. For example, a tick for
                // 2024-03-31 10:00 gives March and then April, and the flagType 1 request runs
                // first.
                if (tempticknew.Length > 0)//检查是否是跨月
                {
                    // long.Parse and the DateTime constructor throw on a non-numeric or
                    // out-of-range tick, and the catch returns false.
                    DateTime dt = new DateTime(long.Parse(tempticknew));
                    int newtickMonth = dt.Month;
                    int nexttickMonth = dt.AddDays(1).Month;
                    if (newtickMonth != nexttickMonth)//跨月查询数据
                    {
                        var model = new
                        {
                            siteid = PublicData.Instance.InitData.WebSiteID,
                            year = time.Year.ToString(),
                            month = time.Month.ToString(),
                            maxtick = tempticknew == "" ? "0" : tempticknew,
                            pagesize = "200",
                            flagType = 1
                        };
                        string strJson = JsonConvert.SerializeObject(model);
                        string url = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetMsgData";
                        string result = HttpUtil.SendHttpPost(url, strJson);
                        AsycMsgDataResult asychmsg = JsonConvert.DeserializeObject<AsycMsgDataResult>(result);
                        // Only SignError ends the call at this point. If newticks is empty, the
                        // cursor is kept; if it is null, reading Length throws and the call
                        // returns false.
                        if (asychmsg.Success == false && asychmsg.Error == "SignError")//如果验证失败退出
                        {
                            return true;
                        }
                        if (asychmsg.newticks.Length > 0)
                        {
                            // GetMinTick returns the local month-end max when newticks is already
                            // stored. Otherwise it returns "", and the cursor restarts at "0" for
                            // this month.
                            string minticks = await this.GetMinTick("msgs", filepath, asychmsg.newticks, time);
                            if (minticks.Length > 0)
                            {
                                tempticknew = minticks;
                            }
                            else
                            {
                                tempticknew = "0";
                            }
                        }
                    }
                }
                // The normal page request, with flagType 0 and whatever cursor the steps above
                // settled on.
                string strJson2 = JsonConvert.SerializeObject(new
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    year = time.Year.ToString(),
                    month = time.Month.ToString(),
                    maxtick = tempticknew == "" ? "0" : tempticknew,
                    pagesize = "200",
                    flagType = 0
                });
                string url2 = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetMsgData";
                string result2 = HttpUtil.SendHttpPost(url2, strJson2);
                // Every raw response is written to the one-day log.
                ErrorLog.AddLogOneDay("获取的信息数据" + result2);
                System.Threading.Thread.Sleep(500);
                AsycMsgDataResult asychmsg1 = JsonConvert.DeserializeObject<AsycMsgDataResult>(result2);
                // Applies the same stop test as the chat pager.
                if (asychmsg1.Success == false && asychmsg1.Error == "SignError" || asychmsg1.Success && asychmsg1.Error == "" && asychmsg1.List.Count == 0)//如果验证失败退出或者，成功但没有数据
                {
                    return true;
                }
                int msgsaveR = await this.SaveMsgData(asychmsg1.List);
                if (msgsaveR == 0)
                {
                    asycState = false;
                    return false;
                }
                //处理同步进度
                if (countmsg != 0 && countmsgnum != 0)
                {
                    // Uses stage code 3 for messages, with the same 200 ÷ total × 10000 formula
                    // and the month count as the third argument.
                    float totalcount = 200;
                    float denominator = countmsg;
                    float csavejd = (float)totalcount / denominator;
                    int csavejdNum = Convert.ToInt32(csavejd * 10000);
                    pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 3 + "," + countmsgnum + ");void(0);");
                }

                // The tick of the last element becomes the next cursor, so the order of List
                // decides where the next page starts. An empty list never reaches this line,
                // because the stop test has already returned.
                return await this.GetMsgData(time, asychmsg1.List[asychmsg1.List.Count - 1].tick, countmsg, countmsgnum);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取下一页信息数据保存出错", ex);
                return false;
            }
        }

        //按月份同步访客汇总数据
        public async void AutoCommentDataList()
        {
            // Syncs summary rows for the current month, and also for the next one when tomorrow
            // already falls in it. Failures are only logged.
            try
            {
                DateTime time = DateTime.Now;
                DateTime begintime = Convert.ToDateTime(time.ToString("yyyy-MM") + "-01");
                DateTime endtime = System.DateTime.Now.AddDays(1);
                // endtime is the first of the month containing tomorrow. On 2024-03-31, begintime
                // is 2024-03-01 and endtime is 2024-04-01, so monthnum is 1 and both months are
                // listed; on any other day of March, monthnum is 0.
                endtime = Convert.ToDateTime(endtime.ToString("yyyy-MM") + "-01");
                List<DateTime> datetimelist = new List<DateTime>();//开始结束时间分处于不同月份分开处理
                int monthnum = this.GetMonth(begintime, endtime);
                if (monthnum > 0)
                {
                    for (int i = 0; i <= monthnum; i++)
                    {
                        datetimelist.Add(begintime.AddMonths(i));
                    }
                }
                else
                {
                    datetimelist.Add(begintime);
                }
                int nowmonth = DateTime.Now.Month;
                foreach (DateTime item in datetimelist)
                {
                    // Drops months numbered after the current one, so on 2024-03-31 the April
                    // entry is skipped.
                    if (item.Month > nowmonth)
                    {
                        continue;
                    }
                    bool asySynMessageResult = await this.SynMessageRecordData(item);
                    // Each month's result is ANDed into asycState, so a failure is reported only
                    // after all months have run.
                    asycState = asySynMessageResult && asycState;
                }
                if (!asycState)
                {
                    ErrorLog.AddDebug("访客上月汇总数据获取失败！");
                }
            }

            catch (Exception ex)
            {
                ErrorLog.AddDebug("开始执行10分钟同步客户数据再汇总", ex);
            }
        }
        /// <summary>
        /// Runs synchronously and without LockHistoryClass. The static scalar helper takes the
        /// connection string first and uses lowercase max(tick). Errors give "".
        /// </summary>
        private static string GetMaxTick3(string tableName, string filepath)
        {
            try
            {
                string maxtickA = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath, tableName, "max(tick)", "").ToString();
                return maxtickA;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取档案表最大的tick", ex);
                return "";
            }
        }
        /// <summary>
        /// Same as GetMaxTick3 but with max(Tick) and its own log text; GetHistoryData uses it for
        /// the archive count cursor.
        /// </summary>
        private static string GetMaxTick4(string tableName, string filepath)
        {
            try
            {
                string maxtickA = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath, tableName, "max(Tick)", "").ToString();
                return maxtickA;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取Msgtick最大值出错", ex);
                return "";
            }
        }
        //修改汇总访客消息记录
        public async Task<bool> SynMessageRecordData(DateTime time)
        {
            // Pages through per-session summary rows for one month. The cursor is the local max
            // tick of clientssummarize rows whose LastSaveChatTime falls in that month. When
            // newticks in the response is "0", the page is merged into the local table, and then
            // the method calls itself. An empty result ends with true, and any exception ends with
            // false without logging.
            long maxlastsavechattime = 0;
            try
            {
                string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
                string tempticknew = await this.GetMaxTick2(time, "clientssummarize", filepath);
                // A non-numeric cursor throws here; the catch logs it and the request goes out
                // with 0.
                maxlastsavechattime = tempticknew == "" ? 0 : long.Parse(tempticknew);
            }
            catch (Exception ex)
            {
                ErrorLog.debug("An error occurred SynMessageRecordData():" + ex.Message);
            }
            try
            {
                JObject initJObj = new JObject();
                initJObj.Add("LastSaveChatTime", maxlastsavechattime);
                initJObj.Add("pagesize", 200);
                // The month is sent as a number, such as 202403 for March 2024.
                initJObj.Add("year", Convert.ToInt32(time.ToString("yyyyMM")));
                string flag = "ACTION_KEY";
                int iFlag = 4;
                // The base host comes from HostSetting under SyncHost, with a fallback. The
                // action, flag 4 and the current site id go in the query string.
                string url = string.Format(HostSetting.Of("SyncHost", "http://sync.example") + "/index.php?c=mlog&a={0}&flag={1}&siteid={2}", flag, iFlag, PublicClass.currentSiteId);
                string flag2 = iFlag.ToString() + "und" + PublicClass.currentSiteId;
                // The JSON body is passed through LrPoint.EnString with flag2 as its second
                // argument; flag2 is the flag, then "und", then the site id, so flag 4 gives
                // "4und" plus the id. The raw response is parsed as JSON below.
                string strJson = HttpUtil.SendHttpPost(url, LrPoint.EnString(initJObj.ToString(Newtonsoft.Json.Formatting.None), flag2, 1));
                JObject jObjResult = JObject.Parse(strJson);
                // A missing "result" makes the indexer return null, so ToString throws and the
                // call ends with false.
                JArray msglistArray = JArray.Parse(jObjResult["result"].ToString());
                Thread.Sleep(500);
                if (msglistArray.Count == 0)
                {
                    return true;
                }
                // Rows are written only when newticks is "0".
                if (jObjResult["newticks"].ToString() == "0")
                {
                    JArray list = JArray.Parse(jObjResult["result"].ToString());
                    if (list.Count != 0)
                    {
                        string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
                        SQLiteDataHelper msgrecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                        StringBuilder sbInsertSql = new StringBuilder();
                        for (int j = 0; j < list.Count; j++)
                        {
                            JObject jsonStr = JObject.Parse(list[j].ToString());
                            string strWhere = "SessionKeyID='" + SqlValue(jsonStr["SessionKeyId"]) + "'";
                            // Convert.ToString turns a null lookup result into "", which marks the
                            // session as new.
                            string tempValue = Convert.ToString(msgrecord.GetQuery("clientssummarize", "SessionKeyID", strWhere, "Data Source=" + filepath));
                            if (tempValue == "")
                            {
                                // New sessions collect into one batch of 10 values each, which is
                                // inserted after the loop.
                                sbInsertSql.Append("'" + SqlValue(jsonStr["SessionKeyId"]) + "'," + "'" + SqlValue(jsonStr["WebsiteID"]) + "'," + "'" + SqlValue(jsonStr["Qaid"]) + "'," + "'" + SqlValue(jsonStr["Pushid"]) + "'," + "'" + SqlValue(jsonStr["Devbrand"]) + "'," + "'" + SqlValue(jsonStr["LastSaveChatTime"]) + "'," + "'" + SqlValue(jsonStr["CloudCusMsgCount"]) + "'," + "'" + SqlValue(jsonStr["CloudVisMsgCount"]) + "'," + "'" + SqlValue(jsonStr["CloudVisCount"]) + "'," + "'" + SqlValue(jsonStr["CloudHuifangCount"]) + "',");
                            }
                            else
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("CloudCusMsgCount='" + SqlValue(jsonStr["CloudCusMsgCount"]) + "',CloudVisMsgCount='" + SqlValue(jsonStr["CloudVisMsgCount"]) + "',CloudVisCount='" + SqlValue(jsonStr["CloudVisCount"]) + "',CloudHuifangCount='" + SqlValue(jsonStr["CloudHuifangCount"]) + "',LastSaveChatTime='" + SqlValue(jsonStr["LastSaveChatTime"]) + "',");
                                // Existing sessions are updated immediately, matched on
                                // SessionKeyID, replacing the four cloud counts and
                                // LastSaveChatTime.
                                msgrecord.Update("clientssummarize", sb2.ToString().TrimEnd(','), "SessionKeyID = '" + SqlValue(jsonStr["SessionKeyId"]) + "'", "Data Source=" + filepath);
                            }
                        }
                        // These rows are written without LockHistoryClass, while SaveMessgeDaTa
                        // performs the same merge inside the lock.
                        msgrecord.Insert("clientssummarize", sbInsertSql.ToString().TrimEnd(','), "Data Source=" + filepath);
                    }
                }
                // Recurses; the next cursor comes from re-reading the local table.
                return await this.SynMessageRecordData(time);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Handles page calls to GetHistoryData. It runs a full manual sync: archives, then chats
        /// and messages for each month in the requested range, then visits. It then reports the
        /// outcome to the page. PublicClass.isSync is set for the whole run and cleared in the
        /// finally.
        /// </summary>
        private async void GetHistoryData(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // While another sync holds the flag, the frame is told to finish its progress and
            // nothing is fetched.
            if (PublicClass.isSync)
            {
                pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.updateProgressSize=1;");
                pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.endtime=(" + JsonConvert.SerializeObject("0") + ");void(0);");
                pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.progressSizeAdd();");
                return;
            }
            else
            {
                allMsgList.Clear();
                allChatList.Clear();
                allArchiveList.Clear();
                pForm.Chromium.ExecuteJavascript("$(\"#divAcyMsg\").html('正在同步数据，请稍后...');");
                // Set before the first await, so a second call arriving during this run takes the
                // early-return branch above.
                PublicClass.isSync = true;
                string hisstate = string.Empty;
                string hisendtime = "";
                try
                {
                    DateTime begintime = new DateTime();
                    DateTime endtime = new DateTime();
                    // Expects the begin and end dates as the first two arguments and an end marker
                    // as the third. With no arguments, both dates stay at DateTime's default and
                    // only that month is listed.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()) && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
                    {
                        begintime = Convert.ToDateTime(e.Arguments[0].ToString());
                        endtime = Convert.ToDateTime(e.Arguments[1].ToString());
                    }
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[2].ToString()))
                    {
                        hisendtime = Convert.ToString(e.Arguments[2].ToString());
                    }
                    List<DateTime> datetimelist = new List<DateTime>();//因为会话历史的查询查本地数据库，开始结束时间分处于不同月份分开处理
                    // Builds an inclusive month list: 2024-01-15 to 2024-03-02 gives monthnum 2
                    // and entries 2024-01-15, 2024-02-15 and 2024-03-15. AddMonths keeps the day,
                    // and entries later than now are skipped below.
                    int monthnum = this.GetMonth(begintime, endtime);
                    if (monthnum > 0)
                    {
                        for (int i = 0; i <= monthnum; i++)
                        {
                            datetimelist.Add(begintime.AddMonths(i));
                        }
                    }
                    else
                    {
                        datetimelist.Add(begintime);
                    }

                    //同步访客档案
                    string fileclientpath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", PublicClass.clientsDbFileName);//获取档案本地最大tick
                    // The archive count cursor is read from PublicClass.clientsDbFileName, while
                    // GetArchiveData pages with the cursor from archives.db.
                    string tempticknewclient = GetMaxTick4("archives", fileclientpath);
                    var clientmodel = new
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        maxtick = tempticknewclient == "" ? "0" : tempticknewclient
                    };
                    string strJsonclient = JsonConvert.SerializeObject(clientmodel);
                    string urlclient = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetArchiveListData";
                    string resultclient = HttpUtil.SendHttpPostNew(urlclient, strJsonclient);
                    JObject jsonClient = JObject.Parse(resultclient);
                    float countclient = 0;//处理进度计算的值
                    // The server's total becomes the progress denominator. On failure, countclient
                    // stays 0, so GetArchiveData sends no progress and this branch reports the
                    // stage in a single step.
                    if (Convert.ToBoolean(jsonClient["success"].ToString()))
                    {
                        countclient = Convert.ToInt32(jsonClient["result"].ToString());//总数
                    }
                    else
                    {
                        // 200 ÷ 200 × 10000 = 10000, the value one page covering the whole total
                        // would produce. The fourth argument passes hisendtime into the script
                        // unquoted.
                        float totalcount = 200;
                        float denominator = 200;
                        float csavejd = (float)totalcount / denominator;
                        int csavejdNum = Convert.ToInt32(csavejd * 10000);
                        pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 1 + "," + 0 + "," + hisendtime + ");void(0);");
                    }
                    // This is an assignment, not an AND, so the archive result sets the starting
                    // state for the months below.
                    asycState = await this.GetArchiveData(countclient);//获取访客档案数据
                    foreach (DateTime item in datetimelist)//查找对应月份
                    {
                        // Months whose entry date lies in the future are not synced.
                        if (item > DateTime.Now)
                        {
                            continue;
                        }
                        //获取聊天表当前月份最大Tick值，作为获取数据的查找标识
                        string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
                        // The cursor for the count request; GetChatData reads the same value again
                        // before its first page.
                        string tempticknew = await this.GetMaxTick(item, "chats", filepath);
                        var model = new
                        {
                            siteid = PublicData.Instance.InitData.WebSiteID,
                            year = item.Year.ToString(),
                            month = item.Month.ToString(),
                            maxtick = tempticknew == "" ? "0" : tempticknew
                        };
                        string strJson = JsonConvert.SerializeObject(model);
                        string url = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetChatDataCount";
                        string result = HttpUtil.SendHttpPostNew(url, strJson);
                        JObject jsonChat = JObject.Parse(result);
                        float countchat = 0;//处理进度计算的值
                        if (Convert.ToBoolean(jsonChat["success"].ToString()))
                        {
                            countchat = Convert.ToInt32(jsonChat["result"].ToString());//总数
                        }
                        else
                        {
                            float totalcount = 200;
                            float denominator = 200;
                            float csavejd = (float)totalcount / denominator;
                            int csavejdNum = Convert.ToInt32(csavejd * 10000);
                            // Stage 2 is reported in one step for this month when the chat count
                            // request fails.
                            pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 2 + "," + datetimelist.Count + ");void(0);");
                        }
                        // The month count is passed as the third progress argument. The result is
                        // ANDed in, so later months still run after a failure.
                        bool chatResult = await this.GetChatData(item, countchat, datetimelist.Count);
                        asycState = chatResult && asycState;
                        //获取信息
                        string tempticknewMsg = await this.GetMaxTick(item, "msgs", filepath);
                        var model2 = new
                        {
                            siteid = PublicData.Instance.InitData.WebSiteID,
                            year = item.Year.ToString(),
                            month = item.Month.ToString(),
                            maxtick = tempticknewMsg == "" ? "0" : tempticknewMsg
                        };
                        string strJson2 = JsonConvert.SerializeObject(model2);
                        string url2 = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetMsgDataCount";
                        string result2 = HttpUtil.SendHttpPostNew(url2, strJson2);
                        JObject jsonMsg = JObject.Parse(result2);
                        float countmsg = 0;//处理进度计算的值
                        if (Convert.ToBoolean(jsonMsg["success"].ToString()))
                        {
                            countmsg = Convert.ToInt32(jsonMsg["result"].ToString());//总数
                        }
                        else
                        {
                            float totalcount = 200;
                            float denominator = 200;
                            float csavejd = (float)totalcount / denominator;
                            int csavejdNum = Convert.ToInt32(csavejd * 10000);
                            // Stage 3 is reported in one step for this month when the message
                            // count request fails.
                            pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 3 + "," + datetimelist.Count + ");void(0);");
                        }
                        // Passing "" lets GetMsgData read its first cursor from the local msgs
                        // table.
                        bool msgResult = await this.GetMsgData(item, "", countmsg, datetimelist.Count);
                        asycState = msgResult && asycState;
                    }
                    //同步访问数据
                    string filevisitpath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", PublicClass.clientsDbFileName);
                    // The visit cursor uses GetMaxTick3, which runs lowercase max(tick) on
                    // clientvisits.
                    string tempticknewvisit = GetMaxTick3("clientvisits", filevisitpath);
                    var visitmodel = new
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        maxtick = tempticknewvisit == "" ? "0" : tempticknewvisit
                    };
                    string strJsonvisit = JsonConvert.SerializeObject(visitmodel);
                    string urlvisit = PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/GetVisitDataCount";
                    string resultvisit = HttpUtil.SendHttpPostNew(urlvisit, strJsonvisit);
                    JObject jsonVisit = JObject.Parse(resultvisit);
                    float countvisit = 0;//处理进度计算的值
                    if (Convert.ToBoolean(jsonVisit["success"].ToString()))
                    {
                        countvisit = Convert.ToInt32(jsonVisit["result"].ToString());//总数
                    }
                    else
                    {
                        float totalcount = 200;
                        float denominator = 200;
                        float csavejd = (float)totalcount / denominator;
                        int csavejdNum = Convert.ToInt32(csavejd * 10000);
                        // Stage 4 covers visits and carries no month count.
                        pForm.Chromium.ExecuteJavascript("AsycDataBLL.ComputeAsycCount(" + csavejdNum.ToString() + "," + 4 + ");void(0);");
                    }
                    // Visit pages are handled by ClientVisitBLLWeek, with the total as the
                    // progress denominator; its result does not affect asycState.
                    ClientVisitBLLWeek.AutoSycnAllVisitDataDetail(countvisit, "");

                    // The message starts with + on success and with - on failure.
                    if (asycState)
                    {
                        hisstate = "+历史访客数据获取成功！";
                    }
                    else
                    {
                        hisstate = "-历史数据获取失败";
                    }
                }
                catch (Exception ex)
                {
                    hisstate = "-历史数据获取失败";
                    ErrorLog.AddDebug("加载历史数据出错!", ex);
                }
                finally
                {
                    // Runs after success, failure or exception. It clears the flag, clears the
                    // status text and reloads the parent window, then hands the message and an end
                    // time of "0" to Frame_11 and advances its progress.
                    PublicClass.isSync = false;
                    pForm.Chromium.ExecuteJavascript("$(\"#divAcyMsg\").html('');parent.window.location.reload();");
                    // Serializing hisstate makes it arrive in the script as a quoted, escaped
                    // string literal.
                    string result12 = JsonConvert.SerializeObject(hisstate);
                    pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.msgdata=(" + result12 + ");void(0);");

                    string result122 = JsonConvert.SerializeObject("0");
                    pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.endtime=(" + result122 + ");void(0);");
                    pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.progressSizeAdd();");
                }
            }
        }
        /// <summary>
        /// Handles page calls to GetCommentData by syncing summary rows for each month between the
        /// first two arguments and reporting the outcome. It neither checks nor sets
        /// PublicClass.isSync and has no try block. asycState is only ANDed here, so a false value
        /// left by an earlier run makes this report a failure.
        /// </summary>
        public async void GetCommentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            pForm.Chromium.ExecuteJavascript("$(\"#divAcyMsg\").html('正在同步数据，请稍后...');");
            string hisstate = string.Empty;
            DateTime begintime = new DateTime();
            DateTime endtime = new DateTime();
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()) && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
            {
                begintime = Convert.ToDateTime(e.Arguments[0].ToString());
                endtime = Convert.ToDateTime(e.Arguments[1].ToString());
            }
            List<DateTime> datetimelist = new List<DateTime>();//开始结束时间分处于不同月份分开处理
            // Builds the same inclusive month list as GetHistoryData.
            int monthnum = this.GetMonth(begintime, endtime);
            if (monthnum > 0)
            {
                for (int i = 0; i <= monthnum; i++)
                {
                    datetimelist.Add(begintime.AddMonths(i));
                }
            }
            else
            {
                datetimelist.Add(begintime);
            }
            foreach (DateTime item in datetimelist)
            {
                if (item > DateTime.Now)
                {
                    continue;
                }
                bool asySynMessageResult = await this.SynMessageRecordData(item);
                asycState = asySynMessageResult && asycState;
            }
            if (asycState)
            {
                hisstate = "+历史访客数据获取成功！";
            }
            else
            {
                hisstate = "-历史数据获取失败";
            }
            pForm.Chromium.ExecuteJavascript("$(\"#divAcyMsg\").html('');parent.window.location.reload();");
            pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.msgdata=(" + JsonConvert.SerializeObject(hisstate) + ");void(0);");
            // Sets the frame's progress to 100 directly instead of advancing it.
            pForm.Chromium.Browser.GetFrame("Frame_11").ExecuteJavaScript("parent.updateProgressSize=100;");
        }
        #region 验证激活功能

        /// <summary>
        /// 查询账户资料，检查版本与账户状态，返回提示信息，版本需要更新时resulttype为1
        /// </summary>
        /// <param name="resulttype"></param>
        /// <returns></returns>
        public static string CheckLRIDIsQickApp(out int resulttype)
        {
            // Asks the server about the account for the site. On success, jlContent is passed
            // through LrPoint.DeString, keyed by the upper-case site id, and parsed, and its
            // jlData settings are copied into PublicClass before any check, so they are set even
            // when a warning is returned. The checks run in order: version mismatch, which also
            // sets resulttype to 1; SiteState "2"; then an EndTime in the past, which sets
            // isSitePastDue. An empty string means every check passed; it is also returned after
            // an exception.
            string strValue = "";
            resulttype = 0;
            try
            {
                var model = new
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    lrid = "lrid"
                };
                string checkjson = JsonConvert.SerializeObject(model);
                string checkurl = PublicData.Instance.InitData.QuickApp_Server_URL + "QuickApp/CheckLRIDIsQickApp";
                string checkresult = HttpUtil.SendHttpPost(checkurl, checkjson);
                ErrorLog.AddDebug("检查是否是启动APP的地址" + checkurl);
                ErrorLog.AddDebug(checkresult);
                JObject jsonjiechecke = JObject.Parse(checkresult);

                if (Convert.ToBoolean(jsonjiechecke["success"].ToString()))
                {
                    string jsonjiechecke2 = LrPoint.DeString(jsonjiechecke["jlContent"].ToString(), PublicData.Instance.InitData.WebSiteID.ToUpper(), 0);
                    ErrorLog.AddDebug(jsonjiechecke2);
                    JObject jsonjiechecke21 = JObject.Parse(jsonjiechecke2);
                    JObject jsonjiechecke3 = JObject.Parse(jsonjiechecke21["jlData"].ToString());
                    PublicClass.maxAppCount = jsonjiechecke3["MaxAppCount"].ToString();//赋值配置值
                    PublicClass.quickpara = jsonjiechecke3["QuickPara"].ToString();
                    PublicClass.isShowBratatoDiv = jsonjiechecke3["isShowBratatoDiv"].ToString();
                    PublicClass.editionid = jsonjiechecke3["EditionId"].ToString();//切换部分版本不显示访问统计
                    PublicClass.sendTime = jsonjiechecke3["sendtime"].ToString();
                    // An empty EditionId is stored as "0".
                    if (PublicClass.editionid == "")
                    {
                        PublicClass.editionid = "0";
                    }
                    // Compared as strings with the running SYSTEM_VERSION; any difference counts
                    // as an update.
                    if (ConvertTo.ToObjectString(jsonjiechecke3["EditionIdNo"]) != PublicData.Instance.InitData.SYSTEM_VERSION)
                    {
                        resulttype = 1;
                        return strValue = "版本有所更新，请下载最新的版本进行安装";
                    }
                    if (jsonjiechecke3["SiteState"].ToString().Equals("2"))
                    {
                        return strValue = "云雀账户已到期，请及时联系云雀客服咨询续费";
                    }
                    // An unparsable EndTime throws here, and the catch returns "" with resulttype
                    // still 0.
                    if (Convert.ToDateTime(jsonjiechecke3["EndTime"].ToString()) < DateTime.Now)
                    {
                        PublicClass.isSitePastDue = true;
                        return strValue = "云雀账户已过期";
                    }
                }
                else
                {
                    return strValue = "查询云雀账户资料接口失败";
                }
                Thread.Sleep(500);
                return strValue;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("查询云雀账户资料查询出错!", ex);
                strValue = "";
                return strValue;
            }
        }

        /// <summary>
        /// Fetches the xyldomainurl parameter for the site and stores the first returned value in
        /// PublicClass.bratatoDoMainUrl. When success is false, the old value is kept. Exceptions,
        /// such as indexing an empty data array, are logged and also leave the old value in place.
        /// </summary>
        public static void GetBratatoDoMainUrl()
        {
            try
            {
                string[] ca = { "xyldomainurl" };
                string strResult = ServiceHelper.GetParameter(PublicData.Instance.InitData.WebSiteID, ca);
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(strResult);
                if (Convert.ToBoolean(jsonObject["success"]))
                {
                    PublicClass.bratatoDoMainUrl = JArray.Parse(jsonObject["data"].ToString())[0]["xyldomainurl"].ToString();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取合作方地址出错", ex);
            }
        }
        #endregion

        #region 同步云端信息数据到本地
        //保存/更新汇总记录数据
        public async Task<bool> SaveMessgeDaTa(string para)
        {
            // Merges a JSON array of summary rows into clientssummarize inside the history lock on
            // a worker thread. Existing SessionKeyIDs are updated one by one, and new ones are
            // batched into a single insert. It returns false when any update changes no rows or
            // the batch insert returns 0, and an empty array returns true without opening the
            // database. Exceptions are only logged and leave bRet as it was.
            bool bRet = true;
            return await Task.Factory.StartNew<bool>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    JArray msglistArray = JArray.Parse(para);
                    if (msglistArray.Count != 0)
                    {
                        string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_chats", "chats.db");
                        SQLiteDataHelper msgrecord = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                        StringBuilder sbInsertSql = new StringBuilder();

                        for (int i = 0; i < msglistArray.Count; i++)
                        {
                            JObject jsonStr = JObject.Parse(msglistArray[i].ToString());
                            string strWhere = "SessionKeyID='" + SqlValue(jsonStr["SessionKeyId"]) + "'";
                            // Convert.ToString turns a null lookup into "", so that session goes
                            // into the insert batch.
                            string tempValue = Convert.ToString(msgrecord.GetQuery("clientssummarize", "SessionKeyID", strWhere, "Data Source=" + filepath));
                            if (tempValue == "")
                            {
                                sbInsertSql.Append("'" + SqlValue(jsonStr["SessionKeyId"]) + "'," + "'" + SqlValue(jsonStr["WebsiteID"]) + "'," + "'" + SqlValue(jsonStr["Qaid"]) + "'," + "'" + SqlValue(jsonStr["Pushid"]) + "'," + "'" + SqlValue(jsonStr["Devbrand"]) + "'," + "'" + SqlValue(jsonStr["LastSaveChatTime"]) + "'," + "'" + SqlValue(jsonStr["CloudCusMsgCount"]) + "'," + "'" + SqlValue(jsonStr["CloudVisMsgCount"]) + "'," + "'" + SqlValue(jsonStr["CloudVisCount"]) + "'," + "'" + SqlValue(jsonStr["CloudHuifangCount"]) + "',");
                            }
                            else
                            {
                                StringBuilder sb2 = new StringBuilder();
                                sb2.Append("CloudCusMsgCount='" + SqlValue(jsonStr["CloudCusMsgCount"]) + "',CloudVisMsgCount='" + SqlValue(jsonStr["CloudVisMsgCount"]) + "',CloudVisCount='" + SqlValue(jsonStr["CloudVisCount"]) + "',CloudHuifangCount='" + SqlValue(jsonStr["CloudHuifangCount"]) + "',LastSaveChatTime='" + SqlValue(jsonStr["LastSaveChatTime"]) + "',");
                                // An update that affects no rows marks the whole merge as failed,
                                // but the loop continues with the remaining rows.
                                int Count = msgrecord.Update("clientssummarize", sb2.ToString().TrimEnd(','), "SessionKeyID = '" + SqlValue(jsonStr["SessionKeyId"]) + "'", "Data Source=" + filepath);
                                if (Count == 0)
                                {
                                    bRet = false;
                                }
                            }
                        }
                        int insertResult = msgrecord.Insert("clientssummarize", sbInsertSql.ToString().TrimEnd(','), "Data Source=" + filepath);
                        if (insertResult == 0)
                        {
                            bRet = false;
                        }
                    }
                }
                catch (Exception ex)
                {

                    ErrorLog.debug("An error occurred SaveMessgeDaTa():" + ex.Message);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                return bRet;
            });
        }

        /// <summary>
        /// Takes max(Tick) over the whole table, for any table, inside the history lock on a worker
        /// thread. Errors give "". SynMessageRecordData calls the dated overload below instead.
        /// </summary>
        private async Task<string> GetMaxTick2(string tableName, string filepath)
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    SQLiteDataHelper helper = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    string query = "";
                    string maxtickA = helper.GetQuery(tableName, "max(Tick)", query, "").ToString();
                    return maxtickA;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("0-0328汇总GetMaxTick2出错", ex);
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

        }
        
        /// <summary>
        /// For clientssummarize, limits max(tick) to rows whose LastSaveChatTime string lies
        /// between the month start and the month-end yyyy-MM. For 2024-03-15 the clause is
        /// "LastSaveChatTime&gt;='2024-3-01' and LastSaveChatTime&lt;='2024-03'". For any other
        /// table the condition stays empty. Unlike the other max-tick lookups, this one passes the
        /// connection string to GetQuery.
        /// </summary>
        private async Task<string> GetMaxTick2(DateTime time, string tableName, string filepath)
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    string maxtick = "";
                    SQLiteDataHelper helper = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    // Parsing "yyyy-M-1" gives the first day of time's month.
                    DateTime startime = Convert.ToDateTime(time.ToString("yyyy-M") + "-1");
                    if (tableName == "clientssummarize")
                    {
                        maxtick = "LastSaveChatTime>='" + time.ToString("yyyy-M") + "-01" + "' and LastSaveChatTime<='" + startime.AddMonths(1).AddDays(-1).ToString("yyyy-MM") + "'";
                    }
                    string maxtickA = helper.GetQuery(tableName, "max(tick)", maxtick, "Data Source=" + filepath).ToString();//查找当前月份
                    return maxtickA;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("获取聊天表本月的最大tick", ex);
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });

        }
        #endregion
    }
}
