/*
 * Handles the keyword (category) screen's server calls for the embedded browser page. Each call
 * builds a JSON body holding the site id, posts it to an endpoint under SystemPara.WTBotUrl, and
 * reports back by calling the form's ajaxResponseForKeyWord by reflection with a JSON string. That
 * reply carries IsSuccess and Response and, for reads, record arrays. The speech fetch is queued
 * to the thread pool from a V8 handler, while the update runs inside its handler. A set server
 * message for the paused feature is turned into a short text, and any other failure gets a generic
 * one.
 */
using Chromium;
using System;
using System.Data.SQLite;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using ZalneZo.Properties;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
    internal partial class Keyword : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 获取关键词列表
        /// </summary>
        /// <param name="param"></param>
        private void AsynGetPubCategoriesList(object param)
        {
            // These defaults let a thrown exception still give a reply with success false, an
            // empty response text and an empty list.
            bool success = false;
            string strParams = null;
            string strResponse = "";
            JArray recordList = new JArray();

            JObject jObjRes = new JObject();
            // The site id, sent under the RunMsg key, is the only field of this request.
            jObjRes.Add(UpDateTableData.RunMsg, PublicData.Instance.InitData.Siteid);
            strParams = JsonConvert.SerializeObject(jObjRes);

            try
            {
                string url = SystemPara.WTBotUrl + "/PubCategories/PubCategoriesList";
                // The timeout is 30000 ms. A zero-length reply counts as a failed request and is
                // never parsed.
                string retData = HttpUtil.SendHttpPost(url, strParams, 30000);

                if (retData.Length == 0)
                {
                    MyDebug.debug("服务端返回数据为空");
                    strResponse = "请求服务端失败";
                }
                else
                {
                    JObject jObjRet = JObject.Parse(retData);

                    // The value is compared as lowercased text, so both a JSON boolean (ToString
                    // gives "True") and the string "true" count as success.
                    if (jObjRet[UpDateTableData.IsSuccess].ToString().ToLower() == "true")
                    {
                        // RecordList is re-parsed from its text. If it is not an array the cast
                        // throws, the catch sets failure, and recordList stays empty.
                        recordList = (JArray)JsonConvert.DeserializeObject(jObjRet[UpDateTableData.RecordList].ToString());
                        success = true;
                    }
                    else
                    {
                        MyDebug.debug("服务端返回：" + jObjRet[UpDateTableData.Response].ToString());
                        // Only this exact server text maps to the short "paused" message. Any
                        // other failure text becomes the generic list failure.
                        if (jObjRet[UpDateTableData.Response].ToString() == "更新检索词功能当前已暂停使用，如需使用请登录机器人管理端进行配置!")
                        {
                            strResponse = "更新检索词功能暂停使用";
                        }
                        else
                        {
                            strResponse = "获取关键词列表失败";
                        }
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // If Response is missing, the exception comes before strResponse is set, so the
                // reply carries an empty response text.
                success = false;
                MyDebug.debug("AsynGetPubCategoriesList Errors: " + ex.ToString());
            }

            JObject jObjBackRes = new JObject();
            jObjBackRes.Add(UpDateTableData.IsSuccess, success);
            jObjBackRes.Add(UpDateTableData.Response, strResponse);
            jObjBackRes.Add(UpDateTableData.RecordList, recordList);
            // The page gets the whole reply as one JSON string.
            object retJson = pForm.GetType().InvokeMember("ajaxResponseForKeyWord", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { jObjBackRes.ToString() });
        }

        /// <summary>
        /// 获取关键词列表语音播报
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPubCategoriesSpeech(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // Work is queued only for a non-empty first argument. Otherwise nothing runs and the
            // page gets no reply.
            if (e.Arguments.Length > 0)
            {
                if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    param = e.Arguments[0].ToString();
                    // Queuing lets the V8 handler return before the HTTP call finishes.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetPubCategoriesSpeech), param);
                }
            }
        }
        /// <summary>
        /// 获取关键词列表语音播报
        /// </summary>
        /// <param name="param"></param>
        private void AsynGetPubCategoriesSpeech(object param)
        {
            // The argument must be JSON holding the operator name field. This parse runs outside
            // the try block below.
            JObject jObjReq = JObject.Parse(param.ToString());
            string operationName = jObjReq[OperationRecordData.OperationName].ToString();//操作人姓名

            bool success = false;
            string strParams = null;
            string retOperationCode = "";
            JArray recordList = new JArray();
            JArray records = new JArray();

            JObject jObjRes = new JObject();
            jObjRes.Add(UpDateTableData.RunMsg, PublicData.Instance.InitData.Siteid);
            // Unlike the list request, this one also sends the operator name.
            jObjRes.Add(OperationRecordData.OperationName, operationName);
            strParams = JsonConvert.SerializeObject(jObjRes);

            try
            {
                string url = SystemPara.WTBotUrl + "/PubCategories/PubCategoriesSpeech";
                string retData = HttpUtil.SendHttpPost(url, strParams, 30000);

                if (retData.Length == 0)
                {
                    MyDebug.debug("服务端返回数据为空");
                    retOperationCode = "请求服务端失败";
                }
                else
                {
                    JObject jObjRet = JObject.Parse(retData);

                    if (jObjRet[UpDateTableData.IsSuccess].ToString().ToLower() == "true")
                    {
                        recordList = (JArray)JsonConvert.DeserializeObject(jObjRet[UpDateTableData.RecordList].ToString());
                        // Both fields must be arrays. If Records fails the cast, recordList
                        // already holds the parsed list, but success stays false and the failure
                        // is reported with that list.
                        records = (JArray)JsonConvert.DeserializeObject(jObjRet[UpDateTableData.Records].ToString());
                        success = true;
                    }
                    else
                    {
                        MyDebug.debug("服务端返回：" + jObjRet[UpDateTableData.Response].ToString());
                        if (jObjRet[UpDateTableData.Response].ToString() == "更新检索词功能当前已暂停使用，如需使用请登录机器人管理端进行配置!")
                        {
                            retOperationCode = "更新检索词功能暂停使用";
                        }
                        else
                        {
                            // This generic failure text differs from the list method's text, so
                            // the page can tell the two requests apart.
                            retOperationCode = "获取关键词播报失败";
                        }
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                MyDebug.debug("AsynGetPubCategoriesSpeech Errors: " + ex.ToString());
            }

            JObject jObjBackRes = new JObject();
            jObjBackRes.Add(UpDateTableData.IsSuccess, success);
            jObjBackRes.Add(UpDateTableData.Response, retOperationCode);
            jObjBackRes.Add(UpDateTableData.RecordList, recordList);
            jObjBackRes.Add(UpDateTableData.Records, records);
            // The speech reply carries both arrays: recordList from RecordList and records from
            // Records.
            object retJson = pForm.GetType().InvokeMember("ajaxResponseForKeyWord", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { jObjBackRes.ToString() });
        }
        /// <summary>
        /// 更新关键词列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdatePubCategories(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool success = false;
            string strParam = string.Empty;
            string retOperationCode = string.Empty;
            JObject jObjReq = new JObject();

            JObject jObjRes = new JObject();
            try
            {
                // With no arguments or an empty first argument, the method does nothing and sends
                // no reply.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    jObjReq = JObject.Parse(e.Arguments[0].ToString());

                    object retJson = "";
                    // The category "全部" is refused locally, with no server call. A failure reply
                    // is sent and the method returns early.
                    if (jObjReq[UpDateTableData.CategoriesName].ToString() == "全部")
                    {
                        jObjRes.Add(UpDateTableData.IsSuccess, false);
                        jObjRes.Add(UpDateTableData.Response, "该关键词不允许更新");
                        retJson = pForm.GetType().InvokeMember("ajaxResponseForKeyWord", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { jObjRes.ToString() });
                        return;
                    }

                    // Four fields from the page are forwarded as strings next to the site id. If
                    // any field is missing, the null access throws, the catch logs it, and no
                    // reply is sent.
                    JObject jObjParam = new JObject();
                    jObjParam.Add(UpDateTableData.RunMsg, PublicData.Instance.InitData.Siteid);
                    jObjParam.Add(UpDateTableData.CategoriesName, jObjReq[UpDateTableData.CategoriesName].ToString());
                    jObjParam.Add(UpDateTableData.CurrentPages, jObjReq[UpDateTableData.CurrentPages].ToString());
                    jObjParam.Add(UpDateTableData.AllPages, jObjReq[UpDateTableData.AllPages].ToString());
                    jObjParam.Add(UpDateTableData.UpdateDate, jObjReq[UpDateTableData.UpdateDate].ToString());
                    strParam = JsonConvert.SerializeObject(jObjParam);

                    string url = SystemPara.WTBotUrl + "/PubCategories/UpdatePubCategories";
                    // This is a blocking call with a 30000 ms timeout on the handler's own thread,
                    // unlike the queued speech fetch.
                    string retData = HttpUtil.SendHttpPost(url, strParam, 30000);

                    if (retData.Length == 0)
                    {
                        MyDebug.debug("服务端返回数据为空");
                        retOperationCode = "请求服务端失败";
                    }
                    else
                    {
                        JObject jObjRet = JObject.Parse(retData);
                        if (jObjRet[UpDateTableData.IsSuccess].ToString().ToLower() == "true")
                        {
                            success = true;
                            // An operation log entry is written only after the server reports
                            // success.
                            OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHISHEZHI, "");
                        }
                        else
                        {
                            MyDebug.debug("服务端返回：" + jObjRet[UpDateTableData.Response].ToString());
                            if (jObjRet[UpDateTableData.Response].ToString() == "更新检索词功能当前已暂停使用，如需使用请登录机器人管理端进行配置!")
                            {
                                retOperationCode = "更新检索词功能暂停使用";
                            }
                            else
                            {
                                // No records are returned here. The reply below holds only the
                                // success flag and this text, which stays empty on success.
                                retOperationCode = "更新关键词状态，失败";
                            }
                        }
                    }

                    jObjRes.Add(UpDateTableData.IsSuccess, success);
                    jObjRes.Add(UpDateTableData.Response, retOperationCode);

                    retJson = pForm.GetType().InvokeMember("ajaxResponseForKeyWord", System.Reflection.BindingFlags.InvokeMethod, null, pForm, new object[] { jObjRes.ToString() });
                }
            }
            catch (Exception ex)
            {
                // Any exception, from parsing, a missing field or the HTTP call, is only logged.
                // The page gets no ajaxResponseForKeyWord call for it.
                MyDebug.debug("UpdatePubCategories Errors: " + ex.ToString());
            }
        }
    }
}
