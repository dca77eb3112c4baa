/*
 * Connects an embedded HTML chat page to the chat back end, one visitor session at a time. The
 * history methods read the visitor record, stored messages and chat status through the DAO
 * classes, serialize them with Json.NET and pass them to a page function through
 * UiHtmlContainer.ExecuteJavaScript, then write an API log row. Backspace imports a JSON history
 * array on a pool thread, may reopen a closed session or attach an agent, and sends the reloaded
 * history back to the page. SendChatMessage runs keyword and path matching on a background thread
 * and routes each match result into the POOL push containers. It then hands off to
 * HandleSendProcess, which keeps one countdown watchdog per session that applies the configured
 * reminder or auto-offline policy every half second. Shared state lives in static POOL members:
 * the image paths, push containers, AliveThreadCounter and LastSendMsgTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 获取访客会话历史记录并依次推送
        /// </summary>
        /// <param name="sessionid">访客会话Guid</param>
        /// <param name="pipeitype">接口类型</param>
        public void GetHistoryMessage(string sessionid, int pipeitype)
        {
            // Every step runs inside this try, including the database log that follows the page
            // push. An exception only adds a log line with ex.Message, so the caller never sees a
            // failure, and a failure in the log section does not undo a push already sent to the
            // page.
            try
            {
                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage]GetHistory-SessionId:{0}", sessionid));

                // All three reads below key on sessionid. The visitor record is read again later
                // for MasterType and VisitorMasterType in the log section, after the push has
                // already run.
                ModSwtVisitorInfo ModSwtVisitorInfo = DaoChatMsg.GetSwtVisitorInfomation(sessionid);

                List<ModChatMsgList> chatmsglist = DaoSwtHistory.GetVisitorMessageList(sessionid);

                ModChatStatus modChatStatus = DaoSwtHistory.GetVistorChatStatus(sessionid);

                // Each model is serialized with default Json.NET settings and spliced raw into the
                // script text below, so these strings have to remain valid JSON literals for the
                // page call to parse.
                string jsonchatmsglist = JsonConvert.SerializeObject(chatmsglist);

                string jsonmodel = JsonConvert.SerializeObject(modChatStatus);

                string modelvisitor = JsonConvert.SerializeObject(ModSwtVisitorInfo);

                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage]chatmsglist.Count:{0}", chatmsglist.Count));

                // POOL.MdImgs is a shared, lazily built set of status-icon URLs. The first caller
                // of either history method fills it, and every later call in both methods reuses
                // the same object.
                if (POOL.MdImgs == null)
                {
                    POOL.MdImgs = new ModSwtStatusImgPath()
                    {
                        CurrentInviteNewImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/current_invite_news.png"),
                        ExchangeToHumanImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/exchange_to_human.png"),
                        GoToChatImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/go_to_chat.png"),
                        NonSpeakingImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/non_speaking.png"),
                        OfflineImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/offline.png"),
                        ParticipateImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/participate.png"),
                        PositiveCloseImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_close.png"),
                        PositiveInviteMessageImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_invite_message.png"),
                        PositiveOfflineImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_offline.png"),
                        PositiveTalkImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_talk.png"),
                        StopPurposeCaseImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/stop_purpose_case.png"),
                        SupervisorControlImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/supervisor_control.png"),
                        TalkingImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/talking.png"),
                        WaitTalkLotsImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_talking_lots.png"),
                        WaitTalkLessImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_talking_less.png"),
                        WaitTransferImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_transfer.png")
                    };
                }

                string mdImagesjson = JsonConvert.SerializeObject(POOL.MdImgs);


                // The call argument is a JavaScript object literal. sessionid goes through
                // JsonConvert.ToString with a single-quote delimiter so quotes inside it are
                // escaped, pipeitype is written as a bare integer, and list, statusmodel,
                // modelvisitor and images are the raw JSON strings above. Example: sessionid ab'c
                // with pipeitype 2 gives
                // JsCallCsTalk_BackHistoryMessage({'sessionid':'ab\'c','pipeitype':2,...});
                string task = "JsCallCsTalk_BackHistoryMessage({'sessionid':" + JsonConvert.ToString(sessionid, '\'') + ",'pipeitype':" + pipeitype + ",'list':" + jsonchatmsglist + ",'statusmodel': " + jsonmodel + ",'modelvisitor':" + modelvisitor + ",'images':" + mdImagesjson + "});";

                // The script names the page function JsCallCsTalk_BackHistoryMessage, so renaming
                // that function in the page means changing the string built above.
                UiHtmlContainer.ExecuteJavaScript(task);

                #region 日志记录
                // An empty string is logged when the visitor's master type has no AppKey entry,
                // and also when the entry exists but holds null.
                var MasterKeys = "";

                var VisitorKeys = "";

                // ContainsKey guards the indexer, so a missing key leaves MasterKeys empty instead
                // of throwing; the inner null check then skips entries that exist but hold null.
                if (POOL.ConfigParam.AppKey.ContainsKey(ModSwtVisitorInfo.MasterType))
                {
                    if (POOL.ConfigParam.AppKey[ModSwtVisitorInfo.MasterType] != null)
                        MasterKeys = JsonConvert.SerializeObject(POOL.ConfigParam.AppKey[ModSwtVisitorInfo.MasterType], Formatting.None);
                }

                if (POOL.ConfigParam.AppKey.ContainsKey(ModSwtVisitorInfo.VisitorMasterType))
                {
                    if (POOL.ConfigParam.AppKey[ModSwtVisitorInfo.VisitorMasterType] != null)
                        VisitorKeys = JsonConvert.SerializeObject(POOL.ConfigParam.AppKey[ModSwtVisitorInfo.VisitorMasterType], Formatting.None);
                }


                // The loaded message list is turned into LocalImgQuery items here only to become
                // the last payload of the log row below.
                List<LocalImgQuery>_iplist= ImgUtil.ConvertToLocalImgQueryList(chatmsglist);
               

                // Positional log arguments are: session, source OTHER, a method tag, a route path,
                // action GET, the visitor master type, the visitor record twice, the whole
                // ConfigParam, the two AppKey JSON strings, the chat status and the image query
                // list. The tag is what tells this row apart from the 360 variant, which sends the
                // same route path.
                DaoLogger.LogApiChatToDB(
                     sessionid,
                     EnterSource.OTHER.ToString(),
                     "+ChatProcessor.GetHistoryMessage+",
                     "/ChatProcessor/GetHistoryMessage",
                     ACTTYPE.GET.ToString(),
                     ModSwtVisitorInfo.VisitorMasterType,
                      JsonConvert.SerializeObject(ModSwtVisitorInfo, Formatting.None),
                     JsonConvert.SerializeObject(ModSwtVisitorInfo, Formatting.None),
                     JsonConvert.SerializeObject(POOL.ConfigParam, Formatting.None),
                     MasterKeys,
                     VisitorKeys,
                     JsonConvert.SerializeObject(modChatStatus, Formatting.None),
                     JsonConvert.SerializeObject(_iplist, Formatting.None)
                    );


                #endregion

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack trace; sessionid is
                // included so the failure can be tied to its session.
                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage]-{0} ex:{1}", sessionid, ex.Message));
            }
        }

        /// <summary>
        /// Follows the same load, serialize, push and log sequence as GetHistoryMessage, with three
        /// differences. It first logs the content of up to 201 messages, it calls the page function
        /// JsCallCs360Talk_BackHistoryMessage, and its log row carries the
        /// +360ChatProcessor.GetHistoryMessage+ tag.
        /// </summary>
        public void GetHistoryMessage360(string sessionid, int pipeitype)
        {
            try
            {
                ErrorLog.AddLog(String.Format(" Net40历史消息[GetHistoryMessage360]GetHistory-SessionId:{0}", sessionid));

                ModSwtVisitorInfo ModSwtVisitorInfo = DaoChatMsg.GetSwtVisitorInfomation(sessionid);

                List<ModChatMsgList> chatmsglist = DaoSwtHistory.GetVisitorMessageList(sessionid);

                ModChatStatus modChatStatus = DaoSwtHistory.GetVistorChatStatus(sessionid);

                // Collects the message contents into one string for the error log, before any
                // serialization happens.
                System.Text.StringBuilder str = new System.Text.StringBuilder();
                int i = 0;
                foreach (var _item in chatmsglist)
                {
                    str.Append(_item.Content.Dump());
                    i++;
                    // The counter is raised before the test, so the break happens only after the
                    // 201st item has been appended: items 1 to 200 leave i at 1 to 200, and item
                    // 201 makes i equal 201, which is greater than 200. An empty list skips the
                    // loop and logs an empty Content.
                    if (i > 200)
                    {
                        break;
                    }
                }
                // The log label here reads GetHistoryMessage rather than GetHistoryMessage360, so
                // a search through the logs for this path needs both names.
                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage]Content:{0}", str.ToString()));


                string jsonchatmsglist = JsonConvert.SerializeObject(chatmsglist);

                string jsonmodel = JsonConvert.SerializeObject(modChatStatus);

                string modelvisitor = JsonConvert.SerializeObject(ModSwtVisitorInfo);

                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage360]chatmsglist.Count:{0}", chatmsglist.Count));

                // Shares POOL.MdImgs with GetHistoryMessage; whichever method runs first builds
                // the paths, and the other reuses them.
                if (POOL.MdImgs == null)
                {
                    POOL.MdImgs = new ModSwtStatusImgPath()
                    {
                        CurrentInviteNewImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/current_invite_news.png"),
                        ExchangeToHumanImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/exchange_to_human.png"),
                        GoToChatImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/go_to_chat.png"),
                        NonSpeakingImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/non_speaking.png"),
                        OfflineImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/offline.png"),
                        ParticipateImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/participate.png"),
                        PositiveCloseImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_close.png"),
                        PositiveInviteMessageImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_invite_message.png"),
                        PositiveOfflineImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_offline.png"),
                        PositiveTalkImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/positive_talk.png"),
                        StopPurposeCaseImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/stop_purpose_case.png"),
                        SupervisorControlImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/supervisor_control.png"),
                        TalkingImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/talking.png"),
                        WaitTalkLotsImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_talking_lots.png"),
                        WaitTalkLessImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_talking_less.png"),
                        WaitTransferImagePath = String.Format("file://{0}/Data/Image/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "only_image/wait_transfer.png")
                    };
                }

                string mdImagesjson = JsonConvert.SerializeObject(POOL.MdImgs);


                // Uses the same literal layout as the non-360 push; only the page function name
                // differs.
                string task = "JsCallCs360Talk_BackHistoryMessage({'sessionid':" + JsonConvert.ToString(sessionid, '\'') + ",'pipeitype':" + pipeitype + ",'list':" + jsonchatmsglist + ",'statusmodel': " + jsonmodel + ",'modelvisitor':" + modelvisitor + ",'images':" + mdImagesjson + "});";

                UiHtmlContainer.ExecuteJavaScript(task);

                #region 日志记录
                var MasterKeys = "";

                var VisitorKeys = "";

                // Uses the same AppKey lookup rule as the other variant: a missing key or a null
                // entry leaves the string empty.
                if (POOL.ConfigParam.AppKey.ContainsKey(ModSwtVisitorInfo.MasterType))
                {
                    if (POOL.ConfigParam.AppKey[ModSwtVisitorInfo.MasterType] != null)
                        MasterKeys = JsonConvert.SerializeObject(POOL.ConfigParam.AppKey[ModSwtVisitorInfo.MasterType], Formatting.None);
                }

                if (POOL.ConfigParam.AppKey.ContainsKey(ModSwtVisitorInfo.VisitorMasterType))
                {
                    if (POOL.ConfigParam.AppKey[ModSwtVisitorInfo.VisitorMasterType] != null)
                        VisitorKeys = JsonConvert.SerializeObject(POOL.ConfigParam.AppKey[ModSwtVisitorInfo.VisitorMasterType], Formatting.None);
                }


                List<LocalImgQuery> _iplist = ImgUtil.ConvertToLocalImgQueryList(chatmsglist);


                // The tag string marks this row as the 360 path, while the route path is the same
                // as in GetHistoryMessage.
                DaoLogger.LogApiChatToDB(
                     sessionid,
                     EnterSource.OTHER.ToString(),
                     "+360ChatProcessor.GetHistoryMessage+",
                     "/ChatProcessor/GetHistoryMessage",
                     ACTTYPE.GET.ToString(),
                     ModSwtVisitorInfo.VisitorMasterType,
                      JsonConvert.SerializeObject(ModSwtVisitorInfo, Formatting.None),
                     JsonConvert.SerializeObject(ModSwtVisitorInfo, Formatting.None),
                     JsonConvert.SerializeObject(POOL.ConfigParam, Formatting.None),
                     MasterKeys,
                     VisitorKeys,
                     JsonConvert.SerializeObject(modChatStatus, Formatting.None),
                     JsonConvert.SerializeObject(_iplist, Formatting.None)
                    );


                #endregion

            }
            catch (Exception ex)
            {
                // The label names GetHistoryMessage360, so failures from the two variants can be
                // told apart in the log.
                ErrorLog.AddLog(String.Format("历史消息[GetHistoryMessage360]-{0} ex:{1}", sessionid, ex.Message));
            }
        }

        /// <summary>
        /// Imports a visitor's history, sent from the page as a JSON array, and does all work on a
        /// pool thread; the method returns as soon as the work is queued. On that thread it may
        /// reopen a closed session, attach an agent, refresh the AI-search match path and push the
        /// stored history back to the page through JsCallCsTalk_BackspaceMessage.
        /// </summary>
        public void Backspace(string sessionid, string info, int pipeitype)
        {
            // This try covers only building the delegate and queuing it. Code inside the delegate
            // runs later on the pool thread, so exceptions thrown there do not reach this catch
            // block.
            try
            {
                ThreadStart ts = new ThreadStart(delegate
                {
                    ErrorLog.AddLog(String.Format("历史消息[Backspace]sessionId参数:{0} info参数:{1}", sessionid, info));

                    // A null payload becomes an empty array, which deserializes to an empty list
                    // and ends in the empty-history log branch.
                    if (info == null)
                        info = "[]";

                    // The fields read below from each item are tick, which is compared as a
                    // string, plus ctype, ismobile and ckt.
                    List<DouYinHistoryChatItem> alist = JsonConvert.DeserializeObject<List<DouYinHistoryChatItem>>(info);

                    if (alist != null && alist.Count > 0)
                    {
                        ModSwtVisitorInfo meinfo = DaoChatMsg.GetSwtVisitorInfomation(sessionid);

                        if (meinfo != null)
                        {
                            // Min over the string tick values compares them as strings, not
                            // numbers, and skips nulls. If every tick is null it returns null and
                            // the work stops here. Example: ticks "9" and "10" give "10" as the
                            // minimum, because '1' sorts before '9'.
                            string lastmsgid = alist.Min(m => m.tick);

                            if (lastmsgid == null)
                                return;

                            // Convert.ToInt64 throws FormatException for a tick that is not
                            // numeric, and that exception is raised on the pool thread.
                            long lltickminvalue = Convert.ToInt64(lastmsgid);

                            #region 存入DHC库
                            ErrorLog.AddLog(String.Format("历史消息[Backspace]info:{0} LastSstmsgid:{1} LastMsgId:{2}", info, meinfo.LastSstmsgid, lastmsgid));

                            // The raw JSON payload is stored under the visitor's SiteID before any
                            // filtering, so system and welcome items are stored as well.
                            DaoSwtDownHistory.InsertHCISToDBAsyncThreadSqlite(info, meinfo.SiteID);
                            #endregion

                            // DateTime.FromBinary reads the minimum tick as a DateTime.ToBinary
                            // value. Every model built below receives this one timestamp rather
                            // than its own tick time.
                            DateTime dateTime = DateTime.FromBinary(lltickminvalue);

                            // Sorts newest first by the string ordering of tick and drops null
                            // ticks before any items are converted.
                            List<DouYinHistoryChatItem> sublist = alist.OrderByDescending(m => m.tick)
                                                                          .Where(m => m.tick != null)
                                                                          .Select(m => m).ToList();

                            List<ModChatMsgList> modchatmsglist = new List<ModChatMsgList>();
                            int totalmessages = 0;
                            if (sublist != null)
                            {
                                totalmessages = sublist.Count;
                                // System and welcome items are removed before conversion, so they
                                // can neither stop the loop nor count toward the reopen test.
                                sublist.RemoveAll(c => c.ctype == "system" || c.ctype == "welcome");
                                foreach (DouYinHistoryChatItem _item in sublist)
                                {
                                    // The loop stops at the first item whose ismobile prints as
                                    // "0", so only the items before it in newest-first order are
                                    // converted. Example: ismobile values 1, 1, 0, 1 give two
                                    // models. A null ismobile does not equal "0" and does not stop
                                    // the loop.
                                    if (Convert.ToString(_item.ismobile) == "0")
                                        break;
                                    else
                                    {
                                        // Models are marked as robot-sent, read and not revoked,
                                        // under POOL.CurrentMasterType; MsgId keeps the item's
                                        // tick and Content takes ckt.
                                        var model = new ModChatMsgList
                                        {
                                            SessionId = sessionid,
                                            SendFrom = SEND_FROM.ROBOT_SELF,
                                            Content = _item.ckt,
                                            AreadySubmitZhiShiKu = "0",
                                            MsgSource = MessageSource.Default,
                                            MasterType = POOL.CurrentMasterType,
                                            Times = dateTime,
                                            MsgId = _item.tick,
                                            MessageStatus = MessageStatus.Readed,
                                            HasRead = ReadStatus.Readed,
                                            Revoke = Undo.NotRevoke
                                        };
                                        // In the code that follows, modchatmsglist is consulted
                                        // only through its Count, which decides whether a closed
                                        // session is reopened.
                                        modchatmsglist.Add(model);
                                    }
                                }
                            }

                            ModSwtPoolSyncItem modswtpoolsyncitem = new ModSwtPoolSyncItem();

                            //cs承接状态状态为客户离线，遍历官网聊天记录，如果存在聊天内容，则会话重现
                            if (meinfo.SessionStatus == ENM.SessionStatus.CustomerCloseChatSure || meinfo.SessionStatus == ENM.SessionStatus.CustomerCloseChat)
                            {
                                //客户会话没重现。此时聊天记录里面若还有记录，则会话重现，发起会话锁，获取cs信息，并存入当前会话
                                if (modchatmsglist.Count > 0)
                                {
                                    string SiteID = meinfo.SiteID;

                                    #region Pool参数透传
                                    // These two assignments are replaced by the TryGetValue below,
                                    // because the out argument always overwrites
                                    // modswtpoolsyncitem and the object created above is dropped.
                                    modswtpoolsyncitem.SessionId = sessionid;

                                    var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                    modswtpoolsyncitem.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                    // Prefers a push item kept for this session; when none comes
                                    // back, the robot window's entry in CachePoolPushContainer is
                                    // used. The window comes from the session's tracking record,
                                    // or POOL.CURRENT_ROBOT_WINDOW when that record is null.
                                    POOL.WxPoolPushContainer.TryGetValue(sessionid, out modswtpoolsyncitem);

                                    if (modswtpoolsyncitem == null)
                                    {
                                        modswtpoolsyncitem = POOL.CachePoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                    }

                                    // These writes change the object held in the container, so any
                                    // other user of that session or window entry sees the new
                                    // SessionId, SessionType, SiteId and MessageType.
                                    modswtpoolsyncitem.SessionId = sessionid;
                                    modswtpoolsyncitem.SessionType = SessionType.USER_TO_ROBOT;
                                    modswtpoolsyncitem.SiteId = SiteID;
                                    modswtpoolsyncitem.MessageType = RequestMessageType.ROBOT_CONNECT;

                                    #endregion
                                    // _sid and _nick identify the visitor for the agent-history
                                    // lookup. For the eleven VisitorMasterType codes listed, they
                                    // come from VisitorOpenId and VisitorNickName; for any other
                                    // value _sid falls back to the session id and _nick stays
                                    // empty. The comparisons are exact and case-sensitive.
                                    string _sid = "", _nick = "";

                                    if (meinfo.VisitorMasterType == "WX")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "DY")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "KS")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "BD")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "BDH5")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "QQ")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "360")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "58")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "KW")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "WY")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else if (meinfo.VisitorMasterType == "WB")
                                    {
                                        _sid = meinfo.VisitorOpenId;
                                        _nick = meinfo.VisitorNickName;
                                    }
                                    else
                                    {
                                        _sid = sessionid;
                                    }


                                    #region 寻找上一次客服  则会话重现
                                    // A cached record of a previous agent for this visitor decides
                                    // which of the two reconnect requests below is made.
                                    CSHistoryRecord cshistoryrecord = DaoRobot.GetCSHistoryRecordFromCache(_nick, _sid);
                                    if (cshistoryrecord != null)
                                    {
                                        // The client type defaults to PC and becomes Mobile only
                                        // when ClientInfo contains the exact, case-sensitive
                                        // substring Mobile.
                                        string _clientType = "PC";

                                        if (!String.IsNullOrEmpty(meinfo.ClientInfo))
                                        {
                                            if (meinfo.ClientInfo.Contains("Mobile"))
                                                _clientType = "Mobile";
                                        }

                                        // When there was a previous agent, the record is saved
                                        // again, the master API is asked to reconnect to that
                                        // AssignAdminId with the last flag set to true, and the
                                        // agent is then synchronized to the session.
                                        DaoRobot.InsertOrUpdateCSHistoryRecord(cshistoryrecord);
                                        DaoRobot.RequestMasterAPI(sessionid, modswtpoolsyncitem, _nick, _sid, _clientType, cshistoryrecord.AssignAdminId, meinfo.MasterType, meinfo.Session_Serial, true, out Dictionary<string, string> rd);
                                        DaoRobot.AsyncSynchronizeCSToSession(cshistoryrecord.AssignAdminId, sessionid);
                                    }
                                    else
                                    {
                                        string _clientType = "PC";

                                        if (!String.IsNullOrEmpty(meinfo.ClientInfo))
                                        {
                                            if (meinfo.ClientInfo.Contains("Mobile"))
                                                _clientType = "Mobile";
                                        }

                                        // With no previous agent, the request goes out with an
                                        // empty admin id and the flag false, and no agent sync
                                        // follows.
                                        DaoRobot.RequestMasterAPI(sessionid, modswtpoolsyncitem, _nick, _sid, _clientType, "", meinfo.MasterType, meinfo.Session_Serial, false, out Dictionary<string, string> rd);
                                    }
                                    #endregion   
                                }
                            }

                            // Uses the status read at the start of the work. A session handled by
                            // the reopen block above had one of the close statuses, so it does not
                            // enter this block.
                            if (meinfo.SessionStatus == ENM.SessionStatus.ONLINE || meinfo.SessionStatus == ENM.SessionStatus.TOHUMAN)
                            {
                                //当前会话状态为机器人客服在线,正在排队，cs还未取到，投递寻址消息
                                if (meinfo.SessionStatus == SessionStatus.ONLINE)
                                {
                                    // Only an ONLINE session that has no agent yet is given one
                                    // from POOL.GT_LR_UserAssignAdmin.
                                    if (meinfo.AssignAdminId == null)
                                    {
                                        var _ttrw = POOL.GT_LR_UserAssignAdmin.Where(m => m.SessionId == sessionid).ToList();

                                        if (_ttrw != null)
                                        {
                                            foreach (var _ttitem in _ttrw)
                                            {
                                                if (_ttitem != null)
                                                {
                                                    // The first entry for the session fills
                                                    // AssignAdminId; later entries are copied only if
                                                    // they carry the same AdminId, so the first agent
                                                    // wins. Example: entries A, B, A give agent A, with
                                                    // nickname and photo taken from the last A.
                                                    if (meinfo.AssignAdminId == null || meinfo.AssignAdminId == "" || meinfo.AssignAdminId == _ttitem.AdminId)
                                                    {
                                                        meinfo.AssignAdminId = _ttitem.AdminId;
                                                        meinfo.AssignNickName = _ttitem.AdminNickName;
                                                        meinfo.AssignPhotoUrl = _ttitem.AdminPhotoUrl;
                                                        meinfo.AssignSex = "";
                                                    }
                                                }
                                            }
                                        }

                                        // The agent is synchronized and the visitor record saved
                                        // only when an agent was actually found.
                                        if (meinfo.AssignAdminId != null)
                                        {
                                            DaoRobot.AsyncSynchronizeCSToSession(meinfo.AssignAdminId, meinfo.SessionId);
                                            DaoSwtHistory.UpdateVisitorInformation(meinfo);
                                        }
                                    }
                                }
                                // For a TOHUMAN session with an agent, the access form is shown,
                                // the agent is synchronized and the visitor record saved, and then
                                // the agent's load is checked.
                                if (meinfo.SessionStatus == SessionStatus.TOHUMAN)
                                {
                                    if (meinfo.AssignAdminId != null)
                                    {
                                        SystemPara.FormShowAccessSessionWithReqDel(meinfo.SessionId, meinfo.AssignAdminId);

                                        DaoRobot.AsyncSynchronizeCSToSession(meinfo.AssignAdminId, meinfo.SessionId);

                                        DaoSwtHistory.UpdateVisitorInformation(meinfo);

                                        CSInfo csModel = DaoCsInfo.GetCsInfoFromCacheSecond(meinfo.AssignAdminId);

                                        // When the agent already serves at least MaxServeVisitor
                                        // visitors, the session status is set to
                                        // CustomerCloseChat. Example: Count 5 with MaxServeVisitor
                                        // 5 closes the session, while Count 4 leaves it open.
                                        if (csModel.Count >= csModel.MaxServeVisitor)
                                        {
                                            DaoSwtHistory.UpdateVisitorSessionStatus(sessionid, SessionStatus.CustomerCloseChat);
                                        }
                                    }
                                }
                            }

                            // The result has three states. true marks the session's match path for
                            // AI search; false and null both only call Wait(100) on
                            // OnlyMatchResetButonLoader and differ only in their log text.
                            bool? isMartAgingAppSearch = DaoRobot.ExistMatchContentWizeData(sessionid);

                            if (isMartAgingAppSearch == true)
                            {
                                ErrorLog.AddLog("[存在匹配路径]");
                                POOL.SetMatchPathForAISearch(sessionid);
                            }
                            else if (isMartAgingAppSearch == null)
                            {
                                ErrorLog.AddLog("[不存在匹配路径]");
                                POOL.OnlyMatchResetButonLoader.Wait(100);
                            }
                            else
                            {
                                ErrorLog.AddLog("[条件不满足]");
                                POOL.OnlyMatchResetButonLoader.Wait(100);
                            }

                            // The list is reloaded from the database rather than built from the
                            // imported items, then reversed in place. The page push and the video
                            // forwarder both receive this reversed order.
                            List<ModChatMsgList> entitylist = DaoSwtHistory.GetVisitorMessageList(sessionid);

                            entitylist.Reverse();

                            string jsonchatmsglist = JsonConvert.SerializeObject(entitylist);

                            // Uses the same literal layout as the history push, with sessionid
                            // quote-escaped, but carries no status, visitor or image fields.
                            string task = "JsCallCsTalk_BackspaceMessage({'sessionid':" + JsonConvert.ToString(sessionid, '\'') + ",'pipeitype':" + pipeitype + ",'list':" + jsonchatmsglist + "});";

                            UiHtmlContainer.ExecuteJavaScript(task);

                            #region  历史聊天记录的视频推流
                            // Runs after the page push and uses the same reversed list.
                            DaoJanus.JanusCreateAndRequestForwarderForHistoryMsg(sessionid, entitylist);
                            #endregion
                        }
                        else
                        {
                            // Reached when the payload held items but no visitor record exists for
                            // sessionid; nothing is stored or pushed.
                            ErrorLog.AddLog(String.Format("{0} 该会话不存在", sessionid));
                        }
                    }
                    else
                    {
                        ErrorLog.AddLog(String.Format("{0} 该会话历史聊天记录为空", sessionid));
                    }
                });

                // ts.Invoke runs the delegate synchronously on the pool thread that picks up this
                // work item.
                SafeThreadPool.QueueUserWorkItem(s =>
                { ts.Invoke(); });

            }
            catch (Exception ex)
            {
                // The log line labels itself CALL_BACK and includes the raw info payload alongside
                // the exception message.
                ErrorLog.AddLog(String.Format(" 向JS传值-Backspace{0}JSON:{1}TEXT:{2}Exception:{3}", sessionid, info, "CALL_BACK", ex.Message));
            }
        }


        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sessionid">会话Guid</param>
        /// <param name="info">object类型的JSON格式</param>
        /// <param name="pipeitype">功能发送的类型</param>
        public void SendChatMessage(string sessionid, string info, int pipeitype)
        {
            // Logged before any validation, so a call with empty arguments still leaves a trace in
            // the log.
            ErrorLog.AddLog(String.Format("Talk SendChatMessage Sessionid为空:{0} info為空:{1} pipeitype为空:{2}", sessionid, info, pipeitype));
            // A null or empty sessionid or info returns at once, with no matching, no watchdog and
            // no page callback.
            if (String.IsNullOrEmpty(sessionid) || String.IsNullOrEmpty(info))
                return;

            try
            {
                // The cast to JObject throws InvalidCastException when info is a JSON array or a
                // scalar, and malformed text throws a Json.NET reader exception; both land in the
                // catch at the end.
                JObject jo = (JObject)JsonConvert.DeserializeObject(info);

                Newtonsoft.Json.Linq.JToken jUser;

                string content = string.Empty;
                string msgid = string.Empty;

                // Read once on the calling thread and captured by the matching thread. When it is
                // null, args[2] is empty and the matching thread returns early.
                ModSwtVisitorInfo _ModSwtVisitorInfo = DaoChatMsg.GetSwtVisitorInfomation(sessionid);
                if (jo.TryGetValue("content", out jUser))
                {
                    content = jUser.Value<string>();
                    // Argument slots are: 0 content, 1 sessionid, 2 the visitor's FirstURL, 3 the
                    // visitor's FromLink, and 4 to 6 empty strings. A null visitor record gives
                    // empty URLs.
                    string[] _args = { content, sessionid, _ModSwtVisitorInfo == null ? "" : _ModSwtVisitorInfo.FirstURL, _ModSwtVisitorInfo == null ? "" : _ModSwtVisitorInfo.FromLink, "", "", "" };
                    Thread thrard = new Thread(delegate (object o)
                    {
                        string[] args = (string[])o;

                        // The worker gives up when the content or FirstURL is empty, so a visitor
                        // with no recorded first URL is never matched.
                        if (String.IsNullOrEmpty(args[0]))
                        {
                            return;
                        }

                        if (String.IsNullOrEmpty(args[2]))
                        {
                            return;
                        }

                        if (_ModSwtVisitorInfo != null)
                        {
                            // Matching runs only when the visitor's MasterType and VisitorSource
                            // map to an entry whose IsMatchInterface is set.
                            var _V = VisitorVariateItem.GetVisitorVariateItem(_ModSwtVisitorInfo.MasterType, _ModSwtVisitorInfo.VisitorSource);
                            if (_V.IsMatchInterface)
                            {
                                bool flag = false;

                                // The |atef| marker in the content selects the direct
                                // robot-connect branch below instead of CompareMatchWords.
                                if (args[0].Contains("|atef|"))
                                {
                                    flag = true;
                                }

                                string keyword = "";
                                // A failure in GetMatchWords is swallowed and leaves keyword as an
                                // empty string, which still passes the null check below.
                                try
                                {
                                    keyword = DaoMatchContentPath.GetMatchWords(args[0]);
                                }
                                catch
                                { }

                                if (keyword != null)
                                {
                                    // All matching below requires IsPathApiWithTotalUrl to be YES;
                                    // with any other setting the message is not matched.
                                    if (POOL.ConfigParam.IsPathApiWithTotalUrl == EnmWhetherPath.YES)
                                    {
                                        // The last web path prefers FromLink and falls back to
                                        // FirstURL when FromLink is empty.
                                        string _lastwebpath = "";

                                        if (!String.IsNullOrEmpty(args[3]))
                                        {
                                            _lastwebpath = args[3];
                                        }
                                        else
                                        {
                                            _lastwebpath = args[2];
                                        }
                                    
                                        List<MatchUrlRequestProcess> m = null;

                                        // m receives a list from the in-memory cache; when it is
                                        // null, nothing below this point runs for the message.
                                        DaoMatchContentPath.InMemoryQueryReceiveMatchPathFromCache(out m);

                                        if (m != null)
                                        {
                                            // Keeps only the cache entries whose KeyWords equal
                                            // the extracted keyword. m is then passed to
                                            // CompareMatchWords, and its first remaining entry
                                            // supplies the NonPath reply.
                                            m.RemoveAll(c => c.KeyWords != keyword);

                                            // Records the match together with the fixed value 0.9
                                            // and the |atef| flag before either branch below runs.
                                            DaoMatchWebPath.InsertMatchWithTotalUrlWithSystemLog(sessionid, _lastwebpath, content, keyword, flag, 0.9, args[6], out bool flag6);

                                            DaoSwtHistory.UpdateOverrideFirstURL(sessionid, args[6]);

                                            // When the marker is present, a robot message with
                                            // ComputerText content is stored, the visitor record
                                            // is read again, and a robot-connect push item is
                                            // registered on the IPC sync pipe.
                                            if (flag)
                                            {
                                                ErrorLog.AddLog(String.Format("存在关键字:{0}", keyword));
                                                ModChatMsgList _entity = new ModChatMsgList();
                                                _entity.HasRead = ReadStatus.Readed;
                                                _entity.HasImgContent = HasImgContent.NO;
                                                _entity.Times = DateTime.Now;
                                                _entity.IsGetAccess = IsGetAccess.NO;
                                                _entity.ReCallMsgId = string.Empty;
                                                _entity.SendFrom = SEND_FROM.ROBOT_SELF;
                                                _entity.SessionId = sessionid;
                                                _entity.MasterType = POOL.CurrentMasterType;
                                                _entity.AreadySubmitZhiShiKu = "0";

                                                _entity.Content = MachineUtils.ComputerText();

                                                DaoChatMsg.InsertChatMsgListToDB(new List<ModChatMsgList>() { _entity });

                                                // Read again so that GeRenQrCode below reflects the
                                                // record as it stands after the insert.
                                                _ModSwtVisitorInfo = DaoChatMsg.GetSwtVisitorInfomation(sessionid);

                                                ModSwtPoolSyncItem item = new ModSwtPoolSyncItem();

                                                var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                                item.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                                // As in Backspace, the out argument replaces the
                                                // object created above; a session-specific item is
                                                // preferred, and the window's cached item is the
                                                // fallback.
                                                POOL.WxPoolPushContainer.TryGetValue(sessionid, out item);

                                                if (item == null)
                                                {
                                                    item = POOL.CachePoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                                }

                                                item.GeRenQrCode = _ModSwtVisitorInfo.GeRenQrCode;
                                                item.SessionId = sessionid;
                                                item.MessageType = RequestMessageType.ROBOT_CONNECT;
                                                // PushData is cleared on the container's item before
                                                // it is refilled, so whatever it held before is
                                                // lost.
                                                item.PushData.Clear();

                                                foreach (var _item in POOL.GT_WX_QrItems)
                                                {
                                                    // Keeps QR items whose PushUrl ends with MASTER_URL
                                                    // plus a slash or equals MASTER_URL exactly; the
                                                    // NoConnectedCs branch instead accepts any PushUrl
                                                    // that ends with MASTER_URL.
                                                    if (_item.PushUrl.EndsWith(string.Format("{0}/", SystemPara.MASTER_URL)) || _item.PushUrl == SystemPara.MASTER_URL)
                                                    {
                                                        item.PushData.Add(_item);
                                                    }
                                                }

                                                // With two or more matches the first one is dropped,
                                                // and a single match is kept. Example: three matches
                                                // leave two, and one match leaves one.
                                                if (item.PushData.Count > 1)
                                                {
                                                    item.PushData.RemoveAt(0);
                                                }

                                                // PipeForceSyncItems is indexed by the integer value
                                                // of POOL.IPC_SYNCTYPE; the true argument is passed
                                                // through to RegisterPipe unchanged.
                                                POOL.PipeForceSyncItems[(int)POOL.IPC_SYNCTYPE].RegisterPipe(item, true);
                                            }
                                            else
                                            {
                                                // A hung-up session is moved to CustomerCloseChat in
                                                // the database before matching, while the in-memory
                                                // _ModSwtVisitorInfo still shows HangUp.
                                                if (_ModSwtVisitorInfo.SessionStatus == SessionStatus.HangUp)
                                                {
                                                    DaoSwtHistory.UpdateVisitorSessionStatus(sessionid, SessionStatus.CustomerCloseChat);
                                                }

                                                // MatchRequestPath receives the session id, the
                                                // content, the session id again, the machine SnapNo,
                                                // the filtered list m, FromLink, FirstURL, FromLink
                                                // again and an empty slot. The returned RetureResult
                                                // picks exactly one of the branches below.
                                                RetureResult reInt = DaoMatchWebPath.CompareMatchWords(new MatchRequestPath(sessionid,
                                                                                                                            args[0],
                                                                                                                            args[1],
                                                                                                                            MachineUtils.MachineInfo.SnapNo,
                                                                                                                            m,
                                                                                                                            args[3],
                                                                                                                            args[2],
                                                                                                                            args[3],
                                                                                                                            args[4]));

                                                if (reInt == RetureResult.MatchUrlRobotSpeak || reInt == RetureResult.WordsRobotSpeak)
                                                {
                                                    if (reInt == RetureResult.MatchUrlRobotSpeak)
                                                    {
                                                        // Unmatched questions are recorded only when
                                                        // PathChoiceStandard is ON; the last argument is the
                                                        // fixed value 3.
                                                        if (EnmWhetherPath.ON == POOL.ConfigParam.PathChoiceStandard)
                                                        {
                                                            DaoSwtDataFix.InsertRobotUnknowQuestionToDBCacheAsyncThread(args[1],
                                                                                                                            args[0],
                                                                                                                            MachineUtils.MachineInfo.SnapNo,
                                                                                                                            args[2],
                                                                                                                            args[3],
                                                                                                                            args[4],
                                                                                                                            args[5],
                                                                                                                            3
                                                                                                                            );
                                                        }
                                                    }

                                                    if (reInt == RetureResult.WordsRobotSpeak)
                                                    {
                                                        // Looks up keyword reply content by args[6] and,
                                                        // when an entry is found, records the visitor's
                                                        // keyword reply under its Seq.
                                                        KeywordReplyContentPool m1 = DaoMatchContentPath.InMemoryMatchKeywordReplyContentFromCache(args[6]);

                                                        if (m1 != null)
                                                        {
                                                            DaoMatchWebPath.InsertVisitorMatchKeywordReplyContent(keyword, m1.Seq, args[0], args[1]);
                                                        }
                                                    }
                                                }
                                                else if (reInt == RetureResult.NoConnectedCs)
                                                {
                                                    // With no agent connected, this builds the same
                                                    // robot-connect push as the |atef| branch, but
                                                    // filters PushUrl with the looser EndsWith test.
                                                    ModSwtPoolSyncItem item = new ModSwtPoolSyncItem();

                                                    var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                                    item.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                                    POOL.WxPoolPushContainer.TryGetValue(sessionid, out item);

                                                    if (item == null)
                                                    {
                                                        item = POOL.CachePoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                                    }

                                                    item.GeRenQrCode = _ModSwtVisitorInfo.GeRenQrCode;
                                                    item.SessionId = sessionid;
                                                    item.MessageType = RequestMessageType.ROBOT_CONNECT;
                                                    item.PushData.Clear();

                                                    foreach (var _item in POOL.GT_WX_QrItems)
                                                    {
                                                        if (_item.PushUrl.EndsWith(SystemPara.MASTER_URL) || _item.PushUrl.EndsWith(String.Format("{0}/", SystemPara.MASTER_URL)))
                                                        {
                                                            item.PushData.Add(_item);
                                                        }
                                                    }

                                                    // Uses the same drop-first rule as the |atef|
                                                    // branch: a single match is kept, and two or more
                                                    // lose their first entry.
                                                    if (item.PushData.Count > 1)
                                                    {
                                                        item.PushData.RemoveAt(0);
                                                    }

                                                    POOL.PipeForceSyncItems[(int)POOL.IPC_SYNCTYPE].RegisterPipe(item, true);
                                                }
                                                else if (reInt == RetureResult.OtherReason)
                                                {
                                                    ErrorLog.AddLog(string.Format("RetureResult.OtherReason"));
                                                }
                                                else if (reInt == RetureResult.URLException)
                                                {
                                                    ErrorLog.AddLog("RetureResult.URLException");
                                                }
                                                else if (reInt == RetureResult.DontMatchTheConditions)//文本无匹配项
                                                {
                                                    // When the visitor record asks for a dialogue, an
                                                    // AISEARCH_OVER_CALLBACK message with empty content
                                                    // is sent through the pipe, carrying the
                                                    // aix_mjhx_wzblpp script. Otherwise the same script
                                                    // is run directly in the local page.
                                                    if (_ModSwtVisitorInfo.DownDialogue == DownShowDialogue.SHOW_DIALOGUE)
                                                    {
                                                        if (EnmWhetherPath.ON == POOL.ConfigParam.PathChoiceStandard)
                                                        {
                                                            DaoSwtDataFix.InsertRobotUnknowQuestionToDBCacheAsyncThread(args[1],
                                                                                                                        args[0],
                                                                                                                        MachineUtils.MachineInfo.SnapNo,
                                                                                                                        args[2],
                                                                                                                        args[3],
                                                                                                                        args[4],
                                                                                                                        args[5],
                                                                                                                        3
                                                                                                                        );
                                                        }
                                                        ModWTSendMsg item = new ModWTSendMsg();

                                                        var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                                        item.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                                        // Uses the same lookup order as the push items, but
                                                        // against the WT send-message containers.
                                                        POOL.WxPoolWTSendMsgContainer.TryGetValue(sessionid, out item);

                                                        if (item == null)
                                                        {
                                                            item = POOL.CacheWTSengMsgPoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                                        }

                                                        item.Content = "";

                                                        item.SessionId = sessionid;

                                                        item.MessageType = RequestMessageType.AISEARCH_OVER_CALLBACK;

                                                        RobotResponseJavaScriptPath js = POOL.GT_LR_JavaScripts.Where(p => p.DOMPath == "aix_mjhx_wzblpp").FirstOrDefault();

                                                        // When no loaded script has that DOMPath, nothing is
                                                        // registered and the visitor gets no callback.
                                                        if (js != null)
                                                        {
                                                            item.JS = JavaScriptPathKVItem.GetJavaScriptPathKVItem(js.JavaScriptPath);

                                                            POOL.PipeForceSyncItems[(int)POOL.IPC_SYNCTYPE].RegisterPipe(item, true);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        RobotResponseJavaScriptPath js = POOL.GT_LR_JavaScripts.Where(p => p.DOMPath == "aix_mjhx_wzblpp").FirstOrDefault();

                                                        if (js != null)
                                                        {
                                                            UiHtmlContainer.ExecuteJavaScript(js.JavaScriptPath);
                                                        }
                                                    }
                                                }
                                                else if (reInt == RetureResult.NonPath)
                                                {
                                                    ModWTSendMsg _item = new ModWTSendMsg();

                                                    var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                                    _item.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                                    POOL.WxPoolWTSendMsgContainer.TryGetValue(sessionid, out _item);

                                                    if (_item == null)
                                                    {
                                                        _item = POOL.CacheWTSengMsgPoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                                    }

                                                    // NonPath replies with the ReplyText of the first
                                                    // keyword-filtered cache entry, or with empty
                                                    // content when none remain.
                                                    _item.Content = m.Count > 0 ? m[0].ReplyText : "";
                                                    _item.SessionId = sessionid;
                                                    _item.MessageType = RequestMessageType.AISEARCH_OVER_CALLBACK;
                                                    POOL.PipeForceSyncItems[(int)POOL.IPC_SYNCTYPE].RegisterPipe(_item, true);
                                                }
                                                else if (reInt == RetureResult.RobotException)
                                                {
                                                    ErrorLog.AddLog(string.Format("RetureResult.RobotException{0}", "字符串匹配而发生的异常类型"));
                                                }
                                                else if (reInt == RetureResult.ZuHe)
                                                {
                                                    // ZuHe first records the keyword reply the same way
                                                    // as WordsRobotSpeak, then sends a robot-connect
                                                    // push.
                                                    KeywordReplyContentPool m1 = DaoMatchContentPath.InMemoryMatchKeywordReplyContentFromCache(args[6]);

                                                    if (m1 != null)
                                                    {
                                                        DaoMatchWebPath.InsertVisitorMatchKeywordReplyContent(keyword, m1.Seq, args[0], args[1]);
                                                    }

                                                    string _s = SystemPara.MASTER_URL + "/";

                                                    ModSwtPoolSyncItem item = new ModSwtPoolSyncItem();

                                                    var rw = DaoTaskSession.GetSessionTackingRobotWindow(sessionid);

                                                    item.RobotWindow = rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow;

                                                    POOL.WxPoolPushContainer.TryGetValue(sessionid, out item);

                                                    if (item == null)
                                                    {
                                                        item = POOL.CachePoolPushContainer[rw == null ? POOL.CURRENT_ROBOT_WINDOW : rw.RobotWindow];
                                                    }

                                                    item.PushData.Clear();

                                                    foreach (var _itemT in POOL.GT_WX_QrItems)
                                                    {
                                                        if (_itemT.PushUrl.EndsWith(SystemPara.MASTER_URL) || _itemT.PushUrl.EndsWith(_s))
                                                        {
                                                            item.PushData.Add(_itemT);
                                                        }
                                                    }

                                                    item.GeRenQrCode = _ModSwtVisitorInfo.GeRenQrCode;
                                                    item.SessionId = sessionid;
                                                    item.MessageType = RequestMessageType.ROBOT_CONNECT;

                                                    // This branch drops the first match whenever there
                                                    // is at least one, and registers only in that case.
                                                    // One match therefore registers an empty PushData,
                                                    // and zero matches register nothing.
                                                    if (item.PushData.Count >= 1)
                                                    {
                                                        item.PushData.RemoveAt(0);
                                                        POOL.PipeForceSyncItems[(int)POOL.IPC_SYNCTYPE].RegisterPipe(item, true);
                                                    }
                                                }
                                                else if (reInt == RetureResult.CanNotMatch)
                                                {
                                                    // The unmatched question text is only logged; no
                                                    // push or reply follows.
                                                    ErrorLog.AddLog(String.Format(" 客户问题无法照常匹配 问题-{0}", content));
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                            // Runs for every message that has a visitor record, whether or not
                            // matching ran; only a true result sets the AI-search match path.
                            bool? isMartAgingAppSearch = DaoRobot.ExistMatchContentWizeData(sessionid);

                            if (isMartAgingAppSearch == true)
                            {
                                POOL.SetMatchPathForAISearch(sessionid);
                            }

                        }

                    }); // 创建线程并指定线程要执行的方法

                    // A background thread does not keep the process alive. It is started with the
                    // args array as its state object.
                    thrard.IsBackground = true;//设置后台线程
                    thrard.Start(_args);//启动线程
                }


                // msgid is read after the matching thread has started, and stays empty when the
                // key is absent.
                if (jo.TryGetValue("msgid", out jUser))
                {
                    msgid = jUser.Value<string>();
                }

                // The watchdog is started only when both the content and msgid keys are present. A
                // message missing either key is still matched, but does not refresh the session's
                // inactivity countdown.
                SafeThreadPool.QueueUserWorkItem(s =>
                {
                    if (jo.ContainsKey("content") && jo.ContainsKey("msgid"))
                        HandleSendProcess(sessionid, content, msgid, pipeitype);
                }, null);
            }
            catch (Exception ex)
            {
                // msgid is empty here if the failure came before it was read, for example when the
                // cast to JObject fails.
                ErrorLog.AddLog(String.Format("向JS传值-SendChatMessage{0}JSON{1}TEXT:{2}Exception:{3}", sessionid, info, msgid, ex.Message));
                ErrorLog.AddLog("客服会话消息发送失败:" + ex.Message);
            }
        }






        /// <summary>
        /// 指定方法处理发送消息异步体(看门狗)
        /// </summary>
        /// <param name="sessionid"></param>
        /// <param name="content"></param>
        /// <param name="msgid"></param>
        void HandleSendProcess(string sessionid, string content, string msgid, int pipeitype)
        {
            // The countdown in AliveThreadCounter ties every call for a session to a single
            // long-running loop for that session.
            ThreadStart ts = new ThreadStart(delegate
                {

                    try
                    {
                        // AliveThreadCounter holds one countdown per session. If a watchdog
                        // already exists, its countdown is reset to 3 and this new thread exits at
                        // once, so the running watchdog is reused rather than duplicated.
                        if (POOL.AliveThreadCounter.ContainsKey(sessionid))
                        {
                            POOL.AliveThreadCounter[sessionid] = 3;
                            return;
                        }
                        else
                        {
                            POOL.AliveThreadCounter[sessionid] = 3;
                        }

                        // The loop has no exit other than an exception; the break statements
                        // inside it belong to the switch.
                        while (true)
                        {
                            // Each new message resets the countdown to 3, so the checks below
                            // first run four 500 ms ticks, about 2 s, after the last message. Once
                            // the countdown reaches 0 they run on every tick until the next reset.
                            Thread.Sleep(500);

                            if (POOL.AliveThreadCounter[sessionid] > 0)
                            {
                                POOL.AliveThreadCounter[sessionid]--;

                                continue;
                            }

                            //获取最后一次访客消息时间
                            DateTime dt = DaoSwtHistory.GetLastChatDate(sessionid);

                            // An open chat form for the session receives the latest visitor time
                            // and chat status on every check.
                            FormChat chatform = POOL.FormChatInstanceForSessionid(sessionid);

                            if (chatform != null)
                            {
                                chatform.CurrentChatTime = dt;

                                chatform.CurrentSessionStatus = DaoSwtHistory.GetVistorChatStatus(sessionid);
                            }

                            // DateTime.MinValue means no message was found. The current time is
                            // then used, so a session without messages counts as active at this
                            // moment.
                            if (DateTime.MinValue == dt)
                            {
                                if (chatform != null)
                                {
                                    chatform.CurrentChatTime = DateTime.Now;
                                }

                                dt = DateTime.Now;
                            }

                            DateTime nowtime = DateTime.Now;

                            #region 持续计算当前判断
                            // The configured policy picks one branch. ROBOT_OFFLINE and CLOSE
                            // reset the session's reminder state on every tick, while the two
                            // remind modes use LastSendTime as an interval clock and
                            // LastRemindSendTime to track reminders.
                            switch (POOL.ConfigParam.IsAutoOffWhetherHasVisitorsMsg)
                            {
                                case EnmWhetherAutoRobotOffline.ROBOT_OFFLINE:
                                    {
                                        if (POOL.LastSendMsgTime.ContainsKey(sessionid))
                                        {
                                            POOL.LastSendMsgTime[sessionid].LastSendTime = DateTime.MinValue;
                                            POOL.LastSendMsgTime[sessionid].LastRemindSendTime = DateTime.MinValue;
                                            POOL.LastSendMsgTime[sessionid].IsSendMsg = EnmIsSend.ACTIVE;
                                        }

                                        // Minutes are rounded by Convert.ToInt32 to the nearest
                                        // whole number, with ties going to even. With
                                        // AutoOffMinutes 5, a silence of 4.6 minutes rounds to 5
                                        // and stops streaming, while 4.5 rounds to 4 and does not.
                                        TimeSpan s = nowtime - dt;

                                        if (Convert.ToInt32(s.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutes)
                                        {
                                            // Stops the session's video streaming with the fixed
                                            // code "100" and an empty completion callback. It is
                                            // called again on each later tick for as long as the
                                            // silence lasts.
                                            iJanusAsk.StopVideoStreaming(false, false, "100", "客户超?分钟未发言", sessionid, MachineUtils.MachineInfo.SnapNo, "[超时客户刷新离线访客定时触发]", () => { });
                                        }
                                    }
                                    break;
                                case EnmWhetherAutoRobotOffline.ROBOT_REMIND_OFFLINE:
                                    {
                                        // Does nothing when the session has no LastSendMsgTime
                                        // entry.
                                        if (POOL.LastSendMsgTime.ContainsKey(sessionid))
                                        {
                                            DateTime lasttimesend = POOL.LastSendMsgTime[sessionid].LastSendTime;
                                            // An unset LastSendTime is stamped with the current
                                            // time on this tick, which starts the interval clock;
                                            // evaluation waits until AutoOffMinutesInterval
                                            // rounded minutes have passed since that stamp.
                                            if (lasttimesend != DateTime.MinValue)
                                            {
                                                TimeSpan ks = nowtime - lasttimesend;

                                                if (Convert.ToInt32(ks.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutesInterval)
                                                {
                                                    // Restarting the interval clock before acting spaces
                                                    // evaluations AutoOffMinutesInterval minutes apart.
                                                    POOL.LastSendMsgTime[sessionid].LastSendTime = nowtime;

                                                    //检查机器人是否发言，跟据最后机器人发言时间
                                                    TimeSpan s = nowtime - dt;

                                                    // If the visitor has been silent for AutoOffMinutes,
                                                    // the first reminder is sent when none is recorded,
                                                    // and further reminders follow each interval while
                                                    // IsSendMsg is ACTIVE; otherwise streaming is
                                                    // stopped. A shorter silence clears the recorded
                                                    // reminder time.
                                                    if (Convert.ToInt32(s.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutes)
                                                    {
                                                        Boolean isSend = POOL.LastSendMsgTime[sessionid].IsSendMsg == EnmIsSend.ACTIVE;

                                                        if (POOL.LastSendMsgTime[sessionid].LastRemindSendTime == DateTime.MinValue)
                                                        {
                                                            // LastRemindSendTime is set only when the send
                                                            // reports success, so a failed send leaves it at
                                                            // MinValue and the next evaluation tries the first
                                                            // reminder again.
                                                            DaoApiMessage.ProactiveSendText(emSendUserType.RobotSend, sessionid, POOL.ConfigParam.AutoRemindText, EnmApiRouteType.COMMON, false).Subscribe(b =>
                                                            {
                                                                if (b)
                                                                {
                                                                    POOL.LastSendMsgTime[sessionid].LastRemindSendTime = nowtime;
                                                                }
                                                            });
                                                        }
                                                        else
                                                        {
                                                            TimeSpan ls = nowtime - POOL.LastSendMsgTime[sessionid].LastRemindSendTime;

                                                            // Example with an interval of 2: after a reminder at
                                                            // 10:00, an evaluation at 10:02 sends another when
                                                            // IsSendMsg is ACTIVE. If IsSendMsg is not ACTIVE,
                                                            // or fewer than 2 rounded minutes have passed,
                                                            // streaming is stopped instead.
                                                            if (Convert.ToInt32(ls.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutesInterval && isSend)
                                                            {
                                                                DaoApiMessage.ProactiveSendText(emSendUserType.RobotSend, sessionid, POOL.ConfigParam.AutoRemindText, EnmApiRouteType.COMMON, false).Subscribe(b =>
                                                                {
                                                                    if (b)
                                                                    {
                                                                        POOL.LastSendMsgTime[sessionid].LastRemindSendTime = nowtime;
                                                                    }
                                                                });
                                                            }
                                                            else
                                                            {
                                                                iJanusAsk.StopVideoStreaming(false, false, "100", "客户超?分钟未发言", sessionid, MachineUtils.MachineInfo.SnapNo, "[超时客户刷新离线访客定时触发]", () => { });
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        POOL.LastSendMsgTime[sessionid].LastRemindSendTime = DateTime.MinValue;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                POOL.LastSendMsgTime[sessionid].LastSendTime = DateTime.Now;
                                            }
                                        }
                                    }
                                    break;
                                case EnmWhetherAutoRobotOffline.ROBOT_REMIND_ONLINE:
                                    {
                                        // This mode does not stop streaming; where the offline
                                        // mode would go offline, it sets the session status to
                                        // CustomerCloseChat. Visitor silence is not tested here,
                                        // only the interval since LastSendTime.
                                        if (POOL.LastSendMsgTime.ContainsKey(sessionid))
                                        {
                                            DateTime lasttimesend = POOL.LastSendMsgTime[sessionid].LastSendTime;

                                            if (lasttimesend != DateTime.MinValue)
                                            {
                                                TimeSpan ks = nowtime - lasttimesend;

                                                if (Convert.ToInt32(ks.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutesInterval)
                                                {
                                                    POOL.LastSendMsgTime[sessionid].LastSendTime = nowtime;

                                                    //检查机器人是否发言，跟据最后机器人发言时间
                                                    TimeSpan s = nowtime - dt;

                                                    Boolean isSend = POOL.LastSendMsgTime[sessionid].IsSendMsg == EnmIsSend.ACTIVE;

                                                    if (POOL.LastSendMsgTime[sessionid].LastRemindSendTime == DateTime.MinValue)
                                                    {
                                                        // The first reminder is sent only when IsSendMsg is
                                                        // ACTIVE; otherwise the session is closed at once.
                                                        if (isSend)
                                                        {
                                                            DaoApiMessage.ProactiveSendText(emSendUserType.RobotSend, sessionid, POOL.ConfigParam.AutoRemindText, EnmApiRouteType.COMMON, false).Subscribe(b =>
                                                            {
                                                                if (b)
                                                                {
                                                                    POOL.LastSendMsgTime[sessionid].LastRemindSendTime = nowtime;
                                                                }
                                                            });
                                                        }
                                                        else
                                                        {
                                                            DaoSwtHistory.UpdateVisitorSessionStatus(sessionid, SessionStatus.CustomerCloseChat);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        TimeSpan ls = nowtime - POOL.LastSendMsgTime[sessionid].LastRemindSendTime;

                                                        // A follow-up reminder goes out when an interval has
                                                        // passed since the last one and IsSendMsg is ACTIVE,
                                                        // and its callback leaves LastRemindSendTime
                                                        // unchanged. Failing either condition closes the
                                                        // session.
                                                        if (Convert.ToInt32(ls.TotalMinutes) >= POOL.ConfigParam.AutoOffMinutesInterval && isSend)
                                                        {
                                                            DaoApiMessage.ProactiveSendText(emSendUserType.RobotSend, sessionid, POOL.ConfigParam.AutoRemindText, EnmApiRouteType.COMMON, false).Subscribe(b =>
                                                            {

                                                            });
                                                        }
                                                        else
                                                        {
                                                            DaoSwtHistory.UpdateVisitorSessionStatus(sessionid, SessionStatus.CustomerCloseChat);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // While the interval since LastSendTime has not yet
                                                    // elapsed, the reminder time is cleared back to
                                                    // MinValue on every tick, so the next interval
                                                    // evaluation takes the first-reminder branch again.
                                                    POOL.LastSendMsgTime[sessionid].LastRemindSendTime = DateTime.MinValue;
                                                }
                                            }
                                            else
                                            {
                                                POOL.LastSendMsgTime[sessionid].LastSendTime = DateTime.Now;
                                            }

                                        }
                                    }
                                    break;
                                // CLOSE and any unlisted value reset the session's reminder state
                                // to its initial values on every tick.
                                case EnmWhetherAutoRobotOffline.CLOSE:
                                default:
                                    {
                                        if (POOL.LastSendMsgTime.ContainsKey(sessionid))
                                        {
                                            POOL.LastSendMsgTime[sessionid].LastSendTime = DateTime.MinValue;
                                            POOL.LastSendMsgTime[sessionid].LastRemindSendTime = DateTime.MinValue;
                                            POOL.LastSendMsgTime[sessionid].IsSendMsg = EnmIsSend.ACTIVE;
                                        }
                                    }
                                    break;
                            }
                            #endregion
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception ends this watchdog's loop, and the log line does not
                        // include the exception. The AliveThreadCounter entry stays in place, so
                        // later calls for the session find the key, reset it and return.
                        ErrorLog.AddLog(String.Format("{0}-{1} 启动看门狗失败", this.GetType().FullName, "HandleSendProcess"));
                    }
                });

            // Each call creates its own thread, even when that thread will exit at once because a
            // watchdog already exists. The thread name carries the session id.
            Thread thrard = new Thread(ts);//创建线程并指定线程要执行的方法
            thrard.Name = String.Format("HandleSendProcess线程启动{0}", sessionid);
            thrard.IsBackground = true;//设置后台线程
            thrard.Start();//启动线程

            // Sleep(0) gives up the rest of the current time slice, so the new thread gets a
            // chance to run before its start is logged.
            Thread.Sleep(0);

            ErrorLog.AddLog(String.Format("{0}-{1}线程启动了", this.GetType().FullName, thrard.Name));
        }

    }
}
