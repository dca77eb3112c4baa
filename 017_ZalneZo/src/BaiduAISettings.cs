using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System.Threading;
using System.Web;
using System;
namespace ZalneZo
{
    internal partial class BaiduAISettings : JSObject
    {
        private Object pForm;
        /// <summary>
        /// Each page-side name is bound to a handler when the object is built. A name registered
        /// here without a matching method will not compile, and a page-side call whose name is
        /// missing from this list has no handler bound to it.
        /// </summary>
        internal BaiduAISettings(frmMain parentForm)
        {
            pForm = parentForm;
            // 设置发包类型
            this["setBaiduRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetBaiduRobotPackageTypeData);
            this["setWXRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetWXRobotPackageTypeData);
            this["setDouYinRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetDouYinRobotPackageTypeData);
            this["setKWaiRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetKWaiRobotPackageTypeData);
            this["set360RobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(Set360RobotPackageTypeData);
            this["setLandingRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetLandingRobotPackageTypeData);
            this["setTecentRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetTecentRobotPackageTypeData);
            this["setShenMaRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetShenMaRobotPackageTypeData);
            this["setWKBRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetWKBRobotPackageTypeData);
            this["setBDXiaoCXRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetBDXiaoCXRobotPackageTypeData);
            this["setKYLRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetKYLRobotPackageTypeData);
            this["setTTRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetTTRobotPackageTypeData);
            this["getAISettings"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(GetAISettings);
            this["setAISettings"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetAISettings);
            this["getAIModes"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(GetAIModes);
            this["sendAITestMsg"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SendAITestMsg);
            this["setXHSRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetXHSRobotPackageTypeData);
            this["setBilibiliRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetBilibiliRobotPackageTypeData);
            this["setJLYQRobotPackageTypeData"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(SetJLYQRobotPackageTypeData);
            this["getAIModesNew"].AsFunction().Execute += new CfrV8HandlerExecuteEventHandler(GetAIModesNew);
        }

        /// <summary>        
        /// 设置百度文心发包类型        
        /// </summary>        
        private void SetBaiduRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string postDataStr = "";
            // The first argument is used only when it is present and non-empty. A missing or empty
            // argument still queues a request, with an empty post body.
            if ((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null) && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                postDataStr = e.Arguments[0].StringValue;
            }
            else
            {
                postDataStr = "";
            }
            // The request is queued so the V8 callback returns at once. The page gets no return
            // value and cannot tell whether the post succeeded.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetBaiduRobotPackageTypeData), postDataStr);
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread, so nothing here reports back to the
        /// page. Every outcome, success or failure, ends up only in frmMain.AddLog.
        /// </summary>
        private void AsynSetBaiduRobotPackageTypeData(Object param)
        {
            string strBaseXML = "", strMessage = "", postURL;
            bool bFlag, bHasCode, bExpired;
            JObject joBaseMsg;
            try
            {
                HttpHandler httpHandler = new HttpHandler();
                httpHandler.setRequestMode(2);
                httpHandler.setHttpMethod(true);
                httpHandler.Set("@USER", frmMain.Instance.LoginInfo.UserName);
                // The page's string is URL-encoded before it goes into @POSTDATA. A value like "a
                // b&c" is sent as "a+b%26c".
                httpHandler.Set("@POSTDATA", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.Set("@AT", frmMain.Instance.LoginInfo.AT);
                // RequestType is sent as its integer value. Convert.ToInt32 turns the setting into
                // a number string such as "2".
                httpHandler.Set("REQUEST_TYPE", Convert.ToInt32(SystemPara.Setting.RequestType).ToString());
                postURL = string.Concat("https://robot-api.example/", SystemPara.BdToBriretro_URL);
                strBaseXML = httpHandler.getPage(postURL);
                // An empty response skips parsing entirely and is logged as "返回数据为空".
                bFlag = strBaseXML.Length == 0;

                if (!bFlag)
                {
                    strBaseXML = HttpHandler.DecodeResponse(strBaseXML);
                    // The cast assumes the decoded body is a JSON object. A JSON array, or text
                    // that is not JSON, throws, and the catch below logs it.
                    joBaseMsg = (JObject)JsonConvert.DeserializeObject(strBaseXML);
                    // A missing "code" property makes the indexer return null, and ToString then
                    // throws into the catch. A present but empty "code" takes the failure branch
                    // instead.
                    bHasCode = !string.IsNullOrEmpty(joBaseMsg["code"].ToString());
                    // In this code a non-empty "code" means the server answered. In that case
                    // "message" is what gets logged.
                    if (bHasCode)
                    {
                        // An expired AT is recognised only by this exact substring in "message".
                        // If the server changes its wording, the expiry just falls through to the
                        // else branch and is logged as an ordinary message.
                        bExpired = joBaseMsg["message"].ToString().Contains("当前loginInfo设置的AT已经过期");
                        if (bExpired)
                        {
                            strMessage = "获取AT[待商榷]";
                        }
                        else
                        {
                            strMessage = joBaseMsg["message"].ToString();
                        }
                        // The timestamp uses the current culture's format with '/' replaced by
                        // '-'. For example, "2/3/2024 10:05:00" becomes "2-3-2024 10:05:00".
                        frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型：" + strMessage);
                    }
                    else
                    {
                        // This branch is reached only when "code" is empty, so the logged value
                        // after the colon is empty too.
                        frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型失败：" + joBaseMsg["code"].ToString());
                    }
                }
                else
                {
                    frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型：返回数据为空");
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, including network, decoding and JSON errors. It is
                // logged with the full exception text and nothing is thrown back to the caller.
                frmMain.AddLog("[云帆数据导入异常][alAIHePkrg]:" + Convert.ToString(ex));
            }
        }

        /// <summary>        
        /// 设置360智脑发包类型        
        /// </summary>        
        private void Set360RobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string postDataStr = "";
            if ((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null) && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                postDataStr = e.Arguments[0].StringValue;
            }
            else
            {
                postDataStr = "";
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSet360RobotPackageTypeData), postDataStr);
        }

        /// <summary>
        /// Same flow as AsynSetBaiduRobotPackageTypeData, except it posts to SystemPara.Briretro_360URL
        /// and uses its own log tag. If you change one of these handlers, change the other to
        /// match.
        /// </summary>
        private void AsynSet360RobotPackageTypeData(Object param)
        {
            string strBaseXML = "", strMessage = "", postURL;
            bool bFlag, bHasCode, bExpired;
            JObject joBaseMsg;
            try
            {
                HttpHandler httpHandler = new HttpHandler();
                httpHandler.setRequestMode(2);
                httpHandler.setHttpMethod(true);
                httpHandler.Set("@USER", frmMain.Instance.LoginInfo.UserName);
                httpHandler.Set("@POSTDATA", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.Set("@AT", frmMain.Instance.LoginInfo.AT);
                httpHandler.Set("REQUEST_TYPE", Convert.ToInt32(SystemPara.Setting.RequestType).ToString());
                // The endpoint path is appended directly to the base URL. SystemPara.Briretro_360URL
                // must therefore not start with '/', or the URL ends up with a double slash.
                postURL = string.Concat("https://robot-api.example/", SystemPara.Briretro_360URL);
                strBaseXML = httpHandler.getPage(postURL);
                bFlag = strBaseXML.Length == 0;

                if (!bFlag)
                {
                    strBaseXML = HttpHandler.DecodeResponse(strBaseXML);
                    joBaseMsg = (JObject)JsonConvert.DeserializeObject(strBaseXML);
                    bHasCode = !string.IsNullOrEmpty(joBaseMsg["code"].ToString());
                    if (bHasCode)
                    {
                        bExpired = joBaseMsg["message"].ToString().Contains("当前loginInfo设置的AT已经过期");
                        if (bExpired)
                        {
                            strMessage = "获取AT[待商榷]";
                        }
                        else
                        {
                            strMessage = joBaseMsg["message"].ToString();
                        }
                        frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型：" + strMessage);
                    }
                    else
                    {
                        frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型失败：" + joBaseMsg["code"].ToString());
                    }
                }
                else
                {
                    frmMain.AddLog("[" + frmMain.Instance.LoginInfo.UserName + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型：返回数据为空");
                }
            }
            catch (Exception ex)
            {
                frmMain.AddLog("[云帆数据导入异常][sT1tbqu4Mgu8]:" + Convert.ToString(ex));
            }
        }
    }
}
