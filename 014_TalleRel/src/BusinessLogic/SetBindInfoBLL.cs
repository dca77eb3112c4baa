/*
 * Exposes four functions that the embedded Chromium page can call from script. Each handler reads
 * the positional arguments from the call, packs them into a JSON object (site id included for
 * three of them) and queues a ModThreadBack task named for the operation on the shared
 * ProcessingTasks queue, so no work or reply happens inside the call itself. When building or
 * queueing fails, the three data handlers log the exception and run showMessage in the
 * "main-iframe" frame of the parent form's browser.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using Newtonsoft.Json.Linq;
using TalleRel.Common;
using TalleRel.Model;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// Deriving from JSObject lets each name given to AddFunction become a script function whose
    /// Execute event runs the matching handler below.
    /// </summary>
    class SetBindInfoBLL : JSObject
    {
        /// <summary>
        /// Held as object and cast to HtmlUIForm only in the catch blocks, where it gives access to
        /// the browser frame for error messages.
        /// </summary>
        private object pForm;
        /// <summary>
        /// 添加二维码业务逻辑类构造函数
        /// </summary>
        /// <param name="parentForm">父窗体指针</param>
        internal SetBindInfoBLL(frmMain parentForm)
        {
            //绑定JS函数
            AddFunction("setBindInfo").Execute += new CfrV8HandlerExecuteEventHandler(SetBindInfo);
            AddFunction("InitBindInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitBindInfoFrm);
            AddFunction("deleteBindInfo").Execute += new CfrV8HandlerExecuteEventHandler(DeleteBindInfo);
            // The script name getGuid queues a task named GetGuidAndQRCode, so the script-side
            // names and the queued task names do not always match.
            AddFunction("getGuid").Execute += new CfrV8HandlerExecuteEventHandler(GetGuid);

            this.pForm = parentForm;
        }

        /// <summary>
        /// 添加一条二维码信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string guid = "";
                string userids = string.Empty;

                string remark = string.Empty;

                string imgurl = string.Empty;
                string name = string.Empty;
                string isadd = "";
                // Arguments are positional: name, remark, guid, userids, imgurl, isadd. When the
                // first one is present, indexes 1 to 5 are read as well, so the page must pass all
                // six. When name is missing or empty, every field stays an empty string, but the
                // task is still queued.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    name = e.Arguments[0].ToString();
                    remark = e.Arguments[1].ToString();
                    guid = e.Arguments[2].ToString();
                    userids = e.Arguments[3].ToString();
                    imgurl = e.Arguments[4].ToString();
                    isadd = e.Arguments[5].ToString();
                }
                JObject parameter = new JObject();

                // SystemPara.Siteid scopes the request to the current site, and the delete and
                // init handlers add it the same way.
                parameter.Add("siteid", SystemPara.Siteid);
                parameter.Add("guid", guid);
                parameter.Add("remark", remark);
                parameter.Add("name", name);
                parameter.Add("userids", userids);
                parameter.Add("imgurl", imgurl);
                parameter.Add("isadd", isadd);


                // TaskName labels the queued work and RequestPara carries the parameters as JSON
                // text, for example {"siteid":…,"guid":"","remark":"",…}.
                ModThreadBack mess = new ModThreadBack();
                mess.TaskName = "SetBindInfo";
                mess.RequestPara = parameter.ToString();

                //放入线程队列
                PublicData.Instance.InitData.ProcessingTasks.AddTask(mess);
            }
            catch (Exception ex)
            {
                // Only errors in reading arguments or queueing reach this block. The message is
                // JSON-serialized so it enters the script as a quoted string literal.
                MyDebug.debug("添加保存二维码信息任务异常", ex);
                //运行失败JS
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("保存失败") + ")");
            }
        }

        /// <summary>
        /// 添加绑定二维码前端页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitBindInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string guids = string.Empty;
                string userids = string.Empty;
                string name = string.Empty;
                string remark = string.Empty;
                string curpage = string.Empty;
                string pagesize = string.Empty;

                // This check does not test whether the first argument is empty, so an empty guid
                // filter is passed on as-is. Six arguments are expected in the order guids, name,
                // remark, userids, curpage, pagesize.
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    guids = e.Arguments[0].ToString();
                    name = e.Arguments[1].ToString();
                    remark = e.Arguments[2].ToString();
                    userids = e.Arguments[3].ToString();
                    curpage = e.Arguments[4].ToString();
                    pagesize = e.Arguments[5].ToString();
                }
                JObject parameter = new JObject();

                parameter.Add("siteid", SystemPara.Siteid);
                parameter.Add("guids", guids);
                parameter.Add("name", name);
                parameter.Add("remark", remark);
                parameter.Add("userids", userids);
                parameter.Add("curpage", curpage);
                // The paging values are sent as strings, exactly as the page passed them, without
                // any parsing.
                parameter.Add("pagesize", pagesize);

                ModThreadBack mess = new ModThreadBack();
                mess.TaskName = "InitBindInfoFrm";
                mess.RequestPara = parameter.ToString();

                //放入线程队列
                PublicData.Instance.InitData.ProcessingTasks.AddTask(mess);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加二维码初始化绑定数据任务异常", ex);
                //运行失败JS
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("页面初始化失败") + ")");
            }
        }

        /// <summary>
        /// 删除二维码信息绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string guids = string.Empty;
                // Only the first argument is used. When it is absent or empty, the request carries
                // an empty guid.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    guids = e.Arguments[0].ToString();
                }

                JObject parameter = new JObject();
                // The value read into guids is sent under the singular key "guid".
                parameter.Add("guid", guids);
                parameter.Add("siteid", SystemPara.Siteid);

                ModThreadBack mess = new ModThreadBack();
                mess.TaskName = "DeleteBindInfo";
                mess.RequestPara = parameter.ToString();

                //放入线程队列
                PublicData.Instance.InitData.ProcessingTasks.AddTask(mess);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加删除二维码信息任务异常", ex);
                //运行失败JS
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("删除失败") + ")");
            }
        }

        /// <summary>
        /// 生成唯一guid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetGuid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the other handlers, this one sends no site id, leaves RequestPara empty and
            // has no try/catch, so any failure here is not shown to the page.
            ModThreadBack mess = new ModThreadBack();
            mess.TaskName = "GetGuidAndQRCode";
            mess.RequestPara = "";
            //放入线程队列
            PublicData.Instance.InitData.ProcessingTasks.AddTask(mess);
        }

    }
}
