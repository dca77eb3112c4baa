/*
 * Bridges a Chromium page to the history-record database by registering five named callbacks that
 * page script can invoke. Search handlers deserialize the page's JSON filters into the shared
 * PublicData instance. They query the V_visitors view for the first page of rows, map the rows to
 * output DTOs and push the results back as script calls. Long-running handlers show the wait
 * script first and always run the close script in a finally block. The detail-view path instead
 * loads data for a time range and hands it to setHistoryData in the "main" frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Chromium.Remote;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.BusinessLogic;
using System.Collections.Concurrent;
using System.Web;
using HistoryRecord.BusinessLogic.HistoryRecord;
using HistoryRecord.Services.ServicesInterfaces;
using AutoMapper;
using HistoryRecord.Common;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.SqliteModel.Chart;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HistoryRecord.Model.Jsons.SaveSearch;

namespace HistoryRecord.Bll
{
    class JSObject : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Form whose embedded browser receives every script these handlers run.
        /// </summary>
        private HistoryRecord.HistoryFrm historyFrm;
        /// <summary>
        /// Filter object created once per instance and handed to each GetInitDataAsync call, so
        /// every detail-view load through this bridge shares it.
        /// </summary>
        private BusinessLogic.HistoryRecord.Condition.RecordsFilters visitors_filter = new BusinessLogic.HistoryRecord.Condition.RecordsFilters();
        /// <summary>
        /// Data-access object used for the paged queries, distinct-visitor counts and saved search
        /// or category records.
        /// </summary>
        private readonly IDal m_areaDal;

        internal JSObject(HistoryFrm historyFrm, IDal areaDal)
        {
            // Fields are assigned before registration, since a callback can only run after the
            // page has these functions.
            this.m_areaDal = areaDal;
            this.historyFrm = historyFrm;
            // Each AddFunction name is what page script calls; renaming one breaks the page side
            // without any compile error here.
            this.AddFunction("test").Execute += new CfrV8HandlerExecuteEventHandler(test);
            this.AddFunction("showinfo").Execute += new CfrV8HandlerExecuteEventHandler(showinfo);
            this.AddFunction("changClass").Execute += new CfrV8HandlerExecuteEventHandler(changClass);
            this.AddFunction("GetLastSearchConditions").Execute += new CfrV8HandlerExecuteEventHandler(GetLastSearchConditions);
            this.AddFunction("restoreCondition").Execute += new CfrV8HandlerExecuteEventHandler(restoreCondition);
        }

        /// <summary>
        /// Returns the most recently saved search record to the caller as a string.
        /// </summary>
        private void restoreCondition(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Blocks on the task with Result so the value is set inside the synchronous V8
                // callback before it returns.
                e.SetReturnValue(CfrV8Value.CreateString(m_areaDal.GetLastSearchRecord().Result));
            }
            catch (Exception ex)
            {

                Logger.debug("最近搜索", ex);
                // On any failure the page receives an empty string instead of an error.
                e.SetReturnValue(CfrV8Value.CreateString(""));
            }

        }

        /// <summary>
        /// Only stores the page's current filters in shared state; nothing is queried or sent back.
        /// </summary>
        private void GetLastSearchConditions(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // A missing, empty or non-JSON argument leaves the previously stored filters
                // unchanged; a parse error is only logged.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    PublicData.Instance.HisSearchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(e.Arguments[0].ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"changClass",ex);
            }
        }

        /// <summary>
        /// 修改历史资料分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void changClass(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The wait overlay is shown before the try so that the finally block can always close
            // it, even when the arguments are empty or a query throws.
            PublicClass.ExecuteJS(LetterConstant.WaitJs, historyFrm);
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // In the HistoryRecord app type, the last saved report category replaces the
                    // default report name when it is not blank, and this happens before the name
                    // is captured below.
                    if (PublicData.Instance.AppType == Common.Enums.OtherAppType.HistoryRecord)
                    {
                        string lastReportName = m_areaDal.GetLastReportCategory().Result;
                        if(!string.IsNullOrWhiteSpace(lastReportName))
                            PublicData.Instance.DefaultReportName = lastReportName;
                    }

                    string oldReportName = PublicData.Instance.DefaultReportName;
                    var input = e.Arguments[0].ToString();
                    // Sort settings further down are read back from this shared filter instance,
                    // so it must be set first.
                    PublicData.Instance.HisSearchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(input);

                    #region 这里构造符合条件的查询语句
                    
                    // The raw JSON is parsed separately so that optional fields such as the page
                    // size can be checked for presence.
                    var jsonParams = JObject.Parse(input); //找出前端传的参数，处理字段如果没有给默认值

                    //查询参数中取出分页详情
                    var pageSize = jsonParams[LetterConstant.PageSize] == null ? 50: int.Parse(jsonParams[LetterConstant.PageSize].ToString());// 改变分类时，分页信息置为第一页

                    //取报表分组名称
                    string subReportName = PublicClass.GetSubReprortNmaeOfDefaultReportName();

                    //取报表类型和查询语句
                    var reportTypeAndCondition = PublicClass.GetSearchConditionByReportName(oldReportName);

                    //构造查询语句
                    string sqlCondition = PublicClass.BuildStringSearchCondition();


                    // Stays null unless both sort values are usable, which selects the unsorted
                    // query overload below.
                    string order_field = null;
                    if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sortField))
                    {
                        if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sortType))
                        {
                            // The sort type must be asc or desc in any letter case, and the field
                            // must start with a letter or underscore followed only by letters,
                            // digits, underscores or dots. Example: "datetime" with "ASC" gives "
                            // datetime ASC ", while "date time" leaves order_field null.
                            if ((PublicData.Instance.HisSearchFilters.sortType.ToLower() == "desc" ||
                                PublicData.Instance.HisSearchFilters.sortType.ToLower() == "asc") &&
                                Regex.IsMatch(PublicData.Instance.HisSearchFilters.sortField, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                            {
                                order_field += $" {PublicData.Instance.HisSearchFilters.sortField} {PublicData.Instance.HisSearchFilters.sortType} ";
                            }
                        }
                    }


                    //根据查询语句取出当前页数据及总页数、总条数
                    var dataTuple =  string.IsNullOrEmpty(order_field) ? await m_areaDal.GetListWithPage<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, "V_visitors", sqlCondition, 1, pageSize) :
                                                                         await m_areaDal.GetListWithPage<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, "V_visitors", sqlCondition, 1, pageSize, order_field);
                    // Item1 holds the rows of page 1 and Item2 the total number of matching rows.
                    var data = dataTuple.Item1.ToList();
                    int TotalCount = dataTuple.Item2;
                    // Ceiling division, for example 101 rows with a page size of 50 gives
                    // (101+49)/50 = 3 pages, and 0 rows gives 0 pages.
                    var pageCount = (TotalCount + pageSize - 1) / pageSize;
                    // Counted with the same condition as the paged query, so the distinct-visitor
                    // figure matches the rows shown.
                    int distinctTotalCount = await m_areaDal.GetDistinctVisitorsCountBysql(sqlCondition);
                    var model_data = AutoMapper.Mapper.Map<List<V_visitors>, List<V_visitorsOutputDto>>(data);
                    //保存本次高级查询后获取到的数据列表
                    string jsonStr1 = GetHisTableData.GetJsonDataForMainTable(model_data, TotalCount, pageSize, pageCount, distinctTotalCount, 1, 0, oldReportName); //显示第一页数据 
                    
                    //将报表类型，分组名称及查询语句发送给前端
                    string jsonStr2 = $"{oldReportName}|{(subReportName.Equals("全部") ? "" : subReportName + @"|")}{PublicClass.GetSerachFilterInstruction()}"; //生成报表名字
                    // The no-record HTML is appended to jsonStr2 in the second script call.
                    string jsonStr3 = TotalCount > 0 ? "" : "<p><span>没有找到一条相关记录！</span></p>";  //如果总条数大于0，第三个参数就传空，否则传无记录
                    

                    //发到前端JS更新数据展示
                    PublicClass.ExecuteJS(@"getVisitorsStringInfo1(" + JsonConvert.ToString(jsonStr1, '\'') + ");", historyFrm);
                    // JsonConvert.ToString with a single-quote delimiter produces an escaped
                    // JavaScript string literal, so quotes or line breaks in the text cannot break
                    // the generated script.
                    PublicClass.ExecuteJS($"getVisitorsStringInfo2({JsonConvert.ToString(jsonStr2 + jsonStr3, '\'')},{JsonConvert.ToString(oldReportName, '\'')});", historyFrm);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only, and the page keeps whatever it showed before.
                Logger.debug($@"恢复默认报表分类出错" + ex.ToString());
            }
            finally
            {
                // Runs on success, failure or empty input alike, so the wait overlay never stays
                // open.
                PublicClass.ExecuteJS(LetterConstant.CloseJs, historyFrm); 
            }
        }
        /// <summary>
        /// 察看基本资料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showinfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Created before the try so the catch block can still set fallback times on it when
            // deserialization fails.
            var input = new StartTimeAndEndTime_input();
            string para = string.Empty;
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // Invalid date text throws here, before ChangeDataSource_His is reached.
                    input = JsonConvert.DeserializeObject<StartTimeAndEndTime_input>(e.Arguments[0].ToString());
                    ChangeDataSource_His(input.StartTime, input.EndTime);
                }
            }
            catch (Exception ex)
            {
                Logger.debug($@"察看基本资料报错", ex);
                Logger.debug(@"察看基本资料参数：" + para);
                // The English and Chinese checks match the DateTime format error text in either
                // runtime language. Any other exception is only logged.
                if (ex.Message.Contains("String was not recognized as a valid DateTime") || ex.Message.Contains("该字符串未被识别为有效的 DateTime"))
                {
                    // Fallback range runs from today's midnight to the same clock time tomorrow.
                    // For example, a call at 14:30 covers 00:00 today through 14:30 tomorrow.
                    input.StartTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                    input.EndTime = DateTime.Now.AddDays(1);
                    ChangeDataSource_His(input.StartTime, input.EndTime);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget loader: the caller does not wait, and errors are logged here rather than
        /// passed back to the caller.
        /// </summary>
        private async void ChangeDataSource_His(DateTime startTime, DateTime endTime)
        {
            try
            {
                var json = await PublicClass.GetInitDataAsync(startTime, endTime, -1, m_areaDal, visitors_filter);
                // -1 is normalized to 0 and a null systemMsg to an empty string before
                // serialization, so the page receives these defaults instead.
                if (json.HistoryData.chatkind == -1)
                    json.HistoryData.chatkind = 0;
                if (json.HistoryData.systemMsg == null)
                    json.HistoryData.systemMsg = "";
                // The object is serialized to JSON and then wrapped as a single-quoted JavaScript
                // string, so setHistoryData receives a JSON string, not an object literal.
                historyFrm.Chromium.Browser.GetFrame("main").ExecuteJavaScript($@"setHistoryData({JsonConvert.ToString(JsonConvert.SerializeObject(json), '\'')});");
            }
            catch (Exception exp)
            {
                Logger.debug($@"【断点记录查询】出错：", exp);
            }
        }

        /// <summary>
        /// 测试函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void test(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Runs a new search from the page's filter JSON and shows page 1 of the results.
            Logger.AddDevLog(@"查询聊天记录");
            PublicClass.ExecuteJS(LetterConstant.WaitJs, historyFrm);
            try
            {
                // The table is cleared before the arguments are checked, so a call with no
                // argument leaves an empty table.
                historyFrm.Chromium.Browser.GetFrame("main").ExecuteJavaScript(@"clearMainData()");
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    //allreport 查询全部分组：call test({"beginTime":"2019-07-23 08:10:42","endTime":"2019-07-24 08:10:42","fromMan":"1,11","fromManType":0,"keyword":"1,11","keyword_scope":"1,3,4","query_scope":[7],"toMan":"1,11","toManType":1,"page":1,"pagesize":50,"sortField":"datetime","sortType":"asc"})  
                    //分组1:call test({"beginTime":"2019-07-23 08:10:42","endTime":"2019-07-24 08:10:42","fromMan":"1,11","fromManType":0,"keyword":"1,11","keyword_scope":"1,3,4","query_scope":[7],"toMan":"1,11","toManType":1,"page":1,"pagesize":50,"sortField":"datetime","sortType":"asc","reportCategory":1})
                    //分组2:call test({"beginTime":"2019-07-23 08:10:42","endTime":"2019-07-24 08:10:42","fromMan":"1,11","fromManType":0,"keyword":"1,11","keyword_scope":"1,3,4","query_scope":[7],"toMan":"1,11","toManType":1,"page":1,"pagesize":50,"sortField":"datetime","sortType":"asc","reportCategory":2})
                    string reportName = PublicData.Instance.DefaultReportName;

                    // The report name is taken from the current default as it is, without the
                    // saved-category lookup that changClass performs.
                    var para = e.Arguments[0].ToString();
                    //{"beginTime":"","endTime":"","fromMan":"","fromManType":"","keyword":"","keyword_scope":"","page":"1","pagesize":"0","query_scope":"","reportCategory":"-1","sortField":"","sortType":"asc","toMan":"","toManType":""} 
                    // 保存搜索条件
                    await m_areaDal.AddSearchRecord(para);
                    // The raw text is saved before it is parsed, so a record is written even when
                    // parsing or the query fails afterwards, and a failed save stops the search.
                    PublicData.Instance.HisSearchFilters = JsonConvert.DeserializeObject<SearchFiltersModel>(para);

                    var jsonParams = JObject.Parse(para); //找出前端传的参数，处理字段如果没有给默认值
                    //查询参数中取出分页详情
                    var pageSize = int.Parse(jsonParams[LetterConstant.PageSize].ToString());

                    //取报表分组名称
                    string subReportName = PublicClass.GetSubReprortNmaeOfDefaultReportName();

                    //取报表类型和查询语句
                    var reportTypeAndCondition = PublicClass.GetSearchConditionByReportName(reportName);

                    //构造查询语句
                    string sqlCondition = PublicClass.BuildStringSearchCondition();

                    string order_field = null;
                    if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sortField))
                    {
                        if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sortType))
                        {
                            if ((PublicData.Instance.HisSearchFilters.sortType.ToLower() == "desc" ||
                                PublicData.Instance.HisSearchFilters.sortType.ToLower() == "asc") &&
                                Regex.IsMatch(PublicData.Instance.HisSearchFilters.sortField, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                            {
                                order_field += $" {PublicData.Instance.HisSearchFilters.sortField} {PublicData.Instance.HisSearchFilters.sortType} ";
                            }
                        }
                    }

                    //根据查询语句取出当前页数据及总页数、总条数
                    var dataTuple = string.IsNullOrEmpty(order_field) ? await m_areaDal.GetListWithPage<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, "V_visitors", sqlCondition, 1, pageSize) :
                                                                         await m_areaDal.GetListWithPage<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, "V_visitors", sqlCondition, 1, pageSize, order_field);
                    var data = dataTuple.Item1.ToList();
                    int TotalCount = dataTuple.Item2;

                    // Same ceiling division as in changClass, for example 50 rows with a page size
                    // of 50 gives 1 page.
                    var pageCount = (TotalCount + pageSize - 1) / pageSize;
                    int distinctTotalCount = await m_areaDal.GetDistinctVisitorsCountBysql(sqlCondition);
                    var model_data = AutoMapper.Mapper.Map<List<V_visitors>, List<V_visitorsOutputDto>>(data);

                    //保存本次高级查询后获取到的数据列表
                    string jsonStr1 = GetHisTableData.GetJsonDataForMainTable(model_data, TotalCount, pageSize, pageCount, distinctTotalCount, 1, 0, reportName);
                    //将报表类型，分组名称及查询语句发送给前端
                    string jsonStr2 = $"{reportName}|{(subReportName.Equals("全部") ? "" : subReportName + @"|")}{PublicClass.GetSerachFilterInstruction()}";
                    // jsonStr2 has the form name|group|instruction, and the group segment is
                    // dropped when it is 全部, giving name|instruction.
                    string jsonStr3 = TotalCount > 0 ? "" : "<p><span>没有找到一条相关记录！</span></p>";  //如果总条数大于0，就传空，否则传无记录

                    //发到前端JS更新数据展示   
                    PublicClass.ExecuteJS($@"getVisitorsStringInfo1({JsonConvert.ToString(jsonStr1, '\'')});", historyFrm);  //更新表格数据   
                    // Runs after the table update, so the header text and the table come from the
                    // same query result.
                    PublicClass.ExecuteJS($@"getVisitorsStringInfo2({JsonConvert.ToString(jsonStr2 + jsonStr3, '\'')},{JsonConvert.ToString(reportName, '\'')});", historyFrm);//更新右上角的文字       
                }
            }
            catch (Exception ex)
            {
                // Logged only; the cleared table stays empty when the search fails.
                Logger.debug("查询聊天记录", ex);
            }
            finally
            {
                // Closes the overlay opened at the start, on every path.
                PublicClass.ExecuteJS(LetterConstant.CloseJs, historyFrm);
            }
        }
    }
}
