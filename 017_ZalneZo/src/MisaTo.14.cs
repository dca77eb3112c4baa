namespace ZalneZo
{
    using Chromium.Remote.Event;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Threading;

    internal partial class MisaTo : JSObject
    {

        private void DelCategoriesData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This handler does nothing when APPName is "xhs"; the request is only sent for every
            // other app name.
            if (object.Equals(((PublicData) client.softData).APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            // The page's first argument is forwarded only when it is a non-null string that
            // client.isNumber rejects; otherwise an empty string is sent.
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !client.isNumber(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue;
            }
            // The request runs on a pool thread so the browser callback returns at once; failures
            // reach the page only through the form's DelMessageEvent.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesData_XHS), str);
        }

        private void AsyncDelCategoriesData_XHS(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            try
            {
                HttpHandler handler = new HttpHandler();
                handler.SetTimeout(2);
                handler.SetProxy(true);
                handler.SetHeader("from", PublicClass.GetClientInfo(client.softData).CurrentDir);
                // The argument travels Base64-encoded in the "value" header rather than in a body.
                handler.SetHeader("value", PublicClass.Base64Encodeing(param.ToString()));
                handler.SetHeader("User-Agent", PublicClass.GetClientInfo(client.softData).UserAgent);
                // "act" carries the current UTC time as a timestamp.
                handler.SetHeader("act", PublicClass.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = PublicClass.GetApiUrl("DelCategoriesData_XHS", SystemPara.XHS_URL);
                str = handler.GetHtml(url);
                // A transport failure is recorded in the same shape as a server reply: Flag false,
                // with the message in FailedMid.
                if (handler.IsError)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMessage;
                }
                else
                {
                    // The cast throws if the processed reply is not a JSON object, which sends
                    // control to the catch below.
                    obj2 = (JObject) JsonConvert.DeserializeObject(PublicClass.AsyncHandleData(str));
                }
            }
            catch (Exception exception)
            {
                // Any failure, including bad JSON, is logged and then reported to the open window
                // as "xiuGaiMessage" through DelMessageEvent, looked up by name on pForm.
                PublicClass.WriteLog(exception);
                ((Delegate) PublicClass.GetObjectProperty(this.pForm, "DelMessageEvent")).DynamicInvoke(new object[] { "xiuGaiMessage", PublicClass.Encodeing("获取不到站点数据 ，修改失败"), "xhs" });
            }
        }

        /// <summary>
        /// Same gating and argument rules as DelCategoriesData_XHS, aimed at a different endpoint.
        /// </summary>
        private void DelCategoriesSpeech_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (object.Equals(((PublicData) client.softData).APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !client.isNumber(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesSpeech_XHS), str);
        }

        private void AsyncDelCategoriesSpeech_XHS(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            try
            {
                HttpHandler handler = new HttpHandler();
                handler.SetTimeout(2);
                handler.SetProxy(true);
                handler.SetHeader("from", PublicClass.GetClientInfo(client.softData).CurrentDir);
                handler.SetHeader("value", PublicClass.Base64Encodeing(param.ToString()));
                handler.SetHeader("User-Agent", PublicClass.GetClientInfo(client.softData).UserAgent);
                handler.SetHeader("act", PublicClass.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = PublicClass.GetApiUrl("DelCategoriesSpeech_XHS", SystemPara.XHS_URL);
                str = handler.GetHtml(url);
                if (handler.IsError)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMessage;
                }
                else
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(PublicClass.AsyncHandleData(str));
                }
            }
            catch (Exception exception)
            {
                PublicClass.WriteLog(exception);
                ((Delegate) PublicClass.GetObjectProperty(this.pForm, "DelMessageEvent")).DynamicInvoke(new object[] { "xiuGaiMessage", PublicClass.Encodeing("获取不到站点数据 ，修改失败"), "xhs" });
            }
        }

        private void AsyncSaveKSPublicpara(object param)
        {
            JObject obj2 = new JObject();
            try
            {
                JObject obj3 = new JObject();
                // Here the whole parameter goes as a string field in a JSON POST body, and the
                // client identity and sn go in the query string.
                obj3["publicpara"] = param.ToString();
                obj3["User-Agent"] = PublicClass.GetClientInfo(client.softData).UserAgent;
                obj3["act"] = PublicClass.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString();
                string url = PublicClass.GetApiUrl(string.Concat(new string[] { "SaveKSPublicpara?from=", PublicClass.GetClientInfo(client.softData).CurrentDir, "&ua=", PublicClass.GetClientInfo(client.softData).UserAgent, "&sn=", ((PublicData) client.softData).sn }), "http://api.example/");
                // This POST uses a timeout of 30, unlike the header-based requests, which use 2.
                string str = HttpUtil.SendHttpPost(url, obj3.ToString(), 30000);
                // An empty reply leaves obj2 as an empty object, so the page receives "{}" rather
                // than null.
                if (str.Length != 0)
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(str);
                }
                // Usage is logged before the page is told, and is logged even when the reply was
                // empty.
                PublicClass.UpdataRunData(OperationType.XIUGAI, OperationContent.KUAISHOU, "");
                ((Delegate) PublicClass.GetObjectProperty(this.pForm, "DelMessageEvent")).DynamicInvoke(new object[] { "updataMessage", (obj2 == null) ? null : obj2.ToString(), "xhs" });
            }
            catch (Exception exception)
            {
                PublicClass.WriteLog("AsyncSaveKSPublicpara", exception);
                ((Delegate) PublicClass.GetObjectProperty(this.pForm, "DelMessageEvent")).DynamicInvoke(new object[] { "xiuGaiMessage", PublicClass.Encodeing("获取不到热点话术数据不可发送，发送失败"), "xhs" });
            }
        }

        private void SaveKSHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Same gating as the delete handlers: nothing is sent for the "xhs" app name.
            if (object.Equals(((PublicData) client.softData).APPName, "xhs"))
            {
                return;
            }
            string str = string.Empty;
            if ((e.Arguments.Length != 0) && (e.Arguments[0].StringValue != null) && !client.isNumber(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveKSHuaShuMsg), str);
        }

        private void AsyncSaveKSHuaShuMsg(object param)
        {
            JObject obj2 = new JObject();
            string str = string.Empty;
            string str2 = "";
            try
            {
                // The parameter must be JSON object text; anything else throws and produces the
                // failure message.
                JObject obj3 = (JObject) JsonConvert.DeserializeObject(param.ToString());
                // "Name" is stripped before sending and is used only as the label in the usage
                // log.
                if (obj3["Name"] != null)
                {
                    str2 = obj3["Name"].ToString();
                    obj3.Remove("Name");
                }
                HttpHandler handler = new HttpHandler();
                handler.SetTimeout(2);
                handler.SetProxy(true);
                handler.SetHeader("from", PublicClass.GetClientInfo(client.softData).CurrentDir);
                // The remaining fields are sent Base64-encoded in the "value" header.
                handler.SetHeader("value", PublicClass.Base64Encodeing(obj3.ToString()));
                handler.SetHeader("User-Agent", PublicClass.GetClientInfo(client.softData).UserAgent);
                handler.SetHeader("act", PublicClass.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = PublicClass.GetApiUrl("SaveHuaShu", "http://api.example/");
                str = handler.GetHtml(url);
                if (handler.IsError)
                {
                    obj2["Flag"] = false;
                    obj2["FailedMid"] = handler.ErrorMessage;
                }
                else
                {
                    obj2 = (JObject) JsonConvert.DeserializeObject(PublicClass.AsyncHandleData(str));
                }
                // Usage is recorded even when handler.IsError is set, because only an exception
                // skips this line.
                PublicClass.UpdataRunData(OperationType.XIUGAI, OperationContent.MORENHUASHU, str2);
            }
            catch (Exception exception)
            {
                PublicClass.WriteLog("热点话术发送修改失败:" + exception);
                ((Delegate) PublicClass.GetObjectProperty(this.pForm, "DelMessageEvent")).DynamicInvoke(new object[] { "xiuGaiMessage", PublicClass.Encodeing("获取不到热点话术数据不可发送，发送失败"), "xhs" });
            }
        }
    }
}
