/*
 * Logs in every pooled site task that is not already logged in, on a background task, and reports
 * the progress to the main form's HTML page through JavaScript calls. Sites whose stored login
 * already succeeded are skipped, but their positive Expire values are still collected. Sites
 * refused by OneSiteLogin are marked "CanNotLogin". Each successful login starts that site's task.
 * After the loop, the collected expiry list is sent to the page, login data is saved, and any
 * notice text is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public class DaoLoginServer
    {
        /// <summary>
        /// Returns at once; the whole pass runs on the thread pool, so callers cannot wait for it
        /// or see its results.
        /// </summary>
        public static void AsyncLoginServer(frmMain mainform)
        {
            // Exceptions thrown inside the lambda are stored on the discarded Task and never reach
            // this catch, which only covers scheduling the task.
            try
            {
                Task.Factory.StartNew(() => {
                    List<ModSwtPoolSyncItem> taskList = AsApplication.SwtTaskList.GetList();
                    JArray loginData = new JArray();
                    // Site ids already reported, joined end to end and tested with Contains, so
                    // several tasks sharing one SiteId add only a single expiry entry.
                    string loggingIDs = "";

                    foreach (var siteItemResult in taskList) {
                        bool isReLogin = false;

                        if (siteItemResult.SwtLoginResult.IsResultOK) {
                            // Only an Expire above zero is reported; zero or negative values are
                            // left out of the list.
                            if (siteItemResult.SwtLoginResult.Expire > 0 && !loggingIDs.Contains(siteItemResult.SiteId)) {
                                loggingIDs = loggingIDs + siteItemResult.SiteId;
                                JObject objExpire = new JObject();
                                objExpire["SiteId"] = siteItemResult.SiteId;
                                objExpire["Expire"] = siteItemResult.SwtLoginResult.Expire;
                                loginData.Add(objExpire);
                            }
                            continue;
                        }

                        // The site keeps a "CanNotLogin" result and is not started, but no failure
                        // message is sent to the page.
                        if (!OneSiteLogin.IsCanLogin(siteItemResult.SiteId, out string loginRet)) {
                            siteItemResult.SwtLoginResult.Result = "CanNotLogin";
                            continue;
                        }

                        ModSwtPoolLoginResult setResult;
                        // The login runs at most twice: the first "HostError" sets isReLogin and
                        // retries, and any second result breaks out.
                        while (true) {
                            setResult = DaoSwtServer.UserLoginNew(siteItemResult.SiteId, siteItemResult.Host, siteItemResult.UserID, siteItemResult.Password, siteItemResult.State.ToString(), AsApplication.UserInfo.AccountSN);
                            if (setResult.Result != "true" && setResult.Result == "HostError" && !isReLogin) {
                                isReLogin = true;
                                string newHost = SwtServerHostUtil.ChecKServerUrl(siteItemResult.SiteId);
                                ErrorLog.AddLog("ReLogin Host:" + siteItemResult.Host + " Error:" + setResult.ResultErrorMsg + " NewHost:" + newHost);
                                // The new host is written onto the task item itself, so the retry
                                // and any later use of this item go to that host.
                                siteItemResult.Host = newHost;
                                continue;
                            }
                            break;
                        }

                        if (setResult.Result != "true") {
                            JObject objSite = new JObject();
                            objSite.Add("ID", siteItemResult.ID);
                            // The "Host" key is filled with the SiteId, not with the host address.
                            objSite.Add("Host", siteItemResult.SiteId);
                            objSite.Add("UserID", siteItemResult.UserID);
                            objSite.Add("LoginResult", setResult.Result);
                            mainform.ExecuteJavascript("LoginServerFailResult(" + objSite.ToString(Formatting.None) + ")", "fail");
                            continue;
                        }

                        // Expire is read from the item's stored SwtLoginResult, not from
                        // setResult.
                        if (siteItemResult.SwtLoginResult.Expire > 0 && !loggingIDs.Contains(siteItemResult.SiteId)) {
                            loggingIDs = loggingIDs + siteItemResult.SiteId;
                            JObject objExpire = new JObject();
                            objExpire["SiteId"] = siteItemResult.SiteId;
                            objExpire["Expire"] = siteItemResult.SwtLoginResult.Expire;
                            loginData.Add(objExpire);
                        }

                        AsApplication.SwtTaskList.StartTask(siteItemResult.ID, mainform);
                        ((HtmlUIForm)mainform).ExecuteJavascript("LoginServerSiteStarted()");
                        mainform.ExecuteJavascript("RefreshSiteList()", "site");
                    }

                    // The page is told that syncing has ended before the expiry list and the
                    // notice are sent.
                    mainform.ExecuteJavascript("LoginServerSyncEnd()", "");

                    if (loginData.Count > 0) {
                        ((HtmlUIForm)mainform).ExecuteJavascript("LoginServerSyncResult(" + loginData.ToString(Formatting.None) + ")");
                    }
                    DaoAccount.SaveLoginData();

                    // The notice is shown only when the returned text is not empty.
                    string noticeItems = DaoAccount.GetGongGao();
                    if (noticeItems.IsNotEmpty()) {
                        JObject objNotice = new JObject();
                        objNotice["Notice"] = noticeItems;
                        ((HtmlUIForm)mainform).ExecuteJavascript("ShowNotice(" + objNotice.ToString(Formatting.None) + ")");
                    }
                });
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "AsyncLoginServer");
            }
        }
    }
}
