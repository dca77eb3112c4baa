/*
 * Lets page script in a Chromium frame call four functions. Each one posts a small JSON body to a
 * path under SystemPara.WTBotUrl and reports back by running a named JavaScript callback in the
 * "contentFrame" frame. Every body except the one GetPubInfo sends carries the site id from
 * PublicData. All four read the reply the same way: a boolean "status", and on failure a "msg"
 * where "unauthorized" becomes an expired-authorization text, while an empty reply becomes a
 * network-error text. GetPubInfo and AuthKnowledgeProbation wait for the HTTP call on the calling
 * thread; GetAuth and SetAuth queue the work to the thread pool and return at once.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


/// <summary>
/// 素材库授权
/// </summary>
namespace ZalneZo
{
    /// <summary>
    /// Each name passed to AddFunction becomes a function visible to page script, and calling it
    /// raises the matching Execute handler below.
    /// </summary>
    class PubKnowledge : JSObject
    {
        /// <summary>
        /// Kept as object and cast to HtmlUIForm at every callback, so an InvalidCastException is
        /// thrown there unless the passed form is an HtmlUIForm.
        /// </summary>
        private object pForm;
        internal PubKnowledge(frmMain parentForm):base()
        {
            pForm = parentForm;
            /// <summary>
            /// 获取公众号列表
            /// </summary>
            this.AddFunction("GetPubInfo").Execute += new CfrV8HandlerExecuteEventHandler(GetPubInfo);
            // No argument checks happen here; each handler validates its own e.Arguments.
            this.AddFunction("AuthKnowledgeProbation").Execute += new CfrV8HandlerExecuteEventHandler(AuthKnowledgeProbation);
            /// <summary>
            /// 设置token
            /// </summary>
            this.AddFunction("SetAuth").Execute += new CfrV8HandlerExecuteEventHandler(SetAuth);
            /// <summary>
            /// 获取token
            /// </summary>
            this.AddFunction("GetAuth").Execute += new CfrV8HandlerExecuteEventHandler(GetAuth);
        }
        /// <summary>
        /// Runs the HTTP request synchronously inside the script call, then always answers through
        /// getPubInfoResult, even after an exception.
        /// </summary>
        private void GetPubInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject resultObject = new JObject();
            JArray data = new JArray();
            string result = "";
            JObject resultJson = new JObject();
            bool status = false;
            // resultJson is empty at this point, so the body sent is "{}".
            string jsonstr = resultJson.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);

            try
            {
                string botResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Case/GetWenTuAllGzh", jsonstr, 30000);
                if (botResult.Length > 0)
                {
                    JObject clientJson = JObject.Parse(botResult);
                    // bool.Parse accepts "True" or "False" from a JSON boolean's ToString. A
                    // missing "status" or "data" throws, and the catch below reports status false.
                    bool getDataSuccess = bool.Parse(clientJson["status"].ToString());
                    if (getDataSuccess)
                    {
                        data = JArray.Parse(clientJson["data"].ToString());
                        status = true;
                    }
                    else
                    {
                        MyDebug.debug("返回信息:" + clientJson["msg"].ToString());
                        // Only the exact text "unauthorized" selects the expired message; any
                        // other failure text gets the generic one.
                        if (clientJson["msg"].ToString() == "unauthorized")
                        {
                            result = "授权已失效";
                        }
                        else
                        {
                            result = "获取公众号失败";
                        }
                    }

                }
                else
                {
                    MyDebug.debug("网络异常");
                    result = "网络异常";
                }
            }
            catch (System.Exception ex)
            {
                // result stays empty here, so the page receives status false with an empty msg.
                status = false;
                MyDebug.debug("CZYHLoginAppId ex:" + ex.ToString());
            }
            // Casting to JToken wraps the values; concatenating resultObject calls its ToString,
            // which yields JSON that script reads as an object literal.
            resultObject.Add("status", (JToken)status);
            resultObject.Add("msg", (JToken)result);
            resultObject.Add("data", (JToken)data);
            ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("contentFrame").ExecuteJavaScript("getPubInfoResult(" + resultObject + ");");
        }


        /// <summary>
        /// Needs two non-empty arguments, sent as "pubid" and "pubname". The reply's "data" is
        /// never read, so the callback always gets an empty array.
        /// </summary>
        private void AuthKnowledgeProbation(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject resultObject = new JObject();
            JArray data = new JArray();
            string result = "";
            JObject resultJson = new JObject();
            bool status = false;
            string jsonstr;
            resultJson.Add("siteid", (JToken)PublicData.Instance.InitData.Siteid);
            // With fewer than two arguments or an empty one, no request is sent and returnAddApp
            // gets a JSON-quoted string instead of AuthKnowledgeResult.
            if (e.Arguments != null && e.Arguments.Length > 1
                && !string.IsNullOrEmpty(e.Arguments[0].ToString())
                && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
            {
                resultJson.Add("pubid", (JToken)e.Arguments[0].ToString());
                resultJson.Add("pubname", (JToken)e.Arguments[1].ToString());
            }
            else
            {
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("contentFrame").ExecuteJavaScript("returnAddApp(" + JsonConvert.SerializeObject("素材库授权") + ");");
                // Returning here skips AuthKnowledgeResult entirely, so the page hears only
                // through returnAddApp in this case.
                return;
            }
            // Example: arguments "a" and "b" give a body with keys siteid, pubid "a" and pubname
            // "b", in that order.
            jsonstr = resultJson.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);

            try
            {
                string botResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Case/WenTuAuthStart", jsonstr, 30000);
                if (botResult.Length > 0)
                {
                    JObject clientJson = JObject.Parse(botResult);
                    bool getDataSuccess = bool.Parse(clientJson["status"].ToString());
                    if (getDataSuccess)
                    {
                        status = true;
                    }
                    else
                    {
                        MyDebug.debug("返回信息:" + clientJson["msg"].ToString());
                        if (clientJson["msg"].ToString() == "unauthorized")
                        {
                            result = "授权已失效";
                        }
                        else
                        {
                            result = "启动素材库授权失败";
                        }
                    }

                }
                else
                {
                    MyDebug.debug("网络异常");
                    result = "网络异常";
                }
            }
            catch (System.Exception ex)
            {
                status = false;
                MyDebug.debug("AuthKnowledgeProbation ex:" + ex.ToString());
            }


            resultObject.Add("status", (JToken)status);
            resultObject.Add("msg", (JToken)result);
            resultObject.Add("data", (JToken)data);
            ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("contentFrame").ExecuteJavaScript("AuthKnowledgeResult(" + resultObject + ");");
        }
        /// <summary>
        /// Returns to script at once; the result arrives later through GetWenTuAuthResult from a
        /// pool thread.
        /// </summary>
        private void GetAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The empty-string state is ignored by AsynGetAuth.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynGetAuth), "");
        }
        private void AsynGetAuth(object param)
        {
            JObject resultObject = new JObject();
            string result = "";
            JObject resultJson = new JObject();

            bool status = false;

            string pubName = "";
            string token = "";

            resultJson.Add("siteid", (JToken)PublicData.Instance.InitData.Siteid);
            string jsonstr = resultJson.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);

            try
            {
                string botResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Case/GetWenTuAuth", jsonstr, 30000);
                if (botResult.Length > 0)
                {
                    JObject clientJson = JObject.Parse(botResult);
                    bool getDataSuccess = bool.Parse(clientJson["status"].ToString());
                    if (getDataSuccess)
                    {
                        // "pub_name" is required on success: if it is missing, ToString on null
                        // throws before status is set, so the callback reports failure.
                        pubName = clientJson["pub_name"].ToString();
                        // "token" is optional; without it the callback sends an empty token
                        // string.
                        if (clientJson.Property("token") != null)
                        {
                            token = clientJson["token"].ToString();
                        }
                        status = true;
                    }
                    else
                    {
                        MyDebug.debug("返回信息:" + clientJson["msg"].ToString());
                        if (clientJson["msg"].ToString() == "unauthorized")
                        {
                            result = "授权已失效";
                        }
                        else
                        {
                            result = "获取授权码失败";
                        }
                    }

                }
                else
                {
                    MyDebug.debug("网络异常");
                    result = "网络异常";
                }
            }
            catch (System.Exception ex)
            {
                status = false;
                MyDebug.debug("GetAuth ex:" + ex.ToString());
            }


            // Unlike the other callbacks, this one carries pub_name and token as separate fields
            // and has no data array.
            resultObject.Add("status", (JToken)status);
            resultObject.Add("msg", (JToken)result);
            resultObject.Add("pub_name", (JToken)pubName);
            resultObject.Add("token", (JToken)token);

            ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("contentFrame").ExecuteJavaScript("GetWenTuAuthResult(" + resultObject + ");");
        }
        /// <summary>
        /// The value read here is sent to the server as "key", not as a name.
        /// </summary>
        private void SetAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string pub_name = string.Empty;
            // If there is no first argument or it is empty, pub_name stays empty, and the request
            // still goes out with an empty key.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                pub_name = e.Arguments[0].StringValue;
            }
            // pub_name is never null, so param.ToString() in AsynSetAuth cannot hit a null
            // reference.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynSetAuth), pub_name);
        }
        private void AsynSetAuth(object param)
        {
            JObject resultObject = new JObject();
            string result = "";
            JObject resultJson = new JObject();
            bool status = false;

            resultJson.Add("siteid", (JToken)PublicData.Instance.InitData.Siteid);
            resultJson.Add("key", (JToken)param.ToString());
            string jsonstr = resultJson.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);

            try
            {
                string botResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Case/SetWenTuKey", jsonstr, 30000);
                if (botResult.Length > 0)
                {
                    JObject clientJson = JObject.Parse(botResult);
                    bool getDataSuccess = bool.Parse(clientJson["status"].ToString());
                    if (getDataSuccess)
                    {
                        status = true;
                    }
                    else
                    {
                        MyDebug.debug("返回信息:" + clientJson["msg"].ToString());
                        if (clientJson["msg"].ToString() == "unauthorized")
                        {
                            result = "授权已失效";
                        }
                        else
                        {
                            result = "设置授权码失败";
                        }
                    }

                }
                else
                {
                    MyDebug.debug("网络异常");
                    result = "网络异常";
                }
            }
            catch (System.Exception ex)
            {
                status = false;
                MyDebug.debug("AsynLoginpublicByAppId ex:" + ex.ToString());
            }

            // Only status and msg are returned, through returnLoginpublicByAppId.
            resultObject.Add("status", (JToken)status);
            resultObject.Add("msg", (JToken)result);

            ((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("contentFrame").ExecuteJavaScript("returnLoginpublicByAppId(" + resultObject + ");");
        }
    }
}
