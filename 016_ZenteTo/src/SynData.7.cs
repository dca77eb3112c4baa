/*
 * Checks every configured station for pending data synchronisation and applies the result to the
 * local SQLite database. For each station ID, CheckSynData builds a check payload, gzip-compresses
 * it, posts it to that station's URL and keeps each decompressed reply marked successful. If at
 * least one reply is kept, it flags that new data is pending, resets the check timer and passes
 * the replies to DealCheckSynDatas. DealCheckSynDatas matches each configuration entry to its
 * reply by station ID and processes the listed tables in parallel.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZenteTo.Common;
using ZenteTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ZenteTo
{
    partial class SynData
    {
        /// <summary>
        /// 检查数据同步信息
        /// </summary>
        public void CheckSynData()
        {
            var checkSyncDatas = new List<JObject>();
            // Stations run one after another, and each has its own try block, so a failure on one
            // station is logged and the loop moves on to the next.
            PublicData.stationID.ForEach(stationID =>
            {
                try
                {
                    // An empty payload means there is nothing to check for this station, so no
                    // request is sent.
                    var _jsonStr = this.GetCheckSynData(stationID);
                    if (string.IsNullOrEmpty(_jsonStr))
                    {
                        return;
                    }
                    var _http = new wwHttp();
                    _http.PostMode = 0;
                    _http.KeepAlive = false;
                    _http.Timeout = 600;
                    _http.AddPostKey("<str 1564>", "");
                    _http.AddPostKey("jsonStr", GzipHelper.GZipCompressString(_jsonStr));
                    // The target URL comes from the configuration entry whose stationID matches. A
                    // station with no entry or no stationUrl is skipped.
                    var configWeibo = PublicData.ConfigWeibo.FirstOrDefault(x => x["stationID"].ToString().Equals(stationID));
                    if (configWeibo == null || string.IsNullOrEmpty(ConvertTo.ToObjectString(configWeibo["stationUrl"])))
                    {
                        return;
                    }
                    var stationUrl = ConvertTo.ToObjectString(configWeibo["stationUrl"]);
                    if (string.IsNullOrEmpty(stationUrl))
                    {
                        return;
                    }
                    var _jsonRes = _http.GetUrl(string.Format(PublicData.CheckIsNeedSynchronizeSqliteDBData, stationUrl));
                    if (string.IsNullOrEmpty(_jsonRes))
                    {
                        return;
                    }
                    // The reply is gzip-compressed like the request, so it is decompressed before
                    // it is parsed.
                    _jsonRes = GzipHelper.GZipDecompressString(_jsonRes);
                    var jObj = (JsonConvert.DeserializeObject(_jsonRes) as JObject);
                    if (jObj["success"].ToString().Equals("true"))
                    {
                        checkSyncDatas.Add(jObj);
                    }
                }
                catch (Exception ex)
                {
                    Loger.ErrLog("检查数据同步信息发生异常:", ex.ToString());
                }
            });
            // The flag and the timer reset happen only when some station replied with success.
            // Otherwise the earlier state stays unchanged.
            if (checkSyncDatas.Count > 0)
            {
                PublicData.haveNewSyntToLocal = true;
                this.CheckTimerCount = this.InitSynTimeOut;
                this.DealCheckSynDatas(checkSyncDatas);
            }
        }

        private void DealCheckSynDatas(List<JObject> checkData)
        {
            var dac = new DataAccessSqlite();
            PublicData.ConfigWeibo.ForEach(weiboItem =>
            {
                var stationID = weiboItem["stationID"].ToString();
                // A configuration entry is processed only if a reply exists for its station and
                // all four of its flags hold the required value.
                var checkObj = checkData.FirstOrDefault(x => x["stationID"].ToString().Equals(stationID));
                var uid = weiboItem["<str 4064>"].ToString();
                if (checkObj != null
                    && weiboItem["<str 208264>"].ToString() == "<str 2026>"
                    && weiboItem["<str 208288>"].ToString() == "<str 2026>"
                    && weiboItem["<str 208322>"].ToString() == "<str 2026>"
                    && weiboItem["<str 208350>"].ToString() == "<str 2026>")
                {
                    // The SQL statement runs and the schema is reloaded before any table is
                    // handled. All parallel table tasks then share this one access object.
                    dac.ExecuteSql("<str 208376>");
                    dac.GetDBStructure();
                    Parallel.ForEach(PublicData.DBTableNames, TbName =>
                    {
                        CalcProcess("准备处理本地数据库差异化数据", 3.0, PublicData.ConfigWeibo.Count * PublicData.DBTableNames.Count);
                        // The reply's entry for this uid lists the tables with changes. Tables
                        // missing from that list are skipped.
                        var isExists = checkObj["<str 23196>"].First(x => x["<str 4268>"].ToString().Equals(uid))["<str 23180>"].Any(tb => tb["<str TbName>"].ToString().Equals(TbName));
                        if (!isExists)
                        {
                            return;
                        }
                        var state = checkObj["<str 23196>"].First(x => x["<str 4268>"].ToString().Equals(uid))["<str 23180>"].First(tb => tb["<str TbName>"].ToString().Equals(TbName))["<str 208690>"].ToString();
                        // A table whose state equals this value needs no work and is skipped.
                        if (state.Equals("<str 2020>"))
                        {
                            return;
                        }
                        var sModel = new SynchronizeDataModel();
                        sModel.DASqlite = dac;
                        sModel.TbName = TbName;
                        sModel.ConfigInfo = weiboItem;
                        // ExecuteState starts as false before DealDataIntoDB handles the table.
                        sModel.ExecuteState = false;
                        DealDataIntoDB(sModel);
                    });
                }
            });
        }
    }
}
