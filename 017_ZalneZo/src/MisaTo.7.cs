using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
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
            // Under this application name the licence check never contacts the service. The page
            // is told runbool false straight away, and the early return skips the network call.
            if (((PublicData)(PublicData.GetInstance())).APPName == "落地页表单关键字登入")
            {
                jgetdate["runbool"] = false;
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((ChromiumWebBrowser)(((MyForm)pForm).Controls.Find("MyBrowser", true)[0])).GetMainFrame().ExecuteJavaScript("UpdateLandingAuthData(" + jgetdate + ");", null, 0);
                })));
                return;
            }
            try
            {
                //判断数据授权信息  授权信息文件丢失的情况下判断一次
                bool b = GetAuthData(SystemPara.lingandhua_auth_url);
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
                    ((ChromiumWebBrowser)(((MyForm)pForm).Controls.Find("MyBrowser", true)[0])).GetMainFrame().ExecuteJavaScript("UpdateLandingAuthData(" + jgetdate + ");", null, 0);
                })));
            }
            catch (Exception ex)
            {
                // The exception is reported first, then the page is told the network is down,
                // whatever the actual cause was.
                HandlerException.ExceptionHander(ex);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((ChromiumWebBrowser)(((MyForm)pForm).Controls.Find("MyBrowser", true)[0])).GetMainFrame().ExecuteJavaScript("UpdateLandingMessages('网络不通不能获取授权信息');", null, 0);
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
            HttpHandler pHttp;

            string loginret = string.Empty;
            bool AuthIsYesNo = false;
            RobotLanding = string.Empty;
            try
            {
                // Param is the JSON text sent from the page. A null param or text that is not a
                // JSON object throws inside the try, and the page then gets the save-failed
                // message.
                ParamArray = (JObject)JSONHelper.FromJSON(param.ToString());
                if (ParamArray["info"] != null)
                {
                    RobotLanding = ParamArray["info"].ToString();
                    // The info text is removed before the payload is serialized, so the service
                    // never receives it. It is kept only for the operation log entry written after
                    // the post.
                    ParamArray.Remove("info");
                }

                pHttp = new HttpHandler();
                // Every request is built the same way: content type 2, encryption on, then the
                // four escaped fields messagestatus, jsonstr, messagedata and appdata. The service
                // decodes them as one set, so keep the fields and their escaping consistent across
                // methods.
                pHttp.SetContentType(2);
                pHttp.SetDataCrypt(true);
                pHttp.AddPostPara("messagestatus", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).MessageStatusNo));
                pHttp.AddPostPara("jsonstr", Internet.GetEscapeString(ParamArray.ToString()));
                pHttp.AddPostPara("messagedata", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).GetJsonMessageData.ToString()));
                pHttp.AddPostPara("appdata", Internet.GetEscapeString(IEncry.GetAESData().ToString()));
                // All landing-page operations in this file post to the same address built from
                // SystemPara.LandingBriretro_URL. The action is presumably selected by fields inside
                // jsonstr.
                String Url = (String)Common.Getsveh(Common.Getsveh0("qtsM^lsW"), SystemPara.LandingBriretro_URL);
                loginret = (String)Internet.HttpPost(pHttp, Url);
                // A true status from GetPostStatus is treated as a failed post: the reply is
                // replaced by runbool false plus the handler's error message. Only a false status
                // lets the response body be decoded.
                AuthIsYesNo = pHttp.GetPostStatus();
                if (AuthIsYesNo)
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.GetPostErrMsg());
                }
                else
                {
                    // The raw response passes through Common.Getsveh5 before it is parsed. The
                    // result is cast to JObject, so a body that does not decode to a JSON object
                    // throws here and ends in the catch message.
                    JArray = (JObject)JSONHelper.FromJSON(Common.Getsveh5(loginret));
                }
                // The log entry is written whether the post succeeded or failed. The error path
                // through GetPostStatus still reaches this line; only an exception skips it.
                Common.InsertOperateLog(OperationType.XIUGAI,
                    OperationContent.LUODIYE,
                    RobotLanding);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((ChromiumWebBrowser)(((MyForm)pForm).Controls.Find("MyBrowser", true)[0])).GetMainFrame().ExecuteJavaScript("UpdateLandingMessages(" + JArray + ");", null, 0);
                })));
            }
            catch (Exception ex)
            {
                HandlerException.ExceptionHander(ex);
                ((Form)pForm).Invoke(new MethodInvoker((delegate ()
                {
                    ((ChromiumWebBrowser)(((MyForm)pForm).Controls.Find("MyBrowser", true)[0])).GetMainFrame().ExecuteJavaScript("UpdateLandingMessages('网络不通不能保存数据');", null, 0);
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
                HttpHandler pHttp = new HttpHandler();
                pHttp.SetContentType(2);
                pHttp.SetDataCrypt(true);
                pHttp.AddPostPara("messagestatus", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).MessageStatusNo));
                // Param is sent as given, without removing any info field, unlike the save
                // methods.
                pHttp.AddPostPara("jsonstr", Internet.GetEscapeString(param.ToString()));
                pHttp.AddPostPara("messagedata", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).GetJsonMessageData.ToString()));
                pHttp.AddPostPara("appdata", Internet.GetEscapeString(IEncry.GetAESData().ToString()));

                String Url = (String)Common.Getsveh(Common.Getsveh0("qtsM^lsW"), SystemPara.LandingBriretro_URL);

                loginret = (String)Internet.HttpPost(pHttp, Url);
                // The result is built here but never passed to the page. Failures are reported
                // only through Common.HandlerException.
                if (pHttp.GetPostStatus())
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.GetPostErrMsg());
                }
                else
                {
                    JArray = (JObject)JSONHelper.FromJSON(Common.Getsveh5(loginret));
                }
            }

            catch (Exception er)
            {
                Common.HandlerException(er);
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
                // As in the landing save, info carries the text for the log and is stripped from
                // what is posted.
                JObject param1 = (JObject)JSONHelper.FromJSON(param.ToString());

                if (param1["info"] != null)
                {
                    Msg = param1["info"].ToString();
                    param1.Remove("info");
                }


                HttpHandler pHttp = new HttpHandler();
                pHttp.SetContentType(2);
                pHttp.SetDataCrypt(true);
                pHttp.AddPostPara("messagestatus", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).MessageStatusNo));
                pHttp.AddPostPara("jsonstr", Internet.GetEscapeString(param1.ToString()));
                pHttp.AddPostPara("messagedata", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).GetJsonMessageData.ToString()));
                pHttp.AddPostPara("appdata", Internet.GetEscapeString(IEncry.GetAESData().ToString()));
                String Url = (String)Common.Getsveh(Common.Getsveh0("qtsM^lsW"), SystemPara.LandingBriretro_URL);
                loginret = (String)Internet.HttpPost(pHttp, Url);
                if (pHttp.GetPostStatus())
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.GetPostErrMsg());
                }
                else
                {
                    JArray = (JObject)JSONHelper.FromJSON(Common.Getsveh5(loginret));
                }
                // Default replies are logged under MORENHUASHU. Keyword replies use
                // GUANJIANCIHUASHU, so the log can tell the two apart.
                Common.InsertOperateLog(OperationType.XIUGAI,
                    OperationContent.MORENHUASHU,
                    Msg);
            }

            catch (Exception er)
            {
                Common.HandlerException(er);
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
                JObject param1 = (JObject)JSONHelper.FromJSON(param.ToString());

                if (param1["info"] != null)
                {
                    Msg = param1["info"].ToString();
                    param1.Remove("info");
                }


                HttpHandler pHttp = new HttpHandler();
                pHttp.SetContentType(2);
                pHttp.SetDataCrypt(true);
                pHttp.AddPostPara("messagestatus", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).MessageStatusNo));
                pHttp.AddPostPara("jsonstr", Internet.GetEscapeString(param1.ToString()));
                pHttp.AddPostPara("messagedata", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).GetJsonMessageData.ToString()));
                pHttp.AddPostPara("appdata", Internet.GetEscapeString(IEncry.GetAESData().ToString()));
                String Url = (String)Common.Getsveh(Common.Getsveh0("qtsM^lsW"), SystemPara.LandingBriretro_URL);
                loginret = (String)Internet.HttpPost(pHttp, Url);
                if (pHttp.GetPostStatus())
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.GetPostErrMsg());
                }
                else
                {
                    JArray = (JObject)JSONHelper.FromJSON(Common.Getsveh5(loginret));
                }
                Common.InsertOperateLog(OperationType.XIUGAI,
                    OperationContent.GUANJIANCIHUASHU,
                    Msg);
            }

            catch (Exception er)
            {
                Common.HandlerException(er);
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
                HttpHandler pHttp = new HttpHandler();
                pHttp.SetContentType(2);
                pHttp.SetDataCrypt(true);
                pHttp.AddPostPara("messagestatus", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).MessageStatusNo));
                // Deletion sends param as given and writes no operation log, unlike the save
                // methods.
                pHttp.AddPostPara("jsonstr", Internet.GetEscapeString(param.ToString()));
                pHttp.AddPostPara("messagedata", Internet.GetEscapeString(((PublicData)(PublicData.GetInstance())).GetJsonMessageData.ToString()));
                pHttp.AddPostPara("appdata", Internet.GetEscapeString(IEncry.GetAESData().ToString()));
                String Url = (String)Common.Getsveh(Common.Getsveh0("qtsM^lsW"), SystemPara.LandingBriretro_URL);
                loginret = (String)Internet.HttpPost(pHttp, Url);
                if (pHttp.GetPostStatus())
                {
                    JArray.Add("runbool", false);
                    JArray.Add("runmsg", pHttp.GetPostErrMsg());
                }
                else
                {
                    JArray = (JObject)JSONHelper.FromJSON(Common.Getsveh5(loginret));
                }
            }

            catch (Exception er)
            {
                Common.HandlerException(er);
            }
        }


        //======================================落地页=====================================

    }
}
