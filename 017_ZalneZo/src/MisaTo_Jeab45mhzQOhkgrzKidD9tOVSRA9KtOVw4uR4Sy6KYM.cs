namespace ZalneZo
{
    using Chromium.Remote.Event;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    internal partial class MisaTo : Net.HtmlUI.JSObject
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                // The payload must be a JSON object. An array or plain value makes the cast throw,
                // and the catch below handles it, so nothing is sent.
                JObject data = (JObject) DeserializeJson(param.ToString());
                // The id key is read, recorded and removed before the body is encoded, so the
                // backend never receives it. When the key is absent, the save goes through with no
                // operation record.
                if (FindJsonProperty(data, GetString(0x4752)) != null)
                {
                    string id = GetJsonValue(data, GetString(0x4752)).ToString();
                    RemoveJsonProperty(data, GetString(0x4752));
                    RecordOperation(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, id);
                }
                HttpHandler httpHandler = new HttpHandler();
                SetRequestMode(httpHandler, 2);
                SetRequestOption(httpHandler, true);
                AddRequestParameter(httpHandler, GetString(0xb20), GetAccountId(GetAccountInfo(GetPublicData())));
                // This encodes the payload after the id was stripped, not the raw argument.
                AddRequestParameter(httpHandler, GetString(0xb30), EncodeParameter(data.ToString()));
                AddRequestParameter(httpHandler, GetString(0xb46), GetAccountKey(GetAccountInfo(GetPublicData())));
                // The stamp is computed just before sending, so each request carries a fresh value
                // even when calls are queued close together.
                AddRequestParameter(httpHandler, GetString(0xb54), ComputeStamp(GetStampSource(GetStampProvider())).ToString());
                string url = (string) BuildApiUrl(GetString(0x5a30), GetString(0x56bc));
                response = (string) SendRequest(httpHandler, url);
                // On transport failure the result is built locally as a false flag plus the
                // handler's error message. On success it comes from the backend's normalized reply
                // instead.
                if (!HasRequestFailed(httpHandler))
                {
                    result = (JObject) DeserializeJson(NormalizeResponse(response));
                }
                else
                {
                    SetJsonValue(result, GetString(0xc5a), BoolToJson(false));
                    SetJsonValue(result, GetString(0xc6c), TextToJson(GetErrorMessage(httpHandler)));
                }
            }
            catch (Exception exception)
            {
                WriteDebugLog(ConcatText(GetString(0x24de), exception.ToString()));
                WriteLog(GetLogTarget(GetLogHelper(ResolveForm(this.pForm)), GetString(0x662)), FormatLogEntry(GetString(0x67c), GetMethodInfo(GetString(0x4a20)), GetString(0x6a4)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                HttpHandler httpHandler = new HttpHandler();
                SetRequestMode(httpHandler, 2);
                SetRequestOption(httpHandler, true);
                AddRequestParameter(httpHandler, GetString(0xb20), GetAccountId(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb30), EncodeParameter(param.ToString()));
                AddRequestParameter(httpHandler, GetString(0xb46), GetAccountKey(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb54), ComputeStamp(GetStampSource(GetStampProvider())).ToString());
                string url = (string) BuildApiUrl(GetString(0x5acc), GetString(0x56bc));
                response = (string) SendRequest(httpHandler, url);
                if (!HasRequestFailed(httpHandler))
                {
                    result = (JObject) DeserializeJson(NormalizeResponse(response));
                }
                else
                {
                    SetJsonValue(result, GetString(0xc5a), BoolToJson(false));
                    SetJsonValue(result, GetString(0xc6c), TextToJson(GetErrorMessage(httpHandler)));
                }
            }
            catch (Exception exception)
            {
                WriteDebugLog(ConcatText(GetString(0x5b6c), exception.ToString()));
                WriteLog(GetLogTarget(GetLogHelper(ResolveForm(this.pForm)), GetString(0x662)), FormatLogEntry(GetString(0x67c), GetMethodInfo(GetString(0x4a20)), GetString(0x6a4)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeechWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                HttpHandler httpHandler = new HttpHandler();
                SetRequestMode(httpHandler, 2);
                SetRequestOption(httpHandler, true);
                AddRequestParameter(httpHandler, GetString(0xb20), GetAccountId(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb30), EncodeParameter(param.ToString()));
                AddRequestParameter(httpHandler, GetString(0xb46), GetAccountKey(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb54), ComputeStamp(GetStampSource(GetStampProvider())).ToString());
                string url = (string) BuildApiUrl(GetString(0x5bca), GetString(0x56bc));
                response = (string) SendRequest(httpHandler, url);
                if (!HasRequestFailed(httpHandler))
                {
                    result = (JObject) DeserializeJson(NormalizeResponse(response));
                }
                else
                {
                    SetJsonValue(result, GetString(0xc5a), BoolToJson(false));
                    SetJsonValue(result, GetString(0xc6c), TextToJson(GetErrorMessage(httpHandler)));
                }
            }
            catch (Exception exception)
            {
                WriteDebugLog(ConcatText(GetString(0x5c6a), exception.ToString()));
                WriteLog(GetLogTarget(GetLogHelper(ResolveForm(this.pForm)), GetString(0x662)), FormatLogEntry(GetString(0x67c), GetMethodInfo(GetString(0x4a20)), GetString(0x6a4)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeechWXPublicData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When the public data's app name matches this value, the call is ignored and nothing
            // is queued or sent.
            if (TextEquals(((PublicData) GetPublicData()).APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            // A missing, null or empty first argument leaves the payload as an empty string. The
            // work is still queued, so the backend gets an empty body.
            if (((Array) GetArguments(e)).Length != 0
                && GetArgumentValue(((object[]) GetArguments(e))[0]) != null
                && !IsEmptyText(((object[]) GetArguments(e))[0].ToString()))
            {
                str = GetArgumentValue(((object[]) GetArguments(e))[0]).ToString();
            }
            // The V8 handler returns at once, and the network call runs on the thread pool so the
            // browser thread is not blocked. No return value is set for the page.
            QueueWork(new WaitCallback(this.AsyncDelPrivatePublicCategoriesSpeechWXPublicData), str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechWXPublicData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (TextEquals(((PublicData) GetPublicData()).APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            if (((Array) GetArguments(e)).Length != 0
                && GetArgumentValue(((object[]) GetArguments(e))[0]) != null
                && !IsEmptyText(((object[]) GetArguments(e))[0].ToString()))
            {
                str = GetArgumentValue(((object[]) GetArguments(e))[0]).ToString();
            }
            QueueWork(new WaitCallback(this.AsyncSetPrivatePublicCategoriesSpeechWXPublicData), str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWXPublicHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (TextEquals(((PublicData) GetPublicData()).APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            if (((Array) GetArguments(e)).Length != 0
                && GetArgumentValue(((object[]) GetArguments(e))[0]) != null
                && !IsEmptyText(((object[]) GetArguments(e))[0].ToString()))
            {
                str = GetArgumentValue(((object[]) GetArguments(e))[0]).ToString();
            }
            QueueWork(new WaitCallback(this.AsyncSetWXPublicHuaShuSwitch), str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetWXPublicHuaShuSwitch(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                HttpHandler httpHandler = new HttpHandler();
                SetRequestMode(httpHandler, 2);
                SetRequestOption(httpHandler, true);
                AddRequestParameter(httpHandler, GetString(0xb20), GetAccountId(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb30), EncodeParameter(param.ToString()));
                AddRequestParameter(httpHandler, GetString(0xb46), GetAccountKey(GetAccountInfo(GetPublicData())));
                AddRequestParameter(httpHandler, GetString(0xb54), ComputeStamp(GetStampSource(GetStampProvider())).ToString());
                string url = (string) BuildApiUrl(GetString(0x5cc8), GetString(0x56bc));
                response = (string) SendRequest(httpHandler, url);
                if (!HasRequestFailed(httpHandler))
                {
                    result = (JObject) DeserializeJson(NormalizeResponse(response));
                }
                else
                {
                    SetJsonValue(result, GetString(0xc5a), BoolToJson(false));
                    SetJsonValue(result, GetString(0xc6c), TextToJson(GetErrorMessage(httpHandler)));
                }
            }
            catch (Exception exception)
            {
                WriteDebugLog(ConcatText(GetString(0x5d30), exception.ToString()));
                WriteLog(GetLogTarget(GetLogHelper(ResolveForm(this.pForm)), GetString(0x662)), FormatLogEntry(GetString(0x67c), GetMethodInfo(GetString(0x4a20)), GetString(0x6a4)));
            }
        }
    }
}
