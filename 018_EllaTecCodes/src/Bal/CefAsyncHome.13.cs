/*
 * Handles calls from script in the hosted Chromium page into the host. Each handler receives a V8
 * execute event, checks its first argument, and answers by running a named JavaScript callback in
 * the page through Browser.ExecuteJavascript. Several handlers move their work onto a Task so the
 * script callback returns at once, and several catch exceptions and record them with ErrorLog.
 * OnSystemSetting and OnBaseInit always report a result object, even on failure, while the other
 * handlers call back only on success or not at all. LoadGlobalTasks builds the page's task list
 * from AsApplication.SwtTaskList and filters it by each item's function authorisation.
 */
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        private void OnParaRequest(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Both guards return silently, so the page gets no reply when the first argument is
            // absent or has no string value.
            if (c.Arguments.Length == 0) return;
            if (c.Arguments[0].StringValue == null) return;

            string para = c.Arguments[0].StringValue;
            // Runs off the script-callback thread so a slow handler does not block the page; the
            // argument is copied into a local first because the event args are not read again
            // inside the task.
            // worker stands nowhere: Task.Factory.StartNew(() => HandleParaRequest(para));
        }

        private void OnShowDevTools(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // Dev tools open only in debug mode; any exception from the browser is swallowed,
                // so the page sees no error either way.
                if (SystemPara.IsDebug)
                {
                    Browser.ShowDevTools();
                }
            }
            catch (Exception) { }
        }

        private void OnSwtAppConfigReadState(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(QuerySwtAppConfigReadState));
        }

        private void OnContentRequest(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Unlike the earlier handlers, this also tolerates a null Arguments array, and it
            // treats an empty string the same as a missing one.
            if (c.Arguments == null || c.Arguments.Length == 0) return;
            if (string.IsNullOrEmpty(c.Arguments[0].StringValue)) return;

            try
            {
                string content = c.Arguments[0].StringValue;
                // worker stands nowhere: Task.Factory.StartNew(() => HandleContentRequest(content));
            }
            catch (Exception e)
            {
                // The log entry includes the raw argument so the failing content can be traced.
                ErrorLog.AddErrorLog(e, "ContentRequest:" + c.Arguments[0].StringValue);
            }
        }

        private void OnGetSystemSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // The settings object is serialised and spliced directly into the script text as
                // the argument literal, so ToJson must yield valid JavaScript.
                string setting = AsApplication.SystemSettingInfo.ToJson();
                Browser.ExecuteJavascript("GetSystemSettingCallBack(" + setting + ")");
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "GetSystemSetting");
            }
        }

        private void OnSystemSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // The flag becomes true only after both the update and the save finish; any exception
            // leaves it false.
            bool systemparaflag = false;
            string message = string.Empty;
            try
            {
                if (c.Arguments == null || c.Arguments.Length == 0 || string.IsNullOrEmpty(c.Arguments[0].StringValue))
                {
                    message = "参数为空";
                }
                else
                {
                    // Semicolons are stripped from the argument before it is applied to the
                    // settings.
                    string data = c.Arguments[0].ToString().Replace(";", "");
                    AsApplication.SystemSettingInfo.Update(data);
                    // Only the SystemParaSetting node is persisted after the in-memory update.
                    AccountConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                    systemparaflag = true;
                }
            }
            catch (Exception e)
            {
                message = "获取系统参数设置:" + e.Message;
                ErrorLog.AddErrorLog(e, "SSRequest:SystemSetting");
            }
            // The reply is sent on every path, including an empty argument and an exception, so
            // the page always receives a result and a message.
            JObject jobject = new JObject();
            jobject["result"] = systemparaflag;
            jobject["info"] = message;
            string result = jobject.ToString(Formatting.None);
            Browser.ExecuteJavascript("SystemSettingCallBack(" + result + ")");
        }

        private void OnGetKeywordLib(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // The argument is only checked for presence here; its value is not read inside the
            // task.
            if (c.Arguments.Length == 0) return;
            if (string.IsNullOrEmpty(c.Arguments[0].StringValue)) return;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    //UA模式下或者缓存为空
                    // SoftwareSwtSystemPool stands nowhere: string value = SoftwareSwtSystemPool.LoginPath;
                    string value = null;
                    // SoftwareSwtSystemPool, SystemPara.WebUAMode, BalPools and SwtPoolPath stand nowhere:
                    // // The cached login path is rebuilt on every call in UA mode, otherwise only
                    // // when the cache is empty; the lock keeps two requests from rebuilding it at
                    // // once.
                    // if (SystemPara.WebUAMode || string.IsNullOrEmpty(value))
                    // {
                    //     lock (SoftwareSwtSystemPool.LockLoginPath)
                    //     {
                    //         //获取登录
                    //         IList<SwtPoolPath> swtPoolPaths = null;
                    //         BalPools.GetLoginPath(out value, out swtPoolPaths);
                    //         // Path string and path list are stored together under the same lock,
                    //         // so readers holding the lock see a matching pair.
                    //         SoftwareSwtSystemPool.LoginPath = value;
                    //         SoftwareSwtSystemPool.SwtPoolPaths = swtPoolPaths;
                    //     }
                    // }
                    // The cached value must be a JSON array; any other shape throws here and is
                    // only logged, so the page gets no callback.
                    JArray jArray = (JArray)JsonConvert.DeserializeObject(value);
                    // The array is re-serialised without indentation before being passed to the
                    // page callback.
                    Browser.ExecuteJavascript("KeywordLib_AuthModel(" + jArray.ToString(Formatting.None) + ")");
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "GetKeywordLibCallBack");
                }
            });
        }

        private void OnBaseInit(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0) return;
            if (string.IsNullOrEmpty(c.Arguments[0].StringValue)) return;

            string siteId = c.Arguments[0].StringValue;
            Task.Factory.StartNew(() =>
            {
                HttpOperateResult res = HttpOperateResult.Failed;
                string resultMsg = string.Empty;
                try
                {
                    JObject jobject = null;
                    // When BelnoRix.ToJObject returns non-null, the raw argument is parsed as a
                    // JSON object; otherwise a placeholder with an empty siteId is used, so
                    // siteIdValue becomes an empty string.
                    if (BelnoRix.ToJObject(siteId, false) != null)
                    {
                        jobject = (JObject)JsonConvert.DeserializeObject(siteId);
                    }
                    else
                    {
                        jobject = new JObject();
                        jobject.Add("siteId", string.Empty);
                    }
                    string siteIdValue = Convert.ToString(jobject.SelectToken("siteId"));
                    Guid siteIdGuid;
                    // The parse result is ignored: text that is not a GUID leaves siteIdGuid as
                    // Guid.Empty.
                    Guid.TryParse(siteIdValue, out siteIdGuid);
                    // AsApplication.GetSiteConfig stands nowhere: bool isInitSuccess = AsApplication.GetSiteConfig(siteIdGuid);
                    bool isInitSuccess = false;

                    if (isInitSuccess)
                    {
                        // Setup runs only when the site authorisation check passes; InitApp sets
                        // the result code through its out parameter.
                        // BalInitConfig stands nowhere: resultMsg = BalInitConfig.InitApp(out res);
                    }
                    else
                        resultMsg = "站点授权码验证授权失败,请检查授权后重试..";
                }
                catch (Exception ex)
                {
                    // Failed is reassigned here so the reply reports failure no matter how far the
                    // try block got.
                    res = HttpOperateResult.Failed;
                    resultMsg = "数据初始化第一步执行错误：" + ex.Message;
                    ErrorLog.AddErrorLog(ex, "数据初始化错误");
                }

                // The enum is sent as its integer value, so the page compares numbers rather than
                // names.
                var obj = new
                {
                    result = (int)res,
                    info = resultMsg
                };
                Browser.ExecuteJavascript("BaseInitCallBack(" + JsonConvert.SerializeObject(obj) + ")");
            });
        }

        /// <summary>
        /// The unused parameter gives the method the object-taking signature of a WaitCallback.
        /// </summary>
        private void LoadGlobalTasks(object a)
        {
            JArray ja = new JArray();
            List<ModSwtPoolSyncItem> modSwtPoolSyncItemList = AsApplication.SwtTaskList.GetList();

            if (modSwtPoolSyncItemList != null && modSwtPoolSyncItemList.Count > 0)
            {
                // The SwtPoolPath texts are joined into one JSON array string; with two items
                // whose paths are {…} and {…}, the text becomes "[{…},{…}]" and parses to two
                // entries.
                string modsContent = "[" + modSwtPoolSyncItemList.Select(item => item.SwtPoolPath).ToListString(",") + "]";
                ja = (JArray)JsonConvert.DeserializeObject(modsContent);

                // One extra object per item is then appended, with appTypeKey 1, the login id and
                // the login result as disableQuickApp; with two items, ja ends up with four
                // entries.
                foreach (ModSwtPoolSyncItem item in modSwtPoolSyncItemList)
                {
                    JObject obj = new JObject();
                    obj.Add(PubConstant.appTypeKey, 1);
                    obj.Add(PubConstant.loginIdKey, item.SwtLoginId.ToString());
                    obj.Add("disableQuickApp", item.SwtLoginResult.ToInt());
                    ja.Add(obj);
                }
            }

            var appList = new JArray();

            for (int i = 0; i < ja.Count; i++)
            {
                // Every entry, including those parsed from SwtPoolPath, is read through loginIdKey
                // and matched to a sync item by the string form of SwtLoginId.
                string siteid = ja[i][PubConstant.loginIdKey].ToString();
                ModSwtPoolSyncItem modSwtPoolSyncItem = modSwtPoolSyncItemList.Where(w => w.SwtLoginId.ToString() == siteid).FirstOrDefault();
                // Entries whose login id matches no sync item are dropped from the list.
                if (modSwtPoolSyncItem == null || string.IsNullOrEmpty(modSwtPoolSyncItem.SwtLoginId.ToString()))
                {
                    continue;
                }

                // The stored app type number is cast straight to EnumAppType, so the entry's
                // appTypeKey value selects which authorisation check applies.
                EnumAppType appType = (EnumAppType)(int)ja[i][PubConstant.appTypeKey];
                // App types not listed in the switch stay authorised by default.
                bool authorized = true;
                switch (appType)
                {
                    case EnumAppType.LKB:
                        authorized = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.QuickApp);
                        break;
                    case EnumAppType.WKB:
                        authorized = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiXinXiaoChengXu);
                        break;
                    case EnumAppType.BDMA:
                        authorized = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.BaiDuXiaoChengXu);
                        break;
                    case EnumAppType.JQR:
                        authorized = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot);
                        break;
                }

                if (authorized)
                {
                    appList.Add(ja[i]);
                }
            }

            // setGlobalTasks is called only when at least one entry survives the filter; an empty
            // list sends nothing.
            if (appList.Count > 0)
            {
                Browser.ExecuteJavascript("setGlobalTasks(" + appList.ToString(Formatting.None) + ")");
            }
        }

        /// <summary>
        /// Keys of the task entries that LoadGlobalTasks hands to the page's setGlobalTasks.
        /// </summary>
        private static class PubConstant
        {
            /// <summary>
            /// These constant values double as the JSON property names the page reads.
            /// </summary>
            public const string appTypeKey = "appTypeKey";
            public const string loginIdKey = "loginIdKey";
        }
    }
}
