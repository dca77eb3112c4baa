/*
 * Exposes message-record and system-parameter operations to page script. The constructor registers
 * seven named script functions on this JSObject and attaches a handler to each. Every handler
 * turns the call's arguments into request text, wraps it with a task name in a ModThreadBack, and
 * adds it to the shared ProcessingTasks list on PublicData.Instance.InitData. No handler sets a
 * return value on e. Only GetMessageRecordData builds its request as JSON with defaults; the
 * others forward the first argument's text or an empty string.
 */
namespace TalleRel.BusinessLogic
{
    using System;
    using Chromium.Remote.Event;
    using Net.HtmlUI;
    using TalleRel.Common;
    using TalleRel.Model;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 发送管理页面
    /// </summary>
    class MessageRecordDataBLL : JSObject
    {
        private object pForm;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm">父窗体</param>
        internal MessageRecordDataBLL(frmMain parentForm)
        {                            
            // Page script calls each function by the name given to AddFunction. Its Execute event
            // runs the handler of the same name, and that name is reused as the TaskName.
            JSFunction fun = AddFunction("GetSystemParaMessageInfor");
            fun.Execute += GetSystemParaMessageInfor;

            JSFunction fun5 = AddFunction("UpSystemParaMessageInfor");
            fun5.Execute += UpSystemParaMessageInfor;

            JSFunction fun6 = AddFunction("GetMessageRecordData");
            fun6.Execute += GetMessageRecordData;

            JSFunction fun7 = AddFunction("SelMessageRemarks");
            fun7.Execute += SelMessageRemarks;

            JSFunction fun8 = AddFunction("SynMessageRecordData");
            fun8.Execute += SynMessageRecordData;

            JSFunction fun22 = AddFunction("UpdateMessageRecord");
            fun22.Execute += UpdateMessageRecord;

            JSFunction fun23 = AddFunction("BacthUpdateMessageRecord");
            fun23.Execute += BacthUpdateMessageRecord;
        }

        /// <summary>
        /// 根据条件查询发送记录数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">参数：开始日期、结束日期、页码、每页条数、状态、说明、备注</param>
        public void GetMessageRecordData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The query is built as a JSON object, and its ToString output becomes the task's
            // request text.
            JObject para = new JObject();

            string startTime = string.Empty;
            string endTime = string.Empty;
            string curpage = string.Empty;
            string pagesize = string.Empty;
            string status = "";//状态0全部;1未发送;2已成功;3发送失败
            string parentName = string.Empty;
            string remark = string.Empty;

            // When any arguments are present, indexes 0 to 6 are read, so the caller must pass at
            // least seven non-null values. A missing argument or a null element throws.
            if (e != null && e.Arguments != null && ((object[])e.Arguments).Length != 0)
            {
                // An empty date falls back to today's yyyy-MM-dd. Appending the times makes the
                // range run from the start of the start day to the last second of the end day. For
                // example, an empty first argument gives today's date plus " 00:00:00".
                startTime = (((object[])e.Arguments)[0].ToString() != string.Empty ? ((object[])e.Arguments)[0].ToString() : DateTime.Now.ToString("yyyy-MM-dd")) + " 00:00:00";
                endTime = (((object[])e.Arguments)[1].ToString() != string.Empty ? ((object[])e.Arguments)[1].ToString() : DateTime.Now.ToString("yyyy-MM-dd")) + " 23:59:59";

                // Empty page values fall back to page "1" with "10" rows per page.
                curpage = ((object[])e.Arguments)[2].ToString() != string.Empty ? ((object[])e.Arguments)[2].ToString() : "1";
                pagesize = ((object[])e.Arguments)[3].ToString() != string.Empty ? ((object[])e.Arguments)[3].ToString() : "10";

                // Status is taken as given, with no default.
                status = ((object[])e.Arguments)[4].ToString();
                parentName = ((object[])e.Arguments)[5].ToString() != string.Empty ? ((object[])e.Arguments)[5].ToString() : string.Empty;
                remark = ((object[])e.Arguments)[6].ToString() != string.Empty ? ((object[])e.Arguments)[6].ToString() : string.Empty;
            }
            else
            {
                // With no arguments, the query covers today only, first page of ten rows. Status,
                // name and remark stay empty strings.
                startTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                curpage = "1";
                pagesize = "10";
            }

            // Every value is stored as a string, including the page number and page size.
            para.Add("starttime", startTime);
            para.Add("endtime", endTime);
            para.Add("curpage", curpage);
            para.Add("pagesize", pagesize);
            para.Add("messagestatus", status);
            para.Add("messageinpmesexplain", parentName);
            para.Add("messageRemark", remark);

            //把参数发送到后台进行处理
            ModThreadBack threadBack = new ModThreadBack();
            threadBack.TaskName = "GetMessageRecordData";
            threadBack.RequestPara = para.ToString();
            // The request is only queued here, and the handler returns as soon as it has been
            // added.
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);            
        }

        /// <summary>
        /// 用户查询完成，手工完成同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SynMessageRecordData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            //把参数发送到后台进行处理
            threadBack.TaskName = "SynMessageRecordData";
            // Unlike GetMessageRecordData, this handler makes no argument check. e.Arguments must
            // hold at least one element, and that element's text is passed through unchanged.
            threadBack.RequestPara = ((object[])e.Arguments)[0].ToString();
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);
        }

        /// <summary>
        /// 修改发送记录状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdateMessageRecord(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            threadBack.TaskName = "UpdateMessageRecord";
            // The first argument's text is forwarded as the request, so at least one argument is
            // required.
            threadBack.RequestPara = ((object[])e.Arguments)[0].ToString();
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);
        }

        /// <summary>
        /// 批量修改发送记录状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BacthUpdateMessageRecord(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            threadBack.TaskName = "BacthUpdateMessageRecord";
            // The first argument is forwarded unchanged as the batch request. No argument check is
            // made.
            threadBack.RequestPara = ((object[])e.Arguments)[0].ToString();
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);

        }

        /// <summary>
        /// 根据条件查询系统参数服务短信定时表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetSystemParaMessageInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            threadBack.TaskName = "GetSystemParaMessageInfor";
            // This query takes no input, so the request text is empty and any script arguments are
            // ignored.
            threadBack.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);
        }

        /// <summary>
        /// 修改系统参数服务短信定时表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpSystemParaMessageInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            threadBack.TaskName = "UpSystemParaMessageInfor";
            // The first argument's text is forwarded as the update request, so at least one
            // argument is required.
            threadBack.RequestPara = ((object[])e.Arguments)[0].ToString();
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);
        }

        /// <summary>
        /// 根據备注查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelMessageRemarks(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack threadBack = new ModThreadBack();

            threadBack.TaskName = "SelMessageRemarks";
            // The first argument's text is forwarded as the remark search request, so at least one
            // argument is required.
            threadBack.RequestPara = ((object[])e.Arguments)[0].ToString();
            PublicData.Instance.InitData.ProcessingTasks.AddTask(threadBack);
        }
    }
}
