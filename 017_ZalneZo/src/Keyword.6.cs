/*
 * Exports a list of keyword alert records, passed in from the page as JSON, to an .xls file in a
 * folder the user picks, then reports the result back to the page. The handler parses the first
 * argument and takes its "returndata" array. It asks for a folder on the form's thread, writes a
 * header row and one row per record through NPOIHelper, and saves. Whatever happens, it ends by
 * calling a script callback with a success flag and a message.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
        /// <summary>
        /// 导出预警关键词库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Never set to true here, so it does not change the message on the cancel branch.
            bool isCancel = false;
            string text = string.Empty;
            string text2 = "";
            JObject jObject = new JObject();
            // Stays false unless every step through SaveAsFile completes.
            bool isSuccess = false;
            try
            {
                // Any failure to parse or cast the input below is caught by the outer catch, which
                // reports a generic failure.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    text = e.Arguments[0].ToString();
                }
                JObject jObject2 = (JObject)JsonConvert.DeserializeObject(text);
                // "returndata" holds the records as a JSON string, so it is deserialized a second
                // time into an array.
                JArray jArray = (JArray)JsonConvert.DeserializeObject(jObject2["returndata"].ToString());
                string foldPath = "";
                ((Control)pForm).Invoke(new Action(() =>
                {
                    // Control.Invoke runs the dialog on pForm's thread and waits for it, so
                    // foldPath is set before it is checked below.
                    using (var dialog = new FolderBrowserDialog { Description = "导出预警关键词库" })
                        foldPath = dialog.ShowDialog(pForm) == DialogResult.OK ? dialog.SelectedPath : "";
                }));
                // An empty path means the dialog was not confirmed; nothing is written and a
                // failure message is returned.
                if (!string.IsNullOrEmpty(foldPath))
                {
                    NPOIHelper nPOIHelper = new NPOIHelper();
                    nPOIHelper.SaveFile = System.IO.Path.Combine(foldPath, "导出预警关键词库.xls");
                    object[] array = new object[10] { "序号", "日期", "密件确认人", "客户端信任用户/IP", "节点", "节密件等级", "密件内容", "密件密级", "关键词分类", "关键词" };
                    // For "ADMIN_101" the header drops its last column, leaving 9 titles.
                    if (jObject2["SecretLevel"].ToString() == "ADMIN_101")
                    {
                        array = new object[9] { "序号", "日期", "密件确认人", "客户端信任用户/IP", "节点", "节密件等级", "密件内容", "密件密级", "关键词分类" };
                    }
                    int num = 0;
                    foreach (object obj in array)
                    {
                        // A failed header cell is logged and sets a message, but the loop goes on
                        // and isSuccess can still become true.
                        try
                        {
                            nPOIHelper.WriteToCell("Sheet1", 0, num, obj.ToString());
                        }
                        catch (Exception ex)
                        {
                            MyDebug.debug("导出excel异常 " + ex.ToString());
                            text2 = "Excel行列表头为空！";
                        }

                        num++;
                    }
                    // Data starts on row 1 because row 0 holds the header: with 3 records, rows 1
                    // to 3 are written.
                    int num2 = 0;
                    int num4 = jArray.Count - 1;
                    for (int i = 0; i <= num4; i++)
                    {
                        // Each element is converted back to text and parsed again as its own
                        // object; a missing field throws and aborts the whole export.
                        JObject jObject3 = (JObject)JsonConvert.DeserializeObject(jArray[i].ToString());
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 0, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["DateTime"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 1, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["SecretClass"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 2, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["Client"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 3, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["Node"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 4, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["SecretContent"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 5, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["KeyWord"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 6, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["SecretLevel"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 7, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["KeyWordType"].ToString()));
                        nPOIHelper.WriteToCell("Sheet1", num2 + 1, 8, ZalneZo.Common.BelnoRix.RemoveHtmlTag(jObject3["FilePath"].ToString()));
                        num2++;
                    }
                    nPOIHelper.SaveAsFile();
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                    text2 = ((!isCancel) ? "导出excel生成失败！" : "导出失败！");
                }
            }
            catch (Exception ex2)
            {
                MyDebug.debug("导出excel异常 " + ex2.ToString());
                text2 = "导出失败！导出excel生成失败！";
            }
            // The reply is built after the try/catch, so the page's ExportKeywordCallback runs on
            // success, cancel and error alike.
            jObject.Add("issuccess", isSuccess);
            jObject.Add("msg", text2);
            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("ExportKeywordFrame").ExecuteJavascript("ExportKeywordCallback(" + jObject.ToString() + ")");
        }
    }
}
