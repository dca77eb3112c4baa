/*
 * Bridges JavaScript calls from the page to a remote HTTP endpoint. Each V8 handler reads at most
 * its first string argument and queues an Async worker on the thread pool, so the request runs off
 * the handler's thread. The workers post the user id, token and a UTC timestamp, plus a
 * url-encoded "id" payload when they write data, through wwHttp.GetUrl, and turn the reply into a
 * JObject. On a transport error that object instead holds a false result flag and the Set-Cookie
 * header. Workers that answer the page pass that JSON to a named JS callback in the "main" frame;
 * on any exception they log it and report it through JSShowErrorMsg.
 */
using HistoryRecord.Common.Http;
using Chromium;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote.Event;
using System.Net.Sockets;
using System.Collections.Generic;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// B站异步 删除分类数据
        /// </summary>
        /// <param name="param"></param>
        private void AsyncDelCategoriesData_Bilibili(object param)
        {
            JObject jb = new JObject();
            string postResult = string.Empty;
            try
            {
                wwHttp hh = new wwHttp();
                hh.AddPostKey("userid", SystemPara.GetUserId());
                // The argument's ToString() is url-encoded before it becomes "id"; a null param
                // throws here and ends in the catch block.
                hh.AddPostKey("id", HttpUtility.UrlEncode(param.ToString()));
                hh.AddPostKey("token", SystemPara.GetToken());
                hh.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string postUrl = string.Format("{0}", SystemPara.Bilibili_URL);
                postResult = hh.GetUrl(postUrl);

                // When wwHttp reports an error the body is not parsed; the result flag false and
                // the Set-Cookie header read from hh.Headers stand in for the reply.
                if (hh.Error)
                {
                    jb.Add(SystemPara.GetData_Result_Name, false);
                    jb.Add(SystemPara.Cookies_Name, hh.Headers["Set-Cookie"]);
                }
                else
                {
                    // The trimmed body must be a JSON object: a reply of another shape fails the
                    // cast and lands in the catch block.
                    jb = (JObject)JsonConvert.DeserializeObject(postResult.Trim());
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the page is told. SerializeObject turns the
                // message into a quoted, escaped JS string literal, so it can be spliced into the
                // script text.
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSShowErrorMsg(" + JsonConvert.SerializeObject("B站异步删除分类数据失败") + ")");
            }
        }

        /// <summary>
        /// 获取360数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetData_360(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // No argument is read; the empty string only fills the WaitCallback state slot.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetData_360), param);
        }

        private void AsyncGetData_360(object sender)
        {
            string postResult = string.Empty;
            JObject jb = new JObject();
            string postUrl = string.Empty;
            var postResponse = string.Empty;
            try
            {
                wwHttp hh = new wwHttp();
                hh.AddPostKey("userid", SystemPara.GetUserId());
                hh.AddPostKey("token", SystemPara.GetToken());
                hh.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                postUrl = string.Format("{0}", SystemPara.Briretro_360URL);
                postResult = hh.GetUrl(postUrl);

                if (hh.Error)
                {
                    jb.Add(SystemPara.GetData_Result_Name, false);
                    jb.Add(SystemPara.Cookies_Name, hh.Headers["Set-Cookie"]);
                }
                else
                {
                    jb = (JObject)JsonConvert.DeserializeObject(postResult.Trim());
                    // ServerTime, taken from SystemPara.AuthMaxTime, is added only on success.
                    // JObject.Add throws if the reply already has a ServerTime property, which
                    // sends control to the catch block.
                    jb.Add("ServerTime", SystemPara.AuthMaxTime);
                }

                // The null-conditional covers a body of JSON null, which DeserializeObject returns
                // as null; the script is then "JSGetData360Callback()" with no argument. Otherwise
                // the JSON text is spliced in as an object-literal argument.
                postResponse = jb?.ToString();

                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSGetData360Callback(" + postResponse + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSShowErrorMsg(" + JsonConvert.SerializeObject("爱奇艺异步删除分类数据失败") + ")");
            }
        }

        /// <summary>
        /// 保存360数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetData_360(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string s = string.Empty;
            // The first argument is used only if it exists, has a non-null StringValue and is not
            // blank; in every other case the worker receives an empty string.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                s = e.Arguments[0].StringValue.ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetData_360), s);
        }

        private void AsyncSetData_360(object para)
        {
            JObject jb = new JObject();
            string postResult = string.Empty;
            var paras = "";
            wwHttp hh;
            var postUrl = string.Empty;
            try
            {
                // The argument must parse to a JSON object; an empty string or any other JSON
                // shape makes this cast or the next lookup fail into the catch block.
                var json = (JObject)JsonConvert.DeserializeObject(para.ToString());

                // The IQYParams entry is removed before posting so it is not sent inside "id"; its
                // text is kept only for the operation log.
                if (json[SystemPara.IQYParams_Name] != null)
                {
                    paras = json["IQYParams"].ToString();
                    json.Remove("IQYParams");
                }

                hh = new wwHttp();
                hh.AddPostKey("userid", SystemPara.GetUserId());
                hh.AddPostKey("id", HttpUtility.UrlEncode(json.ToString()));
                hh.AddPostKey("token", SystemPara.GetToken());
                hh.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                postUrl = string.Format("{0}", SystemPara.Briretro_360URL);
                postResult = hh.GetUrl(postUrl);

                if (hh.Error)
                {
                    jb.Add(SystemPara.GetData_Result_Name, false);
                    jb.Add(SystemPara.Cookies_Name, hh.Headers["Set-Cookie"]);
                }
                else
                {
                    jb = (JObject)JsonConvert.DeserializeObject(postResult.Trim());
                }

                // The log entry is written after the request whether or not hh.Error was set. It
                // is skipped if parsing the reply threw.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.ZIXUN360, paras);

                var postResponse = jb?.ToString();

                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSUpdata360Callback(" + postResponse + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSShowErrorMsg(" + JsonConvert.SerializeObject("爱奇艺异步保存分类数据失败") + ")");
            }
        }

        /// <summary>
        /// 设置360话术开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Set360HuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When the application name contains "TimingPublish" the handler returns before
            // queuing anything, so the page gets neither a callback nor an error message.
            bool isExist = PublicData.Instance.APPName.Contains("TimingPublish");
            if (isExist)
            {
                return;
            }

            string s = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                s = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSet360HuaShuSwitch), s);
        }

        private void AsyncSet360HuaShuSwitch(object param)
        {
            JObject jb = new JObject();
            string postResult = string.Empty;
            var postUrl = string.Empty;
            try
            {
                wwHttp hh = new wwHttp();
                hh.AddPostKey("userid", SystemPara.GetUserId());
                // The switch value from the page is posted url-encoded as "id" to the same
                // SystemPara.Briretro_360URL endpoint used by the get and save workers.
                hh.AddPostKey("id", HttpUtility.UrlEncode(param.ToString()));
                hh.AddPostKey("token", SystemPara.GetToken());
                hh.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                postUrl = string.Format("{0}", SystemPara.Briretro_360URL);
                postResult = hh.GetUrl(postUrl);

                if (hh.Error)
                {
                    jb.Add(SystemPara.GetData_Result_Name, false);
                    jb.Add(SystemPara.Cookies_Name, hh.Headers["Set-Cookie"]);
                }
                else
                {
                    jb = (JObject)JsonConvert.DeserializeObject(postResult.Trim());
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("JSShowErrorMsg(" + JsonConvert.SerializeObject("爱奇艺异步保存分类数据失败") + ")");
            }
        }

        /// <summary>
        /// 保存360话术消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save360HuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string s = string.Empty;
            // This is the same TimingPublish guard as in Set360HuaShuSwitch; here it runs before
            // the argument is read.
            bool isCommentTemplates = PublicData.Instance.APPName.Contains("TimingPublish");
            if (isCommentTemplates)
            {
                return;
            }

            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                s = e.Arguments[0].StringValue.ToString();
            }

            // The message text, or an empty string when the argument check fails, is handed to the
            // thread-pool worker.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveHuaShuMsg_360), s);
        }
    }
}
