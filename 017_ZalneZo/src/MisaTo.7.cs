/*
 * Landing-page operations for the Chromium-hosted HTML UI, as members of the partial class MisaTo.
 * GetLandingAuthData checks authorization through GetAuthData and reports the result to the page
 * script UpdateLandingAuthData. The five Async methods each post four form fields to one address
 * built from SystemPara.LandingBriretro_URL and the Getsveh0 result: the serial, a JSON request,
 * the serialized InitData and the app name encrypted with Robot.Encrypt. They decode the reply
 * with Robot.Decrypt into a JObject. All of them share pForm and PublicData.Instance, and every
 * page update goes through pForm.Invoke so the script runs on the form's thread.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;


namespace ZalneZo
{
    /// <summary>
    /// 普通使用的XYL
    /// </summary>
    partial class MisaTo : JSObject
    {


        //======================================落地页=====================================

        /*
         * 取得落地页授权信息
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetLandingAuthData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string AuthDataContent = string.Empty;  //授权信息
            JObject jgetdate = new JObject();
            // For this one app name the page gets runbool false straight away, and no
            // authorization request is made.
            if (PublicData.Instance.APPName == "落地页表单关键字登入")
            {
                jgetdate["runbool"] = false;
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((frmMain)pForm).ExecuteJavascript("UpdateLandingAuthData(" + jgetdate + ");");
                })));
                // Returning here keeps GetAuthData from running for that app name, so the page
                // receives only one UpdateLandingAuthData call.
                return;
            }
            // Only GetAuthData and the script call inside this try can reach the catch below.
            try
            {
                //判断数据授权信息  授权信息文件丢失的情况下判断一次
                bool b = GetAuthData(SystemPara.LRAuth_URL);
                // runbool simply mirrors GetAuthData, so the page gets either {"runbool":true} or
                // {"runbool":false}.
                if (b)
                {
                    jgetdate["runbool"] = true;
                }
                else
                {
                    jgetdate["runbool"] = false;
                }
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((frmMain)pForm).ExecuteJavascript("UpdateLandingAuthData(" + jgetdate + ");");
                })));
            }
            catch (Exception ex)
            {
                // If GetAuthData throws, UpdateLandingAuthData is never called; the page gets a
                // fixed message through UpdateLandingMessages.
                MyDebug.debug(ex);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((frmMain)pForm).ExecuteJavascript("UpdateLandingMessages('网络不通不能获取授权信息');");
                })));
            }
        }
        /*
    * 取得落地页的数据
    */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetLanding(object param)
        {
            JObject JArray = new JObject();
            JObject ParamArray;
            string RobotLanding;
            wwHttp pHttp;

            string loginret = string.Empty;
            bool AuthIsYesNo = false;
            RobotLanding = string.Empty;
            try
            {
                // param is expected to be the text of a JSON object. Other text, or a JSON array,
                // throws here and the page gets the "cannot save" message.
                ParamArray = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // The "info" value is taken out so it does not reach the server. It becomes the
                // operation-log text, which stays empty when the key is missing.
                if (ParamArray["info"] != null)
                {
                    RobotLanding = ParamArray["info"].ToString();
                    ParamArray.Remove("info");
                }

                // A new wwHttp is created for each call, so no post keys carry over from an
                // earlier request.
                pHttp = new wwHttp();
                pHttp.PostMode = 2;
                // Every field value is percent-encoded with Uri.EscapeDataString before it is
                // added.
                pHttp.AddPostKey("messagestatus", Uri.EscapeDataString(PublicData.Instance.sn));
                pHttp.AddPostKey("jsonstr", Uri.EscapeDataString(ParamArray.ToString()));
                // InitData is serialized on every call, so the request carries whatever that
                // object holds at the moment of posting.
                pHttp.AddPostKey("messagedata", Uri.EscapeDataString(JsonConvert.SerializeObject(PublicData.Instance.InitData)));
                pHttp.AddPostKey("appdata", Uri.EscapeDataString(Robot.Encrypt(PublicData.Instance.APPName)));
                // All landing-page operations in this file post to the same address built from
                // SystemPara.LandingBriretro_URL and a path hidden by Common.Getsveh0 (a placeholder here). The action is presumably selected by fields inside
                // jsonstr.
                String Url = SystemPara.LandingBriretro_URL + Getsveh0("qtsM^lsW");
                // GetUrl returns the raw body. Success or failure is read afterwards from
                // pHttp.Error rather than from the body.
                loginret = pHttp.GetUrl(Url);
                AuthIsYesNo = pHttp.Error;
                if (AuthIsYesNo)
                {
                    // On a transport error the page receives {"runbool":false,"runmsg":<ErrorMsg>}
                    // instead of a server reply.
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.ErrorMsg);
                }
                else
                {
                    // The raw response is decoded (Common.Getsveh5: the channel cipher, Robot) before it is parsed. The
                    // result is cast to JObject, so a body that does not decode to a JSON object
                    // throws here and ends in the catch message.
                    JArray = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(loginret));
                }
                // The log entry is written after both an error reply and a decoded reply. It is
                // skipped only if an exception was thrown earlier.
                OperationLog.AddOperationLog(OperationType.XIUGAI,
                    OperationContent.LUODIYE,
                    RobotLanding);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((frmMain)pForm).ExecuteJavascript("UpdateLandingMessages(" + JArray + ");");
                })));
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, posting or decoding, ends here and the page
                // gets one generic message.
                MyDebug.debug(ex);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((frmMain)pForm).ExecuteJavascript("UpdateLandingMessages('网络不通不能保存数据');");
                })));
            }
        }

        /// <summary>
        /// 落地页机器人获取数据源
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetLandingPageRobot(object param)
        {
            JObject JArray = new JObject();
            string loginret = string.Empty;
            try
            {
                wwHttp pHttp = new wwHttp();
                pHttp.PostMode = 2;
                pHttp.AddPostKey("messagestatus", Uri.EscapeDataString(PublicData.Instance.sn));
                // Unlike AsyncSetLanding, param is posted as it stands with no local parsing, so
                // an "info" key would be sent to the server.
                pHttp.AddPostKey("jsonstr", Uri.EscapeDataString(param.ToString()));
                pHttp.AddPostKey("messagedata", Uri.EscapeDataString(JsonConvert.SerializeObject(PublicData.Instance.InitData)));
                pHttp.AddPostKey("appdata", Uri.EscapeDataString(Robot.Encrypt(PublicData.Instance.APPName)));

                String Url = SystemPara.LandingBriretro_URL + Getsveh0("qtsM^lsW");

                loginret = pHttp.GetUrl(Url);
                // The result is built here but never passed to the page. Failures are reported
                // only through the log (Common.HandlerException).
                if (pHttp.Error)
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.ErrorMsg);
                }
                else
                {
                    // The decrypted body must be a JSON object; anything else throws and is only
                    // passed to MyDebug.debug.
                    JArray = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(loginret));
                }
            }

            catch (Exception er)
            {
                // Nothing is reported to the page on failure.
                MyDebug.debug(er);
            }
        }


        /// <summary>
        /// 保存落地页机器人话术
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSaveLandPageRobotHuaShuMsg(object param)
        {
            JObject JArray = new JObject();
            string loginret = string.Empty;
            string Msg = string.Empty;
            try
            {
                // The request must be a JSON object, because the cast throws for any other JSON
                // value.
                JObject param1 = (JObject)JsonConvert.DeserializeObject(param.ToString());

                if (param1["info"] != null)
                {
                    // The "info" text becomes the log content for the default-script entry and is
                    // not posted.
                    Msg = param1["info"].ToString();
                    param1.Remove("info");
                }


                wwHttp pHttp = new wwHttp();
                pHttp.PostMode = 2;
                pHttp.AddPostKey("messagestatus", Uri.EscapeDataString(PublicData.Instance.sn));
                pHttp.AddPostKey("jsonstr", Uri.EscapeDataString(param1.ToString()));
                pHttp.AddPostKey("messagedata", Uri.EscapeDataString(JsonConvert.SerializeObject(PublicData.Instance.InitData)));
                pHttp.AddPostKey("appdata", Uri.EscapeDataString(Robot.Encrypt(PublicData.Instance.APPName)));
                String Url = SystemPara.LandingBriretro_URL + Getsveh0("qtsM^lsW");
                loginret = pHttp.GetUrl(Url);
                // Error and success set the same JObject shape as in AsyncSetLanding.
                if (pHttp.Error)
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.ErrorMsg);
                }
                else
                {
                    JArray = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(loginret));
                }
                // The entry is recorded under MORENHUASHU even when pHttp.Error is true; only an
                // exception skips it.
                OperationLog.AddOperationLog(OperationType.XIUGAI,
                    OperationContent.MORENHUASHU,
                    Msg);
            }

            catch (Exception er)
            {
                MyDebug.debug(er);
            }
        }

        /// <summary>
        /// 保存落地页机器人关键词话术
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSaveLandPageRobotKeyWordHuaShuMsg(object param)
        {
            JObject JArray = new JObject();
            string loginret = string.Empty;
            string Msg = string.Empty;
            try
            {
                // Same flow as AsyncSaveLandPageRobotHuaShuMsg, except for the log category.
                JObject param1 = (JObject)JsonConvert.DeserializeObject(param.ToString());

                if (param1["info"] != null)
                {
                    // A missing "info" key leaves Msg empty, and the log entry is still written
                    // with empty content.
                    Msg = param1["info"].ToString();
                    param1.Remove("info");
                }


                wwHttp pHttp = new wwHttp();
                pHttp.PostMode = 2;
                pHttp.AddPostKey("messagestatus", Uri.EscapeDataString(PublicData.Instance.sn));
                pHttp.AddPostKey("jsonstr", Uri.EscapeDataString(param1.ToString()));
                pHttp.AddPostKey("messagedata", Uri.EscapeDataString(JsonConvert.SerializeObject(PublicData.Instance.InitData)));
                pHttp.AddPostKey("appdata", Uri.EscapeDataString(Robot.Encrypt(PublicData.Instance.APPName)));
                String Url = SystemPara.LandingBriretro_URL + Getsveh0("qtsM^lsW");
                loginret = pHttp.GetUrl(Url);
                if (pHttp.Error)
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.ErrorMsg);
                }
                else
                {
                    JArray = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(loginret));
                }
                // Logged under GUANJIANCIHUASHU, which separates keyword-script saves from
                // default-script saves.
                OperationLog.AddOperationLog(OperationType.XIUGAI,
                    OperationContent.GUANJIANCIHUASHU,
                    Msg);
            }

            catch (Exception er)
            {
                MyDebug.debug(er);
            }
        }


        /// <summary>
        /// 删除落地页机器人关键字话术
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncDeleteLandRobotKeyWordHuaShuMsg(object param)
        {
            JObject JArray = new JObject();
            string loginret = string.Empty;
            try
            {
                wwHttp pHttp = new wwHttp();
                pHttp.PostMode = 2;
                pHttp.AddPostKey("messagestatus", Uri.EscapeDataString(PublicData.Instance.sn));
                // param is forwarded without parsing or removing "info", and no operation-log
                // entry is written for this call.
                pHttp.AddPostKey("jsonstr", Uri.EscapeDataString(param.ToString()));
                pHttp.AddPostKey("messagedata", Uri.EscapeDataString(JsonConvert.SerializeObject(PublicData.Instance.InitData)));
                pHttp.AddPostKey("appdata", Uri.EscapeDataString(Robot.Encrypt(PublicData.Instance.APPName)));
                String Url = SystemPara.LandingBriretro_URL + Getsveh0("qtsM^lsW");
                loginret = pHttp.GetUrl(Url);
                if (pHttp.Error)
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.ErrorMsg);
                }
                else
                {
                    // A reply that does not decode to a JSON object throws and goes only to
                    // MyDebug.debug.
                    JArray = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(loginret));
                }
            }

            catch (Exception er)
            {
                MyDebug.debug(er);
            }
        }


        //======================================落地页=====================================

    }
}
