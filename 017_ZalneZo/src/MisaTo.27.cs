#pragma warning disable 1591

namespace ZalneZo
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    internal partial class MisaTo : Net.HtmlUI.JSObject
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDomainBilibiliHuaShuMsgConfigData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            string toPath = string.Empty;
            try
            {
                // A whitespace-only or empty param makes DeserializeObject return null, so the
                // Property call below throws and the catch handles it. A JSON array or scalar
                // fails this cast the same way.
                JObject data = (JObject) JsonConvert.DeserializeObject(param.ToString());
                // to_path is only for the operation log. It is removed before the body is encoded,
                // so the server never receives it.
                if (data.Property("to_path") != null)
                {
                    toPath = data["to_path"].ToString();
                    data.Remove("to_path");
                }
                HttpHandler handler = new HttpHandler();
                handler.Method = RequestMethod.Post;
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", Utils.GetToken(Utils.GetUserInfo(Utils.GetLoginUser())));
                // The request payload goes into this header, URL-encoded, instead of a request
                // body. The save and delete pairs rely on this same layout.
                handler.AddHeader("Content-Type", Utils.URL_Encode(data.ToString()));
                handler.AddHeader("X-Requested-With", Utils.GetUserId(Utils.GetUserInfo(Utils.GetLoginUser())));
                // The timestamp comes from server time converted to UTC, not the local clock, so
                // it follows the server even when the client's clock drifts.
                handler.AddHeader("Content-Length", Utils.GetTimeStamp(Utils.ConvertToUtc(Utils.GetServerTime())).ToString());
                // StandbyServer resolves the endpoint by key, with SystemPara.Bilibili_URL as the
                // base. Each operation differs from the others only in this key.
                string url = (string) Utils.StandbyServer("domain_bilibili_save", SystemPara.Bilibili_URL);
                response = (string) Utils.HttpResponse(handler, url);
                // A transport failure is reported through HasError rather than an exception. In
                // that case the response is not decoded.
                if (handler.HasError)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMessage);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(Utils.URL_Decode(response));
                }
                // This is written whether or not the request failed, because it follows both
                // branches. It is skipped only when something above throws, such as a bad payload
                // or an undecodable response.
                Utils.WriteOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, toPath);
            }
            catch (Exception exception)
            {
                Utils.Log(exception);
                // An exception only sets a bracketed notice on the main form's LabTitle label.
                // Nothing is returned to the page.
                Utils.setLableContent(Utils.FindControl(Utils.GetContainer(Utils.GetMainForm(this.pForm)), "LabTitle"), string.Concat("[", Utils.Lang("domain_huashu_error"), "]"));
            }
        }

        /// <summary>
        /// This is a V8 callback. It only copies the first argument and queues the network work on
        /// the thread pool, so the callback returns without waiting for the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelDomainBilibiliHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            // A missing, null or empty first argument becomes string.Empty, so the worker always
            // receives a non-null string.
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !Utils.isEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelDomainBilibiliHuaShuMsgConfigData), POST_DATA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelDomainBilibiliHuaShuMsgConfigData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                HttpHandler handler = new HttpHandler();
                handler.Method = RequestMethod.Post;
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", Utils.GetToken(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Type", Utils.URL_Encode(param.ToString()));
                handler.AddHeader("X-Requested-With", Utils.GetUserId(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Length", Utils.GetTimeStamp(Utils.ConvertToUtc(Utils.GetServerTime())).ToString());
                string url = (string) Utils.StandbyServer("domain_bilibili_del", SystemPara.Bilibili_URL);
                response = (string) Utils.HttpResponse(handler, url);
                if (handler.HasError)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMessage);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(Utils.URL_Decode(response));
                }
            }
            catch (Exception exception)
            {
                Utils.Log(exception);
                Utils.setLableContent(Utils.FindControl(Utils.GetContainer(Utils.GetMainForm(this.pForm)), "LabTitle"), string.Concat("[", Utils.Lang("domain_huashu_error"), "]"));
            }
        }

        /// <summary>
        /// This is the keyword-reply counterpart of the domain save. It uses the same argument
        /// handling and queues its work on the thread pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBilibiliKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !Utils.isEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveBilibiliKeyWordHuaShuMsg), POST_DATA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveBilibiliKeyWordHuaShuMsg(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            string toPath = string.Empty;
            try
            {
                JObject data = (JObject) JsonConvert.DeserializeObject(param.ToString());
                if (data.Property("to_path") != null)
                {
                    toPath = data["to_path"].ToString();
                    data.Remove("to_path");
                }
                HttpHandler handler = new HttpHandler();
                handler.Method = RequestMethod.Post;
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", Utils.GetToken(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Type", Utils.URL_Encode(data.ToString()));
                handler.AddHeader("X-Requested-With", Utils.GetUserId(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Length", Utils.GetTimeStamp(Utils.ConvertToUtc(Utils.GetServerTime())).ToString());
                string url = (string) Utils.StandbyServer("keyword_bilibili_save", SystemPara.Bilibili_URL);
                response = (string) Utils.HttpResponse(handler, url);
                if (handler.HasError)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMessage);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(Utils.URL_Decode(response));
                }
                Utils.WriteOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, toPath);
            }
            catch (Exception exception)
            {
                Utils.Log(exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteBilibiliKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !Utils.isEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDeleteBilibiliKeyWordHuaShuMsg), POST_DATA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDeleteBilibiliKeyWordHuaShuMsg(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                HttpHandler handler = new HttpHandler();
                handler.Method = RequestMethod.Post;
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", Utils.GetToken(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Type", Utils.URL_Encode(param.ToString()));
                handler.AddHeader("X-Requested-With", Utils.GetUserId(Utils.GetUserInfo(Utils.GetLoginUser())));
                handler.AddHeader("Content-Length", Utils.GetTimeStamp(Utils.ConvertToUtc(Utils.GetServerTime())).ToString());
                string url = (string) Utils.StandbyServer("domain_bilibili_del2", SystemPara.Bilibili_URL);
                response = (string) Utils.HttpResponse(handler, url);
                if (handler.HasError)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMessage);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(Utils.URL_Decode(response));
                }
            }
            catch (Exception exception)
            {
                Utils.Log(exception);
                Utils.setLableContent(Utils.FindControl(Utils.GetContainer(Utils.GetMainForm(this.pForm)), "LabTitle"), string.Concat("[", Utils.Lang("keyword_huashu_error"), "]"));
            }
        }
    }
}
