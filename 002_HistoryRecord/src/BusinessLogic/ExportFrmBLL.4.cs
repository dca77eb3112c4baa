/*
 * Builds Excel sheets of visitor records or visitor chat messages through an NPOIHelper. It also
 * picks which report columns to export, reads export options sent from the embedded browser page,
 * and writes a robot-learning file from one session's chat. ExportVisitorsToExcel runs in one of
 * two modes. In chat mode it queries HisTab_WordContent for each visitor and writes one row per
 * kept message. Otherwise it writes the header from GetHistoryHead and one row per visitor by
 * reading V_visitorsOutputDto properties through reflection, calling WriteTagCell for tag columns.
 * ExportRobotLearnData reports progress to the page through ExecuteJS on historyForm, turns chat
 * rows into ChatForLearn items, saves them as JSON to a file the user picks, and logs the action;
 * both export methods query through _dal.
 */
using Chromium;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Common.CustomAttributes;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.ExportHtmlOrExcel;
using HistoryRecord.Model.SqliteModel.Chart;
using NPOI.SS.UserModel;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        #region 查询消息数据
        /// <summary>
        /// Returns true once every row is written. Any exception is logged and turns the result
        /// into false, but sheets and rows already created in poiHelper's workbook stay there.
        /// </summary>
        private async Task<bool> ExportVisitorsToExcel(NPOIHelper poiHelper, List<V_visitors> vList, string sTime, string eTime, bool isExportChat, int exChatType)
        {
            try
            {
                // Both branches name their single sheet from the two time strings.
                string xlxTitle = $"{sTime}-{eTime}消息记录";

                if (isExportChat)
                {
                    string str = $"星河客服沟通行为统计（{sTime} 至 {eTime}）";

                    ISheet sheet1 = poiHelper.Workbook.CreateSheet(xlxTitle);
                    // The title cell is the only content above the data; row 1 stays empty because
                    // chat rows start at rowIndex 2.
                    poiHelper.WriteToCell("A1", 0, 0, str);

                    // rowIndex moves down by each visitor's kept-message count, so visitor blocks
                    // follow each other with no blank rows.
                    int rowIndex = 2;

                    foreach (V_visitors vItem in vList)
                    {
                        DynamicParameters dcp2 = new DynamicParameters();
                        // Dots in sTime and eTime become dashes before they are compared with
                        // vtime. Both bounds are inclusive, and rows come back oldest first by
                        // amendtime.
                        string sql2 = "select * from HisTab_WordContent where  sid=@sid and  vtime >= @stime and vtime <= @etime order by amendtime asc";
                        dcp2.Add("@sid", vItem.sid, null, null, null);
                        dcp2.Add("@stime", sTime.Replace(".", "-"), null, null, null);
                        dcp2.Add("@etime", eTime.Replace(".", "-"), null, null, null);
                        List<ChatWords> cwlst = await _dal.GetList<ChatWords>(CommonEnum.SWTDBType.历史记录, sql2, dcp2);
                        List<ChatWords> newcwlst = new List<ChatWords>();
                        foreach (ChatWords cw in cwlst)
                        {
                            // exChatType 1 keeps only kind 1 messages and exChatType 2 keeps only
                            // kind 3 messages. Any other exChatType keeps nothing, so that visitor
                            // adds no rows.
                            if ((cw.kind == 1 || cw.kind == 2 || cw.kind == 3))
                            {
                                int chatType = exChatType;
                                if (chatType == 1)
                                {
                                    if (cw.kind == 1)
                                    {
                                        newcwlst.Add(cw);
                                    }
                                }
                                else if (chatType == 2)
                                {
                                    if (cw.kind == 3)
                                    {
                                        newcwlst.Add(cw);
                                    }
                                }

                            }
                        }
                        // num numbers the visitor's messages from 1 and restarts for each visitor;
                        // str3 holds the visitor id repeated in column 0.
                        int num = 1;
                        string str3 = CheckData.Check_String(vItem.id);
                        for (int j = 0; j < newcwlst.Count; j++)
                        {
                            IRow row = sheet1.CreateRow(j + rowIndex);
                            row.CreateCell(0).SetCellValue(str3);
                            row.CreateCell(1).SetCellValue(num);
                            int colIndex = 2;
                            // A non-empty lostway adds an extra marker cell and shifts every later
                            // cell one column right, so column positions can differ between
                            // visitors.
                            if (CheckData.Check_String(vItem.lostway) != "")
                            {
                                row.CreateCell(colIndex).SetCellValue("离线消息");
                                colIndex++;
                            }
                            row.CreateCell(colIndex).SetCellValue(newcwlst[j].cw_operator);
                            colIndex++;
                            row.CreateCell(colIndex).SetCellValue(newcwlst[j].amendtime);
                            colIndex++;
                            // Kind 1 rows get two extra cells (cid, then cname) that kind 3 rows
                            // lack. With empty lostway, a kind 1 row holds id, num, operator,
                            // time, cid, cname, cname, time, text, with text in column 8. A kind 3
                            // row holds id, num, operator, time, cname, time, text, with text in
                            // column 6.
                            if (newcwlst[j].kind == 1)
                            {
                                row.CreateCell(colIndex).SetCellValue(vItem.cid);
                                colIndex++;
                            }
                            if (newcwlst[j].kind == 1)
                            {

                                row.CreateCell(colIndex).SetCellValue(vItem.cname);
                                colIndex++;
                            }

                            if (newcwlst[j].kind == 2)
                            {
                                row.CreateCell(colIndex).SetCellValue(CheckData.Check_String(CheckData.Check_String(newcwlst[j].cw_operator)));
                            }
                            else
                            {
                                row.CreateCell(colIndex).SetCellValue(CheckData.Check_String(vItem.cname));
                            }
                            colIndex++;
                            row.CreateCell(colIndex).SetCellValue(newcwlst[j].amendtime);
                            colIndex++;

                            // HTML tags are stripped from the message text before it is written to
                            // the last cell.
                            row.CreateCell(colIndex).SetCellValue(PublicClass.RemoveHtmlTag(newcwlst[j].text));


                            num++;
                        }
                        rowIndex += newcwlst.Count;
                    }
                }
                else
                {
                    ISheet sheet2 = poiHelper.Workbook.CreateSheet(xlxTitle);
                    int row2 = 0;

                    // Columns come from the default report layout, limited to visible fields that
                    // PublicClass.CanExportThisColum allows. Their list order sets the column
                    // order.
                    List<HistoryMainTableColumn> list = this.GetHistoryHead(PublicData.Instance.DefaultReportName).Where(c => c.visible && PublicClass.CanExportThisColum(c.field)).ToList<HistoryMainTableColumn>();

                    for (int n = 0; n < list.Count; n++)
                    {
                        // The header goes in row 0, one title per column, at column index n.
                        poiHelper.WriteToCell(NPOIHelper.GetExcelColumn(n) + 6, row2, n, list[n].title);
                    }

                    int row4 = 1;

                    // Reads plugins\online_channel.txt under the start-up folder and splits it
                    // into non-empty lines. Lines starting with "替换|" are read as rules of the
                    // form 替换|match|replacement.
                    using var sr = new StreamReader(Application.StartupPath + @"\plugins\online_channel.txt");
                    var emailList = (await sr.ReadToEndAsync())?.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
                        .ToList();

                    foreach (V_visitors vM2 in vList)
                    {
                        V_visitorsOutputDto vM = AutoMapper.Mapper.Map<V_visitorsOutputDto>(vM2);
                        // i2 runs from 3 to list.Count and reads list[i2 - 1], so data cells start
                        // at the third column (index 2). Each visitor fills data row row4,
                        // beginning at 1.
                        for (int i2 = 3; i2 <= list.Count; i2++)
                        {
                            // Channel rewriting applies only to the column titled 在线渠道, and it
                            // changes the mapped DTO that later columns of the same visitor also
                            // read.
                            if (list[i2 - 1].title == "在线渠道")
                            {
                                // A visitor's refer needs replacing when it contains the middle
                                // segment of any rule.
                                bool isReplace = !string.IsNullOrEmpty(vM.refer) &&
                                                 emailList.Where(x => x.StartsWith("替换|")).Any(x =>
                                                     vM.refer.Contains(x.Split('|')[1]));

                                if (isReplace)
                                {
                                    vM.refer = emailList.Where(x => x.StartsWith("替换|"))
                                        .Where(x => vM.refer.Contains(x.Split('|')[1])).Select(x => x.Split('|')[2])
                                        .FirstOrDefault();
                                }

                                // After any rule replacement, a refer that contains one fixed host
                                // fragment is set to a fixed label.
                                if (!string.IsNullOrEmpty(vM.refer) && vM.refer.Contains("book.partner.example"))
                                {
                                    vM.refer = "示例渠道";
                                }
                            }

                            // The property named by the column's field is read through reflection,
                            // and appending "" turns a null value into an empty string. A field
                            // with no matching property throws, which ends the export with false.
                            string val4 = typeof(V_visitorsOutputDto).GetProperty(list[i2 - 1].field).GetValue(vM, null) + "";
                            // Fields whose name contains "time" are written as they are. All other
                            // values are URL-decoded first (as .9 does for word/referurl). Data rows start at
                            // row 1, directly under the header.
                            poiHelper.WriteToCell(NPOIHelper.GetExcelColumn(i2 - 1) + (row4 + 7), row2 + row4, i2 - 1, (list[i2 - 1].field.Contains("time") ? val4 : System.Web.HttpUtility.UrlDecode(val4)));
                            // Runs after the normal cell write, so for tag columns with tag data
                            // it writes a second value through WriteTagCell.
                            ExportFrmBLL.WriteTagCell(poiHelper, row2, row4, vM, i2 - 1, val4, list[i2 - 1]);
                        }
                        row4++;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.debug(ex.Message);
                return false;
            }
        }
        #endregion

        private static void WriteTagCell(NPOIHelper poiHelper, int rowStart, int rowOffset, V_visitorsOutputDto visitor, int colIndex, string value, HistoryMainTableColumn column)
		{
			try
			{
				if (!string.IsNullOrEmpty(visitor.peldetra_industry) && (column.field.Equals("tag_name") || column.field.Equals("tags") || column.field.Equals("tag_num")))
				{
					string text = CheckData.Check_String(visitor.GetType().GetProperty("peldetra_industry").GetValue(visitor, null));
					// At least two segments are needed before any segment is chosen; with fewer,
					// nothing is written.
					if (!string.IsNullOrEmpty(text) && text.Split('\u001a').Length >= 2)
					{
						int num = 0;
						if (column.field.Equals("tag_num"))
						{
							num = 1;
						}
						if (column.field.Equals("tag_name"))
						{
							num = 2;
						}
						value = text.Split('\u001a')[num];
						// The target row is rowOffset + 3 at the same column index, which is not
						// the row that ExportVisitorsToExcel used for this visitor's data.
						poiHelper.WriteToCell("D" + rowStart.ToString(), rowOffset + 3, colIndex, value);
					}
				}
			}
			catch (Exception ex)
			{
                Logger.debug("5+", ex);
            }
		}

		#region 获取表头
		/// <summary>
		/// Finds the report called reportName and walks its ColumnList in stored order. Each
		/// visible column is matched to a V_visitorsOutputDto property of the same name; a column
		/// with no matching property adds nothing. If no report has that name, or any step throws,
		/// the error is logged and the list built so far (possibly empty) is returned.
		/// </summary>
		private List<HistoryMainTableColumn> GetHistoryHead(string reportName)
		{
			List<HistoryMainTableColumn> list = new List<HistoryMainTableColumn>();
			try
			{
				List<ReportXMLModel> allReport = ComReportConfig.GetAllReport();
                ReportXMLModel reportXMLModel = allReport.Where(m => m.name == reportName).FirstOrDefault();
                System.Reflection.PropertyInfo[] properties = typeof(V_visitorsOutputDto).GetProperties();
                foreach (Colunm colunm in reportXMLModel.ColumnList)
				{
					foreach (var property in properties)
					{
                        var localizedDisplayName = property.GetCustomAttributes(true).Where(attr => attr.GetType().Equals(typeof(LocalizedDisplayName))).FirstOrDefault() as LocalizedDisplayName;
                        if (property.Name.Equals(colunm.name) && colunm.visible)
						{
							// order is copied from the configured column, and visible is always
							// true here because only visible columns reach this point.
							HistoryMainTableColumn item = new HistoryMainTableColumn
							{
								field = property.Name,
								order = ((colunm != null && !string.IsNullOrEmpty(colunm.name)) ? colunm.order : 0),
								visible = ((colunm != null) && colunm.visible),
							};
                                                                
                            // The title comes first from the report's resource text, then from the
                            // LocalizedDisplayName attribute's ZhcnName, and last from the raw
                            // property name.
                            string fieldDisplayNameFromResource = ComReportConfig.GetFieldDisplayNameFromResource(reportName, property.Name);
                            if (!string.IsNullOrEmpty(fieldDisplayNameFromResource))
                            {
                                item.title = fieldDisplayNameFromResource;
                            }
                            else
                            {
                                item.title = (localizedDisplayName != null) ? localizedDisplayName.ZhcnName : property.Name;
                            }


                            // In the minus version, only properties whose LocalizedDisplayName has
                            // IsMinusField set become columns; properties without the attribute
                            // are left out.
                            if (!PublicData.Instance.HistoryInitData.IsMinusVersion)
                            {
                                list.Add(item);
                            }
                            else if (localizedDisplayName != null && localizedDisplayName.IsMinusField)
                            {
                                list.Add(item);
                            }
                        }
					}
				}
			}
			catch (Exception ex)
			{
				Logger.debug("8+", ex);
			}
			return list;
		}
		#endregion
		
		#region 获取导出Html或Excel的初始化条件
		/// <summary>
		/// Reads the first script argument as JSON export options. Callers always get a non-null
		/// object. A null result is replaced with a new instance, and a parse error is logged while
		/// the instance made at the start is returned.
		/// </summary>
		private global::HistoryRecord.Model.Jsons.ExportHtmlOrExcel.ExportHtmlOrExcelInitCondition_input GetExportInitCondition(CfrV8HandlerExecuteEventArgs args)
		{
			string text = string.Empty;
			ExportHtmlOrExcelInitCondition_input exportHtmlOrExcelInitCondition_input = new ExportHtmlOrExcelInitCondition_input();
			if (args.Arguments != null && args.Arguments.Length != 0 && !string.IsNullOrEmpty(args.Arguments[0].ToString()))
			{
				text = args.Arguments[0].ToString();
			}
			try
			{
				exportHtmlOrExcelInitCondition_input = JsonConvert.DeserializeObject<global::HistoryRecord.Model.Jsons.ExportHtmlOrExcel.ExportHtmlOrExcelInitCondition_input>(text);
				if (exportHtmlOrExcelInitCondition_input == null)
				{
					exportHtmlOrExcelInitCondition_input = new global::HistoryRecord.Model.Jsons.ExportHtmlOrExcel.ExportHtmlOrExcelInitCondition_input();
				}
			}
			catch (Exception ex)
			{
				Logger.debug("9+", ex);
			}
			return exportHtmlOrExcelInitCondition_input;
		}
		#endregion
		
		#region 导出机器人学习数据文件
		/// <summary>
		/// Runs as an async void handler for a page call. Argument 0 is the session id (sid) and
		/// argument 1 is the operator id (cid). It sends status 0 at the start, 2 when the save
		/// dialog is cancelled, and always 1 in finally, even after a failure.
		/// </summary>
		private async void ExportRobotLearnData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                global::HistoryRecord.Common.PublicClass.ExecuteJS("HistoryUiTool.notiyIosExportStatus(0)", historyForm);
                string text = string.Empty;
                string cid = string.Empty;
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    text = e.Arguments[0].ToString();
                    cid = e.Arguments[1].ToString();
                    DynamicParameters dynamicParameters = new DynamicParameters();
                    string sql = "select * from HisTab_WordContent where sid=@sid  order by amendtime asc";
                    dynamicParameters.Add("@sid", text, null, null, null);
                    // Loads every message of the session, oldest first.
                    List<ChatWords> list = await this._dal.GetList<ChatWords>(CommonEnum.SWTDBType.历史记录, sql, dynamicParameters);

                    ExportRobotLearn exportRobotLearn = new ExportRobotLearn();
                    // Messages whose text contains this fixed marker string are skipped.
                    foreach (ChatWords chatWords in list.Where(l => !l.text.Contains("7BDEFFC4-3EBE-47DE-A943-04FCFB234ED5")))
                    {
                        int kind = chatWords.kind;
                        string text2 = chatWords.text;
                        // Only kinds 1, 2, 3 and 31 with non-empty text are considered; the switch
                        // sets whether each one is kept (flag) and its Source code.
                        if ((kind == 1 || kind == 2 || kind == 3 || kind == 31) && !string.IsNullOrEmpty(text2))
                        {
                            bool flag = true;
                            int Source = 0;
                            switch (chatWords.kind)
                            {
                                // Kind 1 maps to Source 2 and kind 2 maps to Source 1.
                                case 1:
                                    Source = 2;
                                    flag = true;
                                    break;
                                case 2:
                                    Source = 1;
                                    flag = true;
                                    break;
                                // Kind 3 maps to Source 4, except messages whose operator equals
                                // PublicData.Instance.RobotName, which are dropped.
                                case 3:
                                    Source = 4;
                                    if (CheckData.Check_String(chatWords.cw_operator) == PublicData.Instance.RobotName)
                                    {
                                        flag = false;
                                    }
                                    else
                                    {
                                        flag = true;
                                    }
                                    break;
                                // A kind 31 message is kept only if it starts with or contains one
                                // of the phrases listed below; those fixed phrases are removed
                                // from the text. Messages matching none of them are dropped.
                                case 31:
                                    if ((text2.StartsWith("欢迎访问")))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("欢迎访问", "").Replace("我们的网站", "").Replace("为您提供24小时服务！", "");
                                        text2 = text2.Replace("欢迎进入锐特在线客服咨询中心", "").Replace("小锐为您服务", "").Replace("正在为您转接人工坐席", "").Replace("用手机访问锐特在线", "");
                                    }
                                    else if ((text2.Contains("你现在面临的问题,我将用己最大能力帮你解疑。")))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("你现在面临的问题,我将用己最大能力帮你解疑。", "").Replace("欢迎进入飞讯云科服务咨询中心，", "");
                                    }
                                    else if (text2.StartsWith("访客开启客户端成功，会话ID:"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("访客开启客户端成功，会话ID:", "").Replace("，来源为：", "");
                                    }
                                    else if (text2.StartsWith("您好,非常感谢您在百忙之中联系"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("您好,非常感谢您在百忙之中联系", "");
                                    }
                                    else if (text2.StartsWith("系统公告:您好"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("系统公告:您好", "").Replace("欢迎光临，我是", "");
                                    }
                                    else if (text2.StartsWith("欢迎进入"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("欢迎进入", "");
                                    }
                                    else if (text2.StartsWith("感谢您对"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("感谢您对", "").Replace("的信任,您可以留言", "").Replace("也可以电话咨询0731-87121187/17373126537,或加微信15575105775咨询！", "");
                                    }
                                    else if (text2.StartsWith("非常抱歉"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("非常抱歉", "");
                                    }
                                    else if (text2.StartsWith("我是小锐"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("我是小锐", "");
                                    }
                                    else if (text2.StartsWith("系统检测到"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("系统检测到", "").Replace("，您已经访问了", "");
                                    }
                                    else if (text2.StartsWith("现在有客户等着回话,稍等,他排在第"))
                                    {
                                        flag = true;
                                        text2 = text2.Replace("现在有客户等着回话,稍等,他排在第", "");
                                    }
                                    else
                                    {
                                        flag = false;
                                    }

                                    // A kind 31 message survives only if text remains after the
                                    // removals. For example, a text of just "非常抱歉" becomes empty
                                    // and is dropped. Kept ones get Source 4.
                                    if (flag && !string.IsNullOrEmpty(text2))
                                    {
                                        Source = 4;
                                        break;
                                    }

                                    Source = 0;
                                    flag = false;
                                    break;
                                default:
                                    Source = 0;
                                    flag = false;
                                    break;
                            }
                            // Kept messages keep their amendtime as CreateTime and their query
                            // order in chatList.
                            if (flag)
                            {
                                ChatForLearn item = new ChatForLearn
                                {
                                    Source = Source,
                                    MsgContent = text2,
                                    CreateTime = chatWords.amendtime
                                };
                                exportRobotLearn.chatList.Add(item);
                            }
                        }
                    }
                    // The output object carries cid, sid and the filtered chatList.
                    exportRobotLearn.cid = cid;
                    exportRobotLearn.sid = text;
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    // Ticks from the current time make each default file name distinct.
                    saveFileDialog.FileName = "SWT_RobotLearnData_" + DateTime.Now.Ticks.ToString() + ".learn";
                    saveFileDialog.Filter = "学习文件(learn)|*.learn";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The whole ExportRobotLearn object is written as one JSON document to the
                        // chosen file.
                        StreamWriter streamWriter = File.CreateText(saveFileDialog.FileName);
                        string value = JsonConvert.SerializeObject(exportRobotLearn);
                        streamWriter.Write(value);
                        streamWriter.Close();
                        // A public operation-log entry records the operator and the exported
                        // session id; it is written only after the file is saved.
                        string text3 = "操作人：" + cid + " 导出了SID为 " + text + " 的对话记录生成机器人学习记录";
                        await OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisExportForRobotToLearn, "", text3);
                    }
                    else
                    {
                        global::HistoryRecord.Common.PublicClass.ExecuteJS("HistoryUiTool.notiyIosExportStatus(2)", historyForm);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug("16+", ex);
                // On failure the page gets the exception message and the EXPORTROBOTLEARNFAIL
                // command.
                global::HistoryRecord.Common.PublicClass.ExecuteJS("HistoryUiTool.jsonStrForCmdLine('{failCause:" + ex.Message + "},{CMD:'EXPORTROBOTLEARNFAIL'}')", historyForm);
            }
            finally
            {
                global::HistoryRecord.Common.PublicClass.ExecuteJS("HistoryUiTool.notiyIosExportStatus(1)", historyForm);
            }
        }
        #endregion
    }
}
