/*
 * Exposes chat, quick-reply and settings functions to the embedded Chromium page: the constructor
 * binds each page-visible name to a handler on this JSObject. Direct handlers read the V8
 * arguments, consult or update shared state in AsApplication (chat list, sync task list,
 * quick-reply list, system settings), and set a bool or JSON-string return value. On error most of
 * them log and return a neutral value such as false or "{}". Worker names go through
 * AddWorkerFunction, which hands the first argument to a thread-pool thread so the page call
 * returns before the work runs. SaveSelectedItem persists settings through AccountConfigClass
 * after changing SystemSettingInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal {
    public partial class CefAsyncQuick : JSObject {

        /// <summary>
        /// The main window: the handlers run their page callbacks through it.
        /// </summary>
        private frmMain browser;

        /// <summary>
        /// Built once by the main window, which puts it on the page; each function is put on the
        /// page under its handler's name.
        /// </summary>
        public CefAsyncQuick(frmMain parentForm)
        {
            this.browser = parentForm;
            // CefAsyncQuick.cs
            this.AddFunction("IsSettingListChanged").Execute += this.IsSettingListChanged;
            this.AddFunction("GetChatTagInfo").Execute += this.GetChatTagInfo;
            this.AddFunction("GetEnableContactCusService").Execute += this.GetEnableContactCusService;
            this.AddFunction("RemoveQuickBySiteId").Execute += this.RemoveQuickBySiteId;
            this.AddFunction("IsShowContactUs").Execute += this.IsShowContactUs;
            this.AddFunction("SetQuickReplyOrder").Execute += this.SetQuickReplyOrder;
            this.AddFunction("SaveSelectedItem").Execute += this.SaveSelectedItem;
            this.AddFunction("QueueFirstTask").Execute += this.QueueFirstTask;
            this.AddFunction("QueueSecondTask").Execute += this.QueueSecondTask;
            this.AddFunction("QueueThirdTask").Execute += this.QueueThirdTask;
            // CefAsyncQuick.7.cs
            this.AddFunction("Quick_PopUp_QuickReplayBindShowContent").Execute += this.Quick_PopUp_QuickReplayBindShowContent;
            this.AddFunction("Chat_BindQuickReplay").Execute += this.Chat_BindQuickReplay;
            // These names are bound through AddWorkerFunction instead of directly, so the page
            // call only queues the work and gets no result at call time.
            this.AddWorkerFunction("Chat_Quick_ReplayFunc", this.Chat_Quick_ReplayFunc);
            this.AddWorkerFunction("Leads_Quick_ReplayFunc", this.Leads_Quick_ReplayFunc);
            // CefAsyncQuick.2.cs .. .5.cs: thread-pool workers, each answers through its own page callback
            this.AddWorkerFunction("PushFrontChatMsg", this.PushFrontChatMsg);
            this.AddWorkerFunction("SubmitArchiveWorker", this.SubmitArchiveWorker);
            this.AddWorkerFunction("AsyncQuickMenu", this.AsyncQuickMenu);
            this.AddWorkerFunction("AsyncQuickSentence", this.AsyncQuickSentence);
            this.AddWorkerFunction("Av54UwYfbIC", this.Av54UwYfbIC);
            this.AddWorkerFunction("sts4UxdyPvc", this.sts4UxdyPvc);
            // handler stands nowhere: this.AddWorkerFunction("OpenArchivesChat", this.OpenArchivesChat);
        }

        /// <summary>
        /// Puts a thread-pool worker on the page: the page's first argument (its JSON text, or "")
        /// is handed to the worker on a pool thread, and the worker answers through its own page
        /// callback.
        /// </summary>
        private void AddWorkerFunction(string name, WaitCallback worker)
        {
            // Only the first page argument is forwarded and any extra arguments are dropped.
            this.AddFunction(name).Execute += (sender, e) =>
            {
                // A call with no arguments turns into null here and then "" below, so the worker
                // always receives a non-null string; for example, calling PushFrontChatMsg() with
                // no arguments queues the worker with "".
                string argument = (e.Arguments != null && e.Arguments.Length > 0) ? e.Arguments[0].StringValue : null;
                // The handler sets no return value; queuing returns at once and the worker runs
                // later on a pool thread.
                ThreadPool.QueueUserWorkItem(worker, argument ?? "");
            };
        }

        /// <summary>
        /// 比较两个逗号分隔的列表是否发生变化
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void IsSettingListChanged(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            try {
                // 检查参数
                if (eventArgs.Arguments == null || eventArgs.Arguments.Length == 0) { eventArgs.SetReturnValue(CfrV8Value.CreateBool(false)); return; }
                // 获取函数参数
                string param = eventArgs.Arguments[0].StringValue;
                string compare = eventArgs.Arguments[1].StringValue;
                // 一方为空另一方不为空，视为已变化
                if ((param == "" && compare != "") || (param != "" && compare == "")) {
                    eventArgs.SetReturnValue(CfrV8Value.CreateBool(true));
                    return;
                }
                // Sorting both lists makes item order irrelevant: "b,a" against "a,b" gives the
                // same sorted list on both sides, so the result is false. Items are not trimmed,
                // so "a, b" and "a,b" differ.
                List<string> getMessage = param.Split(',').ToList().OrderBy(o => o).ToList();
                List<string> compareMessage = compare.Split(',').ToList().OrderBy(o => o).ToList();
                bool isChanged = getMessage.ToListString(",") != compareMessage.ToListString(",");
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(isChanged));
            }
            catch (Exception ex) {
                // Any failure is logged and reported to the page as unchanged (false).
                ErrorLog.AddErrorLog(ex, "ushcI");
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }

        /// <summary>
        /// 获取会话对应的标签信息
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void GetChatTagInfo(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // Starting with an empty object means every exit, including a missing argument or a
            // chat that is not found, returns a JSON string, "{}" in those cases.
            JObject result = new JObject();
            try {
                // 检查参数
                if (eventArgs.Arguments == null || eventArgs.Arguments.Length == 0) { eventArgs.SetReturnValue(CfrV8Value.CreateString(result.ToString())); return; }
                string param = eventArgs.Arguments[0].StringValue;
                ModChatItem mItem = AsApplication.ChatList.GetChatItem(param);
                // find1 is true when the chat is not found; the sync item is then looked up by the
                // chat's AppID and AppUserId, and find2 is true when that item is missing.
                bool find1 = mItem == null;
                if (!find1) {
                    ModSwtPoolSyncItem sItem = AsApplication.SwtTaskList.Get(mItem.AppID, mItem.AppUserId);
                    bool find2 = sItem == null;
                    if (!find2) {
                        // The sync item's TagInfo object is returned as it stands.
                        result = sItem.TagInfo;
                    }
                }
                eventArgs.SetReturnValue(CfrV8Value.CreateString(result.ToString()));
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, nameof(GetChatTagInfo));
                eventArgs.SetReturnValue(CfrV8Value.CreateString(result.ToString()));
            }
        }

        /// <summary>
        /// 获取系统参数是否开启联系我们窗口
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void GetEnableContactCusService(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            try {
                // Only a setting value of exactly 1 enables the window; 0 or any other value gives
                // false.
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.EnableContactCusService == 1));
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, nameof(AsApplication.SystemSettingInfo.EnableContactCusService));
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }

        /// <summary>
        /// 根据子站点标识删除快捷回复及其文件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void RemoveQuickBySiteId(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // 检查参数
            if (eventArgs.Arguments == null || eventArgs.Arguments.Length == 0) { eventArgs.SetReturnValue(CfrV8Value.CreateBool(false)); return; }
            string key = eventArgs.Arguments[0].StringValue;
            try {
                // The folder is named by the site key under the application's startup directory.
                string folder = Path.Combine(System.Windows.Forms.Application.StartupPath, key);
                if (Directory.Exists(folder)) {
                    // GetFiles is not recursive, so files in subfolders are left alone, and the
                    // folder itself is kept.
                    string[] files = Directory.GetFiles(folder);
                    for (int i = 0; i < files.Length; i++) {
                        string file = files[i];
                        // A file is deleted only when its full path contains "Quick" joined to the
                        // key, for example "...\Quick\s1\a.txt" for key "s1".
                        if (file.Contains(Path.Combine("Quick", key))) {
                            File.Delete(file);
                        }
                    }
                }
                // The in-memory quick replies for the site are removed even when the folder does
                // not exist, and the page then gets true.
                AsApplication.SwtQuickList.RemoveBySiteId(key);
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(true));
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, nameof(RemoveQuickBySiteId));
                eventArgs.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }

        /// <summary>
        /// 视图-联系我们
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void IsShowContactUs(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            eventArgs.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.EnableContactCusService == 1));
        }

        /// <summary>
        /// 设置快捷回复排序
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void SetQuickReplyOrder(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // Exactly two arguments are needed, both read as integers; any other count returns
            // without changing the order.
            if (eventArgs.Arguments == null || eventArgs.Arguments.Count() != 2) return;
            int id = eventArgs.Arguments[0].IntValue;
            int order = eventArgs.Arguments[1].IntValue;
            AsApplication.SwtQuickList.SetQuickOrder(id, order);
        }

        /// <summary>
        /// 保存当前选中项，其余项取消选中
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void SaveSelectedItem(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            if (eventArgs.Arguments == null || eventArgs.Arguments.Count() != 2) return;
            try {
                string id = eventArgs.Arguments[0].StringValue;
                string name = eventArgs.Arguments[1].StringValue;
                // The stored selection is a JSON array string in the settings, turned into an
                // array here so it can be edited.
                JArray list = AsApplication.SystemSettingInfo.SelectedList.ToJArray(true);
                // The first entry with the same id (compared as text) is removed, so that the id
                // ends up in the list only once and at the end after the Add below.
                for (int m = 0; m < list.Count; m++) {
                    if (list[m]["id"].ToString() == id) {
                        list.RemoveAt(m);
                        break;
                    }
                }
                // Every remaining entry is cleared. Example:
                // [{id:"1",isSelected:1},{id:"2",isSelected:0}], saving id "2" gives
                // [{id:"1",isSelected:0},{id:"2",isSelected:1}].
                for (int p = 0; p < list.Count; p++) {
                    list[p]["isSelected"] = 0;
                }
                JObject item = new JObject();
                item.Add("id", id);
                item.Add("name", name);
                item.Add("isSelected", 1);
                list.Add(item);
                // The settings property is set before the save call, so the compact JSON written
                // here is what gets saved under the Others node.
                AsApplication.SystemSettingInfo.SelectedList = list.ToString(Formatting.None);
                AccountConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.Others);
            }
            catch (Exception ex) {
                // Failures are only logged; the page receives no return value either way.
                ErrorLog.AddErrorLog(ex, nameof(SaveSelectedItem));
            }
        }

        /// <summary>
        /// 后台执行第一个任务
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void QueueFirstTask(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // An empty or missing first argument makes the handler return at once, and it never
            // sets a return value.
            if (eventArgs.Arguments.Length == 0 || string.IsNullOrEmpty(eventArgs.Arguments[0].StringValue)) return;
            // The argument is read again here and passed as the work-item state. The task runs on
            // a pool thread after this handler has already returned.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(RunFirstTask), eventArgs.Arguments[0].StringValue);
        }

        /// <summary>
        /// 后台执行第二个任务
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void QueueSecondTask(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // Same guard as QueueFirstTask: a missing or empty first argument returns at once.
            if (eventArgs.Arguments.Length == 0 || string.IsNullOrEmpty(eventArgs.Arguments[0].StringValue)) return;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(RunSecondTask), eventArgs.Arguments[0].StringValue);
        }

        /// <summary>
        /// 后台执行第三个任务
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventArgs"></param>
        void QueueThirdTask(object obj, CfrV8HandlerExecuteEventArgs eventArgs) {
            // Same guard as the other two queue handlers: a missing or empty first argument
            // returns at once.
            if (eventArgs.Arguments.Length == 0 || string.IsNullOrEmpty(eventArgs.Arguments[0].StringValue)) return;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(RunThirdTask), eventArgs.Arguments[0].StringValue);
        }
    }
}
