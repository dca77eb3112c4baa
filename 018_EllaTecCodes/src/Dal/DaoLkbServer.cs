/*
 * Wraps the HTTP calls this program makes to one remote server, whose base address comes from
 * SystemPara.SWT_LKB_SERVER_HOST plus a fixed handler path per call. Each public method builds a
 * small JSON body, posts it, parses the reply with BelnoRix and treats a true "result" field as
 * success. SendMessage first uploads any image through UploadConsultFromImage and rewrites the
 * message to point at the returned address before forwarding it. Failures are written to ErrorLog
 * and never thrown, so callers see only a false, a null or an empty outcome.
 */
using System;
using System.Linq;
using System.Text;
using EllaTec.Codes.Common;
using System.IO;
using System.Net;
using EllaTec.Codes.Http;
using Newtonsoft.Json;
using EllaTec.Codes.Model;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using Dapper;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Stateless helper: every member is static and each call creates its own CookieContainer, so
    /// no session carries over between requests.
    /// </summary>
    public class DaoLkbServer
    {
        public const string ReceiveBaiduAIRobotResponseDataUrl = "http://qa.example/Api/BaiduAIResponseDataForTuoGuanRobot.ashx";

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static bool SendMessage(JObject jo)
        {
            // Stays false unless the proxy answers with a true "result", so every failure path
            // returns false.
            bool result = false;
            // Counts attempts, giving at most three. An attempt is spent when either the image
            // upload or the final post fails.
            int count = 0;
            try
            {
                string siteID = BelnoRix.ToObjectString(jo["site_id"]);
                while (count < 3)
                {
                    // Read again on each pass. For type 2, data.url holds a local image path; for
                    // type 1, data itself holds a path or a base64 data URI; any other type is
                    // sent with no upload.
                    int msgType = BelnoRix.ToInt(jo["msg_type"]);
                    if (msgType == 2)
                    {
                        string uploadData = UploadConsultFromImage(siteID, BelnoRix.ToObjectString(jo["data"]["url"]));
                        JObject jo_upload = BelnoRix.ToJObject(uploadData, true);
                        if (!BelnoRix.ToBool(jo_upload["result"]))
                        {
                            ErrorLog.AddLog("UploadConsultFromImage||" + uploadData);
                            count = count + 1;
                            continue;
                        }
                        // The server returns an app-relative path; dropping "~/" and prefixing the
                        // host turns "~/up/a.png" into HOST + "up/a.png".
                        jo["data"]["url"] = SystemPara.SWT_LKB_SERVER_HOST + jo_upload["url"].ToString().Replace("~/", "");
                    }
                    else if (msgType == 1)
                    {
                        string imagePath = BelnoRix.ToObjectString(jo["data"]);
                        // An inline data URI has no file to upload, so it is first written to a
                        // temporary .png named with a fresh GUID.
                        if (imagePath.Contains("data:") && imagePath.Contains(";base64,"))
                        {
                            imagePath = SwtLRDataPathHelper.GetTempImagePath(siteID) + StringUtil.GetNewGuid() + ".png";
                            ImageUtil.SaveBase64Image(imagePath, BelnoRix.ToObjectString(jo["data"]));
                        }
                        string uploadData = UploadConsultFromImage(siteID, imagePath);
                        JObject jo_upload = BelnoRix.ToJObject(uploadData, true);
                        if (!BelnoRix.ToBool(jo_upload["result"]))
                        {
                            ErrorLog.AddLog("UploadConsultFromImage||" + uploadData);
                            count = count + 1;
                            continue;
                        }
                        jo["data"] = SystemPara.SWT_LKB_SERVER_HOST + jo_upload["url"].ToString().Replace("~/", "");
                    }

                    // Runs for every message type just before sending: expression images become
                    // codes and any remaining "data:image" prefix becomes "lrimg:image".
                    jo["data"] = StringUtil.ReplaceSwtExpressionImageToCode(BelnoRix.ToObjectString(jo["data"])).Replace("data:image", "lrimg:image");

                    string url = SystemPara.SWT_LKB_SERVER_HOST + "Api/SwtProxy.ashx";
                    string responseData = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                    // An empty reply is not logged but still spends an attempt.
                    if (!BelnoRix.IsEmpty(responseData))
                    {
                        JObject jo_response = BelnoRix.ToJObject(responseData, true);
                        if (BelnoRix.ToBool(jo_response["result"]))
                        {
                            result = true;
                            break;
                        }
                        ErrorLog.AddLog("SendMessage||" + responseData);
                    }
                    count = count + 1;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a file error raised by UploadConsultFromImage, ends all
                // remaining retries and returns false.
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.SendMessage");
            }

            return result;
        }

        /// <summary>
        /// Takes the parameter as an object holding JSON text, and returns early without a request
        /// when it does not parse or when no pool item exists for the site and kf_id.
        /// </summary>
        public static void InitLKBAuthData(object para)
        {
            string result = "";
            try
            {
                JObject jo_para = BelnoRix.ToJObject(BelnoRix.ToObjectString(para), false);
                if (jo_para == null)
                {
                    return;
                }
                string siteid = jo_para["site_id"].ToString();
                string kfid = jo_para["kf_id"].ToString();
                JObject jo = new JObject {
                    { "site_id", siteid }
                };
                // The pool item is fetched before the request, so its settings can be updated once
                // the auth data comes back.
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, kfid);
                if (item == null)
                {
                    return;
                }
                string url = SystemPara.SWT_LKB_SERVER_HOST + "Api/SwtProxyForAuthData.ashx";
                result = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 5000);
                JObject jo_result = BelnoRix.ToJObject(result, true);
                if (BelnoRix.ToBool(jo_result["result"]))
                {
                    string authData = jo_result["authdata"].ToString();
                    // The auth data arrives encoded and is decoded with the upper-cased site id
                    // and the OldSwtKey selector before it is parsed as JSON.
                    string authJson = LrPoint.DeString(authData, siteid.ToUpper(), EnumLrPointKey.OldSwtKey);
                    JObject jo_auth = BelnoRix.ToJObject(authJson, false);
                    // Missing "setting" or "support_type" fields throw inside this inner block and
                    // are only logged. Any earlier failure is caught by the outer handler instead.
                    try
                    {
                        string supportType = BelnoRix.ToObjectString(jo_auth["setting"]["support_type"]);
                        // Only adds the flag when it is absent, so an existing SupportLkbQRCode
                        // value is never overwritten. The flag is stored as the string
                        // true.ToString(), that is "True".
                        if (supportType == "consultFrom" && !item.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.SupportLkbQRCode))
                        {
                            item.SwtSettingInfo.SetSwtKeySettingsInfo(EnumSwtSettingParaKey.SupportLkbQRCode, true.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "DaoLkbServer.InitLKBAuthData");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.InitLKBAuthData");
            }
        }

        /// <summary>
        /// 回访
        /// </summary>
        public static bool CallBackUser(string siteid, string qaid, string pushid, string cid, string brand, string title, string content, out string errormsg)
        {
            // Returns true only when the reply's "result" is true. Otherwise errormsg carries the
            // best available reason.
            bool result = false;
            errormsg = "";
            try
            {
                JObject jo = new JObject {
                            {"site_id", siteid},
                            {"cid", cid},
                            {"title", title},
                            {"content", content},
                            {"brand_code", brand},
                            {"qaid", qaid},
                            {"pushid", pushid}
                        };

                string url = SystemPara.SWT_LKB_SERVER_HOST + "Api/SwtProxyWWWCallBack.ashx";
                string backjson = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                if (BelnoRix.IsEmpty(backjson))
                {
                    // Parsing still continues after an empty reply. A "message" field from the
                    // parsed reply, if present, replaces this text.
                    errormsg = "请求返回的格式不正确";
                }
                JObject jo_back = BelnoRix.ToJObject(backjson, true);
                bool isresult = BelnoRix.ToBool(jo_back["result"]);
                if (isresult)
                {
                    result = true;
                }
                else
                {
                    if (jo_back.ContainsKey("message"))
                    {
                        errormsg = BelnoRix.ToObjectString(jo_back["message"]);
                    }
                    ErrorLog.AddLog("CallBackUser||" + backjson);
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.CallBackUser");
            }
            return result;
        }

        /// <summary>
        /// 快客快速创建图片码
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static JObject QuickAppCreateQrcode(string siteid, string data)
        {
            JObject result = null;
            try
            {

                string url = SystemPara.SWT_LKB_SERVER_HOST + "Api/QuickAppCreateQrcode.ashx";
                string getUrl = "";
                // The anonymous object serializes with its property names, producing
                // {"siteid":...,"data":...}.
                var postObject = new { siteid, data };
                string postData = JsonConvert.SerializeObject(postObject);
                // Permits exactly one retry, so the post is made at most twice.
                bool isRetried = false;
                while (true)
                {
                    getUrl = HttpUtil.SendHttpPost(url, postData, new CookieContainer(), 10000);
                    result = BelnoRix.ToJObject(getUrl, false);
                    // A reply that is not JSON or has a false "result" counts as failure. After
                    // the second failure the loop exits with that last parsed object, which may be
                    // null.
                    if (result == null || !BelnoRix.ToBool(result["result"]))
                    {
                        if (isRetried)
                        {
                            break;
                        }
                        isRetried = true;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.QuickAppCreateQrcode");
            }
            return result;
        }

        /// <summary>
        /// Posts the raw file bytes as the request body and sends site id, file extension and post
        /// type as headers. It returns the reply text, or "" when the request fails.
        /// </summary>
        private static string UploadConsultFromImage(object siteid, object imagePath)
        {
            string result = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            string path = (string)imagePath;
            // Takes everything from the last dot, so "C:\tmp\a.png" gives ".png". The path must
            // contain a dot for this to work.
            string imageExtension = path.Substring(path.LastIndexOf("."), path.Length - path.LastIndexOf("."));

            FileInfo fi = new FileInfo(path);

            byte[] data = new byte[fi.Length];

            // The file is read outside the try block, so a missing or unreadable file throws to
            // the caller rather than being logged here.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                fs.Read(data, 0, data.Length);
            }

            try
            {
                // The operation is chosen by the "t" query parameter rather than by a separate
                // handler path.
                request = (HttpWebRequest)WebRequest.Create(SystemPara.SWT_LKB_SERVER_HOST + "api/Api.ashx?t=QuickAppUploadConsultFromImage");
                request.Method = "POST";

                request.ContentLength = data.Length;
                request.Timeout = 30000000;
                request.Headers.Add("siteid", (string)siteid);
                request.Headers.Add("imageextension", imageExtension);
                request.Headers.Add("postType", "consultFrom");

                Stream outstream = request.GetRequestStream();
                outstream.Write(data, 0, data.Length);
                outstream.Close();

                response = (HttpWebResponse)request.GetResponse();
                System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                result = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.UploadConsultFromImage");
            }
            finally
            {
                // Aborting the request and closing the response release the connection whether the
                // call succeeded or threw.
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 关闭访客与机器人的会话
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        public static void CloseChat(string siteid, string sid)
        {
            // Returns nothing, so a failed close is visible only in the log entries tagged
            // "CloseHuman".
            try
            {
                JObject jo = new JObject { 
                    { "site_id", siteid }, 
                    { "sid", sid }
                    };
                string url = SystemPara.SWT_LKB_SERVER_HOST + "Api/PostKfMessage.ashx";

                string posterData = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                if (BelnoRix.IsEmpty(posterData))
                {
                    ErrorLog.AddLog("CloseHuman||response is empty");
                }
                // Parsing and the "result" check run even after an empty reply, so one failure can
                // produce two log entries.
                JObject joResponse = BelnoRix.ToJObject(posterData, true);
                if (!BelnoRix.ToBool(joResponse["result"]))
                {
                    ErrorLog.AddLog("CloseHuman||" + posterData);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoLkbServer.CloseHuman");
            }
        }
    }

}
