/*
 * Exposes named functions to the page in the embedded Chromium browser, and each script call runs
 * one handler here. Six handlers only queue work: each wraps the first script argument, as a
 * string, in a ModThreadBack with a fixed task name and adds it to the shared ProcessingTasks
 * queue, where the real work is done. BrowseImg instead opens an http or https address with the
 * system's default handler. When a handler throws, it logs the exception and shows a message in
 * the parent form's "main-iframe" frame.
 */
using System;
using TalleRel.Common;
using Net.HtmlUI;
namespace TalleRel.BusinessLogic
{
    class OtherSettings : JSObject
    {
        /// <summary>
        /// Holds the frmMain passed to the constructor, typed as object, so each catch block casts
        /// it back to reach the browser.
        /// </summary>
        object pForm;
        /// <summary>
        /// 其他设置业务类
        /// </summary>
        /// <param name="parentForm"></param>
        internal OtherSettings(frmMain parentForm)
        {
            pForm = parentForm;
            // Each function is registered once, here. The string is the name page script calls,
            // and the handler attached decides what happens.
            AddFunction("Save").Execute += Save;
            AddFunction("GetPara").Execute += GetPara;
            AddFunction("SaveImg").Execute += SaveImg;
            AddFunction("BrowseImg").Execute += BrowseImg;
            AddFunction("ShowView").Execute += ShowView;
            AddFunction("BisJoinPublicityPage").Execute += BisJoinPublicityPage;
            AddFunction("GetPcpsPara").Execute += GetPcpsPara;
        }

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseImg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Only the first argument is read. A call with no arguments or a null first
                // argument throws here, and the catch block reports the failure.
                string target = ((object[])e.Arguments)[0].ToString();
                Uri uri;
                // An input like "img/a.png" fails because it is not absolute. A "file" or "mailto"
                // address parses but fails the scheme check. Both cases throw below.
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri)
                    || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    throw new ArgumentException("不支持的链接: " + target);
                }
                // Passes the normalised absolute URI string, not the raw input, so the shell opens
                // exactly what was validated.
                System.Diagnostics.Process.Start(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // A rejected link throws into this block too, so it shows the same message as a
                // failed launch.
                TalleRel.Common.MyDebug.debug("打开浏览器失败", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('打开浏览器失败')");
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // TaskName selects the work the queue consumer performs. RequestPara carries the
                // script argument unparsed.
                TalleRel.Model.ModThreadBack mObj=new TalleRel.Model.ModThreadBack();
                mObj.TaskName = "SavePara" ;
                mObj.RequestPara=((object[])e.Arguments)[0].ToString() ; 
                //添加任务
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                // Only creating and queuing the task is covered here. A failure while the queued
                // task is processed later is not reported by this handler.
                TalleRel.Common.MyDebug.debug("添加设置参数信息任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('设置参数信息')");
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPara(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                TalleRel.Model.ModThreadBack mObj = new TalleRel.Model.ModThreadBack();
                // No return value is set on e, so this call gives the script nothing directly. It
                // only queues the request.
                mObj.TaskName = "GetPara";
                mObj.RequestPara = ((object[])e.Arguments)[0].ToString();
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                TalleRel.Common.MyDebug.debug("添加获取参数信息任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取参数信息')");
            }
        }
        /// <summary>
        /// 保存选择的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveImg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            try
            {
                //添加任务
                TalleRel.Model.ModThreadBack mObj = new TalleRel.Model.ModThreadBack();
                // Same pattern as Save. Only the task name differs, so the image data or path is
                // passed on exactly as the page sent it.
                mObj.TaskName = "SaveImg";
                mObj.RequestPara = ((object[])e.Arguments)[0].ToString();
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                TalleRel.Common.MyDebug.debug("添加 存显示设置中图片 任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('保存图片失败')");
            }
        }

        /// <summary>
        /// 显示设置预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowView(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {

            try
            {
                //添加任务
                TalleRel.Model.ModThreadBack mObj = new TalleRel.Model.ModThreadBack();
                // The preview request is queued like the others. This handler shows no preview
                // itself.
                mObj.TaskName = "ShowView";
                mObj.RequestPara = ((object[])e.Arguments)[0].ToString();
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                TalleRel.Common.MyDebug.debug("添加 显示设置预览 任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('预览失败')");
            }
        }

        /// <summary>
        /// 是否进入企业宣传页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BisJoinPublicityPage(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                TalleRel.Model.ModThreadBack mObj = new TalleRel.Model.ModThreadBack();
                // Queues the setting sent by the page under this task name. The argument is not
                // checked or converted here.
                mObj.TaskName = "BisJoinPublicityPage";
                mObj.RequestPara = ((object[])e.Arguments)[0].ToString();
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                TalleRel.Common.MyDebug.debug("是否进入企业宣传页任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('是否进入企业宣传页失败')");
            }

        }

        /// <summary>
        /// 获取是否进入企业宣传页配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPcpsPara(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                TalleRel.Model.ModThreadBack mObj = new TalleRel.Model.ModThreadBack();
                // Reads the same setting that BisJoinPublicityPage writes, again through the queue
                // and not by a direct return.
                mObj.TaskName = "GetPcpsPara";
                mObj.RequestPara = ((object[])e.Arguments)[0].ToString(); 
                TalleRel.Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(mObj);
            }
            catch (Exception ex)
            {
                // The log text is identical to BisJoinPublicityPage's, so only the on-screen
                // message tells the two failures apart.
                TalleRel.Common.MyDebug.debug("是否进入企业宣传页任务异常", ex);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage('获取是否进入企业宣传页配置失败')");
            }

        }

    }
}
