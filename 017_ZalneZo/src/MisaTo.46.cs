/*
 * Handles calls made from JavaScript in the Chromium page hosted by the main form. Three handlers
 * read an optional first argument as a string and queue a worker on the thread pool. Each worker
 * POSTs the site id, the URL-encoded argument, the user id and a UTC timestamp to a fixed PHP path
 * under a configured base URL. The channel-auth handler runs on the calling thread and answers
 * through a page callback. In every worker and in the channel-auth handler, exceptions are logged
 * and reported to the page through a PubConstant.alert call on the main form.
 */
using System;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System.Threading;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Web;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// Runs on the V8 handler thread, so the HTTP work is handed to the thread pool instead of
        /// being done here.
        /// </summary>
        void DelPrivatePublicCategoriesSpeechTecentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string data = string.Empty;
            // The checks run in order (count, null, empty text), and short-circuiting keeps a call
            // with no arguments from indexing past the array; in that case data stays empty.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                data = e.Arguments[0].ToString();
            }

            // The queued state is never null because data starts as an empty string, which is why
            // the worker can call param.ToString() directly.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelPrivatePublicCategoriesSpeechTecentData), data);
        }

        void AsyncDelPrivatePublicCategoriesSpeechTecentData(object param)
        {
            JObject resultJson = true ? new JObject() : null;
			string box_msg = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.PostMode = 2;
                handler.KeepAlive = true;
                handler.AddPostKey("sn", PublicData.Instance.InitData.Siteid);
                // The id is URL-encoded before being added, so a value such as "a b" is sent as
                // "a+b".
                handler.AddPostKey("id", HttpUtility.UrlEncode(param.ToString()));
                handler.AddPostKey("xiaomi", PublicData.Instance.InitData.Userid);
                handler.AddPostKey("time", TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString());
                
                // The same resource7 path is also used by the 知会宝 worker, but under a different
                // base URL.
                string url = SystemPara.Tecent_URL + "api/domain/resource7.php";
                box_msg = handler.GetUrl(url);
                // A failed request is reported through the handler's Error flag and ErrorMsg, and
                // in that case the body is not parsed.
                if (handler.Error)
                {
                    resultJson.Add("status", false);
                    resultJson.Add("msg", handler.ErrorMsg);
                }
                else
                {
                    // A body that is not valid JSON throws inside the try, and a JSON array throws
                    // on the cast; both end in the catch below.
                    resultJson = (JObject)JsonConvert.DeserializeObject(box_msg);
                }
            }
            catch (Exception uex)
            {
                // The exception is logged first, then the page is told through the #SYSTEMERROR1
                // alert key.
                MyDebug.debug(uex);
                ((frmMain)pForm).ExecuteJavascript("PubConstant.alert(\"#SYSTEMERROR1\")");
            }
        }

        /// <summary>
        /// Same argument handling as the delete handler; only the worker differs.
        /// </summary>
        void SetPrivatePublicCategoriesSpeechBilibiliData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string data = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                data = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeechBilibiliData), data);
        }

        void AsyncSetPrivatePublicCategoriesSpeechBilibiliData(object param)
        {
            JObject resultJson = true ? new JObject() : null;
			string box_msg = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.PostMode = 2;
                handler.KeepAlive = true;
                handler.AddPostKey("sn", PublicData.Instance.InitData.Siteid);
                handler.AddPostKey("id", HttpUtility.UrlEncode(param.ToString()));
                handler.AddPostKey("xiaomi", PublicData.Instance.InitData.Userid);
                handler.AddPostKey("time", TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString());
                
                // Differs from the delete worker only in this endpoint path; the posted fields are
                // identical.
                string url = SystemPara.Tecent_URL + "api/domain/resource201.php";
                box_msg = handler.GetUrl(url);
                if (handler.Error)
                {
                    resultJson.Add("status", false);
                    resultJson.Add("msg", handler.ErrorMsg);
                }
                else
                {
                    resultJson = (JObject)JsonConvert.DeserializeObject(box_msg);
                }
            }
            catch (Exception uex)
            {
                MyDebug.debug(uex);
                ((frmMain)pForm).ExecuteJavascript("PubConstant.alert(\"#SYSTEMERROR1\")");
            }
        }
		// 知会宝设置
        void SetRobotZhiHuiBaoSwitchConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // In the YiciApp_Startup app this returns before reading arguments, so no request is
            // queued.
            if ((PublicData.Instance.APPName == "YiciApp_Startup"))
            {
                return;
            }
            string data = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                data = e.Arguments[0].ToString();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetRobotZhiHuiBaoSwitchConfigData), data);
        }
		// 知会宝设置
        void AsyncSetRobotZhiHuiBaoSwitchConfigData(object param)
        {
            JObject resultJson = true ? new JObject() : null;
			string box_msg = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.PostMode = 2;
                handler.KeepAlive = true;
                handler.AddPostKey("sn", PublicData.Instance.InitData.Siteid);
                handler.AddPostKey("id", HttpUtility.UrlEncode(param.ToString()));
                handler.AddPostKey("xiaomi", PublicData.Instance.InitData.Userid);
                handler.AddPostKey("time", TimeHelper.GetTimeStamp(DateTime.UtcNow).ToString());
                
                // Uses BdToBriretro_URL as the base, so the same path name reaches a different
                // host than the delete call.
                string url = SystemPara.BdToBriretro_URL + "api/domain/resource7.php";
                box_msg = handler.GetUrl(url);
                if (handler.Error)
                {
                    resultJson.Add("status", false);
                    resultJson.Add("msg", handler.ErrorMsg);
                }
                else
                {
                    resultJson = (JObject)JsonConvert.DeserializeObject(box_msg);
                }
            }
            catch (Exception uex)
            {
                MyDebug.debug(uex);
                ((frmMain)pForm).ExecuteJavascript("PubConstant.alert(\"#SYSTEMERROR1\")");
            }
        }
		// 获取渠道认证数据
        void GetChannelAuthData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject resultJson = true ? new JObject() : null;
			string box_msg = string.Empty;
            // The startup app still gets a callback, carrying only {"status":false}, so the page
            // always receives an answer.
            if ((PublicData.Instance.APPName == "YiciApp_Startup"))
            {
                resultJson.Add("status", false);
                ((frmMain)pForm).ExecuteJavascript("GetChannelAuthDataCallBack(" + resultJson.ToString(Formatting.None) + ")");
                return;
            }
			
            try
            {
                // status is added before the channel flags, and the callback below runs only after
                // all six GetAuthData lookups complete.
                resultJson.Add("status", true);
                //百度渠道
                resultJson.Add("open_baidu", GetAuthData("auth_baidu_zhuzhou"));
				//知会宝渠道
                resultJson.Add("open_zoos", GetAuthData("auth_zoos"));
				//哔哩哔哩渠道
                resultJson.Add("open_bilibili", GetAuthData("auth_bilibili"));
				//腾讯视频渠道
                resultJson.Add("open_tecent", GetAuthData("auth_tecent"));
				//小鸡出马
                resultJson.Add("open_appstore", GetAuthData("auth_appstore"));
				//星火自习室
                resultJson.Add("open_xingHuo", GetAuthData("auth_xingHuo"));

                ((frmMain)pForm).ExecuteJavascript("GetChannelAuthDataCallBack(" + resultJson.ToString(Formatting.None) + ")");
            }
            catch (Exception uex)
            {
                // If any lookup throws, the page gets the #SYSTEMERROR alert key instead of
                // GetChannelAuthDataCallBack.
                MyDebug.debug(uex);
                ((frmMain)pForm).ExecuteJavascript("PubConstant.alert(\"#SYSTEMERROR\")");
            }
        }
    }
}
