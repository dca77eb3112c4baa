/*
 * Exposes six functions to the page in the embedded Chromium browser for managing the WeChat
 * accounts bound to the current site and user. AddBindWX and GetCanBindCount answer at once
 * through SetReturnValue. The other four check their arguments, queue the work on the thread pool
 * and return nothing to the caller. Each background method calls ServiceHelper.LrclientAPI and
 * then runs a callback in the page's LR_MAIN_FRAME with the JSON result. The unbind and FenpeiKefu
 * paths read display names from AsApplication.WeChatList, the same list that GetBindWXListByServer
 * adds to.
 */
using System;
using System.Linq;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using ObviNo.Codes.Common;
using Newtonsoft.Json;
using ObviNo.Codes.Model;
using ObviNo.Codes.Pool;
using System.Threading;
using System.Windows.Forms;
using System.Web;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    /// <summary>
    /// Deriving from JSObject lets each AddFunction call in the constructor register a function the
    /// page can call.
    /// </summary>
    class WXBindInfoBLL : JSObject
    {
        /// <summary>
        /// Owning form; the background methods use it only to reach its Chromium browser and push
        /// results back to the page.
        /// </summary>
        private frmMain pForm;

        internal WXBindInfoBLL(frmMain parentForm)
        {
            pForm = parentForm;

            //web -> js
            this.AddFunction("GetBindWXList").Execute += new CfrV8HandlerExecuteEventHandler(GetBindWXList);
            this.AddFunction("AddBindWX").Execute += new CfrV8HandlerExecuteEventHandler(AddBindWX);
            this.AddFunction("UnBindWX").Execute += new CfrV8HandlerExecuteEventHandler(UnBindWX);
            this.AddFunction("FenpeiKefu").Execute += new CfrV8HandlerExecuteEventHandler(FenpeiKefu);
            this.AddFunction("BindSuccessSendTempNotice").Execute += new CfrV8HandlerExecuteEventHandler(BindSuccessSendTempNotice);
            // Only GetCanBindCount and AddBindWX set a return value; the other handlers report
            // later through OnWXBind, OnWXUnBind or OnWXFenpei.
            this.AddFunction("GetCanBindCount").Execute += new CfrV8HandlerExecuteEventHandler(GetCanBindCount);
        }

        /// <summary>
        ///  解绑微信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnBindWX(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Missing or empty arguments end the call quietly, so the page never gets an
            // OnWXUnBind callback for it.
            if (e.Arguments == null)
            {
                return;
            }

            if (e.Arguments.Length == 0)
            {
                return;
            }

            // The first argument is passed on as text and parsed later as a JSON object; text that
            // isn't JSON fails in UnBindWXByServer, which logs it and reports the message through
            // the callback.
            string wxUser = e.Arguments[0].ToString();//微信ID

            //开启线程处理
            ThreadPool.QueueUserWorkItem(new WaitCallback(UnBindWXByServer), wxUser);
        }

        /// <summary>
        /// 微信绑定成功后发送模板消息通知给用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BindSuccessSendTempNotice(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // wid stays empty when no argument is given, which makes params an empty string below.
            string wid = "";
            if (e.Arguments != null)
            {
                if (e.Arguments.Length != 0)
                {
                    wid = (string)e.Arguments[0].StringValue;
                }
            }
            try
            {
                JObject jsonPara = new JObject();

                jsonPara["siteID"] = PublicData.SiteID;
                jsonPara["uid"] = PublicData.UserID;
                jsonPara["roundID"] = "WxBindSuccessNotice";
                // A non-empty wid is URL-decoded before "&SN=" is appended, so "a%20b" becomes "a
                // b&SN=".
                jsonPara["params"] = BelnoRix.IsEmpty(wid) ? "" : System.Web.HttpUtility.UrlDecode(wid) + "&SN=" + "";

                //js请求

                AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "SendToServer", jsonPara.ToString(Formatting.None));
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        ///  解绑微信后台执行
        /// </summary>
        /// <param name="obj"></param>
        private void UnBindWXByServer(object obj)
        {
            // ret starts as an empty model so the final callback still has something to serialize
            // when parsing or the API call throws; in that case errmsg holds the exception
            // message.
            SetParaResultModel ret = new SetParaResultModel();
            try
            {
                JObject jsonObj = (JObject)Newtonsoft.Json.Linq.JObject.Parse(obj.ToString());


                JObject data = new JObject();
                // Only wxid and wqqName are copied into the WxBindDelete request; any other fields
                // in the argument are dropped.
                data.Add("wxid", BelnoRix.ToObjectString(jsonObj["wxid"]));
                data.Add("wqqName", BelnoRix.ToObjectString(jsonObj["wqqName"]));

                ret = (SetParaResultModel)ServiceHelper.LrclientAPI("WxBindDelete", data);

                bool flag = false;

                // A result code of 0 counts as success, and only then is the notice sent.
                flag = (ret.code == 0);

                if (flag == true)
                {
                    // The display name comes from the shared WeChatList, looked up by wqqName, so
                    // a name the list can't resolve leaves params empty.
                    string wqqName = AsApplication.WeChatList.GetWeChatName(BelnoRix.ToObjectString(jsonObj["wqqName"])); //获取微信昵称 

                    JObject apiPara = new JObject();

                    apiPara["siteID"] = PublicData.SiteID;
                    apiPara["uid"] = PublicData.UserID;
                    apiPara["roundID"] = "ReBindWX";
                    apiPara["params"] = BelnoRix.IsEmpty(wqqName) ? "" : wqqName + "&SN=" + "";


                    //js请求

                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "SendToServer", apiPara.ToString(Formatting.None));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "frmWXBindInfo.UnBindWXByServer");

                ret.errmsg = ex.Message;
            }

            // The callback runs on success and on failure alike; JavaScriptStringEncode escapes
            // quotes in the JSON so it stays inside the single-quoted literal, and the second
            // argument is always false.
            pForm.Chromium.Browser.GetFrame("LR_MAIN_FRAME").ExecuteJavaScript("OnWXUnBind('" + HttpUtility.JavaScriptStringEncode(ret.GetJson()?.ToString()) + "',false);");
        }

        /// <summary>
        /// 获取账户可绑定微信数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCanBindCount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // 3 is used when there is no auth info or no wxbind key; JoAuthInfo {"wxbind": 5}
            // gives 5, and debug mode replaces either value with 10.
            int nCount = 3;

            try
            {

                if (PublicData.JoAuthInfo != null && PublicData.JoAuthInfo.ContainsKey("wxbind"))
                {
                    nCount = BelnoRix.ToInt(PublicData.JoAuthInfo["wxbind"]);
                }

                bool isDebug = AsApplication.IsDebug;

                if (isDebug)
                {
                    nCount = 10;
                }
            }
            catch (Exception ex)
            {
                // If something here throws, the error is logged and the page still gets nCount as
                // it stood at that point.
                ErrorLog.AddErrorLog(ex, "GetCanBindCount");
            }


            e.SetReturnValue(CfrV8Value.CreateInt(nCount));
        }



        /// <summary>
        /// 分配客服客户端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FenpeiKefu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                return;
            }

            if (e.Arguments.Length == 0)
            {
                return;
            }

            // As with UnBindWX, the first argument is forwarded as text and parsed on the worker
            // thread.
            string json = e.Arguments[0].ToString();
            //开启线程处理
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncFenpeiKefu), json);
        }

        private void AsyncFenpeiKefu(object obj)
        {
            SetParaResultModel ret = new SetParaResultModel();

            try
            {
                JObject jsonObj = BelnoRix.ToJObject(obj.ToString(), true);

                // Unlike the unbind path, the whole parsed argument object is sent to
                // WxBindFenpei.
                ret = (SetParaResultModel)ServiceHelper.LrclientAPI("WxBindFenpei", jsonObj);

                bool flag = false;

                flag = (ret.code == 0);

                if (flag == true)
                {
                    string wqqName = AsApplication.WeChatList.GetWeChatName(BelnoRix.ToObjectString(jsonObj["wqqName"])); //获取微信昵称 

                    string sn = BelnoRix.ToObjectString(jsonObj["SN"]);

                    // An SN longer than 30 characters is cut to its first 30 with "***" appended,
                    // so a 40-character SN becomes 33 characters.
                    if (sn.Length > 30)
                    {
                        sn = sn.Substring(0, 30) + "***"; //避免SN太长用户重新打包  
                    }

                    JObject apiPara = new JObject();

                    apiPara["siteID"] = PublicData.SiteID;
                    apiPara["uid"] = PublicData.UserID;
                    apiPara["roundID"] = "WXKefuFenpei";

                    JObject paramsObj = new JObject();
                    paramsObj["type"] = "fenpei";
                    paramsObj["sn"] = sn;
                    paramsObj["wxName"] = BelnoRix.IsEmpty(wqqName) ? "" : wqqName + "&SN=" + "";
                    // Here params is a nested object with type, sn and wxName, whereas the other
                    // notices send params as a string.
                    apiPara["params"] = paramsObj;


                    //js请求
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "SendToServer", apiPara.ToString(Formatting.None));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "frmWXBindInfo.FenpeiKefu");

                ret.errmsg = ex.Message;
            }

            // Runs on success and on failure, passing the escaped result JSON to OnWXFenpei.
            pForm.Chromium.Browser.GetFrame("LR_MAIN_FRAME").ExecuteJavaScript("OnWXFenpei('" + HttpUtility.JavaScriptStringEncode(ret.GetJson()?.ToString()) + "',false);");
        }


        /// <summary>
        /// 新绑定微信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddBindWX(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The label is URL-encoded so it can sit in the query string; SiteID, UserID and SN
            // are joined in without encoding.
            string wqqName = System.Web.HttpUtility.UrlEncode("PC客户端绑定");

            string url = string.Concat(new string[] { "https://wx.example/bind?siteid=", PublicData.SiteID, "&uid=", PublicData.UserID, "&sn=", PublicData.SN, "&wqqname=", wqqName });

            // The link goes back to the page as the call's return value; nothing is sent to the
            // server here.
            CfrV8Value retValue = CfrV8Value.CreateString(url);
            e.SetReturnValue(retValue);
        }

        /// <summary>
        /// 绑定微信获取列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetBindWXList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The empty-string state isn't read by GetBindWXListByServer.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetBindWXListByServer), "");
        }



        /// <summary>
        /// 获取绑定的微信号
        /// </summary>
        private void GetBindWXListByServer(object jsonpara)
        {
            SetParaResultModel ret = new SetParaResultModel();

            try
            {
                // The list request is sent with an empty parameter object.
                ret = (SetParaResultModel)ServiceHelper.LrclientAPI("WxBindGetlist", new JObject());

                bool flag = false;

                flag = (ret.data != null);

                if (flag == true)
                {
                    string datastr = ret.data.ToString();

                    bool flagdata = false;

                    // Only data whose text starts with "[" is parsed as an array and added to
                    // WeChatList; an object or other value leaves the list unchanged but is still
                    // returned to the page.
                    flagdata = datastr.StartsWith("[");
                    if (flagdata == true)
                    {
                        JArray joData = (JArray)Newtonsoft.Json.Linq.JArray.Parse(datastr);

                        AsApplication.WeChatList.AddList(joData);
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse or request failure is reported through errmsg, and the callback below
                // still runs.
                ret.errmsg = ex.Message;

                ErrorLog.AddErrorLog(ex, "frmWXBindInfo.LoadWXList");
            }

            // OnWXBind receives the whole result, including data, whether or not it was added to
            // WeChatList.
            pForm.Chromium.Browser.GetFrame("LR_MAIN_FRAME").ExecuteJavaScript("OnWXBind('" + HttpUtility.JavaScriptStringEncode(ret.GetJson()?.ToString()) + "',false);");
        }
    }
}
