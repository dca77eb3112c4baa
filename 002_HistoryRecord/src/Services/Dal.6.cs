/*
 * Counts rows and runs SQL statements against the history-record database, updates a chat record's
 * customer type and admin note, and reads or writes a visitor's archive through an HTTP archive
 * server. Each database method does its work inside Task.Factory.StartNew, calls
 * LockHistoryClass.LockFlagEnter before running SQL and LockFlagExit in a finally, and yields 0
 * when an exception is caught. The two HTTP methods build a body holding api_method and an
 * api_param string, which LrPoint.EnString makes from the login name, sn and website id in
 * PublicData.Instance.HistoryInitData. They post it to swtArchivesServerurl plus "/api/rest" and
 * check the reply's result field, so failures come back as an empty string or false instead of an
 * exception.
 */
using AutoMapper;
using Dapper;
using HistoryRecord.BLL.DingZhi;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Http;
using HistoryRecord.Common.Utils;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Services.ServicesInterfaces;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace HistoryRecord.Services
{
    public partial class Dal : IDal
    {
        /// <summary>
        /// 根据Sql脚本获取对应的记录数
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="tableName"></param>
        /// <param name="searchcondition"></param>
        /// <returns></returns>
        public async Task<int> GetCountBySwtDbTypeAsync(SWTDBType dbType, string tableName, string searchcondition)
        {
            // The count runs synchronously inside a task from Task.Factory.StartNew, and the
            // method awaits that task for its value.
            return await Task.Factory.StartNew(() =>
            {
                string customizedTCondition = dingzhi.CustomizedCondition();
                // The SQL is built by plain concatenation, so searchcondition must carry its own
                // leading space and keyword. For example, tableName "chatrecords" with
                // searchcondition " where cid='a'" gives "select count(0) from chatrecords where
                // cid='a'", and the customized condition follows it.
                string sqlText = $"select count(0) from {tableName}" + searchcondition + customizedTCondition;
                Logger.AddDevLog($" GetCountBySwtDbTypeAsync={sqlText}");
                int _record_sum = 0;
                // Enter and exit are paired: once enter has run, the finally below calls exit on
                // both the success and the exception path.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    // The using block times the connection and query as a DB source and tags the
                    // timing with the SQL text.
                    using (LrStopwatch lrstopwatch = new LrStopwatch(EnumStopwatchSourceType.DB, $"SQLite数据库中统计--{sqlText}"))
                    {
                        string connStr = GetDBConnStr(SWTDBType.历史记录);
                        using (var conn = sqH.GetConn(connStr))
                        {
                            var result = conn.ExecuteScalar(sqlText);
                            // ExecuteScalar returns an object whose numeric type depends on the
                            // provider, and Convert.ToInt32 accepts it. A null result becomes 0.
                            _record_sum = Convert.ToInt32(result);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The exception is only logged, so the caller gets 0 and cannot tell a failed
                    // query from a table with no matching rows.
                    HistoryRecord.Logger.debug("Dal:GetCountBySwtDbTypeAsync 异常=>", ex);
                }
                finally
                {
                    // Without this exit, a failed query would leave the enter call unbalanced.
                    LockHistoryClass.LockFlagExit();
                }
                return _record_sum;
            });
        }
        /// <summary>
        /// 执行增删改操作
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        public async Task<int> ExecDataBaseOperateAsync(SWTDBType dbType, string sqlText)
        {
            // Same task, lock and timing pattern as the count method, except the text is run as a
            // statement and not as a scalar query.
            return await Task.Factory.StartNew(() =>
            {
                int _record_sum = 0;
                LockHistoryClass.LockFlagEnter();
                try
                {
                    using (LrStopwatch lrstopwatch = new LrStopwatch(EnumStopwatchSourceType.DB, $"SQLite数据库--{sqlText}"))
                    {
                        string connStr = GetDBConnStr(SWTDBType.历史记录);
                        using (var conn = sqH.GetConn(connStr))
                        {
                            // Dapper's Execute returns the number of rows affected. sqlText is run
                            // as given, with no parameters.
                            _record_sum = conn.Execute(sqlText);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // An error is logged and reported as 0 affected rows.
                    HistoryRecord.Logger.debug("Dal:ExecDataBaseOperateAsync 异常=>", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                return _record_sum;
            });
        }
        /// <summary>
        /// 修改对应的客户类型
        /// </summary>
        /// <param name="cname"></param>
        /// <param name="cid"></param>
        /// <param name="adminnote"></param>
        /// <returns></returns>
        public async Task<int> ExecModificationVisitorName(string cname, string cid, string adminnote)
        {
            // The connection is opened before the task starts. The using block spans the await, so
            // the connection is disposed only after the task has finished with it.
            string connStr = GetDBConnStr(SWTDBType.历史记录);
            using (var conn = sqH.GetConn(connStr))
            {
                return await Task.Factory.StartNew(() =>
                {
                    var sql = string.Empty;
                    // cid is always bound. The ctype and adminnote parameters are added only when
                    // the chosen UPDATE names them.
                    var param = new DynamicParameters();
                    param.Add("@cid", cid);
                    // Branches: a type with no note updates ctype only, and a note with no type
                    // updates adminnote only. Anything else, both set or both empty, updates both
                    // columns; for example, cname "" and adminnote "" writes empty values into
                    // both.
                    if (!string.IsNullOrEmpty(cname) && string.IsNullOrEmpty(adminnote))
                    {
                        // 没有提供备注
                        sql = " update chatrecords Set ctype=@ctype Where cid=@cid";
                        param.Add("@ctype", cname);
                    }
                    else if (string.IsNullOrEmpty(cname) && !string.IsNullOrEmpty(adminnote))
                    {
                        // 没有提供类型
                        sql = " update chatrecords Set adminnote=@adminnote Where cid=@cid";
                        param.Add("@adminnote", adminnote);
                    }
                    else
                    {
                        // 两个都变了
                        sql = " update chatrecords Set ctype=@ctype,adminnote=@adminnote Where cid=@cid";
                        param.Add("@ctype", cname);
                        param.Add("@adminnote", adminnote);
                    }
                    // The lock is taken only around the Execute call, after the SQL and parameters
                    // are ready.
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        // Returns the number of chatrecords rows whose cid matched, which is 0
                        // when no row has that cid.
                        return conn.Execute(sql, param);
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("修改客户类型发生异常", ex);
                        // A failed update is logged and reported as 0 rows, the same value as a
                        // cid that matched nothing.
                        return 0;
                    }
                    finally
                    {
                        LockHistoryClass.LockFlagExit();
                    }
                });
            }
        }

        /// <summary>
        /// 组装接口参数
        /// </summary>
        /// <param name="visitor_id"></param>
        /// <param name="peldetra_source">对话来源</param>
        /// <param name="third_mark">第三方标记</param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public async Task<string> HttpGetVisitorArchives(string visitor_id, string peldetra_source, string third_mark, string sid)
        {
            // result stays empty unless the server replies with result "0". sureCode collects a
            // short failure reason for the summary log.
            string result = string.Empty;
            string sureCode = string.Empty;
            string visitor_source_type = string.Empty;
            try
            {
                JObject joinpostJsonObj = new JObject();
                joinpostJsonObj.Add("api_method", "getChatVisitorArchives");
                JObject joinParamJsonObj = new JObject();
                joinParamJsonObj.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                joinParamJsonObj.Add("sn", PublicData.Instance.HistoryInitData.sn);
                joinParamJsonObj.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                joinParamJsonObj.Add("visitor_id", visitor_id);
                // A non-empty peldetra_source always sends type 3. Otherwise the checks below run
                // in order and the first match wins; for example, visitor_id "ls01" with
                // third_mark "qq" gives 13, because the LS prefix is tested first.
                if (string.IsNullOrEmpty(peldetra_source))
                {
                    // peldetra 对话来源 url 如果不为空，统一 以前的来源类型
                    // 拉取哪个网站的数据; 1代表系统默认数据库 2代表自定义 3代表会话来源数据字段 4代表移动端 12代表viber
                    // 系统保留type  1-12
                    // 自定义type  13
                    // 第三方标记 自定义type  14
                    // 渠道来源 自定义type  15
                    // 遨游通 16
                    // 客服坐席信息 17
                    // 邮箱类型 18
                    // 网站 客服端 19
                    // 华为工单 20 
                    // 数美 21  
                    // livercm 22
                    // liveragent 23
                    if (visitor_id.ToUpper().StartsWith("LS"))
                    {
                        visitor_source_type = 13.ToString();
                    }
                    else if (visitor_id.ToUpper().StartsWith("LMC"))
                    {
                        visitor_source_type = 16.ToString();
                    }
                    else if (!string.IsNullOrEmpty(third_mark) && third_mark == "qq")
                    {
                        visitor_source_type = 14.ToString();
                    }
                    else if (!string.IsNullOrEmpty(third_mark) && (third_mark == "wx" || third_mark == "WECHATAPPLET"))
                    {
                        visitor_source_type = 15.ToString();
                    }
                    else if (!string.IsNullOrEmpty(third_mark) && (third_mark == "alipay" || third_mark == "WECHATSERVICEPROVIDER"))
                    {
                        visitor_source_type = 17.ToString();
                    }
                    else if (!string.IsNullOrEmpty(third_mark) && (third_mark == "email" || third_mark == "EMAIL"))
                    {
                        visitor_source_type = 16.ToString();
                    }
                    else if (visitor_id.StartsWith("#nn_livercm#"))
                    {
                        visitor_source_type = 22.ToString();
                    }
                    else if (sid.StartsWith("#nn_liveragent#"))
                    {
                        visitor_source_type = 23.ToString();
                    }
                    else
                    {
                        // Type 1 is the fallback when no prefix or third_mark value matched.
                        visitor_source_type = 1.ToString();
                    }
                }
                else
                {
                    visitor_source_type = 3.ToString();
                }
                joinParamJsonObj.Add("type", visitor_source_type);
                // api_param carries an encoded string, not a nested object. Here the method name
                // is passed as EnString's second argument.
                joinpostJsonObj.Add("api_param", LRHistoryRecordExtend.Common.LrPoint.EnString(joinParamJsonObj.ToString(Formatting.None), "getChatVisitorArchives", LRHistoryRecordExtend.Common.EnumLrPointKey.ArchivesServer));

                string weburl = PublicData.Instance.HistoryInitData.swtArchivesServerurl + "/api/rest";
                // An exception from the post, or from parsing the reply, is caught below, and an
                // empty result string is returned.
                var result_Result = await HttpUtil.SendHttpPostAsync(weburl, joinpostJsonObj.ToString(Formatting.None));
                string postResultStr = result_Result; result_Result = null;
                // The full request and reply are written to the dev log only while logging is
                // active.
                if (TimestampHelper.IsLoggerActivity())
                {
                    Logger.AddDevLog($"打开客户类型选择界面,要请求的Url {PublicData.Instance.HistoryInitData.swtArchivesServerurl}/api/rest");
                    Logger.AddDevLog($"请求的参数 {JsonConvert.SerializeObject(joinpostJsonObj, Formatting.None)} ");
                    Logger.AddDevLog($"请求的参数 {JsonConvert.SerializeObject(joinParamJsonObj, Formatting.None)}");
                    Logger.AddDevLog($"请求结果 {postResultStr}");
                }
                if (!string.IsNullOrEmpty(postResultStr))
                {
                    // JObject.Parse throws on a body that is not JSON, which lands in the catch
                    // with result still empty.
                    var resultUserObj = JObject.Parse(postResultStr);
                    if (resultUserObj != null && resultUserObj.ContainsKey("result"))
                    {
                        // For this call, success is result "0". The reply's api_param is then
                        // decoded with the website id, and the decoded text is returned.
                        if (resultUserObj["result"].ToString() == "0")
                        {
                            result = LRHistoryRecordExtend.Common.LrPoint.DeString(resultUserObj["api_param"].ToString(), PublicData.Instance.HistoryInitData.websiteid, LRHistoryRecordExtend.Common.EnumLrPointKey.ArchivesServer);
                            Logger.AddDevLog("组装接口参数返回值=" + result);
                        }
                        else
                        {
                            // A non-success code is logged as "result" together with the raw reply
                            // text.
                            sureCode = "result";
                        }
                    }
                    else
                    {
                        sureCode = "results not found";
                    }
                }
                else
                {
                    sureCode = "post results empty";
                }
                if (!string.IsNullOrEmpty(sureCode))
                {
                    // One summary line holds the reason, the website id, the visitor id and the
                    // raw reply, separated by "##".
                    Logger.debug("请求组装接口结果集" + sureCode + " WebsiteId=" + PublicData.Instance.HistoryInitData.websiteid + "##" + visitor_id + "##" + postResultStr);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("Dal:GetVisitorNameJoinJsonStr Exception =>", ex);
            }
            return result;
        }
        /// <summary>
        /// 设置对应的用户的客户类型
        /// </summary>
        /// <param name="getModel"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public async Task<bool> HttpUpdateVisitorArchives(UpdateVisitorArchives_json_input getModel, string sid)
        {
            // Returns true only when the server answers with result "1". Every other outcome is
            // logged through sureCode and returns false.
            bool result = false;
            List<CustomerColorType> jsonArray = new List<CustomerColorType>();
            string sureCode = string.Empty;
            try
            {
                JObject joinpostJsonObj = new JObject();
                joinpostJsonObj.Add("api_method", "updateVisitorArchives");
                JObject joinParamJsonObj = new JObject();
                joinParamJsonObj.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                joinParamJsonObj.Add("sn", PublicData.Instance.HistoryInitData.sn);
                joinParamJsonObj.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                joinParamJsonObj.Add("vid", getModel.visitorid);
                // A non-empty visitortype is looked up in the configured customer type list. An
                // empty one sends empty ctype and ctypecolor, which the request carries as blank
                // values.
                if (!string.IsNullOrEmpty(getModel.visitortype))
                {
                    // 显示对应的客户类型
                    string visitorType = getModel.visitortype;
                    // 获取当前的颜色定义数据集
                    jsonArray = PublicData.Instance.HistoryInitData.customerTypeList; 
                    // The match is on the exact colorName. If no entry matches, neither ctype nor
                    // ctypecolor is added, so the request carries only the ids and adminnote.
                    var plaseObject = jsonArray.FirstOrDefault(l => l.colorName == visitorType);
                    if (plaseObject != null)
                    {
                        joinParamJsonObj.Add("ctype", plaseObject.colorName);
                        // The colour string is derived from the entry's colorIndex and is not
                        // taken from the caller.
                        joinParamJsonObj.Add("ctypecolor", PublicClass.GetVisitorTypeColorByIndex(plaseObject.colorIndex));
                    }
                }
                else
                {
                    joinParamJsonObj.Add("ctype", "");
                    joinParamJsonObj.Add("ctypecolor", "");
                }

                // adminnote is always sent, whatever happened with the type fields.
                joinParamJsonObj.Add("adminnote", getModel.remark);
                // Unlike the read call, EnString receives "api_param" as its second argument here.
                joinpostJsonObj.Add("api_param", LRHistoryRecordExtend.Common.LrPoint.EnString(joinParamJsonObj.ToString(Formatting.None), "api_param", LRHistoryRecordExtend.Common.EnumLrPointKey.ArchivesServer));

                string weburl = PublicData.Instance.HistoryInitData.swtArchivesServerurl + "/api/rest";
                var result_Result = await HttpUtil.SendHttpPostAsync(weburl, joinpostJsonObj.ToString(Formatting.None));
                string postResultStr = result_Result; result_Result = null;

                if (TimestampHelper.IsLoggerActivity())
                {
                    Logger.AddDevLog($"修改客户类型,要请求的Url {PublicData.Instance.HistoryInitData.swtArchivesServerurl}/api/rest");
                    Logger.AddDevLog($"请求的参数 {JsonConvert.SerializeObject(joinpostJsonObj, Formatting.None)} ");
                    Logger.AddDevLog($"请求的参数 {JsonConvert.SerializeObject(joinParamJsonObj, Formatting.None)}");
                    Logger.AddDevLog($"请求结果 {postResultStr}");
                }

                if (!string.IsNullOrEmpty(postResultStr))
                {
                    var resultUserObj = JObject.Parse(postResultStr);
                    if (resultUserObj != null && resultUserObj.ContainsKey("result"))
                    {
                        // For this call, success is result "1", unlike the "0" checked when
                        // reading archives.
                        if (resultUserObj["result"].ToString() == "1")
                        {
                            result = true;
                            Logger.AddDevLog("设置客户类型返回值 result=1" + result);
                        }
                        else
                        {
                            sureCode = "error request";
                        }
                    }
                    else
                    {
                        sureCode = "results not found";
                    }
                }
                else
                {
                    sureCode = "post results empty";
                }
            }
            catch (Exception ex)
            {
                // The exception text and stack trace go into sureCode, so the summary log below
                // records them with the serialized request.
                sureCode = "exception:" + ex.Message + ex.StackTrace;
                Logger.debug("Dal:SetVisitorColorName Exception =>", ex);
            }

            if (!string.IsNullOrEmpty(sureCode))
            {
                // The whole input model is serialized into the failure log, so the visitor id,
                // type and remark that were sent can be seen.
                Logger.debug("请求设置客户类型结果集" + sureCode + " WebsiteId=" + PublicData.Instance.HistoryInitData.websiteid + " request=" + Newtonsoft.Json.JsonConvert.SerializeObject(getModel));
            }
            return result;
        }
    }
}
