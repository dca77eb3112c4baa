/*
 * Exposes named JavaScript functions to a Chromium page and turns each call into a ModThreadBack
 * task added to the shared PublicData.Instance.InitData.ProcessingTasks collection. The
 * constructor binds each function name to a private handler. Each handler reads its inputs from
 * e.Arguments and builds a request string: the raw first argument, a JSON object, an empty string
 * or null. It then sets a task name and queues the task. No handler returns a value to the page or
 * does the work itself. Every handler catches its own exceptions, so a bad call from the page is
 * either logged or silently dropped and no task is queued.
 */
using System;
using Chromium.Remote.Event;
using Net.HtmlUI;
using TalleRel.Model;
using TalleRel.Common;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 添加公司信息页面埋的点
    /// </summary>
    public partial class SetCompanyInfo : JSObject
    {
        //所有的js方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SetCompanyInfo(frmMain parentForm)
        {
            // Each string passed to AddFunction is the name the page script uses to reach the
            // handler on the right, so the two must stay in step.
            AddFunction("InitFrm").Execute += InitFrm;
            AddFunction("SetBanner").Execute += SetBanner;
            AddFunction("SetAppletTopInfo").Execute += SetAppletTopInfo;
            AddFunction("SetFirstMsg").Execute += SetFirstMsg;
            AddFunction("SetCradPara").Execute += SetCradPara;
            AddFunction("SetPara").Execute += SetPara;
            AddFunction("GetAuth").Execute += GetAuth;
            AddFunction("SetParas").Execute += SetParas;

            pForm = parentForm;
        }

        /// <summary>
        /// 页面打开时
        /// 获取页面数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                FastAppInitData fastAppData = PublicData.Instance.InitData; 
                // The page's arguments are ignored here; the task carries only its name.
                ModThreadBack tcbTask = new ModThreadBack();
                tcbTask.TaskName = "GetCompanyInfo";
                // The request is an empty string rather than null, unlike GetAuth below, so a
                // consumer reading RequestPara gets no parameters either way.
                tcbTask.RequestPara = "";
                fastAppData.ProcessingTasks.AddTask(tcbTask);            
            }
            catch { }
        }

        /// <summary>
        /// 添加设置banner任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBanner(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The handler acts only when there is at least one argument and the first is
                // non-empty. A null first element makes ToString throw, which the catch below
                // logs, and no task is queued.
                if (e.Arguments != null && ((object[])e.Arguments).Length != 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    // The first argument picks the layout. Type "1" needs five arguments, "2"
                    // needs three and "3" needs seven. Fewer throws an index exception, which is
                    // logged, and nothing is queued. Any other value skips all three branches and
                    // still queues SetBanner with the empty object "{}".
                    string type = ((object[])e.Arguments)[0].ToString();
                    JObject jsonData = new JObject();
                    if (type.Equals("1"))
                    {
                        string name = ((object[])e.Arguments)[1].ToString();
                        string tile = ((object[])e.Arguments)[2].ToString();
                        // The third argument is stored under "tile" and the fourth under
                        // "vicetile". For example, ["1","n","a","b","c"] becomes
                        // {"type":"1","name":"n","tile":"a","vicetile":"b","content":"c"}.
                        string title = ((object[])e.Arguments)[3].ToString();
                        string content = ((object[])e.Arguments)[4].ToString();
                        jsonData.Add("type", type);
                        jsonData.Add("name", name);
                        jsonData.Add("tile", tile);
                        jsonData.Add("vicetile", title);
                        jsonData.Add("content", content);
                    }
                    else if (type.Equals("2"))
                    {
                        string content = ((object[])e.Arguments)[1].ToString();
                        string banner_img1 = ((object[])e.Arguments)[2].ToString();
                        jsonData.Add("type", type);
                        jsonData.Add("content", content);
                        jsonData.Add("img", banner_img1);
                    }
                    else if (type.Equals("3"))
                    {
                        // For type "3", indexes 1 to 3 hold the three texts and indexes 4 to 6 the
                        // three images. They are paired by position, so the text at 1 goes with
                        // the image at 4, 2 with 5, and 3 with 6.
                        string img_content1 = ((object[])e.Arguments)[1].ToString();
                        string img_content2 = ((object[])e.Arguments)[2].ToString();
                        string img_content3 = ((object[])e.Arguments)[3].ToString();
                        string img1 = ((object[])e.Arguments)[4].ToString();
                        string img2 = ((object[])e.Arguments)[5].ToString();
                        string img3 = ((object[])e.Arguments)[6].ToString();

                        JObject banner_img1 = new JObject();
                        banner_img1.Add("content", img_content1);
                        banner_img1.Add("img", img1);

                        JObject banner_img2 = new JObject();
                        banner_img2.Add("content", img_content2);
                        banner_img2.Add("img", img2);

                        JObject banner_img3 = new JObject();
                        banner_img3.Add("content", img_content3);
                        banner_img3.Add("img", img3);

                        // The array keeps the insertion order, so the banner entries reach the
                        // task in the same order as the page's arguments.
                        JArray list = new JArray();
                        list.Add(banner_img1);
                        list.Add(banner_img2);
                        list.Add(banner_img3);

                        jsonData.Add("type", type);
                        jsonData.Add("list", list);
                    }

                    FastAppInitData fastAppData = PublicData.Instance.InitData;//当前小程序记录的初始化数据
                    ModThreadBack tcbTask = new ModThreadBack();
                    tcbTask.TaskName = "SetBanner";
                    // JObject.ToString produces indented JSON text, so the consumer receives a
                    // string, not the object.
                    tcbTask.RequestPara = jsonData.ToString();
                    fastAppData.ProcessingTasks.AddTask(tcbTask);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加设置banner任务异常", ex);
            }
        }

        /// <summary>
        /// 添加设置小程序头部信息任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAppletTopInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && ((object[])e.Arguments).Length != 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    // Only the first argument is forwarded, unchanged; any further arguments are
                    // dropped.
                    string sRequestPara = ((object[])e.Arguments)[0].ToString();
                    ModThreadBack tcbTask = new ModThreadBack();
                    tcbTask.RequestPara = sRequestPara;
                    tcbTask.TaskName = "SetAppletTopInfo";
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(tcbTask);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加设置小程序头部信息任务异常", ex);
            }
        }

        /// <summary>
        /// 添加开场白任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFirstMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && ((object[])e.Arguments).Length != 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    // As in SetAppletTopInfo, the first argument is passed through as-is and the
                    // rest are ignored.
                    string sRequestPara = ((object[])e.Arguments)[0].ToString();
                    ModThreadBack tcbTask = new ModThreadBack();
                    tcbTask.TaskName = "SetFirstMsg";
                    tcbTask.RequestPara = sRequestPara;

                    PublicData.Instance.InitData.ProcessingTasks.AddTask(tcbTask);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加开场白任务异常", ex);
            }
        }
        /// <summary>
        /// 添加名片任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCradPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && ((object[])e.Arguments).Length != 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    FastAppInitData fastAppData = PublicData.Instance.InitData;//当前小程序记录的初始化数据
                    JObject jsonData = new JObject();
                    // The guard checks only that one argument exists, but two are read. A call
                    // with a single argument throws at index 1, which is logged, and no task is
                    // queued.
                    string para = ((object[])e.Arguments)[0].ToString();
                    string type = ((object[])e.Arguments)[1].ToString();
                    jsonData.Add("para", para);
                    // For example, arguments ("abc", "2") produce the request
                    // {"para":"abc","type":"2"}.
                    jsonData.Add("type", type);

                    ModThreadBack tcbTask = new ModThreadBack();
                    tcbTask.TaskName = "SetCradPara";
                    tcbTask.RequestPara = jsonData.ToString();
                    fastAppData.ProcessingTasks.AddTask(tcbTask);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加名片任务异常", ex);
            }
        }
        /// <summary>
        /// 添加企业资料参数设置任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack tcbTask = new ModThreadBack();
                // There is no guard here. Null or empty arguments, or a null first element, throw
                // inside the try and are swallowed without logging, so the call silently does
                // nothing.
                tcbTask.RequestPara = ((object[])e.Arguments)[0].ToString();
                // The queued task name is CompanySetPara, not the SetPara name the page calls.
                tcbTask.TaskName = "CompanySetPara";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tcbTask);
            }
            catch { }
        }

        /// <summary>
        /// 重新任务授权
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack tcbTask = new ModThreadBack();
                tcbTask.TaskName = "GetAuth";
                // The request is explicitly null, so whatever handles GetAuth receives no
                // parameters.
                tcbTask.RequestPara = null;
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tcbTask);
            }
            catch (Exception ex)
            {
                MyDebug.debug("重新获取权限失败：", ex);
            }
        }

        /// <summary>
        /// 设置装修参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetParas(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack tcbTask = new ModThreadBack();
                tcbTask.TaskName = "SetParas";
                // This works like SetPara: it has no guard and forwards the raw first argument.
                // The difference is that a failure here is logged instead of being swallowed.
                tcbTask.RequestPara = ((object[])e.Arguments)[0].ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(tcbTask);
            }
            catch (Exception ex)
            {
                MyDebug.debug("重新获取权限失败：", ex);
            }
        }
    }
}
