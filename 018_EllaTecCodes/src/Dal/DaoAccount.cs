using System;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The client account's side of the service centre (SystemPara.HostServiceCenter): the seats bound to the signed-in
    /// account, its login record, notices, function usage counts and action records. The class stood nowhere in the
    /// repo; written from its callers (CefAsyncAccounts, DaoLoginServer, ModFunctionDataList, ActionDataInfoUtil,
    /// CommonTask). The centre answers JSON {"code":"0000","data":...}; any other code is a refusal with "msg".
    /// </summary>
    public class DaoAccount
    {
        private static string Url(string path) => "http://" + SystemPara.HostServiceCenter.TrimEnd('/') + "/account/" + path;

        private static string AccountPara()
        {
            return "account=" + HttpUtility.UrlEncode(AsApplication.UserInfo.AccountUserID ?? "")
                + "&sn=" + HttpUtility.UrlEncode(AsApplication.UserInfo.AccountSN ?? "");
        }

        /// <summary>Posts to the centre; true when it answers code "0000". data: its "data" value; message: its "msg".</summary>
        private static bool Post(string path, string body, out JToken data, out string message)
        {
            data = null;
            string text = HttpUtil.SendHttpPost(Url(path), AccountPara() + (string.IsNullOrEmpty(body) ? "" : "&" + body));
            JObject jo = BelnoRix.ToJObject(text, false);
            if (jo == null)
            {
                message = "服务器连接失败";
                return false;
            }
            message = BelnoRix.ToObjectString(jo["msg"]);
            data = jo["data"];
            return BelnoRix.ToObjectString(jo["code"]) == "0000";
        }

        /// <summary>
        /// The client sign-in that Program waits for (frmLogin.JsLogin and the auto sign-in with the start arguments): the
        /// account and password go to the centre's "login" alone (the account is not signed in yet, so no AccountPara). On
        /// code "0000" AsApplication.UserInfo is filled from data {userid, siteid, sn, sites} and the default seat state is online,
        /// and each bound seat of sites [{siteid, userid, pwd}] joins the seat pool;
        /// otherwise false with the centre's msg.
        /// </summary>
        public static bool Login(string account, string password, out string message)
        {
            string text = HttpUtil.SendHttpPost(Url("login"), "account=" + HttpUtility.UrlEncode(account ?? "") + "&pwd=" + HttpUtility.UrlEncode(password ?? ""));
            JObject jo = BelnoRix.ToJObject(text, false);
            if (jo == null)
            {
                message = "服务器连接失败";
                return false;
            }
            message = BelnoRix.ToObjectString(jo["msg"]);
            if (BelnoRix.ToObjectString(jo["code"]) != "0000")
            {
                return false;
            }
            JToken data = jo["data"];
            AsApplication.UserInfo.AccountUserID = BelnoRix.ToObjectString(data?["userid"]);
            AsApplication.UserInfo.AccountSiteID = BelnoRix.ToObjectString(data?["siteid"]);
            AsApplication.UserInfo.AccountSN = BelnoRix.ToObjectString(data?["sn"]);
            AsApplication.UserInfo.LoginTime = DateTime.Now;
            AsApplication.UserInfo.LoginStatus = (int)Model.Enum.EnumSwtActKind.OnLine;
            // the seats bound to the account (BindSite) come with the answer: DaoLoginServer signs them in at start
            foreach (JToken seat in data?["sites"] ?? new JArray())
            {
                string siteid = BelnoRix.ToObjectString(seat["siteid"]);
                string userid = BelnoRix.ToObjectString(seat["userid"]);
                if (AsApplication.SwtTaskList.Get(siteid, userid) == null)
                {
                    AsApplication.SwtTaskList.Add(new ModSwtPoolSyncItem()
                    {
                        BindAccountTime = DateTime.Now, LoginType = Model.Enum.EnumLoginType.AccountLogin, SiteId = siteid, UserID = userid,
                        Password = BelnoRix.ToObjectString(seat["pwd"]), Host = Common.SwtHost.SwtServerHostUtil.ChecKServerUrl(siteid),
                        State = AsApplication.UserInfo.LoginStatus
                    });
                }
            }
            // the signed-in account's own settings file (LocalDataPath\<site>\ellaTec<user>_Config.xml): read, and put in force;
            // nothing else loads it, and without it the settings pages save nothing (AccountConfigClass.IsReady)
            if (!string.IsNullOrEmpty(AsApplication.UserInfo.AccountUserID))
            {
                AccountConfigClass.Load();
                AccountConfigClass.InitSystemSettingInfo();
            }
            // frmMain's Shown reads the account platform's answer (a refusal is shown there)
            AsApplication.AccountPlatformLoginResult = Tuple.Create(!string.IsNullOrEmpty(AsApplication.UserInfo.AccountUserID), message);
            return AsApplication.AccountPlatformLoginResult.Item1;
        }

        /// <summary>Binds a seat that signed in on the accounts page to the client account, so that it signs in again at start.</summary>
        public static bool BindSite(string siteid, string userid, string pwd, out string message)
        {
            return Post("bindsite", "siteid=" + HttpUtility.UrlEncode(siteid) + "&userid=" + HttpUtility.UrlEncode(userid)
                + "&pwd=" + HttpUtility.UrlEncode(pwd), out _, out message);
        }

        /// <summary>Unbinds a seat from the client account and takes it out of the seat pool.</summary>
        public static bool DeleteSite(string siteid, string userid, out string message)
        {
            if (!Post("deletesite", "siteid=" + HttpUtility.UrlEncode(siteid) + "&userid=" + HttpUtility.UrlEncode(userid), out _, out message))
            {
                return false;
            }
            AsApplication.SwtTaskList.Remove(siteid, userid);
            return true;
        }

        /// <summary>Records which seats are signed in after the start-up sign-in (DaoLoginServer).</summary>
        public static void SaveLoginData()
        {
            JArray seats = new JArray();
            foreach (ModSwtPoolSyncItem item in AsApplication.SwtTaskList.GetList())
            {
                seats.Add(new JObject { ["siteid"] = item.SiteId, ["userid"] = item.UserID, ["result"] = item.SwtLoginResult.Result });
            }
            if (!Post("savelogin", "data=" + HttpUtility.UrlEncode(seats.ToString(Formatting.None)), out _, out string message))
            {
                ErrorLog.AddLog("保存登录记录失败：" + message);
            }
        }

        /// <summary>The service centre's notice (公告) text for the client; empty when there is none.</summary>
        public static string GetGongGao()
        {
            return Post("notice", "", out JToken data, out _) ? BelnoRix.ToObjectString(data) : string.Empty;
        }

        /// <summary>Sends the click and chat counts of every seat's functions (ModFunctionDataList).</summary>
        public static void SaveFunctionData()
        {
            JArray counts = new JArray();
            foreach (ModSwtPoolSyncItem item in AsApplication.SwtTaskList.GetList())
            {
                foreach (ModFunctionDataItem f in item.SwtFunctionDataList.GetList())
                {
                    counts.Add(new JObject { ["siteid"] = item.SiteId, ["userid"] = item.UserID, ["function"] = (int)f.FunctionType, ["click"] = f.ClickCount, ["chat"] = f.ChatCount });
                }
            }
            Post("functiondata", "data=" + HttpUtility.UrlEncode(counts.ToString(Formatting.None)), out _, out _);
        }

        /// <summary>Takes the function counts that the centre holds (a JArray of {siteid, userid, function, click, chat}) into the seats.</summary>
        public static void UpdateFunctionData(JArray data)
        {
            foreach (JToken row in data ?? new JArray())
            {
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(BelnoRix.ToObjectString(row["siteid"]), BelnoRix.ToObjectString(row["userid"]));
                if (item == null) continue;
                int function = BelnoRix.ToInt(row["function"]);
                foreach (ModFunctionDataItem f in item.SwtFunctionDataList.GetList())
                {
                    if ((int)f.FunctionType == function)
                    {
                        f.ClickCount = BelnoRix.ToInt(row["click"]);
                        f.ChatCount = BelnoRix.ToInt(row["chat"]);
                    }
                }
            }
        }

        /// <summary>Sends the saved action records (ActionDataInfoUtil).</summary>
        public static void SaveActionToServer(JArray data)
        {
            if (!Post("action", "data=" + HttpUtility.UrlEncode((data ?? new JArray()).ToString(Formatting.None)), out _, out string message))
            {
                ErrorLog.AddLog("上传操作记录失败：" + message);
            }
        }
    }
}
