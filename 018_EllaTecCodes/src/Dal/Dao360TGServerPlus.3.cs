/*
 * Sends operator-side chat notices and status requests to a server over HTTP, and checks whether a
 * chat item is a TG360 point-to-point chat. The four private methods follow one pattern. Each
 * returns false when login data is null or no sync task exists for the account and client.
 * Otherwise it builds POST fields and signs them by joining the same values, behind a timestamp,
 * with '\x15' separators and hashing the result. It then sends the request in at most two
 * attempts. Each failure is logged to a file instead of being thrown, and Is360TGVisitor_360Chat
 * makes no request at all.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class Dao360TGServerPlus
    {
        /// <summary>
        /// 添加发送内部消息
        /// </summary>
        /// <param name="loginOpmCode"></param>
        /// <param name="loginCookieValue"></param>
        /// <param name="mySiteId"></param>
        /// <param name="visitorUserId"></param>
        /// <param name="visitorId"></param>
        /// <param name="swtAccount"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        private static bool AddSendNotice(object loginOpmCode, object loginCookieValue, object mySiteId, object visitorUserId,
                                 object visitorId, object swtAccount, object clientId)
        {
            // Starts false so that every early return, the final fall-through and the outer catch
            // report failure unless the response check below sets it to true.
            var result = false;
            try
            {
                // Either null login value ends the call with false before any request is made, and
                // nothing is logged for this case.
                if ((loginOpmCode == null) || (loginCookieValue == null)) return result;

                // The sync task holds this account's settings and is looked up in the
                // application-wide task list by account and client id. Without it there are no
                // contact values to send, so a missing task returns false without logging.
                var swtTask = (ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetSwtTask(swtAccount, clientId);
                if (swtTask == null) return result;

                var currentOpmId = string.Empty;
                var currentUserTelNum = string.Empty;
                var currentUserWeiXinNum = string.Empty;
                var currentUserWeiXinQRCode = string.Empty;
                // The client id doubles as the current operator id, so the same value is posted
                // under both CurrentOpmId and ClientId.
                currentOpmId = (string)clientId;
                // The (string) casts throw if a stored setting is not a string. The outer catch
                // would then log the exception and return false.
                currentUserTelNum = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.CurrentUserPhoneNum];
                currentUserWeiXinNum = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.CurrentUserWeiXinNum];
                currentUserWeiXinQRCode = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.CurrentUserWeiXinQRCode];
                // The fallback applies only when all three personal contact values are blank. If
                // any one of them is set, all three personal values are sent as they are,
                // including the blank ones.
                if (string.IsNullOrWhiteSpace(currentUserTelNum) && string.IsNullOrWhiteSpace(currentUserWeiXinNum) && string.IsNullOrWhiteSpace(currentUserWeiXinQRCode))
                {
                    // The phone slot takes the value stored under OpmChatNoReplyTransferedNotice,
                    // while the WeiXin slots take the default WeiXin number and QR code. All three
                    // are then posted and signed under the Current* names.
                    currentUserTelNum = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.OpmChatNoReplyTransferedNotice];
                    currentUserWeiXinNum = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.DefaultWeiXinNum];
                    currentUserWeiXinQRCode = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.DefaultWeiXinQRCode];
                }

                // This fixed value goes both into the POST body and into the signed string, so the
                // two must stay identical.
                var sqlCommandAppId = (string)"1005";
                // Counts attempts and caps the loop at two requests. If the first attempt errors,
                // the second attempt is final. If the first gets an unmatched reply, the second
                // runs and then the loop breaks.
                var tryCount = 0;
                var containerResult = string.Empty;
                while (true)
                {
                    // A new client is built on every pass, so a retry never reuses fields or state
                    // from the failed attempt.
                    var http = new wwHttp();
                    http.KeepAlive = true;
                    http.RequestMethod = Codes.Model.Enum.EnumRequestMethod.Post;
                    http.AddPostKey("CallBack", "");
                    http.AddPostKey("ClientVersion", Codes.Pool.AsApplication.ClientVersion.ToString());
                    http.AddPostKey("NoticeOpmNum", Convert.ToString(loginOpmCode));
                    http.AddPostKey("LoginCookieValue", Convert.ToString(loginCookieValue));
                    http.AddPostKey("MySiteId", Convert.ToString(mySiteId));
                    http.AddPostKey("VisitorUserId", Convert.ToString(visitorUserId));
                    http.AddPostKey("VisitorId", Convert.ToString(visitorId));
                    http.AddPostKey("CurrentOpmId", currentOpmId);
                    http.AddPostKey("CurrentUserTelNum", currentUserTelNum);
                    http.AddPostKey("CurrentUserWeiXinNum", currentUserWeiXinNum);
                    http.AddPostKey("CurrentUserWeiXinQRCode", currentUserWeiXinQRCode);
                    http.AddPostKey("SqlCommandAppId", sqlCommandAppId);
                    http.AddPostKey("ClientId", Convert.ToString(clientId));
                    http.AddPostKey("LoginSessionId", Codes.Pool.AsApplication.GetMachineCode().ToUpper());
                    // Ticks are read fresh on every attempt, so a retry carries a new RequestTime
                    // and a new signature.
                    var ticks = DateTime.Now.Ticks;
                    var requestString = new StringBuilder();
                    // The signed string lists the posted values in a fixed order, each followed by
                    // '\x15', and starts from ticks + 10 rather than ticks. For example, ticks
                    // 1000 signs "1010" while RequestTime carries 1000. Null objects append
                    // nothing, whereas Convert.ToString turns null into an empty field, so both
                    // sides stay empty for null. Reordering, adding or dropping a field here
                    // without matching the POST keys changes the signature.
                    requestString.Append(ticks + 10).Append('\x15')
                             .Append(Codes.Pool.AsApplication.ClientVersion.ToString()).Append('\x15')
                             .Append(loginOpmCode).Append('\x15')
                             .Append(loginCookieValue).Append('\x15')
                             .Append(mySiteId).Append('\x15')
                             .Append(visitorUserId).Append('\x15')
                             .Append(visitorId).Append('\x15')
                             .Append(currentOpmId).Append('\x15')
                             .Append(currentUserTelNum).Append('\x15')
                             .Append(currentUserWeiXinNum).Append('\x15')
                             .Append(currentUserWeiXinQRCode).Append('\x15')
                             .Append(sqlCommandAppId).Append('\x15')
                             .Append(clientId).Append('\x15')
                             .Append(Codes.Pool.AsApplication.GetMachineCode().ToUpper()).Append('\x15');
                    // The signed string is hashed with Singularity.Encrypt.MD5.Encrypt_32_Lower
                    // and upper-cased, then sent as NoticeRandomCode beside the raw ticks.
                    var requestUrl = (string)string.Format("{0}?RequestTime={1}&NoticeRandomCode={2}", "", ticks, Singularity.Encrypt.MD5.Encrypt_32_Lower(requestString.ToString()).ToUpper());
                    containerResult = (string)http.ContainerPost(requestUrl);
                    // A timeout or transport error on the first attempt triggers one retry. On the
                    // second attempt it logs the HTTP state and returns false without parsing the
                    // body.
                    if (http.IsTimeOutOrErrorForRequestUrl)
                    {
                        // The continue skips the parsing below, so a failed first attempt moves
                        // tryCount to 1 and goes straight to the second request.
                        if (tryCount == 0) { tryCount += 1; continue; }
                        result = false;
                        Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddSendNotice Failed Http = {0}", http.ToString()));
                        return result;
                    }
                    JObject resultJson = null;
                    // A blank body leaves resultJson null, which counts as an unmatched reply.
                    if (!string.IsNullOrWhiteSpace(containerResult))
                    {
                        // A body that is not valid JSON, or JSON whose top level is not an object
                        // (an array, for example), throws inside this try. The error is swallowed
                        // and resultJson stays null.
                        try { resultJson = (JObject)JsonConvert.DeserializeObject(containerResult); }
                        catch { }
                    }
                    // The method returns true only when the body is a non-empty object whose
                    // isSuccess member converts to false. A value that cannot convert to bool
                    // throws, and the outer catch logs it and returns false.
                    if ((resultJson != null) && (resultJson.Count > 0) && (resultJson["isSuccess"] != null) && ((bool)resultJson["isSuccess"]) == false)
                    { result = true; return result; }
                    // An unmatched reply on the second attempt ends the loop. On the first attempt
                    // it moves tryCount to 1 and sends once more.
                    if (tryCount == 1) break;
                    tryCount += 1;
                }
                // Reached only after two attempts have produced an unmatched reply (or a
                // first-attempt error followed by one). The last body is logged.
                result = false;
                Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddSendNotice Failed Result = {0}",
                     containerResult));
            }
            catch (Exception ex) { Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddSendNotice Failed Exception = {0}", ex.ToString())); }
            // Every path that does not hit the isSuccess match returns false here or at an earlier
            // return.
            return result;
        }
        /// <summary>
        /// 接受内部消息
        /// </summary>
        /// <param name="loginOpmCode"></param>
        /// <param name="loginCookieValue"></param>
        /// <param name="mySiteId"></param>
        /// <param name="visitorId"></param>
        /// <param name="swtAccount"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        private static bool AddRecieveNotice(object loginOpmCode, object loginCookieValue, object mySiteId, object visitorId, object swtAccount, object clientId)
        {
            var result = false;
            try
            {
                // Same guard as AddSendNotice: a null login value returns false without a request
                // or a log entry.
                if ((loginOpmCode == null) || (loginCookieValue == null)) return result;

                // The task serves only as an existence check here, because no setting is read from
                // it.
                var swtTask = (ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetSwtTask(swtAccount, clientId);
                if (swtTask == null) return result;

                // Same two-attempt control as AddSendNotice: an error retries once, and an
                // unmatched reply on the first attempt sends once more.
                var tryCount = 0;
                var containerResult = string.Empty;
                while (true)
                {
                    var http = new wwHttp();
                    http.KeepAlive = true;
                    http.RequestMethod = Codes.Model.Enum.EnumRequestMethod.Post;
                    http.AddPostKey("CallBack", "");
                    http.AddPostKey("ClientVersion", Codes.Pool.AsApplication.ClientVersion.ToString());
                    http.AddPostKey("NoticeOpmNum", Convert.ToString(loginOpmCode));
                    http.AddPostKey("LoginCookieValue", Convert.ToString(loginCookieValue));
                    http.AddPostKey("MySiteId", Convert.ToString(mySiteId));
                    http.AddPostKey("VisitorId", Convert.ToString(visitorId));
                    http.AddPostKey("ClientId", Convert.ToString(clientId));
                    http.AddPostKey("LoginSessionId", Codes.Pool.AsApplication.GetMachineCode().ToUpper());
                    // Fresh ticks per attempt keep RequestTime and the signature in step on a
                    // retry.
                    var ticks = DateTime.Now.Ticks;
                    var requestString = new StringBuilder();
                    // The signed fields follow the POST order minus CallBack, starting from ticks
                    // + 10. Changing either list alone changes the hash.
                    requestString.Append(ticks + 10).Append('\x15')
                             .Append(Codes.Pool.AsApplication.ClientVersion.ToString()).Append('\x15')
                             .Append(loginOpmCode).Append('\x15')
                             .Append(loginCookieValue).Append('\x15')
                             .Append(mySiteId).Append('\x15')
                             .Append(visitorId).Append('\x15')
                             .Append(clientId).Append('\x15')
                             .Append(Codes.Pool.AsApplication.GetMachineCode().ToUpper()).Append('\x15');
                    // The signature is built the same way as in AddSendNotice, from this method's
                    // smaller field set.
                    var requestUrl = (string)string.Format("{0}?RequestTime={1}&NoticeRandomCode={2}", "", ticks, Singularity.Encrypt.MD5.Encrypt_32_Lower(requestString.ToString()).ToUpper());
                    containerResult = (string)http.ContainerPost(requestUrl);
                    // A second transport error logs the HTTP state under this method's name and
                    // returns false.
                    if (http.IsTimeOutOrErrorForRequestUrl)
                    {
                        if (tryCount == 0) { tryCount += 1; continue; }
                        result = false;
                        Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddRecieveNotice Failed Http = {0}", http.ToString()));
                        return result;
                    }
                    JObject resultJson = null;
                    if (!string.IsNullOrWhiteSpace(containerResult))
                    {
                        // Unparseable or non-object bodies are swallowed here and treated as an
                        // unmatched reply.
                        try { resultJson = (JObject)JsonConvert.DeserializeObject(containerResult); }
                        catch { }
                    }
                    // True is returned only for a non-empty object whose isSuccess converts to
                    // false. Anything else falls through to the retry check.
                    if ((resultJson != null) && (resultJson.Count > 0) && (resultJson["isSuccess"] != null) && ((bool)resultJson["isSuccess"]) == false)
                    { result = true; return result; }
                    if (tryCount == 1) break;
                    tryCount += 1;
                }
                // Logs the last body received after the second unmatched reply.
                result = false;
                Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddRecieveNotice Failed Result = {0}", containerResult));
            }
            catch (Exception ex) { Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AddRecieveNotice Failed Exception = {0}", ex.ToString())); }
            return result;
        }

        /// <summary>
        /// 自动分配
        /// </summary>
        /// <param name="loginOpmCode"></param>
        /// <param name="loginCookieValue"></param>
        /// <param name="mySiteId"></param>
        /// <param name="visitorId"></param>
        /// <param name="toOpmNum"></param>
        /// <param name="swtAccount"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        private static bool AutoAllotFunctionStarted(object loginOpmCode, object loginCookieValue, object mySiteId,
                                            object visitorId, object toOpmNum, object swtAccount, object clientId)
        {
            var result = false;
            try
            {
                // Same guard as the other request methods: null login data returns false silently.
                if ((loginOpmCode == null) || (loginCookieValue == null)) return result;

                // An existence check only, because no setting is read from this task.
                var swtTask = (ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetSwtTask(swtAccount, clientId);
                if (swtTask == null) return result;

                // The same capped loop as the methods above, with at most two requests per call.
                var tryCount = 0;
                var containerResult = string.Empty;
                while (true)
                {
                    var http = new wwHttp();
                    http.KeepAlive = true;
                    http.RequestMethod = Codes.Model.Enum.EnumRequestMethod.Post;
                    http.AddPostKey("CallBack", "");
                    http.AddPostKey("ClientVersion", Codes.Pool.AsApplication.ClientVersion.ToString());
                    http.AddPostKey("NoticeOpmNum", Convert.ToString(loginOpmCode));
                    http.AddPostKey("LoginCookieValue", Convert.ToString(loginCookieValue));
                    http.AddPostKey("MySiteId", Convert.ToString(mySiteId));
                    http.AddPostKey("VisitorId", Convert.ToString(visitorId));
                    // ToOpmNum is the one field this method adds over AddRecieveNotice. It sits
                    // between VisitorId and ClientId in both the POST body and the signed string.
                    http.AddPostKey("ToOpmNum", Convert.ToString(toOpmNum));
                    http.AddPostKey("ClientId", Convert.ToString(clientId));
                    http.AddPostKey("LoginSessionId", Codes.Pool.AsApplication.GetMachineCode().ToUpper());
                    var ticks = DateTime.Now.Ticks;
                    var requestString = new StringBuilder();
                    // Field order here must match the POST keys above, minus CallBack, after the
                    // ticks + 10 prefix.
                    requestString.Append(ticks + 10).Append('\x15')
                       .Append(Codes.Pool.AsApplication.ClientVersion.ToString()).Append('\x15')
                       .Append(loginOpmCode).Append('\x15')
                       .Append(loginCookieValue).Append('\x15')
                       .Append(mySiteId).Append('\x15')
                       .Append(visitorId).Append('\x15')
                       .Append(toOpmNum).Append('\x15')
                       .Append(clientId).Append('\x15')
                       .Append(Codes.Pool.AsApplication.GetMachineCode().ToUpper()).Append('\x15');
                    // Same signing scheme as the other request methods.
                    var requestUrl = (string)string.Format("{0}?RequestTime={1}&NoticeRandomCode={2}", "", ticks, Singularity.Encrypt.MD5.Encrypt_32_Lower(requestString.ToString()).ToUpper());
                    containerResult = (string)http.ContainerPost(requestUrl);
                    // A transport error on the second attempt logs under this method's name and
                    // returns false.
                    if (http.IsTimeOutOrErrorForRequestUrl)
                    {
                        if (tryCount == 0) { tryCount += 1; continue; }
                        result = false;
                        EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format(
                            "AutoAllotFunctionStarted Failed Http = {0}", http.ToString()));
                        return result;
                    }
                    JObject resultJson = null;
                    if (!string.IsNullOrWhiteSpace(containerResult))
                    {
                        try { resultJson = (JObject)JsonConvert.DeserializeObject(containerResult); }
                        catch { }
                    }
                    // The same isSuccess test decides the true result. A non-bool value throws
                    // into the outer catch.
                    if ((resultJson != null) && (resultJson.Count > 0) && (resultJson["isSuccess"] != null) && ((bool)resultJson["isSuccess"]) == false)
                    { result = true; return result; }
                    if (tryCount == 1) break;
                    tryCount += 1;
                }
                result = false;
                // Logs the last body after two unmatched replies.
                EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format(
                     "AutoAllotFunctionStarted Failed Result = {0}", containerResult));
            }
            catch (Exception ex) { EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("AutoAllotFunctionStarted Failed Exception = {0}", ex.ToString())); }
            return result;
        }

        /// <summary>
        /// 获取状态
        /// </summary>
        /// <param name="loginOpmCode"></param>
        /// <param name="loginCookieValue"></param>
        /// <param name="opmNum"></param>
        /// <param name="statusType"></param>
        /// <param name="swtAccount"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        private static bool OperatorGetStatus(object loginOpmCode, object loginCookieValue, object opmNum,
                                     object statusType, object swtAccount, object clientId)
        {
            var result = false;
            try
            {
                // Same null guard as the other request methods, with no request and no log.
                if ((loginOpmCode == null) || (loginCookieValue == null)) return result;

                var swtTask = (ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetSwtTask(swtAccount, clientId);
                if (swtTask == null) return result;

                var currentUserFriendlyName = string.Empty;
                // The friendly name is read once before the loop, so both attempts post and sign
                // the same value. A non-string setting throws into the outer catch.
                currentUserFriendlyName = (string)swtTask.SwtSettingInfo[Codes.Model.Enum.EnumSwtSettingParaKey.CurrentUserFriendlyName];
                var tryCount = 0;
                var containerResult = string.Empty;
                while (true)
                {
                    var http = new wwHttp();
                    http.KeepAlive = true;
                    http.RequestMethod = Codes.Model.Enum.EnumRequestMethod.Post;
                    http.AddPostKey("CallBack", "");
                    http.AddPostKey("ClientVersion", Codes.Pool.AsApplication.ClientVersion.ToString());
                    http.AddPostKey("NoticeOpmNum", Convert.ToString(loginOpmCode));
                    http.AddPostKey("LoginCookieValue", Convert.ToString(loginCookieValue));
                    http.AddPostKey("OpmNum", Convert.ToString(opmNum));
                    http.AddPostKey("ClientId", Convert.ToString(clientId));
                    // In this method the friendly name and StatusType follow ClientId. The signed
                    // string below uses the same order.
                    http.AddPostKey("CurrentUserFriendlyName", currentUserFriendlyName);
                    http.AddPostKey("StatusType", Convert.ToString(statusType));
                    http.AddPostKey("LoginSessionId", Codes.Pool.AsApplication.GetMachineCode().ToUpper());
                    var ticks = DateTime.Now.Ticks;
                    var requestString = new StringBuilder();
                    // The signed order is ticks + 10, version, login code, cookie, opmNum,
                    // clientId, friendly name, statusType, then machine code. It must follow the
                    // POST keys.
                    requestString.Append(ticks + 10).Append('\x15')
                       .Append(Codes.Pool.AsApplication.ClientVersion.ToString()).Append('\x15')
                       .Append(loginOpmCode).Append('\x15')
                       .Append(loginCookieValue).Append('\x15')
                       .Append(opmNum).Append('\x15')
                       .Append(clientId).Append('\x15')
                       .Append(currentUserFriendlyName).Append('\x15')
                       .Append(statusType).Append('\x15')
                       .Append(Codes.Pool.AsApplication.GetMachineCode().ToUpper()).Append('\x15');
                    var requestUrl = (string)string.Format("{0}?RequestTime={1}&NoticeRandomCode={2}", "", ticks, Singularity.Encrypt.MD5.Encrypt_32_Lower(requestString.ToString()).ToUpper());
                    containerResult = (string)http.ContainerPost(requestUrl);
                    // One retry on a transport error, then log and return false.
                    if (http.IsTimeOutOrErrorForRequestUrl)
                    {
                        if (tryCount == 0) { tryCount += 1; continue; }
                        result = false;
                        EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("OperatorGetStatus Failed Http = {0}", http.ToString()));
                        return result;
                    }
                    JObject resultJson = null;
                    if (!string.IsNullOrWhiteSpace(containerResult))
                    {
                        try { resultJson = (JObject)JsonConvert.DeserializeObject(containerResult); }
                        catch { }
                    }
                    // Same result rule as the other request methods: true only when isSuccess
                    // converts to false.
                    if ((resultJson != null) && (resultJson.Count > 0) && (resultJson["isSuccess"] != null) && ((bool)resultJson["isSuccess"]) == false)
                    { result = true; return result; }
                    if (tryCount == 1) break;
                    tryCount += 1;
                }
                result = false;
                // Logs the last body after the second unmatched reply.
                EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("OperatorGetStatus Failed Result = {0}", containerResult));
            }
            catch (Exception ex) { EllaTec.Codes.BLL.LogForMicro.FileLogHandler.AddNormalFileLog(string.Format("OperatorGetStatus Failed Exception = {0}", ex.ToString())); }
            return result;
        }

        /// <summary>
        /// 判断该点对点聊天是否是由360OEM经销商自主创建的TG在线咨询
        /// </summary>
        /// <param name="chatItem">点对点的普通聊天</param>
        /// <returns></returns>
        public static bool Is360TGVisitor_360Chat(EllaTec.Codes.Model.Mod.ModChatItem chatItem)
        {
            // Starts false, so every failed check and any exception report a non-match.
            var result = false;
            try
            {
                // The checks short-circuit in order: a null item, then a null OpmInfo, then a
                // non-TG360 app type each return false before the window type is read.
                if (chatItem == null) return result;
                if (chatItem.OpmInfo == null) return result;
                if (chatItem.AppType != EllaTec.Codes.Model.Enum.EnumAppType.TG360) return result;
                // Only the Chat360ChatWindow window type yields true. Any other window type on a
                // TG360 item leaves the result false.
                var isP2PChat = (chatItem.ChatWindow == EllaTec.Codes.Model.Enum.EnumChatWindowType.Chat360ChatWindow);
                if (isP2PChat) result = true;
            }
            catch { }
            // Any exception thrown while reading the item's properties is swallowed by the empty
            // catch above, so the method returns false instead of throwing.
            return result;
        }

    }
}
