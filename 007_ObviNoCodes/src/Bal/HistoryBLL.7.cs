/*
 * Runs a history sync requested by the embedded page and reports back to it. It starts the sync
 * server, syncs fan data for one account or for every listed one, loads the history, and always
 * answers the page with a result object, even on failure.
 */
using ObviNo.Codes.Common;
using ObviNo.Codes.Model;
using ObviNo.Codes.Pool;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    internal partial class HistoryBLL : JSObject
    {
        public void dwcSyncHistory(string para)
        {
            JObject redata = new JObject();
            bool isOk = false;
            string str = "";
            try
            {
                // A non-empty return is an error message; throwing it jumps to the catch, and str
                // keeps the text for Msg.
                str = StartSyncDataServer();
                if (str.IsNotEmpty())
                {
                    throw new Exception(str);
                }
                var m = para.ToJObject(true);
                var o = m["openID"].ToObjectString();
                // An empty or absent openID means every app in WeChatList is synced.
                if (!string.IsNullOrEmpty(o))
                {
                    StartSynsFansData(o);
                }
                else
                {
                    var list = AsApplication.WeChatList.GetList();
                    foreach (var item in list)
                    {
                        StartSynsFansData(item.AppId);
                    }
                }
                int count;
                var data = GetHistory(para, out count);
                redata.Add("data", data);
                redata.Add("chlidCount", count);
                isOk = true;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, ObviNo.Codes.Common.NoKey.SyncDBERrorKey);
            }
            // These fields are added outside the try, so every call gets a reply. Msg carries only
            // the server start error; other failures send IsSuccess false with an empty Msg.
            redata.Add("IsSuccess", isOk);
            redata.Add("Msg", str);
            Chromium.CfxBrowser browser = pForm.Chromium.Browser;
            Chromium.CfxFrame frame = browser.GetFrame(NoKey.NoSocketFrame);
            // JsonConvert.ToString with a single quote wraps each value as an escaped
            // single-quoted JavaScript literal, so quotes inside the JSON cannot break the script.
            frame.ExecuteJavaScript($"{NoKey.OnChromeVisitEvent}({JsonConvert.ToString(redata.ToString(), '\'')},{JsonConvert.ToString(NoKey.GetWxHistoryCallback, '\'')})");
        }
    }
}
