/*
 * Three worker methods take a JSON string parameter, read fields from it and add the site id from
 * PublicData. Each posts the result as compact JSON to SystemPara.WTBotUrl + "/synch/add" with a
 * 30-second timeout. Each then reports to the page in pForm by running a JavaScript callback with
 * an object holding errcode, errmsg and floor, plus data for the list call. Their (object param)
 * signature matches WaitCallback, the delegate SearchCategoriesSpeech uses to queue
 * AsynSearchCategoriesSpeech on the thread pool, so the HTTP wait stays off the thread that
 * invoked the V8 handler. The delete path also writes an operation log entry before its callback.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

using Net.HtmlUI;

using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    partial class CategoriesSpeech: JSObject
    {        
        // 列表         
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetCategoriesSpeech(object param)
        {
            // floor and data start as empty arrays, so the page receives arrays even when the
            // request fails or the reply lacks them.
            JObject rtn = new JObject();
            JArray floor = new JArray();
            JArray data = new JArray();
            String errStr = "";
            Boolean rst = false;
            String likeStr = "";

            JObject sendParent = new JObject();
            // Parsing happens before the try block, so a param that is not a JSON object, or has
            // no likeStr key, throws out of the method and bindcenter_html_data is never called.
            JObject param_JObj = JObject.Parse(param.ToString());
            likeStr = param_JObj["likeStr"].ToString();

            // The body sent is {"ID":<Siteid>,"likeStr":<likeStr>}.
            sendParent.Add("ID", PublicData.Instance.InitData.Siteid);
            sendParent.Add("likeStr", likeStr);
            string body = JsonConvert.SerializeObject(sendParent, Newtonsoft.Json.Formatting.None);

            try
            {
                string sendUrl = SystemPara.WTBotUrl + "/synch/add";
                // 30000 is the timeout passed to HttpUtil.SendHttpPost, in milliseconds as its
                // value suggests.
                string sendResult = HttpUtil.SendHttpPost(sendUrl, body, 30000);

                // An empty reply leaves rst false, so the page sees errcode 1.
                if (sendResult.Length == 0)
                {
                    Debug.WriteLine("");
                    errStr = "";
                }
                else {
                    JObject rtnObj = (JObject)JsonConvert.DeserializeObject(sendResult);
                    // errcode is compared as text, so a numeric 0 and a string "0" in the reply
                    // both count as success.
                    if (String.Compare(rtnObj["errcode"].ToString(), "0") == 0)
                    {
                        // The cast to JArray throws if floor is not an array. If floor parses but
                        // data does not, floor keeps the parsed value while the page still gets
                        // errcode 1.
                        floor = (JArray)JsonConvert.DeserializeObject(rtnObj["floor"].ToString());
                        data = (JArray)JsonConvert.DeserializeObject(rtnObj["data"].ToString());
                        rst = true;
                    }
                    else {
                        Debug.WriteLine("[WTBotUrl][发送辅助数据同步请求失败! " + rtnObj["errmsg"].ToString());
                        if (String.Compare(rtnObj["errmsg"].ToString(), "") == 0)
                        {
                            errStr = "";
                        }
                        else {
                            errStr = "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Network errors, invalid JSON and a missing errcode key all end here, because
                // indexing a missing key yields null and ToString on it throws.
                rst = false;
                Debug.WriteLine("[WTBotUrl]开启对话接口请求 Error: " + e.ToString());
            }

            // Convert.ToInt32(true) is 1, so success (rst true) gives errcode 0 and failure gives
            // 1. rtn is then serialized into the bindcenter_html_data call on the form's page.
            rtn.Add("errcode", Convert.ToInt32(rst == false));
            rtn.Add("errmsg", errStr);
            rtn.Add("floor", floor);
            rtn.Add("data", data);

            ((Net.HtmlUI.HtmlUIForm)this.pForm).ExecuteJavascript("bindcenter_html_data(" + rtn.ToString() + ")");
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynAddCategoriesSpeech(object param)
        {
            JObject rtn = new JObject();
            JArray floor = new JArray();
     
            String errStr = "";
            Boolean rst = false;

            JObject sendParent = new JObject();
            // All five keys (likeStr, speechCategoriesID, type, idx, name) must be present, or the
            // method throws here before any request or callback.
            JObject param_JObj = JObject.Parse(param.ToString());
            String likeStr = param_JObj["likeStr"].ToString();
            String speechCategoriesID = param_JObj["speechCategoriesID"].ToString();
            String type = param_JObj["type"].ToString();
            String idx = param_JObj["idx"].ToString();
            String name = param_JObj["name"].ToString();

            sendParent.Add("ID", PublicData.Instance.InitData.Siteid);
            sendParent.Add("likeStr", likeStr);
            sendParent.Add("speechCategoriesID", speechCategoriesID);
            sendParent.Add("type", type);
            sendParent.Add("idx", idx);
            sendParent.Add("name", name);
            // parent is sent as an empty string on every save.
            sendParent.Add("parent", "");

            string body = JsonConvert.SerializeObject(sendParent, Newtonsoft.Json.Formatting.None);

            try
            {
                string sendUrl = SystemPara.WTBotUrl + "/synch/add";
                string sendResult = HttpUtil.SendHttpPost(sendUrl, body, 30000);

                if (sendResult.Length == 0)
                {
                    Debug.WriteLine("");
                    errStr = "";
                }
                else {
                    JObject rtnObj = (JObject)JsonConvert.DeserializeObject(sendResult);
                    if (String.Compare(rtnObj["errcode"].ToString(), "0") == 0)
                    {
                        // Only floor is taken from the reply; any data field is not read.
                        floor = (JArray)JsonConvert.DeserializeObject(rtnObj["floor"].ToString());
                        rst = true;
                    }
                    else {
                        Debug.WriteLine("[WTBotUrl][发送辅助数据同步请求失败! " + rtnObj["errmsg"].ToString());
                        if (String.Compare(rtnObj["errmsg"].ToString(), "") == 0)
                        {
                            errStr = "";
                        }
                        else {
                            errStr = "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                rst = false;
                Debug.WriteLine("[WTBotUrl]开启对话接口请求 Error: " + e.ToString());
            }

            // The errcode encoding matches the list call. The result goes to
            // callback_of_SaveSpeechCategories.
            rtn.Add("errcode", Convert.ToInt32(rst == false));
            rtn.Add("errmsg", errStr);
            rtn.Add("floor", floor);

            ((Net.HtmlUI.HtmlUIForm)this.pForm).ExecuteJavascript("callback_of_SaveSpeechCategories(" + rtn.ToString() + ")");
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynDeleteCategoriesSpeech(object param)
        {
            JObject rtn = new JObject();
            JArray floor = new JArray();

            String errStr = "";
            Boolean rst = false;

            JObject sendParent = new JObject();
            JObject param_JObj = JObject.Parse(param.ToString());
            String likeStr = param_JObj["likeStr"].ToString();
            // Only likeStr and speechCategoriesID are read; both must exist or the method throws
            // before the request.
            String speechCategoriesID = param_JObj["speechCategoriesID"].ToString();

            sendParent.Add("ID", PublicData.Instance.InitData.Siteid);
            sendParent.Add("likeStr", likeStr);
            sendParent.Add("speechCategoriesID", speechCategoriesID);

            string body = JsonConvert.SerializeObject(sendParent, Newtonsoft.Json.Formatting.None);

            try
            {
                string sendUrl = SystemPara.WTBotUrl + "/synch/add";
                string sendResult = HttpUtil.SendHttpPost(sendUrl, body, 30000);

                if (sendResult.Length == 0)
                {
                    Debug.WriteLine("");
                    errStr = "";
                }
                else {
                    JObject rtnObj = (JObject)JsonConvert.DeserializeObject(sendResult);
                    if (String.Compare(rtnObj["errcode"].ToString(), "0") == 0)
                    {
                        // As in the save call, the refreshed floor is the only part of the reply
                        // passed back.
                        floor = (JArray)JsonConvert.DeserializeObject(rtnObj["floor"].ToString());
                        rst = true;
                    }
                    else {
                        Debug.WriteLine("[WTBotUrl][发送辅助数据同步请求失败! " + rtnObj["errmsg"].ToString());
                        if (String.Compare(rtnObj["errmsg"].ToString(), "") == 0)
                        {
                            errStr = "";
                        }
                        else {
                            errStr = "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                rst = false;
                Debug.WriteLine("[WTBotUrl]开启对话接口请求 Error: " + e.ToString());
            }

            rtn.Add("errcode", Convert.ToInt32(rst == false));
            rtn.Add("errmsg", errStr);
            rtn.Add("floor", floor);

            // The log entry is written whether or not the request succeeded. It comes after rtn is
            // built and before callback_of_DeleteSpeechCategories runs.
            OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.FENZHIHUASHU, "");

            ((Net.HtmlUI.HtmlUIForm)this.pForm).ExecuteJavascript("callback_of_DeleteSpeechCategories(" + rtn.ToString() + ")");
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // No argument, a null StringValue or an empty string returns without queuing any work,
            // so the page gets no callback in those cases.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || String.IsNullOrEmpty(e.Arguments[0].ToString())) { return; }
            string par1 = string.Empty;

            par1 = e.Arguments[0].StringValue.ToString();
            // par1 becomes the WaitCallback state, and AsynSearchCategoriesSpeech runs later on a
            // pool thread. The handler returns to JavaScript at once without a value.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSearchCategoriesSpeech), par1);
        }

    }
}
