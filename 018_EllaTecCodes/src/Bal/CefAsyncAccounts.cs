/*
 * Lets the Chromium-embedded page manage chat-site accounts by registering named JavaScript
 * functions on this object that the page can call: log in, list, delete and set account state,
 * plus small queries for local data folders, login settings, history refresh and chat counts. The
 * small queries answer at once through the call's return value. Login, delete, state change, list
 * and operator data instead run on a pool or task thread and push a JSON result back by running a
 * script function in the "accounts" frame through the parent form. Every handler reads and updates
 * the shared collections on AsApplication (SwtTaskList, ChatList and others), so the account list
 * seen by the page reflects whatever those collections hold when the work runs.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Properties;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// JS回调C#方法（账号管理）
    /// </summary>
    public class CefAsyncAccounts : JSObject
    {
        /// <summary>
        /// Main window used to marshal dialogs onto the UI thread, update the tray icon and menu,
        /// and run the JavaScript callbacks that deliver the asynchronous results.
        /// </summary>
        private frmMain parentForm;

        /// <summary>
        /// Each AddFunction name becomes a function the page can call on this object, so renaming
        /// one breaks the matching script call. Handlers that need network or database work return
        /// nothing here and report later through ExecuteJavascript.
        /// </summary>
        public CefAsyncAccounts(frmMain parentForm)
        {
            this.parentForm = parentForm;

            AddFunction("DoLogin").Execute += DoLogin;
            AddFunction("DoGetList").Execute += DoGetList;
            AddFunction("DoDeleteSite").Execute += DoDeleteSite;
            AddFunction("DoSetState").Execute += DoSetState;
            AddFunction("DoFaceLogin").Execute += DoFaceLogin;

            //本地数据目录列表
            AddFunction("DoGetDongTaiList").Execute += (sender, e) =>
            {
                // Result stays an empty JSON array when there are no directories or when anything
                // fails, so the page always gets parseable JSON.
                var darray = new JArray();
                try
                {
                    string[] dirs = FileUtil.GetUsefulDirectories(SystemPara.LocalDataPath);
                    if (dirs != null && dirs.Length != 0)
                    {
                        // Walks the directories from last to first, so the returned list is in the
                        // reverse of the order GetUsefulDirectories gives.
                        for (int i = dirs.Length - 1; i >= 0; i--)
                        {
                            string siteid = dirs[i];
                            // The site id is the last 11 characters of each directory path, for
                            // example a path ending in \12345678901 yields "12345678901". A path
                            // shorter than 11 characters throws, which lands in the catch and
                            // empties the whole result.
                            siteid = siteid.Substring(siteid.Length - 11);

                            var item = new JObject();
                            item["siteid"] = siteid;
                            // Marks the folder that matches the saved website id so the page can
                            // preselect it; nothing is selected when no id is saved.
                            item["selected"] = BelnoRix.IsNotEmpty(Settings.Default.websiteid) && Settings.Default.websiteid == siteid;
                            darray.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "DoGetDongTaiList");
                    darray.Clear();
                }

                e.SetReturnValue(CfrV8Value.CreateString(darray.ToString(Formatting.None)));
            };

            //站点登录设置
            AddFunction("onModityMsgSetAutoReg").Execute += (sender, e) =>
            {
                var jobj = new JObject();
                // With no argument or an empty site id the page receives "{}" rather than null.
                if (e.Arguments.Length == 0 || BelnoRix.IsEmpty(e.Arguments[0].StringValue))
                {
                    e.SetReturnValue(CfrV8Value.CreateString(jobj.ToString(Formatting.None)));
                    return;
                }

                string siteid = e.Arguments[0].StringValue;
                jobj = DaoSwtSetting.GetLoginSetting(siteid, false);
                e.SetReturnValue(CfrV8Value.CreateString(jobj.ToString(Formatting.None)));
            };

            AddFunction("DoConnect").Execute += DoConnectUserLogin;

            //刷新历史数据
            AddFunction("showSwtRunFrameStyleMode").Execute += (sender, e) =>
            {
                // Only a single non-empty account ID is accepted; otherwise the call returns
                // without setting a return value.
                if (e.Arguments == null || e.Arguments.Length != 1 || BelnoRix.IsEmpty(e.Arguments[0].StringValue))
                {
                    return;
                }

                // An empty string returned to the page means the download was started; any other
                // text is the error to show.
                string message = "";
                try
                {
                    // Looks the account up by its task ID, not by site id, and requires it to be
                    // logged in before downloading.
                    var swtitem = AsApplication.SwtTaskList.GetItem(o => o.ID == e.Arguments[0].StringValue);
                    if (swtitem == null || BelnoRix.IsEmpty(swtitem.ID))
                    {
                        LrException.ThrowException(LrErrorMsg.NoSite);
                    }
                    if (!swtitem.SwtLoginResult.IsResultOK)
                    {
                        LrException.ThrowException("账号未登录");
                    }

                    if (TimestampHelper.IsLoggerActivity())
                    {
                        // Queues a download of the last 24 hours of history, from now minus one
                        // day to now, for the home-page refresh.
                        ModSwtDownHistory.StartDownload(EnumDownHistoryType.HomePageRefreshData, DateTime.Now.AddDays(-1), DateTime.Now, swtitem);
                    }
                    else
                    {
                        ModSwtDownHistory.StartDownload(EnumDownHistoryType.HomePageRefreshData, DateTime.Now.AddDays(-1), DateTime.Now, swtitem);
                    }
                }
                catch (LrException fex)
                {
                    // Messages from LrException are shown to the user as they stand, while
                    // unexpected exceptions are logged and replaced by the generic error text.
                    message = fex.Message;
                }
                catch (Exception ex)
                {
                    message = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "showSwtRunFrameStyleMode");
                }

                e.SetReturnValue(CfrV8Value.CreateString(message));
            };

            //会话数量
            AddFunction("DoGetChatCount").Execute += (sender, e) =>
            {
                // Defaults to the current user's site and account when the page passes no
                // arguments.
                string siteid = AsApplication.UserInfo.AccountSiteID;
                string oname = AsApplication.UserInfo.AccountUserID;

                if (e.Arguments != null && e.Arguments.Length != 0 && BelnoRix.IsNotEmpty(e.Arguments[0].StringValue))
                {
                    try
                    {
                        siteid = e.Arguments[0].StringValue;
                        // The second argument, when present and non-empty, overrides the operator
                        // name; when the resulting name is empty, the user ID of the first task
                        // for that site is used instead.
                        if (e.Arguments.Length > 1 && BelnoRix.IsNotEmpty(e.Arguments[1].StringValue))
                        {
                            oname = e.Arguments[1].StringValue;
                        }

                        if (BelnoRix.IsEmpty(oname))
                        {
                            var swtItem = AsApplication.SwtTaskList.GetItem(o => o.SiteId == siteid);
                            if (swtItem != null)
                            {
                                oname = swtItem.UserID;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Counts chats for the chosen site and operator whose Status, cast to int, is 5 or
                // 8; for example two chats at status 5 and one at 8 give 3.
                int count = AsApplication.ChatList.GetCountByExpression(o => o.AppID == siteid && o.Operator == oname && ((int)o.Status == 5 || (int)o.Status == 8));
                e.SetReturnValue(CfrV8Value.CreateInt(count));
            };
        }

        #region 账号登录
        /// <summary>
        /// Only the first argument is used: a JSON string that is handed off to the thread pool, so
        /// the page call returns at once and the outcome arrives through the callback script.
        /// </summary>
        private void DoLogin(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }

            string param = e.Arguments[0].StringValue.ToString();
            ThreadPool.QueueUserWorkItem(LoginFunc, param);
        }

        /// <summary>
        /// Runs on a pool thread. It validates the request, calls the server login, and on success
        /// creates or refreshes the account's sync task and saves its settings. On failure it
        /// reports why: a check code, a WeChat binding or verification step, or an error text.
        /// Whatever the outcome, it ends by calling AccountsForm._L_UcEvent_DataLoad with success,
        /// msg and any extra fields gathered in jobj.
        /// </summary>
        private void LoginFunc(object param)
        {
            var jobj = new JObject();
            bool success = false;
            string message = "";
            bool isRetried = false;

            try
            {
                // Request fields are siteid, userid, pwd, state, auth, wxcode and tel; a payload
                // that does not parse into a JSON object stops here with the empty-parameter
                // message.
                JObject jo = BelnoRix.ToJObject(BelnoRix.ToObjectString(param), false);
                if (jo == null)
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }

                string siteid = BelnoRix.ToObjectString(jo["siteid"]);
                string userid = BelnoRix.ToObjectString(jo["userid"]);
                string pwd = BelnoRix.ToObjectString(jo["pwd"]);
                string state = BelnoRix.ToObjectString(jo["state"]);
                // An empty state means the global login status is used, and isDefaultState also
                // forces a brand-new task to be created further down instead of reusing an
                // existing one.
                bool isDefaultState = BelnoRix.IsEmpty(state);
                if (isDefaultState)
                {
                    state = AsApplication.UserInfo.LoginStatus.ToString();
                }
                jobj.Add("isDefaultState", isDefaultState);

                string auth = BelnoRix.ToObjectString(jo["auth"]);
                string wxCode = BelnoRix.ToObjectString(jo["wxcode"]);
                string tel = BelnoRix.ToObjectString(jo["tel"]);

                if (userid.Length == 0 || siteid.Length == 0 || pwd.Length == 0 || state.Length == 0)
                {
                    LrException.ThrowException("账号、密码不能为空");
                }

                // The server host is resolved from the site id; an empty host means the site is
                // unknown and the login stops before any network call.
                string hostUrl = SwtServerHostUtil.GetSwtYiAiTao(siteid);
                if (hostUrl.Length == 0)
                {
                    LrException.ThrowException("未找到站点[" + siteid + "]");
                }

                string canLoginMsg;
                if (!OneSiteLogin.IsCanLogin(siteid, out canLoginMsg))
                {
                    LrException.ThrowException(canLoginMsg);
                }

                // These fixed credential pairs are refused locally without contacting the server.
                if ((userid == "test" && pwd == "test") || (userid == "admin" && pwd == "admin") || (userid == "guest" && pwd == "guest"))
                {
                    LrException.ThrowException("该账号禁止登录");
                }

                //需要强制修改密码
                if (userid == "123456" && pwd == "123456")
                {
                    AsApplication.isNeedForcePropModifyPWD = true;
                }
                else
                {
                    AsApplication.isNeedForcePropModifyPWD = false;
                }

                bool isNeedAuthByWX = false;
                string wxAppToken = "";
                ModSwtPoolLoginResult swtLoginResult = null;
                // Runs at most twice: the only continue is the single retry after a server
                // connection failure, and every other path breaks.
                while (true)
                {
                    swtLoginResult = DaoSwtServer.UserLogin(true, siteid, hostUrl, userid, pwd, state, auth, wxCode, tel, out isNeedAuthByWX, out wxAppToken);
                    if (swtLoginResult.IsResultOK)
                    {
                        if (AsApplication.isNeedForcePropModifyPWD)
                        {
                            try
                            {
                                // The dialog is shown from a separate task that marshals onto the
                                // UI thread with Invoke, so this login thread does not wait for
                                // the user to change the password before continuing.
                                new TaskFactory().StartNew(() =>
                                {
                                    parentForm.Invoke(new Action(() =>
                                    {
                                        var pwdParam = new JObject();
                                        pwdParam.Add("SiteID", siteid);
                                        pwdParam.Add("UserID", swtLoginResult.OName);
                                        parentForm.ShowDialogEditPasswordForm(pwdParam);
                                    }));
                                });
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.ShowDialogEditPasswordForm");
                            }
                        }

                        // A failed bind is only logged; the login still counts as successful.
                        if (!DaoAccount.BindSite(siteid, swtLoginResult.OName, pwd, out message))
                        {
                            ErrorLog.AddLog("绑定账号失败：" + message);
                        }

                        // With the default state every login builds a fresh task. Otherwise an
                        // existing task for this site and server-returned operator name is reused.
                        ModSwtPoolSyncItem swtItem = isDefaultState ? null : (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, swtLoginResult.OName);
                        if (swtItem == null)
                        {
                            swtItem = new ModSwtPoolSyncItem()
                            {
                                BindAccountTime = DateTime.Now
                                , LoginType = EnumLoginType.DirectLogin
                                , SiteId = siteid
                                , UserID = swtLoginResult.OName
                                , Password = ""
                                , State = BelnoRix.ToInt(state)
                                , IsWxLogin = BelnoRix.IsNotEmpty(wxCode)
                            };
                            swtItem.ActionInfo.Logintime = DateTime.Now;
                            swtItem.SetParentWindow(parentForm);
                            swtItem.StartTask();

                            //插入数据
                            AsApplication.SwtTaskList.Remove(swtItem.SiteId, swtItem.UserID);
                            AsApplication.SwtTaskList.Add(swtItem);
                        }
                        else
                        {
                            // A reused task keeps its identity but takes the new session value MA,
                            // state and WeChat flag, then has its task started again.
                            swtItem.SN = swtLoginResult.MA;
                            swtItem.State = BelnoRix.ToInt(state);
                            swtItem.IsWxLogin = BelnoRix.IsNotEmpty(wxCode);
                            swtItem.ActionInfo.Logintime = DateTime.Now;
                            swtItem.SetParentWindow(parentForm);
                            swtItem.StartTask();
                        }

                        // The task ID lets the page match the result to the account row it shows.
                        jobj.Add("id", swtItem.ID);

                        DaoSwtServer.InitLoginData(hostUrl, siteid, swtLoginResult.OName, swtLoginResult);
                        DaoSwtSetting.SaveSiteidUserSets(swtItem, true);

                        //设置默认选中当前站点
                        if (!AsApplication.SystemSettingInfo.SessionFilter_SiteID.Contains(siteid))
                        {
                            var settingInfo = AsApplication.SystemSettingInfo;
                            settingInfo.SessionFilter_SiteID = settingInfo.SessionFilter_SiteID + (AsApplication.SystemSettingInfo.SessionFilter_SiteID.Length == 0 ? "" : ",") + siteid;
                            AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SessionFilter);
                        }

                        jobj.Add("swtItem", swtItem.GetLoginJson());

                        success = true;

                        // The key is built from the requested userid, not the server's OName, so
                        // it matches entries stored under the name the user typed.
                        string otherAppKey = "OtherApp_" + siteid + userid;
                        if (AsApplication.DicOtherAppOpenInfo.ContainsKey(otherAppKey))
                        {
                            AsApplication.DicOtherAppOpenInfo.Remove(otherAppKey);
                        }
                        break;
                    }

                    // A check-code URL ends the attempt with Type "checkCode" so the page can show
                    // the code image; msg stays empty.
                    if (BelnoRix.IsNotEmpty(swtLoginResult.CheckCodeUrl))
                    {
                        jobj.Add("Type", "checkCode");
                        jobj.Add("Code", swtLoginResult.CheckCodeUrl);
                        break;
                    }

                    // The "wxbind" and "verify" msg values are the type strings DoFaceLogin later
                    // expects from the page, together with siteid, userid and adminPhone for the
                    // dialog.
                    if (BelnoRix.IsNotEmpty(swtLoginResult.Result) && swtLoginResult.Result == "需要绑定微信")
                    {
                        message = "wxbind";
                        jobj.Add("siteid", siteid);
                        jobj.Add("userid", swtLoginResult.OName);
                        jobj.Add("adminPhone", swtLoginResult.AdminPhone);
                        break;
                    }

                    if (BelnoRix.IsNotEmpty(swtLoginResult.Result) && swtLoginResult.Result.StartsWith("需要验证"))
                    {
                        message = "verify";
                        jobj.Add("siteid", siteid);
                        jobj.Add("userid", swtLoginResult.OName);
                        jobj.Add("adminPhone", swtLoginResult.AdminPhone);
                        break;
                    }

                    //服务器异常时，重新获取服务器地址再试一次
                    bool isServerError = swtLoginResult.Result == "服务器连接失败";
                    if (isServerError && !isRetried)
                    {
                        isRetried = true;
                        hostUrl = SwtServerHostUtil.ChecKServerUrl(siteid);
                        continue;
                    }

                    // When the server supplied an app token, a markdown failure notice is sent
                    // through it before the loop exits.
                    if (BelnoRix.IsNotEmpty(wxAppToken))
                    {
                        QYWXRobot.SendRobotMsgMarkdown(wxAppToken, "账号登录失败");
                    }

                    if (!isServerError)
                    {
                        message = swtLoginResult.Result;
                    }
                    break;
                }
            }
            catch (LrException fex)
            {
                message = fex.Message;
            }
            catch (Exception ex)
            {
                message = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.LoginFunc");
            }

            // Runs after every outcome so the tray icon reflects the current account states.
            parentForm.SetTrayIcon();

            jobj.Add("success", success);
            jobj.Add("msg", message);

            // The result goes to the "accounts" frame; the same script function also receives the
            // account list from GetListFunc, which sends siteList where this sends swtItem.
            parentForm.ExecuteJavascript("AccountsForm._L_UcEvent_DataLoad(" + jobj.ToString(Formatting.None) + ")", "accounts");
        }

        //微信绑定、身份验证
        private void DoFaceLogin(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Needs exactly four non-null arguments: site id, user id, admin phone and type. Any
            // other count is ignored silently.
            if (e.Arguments.Length != 4 || e.Arguments[0].StringValue == null || e.Arguments[1].StringValue == null
                || e.Arguments[2].StringValue == null || e.Arguments[3].StringValue == null)
            {
                return;
            }

            string siteid = e.Arguments[0].StringValue;
            string userid = e.Arguments[1].StringValue;
            string adminPhone = e.Arguments[2].StringValue;
            string type = e.Arguments[3].StringValue;

            // The type is the msg value that LoginFunc returned, so "wxbind" opens the WeChat
            // binding window and "verify" the identity check; other values do nothing.
            if (type == "wxbind")
            {
                parentForm.ShowWXBind(siteid, userid, false);
            }
            else if (type == "verify")
            {
                parentForm.ShowVerify(siteid, userid, adminPhone, false);
            }
        }
        #endregion

        #region 删除账号信息
        /// <summary>
        /// Like DoLogin, hands the JSON argument to the thread pool and returns immediately; the
        /// result comes back through the DataLoad callback.
        /// </summary>
        private void DoDeleteSite(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }

            string param = e.Arguments[0].StringValue.ToString();
            ThreadPool.QueueUserWorkItem(DeleteSiteFunc, param);
        }

        /// <summary>
        /// Expects siteid, userid and id. The id is echoed back so the page knows which row the
        /// result belongs to, and msg carries the error text when DaoAccount.DeleteSite fails.
        /// </summary>
        private void DeleteSiteFunc(object param)
        {
            var jobj = new JObject();
            bool success = false; string message = "";

            try
            {
                JObject jo = BelnoRix.ToJObject(BelnoRix.ToObjectString(param), false);
                if (jo == null)
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);

                // A missing siteid or userid key makes ToString throw on null, which the general
                // catch turns into the generic error message.
                string siteid = jo["siteid"].ToString();
                string userid = jo["userid"].ToString();
                jobj.Add("id", BelnoRix.ToObjectString(jo["id"]));

                if (siteid.Length == 0 || userid.Length == 0)
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                
                if (DaoAccount.DeleteSite(siteid, userid, out message))
                {
                    success = true;
                }
                else
                {
                    ErrorLog.AddLog("删除账号失败：" + message);
                }
            }
            catch (LrException fex)
            {
                message = fex.Message;
            }
            catch (Exception ex)
            {
                message = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.DeleteSiteFunc");
            }

            parentForm.SetTrayIcon();

            jobj.Add("success", success);
            jobj.Add("msg", message);

            parentForm.ExecuteJavascript("AccountsForm._L_UcEvent_DataLoad(" + jobj.ToString(Formatting.None) + ")", "accounts");
        }
        #endregion

        #region 设置账号状态
        /// <summary>
        /// Hands the JSON argument with userid, siteid and state to the thread pool; the outcome
        /// arrives through AccountsForm._L_UcEvent_SetState.
        /// </summary>
        private void DoSetState(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }

            string param = e.Arguments[0].StringValue.ToString();
            ThreadPool.QueueUserWorkItem(SetStateFunc, param);
        }

        /// <summary>
        /// Runs on a pool thread. It changes one account's operator state on the server, updates
        /// local state and, when every account ends up in the same state, also updates the global
        /// login status and tray menu.
        /// </summary>
        private void SetStateFunc(object param)
        {
            var jobj = new JObject();
            bool success = false;
            string message = "";
            // -2 works as the "not parsed" marker: if ToInt yields -2, the request is rejected
            // with the parse-failure message.
            int state = -2;

            try
            {
                JObject jo = BelnoRix.ToJObject(BelnoRix.ToObjectString(param), false);
                if (jo == null)
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }

                string userid = jo["userid"].ToString();
                string siteid = jo["siteid"].ToString();
                state = BelnoRix.ToInt(jo["state"]);
                if (state == -2)
                {
                    LrException.ThrowException("解析操作失败");
                }

                // When no task matches the site and user, nothing changes and the page gets
                // success false with an empty msg.
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtItem != null)
                {
                    if (swtItem.SwtLoginResult.IsResultOK)
                    {
                        success = DaoSwtServer.SetOperatorState(swtItem, state);
                        if (!success)
                        {
                            message = "设置状态失败";
                        }
                        else
                        {
                            //离线
                            if (state == 0)
                            {
                                swtItem.Exit("切换为离线");
                                // When the task list holds just one entry for this site, that
                                // site's sessions, their notices and quick entries are removed.
                                // Otherwise the chats are reassigned to whichever task Get returns
                                // for the site with an empty user.
                                if (AsApplication.SwtTaskList.GetList().Where(o => o.SiteId == swtItem.SiteId).Count() == 1)
                                {
                                    string sessionIds = AsApplication.ChatList.RemoveSessionBySite(swtItem.SiteId, swtItem.UserID);
                                    // RemoveSessionBySite returns session IDs as comma-separated
                                    // text, which is split into a list for ClearBySessionIDs.
                                    AsApplication.NoticeMsgList.ClearBySessionIDs(sessionIds.Split(new char[] { ',' }).ToList(), "切换为离线");
                                    AsApplication.SwtQuickList.RemoveBySiteId(swtItem.SiteId, "切换为离线");
                                }
                                else
                                {
                                    ModSwtPoolSyncItem otherItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(swtItem.SiteId, "");
                                    if (otherItem != null)
                                    {
                                        AsApplication.ChatList.SetAppUserId(otherItem.SiteId, otherItem.UserID);
                                    }
                                }
                            }

                            AsApplication.SwtTaskList.SetLoginState(swtItem.SiteId, swtItem.UserID, state, false);
                            jobj.Add("id", swtItem.ID);
                            jobj.Add("state", state);

                            //所有账号状态一致时，同步全局状态
                            bool isAllSame = true;
                            var list = AsApplication.SwtTaskList.GetList();
                            foreach (var item in list)
                            {
                                if (item.State != state)
                                {
                                    isAllSame = false;
                                    break;
                                }
                            }

                            if (isAllSame)
                            {
                                AsApplication.UserInfo.LoginStatus = state;
                                parentForm.SetTrayMenuCurrentState(state);

                                var stateObj = new JObject();
                                stateObj["success"] = success;
                                stateObj["msg"] = message;
                                stateObj["state"] = state;
                                string json = stateObj.ToString(Formatting.None);
                                parentForm.ExecuteJavascript("AccountsForm._L_UcEvent_AllStateChange(" + json + ")");
                                parentForm.SetTrayIcon();
                            }
                        }
                    }
                    else
                    {
                        message = "账号未登录";
                    }
                }
            }
            catch (LrException fex)
            {
                message = fex.Message;
            }
            catch (Exception ex)
            {
                message = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.SetStateFunc");
            }

            parentForm.SetTrayIcon();

            jobj.Add("success", success);
            jobj.Add("msg", message);

            parentForm.ExecuteJavascript("AccountsForm._L_UcEvent_SetState(" + jobj.ToString(Formatting.None) + ")", "accounts");
        }
        #endregion

        #region 获取操作人状态
        /// <summary>
        /// Runs on a task thread. It collects one account's data for the run view into a single
        /// JSON object: operator online times for today, yesterday and all operators today, today's
        /// and yesterday's chats, today's visitor count and the known operator names. It then calls
        /// SwtRunForm.OperatorData_Load even on failure, with success and msg set.
        /// </summary>
        private void LoadOperatorData(string id)
        {
            var jobj = new JObject();
            bool success = false;
            string message = "";

            try
            {
                var source = AsApplication.SwtTaskList;

                // Matches by task ID; a missing task or one with an empty ID stops with the
                // no-site message.
                var swtitem = source.GetItem(o => o.ID == id);
                if (swtitem == null || BelnoRix.IsEmpty(swtitem.ID))
                {
                    LrException.ThrowException(LrErrorMsg.NoSite);
                }

                jobj.Add("stateOnlineListData", DaoSwtDownHistory.GetOperatorOnLineTime(swtitem, DateTime.Now, DateTime.Now, swtitem.UserID));
              
                jobj.Add("stateOnlineListDataYes", DaoSwtDownHistory.GetOperatorOnLineTime(swtitem, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-1), swtitem.UserID));

                //当天全部操作人数据
                jobj.Add("stateOnlineListDataAll", DaoSwtDownHistory.GetOperatorOnLineTime(swtitem, DateTime.Now, DateTime.Now, ""));

                //chat列表数据 当天+昨天
                var dto = DaoSwtDownHistory.GetAllChat(swtitem, DateTime.Now.AddDays(-1), DateTime.Now);

                // chatListData is only added when there are rows, so the page must handle the key
                // being absent.
                if (dto.Rows.Count > 0)
                {
                    // frontname uses a fixed visitor label whenever BuyerNMW is non-empty, and the
                    // BuyerNME value otherwise. LoginTime becomes "v" only for chats whose login
                    // date is today. Field<int> and Field<DateTime> throw on DB nulls, which ends
                    // in the generic error.
                    var rows = dto.AsEnumerable().Select(o => new
                    {
                        BuyerName = o.Field<string>("BuyerID"),
                        frontname = o.Field<string>("BuyerNMW") != "" ? "访客" : o.Field<string>("BuyerNME"),
                        Grade = o.Field<int>("Grade"),
                        IP = o.Field<string>("FromIP"),
                        OPName = o.Field<string>("Operator"),
                        LoginTime = (BelnoRix.ToDateTimeFormat_YMD_String(o.Field<DateTime>("LoginTime")) == BelnoRix.ToDateTimeFormat_YMD_String(DateTime.Now)) ? "v" : ""
                    });
                    jobj.Add("chatListData", BelnoRix.ToJArray(BelnoRix.ToCamelCaseJsonString(rows), true));
                }

                //当天访问的数据
                jobj.Add("totalVisitorNumb", DaoSwtServer.GetDownEnterNumBySite(swtitem.SiteId, DateTime.Now, DateTime.Now));

                //历史操作
                var lst = swtitem.SwtOperatorList.GetList();
                // Operator names are sorted, URL-encoded and joined with commas, so names that
                // contain commas do not break the list.
                jobj.Add("operatorStateCache", BelnoRix.ToListString(lst.OrderBy(o => o.OperatorName).Select(o => HttpUtility.UrlEncode(o.OperatorName)), ","));

                success = true;
            }
            catch (LrException fex)
            {
                message = fex.Message;
            }
            catch (Exception ex)
            {
                message = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.LoadOperatorData");
            }

            jobj["success"] = success;
            jobj["msg"] = message;
            parentForm.ExecuteJavascript("SwtRunForm.OperatorData_Load(" + jobj.ToString(Formatting.None) + ")", "accounts");
        }

        /// <summary>
        /// Accepts exactly one non-empty task ID and runs LoadOperatorData in the background; the
        /// page call itself returns nothing.
        /// </summary>
        private void DoConnectUserLogin(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length != 1 || BelnoRix.IsEmpty(e.Arguments[0].StringValue))
            {
                return;
            }
            string id = e.Arguments[0].StringValue;
            Task.Factory.StartNew(() => LoadOperatorData(id));
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// Sends all accounts to the page ordered by BindAccountTime, oldest first, each as its
        /// GetLoginJson object. An empty list still counts as success and is only logged. Unlike
        /// the other handlers, failures send the raw exception message.
        /// </summary>
        private void GetListFunc()
        {
            var jobj = new JObject();
            var darray = new JArray();
            var success = false;
            var message = "";

            try
            {
                var list = AsApplication.SwtTaskList.GetList();
                list = list.OrderBy(o => o.BindAccountTime).ToList();
                for (int i = 0; i < list.Count; i++)
                {
                    darray.Add(list[i].GetLoginJson());
                }

                success = true;

                if (list.Count == 0)
                {
                    ErrorLog.AddLog("账号列表为空");
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                ErrorLog.AddErrorLog(ex, "CefAsyncAccounts.GetListFunc");
            }

            jobj.Add("success", success);
            jobj.Add("msg", message);
            jobj.Add("siteList", darray);
            parentForm.ExecuteJavascript("AccountsForm._L_UcEvent_DataLoad(" + jobj.ToString(Formatting.None) + ")", "accounts");
        }

        /// <summary>
        /// Arguments are ignored; the list is built on a task thread and delivered through the
        /// DataLoad callback.
        /// </summary>
        private void DoGetList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                GetListFunc();
            });
        }

        #endregion
    }
}
