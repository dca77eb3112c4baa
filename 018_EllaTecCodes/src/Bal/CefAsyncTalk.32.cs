/*
 * Bridges JavaScript calls from an embedded Chromium page to the application's settings and chat
 * services. The getters hand a value from AsApplication.SystemSettingInfo back through
 * e.SetReturnValue. The savers copy args[0] into that shared settings object and then persist the
 * SystemSettingInfo config node, so the matching getter sees the new value straight away.
 * JS_GetUrl_Callback resolves the chat and seat on a background task, picks a download form, sends
 * its link into the session and reports the outcome to the page's getUrl_Callback.
 * JS_CreateForm_Callback resolves a seat entry and assembles form request fields, and shows an
 * alert if that fails.
 */
using EllaTec.Codes.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Threading.Tasks;
using EllaTec.Codes.Dal;
using System.Xml;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// The page must pass at least one argument, read as an integer; the in-memory setting
        /// changes before the save, so a failed save still leaves the new value live for this run.
        /// </summary>
        public void JS_SaveTalkBodyHeight_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TalkBodyHeight = args[0].IntValue;
            // The save is keyed by the config node type rather than by field, as in every saver
            // here.
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }
        public void JS_GetTalkBodyHeight_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Others_TalkBodyHeight));

        }


        //获取输入条位置top
        public void JS_GetTxLocation_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Others_TxLocation));

        }

        //保存输入条位置top
        public void JS_SaveTxLocation_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TxLocation = args[0].IntValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }


        //保存提醒输入宽度
        public void JS_SaveTiXingWidth_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TiXingWidth = args[0].IntValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }

        //保存提醒输入高度
        public void JS_SaveTiXingHeight_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TiXingHeight = args[0].IntValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }

        //获取提醒输入宽度
        public void JS_GetTiXingWidth_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Others_TiXingWidth));

        }

        //获取提醒输入高度
        public void JS_GetTiXingHeight_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Others_TiXingHeight));

        }


        //获取输入条排序
        public void JS_GetTxOrder_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            // The order is an opaque string returned exactly as the last JS_SaveTxOrder_Callback
            // stored it; nothing here parses or checks it.
            e.SetReturnValue(CfrV8Value.CreateString(AsApplication.SystemSettingInfo.Others_TxOrder));

        }
        //保存输入条排序
        public void JS_SaveTxOrder_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TxOrder = args[0].StringValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }

        //获取输入条自动弹出
        public void JS_TxAutoOpen_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.Others_TxAutoOpen));

        }

        //保存输入条自动弹出
        public void JS_SaveTxAutoOpen_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TxAutoOpen = args[0].BoolValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }

        //获取输入条选定后关闭
        public void JS_TxSelectedClose_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.Others_TxSelectedClose));

        }

        //保存输入条选定后关闭
        public void JS_SaveTxSelectedClose_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TxSelectedClose = args[0].BoolValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }


        //保存打开输入条时把提醒发到访客
        public void JS_SaveTxVisitorMsg_Callback(CfrV8Value[] args)
        {
            AsApplication.SystemSettingInfo.Others_TxVisitorMsg = args[0].BoolValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }
        //获取打开输入条时把提醒发到访客
        public void JS_TxVisitorMsg_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.Others_TxVisitorMsg));

        }


        //获取自动监控访问提醒
        public void JS_GetAutoTiXing_Callback(CfrV8HandlerExecuteEventArgs e)
        {
            // The page sees true only when both flags are set; for example, auto reminders on with
            // the reminder bulb hidden reads back as false.
            var value = CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.Others_RobotZhiShiKu_AutoTixing
                && AsApplication.SystemSettingInfo.SystemParaSetting_IntelligentReminderBulbVisible);

            e.SetReturnValue(value);

        }


        //保存自动监控访问提醒
        public void JS_SaveAutoTiXing_Callback(CfrV8Value[] args)
        {
            // Only the auto-reminder flag is written, so after saving true the getter above can
            // still return false if the bulb flag is off.
            AsApplication.SystemSettingInfo.Others_RobotZhiShiKu_AutoTixing = args[0].BoolValue;
            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemSettingInfo);
        }




        /// <summary>
        /// 获取默认发送类型
        /// </summary>
        public void JS_GetSendFormType_Callback(CfrV8HandlerExecuteEventArgs e)
        {           
            var value = CfrV8Value.CreateInt(AsApplication.SystemSettingInfo.Others_SendFormType);
            e.SetReturnValue(value);
        }       

        /// <summary>
        /// args[0] is the session id and args[2] the virtual visitor id; args[1] is not read. The
        /// call returns at once, and the result arrives later through getUrl_Callback.
        /// </summary>
        public void JS_GetUrl_Callback(CfrV8Value[] args)
        {
            var sessionid = args[0].StringValue;
            var xuniid = args[2].StringValue;
            // The lookup and send run on the thread pool, so the JavaScript call does not wait for
            // the network; the page learns the result only through the script run at the end.
            Task.Factory.StartNew(() =>
            {
                bool flag = false;
                var errMsg = "";
                try
                {
                    ModChatItem chatItem;
                    ModSwtPoolSyncItem swtItem;

                    // Any failure here falls into the catch blocks below, so the page still gets a
                    // callback with flag false instead of no answer.
                    LrCommonHelper.VerifyChatAndSite(sessionid, out chatItem, out swtItem);

                    // With a virtual visitor id, the seat entry is replaced by a lookup under the
                    // resolved entry's SiteId, and the message goes out through that entry.
                    if (xuniid.IsNotEmpty())
                    {
                        //虚拟访客id
                        swtItem = AsApplication.SwtTaskList.GetByXuNiID(swtItem.SiteId, xuniid);
                    }

                    String formContent  = "";
                    String subTitle = "";
                    // Device type and mini flag pick one of four forms: mobile with mini gives
                    // _downloadSmallProgram.html, mobile without gives _downloadMobileApp.html,
                    // desktop with mini gives _downloadComputerSmallApp.html, and otherwise
                    // _downloadComputerApp.html. subTitle is used only in the error text.
                    if (chatItem.SwtVisitorInfo.IsMobile())
                    {
                        if (chatItem.IsMini)
                        {
                            formContent = "_downloadSmallProgram.html";
                            subTitle = "扫码下载小程序";
                        }
                        else
                        {
                            formContent = "_downloadMobileApp.html";
                            subTitle = "扫码下载手机APP";
                        }
                    }
                    else
                    {
                        if (chatItem.IsMini)
                        {
                            formContent = "_downloadComputerSmallApp.html";
                            subTitle = "扫码下载小程序";
                        }
                        else
                        {
                            formContent = "_downloadComputerApp.html";
                            subTitle = "扫码下载电脑版APP";
                        }
                    }

                    // The chat language is lowercased before the lookup, so "zh-CN" and "zh-cn"
                    // fetch the same form content.
                    String downloadUrl = swtItem.GetFormContent(formContent, chatItem.Lng.ToLower());
                    if (downloadUrl.IsEmpty())
                    {

                        // The LrException message, including the subtitle, reaches the page
                        // unchanged through the first catch.
                        LrException.ThrowException("内容不存在:" + subTitle + "!");
                    }
                    downloadUrl = "https://" + HttpUtility.UrlDecode(HttpUtility.UrlDecode(downloadUrl));

                    string localMsgId, msgId;
                    // downloadUrl goes by ref, so the send may rewrite the text it sends; flag
                    // reports success and errMsg is set by the send itself.
                    flag = DaoSwtServer.SendMsgToSwt(swtItem, sessionid, ref downloadUrl, null, false, out localMsgId, out errMsg, out msgId);
                }
                catch (LrException ex)
                {
                    // LrException messages go to the page as written; other exceptions are logged
                    // and the page sees only the generic LrErrorMsg.Error text.
                    errMsg = ex.Message;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "JS_GetUrl_Callback");
                    errMsg = LrErrorMsg.Error;
                }

                // The compact JSON is escaped for a JavaScript string and wrapped in single
                // quotes, so the page receives text such as '{"flag":true,"errMsg":""}' with
                // escaped quotes and must parse it itself.
                JObject jObject = new JObject();
                jObject["flag"] = flag;
                jObject["errMsg"] = errMsg;
                _parentForm.ExecuteJavascript("getUrl_Callback('" + HttpUtility.JavaScriptStringEncode(jObject.ToString(Newtonsoft.Json.Formatting.None)) + "')", "JS_GetUrl_Callback()");
            });
        }
        /// <summary>
        /// 创建表单内容
        /// </summary>
        /// <param name="args"></param>
        public void JS_CreateForm_Callback(CfrV8Value[] args)
        {
            var errMsg = "";
            try
            {
                string sessionid = args[0].StringValue;
                string fileName = args[1].StringValue;
                string formType = args[2].StringValue; ;
                string fileId = "0";
                // A fourth argument switches to update mode: ("s1","a.doc","new") keeps formType
                // "new" and fileId "0", while ("s1","a.doc","new","42") becomes "update" with
                // fileId "42".
                if (args.Length > 3)
                {
                    fileId = args[3].StringValue; ;
                    formType = "update";
                }
                ModSwtPoolSyncItem swtItem = null;
                // An empty or whitespace session id takes the site lookup branch instead of
                // resolving a session.
                if (!string.IsNullOrWhiteSpace(sessionid))
                {
                    // ALMSgr stands nowhere: swtItem = ALMSgr.GetSwtItemBySessionId(sessionid);
                    // The session's seat: the chat of that session, then its site/seat entry
                    // (VerifyChatAndSite refuses a missing chat or seat).
                    ModChatItem sessionChat;
                    LrCommonHelper.VerifyChatAndSite(sessionid, out sessionChat, out swtItem);
                }
                else
                {
                    string siteid = null;
                    // cefCallbackOfSiteId stands nowhere: cefCallbackOfSiteId.StartJsonCallback((id) =>
                    // {
                        // siteid = id;
                    // });

                    swtItem = AsApplication.SwtTaskList.GetItem(o => o.SiteId == siteid);
                }
                // With no seat entry the method returns quietly, with no alert shown on the page.
                if (swtItem == null)
                {
                    return;
                }
                var pObj = new JObject();
                pObj["formType"] = formType;
                pObj["apikey"] = swtItem.ApiKey;
                pObj["fileName"] = fileName;
                pObj["fileId"] = fileId;
                // LrKeyConfig/FrmLogin stands nowhere: var url = LrKeyConfig.BaseAddDataUrl + "Talk/createForm?";
                // Only the code before this task is covered by the outer catch. Failures inside
                // the task never show "创建失败.".
                // Task.Factory.StartNew(() =>
                // {
                    // 60 * 1000 is 60000.
                    // var result = EllaTec.Codes.Http.HttpUtil.SendHttpPost(url, pObj.ToString(), null, 60 * 1000);
                    // var resultObj = JsonConvert.DeserializeObject(result) as JObject;
                    // JObject data = resultObj?["data"] as JObject;
                    // var filePath = Convert.ToString(data?["file_path"]);
                    // A response without data.file_path counts as failure, and the page shows
                    // "请求失败".
                    // if (string.IsNullOrWhiteSpace(filePath))
                    // {
                        // _parentForm.ExecuteJavascript("swal('请求失败')");
                        // return;
                    // }

                    // try
                    // {
                        // The language falls back to "zh-cn" when none is set. filePath is
                        // appended unchanged after the last query parameter.
                        // var url2 = LrKeyConfig.WebFormUrlPart + "response=form&swt=" + sessionid + "&lng=" + (FrmLogin.SwtLng ?? "zh-cn") + "&source=swt&cachefirst=1" + filePath;
                        // _parentForm.ExecuteJavascript(string.Format("Show('{0}')", HttpUtility.JavaScriptStringEncode(url2)), "JS_CreateForm_Callback()");
                    // }
                    // catch (Exception ex)
                    // {
                        // ErrorLog.AddErrorLog(ex);
                    // }
                    // The success alert is shown even when opening the form threw, because that
                    // exception is only logged.
                    // _parentForm.ExecuteJavascript("swal('创建成功了.')");

                // });

                            
            }
            catch (Exception ex)
            {
                // Any exception in the try block, including a refused session in
                // VerifyChatAndSite, ends in this failure alert.
                _parentForm.ExecuteJavascript("swal('创建失败.')");
                errMsg = ex.Message;
            }
        }
    }

}
