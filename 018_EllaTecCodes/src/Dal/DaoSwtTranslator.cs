/*
 * Translates text through an HTTP translation API and returns the translated lines joined by CRLF.
 * A single static method signs each request with an MD5 hash of the app id, source text, salt and
 * key, and sends it as a GET with query parameters. The app id and key can be replaced by a
 * customer-owned pair from SystemPara. Transport failures, unexpected responses and exceptions all
 * yield an empty string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public class DaoSwtTranslator
    {
        /// <summary>The host: appSettings Translator_Host (App.config: the server stand-in), else the code's own.</summary>
        static readonly string Host = System.Configuration.ConfigurationManager.AppSettings["Translator_Host"] ?? "http://api.translate.example";

        /// <summary>
        /// 百度翻译
        /// </summary>
        /// <param name="transtext">传回的源文本</param>
        /// <param name="fromlng">原语言名称</param>
        /// <param name="tolng">目标语言名称</param>
        /// <param name="swtsetting_baidutranslateid_share">未使用</param>
        /// <returns></returns>
        public static string Translator(string transtext, string fromlng, string tolng, string swtsetting_baidutranslateid_share = null)
        {
            // Every failure path returns this empty string, so callers cannot tell an error from
            // an empty translation.
            string tranStr = "";
            try
            {
                string username = "YOUR_TRANSLATE_APP_ID";
                string key = "YOUR_TRANSLATE_APP_KEY";
                // Only the first customer pair is used when the flag is set; if the dictionary is
                // empty, the built-in defaults stay in place.
                bool isUseKeHuOwnBaiduTranslateFunc = SystemPara.IsUseKeHuOwnBaiduTranslateFunc;
                if (isUseKeHuOwnBaiduTranslateFunc)
                {
                    ErrorLog.AddLogOneDay("使用客户自有百度翻译接口：" + JsonConvert.SerializeObject(SystemPara.dicKeHuOwnBaiduTranslateData.Keys));
                    bool hasUserTranslat = SystemPara.dicKeHuOwnBaiduTranslateData.Count() > 0;
                    if (hasUserTranslat)
                    {
                        var p = SystemPara.dicKeHuOwnBaiduTranslateData.First();
                        username = p.Key;
                        key = p.Value;//密钥
                    }
                }
                wwHttp http = new wwHttp();
                http.PostMode = 1;
                http.HandleCookies = false;
                http.KeepAlive = false;
                // Takes the first 10 digits of the tick count, e.g. 638400012345678901 gives
                // "6384000123".
                var salt = DateTime.Now.Ticks.ToString().Substring(0, 10);
                // The sign uses the raw text, while the URL carries the encoded text.
                string target = username + transtext + salt + key;
                string targetEncrypt = EllaTec.Codes.Common.SwtHost.LREncrypt.GetMD5(target);

                string url = string.Format(Host + "/api/translateAndAppend?appId={0}&salt={1}&q={2}&from={3}&to={4}&sign={5}", username, salt, HttpUtility.UrlEncode(transtext), fromlng, tolng, targetEncrypt);
                string resultStr = http.GetUrl(url);

                if (http.Error)
                {
                    ErrorLog.AddLog("百度翻译请求失败：" + http.ErrorMsg);
                    return tranStr;
                }

                // A cheap substring check that skips JSON parsing for error replies.
                if (resultStr.Contains("trans_result") && resultStr.Contains("dst"))
                {
                    JObject jobj = resultStr.ToJObject(false);
                    if (jobj != null && jobj["trans_result"].ToObjectString().IsNotEmpty())
                    {
                        JArray listArr = BelnoRix.ToJArray(jobj["trans_result"].ToObjectString(), false);
                        if (listArr != null && listArr.Count > 0)
                        {
                            for (int i = 0; i < listArr.Count; ++i)
                            {
                                // Each result segment becomes one line. Two segments "a" and "b"
                                // give "a\r\nb\r\n" here.
                                tranStr += listArr[i]["dst"].ToString() + "\r\n";
                            }
                        }
                    }
                }

                if (tranStr.IsNotEmpty())
                {
                    // After the trim, "a\r\nb\r\n" becomes "a\r\nb".
                    tranStr = tranStr.TrimEnd('\n').TrimEnd('\r');
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and whatever text was built before it is
                // returned.
                Codes.Common.ErrorLog.AddErrorLog(ex, "DaoSwtTranslator.Translator");
            }
            return tranStr;
        }
    }
}
