/*
 * Bridges page-script calls from the embedded Chromium browser to a remote service at
 * SystemPara.SG_URL. Three handlers take the first script argument as text, fall back to an empty
 * string, and pass it to a thread-pool worker. The two config-data handlers instead check that the
 * argument parses as a JSON object, then post on the calling thread. Every request posts the same
 * four form keys, with the argument as Obj, and builds a local JObject from either the error flag
 * or the parsed reply. Each handler returns early when the application name contains a string
 * taken from the handler's name; exceptions are logged and answered with a script run on the main
 * form.
 */
using System;
using HistoryRecord.Common.Http;
using System.Threading;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        //响应数据 此处不支持参数传递：解决方案是异步开线程
        private void AsyncSetSwitchData_SG(object param)
        {
            JObject response = new JObject();

            string strResult = string.Empty;
            try
            {
                wwHttp _httpRequest = new wwHttp();
                // TokenID and UserKey both carry PublicData.UnitKey.
                _httpRequest.AddPostKey("TokenID", PublicData.UnitKey);
                // param is the work-item state; param.ToString() throws if null state were queued,
                // and that exception lands in the catch below.
                _httpRequest.AddPostKey("Obj", param.ToString());
                _httpRequest.AddPostKey("UserKey", PublicData.UnitKey);
                _httpRequest.AddPostKey("SoftName", PublicData.Instance.APPName);
                // The address is SG_URL, which holds its own scheme and host (the server url was put before it, which
                // gave no address; mended in each call of this piece).
                string UrlStr = SystemPara.SG_URL;
                // When Error is set after the call, response becomes {"Success": false, "Message":
                // ErrorMsg}. Otherwise the body must be a JSON object, since JObject.Parse throws
                // on anything else, such as an array or plain text, and control goes to the catch.
                strResult = _httpRequest.GetUrl(UrlStr); if (_httpRequest.Error == true)
                {
                    response.Add("Success", false);
                    response.Add("Message", _httpRequest.ErrorMsg);
                }
                else
                {
                    response = JObject.Parse(strResult);
                }
            }
            catch (Exception ex)
            {
                // This runs on a thread-pool thread, where an unhandled exception would end the
                // process; the catch logs it and runs the error script through the main form
                // instead.
                MyDebug.debug(ex);
                // The error notice is a page script from a table of texts that is not in the repo
                // (msg.superLRControll_LoadPageFunError_js_SG): run under its placeholder.
                ((frmMain)pForm).ExecuteJavascript("#superLRControll_LoadPageFunError_js_SG");
            }
        }
        //新增或者修改华数域名配置
        private void SaveHuaShuMsg_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string strObj = null;
            bool result = false;
            // Contains is an ordinal, case-sensitive match, so an app name such as
            // "XSaveHuaShuMsgY" stops the handler while "savehuashumsg" does not.
            result = PublicData.Instance.APPName.Contains("SaveHuaShuMsg");
            if (result)
            {
                // An edition whose app name holds the handler's name (the edition check, its helper
                // not in the repo) ends the handler here, so nothing is queued and no request is sent.
                return;
            }
            // Falling back to string.Empty means the worker always receives a non-null string, so
            // its param.ToString() cannot fail. An absent or empty first argument still queues a
            // request with an empty Obj.
            strObj = string.Empty;
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    strObj = e.Arguments[0].ToString();
                }
            }
            // WaitCallback carries a single state object, so the argument text travels as that
            // state; the handler returns at once and the HTTP call runs on a pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveHuaShuMsg_SG), strObj);
        }

        //异步保存华数数据
        private void AsyncSaveHuaShuMsg_SG(object param)
        {
            JObject response = new JObject();

            string strResult = string.Empty;
            try
            {
                wwHttp _httpRequest = new wwHttp();
                _httpRequest.AddPostKey("TokenID", PublicData.UnitKey);
                // Same post as AsyncSetSwitchData_SG; here the Obj text comes from
                // SaveHuaShuMsg_SG.
                _httpRequest.AddPostKey("Obj", param.ToString());
                _httpRequest.AddPostKey("UserKey", PublicData.UnitKey);
                _httpRequest.AddPostKey("SoftName", PublicData.Instance.APPName);
                string UrlStr = SystemPara.SG_URL;
                strResult = _httpRequest.GetUrl(UrlStr); if (_httpRequest.Error == true)
                {
                    response.Add("Success", false);
                    response.Add("Message", _httpRequest.ErrorMsg);
                }
                else
                {
                    response = JObject.Parse(strResult);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("#superLRControll_LoadPageFunError_js_SG");
            }
        }

        /// <summary>
        /// Unlike the queuing handlers, this one posts synchronously on the thread that runs the
        /// script handler, so that thread waits for GetUrl to return.
        /// </summary>
        private void SGRobotDomainHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject response = new JObject();
            string strResult = string.Empty;
            bool result = PublicData.Instance.APPName.Contains("SGRobotDomainHuaShuMsgConfigData");
            if (result)
            {
                return;
            }
            // With no arguments, a null first argument or empty text, nothing is posted and no
            // error script runs.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    try
                    {
                        // The cast works only when the text is a JSON object: "[1]" yields a
                        // JArray and fails the cast, and "abc" fails to parse, so in both cases
                        // the catch runs and no request goes out.
                        JObject objParam = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());

                        wwHttp _httpRequest = new wwHttp();
                        _httpRequest.AddPostKey("TokenID", PublicData.UnitKey);
                        // The raw argument text, not a reserialized objParam, is what gets posted,
                        // so its formatting reaches the server unchanged.
                        _httpRequest.AddPostKey("Obj", e.Arguments[0].ToString());
                        _httpRequest.AddPostKey("UserKey", PublicData.UnitKey);
                        _httpRequest.AddPostKey("SoftName", PublicData.Instance.APPName);
                        string UrlStr = SystemPara.SG_URL;
                        strResult = _httpRequest.GetUrl(UrlStr); if (_httpRequest.Error == true)
                        {
                            response.Add("Success", false);
                            response.Add("Message", _httpRequest.ErrorMsg);
                        }
                        else
                        {
                            response = JObject.Parse(strResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDebug.debug(ex);
                        ((frmMain)pForm).ExecuteJavascript("#superLRControll_LoadPageFunError_js_SG");
                    }
                }
            }
        }


        /// <summary>
        /// Same flow as SGRobotDomainHuaShuMsgConfigData, with its own name as the guard string;
        /// both post to the same SG_URL with the same keys, so only the Obj content separates the
        /// two calls.
        /// </summary>
        private void DelSGRobotDomainHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject response = new JObject();
            string strResult = string.Empty;
            bool result = PublicData.Instance.APPName.Contains("DelSGRobotDomainHuaShuMsgConfigData");
            if (result)
            {
                return;
            }
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    try
                    {
                        // The same JSON-object gate: non-object input goes to the catch before any
                        // request is built.
                        JObject objParam = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());

                        wwHttp _httpRequest = new wwHttp();
                        _httpRequest.AddPostKey("TokenID", PublicData.UnitKey);
                        _httpRequest.AddPostKey("Obj", e.Arguments[0].ToString());
                        _httpRequest.AddPostKey("UserKey", PublicData.UnitKey);
                        _httpRequest.AddPostKey("SoftName", PublicData.Instance.APPName);
                        string UrlStr = SystemPara.SG_URL;
                        strResult = _httpRequest.GetUrl(UrlStr); if (_httpRequest.Error == true)
                        {
                            response.Add("Success", false);
                            response.Add("Message", _httpRequest.ErrorMsg);
                        }
                        else
                        {
                            response = JObject.Parse(strResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDebug.debug(ex);
                        ((frmMain)pForm).ExecuteJavascript("#superLRControll_LoadPageFunError_js_SG");
                    }
                }
            }
        }


        //新增或者修改华数域名配置
        private void SaveKeyWordHuaShuMsg_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string strObj = null;
            bool result = false;
            // This guard is independent of SaveHuaShuMsg_SG's: an app name containing only
            // "SaveHuaShuMsg" does not stop this handler, since "SaveKeyWordHuaShuMsg" is not a
            // substring of it.
            result = PublicData.Instance.APPName.Contains("SaveKeyWordHuaShuMsg");
            if (result)
            {
                return;
            }
            strObj = string.Empty;
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    strObj = e.Arguments[0].ToString();
                }
            }
            // Queues AsyncSaveKeyWordHuaShuMsg_SG with the argument text, or string.Empty when
            // none was given.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveKeyWordHuaShuMsg_SG), strObj);
        }

        //异步保存华数数据
        private void AsyncSaveKeyWordHuaShuMsg_SG(object param)
        {
            JObject response = new JObject();

            string strResult = string.Empty;
            try
            {
                wwHttp _httpRequest = new wwHttp();
                _httpRequest.AddPostKey("TokenID", PublicData.UnitKey);
                // Posts the keyword data as Obj to the same SG_URL used by the
                // domain-configuration workers.
                _httpRequest.AddPostKey("Obj", param.ToString());
                _httpRequest.AddPostKey("UserKey", PublicData.UnitKey);
                _httpRequest.AddPostKey("SoftName", PublicData.Instance.APPName);
                string UrlStr = SystemPara.SG_URL;
                strResult = _httpRequest.GetUrl(UrlStr); if (_httpRequest.Error == true)
                {
                    response.Add("Success", false);
                    response.Add("Message", _httpRequest.ErrorMsg);
                }
                else
                {
                    response = JObject.Parse(strResult);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("#superLRControll_LoadPageFunError_js_SG");
            }
        }

        //删除域名配置
        private void DeleteKeyWordHuaShuMsg_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string strObj = null;
            bool result = false;
            // An app name containing "DeleteKeyWordHuaShuMsg" returns here, before the argument is
            // read.
            result = PublicData.Instance.APPName.Contains("DeleteKeyWordHuaShuMsg");
            if (result)
            {
                return;
            }
            strObj = string.Empty;
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    strObj = e.Arguments[0].ToString();
                }
            }
            // Hands the text to AsyncDeleteKeyWordHuaShuMsg_SG on a pool thread; as with the other
            // queuing handlers, an empty string is queued when no usable argument was passed.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteKeyWordHuaShuMsg_SG), strObj);
        }
    }
}
