/*
 * Posts the current user's credentials and optional encrypted data to configured endpoints and
 * then either hands the JSON reply to the hosted page or keeps it locally. The reply reaches the
 * page by calling script functions through the form's ExecuteJavascript, which is found by
 * reflection on pForm. Every method builds the same credential fields: the user id as UserName and
 * UserId, and an MD5Hex of the user id joined to the token as PassWord. Each endpoint URL comes
 * from an app setting, with a fallback used when the key is absent. Every method catches any
 * exception and passes it to the form's ShowError and showErrorOnTooltip.
 */
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;
using Net.HtmlUI;

namespace ZalneZo
{
    /// <summary>
    /// 和chromium浏览器交互的百度下拉类
    /// </summary>
    internal partial class MisaTo : JSObject
    {
        /// <summary>
        /// First checks the "BDApp" authorization. If it is missing, the page's showNoAuth() runs
        /// and no request is sent. Otherwise the credentials go out as a JSON body, and the reply
        /// is passed to getBDAppCallBack.
        /// </summary>
        private void AsyncGetBDApp(object param)
        {
            // Starts as an empty object, so a zero-length reply still gives the callback "{}"
            // instead of nothing.
            JObject jObject = new JObject();
            try
            {
                bool hasAuth = GetAuthData("BDApp");
                if (!hasAuth)
                {
                    pForm.GetType().InvokeMember("ExecuteJavascript", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "showNoAuth()" });
                    return;
                }
                JObject submit = new JObject();
                submit.Add("UserName", SystemPara.GetUserId());
                // The hash input is the user id followed by the token. For id "u1" and token "t9"
                // the hashed string is "u1t9". Every method in this file computes the same value.
                submit.Add("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                submit.Add("UserId", SystemPara.GetUserId());
                // ConfigurationManager.AppSettings returns null for a missing key, so the fallback
                // URL applies only when BDApp_Get_URL is not configured at all.
                String url = System.Configuration.ConfigurationManager.AppSettings["BDApp_Get_URL"] ?? "http://bdapp.example/";
                String result = HttpUtil.SendHttpPost(url, submit.ToString(), 30000);
                if (result.Length != 0)
                {
                    // The cast throws if the reply parses to a JSON array or scalar, and that
                    // lands in the catch block. A literal "null" reply yields null, which is why
                    // the next line checks for null.
                    jObject = (JObject)JsonConvert.DeserializeObject(result);
                }
                // JsonConvert.ToString with a single-quote delimiter escapes the JSON text into a
                // single-quoted JavaScript string literal. The callback therefore receives a
                // string it must parse itself, not an object.
                pForm.GetType().InvokeMember("ExecuteJavascript", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "getBDAppCallBack(" + JsonConvert.ToString(jObject == null ? null : jObject.ToString(), '\'') + ")" });
            }
            catch (Exception ex)
            {
                // The method name is the label for the error report. The second call shows a short
                // failure message to the user as a tooltip.
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncGetBDApp", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "读取百度下拉配置失败", "提示" });
            }
        }

