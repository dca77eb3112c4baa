/*
 * Backs the chat-category panel of the history window. Three handlers are registered as functions
 * the embedded page can call; each reads a JSON argument and replies by running script in the
 * "main" frame. Opening the panel loads the visitor by sid, remembers its sidkind in oldcategory,
 * and sends the page every configured category with its checked state, icon markup and decoded
 * name. Saving, for one chat or a list, first posts the change to SetVisitorChatCategory.ashx.
 * Only when the response header state is "ok" and the category differs from oldcategory is the
 * local database updated, an operation log written and audit data queued on the thread pool. The
 * save handlers therefore rely on the open handler having run first for the same visitor.
 */
using Chromium;
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.SetChatCategory;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;


namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// Page-callable object for one HistoryFrm; it keeps the category read at panel open so the
    /// later save calls can compare against it.
    /// </summary>
    public class SetChatCategoryBLL : JSObject
    {
        /// <summary>
        /// Holds the sidkind of the visitor last loaded by the open handler, and both save handlers
        /// compare the requested category with it. It starts empty, so before any load every
        /// non-empty requested category counts as a change.
        /// </summary>
        private string oldcategory;
        /// <summary>
        /// Form whose Chromium browser receives the script replies of every handler.
        /// </summary>
        private HistoryFrm parentForm;
        /// <summary>
        /// Data access for the visitor lookups and the local category update; the caller supplies
        /// it.
        /// </summary>
        private readonly IDal _idal;

        /// <summary>
        /// Stores the dependencies and binds three JS function names to handlers, so page script
        /// can call them on this object by name.
        /// </summary>
        internal SetChatCategoryBLL(HistoryFrm parentForm, IDal iDal)
        {
            oldcategory = string.Empty;
            _idal = iDal;
            this.parentForm = parentForm;
            this.AddFunction("inittagvisitor").Execute += new CfrV8HandlerExecuteEventHandler(CountFiltering_inittagvisitor);

            // The page name GetPeldetraKind runs the single-chat save, not a kind lookup.
            this.AddFunction("GetPeldetraKind").Execute += new CfrV8HandlerExecuteEventHandler(CountFiltering_uptagvisitor);
            // The page name uptagvisitor runs the batch save, which takes a JSON array of the same
            // items the single save takes.
            this.AddFunction("uptagvisitor").Execute += new CfrV8HandlerExecuteEventHandler(CountFiltering_updatevisitorchatcategorys);
        }

        /// <summary>
        /// Handles inittagvisitor. Given a JSON argument with an Id, it reads that visitor's row
        /// and records its sidkind, then builds one output item per configured category and passes
        /// the array to the page's initAutoCompleteSwitch. Any exception, such as a failed parse or
        /// a lookup that yields no row, is only logged, and the page then gets no reply.
        /// </summary>
        private async void CountFiltering_inittagvisitor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Used as is when no argument arrives, so the checked states then come from a fresh
            // Visitors object rather than a stored row.
            Model.SqliteModel.Chart.Visitors visitor = new Visitors();
            string sql = string.Empty;
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    SetChatCategory_initData_json_input jsonData
                        = Newtonsoft.Json.JsonConvert.DeserializeObject<SetChatCategory_initData_json_input>(e.Arguments[0].ToString());
                    // The argument's Id is matched against the sid column, and limit 1 keeps the
                    // result to a single row for GetSingle.
                    sql = @"SELECT  visitors.* FROM visitors WHERE visitors.sid=@sid limit 1";
                    Dapper.DynamicParameters parameters = new Dapper.DynamicParameters();
                    parameters.Add("@sid", jsonData.Id);
                    visitor = await _idal.GetSingle<Visitors>(Common.CommonEnum.SWTDBType.历史记录, sql, parameters);
                    // Remembered for the save handlers: a later save with exactly this category
                    // string reports "no change" and skips the local update.
                    oldcategory = visitor.sidkind;
                    sql = null;
                }
                // One output item is built per entry of the shared chatCategoryList, in list
                // order.
                List<SetChatCategory_json_output> outputList = new List<SetChatCategory_json_output>();
                for (int i = 0; i < PublicData.Instance.HistoryInitData.chatCategoryList.Count(); i++)
                {
                    SetChatCategory_json_output item = new SetChatCategory_json_output();
                    // sidkind holds category indexes joined by '|'. RemoveEmptyEntries drops
                    // blanks left by leading, trailing or doubled separators, so "|3||17|" gives
                    // ["3","17"]. The array is the same on every pass of the outer loop.
                    string[] splitvisitorkind = visitor.sidkind.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < splitvisitorkind.Length; j++)
                    {
                        // IsChecked is overwritten on each pass and the loop stops at the first
                        // match, so it ends true only if some part equals the IconIndex text. With
                        // parts ["3","17"] and IconIndex 17 it is false after "3" and true after
                        // "17". The comparison is exact text, so "017" would not match 17. With no
                        // parts it keeps its default.
                        item.IsChecked = splitvisitorkind[j].Equals(PublicData.Instance.HistoryInitData.chatCategoryList[i].IconIndex.ToString());
                        if (item.IsChecked)
                            break;
                    }
                    // Starts the icon markup. Convert.ToInt32 throws on a non-numeric IconIndex,
                    // and the outer catch then drops the whole list. For example, IconIndex 5
                    // gives src="../Images/tRCassify_5.png".
                    StringBuilder sb = new StringBuilder(@"<span class=""withavatar-avatar""> <img ");
                    //特殊分类就读取本地的，1-24为特殊分类
                    if (Convert.ToInt32(PublicData.Instance.HistoryInitData.chatCategoryList[i].IconIndex) <= 24)
                        sb.Append(@" src=""../Images/tRCassify_" + PublicData.Instance.HistoryInitData.chatCategoryList[i].IconIndex + @".png""");
                    else
                        sb.Append(@"src=""");
                    // id carries the IconIndex, the same value the checked test compares with the
                    // sidkind parts.
                    item.id = PublicData.Instance.HistoryInitData.chatCategoryList[i].IconIndex;
                    item.IconImg = sb.ToString();

                    // Names are stored URL-encoded and decoded here for display; UrlDecode also
                    // turns '+' into a space.
                    item.Text = HttpUtility.UrlDecode(PublicData.Instance.HistoryInitData.chatCategoryList[i].Name);
                    outputList.Add(item);
                }
                // The list is serialized to a JSON array and spliced into the script text as a
                // literal, so the page function receives an array of objects directly.
                string json_data = Newtonsoft.Json.JsonConvert.SerializeObject(outputList);
                parentForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initAutoCompleteSwitch(" + json_data + ");");
                outputList = null;
                json_data = null;
            }
            catch (Exception ex)
            {
                // Failures are logged only; no script reaches the page for this call.
                Logger.debug("inittagvisitor", ex);
            }
        }

        /// <summary>
        /// Saves the category of one chat. It closes the panel, posts the change to the server, and
        /// applies it locally when the server accepts it and the category changed. It then queues
        /// audit data. Once the try block is entered, the finally reports msg through
        /// initSubmitAudit. A failure before that point, whether in closing the panel, parsing the
        /// argument or converting Vtime, leaves the page without that reply.
        /// </summary>
        private async void CountFiltering_uptagvisitor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The panel is closed before any work, so it is gone even when the save later fails.
            PublicClass.ExecuteJS("ClosePanel();", parentForm);
            Message_output msg = new Message_output();
            StreamReader reader = null;
            SaveChatCategory_save_json_input jsonData = new SaveChatCategory_save_json_input();
            // Without an argument the empty input object is used, and its unset fields go into the
            // request as they are.
            if (e.Arguments != null && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<SaveChatCategory_save_json_input>(e.Arguments[0].ToString());
            // Vtime is sent as DateTime ticks in the t field. A null string converts to
            // DateTime.MinValue and gives "0". An unparsable value throws here, outside the try.
            string ticks = Convert.ToDateTime(jsonData.Vtime).Ticks.ToString();
            try
            {
                //会员端
                if (PublicData.Instance.IsSyncData)
                {
                    // Sync mode reports success without contacting the server or the database.
                    msg.Message = "not exec updatevisitorchat methord";
                    msg.Type = "success";
                }
                else//商户端
                {
                    // The request carries the short site id, the login name as meid, the category
                    // as ty, the chat's Sid as sid_cid, the ticks as t, and sn.
                    wwHttp http = new wwHttp();
                    http.PostMode = 1;
                    http.KeepAlive = true;
                    http.AddPostKey("siteid", PublicClass.GetShortSiteid);
                    http.AddPostKey("meid", PublicData.Instance.HistoryInitData.loginname);
                    http.AddPostKey("ty", jsonData.Category);
                    http.AddPostKey("sid_cid", jsonData.Sid);
                    http.AddPostKey("t", ticks);
                    http.AddPostKey("sn", PublicData.Instance.HistoryInitData.sn);
                    // The URL is serverurl plus the handler path plus the query from CdnQurey; the
                    // outcome is read from the response headers below.
                    reader = http.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "/webchat/PageHistory/SetVisitorChatCategory.ashx" +
                                               PublicClass.CdnQurey());
                    // A transport error skips all local work and reports ErrorMsg.
                    if (!http.Error)
                    {
                        // The server signals acceptance through a header named state. Any value
                        // other than "ok" is passed to the page as the error message.
                        string state = http.Headers["state"];
                        if (state == "ok")
                        {
                            // The server request has already been made at this point. An unchanged
                            // category skips only the local update, the log and the audit
                            // submission, and is still reported as success.
                            if (!oldcategory.Equals(jsonData.Category))
                            {
                                // Updates the stored category for the Sid between StartTime and
                                // EndTime. A result above zero counts as success, and anything
                                // else reports failure.
                                int rint = await _idal.UpdateVisitorChatCategory(jsonData.Sid, jsonData.Category, jsonData.StartTime, jsonData.EndTime);
                                if (rint > 0)
                                {
                                    // The log text names the chat id and the category name looked
                                    // up from its index; the same text fills both text arguments.
                                    string text = "修改对话 " + jsonData.Cid + " 的分类为" + PublicClass.GetCategoryNameByIndex(jsonData.Category);
                                    OnLineOptLog.AddPubOperationLog(
                                        OnLineOptLog.PubOperationType.Add,
                                        OnLineOptLog.PubOperationContent.HisEditCtype,
                                        text, text);
                                    msg.Message = "请求成功";
                                    msg.Type = "success";
                                    // Audit submission is best effort: the empty catch keeps any
                                    // failure here from changing the success message already set.
                                    try
                                    {
                                        // There are three exclusive routes. A Peldetra visitor
                                        // goes to PeldetraManager with source and keyword. A
                                        // visitorsource accepted by IsSoGouTGDataSource goes to
                                        // one of two SoGouTGManage submitters. Anything else
                                        // submits nothing.
                                        if (PeldetraManager.IsPeldetraVisitor(jsonData.Peldetra_id))
                                        {
                                            string source = "";
                                            string keyWord = "";

                                            // Looks up the visitor row by both sid and cid to read
                                            // its source and keyword fields.
                                            string sql = @"SELECT visitors.* FROM visitors WHERE visitors.sid=@sid AND visitors.cid=@cid limit 1";
                                            Dapper.DynamicParameters parameters = new Dapper.DynamicParameters();
                                            parameters.Add("@sid", jsonData.Sid);
                                            parameters.Add("@cid", jsonData.Cid);
                                            var visitorList = await _idal.GetList<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, sql, parameters);
                                            if (visitorList != null && visitorList.Count > 0)
                                            {
                                                // limit 1 returns a single row at most, and it is
                                                // kept only if its id equals the request's Id;
                                                // otherwise source and keyWord stay empty strings.
                                                V_visitors visitor = visitorList.Where(x => x.id == jsonData.Id).FirstOrDefault();
                                                if (visitor != null)
                                                {
                                                    source = visitor.extendfield13;
                                                    keyWord = visitor.extendfield14;
                                                }
                                            }
                                            // Payload for SubmitAuditData: chatKind is the new
                                            // category and type is the request's Chatkind.
                                            JObject obj_peldetra_input = new JObject();
                                            obj_peldetra_input["siteid"] = PublicData.Instance.HistoryInitData.websiteid;
                                            obj_peldetra_input["cid"] = jsonData.Cid;
                                            obj_peldetra_input["sid"] = jsonData.Sid;

                                            obj_peldetra_input["loginname"] = PublicData.Instance.HistoryInitData.loginname;

                                            obj_peldetra_input["chatKind"] = jsonData.Category;

                                            obj_peldetra_input["reason"] = string.Empty;
                                            obj_peldetra_input["auditstate"] = 2;

                                            obj_peldetra_input["evaluate"] = string.Empty;

                                            obj_peldetra_input["type"] = jsonData.Chatkind;
                                            obj_peldetra_input["sk"] = source;
                                            obj_peldetra_input["kw"] = keyWord;
                                            // Queued on the thread pool and not awaited, so
                                            // success is reported before the submission runs, and
                                            // its outcome is never seen here.
                                            ThreadPool.QueueUserWorkItem(new WaitCallback(PeldetraManager.SubmitAuditData), obj_peldetra_input);
                                            source = null; keyWord = null; sql = null; visitorList = null; obj_peldetra_input = null;
                                        }
                                        else
                                        {
                                            // In this branch, only a visitorsource that
                                            // IsSoGouTGDataSource accepts leads to a submission.
                                            if (SoGouTGManage.IsSoGouTGDataSource(jsonData.visitorsource))
                                            {
                                                // IsTGChat decides between two submitters. TG chats
                                                // also send sguid and sgsid as g and s.
                                                if (SoGouTGManage.IsTGChat(jsonData.Cid, jsonData.Sid))
                                                {
                                                    JObject obj_sg_input = new JObject()
                                                    {
                                                        { "siteid", PublicData.Instance.HistoryInitData.websiteid },{ "cid", jsonData.Cid },
                                                        { "sid", jsonData.Sid },{ "g", jsonData.sguid }, { "s", jsonData.sgsid },
                                                        { "auditstate", 2 },{ "chatKind", jsonData.Category },{ "reason", string.Empty },
                                                        { "evaluate", string.Empty},{ "type", jsonData.Chatkind },
                                                        { "loginname", PublicData.Instance.HistoryInitData.loginname }

                                                    };
                                                    ThreadPool.QueueUserWorkItem(new WaitCallback(SoGouTGManage.subtgAuditInfo), obj_sg_input);
                                                    obj_sg_input = null;
                                                }
                                                else
                                                {
                                                    // Other chats from that source go to subTianruoAudit
                                                    // with the same fields, minus g and s.
                                                    JObject jsonObj = new JObject();
                                                    jsonObj.Add("siteid", PublicData.Instance.HistoryInitData.websiteid);
                                                    jsonObj.Add("cid", jsonData.Cid);
                                                    jsonObj.Add("sid", jsonData.Sid);
                                                    jsonObj.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                                                    jsonObj.Add("chatKind", jsonData.Category);

                                                    jsonObj.Add("reason", string.Empty);
                                                    jsonObj.Add("auditstate", 2);
                                                    jsonObj.Add("evaluate", string.Empty);
                                                    jsonObj.Add("type", jsonData.Chatkind);
                                                    ThreadPool.QueueUserWorkItem(new WaitCallback(SoGouTGManage.subTianruoAudit), jsonObj);
                                                    jsonObj = null;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    text = null;
                                }
                                else
                                {
                                    // The server accepted the change but the local update reported
                                    // no rows.
                                    msg.Message = "修改分类失败";
                                    msg.Type = "error";
                                }
                            }
                            else
                            {
                                // Reported as success even though nothing local ran.
                                msg.Message = "没有修改";
                                msg.Type = "success";
                            }
                        }
                        else
                        {
                            // The header value itself becomes the message shown.
                            msg.Message = state;
                            msg.Type = "error";
                        }
                        http = null; state = null;
                    }
                    else
                    {
                        msg.Message = http.ErrorMsg;
                        msg.Type = "error";
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the JS function name. msg keeps whatever was set before the
                // exception, possibly its initial values, and the finally still sends it.
                Logger.debug("GetPeldetraKind", ex);
            }
            finally
            {
                // Message and type are spliced into single-quoted literals, so they reach
                // initSubmitAudit as two string arguments.
                parentForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initSubmitAudit('" + msg.Message + "','" + msg.Type + "')");
            }
            msg = null; ticks = null; jsonData = null; reader = null;
        }

        /// <summary>
        /// 批量修改聊天分类通知
        /// </summary>
        private async void CountFiltering_updatevisitorchatcategorys(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Runs the single-save steps for each item of a JSON array, in order. msg is shared
            // and overwritten per item, so the page receives only the last outcome. For example, a
            // rejected first item followed by an accepted second item reports success.
            PublicClass.ExecuteJS("ClosePanel();", parentForm);
            Message_output msg = new Message_output();
            StreamReader reader = null;
            // With no argument the list stays empty, the loop does nothing, and the page is sent
            // msg's initial values.
            List<SaveChatCategory_save_json_input> jsonList_data = new List<SaveChatCategory_save_json_input>();
            if (e.Arguments != null && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                jsonList_data = JsonConvert.DeserializeObject<List<SaveChatCategory_save_json_input>>(e.Arguments[0].ToString());
            // Every item is compared with the same oldcategory from the last panel load, not with
            // a value of its own.
            foreach (var jsonData in jsonList_data)
            {
                // This runs inside the loop but outside the try, so a bad Vtime throws out of the
                // handler and ends the batch without the final initSubmitAudit call.
                string ticks = Convert.ToDateTime(jsonData.Vtime).Ticks.ToString();
                try
                {
                    //会员端
                    if (PublicData.Instance.IsSyncData)
                    {
                        msg.Message = "not exec updatevisitorchat methord";
                        msg.Type = "success";
                    }
                    else//商户端
                    {

                        // Each item makes its own server request, with the same fields as the
                        // single save.
                        wwHttp http = new wwHttp();
                        http.PostMode = 1;
                        http.KeepAlive = true;
                        http.AddPostKey("siteid", PublicClass.GetShortSiteid);
                        http.AddPostKey("meid", PublicData.Instance.HistoryInitData.loginname);
                        http.AddPostKey("ty", jsonData.Category);
                        http.AddPostKey("sid_cid", jsonData.Sid);
                        http.AddPostKey("t", ticks);
                        http.AddPostKey("sn", PublicData.Instance.HistoryInitData.sn);
                        reader
                            = http.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl
                            + "/webchat/PageHistory/SetVisitorChatCategory.ashx" +
                            PublicClass.CdnQurey());
                        if (!http.Error)
                        {
                            string state = http.Headers["state"];
                            if (state == "ok")
                            {
                                if (!oldcategory.Equals(jsonData.Category))
                                {
                                    // Awaited per item, so local updates happen one after another
                                    // in list order.
                                    int rint = await _idal.UpdateVisitorChatCategory(jsonData.Sid, jsonData.Category, jsonData.StartTime, jsonData.EndTime);
                                    if (rint > 0)
                                    {
                                        string text = "修改对话 " + jsonData.Cid + " 的分类为" + PublicClass.GetCategoryNameByIndex(jsonData.Category);
                                        OnLineOptLog.AddPubOperationLog(
                                            OnLineOptLog.PubOperationType.Add,
                                            OnLineOptLog.PubOperationContent.HisEditCtype,
                                            text, text);
                                        msg.Message = "请求成功";
                                        msg.Type = "success";
                                        try
                                        {
                                            // The same three audit routes as the single save
                                            // apply, and audit data is queued for each item
                                            // updated locally.
                                            if (PeldetraManager.IsPeldetraVisitor(jsonData.Peldetra_id))
                                            {
                                                string source = "";
                                                string keyWord = "";

                                                string sql = @"SELECT visitors.* FROM visitors WHERE visitors.sid=@sid AND visitors.cid=@cid limit 1";
                                                Dapper.DynamicParameters parameters = new Dapper.DynamicParameters();
                                                parameters.Add("@sid", jsonData.Sid);
                                                parameters.Add("@cid", jsonData.Cid);
                                                var visitorList = await _idal.GetList<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, sql, parameters);
                                                if (visitorList != null && visitorList.Count > 0)
                                                {
                                                    V_visitors visitor = visitorList.Where(x => x.id == jsonData.Id).FirstOrDefault();
                                                    if (visitor != null)
                                                    {
                                                        source = visitor.extendfield13;
                                                        // Source and keyword come from extendfield13 and
                                                        // extendfield16 of the matching row.
                                                        keyWord = visitor.extendfield16;
                                                    }
                                                    visitor = null;
                                                }
                                                JObject obj_peldetra_input = new JObject();
                                                obj_peldetra_input["siteid"] = PublicData.Instance.HistoryInitData.websiteid;
                                                obj_peldetra_input["cid"] = jsonData.Cid;
                                                obj_peldetra_input["sid"] = jsonData.Sid;

                                                obj_peldetra_input["loginname"] = PublicData.Instance.HistoryInitData.loginname;

                                                obj_peldetra_input["chatKind"] = jsonData.Category;

                                                obj_peldetra_input["reason"] = string.Empty;
                                                obj_peldetra_input["auditstate"] = 2;

                                                obj_peldetra_input["evaluate"] = string.Empty;

                                                obj_peldetra_input["type"] = jsonData.Chatkind;
                                                obj_peldetra_input["sk"] = source;
                                                obj_peldetra_input["kw"] = keyWord;
                                                // Queued without waiting; the loop moves on while
                                                // submissions run on pool threads.
                                                ThreadPool.QueueUserWorkItem(new WaitCallback(PeldetraManager.SubmitAuditData), obj_peldetra_input);
                                                source = null; keyWord = null; sql = null; visitorList = null; obj_peldetra_input = null;
                                            }
                                            else
                                            {
                                                if (SoGouTGManage.IsSoGouTGDataSource(jsonData.visitorsource))
                                                {
                                                    if (SoGouTGManage.IsTGChat(jsonData.Cid, jsonData.Sid))
                                                    {
                                                        JObject obj_sg_input = new JObject()
                                                {
                                                    { "siteid", PublicData.Instance.HistoryInitData.websiteid },{ "cid", jsonData.Cid },
                                                    { "sid", jsonData.Sid },{ "g", jsonData.sguid }, { "s", jsonData.sgsid },
                                                    { "auditstate", 2 },{ "chatKind", jsonData.Category },{ "reason", string.Empty },
                                                    { "evaluate", string.Empty},{ "type", jsonData.Chatkind },
                                                    { "loginname", PublicData.Instance.HistoryInitData.loginname }

                                                };
                                                        ThreadPool.QueueUserWorkItem(new WaitCallback(SoGouTGManage.subtgAuditInfo), obj_sg_input);
                                                        obj_sg_input = null;
                                                    }
                                                    else
                                                    {
                                                        JObject jsonObj = new JObject();
                                                        jsonObj.Add("siteid", PublicData.Instance.HistoryInitData.websiteid);
                                                        jsonObj.Add("cid", jsonData.Cid);
                                                        jsonObj.Add("sid", jsonData.Sid);
                                                        jsonObj.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                                                        jsonObj.Add("chatKind", jsonData.Category);
                                                        jsonObj.Add("reason", string.Empty);
                                                        jsonObj.Add("auditstate", 2);
                                                        jsonObj.Add("evaluate", string.Empty);
                                                        jsonObj.Add("type", jsonData.Chatkind);
                                                        ThreadPool.QueueUserWorkItem(new WaitCallback(SoGouTGManage.subTianruoAudit), jsonObj);
                                                        jsonObj = null;
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        text = null;
                                    }
                                    else
                                    {
                                        // Failure for this item only; a later item can overwrite
                                        // the message.
                                        msg.Message = "修改分类失败";
                                        msg.Type = "error";
                                    }
                                }
                                else
                                {
                                    // The next item can replace this message too.
                                    msg.Message = "没有修改";
                                    msg.Type = "success";
                                }
                            }
                            else
                            {
                                // A rejected item only sets the error, and the loop continues to
                                // the next item.
                                msg.Message = state;
                                msg.Type = "error";
                            }
                            http = null; state = null;
                        }
                        else
                        {
                            msg.Message = http.ErrorMsg;
                            msg.Type = "error";
                            // Only a transport error stops the batch: the remaining items are not
                            // sent, and this error is what the page sees.
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends only the current item; the loop continues with the next.
                    Logger.debug("GetPeldetraKind", ex);
                }
                ticks = null;
            }
            // Sent once after the loop, outside any try, with the message and type last set.
            parentForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initSubmitAudit('" + msg.Message + "','" + msg.Type + "')");
            msg = null; reader = null; jsonList_data = null;
        }
    }

}
