/*
 * Sends chat events, session invitations and session-close requests as JSON posts to the server
 * whose base address is SystemPara.SWT_BDTT_SERVER_HOST, with each target path appended to that
 * host. SendMessage first uploads any image attached to a message through UploadImage, rewrites
 * the message field to the returned address, cleans the text, then posts the whole object, trying
 * up to three times. CallBackUser and CloseChat each build a small JSON request and post it once.
 * Every JSON field name, path and log text comes from DecodeText by numeric id, and each public
 * method catches and logs its own exceptions instead of throwing.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using EllaTec.Codes.Http;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Dal
{
    public class DaoBDTTServer
    {
        /// <summary>
        /// 会话事件
        /// </summary>
        /// <param name="jo"></param>
        public static bool SendMessage(JObject jo)
        {
            bool result = false;
            try
            {
                string siteid = BelnoRix.ToObjectString(jo[DecodeText(9798)]);
                // Counts attempts, and the loop allows at most three. Each failed upload, empty
                // reply or unsuccessful reply adds one. Example: the upload fails (1), then the
                // post returns empty (2), then the post succeeds on the third pass and breaks with
                // result true.
                int outtimecount = 0;
                #region 会话事件
                while (outtimecount < 3)
                {
                    // A type value of 2 means the image path sits in a nested field under the
                    // message field. A value of 1 means the message field itself holds a file path
                    // or inline image data. Any other value skips the upload and goes straight to
                    // cleaning and posting.
                    bool chat = BelnoRix.ToInt(jo[DecodeText(20826)]) == 2;
                    if (chat)
                    {
                        //单图片处理
                        string data = UploadImage(siteid, BelnoRix.ToObjectString(jo[DecodeText(23964)][DecodeText(361846)]));
                        JObject joresult = BelnoRix.ToJObject(data, true);
                        bool error = !BelnoRix.ToBool(joresult[DecodeText(9620)]);
                        // On a failed upload, continue skips the post for this pass, so an attempt
                        // is spent without anything being sent.
                        if (error)
                        {
                            ErrorLog.AddLog(DecodeText(361866) + data);
                            outtimecount = (outtimecount + 1);
                            continue;
                        }
                        // jo is changed in place, so afterwards the caller's object holds the
                        // server address built from the upload reply instead of the local path.
                        jo[DecodeText(23964)][DecodeText(361846)] = EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + joresult[DecodeText(27944)].ToString().Replace(DecodeText(27296), DecodeText(336060));
                    }
                    else
                    {
                        //其他消息
                        bool other = BelnoRix.ToInt(jo[DecodeText(20826)]) == 1;
                        if (other)
                        {
                            string path = BelnoRix.ToObjectString(jo[DecodeText(23964)]);
                            // When the value contains both markers, it is treated as inline image
                            // data. It is written to a new file in the site's temporary image
                            // folder, named by a fresh GUID, and that file is uploaded instead.
                            if (path.Contains(DecodeText(335946)) && path.Contains(DecodeText(335972)))
                            {
                                path = SwtLRDataPathHelper.GetTempImagePath(siteid) + StringUtil.GetNewGuid() + DecodeText(335988);
                                ImageUtil.SaveBase64Image(path, BelnoRix.ToObjectString(jo[DecodeText(23964)]));
                            }
                            string data = UploadImage(siteid, path);
                            JObject joresult = BelnoRix.ToJObject(data, true);
                            bool error = !BelnoRix.ToBool(joresult[DecodeText(9620)]);
                            if (error)
                            {
                                ErrorLog.AddLog(DecodeText(361866) + data);
                                outtimecount = (outtimecount + 1);
                                continue;
                            }
                            jo[DecodeText(23964)] = EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + joresult[DecodeText(27944)].ToString().Replace(DecodeText(27296), DecodeText(336060));
                        }
                    }
                    // Expression images are converted before RemoveHtmlTag runs, so the conversion
                    // sees the original markup before the tags are stripped.
                    jo[DecodeText(23964)] = StringUtil.RemoveHtmlTag(StringUtil.ReplaceSwtExpressionImageToCode(BelnoRix.ToObjectString(jo[DecodeText(23964)])).Replace(DecodeText(117598), DecodeText(48466)));
                    string url = EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + DecodeText(399288);
                    // Posts with a 10000 ms timeout and a fresh cookie container, so no cookies
                    // carry over between attempts.
                    string result_data = HttpUtil.SendHttpPost(url, jo.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                    if (!string.IsNullOrEmpty(result_data))
                    {
                        JObject joresult = BelnoRix.ToJObject(result_data, true);
                        bool success = BelnoRix.ToBool(joresult[DecodeText(9620)]);
                        if (success)
                        {
                            result = true;
                            break;
                        }
                        // Only a non-empty reply without the success flag is logged here. An empty
                        // reply just falls through to the counter increment.
                        ErrorLog.AddLog(DecodeText(362028) + result_data);
                    }
                    outtimecount = (outtimecount + 1);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception, including one thrown while reading the image file at the start of
                // UploadImage, ends all remaining attempts and leaves result false.
                ErrorLog.AddErrorLog(e, DecodeText(399378));
            }
            return result;
        }
        //上传图片文件并返回结果
        private static string UploadImage(string siteid, string filePath)
        {
            // Takes everything from the last occurrence of the marker to the end, marker included.
            // Example: for a path of length 20 with the marker at index 15, Substring(15, 5) gives
            // the last five characters.
            string extension = filePath.Substring(filePath.LastIndexOf(DecodeText(150676)), filePath.Length - filePath.LastIndexOf(DecodeText(150676)));
            FileInfo fileInfo = new FileInfo(filePath);
            // The whole file is read into memory in one buffer, sized from FileInfo.Length, and
            // then sent as the raw request body.
            byte[] fileContents = new byte[fileInfo.Length];
            FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            fileStream.Read(fileContents, 0, fileContents.Length);
            fileStream.Close();
            string result = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + DecodeText(340494));
                httpWebRequest.Method = DecodeText(167770);
                byte[] postBytes = fileContents;
                httpWebRequest.ContentLength = postBytes.Length;
                httpWebRequest.Timeout = 30000000;
                // The site id and the file extension travel as headers rather than in the body,
                // because the body holds only the file bytes.
                httpWebRequest.Headers.Add(DecodeText(340532), siteid);
                httpWebRequest.Headers.Add(DecodeText(340554), extension);
                httpWebRequest.Headers.Add(DecodeText(340576), DecodeText(15156));
                Stream reqStream = httpWebRequest.GetRequestStream();
                reqStream.Write(postBytes, 0, postBytes.Length);
                reqStream.Close();
                // The reply is read as UTF-8 text and returned unparsed, and SendMessage parses it
                // for the success flag and the address field.
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                System.IO.StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                result = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception e)
            {
                // After an exception, result stays the empty string it was initialised with.
                ErrorLog.AddErrorLog(e, DecodeText(362148));
            }
            finally
            {
                if ((httpWebRequest != null))
                {
                    // Runs in finally, so the request is released whether the upload succeeded or
                    // threw.
                    httpWebRequest.Abort();
                }
                if ((webResponse != null))
                {
                    webResponse.Close();
                }
            }
            return result;
        }
        //主动发起会话邀请
        /// <summary>
        /// 主动发起会话邀请
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="cid"></param>
        /// <param name="applettype"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static bool CallBackUser(string siteid, string cid, int applettype, string title, string content, out string errormsg)
        {
            bool result = false;
            // errormsg starts empty, so on success the caller receives an empty string.
            errormsg = "";
            try
            {
                JObject InviteJson = new JObject();
                InviteJson.Add(DecodeText(9798), siteid);
                InviteJson.Add(DecodeText(24420), cid);
                InviteJson.Add(DecodeText(121002), title);
                InviteJson.Add(DecodeText(30964), content);
                // The five fields are sent as one JSON object; applettype is added as a number,
                // the others as strings.
                InviteJson.Add(DecodeText(399444), applettype);
                string url = EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + DecodeText(362250);
                string resultstr = HttpUtil.SendHttpPost(url, InviteJson.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                bool error = string.IsNullOrEmpty(resultstr);
                if (error)
                {
                    // errormsg keeps this text unless the parsed reply carries the error field,
                    // which then replaces it.
                    errormsg = DecodeText(156248);
                }
                JObject jobj = BelnoRix.ToJObject(resultstr, true);
                bool success = BelnoRix.ToBool(jobj[DecodeText(9620)]);
                if ((success))
                {
                    result = true;
                }
                else
                {
                    // The server's own message is copied into errormsg only when that field is
                    // present, and every unsuccessful reply is logged in full.
                    if (jobj.ContainsKey(DecodeText(12008)))
                    {
                        errormsg = BelnoRix.ToObjectString(jobj[DecodeText(12008)]);
                    }
                    ErrorLog.AddLog(DecodeText(362028) + resultstr);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, DecodeText(399468));
            }
            return result;
        }
        /// <summary>
        /// 关闭会话
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        public static void CloseChat(string siteid, string sid)
        {
            // Nothing is returned, so a failed close is visible only in the log.
            try
            {
                JObject requestJson = new JObject();
                requestJson.Add(DecodeText(9798), siteid);
                requestJson.Add(DecodeText(5586), sid);
                string url = EllaTec.Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST + DecodeText(362472);
                string resultstr = HttpUtil.SendHttpPost(url, requestJson.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                bool error = string.IsNullOrEmpty(resultstr);
                if (error)
                {
                    ErrorLog.AddLog(DecodeText(399522));
                }
                JObject jobj = BelnoRix.ToJObject(resultstr, true);
                bool failed = !BelnoRix.ToBool(jobj[DecodeText(9620)]);
                if (failed)
                {
                    ErrorLog.AddLog(DecodeText(399580) + resultstr);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, DecodeText(399644));
            }
        }

        private static string DecodeText(int id)
        {
            // Returns the text stored under the given id through the external lookup, cast to
            // string; every literal in this class is obtained this way.
            return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }
    }
}
