/*
 * Lets the user pick an Excel file, collects the trimmed first-column text of each row on its
 * first sheet into a JSON array, and returns it by running TopDesk.model.CreateDivSpeechReturn in
 * the "mainmenu" frame. An open or parse failure goes back through the same callback with ret
 * false; an absent first row raises an alert instead.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Chromium;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Net.Sockets;

namespace ZalneZo
{
    partial class Speech : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// JObject.Add throws on an existing key, so jmBack must not already hold "ret", "strErr"
        /// or "speech".
        /// </summary>
        internal void uploadExcel(JObject jmBack)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "excel文件|*.xls;*.xlsx";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string filePath = ofd.FileName;
                string fileExtension = System.IO.Path.GetExtension(filePath);
                IWorkbook workbook = null;
                bool bRet = false;
                string strErr = "0|导入模拟成功";
                try
                {
                    using (FileStream fs = System.IO.File.OpenRead(filePath))
                    {
                        // Only an exact ".xls" extension is parsed; any other, ".xlsx" included,
                        // leaves workbook null and takes the failure report below.
                        if (fileExtension.Equals(".xls"))
                        {
                            workbook = new HSSFWorkbook(fs);
                        }
                        else
                        {
                            strErr = "0|文件导入失败";
                            bRet = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("读取excel失败:" + ex.Message);
                    bRet = false;
                    strErr = "0|文件导入失败";
                }
                if (workbook == null) {
                    jmBack.Add("ret", bRet);
                    jmBack.Add("strErr", strErr);
                    (((Net.HtmlUI.HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("mainmenu")).ExecuteJavaScript(
                            @"TopDesk.model.CreateDivSpeechReturn(" + jmBack.ToString() + @");");
                    return;
                }

                ISheet sheet = workbook.GetSheetAt(0);
                IRow headerRow = sheet.GetRow(0);
                JArray ja = new JArray();
                // An absent first row counts as an empty sheet: the page gets an alert and no
                // callback.
                if (headerRow == null)
                {
                    (((Net.HtmlUI.HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("mainmenu")).ExecuteJavaScript(
                            @"alert(" + JsonConvert.SerializeObject("表格内容为空") + @");");
                    return;
                }
                try
                {
                    // Scanning starts at FirstRowNum, so the first row's cell is collected like
                    // any other.
                    for (int i = (sheet.FirstRowNum); i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        // A missing row or first cell comes back null, and the resulting exception
                        // is swallowed so only that row is skipped.
                        try
                        {
                            if (!String.IsNullOrEmpty(row.GetCell(0).ToString().Trim()))
                            {
                                ja.Add(row.GetCell(0).ToString().Trim());
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The array is stored as a compact JSON string, e.g. cells "a" and "b" give
                    // the text ["a","b"], which the page must parse itself.
                    jmBack.Add("speech", ja.ToString(Newtonsoft.Json.Formatting.None));
                    bRet = true;
                    jmBack.Add("ret", bRet);
                    jmBack.Add("strErr", strErr);
                    (((Net.HtmlUI.HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("mainmenu")).ExecuteJavaScript(
                    @"TopDesk.model.CreateDivSpeechReturn(" + jmBack.ToString() + @");");
                }
                catch (Exception exi) {
                    // A failure while building or sending the result is only logged; the page gets
                    // no callback.
                    MyDebug.debug("标题解析异常:" + exi.ToString());
                }
            }
            return;

        }
    }
}
