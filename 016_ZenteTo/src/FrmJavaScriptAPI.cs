/*
 * Gives a JavaScript-facing form methods that call a remote service and wrap each result in a
 * JObject envelope. GetServiceDomin posts a Base64-encoded JSON request carrying PublicData.LrID,
 * decodes the Base64 reply and fills shared PublicData state: ConfigWeibo, the synchronize
 * settings and Initcomplete. GetServiceDominRefresh and GetHistoryList(List<string>) do nothing
 * until Initcomplete is set, so GetServiceDomin must succeed first. Every envelope has Success set
 * to true, and a failure shows only inside Data, as OpType "Failed" with a ServiceMessage. History
 * queries go to GetLocalData.GetHistoryDataWeiboList.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenteTo.Common;
using Newtonsoft.Json.Linq;

namespace ZenteTo
{
    partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// Shared client whose Timeout and post key are set just before each request in the two
        /// domain methods.
        /// </summary>
        wwHttp http;
        /// <summary>
        /// Echoed back to the page inside the data returned by GetServiceDomin.
        /// </summary>
        public string SaveHtmlFilePath { get; set; }
        string SaveExcelFilePath;

        #region 获得Web服务主域名
        /// <summary>
        /// 获得Web服务主域名
        /// </summary>
        public JObject GetServiceDomin()
        {
            var _JSResult = new JObject();

            try
            {
                var _jsondata = new JObject();
                // The request body carries only PublicData.LrID.
                _jsondata["LrID"] = PublicData.LrID;

                http.Timeout = 0;
                // wwHttp sends synchronously (IsAsync = false)
                http.Timeout = 90;
                // wwHttp posts as a form (SetHeader("Content-type", ""))
                // The parameter value is the key from PublicData.EncryptKey() with the Base64 text
                // of the JSON request appended directly after it, with no separator.
                http.AddPostKey("dompara", PublicData.EncryptKey() + Base64Codex.Encode(_jsondata.ToString()));
                // The request goes to MainServiceURL joined directly with MainServiceDomin, and
                // the reply must be Base64 text of UTF-8 JSON, which the next lines decode.
                Object content = http.GetUrl(PublicData.MainServiceURL + PublicData.MainServiceDomin);
                string result = content.ToString();
                result = System.Text.Encoding.UTF8.GetString(Base64Codex.Decode(result));

                // A reply that parses to something other than a JSON object becomes null here and
                // takes the else branch, while text that is not valid JSON throws and ends in the
                // catch block.
                JObject _Jresult = Newtonsoft.Json.JsonConvert.DeserializeObject(result) as JObject;
                if (_Jresult != null)
                {
                    // Cleared first so that a repeated call replaces the shared list instead of
                    // appending to it.
                    PublicData.ConfigWeibo.Clear();
                    // If the reply has no ConfigWeibo key, the indexer returns null and the loop
                    // throws, which is reported through the catch block.
                    foreach (JObject item in _Jresult["ConfigWeibo"])
                    {
                        PublicData.ConfigWeibo.Add(item);
                    }

                    PublicData.SynchronizeTime = ConvertTo.ToInt(_Jresult["SynchronizeTime"]);
                    PublicData.SynchronizeCount = ConvertTo.ToInt(_Jresult["SynchronizeCount"]);

                    //管理后台返回信息处理
                    _Jresult["IsAdminPermission"] = PublicData.IsAdminPermission;
                    // Local flags are added to the server reply so that the page gets them in the
                    // same Data string.
                    _Jresult["IsNewClient"] = PublicData.IsNewClient;
                    _Jresult["IsDebug"] = PublicData.IsDebugType;
                    _Jresult["SaveHtmlFilePath"] = this.SaveHtmlFilePath;

                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _Jresult.ToString().Replace("Data", "");
                    // Set only on this success path; the refresh and history methods check this
                    // flag before doing anything.
                    PublicData.Initcomplete = true;
                }
                else
                {
                    var _fErr = new JObject();
                    _fErr["OpType"] = "Failed";
                    _fErr["ServiceMessage"] = "初始化错误，请检查配置!";
                    // Success stays true even here, so callers must read OpType inside Data to
                    // detect failure.
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _fErr.ToString().Replace("Data", "");
                }

            }
            catch (Exception ex)
            {
                var _fErr = new JObject();
                _fErr["OpType"] = "Failed";
                _fErr["ServiceMessage"] = "初始化错误，程序远程连接服务器错误，请检查配置!";
                _JSResult["Success"] = true;
                _JSResult["Data"] = _fErr.ToString().Replace("Data", "");

                // The full exception goes to the log, and the page sees only the generic message.
                Loger.ErrLog("系统初始化错误。", ex.ToString());
            }
            return _JSResult;
        }
        #endregion

        #region 定期获得Web服务主域名
        /// <summary>
        /// 定期获得Web服务主域名
        /// </summary>
        public JObject GetServiceDominRefresh()
        {
            var _JSResult = new JObject();
            try
            {

                var _json = new JObject();
                // Gate on the flag set by a successful GetServiceDomin.
                if (!PublicData.Initcomplete)
                {
                    _json["OpType"] = "Failed";
                    _json["ServiceMessage"] = "初始化错误，请检查配置!";
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _json.ToString().Replace("Data", "");
                    return _JSResult;
                }
                var _jsondata = new JObject();
                _jsondata["LrID"] = PublicData.LrID;

                http.Timeout = 0;
                // wwHttp sends synchronously (IsAsync = false)
                http.Timeout = 90;
                // wwHttp posts as a form (SetHeader("Content-type", ""))
                http.AddPostKey("dompara", PublicData.EncryptKey() + Base64Codex.Encode(_jsondata.ToString()));
                Object content = http.GetUrl(PublicData.MainServiceURL + PublicData.MainServiceDomin);
                string result = content.ToString();
                result = System.Text.Encoding.UTF8.GetString(Base64Codex.Decode(result));
                // Unlike the initial call, a good reply is passed through unchanged and updates no
                // PublicData state.
                JObject _Jresult = Newtonsoft.Json.JsonConvert.DeserializeObject(result) as JObject;
                if (_Jresult != null)
                {

                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _Jresult.ToString().Replace("Data", "");
                }
                else
                {
                    _json["OpType"] = "Failed";
                    _json["ServiceMessage"] = "请求超时!";
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _json.ToString().Replace("Data", "");
                }
            }
            catch (Exception ex)
            {
                var _json = new JObject();
                _json["OpType"] = "Failed";
                _json["ServiceMessage"] = "请求超时!";
                _JSResult["Success"] = true;
                _JSResult["Data"] = _json.ToString().Replace("Data", "");
                Loger.ErrLog("系统定期获取提名服务器错误。", ex.ToString());
            }
            return _JSResult;

        } 
        #endregion

        #region 微博任务历史处理
        /// <summary>
        /// 微博任务记录
        /// </summary>
        /// <returns></returns>
        public JObject GetHistoryList(List<string> args, bool test)
        {
            var _JSResult = new JObject();
            _JSResult["Success"] = true;
            _JSResult["Data"] = GetLocalData.GetHistoryDataWeiboList(JObject.Parse(args[1]));
            return _JSResult;

        }

        /// <summary>
        /// The request JSON is read from args[1], so the list must hold at least two items.
        /// </summary>
        public JObject GetHistoryList(List<string> args)
        {
            var _JSResult = new JObject();

            try
            {

                if (!PublicData.Initcomplete)
                {
                    var _rErr = new JObject();
                    _rErr["OpType"] = "Failed";
                    _rErr["ServiceMessage"] = "初始化错误，请检查配置!";
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _rErr.ToString().Replace("Data", "");
                    return _JSResult;

                }

                var reqObj = JObject.Parse(args[1]);
                // The stored reference points to the same object that the following lines change,
                // so LastHistoryArgs also ends up with LrID, Domain and any token fields.
                PublicData.LastHistoryArgs = reqObj;
                reqObj["LrID"] = PublicData.LrID;
                // A request without a WeiboName key makes ToString throw here, and that is
                // reported through the catch block.
                var _isnoeWeibo = string.IsNullOrEmpty(reqObj["WeiboName"].ToString());

                // Default domain, replaced by the config entry's Domain when a WeiboName is given.
                reqObj["Domain"] = PublicData.MainServiceDomin;

                if (!_isnoeWeibo)
                {
                    // Picks the ConfigWeibo entries whose WeiboName converts to an empty string,
                    // and only the first of them is used.
                    var _JsonFormat = (from c in PublicData.ConfigWeibo where ConvertTo.ToObjectString(c["WeiboName"]) == "" select c).ToArray();
                    JObject token = null;
                    if (_JsonFormat != null && _JsonFormat.Length != 0)
                    {
                        token = _JsonFormat[0];
                    }

                    // The entry must have a non-empty Token; otherwise the request is logged as a
                    // configuration error and a failure is returned without querying.
                    if (token != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(token["Token"])))
                    {
                        reqObj["Token"] = token["Token"];
                        reqObj["Domain"] = token["Domain"];
                        reqObj["Cookie"] = token["Cookie"];
                    }
                    else
                    {
                        ConfigErrLog("配置错误。", reqObj.ToString());
                        var _cfg = new JObject();
                        _cfg["OpType"] = "Failed";
                        _cfg["ServiceMessage"] = "数据请求错误，请检查配置!";
                        _JSResult["Success"] = true;
                        _JSResult["Data"] = _cfg.ToString().Replace("Data", "");
                        return _JSResult;
                    }

                }



                // A null or empty result from the local query is reported as a failure instead of
                // being sent as empty Data.
                string result = GetLocalData.GetHistoryDataWeiboList(reqObj);
               if (!string.IsNullOrEmpty(result))
                {
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = result;
                }
                else
                {
                    var _rErr = new JObject();
                    _rErr["OpType"] = "Failed";
                    _rErr["ServiceMessage"] = "数据请求错误，请检查配置!";
                    _JSResult["Success"] = true;
                    _JSResult["Data"] = _rErr.ToString().Replace("Data", "");
                }

            }
            catch (Exception ex)
            {
                var _rErr = new JObject();
                _rErr["OpType"] = "Failed";
                _rErr["ServiceMessage"] = "数据请求错误，请检查配置!";
                _JSResult["Success"] = true;
                _JSResult["Data"] = _rErr.ToString().Replace("Data", "");
                Loger.ErrLog("获取任务历史错误。", ex.ToString());
            }


            return _JSResult;
        } 
        #endregion

    }

}
