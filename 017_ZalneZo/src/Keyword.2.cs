/*
 * Serves two kinds of keyword queries for the embedded browser page and hands the results back to
 * page JavaScript. A V8 handler checks that the first JavaScript argument is a non-blank string
 * and queues a worker on the thread pool, so the HTTP call does not block the handler. Each worker
 * parses that string as JSON, adds the session token from PublicData.Instance.sn, posts it to an
 * endpoint under SystemPara.WTBotUrl and turns the reply into one result object. The worker passes
 * that object to a named page callback, or calls ShowError if any step throws.
 */
using System;
using System.Threading;
using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
        /// <summary>
        /// Worker for the keyword list. It reads keyword, page, rows, keyword_type and where from
        /// the request and returns data, count and total_price to GetKeywordCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetKeyword(object param)
        {
            JObject robj = new JObject();
            bool is_success = false;
            string err_content = "";
            JArray list = new JArray();
            try
            {
                // A missing request field makes its indexer return null, so the ToString call
                // throws and the catch shows the generic error.
                JObject obj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string keyword = obj["keyword"].ToString();
                int page = Convert.ToInt32(obj["page"].ToString());
                int rows = Convert.ToInt32(obj["rows"].ToString());
                string keyword_type = obj["keyword_type"].ToString();
                string where = obj["where"].ToString();
                // These defaults are sent when the call fails, so the page still gets a count of
                // "0" and a total of "0.00".
                string count = "0";
                string total_price = "0.00";

                JObject data = new JObject();
                data.Add("token", PublicData.Instance.sn);
                data.Add("keyword", keyword);
                // The page sends 1-based page numbers and the server takes 0-based ones, so page 1
                // becomes 0 and page 3 becomes 2.
                data.Add("page", page - 1);
                data.Add("rows", rows);
                data.Add("type", keyword_type);
                data.Add("where", where);
                string post_data = JsonConvert.SerializeObject(data, Formatting.None, new JsonConverter[0]);

                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "GetKeyword", post_data, 30000);
                // An empty body is treated as a failed request and is not parsed.
                if (result.Length == 0)
                {
                    MyDebug.debug("接口返回为空");
                    err_content = "请求服务器失败";
                }
                else
                {
                    JObject res = (JObject)JsonConvert.DeserializeObject(result);
                    if (!Convert.ToBoolean(res["is_success"].ToString()))
                    {
                        MyDebug.debug("接口返回：" + res["err_content"].ToString());
                        // The server's "token_error" is the only reason reported as an expired
                        // login. Every other server failure gets the generic load message.
                        if (res["err_content"].ToString() == "token_error")
                        {
                            err_content = "登录已过期，请重新登录";
                        }
                        else
                        {
                            err_content = "获取数据失败";
                        }
                    }
                    else
                    {
                        // The list, count and total are set only when the server reports success.
                        // Otherwise the empty JArray and the defaults go back.
                        list = JArray.Parse(res["data"].ToString());
                        count = res["count"].ToString();
                        total_price = res["total_price"].ToString();
                        is_success = true;
                    }
                }

                // Success and failure replies share this shape, so the page callback checks
                // is_success and shows err_content when it is false.
                robj.Add("is_success", is_success);
                robj.Add("err_content", err_content);
                robj.Add("data", list);
                robj.Add("count", count);
                robj.Add("total_price", total_price);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("a.mini-button,.Added").ExecuteJavaScript("GetKeywordCallback(" + robj.ToString() + ")", null, 0);
            }
            catch (Exception e)
            {
                // On an exception no result object is sent. Serializing the message turns it into
                // a quoted JavaScript string literal for ShowError.
                MyDebug.debug(e);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("a.mini-button,.Added").ExecuteJavaScript("ShowError(" + JsonConvert.SerializeObject("加载数据失败") + ")", null, 0);
            }
        }

        /// <summary>
        /// 订单任务查询显示关系词页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPubkeywordSiteid(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            string param = String.Empty;
            // With no argument, or a blank one, the handler returns without queuing work, so the
            // page gets neither a callback nor an error.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                return;
            }

            // The request string is handed to the worker unchanged. Parsing and validation happen
            // on the pool thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetPubkeyword), param);
        }

        /// <summary>
        /// Same flow as AsynGetKeyword, but it filters by siteid and returns only data and count to
        /// GetPubkeywordSiteidCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetPubkeyword(object param)
        {
            JObject robj = new JObject();
            bool is_success = false;
            string err_content = "";
            JArray list = new JArray();
            try
            {
                JObject obj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string keyword = obj["keyword"].ToString();
                int page = Convert.ToInt32(obj["page"].ToString());
                int rows = Convert.ToInt32(obj["rows"].ToString());
                string siteid = obj["siteid"].ToString();
                string count = "0";

                JObject data = new JObject();
                data.Add("token", PublicData.Instance.sn);
                data.Add("keyword", keyword);
                // The 1-based page from the page becomes the server's 0-based page here too.
                data.Add("page", page - 1);
                data.Add("rows", rows);
                data.Add("siteid", siteid);
                string post_data = JsonConvert.SerializeObject(data, Formatting.None, new JsonConverter[0]);

                // The timeout value of 30000 is passed to HttpUtil.SendHttpPost along with the
                // endpoint URL and the JSON body.
                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "GetPubkeywordSiteid", post_data, 30000);
                if (result.Length == 0)
                {
                    MyDebug.debug("接口返回为空");
                    err_content = "请求服务器失败";
                }
                else
                {
                    JObject res = (JObject)JsonConvert.DeserializeObject(result);
                    if (!Convert.ToBoolean(res["is_success"].ToString()))
                    {
                        MyDebug.debug("接口返回：" + res["err_content"].ToString());
                        if (res["err_content"].ToString() == "token_error")
                        {
                            err_content = "登录已过期，请重新登录";
                        }
                        else
                        {
                            err_content = "获取数据失败";
                        }
                    }
                    else
                    {
                        list = JArray.Parse(res["data"].ToString());
                        count = res["count"].ToString();
                        is_success = true;
                    }
                }

                // There is no total_price in this reply, unlike the keyword list result.
                robj.Add("is_success", is_success);
                robj.Add("err_content", err_content);
                robj.Add("data", list);
                robj.Add("count", count);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("a.mini-button,.Added").ExecuteJavaScript("GetPubkeywordSiteidCallback(" + robj.ToString() + ")", null, 0);
            }
            catch (Exception e)
            {
                // Failures are reported the same way as in AsynGetKeyword, through ShowError with
                // the generic load message.
                MyDebug.debug(e);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("a.mini-button,.Added").ExecuteJavaScript("ShowError(" + JsonConvert.SerializeObject("加载数据失败") + ")", null, 0);
            }
        }

        /// <summary>
        /// Uses the same argument check as GetPubkeywordSiteid, then queues
        /// AsynGetPubkeywordSiteidList with the raw request string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPubkeywordSiteidList(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string param = String.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].StringValue.ToString();
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetPubkeywordSiteidList), param);
            }
            else
            {
                return;
            }
        }

    }
}
