/*
 * Bridges page JavaScript calls to background work for WeChat public-account features. An auth
 * check posts an encrypted request and accepts only a non-empty result array. The workers fetch
 * JSON from remote services and push the outcome back into the page through
 * frmMain.ExecuteJavascript. The V8 handlers read the first script argument and queue a worker on
 * the thread pool with it as a string. AsyncGetWXPublic must pass GetAuthData before it queries
 * the check service. Failures end in a debug log or an alertDialog call instead of an exception
 * reaching the caller.
 */
using HistoryRecord.Common.Http;
using Chromium;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    partial class MisaTo : Net.HtmlUI.JSObject
    {
        #region 设置

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetAuthData(string authID)
        {
            // bl stays false unless every step below succeeds, so any network error, empty reply
            // or unexpected JSON shape returns false.
            bool bl = false;
            try
            {
                // The MD5 hex of the serial number is sent as plain "body" and is also the key
                // that encrypts the authID payload in "msgbody", so both must come from the same
                // serial.
                string mima = MD5Hex(PublicData.Instance.sn);
                var url = SystemPara.LRAuth_URL;
                var L1 = new JObject();
                L1.Add("body", mima);

                var L1_2 = new JObject();
                L1_2.Add("authID", authID + "");

                // The inner object is serialized unformatted before encryption, so the encrypted
                // text covers a compact string such as {"authID":"…"}.
                L1.Add("msgbody", PublicClass.EnString(L1_2.ToString(Newtonsoft.Json.Formatting.None), mima, EnumLrPointKey.OldSwtKey));
                string resultJson = "";
                System.Net.HttpWebRequest request = null;
                System.Net.HttpWebResponse response = null;
                try
                {
                    request = (System.Net.HttpWebRequest)HttpWebRequest.Create(url);
                    request.Method = "POST";
                    request.Accept = "application/json," + "*" + "/" + "*";
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(L1.ToString(Newtonsoft.Json.Formatting.None));
                    request.ContentLength = buffer.Length;
                    // The timeout is 10000 ms, that is 10 seconds. Setting Proxy to null sends the
                    // request directly, ignoring system proxy settings.
                    request.Timeout = 10000;
                    request.Proxy = null;

                    var newStream = request.GetRequestStream();
                    newStream.Write(buffer, 0, buffer.Length);
                    //关闭请求
                    newStream.Close();
                    ////响应
                    response = (System.Net.HttpWebResponse)request.GetResponse();
                    //获取响应数据流
                    StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                    // The whole body is read as UTF-8. Any failure from here back to Create jumps
                    // to the empty catch, leaving resultJson empty.
                    resultJson = sr.ReadToEnd();
                    sr.Close();
                }
                catch (Exception Ex)
                {
                }
                finally
                {
                    // The request and response are released whether or not the call succeeded.
                    if (request != null)
                        request.Abort();
                    if (response != null)
                        response.Close();
                }

                // An empty string here means either the request failed or the server returned
                // nothing. Both cases skip parsing and return false.
                if (resultJson.Length > 0)
                {
                    var L2 = (JObject)JsonConvert.DeserializeObject(resultJson);
                    // A missing "success" key or a value that is not a boolean throws here. The
                    // outer catch turns that into a logged false.
                    if (Convert.ToBoolean(L2["success"].ToString()))
                    {
                        L2 = (JObject)JsonConvert.DeserializeObject(resultJson);
                        if (L2 != null)
                        {
                            if (L2["result"] != null)
                            {
                                // "result" is reserialized and cast to an array. A non-array value
                                // throws InvalidCastException and so also yields false.
                                var arr = (JArray)JsonConvert.DeserializeObject(L2["result"].ToString());
                                if (arr.Count > 0)
                                {
                                    bl = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("ERR:GetAuthData ", ex);
            }
            return bl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetWXPublic(object param)
        {
            JObject result = new JObject();
            try
            {
                // The returned flag gates the whole method. Without it the page only gets an alert
                // and no service call is made.
                var authbl = GetAuthData("<AUTH_ID>");
                //授权
                if (!authbl)
                {
                    ((frmMain)pForm).ExecuteJavascript("alertDialog('无授权')");
                    return;
                }

                // The check endpoint shares its base URL with the auth endpoint used by
                // GetAuthData.
                string reqUrl = SystemPara.LRAuth_URL + "Services/LTCheck.asmx/Request";
                string reqBody = new JObject { ["userid"] = SystemPara.GetUserId(), ["token"] = SystemPara.GetToken() }.ToString(Formatting.None);
                string response = HttpUtil.SendHttpPost(reqUrl, reqBody);
                JObject odata = (JObject)JsonConvert.DeserializeObject(response);
                // When the reply has no "data", nothing is sent to the page and the method ends
                // silently.
                if ((odata != null && odata["data"] != null))
                {
                    // The payload is nested three levels deep as JSON strings: odata.data, then
                    // its data, then pytdata. Each level must parse as an object.
                    result = (JObject)JsonConvert.DeserializeObject(odata["data"].ToString());
                    JObject jData = (JObject)JsonConvert.DeserializeObject(result["data"].ToString());
                    JObject jResult = (JObject)JsonConvert.DeserializeObject(jData["pytdata"].ToString());
                    // The four status fields are copied as strings. JObject.Add throws if pytdata
                    // already holds one of these keys, which lands in the catch and shows an
                    // alert.
                    jResult.Add("ExpirationTime", result["ExpirationTime"].ToString());
                    jResult.Add("IsDelete", result["IsDelete"].ToString());
                    jResult.Add("IsDisable", result["IsDisable"].ToString());
                    jResult.Add("CompanyAccountNum", result["CompanyAccountNum"].ToString());

                    ((frmMain)pForm).ExecuteJavascript("authResult(" + jResult.ToString() + ")");
                }
            }
            catch (Exception ex)
            {
                // The exception message is JavaScript-string-encoded so quotes in it cannot break
                // the alertDialog call.
                MyDebug.debug("ERR:GetAuthData ", ex);
                ((frmMain)pForm).ExecuteJavascript("alertDialog('" + HttpUtility.JavaScriptStringEncode(ex.Message.ToString()) + "')");
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveWXPublicpara(object para)
        {
            JObject result = new JObject();
            string backMsg = string.Empty;
            string opMsg = "";
            try
            {
                // para is the JSON string passed by the page. "name" must exist, and for
                // "platform" only its presence matters.
                JObject jp = (JObject)JsonConvert.DeserializeObject(para.ToString());

                wwHttp http = new wwHttp();
                opMsg = jp["name"].ToString();
                bool isCrawl = false;
                if (jp["platform"] != null)
                {
                    isCrawl = true;
                }


                // The fetched URL is fixed. Values from jp only feed the log entry and the isCrawl
                // flag.
                string url = http.GetUrl(SystemPara.WTBotUrl + "lrCloud/weixin_CrawlWXPublickpara");
                //记录日志
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.WEIXINGONGZHONGHAO, opMsg);

                // A leading byte-order mark (U+FEFF) is stripped because it would otherwise make
                // the JSON parse fail.
                result = (JObject)JsonConvert.DeserializeObject(url.TrimStart('\uFEFF'));
                if (Convert.ToBoolean(result["success"].ToString()))
                {
                    //code为0成功 为1失败，当为0时data不为空。
                    if (Convert.ToInt32(((JObject)JsonConvert.DeserializeObject(result["data"].ToString()))["code"].ToString()) == 0)
                    {
                        var jData = (JArray)JsonConvert.DeserializeObject(result["data"].ToString());
                        // data is replaced by its last element, so a three-item array gives index
                        // 2.
                        result["data"] = jData[jData.Count - 1];
                        result.Add("isCrawl", isCrawl);
                    }
                    else
                    {
                        // The success flag is cleared so the page treats a non-zero code as a
                        // failure even though the server replied.
                        result["success"] = false; //增加服务器有消息内容，但是不正确
                    }
                }

                backMsg = result.ToString(Formatting.None);
                // When APPName is null, the result is built but never delivered to the page.
                if (PublicData.Instance.APPName == null) return;
                ((frmMain)pForm).ExecuteJavascript("pytResult(" + backMsg + ")");
            }
            catch (Exception ex)
            {
                // opMsg is still empty if the failure came before "name" was read, so the alert
                // then names no account.
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("alertDialog('" + "爬取" + HttpUtility.JavaScriptStringEncode(opMsg) + "失败" + "')");
                return;
            }
        }
        #endregion

        #region 相似
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveWXPublicHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            // Only a non-null, non-empty first argument is forwarded. Otherwise para stays an
            // empty string.
            if (((object[])e.Arguments).Length != 0 && ((object[])e.Arguments)[0] != null && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
            {
                para = ((object[])e.Arguments)[0].ToString();
            }
            else
            {
                // With no argument, the worker is still queued with an empty string as long as a
                // token is stored. Without a token the call ends here.
                bool logined = !string.IsNullOrEmpty(SystemPara.GetToken());
                if (!logined)
                {
                    return;
                }
            }
            // The work runs on a thread-pool thread, so the V8 callback returns before any network
            // call completes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveWXPublicHuaShuMsg), para);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveWXPublicHuaShuMsg(object param)
        {
            JObject result = new JObject();
            string para = string.Empty;
            string backMsg = string.Empty;
            try
            {
                JObject jp = (JObject)JsonConvert.DeserializeObject(param.ToString());

                wwHttp http = new wwHttp();



                string url = http.GetUrl(SystemPara.WTBotUrl + "lrCloud/weixin_CrawlWXPublickhuashu");
                result = (JObject)JsonConvert.DeserializeObject(url.TrimStart('\uFEFF'));
                if (Convert.ToBoolean(result["success"].ToString()))
                {
                    //code为0成功 为1失败，当为0时data不为空。
                    if (Convert.ToInt32(((JObject)JsonConvert.DeserializeObject(result["data"].ToString()))["code"].ToString()) == 0)
                    {
                        var jData = (JArray)JsonConvert.DeserializeObject(result["data"].ToString());
                        // This worker takes the first array element, unlike AsyncSaveWXPublicpara,
                        // which takes the last.
                        result["data"] = jData[0];
                    }
                    else
                    {
                        result["success"] = false; //增加服务器有消息内容，但是不正确
                    }
                }
                backMsg = result.ToString(Formatting.None);
                // This result is wrapped as an encoded string in single quotes rather than a JSON
                // literal, so the page function receives text it must parse itself.
                if (PublicData.Instance.APPName == null) return;
                ((frmMain)pForm).ExecuteJavascript("SaveWXPublicHuaShuMsgGetValue('" + HttpUtility.JavaScriptStringEncode(backMsg) + "')");
            }
            catch (Exception ex)
            {
                // The failure is logged twice, once as message text and once with the full
                // exception.
                MyDebug.debug("保存weixiny出错：" + ex.Message);
                MyDebug.debug(ex);
                ((frmMain)pForm).ExecuteJavascript("alertDialog('" + "爬取互动消息失败" + "')");
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech_WXPublic(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            // The argument check and token check match SaveWXPublicHuaShuMsg.
            if (((object[])e.Arguments).Length != 0 && ((object[])e.Arguments)[0] != null && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
            {
                para = ((object[])e.Arguments)[0].ToString();
            }
            else
            {
                bool logined = !string.IsNullOrEmpty(SystemPara.GetToken());
                if (!logined)
                {
                    return;
                }
            }
            // The queued worker receives para, which is empty when the page passed no argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesSpeech_WXPublic), para);
        }
        #endregion

    }
}
