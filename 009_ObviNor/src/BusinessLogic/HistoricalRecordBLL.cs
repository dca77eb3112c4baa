/*
 * Exposes chat-history operations to the page hosted in the embedded Chromium browser. The
 * constructor registers seven names that the page's JavaScript can call, and binds each to one
 * handler here. Most handlers do no work themselves: they copy the page's arguments into a
 * ModThreadBack with a task name and a request string, usually JSON, and add it to the shared
 * ProcessingTasks queue. The worker behind that queue later calls back into frame "index8" with
 * the result. CheckCompanyWhetherOpening and CheckGetFormOpen instead answer at once through the
 * call's return value, and input errors are shown as alerts in that same frame.
 */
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
    public class HistoricalRecordBLL : JSObject
    {


        /// <summary>
        /// Owning form, used only to reach the browser's "index8" frame for alerts.
        /// </summary>
        private frmMain _pForm;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoricalRecordBLL(frmMain parentForm)
        {
            // Each string is the name the page calls, so renaming one here needs the same change
            // in the page's script. The queued task name is separate from it: SynchroData, for
            // example, queues "SynchroHisData".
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
            // Only the presence of a first argument is checked, while the reads below use indices
            // 0 through 20, so the page must always send all 21 values.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {   // The page passes DaoHistorical.GetChatWithPaging's filters in its order.
                string beginDate = e.Arguments[0].ToString();
                string endDate = e.Arguments[1].ToString();
                string area = e.Arguments[2].ToString();
                string fsex = e.Arguments[3].ToString();
                string fname = e.Arguments[4].ToString();
                string trail = e.Arguments[5].ToString();
                string keyWord = e.Arguments[6].ToString();
                string fage = e.Arguments[7].ToString();
                string fwechat = e.Arguments[8].ToString();
                string fqq = e.Arguments[9].ToString();
                string femail = e.Arguments[10].ToString();
                string fmobile = e.Arguments[11].ToString();
                string ftel = e.Arguments[12].ToString();
                string fremark = e.Arguments[13].ToString();
                string cuspara = e.Arguments[14].ToString();
                // int.Parse runs outside the try below, so a non-numeric page size or page number
                // throws here instead of reaching the alert.
                int pageTotal = int.Parse(e.Arguments[15].ToString());
                int currPage = int.Parse(e.Arguments[16].ToString());
                string fnostatus = e.Arguments[17].ToString();
                string ssourceid = e.Arguments[18].ToString();
                string bsourceid = e.Arguments[19].ToString();
                string fquestion = e.Arguments[20].ToString();
                try
                {
                    // Key names and casing must match what DaoHistorical.GetChatWithPaging reads
                    // from the JSON.
                    JObject data = new JObject();
                    data.Add("beginDate", beginDate);
                    data.Add("endDate", endDate);
                    data.Add("area", area);
                    data.Add("fsex", fsex);
                    data.Add("fname", fname);
                    data.Add("trail", trail);
                    data.Add("keyWord", keyWord);
                    data.Add("fage", fage);
                    data.Add("fwechat", fwechat);
                    data.Add("fqq", fqq);
                    data.Add("femail", femail);
                    data.Add("fmobile", fmobile);
                    data.Add("ftel", ftel);
                    data.Add("fremark", fremark);
                    data.Add("cuspara", cuspara);
                    // pageTotal and currPage go in as JSON numbers and the rest as strings, e.g.
                    // {"pageTotal": 20, "currPage": 1, ...}.
                    data.Add("pageTotal", pageTotal);
                    data.Add("currPage", currPage);
                    data.Add("fnostatus", fnostatus);
                    data.Add("ssourceid", ssourceid);
                    data.Add("bsourceid", bsourceid);
                    data.Add("fquestion", fquestion);
                    // The query runs later on the worker thread and its result arrives through
                    // GetChatWithPagingBack in "index8", so this handler returns nothing to the
                    // caller.
                    ModThreadBack modback = new ModThreadBack();
                    modback.TaskName = "GetChatWithPaging";
                    modback.RequestPara = data.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("GetChatWithPaging", ex);
                    // ex.Message is JavaScript-string-encoded so that quotes or line breaks in it
                    // cannot end the single-quoted alert argument.
                    _pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
                }
            }
            else
            {
                // Reached when no arguments were sent; the fixed alert asks the user to check the
                // query conditions.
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
            // Unlike the other queuing handlers, this one has no else alert and no try, so missing
            // arguments do nothing and a failure in the reads goes back to the caller.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {  // The chat's guid, the visitor's answer, and the jsonpara, recontent and from that
               // DaoHistorical.SetChatContent reads and posts.
                string guid = e.Arguments[0].ToString();
                string fremark = e.Arguments[1].ToString();
                string jsonpara = e.Arguments[2].ToString();
                string recontent = e.Arguments[3].ToString();
                string from = e.Arguments[4].ToString();
                JObject data = new JObject();
                data.Add("guid", guid);
                data.Add("fremark", fremark);
                data.Add("jsonpara", jsonpara);
                data.Add("recontent", recontent);
                data.Add("from", from);
                ModThreadBack modback = new ModThreadBack();
                modback.TaskName = "SetChatContent";
                modback.RequestPara = data.ToString();
                // The outcome is reported later by the worker through SetChatContentBack.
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
            // Returns SystemPara.Error's string every time, without looking at the arguments or
            // any company data.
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
            // A missing or empty first argument leaves userId as "", which is still looked up
            // below.
            if (e.Arguments.Length > 0)
            {
                if (e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    userId = e.Arguments[0].StringValue.ToString();
                }
            }
            List<string> strlist = new List<string>();
            strlist.Add(userId);
            // GetSettings is given this one key. A "result" of "0" is taken as success, and
            // "setting" is read as a JSON object keyed by user id.
            JObject dataJobject = SettingsManage.GetSettings(strlist, "");
            if (dataJobject["result"].ToString() == "0")
            {
                JObject s = JObject.Parse(dataJobject["setting"].ToString());
                // Throws if "setting" has no entry for userId; nothing here catches it. The stored
                // value is URL-decoded before its length is tested.
                parmeterdata.Add(userId, HttpUtility.UrlDecode(s[userId].ToString()));
                // Any non-empty decoded value counts as open. For example, a stored "%20" decodes
                // to " " (length 1) and returns "True", while "" returns "False".
                if (parmeterdata[userId].ToString().Length > 0)
                {
                    open = true;
                }
            }
            // bool.ToString yields "True" or "False", so the page must compare against that
            // capitalisation.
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
                    System.Windows.Forms.SaveFileDialog filedialog = new System.Windows.Forms.SaveFileDialog();
                    // The suggested file name is "Export_" plus today's date as yyyy_MM_dd, with
                    // an .xls extension.
                    string time = "Export_" + DateTime.Now.ToString("yyyy_MM_dd") + ".xls";
                    filedialog.FileName = time;
                    filedialog.Filter = "Excel (.xls)|*.xls";
                    string filePath = "";
                    // The dialog blocks until the user closes it. Cancelling leaves filePath as
                    // "", and the task is still queued with that empty path.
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
                // An empty or missing first argument queues nothing, and any exception here is
                // swallowed without an alert.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack modback = new ModThreadBack();
                    modback.TaskName = "GetHisData";
                    // The page's argument is passed through unchanged. The worker treats
                    // "GetHisData" exactly like "GetChatWithPaging", so this must be the same
                    // filter JSON that GetChatWithPaging builds.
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
                // Same guard as GetHisData: an empty argument queues nothing and errors stay
                // silent.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack modback = new ModThreadBack();
                    // Queued as "SynchroHisData", not under the registered name. The worker splits
                    // RequestPara on commas and converts the first two parts to dates, so the
                    // argument must have the form "start,end".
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
