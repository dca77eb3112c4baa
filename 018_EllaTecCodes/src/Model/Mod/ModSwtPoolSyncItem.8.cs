/*
 * Runs the polling loop for one site's agent session. Each pass posts the agent's identity and the
 * highest counts of updated, closed and transferred sessions seen so far to the SYNC endpoint,
 * then branches on the "result" response header. On a transport error it lets failures run for a
 * minute before marking the client offline and asking the page to show a relogin state; on "OK" it
 * decompresses the body, parses it as space-separated lines or as an XML data set of session rows,
 * hands rows to per-session processing, and raises the counters so later passes react only to
 * growth; on "NoLogin" it classifies the reason, tells the watcher and calls Exit. State carried
 * between passes lives in fields: the three counters, onLineDetailTime, LastHeartbeatTime,
 * IntervalTime and the first-init flags. Because the loop sits inside the outer try, any exception
 * that escapes a pass ends Run after the site is removed from the quick list.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// Blocks for as long as IsRunning reads true, so the caller gives it a thread of its own;
        /// each pass either sends one request or only sleeps when the preconditions below fail.
        /// </summary>
        private void Run()
        {
            try
            {
                // One client is kept for the whole loop so keep-alive can reuse the connection; it
                // is created on the first pass only, and the same instance serves error, OK and
                // NoLogin handling.
                wwHttp loHttp = null;
                // Start of the sync timing; the first-init blocks later log the gap between this
                // moment and the end of the first successful list load.
                this.s_startTime = DateTime.Now;
                while (this.IsRunning)
                {
                    // Reset each pass so a reader from an earlier pass is never parsed again.
                    StreamReader streamReader = null;
                    // The first pass builds the client and polls at once; every later pass,
                    // including those reached through continue after an error or an unchanged
                    // list, first waits IntervalTime milliseconds.
                    if (loHttp == null)
                    {
                        wwHttp httpHandler = new wwHttp();
                        // Two retries are handed to the client itself, so one pass can hide short
                        // failures before loHttp.Error is seen below.
                        httpHandler.RetryTimes = 2;
                        httpHandler.KeepAlive = true;
                        loHttp = httpHandler;
                    }
                    else
                    {
                        Thread.Sleep(this.IntervalTime);
                    }
                    // A request is made only when site, user and SN are all non-blank and
                    // M_IsFirstInitChatListIng reads false; the first-init blocks below set that
                    // flag to true, so from then on passes only sleep until something else clears
                    // it.
                    if (!string.IsNullOrWhiteSpace(SiteId) && !string.IsNullOrWhiteSpace(UserID) && !string.IsNullOrWhiteSpace(SN) && !M_IsFirstInitChatListIng)
                    {
                        // Cleared before processing so that the new-visitor test after processing
                        // sees only visitors counted during this pass.
                        this.newVisitorCount = 0;
                        bool flag2 = false;
                        loHttp.AddPostKey("EllatecType", "");
                        // Only the first three characters of SiteId are posted; a SiteId shorter
                        // than three characters makes Substring throw, which reaches the outer
                        // catch and ends the loop.
                        loHttp.AddPostKey("SiteId", this.SiteId.Substring(0, 3));
                        // The three stored maxima go out under these key names, so the server
                        // knows how much the client has already seen; for example, after a pass
                        // with 12 non-closed rows the next request posts 12 here.
                        loHttp.AddPostKey("FaceImageType", this.updateSessionListCount.ToString());
                        loHttp.AddPostKey("UserFaceImageType", this.closedSessionListCount.ToString());
                        loHttp.AddPostKey("OldFaceImageType", this.transferSessionListCount.ToString());
                        loHttp.AddPostKey("UN", this.UserID);
                        loHttp.AddPostKey("SN", this.SN);
                        // The open chat counts as current for this site only when it belongs to
                        // this SiteId, has a session id and its EnumTalkType value is 3, 5, 7 or
                        // 8; a talk type of 4 posts no Id.
                        bool flag3 = AsApplication.CurrentChatInfo.SiteID == this.SiteId && !string.IsNullOrEmpty(AsApplication.CurrentChatInfo.SessionID) && new List<int>
                        {
                            3,
                            5,
                            7,
                            8
                        }.Contains((int)AsApplication.CurrentChatInfo.EnumTalkType);
                        if (flag3)
                        {
                            loHttp.AddPostKey("Id", AsApplication.CurrentChatInfo.SessionID);
                            // flag2 records that a SourceId was posted, so that after a successful
                            // poll the source details are gathered under flag13 below.
                            bool flag4 = AsApplication.SystemSettingInfo.EnableShowSource && !string.IsNullOrEmpty(AsApplication.CurrentChatInfo.SourceID);
                            if (flag4)
                            {
                                loHttp.AddPostKey("SourceId", AsApplication.CurrentChatInfo.SourceID);
                                flag2 = true;
                            }
                        }
                        // Taken before the request so the batch path can log how long the request
                        // took.
                        DateTime now = DateTime.Now;
                        // The post keys added above travel with this request; the user id is
                        // URL-encoded because it is placed in the query string.
                        streamReader = loHttp.GetUrlStream(Host + "/Ajax/SYNC.aspx?" + this.GetCdnQuery() + "&nn=" + HttpUtility.UrlEncode(this.UserID));
                        // The heartbeat goes to the watcher before the error check, so one is sent
                        // for every attempted request, whether it fails or not.
                        bool flag5 = AsApplication.ellatecWatcherUtil != null;
                        if (flag5)
                        {
                            EllatecWatcherUtil ellatecWatcherUtil = AsApplication.ellatecWatcherUtil;
                            JObject jobject = new JObject();
                            jobject["Number"] = 1;
                            ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.heartbeat, jobject);
                        }
                        bool flag6 = loHttp.Error;
                        if (flag6)
                        {
                            // DateTime.MaxValue marks "no outage in progress"; the first failing
                            // pass stamps the current time, and a successful pass puts MaxValue
                            // back.
                            bool flag7 = this.onLineDetailTime == DateTime.MaxValue;
                            if (flag7)
                            {
                                this.onLineDetailTime = DateTime.Now;
                            }
                            // This runs only after the stamp is set, because AddMinutes on
                            // MaxValue would throw. Example: first failure at 10:00:00; passes
                            // failing before 10:01:00 only log and continue, and the first failing
                            // pass after 10:01:00 takes the offline path.
                            bool flag8 = this.onLineDetailTime.AddMinutes(1.0) < DateTime.Now;
                            if (flag8)
                            {
                                bool flag9 = loHttp.Status != "Offline";
                                if (flag9)
                                {
                                    loHttp.Status = "Offline";
                                }
                                // Logs the seconds since the last good heartbeat together with the
                                // status now shown, here always Offline.
                                this.UserLogInfo(string.Format("client_no_net,{0},{1}", (DateTime.Now - this.LastHeartbeatTime).TotalSeconds, loHttp.Status));
                                // LoginState acts as a latch: the relogin notice goes to the page
                                // once per outage, and the next successful pass sets it back to
                                // OK.
                                bool flag10 = this.SwtLoginResult.LoginState != "TryRelogin";
                                if (flag10)
                                {
                                    this.SwtLoginResult.LoginState = "TryRelogin";
                                    JObject loginJson = this.GetLoginJson();
                                    // The page receives the normal login JSON with TokenError set
                                    // to the relogin state, and it reads that field to decide what
                                    // to show.
                                    loginJson["TokenError"] = this.SwtLoginResult.LoginState;
                                    this.ExecuteJavaScript("SwtLoginInfo," + JsonConvert.SerializeObject(loginJson), "JSEvent", null);
                                    this.SwtLoginResult.NetStatus = loHttp.Status;
                                    bool flag11 = this.SwtSettingInfo.EnableAutoRelogin;
                                    if (flag11)
                                    {
                                        // worker stands nowhere: TaskFactory taskFactory = new TaskFactory();
                                        // The token refresh and relogin run off this thread so the
                                        // poll loop keeps going. They share loHttp with this loop
                                        // while they run.
                                        // worker stands nowhere: taskFactory.StartNew(delegate()
                                        // worker stands nowhere: {
                                            // worker stands nowhere: SwtHelper.RefreshToken(this.SwtLoginResult, loHttp);
                                            // worker stands nowhere: this.SwtRelogin();
                                        // worker stands nowhere: });
                                    }
                                }
                            }
                            else
                            {
                                // Failures within the first minute are only logged with the client
                                // status; nothing is shown to the page.
                                this.UserLogInfo("client_no_net_continue_" + loHttp.Status);
                            }
                            // Skips all response handling; the next pass sleeps and retries with
                            // the same client and the same counters.
                            continue;
                        }
                        // Reached only after a request without a transport error, so source
                        // details are gathered only for a poll that got through.
                        bool flag13 = flag2;
                        if (flag13)
                        {
                            JObject jobject2 = new JObject();
                            jobject2["sessionid"] = AsApplication.CurrentChatInfo.SessionID;
                            jobject2["SourceUser"] = AsApplication.CurrentChatInfo.SourceUserID;
                            JObject d = jobject2;
                            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(this.EllatecWatcherUtilWserviceClient_SwtSource), d);
                        }
                        // Tells the page the poll succeeded, giving the interval in whole seconds
                        // and this item's ID; integer division turns 2000 into 2 and 1500 into 1.
                        this.ExecuteJavaScript(string.Concat(new string[]
                        {
                            "client_ok,",
                            (this.IntervalTime / 1000).ToString(),
                            ",",
                            this.ID
                        }), "JSEvent", null);
                        // Any response that arrives clears both the relogin latch and the outage
                        // stamp, even one whose result turns out to be NoLogin.
                        this.SwtLoginResult.LoginState = "OK";
                        this.onLineDetailTime = DateTime.MaxValue;
                        // The "result" header picks the branch below; "responseText" holds the
                        // server's reason and is only read for NoLogin.
                        string text = loHttp.Headers["result"];
                        string text2 = loHttp.Headers["responseText"];
                        if (text == "OK")
                        {
                            // Only OK results and unrecognised results move the heartbeat time;
                            // NoLogin leaves it unchanged, so the NoLogin log shows the last good
                            // time.
                            this.LastHeartbeatTime = DateTime.Now;
                            // Login info with TokenError "OK" is pushed on every OK pass while the
                            // home page is showing, or otherwise while a token-authorised session
                            // has no app login yet.
                            bool flag16 = AsApplication.TalkPageSearchShowType == EnumPageShowChatType.Home;
                            if (flag16)
                            {
                                this.SwtAuthInfo.IsOnlyLogin = true;
                                JObject loginJson2 = this.GetLoginJson();
                                loginJson2["TokenError"] = "OK";
                                this.ExecuteJavaScript("SwtLoginInfo," + JsonConvert.SerializeObject(loginJson2), "JSEvent", null);
                            }
                            else
                            {
                                bool flag17 = this.SwtAuthInfo.IsAuthToken && !this.SwtAuthInfo.IsAppLoggedIn;
                                if (flag17)
                                {
                                    this.SwtAuthInfo.IsOnlyLogin = true;
                                    JObject loginJson3 = this.GetLoginJson();
                                    loginJson3["TokenError"] = "OK";
                                    this.ExecuteJavaScript("SwtLoginInfo," + JsonConvert.SerializeObject(loginJson3), "JSEvent", null);
                                }
                            }
                            MemoryStream memoryStream = null;
                            // Times the parse and processing step so the error log can state how
                            // long it ran before failing.
                            Stopwatch stopwatch = new Stopwatch();
                            stopwatch.Start();
                            try
                            {
                                try
                                {
                                    // DataSet.Clear removes rows but keeps tables and columns, so
                                    // the schema inferred on earlier passes stays and ReadXml
                                    // below adds rows to it instead of keeping last pass's rows.
                                    this.UserInfoList.Clear();
                                    // waitProcessMessageList stands nowhere: this.waitProcessMessageList.Clear();
                                    // When the ContentLength field is "True", Msg is told to read
                                    // by length. The result is cast to MemoryStream, so any other
                                    // stream type throws and lands in the catch below.
                                    memoryStream = (MemoryStream)loHttp.jieya_Stream(streamReader, loHttp.Headers["ContentLength"] == "True");
                                    // An empty body skips all parsing; the finally still disposes
                                    // the stream and the OK branch ends with continue.
                                    bool flag18 = memoryStream.Length > 0L;
                                    if (flag18)
                                    {
                                        // The ContentType header value "4096" selects the
                                        // plain-text line format; any other value is read as XML.
                                        bool flag19 = loHttp.Headers["ContentType"] == "4096";
                                        if (flag19)
                                        {
                                            StreamReader streamReader2 = new StreamReader(memoryStream);
                                            char c = ' ';
                                            string text6;
                                            while ((text6 = streamReader2.ReadLine()) != null)
                                            {
                                                // Each line holds space-separated fields in the
                                                // order the XML path passes sessionid, status,
                                                // nickname, SiteId and ctime; fields 0, 1 and 3 are
                                                // URL-unescaped, field 2 is used as it stands.
                                                string[] array = text6.Split(new char[]
                                                {
                                                    c
                                                });
                                                // Lines with fewer than five fields are skipped;
                                                // extra fields beyond the fifth are ignored.
                                                bool flag20 = array.Length < 5;
                                                if (!flag20)
                                                {
                                                    string text7 = Uri.UnescapeDataString(array[0]);
                                                    // A non-numeric status or site field makes
                                                    // Convert.ToInt32 throw, which ends the whole parse
                                                    // in the catch below with the remaining lines
                                                    // unread.
                                                    int num2 = Convert.ToInt32(Uri.UnescapeDataString(array[1]));
                                                    string text8 = array[2];
                                                    int num3 = Convert.ToInt32(Uri.UnescapeDataString(array[3]));
                                                    DateTime now2 = DateTime.Now;
                                                    // The fifth field is a tick count; zero or less
                                                    // keeps the current time. Example: "abc 3 Tom 12 0"
                                                    // uses now, while a positive value becomes that
                                                    // exact DateTime.
                                                    bool flag21 = Convert.ToInt64(array[4]) > 0L;
                                                    if (flag21)
                                                    {
                                                        now2 = new DateTime(Convert.ToInt64(array[4]));
                                                    }
                                                    // SortContact is this class's FX8qLiyEQC (.10): the same six values, the contact and notice kinds
                                                    this.FX8qLiyEQC(text7, num2, text8, num3, now2, true);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // InferSchema shapes columns from whatever elements
                                            // the XML carries, so lookups below for status,
                                            // sessionid, nickname, SiteId or ctime throw when the
                                            // server leaves one out, and that ends the pass in the
                                            // catch.
                                            this.UserInfoList.ReadXml(memoryStream, XmlReadMode.InferSchema);
                                            bool flag22 = this.UserInfoList != null && this.UserInfoList.Tables.Count > 0 && this.UserInfoList.Tables[0].Rows.Count > 0;
                                            if (flag22)
                                            {
                                                bool isDebug = SystemPara.IsDebug;
                                                if (isDebug)
                                                {
                                                    string value = DateTime.Now.ToString();
                                                    // Adding a column with a DefaultValue fills that
                                                    // value into the rows already loaded; on later
                                                    // passes the column survives Clear, so the else
                                                    // branch overwrites each row instead.
                                                    bool flag23 = !this.UserInfoList.Tables[0].Columns.Contains("_SwtTestSyncTime");
                                                    if (flag23)
                                                    {
                                                        DataColumn column = new DataColumn("_SwtTestSyncTime");
                                                        column.DefaultValue = value;
                                                        this.UserInfoList.Tables[0].Columns.Add(column);
                                                    }
                                                    else
                                                    {
                                                        foreach (DataRow dataRow in this.UserInfoList.Tables[0].Rows)
                                                        {
                                                            dataRow["_SwtTestSyncTime"] = value;
                                                        }
                                                    }
                                                    // AddSwtLog stands nowhere: AddSwtLog(this.SiteId, this.UserInfoList);
                                                }
                                                // Rows with status 7 are handed to closed-chat
                                                // handling first, before any other rows are looked
                                                // at.
                                                DataRow[] array2 = this.UserInfoList.Tables[0].Select("status=7");
                                                bool flag25 = array2 != null && array2.Length != 0;
                                                if (flag25)
                                                {
                                                    this.ProcessChatClosed(array2);
                                                }
                                                // count(status) counts rows with a non-null status;
                                                // status 8 rows fall in both the first and third
                                                // counts. Example: statuses 1, 7 and 8 give num4=2,
                                                // num5=1 and num6=1.
                                                int num4 = Convert.ToInt32(this.UserInfoList.Tables[0].Compute("count(status)", "status<>7"));
                                                int num5 = Convert.ToInt32(this.UserInfoList.Tables[0].Compute("count(status)", "status=7"));
                                                int num6 = Convert.ToInt32(this.UserInfoList.Tables[0].Compute("count(status)", "status=8"));
                                                // When no count exceeds its stored maximum, the rest
                                                // of the pass is skipped; continue still runs the
                                                // finally, so the stream is disposed, but
                                                // UpdateChatList and the first-init check are not
                                                // reached.
                                                bool flag26 = num4 <= this.updateSessionListCount && num5 <= this.closedSessionListCount && num6 <= this.transferSessionListCount;
                                                if (flag26)
                                                {
                                                    continue;
                                                }
                                                // In login-init mode each row is processed on this
                                                // thread, one at a time; otherwise rows are split
                                                // into batches processed by parallel tasks.
                                                bool isLoginInitChat = this.M_IsLoginInitChat;
                                                if (isLoginInitChat)
                                                {
                                                    for (int i = 0; i < this.UserInfoList.Tables[0].Rows.Count; i++)
                                                    {
                                                        DataRow dataRow2 = this.UserInfoList.Tables[0].Rows[i];
                                                        string session_id = dataRow2["sessionid"].ToString();
                                                        int num7 = dataRow2["status"].ToString().ToInt();
                                                        string text9 = dataRow2["nickname"].ToString();
                                                        // SiteId in each row is URL-unescaped before
                                                        // conversion and is then passed in the same position
                                                        // the line format uses for its fourth field.
                                                        int int2 = Uri.UnescapeDataString(dataRow2["SiteId"].ToString()).ToInt();
                                                        DateTime now3 = DateTime.Now;
                                                        // An empty ctime keeps the current time; a ctime
                                                        // that is present but not a date makes
                                                        // Convert.ToDateTime throw and ends the pass in the
                                                        // catch.
                                                        bool flag27 = dataRow2["ctime"] != null && dataRow2["ctime"].ToString().Length > 0;
                                                        if (flag27)
                                                        {
                                                            now3 = Convert.ToDateTime(dataRow2["ctime"]);
                                                        }
                                                        // Rows with status 27 are never passed to
                                                        // per-session processing.
                                                        bool flag28 = num7 == 27;
                                                        if (!flag28)
                                                        {
                                                            // Collects the msgid of every row that shares this
                                                            // row's session id, in table order.
                                                            List<int> msgIds = (from a in this.UserInfoList.Tables[0].AsEnumerable()
                                                            where a.Field<string>("SessionID") == session_id
                                                            select a.Field<int>("msgid")).ToList<int>();
                                                            // flag29 is true when no msgid is found, or when
                                                            // this row's numeric SiteId equals the msgid of the
                                                            // last row for the session. Example: msgids 4 and 9
                                                            // with SiteId 9 give true; SiteId 4 gives false.
                                                            bool flag29 = true;
                                                            bool flag30 = msgIds != null && msgIds.Count > 0;
                                                            if (flag30)
                                                            {
                                                                flag29 = (int2 == msgIds[msgIds.Count - 1]);
                                                            }
                                                            // SortContact is this class's FX8qLiyEQC (.10): the same six values, the contact and notice kinds
                                                            this.FX8qLiyEQC(session_id, num7, text9, int2, now3, flag29);
                                                        }
                                                    }
                                                    // Status refresh runs over the same rows, and only
                                                    // for sites set to sync waiting users. Status 27
                                                    // rows are skipped here too.
                                                    // AsApplication.IsSyncWaitingUsers stands nowhere: bool isSyncWaitingUsers = AsApplication.IsSyncWaitingUsers(this.SiteId);
                                                    bool isSyncWaitingUsers = false;
                                                    if (isSyncWaitingUsers)
                                                    {
                                                        for (int j = 0; j < this.UserInfoList.Tables[0].Rows.Count; j++)
                                                        {
                                                            DataRow dataRow3 = this.UserInfoList.Tables[0].Rows[j];
                                                            string session_id2 = dataRow3["sessionid"].ToString();
                                                            int num8 = dataRow3["status"].ToString().ToInt();
                                                            string text10 = dataRow3["nickname"].ToString();
                                                            int int3 = Uri.UnescapeDataString(dataRow3["SiteId"].ToString()).ToInt();
                                                            DateTime now4 = DateTime.Now;
                                                            bool flag31 = dataRow3["ctime"] != null && dataRow3["ctime"].ToString().Length > 0;
                                                            if (flag31)
                                                            {
                                                                now4 = Convert.ToDateTime(dataRow3["ctime"]);
                                                            }
                                                            bool flag32 = num8 == 27;
                                                            if (!flag32)
                                                            {
                                                                List<int> msgIds2 = (from a in this.UserInfoList.Tables[0].AsEnumerable()
                                                                where a.Field<string>("SessionID") == session_id2
                                                                select a.Field<int>("msgid")).ToList<int>();
                                                                RefreshStatus(session_id2, num8, text10, int3, now4);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Batch mode starts here; startTime minus the
                                                    // earlier request time gives the logged gap between
                                                    // sending the request and starting to process.
                                                    DateTime startTime = DateTime.Now;
                                                    // Logs the number of rows received and the seconds
                                                    // since the request was sent.
                                                    this.UserLogInfo(string.Format("同步会话列表积压={0}，间隔={1}秒。", this.UserInfoList.Tables[0].Rows.Count, (startTime - now).TotalSeconds));
                                                    List<Task> list = new List<Task>();
                                                    // Groups rows by session id in first-seen order,
                                                    // keeping each group's row count, so a session is
                                                    // never split across two batches.
                                                    var list2 = (from o in (from a in this.UserInfoList.Tables[0].AsEnumerable()
                                                    group a by a["sessionid"].ToString()).AsEnumerable()
                                                    select new
                                                    {
                                                        sessionid = o.Key,
                                                        count = o.Count<DataRow>()
                                                    }).ToList();
                                                    int num9 = 0;
                                                    List<string> list3 = new List<string>();
                                                    foreach (var item in list2)
                                                    {
                                                        // The running total counts rows, not sessions, so
                                                        // one large session can push a batch over the limit
                                                        // on its own.
                                                        num9 += item.count;
                                                        bool flag33 = item.sessionid != null;
                                                        if (flag33)
                                                        {
                                                            // A quote would end the string literal inside the
                                                            // RowFilter built below, so ids containing a quote,
                                                            // a percent sign or the listed markers are kept off
                                                            // this direct path; only ids without them are added
                                                            // as they stand.
                                                            bool flag34 = item.sessionid.Contains("EOX57C6VR7DLNWX") || item.sessionid.Contains("GX_") || item.sessionid.Contains("'") || item.sessionid.Contains("%");
                                                            if (flag34)
                                                            {
                                                                // AsUtils.ReplaceSqlChar stands nowhere: list3.Add(AsUtils.ReplaceSqlChar(item.sessionid, true, false, true, true, false, false));
                                                            }
                                                            else
                                                            {
                                                                list3.Add(item.sessionid);
                                                            }
                                                        }
                                                        // Once more than 500 rows are gathered, a task is
                                                        // started for them. Example: groups of 300 and 250
                                                        // rows reach 550 on the second, so one task gets
                                                        // both sessions and the total starts again from
                                                        // zero.
                                                        bool flag36 = num9 > 500;
                                                        if (flag36)
                                                        {
                                                            DataView dataView = new DataView(this.UserInfoList.Tables[0]);
                                                            // The copied table holds every row whose source is
                                                            // not '0' plus the rows of the gathered sessions, so
                                                            // rows with a non-zero source appear in every batch;
                                                            // an empty list gives the filter SessionID in ('').
                                                            dataView.RowFilter = "source<> '0' or SessionID in ('" + string.Join("','", list3) + "')";
                                                            // ToTable makes a separate DataTable, so each task
                                                            // works on its own copy while this thread goes on
                                                            // reading UserInfoList.
                                                            DataTable userInfoList = dataView.ToTable();
                                                            num9 = 0;
                                                            list3.Clear();
                                                            list.Add(Task.Factory.StartNew(new Action<object>(this.ProcessLogin), userInfoList));
                                                        }
                                                        // At most ten tasks run at once: when the tenth is
                                                        // started, this thread waits for all of them before
                                                        // gathering more sessions.
                                                        bool flag37 = list.Count == 10;
                                                        if (flag37)
                                                        {
                                                            Task.WaitAll(list.ToArray<Task>());
                                                            list.Clear();
                                                        }
                                                    }
                                                    // Sessions left over after the last group, those
                                                    // that never pushed the total past 500, go into one
                                                    // final batch built with the same filter.
                                                    bool flag38 = num9 > 0;
                                                    if (flag38)
                                                    {
                                                        DataView dataView3 = new DataView(this.UserInfoList.Tables[0]);
                                                        dataView3.RowFilter = "source<> '0' or SessionID in ('" + string.Join("','", list3) + "')";
                                                        DataTable userInfoList3 = dataView3.ToTable();
                                                        list.Add(Task.Factory.StartNew(new Action<object>(this.ProcessLogin), userInfoList3));
                                                    }
                                                    // Waits for every outstanding batch, so the
                                                    // counters, the chat list update and the first-init
                                                    // check below see finished processing.
                                                    bool flag39 = list.Count<Task>() > 0;
                                                    if (flag39)
                                                    {
                                                        Task.WaitAll(list.ToArray<Task>());
                                                    }
                                                    // The second log gives the row count, the start and
                                                    // end times and the seconds taken by batch
                                                    // processing.
                                                    DateTime endTime = DateTime.Now;
                                                    this.UserLogInfo(string.Format("处理列表积压={0}条，开始={1}，结束时间={2}，耗时={3}秒。", new object[]
                                                    {
                                                        this.UserInfoList.Tables[0].Rows.Count,
                                                        startTime,
                                                        endTime,
                                                        (endTime - startTime).TotalSeconds
                                                    }));
                                                }
                                                // The visitor alert runs only when this pass counted
                                                // new visitors and the operator is an admin or holds
                                                // the k10 purview.
                                                bool flag40 = this.newVisitorCount > 0 && (IsAdmin || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(this, EnumOperatorPurview.k10));
                                                if (flag40)
                                                {
                                                    // VisitorsId accumulates across passes; it is never
                                                    // reset in this method, so the tray summary below
                                                    // shows running totals.
                                                    this.SwtLoginResult.VisitorsId = this.SwtLoginResult.VisitorsId + this.newVisitorCount;
                                                    bool enableSystemTray = AsApplication.SystemSettingInfo.EnableSystemTray;
                                                    if (enableSystemTray)
                                                    {
                                                        // A minimised main window is brought back up before
                                                        // the page gets the multi-site summary.
                                                        bool flag41 = this.MyMainWindow.WindowState == FormWindowState.Minimized;
                                                        if (flag41)
                                                        {
                                                            this.MyMainWindow.ShowForm();
                                                        }
                                                        JObject jobject3 = new JObject();
                                                        JArray jarray = new JArray();
                                                        // Goes over every site task and lists only those
                                                        // with a positive VisitorsId. Example: sites 101 and
                                                        // 205 give id_list "101,205" and two entries in
                                                        // allVisitor.
                                                        List<ModSwtPoolSyncItem> list5 = AsApplication.SwtTaskList.GetList();
                                                        string text11 = "";
                                                        foreach (ModSwtPoolSyncItem modSwtPoolSyncItem in list5)
                                                        {
                                                            bool flag42 = modSwtPoolSyncItem.SwtLoginResult.VisitorsId > 0;
                                                            if (flag42)
                                                            {
                                                                text11 = text11 + modSwtPoolSyncItem.SiteId + ",";
                                                                JObject jobject5 = new JObject();
                                                                // Each entry carries the fixed text "4096" under
                                                                // userID, the site id under Count and that site's
                                                                // running VisitorsId under p; the page reads these
                                                                // key names as they stand.
                                                                jobject5["userID"] = "4096";
                                                                jobject5["Count"] = modSwtPoolSyncItem.SiteId;
                                                                jobject5["p"] = modSwtPoolSyncItem.SwtLoginResult.VisitorsId;
                                                                jarray.Add(jobject5);
                                                            }
                                                        }
                                                        // TrimEnd strips the trailing comma left by the
                                                        // loop; with no qualifying site, id_list is an empty
                                                        // string.
                                                        jobject3.Add("id_list", text11.TrimEnd(new char[]
                                                        {
                                                            ','
                                                        }));
                                                        jobject3.Add("allVisitor", jarray);
                                                        this.ExecuteJavaScript("SwtMultiUserDetailInfo," + JsonConvert.SerializeObject(jobject3), "", null);
                                                    }
                                                    bool enableSystemPromptSound = AsApplication.SystemSettingInfo.EnableSystemPromptSound;
                                                    if (enableSystemPromptSound)
                                                    {
                                                        // The prompt sound plays whenever new visitors pass
                                                        // the purview check and sounds are enabled, whether
                                                        // or not the tray summary was sent.
                                                        PlaySoundFile(AsApplication.SystemSettingInfo.NewMessageSoundFileName);
                                                    }
                                                }
                                                // The main window refreshes this item's chat list
                                                // once per pass that got past the unchanged-counts
                                                // check, after all rows have been processed.
                                                this.MyMainWindow.UpdateChatList(this);
                                                bool flag43 = !string.IsNullOrEmpty(AsApplication.CurrentChatInfo.SessionID) && this.MyMainWindow.WindowState == FormWindowState.Maximized && this.MyMainWindow.TopLevel;
                                                if (flag43)
                                                {
                                                    // EnumSwtNoticeMsgType (a slow-heartbeat notice type) stands nowhere: AsApplication.NoticeMsgList.Add(AsApplication.CurrentChatInfo.SessionID, "心跳慢");
                                                }
                                                // Each counter only grows, keeping the highest count
                                                // seen. Example: stored 12 and this pass 9 leaves
                                                // 12, so a later pass must go above 12 to get past
                                                // the unchanged check.
                                                bool flag44 = this.updateSessionListCount < num4;
                                                if (flag44)
                                                {
                                                    this.updateSessionListCount = num4;
                                                }
                                                bool flag45 = this.closedSessionListCount < num5;
                                                if (flag45)
                                                {
                                                    this.closedSessionListCount = num5;
                                                }
                                                bool flag46 = this.transferSessionListCount < num6;
                                                if (flag46)
                                                {
                                                    this.transferSessionListCount = num6;
                                                }
                                                // The first full list load ends here when
                                                // initChatTime is earlier than SiteLoginTime and
                                                // login-init mode is off: polling drops to a 2000 ms
                                                // interval, the timing is logged, and the page is
                                                // told that the first init is over.
                                                bool flag47 = this.initChatTime < this.SiteLoginTime && !this.M_IsLoginInitChat;
                                                if (flag47)
                                                {
                                                    this.s_tempDate = DateTime.Now;
                                                    TimeSpan timeSpan = this.s_tempDate - this.s_startTime;
                                                    this.IntervalTime = 2000;
                                                    this.UserLogInfo(string.Format("SiteLoginTime={0}=SyncStartTime={1}=Date={2}=秒结束计时。计时={3}结束计时。", new object[]
                                                    {
                                                        this.s_startTime,
                                                        this.s_tempDate,
                                                        timeSpan.TotalSeconds,
                                                        timeSpan.TotalMinutes
                                                    }));
                                                    // Setting this flag to true makes the precondition
                                                    // at the top of the loop fail, so later passes send
                                                    // no request while it stays true.
                                                    this.M_IsFirstInitChatListIng = true;
                                                    this.ExecuteJavaScript("FirstInitChatEnd", "", null);
                                                    this.ExecuteJavaScript("TalkPageInitEndRefreshFriendClickFalg", "JSEvent", null);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex8)
                                {
                                    // Any parse or processing failure of this pass is logged with
                                    // the milliseconds spent; the loop then goes on, and the
                                    // counters keep their old values.
                                    stopwatch.Stop();
                                    ErrorLog.AddErrorLog(ex8, "MS=" + stopwatch.ElapsedMilliseconds.ToString() + "MS");
                                    try
                                    {
                                        // The memory tip reaches the page at most once per 60
                                        // minutes however often parsing fails; the empty catch
                                        // keeps a failing tip from escaping into the outer catch
                                        // and ending the loop.
                                        bool flag49 = DateTime.Now > this.onMemoryFullTipsTime.AddMinutes(60.0);
                                        if (flag49)
                                        {
                                            this.ExecuteJavaScript("SwtMemFullTips", "JSEvent", null);
                                            this.onMemoryFullTipsTime = DateTime.Now;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            finally
                            {
                                // The finally also runs on the continue taken by the
                                // unchanged-counts check, so the stopwatch is stopped and the
                                // decompressed stream disposed on every exit from the parse.
                                bool flag = stopwatch != null && stopwatch.IsRunning;
                                if (flag)
                                {
                                    stopwatch.Stop();
                                }
                                if (memoryStream != null)
                                {
                                    memoryStream.Dispose();
                                }
                            }
                            // An OK pass always ends here, so the NoLogin and other-result
                            // branches never run for it.
                            continue;
                        }
                        else if (text == "NoLogin")
                        {
                            // Logs the site, the raw result and reason, and the last good
                            // heartbeat time before the reason is classified.
                            this.UserLogInfo(string.Format("SiteId=" + this.SiteId + "={0}={1}= last={2}=", text, text2, this.LastHeartbeatTime));
                            // The reason starts as "NONE" and changes only when responseText
                            // begins with one of two fixed prefixes; IndexOf equal to 0 means the
                            // text starts with it, and an empty or unmatched text keeps "NONE".
                            string text12 = "NONE";
                            string errMsg = "";
                            bool flag50 = !string.IsNullOrEmpty(text2);
                            if (flag50)
                            {
                                bool flag51 = text2.IndexOf("非本站坐席") == 0;
                                if (flag51)
                                {
                                    text12 = "OtherPlace";
                                }
                                else
                                {
                                    bool flag52 = text2.IndexOf("下线") == 0;
                                    if (flag52)
                                    {
                                        text12 = "BeOffLine";
                                    }
                                }
                            }
                            // Each of the three reasons sets its own message, so errMsg is never
                            // empty past this point and the notice step below runs for every
                            // NoLogin.
                            if (text12 == "NONE")
                            {
                                errMsg = "坐席账户异常。";
                            }
                            else if (text12 == "OtherPlace")
                            {
                                errMsg = "非本站坐席登录。";
                            }
                            else
                            {
                                bool flag53 = text12 == "BeOffLine";
                                if (flag53)
                                {
                                    errMsg = "坐席已下线。";
                                }
                            }
                            this.UserLogInfo(string.Format("{0}={1}= last={2}=", text12, errMsg, this.LastHeartbeatTime));
                            bool flag54 = AsApplication.ellatecWatcherUtil != null;
                            if (flag54)
                            {
                                EllatecWatcherUtil ellatecWatcherUtil = AsApplication.ellatecWatcherUtil;
                                JObject jobject4 = new JObject();
                                // The lost-connection message gives the watcher the reason code,
                                // the text shown to the user and the fixed core type "SWT".
                                jobject4.Add("Number", 1);
                                jobject4.Add("Result", text12);
                                jobject4.Add("Msg", errMsg);
                                jobject4.Add("CoreType", "SWT");
                                ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.lost_connection, jobject4);
                            }
                            bool flag55 = errMsg.Length > 0;
                            if (flag55)
                            {
                                // The last AccountLoginException entry is reused if one exists, so
                                // repeated NoLogin results add at most one entry; an existing
                                // entry keeps its first time and message.
                                ModServiceCenterNoticeLog modServiceCenterNoticeLog = this.serviceCenterNoticeLogs.LastOrDefault((ModServiceCenterNoticeLog x) => x.NoticeType == EnumServiceCenterNoticeType.AccountLoginException);
                                bool flag56 = modServiceCenterNoticeLog == null;
                                if (flag56)
                                {
                                    modServiceCenterNoticeLog = new ModServiceCenterNoticeLog();
                                    modServiceCenterNoticeLog.NoticeObject = "坐席账户";
                                    modServiceCenterNoticeLog.NoticeType = EnumServiceCenterNoticeType.AccountLoginException;
                                    modServiceCenterNoticeLog.Time = DateTime.Now;
                                    modServiceCenterNoticeLog.Data = errMsg;
                                    this.serviceCenterNoticeLogs.Add(modServiceCenterNoticeLog);
                                }
                                bool flag57 = this.SwtSettingInfo.EnableAutoRelogin;
                                if (flag57)
                                {
                                    // The notices are sent on a background task, and only when
                                    // auto relogin is enabled. The NoLogin handling itself does
                                    // not wait for them.
                                    // worker stands nowhere: new TaskFactory().StartNew(new Action(delegate()
                                    // worker stands nowhere: {
                                        // worker stands nowhere: new ServiceCenter().SendNoticeList();
                                        // worker stands nowhere: new WserviceClient().SendWserviceCommand(this.SwtSettingInfo.stationId, this.SN, loHttp, EnumServiceCenterNoticeType.AccountLoginException, "坐席账户异常", errMsg, EnumWorkStationOnlineStatus.HangUp);
                                    // worker stands nowhere: }));
                                }
                            }
                            // Exit gets the reason code; continue then returns to the loop test,
                            // so whether polling stops rests on Exit clearing IsRunning.
                            this.Exit(text12);
                            continue;
                        }
                        else
                        {
                            // Any other result, including a missing header, counts as a live
                            // heartbeat, but the body is not read for sessions.
                            this.LastHeartbeatTime = DateTime.Now;
                            bool isLoginInitChat2 = this.M_IsLoginInitChat;
                            // Outside login-init mode this ends the first init just as the OK path
                            // does, though here the two page events go in the other order and no
                            // SiteLoginTime check is made.
                            if (!isLoginInitChat2)
                            {
                                this.IntervalTime = 2000;
                                this.s_tempDate = DateTime.Now;
                                TimeSpan timeSpan2 = this.s_tempDate - this.s_startTime;
                                this.UserLogInfo(string.Format("SiteLoginTime={0}=SyncStartTime={1}=Date={2}=秒结束计时。计时={3}结束计时。", new object[]
                                {
                                    this.s_startTime,
                                    this.s_tempDate,
                                    timeSpan2.TotalSeconds,
                                    timeSpan2.TotalMinutes
                                }));
                                this.M_IsFirstInitChatListIng = true;
                                this.ExecuteJavaScript("TalkPageInitEndRefreshFriendClickFalg", "JSEvent", null);
                                this.ExecuteJavaScript("FirstInitChatEnd", "", null);
                            }
                            // The same login-info push as on an OK pass: the home page always gets
                            // it, other pages only while a token-authorised session has no app
                            // login.
                            bool flag58 = AsApplication.TalkPageSearchShowType == EnumPageShowChatType.Home;
                            if (flag58)
                            {
                                this.SwtAuthInfo.IsOnlyLogin = true;
                                JObject loginJson4 = this.GetLoginJson();
                                loginJson4["TokenError"] = "OK";
                                this.ExecuteJavaScript("SwtLoginInfo," + JsonConvert.SerializeObject(loginJson4), "JSEvent", null);
                            }
                            else
                            {
                                bool flag59 = this.SwtAuthInfo.IsAuthToken && !this.SwtAuthInfo.IsAppLoggedIn;
                                if (flag59)
                                {
                                    this.SwtAuthInfo.IsOnlyLogin = true;
                                    JObject loginJson5 = this.GetLoginJson();
                                    loginJson5["TokenError"] = "OK";
                                    this.ExecuteJavaScript("SwtLoginInfo," + JsonConvert.SerializeObject(loginJson5), "JSEvent", null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex9)
            {
                // Reached only when an exception escapes a whole pass, which ends Run; one fixed
                // message text is left unlogged, but every exception, whatever its text, ends the
                // loop.
                bool flag60 = ex9.Message != "正在连接远程服务器下载数据...";
                if (flag60)
                {
                    // The log adds the stack trace and the method that threw to the exception
                    // itself.
                    ErrorLog.AddErrorLog(ex9, string.Concat("=线程=", ex9.StackTrace, ex9.TargetSite));
                    // The site's entries are removed from the quick list so no further quick-list
                    // work targets a site whose polling has stopped.
                    AsApplication.SwtQuickList.RemoveBySiteId(this.SiteId, "");
                    // ModChatList.ContainSessionId stands nowhere: string text = AsApplication.ChatList.ContainSessionId(this.SiteId, this.UserID);
                    string text = "";
                    bool flag61 = text.Length > 0;
                    if (flag61)
                    {
                        this.ExecuteJavaScript("ClikedSetToNextQuickList(" + AsApplication.CurrentChatInfo.SessionID + ",\"YES\")", "JSEvent", null);
                    }
                }
            }
        }
    }
}
