/*
 * Exposes a set of functions to the embedded page's JavaScript by registering each handler under a
 * script-visible name in the constructor. The date helpers answer synchronously through
 * SetReturnValue with formatted date strings. The data handlers return nothing to the caller: they
 * build a ModThreadBack with a task name and, usually, JSON parameters, then add it to the shared
 * ProcessingTasks list in PublicData. GetCusInfor instead pushes the customer-service user list
 * straight into the "main-iframe" frame by running a script there. Failures caught by the handlers
 * are logged through MyDebug and reported to the page through showMessage.
 */
using TalleRel.Common;
using TalleRel.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Chromium;
using Net.HtmlUI;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json.Bson;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 提供给UI层js调用数据分析管理方法的类
    /// </summary>
    class AnalysisDataBLL : JSObject
    {
        
        /// <summary>
        /// Holds the main window passed to the constructor; it is typed as object, so each use
        /// casts it back to frmMain to reach the embedded browser.
        /// </summary>
        object pForm;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm">主窗体对象</param>
        internal AnalysisDataBLL(frmMain parentForm)
        {
            pForm = parentForm;
            // Each string is the name page scripts call, and the handler is attached to that
            // function's Execute event, so renaming a string breaks the matching JS call.
            AddFunction("GetNowDate").Execute += GetNowDate ;
            AddFunction("GetWeekDate").Execute += GetWeekDate;
            AddFunction("GetNowMonthDate").Execute += GetNowMonthDate;
            AddFunction("GetLastMonthDate").Execute += GetLastMonthDate;
            AddFunction("GetCusInfor").Execute += GetCusInfor;
            AddFunction("GetAysData").Execute += GetAysData;
            AddFunction("GetData").Execute += GetData;
            AddFunction("GetQrImgData").Execute += GetQrImgData;

            AddFunction("SynchroData").Execute += SynchroData;
            
        }


        /// <summary>
        /// 获取客服员工集合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetCusInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The cususername data is serialized to JSON and inlined as the argument of
            // GetCustomerSyn in the main-iframe frame, so the page receives it by callback rather
            // than as a return value.
            try
            {
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetCustomerSyn(" + JsonConvert.SerializeObject(PublicData.Instance.InitData.cususername) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取客服集合异常", ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(获取客服信息失败！)");
            }
        }

        /// <summary>
        /// 获取二维码数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetQrImgData(object sender, CfrV8HandlerExecuteEventArgs e) 
        {
            try
            {
                // Builds the request parameters from the site id in SystemPara and an empty
                // cusname, then serializes them to a JSON string for the task.
                JObject jobjparm = new JObject();
                jobjparm.Add("siteid", SystemPara.Siteid);
                jobjparm.Add("cusname", "");

                ModThreadBack modback = new ModThreadBack();
                modback.TaskName = "GetQrImgData";
                modback.RequestPara = jobjparm.ToString();
                // The handler only queues the task and returns without a value; the page gets
                // nothing until that queued task is processed.
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
            }
            catch (Exception err)
            {
                MyDebug.debug("添加获取二维码信息任务异常", err);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(获取失败)");
            }
        }
        
        
        /// <summary>
        /// 获取日期段内任务、订单数据
        /// </summary>
        public void GetAysData(object sender, CfrV8HandlerExecuteEventArgs e) 
        {
            try
            {
                string starttime = string.Empty;
                string endtime = string.Empty;
                string userlist = string.Empty;
                string qrimglist = string.Empty;
                // Arguments are read by position: start date, end date, user list, QR image list.
                // When the first one is present, all four are read, so a shorter array throws and
                // lands in the catch. With no arguments or an empty first one, the range defaults
                // to today and both lists stay empty strings.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // A start of "yyyy-MM-dd" becomes that day at 00:00:00, and the end becomes
                    // 23:59:00 on the end day.
                    starttime = e.Arguments[0].ToString() + " 00:00:00";
                    endtime = e.Arguments[1].ToString() + " 23:59:00";
                    userlist = e.Arguments[2].ToString();
                    qrimglist = e.Arguments[3].ToString();
                }
                else
                {
                    starttime = DateTime.Now.ToString("yyyy-MM-dd")+ " 00:00:00";
                    endtime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:00";
                }

                JObject jobjparm = new JObject();
                jobjparm.Add("starttime", starttime);
                jobjparm.Add("endtime", endtime);
                jobjparm.Add("userlist", userlist);
                jobjparm.Add("qrimglist", qrimglist);

                ModThreadBack modback = new ModThreadBack();
                modback.TaskName = "GetAysData";
                modback.RequestPara = jobjparm.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
            }
            catch(Exception ex)
            {
                MyDebug.debug("获取数据分析数据异常");
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(获取数据失败)");
            }
        }


        /// <summary>
        /// 获取数据信息
        /// </summary>
        public void GetData(object sender, CfrV8HandlerExecuteEventArgs e) 
        {
            ModThreadBack modback = new ModThreadBack();
            modback.TaskName = "GetData";
            // This task carries a null RequestPara rather than a JSON string.
            modback.RequestPara = null;
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
        }

        /// <summary>
        /// 获取当前日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetNowDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returned synchronously to the calling script as a yyyy-MM-dd string.
            e.SetReturnValue(DateTime.Now.ToString("yyyy-MM-dd"));
        }
        
        /// <summary>
        /// 获取本周日期
        /// </summary>
        public void GetWeekDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            DateTime nowDate = DateTime.Now;
            // The result is the date seven days before today, not the first day of the calendar
            // week.
            nowDate = nowDate.AddDays(-7);   //从日历表从后往前推一周
            e.SetReturnValue(nowDate.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        /// 获取本月日期
        /// </summary>
        public void GetNowMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            DateTime nowDate = DateTime.Now;
            // Only the year and month are returned, in yyyy-MM form.
            e.SetReturnValue(nowDate.ToString("yyyy-MM"));
        }

        /// <summary>
        /// 获取上月日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetLastMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            DateTime nowDate = DateTime.Now;
            // AddMonths(-1) crosses year boundaries, so in January the result is December of the
            // previous year; the day is dropped by the yyyy-MM format, so month-end clamping does
            // not show.
            nowDate = nowDate.AddMonths(-1);
            e.SetReturnValue(nowDate.ToString("yyyy-MM"));
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SynchroData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack modback = new ModThreadBack();
            modback.TaskName = "SynchroData";
            // This task carries an empty string as its parameter, and nothing is returned to the
            // calling script.
            modback.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modback);
        }
    }
}
