/*
 * Builds the initial data for a history-record search screen: filter options, customer level
 * colours, chat categories, operator list and the search conditions to show first.
 * GetInitDataAsync queries the history database once per session, keeps the resulting
 * RecordsFilters in PublicData.Instance.HisDyRecordsFilters and reuses it on later calls.
 * GetSecrchReplenish then runs a second query over the same time range and adds any missing values
 * to that shared object's pingjias list. Each section of GetInitDataAsync has its own try/catch,
 * so a failure is logged and the partly filled result is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Web;
using static HistoryRecord.BusinessLogic.HistoryRecord.Condition;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.SaveSearch;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using Dapper;
using System.Threading.Tasks;
using HistoryRecord.BusinessLogic.HistoryRecord;
namespace HistoryRecord.Common
{
    /// <summary>
    /// 公共类
    /// </summary>
    public static partial class PublicClass
    {
        /// <summary>
        /// 从数据库获取客户端和筛选条件初始化参数数据
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="id">报表编号</param>
        /// <param name="_iHistoryRecordService"></param>
        /// <param name="_filters"></param>
        /// <returns></returns>
        public static async Task<Secrch_json_input> GetInitDataAsync(DateTime startTime, DateTime endTime, int id, IDal _iHistoryRecordService, RecordsFilters _filters)
        {
            var result = new Secrch_json_input();
            try
            {
                // The SQL text and the two parameter names come from fd3vS7Ypfk calls; startTime
                // and endTime are bound as parameters rather than written into the text.
                var sql =Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142108);
                var parameters = new DynamicParameters();
                parameters.Add(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142430), startTime);
                parameters.Add( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142452), endTime);
                // One extra SQL piece is added only when the user lacks canViewDelHistory, and it
                // must come before the closing piece on the next line.
                if (!PublicData.Instance.HistoryInitData.canViewDelHistory)
                    sql +=Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(78362);
                sql +=Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142470);

                // A null ipfrom means the cached filters have not been loaded yet, so only the
                // first call in a session queries the database; later calls reuse the cached
                // object and ignore the time range.
                if (PublicData.Instance.HisDyRecordsFilters.ipfrom==null)
                {
                    var pingJiaList = await _iHistoryRecordService.GetList<SearchConditon>(CommonEnum.SWTDBType.历史记录, sql, parameters);
                    _filters = FilterData(pingJiaList);
                    PublicData.Instance.HisDyRecordsFilters = _filters;
                    // Not awaited: it adds to the same RecordsFilters instance just stored in
                    // PublicData, so its additions to pingjias may arrive after this method has
                    // returned.
                    GetSecrchReplenish(startTime, endTime, _iHistoryRecordService, PublicData.Instance.HisDyRecordsFilters);
                }
                else
                {
                    _filters = PublicData.Instance.HisDyRecordsFilters;
                }
                
                //加载当前登陆用户客户等级颜色
                try
                {
                    // Only customer types with a non-blank colorIndex get an entry, so
                    // result.InitCustomerType can hold fewer items than customerTypeList.
                    foreach (var customerModel in PublicData.Instance.HistoryInitData.customerTypeList)
                    {
                        if (!string.IsNullOrWhiteSpace(customerModel.colorIndex))
                        {

                            SetCustomerColor_json_output visit = new SetCustomerColor_json_output();
                            //默认颜色库的等级名
                            visit.ColorName = !string.IsNullOrWhiteSpace( customerModel.colorName.ToString()) ? customerModel.colorName: GetSwtNameByIndex(customerModel.colorIndex);
                            visit.ColorHexValue =
                                GetVisitorTypeColorByIndex(customerModel.colorIndex);
                            visit.ColorKind = customerModel.colorIndex;
                            result.InitCustomerType.Add(visit);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("初始化客户端日志错误"+ex.Message);
                }
                //加载当前账户下聊天分类
                try
                {
                    foreach (var model in PublicData.Instance.HistoryInitData.chatCategoryList)
                    {
                        var model_out = new ChatCategory_json_output();
                        model_out.id = model.IconIndex;
                        model_out.name = model.Name;
                        // The icon markup starts with a fixed piece, and one of two endings is
                        // appended depending on the icon number.
                        var strb = new StringBuilder(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142532));
                        // IconIndex is parsed as an integer: "24" puts the index between two fixed
                        // pieces, while "25" gets a single fixed piece with no index. A value that
                        // does not parse throws, and the catch below stops the rest of the
                        // category list.
                        if (Convert.ToInt32(model.IconIndex)<=24)
                        {
                            strb.Append(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142572)+  model.IconIndex.ToString() + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142594));
                        }
                        else
                        {
                            strb.Append(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142606));
                        }
                        model_out.IconImg = strb.ToString();
                        result.ToCategoryDrop.Add(model_out);
                    }     
                }
                catch (Exception ex)
                {
                    Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142638) + ex.Message);
                }

                //客服组
                if (PublicData.Instance.HistoryInitData.operatorList!=null)
                    result.OpertatorSelected = PublicData.Instance.HistoryInitData.operatorList;
                //全局搜索
                if(_filters.searchlink!=null)
                    result.SearchLink = _filters.searchlink;
                //历史选项
                if (id > -1)
                {
                    var listReport = ComReportConfig.GetAllReport();
                    foreach (var model_input in listReport)
                    {
                        // Only the first report whose id matches is used; an empty searchCondition
                        // leaves HistoryData unset for that report.
                        if (model_input.id == id)
                        {
                            if (model_input.searchCondition.Length>0)
                            {
                                result.HistoryData = JsonConvert.DeserializeObject<SearchFiltersModel>(model_input.searchCondition);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // An empty or null record falls through to the in-memory filters from
                    // PublicData.
                    var searchRecord = await _iHistoryRecordService.GetLastSearchRecord();
                    if (!string.IsNullOrEmpty( searchRecord))
                    {
                        result.HistoryData = JsonConvert.DeserializeObject<SearchFiltersModel>(searchRecord);
                    }
                    else
                    {
                        if(PublicData.Instance.HisSearchFilters!=null)
                            result.HistoryData = PublicData.Instance.HisSearchFilters; 
                    }
                }
                //序列化的filter没有systemMsg属性
                result.HistoryData.systemMsg = PublicData.Instance.HisSearchFilters.systemMsg;
                //已选择的筛选条件
                result.SelectedData = _filters;
            }
            catch (Exception ex)
            {
                // Any failure in the outer block is logged, and the result is returned with
                // whatever had been filled in before the failure.
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142670), ex);
            }
            return result;
        }

        /// <summary>
        /// 获取评价
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="_iHistoryRecordService"></param>
        /// <param name="_filters"></param>
        public static async void  GetSecrchReplenish(DateTime startTime, DateTime endTime, IDal _iHistoryRecordService, RecordsFilters _filters)
        {
            try
            {
                // As in GetInitDataAsync, the text is joined from fd3vS7Ypfk pieces, with the
                // optional piece added only when canViewDelHistory is false; each returned row is
                // read as one string.
                string sql = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142692);
                if (!PublicData.Instance.HistoryInitData.canViewDelHistory)
                    sql += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(78362);
                sql += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142900);
                DynamicParameters parameters = new DynamicParameters();
                parameters.Add(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142430), startTime);
                parameters.Add(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142452), endTime);

                List<string> pingJiaList = await _iHistoryRecordService.GetList<string>(CommonEnum.SWTDBType.历史记录, sql, parameters);

                if (pingJiaList != null)
                {
                    var pjCount = pingJiaList.Count();
                    // Merging happens only when the query returns more rows than pingjias holds.
                    // For example, 5 rows against 3 stored values adds each row not already
                    // present, while 3 rows against 3 values changes nothing.
                    if (pjCount > _filters.pingjias.Count)
                    {
                        foreach (var item in pingJiaList)
                        {
                            if (!_filters.pingjias.Contains(item))
                            {
                                _filters.pingjias.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; because callers do not await this method, no exception
                // reaches them.
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(142940) + ex.ToString());
            }
        }
    }

}
