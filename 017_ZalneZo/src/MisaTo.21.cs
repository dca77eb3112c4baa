/*
 * Handles calls from page script through the CfrV8 handler events. Each handler reads its first
 * argument as a string and returns quietly when there is no argument. It then hands the string to
 * a ThreadPool worker, so the handler returns before any network work starts. Each worker posts
 * form keys to the "saat" API URL from SystemPara with platID "JL" and a method name, then parses
 * the reply's "result". Any exception in a worker is shown both as a native MessageBox and as an
 * alertDialog in the page through pForm, which must be a frmMain.
 */
using System;
using HistoryRecord.Common.Http;
using System.Windows.Forms;
using Chromium.Event;
using Net.HtmlUI;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        //异步设置分组数据 jl
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A missing or null first argument ends the call with nothing queued, so the Length >
            // 0 test that follows is always true when reached.
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0) {
                data = e.Arguments[0].ToString();
            }
            // Blank text is rejected only when APPName lacks 吉林. If the name contains it, an empty
            // or whitespace argument still reaches the worker and is posted as-is.
            if (!PublicData.Instance.APPName.Contains("吉林")) {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            //异步设置数据
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesSpeech_JL), data);
        }
        /// <summary>
        /// 设置推荐话术(吉林)
        /// </summary>
        /// <param name="param">分组id|备用字段json</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesSpeech_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty;
            try
            {
                outobj = new JObject();
                outString = string.Empty;
                wwHttp w = new wwHttp();
                // The same param string is sent both as info and as seleCategoryId.
                w.AddPostKey("method", "LR_SetCategoriesSpeech");
                w.AddPostKey("platID", "JL");
                w.AddPostKey("info", param.ToString());
                w.AddPostKey("seleCategoryId", param.ToString());
                w.AddPostKey("isSync", "0");
                // GetUrl blocks this pool thread until the request finishes; w.Error and
                // w.ErrorMsg describe a failed request afterwards.
                string reply = w.GetUrl(SystemPara.GetApiUrl("", "saat"));
                outobj.Add("isSync",false);
                //将变量值回写到json
                outobj.Add("result", w.Error ? w.ErrorMsg : reply);
                // JObject.Parse throws when the reply is not a JSON object, for example empty text
                // after a failed request, and control then goes to the catch block.
                outString = Convert.ToString(JObject.Parse(reply)["result"]);
            }
            catch (Exception ex)
            {
                // The page alert builds its message with JsonConvert.SerializeObject, so quotes
                // and line breaks in ex.Message become a valid quoted JavaScript string literal.
                MessageBox.Show("Error(logo:11):执行程序时出错!\n原因:" + ex.ToString(), "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ((frmMain)pForm).ExecuteJavascript("alertDialog(" + JsonConvert.SerializeObject("Error(logo:11):" + ex.Message + "!") + ", \"提示\")");
            }
        }

        //异步设置品牌分组
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!PublicData.Instance.APPName.Contains("吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_JL), data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesData_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty, optsd = string.Empty;
            try
            {
                // param must be JSON object text. If it deserializes to an array, the JObject cast
                // throws before any request is made.
                JObject postobj = (JObject)JsonConvert.DeserializeObject(param.ToString());

                outobj = new JObject();
                outString = string.Empty;
                wwHttp w = new wwHttp();
                w.AddPostKey("method", "LR_SyncBrandCategory");
                w.AddPostKey("platID", "JL");
                w.AddPostKey("info", ((object)postobj).ToString());
                // When seleCategoryId is absent, GetValue gives null and Convert.ToString turns it
                // into "", so an empty id is posted.
                w.AddPostKey("seleCategoryId", Convert.ToString(postobj.GetValue("seleCategoryId")));
                // b keeps whether the key was present. The operation log below is written only
                // then, and only after the request and the reply parse have both succeeded.
                bool b = postobj.ContainsKey("seleCategoryId");
                // This posts "False", whereas the speech worker sends "0" for the same key.
                w.AddPostKey("isSync", false.ToString());
                optsd = Convert.ToString(postobj.GetValue("seleCategoryId"));
                string reply = w.GetUrl(SystemPara.GetApiUrl("", "saat"));
                outobj.Add("isSync", w.Error);
                outobj.Add("result", w.Error ? w.ErrorMsg : reply);
                outString = Convert.ToString(JObject.Parse(reply)["result"]);
                w.PostMode = 2;
                // optsd carries the seleCategoryId text into the log entry, for example "12" when
                // the payload holds seleCategoryId 12.
                if (b)
                    AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, optsd);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error(logo:1)." + ex.Message, "提示!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ((frmMain)pForm).ExecuteJavascript("alertDialog(" + JsonConvert.SerializeObject("Error(logo:1)." + ex.Message + "!") + ", \"提示!\")");
            }
        }
        //异步设置智汇宝数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!PublicData.Instance.APPName.Contains("吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            // Queuing lets the V8 callback return at once while the HTTP post runs on a pool
            // thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_JL), data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty;
            try
            {
                outobj = new JObject();
                outString = string.Empty;
                wwHttp w = new wwHttp();
                // The payload is parsed before any key is added, so non-object JSON fails before
                // the request is sent.
                JObject postobj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                w.AddPostKey("method", "LR_SetZhiHuiBaoAuditSwitch");
                w.AddPostKey("platID", "JL");
                w.AddPostKey("info", ((object)postobj).ToString());
                string reply = w.GetUrl(SystemPara.GetApiUrl("", "saat"));
                // On a failed request the stored result is ErrorMsg, not the reply text, but the
                // parse below still reads the raw reply.
                outobj.Add("result", w.Error ? w.ErrorMsg : reply);
                w.PostMode = 2;
                outobj.Add("isSync", w.Error);
                outString = Convert.ToString(JObject.Parse(reply)["result"]);
            }
            catch (Exception ex)
            {
                // The message box and page alert both show only ex.Message. The speech worker's
                // box shows the full exception text.
                MessageBox.Show("Error(logo:1)." + ex.Message, "提示!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ((frmMain)pForm).ExecuteJavascript("alertDialog(" + JsonConvert.SerializeObject("Error(logo:1)." + ex.Message + "!") + ", \"提示!\")");
            }
        }
        /// <summary>
        /// 设置私有品牌通用分组
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesJLData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Same guard and 吉林 rule as the other handlers; the argument string is queued
            // unchanged to AsyncSetPrivatePublicCategoriesJLData.
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!PublicData.Instance.APPName.Contains("吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesJLData), data);
        }
    }
}
