/*
 * Bridges JavaScript calls from the embedded Chromium page to requests that import or delete
 * knowledge bases by private category on several remote hosts. Each handler runs on the calling
 * thread: it reads the first argument as text, falling back to an empty string, and queues a
 * worker on the thread pool so it returns before any network call is made. The worker builds a
 * wwHttp GET with the same four headers, puts the argument, or a trimmed copy of it, in ROBOT_KEY,
 * and turns the reply into a JObject. Failures are written to the debug log and shown as a message
 * box in the page.
 */
using System;
using HistoryRecord.Common.Http;
using System.Collections.Generic;
using System.Threading;
using System.Web.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Chromium;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {

        //设置 私域分类
        //360 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeech360Data(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            // The 360 set and delete handlers do nothing when the app name equals the literal
            // "APP_NAME"; the Tecent, Bilibili and speech Tecent handlers below have no such
            // check.
            if (PublicData.Instance.APPName == "APP_NAME")
                return;
            jsonStr = string.Empty;
            // Only a non-blank first argument is used. No argument, a null one or whitespace
            // leaves the empty string, and the worker still sends that as the ROBOT_KEY header.
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            // QueueUserWorkItem hands jsonStr over as the state object, so the worker receives it
            // as param and gets the same text back from ToString.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeech360Data), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeech360Data(object param)
        {
            // Ends up holding either an error object of the form {"success":false,"error":...} or
            // the parsed server reply; it stays local to this method.
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                wwHttp http360 = new wwHttp();
                http360.KeepAlive = true;
                // The current token authorises the request under the AppKey scheme, and the same
                // token goes again, with the user id, into the encrypted Lr-User-Info header
                // below.
                http360.AddHeader("Authorization", "AppKey " + SystemPara.GetToken());
                // The argument text goes into the header unchanged here, whereas the Tecent and
                // Bilibili text imports parse it and send a reserialised copy.
                http360.AddHeader("ROBOT_KEY", param.ToString());
                http360.AddHeader("Accept-Language", PublicData.Instance.lng);
                // The user info is built as compact JSON, {"userid":...,"token":...}, and passed
                // through Robot.Encrypt before being set as a header value.
                http360.AddHeader("Lr-User-Info", Robot.Encrypt(new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None)));
                string url = SystemPara.Briretro_360URL + "/bratato/user_robot_kb/import_360_kb_by_private_categories";
                responseMsg = http360.GetUrl(url);
                if (http360.Error)
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ErrorMsg;
                }
                else
                    mpDataJson = JObject.Parse(System.Text.RegularExpressions.Regex.Replace(responseMsg, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
            }
            catch (Exception ex)
            {
                // Exceptions from building headers, the request or parsing are logged first. The
                // message is then placed inside a backtick template literal and run as script in
                // the main form's page to open a message box.
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        /// <summary>
        /// Behaves like the 360 set handler, including the APP_NAME check; only the queued worker
        /// differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeech360Data(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            if (PublicData.Instance.APPName == "APP_NAME")
                return;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelPrivatePublicCategoriesSpeech360Data), jsonStr);
        }

        /// <summary>
        /// Mirrors the 360 import worker step for step, with the same headers, reply handling and
        /// error path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeech360Data(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                wwHttp http360 = new wwHttp();
                http360.KeepAlive = true;
                http360.AddHeader("Authorization", "AppKey " + SystemPara.GetToken());
                http360.AddHeader("ROBOT_KEY", param.ToString());
                http360.AddHeader("Accept-Language", PublicData.Instance.lng);
                http360.AddHeader("Lr-User-Info", Robot.Encrypt(new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None)));
                // The del_import_ endpoint reverses the import on the same 360 host.
                string url = SystemPara.Briretro_360URL + "/bratato/user_robot_kb/del_import_360_kb_by_private_categories";
                responseMsg = http360.GetUrl(url);
                if (http360.Error)
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ErrorMsg;
                }
                else
                    mpDataJson = JObject.Parse(System.Text.RegularExpressions.Regex.Replace(responseMsg, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //腾讯 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesTecentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // No app-name check here, so this handler always queues the worker.
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesTecentData), jsonStr);
        }

        /// <summary>
        /// Unlike the 360 workers, this one parses the argument before sending it, so it can take
        /// MPID out of the payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesTecentData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            string MPID = "";
            try
            {
                // The argument must be JSON text for an object. An array, a scalar or an empty
                // argument ends in the catch before any request is sent.
                JObject mpData = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // When MPID is present it is removed from the payload and logged, so the server
                // never sees it. For example, {"MPID":"7","a":1} logs 7 and sends {"a":1}.
                if (mpData["MPID"] != null)
                {
                    string mpid = mpData["MPID"].ToString();
                    mpData.Remove("MPID");
                    // The entry is recorded as XIUGAI on GONGGONGFENZHIHUASHU before the request
                    // is made, so it stays in the log even if the request later fails.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, mpid);
                }
                wwHttp http360 = new wwHttp();
                http360.KeepAlive = true;
                http360.AddHeader("Authorization", "AppKey " + SystemPara.GetToken());
                // The header carries the re-serialized object, not the raw param, so the MPID
                // removal above takes effect. Key order follows the parsed input. On one line: a header
                // cannot carry the line breaks of indented JSON.
                http360.AddHeader("ROBOT_KEY", mpData.ToString(Formatting.None));
                http360.AddHeader("Accept-Language", PublicData.Instance.lng);
                http360.AddHeader("Lr-User-Info", Robot.Encrypt(new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None)));
                // This is the text knowledge-base path under /bratato. The speech variant uses
                // /speech_bratato on the same Tecent_URL host.
                string url = SystemPara.Tecent_URL + "/bratato/user_robot_kb/import_tencent_kb_by_private_categories";
                // The request and reply handling match the 360 workers; only the host, path and
                // ROBOT_KEY value differ.
                responseMsg = http360.GetUrl(url);
                if (http360.Error)
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ErrorMsg;
                }
                else
                    mpDataJson = JObject.Parse(System.Text.RegularExpressions.Regex.Replace(responseMsg, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //Bilibili 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesBilibiliData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Like the Tecent text handler, this one has no app-name check.
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesBilibiliData), jsonStr);
        }

        /// <summary>
        /// Follows the Tecent text import exactly, differing only in the host and the endpoint
        /// name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesBilibiliData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            string MPID = "";
            try
            {
                // Same MPID handling as the Tecent text import: a payload that is not an object
                // ends in the catch, and MPID is logged and removed before sending.
                JObject mpData = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (mpData["MPID"] != null)
                {
                    string mpid = mpData["MPID"].ToString();
                    mpData.Remove("MPID");
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, mpid);
                }
                wwHttp http360 = new wwHttp();
                http360.KeepAlive = true;
                http360.AddHeader("Authorization", "AppKey " + SystemPara.GetToken());
                http360.AddHeader("ROBOT_KEY", mpData.ToString(Formatting.None));
                http360.AddHeader("Accept-Language", PublicData.Instance.lng);
                http360.AddHeader("Lr-User-Info", Robot.Encrypt(new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None)));
                // Uses the Bilibili_URL host with the same /bratato/user_robot_kb path layout as
                // the Tecent text import.
                string url = SystemPara.Bilibili_URL + "/bratato/user_robot_kb/import_bilibili_kb_by_private_categories";
                responseMsg = http360.GetUrl(url);
                if (http360.Error)
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ErrorMsg;
                }
                else
                    mpDataJson = JObject.Parse(System.Text.RegularExpressions.Regex.Replace(responseMsg, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
            }
            catch (Exception ex)
            {
                // Errors surface in the same way as in the other workers: a debug log entry, then
                // a message box in the page.
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //语音知识库（腾讯）设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechTecentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            // The argument text is queued unchanged; no parsing happens on this thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeechTecentData), jsonStr);
        }

        /// <summary>
        /// Unlike the Tecent text import, the argument is not parsed. Any MPID stays inside the
        /// ROBOT_KEY header, and nothing is written to the operation log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechTecentData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                wwHttp http360 = new wwHttp();
                http360.KeepAlive = true;
                http360.AddHeader("Authorization", "AppKey " + SystemPara.GetToken());
                // The raw argument text is sent, as in the 360 workers. An empty argument becomes
                // an empty header value rather than an error.
                http360.AddHeader("ROBOT_KEY", param.ToString());
                http360.AddHeader("Accept-Language", PublicData.Instance.lng);
                http360.AddHeader("Lr-User-Info", Robot.Encrypt(new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None)));
                // Only the /speech_bratato prefix distinguishes this from the text knowledge-base
                // import on the same host.
                string url = SystemPara.Tecent_URL + "/speech_bratato/user_robot_kb/import_tencent_kb_by_private_categories";
                responseMsg = http360.GetUrl(url);
                if (http360.Error)
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ErrorMsg;
                }
                else
                    mpDataJson = JObject.Parse(System.Text.RegularExpressions.Regex.Replace(responseMsg, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
            }
            catch (Exception ex)
            {
                // Catches failures from the request and from parsing the reply, in the same way as
                // the other workers.
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }
    }
}
