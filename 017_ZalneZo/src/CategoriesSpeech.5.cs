/*
 * Bridges the embedded Chromium page to the server for the speech library's phone data. Each V8
 * handler takes one non-empty string argument from JavaScript and hands it to a thread pool
 * worker. For the two update actions, the worker wraps the page's Type, tab and reqs fields with
 * the user token from PublicData.Instance.sn and posts them to RobotH/uploadforuser under
 * SystemPara.WTBotUrl. It then calls back into the page through pForm with a same-named JavaScript
 * function, passing an object holding msg (a bool), Data (an error text) and Rows (the server's
 * rows).
 */
using System;
using System.Linq;
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System.Threading;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    /// <summary>
    /// 话术库
    /// </summary>
    partial class CategoriesSpeech:JSObject
    {
        /// <summary>
        /// 修改电话库
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePhoneCorpus(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonString = string.Empty;

            // A missing, null or empty first argument returns without queuing work, so the page
            // gets no UpdatePhoneCorpus callback at all.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonString = e.Arguments[0].ToString();
            }
            else
            {
                return;
            }

            // Queuing moves the blocking HTTP call off the V8 handler thread. The worker receives
            // the JSON text as its object parameter.
            ThreadPool.QueueUserWorkItem(AsynUpdatePhoneCorpus, jsonString);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynUpdatePhoneCorpus(object param)
        {
            JObject Jojson = new JObject();
            JArray RowsObject = new JArray();
            string reqs = "";
            bool bResult = false;
            // The page's JSON must be an object carrying Type, tab and reqs. Each is copied to the
            // post body as a string, so nested values reach the server as serialized JSON text.
            JObject jo = JsonConvert.DeserializeObject(param.ToString()) as JObject;
            JObject postJo = new JObject();
            postJo.Add("UserToken", PublicData.Instance.sn);
            postJo.Add("Type", jo["Type"].ToString());
            postJo.Add("tab", jo["tab"].ToString());
            postJo.Add("reqs", jo["reqs"].ToString());
            string reqsString = JsonConvert.SerializeObject(postJo);

            JObject resultJo;
            try
            {
                // The post uses a timeout argument of 30000. Any exception from sending or parsing
                // falls to the catch below.
                string strResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "RobotH/uploadforuser", reqsString,30000);

                if (strResult.Length != 0)
                {
                    resultJo = JsonConvert.DeserializeObject(strResult) as JObject;
                    // A non-empty msg from the server marks failure. In that case Data holds the
                    // server's error text, which is logged and then mapped to a short message for
                    // the page.
                    if (!string.IsNullOrEmpty(resultJo["msg"].ToString()))
                    {
                        MyDebug.debug("服务器返回错误：" + resultJo["Data"].ToString());
                        // For example, a server Data containing "domain" yields "登录状态异常" and any
                        // other error text yields "修改失败". In both cases msg stays false and Rows
                        // stays empty.
                        if (resultJo["Data"].ToString().Contains("domain"))
                        {
                            reqs = "登录状态异常";
                        }
                        else
                        {
                            reqs = "修改失败";
                        }
                    }
                    else
                    {
                        // Only an empty msg counts as success. Rows is reparsed from its string
                        // form, so a missing or non-array Rows throws and ends in the catch with
                        // msg false.
                        RowsObject = JArray.Parse(resultJo["Rows"].ToString());
                        bResult = true;
                    }
                }
                else
                {
                    MyDebug.debug("服务器返回为空");
                    reqs = "服务器无响应";
                }

            }
            catch (Exception ex)
            {
                // On an exception, Data stays the empty string, so the page sees msg false with no
                // message text.
                bResult = false;
                MyDebug.debug("修改电话库异常：" + ex.ToString());
            }
            // msg here is the bool outcome, not the server's msg string. The page must test it as
            // true or false.
            Jojson.Add("msg", bResult);
            Jojson.Add("Data", reqs);
            Jojson.Add("Rows", RowsObject);
            // The XIUGAI entry is written whatever the outcome, including failures and exceptions.
            OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUASHUKU, "");
            ((Net.HtmlUI.HtmlUIForm)pForm).ExecuteJavascript("UpdatePhoneCorpus(" + Jojson.ToString() + ")");
        }

        /// <summary>
        /// 修改电话意向库
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePhoneObtained(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonString = string.Empty;

            // Same guard as UpdatePhoneCorpus. Without a usable argument, UpdatePhoneObtained is
            // never called back in the page.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonString = e.Arguments[0].ToString();
            }
            else
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(AsynUpdatePhoneObtained, jsonString);

        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynUpdatePhoneObtained(object param)
        {
            JObject jsonObj = new JObject();
            JArray RowsObject = new JArray();
            string mm = "";
            bool bResult = false;
            // Builds the same post body, sent to the same endpoint, as AsynUpdatePhoneCorpus. Only
            // the Type, tab and reqs values from the page distinguish the request.
            JObject jo = JsonConvert.DeserializeObject(param.ToString()) as JObject;
            JObject postJo = new JObject();
            postJo.Add("UserToken", PublicData.Instance.sn);
            postJo.Add("Type", jo["Type"].ToString());
            postJo.Add("tab", jo["tab"].ToString());
            postJo.Add("reqs", jo["reqs"].ToString());
            string reqsString = JsonConvert.SerializeObject(postJo);

            JObject resultJo;
            try
            {
                string strResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "RobotH/uploadforuser", reqsString, 30000);

                if (strResult.Length != 0)
                {
                    resultJo = JsonConvert.DeserializeObject(strResult) as JObject;
                    // Error mapping matches the corpus update: a Data containing "domain" gives
                    // the login-state message, and any other error gives the failure message.
                    if (!string.IsNullOrEmpty(resultJo["msg"].ToString()))
                    {
                        MyDebug.debug("服务器返回错误：" + resultJo["Data"].ToString());
                        if (resultJo["Data"].ToString().Contains("domain"))
                        {
                            mm = "登录状态异常";
                        }
                        else
                        {
                            mm = "修改失败";
                        }
                    }
                    else
                    {
                        RowsObject = JArray.Parse(resultJo["Rows"].ToString());
                        bResult = true;
                    }
                }
                else
                {
                    MyDebug.debug("服务器返回为空");
                    mm = "服务器无响应";
                }

            }
            catch (Exception ex)
            {
                bResult = false;
                MyDebug.debug("修改电话意向库异常：" + ex.ToString());
            }

            // The callback object has the same shape as the corpus update's, so the page can share
            // handling between the two.
            jsonObj.Add("msg", bResult);
            jsonObj.Add("Data", mm);
            jsonObj.Add("Rows", RowsObject);
            OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUASHUKU, "");
            ((Net.HtmlUI.HtmlUIForm)pForm).ExecuteJavascript("UpdatePhoneObtained(" + jsonObj.ToString() + ")");
        }


        /// <summary>
        /// 删除电话库
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeletePhoneCorpus(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string tablename = string.Empty;

            // Only a non-empty first argument is treated as the table name. Otherwise the handler
            // returns and nothing is queued.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                tablename = e.Arguments[0].ToString();
            }
            else
            {
                return;
            }

            // The table name is passed as the worker's parameter, and the delete runs on the
            // thread pool.
            ThreadPool.QueueUserWorkItem(AsynDeletePhoneCorpus, tablename);
        }
    }
}
