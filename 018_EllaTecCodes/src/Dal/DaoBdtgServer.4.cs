/*
 * Handles session data for a remote customer service platform: one path turns JSON sync state into
 * a saved session record, and two paths tell the platform over HTTP that a session is moving to a
 * human agent. Both HTTP methods first look up a pool task in AsApplication.SwtTaskList by site id
 * and login name, then send form fields with a signature built from a tick count and the same
 * fields. Each makes at most two attempts, using a fresh wwHttp for each. Errors are logged rather
 * than thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using Dapper;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 百度质检数据操作
    /// </summary>
    public partial class DaoBdtgServer
    {
        /// <summary>
        /// Reads state as JSON text and passes its fields to SaveSessionInfo. It returns without
        /// saving when the text does not parse to an object or when the site or transfer id is
        /// empty. Any exception is logged and not rethrown.
        /// </summary>
        internal static void SyncSessionInfo(object state)
        {
            // 解析需要同步的会话信息
            JObject mapped;
            try
            {
                mapped = BelnoRix.ToJObject(Convert.ToString(state), false);
                if (mapped == null)
                {
                    return;
                }
                // A key missing from the JObject yields a null token, and Convert.ToString turns
                // that into an empty string, so missing optional fields reach SaveSessionInfo as
                // "" rather than null.
                var 站点 = Convert.ToString(mapped[X["ɴɬɟɟɨ"]]);
                var 访客编号 = Convert.ToString(mapped[X["ɨɭɡɦ"]]);
                string nsTransferId = Convert.ToString(mapped[X["ʏʕʉʍʓʄʏ"]]);
                var 会话编号 = Convert.ToString(mapped[X["ʚʔʛʕ"]]);
                var 接待客服 = Convert.ToString(mapped[X["ʚʴʀʺ"]]);
                var 开始时间 = Convert.ToString(mapped[X["ʚʄʀ"]]);
                var 结束时间 = Convert.ToString(mapped[X["ʶʪʀ"]]);
                var 会话时长 = DataConvert.ParseInt(mapped[X["ʌʔʛʕʞʄ"]]);
                var 客户身份 = Convert.ToString(mapped[X["ʨʄʍʦʞʴʥʄ"]]);
                var 分享轨迹 = Convert.ToString(mapped[X["ʒʹʥʞʼ"]]);
                var 附加信息 = Convert.ToString(mapped[X[""]]);
                var 附加数据 = Convert.ToString(mapped[X[""]]);

                //需要校验参数
                if (String.IsNullOrEmpty(站点) ||
                    String.IsNullOrEmpty(nsTransferId))
                {
                    return;
                }

                // Only the site and transfer id are required; every other field may be empty.
                SaveSessionInfo(站点, 访客编号, nsTransferId, 会话编号, 接待客服, 开始时间, 结束时间, 会话时长, 客户身份, 分享轨迹, 附加信息, 附加数据, X[""]);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, X[""]);
            }
        }

        /// <summary>
        /// Returns false when siteid, visitorid or sessionid is empty, when no pool task matches,
        /// or when both attempts fail. userid is not checked. Returns true on success, and also
        /// when an exception is caught, because trRst is never changed.
        /// </summary>
        public static bool MisaToTransferRobot(string siteid, string userid, string visitorid, string sessionid, string loginname)
        {
            var trRst = true;
            // 主要是为了告知 百度系统目前该会话 已经在小卡上处于转人工状态，必须在小卡转人工时通知到
            try
            {
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(sessionid)) return false;

                // 获取请求数据
                ModSwtPoolSyncItem swtTaskItem = AsApplication.SwtTaskList.FirstOrDefault(o => o.SiteId == siteid && o.LoginName == loginname);
                // The task must match both site and login name; its IsDebug flag decides whether
                // the request is logged below.
                if (swtTaskItem == null)
                {
                    return false;
                }

                // postbody 数据
                var postbody = new StringBuilder();
                postbody.AppendFormat("&s={0}&visitor_id={1}&session_id={2}&user_name={3}&target_user_id={4}", siteid, visitorid, sessionid, loginname, userid);

                bool isRetried = false;
                // Each pass builds a new wwHttp so post keys from the first attempt are not added
                // again on the retry.
                while (true)
                {
                    wwHttp http = new wwHttp();
                    http.KeepAlive = true;
                    http.SetContentType(EHttpHandlerDataType.Form);
                    http.AddPostKey(X[""], "");
                    http.AddPostKey(X["ɴɬɟɟɨ"], siteid);
                    http.AddPostKey(X[""], loginname);
                    http.AddPostKey(X[""], visitorid);
                    http.AddPostKey(X[""], sessionid);
                    http.AddPostKey(X[""], DateTime.Now.ToString(PeldetraManager.peldetraFullDateTimeFormat));

                    // 当前时间
                    var date = DateTime.Now;
                    var dateTicks = date.Ticks;

                    char separator = '\u0015';
                    var sbSign = new StringBuilder();
                    sbSign.Append(dateTicks + 10L).Append(separator)
                        .Append(siteid).Append(separator)
                        .Append(loginname).Append(separator)
                        .Append(visitorid).Append(separator)
                        .Append(sessionid).Append(separator)
                        .Append(DateTime.Now.ToString(PeldetraManager.peldetraFullDateTimeFormat)).Append(separator);

                    // The URL carries dateTicks itself, while the signed text starts with
                    // dateTicks + 10. Both values come from the same date, so they stay paired.
                    string url = string.Format(X[""], PeldetraManager.peldetraKFMsgDomain, dateTicks, PeldetraManager.GetSignature(sbSign.ToString()));
                    string httpResult = http.GetHttpResultString(url);

                    // 请求失败时重试一次
                    bool failed = http.Error || !httpResult.Contains(X[""]);
                    // A failure is a transport error or a response without the expected marker.
                    // The first failure loops back once; a second failure falls through.
                    if (failed && !isRetried)
                    {
                        isRetried = true;
                        continue;
                    }

                    // Logging runs only for the last attempt, because the retry continue skips it.
                    if (swtTaskItem.IsDebug)
                    {
                        LogX.Save(string.Format("url={0} data={1} resulttext={2} dateticks={3} userParameter={4}",
                          url, httpResult, http.Error, http.ErrorMsg, postbody.ToString()));
                    }

                    if (failed)
                    {
                        return false;
                    }
                    break;
                }
            }
            catch (Exception innerEx)
            {
                ErrorLog.AddErrorLog(innerEx, X[""]);
            }
            return trRst;
        }

        /// <summary>
        /// Works like MisaToTransferRobot but also posts and signs userid. Instead of a bool it
        /// returns a JObject with a status entry, plus the raw response text on success.
        /// </summary>
        internal static JObject RequestTransferRobot(string siteid, string loginname, string sessionid, string visitorid, string userid)
        {
            JObject result = new JObject();

            try
            {
                ModSwtPoolSyncItem swtTaskItem = AsApplication.SwtTaskList.FirstOrDefault(o => o.SiteId == siteid && o.LoginName == loginname);
                // userid is not required here, only visitorid, sessionid and a matching pool task.
                if (String.IsNullOrEmpty(visitorid) || String.IsNullOrEmpty(sessionid) || swtTaskItem == null)
                {
                    result[X["ʬʀʩʄʯʏ"]] = X["ʠʿʷʟ"];
                    return result;
                }

                wwHttp httpHandler;
                String requestURL;
                String httpResult;
                bool isRetried = false;
                while (true)
                {
                    httpHandler = new wwHttp();
                    httpHandler.KeepAlive = true;
                    httpHandler.SetContentType(EHttpHandlerDataType.Form);
                    httpHandler.AddPostKey(X[""], "");
                    httpHandler.AddPostKey(X["ɴɬɟɟɨ"], siteid);
                    httpHandler.AddPostKey(X[""], loginname);
                    httpHandler.AddPostKey(X[""], visitorid);
                    httpHandler.AddPostKey(X[""], sessionid);
                    httpHandler.AddPostKey(X[""], userid);
                    httpHandler.AddPostKey(X[""], DateTime.Now.ToString(PeldetraManager.peldetraFullDateTimeFormat));

                    DateTime date = DateTime.Now;
                    long dateTicks = date.Ticks;

                    char separator = '\u0015';
                    StringBuilder sbInfo = new StringBuilder();
                    sbInfo.Append(dateTicks + 10L).Append(separator)
                        .Append(siteid).Append(separator)
                        .Append(loginname).Append(separator)
                        .Append(visitorid).Append(separator)
                        .Append(sessionid).Append(separator)
                        .Append(userid).Append(separator)
                        .Append(DateTime.Now.ToString(PeldetraManager.peldetraFullDateTimeFormat)).Append(separator);

                    requestURL = string.Format(X[""], PeldetraManager.peldetraKFMsgDomain, dateTicks, PeldetraManager.GetSignature(sbInfo.ToString()));
                    httpResult = httpHandler.GetHttpResultString(requestURL);

                    // On success the response text is stored and the loop ends. Otherwise the loop
                    // retries once, then sets the failure status.
                    if (!httpHandler.Error && httpResult.Contains(X[""]))
                    {
                        result[X["ʬʀʩʄʯʏ"]] = X["ʭʟʀʿ"];
                        result[X[""]] = httpResult;
                        break;
                    }

                    if (!isRetried)
                    {
                        isRetried = true;
                        continue;
                    }

                    result[X["ʬʀʩʄʯʏ"]] = X["ʠʿʷʟ"];
                    break;
                }

                // Logged on every call, not only in debug mode, with the URL, result and handler
                // of the last attempt.
                LogX.Save(CustomLog.LogChannel.百度质检, string.Format("url={0} data={1} resulttext={2} dateticks={3} userParameter={4}",
                  requestURL, httpResult, httpHandler.Error, httpHandler.ErrorMsg, ""));
            }
            catch (Exception ee)
            {
                // An exception also sets the failure status, so callers get a JObject with a
                // status in every case.
                result[X["ʬʀʩʄʯʏ"]] = X["ʠʿʷʟ"];
                ErrorLog.AddErrorLog(ee, X[""]);
            }

            return result;
        }
    }
}
