/*
 * Posts chat commands as JSON to the server at SystemPara.SWT_WKB_SERVER_HOST and checks the
 * Success flag in each reply. SendMessage is the main path: for audio or image messages it first
 * calls UploadFile to push the file's raw bytes, points the message payload at the uploaded path,
 * cleans the text, then posts it, with at most three attempts. CallBackUser and CloseChat each
 * build a small JObject, post it once to another action on the same host, and log failures through
 * ErrorLog instead of throwing. All methods are static and share nothing but SystemPara's host
 * value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 微客巴SD  服务器交互
    /// </summary>
    public class DaoWkbServer
    {
        public const string ReceiveBaiduAIRobotResponseDataUrl = "http://wkbservice.example/api/AppletService.ashx?action=tgreceivebaiduairesponse";

        /// <summary>
        /// 发送交互命令
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static bool SendMessage(JObject jo)
        {
            // Stays false unless an attempt's final post reports Success; an exception anywhere
            // leaves the loop through the catch below, so exceptions are not retried.
            bool result = false;
            try
            {
                string siteid = BelnoRix.ToObjectString(jo[JCom.sgid]);
                int retry = 0;
                string responseData = "";
                // Each failure path (upload failure, empty response, Success false) increments
                // retry before continue, so at most three attempts run (retry 0, 1, 2).
                while (retry < 3)
                {
                    //如果是语音 上传到服务器
                    bool isaudio = BelnoRix.ToInt(jo[JCom.SV_TYPE]) == 2;
                    if (isaudio)
                    {
                        // For audio the local path is the FilePath inside the nested JSON object,
                        // whereas for images JSON itself holds the path or data.
                        string audioResponse = UploadFile(siteid, BelnoRix.ToObjectString(jo[JCom.JSON][JCom.FilePath]));
                        JObject audiojo = BelnoRix.ToJObject(audioResponse, true);
                        if (!BelnoRix.ToBool(audiojo[JCom.Success]))
                        {
                            ErrorLog.AddLog("上传文件返回时出现异常:" + audioResponse);
                            retry++;
                            continue;
                        }
                        // The returned Path is joined to the host with backslashes turned into
                        // forward slashes, e.g. Path "upload\\fm_1.amr" becomes host +
                        // "upload/fm_1.amr".
                        jo[JCom.JSON][JCom.FilePath] = (JToken)(SystemPara.SWT_WKB_SERVER_HOST + audiojo[JCom.Path].ToString().Replace("\\", "/"));
                    }
                    else
                    {
                        bool isimg = BelnoRix.ToInt(jo[JCom.SV_TYPE]) == 1;
                        if (isimg) //加载图片到服务器目录
                        {
                            // The image value may be either a local file path or an inline data
                            // URL.
                            string filepath = BelnoRix.ToObjectString(jo[JCom.JSON]);
                            // A value containing both "data:image" and "base64" is saved to a new
                            // GUID-named .jpg in the site's temp image folder, so UploadFile can
                            // read it from disk like any other file.
                            if (filepath.Contains("data:image") && filepath.Contains("base64"))
                            {
                                filepath = SwtLRDataPathHelper.GetTempImagePath(siteid) + StringUtil.GetNewGuid() + ".jpg";
                                ImageUtil.SaveBase64Image(filepath, BelnoRix.ToObjectString(jo[JCom.JSON]));
                            }
                            string imgResponse = UploadFile(siteid, filepath);
                            JObject imgjo = BelnoRix.ToJObject(imgResponse, true);
                            if (!BelnoRix.ToBool(imgjo[JCom.Success]))
                            {
                                ErrorLog.AddLog("上传文件返回时出现异常:" + imgResponse);
                                retry++;
                                continue;
                            }
                            // Unlike audio, the whole JSON value is replaced by the uploaded URL
                            // rather than a nested field.
                            jo[JCom.JSON] = (JToken)(SystemPara.SWT_WKB_SERVER_HOST + imgjo[JCom.Path].ToString().Replace("\\", "/"));
                        }
                    }

                    // Runs for every message type: expression images are converted to codes and
                    // "<br>" becomes a newline before tag stripping, so line breaks survive as
                    // plain text.
                    jo[JCom.JSON] = (JToken)StringUtil.RemoveHtmlTag(StringUtil.ReplaceSwtExpressionImageToCode(BelnoRix.ToObjectString(jo[JCom.JSON])).Replace("<br>", "\n"));
                    string url = SystemPara.SWT_WKB_SERVER_HOST + "api/AppletService.ashx?action=tgchatwithagent";
                    // The body is the whole message JObject as compact JSON, sent with a fresh
                    // cookie container and a 10000 ms timeout.
                    responseData = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);

                    // An empty reply counts as a failed attempt, the same as Success being false.
                    if (string.IsNullOrEmpty(responseData))
                    {
                        retry++;
                        continue; //如果返回空 再次尝试
                    }
                    JObject myjo = BelnoRix.ToJObject(responseData, true);
                    if (!BelnoRix.ToBool(myjo[JCom.Success])) //如果没有成功 重试
                    {
                        ErrorLog.AddLog("CallBackUser返回时出现异常:" + responseData);
                        retry++;
                        continue;
                    }
                    result = true;
                    break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoWkbServer.SendMessage执行操作时出现异常");
            }
            return result;
        }
        /// <summary>
        /// 发送http请求 请求返回数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private static string UploadFile(string siteid, string filepath)
        {
            // The name runs from the last "\\fm_" to the end, backslash included:
            // "D:\\tmp\\fm_42.amr" yields "\\fm_42.amr", which is sent in the videoname header.
            string filename = filepath.Substring(filepath.LastIndexOf("\\fm_"), filepath.Length - filepath.LastIndexOf("\\fm_"));
            FileInfo fileInfo = new FileInfo(filepath);
            // The whole file is read into memory before the request; this read sits outside the
            // try, so file errors propagate to the caller's catch.
            byte[] array = new byte[fileInfo.Length];
            FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            fileStream.Read(array, 0, array.Length);
            fileStream.Close();
            string text = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                try
                {
                    // The raw file bytes form the request body, while the site id, the file name
                    // and an algorithm label travel in custom headers.
                    httpWebRequest = (HttpWebRequest)WebRequest.Create(SystemPara.SWT_WKB_SERVER_HOST + "api/receive_audiodata.ashx");
                    httpWebRequest.Method = "POST";
                    byte[] binary = array;
                    httpWebRequest.ContentLength = (long)binary.Length;
                    httpWebRequest.Timeout = 30000000;
                    httpWebRequest.Headers.Add("filetype", siteid);
                    httpWebRequest.Headers.Add("videoname", filename);
                    httpWebRequest.Headers.Add("algorithm", "AES128");
                    Stream requestStream = httpWebRequest.GetRequestStream();
                    requestStream.Write(binary, 0, binary.Length);
                    requestStream.Close();
                    // The reply is read as UTF-8 and returned; any request error is logged and
                    // leaves text as an empty string for the caller to treat as failure.
                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "UploadFile 发送http请求出现异常");
                }
            }
            finally
            {
                // Aborting the request and closing the response in finally releases the connection
                // whether or not the call succeeded.
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            return text;
        }

        #region 用户回调
        /// <summary>
        /// 根据群和客户Cid 回调第三方系统消息入库
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="cid"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static bool CallBackUser(string siteid, string cid, string title, string content, out string errormsg)
        {
            // Assigned before the try so the out parameter has a value on every path, including
            // when an exception is caught.
            errormsg = "";
            bool result = false;
            try
            {
                // The payload carries the site id, customer id, title and content under JCom keys.
                JObject jo = new JObject();
                jo.Add(JCom.sgid, siteid);
                jo.Add(JCom.CID, cid);
                jo.Add(JCom.WK_Title, title);
                jo.Add(JCom.WK_Content, content);

                string url = SystemPara.SWT_WKB_SERVER_HOST + "api/AppletService.ashx?action=chatmessagecallback";
                string json = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                // An empty reply records a message, but parsing still continues below.
                if (BelnoRix.IsEmpty(json))
                {
                    errormsg = "回调返回数据为空";
                }

                JObject myjo = BelnoRix.ToJObject(json, true);
                bool success = BelnoRix.ToBool(myjo[JCom.Success]);
                // On success true is returned at once, with errormsg left empty.
                if (success)
                {
                    result = true;
                    return result;
                }
                // On failure the server's Msg, when present, overwrites errormsg, including the
                // empty-reply text.
                if (myjo.ContainsKey(JCom.Msg))
                {
                    errormsg = BelnoRix.ToObjectString(myjo[JCom.Msg]);
                }
                ErrorLog.AddLog("CallBackUser返回时出现异常:" + json);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoWkbServer.CallBackUser执行操作时出现异常");
            }
            return result;
        }
        #endregion
        #region 关闭聊天
        /// <summary>
        /// 关闭聊天
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        public static void CloseChat(string siteid, string sid)
        {
            // Returns nothing, so callers cannot tell whether closing worked; a failed reply or
            // exception only reaches the log.
            try
            {
                JObject jo = new JObject();
                jo[JCom.sgid] = siteid;
                // The chat to close is identified by the site id together with the staff id.
                jo[JCom.StaffID] = sid;
                string url = SystemPara.SWT_WKB_SERVER_HOST + "api/AppletService.ashx?action=tgclosechat";
                string json = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10000);

                JObject myjo = BelnoRix.ToJObject(json, true);
                bool success = BelnoRix.ToBool(myjo[JCom.Success]);
                if (!success)
                {
                    ErrorLog.AddLog("CloseChat返回时出现异常:" + json);
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoWkbServer.CloseChat执行操作时出现异常");
            }
        }
        #endregion
    }
}
