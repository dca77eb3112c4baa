/*
 * Two script-callable handlers that each read a JSON session string from args[1], match its
 * CompanyUID against the PublicData.ConfigWeibo entries, and return a JObject holding a status and
 * a retdata string. SetStatisticsData gzip-compresses and URL-encodes the posted JSON and sends it
 * through the shared http client to a URL built from PublicData.SetStatusStatisticsData and the
 * matched entry's SysPrivateNo. It then decompresses the reply and passes it to
 * UpdateLocalStatisticsData. GetStatisticsData builds a query from PublicData.LrID and selected
 * session fields and reads the answer from GetLocalData. Both stop early when
 * PublicData.Initcomplete is false, and they report failures as result/message objects instead of
 * throwing.
 */
namespace ZenteTo
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;
    using ZenteTo.Common;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Linq;

    internal partial class FrmJavaScriptAPI
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object SetStatisticsData(List<string> args)
        {
            JObject retJo = new JObject();
            // Status stays "ok" on every path of this method, failures included, so callers must
            // read the result inside retdata.
            retJo["status"] = "ok";
            try
            {
                if (!PublicData.Initcomplete)
                {
                    JObject jObj = new JObject();
                    jObj["result"] = "failed";
                    jObj["message"] = "系统初始化失败";
                    retJo["status"] = "ok";
                    // Every double quote is removed from the serialized failure object, so retdata
                    // holds the object text without quotes. Each failure path below does the same.
                    retJo["retdata"] = jObj.ToString().Replace("\"", "");
                    return retJo;
                }
                // A missing CompanyUID makes the indexer return null and ToString throw. An args
                // list shorter than two also throws. Both are caught below and returned as a
                // failed message.
                JObject jo = JObject.Parse(args[1]);
                var companyUID = jo["CompanyUID"].ToString();
                JObject configJo = null;
                // When several entries share the CompanyUID, only the first is used.
                JObject[] fj = PublicData.ConfigWeibo.Where(c => ConvertTo.ToObjectString(c["CompanyUID"]) == companyUID).ToArray();
                if (fj != null && fj.Length > 0)
                {
                    configJo = fj[0];
                }
                // A matching entry with an empty uid is treated the same as no entry. It is logged
                // through ConfigErrLog under the "ok" tag.
                if (configJo == null || string.IsNullOrEmpty(ConvertTo.ToObjectString(configJo["uid"])))
                {
                    ConfigErrLog("ok", jo.ToString());
                    JObject jObj = new JObject();
                    jObj["result"] = "failed";
                    jObj["message"] = "读取配置信息出错，请重新检查";
                    retJo["retdata"] = jObj.ToString().Replace("\"", "");
                    return retJo;
                }

                // Backslashes and newlines are removed before compressing. The compressed text is
                // URL-encoded because it travels as a form post value.
                var postData = HttpUtility.UrlEncode(GzipHelper.GZipCompressString(jo.ToString().Replace("\\", "").Replace("\n", "")));
                ((HistoryRecord.Common.Http.wwHttp)this.http).PostMode = 0;
                ((HistoryRecord.Common.Http.wwHttp)this.http).KeepAlive = false;
                ((HistoryRecord.Common.Http.wwHttp)this.http).Timeout = 90;
                ((HistoryRecord.Common.Http.wwHttp)this.http).AddPostKey("LoginMessage", "");
                ((HistoryRecord.Common.Http.wwHttp)this.http).AddPostKey("LoginMessage", postData);
                // The matched entry's SysPrivateNo fills the placeholder in the
                // SetStatusStatisticsData format string. The returned string is then
                // gzip-decompressed before it is checked.
                string responseHtml = ((HistoryRecord.Common.Http.wwHttp)this.http).GetUrl(string.Format((string)PublicData.SetStatusStatisticsData, (object)configJo["SysPrivateNo"].ToString()));
                responseHtml = GzipHelper.GZipDecompressString(responseHtml);
                if (!string.IsNullOrEmpty(responseHtml))
                {
                    retJo["retdata"] = responseHtml;
                    // Only a non-empty reply is stored locally, together with the original request
                    // object.
                    UpdateLocalStatisticsData(jo, responseHtml);
                }
                else
                {
                    JObject jObj = new JObject();
                    jObj["result"] = "failed";
                    jObj["message"] = "上报失败";
                    retJo["retdata"] = jObj.ToString().Replace("\"", "");
                }
            }
            catch (Exception e)
            {
                JObject jObj = new JObject();
                jObj["result"] = "failed";
                // The exception text is passed straight back to the caller.
                jObj["message"] = e.Message;
                retJo["retdata"] = jObj.ToString().Replace("\"", "");
            }
            return retJo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object GetStatisticsData(List<string> args)
        {
            JObject retJo = new JObject();
            try
            {
                if (!PublicData.Initcomplete)
                {
                    JObject jObj = new JObject();
                    jObj["result"] = "failed";
                    jObj["message"] = "系统初始化失败";
                    // This method uses status "fz" on every path, failures included.
                    retJo["status"] = "fz";
                    retJo["retdata"] = jObj.ToString().Replace("\"", "");
                    return retJo;
                }
                JObject jsessionmsg = JObject.Parse(args[1]);
                JObject jo = new JObject();
                jo["lrID"] = (string)PublicData.LrID;
                jo["CompanyUID"] = jsessionmsg["CompanyUID"];
                // The config lookup and check run only when CompanyUID differs from the all-zero
                // GUID. For that one value the local read goes ahead without a config entry.
                if (!ConvertTo.ToObjectString(jo["CompanyUID"]).Equals("00000000-0000-0000-0000-000000000000"))
                {
                    JObject configJo = null;
                    JObject[] fj = PublicData.ConfigWeibo.Where(c => ConvertTo.ToObjectString(c["CompanyUID"]) == ConvertTo.ToObjectString(jsessionmsg["CompanyUID"])).ToArray();
                    if (fj != null && fj.Length > 0)
                    {
                        configJo = fj[0];
                    }
                    if (configJo == null || string.IsNullOrEmpty(ConvertTo.ToObjectString(configJo["uid"])))
                    {
                        ConfigErrLog("fz", jsessionmsg.ToString());
                        JObject jObj = new JObject();
                        jObj["result"] = "failed";
                        jObj["message"] = "读取配置信息出错，请重新检查";
                        retJo["status"] = "fz";
                        retJo["retdata"] = jObj.ToString().Replace("\"", "");
                        return retJo;
                    }
                }
                jo["wxid"] = jsessionmsg["wxid"];
                jo["articleID"] = jsessionmsg["articleID"];
                jo["mid"] = jsessionmsg["mid"];
                jo["appID"] = jsessionmsg["appID"];
                // The query object combines LrID, CompanyUID and the four session fields copied
                // above.
                string r = GetLocalData.GetStatisticsData(jo);
                if (!string.IsNullOrEmpty(r))
                {
                    retJo["status"] = "fz";
                    // Double quotes are stripped from the local result as well as from failure
                    // objects.
                    retJo["retdata"] = r.Replace("\"", "");
                }
                else
                {
                    JObject jObj = new JObject();
                    jObj["result"] = "failed";
                    jObj["message"] = "上报失败";
                    retJo["status"] = "fz";
                    retJo["retdata"] = jObj.ToString().Replace("\"", "");
                }
            }
            catch (Exception e)
            {
                JObject r = new JObject();
                r["result"] = "failed";
                // Unlike SetStatisticsData, this method returns a fixed message and sends the
                // exception text to the error log instead.
                r["message"] = "获取统计出错";
                retJo["status"] = "fz";
                retJo["retdata"] = r.ToString().Replace("\"", "");
                Loger.ErrLog("getStatisticsData", e.Message);
            }
            return retJo;
        }
    }
}
