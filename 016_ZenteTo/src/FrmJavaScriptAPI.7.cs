/*
 * These handlers each take a string list whose second item is a JSON payload, and they return a
 * JObject whose "result" names the handler and whose "data" holds either the server's decompressed
 * reply text or a locally built JSON error string with "status" and "msg". SetCustomerInfo,
 * ArticlesManage and WeiboDetailInfoConfig check the payload against an entry in
 * PublicData.ConfigWeibo that supplies the target host. They then gzip the payload into a "data"
 * form field and post it through a wwHttp client, and gunzip the reply. ConfigErrLog records the
 * payload and the loaded config when that check fails, and WriteLog passes script messages to the
 * logger.
 */
using HistoryRecord.Common.Http;
using ZenteTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using static ZenteTo.Common.ConvertTo;
using static ZenteTo.Common.GzipHelper;
using ZenteTo.Common;
namespace ZenteTo
{
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// 上传客户资料
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object SetCustomerInfo(List<string> args)
        {
            JObject ret = new JObject();
            try
            {
                ret["result"] = "SetCustomerInfo";
                // Only args[1] is read; text that is not JSON, or any missing field used below,
                // throws and ends in the catch, which reports "参数错误".
                JObject argsData = JObject.Parse(args[1]);
                // An empty "content" marks the caller as a visitor; a missing "content" key gives
                // null here, so ToString throws and the catch handles it.
                bool IsVisitor = string.IsNullOrEmpty(argsData["content"].ToString());
                JObject SetCustomerInfoAPI = null;
                // The client id from PublicData.LrID is stamped into the payload before it is both
                // uploaded and, on success, saved locally.
                argsData["lrClient"] = (string)PublicData.LrID;
                //判断游客
                if (string.IsNullOrEmpty(argsData["jsessionmsg"]["nickname"].ToString()))
                {
                    argsData["jsessionmsg"]["nickname"] = "游客";
                }
                // Only non-visitors look up the config entry whose TYPE is "SetCustomerInfoAPI";
                // the first match is used, and an entry with no tidlistId counts the same as no
                // entry.
                if (!IsVisitor)
                {
                    JObject[] jobjs = PublicData.ConfigWeibo.Where(w => w["TYPE"].ToString().Equals("SetCustomerInfoAPI")).ToArray();
                    if (jobjs != null && jobjs.Length > 0)
                    {
                        SetCustomerInfoAPI = jobjs[0];
                    }
                    if (SetCustomerInfoAPI != null && !string.IsNullOrEmpty(ZenteTo.Common.ConvertTo.ToObjectString(SetCustomerInfoAPI["tidlistId"])))
                    {
                        // The entry's accountId overwrites whatever accountId the caller sent.
                        argsData["accountId"] = SetCustomerInfoAPI["accountId"];
                    }
                    else
                    {
                        // The payload and the whole loaded config are logged so a failed lookup
                        // can be compared against what was loaded.
                        ConfigErrLog("SetCustomerInfo", argsData.ToString());
                        JObject json1 = new JObject();
                        json1["status"] = "error";
                        json1["msg"] = "监测参数配置错误";
                        ret["result"] = "SetCustomerInfo";
                        // Any backslashes are stripped from the serialized error so the caller
                        // receives plain JSON text.
                        ret["data"] = json1.ToString().Replace("\\", "");
                        return ret;
                    }
                }

                // The "<br>" and "<br />" tags are removed from the JSON text before it is
                // gzip-compressed into a string and sent as the "data" field, next to an empty
                // "file" field.
                String JJson = GzipHelper.GZipCompressString(argsData.ToString().Replace("<br>", "").Replace("<br />", ""));
                http.PostMode = 0;
                http.KeepAlive = false;
                http.Timeout = 90;
                http.AddPostKey("file", "");
                http.AddPostKey("data", JJson);
                // PublicData.SetCustomerInfoAPI is a format template whose {0} receives the
                // entry's IP; the formatted URL is URL-decoded before the request.
                string result = http.GetUrl(HttpUtility.UrlDecode(string.Format(PublicData.SetCustomerInfoAPI, SetCustomerInfoAPI["IP"].ToString())));
                result = GzipHelper.GZipDecompressString(result);
                // An empty reply after decompression is reported as "网络故障" rather than passed
                // through.
                if (!string.IsNullOrEmpty(result))
                {
                    ret["data"] = result;
                    JObject jb = JObject.Parse(result);
                    // Only a "success" status updates the local customer record, and only new
                    // clients also update the visitor archive; other statuses are returned
                    // unchanged in "data". A reply lacking "status" throws, and the catch then
                    // replaces the "data" already set.
                    if (jb["status"].ToString().Equals("success"))
                    {
                        GetLocalData.UpdateCustomerInfo(argsData);
                        if (PublicData.IsNewClient) UpdateVisitorArchives(argsData);
                    }
                }
                else
                {
                    JObject json2 = new JObject();
                    json2["status"] = "error";
                    json2["msg"] = "网络故障";
                    ret["data"] = json2.ToString().Replace("\\", "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, lookup or the request, yields the same
                // "参数错误" error, and the full exception text is logged.
                JObject json3 = new JObject();
                json3["status"] = "error";
                json3["msg"] = "参数错误";
                ret["result"] = "SetCustomerInfo";
                ret["data"] = json3.ToString().Replace("\\", "");
                ZenteTo.Common.Loger.ErrLog("接口[SetCustomerInfo]调用错误", ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 文章管理
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject ArticlesManage(List<string> args)
        {
            JObject ret = new JObject();
            ret["result"] = "ArticlesManage";
            try
            {
                // A local client is created here and shadows the class-level http object, so the
                // file keys added below go only onto this request.
                wwHttp http = new wwHttp();
                JObject jsessionmsg = JObject.Parse(args[1]);
                // This default is never sent: either the config entry's IP replaces it or the
                // method returns first.
                string weiboHost = (string)PublicData.MainServiceDomin;
                JObject jobj_articlesManage = null;
                // Unlike SetCustomerInfo, the entry is matched on SIGN rather than TYPE.
                JObject[] jobjs = PublicData.ConfigWeibo.Where(w => w["SIGN"].ToString().Equals("articlesManage")).ToArray();
                if (jobjs != null && jobjs.Length > 0)
                {
                    jobj_articlesManage = jobjs[0];
                }
                if (jobj_articlesManage != null && !string.IsNullOrEmpty(ZenteTo.Common.ConvertTo.ToObjectString(jobj_articlesManage["tidlistId"])))
                {
                    weiboHost = jobj_articlesManage["IP"].ToString();
                }
                else
                {
                    ConfigErrLog("ArticlesManage", jsessionmsg.ToString());
                    JObject json = new JObject();
                    json["status"] = "error";
                    json["msg"] = "监测参数配置错误";
                    ret["data"] = json.ToString().Replace("\\", "");
                    return ret;
                }
                http.PostMode = 2;
                http.KeepAlive = false;
                http.Timeout = 300;
                http.AddPostKey("file", "");
                var type = jsessionmsg["articleType"].ToString();
                // For "weixin" and "weixinShare" articles, cdnNo becomes the form key and
                // uploadName is treated as base64 image data. If the upload is accepted,
                // uploadName is replaced by that key. For example, with cdnNo "a1" and valid
                // base64 data, a temp file is posted under "a1" and uploadName becomes "a1".
                if (type.Equals("weixin") || type.Equals("weixinShare"))
                {
                    string src = jsessionmsg["jsessionmsg"]["cdnNo"].ToString();
                    string srcFileName = jsessionmsg["jsessionmsg"]["files"]["uploadName"].ToString();
                    bool isOk = PostImageFile(src, srcFileName, http);
                    if (isOk)
                    {
                        jsessionmsg["jsessionmsg"]["files"]["uploadName"] = src;
                    }
                }

                string JJson = jsessionmsg.ToString().Replace("<br>", "").Replace("<br />", "");
                // Every type except "sina" has its HTML tags stripped by ReplaceHtmlTag in mode 0;
                // "sina" keeps its markup apart from the line breaks removed above.
                if (type != "sina")
                {
                    JJson = CommonClass.ReplaceHtmlTag(JJson, 0);
                }
                // Here the compressed text is also URL-encoded before it is added, unlike the
                // other handlers.
                var zipStr = System.Web.HttpUtility.UrlEncode(GzipHelper.GZipCompressString(JJson));
                http.AddPostKey("data", zipStr);
                string result = http.GetUrl(HttpUtility.UrlDecode(string.Format(PublicData.ArticlesManageAPI, weiboHost)));
                result = GzipHelper.GZipDecompressString(result);
                if (!string.IsNullOrEmpty(result))
                {
                    // The reply is returned as it stands, with no status check and no local
                    // update.
                    ret["data"] = result;
                }
                else
                {
                    JObject json = new JObject();
                    json["status"] = "error";
                    json["msg"] = "网络故障";
                    ret["data"] = json.ToString().Replace("\\", "");
                }
            }
            catch (Exception ex)
            {
                JObject json = new JObject();
                json["status"] = "error";
                json["msg"] = "参数错误";
                ret["data"] = json.ToString().Replace("\\", "");
                ZenteTo.Common.Loger.ErrLog("接口[ArticlesManage]调用错误", ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 判断图片数据，上传图片文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="imgData"></param>
        /// <param name="httpHandler"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PostImageFile(string key, string imgData, wwHttp httpHandler)
        {
            bool result = false;
            //判断是不是合法的图片二进制串
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(imgData) && IsValidBase64Data(imgData))
            {
                // The image data is written to a temp file and its path is posted under the key;
                // true is returned whenever validation passed, without checking the save.
                string tempImgFilePath = SaveTempImgFile(key, imgData);
                httpHandler.AddPostKey(key, tempImgFilePath);
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 记录接口参数
        /// </summary>
        /// <param name="method"></param>
        /// <param name="argsValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigErrLog(string method, string argsValue)
        {
            // Each line is written as an error entry with empty content, between begin and end
            // markers that carry the handler name.
            ZenteTo.Common.Loger.ErrLog("Config_" + method + "_Begin", "");
            ZenteTo.Common.Loger.ErrLog("Config_Args:" + argsValue, "");
            foreach (var item in PublicData.ConfigWeibo)
            {
                ZenteTo.Common.Loger.ErrLog("Config_Item:" + item.ToString(), "");
            }
            ZenteTo.Common.Loger.ErrLog("Config_" + method + "_End", "");
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteLog(List<string> args)
        {
            // This method has no exception handling, so bad JSON or a missing level, title or
            // content field throws to the caller.
            JObject jsessionmsg = JObject.Parse(args[1]);
            string level = jsessionmsg["level"].ToString();//Debug,ErrLog
            string title = jsessionmsg["title"].ToString();
            string content = jsessionmsg["content"].ToString();
            // Only the exact, case-sensitive "ErrLog" goes to the error log; any other level,
            // including unknown ones, goes to Debug.
            if (level.Equals("ErrLog"))
            {
                ZenteTo.Common.Loger.ErrLog(title, content);
            }
            else
            {
                ZenteTo.Common.Loger.Debug(title, content);
            }
        }

        /// <summary>
        /// 微博文章详细
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal JObject WeiboDetailInfoConfig(List<string> args)
        {
            JObject ret = new JObject();
            try
            {
                ret["result"] = "WeiboDetailInfoConfig";
                // Requests are refused with "尚未完成初始化" until PublicData.Initcomplete is set.
                if (!PublicData.Initcomplete)
                {
                    JObject jsonObj1 = new JObject();
                    jsonObj1["status"] = "error";
                    jsonObj1["msg"] = "尚未完成初始化";
                    ret["data"] = jsonObj1.ToString().Replace("\\", "");
                    return ret;
                }

                JObject jsessionmsg = JObject.Parse(args[1]);
                // The caller chooses the host, but it is accepted only if some config entry's IP
                // equals it exactly as a case-sensitive string.
                string weiboHost = jsessionmsg["weiboRequestData"]["IP"].ToString();
                if (!PublicData.ConfigWeibo.Any(w => weiboHost.Equals(ZenteTo.Common.ConvertTo.ToObjectString(w["IP"]))))
                {
                    ConfigErrLog("WeiboDetailInfoConfig", jsessionmsg.ToString());
                    JObject jsonObj2 = new JObject();
                    jsonObj2["status"] = "error";
                    jsonObj2["msg"] = "监测参数配置错误";
                    ret["data"] = jsonObj2.ToString().Replace("\\", "");
                    return ret;
                }

                JObject requestData = new JObject();
                // Only lrClient, tidlistId, collectType, accountId and the inner jsessionmsg are
                // forwarded; any other fields in weiboRequestData are dropped.
                JObject jsonObj = new JObject();
                jsonObj["lrClient"] = (string)PublicData.LrID;
                jsonObj["tidlistId"] = jsessionmsg["weiboRequestData"]["tidlistId"];
                jsonObj["collectType"] = jsessionmsg["weiboRequestData"]["collectType"];
                jsonObj["accountId"] = jsessionmsg["weiboRequestData"]["accountId"];
                jsonObj["jsessionmsg"] = jsessionmsg["jsessionmsg"];
                http.PostMode = 0;
                http.KeepAlive = false;
                http.Timeout = 90;
                http.AddPostKey("file", "");
                http.AddPostKey("data", GzipHelper.GZipCompressString(jsonObj.ToString()));
                // Unlike the other handlers, this URL is used without URL-decoding.
                string result = http.GetUrl(string.Format(PublicData.WeiboDetailInfoConfigURL, weiboHost));
                result = GzipHelper.GZipDecompressString(result);
                if (!string.IsNullOrEmpty(result))
                {
                    ret["data"] = result;
                }
                else
                {
                    JObject jsonObj1 = new JObject();
                    jsonObj1["status"] = "error";
                    jsonObj1["msg"] = "网络故障";
                    ret["data"] = jsonObj1.ToString().Replace("\\", "");
                }
            }
            catch (Exception ex)
            {
                JObject jsonObj = new JObject();
                jsonObj["status"] = "error";
                jsonObj["msg"] = "参数错误";
                ret["data"] = jsonObj.ToString().Replace("\\", "");
                // Only the exception message is logged here, not the full exception text.
                ZenteTo.Common.Loger.ErrLog("接口[WeiboDetailInfoConfig]调用错误", ex.Message);
            }
            return ret;
        }
    }
}
