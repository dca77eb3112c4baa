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
            // Stays empty when there is no argument or it is blank. The request is still sent with
            // an empty moduleKey.
            string moduleKey = string.Empty;
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                moduleKey = e.Arguments[0].ToString();
            }

            // When the app name matches this value the request is dropped and the page gets no
            // reply at all.
            if (((PublicData)PublicData.GetInstance()).APPName != "留痕阅读器")
            {
                // The HTTP call runs on a pool thread so the browser callback returns at once. The
                // lambda captures moduleKey by value of this local.
                ThreadPool.QueueUserWorkItem(new WaitCallback(s => AsyncDelCategoriesData_DY(moduleKey)));
            }
        }

        /// <summary>
        /// 异步方式删除文章配置键数据
        /// </summary>
        /// <param name="param"></param>
        private void AsyncDelCategoriesData_DY(object param)
        {

            JObject jObject = new JObject();

            string result = string.Empty;

            try
            {
                HttpHandler http = new HttpHandler();
                http.AddDataItem("moduleKey", param.ToString());
                http.AddDataItem("sn", ((PublicData)PublicData.GetInstance()).sn);
                http.AddDataItem("token", ((PublicData)PublicData.GetInstance()).access_token.Token.ToString());
                http.Encoding = Encoding.GetEncoding("UTF-8");
                // The base URL comes from the "api_url_v8" config key, with the built-in address
                // used when the key is unset.
                bool flag = http.Post((string)Config.get("api_url_v8", "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=deleteuserset");
                if (flag)
                {
                    result = (string)http.ToString();
                    jObject = (JObject)Util.ParseJSON(result);

                    // A code of 0 means success. The raw response text is embedded as the "code"
                    // field, so the page receives the whole server object. For example, a reply of
                    // {"code":0} becomes
                    // {"callfun":"mydocform.delCategoriesByBaidu_DY","code":{"code":0}}.
                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.delCategoriesByBaidu_DY\",\"code\":" + result + "}");
                    }
                    else
                    {
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + result + "}");
                    }
                }
                else
                {
                    // When Post returns false, a local object with the same code/msg shape stands
                    // in for the server reply, so the page's error handler reads both alike.
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + jObject.ToString() + "}");
                }
            }
            catch (Exception ex)
            {
                Global.ulog(ex);
                // The "emit":"catch" field lets the page tell exceptions apart from
                // server-reported errors. The message text is inserted as is.
                pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":{\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"}}");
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
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                moduleKey = e.Arguments[0].ToString();
            }

            if (((PublicData)PublicData.GetInstance()).APPName != "留痕阅读器")
            {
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
                HttpHandler http = new HttpHandler();
                http.AddDataItem("moduleKey", param.ToString());
                http.AddDataItem("sn", ((PublicData)PublicData.GetInstance()).sn);
                http.AddDataItem("token", ((PublicData)PublicData.GetInstance()).access_token.Token.ToString());
                http.Encoding = Encoding.GetEncoding("UTF-8");
                // Uses the same endpoint and action as the article delete. Only the page callback
                // on success differs.
                bool flag = http.Post((string)Config.get("api_url_v8", "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=deleteuserset");
                if (flag)
                {
                    result = (string)http.ToString();
                    jObject = (JObject)Util.ParseJSON(result);

                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        // The success callback name is specific to speech-script entries.
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.delCategoriesBySpeechBaidu_DY\",\"code\":" + result + "}");
                    }
                    else
                    {
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + result + "}");
                    }
                }
                else
                {
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + jObject.ToString() + "}");
                }
            }
            catch (Exception ex)
            {
                Global.ulog(ex);
                pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":{\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"}}");
            }
        }

        /// <summary>
        /// 获取JL公用代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetJLPublic(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The state argument is an empty string and the async method does not read it.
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
                bool flag = GetAuthData("https://api.example/api_v8/index.php?api=doc.func.settings&act=getjlpublic");
                if (flag)
                {
                    flag = result != "";
                    if (flag)
                    {
                        jObject = (JObject)Util.ParseJSON((string)result);
                    }
                    // When result is empty, jObject is still the new empty JObject, so the page
                    // receives "code":{}.
                    pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.GetJLPublic_DY\",\"code\":" + jObject?.ToString() + "}");
                }
                else
                {
                    pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + result + "}");
                }
            }
            catch (Exception ex)
            {
                Global.ulog("AsyncGetJLPublic", ex);
                pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":{\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"}}");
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
            if (e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0]?.ToString()))
            {
                jLHuaShuMsg = e.Arguments[0].ToString();
            }

            if (((PublicData)PublicData.GetInstance()).APPName != "留痕阅读器")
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
                // The argument must parse to a JSON object. Anything else fails the cast and goes
                // to the catch branch.
                JObject jinObject = (JObject)Util.ParseJSON(param.ToString());

                jObject = new JObject();

                if (jinObject["data_config"] != null)
                {
                    data_config_value = jinObject["data_config"].ToString();

                    // data_config is stripped before sending, so the server never receives it. It
                    // is kept only for the operation log text.
                    jinObject.Remove("data_config");
                }

                HttpHandler http = new HttpHandler();
                http.AddDataItem("jin_param", jinObject.ToString());
                http.AddDataItem("sn", ((PublicData)PublicData.GetInstance()).sn);
                http.AddDataItem("token", ((PublicData)PublicData.GetInstance()).access_token.Token.ToString());
                bool flag = http.Post((string)Config.get("api_url_v8", "https://api.example/api_v8/index.php") + "?api=doc.func.settings&act=modhuashu");
                if (flag)
                {
                    result = (string)http.ToString();

                    jObject = (JObject)Util.ParseJSON(result);

                    if (Convert.ToInt32(jObject["code"]) == 0)
                    {
                        // data_id must be present in the input. If it is missing, this throws
                        // after the server has already accepted the save, and the page gets the
                        // catch error instead of the success callback.
                        result2 = jinObject["data_id"].ToString();

                        // On success the page receives only data_id, not the server response.
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.saveJLHuaShuMsgByLRD\",\"code\":" + result2 + "}");
                        // The operation log is written only after a successful save, and after the
                        // page has been notified.
                        wlog(OperationType.XIUGAI, OperationContent.MORENHUASHU, "操作人:" + ((PublicData)PublicData.GetInstance()).UserName + ",类型:" + data_config_value);
                    }
                    else
                    {
                        pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + result + "}");
                    }
                }
                else
                {
                    jObject.Add("code", 1);
                    jObject.Add("msg", "操作失败");
                    pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":" + jObject.ToString() + "}");
                }
            }
            catch (Exception ex)
            {
                Global.ulog("AsyncSaveJLHuaShuMsg", ex);
                pForm.PostMessage(1636, 0, "{\"callfun\":\"mydocform.showErrmsg\",\"code\":{\"code\":1,\"emit\":\"catch\",\"msg\":\"" + ex.Message + "\"}}");
            }

        }

    }
}
