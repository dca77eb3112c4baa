/*
 * Sends chat messages and invitations to a remote message service over HTTP. Both methods fill a
 * form with their fields and also join the same values into one payload split by the control
 * character U+0015. They encrypt that payload with SystemPara.EncryptKey and put it, with the
 * current tick count, into a URL under PeldetraManager.peldetraKFMsgDomain. Each request is tried
 * at most twice, with a fresh handler, tick count and random values on the second try.
 * SendTgMessage reads its input from JSON and returns nothing, while SendInviteMsg cleans its
 * text, can fall back to a site setting, and returns a status string.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        internal static void SendTgMessage(object a)
        {
            try
            {
                if (a == null)
                {
                    return;
                }

                // The argument's ToString text must be a JSON object. Malformed text throws inside
                // the try, so it ends in the SendTgMessage error log line rather than reaching the
                // caller.
                JObject jObject = JObject.Parse(a.ToString());
                if (jObject == null || jObject.Count == 0)
                {
                    return;
                }

                // A missing key gives a null token, and calling ToString on it throws into the
                // catch. So all four keys must be present. "agent" may be empty, since only the
                // other three are checked for emptiness.
                string visitorid = jObject["VisitorId"].ToString();
                string sessionid = jObject["SessionId"].ToString();
                string msg = jObject["msg"].ToString();
                string agent = jObject["agent"].ToString();
                if (string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(sessionid) || string.IsNullOrEmpty(msg))
                {
                    return;
                }

                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSyncItem;
                // This method needs only the pool item from this lookup, for its LoginName. If no
                // pool item is found for the session, nothing is sent.
                LrCommonHelper.VerifyChatAndSite(sessionid, out modChatItem, out modSwtPoolSyncItem);
                if (modSwtPoolSyncItem == null)
                {
                    return;
                }

                bool retried = false;
                // The loop runs at most twice. A success returns at once, the first failure sets
                // retried and goes round again, and a second failure returns silently.
                while (true)
                {
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.PostMode = 1;
                    httpHandler.PostMode = 2;
                    httpHandler.AddPostKey("cmd", "");
                    httpHandler.AddPostKey("siteid", Convert.ToString(EllaTec.Properties.Settings.Default.websiteid));
                    httpHandler.AddPostKey("visitorid", visitorid);
                    httpHandler.AddPostKey("sessionid", sessionid);
                    httpHandler.AddPostKey("agent", agent);
                    httpHandler.AddPostKey("msg", msg);
                    httpHandler.AddPostKey("loginname", modSwtPoolSyncItem.LoginName);
                    // Each new Guid gives the form field and the payload their own
                    // "rnd" values, generated separately.
                    httpHandler.AddPostKey("rnd", HttpUtility.UrlEncode(Guid.NewGuid().ToString("N")));

                    // The URL carries the raw ticks, but the encrypted payload begins with ticks +
                    // 10. For example, ticks 638000000000000000 puts 638000000000000010 first in
                    // the payload. The payload also ends with a trailing separator after the last
                    // field.
                    DateTime now = DateTime.Now;
                    long ticks = now.Ticks;
                    char separator = '\u0015';
                    StringBuilder builder = new StringBuilder();
                    builder.Append(ticks + 10L).Append(separator)
                        .Append(Convert.ToString(EllaTec.Properties.Settings.Default.websiteid)).Append(separator)
                        .Append(visitorid).Append(separator)
                        .Append(sessionid).Append(separator)
                        .Append(agent).Append(separator)
                        .Append(msg).Append(separator)
                        .Append(modSwtPoolSyncItem.LoginName).Append(separator)
                        .Append(HttpUtility.UrlEncode(Guid.NewGuid().ToString("N"))).Append(separator);
                    // The encrypted text is URL-encoded so it can stand in the query string as the
                    // d parameter.
                    string url = string.Format("{0}/sendmsg?t={1}&d={2}", PeldetraManager.peldetraKFMsgDomain, (object)ticks, HttpUtility.UrlEncode(Common.SwtHost.LREncrypt.Encrypt(builder.ToString(), SystemPara.EncryptKey)));
                    // Any reply text is ignored. Success is judged only by the handler's Error
                    // flag.
                    string text = httpHandler.GetUrl(url);
                    if (!httpHandler.Error)
                    {
                        return;
                    }
                    if (retried)
                    {
                        return;
                    }
                    retried = true;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.AddLog("SendTgMessageErr:" + exception.Message);
            }
        }

        /// <summary>
        /// Returns a status string rather than throwing. It can be "Fail[NullValue]Param",
        /// "Fail[NullValue]Pool", a success prefix plus the reply, "Fail[Request]", or
        /// "SendInviteErr" when an exception is caught.
        /// </summary>
        public static string SendInviteMsg(string siteid, string userid, string loginname, string content, string peldetra, string sessionid, string visitorid, string operators, int operatetype, string visitid)
        {
            string text;
            try
            {
                // Only siteid, sessionid, visitorid and visitid are required. userid, loginname,
                // content, peldetra and operators may be empty.
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(sessionid) || string.IsNullOrEmpty(visitorid) || string.IsNullOrEmpty(visitid))
                {
                    return "Fail[NullValue]Param";
                }

                // Cleanup order: HTML-decode, strip tags, turn all line breaks into \n, then trim
                // spaces. For example, "  &lt;b&gt;Hi&lt;/b&gt;\r\nyou ##NoWrap## " becomes
                // "Hi\nyou ##NoWrap##". The marker then removes the newline, giving "Hiyou
                // ##NoWrap##". The marker text itself stays in the message.
                string msg = content;
                if (!string.IsNullOrEmpty(msg))
                {
                    msg = HttpUtility.HtmlDecode(msg);
                    // Markup is removed after HTML decoding, so encoded tags such as "&lt;b&gt;"
                    // are stripped too. Only spaces are trimmed; tabs and newlines are kept.
                    msg = Regex.Replace(msg, "<[^>]*>", "");
                    msg = msg.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n");
                    msg = msg.TrimStart(new char[] { ' ' });
                    msg = msg.TrimEnd(new char[] { ' ' });
                    if (!string.IsNullOrEmpty(msg) && msg.Contains("##NoWrap##"))
                    {
                        msg = msg.Replace("\n", "");
                    }
                }

                // The pool item is looked up with the caller's siteid and loginname before the
                // message check. It is needed only when the content is empty, and later it decides
                // whether debug logging happens.
                ModSwtPoolSyncItem modSwtPoolSyncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, loginname);
                // Empty content, including content that was only tags or spaces, falls back to the
                // site's quick invite setting. That setting gets the same cleanup. If the setting
                // is empty too, the invite is still sent with empty content.
                if (string.IsNullOrEmpty(msg))
                {
                    if (modSwtPoolSyncItem == null)
                    {
                        return "Fail[NullValue]Pool";
                    }
                    msg = modSwtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.BdtgQuickInviteMsg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        msg = HttpUtility.HtmlDecode(msg);
                        msg = Regex.Replace(msg, "<[^>]*>", "");
                        msg = msg.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n");
                        msg = msg.TrimStart(new char[] { ' ' });
                        msg = msg.TrimEnd(new char[] { ' ' });
                        if (!string.IsNullOrEmpty(msg) && msg.Contains("##NoWrap##"))
                        {
                            msg = msg.Replace("\n", "");
                        }
                    }
                }

                loginname = Convert.ToString(loginname);
                msg = Convert.ToString(msg);
                peldetra = Convert.ToString(peldetra);
                operators = Convert.ToString(operators);

                StringBuilder logBuilder = new StringBuilder();
                // The log line records the original content rather than the cleaned message. It
                // puts "***" in the fourth and fifth places, and it adds userid, which is sent
                // neither in the form nor in the payload.
                logBuilder.AppendFormat("AddTgMessage({0},{1},{2},{3},{4},{5},{6},{7},{8},{9})", new object[]
                {
                    siteid,
                    loginname,
                    content,
                    "***",
                    "***",
                    visitorid,
                    operators,
                    operatetype,
                    visitid,
                    userid
                });

                bool retried = false;
                while (true)
                {
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.PostMode = 1;
                    httpHandler.PostMode = 2;
                    httpHandler.AddPostKey("cmd", "");
                    httpHandler.AddPostKey("siteid", siteid);
                    httpHandler.AddPostKey("loginname", loginname);
                    httpHandler.AddPostKey("peldetra", peldetra);
                    httpHandler.AddPostKey("sessionid", sessionid);
                    httpHandler.AddPostKey("visitorid", visitorid);
                    httpHandler.AddPostKey("operators", operators);
                    // operatetype is sent as its decimal text, and the same number is appended to
                    // the payload below.
                    httpHandler.AddPostKey("operatetype", Convert.ToString((object)operatetype));
                    httpHandler.AddPostKey("visitid", visitid);
                    httpHandler.AddPostKey("content", msg);
                    httpHandler.AddPostKey("rnd", HttpUtility.UrlEncode(Guid.NewGuid().ToString("N")));

                    DateTime now = DateTime.Now;
                    long ticks = now.Ticks;
                    char separator = '\u0015';
                    StringBuilder builder = new StringBuilder();
                    // The payload field order is ticks + 10, siteid, loginname, peldetra,
                    // sessionid, visitorid, operators, operatetype, visitid, message, then a
                    // random value. Every field, the last included, is followed by the separator.
                    builder.Append(ticks + 10L).Append(separator)
                        .Append(siteid).Append(separator)
                        .Append(loginname).Append(separator)
                        .Append(peldetra).Append(separator)
                        .Append(sessionid).Append(separator)
                        .Append(visitorid).Append(separator)
                        .Append(operators).Append(separator)
                        .Append(operatetype).Append(separator)
                        .Append(visitid).Append(separator)
                        // string.EscapInvalidChar stands nowhere (the text goes as it is): .Append(msg.EscapInvalidChar()).Append(separator)
                        .Append(msg).Append(separator)
                        .Append(HttpUtility.UrlEncode(Guid.NewGuid().ToString("N"))).Append(separator);
                    string url = string.Format("{0}/invite?t={1}&d={2}", PeldetraManager.peldetraKFMsgDomain, (object)ticks, HttpUtility.UrlEncode(Common.SwtHost.LREncrypt.Encrypt(builder.ToString(), SystemPara.EncryptKey)));
                    string response = httpHandler.GetUrl(url);

                    // As in SendTgMessage, success depends only on the Error flag. The reply body
                    // is returned to the caller after the prefix.
                    if (!httpHandler.Error)
                    {
                        // Debug logging runs only when a pool item was found and has IsDebugLog
                        // set. Without a pool item, nothing is logged on success or on failure.
                        if (modSwtPoolSyncItem != null && modSwtPoolSyncItem.IsDebugLog)
                        {
                            ErrorLog.AddLog(string.Format("AddTgMessage:1.{0},{1},{2},{3},{4}", new object[]
                            {
                                url,
                                response,
                                httpHandler.Error,
                                httpHandler.ErrorMsg,
                                logBuilder.ToString()
                            }));
                        }
                        // The success result starts with this fixed prefix. Callers that compare
                        // results depend on it as it stands.
                        // string.EscapInvalidChar stands nowhere (the reply goes as it came): text = "成功:" + response.EscapInvalidChar();
                        text = "成功:" + response;
                        break;
                    }

                    // A first failure loops again with newly built form fields, ticks and random
                    // values. A second failure gives "Fail[Request]".
                    if (retried)
                    {
                        if (modSwtPoolSyncItem != null && modSwtPoolSyncItem.IsDebugLog)
                        {
                            ErrorLog.AddLog(string.Format("AddTgMessage:1.{0},{1},{2},{3},{4}", new object[]
                            {
                                url,
                                response,
                                httpHandler.Error,
                                httpHandler.ErrorMsg,
                                logBuilder.ToString()
                            }));
                        }
                        text = "Fail[Request]";
                        break;
                    }
                    retried = true;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from the encryption or the pool lookup, is logged
                // with the exception and returned as the fixed string "SendInviteErr".
                ErrorLog.AddErrorLog(exception, "SendInviteErr");
                text = "SendInviteErr";
            }
            return text;
        }
    }
}
