/*
 * Bridges page calls from the embedded Chromium browser to HTTP endpoints: each V8 handler turns
 * its first argument into a string and queues it to a ThreadPool worker, which sends it to an
 * endpoint under SystemPara.XHS_URL or the KS_URL app setting. Three workers put the data,
 * Base64-encoded, in a "value" header of a wwHttp GET alongside "from", "User-Agent" and an "act"
 * timestamp, and pass successful responses through Robot.Decrypt before parsing;
 * AsyncSaveKSPublicpara instead posts a JSON body through HttpUtil. Exceptions in a worker are
 * logged with MyDebug and reported to the page by running xiuGaiMessage through
 * frmMain.ExecuteJavascript; only the public-parameter worker reports success, through
 * updataMessage.
 */
namespace ZalneZo
{
    using Chromium.Remote.Event;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Windows.Forms;
    using HistoryRecord.Common.Http;
    using System.Threading;

    internal partial class MisaTo : JSObject
    {

        /// <summary>
        /// Runs on the browser's V8 callback and does nothing when PublicData.Instance.APPName
        /// equals "xhs", so the request is made only under other app names.
        /// </summary>
        private void DelCategoriesData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (object.Equals(PublicData.Instance.APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            // The page's first argument is forwarded only when it is a non-null string that
            // does not parse as a number; otherwise an empty string is sent.
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !double.TryParse(e.Arguments[0].ToString(), out _))
            {
                str = e.Arguments[0].StringValue;
            }
            // The request runs on a pool thread so the browser callback returns at once; failures
            // reach the page only through the page calls xiuGaiMessage/updataMessage (the form's DelMessageEvent, not in the repo).
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesData_XHS), str);
        }

        /// <summary>
        /// The handler always queues a string, never null, so param.ToString() yields either the
        /// page's argument or an empty string.
        /// </summary>
        private void AsyncDelCategoriesData_XHS(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.Timeout = 2;
                handler.AddHeader("from", Application.StartupPath);
                // Base64 keeps arbitrary page text within the characters a header value can hold;
                // an empty argument is sent as an empty value.
                handler.AddHeader("value", Base64Codex.Encode(param.ToString()));
                handler.AddHeader("User-Agent", PublicData.Instance.APPName);
                // The act header carries the current UTC time through TimeHelper.GetTimeStamp,
                // taken at the moment the request is built.
                handler.AddHeader("act", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.XHS_URL + "DelCategoriesData_XHS";
                // handler.Error is checked before decryption so the text of a failed request is
                // not passed to Robot.Decrypt.
                str = handler.GetUrl(url);
                if (handler.Error)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMsg;
                }
                else
                {
                    // The cast throws when the decrypted text is valid JSON but not an object,
                    // such as an array, and that lands in the catch block; a literal null response
                    // leaves obj2 null.
                    obj2 = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(str));
                }
            }
            catch (Exception exception)
            {
                // Any failure, including bad JSON, is logged and then reported to the open window
                // as "xiuGaiMessage" as a page call (DelMessageEvent on pForm is not in the repo).
                MyDebug.debug(exception);
                ((frmMain)this.pForm).ExecuteJavascript("xiuGaiMessage(" + JsonConvert.SerializeObject("获取不到站点数据 ，修改失败") + ", \"xhs\")");
            }
        }

        /// <summary>
        /// Same guard and argument filtering as DelCategoriesData_XHS, but it queues the
        /// speech-deletion worker instead.
        /// </summary>
        private void DelCategoriesSpeech_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (object.Equals(PublicData.Instance.APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !double.TryParse(e.Arguments[0].ToString(), out _))
            {
                str = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesSpeech_XHS), str);
        }

        /// <summary>
        /// Matches AsyncDelCategoriesData_XHS except for the endpoint name, so a change to the
        /// header set has to be made in both.
        /// </summary>
        private void AsyncDelCategoriesSpeech_XHS(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.Timeout = 2;
                handler.AddHeader("from", Application.StartupPath);
                handler.AddHeader("value", Base64Codex.Encode(param.ToString()));
                handler.AddHeader("User-Agent", PublicData.Instance.APPName);
                handler.AddHeader("act", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.XHS_URL + "DelCategoriesSpeech_XHS";
                str = handler.GetUrl(url);
                if (handler.Error)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMsg;
                }
                else
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(str));
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug(exception);
                ((frmMain)this.pForm).ExecuteJavascript("xiuGaiMessage(" + JsonConvert.SerializeObject("获取不到站点数据 ，修改失败") + ", \"xhs\")");
            }
        }

        /// <summary>
        /// Sends the public parameters as a JSON POST body instead of a header; the app name and an
        /// act timestamp go in the body, while from, ua and sn go in the query string.
        /// </summary>
        private void AsyncSaveKSPublicpara(object param)
        {
            JObject obj2 = new JObject();
            try
            {
                JObject obj3 = new JObject();
                obj3["publicpara"] = param.ToString();
                obj3["User-Agent"] = PublicData.Instance.APPName;
                obj3["act"] = TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString();
                // When KS_URL is missing from app settings the fixed fallback base is used;
                // StartupPath is concatenated into the query as it stands.
                string url = (System.Configuration.ConfigurationManager.AppSettings["KS_URL"] ?? "http://api.example/") + string.Concat(new string[] { "SaveKSPublicpara?from=", Application.StartupPath, "&ua=", PublicData.Instance.APPName, "&sn=", PublicData.Instance.sn });
                string str = HttpUtil.SendHttpPost(url, obj3.ToString(), 30000);
                // The response is parsed directly, without Robot.Decrypt. An empty response skips
                // parsing, so obj2 stays an empty object and the page receives the string "{}"; a
                // literal null response gives null, and the page receives null.
                if (str.Length != 0)
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(str);
                }
                // The log entry and the updataMessage call happen for every response that does not
                // throw, including an empty one.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KUAISHOU, "");
                ((frmMain)this.pForm).ExecuteJavascript("updataMessage(" + JsonConvert.SerializeObject((obj2 == null) ? null : obj2.ToString()) + ", \"xhs\")");
            }
            catch (Exception exception)
            {
                // The method name is passed as a tag so this failure can be told apart in the
                // debug log.
                MyDebug.debug("AsyncSaveKSPublicpara", exception);
                ((frmMain)this.pForm).ExecuteJavascript("xiuGaiMessage(" + JsonConvert.SerializeObject("获取不到热点话术数据不可发送，发送失败") + ", \"xhs\")");
            }
        }

        private void SaveKSHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (object.Equals(PublicData.Instance.APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !double.TryParse(e.Arguments[0].ToString(), out _))
            {
                str = e.Arguments[0].StringValue;
            }
            // Unlike the two delete handlers, the string queued here is expected to hold JSON for
            // the worker to parse.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveKSHuaShuMsg), str);
        }

        /// <summary>
        /// param must be a JSON object; anything else makes the cast or the Name lookup throw and
        /// is reported to the page as a failure.
        /// </summary>
        private void AsyncSaveKSHuaShuMsg(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            string str2 = "";
            try
            {
                JObject obj3 = (JObject) JsonConvert.DeserializeObject(param.ToString());
                if (obj3["Name"] != null)
                {
                    str2 = obj3["Name"].ToString();
                    // Name is removed before encoding, so it serves only as the operation-log
                    // detail and is not sent to the server.
                    obj3.Remove("Name");
                }
                wwHttp handler = new wwHttp();
                handler.Timeout = 2;
                handler.AddHeader("from", Application.StartupPath);
                handler.AddHeader("value", Base64Codex.Encode(obj3.ToString()));
                handler.AddHeader("User-Agent", PublicData.Instance.APPName);
                handler.AddHeader("act", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // Unlike the other GET workers, this one targets the KS_URL base and falls back to
                // the fixed address when the setting is missing.
                string url = (System.Configuration.ConfigurationManager.AppSettings["KS_URL"] ?? "http://api.example/") + "SaveHuaShu";
                str = handler.GetUrl(url);
                if (handler.Error)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMsg;
                }
                else
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(str));
                }
                // Usage is recorded even when handler.Error is set, because only an exception
                // skips this line.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, str2);
            }
            catch (Exception exception)
            {
                // The exception is appended to the log message as text, while the other workers
                // pass the exception object itself.
                MyDebug.debug("热点话术发送修改失败:" + exception);
                ((frmMain)this.pForm).ExecuteJavascript("xiuGaiMessage(" + JsonConvert.SerializeObject("获取不到热点话术数据不可发送，发送失败") + ", \"xhs\")");
            }
        }
    }
}
