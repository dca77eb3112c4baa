/*
 * Bridges two page-side script calls on the report form to the desktop. One sends the Excel-export
 * permission flag back to the page. The other receives a chart image as base64 PNG, picks a
 * default file name from the report type and chart type, and asks the user where to save it. It
 * then writes the bytes and opens the saved file. Bad arguments, undecodable data and unmapped
 * report types each end by calling SetCanvasImage with no arguments.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote.Event;
using System.IO;
using CymeRia.Code;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// 检验是否有导出excel的权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckDownExcelPurview(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The boolean is sent as the text "true" or "false", so the page-side function
            // receives a string rather than a script boolean.
            WebBrowser.ExecuteScriptFunction("SetIsDownLoadExcelPurview", new object[] { PublicClass.LRDownLoadExcelPurview ? "true" : "false", ""});
        }

        /// <summary>
        /// 保存ECharts图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page must pass exactly four values in this order: menu code, image data, title
            // and chart type.
            if (e.Arguments.Length != 4)
            {
                WebBrowser.ExecuteScriptFunction("SetCanvasImage");
                return;
            }
            string strMenuCode = e.Arguments[0].ToString();
            string imageData = e.Arguments[1].ToString();
            string title = e.Arguments[2].ToString();
            string type = e.Arguments[3].ToString();
            // The title becomes the start of the suggested file name, so a "/" in it would be
            // taken as a folder separator.
            if (!string.IsNullOrEmpty(title))
                title = title.Replace("/", "-");
            ReportModel.ReportType reportType = GetReportType(strMenuCode);
            // Strips the data-URL header so only the base64 payload is decoded.
            imageData = imageData.Replace("data:image/png;base64,", "");
            // Spaces are not valid base64, so each one is mapped back to "+" before decoding.
            imageData = imageData.Replace(" ", "+");
            byte[] imageBytes = null;
            try
            {
                imageBytes = Convert.FromBase64String(imageData);
            }
            catch (Exception)
            { }
            // A decode failure is swallowed above and leaves imageBytes null, which is handled
            // here.
            if (imageBytes == null)
            {
                WebBrowser.ExecuteScriptFunction("SetCanvasImage");
                return;
            }
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "PNG|*.png";
            string fileName = "";
            // Controls whether the chart-type word is added to the name. For example, FluxDomain
            // with type "2" gives 领域统计数据分析饼状图, while VoiceDomain always gives 领域统计图.
            bool withChartType = true;
            switch (reportType)
            {
                case ReportModel.ReportType.IntegratedDomain:
                case ReportModel.ReportType.FluxDomain:
                    fileName = "领域统计数据分析";
                    break;
                case ReportModel.ReportType.VoiceDomain:
                    fileName = "领域统计图";
                    withChartType = false;
                    break;
                case ReportModel.ReportType.IntegratedSource:
                case ReportModel.ReportType.FluxSource:
                case ReportModel.ReportType.ChatSource:
                case ReportModel.ReportType.ChatArea:
                    fileName = "来源统计数据分析";
                    break;
                case ReportModel.ReportType.VoiceSource:
                    fileName = "来源统计图";
                    withChartType = false;
                    break;
                case ReportModel.ReportType.IntegratedTime:
                case ReportModel.ReportType.FluxTime:
                case ReportModel.ReportType.VoiceTime:
                case ReportModel.ReportType.ChatTime:
                    fileName = "发起量统计趋势图";
                    withChartType = false;
                    break;
                case ReportModel.ReportType.OperatorTalkEvaluate:
                    fileName = "满意度统计";
                    break;
                case ReportModel.ReportType.OperatorInNew:
                    fileName = "领域转接率统计";
                    break;
                case ReportModel.ReportType.OperatorFirstNew:
                    fileName = "首次回答准确率统计";
                    break;
                case ReportModel.ReportType.OperatorTalkMark:
                    fileName = "咨询定性情况统计";
                    break;
                case ReportModel.ReportType.IntegratedArea:
                case ReportModel.ReportType.FluxArea:
                    fileName = "地区统计";
                    break;
                case ReportModel.ReportType.ChatTalkPage:
                    fileName = "会话页面次数统计";
                    break;
                case ReportModel.ReportType.IntegratedDepartment:
                case ReportModel.ReportType.ChatDepartment:
                    fileName = "处理部门统计";
                    break;
                case ReportModel.ReportType.IntegratedDay:
                case ReportModel.ReportType.FluxDay:
                case ReportModel.ReportType.VoiceDay:
                case ReportModel.ReportType.ChatDay:
                    fileName = "运维系统统计趋势图";
                    withChartType = false;
                    break;
                case ReportModel.ReportType.OperatorQuality:
                    fileName = "服务评价结果统计";
                    break;
                // Any report type not listed leaves fileName empty, so the check after the switch
                // stops before showing the dialog.
                default:
                    withChartType = false;
                    break;
            }
            if (withChartType)
            {
                // Only "1" and "2" add a suffix; any other type value leaves the base name
                // unchanged.
                if (type == "1")
                    fileName += "柱状图";
                else if (type == "2")
                    fileName += "饼状图";
            }
            if (fileName.Length == 0)
            {
                WebBrowser.ExecuteScriptFunction("SetCanvasImage");
                return;
            }
            // An empty title yields just the base name, such as 地区统计.
            saveDialog.FileName = title + fileName;
            try
            {
                // If the user cancels, nothing is written and the page receives no callback.
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = saveDialog.FileName;
                    // FileMode.Create overwrites an existing file of the same name.
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        fs.Write(imageBytes, 0, imageBytes.Length);
                    }
                    // Opens the saved PNG with its associated program. Errors from writing or
                    // launching are swallowed by the catch below.
                    System.Diagnostics.Process.Start(path);
                }
            }
            catch (Exception)
            { }
        }
    }
}
