/*
 * Bridges JavaScript calls from the embedded Chromium page to the bot web service for call scripts
 * and phone lists. Each V8 handler takes an optional first argument and queues the matching Asyn
 * worker on the thread pool, so the browser callback returns at once. Each worker builds a JSON
 * body holding the user id and posts it to a RestParaSite_Service endpoint under
 * SystemPara.WTBotUrl. It folds the reply into a {success, msg, data} object and hands it back by
 * running a CallHandle callback in the page, but only when pForm is a frmMain.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class CategoriesSpeech : JSObject
    {
        /// <summary>
        /// 根据电话呼叫id,异步查询该呼叫通话的分类话术
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynSearchCategoriesSpeech(object param)
        {
            // These defaults report failure with an empty array unless the success branch below
            // runs; an exception leaves msg empty.
            JObject result = new JObject();//返回结果
            JObject data = new JObject();//请求参数
            bool success = false;//是否请求成功
            string msg = "";//失败原因
            JArray jsonArr = new JArray();//存储返回的的通话数据

            try
            {
                // param must be JSON object text holding callId. An empty string or a missing
                // callId throws here and lands in the catch, so the page still gets its callback
                // with success false.
                JObject callData = JObject.Parse(param.ToString());
                string iId = callData["callId"].ToString();//通话记录ID
                data.Add("userId", PublicData.Instance.InitData.Userid);
                data.Add("callId", iId);

                string postData = data.ToString(Formatting.None);//请求参数
                // The body is the compact JSON {"userId":...,"callId":...}, and the request blocks
                // this pool thread until HttpUtil returns.
                string json = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/RestParaSite_Service.asmx/SearchCategoriesSpeech", postData, 30000);//发送请求

                // An empty reply counts as a failure and is not parsed.
                if (json.Length == 0)
                {
                    MyDebug.debug("请求返回数据为空");
                    msg = "服务器未返回数据";
                }
                else
                {
                    JObject jsonResult = (JObject)JsonConvert.DeserializeObject(json);//解析返回的Json数据

                    //判断请求是否成功
                    bool isSuccess = jsonResult["success"].ToString().Trim().ToLower().Equals("true");
                    // The flag is compared as text, so a JSON true (ToString gives "True"), a
                    // string "true" or " TRUE " all count as success.
                    if (isSuccess)
                    {
                        // data is re-read from its text form. If it is not an array, the cast
                        // throws, success is never set and jsonArr keeps its empty default.
                        jsonArr = (JArray)JsonConvert.DeserializeObject(jsonResult["data"].ToString());
                        success = true;
                    }
                    else
                    {
                        MyDebug.debug("请求发生异常:" + jsonResult["msg"].ToString());
                        // The service's no-data message is mapped to a softer no-data text; any
                        // other message becomes a generic query-failed text.
                        if (jsonResult["msg"].ToString() == "无数据")
                        {
                            msg = "暂无数据";
                        }
                        else
                        {
                            msg = "查询分类话术失败";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                MyDebug.debug("执行发生异常:" + e.ToString());
            }

            result.Add("success", success);//返回请求是否成功
            result.Add("msg", msg);//返回错误原因
            result.Add("data", jsonArr);//返回通话记录数据

            // The operation log is written for every outcome, including failures and exceptions.
            OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.FENZHIHUASHU, "");

            // If pForm is not a frmMain, or is null, the result is dropped and the page gets no
            // callback. JsonConvert.ToString with a single quote wraps the indented JSON text in a
            // single-quoted JS literal and escapes quotes and line breaks. The callback therefore
            // receives a string it must parse itself.
            if (this.pForm is frmMain)
            {
                ((frmMain)pForm).ExecuteJavascript("CallHandle.callback_search_categoriesSpeech(" + JsonConvert.ToString(result.ToString(), '\'') + ")");
            }
        }

        /// <summary>
        /// Only a non-blank first argument is passed on; otherwise an empty string is queued. The
        /// work runs on a pool thread so the V8 callback is not held up by the HTTP request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetPhoneCorpusList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsynGetPhoneCorpusList), param);
        }

        /// <summary>
        /// 异步获取电话话术列表
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynGetPhoneCorpusList(object param)
        {
            JObject result = new JObject();//返回结果
            JObject data = new JObject();//请求参数
            bool success = false;//是否请求成功
            string msg = "";//失败原因
            JArray jsonArr = new JArray();//存储返回的的话术数据

            // Only the user id is sent, and the queued param does not enter the request body.
            data.Add("userId", PublicData.Instance.InitData.Userid);

            string postData = data.ToString(Formatting.None);//请求参数

            try
            {
                string json = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/RestParaSite_Service.asmx/GetPhoneCorpus", postData, 30000);//发送请求

                if (json.Length == 0)
                {
                    MyDebug.debug("请求返回数据为空");
                    msg = "服务器未返回数据";
                }
                else
                {
                    JObject jsonResult = (JObject)JsonConvert.DeserializeObject(json);//解析返回的Json数据

                    //判断请求是否成功
                    bool isSuccess = jsonResult["success"].ToString().Trim().ToLower().Equals("true");
                    if (isSuccess)
                    {
                        // Arrays are handled as in the search method. Here any failure other than
                        // no-data yields a plain request-failed text, and no operation log is
                        // written.
                        jsonArr = (JArray)JsonConvert.DeserializeObject(jsonResult["data"].ToString());
                        success = true;
                    }
                    else
                    {
                        MyDebug.debug("请求发生异常:" + jsonResult["msg"].ToString());
                        if (jsonResult["msg"].ToString() == "无数据")
                        {
                            msg = "暂无数据";
                        }
                        else
                        {
                            msg = "请求失败";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                MyDebug.debug("执行发生异常:" + e.ToString());
            }

            result.Add("success", success);//返回请求是否成功
            result.Add("msg", msg);//返回错误原因
            result.Add("data", jsonArr);//返回话术数据

            // The result goes to CallHandle.callback_corpusList under the same frmMain guard and
            // quoting as the search result.
            if (this.pForm is frmMain)
            {
                ((frmMain)pForm).ExecuteJavascript("CallHandle.callback_corpusList(" + JsonConvert.ToString(result.ToString(), '\'') + ")");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetAllPhoneList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsynGetAllPhoneList), param);
        }

        /// <summary>
        /// 异步获取全部电话列表
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynGetAllPhoneList(object param)
        {
            JObject result = new JObject();//返回结果
            JObject data = new JObject();//请求参数
            bool success = false;//是否请求成功
            string msg = "";//失败原因
            // Unlike the other two workers, the phone data is an object, so both the default and
            // the cast in the success branch use JObject. An array reply would throw there and be
            // reported as a failure.
            JObject jsonObj = new JObject();//存储返回的的电话数据

            data.Add("userId", PublicData.Instance.InitData.Userid);

            string postData = data.ToString(Formatting.None);//请求参数

            try
            {
                string json = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/RestParaSite_Service.asmx/GetAllPhoneList", postData, 30000);//发送请求 

                if (json.Length == 0)
                {
                    MyDebug.debug("请求返回数据为空");
                    msg = "服务器未返回数据";
                }
                else
                {
                    JObject jsonResult = (JObject)JsonConvert.DeserializeObject(json);//解析返回的Json数据

                    //判断请求是否成功
                    bool isSuccess = jsonResult["success"].ToString().Trim().ToLower().Equals("true");
                    if (isSuccess)
                    {
                        jsonObj = (JObject)JsonConvert.DeserializeObject(jsonResult["data"].ToString());
                        success = true;
                    }
                    else
                    {
                        MyDebug.debug("请求发生异常:" + jsonResult["msg"].ToString());
                        if (jsonResult["msg"].ToString() == "无数据")
                        {
                            msg = "暂无数据";
                        }
                        else
                        {
                            msg = "请求失败";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                MyDebug.debug("执行发生异常:" + e.ToString());
            }

            result.Add("success", success);//返回请求是否成功
            result.Add("msg", msg);//返回错误原因
            result.Add("data", jsonObj);//返回电话数据

            // The result goes to CallHandle.callback_getAllPhoneList.
            if (this.pForm is frmMain)
            {
                ((frmMain)pForm).ExecuteJavascript("CallHandle.callback_getAllPhoneList(" + JsonConvert.ToString(result.ToString(), '\'') + ")");
            }
        }

        /// <summary>
        /// 根据电话到访里中该电话获取到的话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetPhoneObtainedCorpusList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The arguments are filtered as in the other handlers, so
            // AsynGetPhoneObtainedCorpusList receives either the first argument's text or an empty
            // string.
            string param = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsynGetPhoneObtainedCorpusList), param);
        }
    }
}
