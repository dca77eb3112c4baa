/*
 * Exposes leave-message (留言) operations to a Chromium-hosted HTML page. The constructor registers
 * named script functions whose Execute events run the private handlers below. Each handler reads
 * its first V8 argument, which is either JSON or a comma-separated string, and calls IDal for
 * remote HTTP operations and for local database reads and writes. Results go back to the page
 * through Html.* script calls on the host form's browser, or through message boxes. The state,
 * kind and delete handlers call the remote operation first and change the local record only when
 * it returns true. State shared across calls lives in PublicData.Instance: the logged-in site
 * record, the site list, the last loaded page of messages and the batch-operation flag.
 */
using HistoryRecord.BusinessLogic;
using HistoryRecord.BusinessLogic.HistoryRecord;
using HistoryRecord.Common;
using HistoryRecord.Common.Extensions;
using HistoryRecord.Model.Enum;
using HistoryRecord.Common.WechatMP;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Services.ServicesInterfaces;
using Dapper;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.Forms
{
    /// <summary>
    /// JSObject subclass; the strings passed to AddFunction are the names page script calls, and
    /// each one dispatches to the handler attached to its Execute event.
    /// </summary>
    class LeaveMsgManagement : JSObject
    {
        #region 初始化

        /// <summary>
        /// Host form; handlers use its Chromium browser for script calls and its ShowMsgBox for
        /// user feedback.
        /// </summary>
        private readonly HistoryFrm f_HisRecFrm;
        /// <summary>
        /// Data-access object behind every remote HTTP call and every local leave-message query or
        /// update in this class.
        /// </summary>
        private readonly IDal f_IDal;

        /// <summary>
        /// 初始化
        /// </summary>
        internal LeaveMsgManagement(HistoryFrm historyRecordFrm, IDal iDal)
        {
            //初始化接收
            this.f_IDal = iDal;
            // The script-side names do not all match the handler names: "SetLeaveMsgKind" runs
            // SyncLeaveMsg and "CreateNoteExcelFile" runs SyncSiteLeaveMsg, so page script must
            // use the registered strings.
            this.f_HisRecFrm = historyRecordFrm;
            //删除留言
            AddFunction("DelLeaveMsg").Execute += DelLeaveMsg;
            //改变留言状态
            AddFunction("ChangeLeaveMsgState").Execute += ChangeLeaveMsgState;
            //批量设置留言状态
            AddFunction("BatchSetLeaveMsgState").Execute += BatchSetLeaveMsgState;
            //改变留言类型
            AddFunction("ChangeLeaveMsgType").Execute += ChangeLeaveMsgType;
            //跳转到访客详情
            AddFunction("JumpVisitorDetail").Execute += JumpVisitorDetail;
            //获取留言列表
            AddFunction("GetLeaveMsgList").Execute += GetLeaveMsgList;
            //从服务器获取留言
            AddFunction("SetLeaveMsgKind").Execute += SyncLeaveMsg;
            //从指定站点获取留言
            AddFunction("CreateNoteExcelFile").Execute += SyncSiteLeaveMsg;
            //导出留言
            AddFunction("Export").Execute += Export;
            //是否显示批量操作
            AddFunction("LeaveMsgBatchOperation").Execute += LeaveMsgBatchOperation;
        }
        #endregion

        #region 从服务器获取留言

        /// <summary>
        /// 从服务器获取留言
        /// </summary>
        private async void SyncLeaveMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The whole body is skipped when there is no first argument or it is empty, and in
            // that case nothing is sent back to the page.
            string filtersJsonStr = string.Empty;
            LeaveMsgFiltersModel filterModel = new LeaveMsgFiltersModel();
            if (e.Arguments != null &&
                e.Arguments.Length > 0 &&
                !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    filtersJsonStr = e.Arguments[0].ToString();
                    // Only startTime and endTime from the filter JSON are used here; other filter
                    // fields are ignored.
                    filterModel = JsonConvert.DeserializeObject<LeaveMsgFiltersModel>(filtersJsonStr);

                    // These run before the request; the finally block issues Html.bg() on every
                    // path once the try has been entered.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sk();");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                    //添加筛选条件
                    HttpGetLeaveMsg_json_input httpInput = new HttpGetLeaveMsg_json_input
                    {
                        statTime = filterModel.startTime ?? DateTime.MinValue,
                        endTime = filterModel.endTime ?? DateTime.MinValue
                    };

                    // A missing start or end time becomes DateTime.MinValue. A null site record is
                    // passed here, whereas SyncSiteLeaveMsg passes a specific site.
                    var getList = await f_IDal.HttpGetLeaveMsg(httpInput, null);
                    // Only the number of returned items is used; the items themselves are not sent
                    // to the page.
                    int totalcount = getList.Item1.Count();
                    if (totalcount > 0)
                    {
                        // Only totalcount is filled, so leaveMsgList and the other output fields
                        // keep their default values in the serialized JSON.
                        GetAllLeaveMsg_json_output completeList = new GetAllLeaveMsg_json_output();
                        completeList.totalcount = totalcount;
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.FillLeaveMsgList(" + JsonConvert.SerializeObject(completeList) + ");");
                    }
                    else
                    {
                        //没有满足条件的数据
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    }
                }
                catch (Exception er)
                {
                    // An exception produces the same Html.sw() call as an empty result, and the
                    // details go only to the debug log.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    Logger.debug("GetLeaveMsgList", er);
                }
                finally
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                }
            }
        }
        #endregion

        #region 从指定站点获取留言

        /// <summary>
        /// 从指定站点获取留言
        /// </summary>
        private async void SyncSiteLeaveMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Same guard as SyncLeaveMsg: with no usable first argument, nothing happens.
            string filtersJsonStr = string.Empty;
            LeaveMsgFiltersModel filterModel = new LeaveMsgFiltersModel();
            if (e.Arguments != null &&
                e.Arguments.Length > 0 &&
                !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    filtersJsonStr = e.Arguments[0].ToString();
                    // Unlike SyncLeaveMsg, siteid and userid from the filter are also forwarded to
                    // the request.
                    filterModel = JsonConvert.DeserializeObject<LeaveMsgFiltersModel>(filtersJsonStr);

                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sk();");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                    //添加筛选条件
                    HttpGetLeaveMsg_json_input httpInput = new HttpGetLeaveMsg_json_input
                    {
                        statTime = filterModel.startTime ?? DateTime.MinValue,
                        endTime = filterModel.endTime ?? DateTime.MinValue,
                        siteid = filterModel.siteid,
                        userid = filterModel.userid
                    };

                    //2023.06.24 双击某个行高改为可指定查询站点、账户
                    var modle = PublicData.Instance.SwtSiteList.FirstOrDefault(x => x.websiteid == filterModel.siteid && x.loginname == filterModel.userid);
                    // The site record is looked up in SwtSiteList by matching both websiteid and
                    // loginname; when neither matches, the logged-in site's record is used.
                    if (modle == null) modle = PublicData.Instance.HistoryInitData;
                    var getList = await f_IDal.HttpGetLeaveMsg(httpInput, modle);
                    // A null tuple counts as failure and leads to Html.sw(), whereas an empty list
                    // still fills the page with a count of 0.
                    if (getList != null)
                    {
                        // The page receives the site id, the login name under the key siteName, a
                        // count and Item2 as msg.
                        JObject result = new JObject();
                        result.Add("siteid", modle.websiteid);
                        result.Add("siteName", modle.loginname);
                        // Counts only the items whose state is the literal "all". For example,
                        // items with states "all", "resolve" and "all" give a count of 2.
                        result.Add("count", getList.Item1.Count(x => x.state == "all"));
                        result.Add("msg", getList.Item2);
                        // Formatting.None keeps the JSON on one line so it can be embedded as a
                        // script argument.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.FillLeaveMsgList(" + result.ToString(Newtonsoft.Json.Formatting.None) + ");");
                    }
                    else
                    {
                        // Reached only when HttpGetLeaveMsg returns null.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    }
                }
                catch (Exception er)
                {
                    // Logged under the same "GetLeaveMsgList" tag as the list handler.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    Logger.debug("GetLeaveMsgList", er);
                }
                finally
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                }
            }
        }
        #endregion

        #region 获取留言列表

        /// <summary>
        /// 获取留言列表
        /// </summary>
        private async void GetLeaveMsgList(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Reads one page of messages from the local database using the page's filter JSON,
            // then sends it back with paging information.
            string filtersJsonStr = string.Empty;
            LeaveMsgFiltersModel filterModel = new LeaveMsgFiltersModel();
            if (e.Arguments != null &&
                e.Arguments.Length > 0 &&
                !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                filtersJsonStr = e.Arguments[0].ToString();
                // The raw filter JSON is written to the developer log before it is parsed.
                Logger.AddDevLog("GetLeaveMsgList:" + filtersJsonStr);
                filterModel = JsonConvert.DeserializeObject<LeaveMsgFiltersModel>(filtersJsonStr);
                try
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sk();");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                    List<LeaveMsgs> leaveMsgList = new List<LeaveMsgs>();
                    Tuple<List<LeaveMsgs>, int> leaveMsgInfo = null;
                    // Item1 holds the current page of messages and Item2 the total number of
                    // matches across all pages.
                    leaveMsgInfo = await f_IDal.GetLeaveMsgFromDB(filterModel);
                    leaveMsgList = leaveMsgInfo.Item1.ToList();
                    foreach (var item in leaveMsgList)
                    {
                        // HTML tags are stripped from each description first, so the "undefined"
                        // check below runs on plain text.
                        item.shuoming = StringExtensions.RemoveHtmlTag(item.shuoming);
                    }

                    if (leaveMsgList.Count > 0)
                    {
                        leaveMsgList = leaveMsgList.Select(l =>
                        {
                            // Any description that contains the text "undefined" is blanked out
                            // entirely.
                            if (l.shuoming.Contains("undefined")) l.shuoming = "";
                            return l;
                        }).OrderByDescending(l => l.time).ToList();
                        // The page is kept in shared state, so later code reading
                        // PublicData.Instance.LeaveMsgList sees the most recent query.
                        PublicData.Instance.LeaveMsgList = leaveMsgList;

                        GetAllLeaveMsg_json_output completeList = new GetAllLeaveMsg_json_output();
                        completeList.leaveMsgList = PublicData.Instance.LeaveMsgList;
                        completeList.totalcount = leaveMsgInfo.Item2;
                        // Ceiling division. For 45 matches and pageSize 20, (45+19)/20 = 3 pages;
                        // for 40 matches, 59/20 = 2. A pageSize of 0 throws DivideByZeroException,
                        // which the catch below turns into Html.sw().
                        completeList.pageCount = (completeList.totalcount + filterModel.pageSize - 1) / filterModel.pageSize;
                        // Echoes the shared batch-mode flag so the page can keep its batch
                        // controls in step with LeaveMsgBatchOperation.
                        completeList.batchOperation = PublicData.Instance.LeaveMsgBatchOperation;
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.FillLeaveMsgList(" + JsonConvert.SerializeObject(completeList) + ");");
                    }
                    else
                    {
                        //没有满足条件的数据
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    }
                    // Runs after both the filled and the empty branch. The description is placed
                    // between double quotes inside the script text.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.SetFilterDescription(\"" + filterModel.BuildFilterDescription() + "\");");
                }
                catch (Exception er)
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    Logger.debug("GetLeaveMsgList", er);
                }
                finally
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                }
            }
        }
        #endregion

        #region 批量设置留言状态

        /// <summary>
        /// 批量设置留言状态
        /// </summary>
        private async void BatchSetLeaveMsgState(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Applies a list of state changes, each optionally with a kind change, one message at
            // a time, and then reports how many succeeded.
            string batchDisposeStr = string.Empty;
            bool changeKind = false;
            List<HttpOperateLeaveMsg_json_input> batchDispose = new List<HttpOperateLeaveMsg_json_input>();
            try
            {
                if (e.Arguments != null &&
                    e.Arguments.Length > 0 &&
                    !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // Html.bf() is issued once for the whole batch; the matching Html.bg() is
                    // issued only after the loop finishes.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");
                    batchDisposeStr = e.Arguments[0].ToString();
                    // A second argument is required here; its boolean decides whether each item's
                    // kind is changed as well.
                    changeKind = e.Arguments[1].BoolValue;
                    // Each element supplies id, tick, state, kind and an optional new remark in
                    // actnote.
                    batchDispose = JsonConvert.DeserializeObject<List<HttpOperateLeaveMsg_json_input>>(batchDisposeStr);
                    // Counts the items whose remote state change returned true; it drives the
                    // final message.
                    int i = 0;
                    foreach (var dispose in batchDispose)
                    {
                        try
                        {
                            // The stored record supplies the existing note history, and the old
                            // kind used in the kind-change remark.
                            var oldModel = await f_IDal.GetLeaveMsgById(dispose.id);
                            if (!string.IsNullOrEmpty(dispose.actnote))
                            {
                                NoteRemark noteRemark = new NoteRemark()
                                {
                                    name = PublicData.Instance.HistoryInitData.loginname,
                                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    remark = dispose.actnote
                                };
                                // The note history is the old text plus "|" and a one-line JSON
                                // remark. For example, an old note of "<<null>>" and the remark
                                // "called" give "|{"name":…,"time":…,"remark":"called"}" once
                                // "<<null>>" is removed.
                                dispose.actnote = (oldModel.actnote + "|" + JsonConvert.SerializeObject(noteRemark, Newtonsoft.Json.Formatting.None)).Replace("<<null>>", "");
                            }
                            else
                            {
                                // With no new remark, the existing history is sent back unchanged
                                // apart from removing "<<null>>".
                                dispose.actnote = oldModel.actnote.Replace("<<null>>", "");
                            }

                            // The remote change comes first; the local record is touched only when
                            // it returns true.
                            var res = await f_IDal.HttpOperateLeaveMsg(dispose);
                            if (res)
                            {
                                oldModel.state = dispose.state;
                                if (changeKind)
                                {
                                    //同时修改留言类型
                                    string oldKind = oldModel.kind;
                                    HttpChangeLeaveMsgKind_json_input kindInput = new HttpChangeLeaveMsgKind_json_input();
                                    kindInput.id = dispose.id;
                                    kindInput.tick = dispose.tick;
                                    kindInput.kind = dispose.kind;
                                    NoteRemark kindRemark = new NoteRemark()
                                    {
                                        name = PublicData.Instance.HistoryInitData.loginname,
                                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                        remark = string.Format("类型由{0}修改为{1}", GetKindDescribe(oldKind), GetKindDescribe(kindInput.kind))
                                    };
                                    // The kind remark is built from the stored note, not from the
                                    // note just sent with the state change, and reads "类型由X修改为Y"
                                    // using GetKindDescribe labels.
                                    string kindNote = oldModel.actnote.Replace("<<null>>", "") + "|" + JsonConvert.SerializeObject(kindRemark, Newtonsoft.Json.Formatting.None);
                                    // kindInput is new, so its actnote starts unset and += leaves
                                    // it equal to kindNote.
                                    kindInput.actnote += kindNote.Replace("<<null>>", "");
                                    dispose.actnote += kindNote.Replace("<<null>>", "");
                                    await f_IDal.HttpChangeLeaveMsgKind(kindInput);
                                    oldModel.kind = dispose.kind;
                                }
                                oldModel.actnote = dispose.actnote;
                                f_IDal.UpdateLeaveMsg(oldModel);
                                // Counted once the state change has succeeded, whether or not a
                                // kind change was requested.
                                i++;
                            }

                        }
                        catch (Exception er)
                        {
                            // A failure on one item is logged and the loop moves on; that item is
                            // not counted.
                            Logger.debug("BatchSetLeaveMsgState", er);
                        }

                    }

                    // Compares successes with the item count. With 5 items and 3 successes, the
                    // message reads "部分数据操作成功！成功3条". An empty list gives 0 == 0 and the
                    // full-success message.
                    if (i == batchDispose.Count)
                    {
                        f_HisRecFrm.ShowMsgBox("操作成功！", 1);
                    }
                    else
                    {
                        f_HisRecFrm.ShowMsgBox(string.Format("部分数据操作成功！成功{0}条", i), 1);
                    }
                    // Reloads the list for the logged-in site. The site id goes into the JSON
                    // unquoted and the login name quoted.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.FillLeaveMsgList(" + string.Format("{{\"siteid\":{0},\"siteName\":\"{1}\"}}", PublicData.Instance.HistoryInitData.websiteid, PublicData.Instance.HistoryInitData.loginname) + ");");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.rt();");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.be();");
                    // Tells the page to leave batch mode after the batch has been applied.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.ResetBatchOperation();");
                }
            }
            catch (Exception er)
            {
                // An exception outside the per-item loop, such as a bad JSON or a missing second
                // argument, skips all of the closing script calls above.
                Logger.debug("BatchSetLeaveMsgState", er);
            }


        }

        #endregion

        #region 单个修改留言状态
        /// <summary>
        /// 改变留言状态
        /// </summary>
        private async void ChangeLeaveMsgState(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Changes one message's state and optionally appends a remark to it.
            string jsonStr = string.Empty;
            HttpOperateLeaveMsg_json_input input = new HttpOperateLeaveMsg_json_input();
            string actNote = string.Empty;

            try
            {
                if (e.Arguments != null &&
                    e.Arguments.Length > 0 &&
                    !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                    // The argument has the form "id,remark,state,tick". A remark containing a
                    // comma shifts the later fields, and fewer than four parts throws, which the
                    // outer catch logs.
                    jsonStr = e.Arguments[0].ToString();
                    input.id = jsonStr.Split(',')[0];
                    string remark = jsonStr.Split(',')[1];
                    input.state = jsonStr.Split(',')[2];
                    input.tick = jsonStr.Split(',')[3];
                    // The existing record provides the note history that the new remark is
                    // appended to.
                    var oldModel = await f_IDal.GetLeaveMsgById(input.id);

                    if (!string.IsNullOrEmpty(remark))
                    {
                        NoteRemark noteRemark = new NoteRemark()
                        {
                            name = PublicData.Instance.HistoryInitData.loginname,
                            time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            remark = remark
                        };
                        // Same history format as in BatchSetLeaveMsgState: old notes, "|", then a
                        // JSON object with name, time and remark, with "<<null>>" removed.
                        actNote = (oldModel.actnote + "|" + JsonConvert.SerializeObject(noteRemark, Newtonsoft.Json.Formatting.None)).Replace("<<null>>", "");
                    }
                    else
                    {
                        actNote = oldModel.actnote.Replace("<<null>>", "");
                    }

                    input.actnote = actNote;
                    bool httpRes = false;
                    try
                    {
                        // The remote update comes first; the local state and note change only when
                        // it returns true.
                        httpRes = await f_IDal.HttpOperateLeaveMsg(input);
                        if (httpRes)
                        {
                            oldModel.state = input.state;
                            oldModel.actnote = input.actnote;
                            f_IDal.UpdateLeaveMsg(oldModel);
                        }
                        // Reloads the logged-in site's list after the call returns, whatever its
                        // result.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.FillLeaveMsgList(" + string.Format("{{\"siteid\":{0},\"siteName\":\"{1}\"}}", PublicData.Instance.HistoryInitData.websiteid, PublicData.Instance.HistoryInitData.loginname) + ");");
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.rt();");
                    }
                    catch (Exception er)
                    {
                        // Reached only when the remote call or the local update throws.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                        Logger.debug("ChangeLeaveMsgState", er);
                    }
                    finally
                    {
                        // Closes the busy state started by Html.bf() at the top of the handler.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.be();");
                        f_HisRecFrm.ShowMsgBox("操作成功", 1);
                    }
                }
            }
            catch (Exception er)
            {
                Logger.debug("ChangeLeaveMsgState", er);
            }

        }

        #endregion

        #region 修改留言类型
        /// <summary>
        /// 修改留言类型
        /// </summary>
        private async void ChangeLeaveMsgType(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Changes one message's kind and records the change as a remark in its note history.
            string jsonStr = string.Empty;
            HttpChangeLeaveMsgKind_json_input input = new HttpChangeLeaveMsgKind_json_input();
            string actNote = string.Empty;

            try
            {
                if (e.Arguments != null &&
                    e.Arguments.Length > 0 &&
                    !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                    jsonStr = e.Arguments[0].ToString();

                    // The argument has the form "id,tick,newKind,oldKind". The old kind comes from
                    // the page, not from the stored record.
                    input.id = jsonStr.Split(',')[0];
                    input.tick = jsonStr.Split(',')[1];
                    input.kind = jsonStr.Split(',')[2];
                    string oldKind = jsonStr.Split(',')[3];
                    // For example, oldKind "offline" and new kind "ad" produce the remark
                    // "类型由离线留言修改为广告留言".
                    NoteRemark noteRemark = new NoteRemark()
                    {
                        name = PublicData.Instance.HistoryInitData.loginname,
                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        remark = string.Format("类型由{0}修改为{1}", GetKindDescribe(oldKind), GetKindDescribe(input.kind))
                    };
                    var oldModel = await f_IDal.GetLeaveMsgById(input.id);
                    // Unlike a state change, a remark is always appended here, because a kind
                    // change always produces one.
                    actNote = oldModel.actnote.Replace("<<null>>", "") + "|" + JsonConvert.SerializeObject(noteRemark, Newtonsoft.Json.Formatting.None);
                    // The second Replace also removes any "<<null>>" text carried in through the
                    // serialized remark.
                    input.actnote = actNote.Replace("<<null>>", "");
                    bool httpRes = false;
                    try
                    {
                        // The local kind and note are updated only when the remote change returns
                        // true.
                        httpRes = await f_IDal.HttpChangeLeaveMsgKind(input);
                        if (httpRes)
                        {
                            oldModel.kind = input.kind;
                            oldModel.actnote = input.actnote;
                            f_IDal.UpdateLeaveMsg(oldModel);
                        }
                    }
                    catch (Exception er)
                    {
                        Logger.debug("ChangeLeaveMsgType", er);
                    }
                    finally
                    {
                        // Unlike ChangeLeaveMsgState, no list reload is requested here; only the
                        // busy state is closed.
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                        f_HisRecFrm.ShowMsgBox("操作成功", 1);
                    }

                }
            }
            catch (Exception er)
            {
                Logger.debug("ChangeLeaveMsgType", er);
            }

        }
        #endregion

        #region 跳转到访客详情

        /// <summary>
        /// 跳转到访客详情
        /// </summary>
        private async void JumpVisitorDetail(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Loads the visitor details for one site within a time range and hands them to the
            // page's detail view.
            string jsonStr = string.Empty;
            DateTime startTime = default(DateTime);
            DateTime endTime = default(DateTime);
            string siteId = string.Empty;
            HistoryFromInfo_json_output output = new HistoryFromInfo_json_output();
            if (e.Arguments != null &&
                e.Arguments.Length > 0 &&
                !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");

                // The argument has the form "siteId,startTime,endTime", and DateTime.Parse reads
                // both times using the current culture.
                jsonStr = e.Arguments[0].ToString();
                siteId = jsonStr.Split(',')[0];
                startTime = DateTime.Parse(jsonStr.Split(',')[1]);
                endTime = DateTime.Parse(jsonStr.Split(',')[2]);
                try
                {
                    List<int> allocation = new List<int>();

                    // Both ends of the range are inclusive on vtm, and every value is passed as a
                    // Dapper parameter rather than built into the SQL text.
                    string vtmSql = "select id from v_visitors where websiteid=@websiteid and vtm>=@startTime and vtm<=@endTime";

                    DynamicParameters vtmPara = new DynamicParameters();

                    vtmPara.Add("startTime", startTime);
                    vtmPara.Add("endTime", endTime);
                    vtmPara.Add("websiteid", siteId);

                    // Reads from the 历史记录 database type.
                    List<V_visitors> visitors = await f_IDal.GetList<V_visitors>(CommonEnum.SWTDBType.历史记录, vtmSql, vtmPara);

                    // Only the visitor ids are kept, and they are passed as the id list to the
                    // detail builder.
                    allocation = visitors.Select(x => x.id).ToList();
                    var info = new HistoryDetailInfoBLL(f_HisRecFrm, f_IDal);

                    // Also passes the logged-in site's canViewOrigin flag and the site id.
                    output = await info.GetHtmlForInformationDetails(false, allocation, PublicData.Instance.HistoryInitData.canViewOrigin, string.Empty, string.Empty, siteId, 0);
                }
                catch (Exception er)
                {
                    Logger.debug("JumpVisitorDetail", er);
                }
                finally
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");

                    // Serialized in finally, so after an exception the detail view receives the
                    // default, empty output object.
                    var res = JsonConvert.SerializeObject(output);

                    // Sent through PublicClass.ExecuteJS rather than the browser's
                    // ExecuteJavascript, and calls $.DetailInit instead of an Html.* function.
                    PublicClass.ExecuteJS($"$.DetailInit({res});", f_HisRecFrm);
                }
            }

        }
        #endregion

        #region 删除留言
        /// <summary>
        /// 删除留言
        /// </summary>
        private async void DelLeaveMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Deletes one message remotely and, on success, from the local database too.
            string messageStr = string.Empty;
            HttpDelLeaveMsg_json_input delHttpInput = new HttpDelLeaveMsg_json_input();
            if (e.Arguments != null &&
                e.Arguments.Length > 0 &&
                !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                // The argument has the form "id,tick,cid". The cid part is also used in the push
                // text, labelled as an IP.
                messageStr = e.Arguments[0].ToString();
                delHttpInput.id = messageStr.Split(',')[0];
                delHttpInput.tick = messageStr.Split(',')[1];
                delHttpInput.cid = messageStr.Split(',')[2];
                bool httpRes = false;
                try
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");
                    // The remote delete comes first; the local row is removed and Html.rt() is
                    // called only when it returns true.
                    httpRes = await f_IDal.HttpDelLeaveMsg(delHttpInput);

                    if (httpRes)
                    {
                        f_IDal.DeleteLeaveMsgById(delHttpInput.id);
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.rt();");
                    }
                }
                catch (Exception er)
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.sw();");
                    Logger.debug("DelLeaveMsg", er);
                }
                finally
                {
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                    f_HisRecFrm.ShowMsgBox("操作成功", 1);
                    // Sends a DelLeaveMsg-type push whose text carries the cid.
                    PushWechatMP.Push(WeChatMPPushType.DelLeaveMsg, $"IP：{delHttpInput.cid}");
                }
            }
        }

        #endregion

        #region 导出留言

        /// <summary>
        /// Maps a kind code to its display label: "offline" gives 离线留言, "ad" gives 广告留言, and
        /// anything else, including null or "all", gives 其他留言.
        /// </summary>
        private string GetKindDescribe(string kind)
        {

            string kindDescribe = string.Empty;
            switch (kind)
            {
                case "offline":
                    kindDescribe = "离线留言";
                    break;
                case "ad":
                    kindDescribe = "广告留言";
                    break;
                default:
                    kindDescribe = "其他留言";
                    break;
            }
            return kindDescribe;
        }

        /// <summary>
        /// Rewrites one record in place for the spreadsheet and returns the same instance; it
        /// changes kind, state, actnote and note on the object returned by GetLeaveMsgFromDB.
        /// </summary>
        private LeaveMsgs FormatLeaveMsgForExport(LeaveMsgs item)
        {
            item.kind = GetKindDescribe(item.kind);
            string state = "";
            #region 状态

            bool isComplete = false;
            // Only the state "resolve" counts as complete; every other state is exported as not
            // complete.
            if (item.state == "resolve") isComplete = true;

            bool hasNote = false;
            if (!string.IsNullOrEmpty(item.actnote)) hasNote = true;

            state = isComplete ? "已完成" : "未完成";
            // The result combines two flags, for example "已完成|有备注" for a resolved message with
            // notes.
            state += hasNote ? "|有备注" : "|无备注";
            item.state = state;
            #endregion
            #region 备注解析
            string actnote = "";
            if (item.actnote.Length > 0)
            {
                // Splits on the same "|" separator that the state and kind handlers use when they
                // append remarks.
                string[] arr = item.actnote.Split('|');
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].Length > 0)
                    {
                        JObject model = null;
                        try
                        {
                            // Parse failures are swallowed on purpose, so segments that are not
                            // JSON fall through to the raw-text branch below.
                            model = JObject.Parse(arr[i]);
                        }
                        catch
                        {

                        }
                        // Raw segments are copied as they are. JSON segments are printed as name,
                        // remark, then time, each followed by two spaces, so
                        // {"name":"a","time":"t","remark":"r"} becomes "a  r  t  ".
                        if (model == null)
                            actnote += arr[i] + "  ";
                        else
                            actnote += model["name"]?.ToString() + "  " + model["remark"]?.ToString() + "  " + model["time"]?.ToString() + "  ";
                    }
                }
            }
            // HTML entities in the rebuilt notes and in the note field are decoded for the
            // spreadsheet.
            item.actnote = HttpUtility.HtmlDecode(actnote);
            #endregion
            item.note = HttpUtility.HtmlDecode(item.note);
            return item;
        }
        /// <summary>
        /// 导出留言
        /// </summary>
        private async void Export(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            string file;
            string fileName;
            string exportData;

            file = string.Empty;
            fileName = string.Empty;
            exportData = string.Empty;

            // Defaults used when the page omits values. pageSize is int.MaxValue so that one query
            // returns every match for the chosen page index.
            DateTime startTime = default(DateTime), endTime = default(DateTime);
            int pageIndex = 1;
            int pageSize = int.MaxValue;
            string shuoming = "";
            string kind = "all";
            string state = "all";
            string ip = "";
            string frompage = "";
            string actnote = "";

            if (e.Arguments != null &&
            e.Arguments.Length > 0 &&
            !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                #region 参数获取

                exportData = e.Arguments[0].ToString();

                // The export argument is a JSON object. A missing string key gives null, which is
                // replaced with its default when the filter is built.
                JObject obj = JObject.Parse(exportData);

                startTime = Convert.ToDateTime(obj["startTime"]);
                endTime = Convert.ToDateTime(obj["endTime"]);

                pageIndex = Convert.ToInt32(obj["pageIndex"]);
                ip = obj.Value<string>("ip");
                shuoming = obj.Value<string>("shuoming");
                kind = obj.Value<string>("kind");
                state = obj.Value<string>("state");
                // The page's "note" key becomes the frompage filter.
                frompage = obj.Value<string>("note");
                actnote = obj.Value<string>("actnote");

                string name = PublicData.Instance.HistoryInitData.websiteid + "_" + PublicData.Instance.HistoryInitData.loginname;
                // The file name has the form "{websiteid}_{loginname}_{start yyyyMMddHHmmss}_{end
                // yyyyMMddHHmmss}_留言管理导出结果.xls".
                fileName = $"{name}_{startTime.ToString("yyyyMMddHHmmss")}_{endTime.ToString("yyyyMMddHHmmss")}_留言管理导出结果.xls";
                #endregion
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "Excel工作表(*.xls)|*.xls";
                    saveFileDialog.FileName = fileName;
                    // Any result other than OK, such as Cancel, shows "取消导出" and exports nothing.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        f_HisRecFrm.Chromium.ExecuteJavascript("Html.bf();");
                        Tuple<List<LeaveMsgs>, int> leaveMsgInfo = null;

                        leaveMsgInfo = await f_IDal.GetLeaveMsgFromDB(new LeaveMsgFiltersModel
                        {
                            startTime = startTime,
                            endTime = endTime,
                            pageIndex = pageIndex,
                            pageSize = pageSize,
                            shuoming = shuoming ?? "",
                            kind = kind ?? "all",
                            state = state ?? "all",
                            ip = ip ?? "",
                            frompage = frompage ?? "",
                            actnote = actnote ?? ""
                        });

                        // Every record is reformatted with FormatLeaveMsgForExport before it is
                        // written.
                        var lib = leaveMsgInfo.Item1.Select(FormatLeaveMsgForExport).ToList();
                        if (lib.Count > 0)
                        {
                            // file is set only here, so the open step in finally runs only after a
                            // successful export.
                            file = await ExcelUtils.ExportToExcel(lib, "留言管理", "留言管理", saveFileDialog.FileName);

                            f_HisRecFrm.ShowMsgBox("导出成功", 1);
                        }
                        else
                        {
                            // An empty result writes no file and shows "未找到相关记录" instead.
                            f_HisRecFrm.ShowMsgBox("未找到相关记录", 7);
                        }
                    }
                    else
                    {
                        f_HisRecFrm.ShowMsgBox("取消导出", 1);
                    }
                }
                catch (Exception er)
                {
                    f_HisRecFrm.ShowMsgBox("导出失败", 2);
                    Logger.debug("Export", er);
                }
                finally
                {

                    // Html.bg() runs even when the dialog was cancelled, although Html.bf() was
                    // only issued after OK.
                    f_HisRecFrm.Chromium.ExecuteJavascript("Html.bg();");
                    // 打开指定路径
                    if (!string.IsNullOrEmpty(file))
                    {
                        try
                        {
                            // Pushes an ExportLeaveMsg-type message with the file name, then opens
                            // the written file with its associated program. Errors from either
                            // step are ignored.
                            PushWechatMP.Push(WeChatMPPushType.ExportLeaveMsg, $"存储路径：{fileName}");
                            Process.Start(file);
                        }
                        catch
                        {

                        }
                    }
                }
            }


        }
        #endregion

        #region 是否显示批量操作

        /// <summary>
        /// 是否显示批量操作
        /// </summary>
        private void LeaveMsgBatchOperation(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Returns the batch-mode flag synchronously to the calling script. It is the only
            // handler here that sets a return value.
            try
            {
                // The flag is switched on if it is off, so a normal call always returns true.
                // Nothing in this class switches it back off.
                if (!PublicData.Instance.LeaveMsgBatchOperation)
                {
                    PublicData.Instance.LeaveMsgBatchOperation = true;
                }

                e.SetReturnValue(Chromium.Remote.CfrV8Value.CreateBool(PublicData.Instance.LeaveMsgBatchOperation));
            }
            catch (Exception er)
            {
                Logger.debug("LeaveMsgBatchOperation" + er.ToString());
                // On an exception the script receives false, and the error text is logged.
                e.SetReturnValue(Chromium.Remote.CfrV8Value.CreateBool(false));
            }

        }
        #endregion
    }


}
