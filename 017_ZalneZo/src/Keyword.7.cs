/*
 * Imports keyword auto-reply rules from an .xls workbook the user picks, and sends them to a
 * server. The handler reads the first sheet and checks its three-column header. It turns each
 * valid data row into a JSON array, posts the collected array with the user id to the server's
 * keyword import endpoint, and reports the outcome to the embedded page's "main" frame through
 * helpTip.newHelpTip or showToast.
 */
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using System;
using System.IO;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : Net.HtmlUI.JSObject
    {
        #region 表格关键词导入
        private void NewImportKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            JObject result = new JObject();
            bool success = false;
            string msg = "";
            string excelFile = "";
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.Filter = "Excel2003文件（*.xls）|*.xls";

            // Cancelling the dialog ends the handler without logging or notifying the page.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            excelFile = dialog.FileName;

            IWorkbook workbook = null;
            var ext = Path.GetExtension(excelFile);
            try
            {
                using (System.IO.FileStream file = File.OpenRead(excelFile))
                {
                    // The dialog filter only suggests .xls, and a typed path can still have
                    // another extension. Such files leave workbook null and set a format message
                    // instead of throwing.
                    bool is2003 = ext.ToLower() == @".xls";
                    if (is2003)
                    {
                        workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(file);
                    }
                    else
                    {
                        msg = "请选择xls格式的Excel文件!";
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("file:" + ex.Message);
                success = false;
                msg = "请使用正确的Excel文件!";
            }
            // A null workbook covers both a non-.xls extension and a file HSSF could not read.
            // Either way the page gets success false with the message set above.
            bool isExcel = workbook != null;

            if (!isExcel)
            {
                result.Add("return", success);
                result.Add("msg", msg);
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.SIYOUZHISHIKU, "");
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavascript("helpTip.newHelpTip(" + result.ToString() + ")");
                return;
            }

            ISheet sheet = null;

            sheet = workbook.GetSheetAt(0);

            var array = new JArray();
            string id = "0";
            IRow firstRow = sheet.GetRow(0);
            int lastColum = 0;
            if (firstRow == null)
            {
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavascript("showToast(" + JsonConvert.ToString("文件格式错误") + ")");
                return;
            }
            // With the required three physical cells this gives 2, so the row loop reads columns
            // up to index 2.
            lastColum = firstRow.PhysicalNumberOfCells - 1;

            try
            {
                if (firstRow.PhysicalNumberOfCells != 3)
                {
                    pForm.Chromium.Browser.GetFrame("main").ExecuteJavascript("showToast(" + JsonConvert.ToString("文件格式错误") + ")");
                    return;
                }

                #region 标题
                // Column 1 accepts either of two header labels. id acts only as a flag that the
                // header matched.
                if (firstRow.GetCell(0).ToString() == "匹配类型"
                    && (firstRow.GetCell(1).ToString() == "关键词" || firstRow.GetCell(1).ToString() == "关键词组")
                    && firstRow.GetCell(2).ToString() == "回复内容")
                {
                    id = "1";
                }
                if (id != "1")
                {
                    pForm.Chromium.Browser.GetFrame("main").ExecuteJavascript("showToast(" + JsonConvert.ToString("文件格式错误") + ")");
                    return;
                }
                #endregion

                // Data rows start after the first row. Null rows are skipped, and rows whose
                // entries never reach three are dropped.
                for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                {
                    var row = sheet.GetRow(i);
                    if (row == null) continue;//过滤无数据的行

                    JArray item = new JArray();
                    for (int j = row.FirstCellNum; j <= lastColum; j++)
                    {
                        // A missing cell stops the row early, so the row never reaches three
                        // entries and is not added.
                        if (row.GetCell(j) == null) break;

                        if (j == 0)
                        {
                            string type = row.GetCell(j).ToString().Trim();
                            // Match type maps to "0" for single and "1" for combination. Any other
                            // text leaves item empty and abandons the row.
                            if (type == "单个")
                            {
                                item.Add("0");
                            }
                            else if (type == "组合")
                            {
                                item.Add("1");
                            }
                            if (item.Count == 0) break;//类型不正确则忽略该行
                        }
                        else if (j == 1)
                        {
                            string keywords = row.GetCell(j).ToString().Trim();
                            // Single rows, and combination rows without '/', become a list split
                            // on '|': "价格|多少钱" gives ["价格","多少钱"]. Combination rows containing '/'
                            // get an empty-string placeholder here, and their groups are added
                            // after the reply.
                            if (row.GetCell(0).ToString().Trim() == "单个" || keywords.IndexOf("/") == -1)
                            {
                                JArray words = new JArray();
                                foreach (var word in keywords.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    words.Add(word);
                                }
                                item.Add(words);
                            }
                            else
                            {
                                item.Add("");
                            }
                        }
                        else
                        {
                            // Column 2 holds the reply content.
                            item.Add(row.GetCell(j).ToString().Trim());
                        }

                        // Three entries means type, keywords and reply are all present. Only then
                        // is the row finished and added.
                        if (item.Count == 3)
                        {
                            if (row.GetCell(0).ToString().Trim() == "组合")
                            {
                                JArray groups = new JArray();
                                // Each '|' part becomes one group split on '/': "A/B|C/D" gives
                                // [["A","B"],["C","D"]]. This is appended as a fourth element, so
                                // combination rows can carry four entries.
                                if (row.GetCell(1).ToString().Trim().IndexOf("/") != -1)
                                {
                                    foreach (var part in row.GetCell(1).ToString().Trim().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        JArray group = new JArray();
                                        foreach (var word in part.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                                        {
                                            group.Add(word);
                                        }
                                        groups.Add(group);
                                    }
                                    item.Add(groups);
                                }
                            }
                            array.Add(item);
                        }
                    }
                }

                JObject postData = new JObject();
                postData.Add("userId", PublicData.Instance.InitData.Userid);
                // The rule array is sent as a compact JSON string inside the payload, not as a
                // nested array.
                postData.Add("json", array.ToString(Formatting.None));
                string postJson = postData.ToString(Formatting.None);
                string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword/import", postJson, 30000);
                // The response must be a JSON object with "return" and "msg". Any other shape
                // throws into the catch below.
                JObject responseObj = (JObject)JsonConvert.DeserializeObject(response);

                if (!Convert.ToBoolean(responseObj["return"].ToString()))
                {
                    MyDebug.debug("导入关键词失败:" + responseObj["msg"].ToString());
                    // The generic failure text is shown only when the server returned a non-empty
                    // msg. Otherwise msg stays empty.
                    if (responseObj["msg"].ToString() != "")
                    {
                        msg = "导入失败，请检查导入内容!";
                    }
                }
                else
                {
                    success = true;
                }

                result.Add("return", success);
                result.Add("msg", msg);
                // The operation log entry is written on both the success and the failure path.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.SIYOUZHISHIKU, "");
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavascript("helpTip.newHelpTip(" + result.ToString() + ")");
            }
            catch (Exception ex)
            {
                // Exceptions from header checks, row parsing, the post or the response are only
                // logged, and the page receives no tip.
                MyDebug.debug("导入关键词错误:" + ex.ToString());
            }
        }
        #endregion
    }
}
