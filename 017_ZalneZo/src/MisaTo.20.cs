/*
 * Connects JavaScript calls from the embedded Chromium page to a settings web API and sends the
 * outcome back to the page. Each V8 handler reads its first argument and hands the work to a
 * thread-pool worker, so the browser callback returns at once. Each worker builds a POST with the
 * device sn and a token, parses the JSON reply, and calls a mydocform function on the main form
 * with either the reply or an error object. Both delete workers call the same deleteuserset action
 * and differ only in the page callback they run on success.
 */
using HistoryRecord.Common.Http;
using Chromium;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace ZalneZo
{
    /// <summary>
    /// 百度相关功能
    /// </summary>
    internal partial class MisaTo : JSObject
    {

        /// <summary>
        /// 删除文章配置键数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelCategoriesData_DY(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Stays empty when no argument is passed or the first one is blank, and the request is
            // still sent with an empty moduleKey.
            string moduleKey = string.Empty;
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                moduleKey = e.Arguments[0].ToString();
            }

            // When the app name equals the compared literal, nothing is queued and the page gets
            // no reply.
            if (PublicData.Instance.APPName != "留痕阅读器")
            {
                // The lambda captures the local string, so the worker receives the key even though
                // the thread-pool state is ignored.
                ThreadPool.QueueUserWorkItem(new WaitCallback(s => AsyncDelCategoriesData_DY(moduleKey)));
            }
        }

        /// <summary>
        /// 异步方式删除文章配置键数据
        /// </summary>
        /// <param name="param"></param>
        private void AsyncDelCategoriesData_DY(object param)
        {

            // Starts empty so the failure branch can add code and msg to it before sending it to
            // the page.
            JObject jObject = new JObject();

            string result = string.Empty;

            try
            {
                wwHttp http = new wwHttp();
                // The page-supplied key is posted unchanged, together with the session fields that
                // the endpoint needs.
                http.AddPostKey("moduleKey", param.ToString());
                http.AddPostKey("sn", PublicData.Instance.sn);
                http.AddPostKey("token", SystemPara.GetToken());
                // Falls back to the literal endpoint when the api_url_v8 app setting is absent.
                string reply = http.GetUrl((System.Configuration.ConfigurationManager.AppSettings["api_url_v8"] ?? "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=deleteuserset");
                // Error covers transport failure only; a reply that is not JSON makes Parse throw,
                // and the catch block handles it.
                bool flag = !http.Error;
                if (flag)
                {
                    result = reply;
                    jObject = JObject.Parse(result);

                    // A reply without a code key gives a null token, which Convert.ToInt32 turns
                    // into 0, so the success callback runs.
                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        ((frmMain)pForm).ExecuteJavascript("mydocform.delCategoriesByBaidu_DY(" + result + ")");
                    }
                    else
                    {
                        ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + result + ")");
                    }
                }
                else
                {
                    // Builds a payload of the same code/msg shape as a server error, so showErrmsg
                    // receives one format for both.
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + jObject.ToString() + ")");
                }
            }
            catch (Exception ex)
            {
                // Logs first; the page then gets an object tagged with emit "catch" so it can tell
                // local exceptions from server errors.
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg({\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"})");
            }
        }

        /// <summary>
        /// 删除话术配置键数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelCategoriesSpeech_DY(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string moduleKey = string.Empty;
            // Same argument rule as the article handler: a missing or blank argument becomes an
            // empty string.
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                moduleKey = e.Arguments[0].ToString();
            }

            if (PublicData.Instance.APPName != "留痕阅读器")
            {
                // Queued only under the same app-name condition as the article delete.
                ThreadPool.QueueUserWorkItem(new WaitCallback(s => AsyncDelCategoriesSpeech_DY(moduleKey)));
            }
        }
        /// <summary>
        /// 异步方式删除话术配置键数据
        /// </summary>
        /// <param name="param"></param>
        private void AsyncDelCategoriesSpeech_DY(object param)
        {
            JObject jObject = new JObject();

            string result = string.Empty;

            try
            {
                wwHttp http = new wwHttp();
                http.AddPostKey("moduleKey", param.ToString());
                http.AddPostKey("sn", PublicData.Instance.sn);
                http.AddPostKey("token", SystemPara.GetToken());
                // Posts to the same deleteuserset action as the article delete; only the
                // JavaScript callback below differs.
                string reply = http.GetUrl((System.Configuration.ConfigurationManager.AppSettings["api_url_v8"] ?? "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=deleteuserset");
                bool flag = !http.Error;
                if (flag)
                {
                    result = reply;
                    jObject = JObject.Parse(result);

                    // A missing code counts as 0 here as well, so it is treated as success.
                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        ((frmMain)pForm).ExecuteJavascript("mydocform.delCategoriesBySpeechBaidu_DY(" + result + ")");
                    }
                    else
                    {
                        ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + result + ")");
                    }
                }
                else
                {
                    // Transport failure produces code 1 with a fixed message.
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + jObject.ToString() + ")");
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg({\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"})");
            }
        }

        /// <summary>
        /// 获取JL公用代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetJLPublic(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The empty-string state is never read by the worker.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetJLPublic), "");
        }

        /// <summary>
        /// 异步方式获取JL公用代码
        /// </summary>
        /// <param name="param"></param>
        private void AsyncGetJLPublic(object param)
        {
            JObject jObject = new JObject();

            string result = string.Empty;

            try
            {
                // The boolean from GetAuthData alone decides which page callback runs.
                bool flag = GetAuthData("https://api.example/api_v8/index.php?api=doc.func.settings&act=getjlpublic");
                if (flag)
                {
                    flag = result != "";
                    if (flag)
                    {
                        // Parsing runs only when result is non-empty; otherwise the freshly
                        // created empty object is sent to the page.
                        jObject = JObject.Parse(result);
                    }
                    ((frmMain)pForm).ExecuteJavascript("mydocform.GetJLPublic_DY(" + jObject?.ToString() + ")");
                }
                else
                {
                    ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + result + ")");
                }
            }
            catch (Exception ex)
            {
                // Logged under the method name so the entry can be traced to this worker.
                MyDebug.debug("AsyncGetJLPublic", ex);
                ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg({\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"})");
            }
        }

        /// <summary>
        /// 保存JL话术内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveJLHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            string jLHuaShuMsg = string.Empty;
            // The argument is expected to be a JSON object string; a blank argument becomes an
            // empty string, which fails to parse in the worker and ends in the catch block.
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                jLHuaShuMsg = e.Arguments[0].ToString();
            }

            if (PublicData.Instance.APPName != "留痕阅读器")
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(s => AsyncSaveJLHuaShuMsg(jLHuaShuMsg)));
            }
        }

        /// <summary>
        /// 异步方式保存JL话术内容
        /// </summary>
        /// <param name="param"></param>
        private void AsyncSaveJLHuaShuMsg(object param)
        {
            string result = "";
            JObject jObject = new JObject();
            string result2 = string.Empty;
            string data_config_value = "";

            try
            {
                // For example {"data_id":5,"data_config":"x","k":1} gives data_config_value "x"
                // and sends jin_param {"data_id":5,"k":1}.
                JObject jinObject = JObject.Parse(param.ToString());

                jObject = new JObject();

                if (jinObject["data_config"] != null)
                {
                    // Kept aside so it is written only to the operation log and never posted to
                    // the server.
                    data_config_value = jinObject["data_config"].ToString();

                    // Removed before jin_param is serialized, so the server never receives this
                    // field.
                    jinObject.Remove("data_config");
                }

                wwHttp http = new wwHttp();
                http.AddPostKey("jin_param", jinObject.ToString());
                http.AddPostKey("sn", PublicData.Instance.sn);
                http.AddPostKey("token", SystemPara.GetToken());
                string reply = http.GetUrl((System.Configuration.ConfigurationManager.AppSettings["api_url_v8"] ?? "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=modhuashu");
                bool flag = !http.Error;
                if (flag)
                {
                    result = reply;

                    jObject = JObject.Parse(result);

                    // As in the delete workers, a reply without a code counts as success.
                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        // Throws when the input has no data_id; the catch block then reports the
                        // error even though the server has already saved the change.
                        result2 = jinObject["data_id"].ToString();

                        ((frmMain)pForm).ExecuteJavascript("mydocform.saveJLHuaShuMsgByLRD(" + result2 + ")");
                        // Logged only after the page callback, recording the user id and the
                        // removed data_config value.
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, "操作人:" + SystemPara.GetUserId() + ",类型:" + data_config_value);
                    }
                    else
                    {
                        ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + result + ")");
                    }
                }
                else
                {
                    // The fixed code 1 payload is used only when the HTTP call fails.
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg(" + jObject.ToString() + ")");
                }
            }
            catch (Exception ex)
            {
                // Parse errors in the page input or the reply both end here.
                MyDebug.debug("AsyncSaveJLHuaShuMsg", ex);
                ((frmMain)pForm).ExecuteJavascript("mydocform.showErrmsg({\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"})");
            }

        }

    }
}
