/*
 * Loads chat and message data for a date range, one month at a time, and reports the outcome to
 * the page in the embedded Chromium browser. Both entry points clear the shared allMsgList and
 * allChatList, read a start and end date, and build a list of month starting points. For each
 * month they await the chat fetch, then the message fetch, and update progress on pForm. A result
 * string is always sent to getDataSuccessBack in the "Operate" frame, including after an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.Remoting.Messaging;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using Chromium;
using Chromium.Event;
using NPOI.Util;
using NPOI.HSSF.Record.Chart;
using NPOI.SS.Formula.Functions;

namespace ZalneZo
{
    partial class AsycData : JSObject
    {
        public async void GetMsgAndChatData(object para)
        {
            // Both shared lists are emptied first so that data from an earlier run is not mixed
            // with this range.
            allMsgList.Clear();
            allChatList.Clear();
            bool flag = true;
            string errmsg = string.Empty;
            // para is expected to be a JSON array whose first two items are date strings, the
            // start and the end.
            JArray array = (JArray)JArray.Parse(para.ToString());
            try
            {
                PublicClass.ReportProcess(pForm, "数据总数");
                DateTime startdate = DateTime.Now;
                DateTime enddate = DateTime.Now;
                startdate = Convert.ToDateTime(array[0].ToString());
                enddate = Convert.ToDateTime(array[1].ToString());
                List<DateTime> dates = new List<DateTime>();
                // When GetMonth is positive, offsets 0 through month inclusive are queued; for a
                // start of Jan 15 and month 2 the dates are Jan 15, Feb 15 and Mar 15. Otherwise
                // only the start date is queued.
                int month = GetMonth(startdate, enddate);
                if (month > 0)
                {
                    for (int i = 0; i <= month; i++)
                    {
                        dates.Add(startdate.AddMonths(i));
                    }
                }
                else
                {
                    dates.Add(startdate);
                }
                foreach (var date in dates)
                {
                    // Chat data for a month is fetched before its message data, and a progress
                    // step is reported between the two calls.
                    flag = await GetChatData(date);
                    if (!flag)
                    {
                        errmsg = "获取聊天数据失败";
                    }
                    PublicClass.ReportProcessSuccess(pForm);
                    flag = await GetMsgData(date);
                    if (!flag)
                    {
                        errmsg = "获取消息数据失败";
                    }
                }
                // flag holds only the result of the last message fetch. An earlier failure's text
                // survives only if this last fetch also fails; otherwise the success text replaces
                // it.
                if (!flag)
                {
                    errmsg = errmsg + ",获取数据失败";
                }
                else
                {
                    errmsg = startdate.ToString("yyyy-MM-dd") + "至" + enddate.ToString("yyyy-MM-dd") + "数据获取完成";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a date string that cannot be converted, ends the run
                // with this single message.
                errmsg = "导出失败";
            }
            finally
            {
                // Progress is completed and the page callback runs on every path, so the page
                // always receives a result string.
                PublicClass.ReportProcessSuccess(pForm);
                pForm.Chromium.Browser.GetFrame("Operate").ExecuteJavaScript("getDataSuccessBack('" + errmsg + "');");
            }
        }

        /// <summary>
        /// 获取今天数据
        /// </summary>
        /// <param name="para"></param>
        /// <param name="e"></param>
        public async void GetTodayData(object para, CfrV8HandlerExecuteEventArgs e)
        {
            allMsgList.Clear();
            allChatList.Clear();
            bool flag = true;
            string errmsg = string.Empty;
            JObject json = new JObject();
            try
            {
                // The range comes from the first V8 argument, parsed as a JSON object. Without
                // that argument json stays empty, the fDate lookup below yields null, and the
                // resulting exception is caught with the generic failure message.
                if (e.Arguments!=null&&e.Arguments.Length>0&& !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                { json = (JObject)JObject.Parse(e.Arguments[0].StringValue.ToString()); }
                PublicClass.ReportProcess(pForm, "数据总数");
                DateTime startdate = DateTime.Now;
                DateTime enddate = DateTime.Now;
                // fDate and tDate give the start and end of the range.
                startdate = Convert.ToDateTime(json["fDate"].ToString());
                enddate = Convert.ToDateTime(json["tDate"].ToString());
                List<DateTime> dates = new List<DateTime>();
                int month = GetMonth(startdate, enddate);
                if (month > 0)
                {
                    for (int i = 0; i <= month; i++)
                    {
                        dates.Add(startdate.AddMonths(i));
                    }
                }
                else
                {
                    dates.Add(startdate);
                }
                foreach (var date in dates)
                {
                    // The same month-by-month order is used here as in GetMsgAndChatData, but
                    // through the GettodayChatData and GettodayMsgData fetchers.
                    flag = await GettodayChatData(date);
                    if (!flag)
                    {
                        errmsg = "获取聊天数据失败";
                    }
                    PublicClass.ReportProcessSuccess(pForm);
                    flag = await GettodayMsgData(date);
                    if (!flag)
                    {
                        errmsg = "获取消息数据失败";
                    }
                }
                if (!flag)
                {
                    errmsg = errmsg + ",获取数据失败";
                }
                else
                {
                    errmsg = startdate.ToString("yyyy-MM-dd") + "至" + enddate.ToString("yyyy-MM-dd") + "数据获取完成";
                }
            }
            catch (Exception ex)
            {
                errmsg = "导出失败";
            }
            finally
            {
                PublicClass.ReportProcessSuccess(pForm);
                // The result text is inserted directly inside a single-quoted JavaScript string
                // literal in the call to getDataSuccessBack.
                pForm.Chromium.Browser.GetFrame("Operate").ExecuteJavaScript("getDataSuccessBack('" + errmsg + "');");
            }
        }
    }
}
