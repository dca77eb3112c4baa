/*
 * Bridges an embedded browser page and a singleton background upload job, and includes helpers
 * that check the current site and classify user agents. The page calls Start, Pause and Stop with
 * a JSON argument naming the job; each call is parsed into a JobArgumentModel and routed to the
 * job that name maps to. The job's shared BackgroundWorker reports progress and completion back
 * through handlers registered in the constructor, which push JSON into page functions. Start has
 * to run before progress can arrive, since it hands the job its argument model, including the SQL
 * filter built from the page's time range.
 */
using Chromium.Remote.Event;
using HistoryRecord.BLL.DingZhi.DRAVONIA.Jobs;
using HistoryRecord.BLL.DingZhi.DRAVONIA.Model;
using HistoryRecord.Common;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace HistoryRecord.DingZhi.DRAVONIA
{
    /// <summary>
    /// 执行转换JS操作
    /// </summary>
    internal class SwtUploadJSObject : JSObject
    {
        private HistoryRecord.HistoryFrm _frm;
        private readonly HistoryRecord.Services.ServicesInterfaces.IDal _dal;

        /// <summary>
        /// Each construction adds another pair of handlers to the singleton's worker, so every
        /// instance created receives every progress and completion event.
        /// </summary>
        public SwtUploadJSObject(HistoryRecord.HistoryFrm frm, HistoryRecord.Services.ServicesInterfaces.IDal dal)
        {
            this._dal = dal;
            this._frm = frm;
            this.AddFunction("Start").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(Start_Execute);
            this.AddFunction("Pause").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(Pause_Execute);
            this.AddFunction("Stop").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(Stop_Execute);

            // The worker belongs to SwtDataUploadJob.Instance, so these handlers observe whichever
            // run that shared job starts, not only runs started through this object.
            SwtDataUploadJob.Instance._bgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(_bgWorker_ProgressChanged);
            SwtDataUploadJob.Instance._bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_bgWorker_RunWorkerCompleted);
        }

        private void _bgWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try
            {
                // If UserState is not a JobArgumentModel, st is null, the next access throws and
                // the catch drops this progress update.
                var st = e.UserState as JobArgumentModel;

                JObject obj = new JObject();
                obj["name"] = st.Name;
                obj["progress"] = e.ProgressPercentage;

                // The page receives one compact JSON object such as
                // {"name":"ClickSwtSpeed","progress":40}.
                var strJs = "exceptionLowData(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ")";
                PublicClass.ExecuteJS(strJs, this._frm);
            }
            catch (Exception) { }

        }

        /// <summary>
        /// On completion the job is reset and the page gets a final 100% progress call, then a
        /// refresh call, both carrying the same payload.
        /// </summary>
        private void _bgWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            var st = e.Result as JobArgumentModel;
            //获取jobName对应的Job  设置Job为失败
            var job = GetJobByJobName(st.Name);
            if (job != null)
            {
                // Resetting puts the job back in a state that a later Start can act on; see the
                // state checks in Start_Execute.
                job.JobReset();
            }

            JObject obj = new JObject();
            // If setting the name throws, the payload is sent with progress only.
            try { obj["name"] = st.Name; }
            catch { }
            obj["progress"] = 100;

            var strJs = "exceptionLowData(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ")";
            PublicClass.ExecuteJS(strJs, this._frm);

            strJs = "refreshWhenFinish(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ")";
            PublicClass.ExecuteJS(strJs, this._frm);
        }

        /// <summary>
        /// 获取Job的参数
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private JobArgumentModel GetJosArg(CfrV8HandlerExecuteEventArgs e)
        {
            // When the page passes no argument or an empty one, js stays empty and is still passed
            // to the deserializer below.
            var js = string.Empty;
            JobArgumentModel st = null;
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    js = e.Arguments[0].ToString();
                }
            }

            try
            {
                // Any parse exception is logged and null is returned, so callers must expect a
                // null model.
                st = JsonConvert.DeserializeObject<JobArgumentModel>(js);
            }
            catch (Exception ex)
            {
                Logger.debug("执行“开始”方法出现错误[json.GetData(jo[\"data\"] as string)]", ex);
            }

            return st;
        }

        /// <summary>
        /// 根据按钮点击的jobName 获取对应的Job
        /// </summary>
        /// <param name="jobName"></param>
        /// <returns></returns>
        private IDataUploadJob GetJobByJobName(string jobName)
        {
            IDataUploadJob job = null;
            // Only the name "ClickSwtSpeed" maps to a job; any other name, or null, yields null
            // and the caller does nothing.
            switch (jobName)
            {
                case "ClickSwtSpeed":
                    job= SwtDataUploadJob.Instance;
                        break;
            }
            return job;
        }

        /// <summary>
        /// 开始执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject obj = new JObject();
            try
            {
                // A null model from GetJosArg makes the next property assignment throw, which the
                // catch reports to the page as success false with the exception message.
                var jobArg = GetJosArg(e);
                var dataName = PublicClass.GetSearchConditionByReportName(Common.PublicData.Instance.DefaultReportName);
                // The filter SQL is built from the page's start and end times plus the two values
                // looked up for the default report name, and it travels with the argument model
                // into the job.
                jobArg.SearchConditionSql = PublicClass.InitHisWhereSql(jobArg.StartTime, jobArg.EndTime, dataName.Item2,dataName.Item1);
                Logger.AddDevLog("执行低速SearchCondition ——>" + jobArg.SearchConditionSql);

                var job = GetJobByJobName(jobArg.Name);
                if (job != null)
                {
                    // Initial starts a new run and Pausing resumes; in any other state nothing
                    // happens, yet success true is still reported.
                    if (job.jobState == DataUploadJobState.Initial)
                    {
                        job.JobStart(jobArg);
                    }
                    else if (job.jobState == DataUploadJobState.Pausing)
                    {
                        job.JobContinue();
                    }
                }

                obj["success"] = true;
            }
            catch (Exception ex)
            {
                Logger.debug("execute Start", ex);
                obj["success"] = false;
                obj["msg"] = ex.Message;
            }
            // Every Start call, whether it succeeds or fails, ends with one call to the page's
            // LowSpeedUploadHandle.
            var jsStr = "LowSpeedUploadHandle(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ")";
            PublicClass.ExecuteJS(jsStr, this._frm);
        }

        /// <summary>
        /// Pause and Stop send nothing back to the page; failures are only logged.
        /// </summary>
        private void Pause_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var jobArg = GetJosArg(e);
                var job = GetJobByJobName(jobArg.Name);
                if (job != null)
                    job.JobPause();
            }
            catch (Exception ex)
            {
                Logger.debug("execute Start", ex);
            }
        }

        private void Stop_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var jobArg = GetJosArg(e);
                var job = GetJobByJobName(jobArg.Name);
                if (job != null)
                    job.JobStop();
            }
            catch (Exception ex)
            {
                Logger.debug("execute Start", ex);
            }
        }
    }
}

