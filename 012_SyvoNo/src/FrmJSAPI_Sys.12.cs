/*
 * Moves rows between .xls files and JSON messages for an HTML view. Each handler shows a Windows
 * Forms file dialog on a new STA thread and blocks on Join until the user closes it. It then
 * writes a result code into the message and returns it with SendAppMsgAsy. Import reads the file
 * through NPOIHelper into a JArray, export writes libTilelties.data into a sheet, and the panel
 * variant only asks for a save path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CmdBoxComponents;
using Net.HtmlUI;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        public void SysImportData(msg_json res, Html_View view, CmdBoxLib libTilelties)
        {
            // The lambda can overwrite this local copy of the incoming code. It is copied back to
            // res only after Join, so every change made on the dialog thread is seen.
            int code = res.code;
            JArray ja = new JArray();
            Thread thread = new Thread(() =>
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Excel File(*.xls)|*.xls";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    string foldPath = ofd.FileName;
                    if (!string.IsNullOrEmpty(foldPath))
                    {
                        DataTable dtExl = NPOIHelper.Import_Ext(foldPath);
                        if (dtExl != null && dtExl.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtExl.Rows)
                            {
                                // The whole row is skipped, and code becomes 1, if any of the six
                                // columns is missing or ID is empty. The other rows are still
                                // collected, so code 1 can come back alongside partial data.
                                if (!dtExl.Columns.Contains("ID") || dr["ID"] == null
                                    || string.IsNullOrEmpty(dr["ID"].ToString())
                                    || !dtExl.Columns.Contains("UrlName")
                                    || !dtExl.Columns.Contains("Url")
                                    || !dtExl.Columns.Contains("SearchKey")
                                    || !dtExl.Columns.Contains("ConsumePrice")
                                    || !dtExl.Columns.Contains("Icons"))
                                {
                                    code = 1;
                                    continue;
                                }
                                JObject jo = new JObject();
                                jo.Add("ID", dr["ID"].ToString());
                                jo.Add("UrlName", dr["UrlName"].ToString());
                                jo.Add("Url", dr["Url"].ToString());
                                jo.Add("SearchKey", dr["SearchKey"].ToString());
                                jo.Add("ConsumePrice", dr["ConsumePrice"].ToString());
                                jo.Add("Icons", dr["Icons"].ToString());
                                ja.Add(jo);
                            }
                            // "data" is only added when the table has at least one row. A null or
                            // empty table leaves res.obj without it and the code unchanged.
                            res.obj.Add("data", ja);
                        }
                    }
                }
                else
                {
                    code = 2;
                }
            });
            // File dialogs need a single-threaded apartment. Join makes the handler wait for the
            // user's choice before replying.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            res.code = code;
            libTilelties.SendAppMsgAsy(view, res);
        }
        public void SysExportData(msg_json res, Html_View view, CmdBoxLib libTilelties)
        {
            // The data is expected to be a JArray of flat objects, one object per sheet row.
            JArray ja = (JArray)libTilelties.data;
            const string xslname = "搜索引擎关键词";
            NPOIHelper poiHelper = new NPOIHelper(xslname);
            int code = res.code;
            if (libTilelties.data != null)
            {
                string foldPath = string.Empty;
                Thread thread = new Thread(() =>
                {
                    SaveFileDialog ofd = new SaveFileDialog();
                    ofd.Filter = "Excel File(*.xls)|*.xls";
                    ofd.FileName = xslname + ".xls";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = ofd.FileName;
                        if (!string.IsNullOrEmpty(foldPath))
                        {
                            poiHelper.SaveFile = foldPath;
                            int i = 0;
                            // The header row 0 takes its key names from the first object, so the
                            // array must not be empty. Object n goes to row n+1, so three objects
                            // fill rows 0 to 3. Cells follow each object's own key order, so
                            // columns only line up when every object lists its keys in the same
                            // order.
                            JObject jo = JObject.Parse(ja[0].ToString());
                            foreach (KeyValuePair<string, JToken> item in jo)
                            {
                                poiHelper.WriteToCell("sheet1", 0, i, item.Key.ToString());
                                i++;
                            }
                            for (int row = 0; row < ja.Count; row++)
                            {
                                i = 0;
                                jo = JObject.Parse(ja[row].ToString());
                                foreach (KeyValuePair<string, JToken> item in jo)
                                {
                                    poiHelper.WriteToCell("sheet1", row + 1, i, item.Value.ToString());
                                    i++;
                                }
                            }
                            try
                            {
                                poiHelper.SaveAsFile();
                                // The code becomes 0 only after a save succeeds. On an exception
                                // the error is logged and the incoming code is kept.
                                code = 0;
                            }
                            catch (Exception e)
                            {
                                MyDeBug.debug( "搜索引擎关键词导出："+e.ToString());
                            }
                        }
                    }
                    else
                    {
                        // The dialog was not confirmed, so nothing is written.
                        code = 2;
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }
            // With null data no dialog opens, and the incoming code is sent back unchanged.
            res.code = code;
            libTilelties.SendAppMsgAsy(view, res);
        }
        public void SysExportData_Panel(msg_json res, Html_View view, CmdBoxLib libTilelties)
        {
            // The data must be an object holding strStrTime and strEndTime. For example, the
            // values A and B give the fixed name followed by A_B.xls as the suggested file name.
            JObject jo = (JObject)libTilelties.data;
            string xslname = "搜索引擎关键词";
            string strStrTime = jo["strStrTime"].ToString();
            string strEndTime = jo["strEndTime"].ToString();
            string foldPath = string.Empty;
            Thread thread = new Thread(() =>
            {
                SaveFileDialog ofd = new SaveFileDialog();
                ofd.Filter = "Excel File(*.xls)|*.xls";
                ofd.FileName = string.Format(xslname + "{0}_{1}.xls", strStrTime, strEndTime);
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    foldPath = ofd.FileName;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // Only a path is chosen here and nothing is written to it. An unconfirmed dialog
            // leaves foldPath empty and sets code 2; otherwise res.code is left as it came.
            if (string.IsNullOrEmpty(foldPath))
            {
                res.code = 2;
            }
            libTilelties.SendAppMsgAsy(view, res);
        }
    }
}
