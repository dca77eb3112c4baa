/*
 * Exposes named functions to pages in the Chromium browser and answers each call in one of three
 * ways. Date functions return a formatted string straight to the caller. Data functions build a
 * ModThreadBack, named by task and carrying a JSON request string, and queue it on
 * PublicData.Instance.InitData.ProcessingTasks without waiting for a result. The customer handler,
 * and the error branches, run script in the "main-iframe" frame of the owning form instead of
 * returning a value.
 */
using System;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TalleRel.Common;
using TalleRel.Model;
using System.Windows.Forms;
using System.Data.SQLite;

namespace TalleRel.BusinessLogic
{
    class AnalysisDataBLL : JSObject
    {
        /// <summary>
        /// Holds the owning form as object, so each handler that reaches the browser casts it back
        /// to frmMain first.
        /// </summary>
        private object pForm;
        /// <summary>
        /// JS跟C#交互的类
        /// </summary>
        /// <param name="parentForm"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AnalysisDataBLL(frmMain parentForm)
        {
            // The form must be stored before any handler runs, since the script-calling paths
            // depend on it.
            pForm = parentForm;

            // Each AddFunction name is the identifier the page calls, and the Execute handler
            // attached to it runs on that call; the name and the handler's TaskName match for the
            // queued tasks.
            var getQrImgDataFunction = AddFunction("GetQrImgData");
            getQrImgDataFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetQrImgData);

            var getDataFunction = AddFunction("GetData");
            getDataFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetData);

            var getAysDataFunction = AddFunction("GetAysData");
            getAysDataFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetAysData);

            var getCusInforFunction = AddFunction("GetCusInfor");
            getCusInforFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetCusInfor);

            var synchroDataFunction = AddFunction("SynchroData");
            synchroDataFunction.Execute += new CfrV8HandlerExecuteEventHandler(SynchroData);

            var getNowDateFunction = AddFunction("GetNowDate");
            getNowDateFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetNowDate);

            var getWeekDateFunction = AddFunction("GetWeekDate");
            getWeekDateFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetWeekDate);

            var getNowMonthDateFunction = AddFunction("GetNowMonthDate");
            getNowMonthDateFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetNowMonthDate);

            var getLastMonthDateFunction = AddFunction("GetLastMonthDate");
            getLastMonthDateFunction.Execute += new CfrV8HandlerExecuteEventHandler(GetLastMonthDate);
        }


        /// <summary>
        ///  获取用户列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Queues a "GetData" task with no request parameters and returns nothing to the
            // caller.
            ModThreadBack model = new ModThreadBack();
            model.TaskName = "GetData";
            model.RequestPara = null;
            PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
        }

        /// <summary>
        ///  获取当天日期
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNowDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns today in yyyy-MM-dd form, using local machine time.
            e.SetReturnValue(DateTime.Now.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        ///  获取上一周日期
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetWeekDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns the date seven days before now in yyyy-MM-dd form, which can fall in the
            // previous month or year.
            e.SetReturnValue(DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"));
        }

        /// <summary>
        ///  获取当月
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNowMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns only year and month of the current local time.
            e.SetReturnValue(DateTime.Now.ToString("yyyy-MM"));
        }

        /// <summary>
        ///  获取上一个月
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetLastMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // AddMonths clamps the day to the shorter month, but only yyyy-MM is formatted, so the
            // result is always the previous calendar month, and in January it is December of the
            // previous year.
            e.SetReturnValue(DateTime.Now.AddMonths(-1).ToString("yyyy-MM"));
        }

        /// <summary>
        /// 获取客服集合信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetCusInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Serializes cususername to JSON and passes it as the argument to GetCustomerSyn in
            // the frame, so the page receives the list by callback rather than as a return value.
            try
            {
                ((pForm as frmMain).Chromium.Browser.GetFrame("main-iframe")).ExecuteJavaScript("GetCustomerSyn(" + JsonConvert.SerializeObject(PublicData.Instance.InitData.cususername) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取客服集合异常", ex);
                ((pForm as frmMain).Chromium.Browser.GetFrame("main-iframe")).ExecuteJavaScript("showMessage(获取客服信息失败！)");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetQrImgData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Declared outside the try so it is in scope for the whole method.
            ModThreadBack model = null;
            try
            {
                //----------------三期添加获取二维码信息的任务-------------------------
                JObject re = new JObject();
                // The request JSON holds the site id from SystemPara and a cusname field.
                re.Add("siteid", SystemPara.Siteid);
                //获取客户名称
                re.Add("cusname", "");
                model = new ModThreadBack();
                model.TaskName = "GetQrImgData";
                // RequestPara carries the JObject as its indented JSON text.
                model.RequestPara = re.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加获取二维码信息任务异常", ex);
                ((pForm as frmMain).Chromium.Browser.GetFrame("main-iframe")).ExecuteJavaScript("showMessage(获取失败)");
            }
        }


        /// <summary>
        ///  获取数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAysData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {

                // The range and filters start empty and keep those values when no arguments are
                // given.
                string starttime = string.Empty;

                string endtime = string.Empty;
                string userlist = string.Empty;
                string qrimglist = string.Empty;

                // When the first argument is non-empty, arguments one to three are read too, so
                // callers pass four values (start, end, user list, QR image list); fewer makes the
                // indexing throw into the catch below.
                if (e.Arguments != null && e.Arguments.Length != 0 && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    starttime = e.Arguments[0].ToString();
                    // The end date gets " 23:59:00" appended so the range runs to the last minute
                    // of that day.
                    endtime = e.Arguments[1].ToString() + " 23:59:00";
                    userlist = e.Arguments[2].ToString();

                    qrimglist = e.Arguments[3].ToString();
                }
                else
                {
                    // With no usable arguments the range defaults to today, from its start up to
                    // 23:59, with empty user and QR image filters.
                    starttime = DateTime.Now.ToString("yyyy-MM-dd");
                    endtime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:00";
                }
                // All four fields are always present in the request, empty or not.
                JObject re = new JObject();
                re.Add("starttime", starttime);
                re.Add("endtime", endtime);
                re.Add("userlist", userlist);
                re.Add("qrimglist", qrimglist);

                ModThreadBack model = new ModThreadBack();
                model.TaskName = "GetAysData";
                model.RequestPara = re.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
            }
            catch (Exception)
            {

                // Only a fixed message is logged here, since the caught exception is not passed
                // on.
                MyDebug.debug("获取数据分析数据异常");
                ((pForm as frmMain).Chromium.Browser.GetFrame("main-iframe")).ExecuteJavaScript("showMessage(获取数据失败)");
            }
        }

        /// <summary>
        ///  手动同步数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SynchroData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Queues a "SynchroData" task with an empty request string; results, if any, come back
            // outside this method.
            ModThreadBack model = new ModThreadBack();
            model.TaskName = "SynchroData";
            model.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(model);
        }
    }
}
