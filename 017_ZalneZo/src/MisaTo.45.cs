using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Chromium;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {

        //设置 私域分类
        //360 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeech360Data(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            // The 360 handlers return without doing anything when APPName is "APP_NAME". The
            // Tencent, Bilibili and speech-Tencent handlers have no such check.
            if (PublicData.Instance.APPName == "APP_NAME")
                return;
            jsonStr = string.Empty;
            // A missing, null or whitespace-only first argument is turned into an empty string, so
            // the worker always receives a non-null string.
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            // The request runs on a thread-pool thread so the V8 handler returns to the page at
            // once. The outcome reaches the user only through the error dialog in the worker.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeech360Data), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeech360Data(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                // Each call builds its own HttpHandler, so concurrent imports share no request
                // state.
                HttpHandler http360 = new HttpHandler();
                http360.SetEncoding(2);
                http360.KeepAlive(true);
                http360.Header(HeardBuilder.AUTHORIZATION, "AppKey " + PublicData.Instance.AppKey);
                // The page's JSON payload travels in the ROBOT_KEY header. Post is given only the
                // URL.
                http360.Header(HeardBuilder.ROBOT_KEY, param.ToString());
                http360.Header("Accept-Language", PublicData.Instance.Language);
                // The user info is encrypted again on every request, not cached.
                http360.Header("Lr-User-Info", AES_Encry.AESEncrypt(HttpHandler.UserInfoJSONObject).ToString());
                string url = SystemPara.Briretro_360URL + "/bratato/user_robot_kb/import_360_kb_by_private_categories";
                responseMsg = http360.Post(url);
                if (http360.IsSuccessStatusCode())
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ResponseContent();
                }
                else
                    mpDataJson = JObject.Parse(JsonHelper.Instance.Unicode2String(responseMsg));
            }
            catch (Exception ex)
            {
                // Every failure is both logged and shown to the user. Parse errors from the
                // response body land here too.
                ExceptionLogNET459.LogManager.ErrorLog(ex);
                // This runs on the worker thread and passes the exception text into the page
                // inside a template literal.
                pForm.GetBrowser().ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeech360Data(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            if (PublicData.Instance.APPName == "APP_NAME")
                return;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            // Removal mirrors import: it has the same guard, the same argument handling and the
            // same background dispatch.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelPrivatePublicCategoriesSpeech360Data), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeech360Data(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                HttpHandler http360 = new HttpHandler();
                http360.SetEncoding(2);
                http360.KeepAlive(true);
                http360.Header(HeardBuilder.AUTHORIZATION, "AppKey " + PublicData.Instance.AppKey);
                http360.Header(HeardBuilder.ROBOT_KEY, param.ToString());
                http360.Header("Accept-Language", PublicData.Instance.Language);
                http360.Header("Lr-User-Info", AES_Encry.AESEncrypt(HttpHandler.UserInfoJSONObject).ToString());
                // Headers are identical to the import request. Only the endpoint differs.
                string url = SystemPara.Briretro_360URL + "/bratato/user_robot_kb/del_import_360_kb_by_private_categories";
                responseMsg = http360.Post(url);
                if (http360.IsSuccessStatusCode())
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ResponseContent();
                }
                else
                    mpDataJson = JObject.Parse(JsonHelper.Instance.Unicode2String(responseMsg));
            }
            catch (Exception ex)
            {
                ExceptionLogNET459.LogManager.ErrorLog(ex);
                pForm.GetBrowser().ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //腾讯 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesTecentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesTecentData), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesTecentData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            string MPID = "";
            try
            {
                // The payload must be a JSON object. An empty string from the handler makes
                // DeserializeObject return null. The indexing below then throws, and the catch
                // block reports it.
                JObject mpData = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (mpData["MPID"] != null)
                {
                    string mpid = mpData["MPID"].ToString();
                    // MPID is taken out before the object is serialized into the header. The id is
                    // used only for the operation record and is not sent to the service.
                    mpData.Remove("MPID");
                    // An operation record is added before the request is sent, so it exists even
                    // if the request fails.
                    OperateAppraisalHelp.Instance.Add(OperationType.XIUGAI, Enum.GetName(typeof(OperationContent), OperationContent.GONGGONGFENZHIHUASHU), mpid);
                }
                HttpHandler http360 = new HttpHandler();
                http360.SetEncoding(2);
                http360.KeepAlive(true);
                http360.Header(HeardBuilder.AUTHORIZATION, "AppKey " + PublicData.Instance.AppKey);
                // The header carries the re-serialized object, not the raw param, so the MPID
                // removal above takes effect. Key order follows the parsed input.
                http360.Header(HeardBuilder.ROBOT_KEY, mpData.ToString());
                http360.Header("Accept-Language", PublicData.Instance.Language);
                http360.Header("Lr-User-Info", AES_Encry.AESEncrypt(HttpHandler.UserInfoJSONObject).ToString());
                // This is the text knowledge-base path under /bratato. The speech variant uses
                // /speech_bratato on the same Tecent_URL host.
                string url = SystemPara.Tecent_URL + "/bratato/user_robot_kb/import_tencent_kb_by_private_categories";
                responseMsg = http360.Post(url);
                if (http360.IsSuccessStatusCode())
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ResponseContent();
                }
                else
                    mpDataJson = JObject.Parse(JsonHelper.Instance.Unicode2String(responseMsg));
            }
            catch (Exception ex)
            {
                ExceptionLogNET459.LogManager.ErrorLog(ex);
                pForm.GetBrowser().ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //Bilibili 设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesBilibiliData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesBilibiliData), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesBilibiliData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            string MPID = "";
            try
            {
                JObject mpData = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (mpData["MPID"] != null)
                {
                    string mpid = mpData["MPID"].ToString();
                    // The Bilibili path follows the same MPID rule as Tencent: the id is recorded,
                    // then stripped from the payload.
                    mpData.Remove("MPID");
                    OperateAppraisalHelp.Instance.Add(OperationType.XIUGAI, Enum.GetName(typeof(OperationContent), OperationContent.GONGGONGFENZHIHUASHU), mpid);
                }
                HttpHandler http360 = new HttpHandler();
                http360.SetEncoding(2);
                http360.KeepAlive(true);
                http360.Header(HeardBuilder.AUTHORIZATION, "AppKey " + PublicData.Instance.AppKey);
                http360.Header(HeardBuilder.ROBOT_KEY, mpData.ToString());
                http360.Header("Accept-Language", PublicData.Instance.Language);
                http360.Header("Lr-User-Info", AES_Encry.AESEncrypt(HttpHandler.UserInfoJSONObject).ToString());
                // This uses the Bilibili host with the same path shape as the Tencent import.
                string url = SystemPara.Bilibili_URL + "/bratato/user_robot_kb/import_bilibili_kb_by_private_categories";
                responseMsg = http360.Post(url);
                if (http360.IsSuccessStatusCode())
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ResponseContent();
                }
                else
                    mpDataJson = JObject.Parse(JsonHelper.Instance.Unicode2String(responseMsg));
            }
            catch (Exception ex)
            {
                ExceptionLogNET459.LogManager.ErrorLog(ex);
                pForm.GetBrowser().ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }

        //语音知识库（腾讯）设置 私域分类
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechTecentData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr;
            jsonStr = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                jsonStr = e.Arguments[0].ToString();
            // The speech-Tencent import passes the raw payload through unchanged. Unlike the text
            // Tencent import, it does no MPID handling.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeechTecentData), jsonStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechTecentData(object param)
        {
            JObject mpDataJson = new JObject();
            string responseMsg = string.Empty;
            try
            {
                HttpHandler http360 = new HttpHandler();
                http360.SetEncoding(2);
                http360.KeepAlive(true);
                http360.Header(HeardBuilder.AUTHORIZATION, "AppKey " + PublicData.Instance.AppKey);
                http360.Header(HeardBuilder.ROBOT_KEY, param.ToString());
                http360.Header("Accept-Language", PublicData.Instance.Language);
                http360.Header("Lr-User-Info", AES_Encry.AESEncrypt(HttpHandler.UserInfoJSONObject).ToString());
                // Only the /speech_bratato prefix distinguishes this from the text knowledge-base
                // import on the same host.
                string url = SystemPara.Tecent_URL + "/speech_bratato/user_robot_kb/import_tencent_kb_by_private_categories";
                responseMsg = http360.Post(url);
                if (http360.IsSuccessStatusCode())
                {
                    mpDataJson.Add("success", false);
                    mpDataJson["error"] = http360.ResponseContent();
                }
                else
                    mpDataJson = JObject.Parse(JsonHelper.Instance.Unicode2String(responseMsg));
            }
            catch (Exception ex)
            {
                ExceptionLogNET459.LogManager.ErrorLog(ex);
                pForm.GetBrowser().ExecuteJavascript("window.dialog.showMessageBox({message:`" + ex.Message + "`})");
            }
        }
    }
}
