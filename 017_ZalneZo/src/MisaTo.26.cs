/*
 * Relays requests from the embedded Chromium page to remote text-to-speech account endpoints under
 * SystemPara.SG_URL, and hands Bilibili page-data work to the thread pool. Each of the five
 * request routines builds a fresh wwHttp in post mode 2 with the same four fields: the encrypted
 * user id, an id value, an encrypted UTC timestamp and the machine's PCMac. The four V8 handlers
 * read that id from the first JavaScript argument and stop early when the app name is "vbs" or the
 * argument is missing or empty. On an HTTP error they pass the message to the page's
 * logToChromiumConsole through the main form. The two Bilibili handlers only queue
 * AsyncGetBilibiliData or AsyncSetBilibiliData, so the browser callback returns without waiting
 * for that work.
 */
using System;
using HistoryRecord.Common.Http;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Threading;
using Chromium;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;


namespace ZalneZo
{
    partial class MisaTo : JSObject
    {
        #region 百度语音播音员切换
        /// <summary>
        /// Takes a single object so its signature fits WaitCallback, and posts its text as
        /// txtspeechid to deleteBaiduAcctList. A null param makes ToString throw, and that
        /// exception reaches the catch block below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncDeleteKeyWordHuaShuMsg_SG(object param)
        {
            // On an HTTP error, result ends holding success false and the error message. On
            // success it is replaced by the parsed reply, and in both cases it is dropped when the
            // method returns.
            JObject result = new JObject();
            string tmpURL = string.Empty;
            try
            {
                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.AddPostKey("txtConfigPath", Robot.Encrypt(SystemPara.GetUserId()));
                hh.AddPostKey("txtspeechid", param.ToString());
                // The timestamp is taken from UtcNow for each request and is encrypted the same
                // way as the user id.
                hh.AddPostKey("txtTime", Robot.Encrypt(TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString()));
                hh.AddPostKey("txtDevice", config.loginConfig.PCMac);

                tmpURL = string.Format("{0}/mirolixTTS/account/deleteBaiduAcctList", SystemPara.SG_URL);

                string context = hh.GetUrl(tmpURL);
                // wwHttp signals failure through its Error flag and ErrorMsg rather than by
                // throwing, so both must be read after GetUrl.
                bool ok = !hh.Error;
                if (!ok)//返回无法解析信息
                {
                    result.Add("success", false);
                    result.Add("Msg", hh.ErrorMsg);
                    return;
                }
                // The cast needs a JSON object reply. A JSON array or other token throws
                // InvalidCastException, which the catch below logs and then shows in a message
                // box.
                result = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(context);

            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);

                MessageBox.Show(ex.Message, "错误提示");
            }
            finally
            {
            }
        }
        #endregion 百度语音播音员切换
        #region 设置音主播类型
        /// <summary>
        /// Posts the id from the page to insertOrUpdateBaiduAcct. Nothing is returned to the page
        /// on success; only an HTTP error produces a console message there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCategoriesData_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool isOwner = false;
            // The comparison is ordinal and case-sensitive, so only the exact text "vbs" skips the
            // request. This check sits outside the try, so an exception here is not caught by this
            // method.
            if (PublicData.Instance.APPName.Equals("vbs"))
            {
                isOwner = true;
            }
            if (isOwner)
                return;
            string tmpcategoriesid = string.Empty;
            try
            {
                // Arguments is cast to object[], so a value of any other type throws
                // InvalidCastException, which is caught and logged like any other failure.
                if (e.Arguments == null || ((object[])e.Arguments).Length == 0)
                    return;

                // A null first argument throws on ToString and is logged. An empty string passes
                // this line and is stopped by the next check.
                tmpcategoriesid = ((object[])e.Arguments)[0].ToString();

                if (string.IsNullOrEmpty(tmpcategoriesid))
                    return;

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                // The account field carries the user id encoded with the channel cipher (Robot, for
                // Encrypt.phpUC_JWT_En), and the time field is encoded the same way; the speech id
                // and device id go as plain text, so any change to one call here must be repeated
                // in the other three request builders.
                hh.AddPostKey("txtConfigPath", Robot.Encrypt(SystemPara.GetUserId()));
                hh.AddPostKey("txtspeechid", tmpcategoriesid);
                hh.AddPostKey("txtTime", Robot.Encrypt(TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString()));
                hh.AddPostKey("txtDevice", config.loginConfig.PCMac);
                // Of the four handlers, only this one and the next target insert-or-update
                // endpoints; the other two target delete endpoints.
                string tmpURL = string.Format("{0}/mirolixTTS/account/insertOrUpdateBaiduAcct", SystemPara.SG_URL);
                string result = hh.GetUrl(tmpURL);
                bool ok = !hh.Error;
                if (!ok)//返回无法解析信息
                    ((frmMain)pForm).ExecuteJavascript("logToChromiumConsole('" + hh.ErrorMsg + "');");
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the page is not told, unlike the
                // delete routine above, which also shows a tip on the main form.
                MyDebug.debug(ex);
            }
        }
        #endregion 设置音主播类型
        #region 设置讲话员类型
        /// <summary>
        /// Same steps as SetCategoriesData_SG, but the id goes to insertOrUpdateSpeakerSpeeduser.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool isOwner = false;
            if (PublicData.Instance.APPName.Equals("vbs"))
            {
                isOwner = true;
            }
            if (isOwner)
                return;
            string tmpcategoriesid = string.Empty;
            try
            {
                if (e.Arguments == null || ((object[])e.Arguments).Length == 0)
                    return;

                tmpcategoriesid = ((object[])e.Arguments)[0].ToString();

                if (string.IsNullOrEmpty(tmpcategoriesid))
                    return;

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.AddPostKey("txtConfigPath", Robot.Encrypt(SystemPara.GetUserId()));
                hh.AddPostKey("txtspeechid", tmpcategoriesid);
                hh.AddPostKey("txtTime", Robot.Encrypt(TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString()));
                hh.AddPostKey("txtDevice", config.loginConfig.PCMac);

                string tmpURL = string.Format("{0}/mirolixTTS/account/insertOrUpdateSpeakerSpeeduser", SystemPara.SG_URL);

                string result = hh.GetUrl(tmpURL);

                // The response body in result is not read; only the Error flag decides what
                // happens next.
                bool ok = !hh.Error;

                if (!ok)//返回无法解析信息
                    ((frmMain)pForm).ExecuteJavascript("logToChromiumConsole('" + hh.ErrorMsg + "');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        #endregion 设置讲话员类型
        #region 删除讲话人类型
        /// <summary>
        /// Same steps as the handlers above, but the id goes to deleteAcctList, and only an HTTP
        /// error is reported back to the page.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DelCategoriesData_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool isOwner = false;
            if (PublicData.Instance.APPName.Equals("vbs"))
            {
                isOwner = true;
            }
            if (isOwner)
                return;
            string tmpcategoriesid = string.Empty;
            try
            {
                if (e.Arguments == null || ((object[])e.Arguments).Length == 0)
                    return;

                tmpcategoriesid = ((object[])e.Arguments)[0].ToString();

                if (string.IsNullOrEmpty(tmpcategoriesid))
                    return;

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.AddPostKey("txtConfigPath", Robot.Encrypt(SystemPara.GetUserId()));
                hh.AddPostKey("txtspeechid", tmpcategoriesid);
                hh.AddPostKey("txtTime", Robot.Encrypt(TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString()));
                hh.AddPostKey("txtDevice", config.loginConfig.PCMac);
                string tmpURL = string.Format("{0}/mirolixTTS/account/deleteAcctList", SystemPara.SG_URL);
                string result = hh.GetUrl(tmpURL);
                bool ok = !hh.Error;
                if (!ok)//返回无法解析信息
                    ((frmMain)pForm).ExecuteJavascript("logToChromiumConsole('" + hh.ErrorMsg + "');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        #endregion 删除讲话人类型
        #region 科大语音播音员切换
        /// <summary>
        /// Same steps again, with the id posted to deleteSpeakerSpeeduser.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DelCategoriesSpeech_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool isOwner = false;
            if (PublicData.Instance.APPName.Equals("vbs"))
            {
                isOwner = true;
            }
            if (isOwner)
                return;
            string tmpcategoriesid = string.Empty;
            try
            {
                if (e.Arguments == null || ((object[])e.Arguments).Length == 0)
                    return;

                tmpcategoriesid = ((object[])e.Arguments)[0].ToString();

                if (string.IsNullOrEmpty(tmpcategoriesid))
                    return;

                wwHttp hh = new wwHttp();
                hh.PostMode = 2;
                hh.AddPostKey("txtConfigPath", Robot.Encrypt(SystemPara.GetUserId()));
                hh.AddPostKey("txtspeechid", tmpcategoriesid);
                hh.AddPostKey("txtTime", Robot.Encrypt(TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString()));
                hh.AddPostKey("txtDevice", config.loginConfig.PCMac);

                string tmpURL = string.Format("{0}/mirolixTTS/account/deleteSpeakerSpeeduser", SystemPara.SG_URL);

                string result = hh.GetUrl(tmpURL);
                bool ok = !hh.Error;
                if (!ok)//返回无法解析信息
                    ((frmMain)pForm).ExecuteJavascript("logToChromiumConsole('" + hh.ErrorMsg + "');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        #endregion 科大语音播音员切换
        #region 获取哔哩哔哩页面数据

        /// <summary>
        /// Ignores the page's arguments and always queues AsyncGetBilibiliData with an empty string
        /// as its state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetData_Bilibili(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetBilibiliData), param);
        }
        #endregion 哔哩哔哩页面数据
        #region 设置哔哩哔哩页面数据
        /// <summary>
        /// Passes the first page argument, as text, to AsyncSetBilibiliData on a pool thread.
        /// Unlike the handlers above, it has no app-name check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetData_Bilibili(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            //页面数据设置为异步处理
            string param = string.Empty;
            // The conditions short-circuit from left to right, so the element is read only when it
            // exists. An empty array, a null first element or empty text all leave param as "",
            // while ["abc"] gives "abc".
            if (((object[])e.Arguments).Length != 0
                && ((object[])e.Arguments)[0] != null
                && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                param = ((object[])e.Arguments)[0].ToString();
            // Queuing means the worker runs after this handler has returned, so any result it has
            // must reach the page by some other route than this callback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetBilibiliData), param);
        }
        #endregion 设置哔哩哔哩数据
    }
}
