/*
 * Sends one seat's chat actions to the chat server: uploading a file, closing a chat, moving a
 * session to another operator or site, accepting a transfer and inviting a visitor. The chat calls
 * post the pool item's SwtKey and ids to the item's server API URL plus an action name and its URL
 * token, and count a JSON "code" of "1" as success. HTTP errors are thrown as exceptions and
 * caught, with parse failures, in the same method, so callers get a result value instead of an
 * exception. Only the in-site transfer changes local state: it updates the pooled chat's operator
 * and then records the transfer.
 */
using System;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    using System.IO;
    public partial class DaoSwtServer
    {
        /// <summary>
        /// Returns the server's reply text. Returns an empty string when the file does not exist or
        /// when the reply is exactly the upload URL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UploadNewFileServer(ModSwtPoolSyncItem swtitem, int filetype, string filepath)
        {
            string result = "";
            // The loop body runs once, and break acts as an early exit so that every path reaches
            // the single return below.
            while (true)
            {
                try
                {
                    // A missing file ends the method before any log or request, so the empty
                    // initial result is returned.
                    if (File.Exists(filepath) == false)
                    {
                        break;
                    }
                    CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "开始上传文件");
                    var f = new FileInfo(filepath);
                    // LrCommonHelper.GetUploadCacheDir stands nowhere: if (filetype == 1)
                    // {
                        // // For filetype 1, a copy is kept in the upload cache for this user and
                        // // site. An existing cached file with the same name is left untouched, so
                        // // the first copy under that name wins.
                        // string cachefile = LrCommonHelper.GetUploadCacheDir(swtitem.UserID, swtitem.SiteId) + f.Name;
                        // if (!File.Exists(cachefile))
                        // {
                            // File.Copy(filepath, cachefile, true);
                        // }
                    // }
                    var http = new wwHttp();
                    http.PostMode = 2;
                    http.AddPostFile("file", filepath);
                    CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "源文件:" + filepath);
                    string serverurl = swtitem.SwtLoginResult.FileUploadUrl;
                    // Example: user U, site S, filetype 1 and file a.png give
                    // "?username=U&password=<LastWriteTime>&filename=a.png&filetype=1&clientsiteid=S&name=a.png"
                    // appended to the upload URL.
                    string query = string.Format("?username={0}&password={1}&filename={2}&filetype={3}&clientsiteid={4}&name={5}",
                        swtitem.UserID, f.LastWriteTime, f.Name, filetype, swtitem.SiteId, f.Name);
                    CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "上传地址:" + serverurl + query);
                    // The reply is stored before the error check, so on an HTTP error the
                    // exception is logged and this text is still returned.
                    result = (string)http.GetUrl(serverurl + query);
                    CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "返回:" + result);
                    if (http.Error)
                    {
                        throw new Exception(http.ErrorMsg);
                    }
                    // A reply equal to the upload URL is treated as no usable result: it is
                    // cleared, and the completion log is skipped.
                    if (string.Equals(result, serverurl))
                    {
                        result = "";
                        break;
                    }
                    ErrorLog.AddLog("上传完成:" + result);
                }
                catch (Exception ex)
                {
                    // The result keeps whatever was last assigned, which is empty if the failure
                    // came before the request.
                    ErrorLog.AddErrorLog(ex, "分配文件到指定节点失败");
                }
                break;
            }
            return result;
        }


        /// <summary>
        /// Returns true only on code "1". On a refusal, errormsg carries the server's msg. On an
        /// exception it stays empty, while Invite copies the exception message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CloseChat(ModSwtPoolSyncItem swtitem, string sid, out string errormsg)
        {
            bool result = false;
            errormsg = "";
            while (true)
            {
                try
                {
                    var http = new wwHttp();
                    http.AddPostKey("key", swtitem.SwtKey);
                    // Only the first three characters of UserID are sent. A shorter UserID makes
                    // Substring throw, which is caught below and gives false.
                    http.AddPostKey("other_userid", swtitem.UserID.Substring(0, 3));
                    http.AddPostKey("clientsiteid", swtitem.SiteId);
                    http.AddPostKey("sessionid", sid);
                    // Posts to the same TransferChatFixed action as the transfer methods, with the
                    // seat's own user as other_userid.
                    string resText = http.GetUrl(swtitem.GetServerApiUrl() + "TransferChatFixed" + swtitem.GetUrlToken());
                    if (http.Error)
                    {
                        throw new Exception(http.ErrorMsg);
                    }
                    string res = (string)JObject.Parse(resText)["code"];
                    if (res == "1")
                    {
                        result = true;
                        break;
                    }
                    // The reply is parsed a second time to read msg. A reply without msg leaves
                    // errormsg null.
                    errormsg = (string)JObject.Parse(resText)["msg"];
                    ErrorLog.AddLog("[客户端直接关闭聊天失败]" + errormsg);
                    // Only the exact "offline" reply is replaced by a visitor-offline notice; any
                    // other message passes through unchanged.
                    if (errormsg == "offline")
                    {
                        errormsg = "访客已经离线";
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "发送踢掉访客信号失败");
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Asks the server to hand the session to to_operator. The clientsiteid comes from the
        /// chat's own record when one is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TransferChatForCurrentSite(ModSwtPoolSyncItem swtitem, string sessionid, string to_operator)
        {
            bool result = false;
            while (true)
            {
                try
                {
                    string assignid = "";
                    ModChatItem cs;
                    // VerifyChat's out value picks the site id. Example: a found chat with AppID
                    // A2 on an item with SiteId S1 sends clientsiteid A2, and AutoTransfer then
                    // gets A2 and S1.
                    LrCommonHelper.VerifyChat(sessionid, out cs);
                    if (cs != null)
                    {
                        // ModChatItem.AssignFrom stands nowhere (the chat's own site id is AppID): assignid = cs.AssignFrom;
                        assignid = cs.AppID;
                    }
                    else
                    {
                        // With no chat found, the pool item's own site id stands in.
                        assignid = swtitem.SiteId;
                    }
                    var http = new wwHttp();
                    http.AddPostKey("key", swtitem.SwtKey);
                    // fromuserid is the first three characters of UserID encrypted with
                    // SystemPara.EncryptKey, while CloseChat and AcceptTransferChat send those
                    // characters as plain text.
                    http.AddPostKey("fromuserid", Common.SwtHost.LREncrypt.Encrypt(swtitem.UserID.Substring(0, 3), SystemPara.EncryptKey));
                    http.AddPostKey("clientsiteid", assignid);
                    http.AddPostKey("other_userid", to_operator);
                    http.AddPostKey("sessionid", sessionid);
                    string resText = http.GetUrl(swtitem.GetServerApiUrl() + "TransferChatFixed" + swtitem.GetUrlToken());
                    if (http.Error)
                    {
                        throw new Exception(http.ErrorMsg);
                    }
                    string res = (string)JObject.Parse(resText)["code"];
                    if (res == "1")
                    {
                        // The result is set before the local updates. An exception from
                        // UpdateChatOperator or AutoTransfer is therefore logged, yet the method
                        // still returns true.
                        result = true;
                        // The pooled chat is updated first, and then the transfer is recorded with
                        // the manual-assign label and both site ids. Neither step runs when the
                        // server refuses.
                        UpdateChatOperator(swtitem, sessionid, to_operator);
                        DaoACT_COMMON.AutoTransfer(swtitem.UserID, swtitem.SiteId, sessionid, "手动分配", assignid, swtitem.SiteId);
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "发送手动分配聊天信号失败");
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Uses the same action and encrypted sender as the in-site transfer, but sends the seat's
        /// own site as clientsiteid along with the target site, target user and a message for each
        /// side. On success nothing local is changed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TransferChatForOtherSite(ModSwtPoolSyncItem swtitem, string sessionid, string other_siteid, string other_userid, string visitor_lookmsg, string operator_lookmsg)
        {
            bool result = false;
            while (true)
            {
                try
                {
                    var http = new wwHttp();
                    http.AddPostKey("key", swtitem.SwtKey);
                    http.AddPostKey("fromuserid", Common.SwtHost.LREncrypt.Encrypt(swtitem.UserID.Substring(0, 3), SystemPara.EncryptKey));
                    http.AddPostKey("clientsiteid", swtitem.SiteId);
                    http.AddPostKey("other_siteid", other_siteid);
                    http.AddPostKey("other_userid", other_userid);
                    http.AddPostKey("visitor_lookmsg", visitor_lookmsg);
                    http.AddPostKey("operator_lookmsg", operator_lookmsg);
                    http.AddPostKey("sessionid", sessionid);
                    string resText = http.GetUrl(swtitem.GetServerApiUrl() + "TransferChatFixed" + swtitem.GetUrlToken());
                    if (http.Error)
                    {
                        throw new Exception(http.ErrorMsg);
                    }
                    string res = (string)JObject.Parse(resText)["code"];
                    if (res == "1")
                    {
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "发送分配聊天到其他站点信号失败");
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// The name argument is sent as clientsiteid, and the first three characters of the seat's
        /// UserID as other_userid. Returns true only on code "1" and gives no reason on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AcceptTransferChat(ModSwtPoolSyncItem swtitem, string sessionid, string name)
        {
            bool result = false;
            while (true)
            {
                try
                {
                    var http = new wwHttp();
                    http.AddPostKey("key", swtitem.SwtKey);
                    http.AddPostKey("sessionid", sessionid);
                    http.AddPostKey("clientsiteid", name);
                    http.AddPostKey("other_userid", swtitem.UserID.Substring(0, 3));
                    string resText = http.GetUrl(swtitem.GetServerApiUrl() + "AccpetTransferChatFixed" + swtitem.GetUrlToken());
                    if (http.Error)
                    {
                        throw new Exception(http.ErrorMsg);
                    }
                    string res = (string)JObject.Parse(resText)["code"];
                    if (res == "1")
                    {
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "发送踢掉客服信号失败");
                }
                break;
            }
            return result;
        }
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// After the server confirms a transfer inside the site (TransferChatForCurrentSite), the chat of the session in
        /// the client's pool gets its new operator; an unknown session is skipped. It stood in no piece.
        /// </summary>
        private static void UpdateChatOperator(ModSwtPoolSyncItem swtitem, string sessionid, string to_operator)
        {
            ModChatItem chat = AsApplication.ChatList.GetChatItem(sessionid);
            if (chat != null)
            {
                chat.Operator = to_operator;
            }
        }
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// Invites the visitor of a session to chat with the seat's invite text (CefAsyncTalkTree.11), on the chat server's API
        /// as the transfers above do: true when the server answers code "1", else false with the server's "msg" (or the
        /// error) in errormsg. It stood in no piece.
        /// </summary>
        public static bool Invite(ModSwtPoolSyncItem swtitem, string sessionid, string message, out string errormsg)
        {
            // errormsg is reset first, so every return path leaves it set.
            errormsg = "";
            try
            {
                var http = new wwHttp();
                http.AddPostKey("key", swtitem.SwtKey);
                http.AddPostKey("clientsiteid", swtitem.SiteId);
                http.AddPostKey("sessionid", sessionid);
                http.AddPostKey("message", message);
                string resText = http.GetUrl(swtitem.GetServerApiUrl() + "Invite" + swtitem.GetUrlToken());
                if (http.Error)
                {
                    throw new Exception(http.ErrorMsg);
                }
                // The reply goes through BelnoRix.ToJObject instead of JObject.Parse; code "1"
                // still decides success.
                JObject res = BelnoRix.ToJObject(resText, true);
                if ((string)res["code"] == "1")
                {
                    return true;
                }
                // On a refusal, the server's msg is returned, or null if the reply has none.
                errormsg = (string)res["msg"];
            }
            catch (Exception e)
            {
                // Unlike CloseChat, a transport or parse failure also gives the caller a reason,
                // the exception's message.
                errormsg = e.Message;
                ErrorLog.AddErrorLog(e, "发送邀请访客信号失败");
            }
            return false;
        }
    }
}
