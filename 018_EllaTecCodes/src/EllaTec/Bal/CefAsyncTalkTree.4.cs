/*
 * Turns page requests into JSON replies and pushes each reply back by running
 * chatManager.apiCallback through mainForm.ExecuteJavascript. Each reply carries the same fixed
 * second argument. __setAllSwtState reads the shared AsApplication.SwtTaskList and reports a state
 * for every visitor shown on each pool item. The three cross-site workers parse a JSON string
 * argument and resolve the chat and pool item with LrCommonHelper.VerifyChatAndSite. They then
 * read or change that item's SwtCrossSiteList, and a change is saved through
 * DaoSwtCrossSite.SaveCrossSite. Exceptions inside the try blocks are logged or turned into an
 * ErrMsg rather than rethrown, so the page still receives a callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Net.HtmlUI;
using EllaTec.Codes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using System.Threading;
using Chromium.Remote.Event;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void persistenceSwitchSwtVisitorLeave(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string args = "";
            // The length check comes before indexing, so a page call with no arguments leaves args
            // empty instead of throwing.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                args = e.Arguments[0].ToString();
                // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(__persistenceSwitchSwtVisitorLeave), args);
            }
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void notifyChatListSwtMove(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string args = "";
            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                args = e.Arguments[0].ToString();
                // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(__notifyChatListSwtMove), args);
            }
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void nethelperSwitchSwtDisconnect(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string args = "";
            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                args = e.Arguments[0].ToString();
                // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(__nethelperSwitchSwtDisconnect), args);
            }
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void syncSwtCrossSiteSync(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string args = "";
            if (e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                args = e.Arguments[0].ToString();
                // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(__syncSwtCrossSiteSync), args);
            }
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void notifyNethelperSubmitMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Queued with a null state, because this call takes no arguments from the page.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(__notifyNethelperSubmitMessage));
        }
		/// <summary>
		/// Ignores its state argument and sends the page a JSON array with at most one object per
		/// pool item in SwtTaskList.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void __setAllSwtState(object obj)
        {
            JArray jResponse = new JArray();
            string msg = "";
            try
            {
                List<ModSwtPoolSyncItem> sTList = AsApplication.SwtTaskList.GetList();
                for (int i = 0; i < sTList.Count; i++)
                {
                    List<string> visotrs = new List<string>();
                    visotrs.AddRange(sTList[i].ChatlistNode_Show);
                    // ChatCode is put first and then skipped in the loop, so only shown nodes that
                    // differ from it get entries. With ChatCode "A" and ChatlistNode_Show
                    // ["B","A","C"], entries are built for B and C only.
                    visotrs.Insert(0, sTList[i].ChatCode);

                    JArray jarry = new JArray();
                    foreach (var visotr in visotrs)
                    {
                        // This compares against ChatCode, so every copy of the chat code in the
                        // shown list is dropped, not just the inserted one.
                        bool isadmin = visotr == sTList[i].ChatCode;
                        if (isadmin)
                        {
                            continue;
                        }
                        JObject jState = new JObject();
                        jState.Add("SwtAcceptClient", sTList[i].SwtClientCode);
                        jState.Add("SwtType", 1);
                        // The visitor code is written under both SwtAcceptClientCode and
                        // SwtClientCode. SwtAcceptClient holds the pool item's own client code.
                        jState.Add("SwtAcceptClientCode", visotr);
                        jState.Add("SwtClientCode", visotr);
                        ModSwtOperatorStatesItem sItem = sTList[i].SwtOperatorList.Get(visotr);
                        // A visitor with no entry in SwtOperatorList is reported with the OL state
                        // code rather than being left out.
                        jState["SwtState"] = sItem == null ? (int)SwtStateCode.OL : sItem.States;
                        jarry.Add(jState);
                    }
                    // A pool item whose shown list holds nothing besides the chat code adds
                    // nothing, so an empty pool yields "[]".
                    if (jarry.Count > 0)
                    {
                        JObject json = new JObject();
                        json.Add("SwtChatStates", jarry);
                        json.Add("SwtAcceptSiteId", sTList[i].SwtAcceptSiteId);
                        json.Add("SwtAcceptAdmin", sTList[i].SwtClientCode);
                        json.Add("SwtClientCode", sTList[i].ChatCode);
                        jResponse.Add(json);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the array built so far is still sent, so the
                // page may get a partial list.
                ErrorLog.AddErrorLog(ex, "BAL.AsyncTalkTree.setAllSwtState");
            }

            msg = JsonConvert.SerializeObject(jResponse);
            // The serialized JSON is spliced into the script text as is, so it reaches the page as
            // an array literal and not as a string.
            this.mainForm.ExecuteJavascript(string.Format("chatManager.apiCallback({0},{1})", msg, "#Security.SwtClientScriptApiCallback"));
        }
		/// <summary>
		/// Expects obj to be a JSON string with chatCode, swtSid and swtSiteUrl. A null obj throws
		/// inside the try block and ends up in the general catch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void __addSwtCrossSite(object obj)
        {
            JObject jResponse = new JObject();
            bool bInsert = false;
            string msg = "";
            try
            {
                JObject jrqParams = BelnoRix.ToJObject(obj.ToString(), false);
                // When parsing yields null, ThrowException is called with ParamerEmpty. An
                // LrException caught below puts its message into ErrMsg.
                if (jrqParams == null) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                string chatCode = jrqParams["chatCode"].ToObjectString();
                string cross_siteid = jrqParams["swtSid"].ToObjectString();
                string swtSiteUrl = jrqParams["swtSiteUrl"].ToObjectString();
                // Only the site id is required. An empty swtSiteUrl is stored as given.
                if (string.IsNullOrEmpty(cross_siteid)) LrException.ThrowException(LrErrorMsg.SiteIdEmpty);

                ModChatItem chatItem;
                ModSwtPoolSyncItem poolItem;
                LrCommonHelper.VerifyChatAndSite(chatCode, out chatItem, out poolItem);

                // Sites are matched by SiteID. When the id is already listed, the reply carries
                // CrossSiteExists with false, and nothing is added or saved.
                ModSwtCrossSiteItem crossSiteItem = poolItem.SwtCrossSiteList.GetItem(x => x.SiteID == cross_siteid);
                if (crossSiteItem != null)
                {
                    msg = LrErrorMsg.CrossSiteExists;
                }
                else
                {
                    crossSiteItem = new ModSwtCrossSiteItem();
                    crossSiteItem.SiteID = cross_siteid;
                    crossSiteItem.SwtSiteURL = swtSiteUrl;
                    // The item goes into the in-memory list before the save. If SaveCrossSite
                    // throws, the new site stays in memory while the reply reports failure.
                    poolItem.SwtCrossSiteList.Add(crossSiteItem);

                    // The save is keyed by the pool item's SiteId and UserID rather than by the
                    // new cross-site id.
                    DaoSwtCrossSite.SaveCrossSite(poolItem.SiteId, poolItem.UserID);
                    
                    bInsert = true;
                }
            }
            catch (LrException lex)
            {
                msg = lex.Message;
            }
            catch (Exception ex)
            {
                // Unexpected errors reach the page as the fixed LrErrorMsg.Error text, while the
                // real exception goes only to the log.
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "AsyncTalkTree.addSwtCrossSite");
            }
            // The value stored under "Errors" is true on success, e.g. {Errors: true,
            // ErrMsg: ""} after an insert.
            jResponse.Add("Errors", bInsert);
            jResponse.Add("ErrMsg", msg);
            msg = jResponse.ToString(Newtonsoft.Json.Formatting.None);
            this.mainForm.ExecuteJavascript(string.Format("chatManager.apiCallback({0},{1})", msg, "#Security.SwtClientScriptApiCallback"));
        }
		/// <summary>
		/// Takes the same JSON shape as __addSwtCrossSite without swtSiteUrl. It removes the site
		/// under swtSid and saves the pool item's cross-site list again.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void __removeSwtCrossSite(object obj)
        {

            JObject jResponse = new JObject();
            bool bInsert = false;
            string msg = "";
            try
            {
                JObject jrqParams = BelnoRix.ToJObject(obj.ToString(), false);
                if (jrqParams == null) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                string chatCode = jrqParams["chatCode"].ToObjectString();
                string swtSid = jrqParams["swtSid"].ToObjectString();
                if (string.IsNullOrEmpty(swtSid)) LrException.ThrowException(LrErrorMsg.SiteIdEmpty);

                ModChatItem chatItem;
                ModSwtPoolSyncItem poolItem;
                LrCommonHelper.VerifyChatAndSite(chatCode, out chatItem, out poolItem);

                // Delete is called without first looking the id up. Whenever both it and the save
                // return normally, the reply reports true.
                poolItem.SwtCrossSiteList.Delete(swtSid);
                DaoSwtCrossSite.SaveCrossSite(poolItem.SiteId, poolItem.UserID);
                bInsert = true;
            }
            catch (LrException lex)
            {
                msg = lex.Message;
            }
            catch (Exception ex)
            {
                // Unlike the add worker, this one sends the raw exception message to the page.
                msg = ex.Message;
                ErrorLog.AddErrorLog(ex, "AsyncTalkTree.CrossSite");
            }

            jResponse.Add("Errors", bInsert);
            jResponse.Add("ErrMsg", msg);
            msg = JsonConvert.SerializeObject(jResponse);
            this.mainForm.ExecuteJavascript(string.Format("chatManager.apiCallback({0},{1})", msg, "#Security.SwtClientScriptApiCallback"));
        }
		/// <summary>
		/// Replies with Errors, ErrMsg and the item's cross sites, each converted by GetJson, under
		/// "Resault".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void __getSwtCrossSiteList(object obj)
        {
            string msg = "";
            bool bResult = false;
            JObject jResponse = new JObject();
            JArray jresult = new JArray();
            try
            {
                JObject jrqParams = BelnoRix.ToJObject(obj.ToString(), false);
                if (jrqParams == null) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                string chatCode = jrqParams["chatCode"].ToObjectString();

                ModChatItem chatItem;
                ModSwtPoolSyncItem poolItem;
                LrCommonHelper.VerifyChatAndSite(chatCode, out chatItem, out poolItem);
                List<ModSwtCrossSiteItem> list = poolItem.SwtCrossSiteList.GetList();
                // A null list is treated as empty and still counts as success, giving an empty
                // "Resault" array with true.
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        jresult.Add(item.GetJson());
                    }
                }
                bResult = true;
            }
            catch (LrException lex)
            {
                msg = lex.Message;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                ErrorLog.AddErrorLog(ex, "AsyncTalkTree.CrossSite");
            }
            // The result flag is true only when the try block ran to its end, the same as in the
            // add and remove workers.
            jResponse.Add("Errors", bResult);
            jResponse.Add("ErrMsg", msg);
            // "Resault" is always present. It holds an empty array when parsing or verification
            // failed.
            jResponse.Add("Resault", jresult);
            msg = JsonConvert.SerializeObject(jResponse);
            this.mainForm.ExecuteJavascript(string.Format("chatManager.apiCallback({0},{1})", msg, "#Security.SwtClientScriptApiCallback"));
        }
	}
}
