/*
 * Runs when a background report job finishes and turns its result into either a saved export file
 * or script run in an embedded browser frame. The worker result is cast to a tuple whose first
 * item is an argument array, whose second item is a string payload and whose third item is a byte
 * array. The first argument picks the path. A value of -1 exports the bytes through a save dialog.
 * A value below 7 with exactly four arguments queries report data for a date range. Any other
 * shape builds output from data already carried in the arguments or the tuple. Chart branches fill
 * shared label and value locals and leave the running of their script to one final step; any
 * exception is only logged.
 */
namespace CymeRia
{
    public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
    {
        /// <summary>
        /// NoInlining keeps this handler as its own stack frame, so it appears by name in the
        /// exception text that the catch block at the end writes to the debug log.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void bgw_fluxAnalysis_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
            // Everything runs inside one try block. An invalid tuple cast, an argument index past
            // the array's end, or a failure while parsing or writing ends in the catch at the
            // bottom, so the handler never rethrows into the BackgroundWorker completion plumbing.
            try {
                // Because of the "as" cast, the worker is null if the sender is not a
                // BackgroundWorker. It is only used later, when it is handed to the two Colligate
                // queries in the date-range branch.
                System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
                // Cancellation is checked before the result is read, because the standard
                // RunWorkerCompletedEventArgs.Result throws when a run was cancelled. A cancelled
                // run only executes the script decoded from 2470, which the export path also runs
                // first.
                if (IsCancelled(e)) {
                    ExecuteScript(this, DecodeString(2470));
                    return;
                }
                // Item1 carries the arguments that drive every branch. Item2 is the payload
                // forwarded unchanged by the per-type frame branches further down. Item3 holds the
                // bytes written to disk on export. A result of any other type fails the cast and
                // is logged.
                System.Tuple<string[], string, byte[]> result = (System.Tuple<string[], string, byte[]>)GetResult(e);
                string[] args = result.Item1;
                // With zero or one argument nothing at all happens: no script runs and no file is
                // written.
                if (args.Length > 1) {
                    // Shared accumulators for the chart branches. labels and values receive the
                    // current series, while compareLabels and compareValues receive the comparison
                    // series. The helpers take them by ref, so they may replace the list or string
                    // outright rather than only append to it.
                    System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();
                    string values = string.Empty;
                    System.Collections.Generic.List<string> compareLabels = new System.Collections.Generic.List<string>();
                    string compareValues = string.Empty;
                    // script stays empty in every branch that talks to the frame directly, so the
                    // final execution step skips those branches instead of running a second
                    // script.
                    string script = string.Empty;
                    // Export path, selected when the first argument parses to -1. Example: args
                    // {"-1", type, data, title} gives a report type from args[1], checks args[2]
                    // for content and takes args[3] as a file title prefix. It then writes Item3
                    // to a file that the user chooses.
                    if (ToInteger(args[0]) == -1) {
                        // The script decoded from 2470 runs before any validation. It therefore
                        // runs on every export attempt, including the ones rejected just below.
                        ExecuteScript(this, DecodeString(2470));
                        // Fewer than three arguments aborts with the script decoded from 2508.
                        // Every other rejection in this path uses the same script, so the page
                        // cannot tell the causes apart.
                        if (args.Length < 3) {
                            ExecuteScript(this, DecodeString(2508));
                            return;
                        }
                        // On this path the report type only decides the suggested file name in the
                        // switch below.
                        CymeRia.Code.ReportModel.ReportType reportType = GetReportType(args[1]);
                        string reportData = args[2];
                        // reportData is only tested for being non-empty, and its contents are not
                        // used afterwards. The exported content comes from Item3, not from this
                        // argument.
                        if (GetStringLength(reportData) == 0) {
                            ExecuteScript(this, DecodeString(2508));
                            return;
                        }
                        // The title becomes the leading part of the suggested file name. When it
                        // is non-empty, every occurrence of the piece decoded from 2102 is
                        // replaced with the piece decoded from 2112 before it is used.
                        string fileTitle = args[3];
                        if (fileTitle != null & GetStringLength(fileTitle) > 0) {
                            fileTitle = (string)ReplaceString(fileTitle, DecodeString(2102), DecodeString(2112));
                        }
                        // The download permission flag is checked after the arguments are
                        // validated but before the bytes are checked or any dialog opens. Without
                        // the permission the user sees the script decoded from 2556 and nothing is
                        // written.
                        if (!CymeRia.Code.PublicClass.LRDownLoadExcelPurview) {
                            ExecuteScript(this, DecodeString(2556));
                            return;
                        }
                        // A null byte payload aborts here, so the stream write further down always
                        // has an array whose length can be read.
                        if (result.Item3 == null) {
                            ExecuteScript(this, DecodeString(2508));
                            return;
                        }
                        // saveDialog is a second reference to the same dialog instance. The filter
                        // decoded from 2604 is applied before the name is set and the dialog is
                        // shown.
                        System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                        SetFilter(dialog, DecodeString(2604));
                        System.Windows.Forms.SaveFileDialog saveDialog = dialog;
                        string fileName = "";
                        // Maps each exportable report type to a base file name. Types that are not
                        // listed, such as Flux or Chat, leave fileName empty and are rejected by
                        // the length check that follows. Example: FluxSource yields the name
                        // decoded from 2646, and the suggested name becomes the title followed by
                        // that base name.
                        switch (reportType) {
                        case CymeRia.Code.ReportModel.ReportType.FluxSource:
                            fileName = (string)DecodeString(2646);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.FluxDomain:
                            fileName = (string)DecodeString(2670);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.FluxArea:
                            fileName = (string)DecodeString(2694);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatSource:
                            fileName = (string)DecodeString(2718);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatTalkPage:
                            fileName = (string)DecodeString(2742);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatArea:
                            fileName = (string)DecodeString(2768);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatDepartment:
                            fileName = (string)DecodeString(2792);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.OperatorQuality:
                            fileName = (string)DecodeString(2816);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.OperatorTalkEvaluate:
                            fileName = (string)DecodeString(2842);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.OperatorTalkMark:
                            fileName = (string)DecodeString(2868);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.OperatorFirstNew:
                            fileName = (string)DecodeString(2898);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.OperatorInNew:
                            fileName = (string)DecodeString(2924);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedSource:
                            fileName = (string)DecodeString(2950);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedDomain:
                            fileName = (string)DecodeString(2974);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedDepartment:
                            fileName = (string)DecodeString(2998);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedArea:
                            fileName = (string)DecodeString(3022);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.KeywordAnalysis:
                            fileName = (string)DecodeString(3046);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.FluxDay:
                            fileName = (string)DecodeString(3060);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.FluxTime:
                            fileName = (string)DecodeString(3084);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatDay:
                            fileName = (string)DecodeString(3108);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.ChatTime:
                            fileName = (string)DecodeString(3132);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedDay:
                            fileName = (string)DecodeString(3156);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.IntegratedTime:
                            fileName = (string)DecodeString(3180);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.VoiceDay:
                            fileName = (string)DecodeString(3204);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.VoiceTime:
                            fileName = (string)DecodeString(3228);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.VoiceSource:
                            fileName = (string)DecodeString(3252);
                            break;
                        case CymeRia.Code.ReportModel.ReportType.VoiceDomain:
                            fileName = (string)DecodeString(3276);
                            break;
                        }
                        // Reached for any report type that the switch has no case for. The export
                        // ends with the generic rejection script.
                        if (GetStringLength(fileName) == 0) {
                            ExecuteScript(this, DecodeString(2508));
                            return;
                        }
                        // The suggested name is the possibly edited title followed by the type's
                        // base name. The user can still change it in the dialog.
                        SetFileName(saveDialog, ConcatStrings(fileTitle, fileName));
                        // Only an OK result writes a file. Cancelling the dialog ends the handler
                        // silently, because script is still empty.
                        if (ShowSaveDialog(saveDialog) == System.Windows.Forms.DialogResult.OK) {
                            string filePath = (string)GetFileName(saveDialog);
                            // FileMode.Create creates the file or truncates an existing one at the
                            // chosen path, so an earlier export under the same name is
                            // overwritten.
                            System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
                            try {
                                // The whole payload is written in one call, from offset 0 through
                                // its full length.
                                WriteStream(stream, result.Item3, 0, result.Item3.Length);
                                CloseStream(stream);
                            } finally {
                                if (stream != null) DisposeResource(stream);
                            }
                            // Opening the file only happens after the write and close have
                            // succeeded.
                            OpenFile(filePath);
                        }
                    } else if (ToInteger(args[0]) < 7 && args.Length == 4) {
                        CymeRia.Code.ReportModel.ReportType reportType = GetReportType(args[0]);
                        // Only the exact string "0" selects daily buckets; any other value,
                        // including an empty one, selects hourly buckets. The same rule is
                        // repeated in each of the three comparison-capable branches further down.
                        CymeRia.Code.ReportModel.TimeType timeType = StringEquals(args[1], 0.ToString()) ? CymeRia.Code.ReportModel.TimeType.Date : CymeRia.Code.ReportModel.TimeType.Hour;
                        System.DateTime startDate, endDate;
                        // Both ends of the period come from the single args[2] string. They feed
                        // every data query in this branch except SeniorKeyword, which ignores
                        // them.
                        CymeRia.Code.PublicClass.SplitDateRange(args[2], out startDate, out endDate);
                        // Flux, Chat and Colligate share one shape. Query the data for the period,
                        // convert it by ref into labels and values, then assemble a script from an
                        // opening piece, the labels as a JavaScript string array, the piece
                        // decoded from 3332, the values and the closing piece decoded from 3338.
                        if (reportType == CymeRia.Code.ReportModel.ReportType.Flux) {
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate> fluxDates = CymeRia.Code.ReportData.FluxData.GetTrafficDate(startDate, endDate);
                                ToTrafficDateData(fluxDates, ref labels, ref values);
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour> fluxHours = CymeRia.Code.ReportData.FluxData.GetTrafficHour(startDate, endDate);
                                ToTrafficHourData(fluxHours, ref labels, ref values);
                            }
                            // Because timeType is always either Date or Hour, exactly one of the
                            // two calls above has filled labels and values before they are joined
                            // here.
                            script = (string)JoinStrings(new string[]{(string)DecodeString(3300), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.Chat) {
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate> chatDates = CymeRia.Code.ReportData.ChatData.GetChatDate(startDate, endDate);
                                ToChatDateData(chatDates, ref labels, ref values);
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour> chatHours = CymeRia.Code.ReportData.ChatData.GetChatHour(startDate, endDate);
                                ToChatHourData(chatHours, ref labels, ref values);
                            }
                            script = (string)JoinStrings(new string[]{(string)DecodeString(3344), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.Colligate) {
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                // Colligate queries are the only ones given the worker, so they
                                // alone can use the BackgroundWorker while loading data.
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate> colligateDates = CymeRia.Code.ReportData.ColligateData.GetColligateDate(startDate, endDate, worker);
                                ToColligateDateData(colligateDates, ref labels, ref values);
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour> colligateHours = CymeRia.Code.ReportData.ColligateData.GetColligateHour(startDate, endDate, worker);
                                ToColligateHourData(colligateHours, ref labels, ref values);
                            }
                            script = (string)JoinStrings(new string[]{(string)DecodeString(3376), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.Keyword) {
                            // Keyword, OperatorFirst and AllOperator build their data object,
                            // fetch a serialized string for the period and run it in the frame
                            // immediately. Their script variable stays empty, so the final step
                            // does nothing for them.
                            CymeRia.Code.ReportData.KeywordData keywordData = new CymeRia.Code.ReportData.KeywordData();
                            string keywordJson = (string)GetKeywordJson(keywordData, startDate, endDate);
                            // The frame is looked up by the name decoded from 534 each time it is
                            // used. If it is missing, the data is dropped silently with no error
                            // or log entry.
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3418), keywordJson, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorFirst) {
                            CymeRia.Code.ReportData.OperatorFirstData operatorFirstData = new CymeRia.Code.ReportData.OperatorFirstData();
                            string operatorFirstJson = (string)GetOperatorFirstJson(operatorFirstData, startDate, endDate);
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3454), operatorFirstJson, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.AllOperator) {
                            CymeRia.Code.ReportData.AllOperatorData allOperatorData = new CymeRia.Code.ReportData.AllOperatorData();
                            string allOperatorJson = (string)GetAllOperatorJson(allOperatorData, startDate, endDate);
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3502), allOperatorJson, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.SeniorKeyword) {
                            // SeniorKeyword sends args[1] itself to the frame, the same argument
                            // that was read above as the time-type flag. The parsed dates and
                            // timeType are not used here.
                            string seniorKeywordJson = args[1];
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3546), seniorKeywordJson, DecodeString(3338)));
                            }
                        }
                    } else {
                        // Catch-all path for every other argument shape: a first argument of 7 or
                        // more, or one below 7 whose argument count is not four. These branches
                        // read prepared data from the arguments or from Item2 instead of querying
                        // for it.
                        CymeRia.Code.ReportModel.ReportType reportType = GetReportType(args[0]);
                        // For the three comparison-capable types, exactly three arguments {type,
                        // timeFlag, currentJson} draws a single series. Any other count reads
                        // compare data from args[3] and, in the date branches, reads two dates
                        // from args[4] and args[5].
                        if (reportType == CymeRia.Code.ReportModel.ReportType.FluxSS) {
                            CymeRia.Code.ReportModel.TimeType timeType = StringEquals(args[1], 0.ToString()) ? CymeRia.Code.ReportModel.TimeType.Date : CymeRia.Code.ReportModel.TimeType.Hour;
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                if (args.Length == 3) {
                                    // args[2] is deserialized straight into the model list, so
                                    // malformed data throws and lands in the catch instead of
                                    // reaching the chart.
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate> fluxDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate>>(args[2]);
                                    ToTrafficDateData(fluxDates, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3300), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate> currentDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate>>(args[2]);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate> compareDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxDate>>(args[3]);
                                    // The validator receives both lists by ref, together with
                                    // args[4] and args[5] each moved back one day (for example,
                                    // the 10th of a month becomes the 9th). It may therefore
                                    // replace either list before the two series are converted.
                                    ValidateTrafficDateList(ref currentDates, ref compareDates, ToDateTime(args[4]).AddDays(-1d), ToDateTime(args[5]).AddDays(-1d));
                                    ToTrafficDateData(currentDates, ref labels, ref values);
                                    ToTrafficDateData(compareDates, ref compareLabels, ref compareValues);
                                    // The date comparison script holds four data elements in
                                    // order: current labels, compare labels, current values and
                                    // compare values, each pair separated by the piece decoded
                                    // from 3332.
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3594), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), CymeRia.Code.PublicClass.ToJsStringArry(compareLabels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3338)});
                                }
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                if (args.Length == 3) {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour> fluxHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour>>(args[2]);
                                    ToTrafficHourData(fluxHours, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3300), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour> currentHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour>>(args[2]);
                                    ToTrafficHourData(currentHours, ref labels, ref values);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour> compareHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.FluxHour>>(args[3]);
                                    // compareLabels is cleared to null before the compare
                                    // conversion. The hour comparison script then carries only the
                                    // current labels, with the current and compare values after
                                    // them.
                                    compareLabels = null;
                                    ToTrafficHourData(compareHours, ref compareLabels, ref compareValues);
                                    // ValidateHourList receives both value strings and the label
                                    // list by ref. Any alignment it makes takes effect before the
                                    // script is joined.
                                    this.ValidateHourList<CymeRia.Code.ReportModel.Flux>(ref values, ref compareValues, ref labels);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3594), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3338)});
                                }
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatSS) {
                            CymeRia.Code.ReportModel.TimeType timeType = StringEquals(args[1], 0.ToString()) ? CymeRia.Code.ReportModel.TimeType.Date : CymeRia.Code.ReportModel.TimeType.Hour;
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                // Chat follows the same shape as Flux, with the piece decoded from
                                // 3344 opening single-series scripts and the piece decoded from
                                // 3640 opening comparison scripts.
                                if (args.Length == 3) {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate> chatDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate>>(args[2]);
                                    ToChatDateData(chatDates, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3344), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate> currentDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate>>(args[2]);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate> compareDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatDate>>(args[3]);
                                    // The same one-day shift is applied to args[4] and args[5]
                                    // before the chat date lists are validated.
                                    ValidateChatDateList(ref currentDates, ref compareDates, ToDateTime(args[4]).AddDays(-1d), ToDateTime(args[5]).AddDays(-1d));
                                    ToChatDateData(currentDates, ref labels, ref values);
                                    ToChatDateData(compareDates, ref compareLabels, ref compareValues);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3640), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), CymeRia.Code.PublicClass.ToJsStringArry(compareLabels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3338)});
                                }
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                if (args.Length == 3) {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour> chatHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour>>(args[2]);
                                    ToChatHourData(chatHours, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3344), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour> currentHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour>>(args[2]);
                                    ToChatHourData(currentHours, ref labels, ref values);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour> compareHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ChatHour>>(args[3]);
                                    // As in the flux hour branch, compare labels are cleared so
                                    // that only the current labels appear in the chart script.
                                    compareLabels = null;
                                    ToChatHourData(compareHours, ref compareLabels, ref compareValues);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3640), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3338)});
                                }
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ColligateSS) {
                            CymeRia.Code.ReportModel.TimeType timeType = StringEquals(args[1], 0.ToString()) ? CymeRia.Code.ReportModel.TimeType.Date : CymeRia.Code.ReportModel.TimeType.Hour;
                            if (timeType == CymeRia.Code.ReportModel.TimeType.Date) {
                                // The Colligate branches add one more element at the end of the
                                // script: the form's _sidkind list of DynamicCol serialized with
                                // JsonSerializer. It follows a further piece decoded from 3332.
                                if (args.Length == 3) {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate> colligateDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate>>(args[2]);
                                    ToColligateDateData(colligateDates, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3376), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3332), CymeRia.Code.PublicClass.JsonSerializer<System.Collections.Generic.List<CymeRia.Code.ReportModel.DynamicCol>>(_sidkind), (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate> currentDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate>>(args[2]);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate> compareDates = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateDate>>(args[3]);
                                    // The one-day shift and list validation happen before
                                    // conversion here as well, in the same order as in the flux
                                    // and chat date branches.
                                    ValidateColligateDateList(ref currentDates, ref compareDates, ToDateTime(args[4]).AddDays(-1d), ToDateTime(args[5]).AddDays(-1d));
                                    ToColligateDateData(currentDates, ref labels, ref values);
                                    ToColligateDateData(compareDates, ref compareLabels, ref compareValues);
                                    // The Colligate date comparison script holds six elements:
                                    // both label arrays, both value strings, then the serialized
                                    // _sidkind list.
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3686), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), CymeRia.Code.PublicClass.ToJsStringArry(compareLabels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3332), CymeRia.Code.PublicClass.JsonSerializer<System.Collections.Generic.List<CymeRia.Code.ReportModel.DynamicCol>>(_sidkind), (string)DecodeString(3338)});
                                }
                            } else if (timeType == CymeRia.Code.ReportModel.TimeType.Hour) {
                                if (args.Length == 3) {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour> colligateHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour>>(args[2]);
                                    ToColligateHourData(colligateHours, ref labels, ref values);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3376), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3332), CymeRia.Code.PublicClass.JsonSerializer<System.Collections.Generic.List<CymeRia.Code.ReportModel.DynamicCol>>(_sidkind), (string)DecodeString(3338)});
                                } else {
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour> currentHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour>>(args[2]);
                                    System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour> compareHours = CymeRia.Code.PublicClass.JsonDeserialize<System.Collections.Generic.List<CymeRia.Code.ReportModel.ColligateHour>>(args[3]);
                                    // Both hour lists are converted in turn, but only the current
                                    // labels go into the script. The compare labels are filled and
                                    // left unused.
                                    ToColligateHourData(currentHours, ref labels, ref values);
                                    ToColligateHourData(compareHours, ref compareLabels, ref compareValues);
                                    script = (string)JoinStrings(new string[]{(string)DecodeString(3686), CymeRia.Code.PublicClass.ToJsStringArry(labels), (string)DecodeString(3332), values, (string)DecodeString(3332), compareValues, (string)DecodeString(3332), CymeRia.Code.PublicClass.JsonSerializer<System.Collections.Generic.List<CymeRia.Code.ReportModel.DynamicCol>>(_sidkind), (string)DecodeString(3338)});
                                }
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.FluxSource) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3742), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.FluxDomain) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3784), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.FluxArea) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3826), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatSource) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3864), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatTalkPage) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3906), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatArea) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3952), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatDepartment) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3990), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorQuality) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4040), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorTalkEvaluate) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4092), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorTalkMark) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4146), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorFirstNew) {
                            // OperatorFirstNew uses the same opening piece (decoded from 3454) as
                            // the OperatorFirst query branch and the single-series OperatorFirstSS
                            // branch, so all three reach the same page function.
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3454), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorInNew) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4184), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedSource) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4226), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedDomain) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4280), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedDepartment) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4334), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedArea) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4396), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.KeywordAnalysis) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4446), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.FluxDay) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4498), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.FluxTime) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4534), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatDay) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4572), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.ChatTime) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4608), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedDay) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4646), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.IntegratedTime) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4694), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.VoiceDay) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4744), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.VoiceTime) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4782), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.VoiceDomain) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4822), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.VoiceSource) {
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(4866), result.Item2, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.KeywordSS) {
                            string keywordJson = args[1];
                            if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3418), keywordJson, DecodeString(3338)));
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.OperatorFirstSS) {
                            // With four arguments this is a comparison: args[1] is the current
                            // data, args[2] the compare data and args[3] the labels. They are
                            // joined as the opening piece decoded from 4910, then labels, current
                            // data and compare data, with the pieces decoded from 4974, 4982 and
                            // 4992 between and after them.
                            if (args.Length == 4) {
                                string currentJson = args[1];
                                string compareJson = args[2];
                                string labelsJson = args[3];
                                if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                    ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), JoinStrings(new string[]{(string)DecodeString(4910), labelsJson, (string)DecodeString(4974), currentJson, (string)DecodeString(4982), compareJson, (string)DecodeString(4992)}));
                                }
                            } else {
                                string operatorFirstJson = args[1];
                                if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                    ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3454), operatorFirstJson, DecodeString(3338)));
                                }
                            }
                        } else if (reportType == CymeRia.Code.ReportModel.ReportType.AllOperatorSS) {
                            // AllOperatorSS follows the OperatorFirstSS layout exactly. Only the
                            // opening piece of the comparison script differs, decoded from 5000
                            // instead of 4910; the single-series case reuses the AllOperator query
                            // prefix.
                            if (args.Length == 4) {
                                string currentJson = args[1];
                                string compareJson = args[2];
                                string labelsJson = args[3];
                                if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                    ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), JoinStrings(new string[]{(string)DecodeString(5000), labelsJson, (string)DecodeString(4974), currentJson, (string)DecodeString(4982), compareJson, (string)DecodeString(4992)}));
                                }
                            } else {
                                string allOperatorJson = args[1];
                                if (GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                                    ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), ConcatValues(DecodeString(3502), allOperatorJson, DecodeString(3338)));
                                }
                            }
                        }
                    }
                    // Only branches that assembled a chart script reach this call. The frame must
                    // also be found again at this point, otherwise the script is dropped without
                    // notice.
                    if (!IsNullOrEmptyString(script) && GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)) != null) {
                        ExecuteFrameScript(GetFrameByName(GetBrowser(GetChromium(this)), DecodeString(534)), script);
                    }
                }
            } catch (System.Exception ex) {
                // Every failure is reduced to a debug log line: the prefix decoded from 5060
                // followed by the exception's full text, including its stack trace. The page
                // receives no script in that case.
                LogDebug(ConcatStrings(DecodeString(5060), ex.ToString()));
            }
        }
    }
}
