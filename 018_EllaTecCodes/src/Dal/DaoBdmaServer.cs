/*
 * Sends chat messages, file uploads, user callbacks and chat-close notices to server APIs as HTTP
 * POST requests, and reads a JSON reply whose "result" flag decides success. SendMessage is the
 * main path. For image message types it first calls UploadFile, which posts the raw file bytes and
 * returns the reply text. It then rewrites the message's image field to a server URL, cleans the
 * text and posts the JSON, with up to three attempts. CallBackUser and CloseChat each send one
 * JSON request with no retry, and failures are logged through ErrorLog and reported as false or
 * swallowed rather than thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 连接智能系统服务端的服务类
    /// </summary>
    public class DaoBdmaServer
    {
        /// <summary>
        /// 向接入服务发送消息
        /// </summary>
        /// <param name="jo">消息内容</param>
        /// <returns></returns>
        public static bool SendMessage(JObject jo)
        {
            //是否发送消息成功
            bool blnRes = false;

            try
            {
                // siteId is read once, before the loop, and is used both for the temporary image
                // folder and for the upload header.
                string strSiteId = jo["siteId"].ToObjectString();
                int intSendTryCount = 0;
                // Each failed upload, empty reply or false result uses up one of three attempts.
                // An exception leaves the loop at once through the outer catch, so the method
                // returns false with no further attempts.
                while (intSendTryCount < 3)
                {
                    // The message type is read again on every attempt. Type 2 keeps the image path
                    // in userMsg.imagePath, while type 1 carries the image in userMsg itself,
                    // either as a path or as a base64 data string.
                    int intMsgType = jo["msgType"].ToInt();
                    if (intMsgType == 2)
                    {
                        //上传消息中的图片文件
                        string strUploadData = UploadFile(strSiteId, jo["userMsg"]["imagePath"].ToObjectString());
                        JObject uploadJo = BelnoRix.ToJObject(strUploadData, true);
                        if (!uploadJo["result"].ToBool())
                        {
                            ErrorLog.AddLog("上传图片失败：" + strUploadData);
                            intSendTryCount++;
                            continue;
                        }
                        jo["userMsg"]["imagePath"] = SystemPara.SWT_BDMA_SERVER_HOST + uploadJo["path"].ToString().Replace("\\", "/");
                    }
                    else if (intMsgType == 1)
                    {
                        //图片消息
                        string strImagePath = jo["userMsg"].ToObjectString();
                        // A string containing both "data:image" and "base64" is written to a new,
                        // uniquely named .jpg file under the site's temp image folder, so that
                        // UploadFile can read it from disk.
                        if (strImagePath.Contains("data:image") && strImagePath.Contains("base64"))
                        {
                            //保存base64图片到临时文件
                            strImagePath = SwtLRDataPathHelper.GetTempImagePath(strSiteId) + StringUtil.GetNewGuid() + ".jpg";
                            ImageUtil.SaveBase64Image(strImagePath, jo["userMsg"].ToObjectString());
                        }

                        string strUploadData = UploadFile(strSiteId, strImagePath);
                        JObject uploadJo = BelnoRix.ToJObject(strUploadData, true);
                        if (!uploadJo["result"].ToBool())
                        {
                            ErrorLog.AddLog("上传图片失败：" + strUploadData);
                            intSendTryCount++;
                            continue;
                        }
                        // Here userMsg itself becomes the image URL, which then goes through the
                        // same emoticon and HTML cleanup as any text message.
                        jo["userMsg"] = SystemPara.SWT_BDMA_SERVER_HOST + uploadJo["path"].ToString().Replace("\\", "/");
                    }

                    //处理消息内容中的表情及网页标签
                    jo["userMsg"] = StringUtil.RemoveHtmlTag(StringUtil.ReplaceSwtExpressionImageToCode(jo["userMsg"].ToObjectString()).Replace("&nbsp;", " "));

                    //发送消息
                    string strApiUrl = SystemPara.SWT_BDMA_SERVER_HOST + "/api/AppletService.ashx?action=sendmessage";
                    // Posts the whole cleaned message as compact JSON with a 10000 ms timeout and
                    // a fresh cookie container, so no cookies carry over between attempts.
                    string strData = HttpUtil.SendHttpPost(strApiUrl, jo.ToString(Formatting.None), new System.Net.CookieContainer(), 10000);
                    // An empty reply counts as a failed attempt but is not logged, unlike a reply
                    // whose result is false.
                    if (string.IsNullOrEmpty(strData))
                    {
                        //没有返回数据，重发消息
                        intSendTryCount++;
                        continue;
                    }

                    ErrorLog.AddLog("发送消息返回数据内容：" + strData);
                    JObject retJo = BelnoRix.ToJObject(strData, true);
                    if (retJo["result"].ToBool())
                    {
                        // Only a reply with a true result sets success; after three failed
                        // attempts blnRes stays false.
                        blnRes = true;
                        //跳出循环
                        break;
                    }

                    //调用失败重发消息
                    ErrorLog.AddLog("发送消息失败返回数据内容：" + strData);
                    intSendTryCount++;
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "智能系统接入服务发送消息发生异常");
            }
            return blnRes;
        }

        public const string ReceiveBaiduAIRobotResponseDataUrl = "http://applet.example/api/AppletService.ashx?action=tgreceivebaiduairesponse";

        /// <summary>
        /// 上传文件到智能系统服务端
        /// </summary>
        /// <param name="siteId">客服账号ID</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>服务端返回的数据</returns>
        private static string UploadFile(string siteId, string filePath)
        {
            //文件扩展名
            string strExt = filePath.Substring(filePath.LastIndexOf("."), filePath.Length - filePath.LastIndexOf("."));
            // The extension above runs from the last dot to the end, e.g. "a.b.jpg" gives ".jpg".
            // That step and this file read both sit outside the try, so a path with no dot or an
            // unreadable file throws to the caller instead of being logged here. The whole file is
            // held in memory.
            FileInfo fileInfo = new FileInfo(filePath);
            byte[] fileBytes = new byte[fileInfo.Length];
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            fs.Read(fileBytes, 0, fileBytes.Length);
            fs.Close();

            string strResult = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(SystemPara.SWT_BDMA_SERVER_HOST + "/api/AppletService.ashx?action=uploadfile");
                request.Method = "POST";
                // The body is the raw file bytes with no multipart wrapping. The site, the
                // extension and a fixed fileType of "1" travel in custom headers instead.
                request.ContentLength = fileBytes.Length;
                request.Timeout = 30000000;
                request.Headers.Add("siteId", siteId);
                request.Headers.Add("fileExt", strExt);
                request.Headers.Add("fileType", "1");

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(fileBytes, 0, fileBytes.Length);
                requestStream.Close();

                response = (HttpWebResponse)request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                strResult = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception err)
            {
                // On any request error the exception is logged and swallowed, and strResult keeps
                // its empty initial value.
                ErrorLog.AddErrorLog(err, "智能系统服务端上传文件发生异常");
            }
            finally
            {
                // Aborting the request and closing the response in finally releases the connection
                // whether or not the call succeeded.
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
            return strResult;
        }

        /// <summary>
        /// 通知智能系统服务端回到用户微信上
        /// </summary>
        /// <param name="siteid">客服账号ID</param>
        /// <param name="cid">用户微信ID</param>
        /// <param name="title">消息标题</param>
        /// <param name="content">消息内容</param>
        /// <param name="errormsg">返回错误的消息</param>
        /// <returns></returns>
        public static bool CallBackUser(string siteid, string cid, string title, string content, out string errormsg)
        {
            //是否发送消息
            bool blnRes = false;
            errormsg = "";
            string strData = "";
            try
            {
                JObject jo = new JObject();
                jo["siteId"] = siteid;
                jo["title"] = title;
                jo["content"] = content;
                jo["cid"] = cid;
                // sendTime is local time in .NET ticks, counted in 100-nanosecond intervals since
                // DateTime.MinValue.
                jo["sendTime"] = DateTime.Now.Ticks;

                // This call goes to SWT_LKB_SERVER_HOST, not the SWT_BDMA_SERVER_HOST used by
                // every other request here.
                strData = HttpUtil.SendHttpPost(SystemPara.SWT_LKB_SERVER_HOST + "/api/AppletService.ashx?action=badcallback", jo.ToString(Formatting.None), new System.Net.CookieContainer(), 10000);
                if (string.IsNullOrEmpty(strData))
                {
                    // An empty reply sets the error text but does not return, so the empty string
                    // is still parsed below.
                    errormsg = "服务端没有返回数据";
                }

                JObject callBackJo = BelnoRix.ToJObject(strData, true);
                blnRes = callBackJo["result"].ToBool();
                if (blnRes == false)
                {
                    if (callBackJo.ContainsKey("msg"))
                    {
                        // errormsg takes the server's msg only when that key is present. Otherwise
                        // it stays empty or keeps the empty-reply text.
                        errormsg = callBackJo["msg"].ToObjectString();
                    }
                    ErrorLog.AddLog("通知用户失败返回数据内容：" + strData);
                }
            }
            catch (Exception err)
            {
                // On an exception blnRes stays false and errormsg keeps whatever was set before
                // the failure.
                ErrorLog.AddErrorLog(err, "智能系统服务端消息发生异常");
            }

            return blnRes;
        }

        /// <summary>
        /// 通知智能系统客服端关闭对话
        /// </summary>
        /// <param name="siteid">客服ID</param>
        /// <param name="sid">对话ID</param>
        public static void CloseChat(string siteid, string sid)
        {
            string strData = "";
            try
            {
                JObject jo = new JObject();
                jo["siteId"] = siteid;
                jo["sid"] = sid;

                // There is no retry and no return value, so callers cannot tell whether the server
                // accepted the close.
                strData = HttpUtil.SendHttpPost(SystemPara.SWT_BDMA_SERVER_HOST + "/api/AppletService.ashx?action=closetextsession", jo.ToString(Formatting.None), new System.Net.CookieContainer(), 10000);
                if (string.IsNullOrEmpty(strData))
                {
                    // The empty reply is logged and then still parsed below.
                    ErrorLog.AddLog("发送结束对话消息没有返回数据");
                }

                JObject callBackJo = BelnoRix.ToJObject(strData, true);
                bool blnRes = callBackJo["result"].ToBool();

                if (blnRes == false)
                {
                    ErrorLog.AddLog("发送结束对话消息声信失败：" + strData);
                }
            }
            catch (Exception err)
            {
                // Exceptions are logged and swallowed, so CloseChat never throws from this block.
                ErrorLog.AddErrorLog(err, "智能系统服务端关闭对话发生异常");
            }
        }
    }
}
