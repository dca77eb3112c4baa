/*
 * Serves three functions that the embedded Chromium page can call (GetSecrch, SaveDefineReport and
 * modifyCustomReportById) and answers each one by running JavaScript in the "homeFrame" frame.
 * Saving and modifying both load the full report list from ComReportConfig.GetAllReport and change
 * it in memory. They then overwrite the file at PublicData.Instance.SelfReportPath with the whole
 * list as JSON and push a delimited name/id string to NewReportSwitch. GetSecrch loads search data
 * asynchronously and pairs it with the column settings that GetDisplayColumn builds by reflecting
 * over V_visitorsOutputDto and merging in a report's saved columns. Name checks go through
 * isExistSameReportName, and ScanOrderColumnList renumbers column order before anything is stored.
 */
using static HistoryRecord.BusinessLogic.HistoryRecord.Condition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HistoryRecord.Model.Jsons.SaveSearch;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model;
using System.IO;
using System.Web.UI;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Common;
using HistoryRecord.Common.CustomAttributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Dynamic;
using Net.HtmlUI;
using Chromium.Remote.Event;
using HistoryRecord.Services.ServicesInterfaces;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// The page-callable functions are registered in the constructor through AddFunction, and their
    /// handlers run when the page invokes them by name.
    /// </summary>
    public class SetCustomerReportBLL : JSObject
    {
        /// <summary>
        /// All user feedback, both message boxes and script calls into the browser frame, goes
        /// through this form.
        /// </summary>
        private HistoryFrm _parentForm;
        /// <summary>
        /// Data access object, used only as an argument to PublicClass.GetInitDataAsync.
        /// </summary>
        private readonly global::HistoryRecord.Services.ServicesInterfaces.IDal iDal;
        /// <summary>
        /// One filter instance is created per object and passed to every GetSecrch load, so
        /// whatever GetInitDataAsync keeps in it carries over between calls.
        /// </summary>
        private RecordsFilters recordsFilter = new RecordsFilters();

        /// <summary>
        /// 自定义报表业务
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="iDal"></param>
        internal SetCustomerReportBLL(HistoryFrm parentForm,global::HistoryRecord.Services.ServicesInterfaces.IDal iDal)
        {
            this.iDal = iDal;
            this._parentForm = parentForm;
            //获取综合搜索条件生成报表
            this.AddFunction("GetSecrch").Execute += new CfrV8HandlerExecuteEventHandler((a, e) =>
            {
                try
                {
                    // The first argument must be a JSON object with "start", "end" and "id". A
                    // missing key or an unparsable value throws into the catch, and the page then
                    // gets no SearchConditionChangeResponse.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        JObject jobj = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());
                        // The id arrives as a JSON value and is converted through its text. For
                        // example, "id":"5" or "id":5 both give the int 5.
                        Getsecrch(DateTime.Parse(jobj["start"].ToString()), DateTime.Parse(jobj["end"].ToString()), Convert.ToInt32(jobj["id"].ToString()));
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged. Nothing is reported back to the page.
                    Logger.debug("GetSecrch", ex);
                }
            });

            // Expects three arguments: the search filters as JSON, the report name, and the column
            // list as JSON. Only the first is checked for emptiness; indexes 1 and 2 are read
            // directly.
            this.AddFunction("SaveDefineReport").Execute += new CfrV8HandlerExecuteEventHandler((a, e) =>
            {
                try
                {
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        string searchjosn = e.Arguments[0].ToString();
                        string report_name = e.Arguments[1].ToString();
                        string columnJson = e.Arguments[2].ToString();
                        //判断是否有重复的报表名   
                        if (string.IsNullOrWhiteSpace(report_name))//去空格
                            _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("reportNameIsEmpty"), 7);
                        else
                        {
                            // A new report has no id yet, so -1 is passed to exclude nothing: any
                            // existing report with exactly this name counts as a duplicate.
                            if (isExistSameReportName(report_name, -1))//判断报表名已存在
                            {
                                _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("sameNameExist"), 7);
                                // Returning here leaves the list and the file untouched.
                                return;
                            }

                            //根据现实需求处理字段显示
                            SearchFiltersModel searchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(searchjosn);
                            // The filters are round-tripped through SearchFiltersModel before they
                            // are stored, so the saved searchCondition keeps only the members that
                            // model declares.
                            List<Colunm> columnList = JsonConvert.DeserializeObject<List<Colunm>>(columnJson);
                            List<ReportXMLModel> allList = ComReportConfig.GetAllReport();
                            // New ids are one above the current maximum. If the list is empty, Max
                            // throws, the catch logs it, and nothing is saved.
                            int maxId = allList.Select(r => r.id).Max();
                            // Puts a floor under new ids so a new report's id is never below 41.
                            // For example, a highest id of 12 gives id 41, and a highest id of 45
                            // gives 46.
                            if (maxId < 40)
                                maxId = 40;
                            // defaultCategory is given the same value as the new id.
                            ReportXMLModel item = new ReportXMLModel()
                            {
                                isDefault = false,
                                name = report_name,
                                defaultCategory = maxId + 1,
                                id = maxId + 1,
                                ColumnList = ScanOrderColumnList(columnList),
                                searchCondition = JsonConvert.SerializeObject(searchFilters)
                            };
                            // The new report goes at the end of the list, and that list is what
                            // gets written and shown.
                            allList.Add(item);
                            Logger.debug("成功插入" + report_name + "报表");

                            ///保存自定义报表到本地，在下次启动时会初始化保存下来的自定义报表
                            using (var sw = File.CreateText(PublicData.Instance.SelfReportPath))
                            {
                                // File.CreateText replaces any existing file, so the complete
                                // list, unchanged reports included, has to be written each time or
                                // those reports would be lost.
                                sw.Write(JsonConvert.SerializeObject(allList));
                                sw.Close();
                            }

                            //同步自定义报表列表
                            string json = string.Empty;
                            // Each report adds "name~@~id~@*~". For example, reports "A" (id 0)
                            // and "B" (id 41) give "A~@~0~@*~B~@~41~@*~".
                            foreach (ReportXMLModel r in allList)
                            {
                                json = json + r.name + "~@~" + r.id.ToString() + "~@*~";
                            }

                            // The string is wrapped under the key "json" so that JObject.ToString
                            // emits it as a quoted, escaped JavaScript object literal for
                            // NewReportSwitch.
                            JObject _jobj2 = new JObject();
                            _jobj2["json"] = json.TrimEnd(',');
                            _parentForm.Chromium.Browser.GetFrame("homeFrame").ExecuteJavaScript(string.Format("NewReportSwitch({0});", _jobj2.ToString()));
                            _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("reporSaveSuccess"), 1);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged. A failure after the file write leaves the file
                    // changed without the page being updated.
                    Logger.debug("SaveDefineReport", ex);
                }
            });

            // The modify handler is a named method rather than an inline lambda.
            this.AddFunction("modifyCustomReportById").Execute += new CfrV8HandlerExecuteEventHandler(modifyCustomReportById);

        }

        /// <summary>
        /// Because this is async void, the handler that calls it returns before the data is ready.
        /// The result reaches the page later through SearchConditionChangeResponse, and this
        /// try/catch is the only place its exceptions are handled.
        /// </summary>
        private async void Getsecrch(DateTime startTime, DateTime endTime, int id)
        {

            try
            {
                Secrch_json_input secrchMod = await Common.PublicClass.GetInitDataAsync(startTime, endTime, id, this.iDal, recordsFilter);

                JObject _jobj = new JObject();
                // Both values are serialized to strings before being added, so the page receives
                // JSON text inside string properties and must parse each one again.
                _jobj.Add("historySearchModel", JsonConvert.SerializeObject(secrchMod));
                _jobj.Add("columnList", JsonConvert.SerializeObject(GetDisplayColumn(id)));
                _parentForm.Chromium.Browser.GetFrame("homeFrame").ExecuteJavaScript("SearchConditionChangeResponse(" + _jobj?.ToString() + ");");
            }
            catch (Exception ex)
            {
                Logger.debug("Getsecrch", ex);
            }
        }

        /// <summary>
        /// Expects four arguments: the filters JSON, the report name, the report id as text, and
        /// the columns JSON. A non-numeric id makes int.Parse throw into the catch.
        /// </summary>
        private void modifyCustomReportById(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string searchjosn = e.Arguments[0].ToString();
                    string report_name = e.Arguments[1].ToString();
                    int report_id = int.Parse(e.Arguments[2].ToString());
                    string columnJson = e.Arguments[3].ToString();
                    //判断是否有重复的报表名   
                    if (string.IsNullOrWhiteSpace(report_name))//去空格
                        _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("reportNameIsEmpty"), 7);
                    else
                    {
                        // Passing the report's own id stops it from matching itself. Keeping the
                        // current name is allowed, but taking another report's name is rejected.
                        if (isExistSameReportName(report_name, report_id))//判断报表名已存在
                        {
                            _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("sameNameExist"), 7);
                            return;
                        }

                        //根据现实需求处理字段显示
                        SearchFiltersModel searchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(searchjosn);
                        List<Colunm> columnList = JsonConvert.DeserializeObject<List<Colunm>>(columnJson);
                        // When IsPeldetraRevisit is set, four visible columns are added. For
                        // example, [a,b] becomes
                        // [employmentSourceName,a,b,proFile,question,welfareSituation], and
                        // ScanOrderColumnList later replaces their placeholder order 0 with 1 to
                        // 6. SaveDefineReport stores the page's list without these additions.
                        if (PublicData.Instance.IsPeldetraRevisit)
                        {                          

                            columnList.Insert(0, new Colunm()
                            {
                                name = (string)HistoryColumn.employmentSourceName,
                                order = 0,
                                visible = true
                            });

                            columnList.Add(new Colunm()
                            {
                                name = (string)HistoryColumn.proFile,  
                                order = 0,
                                visible = true
                            });

                            columnList.Add(new Colunm()
                            {
                                name = (string)HistoryColumn.question,  
                                order = 0,
                                visible = true
                            });

                            columnList.Add(new Colunm()
                            {
                                name = (string)HistoryColumn.welfareSituation,  
                                order = 0,
                                visible = true
                            });
                        }

                        List<ReportXMLModel> allList = ComReportConfig.GetAllReport();
                        string defaultReportName = PublicData.Instance.DefaultReportName;
                        // Re-syncs the default flags from DefaultReportName: each entry with that
                        // exact name is marked default and all others are cleared. If the name is
                        // blank or matches nothing, the flags stay as loaded.
                        if (!string.IsNullOrWhiteSpace(defaultReportName) && allList.Any(x => x.name == defaultReportName))
                        {
                            foreach (ReportXMLModel item in allList)
                            {
                                if (item.name == defaultReportName)
                                    item.isDefault = true;
                                else
                                    item.isDefault = false;

                            }
                        }

                        //根据searchCondition,ColumnList,name修改自定义报表
                        ReportXMLModel saveItem = new ReportXMLModel();
                        // If no report has this id, saveItem is null, the next line throws, and
                        // the catch logs it without writing anything.
                        saveItem = allList.Where(l => l.id == report_id).FirstOrDefault();
                        saveItem.searchCondition = JsonConvert.SerializeObject(searchFilters);
                        saveItem.name = report_name;
                        saveItem.ColumnList = ScanOrderColumnList(columnList);
                        // saveItem has already been renamed and the uniqueness check has passed,
                        // so this lookup finds saveItem's own slot; the object was already changed
                        // in place above.
                        int idx = allList.FindIndex(l => l.name == report_name);
                        allList[idx] = saveItem;
                        Logger.debug(string.Format("修改报表配置信息{0}、id={1}", report_name, report_id));

                        ///保存自定义报表到本地，在下次启动时会初始化保存下来的自定义报表
                        using (var sw = File.CreateText(PublicData.Instance.SelfReportPath))
                        {
                            // As when saving, the whole list replaces the file contents.
                            sw.Write(JsonConvert.SerializeObject(allList));
                            sw.Close();
                        }

                        //同步自定义报表列表
                        string json = string.Empty;
                        foreach (ReportXMLModel r in allList)
                        {
                            json = json + r.name + "~@~" + r.id.ToString() + "~@*~";
                        }

                        JObject _jobj2 = new JObject();
                        _jobj2["json"] = json.TrimEnd(',');
                        _parentForm.Chromium.Browser.GetFrame("homeFrame").ExecuteJavaScript(string.Format("NewReportSwitch({0});", _jobj2.ToString()));
                        _parentForm.ShowMsgBox(HistoryRecordResourceManager.GetResourceManager().GetString("modify_ReportSuccess"), 1);
                        // The default flag comes from the sync above. Editing the default report
                        // makes its filters the current history filters and refreshes the left
                        // panel through RefreshLeft.
                        if (saveItem != null && saveItem.isDefault)
                        {
                            PublicData.Instance.HisSearchFilters = searchFilters;
                            _parentForm.Chromium.Browser.GetFrame("homeFrame").ExecuteJavaScript("RefreshLeft();");
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                Logger.debug("SaveDefineReport", ex);
            }
        }

        /// <summary>
        /// Builds the column-settings list for a report. If the id exists in the list, that
        /// report's saved columns are used; otherwise the branch below uses the report with id 0.
        /// Both branches produce one DisplayColumn for each public V_visitorsOutputDto property
        /// that is not filtered out.
        /// </summary>
        public SetDisplayColumn_json_output GetDisplayColumn(int id)
        {

            ///根据出报表名称，生成报表显示设置数据
            ///检查这个报表是否是自定义报表
            SetDisplayColumn_json_output output = new SetDisplayColumn_json_output();
            //读取自定义报表
            List<ReportXMLModel> allList = ComReportConfig.GetAllReport();
            // A count of zero means the id is not in the list.
            int count = allList.Where(l => l.id == id).Count();
            if (count == 0)//如果是默认报表
            {
                //根据报表名从报表列表中检索出默认报表，之后处理
                ReportXMLModel report = new ReportXMLModel();
                // The report with id 0 is the source of saved columns, display names and
                // subCategory for unknown ids.
                report = allList.Where(r => r.id == 0).FirstOrDefault();

                List<SelectOptionModel> selectOption = new List<SelectOptionModel>();
                List<DisplayColumn> displayColumn = new List<DisplayColumn>();
                PropertyInfo[] propertys = typeof(V_visitorsOutputDto).GetProperties();
                foreach (PropertyInfo p in propertys)
                {
                    // Properties marked with ColumnIgnoreDisplay, including inherited markings,
                    // are never listed.
                    bool isIgnore = p.GetCustomAttributes(true).Any(a => a.GetType().Equals(typeof(ColumnIgnoreDisplay)));
                    //单企业版不展示此字段
                    if (PublicData.Instance.HistoryInitData.IsMinusVersion)
                    {
                        // When IsMinusVersion is set, properties classified under proFile are
                        // dropped as well.
                        if (p.GetCustomAttributes(true).Any(a => a.GetType().Equals(typeof(ColumnClassifyAttribute))))//取出特性类型的C#文本信息
                        {
                            ColumnClassifyAttribute name = p.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Equals(typeof(ColumnClassifyAttribute))) as ColumnClassifyAttribute;
                            if (name.ClassifyName == (string)HistoryColumn.proFile)
                            {
                                isIgnore = true;
                            }
                        }
                    }


                    if (!isIgnore)
                    {
                        // LocalizedDisplayName supplies the ZhcnName fallback text and the
                        // IsMinusField flag used below.
                        LocalizedDisplayName dislplayName = (LocalizedDisplayName)p.GetCustomAttributes(true).Where(a => a.GetType().Equals(typeof(LocalizedDisplayName))).FirstOrDefault();
                        DisplayColumn column = new DisplayColumn();
                        // Saved columns are matched to properties by exact property name.
                        Colunm isVisible = report?.ColumnList.FirstOrDefault(l => l.name == p.Name);
                        column.name = p.Name;
                        //增加资源置换重复利用显示名称
                        //1、检索与报表本身字段是否匹配
                        string __fieldResourceName = ComReportConfig.GetFieldDisplayNameFromResource(report.name, p.Name);
                        if (!string.IsNullOrEmpty(__fieldResourceName))
                        {
                            column.text = __fieldResourceName;
                        }
                        else { 
                            column.text = dislplayName != null ? dislplayName.ZhcnName : p.Name;
                        }
                         
                        // visible is a string, "checked" or empty, and its length drives the sort
                        // at the end.
                        if (isVisible != null)
                            column.visible = (isVisible.visible ? "checked" : "");
                        else
                        {
                            column.order = -1;
                            column.visible = "";
                        }
                        // Matched columns keep their saved order, and unmatched ones end with
                        // order 0.
                        column.order = (isVisible != null && !string.IsNullOrEmpty(isVisible.name)) ? isVisible.order : 0;
                        // When IsMinusVersion is set, only properties whose LocalizedDisplayName
                        // has IsMinusField are listed; otherwise every remaining property is
                        // listed.
                        if (!PublicData.Instance.HistoryInitData.IsMinusVersion)
                        {
                            displayColumn.Add(column);
                        }
                        else if (dislplayName != null && dislplayName.IsMinusField)
                        {
                            displayColumn.Add(column);
                        }
                    }
                }

                // The second, stable sort becomes the primary key. Checked columns (length 7) come
                // before unchecked ones (length 0), each group in ascending order. For example,
                // A(2, checked), B(1, unchecked) and C(1, checked) give C, A, B.
                output.ColumnList = displayColumn.OrderBy(l => l.order).OrderByDescending(l => l.visible.Length).ToList();
                //处理报表展示方式
                output.subCategory = report.subCategory;
            }
            else//如果是自定义报表
            {
                //根据报表名从报表列表中检索出默认报表，之后处理
                ReportXMLModel report = new ReportXMLModel();
                // The count above guarantees this id exists, so report is not null in this branch.
                report = allList.Where(l => l.id == id).FirstOrDefault();

                List<SelectOptionModel> selectOption = new List<SelectOptionModel>();
                List<DisplayColumn> displayColumn = new List<DisplayColumn>();
                PropertyInfo[] propertys = typeof(V_visitorsOutputDto).GetProperties();
                foreach (PropertyInfo p in propertys)
                {
                    // From here the loop follows the same filtering, naming, visibility and
                    // ordering rules as the id-0 branch, but it reads this report's columns.
                    bool isIgnore = p.GetCustomAttributes(true).Any(a => a.GetType().Equals(typeof(ColumnIgnoreDisplay)));
                    //单企业版不展示此字段
                    if (PublicData.Instance.HistoryInitData.IsMinusVersion)
                    {
                        if (p.GetCustomAttributes(true).Any(a => a.GetType().Equals(typeof(ColumnClassifyAttribute))))//取出特性类型的C#文本信息
                        {
                            ColumnClassifyAttribute name = p.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Equals(typeof(ColumnClassifyAttribute))) as ColumnClassifyAttribute;
                            if (name.ClassifyName == (string)HistoryColumn.proFile)
                            {
                                isIgnore = true;
                            }
                        }
                    }
                    if (!isIgnore)
                    {
                        LocalizedDisplayName dislplayName = (LocalizedDisplayName)p.GetCustomAttributes(true).Where(a => a.GetType().Equals(typeof(LocalizedDisplayName))).FirstOrDefault();
                        DisplayColumn column = new DisplayColumn();
                        // Unlike the id-0 branch, this reads ColumnList without a
                        // null-conditional, relying on the report having been found.
                        Colunm isVisible = report.ColumnList.FirstOrDefault(l => l.name == p.Name);
                        column.name = p.Name;
                        //增加资源置换重复利用显示名称
                        //1、检索与报表本身字段是否匹配
                        string __fieldResourceName = ComReportConfig.GetFieldDisplayNameFromResource(report.name, p.Name);
                        if (!string.IsNullOrEmpty(__fieldResourceName))
                        {
                            column.text = __fieldResourceName;
                        }
                        else
                        {
                            column.text = dislplayName != null ? dislplayName.ZhcnName : p.Name;
                        }
                        if (isVisible != null)
                            column.visible = (isVisible.visible ? "checked" : "");
                        else
                        {
                            column.order = -1;
                            column.visible = "";
                        }
                        column.order = (isVisible != null && !string.IsNullOrEmpty(isVisible.name)) ? isVisible.order : 0;
                        if (!PublicData.Instance.HistoryInitData.IsMinusVersion)
                        {
                            displayColumn.Add(column);
                        }
                        else if (dislplayName != null && dislplayName.IsMinusField)
                        {
                            displayColumn.Add(column);
                        }
                    }
                }

                // The ordering is the same as for the id-0 branch: checked columns first, then by
                // saved order.
                output.ColumnList = displayColumn.OrderBy(l => l.order).OrderByDescending(l => l.visible.Length).ToList();
                //处理报表展示方式
                output.subCategory = report.subCategory;

            }
            // subCategory is copied from whichever report supplied the columns.
            return output;
        }


        /// <summary>
        /// Renumbers the columns in place from 1 to n by list position and returns the same list,
        /// so any incoming order values are discarded. For example, orders [5,0,3] become [1,2,3].
        /// </summary>
        private List<Colunm> ScanOrderColumnList(List<Colunm> columnList)
        {
            for (int i = 0; i < columnList.Count; i++)
            {
                columnList[i].order = i + 1;
            }
            return columnList;
        }


        /// <summary>
        /// Reloads the report list on each call. Returns true when a report with a different id has
        /// exactly this name; the comparison is case-sensitive and untrimmed, so "Daily" and "daily
        /// " count as distinct.
        /// </summary>
        private bool isExistSameReportName(string report_name, int report_id)
        {
            bool result = false;
            List<ReportXMLModel> allList = ComReportConfig.GetAllReport();
            foreach (ReportXMLModel item in allList)
            {
                if (item.name == report_name && item.id != report_id)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
