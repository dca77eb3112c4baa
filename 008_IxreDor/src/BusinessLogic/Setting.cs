/*
 * Connects three page functions to settings work and holds static routines that post settings to
 * the QuickApp services. The JavaScript handlers do no work themselves: each wraps its argument in
 * a ModThreadBack with a task name and queues it on the shared background thread, so the callback
 * returns at once. SetDoMainUrlServer posts a domain URL for the site and caches it in PublicClass
 * on success. SetbettingServer posts the settings JSON and looks up the bind QR id. From the
 * setting flags it builds two jQuery snippets, which it stores through SettingManage.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons.SetBindInfo;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace IxreDor.BusinessLogic
{
    internal class Setting : JSObject
    {
        /// <summary>
        /// The owning form, kept for the lifetime of the registered handlers.
        /// </summary>
        private frmMain pForm;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Setting(frmMain parentForm)
        {
            pForm = parentForm;
            // The quoted strings are the names page script calls; the work is chosen later by the
            // TaskName strings set in each handler.
            base.AddFunction("getbetting").Execute += new CfrV8HandlerExecuteEventHandler(Getbetting);
            base.AddFunction("setbetting").Execute += new CfrV8HandlerExecuteEventHandler(Setbetting);
            base.AddFunction("SetDoMainUrl").Execute += new CfrV8HandlerExecuteEventHandler(SetDoMainUrl);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Getbetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Nothing is queued for an expired site or when isAdmin is the text "0", and the page
            // gets no reply in either case.
            if (PublicClass.isSitePastDue)
            {
                return;
            }
            if (PublicClass.isAdmin == "0")
            {
                return;
            }
            string param = "";
            // No page argument is read here, so the task parameter is always empty.
            ModThreadBack s = new ModThreadBack();
            s.TaskName = "InitCompanyBaseInfo";
            s.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Setbetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The first argument must be present; its text is queued unchanged as the task
            // parameter.
            string param = ((object)e.Arguments[0]).ToString();
            ModThreadBack s = new ModThreadBack();
            s.TaskName = "SetIconInfo";
            s.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDoMainUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The domain URL text from the first argument is the whole task parameter.
            string param = ((object)e.Arguments[0]).ToString();
            ModThreadBack s = new ModThreadBack();
            s.TaskName = "SetServerSetting";
            s.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(s);   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetDoMainUrlServer(string param)
        {
            bool falg = false;
            try
            {
                var Obj = new
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    url = param
                };

                string str = JsonConvert.SerializeObject(Obj);
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "/QuickAppServices/SetDoMainUrl.ashx";
                string response = HttpUtil.SendHttpPost(url, str);
                if (response.Length > 0)
                {
                    JObject json = JObject.Parse(response);
                    if (Convert.ToBoolean(json["success"]))
                    {
                        PublicClass.bratatoDoMainUrl = param;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                falg = false;
                ErrorLog.AddDebug("SetDoMainUrlServer" + ex.ToString());
            }
            return falg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetbettingServer(string param)
        {
            JObject paramObj = new JObject();
            JObject dataarr = new JObject();
            bool flag = false;
            string settingStr = "";
            string codeStr = "";
            string xylqaid = "";
            if (!string.IsNullOrEmpty(param))
            {
                // This parse runs before the try, so malformed JSON throws to the caller instead
                // of being logged; an empty param leaves an empty object.
                paramObj = JObject.Parse(param);
            }
            try
            {
                var Obj = new
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    setting = param
                };
                string str = JsonConvert.SerializeObject(Obj);
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "/QuickAppServices/SetSetting.ashx";
                string response = HttpUtil.SendHttpPost(url, str);
                JObject json = JObject.Parse(response);

                // The bind-code lookup runs before the save result is checked, so it is requested
                // even when the save is rejected.
                string qrcodeurl = PublicData.Instance.InitData.QuickApp_TuiSong_Server_URL+ "/RunPushServer/GetBindCodeInfo?webSiteId=" + PublicData.Instance.InitData.WebSiteID + "&isqa=false&editionId="+ PublicClass.editionid;

                string qrcoderesponse = HttpUtil.SendHttpGet(qrcodeurl);
                if (!string.IsNullOrWhiteSpace(qrcoderesponse))
                {
                    BindInfoRequestResultModel BindInfoRequestResultModel = JsonConvert.DeserializeObject<BindInfoRequestResultModel>(qrcoderesponse);
                    if (BindInfoRequestResultModel.errcode == 0)
                    {
                        // Only the first entry's qaid is used; a blank reply or a non-zero errcode
                        // leaves xylqaid empty, and the snippets embed that empty id.
                        xylqaid = BindInfoRequestResultModel.data[0].qaid;
                    }
                }


                // From here, flags match only the exact text "true"; a key missing from param
                // makes ToString throw, and the catch then returns false.
                if (Convert.ToBoolean(json["success"].ToString()))
                {
                    PublicClass.quickpara = param;
                    if (paramObj["showfreepic"].ToString() == "true")
                    {
                        // An editionid of "true" selects un-hiding by removing the lrfasthidden
                        // class instead of calling jQuery show().
                        if (PublicClass.editionid == "true")
                        {
                            settingStr += "$('.xylbtnpic').removeClass('lrfasthidden');";
                        }
                        else
                        {
                            settingStr += "$('.xylbtnpic').show();";
                        }

                        if (paramObj["isshowxyl"].ToString() == "true")
                        {
                            // Values pass through ToJsString so quotes inside them cannot end the
                            // literal; the QR code is created only if the qrcode element has no
                            // img yet.
                            settingStr += "$('#didscan').show(); $('#didlist').hide();if (document.getElementById('qrcode').getElementsByTagName('img').length==0){CreateQCode(" + ToJsString(PublicData.Instance.InitData.WebSiteID + "&isqa=false&qaid=" + xylqaid + "&editionId=" + paramObj["bratatoVersion"].ToString()) + ",'qrcode',110,'QRCodeToolFirst') ;}";

                        }
                        if (paramObj["quickbindxyl"].ToString() == "true" || paramObj["quickbindadmin"].ToString() == "true")
                        {
                            string tempclassstr = "";
                            // One tag is added per flag. For example, quickbindxyl true and
                            // quickbindadmin false give "xylquickbindxylxylquickbindnotxyl", which
                            // is sent as editionId.
                            if (paramObj["quickbindxyl"].ToString() == "true") tempclassstr += "xylquickbindxyl";
                            else tempclassstr += "xylquickbindnotxyl";

                            if (paramObj["quickbindadmin"].ToString() == "true") tempclassstr += "xylquickbindxyl";
                            else tempclassstr += "xylquickbindnotxyl";

                            // The iframe host comes from the "BindStepHost" setting through
                            // HostSetting, with a built-in fallback.
                            settingStr += "$('#didscan').hide();  $('#didlist').show();document.getElementById('didlist').innerHTML='<iframe src=\"" + HostSetting.Of("BindStepHost", "http://192.168.1.203:28020") + "/Mobile/UseStep2.html?siteid="+ PublicData.Instance.InitData.WebSiteID + "&isqa=false&qalistid=" + xylqaid + "&editionId="+ tempclassstr + "\" style=\"width:100%;height:200px;\"></iframe>';";
                        }

                        if (paramObj["isactiveqabtn"].ToString() == "true")
                        {
                            // codeStr is built only when isactiveqabtn is true; otherwise it is
                            // saved as an empty string. The button title is trimmed before
                            // quoting.
                            codeStr = "CreateQCode(" + ToJsString(xylqaid) + ",'qrcodesareaqaop',110," + ToJsString(paramObj["qabtntitle"].ToString().Trim()) + ");";
                            if (PublicClass.editionid == "true")
                            {
                                codeStr += "$('#qrcodesareaqaop').removeClass('lrfasthidden');";
                            }
                            else
                            {
                                codeStr += "$('#qrcodesareaqaop').show();";
                            }
                        }
                    }

                    // The two snippets are saved by separate SaveSettings calls, settingStr first.
                    // Either call returning result "0" sets flag, and empty snippets are saved
                    // too.
                    dataarr.Add("settingStr", settingStr);
                    if (dataarr.ToString() != "")
                    {
                        JObject yuyJObject = new SettingManage().SaveSettings(dataarr);
                        if (yuyJObject["result"].ToString() == "0")
                        {
                            flag = true;

                        }
                    }

                    // A fresh object is used so that the second save carries only codeStr.
                    dataarr = new JObject();
                    dataarr.Add("codeStr", codeStr);
                    if (dataarr.ToString() != "")
                    {
                        JObject yuyJObject = new SettingManage().SaveSettings(dataarr);
                        if (yuyJObject["result"].ToString() == "0")
                        {
                            flag = true;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("SetbettingServer" + ex.ToString());
            }
            return flag;
        }

        /// <summary>
        /// Produces a single-quoted JavaScript string literal with escaping. Null becomes '', and
        /// it's becomes 'it\'s'.
        /// </summary>
        private static string ToJsString(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty, '\'');
        }
    }
}
