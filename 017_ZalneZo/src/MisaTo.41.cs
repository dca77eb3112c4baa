/*
 * Exposes handlers that the embedded Chromium page calls with JavaScript arguments, and background
 * workers that send the matching HTTP posts. Each handler checks that a first argument exists and
 * is non-empty. It then queues its worker on the thread pool, but only when
 * PublicData.Instance.APPName does not contain Const.LRName (compared ignoring case). Each worker
 * builds a wwHttp post with a fresh stamp and the unit key, calls an endpoint under a SystemPara
 * base URL, and folds the outcome into a local JObject. Exceptions are logged through MyDebug and
 * shown in a message box built from a shared template.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using HistoryRecord.Common.Http;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {
        #region 语音文案分类

        /// <summary>
        /// 异步删除语音分类数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesData(object param)
        {
            // result starts empty. The error branch adds success=false and msg, and the success
            // branch replaces the whole object with the parsed server reply.
            JObject result = new JObject();
            string httpResult = string.Empty;

            try
            {
                // A new wwHttp is created per call, so post keys from one request never carry into
                // another queued request.
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                // getHTTP13Now is evaluated when the key is added, so each queued request gets its
                // own stamp value.
                http.AddPostKey("stamp", PublicData.getHTTP13Now());
                http.AddPostKey("unitKey", PublicData.UnitKey);
                // The robot id comes from PublicData.getRobotid(), not from param, so the request
                // targets whatever robot PublicData holds when the worker runs.
                http.AddPostKey("robotid", PublicData.getRobotid().ToString());
                
                    string url = SystemPara.BdToBriretro_URL + "speech_voice_empower/Category/Robot_delete";
                    // GetUrl performs the request. Transport failures are read back from
                    // http.Error and http.ErrorMsg instead of arriving as exceptions.
                    httpResult = http.GetUrl(url);
                    if (http.Error)
                    {
                        result.Add("success", false);
                        result.Add("msg", http.ErrorMsg);
                    }
                    else
                    {
                        // If the reply parses to an array or a primitive, the cast to JObject
                        // throws InvalidCastException and control moves to the catch block below.
                        result = (JObject)JsonConvert.DeserializeObject(httpResult);
                    }
                
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                // The template gets "000" replaced by the action text (here Const.TXT_Del) and
                // "111" replaced by the exception message. The dialog is raised from the pool
                // thread that ran the worker.
                MessageBox.Show(Const.This_Handle_Have_Error.Replace("000", Const.TXT_Del).Replace("111", e.Message), "提示");
            }
        }

        #endregion

        #region 语音话术


        /// <summary>
        /// 删除语音话术数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeechData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With no arguments, or with a null or empty first argument, the handler returns
            // without queuing anything and without signalling the page.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0] == null || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;

            string requestData;
            requestData = e.Arguments[0].ToString();
            // This is the same name test as the other handlers. When APPName contains
            // Const.LRName, the call is accepted but no request is sent.
            bool isDebugMode = PublicData.Instance.APPName.IndexOf(Const.LRName, StringComparison.OrdinalIgnoreCase) >= 0;
            // ThreadPool.QueueUserWorkItem returns at once, so the JavaScript call completes
            // before the HTTP request starts.
            if (!isDebugMode)
            {
                //异步删除语音话术数据
                ThreadPool.QueueUserWorkItem(AsyncDelPrivatePublicCategoriesSpeechData, requestData);
            }
        }

        /// <summary>
        /// 异步删除语音话术数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeechData(object param)
        {
            // This worker follows the same shape as the category delete worker; only the endpoint
            // path differs.
            JObject result = new JObject();
            string httpResult = string.Empty;

            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.AddPostKey("stamp", PublicData.getHTTP13Now());
                http.AddPostKey("unitKey", PublicData.UnitKey);
                http.AddPostKey("robotid", PublicData.getRobotid().ToString());
               
                    // This targets Category/Chatbot_delete, whereas the category worker above
                    // posts to Category/Robot_delete with the same three keys.
                    string url = SystemPara.BdToBriretro_URL + "speech_voice_empower/Category/Chatbot_delete";
                    httpResult = http.GetUrl(url);
                    if (http.Error)
                    {
                        result.Add("success", false);
                        result.Add("msg", http.ErrorMsg);
                    }
                    else
                    {
                        result = (JObject)JsonConvert.DeserializeObject(httpResult);
                    }
                
            }
            catch (Exception e)
            {
                // MyDebug.debug receives the exception object here, while the template workers
                // further down pass a preformatted string.
                MyDebug.debug(e);
                MessageBox.Show(Const.This_Handle_Have_Error.Replace("000", Const.TXT_Del).Replace("111", e.Message), "提示");
            }
        }

        /// <summary>
        /// 设置语音话术数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The argument check matches the delete handler: the first argument must convert to a
            // non-empty string before anything is queued.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0] == null || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;

            string jsonData = e.Arguments[0].ToString();
            // The result decides whether the edit request is queued at all; nothing else in the
            // handler depends on it.
            bool isDebugMode = PublicData.Instance.APPName.IndexOf(Const.LRName, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!isDebugMode)
            {
                //异步设置语音话术数据
                ThreadPool.QueueUserWorkItem(AsyncSetPrivatePublicCategoriesSpeechData, jsonData);
            }

        }

        /// <summary>
        /// 异步设置语音话术数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechData(object param)
        {
            JObject result = new JObject();
            string httpResult = string.Empty;

            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.AddPostKey("stamp", PublicData.getHTTP13Now());
                http.AddPostKey("unitKey", PublicData.UnitKey);
                http.AddPostKey("robotid", PublicData.getRobotid().ToString());
               
                    // This posts to Category/Chatbot_edit with the same stamp, unitKey and robotid
                    // keys as the delete workers.
                    string url = SystemPara.BdToBriretro_URL + "speech_voice_empower/Category/Chatbot_edit";
                    httpResult = http.GetUrl(url);
                    if (http.Error)
                    {
                        result.Add("success", false);
                        result.Add("msg", http.ErrorMsg);
                    }
                    else
                    {
                        result = (JObject)JsonConvert.DeserializeObject(httpResult);
                    }
                
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                // Const.TXT_Set fills the "000" slot, so edit failures read as a set action rather
                // than a delete.
                MessageBox.Show(Const.This_Handle_Have_Error.Replace("000", Const.TXT_Set).Replace("111", e.Message), "提示");
            }
        }

        #endregion

        #region 机器人模板


        /// <summary>
        /// 设置机器人模板数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The first JavaScript argument is expected to be a JSON object string, which the
            // worker parses.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0] == null || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;

            string jsonData = e.Arguments[0].ToString();
            // When the name test matches, the template change is dropped silently.
            bool isDebugMode = PublicData.Instance.APPName.IndexOf(Const.LRName, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!isDebugMode)
            {
                //异步设置机器人模板数据
                ThreadPool.QueueUserWorkItem(AsyncSetRobotTemplateHuaShuData, jsonData);
            }

        }

        /// <summary>
        /// 异步设置机器人模板数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData(object param)
        {
            JObject result = new JObject();
            string httpResult = string.Empty;

            try
            {
                // param is the JSON string queued by the handler. Text that is not a JSON object
                // makes either the parse or the cast throw, ending in the catch block.
                JObject suqueryCondition = (JObject)JsonConvert.DeserializeObject(param.ToString());
               
                // If "type" is missing, the JObject indexer yields null and ToString throws
                // NullReferenceException, which the catch block handles.
                string type = suqueryCondition["type"].ToString();
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.AddPostKey("stamp", PublicData.getHTTP13Now());
                http.AddPostKey("unitKey", PublicData.UnitKey);
                // Unlike the category workers, robotid here comes from the page's JSON, not from
                // PublicData.
                http.AddPostKey("robotid", suqueryCondition["robotid"].ToString());
                // The form key "cmd" carries a timestamp, while the query string below also has a
                // cmd parameter carrying type, so the request sends both.
                http.AddPostKey("cmd", PublicData.getHTTP13Now());
              
                    // With type "2", the URL becomes BdToBriretro_URL +
                    // "meta_robot/opera/robot_series_change?cmd=2". The trailing + "" adds
                    // nothing.
                    string url = SystemPara.BdToBriretro_URL +  "meta_robot/opera/robot_series_change?cmd=" + type + "";
                    httpResult = http.GetUrl(url);
                    if (http.Error)
                    {
                        result.Add("success", false);
                        result.Add("msg", http.ErrorMsg);
                    }
                    else
                    {
                        result = (JObject)JsonConvert.DeserializeObject(httpResult);
                    }
                
            }
            catch (Exception ex)
            {
                // Unlike the handlers above, this writes the full exception text, including the
                // stack trace, through MyDebug.debug.
                string msg = "Except : " + (ex == null ? "null" : ex.ToString());
                MyDebug.debug(msg);
                // ex.Message fills the "111" slot, while the log line above holds the full
                // ex.ToString() text.
                MessageBox.Show(Const.This_Handle_Have_Error.Replace("000", Const.TXT_Set).Replace("111", ex.Message), "提示");
            }
        }

        /// <summary>
        /// 设置机器人模板数据（落地服务）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_LDY(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This is the same guard as SetRobotTemplateHuaShuData, but it queues the worker that
            // uses the second base URL.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0] == null || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;

            string jsonData = e.Arguments[0].ToString();
            // This applies the same APPName test, so neither template variant sends anything when
            // it matches.
            bool isDebugMode = PublicData.Instance.APPName.IndexOf(Const.LRName, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!isDebugMode)
            {
                //异步设置机器人模板数据
                ThreadPool.QueueUserWorkItem(AsyncSetRobotTemplateHuaShuData_LDY, jsonData);
            }

        }

        /// <summary>
        /// 异步设置机器人模板数据（落地服务）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData_LDY(object param)
        {
            JObject result = new JObject();
            string httpResult = string.Empty;

            try
            {
                // The argument format is the same as for AsyncSetRobotTemplateHuaShuData: a JSON
                // object with "type" and "robotid".
                JObject suqueryCondition = (JObject)JsonConvert.DeserializeObject(param.ToString());

                string type = suqueryCondition["type"].ToString();
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.AddPostKey("stamp", PublicData.getHTTP13Now());
                http.AddPostKey("unitKey", PublicData.UnitKey);
                http.AddPostKey("robotid", suqueryCondition["robotid"].ToString());
                // As in the other template worker, the form "cmd" is a timestamp and the
                // query-string cmd is type.
                http.AddPostKey("cmd", PublicData.getHTTP13Now());

                // The base is SystemPara.LandingBriretro_URL, and the path ends with a slash
                // before the query. For type "2" it gives ".../robot_series_change/?cmd=2".
                string urls = SystemPara.LandingBriretro_URL + "pgcprovider/old_robot_v3/robot_series_change/?cmd=" + type + "";
                httpResult = http.GetUrl(urls);
                // The error and success handling mirrors the other workers: an error fills success
                // and msg, otherwise the parsed reply replaces result.
                if (http.Error)
                    {
                        result.Add("success", false);
                        result.Add("msg", http.ErrorMsg);
                    }
                    else
                    {
                        result = (JObject)JsonConvert.DeserializeObject(httpResult);
                    }

            }
            catch (Exception e)
            {
                // This builds the same "Except : " log text as the other template worker, falling
                // back to "null" if the exception reference is null.
                string msg = "Except : " + (e == null ? "null" : e.ToString());
                MyDebug.debug(msg);
                MessageBox.Show(Const.This_Handle_Have_Error.Replace("000", Const.TXT_Set).Replace("111", e.Message), "提示");
            }
        }

        #endregion

    }
}
