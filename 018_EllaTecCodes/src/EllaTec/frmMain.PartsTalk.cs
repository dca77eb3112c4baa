using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// What the receiver (WndProc, frmMain.8) does with a part's message {msgtype, msgtext{action, text}, sendid,
        /// callbackfunction, formid}, as the parts send it and as EllaTec's own members read it:
        /// openappcallback / closeappcallback record and drop the part's open window in AsApplication.DicOtherAppOpenInfo
        /// (the launchers read it as appname -> site+user, FindServiceWindow as appname+site+user -> window handle);
        /// getoperators answers the seat's operator names to sendid under the part's callback name (its WndProc reads
        /// "operators"); a history-sync request (an EnumDownHistoryType name, CymeRia's CymeRiaSyncLRData ...) starts
        /// ModSwtDownHistory.StartDownload for the seat over the ticks it sends.
        /// </summary>
        private void DoPartsMessage(JObject message)
        {
            JToken msgtext = message["msgtext"];
            JObject body = msgtext as JObject ?? Convert.ToString(msgtext).ToJObject(false);
            if (body == null)
            {
                return;
            }
            string action = Convert.ToString(body["action"]);
            JObject text = Convert.ToString(body["text"]).ToJObject(true);
            string siteid = Convert.ToString(text["siteid"] ?? text["websiteid"]);
            string userid = Convert.ToString(text["userid"] ?? text["loginname"]);
            string appname = Convert.ToString(text["appname"] ?? message["msgtype"]);
            switch (action)
            {
                case "openappcallback":
                    AsApplication.DicOtherAppOpenInfo[appname] = siteid + userid;
                    string formid = Convert.ToString(text["formid"] ?? message["formid"]);
                    if (!string.IsNullOrEmpty(formid))
                    {
                        AsApplication.DicOtherAppOpenInfo[appname + siteid + userid] = formid;
                    }
                    return;
                case "closeappcallback":
                    if (AsApplication.DicOtherAppOpenInfo.ContainsKey(appname) && AsApplication.DicOtherAppOpenInfo[appname] == siteid + userid)
                    {
                        AsApplication.DicOtherAppOpenInfo.Remove(appname);
                    }
                    AsApplication.DicOtherAppOpenInfo.Remove(appname + siteid + userid);
                    return;
                case "getoperators":
                    ModSwtPoolSyncItem seat = AsApplication.SwtTaskList.Get(siteid, userid);
                    JArray operators = new JArray();
                    if (seat != null)
                    {
                        foreach (ModSwtOperatorStatesItem item in seat.SwtOperatorList.GetList())
                        {
                            operators.Add(item.OperatorName);
                        }
                    }
                    JObject answer = new JObject { { "operators", operators.ToString(Formatting.None) } };
                    ErrorLog.AddLog("getoperators " + siteid + " " + userid + " -> " + message["sendid"] + " " + message["callbackfunction"] + ": " + answer.ToString(Formatting.None));
                    AppSendParaUtil.SendToLRAppPara(Convert.ToString(message["sendid"]), Convert.ToString(message["callbackfunction"]), answer.ToString(Formatting.None));
                    return;
            }
            EnumDownHistoryType historyType;
            if (Enum.TryParse(action, out historyType) && !action.All(char.IsDigit))
            {
                ModSwtPoolSyncItem seat = AsApplication.SwtTaskList.Get(siteid, userid);
                long start = BelnoRix.ToLong(Convert.ToString(text["startTime"] ?? text["starttime"]));
                long end = BelnoRix.ToLong(Convert.ToString(text["endTime"] ?? text["endtime"]));
                if (seat == null || seat.SwtLoginResult == null)
                {
                    ErrorLog.AddLog("history sync request (" + action + " " + siteid + " " + userid + "): no signed-in seat");
                    return;
                }
                ModSwtDownHistory.StartDownload(historyType, new DateTime(start), new DateTime(end), seat);
            }
        }
    }
}
