/*
 * Implements the handlers that a Chromium page calls to list, delete, reset and restore saved
 * report entries, and sends each result back to the page as JavaScript. Every handler reads the
 * list through ComReportConfig.GetAllReport. The delete and restore handlers then change that list
 * and overwrite the whole file at PublicData.Instance.SelfReportPath with it as JSON. Each handler
 * then calls GetAllReport again and passes {reportName, id} pairs to SetReport.Report_init, so the
 * page shows what GetAllReport returns after the write. Any exception, such as a non-numeric id
 * argument, is caught and logged, and the page is left as it was.
 */
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons.SetCommonReport;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;


namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// Exposed to page script as a JSObject, and its only entry points are the four functions
    /// registered in the constructor.
    /// </summary>
    public class SetCommonReportBLL : JSObject
    {
        /// <summary>
        /// The owning form supplies the Chromium browser used to run script and the message box
        /// shown after a successful action.
        /// </summary>
        HistoryFrm _parformfrm;
        private readonly IDal _iDal;
        internal SetCommonReportBLL(HistoryFrm parentForm, IDal iDal)
        {
            _iDal = iDal;
            _parformfrm = parentForm;
            // These strings are the names page JavaScript calls. Renaming one here breaks the
            // matching call in the page.
            this.AddFunction("SetReport_init").Execute += CfrV8HandlerExecute;
            this.AddFunction("SetReport_Save").Execute += CfrV8HandlerExecuteSave;
            this.AddFunction("Reset_Report_info").Execute += CfrV8HandlerExecuteResetReport;
            this.AddFunction("SetReport_isDefault").Execute += CfrV8HandlerexecuteReportdefault;
        }

        private void CfrV8HandlerExecute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Keeps only the name and id of each report for the page, so the script receives a
                // JSON array like [{"reportName":"A","id":0}].
                List<SetCommonReport_init_output> reportlist = new List<SetCommonReport_init_output>();
                foreach (var item in ComReportConfig.GetAllReport())
                {
                    SetCommonReport_init_output model = new SetCommonReport_init_output();
                    model.reportName = item.name;
                    model.id = item.id;
                    reportlist.Add(model);
                }
                _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_init(" + JsonConvert.SerializeObject(reportlist) + @")"); ;
            }
            catch (Exception ex)
            {
                Logger.debug(@"CfrV8HandlerExecute错误", ex);
            }
        }


        private void CfrV8HandlerExecuteSave(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Without a non-empty first argument nothing happens and the page gets no reply. A
                // non-numeric value makes Int32.Parse throw, which is logged.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    int id = Int32.Parse(e.Arguments[0].ToString());
                    List<ReportXMLModel> reportxmllist = ComReportConfig.GetAllReport();
                    // FirstOrDefault yields null when no report has this id.
                    var report = reportxmllist.Where(l => l.id == id).FirstOrDefault();
                    // When the entry being removed was the default, the entry with id 0 becomes
                    // the default, and DefaultReportName is set to match. If no id 0 entry exists,
                    // the list keeps no default.
                    if (report.isDefault == true)
                    {
                        foreach (var item in reportxmllist)
                        {
                            if (item.id == 0)
                            {
                                item.isDefault = true;
                                int index = reportxmllist.FindIndex(l => l.id == item.id);
                                reportxmllist[index] = item;
                                PublicData.Instance.DefaultReportName = "系统默认";
                                break;
                            }
                        }
                    }
                    // Removes the matched entry by reference, after the default has been moved so
                    // the flag is not lost with it.
                    reportxmllist.Remove(report);
                    Logger.debug(@"成功删除id为");
                    // File.CreateText truncates any existing file, so the JSON written here
                    // replaces the whole stored list.
                    using (StreamWriter streamWriter = File.CreateText(PublicData.Instance.SelfReportPath))
                    {
                        streamWriter.Write(JsonConvert.SerializeObject(reportxmllist));
                        streamWriter.Close();
                    }
                    List<SetCommonReport_init_output> reportlist = new List<SetCommonReport_init_output>();
                    string reportnanmes = "";
                    // Rebuilt from a fresh GetAllReport call rather than from reportxmllist, so
                    // the page reflects what is read back after the write.
                    foreach (var item in ComReportConfig.GetAllReport())
                    {
                        SetCommonReport_init_output model = new SetCommonReport_init_output();
                        model.reportName = item.name;
                        model.id = item.id;
                        reportlist.Add(model);
                        // Builds "name-id," pairs. For reports A with id 0 and B with id 3, the
                        // string is "A-0,B-3," and TrimEnd below turns it into "A-0,B-3".
                        reportnanmes = reportnanmes + item.name + @"-" + item.id.ToString() + @",";
                    }

                    _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_init(" + JsonConvert.SerializeObject(reportlist) + @")"); ;

                    JObject jsonObj = new JObject();

                    // Serialises to an object literal such as {"reportNames": "A-0,B-3"}, which is
                    // spliced directly into the script call.
                    jsonObj["reportNames"] = reportnanmes.TrimEnd(',');
                    _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_ReportNames(" + jsonObj.ToString() + @")"); ;

                    _parformfrm.ShowMsgBox("保存成功", 1);

                    // Tells the page that the default moved to the id 0 entry, only when the
                    // removed entry was the default.
                    if (report != null && report.isDefault == true)
                        _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_isDefaultInstall(true)");
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"SetReport_Save", ex);
            }
        }

        /// <summary>
        /// Resets the configuration through ComReportConfig, then sends the resulting list to the
        /// page, the same way as the initial load.
        /// </summary>
        private void CfrV8HandlerExecuteResetReport(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ComReportConfig.ResetReportConfig();
                List<SetCommonReport_init_output> reportlist = new List<SetCommonReport_init_output>();
                foreach (var item in ComReportConfig.GetAllReport())
                {
                    SetCommonReport_init_output model = new SetCommonReport_init_output();
                    model.reportName = item.name;
                    model.id = item.id;
                    reportlist.Add(model);
                }
                _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_init(" + JsonConvert.SerializeObject(reportlist) + @")"); ;
                _parformfrm.ShowMsgBox("恢复出厂默认成功", 1);
            }
            catch (Exception ex)
            {
                Logger.debug(@"Reset_Report_info", ex);
            }
        }

        /// <summary>
        /// Replaces one report's stored entry with the version of the same id read from
        /// Config\ReportcommonParam.xml under the application folder. It then writes the list and
        /// refreshes the page.
        /// </summary>
        private void CfrV8HandlerexecuteReportdefault(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    int id = Int32.Parse(e.Arguments[0].ToString());
                    List<ReportXMLModel> reportxmllist = ComReportConfig.GetAllReport();
                    // The XML file is loaded again on every call. If it is missing or malformed,
                    // Load throws and the handler only logs.
                    XmlDocument xmlDoc = new XmlDocument();
                    //将ReportcommonParam.xml加载到对象中  
                    xmlDoc.Load(Application.StartupPath + @"\Config\ReportcommonParam.xml");

                    XmlNodeList nodeList = xmlDoc.SelectNodes(@"/Root/Report");//读取所有report节点  
                    foreach (var item in reportxmllist)
                    {
                        // Only the first list entry with the requested id is restored. If none
                        // matches, or the XML has no Report node with that id, the list is written
                        // back unchanged.
                        if (item.id == id)
                        {
                            foreach (XmlElement XmlElementNode in nodeList)
                            {
                                ReportXMLModel reportmodel = XmlSerializeHelper.DESerializer<ReportXMLModel>(XmlElementNode.OuterXml);//读取所有节点内容
                                if (reportmodel.id == item.id)
                                {
                                    // The index is taken before the entry is replaced, so the XML
                                    // version takes the same position in the list.
                                    int index = reportxmllist.FindIndex(l => l.id == reportmodel.id);
                                    ReportXMLModel xmlreportmodel = XmlSerializeHelper.DESerializer<ReportXMLModel>(XmlElementNode.OuterXml);//读取所有节点内容
                                    // The XML copy keeps the default flag only if its name equals
                                    // the current DefaultReportName. Otherwise it takes whatever
                                    // isDefault the XML node holds.
                                    if (PublicData.Instance.DefaultReportName == xmlreportmodel.name)
                                        xmlreportmodel.isDefault = true;
                                    reportxmllist[index] = xmlreportmodel;
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    Logger.debug(@"成功修改为默认" + id.ToString());
                    // This write, like the one in the delete handler, overwrites the whole stored
                    // list with JSON. The XML file is only read.
                    using (StreamWriter streamWriter = File.CreateText(PublicData.Instance.SelfReportPath))
                    {
                        streamWriter.Write(JsonConvert.SerializeObject(reportxmllist));
                        streamWriter.Close();
                    }

                    List<SetCommonReport_init_output> reportlist = new List<SetCommonReport_init_output>();
                    foreach (var item in ComReportConfig.GetAllReport())
                    {
                        SetCommonReport_init_output model = new SetCommonReport_init_output();
                        model.reportName = item.name;
                        model.id = item.id;
                        reportlist.Add(model);
                    }
                    _parformfrm.Chromium.Browser.GetFrame("").ExecuteJavaScript(@"SetReport.Report_init(" + JsonConvert.SerializeObject(reportlist) + @")"); ;
                    _parformfrm.ShowMsgBox("恢复出厂默认成功", 1);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"SetReport_isDefault", ex);
            }
        }
    }
}
