using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using ObviNor.Common;
using ObviNor.Dal;
using ObviNor.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;

namespace ObviNor.BusinessLogic
{
    /// <summary>
    /// Exposes chat-history functions to the embedded page; each handler either answers
    /// synchronously or queues a ModThreadBack whose result comes back later through a JavaScript
    /// callback in frame "index8".
    /// </summary>
    public class HistoricalRecordBLL : JSObject
    {


        private frmMain _pForm;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoricalRecordBLL(frmMain parentForm)
        {
            // The registered names are the JavaScript-visible function names, so renaming one
            // breaks the page call that uses it.
            this._pForm = parentForm; this.AddFunction("SynchroData").Execute += SynchroData;
            this.AddFunction("GetHisData").Execute += GetHisData;
            this.AddFunction("GetChatWithPaging").Execute += GetChatWithPaging;
            this.AddFunction("SetChatContent").Execute += SetChatContent;
            this.AddFunction("Talkexcelall").Execute += Talkexcelall;
            this.AddFunction("CheckCompanyWhetherOpening").Execute += CheckCompanyWhetherOpening;
            this.AddFunction("CheckGetFormOpen").Execute += CheckGetFormOpen;
        }

        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only a non-empty argument list is checked, yet indexes 0 to 20 are read, so the page
            // must always pass all 21 values in this fixed order.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {   //访问人的id
                string userId = e.Arguments[0].ToString();
                //开始时间
                string startTime = e.Arguments[1].ToString();
                //结束时间
                string endTime = e.Arguments[2].ToString();
                //列表类型
                string active = e.Arguments[3].ToString();
                //留言状态
                string status = e.Arguments[4].ToString();
                //留言指派, 
                string assignment = e.Arguments[5].ToString();
                //访问人分组
                string VisitGroup = e.Arguments[6].ToString();
                //访客IP
                string ClientIP = e.Arguments[7].ToString();
                //客户来源
                string UrlSrc = e.Arguments[8].ToString();
                //来访类型
                string Type = e.Arguments[9].ToString();
                //来源搜索引擎
                string SEFrom = e.Arguments[10].ToString();
                //访问次数
                string VisitorTimes = e.Arguments[11].ToString();
                //访问页数
                string VisitPages = e.Arguments[12].ToString();
                //按留言ID搜索
                string guestmsgid = e.Arguments[13].ToString();
                string ChatType = e.Arguments[14].ToString();
                string filterType = e.Arguments[15].ToString();
                // int.Parse runs outside the try below, so a non-numeric skip or take throws here
                // instead of reaching the alert.
                int skip = int.Parse(e.Arguments[16].ToString());
                int take = int.Parse(e.Arguments[17].ToString());
                string sourceFrom = e.Arguments[18].ToString();
                // 公司id
                string company_Id = e.Arguments[19].ToString();
                string extendPara = e.Arguments[20].ToString();
                try
                {
                    // Key names and casing must match what DaoHistorical.GetChatWithPaging reads
                    // from the JSON; "companyID" differs from the argument name.
                    JObject data = new JObject();
                    data.Add("userId", userId);
                    data.Add("startTime", startTime);
                    data.Add("endTime", endTime);
                    data.Add("active", active);
                    data.Add("status", status);
                    data.Add("assignment", assignment);
                    data.Add("VisitGroup", VisitGroup);
                    data.Add("ClientIP", ClientIP);
                    data.Add("UrlSrc", UrlSrc);
                    data.Add("Type", Type);
                    data.Add("SEFrom", SEFrom);
                    data.Add("VisitorTimes", VisitorTimes);
                    data.Add("VisitPages", VisitPages);
                    data.Add("guestmsgid", guestmsgid);
                    data.Add("ChatType", ChatType);
                    data.Add("filterType", filterType);
                    data.Add("skip", skip);
                    data.Add("take", take);
                    data.Add("sourceFrom", sourceFrom);
                    data.Add("companyID", company_Id);
                    data.Add("extendPara", extendPara);
                    ModThreadBack modback = new ModThreadBack();
                    modback.TaskName = "GetChatWithPaging";
                    modback.RequestPara = data.ToString();
                    // Returns at once; the page receives results only when the worker calls
                    // GetChatWithPagingBack.
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("GetChatWithPaging", ex);
                    // The message is JavaScript-string-encoded so quotes or newlines in it cannot
                    // break out of the alert literal.
                    _pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
                }
            }
            else
            {
                _pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("alert('请检查输入条件')");
            }
        }


        /// <summary>
        /// 修改聊天记录中留言信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetChatContent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Arguments 0 to 4 are read although only length > 0 is checked; an empty call is
            // ignored silently, unlike the other handlers.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {  //guestmsgid
                string guestmsgid = e.Arguments[0].ToString();
                //LeaveMessageStatus
                string LeaveMessageStatus = e.Arguments[1].ToString();
                //Assignment
                string Assignment = e.Arguments[2].ToString();
                //VisitorGroupID
                string VisitorGroupID = e.Arguments[3].ToString();
                //公司ID
                string company_id = e.Arguments[4].ToString();
                JObject data = new JObject();
                data.Add("guestmsgid", guestmsgid);
                data.Add("LeaveMessageStatus", LeaveMessageStatus);
                data.Add("Assignment", Assignment);
                data.Add("VisitorGroupID", VisitorGroupID);
                data.Add("company_id", company_id);
                ModThreadBack modback = new ModThreadBack();
                modback.TaskName = "SetChatContent";
                modback.RequestPara = data.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
            }
        }

        /// <summary>
        /// 检验公司是否到期
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckCompanyWhetherOpening(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page receives SystemPara.Error as a string, whatever arguments it passes.
            e.SetReturnValue(CfrV8Value.CreateString(SystemPara.Error));
        }
        /// <summary>
        /// 检验是否跳过填表功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckGetFormOpen(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jo = new JObject();
            Boolean open = false;
            JObject parmeterdata = new JObject();
            string userId = "";
            // Arguments is not null-checked here, unlike the other handlers.
            if (e.Arguments.Length > 0)
            {
                if (e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    userId = e.Arguments[0].StringValue.ToString();
                }
            }
            List<string> strlist = new List<string>();
            strlist.Add(userId);
            // Settings are fetched synchronously on the V8 callback thread, so the page waits for
            // this lookup.
            JObject dataJobject = SettingsManage.GetSettings(strlist, "");
            if (dataJobject["result"].ToString() == "0")
            {
                JObject s = JObject.Parse(dataJobject["setting"].ToString());
                // Throws if "setting" has no entry for userId; nothing here catches it. The stored
                // value is URL-decoded before its length is tested.
                parmeterdata.Add(userId, HttpUtility.UrlDecode(s[userId].ToString()));
                if (parmeterdata[userId].ToString().Length > 0)
                {
                    open = true;
                }
            }
            // Returns "True" or "False" (bool.ToString casing); true only when the decoded setting
            // is non-empty.
            e.SetReturnValue(CfrV8Value.CreateString(open.ToString()));
        }

        //导出聊天记录方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Talkexcelall(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                //列名拼接后的字符串
                string rownr = e.Arguments[0].ToString();
                try
                {
                    JObject data = new JObject();
                    // The dialog runs modally inside the V8 callback, so the page is blocked until
                    // the user closes it.
                    System.Windows.Forms.SaveFileDialog filedialog = new System.Windows.Forms.SaveFileDialog();
                    string time = "Export_" + DateTime.Now.ToString("yyyy_MM_dd") + ".xls";
                    filedialog.FileName = time;
                    filedialog.Filter = "Excel (.xls)|*.xls";
                    // If the dialog is cancelled filePath stays empty and the task is still queued
                    // with it.
                    string filePath = "";
                    if (filedialog.ShowDialog() == DialogResult.OK)
                    {
                        filePath = filedialog.FileName;
                    }
                    data.Add("rownr", rownr);
                    data.Add("filePath", filePath);
                    ModThreadBack modback = new ModThreadBack();
                    modback.TaskName = "Talkexcelall";
                    modback.RequestPara = data.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("Talkexcelall", ex);
                    _pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
                }
            }
            else
            {
                _pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("alert('请检查输入条件')");
            }
        }

         /// <summary>
         /// 获取历史数据
         /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetHisData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // An empty first argument is dropped silently; no alert and no callback are
                // produced.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack modback = new ModThreadBack();
                    modback.TaskName = "GetHisData";
                    // The raw argument is passed on unchanged as the request for the worker's
                    // "GetHisData" task.
                    modback.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 数据同步
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SynchroData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first argument is expected as "start,end"; parsing happens later on the
                // worker, so bad dates fail there, not here.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack modback = new ModThreadBack();
                    // The task name is "SynchroHisData", not the JavaScript name; it must match
                    // the worker's switch case.
                    modback.TaskName = "SynchroHisData";
                    modback.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
                }
            }
            catch (Exception)
            {
            }
        }


    }
}
