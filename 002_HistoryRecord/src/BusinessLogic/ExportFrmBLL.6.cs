/*
 * Exports history records as a set of paged HTML files when the embedded browser asks for one,
 * then opens the first file with Process.Start. ExportWebPage checks the export permission and the
 * row and page-size limits, then asks for a save path. It counts the matching records once, then
 * fetches, maps and writes each page in turn. Every page carries a navigation block that refers to
 * the files of all the other pages. A start script and a closing script run in historyForm around
 * the whole operation.
 */
#region usings

using AutoMapper;
using Chromium.Remote;
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Common.WechatMP;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Enum;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

#endregion

namespace HistoryRecord.BusinessLogic;

public partial class ExportFrmBLL : JSObject
{
    /// <summary>
    /// Every early return and every exception, including those raised after an await, still reaches
    /// the finally block, so the closing script always runs once the start script has run.
    /// </summary>
    public async void ExportWebPage(CfrV8HandlerExecuteEventArgs e)
    {
        PublicClass.ExecuteJS(Strings.Decoder.Get(6488), historyForm);
        var rgex = string.Empty;
        var exportHtmlOrExcelInitConditionInput = GetExportInitCondition(e);
        var num = 1;
        var rowsCount = 0;
        var filename = GetDefaultFileName(Strings.Decoder.Get(145136),
            exportHtmlOrExcelInitConditionInput, Strings.Decoder.Get(146000));
        try
        {
            // When export is not allowed, nothing is validated or written; a different script is
            // run instead.
            if (PublicData.Instance.HistoryInitData.canExport)
            {
                rowsCount = exportHtmlOrExcelInitConditionInput.RowsCount;
                var pageSize = exportHtmlOrExcelInitConditionInput.PageSize;
                var msq = new Message_output();
                // The requested row count must lie in 1..50000. Outside that range a
                // Message_output is serialized to JSON and wrapped into a script for the page, and
                // the method returns.
                if (rowsCount is < 1 or > 50000)
                {
                    msq.Type = Strings.Decoder.Get(146012);
                    msq.Message = Strings.Decoder.Get(146020);
                    PublicClass.ExecuteJS(
                        Strings.Decoder.Get(10600) + Newtonsoft.Json.JsonConvert.SerializeObject(msq) +
                        Strings.Decoder.Get(146070), historyForm);
                    return;
                }

                if (CheckData.Check_Int(pageSize) > 1000)
                {
                    msq.Type = Strings.Decoder.Get(146012);
                    msq.Message = Strings.Decoder.Get(146082);
                    PublicClass.ExecuteJS(
                        Strings.Decoder.Get(10600) + Newtonsoft.Json.JsonConvert.SerializeObject(msq) +
                        Strings.Decoder.Get(146070), historyForm);
                    return;
                }

                // If the dialog is cancelled, nothing is written, logged or pushed.
                var saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.FileName = filename;
                saveFileDialog1.Filter = Strings.Decoder.Get(146160);
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    var text = saveFileDialog1.FileName;
                    // Everything from the last occurrence of the separator onward is cut off, and
                    // a fixed suffix is appended. The suffix turns the path into a template whose
                    // placeholder is replaced per page. If the separator is absent, LastIndexOf
                    // gives -1 and Remove throws, so the catch block logs the error.
                    text = text.Remove(text.LastIndexOf(Strings.Decoder.Get(8566)));
                    text += Strings.Decoder.Get(146196);
                    var gridview = GetHistoryHead(PublicData.Instance.DefaultReportName);
                    var text2 = MakeHtmlHeaderColName(gridview);
                    var searchConditionByReportName =
                        PublicClass.GetSearchConditionByReportName(PublicData.Instance.DefaultReportName);
                    var strWhere = PublicClass.InitHisWhereSql(exportHtmlOrExcelInitConditionInput.StartTime,
                        exportHtmlOrExcelInitConditionInput.EndTime, searchConditionByReportName.Item2,
                        searchConditionByReportName.Item1);
                    // The page count comes from this count query with the same where clause, not
                    // from the requested rowsCount. rowsCount is only validated and shown in the
                    // header.
                    var nums = await _dal.GetListCount(SWTDBType.历史记录,
                        Strings.Decoder.Get(125104), strWhere);
                    var num2 = nums;
                    // The count is rounded up to whole pages. For example, 2500 records with
                    // PageSize 1000 give 2 remainder 500, so there are 3 pages. A count of 0 gives
                    // 0 pages, so no file is written.
                    num = Math.DivRem(num2, exportHtmlOrExcelInitConditionInput.PageSize, out var remainder);
                    if (remainder != 0)
                    {
                        num++;
                    }

                    var num3 = 1;
                    while (num3 <= num)
                    {
                        // rgex is filled only on the first pass. It is the template with its
                        // placeholder replaced by a fixed string, and it is the path later passed
                        // to Process.Start.
                        if (num3 == 1)
                        {
                            rgex = text.Replace(Strings.Decoder.Get(146232),
                                Strings.Decoder.Get(14216));
                        }

                        var listWithPageAndSort = await _dal.GetListWithPageAndSort<V_visitors>(
                            SWTDBType.历史记录, Strings.Decoder.Get(125104),
                            strWhere, num3, pageSize, PublicData.Instance.SortProperty,
                            PublicData.Instance.SortDirection);

                        var tuple = listWithPageAndSort;
                        var totalCount = tuple;
                        var list = totalCount.Item1.ToList();
                        // AutoMapper converts the fetched entities to output DTOs for the body
                        // builder.
                        var totalList = Mapper.Map<List<V_visitors>, List<V_visitorsOutputDto>>(list);
                        // Each page gets its own file, named by putting the page number into the
                        // template. For example, page 2 of 3 gets the template with 2 in place of
                        // the placeholder.
                        var streamWriter = File.CreateText(text.Replace(Strings.Decoder.Get(146232), num3.ToString()));
                        streamWriter.Write(MakeHtmlHeader(exportHtmlOrExcelInitConditionInput.StartTime.ToString(),
                            exportHtmlOrExcelInitConditionInput.EndTime.ToString(), rowsCount, "", 0));
                        streamWriter.WriteLine(Strings.Decoder.Get(146254));
                        var stringBuilder = new StringBuilder();
                        // This value is one more than the number of grid columns; it is inserted
                        // into the opening markup of the info row.
                        var num4 = 1;
                        if (gridview.Count > 0)
                        {
                            num4 += gridview.Count;
                        }

                        // The info row takes the total from the paged query's second item and the
                        // page count num, both substituted into placeholders, plus the current
                        // page number.
                        stringBuilder.AppendLine(Strings.Decoder.Get(146488) +
                                                 num4 +
                                                 Strings.Decoder.Get(146526) +
                                                 Strings.Decoder.Get(146612)
                                                     .Replace(Strings.Decoder.Get(106992), totalCount.Item2.ToString()).Replace(
                                                         Strings.Decoder.Get(107004), num.ToString()) +
                                                 Strings.Decoder.Get(146640) +
                                                 Strings.Decoder.Get(146654).Replace(
                                                     Strings.Decoder.Get(146232),
                                                     num3.ToString()) +
                                                 Strings.Decoder.Get(56124));
                        // With more than one page, every page except the current one gets an entry
                        // built from that page's file path and number. The current page shows only
                        // its number.
                        if (num > 1)
                        {
                            stringBuilder.Append(Strings.Decoder.Get(146680));
                            for (var i = 1; i <= num; i++)
                            {
                                if (i != num3)
                                {
                                    stringBuilder.Append(
                                        Strings.Decoder.Get(146724) +
                                        text.Replace(Strings.Decoder.Get(146232),
                                            i.ToString()) + Strings.Decoder.Get(146750) +
                                        i + Strings.Decoder.Get(85614));
                                }
                                else
                                {
                                    stringBuilder.Append(Strings.Decoder.Get(5966) +
                                                         i);
                                }
                            }

                            stringBuilder.Append(Strings.Decoder.Get(56124));
                        }

                        stringBuilder.Append(Strings.Decoder.Get(146788));
                        // The same header and navigation text is written both above and below the
                        // body, so it appears twice in each file.
                        streamWriter.Write(stringBuilder.ToString());
                        streamWriter.Write(text2);
                        streamWriter.Write(await MakeHtmlbody(totalList, exportHtmlOrExcelInitConditionInput.StartTime,
                            exportHtmlOrExcelInitConditionInput.EndTime, gridview));
                        streamWriter.Write(stringBuilder.ToString());
                        streamWriter.WriteLine(Strings.Decoder.Get(44348));
                        streamWriter.WriteLine(Strings.Decoder.Get(146838));
                        streamWriter.Close();
                        num3++;
                    }

                    // Opening the file, logging and the push run only if at least one page was
                    // written. Otherwise rgex would still be empty.
                    if (num > 0)
                    {
                        Process.Start(rgex);
                        // The log text combines the export's start and end times, each formatted
                        // with the same format string.
                        var content = string.Concat(new object[]
                        {
                            Strings.Decoder.Get(145426),
                            exportHtmlOrExcelInitConditionInput.StartTime.ToString(Strings.Decoder.Get(100310)),
                            Strings.Decoder.Get(5920),
                            exportHtmlOrExcelInitConditionInput.EndTime.ToString(Strings.Decoder.Get(100310)),
                            Strings.Decoder.Get(146870)
                        });
                        OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add,
                            OnLineOptLog.PubOperationContent.HisExportHtml, content, content);
                        // The notification uses the default file name, not the path chosen in the
                        // dialog.
                        PushWechatMP.Push(WeChatMPPushType.ExportHis,
                            Strings.Decoder.Get(146884) + filename);
                    }
                }
            }
            else
            {
                PublicClass.ExecuteJS(Strings.Decoder.Get(145602), historyForm);
            }
        }
        catch (Exception ex)
        {
            var exception = ex;
            // Failures are only logged; the user gets no message beyond the closing script in
            // finally.
            Logger.debug(Strings.Decoder.Get(100098), exception);
        }
        finally
        {
            PublicClass.ExecuteJS(Strings.Decoder.Get(6552), historyForm);
        }
    }
}
