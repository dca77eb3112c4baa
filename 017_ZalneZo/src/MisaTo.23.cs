/*
 * Each method sends one request to a path under SystemPara.TtToBriretro_URL through a fresh wwHttp
 * that carries account, token and UTC timestamp headers; the other five methods besides
 * AsyncGetByteDanceData also send a data header holding JSON built from param and passed through
 * Robot.Encrypt. A successful reply is passed through Robot.Decrypt and parsed into a JObject,
 * while a failed request becomes a JObject with type false and the handler's ErrorMsg as content.
 * Only AsyncGetByteDanceData and AsyncSetByteDanceData hand that object to the page, by calling a
 * JavaScript function in the browser's main frame. Any exception is logged through MyDebug.debug
 * and reported on the page through alertMsg.
 */
using HistoryRecord.Common.Http;
using System;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {

        /// <summary>
        /// 获取巨量引擎数据
        /// </summary>
        private void AsyncGetByteDanceData(object param)
        {
            // Despite its name, errorMsg receives the raw response body from GetUrl, and on
            // success that body is what gets decoded and parsed.
            string errorMsg = string.Empty;
            JObject data = new JObject();
            string url;
            
            try
            {
                wwHttp huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                // The timestamp is taken from the current time converted to UTC, so it does not
                // depend on the machine's time zone.
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // The endpoint is the key "Huoshan" on the TtToZoos base URL.
                url = SystemPara.TtToBriretro_URL + "Huoshan";
                errorMsg = (string)huaShuHandler.GetUrl(url);
                // Success is judged only by the handler's Error flag, not by the returned text,
                // and ErrorMsg is read only when that flag is set.
                bool success = !huaShuHandler.Error;
                if (!success)
                {
                    data = new JObject();
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    // The cast throws if the decoded reply is JSON but not an object, for example
                    // an array. If it parses to null, the Add on the next line throws instead.
                    // Either way control goes to the catch block.
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(errorMsg));
                    // JObject.Add throws if the reply already has an authMaxTime property.
                    // Afterwards the whole object is serialized and quoted with single quotes by
                    // JsonConvert.ToString, so onGetByteDanceData receives it as one JavaScript
                    // string literal.
                    data.Add("authMaxTime", SystemPara.AuthMaxTime);
                }
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("onGetByteDanceData(", data == null ? "''" : Newtonsoft.Json.JsonConvert.ToString(data.ToString(), '\''), ")"));
            }
            catch (Exception ex)
            {
                // The alert shown to the user is fixed text, and the exception details go only to
                // MyDebug.debug.
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }

        /// <summary>
        /// 设置巨量引擎配置数据
        /// </summary>
        private void AsyncSetByteDanceData(object param)
        {
            JObject data = new JObject();
            string msg = string.Empty;
            string updateContent = "";
            string url;
            wwHttp huaShuHandler;
            try
            {
                // param must be the text of a JSON object, otherwise the parse or the cast throws
                // and the catch path runs.
                JObject infoData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(param.ToString());
                // The keyword is lifted out for the operation log and removed so it is not sent.
                // For example, {"keyword":"abc","x":1} sends {"x":1} in the data header and logs
                // "abc".
                if (infoData["keyword"] != null)
                {
                    updateContent = infoData["keyword"].ToString();
                    infoData.Remove("keyword");
                }
                huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                // The payload travels in a request header rather than a body, after keyword has
                // been removed.
                huaShuHandler.AddHeader("data", Robot.Encrypt(infoData.ToString()));
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                url = SystemPara.TtToBriretro_URL + "SetHuoShan";
                msg = (string)huaShuHandler.GetUrl(url);

                // The failure object keeps the same type/content shape the page receives from
                // AsyncGetByteDanceData.
                if (huaShuHandler.Error)
                {
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    // As in AsyncGetByteDanceData, authMaxTime is appended to the parsed reply,
                    // and the Add throws if the reply already contains that key.
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(msg));
                    data.Add("authMaxTime", SystemPara.AuthMaxTime);
                }
                // The log entry is written after the request whether it succeeded or failed, but
                // not when an exception was thrown earlier. With no keyword in param, the logged
                // content is an empty string.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.TOUTIAOTUIGUANG, updateContent);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("onSetByteDanceData(", data == null ? "''" : Newtonsoft.Json.JsonConvert.ToString(data.ToString(), '\''), ")"));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }

        /// <summary>
        /// 设置巨量引擎开关
        /// </summary>
        private void AsyncSetByteDanceSwitchData(object param)
        {
            JObject data = new JObject();
            string msg = string.Empty;
            try
            {
                wwHttp huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                // param is sent as its ToString text without being parsed, so its shape is not
                // checked here. A null param throws on ToString and goes to the catch block.
                huaShuHandler.AddHeader("data", Robot.Encrypt(param.ToString()));
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                string url = SystemPara.TtToBriretro_URL + "GetHuoShan";
                msg = (string)huaShuHandler.GetUrl(url);
                // The branch structure matches the other methods: the Error flag decides between
                // the failure object and the parsed reply.
                if (huaShuHandler.Error)
                {
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(msg));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }


        /// <summary>
        /// 保存抖音话术数据
        /// </summary>
        private void AsyncSaveByteDanceHuaShuMsg(object param)
        {
            JObject data = new JObject();
            string msg = string.Empty;
            try
            {
                wwHttp huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                // As in the switch method, param's text is sent as given, with no keyword
                // extraction and no operation log.
                huaShuHandler.AddHeader("data", Robot.Encrypt(param.ToString()));
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                string url = SystemPara.TtToBriretro_URL + "SetHuaShuMsg";
                msg = (string)huaShuHandler.GetUrl(url);
                if (huaShuHandler.Error)
                {
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(msg));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }

        /// <summary>
        /// 保存抖音关键词话术数据
        /// </summary>
        private void AsyncSaveByteDanceKeyWordHuaShuMsg(object param)
        {
            JObject data = new JObject();
            string updateContent = "";
            string msg = string.Empty;
            try
            {
                // The same keyword handling as AsyncSetByteDanceData applies here: the keyword is
                // removed from the payload and kept for the log entry.
                JObject infoData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(param.ToString());
                if (infoData["keyword"] != null)
                {
                    updateContent = infoData["keyword"].ToString();
                    infoData.Remove("keyword");
                }
                wwHttp huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                huaShuHandler.AddHeader("data", Robot.Encrypt(infoData.ToString()));
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                string url = SystemPara.TtToBriretro_URL + "SetHuaShuKeyWordMsg";
                msg = (string)huaShuHandler.GetUrl(url);
                if (huaShuHandler.Error)
                {
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(msg));
                }

                // The entry uses OperationContent.GUANJIANCIHUASHU, unlike AsyncSetByteDanceData.
                // It is written regardless of the Error flag, but only if no exception occurred
                // before this point.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, updateContent);
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }

        /// <summary>
        /// 删除抖音关键词话术数据
        /// </summary>
        private void AsyncDeleteByteDanceKeyWordHuaShuMsg(object param)
        {
            JObject data = new JObject();
            string msg = string.Empty;
            try
            {
                wwHttp huaShuHandler = new wwHttp();
                huaShuHandler.AddHeader("account", SystemPara.GetUserId());
                // The text that identifies what gets deleted is whatever param's text contains,
                // sent without change.
                huaShuHandler.AddHeader("data", Robot.Encrypt(param.ToString()));
                huaShuHandler.AddHeader("token", SystemPara.GetToken());
                huaShuHandler.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // A failed request still ends in a failure JObject rather than an exception, so
                // only thrown exceptions reach the alert below.
                string url = SystemPara.TtToBriretro_URL + "DeleteHuaShuKeyWordMsg";
                msg = (string)huaShuHandler.GetUrl(url);
                if (huaShuHandler.Error)
                {
                    data.Add("type", false);
                    data.Add("content", huaShuHandler.ErrorMsg);
                }
                else
                {
                    data = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(Robot.Decrypt(msg));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Concat("alertMsg('", "加载抖音数据失败：", "')"));
            }
        }
    }
}
