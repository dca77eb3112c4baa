/*
 * Exposes eight functions to page JavaScript through a JSObject and turns each call into a
 * background task. The constructor registers each function name and attaches a handler to its
 * Execute event. Every handler builds a ModThreadBack with a task name and a string payload, then
 * adds it to the shared PublicData.Instance.InitData.ProcessingTasks queue, where the work
 * actually happens. Handlers return nothing to the script, and each catches its own exceptions so
 * that a malformed call never reaches the browser.
 */
using System;
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 定义JS的方法
    /// </summary>
    public partial class SetCompanyInfo : JSObject
    {
        internal SetCompanyInfo(frmMain parentForm)
        {
            pForm = parentForm;
            // The JavaScript-visible name and the queued TaskName usually match, but SetPara
            // queues "CompanySetPara", so a handler on the queue side must listen for that name,
            // not the script name.
            AddFunction("InitFrm").Execute += InitFrm;
            AddFunction("SetBanner").Execute += SetBanner;
            AddFunction("SetAppletTopInfo").Execute += SetAppletTopInfo;
            AddFunction("SetFirstMsg").Execute += SetFirstMsg;
            AddFunction("SetCradPara").Execute += SetCradPara;
            AddFunction("SetPara").Execute += SetPara;
            AddFunction("GetAuth").Execute += GetAuth;
            AddFunction("SetParas").Execute += SetParas;
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Takes no input from the script; the task is queued with an empty string as its
                // payload.
                ModThreadBack task = new ModThreadBack();
                task.TaskName = "GetCompanyInfo";
                task.RequestPara = "";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch { }
        }

        /// <summary>
        /// 添加设置banner任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetBanner(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first argument selects the banner layout, and the remaining arguments are
                // read by fixed position for that layout, so the script must pass them in exactly
                // this order.
                if (e.Arguments != null
                && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string type = e.Arguments[0].ToString();
                    JObject jsonBannerCtrl = new JObject();
                    // Layout "1" needs five arguments. For example, ("1","n","t","v","c") becomes
                    // {"type":"1","name":"n","tile":"t","vicetile":"v","content":"c"}; the key
                    // spellings are what the consumer of the task receives.
                    if (type.Equals("1"))
                    {
                        string name = e.Arguments[1].ToString();
                        string tile = e.Arguments[2].ToString();
                        string viceTile = e.Arguments[3].ToString();
                        string content = e.Arguments[4].ToString();
                        jsonBannerCtrl.Add("type", type);
                        jsonBannerCtrl.Add("name", name);
                        jsonBannerCtrl.Add("tile", tile);
                        jsonBannerCtrl.Add("vicetile", viceTile);
                        jsonBannerCtrl.Add("content", content);
                    }
                    else if (type.Equals("2"))
                    {
                        // Layout "2" needs three arguments. For example, ("2","hello","a.png")
                        // becomes {"type":"2","content":"hello","img":"a.png"}.
                        string content = e.Arguments[1].ToString();
                        string img = e.Arguments[2].ToString();
                        jsonBannerCtrl.Add("type", type);
                        jsonBannerCtrl.Add("content", content);
                        jsonBannerCtrl.Add("img", img);
                    }
                    else if (type.Equals("3"))
                    {
                        // Layout "3" needs seven arguments: three contents followed by three
                        // images. Content n is paired with image n, so the order of the list
                        // entries follows the argument order.
                        string content1 = e.Arguments[1].ToString();
                        string content2 = e.Arguments[2].ToString();
                        string content3 = e.Arguments[3].ToString();
                        string img1 = e.Arguments[4].ToString();
                        string img2 = e.Arguments[5].ToString();
                        string img3 = e.Arguments[6].ToString();
                        JObject jsonContent1 = new JObject();
                        jsonContent1.Add("content", content1);
                        jsonContent1.Add("img", img1);
                        JObject jsonContent2 = new JObject();
                        jsonContent2.Add("content", content2);
                        jsonContent2.Add("img", img2);
                        JObject jsonContent3 = new JObject();
                        jsonContent3.Add("content", content3);
                        jsonContent3.Add("img", img3);
                        JArray jsonBanner = new JArray();
                        jsonBanner.Add(jsonContent1);
                        jsonBanner.Add(jsonContent2);
                        jsonBanner.Add(jsonContent3);
                        jsonBannerCtrl.Add("type", type);
                        jsonBannerCtrl.Add("list", jsonBanner);
                    }
                    // A type other than "1", "2" or "3" still reaches this point with an empty
                    // object, so a task with the payload "{}" is queued. Too few arguments for a
                    // known type throws before this line, and that call queues nothing.
                    ModThreadBack task = new ModThreadBack();
                    task.TaskName = "SetBanner";
                    task.RequestPara = jsonBannerCtrl.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
                }
            }
            catch (Exception ex)
            {
                // An indexing or conversion failure is only logged, and the script gets no signal
                // that the banner was not set.
                MyDebug.debug("添加设置banner任务异常", ex);
            }
        }

        /// <summary>
        /// 添加设置小程序头部信息任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetAppletTopInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null
                && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // The first argument is forwarded unchanged as the payload, so any JSON
                    // structure is up to the page and the task consumer. Extra arguments are
                    // ignored.
                    ModThreadBack task = new ModThreadBack();
                    string data = e.Arguments[0].ToString();
                    task.RequestPara = data;
                    task.TaskName = "SetAppletTopInfo";
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
                }
            }
            catch (Exception e1)
            {
                MyDebug.debug("添加设置小程序头部信息任务异常", e1);
            }
        }

        /// <summary>
        /// 添加开场白任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetFirstMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null
                && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // Works the same way as SetAppletTopInfo: a non-empty first argument is passed
                    // through verbatim, and an empty or missing one queues nothing.
                    ModThreadBack task = new ModThreadBack();
                    string data = e.Arguments[0].ToString();
                    task.RequestPara = data;
                    task.TaskName = "SetFirstMsg";
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
                }
            }
            catch (Exception e1)
            {
                MyDebug.debug("添加开场白任务异常", e1);
            }
        }

        /// <summary>
        /// Combines two arguments into {"para": first, "type": second}. For example, ("abc","1")
        /// gives {"para":"abc","type":"1"}.
        /// </summary>
        private void SetCradPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null
                && e.Arguments.Length > 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string code = e.Arguments[0].ToString();
                    // Only the first argument is checked above. If the script passes just one
                    // argument, this read throws, the catch logs it and no task is queued.
                    string type = e.Arguments[1].ToString();
                    JObject param = new JObject();
                    param.Add("para", code);
                    param.Add("type", type);
                    ModThreadBack task = new ModThreadBack();
                    task.TaskName = "SetCradPara";
                    task.RequestPara = param.ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
                }
            }
            catch (Exception e1)
            {
                MyDebug.debug("添加名片任务异常", e1);
            }
        }

        /// <summary>
        /// Forwards the first argument as the payload under the task name "CompanySetPara".
        /// </summary>
        private void SetPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack task = new ModThreadBack();
                task.TaskName = "CompanySetPara";
                // There is no argument guard here, so a call with no arguments throws and the
                // empty catch drops it without logging.
                task.RequestPara = e.Arguments[0].ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch { }
        }

        /// <summary>
        /// 获取账号权限信息
        /// </summary>
        private void GetAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack taskGetAuth = new ModThreadBack();
                taskGetAuth.TaskName = "GetAuth";
                // Unlike InitFrm, which sends an empty string, this payload is null, so the task
                // consumer has to accept a null RequestPara.
                taskGetAuth.RequestPara = null;
                PublicData.Instance.InitData.ProcessingTasks.AddTask(taskGetAuth);
            }
            catch (Exception ex)
            {
                MyDebug.debug("重新获取权限失败：", ex);
            }
        }

        /// <summary>
        /// Forwards the first argument unchanged under the task name "SetParas". A missing argument
        /// throws and is logged below.
        /// </summary>
        private void SetParas(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack taskGetAuth = new ModThreadBack();
                taskGetAuth.TaskName = "SetParas";
                taskGetAuth.RequestPara = e.Arguments[0].ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(taskGetAuth);
            }
            catch (Exception ex)
            {
                // Shares its log text with GetAuth, so a log entry alone does not show which of
                // the two handlers failed.
                MyDebug.debug("重新获取权限失败：", ex);
            }
        }
    }
}
