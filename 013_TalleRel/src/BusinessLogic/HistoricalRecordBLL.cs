/*
 * Bridges the history-record page in the embedded Chromium browser to the application's background
 * task queue. The constructor registers JavaScript-callable functions on this object, each wired
 * to a handler that reads positional arguments from the V8 call. Most handlers copy those
 * arguments into a JObject and serialize it as the RequestPara of a ModThreadBack whose TaskName
 * selects the job. They add that model to PublicData.Instance.InitData.ProcessingTasks and send no
 * result back to the page themselves. Custom report layouts are instead kept in a local
 * Report.txt, and voice files are downloaded, cached and played locally. Failures are logged
 * through MyDebug and, for most handlers, shown by calling showMessage in the "main-iframe" frame.
 */
using System;
using System.Linq;
using TalleRel.Common;
using Chromium.Remote;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;
using Chromium;
using System.Web;
using System.Media;
using System.Windows.Forms;
using TalleRel.Model;



namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 历史记录业务
    /// </summary>
    public partial class HistoricalRecordBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HistoricalRecordBLL(frmMain parentForm)
        {
            // The first string given to AddFunction is the name the page calls, and it need not
            // match the handler: the page's GetDataTable, for example, runs GetChatWithPaging
            // below.
            base.AddFunction("GetVisitorArchives").Execute += new CfrV8HandlerExecuteEventHandler(GetVisitorArchives);//获取档案信息
            base.AddFunction("UpdateVisitorArchives").Execute += new CfrV8HandlerExecuteEventHandler(UpdateVisitorArchives);//更新访客信息信息

            #region 历史记录 Ws

            base.AddFunction("GetDataTable").Execute += new CfrV8HandlerExecuteEventHandler(GetChatWithPaging);
            base.AddFunction("GetQrImgHis").Execute += new CfrV8HandlerExecuteEventHandler(GetQrImgHis);
            base.AddFunction("GetInFoByCid").Execute += new CfrV8HandlerExecuteEventHandler(GetInFoByCid);
            base.AddFunction("SetInFoByCid").Execute += new CfrV8HandlerExecuteEventHandler(SetInFoByCid);
            base.AddFunction("GetReportList").Execute += new CfrV8HandlerExecuteEventHandler(GetReportList);
            base.AddFunction("SetReportList").Execute += new CfrV8HandlerExecuteEventHandler(SetReportList);
            base.AddFunction("DownLoadVoice").Execute += new CfrV8HandlerExecuteEventHandler(DownLoadVoice);
            base.AddFunction("SynchroData").Execute += new CfrV8HandlerExecuteEventHandler(SynchroData);
            // Talkexcelall queues a task named GetTalkexcelall, so the JavaScript name, the
            // handler name and the queued task name can all differ from one another.
            base.AddFunction("Talkexcelall").Execute += new CfrV8HandlerExecuteEventHandler(Talkexcelall);
            base.AddFunction("AddReturnVisit").Execute += new CfrV8HandlerExecuteEventHandler(AddReturnVisit);
            #endregion

            // Every handler reports errors or results through pForm's browser frame, so this
            // reference must be set before the page invokes any registered function.
            pForm = parentForm;
        }

        /// <summary>
        /// 获取聊天记录数据表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetChatWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            #region 参数

            // Thirteen positional arguments are read in the page's filter-form order, the last two
            // being page size and page index; a call with no arguments gets the missing-parameter
            // message and nothing is queued.
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                #region MyRegion

                string starttime = e.Arguments[0].ToString();
                string endtime = e.Arguments[1].ToString();
                string talktype = e.Arguments[2].ToString();
                string source = e.Arguments[3].ToString();
                string mobile = e.Arguments[4].ToString();
                string cid = e.Arguments[5].ToString();
                string evaluate = e.Arguments[6].ToString();
                string wechat = e.Arguments[7].ToString();
                string qrcode = e.Arguments[8].ToString();
                string remark = e.Arguments[9].ToString();
                string issave = e.Arguments[10].ToString();
                // The last two arguments must be integer text; they go into the request as JSON
                // numbers, while every other filter is sent as a string.
                int pagesize = int.Parse(e.Arguments[11].ToString());
                int pageIndex = int.Parse(e.Arguments[12].ToString());
                #endregion

                try
                {
                    JObject objpara = new JObject();
                    objpara.Add("startTime", starttime);
                    objpara.Add("endTime", endtime);
                    objpara.Add("TalkType", talktype);
                    objpara.Add("TalkSource", source);
                    objpara.Add("Mobel", mobile);
                    objpara.Add("Cid", cid);
                    objpara.Add("TalkEvaluate", evaluate);
                    objpara.Add("Wechat", wechat);
                    objpara.Add("QRCode", qrcode);
                    objpara.Add("Remark", remark);
                    objpara.Add("issavemobile", issave);
                    objpara.Add("PageSize", pagesize);
                    objpara.Add("PageIndex", pageIndex);
                    // DaoHistorical (the copy this program builds) also filters by these; this page gives none of them
                    foreach (string key in new[] { "lastcusname", "nowcusname", "vsicount", "cuscount", "xcxtype" }) objpara.Add(key, "");

                    // This handler only enqueues the query, so the table data never comes back
                    // through this method.
                    var model = new ModThreadBack();
                    model.TaskName = "GetChatWithPaging";
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("添加历史记录获取表格任务异常", ex);
                    // Reaching here means building or enqueuing the request failed; the exception
                    // text is shown to the user inside the page message.
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + ex.Message + "')");
                }
            }
            else
            {

                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");

            }
            #endregion
        }

        /// <summary>
        /// Get二维码信息
        /// </summary>
        void GetQrImgHis(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject objpara = new JObject();
                // The QR-code lookup ignores any page arguments: the site id comes from SystemPara
                // and the customer-name filter is always sent empty.
                objpara.Add("siteid", SystemPara.Siteid);
                objpara.Add("cusname", "");
                var model = new ModThreadBack();
                model.TaskName = "GetQrImgHis";
                model.RequestPara = objpara.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(model);

            }
            catch (Exception ex)
            {
                MyDebug.debug("添加历史记录获取二维码信息任务异常", ex);
                // Unlike most handlers here, this message carries no exception text.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取失败')");
            }
        }

        /// <summary>
        /// 获取档案信息
        /// </summary>
        void GetInFoByCid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    // Two arguments are expected: the visitor cid and a message id, which the
                    // request carries under the key sid.
                    string cid = e.Arguments[0].ToString();
                    string messageid = e.Arguments[1].ToString();

                    JObject objpara = new JObject();
                    objpara.Add("cid", cid);
                    objpara.Add("sid", messageid);

                    var model = new ModThreadBack();
                    model.TaskName = "GetInFoByCid";
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);

                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加根据cid获取档案信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取档案失败:" + ex.Message + "')");
            }
        }


        /// <summary>
        /// 设置档案信息
        /// </summary>
        void SetInFoByCid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    // Four arguments in order: cid, mobile, WeChat and remark; the request keys
                    // are written with differing case (mobile versus Wechat and Remark) and are
                    // sent exactly as spelled.
                    string cid = e.Arguments[0].ToString();
                    string mobile = e.Arguments[1].ToString();
                    string wechat = e.Arguments[2].ToString();
                    string remark = e.Arguments[3].ToString();

                    JObject objpara = new JObject();
                    objpara.Add("cid", cid);
                    objpara.Add("mobile", mobile);
                    objpara.Add("Wechat", wechat);
                    objpara.Add("Remark", remark);


                    var model = new ModThreadBack();
                    model.TaskName = "SetInFoByCid";
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);

                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加设置档案信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('设置档案失败:" + ex.Message + "')");
            }
        }

        /// <summary>
        /// 获取自定义报表信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetReportList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Report layouts are read from a local text file rather than through the task
                // queue, so this call answers the page immediately.
                string rlist = PublicClass.Read("Report.txt").Trim();

                // After trimming, an empty file becomes [] so GetReportResult still receives an
                // array; otherwise the file text is injected verbatim as the JavaScript argument
                // and must therefore parse as a JavaScript expression.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetReportResult(" + (rlist.Length == 0 ? new JArray().ToString() : rlist) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取自定义报表数据异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取自定义报表失败')");
            }
        }

        /// <summary>
        /// 存储自定义报表信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SetReportList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first argument is written unchanged to Report.txt, which GetReportList reads
                // back later; this handler has no missing-argument message, so any failure is only
                // logged.
                string reportlist = e.Arguments[0].ToString();
                PublicClass.Save(reportlist, "Report.txt");
            }
            catch (Exception ex)
            {
                MyDebug.debug("存储自定义报表信息异常", ex);
            }
        }

        /// <summary>
        /// 添加回访
        /// </summary>
        void AddReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    // Arguments in order: title, content, cid and type; the type is sent under the
                    // key applettype and the site id is added from SystemPara.
                    string title = e.Arguments[0].ToString();
                    string content = e.Arguments[1].ToString();
                    string cid = e.Arguments[2].ToString();
                    string type = e.Arguments[3].ToString();


                    JObject objpara = new JObject();
                    objpara.Add("siteid", SystemPara.Siteid);
                    objpara.Add("title", title);
                    objpara.Add("content", content);
                    objpara.Add("cid", cid);
                    objpara.Add("applettype", type);


                    var model = new ModThreadBack();
                    model.TaskName = "AddReturnVisit";
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);

                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加添加回访任务异常", ex);
                // The page only learns that the return visit failed; the exception detail goes to
                // the log alone.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('回访失败!')");
            }
        }


        /// <summary>
        /// 下载语音文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DownLoadVoice(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The URL is decoded and backslashes turned into slashes so that the segment after
                // the last '/' is the file name, e.g. a decoded ".../voice/a.wav" yields "a.wav".
                string Url = HttpUtility.UrlDecode(e.Arguments[0].ToString()).Replace("\\", "/");

                string[] list = Url.Split('/');

                string FileName = list[list.Count() - 1];

                string path = PublicClass.GetLrVoiceDataPath(SystemPara.Siteid);

                // CreateDirectory also creates any missing parent folders, so a site's whole voice
                // path appears on first use.
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // A file whose name already exists in the site's voice folder is reused, so that
                // recording is not downloaded again.
                if (!System.IO.File.Exists(path + FileName))
                {
                    HttpUtil.HttpDownloadFile(Url, path + FileName);
                }

                SoundPlayer sp = new SoundPlayer();
                sp.SoundLocation = path + FileName;
                // PlaySync blocks until playback ends, so PlaySyncResult('1') reaches the page
                // only after the sound has finished; if any step throws, the page gets no result
                // and the error is only logged.
                sp.PlaySync();

                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("PlaySyncResult('1')");
            }
            catch (Exception ex)
            {
                MyDebug.debug("下载语音文件异常", ex);
            }
        }


        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SynchroData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var model = new ModThreadBack();

            JObject objpara = new JObject();

            try
            {

                // The arguments are read without a length check; a missing start or end time
                // throws inside the try, is logged, and produces the generic error message.
                string starttime = e.Arguments[0].ToString();
                string endtime = e.Arguments[1].ToString();

                objpara.Add("starttime", starttime);
                objpara.Add("endtime", endtime);

                model.TaskName = "SynchroData";
                model.RequestPara = objpara.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(model);

            }
            catch (Exception ex)
            {
                MyDebug.debug("同步数据异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('para reeor')");
            }
        }

        /// <summary>
        /// 聊天记录excel导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Talkexcelall(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {

                // The first argument is forwarded as text under jalist; this handler does not
                // parse or check it.
                string jalist = e.Arguments[0].ToString();

                try
                {
                    JObject objpara = new JObject();

                    // The save dialog is shown synchronously inside this handler, before queuing,
                    // so the chosen path travels with the export request.
                    SaveFileDialog fileDialog = new SaveFileDialog();

                    // The default name is the prefix followed by a 14-digit local timestamp in
                    // yyyyMMddHHmmss form and .xls, while the filter also offers .xlsx.
                    String FileName = "历史记录" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";

                    fileDialog.FileName = FileName;

                    fileDialog.Filter = "Excel（*.xls）|*.xls|Excel（*.xlsx）|*.xlsx";

                    // If the user cancels, filepath is an empty string and the export task is
                    // still queued with that value.
                    String fileFullPath = fileDialog.ShowDialog() == DialogResult.OK ? fileDialog.FileName : "";

                    objpara.Add("jalist", jalist);

                    objpara.Add("filepath", fileFullPath);

                    var model = new ModThreadBack();
                    model.TaskName = "GetTalkexcelall";
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("导出excel任务异常", ex);
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + ex.Message + "')");
                }
            }
            else
            {
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");

            }
        }



        /// <summary>
        /// 获取档案信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                JObject objpara;
                try
                {
                    // Only the cid is sent here; unlike GetInFoByCid, no message id goes with it.
                    string cid = e.Arguments[0].ToString();

                    var model = new ModThreadBack();

                    model.TaskName = "GetVisitorArchives";

                    objpara = new JObject();
                    objpara.Add("cid", cid);
                    model.RequestPara = objpara.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);



                }
                catch (Exception ex)
                {
                    MyDebug.debug("获取档案信息异常", ex);
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + ex.Message + "')");
                }
            }
            else
            {
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");

            }
        }


        /// <summary>
        /// 更新档案信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UpdateVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                try
                {
                    var model = new ModThreadBack();

                    model.TaskName = "UpdateVisitorArchives";
                    // No JObject is built here: the page's first argument becomes the request text
                    // verbatim, so the page supplies the whole request body itself.
                    model.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("更新档案信息异常", ex);
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取数据失败:" + ex.Message + "')");
                }
            }
            else
            {
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('缺失必要参数!')");

            }
        }
    }
}
