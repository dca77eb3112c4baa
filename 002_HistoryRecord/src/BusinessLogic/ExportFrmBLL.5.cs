/*
 * Exports visitor history from the history page to an .xlsx workbook, either for the currently
 * chosen time range or for one selected conversation. Each entry point asks for a target file,
 * shows a loading box in the page, checks the export permission, fetches V_visitors rows through
 * _dal, and fills an NPOIHelper through ConverSearchChatHistoryToHtmlAndExport. After saving, it
 * writes an operation log, pushes a notice through PushWechatMP and opens the saved file. Page
 * feedback goes through PublicClass.ExecuteJS into historyForm, so the msgLoading and outerloading
 * elements must exist in that page for the messages to appear.
 */
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Common.WechatMP;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Enum;
using HistoryRecord.Model.Jsons.ExportHtmlOrExcel;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace HistoryRecord.BusinessLogic
{

    /// <summary>
    /// 导出历史记录页面
    /// </summary>
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// 导出历史记录（Excel）
        /// </summary>
        public async void ExportHistoryRecordExcel(CfrV8HandlerExecuteEventArgs e)
        {
            // responseContent ends up holding the chosen file path, and out_errmsg holds the
            // script that the finally block runs to put a status message into msgLoading.
            string responseContent = string.Empty;
            string out_errmsg = "";
            // The time range parsed from the page call sets both the default file name and the
            // query filter below.
            ExportHtmlOrExcelInitCondition_input in_params = GetExportInitCondition(e);//初始化导出条件
            string defaultFileName = GetDefaultFileName("ExportHisExcel", in_params, ".xlsx");//默认文件名
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "流量mini审计日志(*.xlsx)|*.xlsx";
            saveFileDialog.FileName = defaultFileName;
            // If the dialog is cancelled, the method ends without showing the loading box or
            // touching the database.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {//打开文件存储路径选择框，并且用户选择了文件名确定保存后才导出
                try
                {
                    // As an async void method, it returns to its caller at the first await, but
                    // the try/catch/finally still covers all the awaited work that follows.
                    PublicClass.ExecuteJS($"showLoadingByName('msgLoading','正在导出Excel，请稍候','60%','30%');", historyForm);//打开loading提示
                    // Permission is checked only after the user has picked a file and the loading
                    // box is up, so a user without export rights still sees the dialog before
                    // being refused.
                    bool export_limit = PublicData.Instance.HistoryInitData.canExport;//是否拥有导出权限
                    if (export_limit)
                    {//拥有导出权限再继续操作
                        responseContent = saveFileDialog.FileName;
                        // The helper is told the target path before it is filled; nothing is
                        // written to disk until SaveAsFile is called.
                        NPOIHelper npoi = new NPOIHelper();
                        npoi.SaveFile = responseContent;
                        // The tuple looked up from the default report name is passed to
                        // InitHisWhereSql with its second item before its first, together with the
                        // start and end times.
                        Tuple<int, int> msg = PublicClass.GetSearchConditionByReportName(PublicData.Instance.DefaultReportName);
                        string whereSql = PublicClass.InitHisWhereSql(in_params.StartTime, in_params.EndTime, msg.Item2, msg.Item1);
                        // The query reads view v_visitors_column with the built filter and the
                        // sort field and direction kept in PublicData, so the export follows the
                        // order currently set on the page; only Item1, the row list, is used.
                        Tuple<List<V_visitors>, int> getData = await _dal.GetListWithPageAndSort<V_visitors>(SWTDBType.历史记录, "v_visitors_column", whereSql, 0, 0, PublicData.Instance.SortProperty, PublicData.Instance.SortDirection);
                        List<V_visitors> data = getData.Item1.ToList();
                        // Zero rows produce a message instead of a file, so no empty workbook is
                        // written, logged or opened.
                        if (data.Count == 0)
                        {//导出空数据
                            out_errmsg = "if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"未取到数据，不进行导出\";";
                        }
                        else if (data.Count > 50000)
                        {//限制导出数
                            out_errmsg = "if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"导出数据量超出50000条<br/>请设置查询条件缩小查询量\";";
                        }
                        else
                        {
                            // The last two arguments differ per method (false,0 here; true,1 for
                            // the full-history export; true,0 for a single record). Keep them as
                            // they are per entry point, since they change what ConverSearchChatHistoryToHtmlAndExport
                            // writes.
                            await ConverSearchChatHistoryToHtmlAndExport(0, npoi, data, false, in_params.StartTime.ToString(), in_params.EndTime.ToString());//导出
                            // Saving comes after conversion and before logging, pushing and
                            // opening; if saving throws, the catch runs and none of the later
                            // steps happen, so the log never reports a file that was not written.
                            npoi.SaveAsFile();
                            // Both ends of the range are formatted with Chinese date unit
                            // characters, for example 2023年01月05日08时00分00秒, and joined with " ~ ".
                            string optLogContent = "导出Excel：" + in_params.StartTime.ToString("yyyy年MM月dd日HH时mm分ss秒") + " ~ " + in_params.EndTime.ToString("yyyy年MM月dd日HH时mm分ss秒") + " 的记录 成功！";
                            OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisExportHtml, optLogContent, optLogContent);
                            /*操作记录推送*/
                            PushWechatMP.Push(WeChatMPPushType.ExportHis, "历史记录导出Excel报表：" + defaultFileName);
                            // The success message is set before the file is opened; if opening
                            // fails, the catch replaces it with the failure text.
                            out_errmsg = "if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"导出Excel成功！\";";
                            Process.Start(responseContent);//打开存储路径下的Excel文件
                        }
                    }
                    else
                    {//没有导出权限
                        out_errmsg = "if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"没有导出权限\";";
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is placed inside the message in msgLoading, with a
                    // hint not to keep the target file open while it is being written.
                    out_errmsg = "if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"导出历史记录失败：" + ex.Message + "（在导出Excel过程中请勿打开相关文件，等待导出完成后再查看表格）\";";
                    Logger.debug("导出历史记录失败", ex);
                }
                finally
                {
                    // The status script runs before the overlay is removed, and the finally block
                    // runs on success, refusal and failure alike.
                    PublicClass.ExecuteJS(out_errmsg, historyForm);//报错信息显示在提示框里
                    PublicClass.ExecuteJS($"if(document.getElementById('outerloading')) document.getElementById('outerloading').remove();", historyForm);//关闭loading提示
                }
            }
        }

        /// <summary>
        /// 导出历史记录（Html，导出全部历史记录）
        /// </summary>
        public async void ExportHistoryRecordHtml(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This entry point repeats the range export above but passes 1 and true to the
            // conversion, and it uses "ExportHis" as the file name prefix while still writing an
            // .xlsx file.
            string responseContent = string.Empty;
            ExportHtmlOrExcelInitCondition_input in_params = GetExportInitCondition(e);//初始化导出条件
            string defaultFileName = GetDefaultFileName("ExportHis", in_params, ".xlsx");//默认文件名
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "流量mini审计日志(*.xlsx)|*.xlsx";
            saveFileDialog.FileName = defaultFileName;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {//打开文件存储路径选择框，并且用户选择了文件名确定保存后才导出
                try
                {
                    // In this method each status message is sent to the page at once with
                    // ExecuteJS, not collected into a variable for the finally block.
                    PublicClass.ExecuteJS($"showLoadingByName('msgLoading','正在导出Excel，请稍候','60%','30%');", historyForm);//打开loading提示
                    bool export_limit = PublicData.Instance.HistoryInitData.canExport;//是否拥有导出权限
                    if (export_limit)
                    {//拥有导出权限则执行导出
                        responseContent = saveFileDialog.FileName;
                        NPOIHelper npoi = new NPOIHelper();
                        npoi.SaveFile = responseContent;
                        Tuple<int, int> msg = PublicClass.GetSearchConditionByReportName(PublicData.Instance.DefaultReportName);
                        string whereSql = PublicClass.InitHisWhereSql(in_params.StartTime, in_params.EndTime, msg.Item2, msg.Item1);
                        // The query, its filter and its sort are the same as in
                        // ExportHistoryRecordExcel, so both range exports draw on the same rows.
                        Tuple<List<V_visitors>, int> getData = await _dal.GetListWithPageAndSort<V_visitors>(SWTDBType.历史记录, "v_visitors_column", whereSql, 0, 0, PublicData.Instance.SortProperty, PublicData.Instance.SortDirection);
                        List<V_visitors> data = getData.Item1.ToList();
                        if (data.Count == 0)
                        {//导出空数据
                            PublicClass.ExecuteJS("if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"未取到数据，不进行导出\";", historyForm);
                        }
                        else if (data.Count > 50000)
                        {//限制导出数
                            PublicClass.ExecuteJS("if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"导出数据量超出50000条<br/>请设置查询条件缩小查询量\";", historyForm);
                        }
                        else
                        {
                            // Conversion is awaited before SaveAsFile so that the workbook is
                            // complete when it is written.
                            await ConverSearchChatHistoryToHtmlAndExport(1, npoi, data, true, in_params.StartTime.ToString(), in_params.EndTime.ToString());//导出
                            npoi.SaveAsFile();
                            string optLogContent = "导出Excel：" + in_params.StartTime.ToString("yyyy年MM月dd日HH时mm分ss秒") + " ~ " + in_params.EndTime.ToString("yyyy年MM月dd日HH时mm分ss秒") + " 的记录 成功！";
                            OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisExportHtml, optLogContent, optLogContent);//记录操作日志
                            PushWechatMP.Push(WeChatMPPushType.ExportHis, "历史记录导出Excel报表：" + defaultFileName);//操作记录推送
                            Process.Start(responseContent);//打开存储路径下的文件
                        }
                    }
                    else
                    {//没有导出权限
                        PublicClass.ExecuteJS("if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"没有导出权限\";", historyForm);
                    }
                }
                catch (Exception ex)
                {//出现异常打印日志
                    // Here failures are only logged and no message is put into msgLoading; the
                    // finally block still removes the overlay.
                    Logger.debug("导出历史记录（Html）失败", ex);
                }
                finally
                {
                    PublicClass.ExecuteJS($"if(document.getElementById('outerloading')) document.getElementById('outerloading').remove();", historyForm);//关闭loading提示
                }
            }
        }

        /// <summary>
        /// 导出单条历史记录详情（Excel）
        /// </summary>
        public async void ExportHistoryDetailRecordExcel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The first page argument must be a non-empty JSON string for one visitor record;
            // otherwise the method does nothing, with no dialog and no message.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string param = "";
                param = e.Arguments[0].ToString();
                // The record is read from page JSON only to get its id for the query and its cid
                // for the file name and log text.
                V_visitorsOutputDto visitor = JsonConvert.DeserializeObject<V_visitorsOutputDto>(param);//反序列化
                string responseContent = string.Empty;
                ExportHtmlOrExcelInitCondition_input in_params = GetExportInitCondition(e);//初始化导出条件
                // The default name is built from the conversation cid, for example
                // ExportHisExcel-详情-123.xlsx for cid 123, not from a time range.
                string defaultFileName = "ExportHisExcel-详情-" + visitor.cid + ".xlsx";//默认文件名
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "流量mini审计日志(*.xlsx)|*.xlsx";
                saveFileDialog.FileName = defaultFileName;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {//打开文件存储路径选择框，并且用户选择了文件名确定保存后才导出
                    try
                    {
                        // From here the flow matches the range exports: loading box, permission
                        // check, then conversion, saving, logging, pushing and opening.
                        PublicClass.ExecuteJS($"showLoadingByName('msgLoading','正在导出Excel，请稍候','60%','30%');", historyForm);//打开loading提示
                        bool export_limit = PublicData.Instance.HistoryInitData.canExport;//是否拥有导出权限
                        if (export_limit)
                        {//拥有导出权限再继续操作
                            responseContent = saveFileDialog.FileName;
                            NPOIHelper npoi = new NPOIHelper();
                            npoi.SaveFile = responseContent;
                            Dapper.DynamicParameters id_param = new Dapper.DynamicParameters();
                            id_param.Add("id", visitor.id);
                            // The id is bound as a Dapper parameter, and the row is read again
                            // from v_visitors rather than taken from the JSON sent by the page.
                            // Unlike the range exports, there is no row count check, so whatever
                            // the query returns goes straight to the conversion.
                            List<V_visitors> data = await _dal.GetList<V_visitors>(SWTDBType.历史记录, "select * from v_visitors where id=@id", id_param);
                            // Empty strings stand in for the start and end times because a single
                            // conversation is exported without a time range.
                            await ConverSearchChatHistoryToHtmlAndExport(0, npoi, data, true, "", "");//导出网页信息（包含完整的网页）
                            npoi.SaveAsFile();
                            string optLogContent = "导出Excel：会话" + visitor.cid + " 成功！";
                            OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisExportHtml, optLogContent, optLogContent);//记录操作日志
                            PushWechatMP.Push(WeChatMPPushType.ExportHis, "历史记录导出Excel报表：" + defaultFileName);//操作记录推送
                            Process.Start(responseContent);//打开存储路径下的Excel文件
                        }
                        else
                        {//没有导出权限
                            PublicClass.ExecuteJS("if(document.getElementById('msgLoading')) document.getElementById('msgLoading').innerHTML=\"没有导出权限\";", historyForm);
                        }
                    }
                    catch (Exception ex)
                    {//出现异常打印日志
                        // As in the full history export, an exception is only logged; the page
                        // gets no failure message beyond the overlay being removed.
                        Logger.debug("导出历史记录详情失败", ex);
                    }
                    finally
                    {
                        PublicClass.ExecuteJS($"if(document.getElementById('outerloading')) document.getElementById('outerloading').remove();", historyForm);//关闭loading提示
                    }
                }
            }
        }
    }
}
