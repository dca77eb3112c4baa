/*
 * Exposes named functions to the JavaScript of the embedded Chromium page and answers calls from
 * the page. BrowseImg acts at once by opening Windows Explorer. Every other handler wraps its
 * input in a ModThreadBack with a fixed TaskName and queues it on the shared
 * PublicData.Instance.InitData.ProcessingTasks. The queued task is expected to produce the result,
 * since these handlers send nothing back to the caller. When anything throws, the handler logs
 * through MyDebug and calls showMessage in the page's "main-iframe" frame.
 */
using System;
using System.Diagnostics;
using System.IO;
using Chromium.Remote.Event;
using Net.HtmlUI;
using TalleRel.Common;

namespace TalleRel.BusinessLogic
{
    class OtherSettings : JSObject
    {
        /// <summary>
        /// Held as object and cast back to frmMain in every catch block to reach the browser. The
        /// constructor accepts only a frmMain, so that cast cannot fail.
        /// </summary>
        object pForm;
        internal OtherSettings(frmMain parentForm)
        {
            pForm = parentForm;
            // Each AddFunction call publishes a name that page script can call. These strings must
            // match what the page calls, and they are not always the queued TaskName: "Save"
            // queues "SavePara".
            this.AddFunction("GetPara").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPara);
            this.AddFunction("GetPcpsPara").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPcpsPara);
            this.AddFunction("ShowView").Execute += new CfrV8HandlerExecuteEventHandler(this.ShowView);
            this.AddFunction("GetCompanyAppid").Execute += new CfrV8HandlerExecuteEventHandler(this.GetCompanyAppid);
            this.AddFunction("Save").Execute += new CfrV8HandlerExecuteEventHandler(this.Save);
            this.AddFunction("SaveImg").Execute += new CfrV8HandlerExecuteEventHandler(this.SaveImg);
            this.AddFunction("BrowseImg").Execute += new CfrV8HandlerExecuteEventHandler(this.BrowseImg);
            this.AddFunction("BisJoinPublicityPage").Execute += new CfrV8HandlerExecuteEventHandler(this.BisJoinPublicityPage);
        }
        /// <summary>
        /// 浏览文件所在路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseImg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Indexing the first argument throws if the page passes none, which lands in the
                // catch. GetFullPath resolves a relative value against the process working
                // directory, so "img" becomes "<working dir>\img".
                string imgPath = Path.GetFullPath(((object[])e.Arguments)[0].ToString());
                // A folder is opened as itself. A file opens its parent folder with the file
                // selected through "/select,". The path is quoted so that spaces do not split it
                // into separate Explorer arguments.
                if (Directory.Exists(imgPath))
                {
                    Process.Start(new ProcessStartInfo("explorer.exe", "\"" + imgPath + "\""));
                }
                else if (File.Exists(imgPath))
                {
                    Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + imgPath + "\""));
                }
                else
                {
                    // Neither a folder nor a file exists, so the method throws here to reach the
                    // same log-and-message path as other failures.
                    throw new DirectoryNotFoundException(imgPath);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("打开浏览器失败", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('打开浏览器失败')");
            }
        }
        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                // The first argument is queued as raw text through ToString, with no parsing here.
                // The task handler for "SavePara" must interpret it.
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();//将参数带出来
                tb.TaskName = "SavePara";
                // AddTask only queues the request, so this call returns to the script before
                // anything is saved.
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加设置参数信息任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('设置参数信息')");
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                // Same queue pattern as Save: the raw first argument goes to the "GetPara" task,
                // and the result cannot be returned from this synchronous handler.
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();
                tb.TaskName = "GetPara";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加获取参数信息任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取参数信息')");
            }
        }
        /// <summary>
        /// Queues the image data or path passed from the page under the task name "SaveImg".
        /// </summary>
        private void SaveImg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();
                tb.TaskName = "SaveImg";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加 存显示设置中图片 任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('保存图片失败')");
            }
        }
        /// <summary>
        /// Queues a preview request built from the page's first argument as the "ShowView" task.
        /// </summary>
        private void ShowView(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {

                Model.ModThreadBack tb = new Model.ModThreadBack();
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();
                tb.TaskName = "ShowView";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加 显示设置预览 任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('预览失败')");
            }
        }
        /// <summary>
        /// 是否进入企业宣传页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BisJoinPublicityPage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                // The choice about entering the publicity page arrives as the first argument and
                // is stored unparsed for the "BisJoinPublicityPage" task.
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();
                tb.TaskName = "BisJoinPublicityPage";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("是否进入企业宣传页任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('是否进入企业宣传页失败')");
            }
        }
        /// <summary>
        /// 获取是否进入企业宣传页配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPcpsPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                // Reads the stored publicity-page setting by queuing "GetPcpsPara" with the page's
                // first argument.
                tb.RequestPara = ((object[])e.Arguments)[0].ToString();
                tb.TaskName = "GetPcpsPara";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("是否进入企业宣传页任务异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取是否进入企业宣传页配置失败')");
            }
        }

        /// <summary>
        /// Unlike the other queueing handlers, this one reads no arguments, so the page may call it
        /// with none.
        /// </summary>
        private void GetCompanyAppid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack tb = new Model.ModThreadBack();
                // An empty RequestPara is set explicitly, so the "GetCompanyAppid" task receives a
                // string rather than whatever default ModThreadBack holds.
                tb.RequestPara = "";
                tb.TaskName = "GetCompanyAppid";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tb);
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取企业APPID", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取是否进入企业宣传页配置失败')");
            }
        }
    }
}
