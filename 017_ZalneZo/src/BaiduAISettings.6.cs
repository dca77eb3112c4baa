/*
 * Exposes handlers that page script calls through Chromium V8 callbacks to set a robot package
 * type and to request AI settings. Each handler takes the first script argument as a string, or an
 * empty string when it is absent or empty, and hands it to a thread-pool worker so the callback
 * returns without waiting. The two setter workers build a compact JSON body with the user id, the
 * package type, the admin flag and the local time, then post it to one of two endpoints. They
 * HTML-decode the reply, parse it, treat a code of "-1" as failure, and write the outcome only to
 * the debug log.
 */
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace ZalneZo
{
    partial class BaiduAISettings : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Script-facing handler; a missing, null or empty first argument all collapse to an empty
        /// string.
        /// </summary>
        private void SetKYLRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            String strArg = String.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strArg = e.Arguments[0].ToString();
            }
            // The string becomes the worker's state object, so the worker's call to
            // param.ToString() always receives a non-null value.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetKYLRobotPackageTypeData), strArg);
        }
        /// <summary>
        /// Runs on a thread-pool thread, so anything it touches must tolerate access from outside
        /// the UI thread.
        /// </summary>
        private void AsynSetKYLRobotPackageTypeData(object param)
        {
            JObject jr = new JObject();
            String strResult = "";
            String strResponse = "";
            JObject jsonObj;
            bool IsSucceed;
            try
            {
                jr.Add("account", SystemPara.GetUserId());
                jr.Add("packageType", param.ToString());
                jr.Add("accountType", PublicData.Instance.isadmin);
                // The timestamp uses the current culture's default date-time format, with any
                // slashes turned into hyphens, so the exact text the server receives varies with
                // machine culture.
                jr.Add("time", DateTime.Now.ToLocalTime().ToString().Replace('/', '-'));
                String data = jr.ToString(Formatting.None);
                strResponse = HttpUtil.SendHttpPost("http://robot.example/api/KYLRobotPackageType", data, 30000);
                // A zero-length reply counts as failure and returns before any parsing.
                if (strResponse.Length == 0)
                {
                    strResult = "获取AI设置错误";
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " 获取AI设置错误，Response为空");
                    return;
                }
                // Decoding HTML entities first lets JSON that arrives entity-escaped still parse.
                // The cast on the next line throws if the reply is not a JSON object, and the
                // catch below handles that.
                strResponse = HttpUtility.HtmlDecode(strResponse);
                jsonObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                // Only the exact string "-1" marks failure: a code of "0", "1" or "200" all count
                // as success.
                IsSucceed = !"-1".Equals(jsonObj["code"].ToString());
                if (!IsSucceed)
                {
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " 获取AI设置错误，code:" + jsonObj["code"].ToString());
                }
                else
                {
                    // The literal "success" is replaced by a fixed localized message; any other
                    // msg text is kept verbatim as the result.
                    if (jsonObj["msg"].ToString().Equals("success"))
                    {
                        strResult = "AI设置成功";
                    }
                    else
                    {
                        strResult = jsonObj["msg"].ToString();
                    }
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " AI设置结果:" + strResult);
                }
            }
            catch (Exception err)
            {
                MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " get AI Settings Exp:[" + err.ToString() + "]");
            }
        }
        /// <summary>
        /// Same argument handling as the KYL handler, but routed to the WKB worker.
        /// </summary>
        private void SetWKBRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string strArg = String.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strArg = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetWKBRobotPackageTypeData), strArg);
        }

        /// <summary>
        /// Mirrors the KYL worker step for step except for the endpoint path and log wording, so a
        /// change to the request shape or response rules must be made in both.
        /// </summary>
        private void AsynSetWKBRobotPackageTypeData(object param)
        {
            JObject jr = new JObject();
            String strResult = "";
            String strResponse = "";
            JObject jsonObj;
       
            bool IsSucceed;
            try
            {
                jr.Add("account", SystemPara.GetUserId());
                jr.Add("packageType", param.ToString());
                jr.Add("accountType", PublicData.Instance.isadmin);
                jr.Add("time", DateTime.Now.ToLocalTime().ToString().Replace('/', '-'));
                String data = jr.ToString(Formatting.None);
                strResponse = HttpUtil.SendHttpPost("http://robot.example/api/WKBRobotPackageType", data, 30000);
                if (strResponse.Length == 0)
                {
                    strResult = "获取AI设置错误";
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " set wkb robotpackagetype，Response为空");
                    return;
                }
                strResponse = HttpUtility.HtmlDecode(strResponse);
                jsonObj = (JObject)JsonConvert.DeserializeObject(strResponse);
                IsSucceed = !"-1".Equals(jsonObj["code"].ToString());
                if (!IsSucceed)
                {
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " set wkb robotpackagetype 错误，code:" + jsonObj["code"].ToString());
                }
                else
                {
                    if (jsonObj["msg"].ToString().Equals("success"))
                    {
                        strResult = "AI设置成功";
                    }
                    else
                    {
                        strResult = jsonObj["msg"].ToString();
                    }
                    MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " set wkb robotpackagetype 结果:" + strResult);
                }
            }
            catch (Exception err)
            {
                MyDebug.debug("账号:" + SystemPara.GetUserId() + " 时间:" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " set wkb robotpackagetype  Exp:[" + err.ToString() + "]");
            }
        }
        /// <summary>
        /// Uses the same argument extraction and hands the string to GetAsyncAISettings on the
        /// thread pool.
        /// </summary>
        private void GetAISettings(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string strArg = String.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strArg = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetAsyncAISettings), strArg);
        }
    }
}
