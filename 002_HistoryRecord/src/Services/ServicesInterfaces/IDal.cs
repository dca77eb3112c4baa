/*
 * Data-access contract over the history, malicious-click and leave-message databases and, through
 * its Http-prefixed methods, remote services. All members return Task except UpdateLeaveMsg,
 * DeleteLeaveMsgById, the two Fix methods and GetDBConnStr; where a SWTDBType argument appears it
 * picks the database, and generic reads map rows onto the class type given by T.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HistoryRecord.Common;
using Newtonsoft.Json.Linq;
using Dapper;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryFrm;

namespace HistoryRecord.Services.ServicesInterfaces
{
    public interface IDal
    {
        /// <summary>
        /// Runs caller-written SQL against the database dbType selects, with values supplied as
        /// Dapper DynamicParameters.
        /// </summary>
        Task<int> ExecuteUpdateSql(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param);
        Task<int> UpdateCustomerInfo(string cname,string cid,string adminnote);
        /// <summary>
        /// Takes only SQL text, with no dbType or parameters.
        /// </summary>
        Task<int> GetDistinctVisitorsCountBysql(string sqlText);
        Task<int> UpdateVisitorChatCategory(string sid, string sidKind, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Counts rows of tableName in the dbType database, filtered by the searchcondition string.
        /// </summary>
        Task<int> GetListCount(HistoryRecord.Common.CommonEnum.SWTDBType dbType, string tableName, string searchcondition);
        Task<List<T>> GetList<T>(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param) where T : class;
        Task<T> GetSingle<T>(CommonEnum.SWTDBType dbType, string sqlText, DynamicParameters param) where T : class;
        /// <summary>
        /// Paging overloads return the page's rows as Item1 and an int count as Item2; the second
        /// adds sortText, and GetListWithPageAndSort takes the sort as a property and a direction.
        /// </summary>
        Task<Tuple<List<T>, int>> GetListWithPage<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize) where T : class;
        Task<Tuple<List<T>, int>> GetListWithPage<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortText) where T : class;
        Task<Tuple<List<T>, int>> GetListWithPageAndSort<T>(CommonEnum.SWTDBType dbType, string tableName, string sqlText, int pageIndex, int pageSize, string sortProperty, string sortDirection) where T : class;
        Task<int> UpdateVisitorChat_ForCustomerType(string cid, int colors, string colorNames);
        /// <summary>
        /// 将 visitors 表 的 block字段的值  修改为 引入参数 value的值，id对应着 visitors表的 guestid字段
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        Task<int> UpdateVisitorBlock(int id,int value);

        /// <summary>
        /// Selects by sid alone, while EditCnameAndNote below also takes a start and end time.
        /// </summary>
        Task<int> UpdateVisitorChat_ForEditCustomer(string sid, string cname, string adminnote);
        /// <summary>
        /// Two overloads: this one selects by a time range plus sid, the next by vid plus sid.
        /// </summary>
        Task<int> UpdateChatScore(DateTime startTime, DateTime endTime, string sid, string score, string remarks);
        Task<int> UpdateChatScore(string vid,string sid, string score, string remarks);
        /// <summary>
        /// Selects by time range and sid; BatchDeleteHistory takes a list of vids and returns an
        /// int paired with a string.
        /// </summary>
        Task<int> DeleteHistory(DateTime startTime, DateTime endTime, string sid);
        /// <summary>
        /// 将 表visitors 有记录的标记为假删除 并 删除 V_visitors中的关联记录
        /// </summary>
        /// <param name="vidList"></param>
        /// <returns></returns>
        Task<Tuple<int, string>> BatchDeleteHistory(List<string> vidList);
        Task<int> EditCnameAndNote(DateTime startTime, DateTime endTime, string sid, string cname, string adminnote);

        /// <summary>
        /// 访问接待中心获取vid对应的 reception 表数据，返回序列化成jsonString
        /// </summary>
        /// <param name="visitorid"></param>
        /// <param name="peldetra_source"></param>
        /// <param name="third_mark"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        Task<string> HttpGetVisitorArchives(string visitorid, string peldetra_source, string third_mark,string sid);

        /// <summary>
        /// 访问接待中心 修改 reception 表数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        Task<bool> HttpUpdateVisitorArchives(UpdateVisitorArchives_json_input model, string sid);

        /// <summary>
        /// 获取留言列表信息
        /// </summary>
        /// <returns></returns>
        Task<Tuple<List<LeaveMsgs>, string>> HttpGetLeaveMsg(HttpGetLeaveMsg_json_input model, HistoryRecordInitData swtSite = null);
        /// <summary>
        /// 查询从备库里指量获取留言列表信息
        /// </summary>
        /// <returns></returns>
        Task<Tuple<List<LeaveMsgs>, int>> GetLeaveMsgFromDB(LeaveMsgFiltersModel model);
        /// <summary>
        /// 根据留言id获取对应的留言
        /// </summary>
        /// <returns></returns>
        Task<LeaveMsgs> GetLeaveMsgById(string id);

        /// <summary>
        /// These leave-message HTTP calls return a bool, except HttpGetHiddenTel, which returns a
        /// string.
        /// </summary>
        Task<bool> HttpDelLeaveMsg(HttpDelLeaveMsg_json_input model);
        Task<bool> HttpOperateLeaveMsg(HttpOperateLeaveMsg_json_input model);
        Task<bool> HttpChangeLeaveMsgKind(HttpChangeLeaveMsgKind_json_input model);
        Task<string> HttpGetHiddenTel(HttpGetHiddenTel_json_input model);
        /// <summary>
        /// Act on one leave message, by model or by id string, with an int result.
        /// </summary>
        int UpdateLeaveMsg(LeaveMsgs model);
        int DeleteLeaveMsgById(string id);

        /// <summary>
        /// 访问百度推广接口
        /// </summary>
        /// <param name="strJsonPara"></param>
        /// <returns></returns>
        Task<JObject> BaiduNMCommonConfig(string strJsonPara);
        /// <summary>
        /// Both take datatype and authkey; GetBaiduNMData also takes itemtypeid.
        /// </summary>
        Task<JObject> GetBaiduNMData(string datatype,string authkey,string itemtypeid);
        Task<JObject> GetBaiduNMItemListTypeData(string datatype, string authkey);
        /// <summary>
        /// Search-record table members: an existence check, a create call, and AddSearchRecord,
        /// which takes the record as a JSON string.
        /// </summary>
        Task<bool> CheckSearchRecordTableExists();
        Task<int> CreateSearchRecordTable();
        Task<int> AddSearchRecord(string jsonString);
        /// <summary>
        /// AddReportCategory takes a report name, and GetLastReportCategory returns a string.
        /// </summary>
        Task<int> AddReportCategory(string ReportName);
        Task<string> GetLastSearchRecord();
        Task<string> GetLastReportCategory();
        /// <summary>
        /// Both Fix methods take an optional connString that defaults to null.
        /// </summary>
        void FixDBTable_visitors(string connString = null);
        void FixDBView_V_visitors(string connString = null);
        /// <summary>
        /// Maps a SWTDBType to a string, unlike the query methods, which take the type and run SQL
        /// themselves.
        /// </summary>
        string GetDBConnStr(CommonEnum.SWTDBType type);
    }
}
