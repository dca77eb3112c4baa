/*
 * Bridges calls from script in an embedded Chromium page to an HTTP endpoint, with one handler and
 * worker pair per operation. Each V8 handler takes the first script argument as a string and
 * queues the matching Async worker on the thread pool, so the page call returns without waiting on
 * the network. Each worker builds a wwHttp request with Client, sogou_Cookie and Order headers and
 * calls GetUrl on SystemPara.Tecent_URL. It then fills a local JObject with either the transport
 * error or the parsed reply. Exceptions are logged through MyDebug, and all workers but the
 * switch-data one also show a message box over pForm.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Net.HtmlUI;
using System.Threading;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Chromium.Remote;
using Newtonsoft.Json.Linq;
using Chromium;

namespace ZalneZo
{
    partial class MisaTo : JSObject
{



    /// <summary>
    /// Worker for a delete request: the string handed over by the thread pool travels unchanged in
    /// the Order header. jieGou.Error decides the outcome: on failure job holds success false and
    /// the error text, otherwise job is the reply parsed as a JSON object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AsyncDeleteTecentKeyWordHuaShuMsg(object param)
    {
        JObject job = new JObject();
        String postHtml;
        try
        {
            wwHttp jieGou = new wwHttp();
            jieGou.AddHeader("Client", "2");
            jieGou.AddHeader("sogou_Cookie", SystemPara.GetToken());
            jieGou.AddHeader("Order", param.ToString());

            // The request's failure is read from jieGou.Error after this call returns, not from
            // the returned value.
            postHtml = (String)jieGou.GetUrl(SystemPara.Tecent_URL);
            if (jieGou.Error)
            {
                job["success"] = false;
                job["error"] = jieGou.ErrorMsg;
            }
            else
            {
                // The cast throws InvalidCastException when the reply is valid JSON but not an
                // object, for example an array, and control then goes to the catch below.
                job = (JObject)JsonConvert.DeserializeObject(postHtml);
            }
           
        }
        catch (Exception ee)
        {

            MyDebug.debug(ee);
            // The box is owned by pForm, so it appears over that window, and it is raised from the
            // pool thread that caught the exception.
            MessageBox.Show((IWin32Window)pForm, "删除算法错误", "提示信息",MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

       
    }

    /// <summary>
    /// V8 callback: e.Arguments is treated as an object array and only element 0 is used. With no
    /// arguments, a null first argument, or one whose text is empty, strParam stays string.Empty
    /// and the worker still runs with it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetCategoriesSpeech_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
    {
        string strParam = string.Empty;
        if (((Object[])e.Arguments).Length != 0 && ((Object[])e.Arguments)[0] != null && !String.IsNullOrEmpty(((Object[])e.Arguments)[0].ToString()))
        {
            strParam = (((Object[])e.Arguments)[0]).ToString();
        }
        // QueueUserWorkItem returns at once, and this handler sets no return value, so the outcome
        // of the request stays inside the worker.
        ThreadPool.QueueUserWorkItem(AsyncSetCategoriesSpeech_Tecent, strParam);
    }


    /// <summary>
    /// Same request flow as the delete worker, with the error flag copied into bErr first; on an
    /// exception it shows the same message text as the delete worker.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AsyncSetCategoriesSpeech_Tecent(object param)
    {
        JObject job = new JObject();
        String postHtml;
        Boolean bErr;
        try
        {
            wwHttp jieGou = new wwHttp();
            jieGou.AddHeader("Client", "2");
            jieGou.AddHeader("sogou_Cookie", SystemPara.GetToken());
            jieGou.AddHeader("Order", param.ToString());

            postHtml = (String)jieGou.GetUrl(SystemPara.Tecent_URL);
            bErr = jieGou.Error;
            if (bErr)
            {
                job["success"] = false;
                job["error"] = jieGou.ErrorMsg;
            }
            else
            {
                job = (JObject)JsonConvert.DeserializeObject(postHtml);
            }

        }
        catch (Exception ee)
        {

            MyDebug.debug(ee);
            MessageBox.Show((IWin32Window)pForm, "删除算法错误", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


    }
    /// <summary>
    /// Same argument rule as the other handlers: only a non-empty first argument is passed on,
    /// otherwise the worker receives an empty string.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetZhiHuiBaoSwitchData_TecentNew(object sender, CfrV8HandlerExecuteEventArgs e)
    {
        string strParam = string.Empty;
        if (((Object[])e.Arguments).Length != 0 && ((Object[])e.Arguments)[0] != null && !String.IsNullOrEmpty(((Object[])e.Arguments)[0].ToString()))
        {
            strParam = (((Object[])e.Arguments)[0]).ToString();
        }
        ThreadPool.QueueUserWorkItem(AsyncSetZhiHuiBaoSwitchData_TecentNew, strParam);
    }

    /// <summary>
    /// Unlike the other workers here, an exception is only logged; nothing is shown to the user.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AsyncSetZhiHuiBaoSwitchData_TecentNew(object param)
    {
        JObject job = new JObject();
        String postHtml;
        Boolean bErr;
        try
        {
            wwHttp jieGou = new wwHttp();
            jieGou.AddHeader("Client", "2");
            jieGou.AddHeader("sogou_Cookie", SystemPara.GetToken());
            jieGou.AddHeader("Order", param.ToString());

            postHtml = (String)jieGou.GetUrl(SystemPara.Tecent_URL);
            bErr = jieGou.Error;
            if (bErr)
            {
                job["success"] = false;
                job["error"] = jieGou.ErrorMsg;
            }
            else
            {
                job = (JObject)JsonConvert.DeserializeObject(postHtml);
            }

        }
        catch (Exception ee)
        {

            MyDebug.debug(ee);
           
        }


    }
    /// <summary>
    /// Callback for a category update; its argument is expected to be JSON text, which the worker
    /// parses.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetCategoriesData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
    {
        string strParam = string.Empty;
        if (((Object[])e.Arguments).Length != 0 && ((Object[])e.Arguments)[0] != null && !String.IsNullOrEmpty(((Object[])e.Arguments)[0].ToString()))
        {
            strParam = (((Object[])e.Arguments)[0]).ToString();
        }
        ThreadPool.QueueUserWorkItem(AsyncSetCategoriesData_Tecent, strParam);
    }

    /// <summary>
    /// Expects param to be a JSON object. An optional name member is removed before sending and
    /// used only for the operation log, so {"name":"A","id":1} logs A under XIUGAI and FENZHIHUASHU
    /// and sends {"id":1} as Order.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AsyncSetCategoriesData_Tecent(object param)
    {
        JObject job = new JObject();
        String postHtml = "", orderName = "";
        bool isErr;
        try
        { 
            // as JObject yields null for JSON that is not an object, and the json["name"] lookup
            // then throws into the catch; malformed text throws from DeserializeObject itself.
            JObject json = JsonConvert.DeserializeObject(param.ToString()) as JObject;
            if (json["name"] != null)
            {
                orderName = json["name"].ToString();
                json.Remove("name");
                // The log entry is written before the request, so it records the edit even when
                // the request later fails.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, orderName);
            }

            string url = SystemPara.Tecent_URL;   // the address already holds its scheme ("http://" was put before it again)
            wwHttp jieGou = new wwHttp();
            jieGou.AddHeader("Client", "2");
            jieGou.AddHeader("sogou_Cookie", SystemPara.GetToken());
            jieGou.AddHeader("Order", json.ToString(Formatting.None));   // one line: a header cannot carry the line breaks of indented JSON
            // Only this update also sends the args header, serialized from the public parameters (site and user).
            jieGou.AddHeader("args", JsonConvert.SerializeObject(new { PublicData.Instance.InitData.Siteid, PublicData.Instance.InitData.Userid }));
            postHtml = (String)jieGou.GetUrl(url);
            isErr = jieGou.Error;
            if (isErr)
            {
                job["success"] = false;
                job["error"] = jieGou.ErrorMsg;
            }
            else
            {
                job = (JObject)JsonConvert.DeserializeObject(postHtml);
            }
        }
        catch (Exception ee)
        {

            MyDebug.debug(ee);
            MessageBox.Show((IWin32Window)pForm, "修改分组出错", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
   
    /// <summary>
    /// Same argument handling as the other handlers; the string goes to
    /// AsyncDelCategoriesSpeech_Tecent on a pool thread.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void DelCategoriesSpeech_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
    {
        string strParam = string.Empty;
        if (((Object[])e.Arguments).Length != 0 && ((Object[])e.Arguments)[0] != null && !String.IsNullOrEmpty(((Object[])e.Arguments)[0].ToString()))
        {
            strParam = (((Object[])e.Arguments)[0]).ToString();
        }
        ThreadPool.QueueUserWorkItem(AsyncDelCategoriesSpeech_Tecent, strParam);
    }
}
}
