/*
 * Exposes archive and tag functions to page scripts in the main form's browser. Archive lookups
 * and updates are not run here: each handler wraps the first script argument as the request of a
 * ModThreadBack task named after a DatabaseProcEnum value and queues it on the shared
 * ProcessingTasks processor. The tag handlers answer synchronously. One returns the cached
 * SystemPara.TagInfo JSON as a string, and the other reports whether a chosen tag list differs
 * from the stored one. Errors are written to the debug log rather than shown to the user.
 */
using ObviNor.BusinessLogic;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using ObviNor.Common;
using ObviNor.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviNor.BusinessLogic
{
    public class VisitorArchivesBLL : JSObject
    {
        private frmMain _pForm;
        public VisitorArchivesBLL( frmMain parentForm)
        {
            _pForm = parentForm;
            AddFunction("GetVisitorArchives").Execute += GetVisitorArchives;
            // The script name UpLoadShepherdArhives is bound to UpdateVisitorArchives, so page
            // code must use the script name, not the method name.
            AddFunction("UpLoadShepherdArhives").Execute += UpdateVisitorArchives;
            AddFunction("GetTagInfo").Execute += GetTagInfo;
            AddFunction("CompareTag").Execute += CompareTag;

        }
        /// <summary>
        /// 查询档案
        /// </summary>

        public void GetVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A call with no arguments, or with a first argument whose text is empty, is silently
            // ignored and queues nothing.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    var info = new ModThreadBack();
                    info.TaskName = DatabaseProcEnum.GetArchive.ToString();
                    info.RequestPara = e.Arguments[0].ToString();
                    // Only the task is queued and no return value is set, so the script call gets
                    // no result from this handler.
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(info);

                }
                catch (Exception ex)
                {
                    MyDebug.debug("查询档案异常", ex);
                }
            }
        }
        /// <summary>
        /// 修改档案
        /// </summary>

        public void UpdateVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    var info = new ModThreadBack();
                    info.TaskName = DatabaseProcEnum.UpdateArchive.ToString();
                    info.RequestPara = e.Arguments[0].ToString();
                    // Same path as GetVisitorArchives; only the task name differs, which picks the
                    // update procedure.
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(info);

                }
                catch (Exception ex)
                {
                    MyDebug.debug("修改档案异常", ex);
                }
            }
        }
        /// <summary>
        /// 获取下拉标签的数据 返回给js
        /// </summary>

        private void GetTagInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject data = new JObject();
            // With no arguments the script gets "{}", the serialized empty object.
            if (e.Arguments == null || e.Arguments.Length == 0) { e.SetReturnValue(CfrV8Value.CreateString(data.ToString())); return; }
            try
            {
                data = SystemPara.TagInfo;
                e.SetReturnValue(CfrV8Value.CreateString(data.ToString()));
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取标签列表异常", ex);
                // On exception the script still receives a JSON string, namely whatever data held
                // when the failure happened.
                e.SetReturnValue(CfrV8Value.CreateString(data.ToString()));

            }
        }
        private void CompareTag(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns true when the selected tags differ from the stored ones and therefore need
            // saving.
            if (e.Arguments == null || e.Arguments.Length == 0) { e.SetReturnValue(CfrV8Value.CreateBool(false)); return; }
            try
            {
                string tagId = e.Arguments[0].StringValue;
                string dbTagIds = e.Arguments[1].StringValue;

                //数据库原来就没有标签
                if (tagId == "" && dbTagIds == "")
                {
                    e.SetReturnValue(CfrV8Value.CreateBool(false)); return;
                }
                else if (tagId == "" && dbTagIds != "")//数据库原来有标签 不保存
                {
                    e.SetReturnValue(CfrV8Value.CreateBool(true)); return;
                }
                else if (tagId != "" && dbTagIds == "")//数据库原来没有标签 保存
                {
                    e.SetReturnValue(CfrV8Value.CreateBool(true)); return;
                }
                // Both lists are split on commas and sorted so that order does not matter: "3,1"
                // against "1,3" gives "1,3" twice and returns false. Items are not trimmed or
                // deduplicated, so "1, 2" differs from "1,2", and "1,1" differs from "1".
                List<string> arrId = tagId.Split(',').ToList().OrderBy(o => o).ToList();
                List<string> arrDBId = dbTagIds.Split(',').ToList().OrderBy(o => o).ToList();
                if (string.Join(",", arrId) != string.Join(",", arrDBId))
                {//不相等
                    e.SetReturnValue(CfrV8Value.CreateBool(true));
                }
                else
                {//相等不保存
                    e.SetReturnValue(CfrV8Value.CreateBool(false));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("比较标签下拉异常", ex);
                // Any exception is logged and answered with false, the same result as "no change".
                e.SetReturnValue(CfrV8Value.CreateBool(false));

            }
        }
    }
}