namespace HistoryRecord.BLL.DingZhi.DRAVONIA
{
    /// <summary>
    /// 新增此类，为排除兼容性问题， 在外面通过判断此类来判断是否有接口
    /// </summary>
    public static class DRAVONIABusinessUtil
    {
        /// <summary>
        /// 判断站点是否相符
        /// </summary>
        /// <returns>匹配返回True,不匹配返回False</returns>
        public static bool IsSiteMatch()
        {
            //调试模式下显示工具栏 --> 表示匹配
            if (PublicData.Instance.IsShowDebugButton == true)
                return true;

            //判断现网的siteid
            return PublicData.Instance.HistoryInitData.websiteid == "NzE5" || PublicData.Instance.HistoryInitData.websiteid == "NjMz";
        }

        /// <summary>
        /// 判断Ua是否是移动端
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        public static bool IsMobile(string ua)
        {
            var flag = false;
            try
            {
                // Null or empty input returns false without building the regex.
                if (string.IsNullOrEmpty(ua))
                {
                    return flag;
                }

                // The pattern matches when any listed token appears anywhere, ignoring case; for
                // example "Mozilla/5.0 (iPhone; CPU iPhone OS)" matches on iPhone, while a desktop
                // Windows NT string with none of the tokens does not.
                var phoneRegStr = @".*(Android|iPhone|iPad|iPod|Windows Phone|WPDesktop/|MQQBrowser/|MicroMessenger/|MAUI|google_sdk|UCBrowser|SAMSUNG-|UCWEB/|SamsungBrowser/|MIX-|ucweb).*";
                System.Text.RegularExpressions.Regex phoneReg = new System.Text.RegularExpressions.Regex(phoneRegStr,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                flag = phoneReg.IsMatch(ua);
            }
            catch (Exception)
            {

            }
            // Any exception from building or running the regex leaves flag false, so errors count
            // as not mobile.
            return flag;
        }
    }
}
