/*
 * Exposes history-screen operations to the embedded Chromium page and turns each page call into a
 * queued background task or a local file action. The constructor registers each handler under a
 * name the page's script can call through the JSObject base. Most handlers read their inputs by
 * position from the call's argument array, pack them into a JSON object and add a ModThreadBack,
 * carrying a task name and that JSON text, to the shared
 * PublicData.Instance.InitData.ProcessingTasks queue. Report layouts are read from and saved to
 * Report.txt directly, and voice clips are downloaded to a local folder and played. Failures are
 * logged through MyDebug and, in most handlers, reported by calling showMessage in the
 * "main-iframe" frame, which is reached through the parent form.
 */
using System;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.IO;
using TalleRel.Common;
using TalleRel.Model;
using System.Runtime.CompilerServices;
using System.Web;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 历史记录业务数据处理
    /// </summary>
    public class HistoricalRecordBLL : JSObject
    {
        /// <summary>
        /// 上级窗体对象
        /// </summary>
        frmMain pForm = null;

        /// <summary>
        /// 历史记录-添加历史记录获取表格任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GetChatWithPaging(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Every filter field starts as an empty string, but each one is overwritten when
            // arguments are present, because the else branch returns before the JSON object is
            // built.
            string startTime = "", endTime = "", xcxtype = "", TalkSource = "", Mobel = "", vsicount = "",
            Wechat = "", nowcusname = "", QRCode = "", TalkEvaluate = "", TalkType = "", lastcusname = "",
            cuscount = "", Cid = "", Remark = "", issavemobile = "";
            // The caller must send 18 arguments in a fixed order. The filters come first, then
            // page size at index 16 and page index at 17, and the last two are the reverse of the
            // order in which they are added to the JSON.
            int PageIndex = 1, PageSize = 10;
            // Only a null or empty argument array is rejected here. A shorter, non-empty array
            // makes one of the indexed reads below throw.
            if (e.Arguments != null && e.Arguments.Length != 0)
            {
                startTime = e.Arguments[0].ToString();
                endTime = e.Arguments[1].ToString();
                TalkType = e.Arguments[2].ToString();
                TalkSource = e.Arguments[3].ToString();
                Mobel = e.Arguments[4].ToString();
                Cid = e.Arguments[5].ToString();
                TalkEvaluate = e.Arguments[6].ToString();
                Wechat = e.Arguments[7].ToString();
                QRCode = e.Arguments[8].ToString();
                Remark = e.Arguments[9].ToString();
                issavemobile = e.Arguments[10].ToString();
                lastcusname = e.Arguments[11].ToString();
                nowcusname = e.Arguments[12].ToString();
                xcxtype = e.Arguments[13].ToString();
                vsicount = e.Arguments[14].ToString();
                cuscount = e.Arguments[15].ToString();
                // Both paging values go through int.Parse, so the page must pass digit strings
                // such as "10" and "1". A blank or non-numeric value throws a FormatException.
                PageSize = int.Parse(e.Arguments[16].ToString());
                PageIndex = int.Parse(e.Arguments[17].ToString());
            }
            else
            {
                // With no arguments, the handler shows the page's missing-parameter message and
                // queues no task.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                return;
            }
            // The JSON keys below keep the mixed casing the page used (for example "Mobel" and
            // "TalkType"). Whatever consumes the "GetChatWithPaging" task reads the request by
            // these exact names.
            try
            {
                // PageSize and PageIndex go in as JSON numbers and every other field as a string.
                // For page 2 of 10 rows, the request ends with "PageSize": 10, "PageIndex": 2.
                JObject jsonobj = new JObject();
                jsonobj.Add("startTime", startTime);
                jsonobj.Add("endTime", endTime);
                jsonobj.Add("TalkType", TalkType);
                jsonobj.Add("TalkSource", TalkSource);
                jsonobj.Add("Mobel", Mobel);
                jsonobj.Add("Cid", Cid);
                jsonobj.Add("TalkEvaluate", TalkEvaluate);
                jsonobj.Add("Wechat", Wechat);
                jsonobj.Add("QRCode", QRCode);
                jsonobj.Add("Remark", Remark);
                jsonobj.Add("issavemobile", issavemobile);
                jsonobj.Add("lastcusname", lastcusname);
                jsonobj.Add("nowcusname", nowcusname);
                jsonobj.Add("xcxtype", xcxtype);
                jsonobj.Add("vsicount", vsicount);
                jsonobj.Add("cuscount", cuscount);
                jsonobj.Add("PageSize", PageSize);
                jsonobj.Add("PageIndex", PageIndex);
                // The handler only enqueues the request; it does not wait for a result. TaskName
                // selects the work, and RequestPara carries the JSON text of the filters.
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "GetChatWithPaging";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                // The exception message is spliced into a JavaScript string literal, so a message
                // that contains a single quote breaks the showMessage call.
                MyDebug.debug("添加历史记录获取表格任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史记录-添加历史记录获取二维码信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GetQrImgHis(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // This request takes nothing from the page: any arguments passed with the call are
                // ignored.
                JObject jsonobj = new JObject();
                // The site id comes from the global SystemPara, and cusname is always sent empty.
                jsonobj.Add("siteid", SystemPara.Siteid);
                jsonobj.Add("cusname", "");
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "GetQrImgHis";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("添加历史记录获取二维码信息任务异常", exp);
                // This failure message is fixed text and does not include the exception detail.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取失败')");
            }
        }

        /// <summary>
        /// 历史记录-添加根据cid获取档案信息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GetInFoByCid(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first two arguments are read, cid then sid. Any arguments past index 1 are
            // ignored.
            JObject jsonobj = new JObject();
            string cid = "", sid = "";
            try
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    cid = e.Arguments[0].ToString();
                    sid = e.Arguments[1].ToString();
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
                // The keys "cid" and "sid" form the whole request for the "GetInFoByCid" task.
                jsonobj.Add("cid", cid);
                jsonobj.Add("sid", sid);
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "GetInFoByCid";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("添加根据cid获取档案信息任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取档案失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史记录-添加设置档案信息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetInFoByCid(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject jsonobj = new JObject();
                string cid = "", mobile = "", Remark = "", Wechat = "";
                // The expected order is cid, mobile, Wechat, Remark. The JSON below adds the keys
                // in that same order.
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    cid = e.Arguments[0].ToString();
                    mobile = e.Arguments[1].ToString();
                    Wechat = e.Arguments[2].ToString();
                    Remark = e.Arguments[3].ToString();
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
                jsonobj.Add("cid", cid);
                jsonobj.Add("mobile", mobile);
                jsonobj.Add("Wechat", Wechat);
                jsonobj.Add("Remark", Remark);
                // The handler queues the update and returns. The new mobile, WeChat and remark
                // values are sent together in one request.
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "SetInFoByCid";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("添加设置档案信息任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('设置档案失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史记录-获取自定义报表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GetReportList(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Report.txt holds the saved report layout as text, and SetReportList writes it.
                // Trim drops surrounding whitespace, so a file with only blanks counts as empty.
                string temp = (PublicClass.Read("Report.txt")).Trim();
                // The file text is placed unquoted inside GetReportResult(...), so it must already
                // be a valid script expression such as a JSON array. With an empty file, the call
                // gets "[]" from the ToString of an empty JArray.
                if (temp.Length != 0)
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetReportResult(" + temp + ")");
                else
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetReportResult(" + (new JArray()) + ")");
            }
            catch (Exception exp)
            {
                MyDebug.debug("获取自定义报表数据异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取自定义报表失败')");
            }
        }

        /// <summary>
        /// 历史记录-存储自定义报表信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetReportList(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first argument is saved as given, with no empty-array check. A missing
                // argument throws, and the exception is handled only by the catch below.
                string ListData = e.Arguments[0].ToString();
                // The saved text overwrites the report layout that GetReportList later passes
                // straight into script.
                PublicClass.Save(ListData, "Report.txt");
            }
            catch (Exception exp)
            {
                // Here a failure is only logged. Unlike the other handlers, nothing is shown on
                // the page.
                MyDebug.debug("存储自定义报表信息异常", exp);
            }
        }

        /// <summary>
        /// 历史记录-添加添加回访任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AddReturnVisit(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string title = "", content = "", cid = "";
                // The arguments are read in the order title, content, cid.
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    title = e.Arguments[0].ToString();
                    content = e.Arguments[1].ToString();
                    cid = e.Arguments[2].ToString();
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
                // Besides the three page values, the request carries the global site id.
                JObject jsonobj = new JObject();
                jsonobj.Add("siteid", SystemPara.Siteid);
                jsonobj.Add("title", title);
                jsonobj.Add("content", content);
                jsonobj.Add("cid", cid);
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "AddReturnVisit";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("添加添加回访任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('回访失败!')");
            }
        }

        /// <summary>
        /// 历史记录-添加订阅消息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void sendsubscribe(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first two arguments are read, content then cid.
            try
            {
                string content = "", cid = "";
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    content = e.Arguments[0].ToString();
                    cid = e.Arguments[1].ToString();
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
                // The request is built like the one in AddReturnVisit but has no title, and it
                // carries the site id from SystemPara.
                JObject jsonobj = new JObject();
                jsonobj.Add("siteid", SystemPara.Siteid);
                jsonobj.Add("content", content);
                jsonobj.Add("cid", cid);
                ModThreadBack threadback = new ModThreadBack();
                threadback.TaskName = "sendsubscribe";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("添加订阅消息任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('发送订阅消息失败!')");
            }
        }

        /// <summary>
        /// 历史记录-下载并播放语音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void DownLoadVoice(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The argument is URL-decoded and backslashes become forward slashes. For example,
                // "a%2Fb\c.mp3" becomes "a/b/c.mp3", and that decoded text is also the download
                // address.
                string path = System.Web.HttpUtility.UrlDecode(e.Arguments[0].ToString()).Replace("\\", "/");
                string[] temp = path.Split('/');
                // The file name is the last segment after the final slash. In the example above it
                // is "c.mp3"; a path ending in "/" gives an empty name.
                string fileName = temp[temp.Length - 1];
                // By default, clips go into a Voice subfolder under the user's Personal
                // (Documents) folder.
                string downpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\NorraRioProgramData\Voice\";
                bool deleteobj = false;
                // A non-empty SystemPara.ErrorPath moves the Voice folder under that path instead.
                if (SystemPara.ErrorPath.Length > 0)
                    deleteobj = true;
                if (deleteobj)
                    downpath = SystemPara.ErrorPath + @"\NorraRioProgramData\Voice\";
                // The folder is created if it does not exist yet, so the download has a place to
                // write.
                if (!Directory.Exists(downpath))
                    Directory.CreateDirectory(downpath);
                // An existing file of the same name is reused without downloading. Two addresses
                // with the same final segment therefore play whichever clip was cached first.
                if (!File.Exists(downpath + fileName))
                    HttpUtil.HttpDownloadFile(path, downpath + fileName);
                // Playback starts from the local copy after the optional download. Any failure in
                // these steps is only logged.
                Mp3Util obj = new Mp3Util();
                obj.FileName = downpath + fileName;
                obj.play();
            }
            catch (Exception exp)
            {
                MyDebug.debug("下载语音文件异常", exp);
            }
        }

        /// <summary>
        /// 同步消息
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SynchroData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the other handlers, this one is public and has no try/catch. It ignores its
            // arguments and queues a "SynchroData" task with an empty request.
            ModThreadBack threadback = new ModThreadBack();
            threadback.TaskName = "SynchroData";
            threadback.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
        }

        /// <summary>
        /// 历史记录-添加导出excel任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void Talkexcelall(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string jalist = "";
                // Argument 0 is the row list from the page, stored as text and sent on under the
                // key "jalist".
                if (e.Arguments != null && e.Arguments.Length != 0)
                    jalist = e.Arguments[0].ToString();
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
                JObject jsonobj = new JObject();
                // The save dialog is modal and opens from inside this page callback, so the
                // handler does not return until the user closes it.
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                // The suggested name is a fixed prefix, a 14-digit yyyyMMddHHmmss timestamp of the
                // current time, and the .xls extension.
                string filepath = "历史记录" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
                ModThreadBack threadback;
                saveFileDialog1.FileName = filepath;
                // The filter offers .xls first and .xlsx second. The suggested name already ends
                // in .xls.
                saveFileDialog1.Filter = "Excel（*.xls）|*.xls|Excel（*.xlsx）|*.xlsx";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filepath = saveFileDialog1.FileName;
                }
                else
                {
                    // On cancel the path becomes empty, but the task below is still queued. The
                    // "GetTalkexcelall" task receives the cancel as an empty "filepath".
                    filepath = "";
                }
                jsonobj.Add("jalist", jalist);
                jsonobj.Add("filepath", filepath);
                threadback = new ModThreadBack();
                // The task name here is "GetTalkexcelall", which is not the same as the registered
                // function name "Talkexcelall".
                threadback.TaskName = "GetTalkexcelall";
                threadback.RequestPara = jsonobj.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
            }
            catch (Exception exp)
            {
                MyDebug.debug("导出excel任务异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史记录-添加获取档案信息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void GetVisitorArchives(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject jsonobj = new JObject();
                // The task is queued only inside this branch; with no arguments, the page's
                // missing-parameter message is shown instead.
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string cid = e.Arguments[0].ToString();
                    jsonobj.Add("cid", cid);
                    // Only the visitor's cid goes into the request; any later arguments are
                    // ignored.
                    ModThreadBack threadback = new ModThreadBack();
                    threadback.TaskName = "GetVisitorArchives";
                    threadback.RequestPara = jsonobj.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
            }
            catch (Exception exp)
            {
                MyDebug.debug("获取档案信息异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史记录-添加更新档案信息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateVisitorArchives(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    ModThreadBack threadback = new ModThreadBack(); threadback.TaskName = "UpdateVisitorArchives";
                    // Argument 0 becomes the request text as it stands, without being wrapped in a
                    // new JSON object. The page must send the text the "UpdateVisitorArchives"
                    // task expects.
                    threadback.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(threadback);
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                    return;
                }
            }
            catch (Exception exp)
            {
                MyDebug.debug("更新档案信息异常", exp);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + exp.Message + "')");
            }
        }

        /// <summary>
        /// 历史会话
        /// </summary>
        /// <param name="parentForm"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public HistoricalRecordBLL(frmMain parentForm)
        {
            // The parent form must be set before any handler runs. Every error path uses it to
            // reach the browser's "main-iframe" frame.
            pForm = parentForm;
            // The page calls this handler as "GetDataTable", and it queues the "GetChatWithPaging"
            // task. The other registrations use the same name on both sides.
            this.AddFunction("GetDataTable").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetChatWithPaging);
            this.AddFunction("GetQrImgHis").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetQrImgHis);
            this.AddFunction("GetInFoByCid").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetInFoByCid);
            this.AddFunction("SetInFoByCid").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.SetInFoByCid);
            this.AddFunction("GetReportList").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetReportList);
            this.AddFunction("SetReportList").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.SetReportList);
            this.AddFunction("AddReturnVisit").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.AddReturnVisit);
            this.AddFunction("sendsubscribe").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.sendsubscribe);
            this.AddFunction("DownLoadVoice").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.DownLoadVoice);
            // SynchroData is the only public handler registered here, so it can also be called
            // directly from C#.
            this.AddFunction("SynchroData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.SynchroData);
            this.AddFunction("Talkexcelall").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.Talkexcelall);
            this.AddFunction("GetVisitorArchives").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetVisitorArchives);
            this.AddFunction("UpdateVisitorArchives").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.UpdateVisitorArchives);
        }
    }
}
