/*
 * Loads a visitor's full history detail for the embedded browser page. A V8 callback parses the
 * page's JSON request and finds every visit row for the same visitor, by client id or by IP. It
 * then builds HTML for system analysis, visitor info, track, chat and optional Baidu quality data,
 * and sends them back as one serialized object. The loading overlay opens first and closes in a
 * finally block, so the page is released even when a query fails.
 */
using Chromium;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.BusinessLogic;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Utils;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.SqliteModel.Chart;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    ///  详情逻辑
    /// </summary>
    public partial class HistoryDetailInfoBLL : JSObject
    {
        /// <summary>
        /// 获取 详情 所有数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public async void GetHtmlAllData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Times the whole request, including the finally steps; the total reaches the dev log
            // only after the overlay has closed.
            Stopwatch sw_timekepper = new Stopwatch();

            sw_timekepper.Start();

            Logger.AddDevLog(LanguageHelper.GetValue("开始查询"));

            HistoryDetailSystemsAnalysis_json_input json_intput = new HistoryDetailSystemsAnalysis_json_input();

            try
            {
                     // Opened before parsing so the overlay covers the whole request; the matching
                     // close is in the finally block.
                     PublicClass.ExecuteJS("WinFormGlobalInit.JsHelper.openLoading()", _historyFrmDeep);
                 

                    // Only a non-empty first argument is parsed; otherwise the freshly constructed
                    // input object is used as is.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        string arg = e.Arguments[0].ToString();

                        json_intput = JsonConvert.DeserializeObject<HistoryDetailSystemsAnalysis_json_input>(arg);

                        arg = null;
                    }


                    int historyId = json_intput.Id;

                    string cid = json_intput.Cid;


                    string _cidOrIp = string.Empty;

                    bool queryType = false;// 1-用Ip查询 0-cid查询
                    // With the automatic-verification malice rule on, visits are matched by IP
                    // instead of client id. queryType carries this choice into the SQL builder,
                    // the detail query and the malice lookup, so all of them use the same key.
                    if (PublicClass.CheckMaliceIsOpent(PublicEnum.MaliceVisitRulesType.AUTOMATIC_VERIFICATION))
                    {
                        _cidOrIp = json_intput.Ip;
                        queryType = true;
                    }
                    else
                    {
                        _cidOrIp = json_intput.Cid;
                    }

                    string sql_fromInfo = SWTQuery.GetSql_GetVisitorsListById(queryType, _cidOrIp);

                // The key is bound as the cidOrIp parameter, and only the id of each returned row
                // is kept.
                var list_visitId = await _iDal.GetList<V_visitors>(SWTDBType.历史记录, sql_fromInfo, new DynamicParameters(new { cidOrIp = _cidOrIp }));

                List<int> idList = list_visitId.Select(l => l.id).ToList() ;

                list_visitId = null;

                // historyId is passed separately as visitors_id and is used only for the Baidu
                // quality lookup.
                var info_json_output = await GetHtmlForInformationDetails(queryType, idList, PublicData.Instance.HistoryInitData.canViewOrigin, _cidOrIp, json_intput.Ip, cid, historyId);

                // Malice data is fetched only when the page asks for it, and three of its fields
                // are copied onto the detail output.
                if (json_intput.QueryMaliceInfo)
                {
                    var res = await GetALLMaliceData(json_intput.Ip, json_intput.Cid, queryType, _cidOrIp);

                    info_json_output.MaliceAttackState = res.MaliceAttackState;
                    info_json_output.InitMaliceData = res.InitMaliceData;
                    info_json_output.MaliceAnlaysisInfo = res.MaliceAnlaysisInfo;
                }

                info_json_output.InitMaliceData = MakeRightDetailsHtml.GetInitMaliceData();

                string result = JsonConvert.SerializeObject(info_json_output);

                // The JSON is spliced directly into the script text as the argument of
                // ShowOtherHtml.
                PublicClass.ExecuteJS($"HistoryScript.Details.ShowOtherHtml({result})", _historyFrmDeep);
            }
            catch (Exception ex)
            {
                // Failures here, including those rethrown from GetHtmlForInformationDetails, are
                // only logged; the page gets no ShowOtherHtml call.
                Logger.debug("GetHtmlAllData", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the page is never left behind the overlay.
                PublicClass.ExecuteJS($"WinFormGlobalInit.JsHelper.closeLoading()", _historyFrmDeep);
                PublicClass.ExecuteJS($"ShowNextOperateHtml.onResume() ", _historyFrmDeep);
            }
            sw_timekepper.Stop();



            Logger.AddDevLog($"----------------------- 详情查询总共 {sw_timekepper.ElapsedMilliseconds}---------------------- ");
        }

        /// <summary>
        /// 查询详情记录 轨迹 系统分析 聊天记录等
        /// </summary>
        /// <returns></returns>
        public async Task<HistoryFromInfo_json_output> GetHtmlForInformationDetails(bool queryType, List<int> idList, bool cannview, string queryCidOrIp, string ip, string cid, int visitors_id)
        {
            HistoryFromInfo_json_output result = new HistoryFromInfo_json_output();

            // The using declaration disposes it when the method exits, so the measurement covers
            // the database work and HTML building.
            using var lrStopwatch = new LrStopwatch(EnumStopwatchSourceType.DB, "GetHtmlForInformationDetails", 5000);

            try
            {


                DetailedInformationDataListForHtml detailedData = null;

                detailedData = await GetHistoryDetailInfoBySql(idList, cannview);

                    // Each section's HTML is built from its own part of the detail data; only the
                    // chat section also receives cid.
                    result.SystemAnlysisRecord = MakeRightDetailsHtml.MakeSystemHtml(detailedData.HtmlDataForSystem);
                    result.VisitorInfoRecord = MakeRightDetailsHtml.MakeInforHtml(detailedData.VisitorInfoList);
                    result.TrackRecord = MakeRightDetailsHtml.MakeTrailHtml(detailedData.trackDataList);
                    result.ChatRecord = MakeRightDetailsHtml.MakeChatHtml(detailedData.ChartModel, cid);

                    result.CidOrIp = queryCidOrIp;


                // When the personal setting disables Baidu quality, this step is skipped and
                // BaiduQualityRecord is not assigned here.
                if (!PublicData.Instance.PersonalUsageSettingsModel.disabled_baidu_quality)
                {
                    // The integer id is quoted and spliced into the IN list, so exactly one
                    // visitors_id value is matched and no parameters are bound.
                    string paramIds = $"'{visitors_id}'";

                    string sql = $@"SELECT * FROM [History_Baidu_Quality_Info_Detail] t WHERE t.visitors_id in ({paramIds});";

                    // The list is stored on detailedData as well as rendered, and its count is
                    // logged against the visitor id.
                    detailedData.baiduQualityDataList = await _iDal.GetList<BaiduQualityDetailData>(SWTDBType.历史记录, sql, new DynamicParameters());

                    var count = detailedData.baiduQualityDataList.Count;

                    Logger.AddDevLog($"[{visitors_id}]质检数据:{count}");

                     result.BaiduQualityRecord = MakeRightDetailsHtml.MakeBaiduQualityHtml(detailedData.baiduQualityDataList);


                }
            }
            catch (Exception ex)
            {
                Logger.debug("GetHtmlForInformationDetails", ex);
                // Rethrown after logging so that the caller's catch and finally blocks still run.
                throw;
            }

            return result;
        }
    }
}
