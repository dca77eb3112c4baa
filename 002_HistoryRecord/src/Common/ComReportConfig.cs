/*
 * Keeps the report list and the grid column widths in two JSON files, with the report list seeded
 * from the template Config\myreports.xml under the startup folder. Every method here that reads
 * the report file goes through GetAllReport, which creates the file from the template when it is
 * absent, rebuilds it through ResetReportConfig when it fails to parse, and in the reduced edition
 * drops hidden reports from what it returns. InitDefaultReport merges template reports and columns
 * into that list, and SetDefaultReport moves the isDefault flag to a named report; each rewrites
 * the whole file. Column widths live in PublicData.Instance.ColList, which InitRowTidthConfig must
 * fill before the width getter and editor read it, with GetDefaultRowWidthByName as the fallback
 * table.
 */
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons.SaveSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace HistoryRecord.Common
{
    /// <summary>
    /// Holds no instance state; the report file path, column-width path, application type, edition
    /// flag and shared column list all come from PublicData.Instance, so every result depends on
    /// that singleton being set up first.
    /// </summary>
    public static class ComReportConfig
    {
        /// <summary>
        /// Exact report names hidden in the reduced edition; matching uses full-string equality, so
        /// a report whose name only contains one of these stays visible unless the substring filter
        /// in GetAllReport catches it.
        /// </summary>
        /// <summary>
        /// Name of the simple ("极速版") report; its value is held back with the hidden strings (placeholder).
        /// </summary>
        public static readonly string SimpleReportName = "#ComReportConfig.SimpleReportName";
        public static string[] MinusExcludedReportNames = new string[] { "搜狗TT", "阿里巴巴OCPC推广", "360TG" };
        /// <summary>
        /// 初始化默认报表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitDefaultReport()
        {
            // Any failure in loading, merging or writing is only logged, so the report file can
            // stay as it was and no default is set by this call.
            try
            {

                XmlDocument doc = new XmlDocument();
                // Setting XmlResolver to null stops the loader from resolving external DTDs or
                // entities referenced by the template; the same setting is used at each template
                // load below.
                doc.XmlResolver = null;
                doc.Load(Application.StartupPath + @"\Config\myreports.xml");
                // Each /mydoc/doc element is one report, and its outer XML is deserialized on its
                // own into a ReportXMLModel.
                XmlNodeList childs = doc.SelectNodes("/mydoc/doc");
                // Reading the current list first also creates the JSON file from the template when
                // it does not exist, in which case every template report matches below. In the
                // reduced edition this list is already filtered, so hidden reports count as
                // missing and are appended again from the template.
                List<ReportXMLModel> xmlModelList = GetAllReport();

                foreach (XmlElement childE in childs)
                {
                    ReportXMLModel xmlModel = XmlSerializeHelper.DESerializer<ReportXMLModel>(childE.OuterXml);
                    //如果加载到的节点不在本地配置里有，则新增；
                    ReportXMLModel model = xmlModelList.Where(l => l.id == xmlModel.id && l.name == xmlModel.name).FirstOrDefault();
                    if (null == model)
                    {
                        model = xmlModel;
                        xmlModelList.Add(model);
                    }
                    else
                    {
                        // Columns are merged by name only, appending template columns the local
                        // report lacks, while existing columns, their order and the local search
                        // condition are kept. Example: template columns A, B, C against a local
                        // copy holding A and B leave A and B with their local settings and append
                        // C.
                        foreach (Colunm xmlColumnModel in xmlModel.ColumnList)
                        {
                            Colunm columnModel = model.ColumnList.Where(l => l.name == xmlColumnModel.name).FirstOrDefault();
                            if (null == columnModel)
                            {
                                model.ColumnList.Add(xmlColumnModel);
                            }
                        }
                        // The index is found with the same id-and-name rule as above, so it points
                        // at the matched report and the slot receives that same model.
                        int index = xmlModelList.FindIndex(l => l.id == xmlModel.id && l.name == xmlModel.name);
                        xmlModelList[index] = model;
                    }
                }

                Logger.debug("加载默认报表配置完成！");

                //序列化创建配置文件
                using (StreamWriter w = File.CreateText(PublicData.Instance.SelfReportPath))
                {
                    w.Write(JsonConvert.SerializeObject(xmlModelList));
                    w.Close();
                }
                // The default follows AppType, each case passing a fixed report name, and unknown
                // values fall back to 官方报表. SetDefaultReport reads the file just written, so this
                // step must come after the write.
                switch (PublicData.Instance.AppType)
                {
                    case HistoryRecord.Common.Enums.OtherAppType.HistoryRecord:
                        SetDefaultReport("官方报表");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.PeldetraRevisit:
                        SetDefaultReport("星速回访报表");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.BaiDuNMAM:
                        SetDefaultReport("百度USM");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.TouTiaoTT:
                        SetDefaultReport("字节TT");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.SouGouTT:
                        SetDefaultReport("搜狗TT");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.ALiOcpcTT:
                        SetDefaultReport("阿里巴巴OCPC推广");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.OcpcTG360:
                        SetDefaultReport("360TG");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.TencentTT:
                        SetDefaultReport("腾讯TT");
                        break;
                    case HistoryRecord.Common.Enums.OtherAppType.BilibiliTG:
                        SetDefaultReport("哔哩哔哩TG");
                        break;
                    default:
                        SetDefaultReport("官方报表");
                        break;
                }

     

      
            }
            catch (Exception ex) { Logger.debug("InitDefaultReport 异常：", ex); }

        }
        /// <summary>
        /// 获取默认报表名称
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDefaultReportName()
        {
            // Every exit path returns a name, with 官方报表 as the fallback.
            string reportName = string.Empty;
            try
            {
                ReportXMLModel model = null;
                // This chain compares AppType with the string form of enum members and calls
                // SetDefaultReport for the one that matches; unlike the switch in
                // InitDefaultReport it has no fallback branch, so an unmatched value leaves the
                // stored default unchanged.
                if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.HistoryRecord.ToString()))
                {
                    SetDefaultReport("官方报表");
                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.PeldetraRevisit.ToString()))
                {
                    SetDefaultReport("星速回访报表");
                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.BaiDuNMAM.ToString()))
                {
                    SetDefaultReport("百度USM");
                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.TouTiaoTT.ToString()))
                {
                    SetDefaultReport("字节TT");
                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.SouGouTT.ToString()))
                {
                    SetDefaultReport("搜狗TT");

                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.ALiOcpcTT.ToString()))
                {
                    SetDefaultReport("阿里巴巴OCPC推广");

                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.OcpcTG360.ToString()))
                {
                    SetDefaultReport("360TG");

                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.TencentTT.ToString()))
                {
                    SetDefaultReport("腾讯TT");

                }
                else if (PublicData.Instance.AppType.Equals(Enums.OtherAppType.BilibiliTG.ToString()))
                {
                    SetDefaultReport("哔哩哔哩TG");

                }
                List<ReportXMLModel> models = GetAllReport();
                // Only the first report flagged isDefault is taken. When none is flagged, model is
                // null and reading its name throws, which sends control to the catch block: the
                // file is rebuilt from the template and 官方报表 is returned.
                model = models.Where(l => l.isDefault).FirstOrDefault();

                reportName = model.name;
                // A blank stored name falls back to 官方报表, but the search condition of the flagged
                // report is still applied below.
                if (string.IsNullOrWhiteSpace(reportName))
                {
                    reportName = "官方报表";
                }
                //如果默认选中的报表有查询条件，则初始化查询条件栏；
                if (!string.IsNullOrEmpty(model.searchCondition))
                {
                    PublicData.Instance.HisSearchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(model.searchCondition);
                }
            }
            catch (Exception ex)
            {
                // Any error here rebuilds the report file from the template before returning 官方报表,
                // which discards local custom reports.
                Logger.debug("获取默认报表出现异常：" + ex);
                ResetReportConfig();
                reportName = "官方报表";
            }
            return reportName;
        }
        /// <summary>
        /// 根据报表名称返回查询条件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSearchConditionByReportName(string reportName)
        {
            string Conditions = "";
            try
            {
                ReportXMLModel model = null;
                List<ReportXMLModel> models = GetAllReport();
                // Names are matched exactly against the list after reduced-edition filtering. When
                // no report has the name, model is null, the exception is logged and an empty
                // string is returned; a null or empty condition also gives an empty string.
                model = models.Where(l => l.name == reportName).FirstOrDefault();
                if (!string.IsNullOrEmpty(model.searchCondition))
                    Conditions = model.searchCondition;

            }
            catch (Exception ex)
            {
                Logger.debug("获取默认报表出现异常：" + ex);
            }
            return Conditions;
        }
        ///重新加载配置文件 myreports.xml，防止用户配置文件出现异常导致无法正常工作；
        ///存放在本地的自定义报表文件将被重新生成；
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetReportConfig()
        {
            // The template is loaded and parsed before the JSON file is opened, so a failure there
            // is logged and the existing file is left untouched; only a successful parse
            // overwrites it, with exactly the template reports and none of the local ones.
            try
            {
                List<ReportXMLModel> xmlModelList = new List<ReportXMLModel>();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(Application.StartupPath + @"\Config\myreports.xml");
                XmlNodeList childs = doc.SelectNodes("/mydoc/doc");
                foreach (XmlElement childE in childs)
                {
                    xmlModelList.Add(XmlSerializeHelper.DESerializer<ReportXMLModel>(childE.OuterXml));
                }
                Logger.debug("加载默认报表配置完成！");
              
                //序列化创建配置文件
                using (StreamWriter w = File.CreateText(PublicData.Instance.SelfReportPath))
                {
                    w.Write(JsonConvert.SerializeObject(xmlModelList));
                    w.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.debug("ResetReportConfig 异常：" + ex);
            }

        }
        /// <summary>
        /// 返回所有可用的报表
        /// 独立低配功能要求：【搜狗\头条TT、独立推广(阿里巴巴OCPC和360TG)】 不能出现在报表里；
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ReportXMLModel> GetAllReport()
        {
            // Stays empty when the template holds no /mydoc/doc nodes, and the file then contains
            // an empty JSON array.
            List<ReportXMLModel> xmlModelList = new List<ReportXMLModel>();
            try
            {
                // When the file is missing it is created from the template, and the list returned
                // is the one written, before the reduced-edition filters below run.
                if (!File.Exists(PublicData.Instance.SelfReportPath))
                {
                    Logger.debug("自定义报表文件不存在,正在导入初始报表文件：");
                    //序列化创建配置文件
                    using (StreamWriter w = File.CreateText(PublicData.Instance.SelfReportPath))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(Application.StartupPath + @"\Config\myreports.xml");
                        XmlNodeList childs = doc.SelectNodes("/mydoc/doc");
                        foreach (XmlElement childE in childs)
                        {
                            xmlModelList.Add(XmlSerializeHelper.DESerializer<ReportXMLModel>(childE.OuterXml));
                        }
                        w.Write(JsonConvert.SerializeObject(xmlModelList));
                        w.Close();
                    }
                }
                else
                {
                    string jsonText = File.ReadAllText(PublicData.Instance.SelfReportPath);
                    // An existing file is read as a JSON array of ReportXMLModel; if parsing
                    // throws, the catch block below rebuilds it.
                    xmlModelList = JsonConvert.DeserializeObject<List<ReportXMLModel>>(jsonText);

                }
            }
            catch (Exception ex)
            {
                Logger.debug("默认报表文件解析异常，正在重置默认文件……：", ex);
                // Recovery rebuilds the file from the template and then calls this method again,
                // so the caller gets the freshly written list with the same filters applied.
                ResetReportConfig();
                return GetAllReport();

            }
            // The filters change only the returned list, not the file on disk. This first pass
            // removes by substring: any name containing 字节TT or 和风TT is dropped.
            if (PublicData.Instance.HistoryInitData.IsMinusVersion)
            {
                for (int i = 0; i < xmlModelList.Count; i++)
                {
                    ReportXMLModel model = xmlModelList[i];
                    if (model.name.Contains("字节TT") || model.name.Contains("和风TT"))
                    {
                        xmlModelList.RemoveAt(i);
                        // Decrementing i after RemoveAt makes the loop re-check the slot the next
                        // report shifted into. Example: for [A, 字节TT, 字节TT2, B], removing at index
                        // 1 moves 字节TT2 to index 1, i becomes 0, and the next pass tests index 1
                        // again and removes it too.
                        i--;
                    }
                }
            }

            // This second pass removes names equal to an entry of MinusExcludedReportNames and
            // builds a new list.
            if (PublicData.Instance.HistoryInitData.IsMinusVersion)
                xmlModelList = xmlModelList.Where(x => !MinusExcludedReportNames.Contains(x.name)).ToList();
            return xmlModelList;
        }

        /// <summary>
        /// 根据报表名称设置为默认报表
        /// </summary>
        /// <param name="reportName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportXMLModel SetDefaultReport(string reportName)
        {
            // Holds the report that receives the flag and is returned; it stays null when no
            // report has the given name.
            ReportXMLModel model = null;
            try
            {
                // The list comes from GetAllReport, so in the reduced edition hidden reports are
                // absent from it and from the file written below.
                List<ReportXMLModel> xmlModelList = GetAllReport();
                //设置原默认报表为非默认
                ReportXMLModel xmlModel = xmlModelList.Where(l => l.isDefault).FirstOrDefault();
                // Only the first flagged report is cleared. If no report is flagged, xmlModel is
                // null and the assignment throws, which leads to the catch block.
                int index = xmlModelList.FindIndex(l => l.isDefault);
                xmlModel.isDefault = false;
                xmlModelList[index] = xmlModel;

                //查找新的默认报表
                model = xmlModelList.Where(l => l.name == reportName).FirstOrDefault();
                // When the name is not found nothing is written: the cleared flag exists only in
                // memory and the file keeps the old default.
                if (null != model)
                {
                    model.isDefault = true;
                    index = xmlModelList.FindIndex(l => l.name == reportName);
                    xmlModelList[index] = model;
                    Logger.debug("改变默认报表：" + reportName);
                    //序列化创建配置文件
                    using (StreamWriter w = File.CreateText(PublicData.Instance.SelfReportPath))
                    {
                        w.Write(JsonConvert.SerializeObject(xmlModelList));
                        w.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the file is rebuilt from the template and 官方报表 is flagged by a
                // second call; the value returned is still whatever model held before the error.
                ResetReportConfig();
                SetDefaultReport("官方报表");
                Logger.debug("改变默认报表失败：", ex);
            }
            return model;
        }


        /// <summary>
        /// Each node must have an ExprType child element. InnerText is the joined text of the
        /// element and all its descendants, so the prefix test sees the node's leading text.
        /// Example: with replacedKey "A", a node whose text starts with "A1" gets ExprType Cell,
        /// and any other node gets Dtag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void replaceExprs(XmlNodeList nodes, string replacedKey)
        {
            foreach (XmlElement childNode in nodes)
            {
                if (childNode.InnerText.StartsWith(replacedKey))
                    childNode["ExprType"].InnerText = "Cell";
                else
                    childNode["ExprType"].InnerText = "Dtag";
            }
        }



        /// <summary>
        /// Must run before GetDynamicRowWidthByName and EditDynamicRowWidthByName, which read the
        /// ColList set here. A missing file is seeded with one entry per public property of
        /// V_visitorsOutputDto, named after the property and sized by GetDefaultRowWidthByName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InitRowTidthConfig()
        {
            bool isSuccess = false;
            try
            {
                List<ColWidth> colors = new List<ColWidth>();
                //序列化创建配置文件
                if (!File.Exists(PublicData.Instance.ColWidthConfigPath))
                {
                    using (StreamWriter w = File.CreateText(PublicData.Instance.ColWidthConfigPath))
                    {
                        PropertyInfo[] propertyInfos = typeof(V_visitorsOutputDto).GetProperties();
                        foreach (PropertyInfo item in propertyInfos)
                        {
                            colors.Add(new ColWidth() { name = item.Name, width = GetDefaultRowWidthByName(item.Name) });//初始化列
                        }
                        string jsonText = JsonConvert.SerializeObject(colors);
                        w.Write(jsonText);
                        w.Close();
                    }
                }
                else
                {
                    string jsonText = File.ReadAllText(PublicData.Instance.ColWidthConfigPath);
                    colors = JsonConvert.DeserializeObject<List<ColWidth>>(jsonText);
                    bool isReset = false;
                    // For an existing file, entries with a width of zero or below take the default
                    // for their name, and the file is rewritten only if at least one changed.
                    // Example: an entry IPvalue with width 0 becomes 100.
                    foreach (ColWidth item in colors)
                    {
                        if (item.width <= 0)
                        {
                            item.width = GetDefaultRowWidthByName(item.name);
                            isReset = true;
                        }
                    }
                    //如果检测到列长度配置有异常值，则重置；
                    if (isReset)
                        File.WriteAllText(PublicData.Instance.ColWidthConfigPath, JsonConvert.SerializeObject(colors));
                }
                // The list is published only when reading succeeds; if reading or parsing throws,
                // ColList keeps its previous value.
                PublicData.Instance.ColList = colors;//服务端列表
            }
            catch (Exception ex)
            {
                Logger.debug("InitRowTidthConfig 异常", ex);
            }
            return isSuccess;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDynamicRowWidthByName(string name)
        {
            // 135 is returned when no entry is found, the file is missing or an error occurs.
            // Otherwise a stored positive width wins, and a width of zero or below gives the
            // name's default, e.g. IPvalue stored as 0 gives 100.
            int rowWidth = 135;
            try
            {
                string path = PublicData.Instance.ColWidthConfigPath;
                if (File.Exists(path))
                {
                    ColWidth model = PublicData.Instance.ColList.Where(l => l.name == name).FirstOrDefault();
                    if (null != model)
                    {
                        rowWidth = (model != null && model.width > 0)
                              ? model.width : GetDefaultRowWidthByName(name);//如果没配置，在设置默认值；
                        // 备注 always yields 80, whatever width is stored.
                        if (model.name == "备注")
                        {
                            rowWidth = 80;
                        }

                    }
                }
                else
                {
                    // When the file is missing it is seeded as in InitRowTidthConfig, but ColList
                    // is not refreshed and this call still returns 135.
                    List<ColWidth> colors = new List<ColWidth>();
                    //序列化创建配置文件
                    using (StreamWriter w = File.CreateText(path))
                    {
                        PropertyInfo[] propertyInfos = typeof(V_visitorsOutputDto).GetProperties();
                        foreach (PropertyInfo item in propertyInfos)
                        {
                            colors.Add(new ColWidth() { name = item.Name, width = GetDefaultRowWidthByName(item.Name) });//初始化列
                        }
                        string jsonText = JsonConvert.SerializeObject(colors);
                        w.Write(jsonText);
                        w.Close();
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.debug("获取列尺寸配置异常：", ex);
            }
            return rowWidth;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EditDynamicRowWidthByName(string name, int width)
        {
            bool isSuccess = true;
            try
            {
                // Names absent from ColList are ignored and nothing is written. A width of zero or
                // below is replaced by the name's default, and then the whole list is rewritten to
                // the column-width file.
                ColWidth model = PublicData.Instance.ColList.Where(l => l.name == name).FirstOrDefault();
                //如果原来的被拉伸过数据比较小，则改为默认；
                if (null != model)
                {
                    if (width <= 0)
                        width = GetDefaultRowWidthByName(name);
                    model.width = width;

                    //序列化创建配置文件
                    File.WriteAllText(PublicData.Instance.ColWidthConfigPath, JsonConvert.SerializeObject(PublicData.Instance.ColList));

                }
            }
            catch (Exception ex)
            {
                Logger.debug("修改截图窗口尺寸异常：", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 根据名称获取报表设计中的默认字段长短
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDefaultRowWidthByName(string name)
        {
            // Names are matched case-sensitively. Any name not listed, including null, keeps 135,
            // as do several listed names set to 135 explicitly. Example: SourceUrl gives 185 and
            // WeekCode gives 50.
            int width = 135;
            try
            {
                switch (name)
                {
                    case "ScreenFilePath":
                        width = 80;
                        break;
                    case "ServePath":
                    case "BrowseHistory":
                        width = 135;
                        break;
                    case "SourceTitle":
                    case "CustomerGraph":
                        width = 160;
                        break;
                    case "SourceUrl":
                        width = 185;
                        break;
                    case "RefurbishPortUrl":
                    case "RefererTile":
                    case "RecentVisitingTime":
                        width = 135;
                        break;
                    case "Extend4":
                        width = 80;
                        break;
                    case "LatestVisitTime":
                        width = 135;
                        break;
                    case "IPvalue":
                        width = 100;
                        break;
                    case "WindowSizeValue":
                        width = 80;
                        break;
                    case "DarkGreenTime":
                    case "CountOfVisitPage":
                        width = 130;
                        break;
                    case "PageCaption":
                    case "SeenTime":
                        width = 180;
                        break;
                    case "OnlineTime":
                        width = 135;
                        break;
                    case "VisitCount":
                        width = 80;
                        break;
                    case "CustomerInternetAge":
                    case "TheDepthOfTheRotation":
                    case "TotalPageView":
                        width = 100;
                        break;
                    case "ProvinceCity":
                        width = 120;
                        break;
                    case "IPaddress":
                    case "ProvinceName":
                    case "CustomerVersion":
                        width = 100;
                        break;
                    case "CustomerHeadGraph":
                        width = 160;
                        break;
                    case "VisitingAreas":
                        width = 120;
                        break;
                    case "CustomerScreenResolution":
                        width = 110;
                        break;
                    case "CustomerBrowser":
                        width = 120;
                        break;
                    case "CustomerOperatingSystem":
                        width = 150;
                        break;
                    case "CustomerOSuser":
                    case "CustomerLanguage":
                        width = 120;
                        break;
                    case "CustomerPriceLevel":
                    case "ChargingMode":
                    case "KeyWords":
                        width = 100;
                        break;
                    case "FirstVisitTime":
                        width = 135;
                        break;
                    case "ColorDepth":
                        width = 80;
                        break;
                    case "VisitTypeValue":
                        width = 120;
                        break;
                    case "CurrentScreenUrl":
                        width = 135;
                        break;
                    case "SpaceTime":
                        width = 130;
                        break;
                    case "HistoryVisitCount":
                        width = 100;
                        break;
                    case "OpusImportRank":
                        width = 135;
                        break;
                    case "WebSiteType":
                        width = 140;
                        break;
                    case "ImportMethodValue":
                    case "ImportPage":
                        width = 100;
                        break;
                    case "EquipmentCategory":
                        width = 110;
                        break;
                    case "VisitCountValue":
                        width = 80;
                        break;
                    case "StayTime":
                        width = 135;
                        break;
                    case "VisitDiscern":
                        width = 120;
                        break;
                    case "DialNumber":
                    case "VisitNum":
                        width = 85;
                        break;
                    case "HistoryRecordRank":
                        width = 100;
                        break;
                    case "ScreenNo":
                        width = 135;
                        break;
                    case "Extend18":
                    case "Extend19":
                        width = 120;
                        break;
                    case "ScreenType":
                        width = 135;
                        break;
                    case "DepartmentName":
                    case "KeyWords2":
                    case "WebSiteName":
                    case "ManufacturerName":
                    case "EquipmentClass":
                    case "ClientEvaluation":
                    case "ConsultationTime":
                    case "CustomerName":
                        width = 180;
                        break;
                    case "Extend5":
                    case "HaveInit":
                    case "CustomerID":
                    case "WeekCode":
                        width = 50;
                        break;
                    case "WeiXina":
                    case "Extend12":
                    case "Extend21":
                    case "QQ":
                    case "KeyValue":
                    case "City":
                    case "ShowState":
                    case "Telecom":
                    case "ClientName":
                    case "PersonNO":
                        width = 100;
                        break;
                    case "Extend15":
                        width = 120;
                        break;
                    case "Extend20":
                        width = 180;
                        break;
                    case "Extend22":
                        width = 170;
                        break;

                }
            }
            catch (Exception ex)
            {
                Logger.Log("SetDefaultRowWidthByName异常——" + ex.Message, "ScreenShotWindow");
            }
            return width;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFieldDisplayNameFromResource(string reportName, string fieldName)
        {
            string replaceDisplay = null;
            try
            {
                // Returns null for every report name except 哔哩哔哩TG. For that report it returns
                // null too when the resource has no entry for fieldName, since
                // ResourceManager.GetString returns null for a missing key.
                switch (reportName)
                {
                    case "官方报表":
                        break;
                    case "星速回访报表":
                        break;
                    case "百度USM":
                        break;
                    case "字节TT":
                        break;
                    case "搜狗TT":
                        break;
                    case "阿里巴巴OCPC推广":
                        break;
                    case "360TG":
                        break;
                    case "腾讯TT":
                        break;
                    case "哔哩哔哩TG":
                        replaceDisplay = Resources.BilibiliDisplayNames.ResourceManager.GetString(fieldName);
                        break;

                }
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned.
                Logger.debug("GetFieldDisplayNameFromResource:reportName:" + reportName + ";fieldName" + fieldName + ex.ToString());
            }

            return replaceDisplay;
        }

    }
}
