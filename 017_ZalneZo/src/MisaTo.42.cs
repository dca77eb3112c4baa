/*
 * Lets the embedded Chromium page start several template-posting requests, one handler pair per
 * target. Each V8 handler callback applies the same app-name guard, takes the first JavaScript
 * argument as a JSON string and queues a matching worker on the thread pool, so the browser
 * callback returns before any network work. The worker parses that JSON, builds a wwHttp client
 * whose headers come from config.loginConfig, PublicData and the parsed SYSType, calls one
 * endpoint and turns the reply or the client's error into a JObject. Any exception in a worker is
 * caught there, shown in a message box and followed by a js_m_ShowLoading call on the main form's
 * page.
 */
using System;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {

        /// <summary>
        /// Runs as a V8 handler callback, so it only gathers the argument and defers the request to
        /// AsyncSetRobotTemplateHuaShuData_360 on a pool thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_360(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // When PublicData.Instance.APPName contains the marker text, the handler returns at
            // once: no worker is queued and no script is run back on the page.
            bool flag = PublicData.Instance.APPName.Contains("华数");
            if (flag)
            {
                return;
            }
            // The length test comes first so that Arguments[0] is never indexed on an empty array;
            // if any test fails, param stays empty and the worker is still queued.
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                param = Convert.ToString(e.Arguments[0]);
            }
            // The string travels as the WaitCallback state object, which the worker turns back
            // into text with ToString.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_360), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData_360(object param)
        {
            JObject jobject = new JObject();
            string text = string.Empty;
            try
            {
                // An empty param makes DeserializeObject return null, and a JSON array or scalar
                // fails the JObject cast; either way the next lines throw and the catch block
                // handles it.
                JObject jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // A missing WebTypeURL or SYSType key yields null from the indexer, so ToString
                // throws and the catch block runs.
                string text2 = jobject2["WebTypeURL"].ToString();
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                // User-Agent carries the raw PCMac value, while Key carries its MD5Hex digest.
                httpHandler.AddHeader("User-Agent", config.loginConfig.PCMac);
                httpHandler.AddHeader("Key", MD5Hex(config.loginConfig.PCMac));
                httpHandler.AddHeader("SystemType", jobject2["SYSType"].ToString());
                httpHandler.AddHeader("Version", PublicData.Instance.MainAppVersion);
                // Worked example: WebTypeURL "abc" yields "local=abc" followed directly by the
                // value of SystemPara.Briretro_360URL.
                string url = string.Format("local={0}", text2) + SystemPara.Briretro_360URL;
                text = httpHandler.GetUrl(url);
                // A transport failure is reported through the Error flag, not by throwing, so it
                // is turned into a Success=false object that carries ErrorMsg.
                if (httpHandler.Error)
                {
                    jobject.Add("Success", false);
                    jobject.Add("ErrInfo", httpHandler.ErrorMsg);
                }
                else
                {
                    // On success the reply replaces the empty object; a body that is not a JSON
                    // object fails this cast and ends in the catch block.
                    jobject = (JObject)JsonConvert.DeserializeObject(text);
                }
            }
            catch (Exception ex)
            {
                // The message box includes the full exception text; the page call follows only
                // once the user has closed the box.
                MessageBox.Show(string.Format("@360发布出现异常!请联系软件升级并上传此截图！\n{0}", ex));
                ((frmMain)this.pForm).ExecuteJavascript("js_m_ShowLoading(1, \"\")");
            }
        }

        /// <summary>
        /// Same guard and argument handling as the 360 handler, but it queues the Tecent worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            bool flag = PublicData.Instance.APPName.Contains("华数");
            if (flag)
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                param = Convert.ToString(e.Arguments[0]);
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_Tecent), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData_Tecent(object param)
        {
            JObject jobject = new JObject();
            string text = string.Empty;
            try
            {
                JObject jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string text2 = jobject2["WebTypeURL"].ToString();
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddHeader("User-Agent", config.loginConfig.PCMac);
                httpHandler.AddHeader("Key", MD5Hex(config.loginConfig.PCMac));
                httpHandler.AddHeader("SystemType", jobject2["SYSType"].ToString());
                httpHandler.AddHeader("Version", PublicData.Instance.MainAppVersion);
                // The query fragment again comes before the configured address, here
                // SystemPara.Tecent_URL.
                string url = string.Format("local={0}", text2) + SystemPara.Tecent_URL;
                text = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("Success", false);
                    jobject.Add("ErrInfo", httpHandler.ErrorMsg);
                }
                else
                {
                    jobject = (JObject)JsonConvert.DeserializeObject(text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("@腾讯发布出现异常!请联系软件升级并上传此截图！\n{0}", ex));
                ((frmMain)this.pForm).ExecuteJavascript("js_m_ShowLoading(1, \"\")");
            }
        }

        /// <summary>
        /// Same guard and argument handling as the other handlers, but it queues the DY worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_DY(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            bool flag = PublicData.Instance.APPName.Contains("华数");
            if (flag)
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                param = Convert.ToString(e.Arguments[0]);
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_DY), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData_DY(object param)
        {
            JObject jobject = new JObject();
            string text = string.Empty;
            try
            {
                JObject jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string text2 = jobject2["WebTypeURL"].ToString();
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddHeader("User-Agent", config.loginConfig.PCMac);
                httpHandler.AddHeader("Key", MD5Hex(config.loginConfig.PCMac));
                httpHandler.AddHeader("SystemType", jobject2["SYSType"].ToString());
                httpHandler.AddHeader("Version", PublicData.Instance.MainAppVersion);
                // WebTypeURL is put into the query string exactly as given, and the KS worker
                // builds this same address.
                string url = $"https://robot.api.example/api/robot/hscms/add?local={text2}";
                text = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("Success", false);
                    jobject.Add("ErrInfo", httpHandler.ErrorMsg);
                }
                else
                {
                    jobject = (JObject)JsonConvert.DeserializeObject(text);
                }
            }
            catch (Exception ex)
            {
                // Only this message text tells a DY failure apart from a KS failure, because both
                // workers call the same endpoint.
                MessageBox.Show($"@华数数据出现异常!请联系软件升级并上传此截图！\n{ex}");
                ((frmMain)this.pForm).ExecuteJavascript("js_m_ShowLoading(1, \"\")");
            }
        }

        /// <summary>
        /// Same guard and argument handling as the other handlers, but it queues the KS worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_KS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            bool flag = PublicData.Instance.APPName.Contains("华数");
            if (flag)
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                param = Convert.ToString(e.Arguments[0]);
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_KS), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetRobotTemplateHuaShuData_KS(object param)
        {
            JObject jobject = new JObject();
            string text = string.Empty;
            try
            {
                JObject jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string text2 = jobject2["WebTypeURL"].ToString();
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddHeader("User-Agent", config.loginConfig.PCMac);
                httpHandler.AddHeader("Key", MD5Hex(config.loginConfig.PCMac));
                httpHandler.AddHeader("SystemType", jobject2["SYSType"].ToString());
                httpHandler.AddHeader("Version", PublicData.Instance.MainAppVersion);
                string url = $"https://robot.api.example/api/robot/hscms/add?local={text2}";
                text = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("Success", false);
                    jobject.Add("ErrInfo", httpHandler.ErrorMsg);
                }
                else
                {
                    jobject = (JObject)JsonConvert.DeserializeObject(text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"@快看数据出现异常!请联系软件升级并上传此截图！\n{ex}");
                ((frmMain)this.pForm).ExecuteJavascript("js_m_ShowLoading(1, \"\")");
            }
        }

        /// <summary>
        /// Same guard and argument handling as the other handlers, but it queues
        /// AsyncSetRobotTemplateHuaShuData_JL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRobotTemplateHuaShuData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // As in every handler here, an APPName that contains the marker text leaves the page
            // call with no effect.
            bool flag = PublicData.Instance.APPName.Contains("华数");
            if (flag)
            {
                return;
            }
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(Convert.ToString(e.Arguments[0])))
            {
                param = Convert.ToString(e.Arguments[0]);
            }
            // The argument string, or an empty string when none was usable, is passed as the pool
            // work item's state.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_JL), param);
        }
    }
}