        /// <summary>
        /// Unlike the read method, there is no authorization check. The page's data arrives as
        /// param, is encrypted into the Data field and posted, then a modification is logged and
        /// setBDAppCallBack receives the reply.
        /// </summary>
        private void AsyncSetBDApp(object param)
        {
            JObject jObject = new JObject();
            try
            {
                JObject submit = new JObject();
                submit.Add("UserName", SystemPara.GetUserId());
                submit.Add("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                submit.Add("UserId", SystemPara.GetUserId());
                // param.ToString() throws on a null param, and that is handled by the catch block.
                submit.Add("Data", Robot.Encrypt(param.ToString()));
                String url = System.Configuration.ConfigurationManager.AppSettings["BDApp_Set_URL"] ?? "http://bdapp.example/";
                String result = HttpUtil.SendHttpPost(url, submit.ToString(), 30000);
                if (result.Length != 0)
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(result);
                }
                // The log entry is written after the post returns but before the page callback,
                // with an empty before-value. It runs even when the reply was empty, as long as
                // nothing threw earlier.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.BAIDUXIAOCHENGXU, "");
                pForm.GetType().InvokeMember("ExecuteJavascript", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "setBDAppCallBack(" + JsonConvert.ToString(jObject == null ? null : jObject.ToString(), '\'') + ")" });
            }
            catch (Exception ex)
            {
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncSetBDApp", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "保存失败", "提示" });
            }
        }

        /// <summary>
        /// Sends form post keys through wwHttp rather than a JSON body. The URL comes from
        /// BdToZoos_URL or else SystemPara.BdToBriretro_URL. The parsed result stays in jObject,
        /// and no page callback is made.
        /// </summary>
        private void AsyncSetSwitchData(object param)
        {
            JObject jObject = new JObject();
            try
            {
                var http = new wwHttp();
                http.AddPostKey("UserName", SystemPara.GetUserId());
                http.AddPostKey("Data", Robot.Encrypt(param.ToString()));
                http.AddPostKey("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                http.AddPostKey("UserId", SystemPara.GetUserId());
                String url = System.Configuration.ConfigurationManager.AppSettings["BdToZoos_URL"] ?? SystemPara.BdToBriretro_URL;
                String result = http.GetUrl(url);
                // Transport failures surface through http.Error rather than an exception, so they
                // produce a {state:false, error_info} object instead of reaching the catch block.
                if (http.Error)
                {
                    jObject.Add("state", false);
                    jObject.Add("error_info", http.ErrorMsg);
                }
                else
                {
                    // These replies are decrypted with Robot.Decrypt before parsing, whereas the
                    // BDApp methods parse the raw reply text.
                    jObject= (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }

            }
            catch (Exception ex)
            {
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncSetSwitchData", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "保存失败", "提示" });
            }
            finally
            {
            }
        }
        /// <summary>
        /// param must be JSON object text. DynamicHomepageRankId is removed before encryption, so
        /// the server never receives it, and its value becomes the before-value in the log. For
        /// example, {"DynamicHomepageRankId":"7","Text":"x"} sends {"Text":"x"} encrypted and logs
        /// "7".
        /// </summary>
        private void AsyncSaveHuaShuMsg(object param)
        {
            JObject jObject = new JObject();
            // Stays empty when param has no DynamicHomepageRankId, so the log then records "".
            String beforeValue = "";
            try
            {
                // The cast throws for JSON that is not an object, and that is caught below.
                JObject submit = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (submit["DynamicHomepageRankId"] != null)
                {
                    beforeValue = submit["DynamicHomepageRankId"].ToString();
                    submit.Remove("DynamicHomepageRankId");
                }
                var http = new wwHttp();
                http.AddPostKey("UserName", SystemPara.GetUserId());
                http.AddPostKey("Data", Robot.Encrypt(submit.ToString()));
                http.AddPostKey("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                http.AddPostKey("UserId", SystemPara.GetUserId());
                String url = System.Configuration.ConfigurationManager.AppSettings["BdToZoos_URL"] ?? SystemPara.BdToBriretro_URL;
                String result = http.GetUrl(url);
                if (http.Error)
                {
                    jObject.Add("state", false);
                    jObject.Add("error_info", http.ErrorMsg);
                }
                else
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
                // This is logged under MORENHUASHU whether http.Error was set or not. It is
                // skipped only when an exception occurred earlier.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, beforeValue);
            }
            catch (Exception ex)
            {
                
                // The label AsyncSetHuaShuMsg is also used by AsyncSaveKeyWordHuaShuMsg.
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncSetHuaShuMsg", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "保存失败", "提示" });
            }
            finally
            {
            }
        }
        /// <summary>
        /// Follows the same strip, encrypt, post and log steps as AsyncSaveHuaShuMsg, but logs
        /// under GUANJIANCIHUASHU.
        /// </summary>
        private void AsyncSaveKeyWordHuaShuMsg(object param)
        {
            JObject jObject = new JObject();
            String beforeValue = "";
            try
            {
                JObject submit = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (submit["DynamicHomepageRankId"] != null)
                {
                    beforeValue = submit["DynamicHomepageRankId"].ToString();
                    submit.Remove("DynamicHomepageRankId");
                }
                var http = new wwHttp();
                http.AddPostKey("UserName", SystemPara.GetUserId());
                http.AddPostKey("Data", Robot.Encrypt(submit.ToString()));
                http.AddPostKey("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                http.AddPostKey("UserId", SystemPara.GetUserId());
                String url = System.Configuration.ConfigurationManager.AppSettings["BdToZoos_URL"] ?? SystemPara.BdToBriretro_URL;
                String result = http.GetUrl(url);
                if (http.Error)
                {
                    jObject.Add("state", false);
                    jObject.Add("error_info", http.ErrorMsg);
                }
                else
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, beforeValue);
            }
            catch (Exception ex)
            {
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncSetHuaShuMsg", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "保存失败", "提示" });
            }
            finally
            {
            }
        }

        /// <summary>
        /// Encrypts param's text as-is, with no key removal, posts it to the same endpoint as the
        /// save methods, and writes no operation log.
        /// </summary>
        private void AsyncDeleteKeyWordHuaShuMsg(object param)
        {
            JObject jObject = new JObject();
            try
            {
                var http = new wwHttp();
                http.AddPostKey("UserName", SystemPara.GetUserId());
                http.AddPostKey("Data", Robot.Encrypt(param.ToString()));
                http.AddPostKey("PassWord", MD5Hex(SystemPara.GetUserId() + SystemPara.GetToken()));
                http.AddPostKey("UserId", SystemPara.GetUserId());
                String url = System.Configuration.ConfigurationManager.AppSettings["BdToZoos_URL"] ?? SystemPara.BdToBriretro_URL;
                String result = http.GetUrl(url);
                if (http.Error)
                {
                    jObject.Add("state", false);
                    jObject.Add("error_info", http.ErrorMsg);
                }
                else
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
            }
            catch (Exception ex)
            {
                // The tooltip text here is specific to deletion, unlike the shared save-failure
                // text used by the other setters.
                pForm.GetType().InvokeMember("ShowError", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "AsyncDeleteKeyWordHuaShuMsg", ex });
                pForm.GetType().InvokeMember("showErrorOnTooltip", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { "删除关键词话术失败", "提示" });
            }
            finally
            {
            }
        }
    }
}
