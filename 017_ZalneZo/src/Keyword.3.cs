/*
 * Connects a page in the Chromium frame named "main" to the public.ashx endpoint under
 * SystemPara.WTBotUrl for push keywords and subscribed sites. AsynGetPubkeywordSiteidList takes a
 * JSON parameter string, builds a paged query, posts it and passes the site list, keyword object
 * and count to the page's __content_rule_list function. AddClosepubKeyword and DelClosepubKeyword
 * are V8 handlers that read a JSON string from the first script argument, post its keyword, log a
 * knowledge-base change and report result and msg through __content_rule_add or
 * __content_rule_del. An exception inside any try block is logged and shown to the page as an
 * alert instead of a callback.
 */
using Chromium;
using Chromium.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalneZo
{
    partial class Keyword : JSObject
    {
        #region 异步获取知识库和当前订阅的推送站点
        /// <summary>
        /// Reads level, pageno, pagesize, siteid and keyword from param; a missing key makes
        /// ToString throw, which ends in the catch's alert. The reply always carries result, msg,
        /// sitelist, keylist and count, so a failed request still gives the page an empty array, an
        /// empty object and "0".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetPubkeywordSiteidList(object param)
        {
            JObject jasondata = new JObject();
            bool result = false;
            string msg = "";
            // These defaults reach the page unchanged when the reply is empty or reports failure.
            JArray jsitelist = new JArray();
            JObject jkeylist = new JObject();
            try
            {
                JObject obj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string level = obj["level"].ToString();
                int pageNo = StringUtil.Check_Int(obj["pageno"].ToString());//页码
                int pageSize = StringUtil.Check_Int(obj["pagesize"].ToString());
                string siteid = obj["siteid"].ToString();
                string keyword = obj["keyword"].ToString();
                string allCount = "0";

                JObject reqJson = new JObject();
                // Current local time as Unix seconds, sent as a string; every request in this
                // class starts with this field.
                reqJson.Add("now", new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds().ToString());
                reqJson.Add("level", level);
                // The page's pageno is decremented before sending, so 1 goes out as 0 and 3 as 2.
                reqJson.Add("pageno", pageNo - 1);
                reqJson.Add("pagesize", pageSize);
                reqJson.Add("keyword", keyword);
                reqJson.Add("siteid", siteid);
                string reqdata = JsonConvert.SerializeObject(reqJson, Formatting.None);

                string respdata = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/public.ashx", reqdata, 30000);
                // An empty reply is reported as no server response, and result stays false.
                if (respdata.Length == 0)
                {
                    MyDebug.debug("获取推送关键词返回为空");
                    msg = "服务器无响应！";
                }
                else
                {
                    JObject respJson = (JObject)JsonConvert.DeserializeObject(respdata);
                    // The result field is read as a boolean string; a msg of "nologin" gets the
                    // re-login message and any other failure gets a generic one.
                    if (!Convert.ToBoolean(respJson["result"].ToString()))
                    {
                        MyDebug.debug("请求失败：" + respJson["msg"].ToString());
                        if (respJson["msg"].ToString() == "nologin")
                        {
                            msg = "登录已失效，请重新登录！";
                        }
                        else
                        {
                            msg = "获取数据失败！";
                        }
                    }
                    else
                    {
                        // sitelist and keylist are parsed again from their string forms, so
                        // keylist must be a JSON object and sitelist an array, or the cast or
                        // parse throws into the catch.
                        jsitelist = JArray.Parse(respJson["sitelist"].ToString());
                        jkeylist = (JObject)JsonConvert.DeserializeObject(respJson["keylist"].ToString());
                        allCount = respJson["count"].ToString();
                        result = true;
                    }
                }

                // The JObject is concatenated into the script through its ToString, so the
                // callback receives a literal JSON object.
                jasondata.Add("result", result);
                jasondata.Add("msg", msg);
                jasondata.Add("sitelist", jsitelist);
                jasondata.Add("keylist", jkeylist);
                jasondata.Add("count", allCount);

                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("__content_rule_list(" + jasondata + ")");
            }
            catch (Exception ex)
            {
                // Parse errors, missing fields and request errors skip the callback; the page only
                // sees a generic alert, its text quoted by JsonConvert.ToString.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("alert(" + JsonConvert.ToString("操作失败！") + ")");
            }
        }
        #endregion
        #region 添加推送关键词
        /// <summary>
        /// Handles a script call with one JSON string argument such as {"keyword":"abc"}. With no
        /// argument, or one that IsNumber accepts, content stays empty, no object is produced, and
        /// reading keyword throws into the catch's alert.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddClosepubKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e) {
            JObject jasondata = new JObject();
            bool blevel = false;
            string msg = "";
            string content = string.Empty;

            try
            {
                if (e.Arguments != null && e.Arguments.Length != 0 && !ZalneZo.Common.BelnoRix.IsNumber(e.Arguments[0].ToString()))
                {
                    content = e.Arguments[0].ToString();
                }

                JObject obj = (JObject)JsonConvert.DeserializeObject(content);
                JObject reqJson = new JObject();
                reqJson.Add("now", new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds().ToString());
                // Only the keyword value is sent, under the name content.
                reqJson.Add("content", obj["keyword"].ToString());
                string strdata = JsonConvert.SerializeObject(reqJson, Formatting.None);

                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/public.ashx", strdata, 30000);

                if (result.Length == 0)
                {
                    MyDebug.debug("添加推送关键词返回为空");
                    msg = "服务器无响应！";
                }
                else
                {
                    JObject sendJson = (JObject)JsonConvert.DeserializeObject(result);
                    if (!Convert.ToBoolean(sendJson["result"].ToString()))
                    {
                        MyDebug.debug("请求失败：" + sendJson["msg"].ToString());
                        if (sendJson["msg"].ToString() == "nologin")
                        {
                            msg = "登录已失效，请重新登录！";
                        }
                        else
                        {
                            msg = "添加推送关键词失败！";
                        }
                    }
                    else
                    {
                        blevel = true;
                    }
                }

                // The log entry is written whether or not the server accepted the request, as long
                // as nothing threw before this point.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.ZHISHIKU, "");

                // The page receives {"result":bool,"msg":string}; msg stays empty on success.
                jasondata.Add("result", blevel);
                jasondata.Add("msg", msg);

                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("__content_rule_add(" + jasondata + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("alert(" + JsonConvert.ToString("操作失败！") + ")");
            }
        }
        #endregion
        #region 移除当前推送关键词
        /// <summary>
        /// Follows AddClosepubKeyword step for step, with its own failure text and the
        /// __content_rule_del callback; the request body has the same now and content fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelClosepubKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e) {
            JObject jasondata = new JObject();
            bool blevel = false;
            string msg = "";
            string content = string.Empty;

            try
            {
                // The same argument rule applies: a numeric or missing argument leaves content
                // empty and the call ends in the alert.
                if (e.Arguments != null && e.Arguments.Length != 0 && !ZalneZo.Common.BelnoRix.IsNumber(e.Arguments[0].ToString()))
                {
                    content = e.Arguments[0].ToString();
                }

                JObject obj = (JObject)JsonConvert.DeserializeObject(content);
                JObject reqJson = new JObject();
                reqJson.Add("now", new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds().ToString());
                reqJson.Add("content", obj["keyword"].ToString());
                string strdata = JsonConvert.SerializeObject(reqJson, Formatting.None);

                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/public.ashx", strdata, 30000);

                if (result.Length == 0)
                {
                    MyDebug.debug("移除推送关键词返回为空");
                    msg = "服务器无响应！";
                }
                else
                {
                    JObject sendJson = (JObject)JsonConvert.DeserializeObject(result);
                    // A "nologin" msg gets the re-login message; any other failure gets the
                    // removal failure text.
                    if (!Convert.ToBoolean(sendJson["result"].ToString()))
                    {
                        MyDebug.debug("请求失败：" + sendJson["msg"].ToString());
                        if (sendJson["msg"].ToString() == "nologin")
                        {
                            msg = "登录已失效，请重新登录！";
                        }
                        else
                        {
                            msg = "移除推送关键词失败！";
                        }
                    }
                    else
                    {
                        blevel = true;
                    }
                }

                // As with adding, the log entry does not depend on whether the server reported
                // success.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.ZHISHIKU, "");

                jasondata.Add("result", blevel);
                jasondata.Add("msg", msg);

                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("__content_rule_del(" + jasondata + ")");
            }
            catch (Exception ex)
            {
                // The page gets only the generic alert here, never __content_rule_del, so it
                // cannot tell a thrown error from a failed call by the callback alone.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("alert(" + JsonConvert.ToString("操作失败！") + ")");
            }
        }
        #endregion
    }
}
