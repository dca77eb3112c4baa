/*
 * Exposes four functions to the browser page's script, and each one turns its call into a
 * background task. Each handler reads positional arguments, packs them into a ModThreadBack with a
 * task name and a request string, and adds it to the shared PublicData ProcessingTasks queue. No
 * handler sets a return value on the event, so results must come back to the page by some other
 * route. When queuing fails, three of the handlers log the exception and call showMessage in the
 * "main-iframe" frame with a failure text.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.BusinessLogic
{
    class SetBindInfoBLL : JSObject
    {
        /// <summary>
        /// Held as object and cast back to frmMain in each handler; it is only used in catch
        /// blocks, to reach the browser that shows the error.
        /// </summary>
        private object pForm;
        /// <summary>
        /// The names passed to AddFunction are what the page script calls, and each call raises
        /// Execute on the matching handler below.
        /// </summary>
        internal SetBindInfoBLL(frmMain parentForm)
        {
            AddFunction("InitBindInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitBindInfoFrm);
            AddFunction("getGuid").Execute += new CfrV8HandlerExecuteEventHandler(GetGuid);
            AddFunction("deleteBindInfo").Execute += new CfrV8HandlerExecuteEventHandler(DeleteBindInfo);
            AddFunction("setBindInfo").Execute += new CfrV8HandlerExecuteEventHandler(SetBindInfo);
            this.pForm = parentForm;
        }
        void SetBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain frm = this.pForm as frmMain;
            try
            {
                string attchName = "";
                string guid = "";
                string remark = "";
                string userids = "";
                string curpage = "";
                string isadd = "";
                string qrtype = "";
                // A null or empty argument list still queues a task, with every field left as an
                // empty string.
                if (e.Arguments != null)
                {
                    if (e.Arguments.Length != 0)
                    {
                        // All seven arguments are read only when the first one is non-empty, so a
                        // call with fewer than seven throws here and takes the catch path. Note
                        // the order: remark is index 1 and guid is index 2.
                        if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                        {
                            attchName = e.Arguments[0].ToString();
                            guid = e.Arguments[2].ToString();
                            remark = e.Arguments[1].ToString();
                            userids = e.Arguments[3].ToString();
                            curpage = e.Arguments[4].ToString();
                            isadd = e.Arguments[5].ToString();
                            qrtype = e.Arguments[6].ToString();
                        }
                    }
                    
                }
                
                var task = new TalleRel.Model.ModThreadBack();
                JObject jo = new JObject();
                jo.Add("siteid", SystemPara.Siteid);
                jo.Add("guid", guid);
                // The curpage argument is sent under the "imgurl" key, not "curpage".
                jo.Add("imgurl", curpage);
                jo.Add("userids", userids);
                jo.Add("isadd", isadd);
                jo.Add("name", attchName);
                jo.Add("remark", remark);
                jo.Add("qrtype", qrtype);

                task.TaskName = "SetBindInfo";

                    task.RequestPara = jo.ToString();


                // The handler returns as soon as the task is queued; the work runs wherever
                // ProcessingTasks is consumed.
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch (Exception e1)
            {
                TalleRel.Common.MyDebug.debug("添加保存二维码信息任务异常", e1);
                // SerializeObject turns the message into a quoted, escaped JavaScript string
                // literal, so it can be placed inside the showMessage call text.
                frm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("保存失败") + ")");
            }
        }

        void InitBindInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain frm = this.pForm as frmMain;
            try
            {
                string attchName = "";
                string name = "";
                string remark = "";
                string userids = "";
                string pagesize = "";
                string curpage = "";
                if (e.Arguments != null)
                {
                    if (e.Arguments.Length != 0)
                    {
                        // No empty check here, unlike SetBindInfo: any non-empty call must pass
                        // six arguments. Index 0 goes out as "guids", and pagesize (index 5) is
                        // read before curpage (index 4).
                        attchName = e.Arguments[0].ToString();
                        
                        name = e.Arguments[1].ToString();
                        remark = e.Arguments[2].ToString();
                        userids = e.Arguments[3].ToString();
                        pagesize = e.Arguments[5].ToString();
                        curpage = e.Arguments[4].ToString();
                        
                    }

                }
                var task = new TalleRel.Model.ModThreadBack();
                JObject jo = new JObject();
                jo.Add("guids", attchName);
                jo.Add("name", name);
                jo.Add("remark", remark);
                jo.Add("userids", userids);
                jo.Add("pagesize", pagesize);
                jo.Add("siteid", SystemPara.Siteid);
                jo.Add("curpage", curpage);


                    task.TaskName = "InitBindInfoFrm";

                task.RequestPara = jo.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch (Exception e1)
            {
                TalleRel.Common.MyDebug.debug("添加二维码初始化绑定数据任务异常", e1);
                frm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("页面初始化失败") + ")");
            }
        }

        void DeleteBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain frm = this.pForm as frmMain;
            try
            {
                string attchName = "";
                if (e.Arguments != null)
                {
                    if (e.Arguments.Length != 0)
                    {
                        // An empty first argument still queues a delete task, with guid set to an
                        // empty string.
                        if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                        {
                            attchName = e.Arguments[0].ToString();
                        }
                        
                    }

                }
              
                var task = new TalleRel.Model.ModThreadBack();
                JObject jo = new JObject();
                jo.Add("guid", attchName);
                jo.Add("siteid", SystemPara.Siteid);
               // Only the guid and siteid are sent; the site is always taken from SystemPara,
               // never from the page.
               task.TaskName = "DeleteBindInfo";

                task.RequestPara = jo.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch (Exception e1)
            {
                TalleRel.Common.MyDebug.debug("添加删除二维码信息任务异常", e1);
                frm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("删除失败") + ")");
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one uses the first argument's text as RequestPara
        /// directly, with no JSON wrapper or siteid, and it has no try/catch, so any exception goes
        /// back to the caller.
        /// </summary>
        void GetGuid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var task = new TalleRel.Model.ModThreadBack();
            task.RequestPara = e.Arguments[0].ToString();
            
            task.TaskName = "GetGuidAndQRCode";
            
            
            
            PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
        }
}
}
