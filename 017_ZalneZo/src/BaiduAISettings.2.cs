/*
 * Bridges JavaScript calls from an embedded Chromium page to a remote service and logs each
 * outcome. Each V8 handler reads an optional first string argument and queues it to a thread-pool
 * worker, so the browser callback returns before any network work starts. The workers send the
 * access token, that argument, the application name and a fresh request id to an address under
 * SystemPara.LandingBriretro_URL, parse the JSON reply and write one pipe-delimited line through
 * MyDebug.debug. MaskToken shortens the token wherever it appears in those lines.
 */
using System.Windows.Forms;
using HistoryRecord.Common.Http;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class BaiduAISettings : JSObject
    {
        /// <summary>
        /// JavaScript handler that starts the landing-robot upload; it never waits for the request,
        /// so the page gets no result back from this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLandingRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Stays empty unless a first argument exists with a non-null StringValue and non-empty
            // text, so the worker always receives a non-null string.
            string packageType = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                packageType = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsynSetLandingRobotPackageTypeData, packageType);
        }

        /// <summary>
        /// Runs on a pool thread and reports only through the debug log; every failure, including a
        /// reply without the expected JSON fields, ends in the catch block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetLandingRobotPackageTypeData(object param)
        {
            string result = "";
            string text = "";
            try
            {
                wwHttp httpHandler = new wwHttp();
                // All four values travel as request headers rather than a body, which is why the
                // data argument is URL-encoded and the others are sent as they are.
                httpHandler.AddHeader("access_token", SystemPara.GetToken());
                httpHandler.AddHeader("DataUisObject", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddHeader("requestSystem", PublicData.Instance.APPName);
                httpHandler.AddHeader("RequestId", Guid.NewGuid().ToString());
                string addrUrl = string.Format("{0}/api/Remote/InsertRobotLog", SystemPara.LandingBriretro_URL);
                result = httpHandler.GetUrl(addrUrl);
                // An empty reply is logged with the tag "empty" and is not parsed.
                if (result.Length == 0)
                {
                    MyDebug.debug(string.Concat(new string[]
                    {
                        "",
                        MaskToken(SystemPara.GetToken()),
                        "||",
                        DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                        "||empty||"
                    }));
                }
                else
                {
                    // The reply is HTML-decoded before parsing, so entity-encoded JSON such as
                    // &quot; becomes plain quotes.
                    result = HttpUtility.HtmlDecode(result);
                    JObject jobject = (JObject)JsonConvert.DeserializeObject(result);
                    // errcode "0" counts as success; a missing errcode makes the indexer return
                    // null, and the ToString call then throws into the catch block.
                    if (jobject["errcode"].ToString() == "0")
                    {
                        MyDebug.debug(string.Concat(new string[]
                        {
                            "",
                            MaskToken(SystemPara.GetToken()),
                            "||",
                            DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                            "||result||",
                            jobject["errcode"].ToString()
                        }));
                    }
                    else
                    {
                        // Code 1300006 is logged as "error_description=Refresh" instead of the raw
                        // code; any other code is logged as it is.
                        if (jobject["code"].ToString() == "1300006")
                        {
                            text = "error_description=Refresh";
                        }
                        else
                        {
                            text = jobject["code"].ToString();
                        }
                        MyDebug.debug(string.Concat(new string[]
                        {
                            "",
                            MaskToken(SystemPara.GetToken()),
                            "||",
                            DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                            "||code||",
                            text
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other log lines, this one carries neither the masked token nor a
                // timestamp, only the exception text.
                string logcontent = "" + ex.ToString();
                MyDebug.debug(logcontent);
            }
        }

        /// <summary>
        /// JavaScript handler for the WX robot data, with the same argument rule and
        /// fire-and-forget queuing as the landing-robot handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWXRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string packageType = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                packageType = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsynSetWXRobotPackageTypeData, packageType);
        }

        /// <summary>
        /// Same flow as the landing-robot worker, but the four values go in a JSON POST body, and
        /// the reply is parsed without HTML decoding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetWXRobotPackageTypeData(object param)
        {
            JObject jobject = new JObject();
            string text = "";
            try
            {
                jobject.Add("access_token", SystemPara.GetToken());
                // Added raw, not URL-encoded, because JSON serialization escapes the text itself.
                jobject.Add("DataUisObject", param.ToString());
                jobject.Add("requestSystem", PublicData.Instance.APPName);
                jobject.Add("RequestId", Guid.NewGuid().ToString());
                // Formatting.None gives a single-line body such as
                // {"access_token":"…","DataUisObject":"…",…} in the order the keys were added.
                string content = JsonConvert.SerializeObject(jobject, Formatting.None, new JsonConverter[0]);
                string content2 = HttpUtil.SendHttpPost(SystemPara.LandingBriretro_URL + "/api/life/getwxrobotpackagetypedata", content, 30000);
                if (content2.Length == 0)
                {
                    MyDebug.debug(string.Concat(new string[]
                    {
                        "",
                        MaskToken(SystemPara.GetToken()),
                        "||",
                        DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                        "||empty||"
                    }));
                }
                else
                {
                    JObject jobject2 = (JObject)JsonConvert.DeserializeObject(content2);
                    // The success and error branches match the landing-robot worker: "0" logs
                    // "result", 1300006 becomes the Refresh marker, and other codes are logged
                    // raw.
                    if (jobject2["errcode"].ToString() == "0")
                    {
                        MyDebug.debug(string.Concat(new string[]
                        {
                            "",
                            MaskToken(SystemPara.GetToken()),
                            "||",
                            DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                            "||result||",
                            jobject2["errcode"].ToString()
                        }));
                    }
                    else
                    {
                        if (jobject2["code"].ToString() == "1300006")
                        {
                            text = "error_description=Refresh";
                        }
                        else
                        {
                            text = jobject2["code"].ToString();
                        }
                        MyDebug.debug(string.Concat(new string[]
                        {
                            "",
                            MaskToken(SystemPara.GetToken()),
                            "||",
                            DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                            "||code||",
                            text
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here keep the usual masked-token and timestamp prefix, tagged "error" and
                // ending with a semicolon.
                string logcontent = string.Concat(new string[]
                {
                    "",
                    MaskToken(SystemPara.GetToken()),
                    "||",
                    DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
                    "||error||",
                    ex.ToString(),
                    ";"
                });
                MyDebug.debug(logcontent);
            }
        }

        /// <summary>
        /// JavaScript handler for the DouYin robot data; it applies the same argument rule and
        /// queues AsynSetDouYinRobotPackageTypeData on the thread pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDouYinRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string packageType = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                packageType = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsynSetDouYinRobotPackageTypeData, packageType);
        }

        /// <summary>
        /// Keeps only the first four characters of a token longer than eight: "abcdef123456" gives
        /// "abcd***", while null, "" or an eight-character token all give "***", so short tokens
        /// are never partly shown.
        /// </summary>
        private static string MaskToken(string token)
        {
            if (string.IsNullOrEmpty(token) || token.Length <= 8)
            {
                return "***";
            }
            return token.Substring(0, 4) + "***";
        }
    }
}
