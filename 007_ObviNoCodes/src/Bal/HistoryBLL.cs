/*
 * Pulls chat history for every logged-in WeChat account into a per-site SQLite database and
 * reports the outcome as a string. For each account it pages through conversation records from the
 * service, starting after the highest message id stored locally. For each conversation that passes
 * the date filter it tells the hosted page to refresh that contact. It then pages the
 * conversation's history groups, writing replacements and deletions in one batch per page, and
 * records the new cursors. Errors in one talker's page loop stop only that talker, while any
 * exception ends the whole run and is returned as text.
 */
using ObviNo.Codes.Common;
using ObviNo.Codes.Dal;
using ObviNo.Codes.Model;
using ObviNo.Codes.Pool;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using System.Windows.Forms;
using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    partial class HistoryBLL : JSObject
    {
        /// <summary>
        /// Returns an empty string when the run finishes without an exception, the not-logged-in
        /// JSON message when no account is pooled, or the raw exception text otherwise. It runs
        /// synchronously, with a half-second pause per synced talker, so its duration grows with
        /// the number of conversations.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string StartSyncDataServer()
        {
            // Stays empty unless the catch block fills it, so callers can treat "" as success.
            string result = "";
            try
            {
                List<PoolWeChatItem> list = AsApplication.WeChatList.GetList();
                // Nothing is synced without at least one pooled account. The caller gets the same
                // not-logged-in message the service layer uses elsewhere.
                if (list.Count == 0)
                {
                    return PublicData.JsonMessage(PublicData.MessageCodeEx.NoneLogin, PublicData.ServiceNotLoginMsg);
                }

                // Builds a year-plus-two-digit-month string for three months before now. For
                // example, a run in May gives that year followed by "02". A run in January steps
                // back to October of the previous year, giving the previous year followed by "10".
                DateTime dateTime = DateTime.Now;
                dateTime = dateTime.AddMonths(-3);
                string year = dateTime.Year.ToString();
                dateTime = DateTime.Now;
                dateTime = dateTime.AddMonths(-3);
                string month;
                // Single-digit months are left-padded with "0", so the string always has six
                // characters and compares in calendar order.
                if (dateTime.Month.ToString().Length != 1)
                {
                    dateTime = DateTime.Now;
                    dateTime = dateTime.AddMonths(-3);
                    month = dateTime.Month.ToString();
                }
                else
                {
                    string zero = "0";
                    dateTime = DateTime.Now;
                    dateTime = dateTime.AddMonths(-3);
                    month = zero + dateTime.Month.ToString();
                }
                string begindatetime = year + month;

                // Each account keeps its own message-id cursor, so accounts are synced
                // independently and one after another.
                foreach (PoolWeChatItem weChat in list)
                {
                    // Starts from the highest history message id already stored for this account,
                    // so only newer conversation records are requested.
                    long maxMsgId = ObviNo.Codes.Dal.DaoMaxTicks.GetMaxHistoryTick((string)weChat.WxId);
                    // Pages through conversation records until the service returns an empty array.
                    // Each page advances maxMsgId, so the next request asks for records after it.
                    while (true)
                    {
                        JObject para = new JObject();
                        para.Add("WeChatId", (string)weChat.WxId);
                        para.Add("MsgID", maxMsgId);
                        // Unlike the per-talker call below, this result is not null-checked. A
                        // failure here raises an exception that ends the whole sync through the
                        // catch at the end.
                        SetParaResultModel setParaResultModel = (SetParaResultModel)PublicData.Post("WeChat_SyncHistoryMsg", para);
                        JArray conversations = BelnoRix.ToJArray((string)setParaResultModel.Data, true);
                        if (conversations.Count == 0)
                        {
                            break;
                        }
                        // maxMsgId is raised to the largest id seen in this page before the next
                        // request. msgId is also passed to MaxTicks.Update below for each synced
                        // talker.
                        for (int i = 0; i < conversations.Count; i++)
                        {
                            string talker = (string)conversations[i]["ConversationUser"];
                            long msgId = (long)conversations[i]["MsgID"];
                            if (msgId > maxMsgId)
                            {
                                maxMsgId = msgId;
                            }
                            // Only ConversationUser values that compare greater than or equal to
                            // begindatetime, using string CompareTo, are synced and announced to
                            // the page. Other values are skipped but still advance maxMsgId.
                            if (talker.CompareTo(begindatetime) >= 0)
                            {
                                // The JSON payload is pushed into the browser hosted as the first
                                // control of pForm. The page's notify function is called only if
                                // it is defined, so a page without it ignores the call.
                                JObject JObject = new JObject();
                                JObject.Add("BizWeChatId", weChat.BizWeChatId);
                                JObject.Add("WeChatId", talker);
                                ((ChromiumWebBrowser)((Form)pForm).Controls[0]).ExecuteScriptAsyncWhenPageLoaded("if (typeof AndroidNotifyUpdateWeChatContact == 'function') { AndroidNotifyUpdateWeChatContact(" + JObject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]) + "); }");
                                long maxSendTime = 0L;
                                long maxChatMsgId = 0L;
                                // Loads the stored send-time and message-id cursors for this
                                // account and talker. When none exist they stay at 0, so history
                                // is requested from the beginning.
                                bool hasTick = ObviNo.Codes.Dal.DaoMaxTicks.GetMaxChatTick((string)weChat.WxId, talker, ref maxSendTime, ref maxChatMsgId);
                                // Pages this talker's history. Each pass stores one batch and
                                // moves the cursors forward, stopping on a null reply, a nonzero
                                // code, unparsable data, an empty page or a failed write.
                                while (true)
                                {
                                    JObject = new JObject();
                                    JObject.Add("WeChatId", (string)weChat.WxId);
                                    JObject.Add("Talker", talker);
                                    JObject.Add("MaxSendTime", maxSendTime);
                                    JObject.Add("MaxMsgID", maxChatMsgId);
                                    SetParaResultModel setParaResultModel2 = (SetParaResultModel)PublicData.Post("WeChat_SyncHistoryData", JObject);
                                    // A null reply is logged with the request payload and ends
                                    // only this talker's loop. The cursors saved below are those
                                    // from the last successful page.
                                    if (setParaResultModel2 == null)
                                    {
                                        PublicData.AddErrorLog("同步历史消息数据失败:" + JObject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]));
                                        break;
                                    }
                                    JObject jObject;
                                    // A nonzero code or Data that does not parse as a JSON object
                                    // is logged together with the whole reply.
                                    if (setParaResultModel2.Code != 0 || (jObject = BelnoRix.ToJObject((string)setParaResultModel2.Data, false)) == null)
                                    {
                                        PublicData.AddErrorLog("同步历史消息数据失败:" + JObject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]) + Environment.NewLine + BelnoRix.ToJsonStrWithDeraultWay<SetParaResultModel>(setParaResultModel2));
                                        break;
                                    }
                                    // sqlList and paraList are parallel lists, and entry i of
                                    // paraList holds the parameters for statement i. Every insert
                                    // below is made at the same index in both lists to keep them
                                    // aligned.
                                    List<string> sqlList = new List<string>();
                                    List<SQLiteParameter[]> paraList = new List<SQLiteParameter[]>();
                                    List<string> groupList = new List<string>();
                                    List<string> delGroupList = new List<string>();
                                    // The reply's cursors are taken before the batch is written,
                                    // so a later write failure still leaves them advanced for
                                    // MaxTicks.Update.
                                    maxSendTime = (long)jObject["MaxSendTime"];
                                    maxChatMsgId = (long)jObject["MaxMsgID"];
                                    JArray jarrayHistoryGroup = BelnoRix.ToJArray((string)jObject["HistoryGroup"], true);
                                    using (IEnumerator<JToken> enumerator = jarrayHistoryGroup.GetEnumerator())
                                    {
                                        while (enumerator.MoveNext())
                                        {
                                            JToken item = enumerator.Current;
                                            groupList.Add((string)item["HistoryGroup"]);
                                            // Each history group becomes one REPLACE row. Content
                                            // is converted to HTML via WXFaceHelper before
                                            // storing, and every other column is taken from the
                                            // reply as a string.
                                            sqlList.Add("REPLACE into rgMsgHistory (HistoryGroup,WeChatId,createDateTime,Content,Users,UserCount,CloudServiceIDs,TimeTicks,MaxTicks,HistoryName,HistoryPortrait,AdminUser,ModiDateTime,ExtRemark,RowData) values " + ("(@HistoryGroup,@WeChatId,@createDateTime,@Content,@Users,@UserCount,@CloudServiceIDs,@TimeTicks,@MaxTicks,@HistoryName,@HistoryPortrait,@AdminUser,@ModiDateTime,@ExtRemark,@RowData)"));
                                            paraList.Add(new SQLiteParameter[]
				                            {
				                                new SQLiteParameter("@HistoryGroup", (string)item["HistoryGroup"]),
				                                new SQLiteParameter("@WeChatId", (string)item["WeChatId"]),
				                                new SQLiteParameter("@createDateTime", (string)item["createDateTime"]),
				                                new SQLiteParameter("@Content", WXFaceHelper.ReplaceWXFaceToHtml((string)item["Content"], null)),
				                                new SQLiteParameter("@Users", (string)item["Users"]),
				                                new SQLiteParameter("@UserCount", (string)item["UserCount"]),
				                                new SQLiteParameter("@CloudServiceIDs", (string)item["CloudServiceIDs"]),
				                                new SQLiteParameter("@TimeTicks", (string)item["TimeTicks"]),
				                                new SQLiteParameter("@MaxTicks", (string)item["MaxTicks"]),
				                                new SQLiteParameter("@HistoryName", (string)item["HistoryName"]),
				                                new SQLiteParameter("@HistoryPortrait", (string)item["HistoryPortrait"]),
				                                new SQLiteParameter("@AdminUser", (string)item["AdminUser"]),
				                                new SQLiteParameter("@ModiDateTime", (string)item["ModiDateTime"]),
				                                new SQLiteParameter("@ExtRemark", (string)item["ExtRemark"]),
				                                new SQLiteParameter("@RowData", (string)item["RowData"])
				                            });
                                        }
                                    }
                                    // Groups listed in DelData are handled after the replacements,
                                    // and each one also adds an update that sets its Del flag to
                                    // 1.
                                    JArray delData = BelnoRix.ToJArray((string)jObject["DelData"], true);
                                    using (IEnumerator<JToken> enumerator2 = delData.GetEnumerator())
                                    {
                                        while (enumerator2.MoveNext())
                                        {
                                            JToken delItem = enumerator2.Current;
                                            delGroupList.Add((string)delItem["HistoryGroup"]);
                                            sqlList.Add("update rgMsgHistory set Del =1 where WeChatId=@WeChatId and HistoryGroup=@HistoryGroup");
                                            // The parameter array carries every column although
                                            // the update statement references only @WeChatId and
                                            // @HistoryGroup.
                                            paraList.Add(new SQLiteParameter[]
				                            {
				                                new SQLiteParameter("@sLastGroup", (string)delItem["HistoryGroup"]),
				                                new SQLiteParameter("@HistoryGroup", (string)delItem["HistoryGroup"]),
				                                new SQLiteParameter("@WeChatId", (string)delItem["WeChatId"]),
				                                new SQLiteParameter("@createDateTime", (string)delItem["createDateTime"]),
				                                new SQLiteParameter("@Content", WXFaceHelper.ReplaceWXFaceToHtml((string)delItem["Content"], 22)),
				                                new SQLiteParameter("@Users", (string)delItem["Users"]),
				                                new SQLiteParameter("@UserCount", (string)delItem["UserCount"]),
				                                new SQLiteParameter("@CloudServiceIDs", (string)delItem["CloudServiceIDs"]),
				                                new SQLiteParameter("@TimeTicks", (string)delItem["TimeTicks"]),
				                                new SQLiteParameter("@MaxTicks", (string)delItem["MaxTicks"]),
				                                new SQLiteParameter("@HistoryName", (string)delItem["HistoryName"]),
				                                new SQLiteParameter("@HistoryPortrait", (string)delItem["HistoryPortrait"]),
				                                new SQLiteParameter("@AdminUser", (string)delItem["AdminUser"]),
				                                new SQLiteParameter("@ModiDateTime", (string)delItem["ModiDateTime"]),
				                                new SQLiteParameter("@ExtRemark", (string)delItem["ExtRemark"]),
				                                new SQLiteParameter("@RowData", (string)delItem["RowData"])
				                            });
                                        }
                                    }
                                    // A page with neither history groups nor deletions ends the
                                    // talker's loop, which is the normal end of paging.
                                    if (sqlList.Count == 0)
                                    {
                                        break;
                                    }
                                    // One DELETE with a numbered placeholder per group,
                                    // @HistoryGroup0, @HistoryGroup1 and so on, is built for the
                                    // replaced groups. For three groups the clause reads "in
                                    // (@HistoryGroup0,@HistoryGroup1,@HistoryGroup2)".
                                    if (groupList.Count > 0)
                                    {
                                        List<string> groupNames = new List<string>();
                                        List<SQLiteParameter> groupParas = new List<SQLiteParameter>();
                                        // @WeChatId here is bound to the group list joined by
                                        // BelnoRix.ToListString, not to an account id.
                                        groupParas.Add(new SQLiteParameter("@WeChatId", BelnoRix.ToListString<string>(groupList, null)));
                                        for (int j = 0; j < groupList.Count; j++)
                                        {
                                            groupNames.Add("@HistoryGroup" + j);
                                            groupParas.Add(new SQLiteParameter("@HistoryGroup" + j, groupList[j]));
                                        }
                                        // Inserting at index 0 puts this DELETE ahead of the
                                        // REPLACE and update statements, and the matching
                                        // parameters go to index 0 of paraList.
                                        sqlList.Insert(0, "Delete from rgMsgHistory where HistoryGroup in (" + string.Join(",", groupNames.ToArray()) + ") and WeChatId=@WeChatId");
                                        paraList.Insert(0, groupParas.ToArray());
                                    }
                                    if (delGroupList.Count > 0)
                                    {
                                        List<string> delGroupNames = new List<string>();
                                        List<SQLiteParameter> delGroupParas = new List<SQLiteParameter>();
                                        delGroupParas.Add(new SQLiteParameter("@WeChatId", BelnoRix.ToListString<string>(delGroupList, null)));
                                        for (int j = 0; j < delGroupList.Count; j++)
                                        {
                                            delGroupNames.Add("@HistoryGroup" + j);
                                            delGroupParas.Add(new SQLiteParameter("@HistoryGroup" + j, delGroupList[j]));
                                        }
                                        // This DELETE is inserted at index 0 after the one above,
                                        // so it runs first of all, followed by the replaced-groups
                                        // DELETE and then the per-row statements.
                                        sqlList.Insert(0, "Delete from rgMsgHistory where HistoryGroup in (" + string.Join(",", delGroupNames.ToArray()) + ") and WeChatId=@WeChatId");
                                        paraList.Insert(0, delGroupParas.ToArray());
                                    }
                                    // The database file lives in a folder named by SiteID under
                                    // CurrDir, so each site keeps its own history store.
                                    string dbFile = PublicData.CurrDir + PublicData.SiteID + "/rgChatMsgHistory.db3";
                                    // All statements of the page go to
                                    // SQLiteDataHelper.ExecuteSqlTran in one call. A false result
                                    // is logged with the file path and stops this talker.
                                    if (!SQLiteDataHelper.ExecuteSqlTran("Data Source=" + dbFile, sqlList, paraList))
                                    {
                                        PublicData.AddErrorLog("保存记录到消息报表" + dbFile);
                                        break;
                                    }
                                }
                                // Saves the talker's send-time and message-id cursors, plus the
                                // conversation record's msgId, so the next run resumes after them.
                                // This runs however the page loop ended.
                                MaxTicks.Update((string)weChat.WxId, talker, maxSendTime, maxChatMsgId, msgId);
                                // Pauses half a second after each synced talker before the next
                                // conversation record.
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the sync for all remaining accounts. Its raw text is returned
                // and also written to the error log.
                result = BelnoRix.GetRawException(ex);
                ex.AddErrorLog("同步微信历史消息数据");
            }
            return result;
        }
    }
}
