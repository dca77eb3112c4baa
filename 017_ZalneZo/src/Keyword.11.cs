/*
 * Bridges the embedded browser page and the bot service for keyword log records: one method
 * fetches a page of records for a time range, and two handlers delete records by id, either singly
 * or in a batch. Each one reads JSON from the page, POSTs JSON to a path under SystemPara.WTBotUrl
 * and treats retCode "0" as success. Each then reports back by running a JavaScript callback
 * through pForm.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
        #region 获取知识库数据
        /// <summary>
        /// Takes an object whose ToString gives JSON carrying st, et, pageIndex and pageSize; a
        /// missing key or a non-numeric page field throws and takes the catch path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetKeywordLog(object param)
        {
            // Declared outside the try so the catch can send back the raw service reply, or null
            // if no reply was parsed.
            JObject ps = null;
            JObject jsonObj = new JObject();
            bool flag = false;
            string strMsg = "";
            JArray rows = new JArray();
            string total = "0";
            try
            {
                JObject partObj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                var st = partObj["st"].ToString();
                var et = partObj["et"].ToString();
                int pageIndex = int.Parse(partObj["pageIndex"].ToString());
                var pageSize = int.Parse(partObj["pageSize"].ToString());
                JObject reqParams = new JObject();
                reqParams["st"] = st;
                // The page counts pages from 1 and the service counts from 0, so a pageIndex of 3
                // is sent as 2.
                reqParams["pageIndex"] = pageIndex - 1;
                reqParams["pageSize"] = pageSize;
                reqParams["et"] = et;
                string reqData = JsonConvert.SerializeObject(reqParams, Formatting.None);
                // Passes 30000 as the timeout argument; any failure in the request or in parsing
                // its reply jumps straight to the catch.
                string data = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/GetKeywordLog", reqData, 30000);
                ps = (JObject)JsonConvert.DeserializeObject(data);
                var ckflag = ps["retCode"].ToString() == "0";
                if (!ckflag)
                {
                    strMsg = "数据对象错误";
                    MyDebug.debug("请求返回错误：" + ps);
                }
                else
                {
                    rows = JArray.Parse(ps["retObj"].ToString());
                    total = ps["total"].ToString();
                    flag = true;
                }
                // This object is built on both branches, so a non-zero retCode still calls
                // CmdCallback with true as its second argument; the page must read sflag to detect
                // that failure, which arrives with total "0" and empty rows.
                jsonObj["sflag"] = flag;
                jsonObj["message"] = strMsg;
                jsonObj["total"] = total;
                jsonObj["retObj"] = rows;
                pForm.ExecuteJavascript("CmdCallback(" + jsonObj.ToString(Formatting.None) + ",true)");
            }
            catch (Exception ex)
            {
                var errpr = "获取知识库数据";
                MyDebug.debug(errpr, ex);
                // On exception the page gets the raw service reply, not the sflag object, together
                // with false.
                pForm.ExecuteJavascript("CmdCallback(" + (ps == null ? "null" : ps.ToString(Formatting.None)) + ",false)");
            }
        }

        #endregion 获取知识库数据

        #region 删除单个问答对
        /// <summary>
        /// V8 handler for a single delete: the first argument must be a JSON object, and its ids
        /// value is forwarded to the service as a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteKeywordLog(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jsonObj = new JObject();
            bool flag = false;
            string strMsg = string.Empty, strResult = string.Empty;
            JObject resObj = null;
            try
            {
                // With no arguments, the empty string cannot yield an object with ids, so the call
                // ends in the catch and reports isdelete false.
                string param = e.Arguments.Length > 0 ? e.Arguments[0].ToString() : ""; 
                JObject partObj = (JObject)JsonConvert.DeserializeObject(param);
                string id = partObj["ids"].ToString();
                JObject wxReq = new JObject();
                wxReq["ids"] = id;
                var reqData = JsonConvert.SerializeObject(wxReq, Formatting.None);
                strResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/DelKeywordLog", reqData, 30000);
                resObj = (JObject)JsonConvert.DeserializeObject(strResult);
                bool ckflag = resObj["retCode"].ToString() == "0";
                if (ckflag)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                    strMsg = "数据对象错误";                  
                    MyDebug.debug("请求返回错误：" + resObj);
                }
                // The operation log entry is written whenever the reply was parsed, whether or not
                // retCode was 0; an exception before this point skips it.
                var lrType = OperationType.SHANCHU;
                var lrContent = OperationContent.TUIJIANZHISHIKU;
                OperationLog.AddOperationLog(lrType, lrContent, "");
            }
            catch (Exception ex)
            {
                flag = false;
                strMsg = "数据对象错误";
                MyDebug.debug("单个删除知识库问答项", ex);
            }
            finally
            {
                // Runs on every path, so the page always receives exactly one QueryJSDummyCallback
                // carrying isdelete and message.
                jsonObj["message"] = strMsg;
                jsonObj["isdelete"] = flag;
                string data = JsonConvert.SerializeObject(jsonObj, Formatting.None);
                pForm.ExecuteJavascript("QueryJSDummyCallback(" + data + ")");
            }
        }
        #endregion 单个问答项的删除

        #region 批量删除知识库问答项
        /// <summary>
        /// Batch form of the single delete, calling the same endpoint; the first argument must be a
        /// JSON array of ids, or the cast to JArray throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BatchDeleteKeywordLog(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jsonObj = new JObject();
            bool flag = false;
            string strMsg = string.Empty, strResult = string.Empty;
            JObject resObj = null;
            try
            {
                string param = e.Arguments.Length > 0 ? e.Arguments[0].ToString() : "";
                var ids = (JArray)JsonConvert.DeserializeObject(param);
                JObject wxReq = new JObject();
                // The array is serialized to text and stored as a string, so ids reaches the
                // service as a JSON array encoded inside a string field, the same field type the
                // single delete sends.
                wxReq["ids"] = JsonConvert.SerializeObject(ids);
                var reqData = JsonConvert.SerializeObject(wxReq, Formatting.None);
                strResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/DelKeywordLog", reqData, 30000);
                resObj = (JObject)JsonConvert.DeserializeObject(strResult);
                bool ckflag = resObj["retCode"].ToString() == "0";
                if (ckflag)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                    strMsg = "数据对象错误";
                    MyDebug.debug("请求返回错误：" + resObj);
                }
                // Follows the single delete's logging rule: an entry is recorded for any parsed
                // reply and skipped on exception.
                var lrType = OperationType.SHANCHU;
                var lrContent = OperationContent.TUIJIANZHISHIKU;
                OperationLog.AddOperationLog(lrType, lrContent, "");
            }
            catch (Exception ex)
            {
                flag = false;
                strMsg = "数据对象错误";
                MyDebug.debug("批量删除知识库问答项", ex);
            }
            finally
            {
                jsonObj["message"] = strMsg;
                jsonObj["isdelete"] = flag;
                string data = JsonConvert.SerializeObject(jsonObj, Formatting.None);
                pForm.ExecuteJavascript("QueryJSDummyCallback(" + data + ")");
            }
        }
        #endregion 批量删除知识库问答项

    }

}
