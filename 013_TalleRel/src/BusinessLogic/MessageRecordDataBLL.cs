/*
 * Exposes a set of named functions to the embedded browser's JavaScript and turns each call into a
 * background task request. Each handler builds a ModThreadBack whose TaskName matches the
 * registered function name and whose RequestPara carries the call's arguments, then queues it on
 * the shared ProcessingTasks list in PublicData.Instance.InitData. No handler sets a return value,
 * so any result has to come back through whatever processes that queue. Only GetMessageRecordData
 * reshapes its arguments; it fills in defaults and packs them into JSON.
 */
using System;
using TalleRel.Model;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;
using TalleRel.Common;
using Net.HtmlUI;

namespace TalleRel.BusinessLogic
{
    class MessageRecordDataBLL : JSObject
    {
        /// <summary>
        /// Holds the form passed to the constructor, typed only as object.
        /// </summary>
        private object pForm;

        /// <summary>
        /// Registration has to happen here, before the page calls these names, because each
        /// JavaScript name is bound to its handler only by these subscriptions.
        /// </summary>
        internal MessageRecordDataBLL(frmMain parentForm)
        {
            pForm = parentForm;

            //AddFunction 表示向Global 中添加一个函数、

            this.AddFunction("GetMessageRecordData").Execute += GetMessageRecordData;

            this.AddFunction("GetSystemParaMessageInfor").Execute += GetSystemParaMessageInfor;
            this.AddFunction("SynMessageRecordData").Execute += SynMessageRecordData;
            this.AddFunction("UpdateMessageRecord").Execute += UpdateMessageRecord;
            // The registered name and the task name both use this spelling, so a page script must
            // call it exactly as written.
            this.AddFunction("BacthUpdateMessageRecord").Execute += BacthUpdateMessageRecord;
            this.AddFunction("UpSystemParaMessageInfor").Execute += UpSystemParaMessageInfor;
            this.AddFunction("SelMessageRemarks").Execute += SelMessageRemarks;
        }

        /// <summary>
        /// 获取交易记录数据 
        /// 参数：开始时间+针对日期时间加上 00:00:00   结束时间+针对日期时间加上 23:59:59
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetMessageRecordData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Every value stays a string, so page numbers and dates go into the request without
            // being parsed or checked.
            string starttime, endtime, curpage, pagesize, transactiontype, payee, transferremarks;
            JObject PacketSend = new JObject();

            // With no arguments at all, the query covers today from midnight to 23:59:59 and
            // returns page 1 with 10 rows, with no status, explanation or remark filter.
            if (e.Arguments == null || e.Arguments.Length <= 0)
            {
                DateTime dt = DateTime.Now;
                starttime = dt.ToString("yyyy-MM-dd") + " 00:00:00";
                DateTime dt2 = DateTime.Now;
                endtime = dt2.ToString("yyyy-MM-dd") + " 23:59:59";
                curpage = "1";
                pagesize = "10";
                transactiontype = string.Empty;
                payee = string.Empty;
                transferremarks = string.Empty;
            }
            else
            {
                //初始化参数
                if (e.Arguments[0].ToString().Length > 0)
                {
                    // The time suffix is appended to whatever text the caller sends, so a plain
                    // date X becomes "X 00:00:00". Text that already has a time gets a second time
                    // appended.
                    starttime = e.Arguments[0].ToString() + " 00:00:00";
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    starttime = dt.ToString("yyyy-MM-dd") + " 00:00:00";
                }

                // Once any argument is given, indexes 0 through 6 are read directly, so a call
                // with one to six arguments throws before any task is queued.
                DateTime dt2 = DateTime.Now;
                if (e.Arguments[1].ToString().Length > 0)
                {
                    endtime = (e.Arguments[1].ToString() + " 23:59:59");
                }
                else
                {
                    endtime = (dt2.ToString("yyyy-MM-dd") + " 23:59:59");
                }

                if (e.Arguments[2].ToString().Length > 0)
                {
                    curpage = e.Arguments[2].ToString();
                }
                else
                {
                    curpage = "1";
                }


                if (e.Arguments[3].ToString().Length > 0)
                {
                    pagesize = e.Arguments[3].ToString();
                }
                else
                {
                    pagesize = "10";
                }

                // This one is copied unchanged, even when empty. It is the only one of the seven
                // without its own default.
                transactiontype = e.Arguments[4].ToString();

                if (e.Arguments[5].ToString().Length > 0)
                {
                    payee = e.Arguments[5].ToString();
                }
                else
                {
                    payee = string.Empty;
                };

                if (e.Arguments[6].ToString().Length > 0)
                {
                    transferremarks = e.Arguments[6].ToString();
                }
                else
                {
                    transferremarks = string.Empty;
                }
            }


            // The JSON keys differ from the local names: transactiontype becomes messagestatus,
            // payee becomes messageinpmesexplain, and transferremarks becomes messageRemark.
            PacketSend.Add("starttime", starttime);
            PacketSend.Add("endtime", endtime);
            PacketSend.Add("curpage", curpage);
            PacketSend.Add("pagesize", pagesize);
            PacketSend.Add("messagestatus", transactiontype);
            PacketSend.Add("messageinpmesexplain", payee);
            PacketSend.Add("messageRemark", transferremarks);

            ModThreadBack m = new ModThreadBack();

            m.TaskName = "GetMessageRecordData";
            m.RequestPara = PacketSend.ToString();
            // The task only goes into the queue here, so the query's results are not available
            // when this handler returns.
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);


        }


        /// <summary>
        /// 立即同步交易记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SynMessageRecordData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            
            ModThreadBack m = new ModThreadBack();
            // The first argument is passed through as raw text with no parsing, so its format is
            // whatever the task processor expects. A call with no arguments fails on this index.
            m.RequestPara = e.Arguments[0].ToString();
            m.TaskName = "SynMessageRecordData";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);
        }



        /// <summary>
        /// 更改交易记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdateMessageRecord(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack m = new ModThreadBack();
            // As with the sync call, the record data is forwarded verbatim from the first
            // argument, and any extra arguments are ignored.
            m.RequestPara = e.Arguments[0].ToString();
            m.TaskName = "UpdateMessageRecord";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m) ;
        }


        /// <summary>
        /// 批量更改交易记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BacthUpdateMessageRecord(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack m = new ModThreadBack();
            // The whole batch travels as the single first argument, and splitting it into records
            // is left to the task processor.
            m.RequestPara = e.Arguments[0].ToString();
            m.TaskName = "BacthUpdateMessageRecord";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);
        }

        /// <summary>
        /// 获取转账信息可配置的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetSystemParaMessageInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack m = new ModThreadBack();
            m.TaskName = "GetSystemParaMessageInfor";
            // Any arguments sent from the page are ignored, and the request text is always empty.
            m.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);
        }

        /// <summary>
        /// 更改转账信息可配置的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpSystemParaMessageInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack m = new ModThreadBack();
            // The new parameter values are forwarded as the first argument's text, unchecked.
            m.RequestPara = e.Arguments[0].ToString();
            m.TaskName = "UpSystemParaMessageInfor";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);
        }


        /// <summary>
        /// 获取所有备注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelMessageRemarks(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack m = new ModThreadBack();
            // This handler still requires an argument and forwards it, even though its summary
            // describes fetching all remarks.
            m.RequestPara = e.Arguments[0].ToString();
            m.TaskName = "SelMessageRemarks";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(m);
        }

    }
}
