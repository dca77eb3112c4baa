/*
 * Exposes handlers callable from the browser page that hand a JSON string from the page to a
 * remote endpoint on a thread-pool thread. Each Set handler returns at once unless the application
 * name equals one fixed value. It then takes its first argument as text, or an empty string when
 * that argument is absent or blank, and queues the matching Async worker with it. Each worker
 * posts the token, the encrypted payload, the main app version and a UTC tick stamp through
 * wwHttp. It then decrypts and parses the reply, or records the HTTP error in a local JObject. Any
 * exception is logged, and a fixed script call is run in the "main" frame of the form's browser.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Threading;
using System.Text;
using System.Web;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// Worker for the speech-category save. It encrypts and sends param as given, with no local
        /// parsing, unlike AsyncSetCategoriesData_WXPublic.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesSpeech_WXPublic(object param)
        {
            // Holds the parsed reply, or an IsSuccess=false and ErrorMessage pair when the request
            // reports an error; it stays local to this method.
            JObject jObject2 = new JObject();
            string json = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                // The whole payload travels under the "test" key. Robot.Encrypt receives param's
                // string form, so an empty param still sends an encrypted empty string.
                httpHandler.AddPostKey("test", Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey("m_strApplicationVersionTime", PublicData.Instance.MainAppVersion);
                // Ticks of the current UTC time, counted in 100-nanosecond units and written as a
                // decimal string.
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                // The endpoint and the "url1" key go through SystemPara.BaiduOrSouGou, and its
                // return value is the address that is requested.
                string text = SystemPara.BaiduOrSouGou("https://xiaoyou.baidu.com/m/api/Article/command_saveCategoryBindingSet", "url1");
                json = (string)httpHandler.GetUrl(text);
                // Only a reply without an error is decrypted. It must decrypt to a JSON object, or
                // the cast throws and control moves to the catch.
                if (!httpHandler.Error)
                {
                    jObject2 = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(json));
                }
                else
                {
                    jObject2.Add("IsSuccess", false);
                    jObject2.Add("ErrorMessage", httpHandler.ErrorMsg);
                }
            }
            catch (Exception err)
            {
                // Parse, cast and request exceptions all end here: the full exception text is
                // logged, then a fixed script call runs in the "main" frame through pForm cast to
                // frmMain.
                MyDebug.debug("AsyncSetCategoriesSpeech_WXPublic 错误：" + err.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Format("sys.sys_SaveSuccessPlaySound('{0}','{1}')", "#REDUplE4BkCI19PgYMm", "algorithm_0"));
            }
        }
        /// <summary>
        /// Handler bound to the page. For any other application name nothing is queued, and
        /// returning at once keeps the browser callback from waiting on the network.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesData_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string time = string.Empty;
            if (PublicData.Instance.APPName != "知会宝")
            {
                return;
            }
            // Arguments are optional. With no arguments, or with a blank first argument, the
            // worker receives an empty string.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                time = e.Arguments[0].StringValue.ToString();
            }
            // Despite its name, time carries the payload string, and passing it as the
            // WaitCallback state is how it reaches the worker.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_WXPublic), time);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesData_WXPublic(object param)
        {
            JObject machineInfo = new JObject();
            string json = string.Empty;
            string desc = string.Empty;
            try
            {
                // param must be a JSON object string. An empty or non-object string ends in the
                // catch before any request is made.
                JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());

                bool hasArticle = false;
                // The flag is set whenever the catList property is present, even if it holds JSON
                // null.
                if (jObject["catList"] != null)
                {
                    hasArticle = true;
                }
                if (hasArticle)
                {
                    // catList is copied into the log text and then removed, so the server payload
                    // carries every field except the list. For example, {"a":1,"catList":[2]} logs
                    // the array's JSON text and sends {"a":1}.
                    desc = jObject.GetValue("catList").ToString();
                    jObject.Remove("catList");
                    // The log entry is written before the request, so it exists whether or not the
                    // save later succeeds.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, desc);
                }

                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                // The re-serialized object is encrypted, so its formatting may differ from the
                // string the page sent.
                httpHandler.AddPostKey("test", Robot.Encrypt(jObject.ToString()));
                httpHandler.AddPostKey("m_strApplicationVersionTime", PublicData.Instance.MainAppVersion);
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string text = SystemPara.BaiduOrSouGou("https://xiaoyou.baidu.com/m/api/Article/command_saveCategoryBindingSet", "url1");

                json = (string)httpHandler.GetUrl(text);

                if (!httpHandler.Error)
                {
                    machineInfo = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(json));
                }
                else
                {
                    machineInfo.Add("IsSuccess", false);
                    machineInfo.Add("ErrorMessage", httpHandler.ErrorMsg);
                }
            }
            catch (Exception err)
            {
                MyDebug.debug("AsyncSetCategoriesData_WXPublic 错误：" + err.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Format("sys.sys_SaveSuccessPlaySound('{0}','{1}')", "#REDUplE4BkCI19PgYMm", "algorithm_0"));
            }
        }
        /// <summary>
        /// Same name check and argument handling as SetCategoriesData_WXPublic, but it queues the
        /// worker for the send-alone endpoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string time = string.Empty;
            if (PublicData.Instance.APPName != "知会宝")
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                time = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_WXPublic), time);
        }
        /// <summary>
        /// Posts param unchanged, like the speech-category worker; only the endpoint path differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_WXPublic(object param)
        {
            JObject jObject2 = new JObject();
            string json = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                httpHandler.AddPostKey("test", Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey("m_strApplicationVersionTime", PublicData.Instance.MainAppVersion);
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string text = SystemPara.BaiduOrSouGou("https://xiaoyou.baidu.com/m/api/Article/command_saveSendAlone", "url1");
                json = (string)httpHandler.GetUrl(text);
                if (!httpHandler.Error)
                {
                    jObject2 = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(json));
                }
                else
                {
                    jObject2.Add("IsSuccess", false);
                    jObject2.Add("ErrorMessage", httpHandler.ErrorMsg);
                }
            }
            catch (Exception err)
            {
                MyDebug.debug("AsyncSetZhiHuiBaoSwitchData_WXPublic 错误：" + err.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Format("sys.sys_SaveSuccessPlaySound('{0}','{1}')", "#REDUplE4BkCI19PgYMm", "algorithm_0"));
            }
        }
        /// <summary>
        /// Name check and argument handling match the other handlers; the payload string is queued
        /// to AsyncSetPrivatePublicCategoriesWXPublicData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesWXPublicData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string time = string.Empty;
            if (PublicData.Instance.APPName != "知会宝")
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                time = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesWXPublicData), time);
        }
    }
}
