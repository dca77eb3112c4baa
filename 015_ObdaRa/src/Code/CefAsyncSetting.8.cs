/*
 * Handlers called from the embedded Chromium page, each taking an optional JSON string as its
 * first argument and returning at once when that argument is missing or empty. The real work runs
 * in a delegate passed to ReParentToMain; any answer for the page is written to returnValue inside
 * that delegate. SetSetting stores the settings in Config.Ini, posts them to the main server and
 * writes the returned id back into page script. The account and app handlers forward the parsed
 * JSON to MainServer and call GetKaiChangBai after a success (Code == 0); httpPost performs an
 * arbitrary POST described by the JSON.
 */
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;


namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// Merges page settings with AsApplication.Config, saves them to the INI file, uploads them
        /// and pushes the server's id back to the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsSetting_SetSetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var jObject = default(JObject);
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                jObject = ((string)e.Arguments[0]).ToJObject();
            }
            else
            {
                return;
            }
            // When ToJObject yields null for a non-empty string, nothing is saved or sent and
            // returnValue stays untouched.
            var isFirst = (jObject == null);
            if (isFirst == false)
            {
                ReParentToMain(() =>
                {
                    // A request without AppList keeps the current config list, so the saved data
                    // always contains one; a supplied list replaces the config list.
                    if (jObject["AppList"] == null)
                    {
                        jObject["AppList"] = AsApplication.Config.AppList;
                    }
                    else
                    {
                        AsApplication.Config.AppList = ((JArray)jObject["AppList"]);
                    }
                    // Defaulting MainServerHost to an empty string makes the check below always
                    // pass, so the config host is overwritten each time: {"SiteID":3} sets it to
                    // "".
                    if (jObject["MainServerHost"] == null)
                    {
                        jObject["MainServerHost"] = "";
                    }
                    // Saved before QRCode and QRScale are removed below, so the stored data still
                    // holds them.
                    DALDELIO.IniFile("Config.Ini").SetValue("Setting", "Data", jObject.ToString(Newtonsoft.Json.Formatting.None, null));
                    if (jObject["MainServerHost"] != null)
                    {
                        AsApplication.Config.MainServerHost = (string)jObject["MainServerHost"];
                    }
                    // A missing SiteID resets the config to 0; a present SiteID does not change
                    // the config value here.
                    if (jObject["SiteID"] == null)
                    {
                        AsApplication.Config.SiteID = 0;
                    }
                    var aa = new HttpClass();
                    aa.PostMode = 2;//json
                    aa.AddPostKey("AppList", AsApplication.Config.AppList.ToString());
                    aa.AddPostKey("MainServerHost", AsApplication.Config.MainServerHost);
                    aa.AddPostKey("SiteID", AsApplication.Config.SiteID.ToString());
                    // The file is attached only for a non-empty QRCode string; both keys are then
                    // dropped from jObject.
                    if (jObject["QRCode"] != null)
                    {
                        if (((string)jObject["QRCode"]).IsNotEmpty())
                        {
                            string fileName = (string)jObject["QRCode"];
                            aa.AddPostFile("QRCode", fileName);
                            double QRScale = ((double?)jObject["QRScale"]) ?? 0;
                            jObject.Remove("QRCode");
                            jObject.Remove("QRScale");
                        }
                    }
                    // The host is concatenated directly with the path, so it must end with the
                    // separator the path needs.
                    var r = aa.GetUrl(AsApplication.Config.MainServerHost + "Index/wechat/apiSaveAppSetting");
                    var aaa = r.ToJObject(true);

                    // Falls back to "Setting", giving script such as "SettingRow.id=12" when the
                    // server answers with id 12; the cast of aaa["id"] requires that field in the
                    // response.
                    string id="Setting";
                    if (jObject["id"] != null)
                    {
                        id = (string)jObject["id"];
                    }
                    HostWindow.frmMain.ExecuteJavascript(id+"Row.id=" + ((int)aaa["id"])+"", "");
                    ReParentToMain(() =>
                    {
                        GetKaiChangBai();
                    });
                    // Set only after the upload and script call have finished.
                    this.returnValue = "ok";
                });
            }
        }

        /// <summary>
        /// Ignores its arguments and only reruns GetKaiChangBai.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AsSetting_RefreshKaiChangBai(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ReParentToMain(() => { GetKaiChangBai(); });
        }

        /// <summary>
        /// Deletes an account through MainServer; unlike the handlers below, it never sets
        /// returnValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_DelKFAccount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {
                // On success the page's getKfList is run before GetKaiChangBai, so the page list
                // updates even if the refresh is slow.
                var data_res = MainServer.DelKFAccount(data);
                if (data_res.Code == 0)
                {
                    //更新人工客服列表
                    HostWindow.frmMain.ExecuteJavascript("getKfList()", "");
                    GetKaiChangBai();
                }
            });
        }
        /// <summary>
        /// Asks MainServer for an account URL and returns its Info text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_GetKFAccountUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {
                var data_res = MainServer.GetKFAccountUrl(data);
                if (data_res.Code == 0)
                {
                    GetKaiChangBai();
                }
                // Info is returned whatever the Code, so the page also receives the failure
                // message.
                this.returnValue = data_res.Info;
            });
            return;
        }
        /// <summary>
        /// Creates an account URL through MainServer and returns Info for both success and failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_CreateKFAccountUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {
                var data_res = MainServer.CreateKFAccountUrl(data);
                if (data_res.Code == 0)
                {
                    GetKaiChangBai();
                }
                this.returnValue = data_res.Info;
            });
        }

        /// <summary>
        /// Adds an app through MainServer, refreshes on Code 0 and returns Info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_AddApp(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {
                var data_res = MainServer.AddApp(data);
                if (data_res.Code == 0)
                {
                    GetKaiChangBai();
                }
                this.returnValue = data_res.Info;
            });
        }


        /// <summary>
        /// Deletes an app through MainServer, refreshes on Code 0 and returns Info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_DeleteApp(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {
                var data_res = MainServer.DeleteApp(data);
                if (data_res.Code == 0)
                {
                    GetKaiChangBai();
                }
                this.returnValue = data_res.Info;
            });
        }

        /// <summary>
        /// Runs a POST described by the JSON: PostMode, postData and url.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MainServer_httpPost(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty((string)e.Arguments[0]))
            {
                return;
            }
            var data = ((string)e.Arguments[0]).ToJObject(true);

            ReParentToMain(() =>
            {

                var aa = new HttpClass();
                // Casting data["PostMode"] to int requires the key; a value of 2 selects JSON
                // posting, and any other value leaves HttpClass at its default mode.
                if ((int)data["PostMode"] == 2)
                {//json
                    aa.PostMode = 2;
                }
                // Only an object yields form keys, and each value is cast to string; a missing or
                // non-object postData sends no keys.
                JObject this_postData = (data["postData"] as JObject);
                if (this_postData != null)
                {
                    var keys = this_postData.Properties();
                    foreach (var key in keys)
                    {
                        aa.AddPostKey(key.Name, (string)key.Value);
                    }
                }

                var ress = aa.GetUrl((string)data["url"]);

                // The response is handed back to the page as a string.
                this.returnValue = ress.ToObjectString();
            });
        }

    }
}
