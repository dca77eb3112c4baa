/*
 * Uploads visitor history from the local history database to a remote service on a background
 * worker. _bgWorker_DoWork reads V_visitors rows for the argument's time window ten at a time. For
 * each visitor it runs CommitVisitor, CommitChat and CommitTrack in parallel and waits for all
 * three before reporting progress. Each commit method builds its own JSON model from the visitor
 * row plus related rows and posts it to a separate /SWT endpoint, while chat lines of kind 58 are
 * parsed into leave-message fields and posted by CommitLeaveMessage instead. SwiEnum maps the
 * visitor's source codes to the AppType and SourceType that CommitVisitor uses to choose which
 * channel fields to send, and the worker loop watches the shared job state so a pause waits in
 * place and a finish cancels the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using HistoryRecord.BLL.DingZhi.DRAVONIA.Model;
using HistoryRecord.Model.SqliteModel.Chart;
using Newtonsoft.Json;
using HistoryRecord.Common;
using System.Threading;
using System.ComponentModel;
using HistoryRecord.Common.Extensions;
using Dapper;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Services;
using HistoryRecord.Services.ServicesInterfaces;
using System.Data.SQLite;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Jobs
{
    /// <summary>
    /// Upload job for visitor, chat and track history; its worker method runs on the base class's
    /// background worker and reads the job state through _instance.
    /// </summary>
    public class SwtDataUploadJob : BaseDataUploadJob<SwtDataUploadJob>
    {
        /// <summary>
        /// Data access used by CommitTrack and CommitChat; created once per job instance and shared
        /// by the parallel tasks of every visitor.
        /// </summary>
        private readonly IDal IDal;

        public SwtDataUploadJob()
        {
            this.IDal = new Services.Dal();
        }
        
        /// <summary>
        /// 工作线程执行函数
        /// </summary>
        public override void _bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Count of visitors processed across all pages; it is the numerator of the progress
            // value, and the page loop stops once it reaches argument.Total.
            int current = 0;
            int pagesize = 10;//一次处理10条数据
            //e.Argument 传进来的参数
            while (true)
            {
                // The state is read through _instance rather than this, so pause and finish
                // requests made on the shared instance are seen here.
                if (_instance.jobState == DataUploadJobState.Working)
                {
                    // Carries the time window, the page index (Current) and the running Total; the
                    // same object is passed with each progress report and handed back in e.Result,
                    // so the Total and Current set here reach those receivers.
                    JobArgumentModel argument = e.Argument as JobArgumentModel;

                    // Reads one page per pass. Once Working is seen, the whole window is processed
                    // inside this loop without rechecking jobState, so a pause or finish only
                    // takes effect before the first page.
                    do
                    {
                        // The time values are quoted text of the same form as vtime (without quotes the
                        // query failed at the time's space). GetListWithPage adds "from <table> where 1=1"
                        // itself, so the table is named plainly and the condition starts with "and" (the
                        // call passed "FROM V_visitors" and "where ...": "from FROM ... where 1=1 where").
                        // Ordering by id keeps page boundaries stable between page reads.
                        var WhereString = "and vtime > '" + argument.StartTime.ToString("yyyy-MM-dd HH:mm:ss") + "' and vtime < '" + argument.EndTime.ToString("yyyy-MM-dd HH:mm:ss") + "' order by id asc";

                        Tuple<List<V_visitors>, int> tuple =null;

                        if (!string.IsNullOrEmpty(WhereString))
                        {
                            // Blocks on the async query with .Result; Item1 holds the page's rows
                            // and Item2 is taken as the number of rows matching the condition.
                            tuple = IDal.GetListWithPage<V_visitors>(SWTDBType.历史记录,
                       "V_visitors", WhereString, argument.Current, pagesize).Result;
                        }
                        if (tuple != null)
                        {
                            // Refreshed on every page, so the loop bound below follows the latest
                            // count.
                            argument.Total = tuple.Item2;
                            foreach (var v in tuple.Item1)
                            {
                                // The three uploads for one visitor run concurrently; they only
                                // read v, and each builds and posts its own model.
                                Task task1 = new TaskFactory().StartNew(() =>
                                    {
                                        CommitVisitor(v);

                                    });
                            
                           
                                Task task2 = new TaskFactory().StartNew(() =>
                                {
                                   CommitChat(v);
                                });
                                Task task3 = new TaskFactory().StartNew(() =>
                                {
                                    CommitTrack(v);
                                });

                                // Waiting here keeps visitors strictly one after another and makes
                                // progress count finished visitors. An exception inside a task is
                                // rethrown here wrapped in an AggregateException; CommitTrack and
                                // CommitChat catch their own, CommitVisitor does not.
                                Task.WaitAll(task1, task2, task3);


                                current++;  //current表示已经处理的数量
                                // Example: with Total 25, after the third visitor progress is 3 /
                                // 25 * 100 = 12, and after the seventh it is 28.
                                double progress = ((double)current / argument.Total) * 100; //进度条要显示的值
                                int ProgressPercentage = (int)Math.Round(progress, 0); 

                                //e.Argument is the parameter passed to main worker thread
                                _instance._bgWorker.ReportProgress(ProgressPercentage,e.Argument);
                            }

                        }

                        // Example with Total 25: three passes read pages of 10, 10 and 5 rows,
                        // current reaches 25 and the loop ends.
                        argument.Current++;  //current is to find the next page
                    } while (current < argument.Total); //if current piece of data is less than total amount of the data, the loop should continue

                    // Leaves the outer loop once the window is done, so e.Result is set below; the
                    // Finished branch returns before that.
                    break;
                }
                else if (_instance.jobState == DataUploadJobState.Pausing)  //如果现在暂停
                {
                    // While pausing, the loop sleeps in 100 ms steps and rechecks the state,
                    // starting the page reads once it turns to Working.
                    Thread.Sleep(100);
                    Console.WriteLine("暂停中");
                }
                else if (_instance.jobState == DataUploadJobState.Finished)
                {
                    // Marks the run as cancelled and returns without setting e.Result.
                    e.Cancel = true;
                    return;
                }
            }//while结束

            e.Result = e.Argument; //把传入的参数传回去
        }


     /// <summary>
     /// Posts the visitor's page trail. Rows come from the per-customer table track_&lt;cid&gt;
     /// filtered by the visitor id, and nothing is sent when there are none. Any exception is
     /// logged and swallowed, so the visitor's other two uploads still finish and WaitAll does not
     /// throw for this task.
     /// </summary>
     private void CommitTrack(V_visitors v)
        {
            try
            {
                //访问来路信息
                string WhereTrack = "where vid=" + v.id.ToString();
                // GetList takes a whole query: the visitor's pages stand in track_<cid> (as ExportFrmBLL.7 reads
                // them); the call passed only the condition.
                var tracks = IDal.GetList<Track>(SWTDBType.历史记录, "select * from track_" + v.cid + " " + WhereTrack, new DynamicParameters()).Result;
                    if (tracks != null && tracks.Count > 0)
                    {
                        // SyncType "1" marks a track upload; OpenTimestamp is the Unix time of the
                        // visit start vtime.
                        TrackModel TrackModel = new TrackModel();

                        TrackModel.SyncType = "1";

                        TrackModel.SiteId = PublicData.Instance.HistoryInitData.websiteid;
                        TrackModel.cid = v.cid;
                        TrackModel.sid = v.sid;
                        TrackModel.OpenTimestamp = TimestampHelper.DateTimeToUnix(CheckData.Check_DateTime(v.vtime));
                        TrackModel.SyncTime = DateTime.Now;
                        TrackModel.TrackList = new List<TrackItem>();


                        // One TrackItem per row in query order; Explain and SearchUrl are always
                        // sent empty.
                        foreach (var t in tracks)
                        {

                            TrackItem TrackItemModel = new TrackItem();
                            TrackItemModel.PageUrl = t.url;
                            TrackItemModel.PageReferrer = t.refer;
                            TrackItemModel.PageTitle = t.ptitle;
                            TrackItemModel.ReferTitle = t.rtitle;
                            TrackItemModel.Explain = "";
                            TrackItemModel.SearchUrl = "";
                            TrackItemModel.SearchKey = t.searchkey;
                            TrackItemModel.TrackTime = t.vtime;

                            TrackModel.TrackList.Add(TrackItemModel);
                        }



                        // Posts the whole trail in one compact JSON body; the reply is parsed only
                        // for its status field.
                        var TrackReceiveStr = CustomerHttpUtil.HttpPost(CustomerHttpUtil.serverHost + "/SWT/UpTrace", JsonConvert.SerializeObject(TrackModel, Newtonsoft.Json.Formatting.None));

                        if (!string.IsNullOrEmpty(TrackReceiveStr))
                        {
                            JObject obj1 = JObject.Parse(TrackReceiveStr);
                            // JObject.Parse throws on a reply that is not JSON, and a missing
                            // status key makes ToString throw on null; both end in the catch
                            // below.
                            if (obj1["status"].ToString() == "1")
                            {

                            }
                            else
                            {

                            }
                        }
                    }


            }
            catch (Exception e)
            {
                Logger.debug(e);

            }
        }

        /// <summary>
        /// Posts the visitor's conversation lines read from chatwords. Kind 58 lines are sent one
        /// by one through CommitLeaveMessage and left out of the message list; all other lines
        /// become MsgItems posted together to /SWT/UpMsg after the loop.
        /// </summary>
        private void CommitChat(V_visitors v)
        {
            try
            {

                //会话
                string WhereChat = " where vid=" + string.Format("{0}", v.id);
                // GetList takes a whole query: the chat lines stand in chatwords (the call passed only the condition).
                var chats = IDal.GetList<ChatWords>(SWTDBType.历史记录, "select * from chatwords" + WhereChat, new DynamicParameters()).Result;

                if (chats != null && chats.Count > 0)
                {
                    #region 会话
                    // SyncType "2" is shared with the visit and leave-message uploads; only the
                    // endpoint differs.
                    MsgModel MsgModel = new MsgModel();

                    MsgModel.SyncType = "2";

                    MsgModel.SiteId = PublicData.Instance.HistoryInitData.websiteid;
                    MsgModel.cid = v.cid;
                    MsgModel.sid = v.sid;
                    MsgModel.OpenTimestamp = TimestampHelper.DateTimeToUnix(CheckData.Check_DateTime(v.vtime));
                    MsgModel.SyncTime = DateTime.Now;

                    foreach (var c in chats)
                    {
                        // Leave messages go to their own endpoint and are not added to MsgList.
                        if (c.kind == 58)
                        {
                            CommitLeaveMessage(v, c);
                        }
                        else
                        {
                            MsgItem MsgItemModel = new MsgItem();

                            // The item is added before its fields are set; the list holds the
                            // reference, so the later assignments are what get serialized.
                            MsgModel.MsgList.Add(MsgItemModel);
                            // MsgId is the MD5 of site id, cid, sid, raw text and amendtime in
                            // Unix seconds. The time is rebuilt from its parts to drop fractional
                            // seconds, so the same line uploaded again yields the same id.
                            MsgItemModel.MsgId = PeldetraManager.GetMD5(MsgModel.SiteId + MsgModel.cid + MsgModel.sid + c.text +
                                TimestampHelper.DateTimeToUnix(new DateTime(c.amendtime.Year, c.amendtime.Month, c.amendtime.Day, c.amendtime.Hour, c.amendtime.Minute, c.amendtime.Second)));

                            // Maps the line's kind to MsgSource: 1 gives "0", 2 gives "1", 3 gives
                            // "2", and 26, 31 and 58 give "0"; any other kind leaves MsgSource as
                            // the model sets it.
                            switch (c.kind)
                            {
                                case 1:

                                    MsgItemModel.MsgSource = "0";

                                    break;
                                case 2:

                                    MsgItemModel.MsgSource = "1";

                                    break;
                                case 3:
                                    MsgItemModel.MsgSource = "2";
                                    break;
                                case 26:
                                    MsgItemModel.MsgSource = "0";
                                    break;
                                case 31:
                                    MsgItemModel.MsgSource = "0";
                                    break;
                                case 58:
                                    MsgItemModel.MsgSource = "0";
                                    break;
                            }
                            MsgItemModel.MsgType = "0";
                            MsgItemModel.MsgOperator = c.cw_operator;
                            MsgItemModel.MsgContent = c.text;

                            // Collected per line; only the first match of each kind is sent below.
                            List<string> chatContactPhoneLists = new List<string>(), chatContactWXLists = new List<string>();

                            if (MsgItemModel.MsgType == "0" && !string.IsNullOrEmpty(MsgItemModel.MsgContent))
                            {
                                // Searched with HTML tags removed, in a working copy that shrinks
                                // as matches are found.
                                var str_phone_mobile = MsgItemModel.MsgContent.RemoveHtmlTag();

                                #region 查询会话里是否包含电话

                                if (chatContactPhoneLists != null)
                                {
                                    // Mobile numbers first; each match is removed from the working
                                    // copy so the landline and patternWX passes cannot match the
                                    // same characters again.
                                    var phonetels = RegexMatches(str_phone_mobile, patternPhone);
                                    if (phonetels != null && phonetels.Count > 0)
                                    {
                                        chatContactPhoneLists.AddRange(phonetels);

                                        foreach (var ms in phonetels)
                                            str_phone_mobile = str_phone_mobile.Replace(ms, "");
                                    }
                                }

                                if (chatContactPhoneLists != null)
                                {
                                    // Landline numbers are sought only in what the mobile pass
                                    // left.
                                    var phonetels2 = RegexMatches(str_phone_mobile, patternLandlineTel);
                                    if (phonetels2 != null && phonetels2.Count > 0)
                                    {
                                        chatContactPhoneLists.AddRange(phonetels2);
                                        foreach (var ms in phonetels2)
                                            str_phone_mobile = str_phone_mobile.Replace(ms, "");
                                    }

                                }

                                if (chatContactWXLists != null)
                                {
                                    // patternWX runs last, on text from which both phone passes
                                    // have removed their matches.
                                    var WxList = RegexMatches(str_phone_mobile, patternWX);
                                    if (WxList != null && WxList.Count > 0)
                                    {
                                        chatContactWXLists.AddRange(WxList);
                                        foreach (var ms in WxList)
                                            str_phone_mobile = str_phone_mobile.Replace(ms, "");
                                    }

                                }

                                #endregion

                            }

                            // Either kind of contact sets IsLeftContact to "1"; a line with both
                            // gets PhoneInfo and WeiXinInfo.
                            if (chatContactPhoneLists.Count > 0)
                            {
                                MsgItemModel.IsLeftContact = "1";
                                MsgItemModel.PhoneInfo = chatContactPhoneLists[0];
                            }

                            if (chatContactWXLists.Count > 0)
                            {
                                MsgItemModel.IsLeftContact = "1";
                                MsgItemModel.WeiXinInfo = chatContactWXLists[0];
                            }

                            MsgItemModel.MsgTime = c.amendtime;

                            // Attachments sit in hidden HTML content marked by the attachment
                            // condition string: its second part is URL-decoded into Attachment,
                            // the hidden part is cut from the content, and the remaining tags are
                            // stripped from the text sent.
                            if (MsgItemModel.MsgContent.Contains(CommonStr.attachment_parse_conditions))
                            {
                                var ch = MsgItemModel.MsgContent.FetchHtmlHiddenContent();

                                if (ch != null)
                                    MsgItemModel.Attachment = HttpUtility.UrlDecode(ch.Item2);

                                MsgItemModel.MsgContent = MsgItemModel.MsgContent.RemoveHtmlHiddenContent();
                            }

                            MsgItemModel.MsgContent = MsgItemModel.MsgContent.RemoveHtmlTag();
                            #endregion
                        }

                    }


                    // Sent once per visitor after all lines; a visitor whose lines are all kind 58
                    // still posts here, with no MsgItems.
                    var MsgReceiveStr = CustomerHttpUtil.HttpPost(CustomerHttpUtil.serverHost + "/SWT/UpMsg", JsonConvert.SerializeObject(MsgModel, Newtonsoft.Json.Formatting.None));

                    if (!string.IsNullOrEmpty(MsgReceiveStr))
                    {
                        JObject obj1 = JObject.Parse(MsgReceiveStr);
                        if (obj1["status"].ToString() == "1")
                        {

                        }
                        else
                        {

                        }
                    }

                }

            }
            catch (Exception e)
            {
                Logger.debug(CommonStr.save_msg_excption + "\r\n", e);
            }
        }


        /// <summary>
        /// Posts one leave-message line. The text is parsed into label/value pairs, each label is
        /// matched by substring against the name, phone, email and message labels, and the post is
        /// made only if at least one field was filled.
        /// </summary>
        private void CommitLeaveMessage(V_visitors v, ChatWords c)
        {
            try
            {
                                LeaveMessageModel model = new LeaveMessageModel();

                                model.SyncType = "2";

                                model.SiteId = PublicData.Instance.HistoryInitData.websiteid;
                                model.cid = v.cid;
                                model.sid = v.sid;
                                model.OpenTimestamp = TimestampHelper.DateTimeToUnix(CheckData.Check_DateTime(v.vtime));
                                model.SyncTime = DateTime.Now;
                                model.MsgTime = c.amendtime;

                                JObject jsonObject = LeaveMessagedata(c.text);

                                bool fillSuccess = false;
                                // Labels are checked with separate ifs, so a later label matching
                                // the same field overwrites the earlier value, and one label may
                                // fill two fields.
                                jsonObject.Properties().ToList().ForEach(pp =>
                                {
                                    if (pp.Name.Contains(CommonStr.guest_name_other))
                                    {
                                        model.GuestName = pp.Value.ToString();
                                        fillSuccess = true;
                                    }
                                    if (pp.Name.Contains(CommonStr.telephone_other) || pp.Name.Contains(CommonStr.cellphone_other))
                                    {
                                        model.Phone = pp.Value.ToString();
                                        fillSuccess = true;
                                    }
                                    if (pp.Name.Contains(CommonStr.email_other))
                                    {
                                        model.Email = pp.Value.ToString();
                                        fillSuccess = true;
                                    }
                                    if (pp.Name.Contains(CommonStr.leave_message))
                                    {
                                        model.LeaveMessage = pp.Value.ToString();
                                        fillSuccess = true;
                                    }
                                });
                                if (fillSuccess)
                                {
                                    var MsgReceiveStr = CustomerHttpUtil.HttpPost(CustomerHttpUtil.serverHost + "/SWT/UpLeaveMsg", JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.None));

                                    if (!string.IsNullOrEmpty(MsgReceiveStr))
                                    {
                                        JObject obj1 = JObject.Parse(MsgReceiveStr);
                                        if (obj1["status"].ToString() == "1")
                                        {

                                        }
                                        else
                                        {

                                        }
                                    }
                                }
                                else
                                {

                                }

            }
            catch (Exception e)
            {
                Logger.debug(CommonStr.save_leavemsg_exception, e);
            }
        }



        /// <summary>
        /// Turns leave-message text into a JObject of key/value pairs. Each brace group is moved
        /// onto its own line, every line then yields an 'f' key and a 'v' value, and only lines
        /// where both are non-empty are kept.
        /// </summary>
        private JObject LeaveMessagedata(string text)
        {
            JObject jsonObject = new JObject();
            // The order matters: "\n\r" is folded first so it is not doubled by the "\n" to "\r\n"
            // step. Example: "{a}, {b}" becomes "{a},\r\n{b}" and then "\r\n{a},\r\n\r\n{b}".
            text = text.Replace("\n\r", "\n").Replace("\n", "\r\n").Replace("}, {", "},\r\n{").Replace("{", "\r\n{");
            string pattern = "(.*)";
            // '.' does not match '\n', so each match runs to the end of one line with its '\r'
            // kept and later trimmed; empty matches between breaks give empty keys and are
            // dropped.
            MatchCollection matchs = Regex.Matches(text, pattern);
            foreach (Match m in matchs)
            {
                string key = matchResultGetValue("f", m.Groups[1].Value.Trim());

                #region 处理json数据          
                string value = matchResultGetValue("v", m.Groups[1].Value.Trim());
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    // JObject.Add throws if the key is already present, which ends
                    // CommitLeaveMessage in its catch without posting.
                    jsonObject.Add(key, value);
                }
                #endregion
            }

            return jsonObject;
        }



        /// <summary>
        /// Returns the trimmed text between 'name':' and a closing '} on the line, joining all
        /// captures, or "" when name does not occur at all. The Contains test is only a
        /// single-letter check; the regex decides.
        /// </summary>
        private string matchResultGetValue(string name, string text)
        {
            string val = "";
            if (text.Contains(name))
            {
                // (.*) is greedy, so the capture runs to the last '} on the line. Example: for
                // name "v" and text {'v':'Tom'} the result is Tom.
                string pattern = "'" + name + "'\\:'(.*)'\\}";
                MatchCollection matchs = Regex.Matches(text, pattern);
                foreach (Match match in matchs)
                {
                    val += match.Groups[1].Value.Trim();
                }
                return val;
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Builds and posts the visit record. It is static, has no catch of its own and reads only
        /// the visitor row and shared site data; SwiEnum runs first because AppType and SourceType
        /// decide the Explain and channel fields below.
        /// </summary>
        private static void CommitVisitor(V_visitors v)
        {
            ChatModel model = new ChatModel();

            model.SyncType = "2";

            model.SiteId = PublicData.Instance.HistoryInitData.websiteid;
            model.cid = v.cid;
            model.sid = v.sid;

            SwiEnum(v, model);

                // Times are parsed from the row's strings: ChatTime falls back to the visit time
                // when chattime is empty, and an endtime that does not parse becomes
                // DateTime.MinValue.
                model.OpenTime = CheckData.Check_DateTime(v.vtime);

                DateTime dt;
                if (!string.IsNullOrEmpty(v.chattime))
                    model.ChatTime = CheckData.Check_DateTime(v.chattime);
                else
                    model.ChatTime = CheckData.Check_DateTime(v.vtime);

                if (DateTime.TryParse(v.endtime, out dt))
                    model.VisitEndTime = dt;
                else
                    model.VisitEndTime = DateTime.MinValue;

                //修复首次客服
                if (v.Operator == v.Operators)
                    model.FirstOperator = v.Operator;
                else
                    model.FirstOperator = v.Operators.Split('|')[0];

                // FirstOperator above is Operator when it equals Operators, otherwise the first
                // '|' segment of Operators; e.g. Operators "A|B" with Operator "B" gives "A".
                model.Operators = v.Operators;//客服
                model.LastOName = v.Operator;

                model.SearchKey = v.searchkey;

                #region 解析json
                // SourceType "2" sends an empty Explain; otherwise the URL-decoded explain is
                // reduced to its JSON part, and an empty explain leaves Explain unset.
                if (model.SourceType == "2")
                {
                    model.Explain = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(v.explain))
                    {
                        var result = HttpUtility.UrlDecode(v.explain);
                        model.Explain = RegexExtractJson(result);
                    }
                }
                #endregion

                model.CName = v.cname;
                model.Remark = v.remarks != null ? v.remarks : "";
                model.VisitSourceUrl = v.refer;
                model.FirstUrl = v.firstURl;
                model.SessionSourceUrl = v.pageurl;

                model.IP = v.ip;

                model.IpInfo = v.ipfrom1;
                model.IpLocation = v.ipfrom;
                model.Resolution = v.resolution;
                model.lng = v.lng;
                model.TimeZone = v.timezone;

                model.Device = v.vmobile.ToString();
                model.OS = v.os;
                model.Browser = v.browser;
                model.UA = v.useragent;

                model.SyncTime = DateTime.Now;


                // Channel fields are filled only for AppType 0, 1, 11 or 9 when SourceType is not
                // "2": 0 and 11 read the same peldetra and col1 columns, 1 reads extendfield4 to
                // extendfield7, and 9 sets no search or buy key.
                if (model.AppType == "0" && model.SourceType != "2") //百度推广
                {
                    model.ChannelType = v.peldetra_hobby;
                    model.ChannelAccountId = v.col1; //百度账户id
                    model.ChannelCreativeId = ""; //百度推广计划创意id
                    model.ChannelPlanId = ""; //百度推广计划id
                    model.ChannelSearchKey = v.peldetra_querykey; //关键词
                    model.ChannelBuyKey = v.peldetra_buykey; //买入词
                }
                else if (model.AppType == "1" && model.SourceType != "2") //先锋推广
                {
                    model.ChannelType = v.extendfield6; //渠道类型
                    model.ChannelAccountId = v.extendfield7; //账户ID
                    model.ChannelCreativeId = ""; //推广计划创意ID
                    model.ChannelPlanId = ""; //推广计划ID
                    model.ChannelSearchKey = v.extendfield4; //关键词
                    model.ChannelBuyKey = v.extendfield5; //买入词
                }
                else if (model.AppType == "11" && model.SourceType != "2") //广点通
                {
                    model.ChannelType = v.peldetra_hobby; //兴趣爱好频道ID
                    model.ChannelAccountId = v.col1; //在Colum1里面保存广点通账户id
                    model.ChannelCreativeId = ""; //推广计划创意ID
                    model.ChannelPlanId = ""; //推广计划ID
                    model.ChannelSearchKey = v.peldetra_querykey; //关键词
                    model.ChannelBuyKey = v.peldetra_buykey; //买入词
                }
                else if (model.AppType == "9" && model.SourceType != "2") //搜狗推广
                {
                    model.ChannelType = v.extendfield1; //兴趣爱好频道ID
                    model.ChannelAccountId = v.peldetra_extendfield8; //账户ID
                    model.ChannelCreativeId = v.peldetra_extendfield9; //推广计划创意ID
                    model.ChannelPlanId = v.peldetra_extendfield10; //推广计划ID
                }

                // Posted to /SWT/UpVisit. A reply that is not JSON or lacks status throws out of
                // this method, and with no catch here the exception reaches Task.WaitAll.
                string VisitReceiveStr = CustomerHttpUtil.HttpPost(CustomerHttpUtil.serverHost + "/SWT/UpVisit", JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.None));

                if (!string.IsNullOrEmpty(VisitReceiveStr))
                {
                    JObject json = JObject.Parse(VisitReceiveStr);
                    if (json["status"].ToString() == "1")
                    {

                    }
                    else
                    {

                    }
                }
        }

        /// <summary>
        /// Sets AppType and SourceType from extendfield3. Case "0" sets only AppType. Unknown codes
        /// fall back to peldetra_source and then to the eclick marker in sid.
        /// </summary>
        private static void SwiEnum(V_visitors v, ChatModel model)
        {
            #region 访客来源类型推送 1网站在线 2咨询对话   
            //SVR类型推送
            switch (v.extendfield3)
            {
                // Codes 0, 5 and 6 give AppType "11", 2 and 7 give "1", and 3 and 4 give "0";
                // SourceType "2" comes from 4, 5 and 7, and "0" from 2, 3 and 6.
                case "0":
                    model.AppType = "11";
                    break;
                case "2":
                    model.AppType = "1";
                    model.SourceType = "0";
                    break;
                case "3":
                    model.AppType = "0";
                    model.SourceType = "0";
                    break;
                case "4":
                    model.AppType = "0";
                    model.SourceType = "2";
                    break;
                case "5":
                    model.AppType = "11";
                    model.SourceType = "2";
                    break;
                case "6":
                    model.AppType = "11";
                    model.SourceType = "0";
                    break;
                case "7":
                    model.AppType = "1";
                    model.SourceType = "2";
                    break;
                default:


                    // A non-empty peldetra_source makes AppType "0". SourceType is set only for the two
                    // known values.
                    if (!v.peldetra_source.IsNullOrEmpty())
                    {
                        model.AppType = "0";
                        //访客来源类型 1网站在线 2咨询对话
                        if (v.peldetra_source == "在线咨询")
                            model.SourceType = "0";
                        else if (v.peldetra_source == "电邮咨询")
                            model.SourceType = "2";

                    }
                    //判断是否是eclick来源
                    if (v.sid.Contains("eclickfrom9"))
                    {
                        // The eclick checks are separate ifs run in order, so they override the
                        // peldetra_source result and each other: a sid holding both eclickfrom1
                        // and eclickfrom8 ends with AppType "88698". The test for eclickfrom1 also
                        // matches a sid containing eclickfrom10.
                        model.AppType = "2";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom0"))
                    {
                        model.AppType = "35548";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom1"))
                    {
                        model.AppType = "35348";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom2"))
                    {
                        model.AppType = "13438";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom3"))
                    {
                        model.AppType = "35400";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom4"))
                    {
                        model.AppType = "35442";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom5"))
                    {
                        model.AppType = "13444";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom6"))
                    {
                        model.AppType = "88738";
                        model.SourceType = "2";
                    }
                    if (v.sid.Contains("eclickfrom8"))
                    {
                        model.AppType = "88698";
                        model.SourceType = "2";
                    }

                    break;
            }
            #endregion
        }

    }
}
