/*
 * Records microphone audio through the Windows MCI string interface and sends audio files to HTTP
 * upload endpoints or to a speech-to-text service. BeginRecordSound, SaveRecordSound and Cancel
 * all drive one process-wide MCI device addressed by the alias "sound", so they are meant to run
 * in that order: begin, then save or cancel. MCI failures are logged through ErrorLog and never
 * stop the sequence. The upload methods build multipart bodies by hand and set ContentLength
 * before writing, so the bytes written must match it exactly. DoConvertText writes bytes to a
 * temporary wav file, gets an access token, posts the file and parses the JSON answer.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.UI;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Resources;
using System.Linq;
using System.Web;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Common
{
    public partial class RecordSoundUtil
    {
        /// <summary>
        /// Returns the length the 8.3 path needs, counting the terminator, when the buffer is too
        /// small or null; returns the characters copied otherwise, and 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]string path, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder short_path,
            int short_len);
        /// <summary>
        /// Returns 0 on success and a nonzero MCI error code otherwise; callers here pass an empty
        /// return buffer of length 0 and no callback window, so only that code comes back.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        public static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
        /// <summary>
        /// 转成DOS路径(8.3规范路径)
        /// </summary>
        /// <param name="name">文件路径</param>
        /// <returns>转成DOS格式的文件路径</returns>
        public static string GetShortPath(string name)
        {
            int length = 0; StringBuilder shortName; bool bError; string shortPath;

            //通过传入长度为0的StringBuilder调用API获得8.3规范路径的长度  
            length = GetShortPathName(name, null, 0);
            // A zero result means the path could not be resolved, for example because it does not
            // exist; the long name is then used unchanged.
            bError = length == 0;

            // The first call passes a null buffer, so its result is the needed size including the
            // terminator, which sizes the StringBuilder exactly.
            if (!bError)
            {
                //构造返回8.3规范路径的StringBuilder字符串  
                shortName = new StringBuilder(length);

                //再次调用API获得最终的8.3规范路径  
                length = GetShortPathName(name, shortName, length);

                // On success the second call returns the characters written without the
                // terminator; 0 here also falls back to the original name.
                bError = length == 0;

                shortPath = bError ? name : shortName.ToString();
            }
            else
            {
                shortPath = name;
            }

            // For example "C:\Program Files\x" typically comes back as "C:\PROGRA~1\x", a form
            // with no spaces.
            return shortPath;
        }

        public static void BeginRecordSound()
        {
            try

            {
                // Any device still open under "sound" from an earlier run is stopped and closed
                // first; if none is open these calls return an error code, which is only logged.
                var iRet= mciSendString("stop sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("stop sound 时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

                // Asks for 16-bit mono at 16000 samples per second; alignment 2 is 1 channel × 16
                // bits / 8.
                iRet = mciSendString("set sound time format ms bitpersample 16 channels 1 samplespersec 16000 alignment 2 bytespersec 16000", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("set 时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

                // Opens a new, empty waveaudio buffer under the alias that SaveRecordSound and
                // Cancel later address.
                iRet = mciSendString("open new type waveaudio alias sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("ope 时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错2：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("BeginRecordSound" + ex.ToString());
                // Unlike Cancel and SaveRecordSound, an exception here is logged and rethrown to
                // the caller.
                throw;
            }
        }


        public static string SaveRecordSound(string siteid, string extend)
        {
            try

            {
                // The temp directory is converted to its 8.3 form because MCI splits its command
                // string at spaces. The concatenation adds no separator, so the directory string
                // has to end with one. The GUID keeps each saved file name unique.
                var filePath = GetShortPath(SwtLRDataPathHelper.GetTempVoicePath(siteid)) + Guid.NewGuid().ToString() + extend;

                int iRet;

                iRet = mciSendString("stop sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("stop sound 时出错：" + iRet);
                }

                // Writes the recorded buffer to filePath. A failure is only logged, so the path is
                // still returned even when no file was written.
                iRet = mciSendString("save sound " + filePath, "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("保存到文件时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

                // Waits 300 ms after closing the device before handing the path back.
                Thread.Sleep(300);

                return filePath;
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog("SaveRecordSound" + ex.ToString());
                // Only an exception yields the empty string; MCI error codes do not.
                return "";
            }
        }

        public static void Cancel()
        {
            try
            {

                // Stops and closes the "sound" device without saving, which drops whatever was
                // recorded; errors are logged and not rethrown.
                var iRet = mciSendString("stop sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("stop sound 时出错：" + iRet);
                }

                iRet = mciSendString("close sound", "", 0, 0);

                if (iRet != 0)
                {
                    ErrorLog.AddLog("close sound 时出错：" + iRet);
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Cancel");
            }
        }


        public static string UploadAudioToServerFastApp(string filePath, string fileex, string siteid)
        {
            FileInfo objFile = null;
            byte[] objFileStream = null;
            FileStream fs = null;
            string Contents = "";
            // The whole file is read into memory so its length can be set as ContentLength before
            // the body is sent.
            objFile = new FileInfo(filePath);
            objFileStream = new byte[objFile.Length];
            fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            fs.Read(objFileStream, 0, objFileStream.Length);
            fs.Close();
            HttpWebRequest Myrq = null;
            HttpWebResponse myrp = null;
            string uploadUrl= "";
            try
            {
                Myrq = (HttpWebRequest)WebRequest.Create(uploadUrl);
                Myrq.Method = "POST";
                Myrq.ContentLength = objFileStream.Length;
                // Timeout is in milliseconds: 30000000 ms is 30000 seconds, about 8.3 hours.
                Myrq.Timeout = 30000000;
                // The site id and file extension travel as request headers, not in the body.
                Myrq.Headers.Add("siteid", siteid);
                Myrq.Headers.Add("fileex", fileex);
                Myrq.Headers.Add("Content-Type", "application/json");
                System.IO.Stream RqStream = Myrq.GetRequestStream();
                RqStream.Write(objFileStream, 0, objFileStream.Length);
                RqStream.Close();
                // The response body is read as UTF-8 text and returned as is.
                myrp = (HttpWebResponse)Myrq.GetResponse();
                StreamReader sr = new StreamReader(myrp.GetResponseStream(), Encoding.UTF8);
                Contents = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "UploadAudioToServerFastApp");
            }
            finally
            {
                // Runs on both success and failure, so the request is aborted and the response
                // released either way. The method returns "" when the upload throws.
                if (Myrq != null) Myrq.Abort();
                if (myrp != null) myrp.Close();
            }

            return Contents;

        }

        public static string UploadAudioToServer(string filePath, string time, string filesize, string operatorname, string sessionid, string siteid)
        {
           
            var resul = string.Empty;
            // Query values are appended without URL encoding, so they must not contain characters
            // such as & or spaces. sessionid fills both the sessionid and cid parameters, and
            // operatorname fills customername.
            string url = "http://0.0.0.0/default/SocketServerAppUtilice/UploaderHandlerFastApp.ashx?seri=&siteid=" + siteid +
                         "&sessionid=" + sessionid + "&cid=" + sessionid + "&customername=" + operatorname +
                         "&time=" + time.ToString() + "&filesize=" + filesize.ToString();

            string path = filePath;
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            // The boundary is the current tick count in hex after 27 dashes. The footer closes the
            // multipart body with the boundary followed by "--".
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] footer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            StringBuilder sb = new StringBuilder();

            sb.Append("--");

            sb.Append(boundary);

            sb.Append("\r\n");

            sb.Append("Content-Disposition: form-data; name=\"");

            sb.Append("file");

            sb.Append("\"; filename=\"");

            // The filename field carries the full filePath as given, not just the file name.
            sb.Append(filePath);

            sb.Append("\"");

            sb.Append("\r\n");

            sb.Append("Content-Type: ");

            sb.Append("text/343");

            sb.Append("\r\n");

            sb.Append("\r\n");
            string head = sb.ToString();
            byte[] formData = Encoding.UTF8.GetBytes(head);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(url));
            req.Method = "POST";
            req.Timeout = 30000000;
            req.ContentType = "multipart/form-data;boundary=" + boundary;
            // The declared length is the part header plus the raw file plus the footer; writing
            // any other number of bytes makes the request fail.
            long contentLength = fs.Length + formData.Length + footer.Length;
            req.ContentLength = contentLength;
            try
            {
                int bufferSize = 4096;
                byte[] buffer = new byte[bufferSize];
                // The first 4096-byte chunk is read before the request stream is opened. The loop
                // then writes chunks until Read returns 0.
                int bytesRead = br.Read(buffer, 0, bufferSize);
                using (var output = req.GetRequestStream())
                {
                    output.Write(formData, 0, formData.Length);

                    while (bytesRead > 0)
                    {
                        output.Write(buffer, 0, bytesRead);
                        bytesRead = br.Read(buffer, 0, bufferSize);
                    }
                    output.Write(footer, 0, footer.Length);
                }


                WebResponse rsp = req.GetResponse();
                Stream stream = rsp.GetResponseStream();
                StreamReader sr = new StreamReader(stream);
                // Only the first line of the response is kept as the result; it stays empty if the
                // request throws.
                string strAudioPath = sr.ReadLine();
                resul = strAudioPath;
                stream.Close();
                sr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "准备发送语音时发生异常");
            }
            finally
            {
                // Runs whether or not the upload succeeded, so the file handle is released in both
                // cases.
                fs.Close();
                br.Close();
            }
            return resul;
        }



        public static string UploadFileForAutoAnswer(
            string uploadfile, NameValueCollection poststring, string operatorname, string sessionid, string sn, string siteid)
        {
            var ret = "";
            try
            {
                // The operator name is sent as customername. The filesize parameter is left empty
                // in this URL.
                string cid = operatorname;

                string url = "http://0.0.0.0/default/SocketServerAppUtilice/UploaderHandlerForRecordAudio.ashx?siteid=" + siteid +
                "&customername=" + cid + "&sn=" + sn + "&filesize=";

                Uri httpUrl = new Uri(url);
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(httpUrl);
                req.ContentType = "multipart/form-data;boundary=" + boundary;
                req.Method = "POST";

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Each name/value pair becomes its own form-data part, in the collection's key
                // order, ahead of the file part.
                foreach (String key in poststring.Keys)
                {
                    sb.Append("--");
                    sb.Append(boundary);
                    sb.Append("\r\n");
                    sb.Append("Content-Disposition: form-data; name=\"" + key + "\"");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append(poststring.Get(key));
                    sb.Append("\r\n");
                }

                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                // Unlike UploadAudioToServer, only the bare file name goes into filename, and the
                // content type is application/octet-stream.
                sb.Append("Content-Disposition: form-data; name=\"" + "file" + "\"; filename=\"");
                sb.Append(Path.GetFileName(uploadfile));
                sb.Append("\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                string postHeader = sb.ToString();
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);

                // These bytes follow the file data and are counted in ContentLength below.
                byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n"); // 文件的开始标识

                FileStream fileStream = new FileStream(uploadfile, FileMode.Open, FileAccess.Read); // 上传的文件
                // The length is fixed here from the header, the file size and the trailing bytes;
                // the writes that follow must add up to the same total.
                long length = postHeaderBytes.Length + fileStream.Length + boundaryBytes.Length;
                req.ContentLength = length;
                System.IO.Stream requestStream = req.GetRequestStream();
                requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                int bytesRead = 0;
                // The buffer holds up to 4096 bytes: a 1000-byte file gets a 1000-byte buffer and
                // one pass, and a 10000-byte file takes three passes of 4096, 4096 and 1808 bytes.
                // For an empty file the buffer has length 0, Read returns 0 and the loop ends at
                // once.
                byte[] buffer = new byte[(int)Math.Min(4096, fileStream.Length)];

                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    requestStream.Write(buffer, 0, bytesRead);
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                // Set after the body is written, so this 1000000 ms (about 16.7 minutes) limit
                // governs the GetResponse wait.
                req.Timeout = 1000000;


                WebResponse httpresp = req.GetResponse();
                Stream stream = httpresp.GetResponseStream();
                StreamReader sr = new StreamReader(stream);

                // The whole response text is the result; it stays "" when any step throws.
                ret = sr.ReadToEnd();

                fileStream.Close();
                requestStream.Close();
                sr.Close();
                stream.Close();
                httpresp.Close();
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, and the caller gets the empty string.
                ErrorLog.AddErrorLog(e, "UploadFileForAutoAnswer");
            }
            return ret;


        }
        /// <summary>
        /// 属于系统级别, 不是给前台app使用; 给语音包使用
        /// </summary>
        public static string UploadFileToServerVoicePackage(
            string uploadfile, NameValueCollection poststring, string time, string filesize,
            string cid, string operatorname, string sessionid, string siteid)
        {
            var ret = "";
            try
            {
                // Same endpoint and query layout as UploadAudioToServer, except that cid is a
                // separate argument here. The values are also appended unencoded.
                string url = "http://0.0.0.0/default/SocketServerAppUtilice/UploaderHandlerFastApp.ashx" + "?seri=" +
                "&siteid=" + siteid + "&sessionid=" + sessionid + "&cid=" + cid + "&customername=" + operatorname +
                "&time=" + time.ToString() + "&filesize=" + filesize.ToString();

                Uri httpUrl = new Uri(url);
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(httpUrl);
                req.ContentType = "multipart/form-data;boundary=" + boundary;
                req.Method = "POST";

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Form fields, the file part and the length are built exactly as in
                // UploadFileForAutoAnswer.
                foreach (String key in poststring.Keys)
                {
                    sb.Append("--");
                    sb.Append(boundary);
                    sb.Append("\r\n");
                    sb.Append("Content-Disposition: form-data; name=\"" + key + "\"");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append(poststring.Get(key));
                    sb.Append("\r\n");
                }

                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"" + "file" + "\"; filename=\"");
                sb.Append(Path.GetFileName(uploadfile));
                sb.Append("\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                string postHeader = sb.ToString();
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);

                byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n"); // 文件的开始标识

                FileStream fileStream = new FileStream(uploadfile, FileMode.Open, FileAccess.Read); // 上传的文件
                // The header, file and trailing bytes must add up to this declared length.
                long length = postHeaderBytes.Length + fileStream.Length + boundaryBytes.Length;
                req.ContentLength = length;
                System.IO.Stream requestStream = req.GetRequestStream();
                requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                int bytesRead = 0;
                byte[] buffer = new byte[(int)Math.Min(4096, fileStream.Length)];

                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                    requestStream.Write(buffer, 0, bytesRead);
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                req.Timeout = 1000000;


                WebResponse httpresp = req.GetResponse();
                Stream stream = httpresp.GetResponseStream();
                StreamReader sr = new StreamReader(stream);

                ret = sr.ReadToEnd();

                fileStream.Close();
                requestStream.Close();
                sr.Close();
                stream.Close();
                httpresp.Close();
            }
            catch (Exception e)
            {
                // As in the other upload methods, a failure is logged and the empty string is
                // returned.
                ErrorLog.AddErrorLog(e, "UploadFileForAutoAnswer");
            }
            return ret;


        }

        #region 百度智能语音转文本

        /// <summary>
        /// Starts from an empty JObject, so a failure at any step yields an empty object instead of
        /// null or an exception.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject DoConvertText(byte[] data, BaiDuAppKey baiDuAppKey)
        {
            Newtonsoft.Json.Linq.JObject o = new Newtonsoft.Json.Linq.JObject();
            try
            {
                DoConvertText(data, baiDuAppKey, ref o);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DoConvertText");
            }
            return o;
        }

        /// <summary>
        /// The speech service's answer for the recorded bytes: a token for the app key, then the bytes sent as SpeechToText
        /// sends a file. o stays as it was when the answer is no JSON object.
        /// </summary>
        private static void DoConvertText(byte[] data, BaiDuAppKey baiDuAppKey, ref Newtonsoft.Json.Linq.JObject o)
        {
            // The token is requested before the temp file is written; an empty token is still
            // passed on to SpeechToText.
            string token = GetSpeeachTextToken(baiDuAppKey);
            // The "N" format gives 32 hex digits with no dashes, so each call writes its own temp
            // file.
            string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(filePath, data);
            try
            {
                Newtonsoft.Json.Linq.JObject answer = EllaTec.Codes.BelnoRix.ToJObject(SpeechToText(filePath, token), false);
                if (answer != null)
                {
                    o = answer;
                }
            }
            finally
            {
                // The temp file is deleted even when SpeechToText or the JSON parse throws.
                File.Delete(filePath);
            }
        }

        public static string SpeechToText(string filePath, string token)
        {
            FileInfo objFile = null;
            byte[] objFileStream = null;
            FileStream fs = null;
            string Contents = "";
            objFile = new FileInfo(filePath);
            objFileStream = new byte[objFile.Length];
            fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            fs.Read(objFileStream, 0, objFileStream.Length);
            fs.Close();

            HttpWebRequest httpReq = null;
            HttpWebResponse httpRsp = null;


            try
            {
                // Each call sends a fresh random GUID as cuid. The query declares Chinese
                // language, wav format and an 8000 Hz sample rate, and carries the token.
                string uploadUrl = "http://vop.baidu.com/server_api?lan=zh&cuid=" + Guid.NewGuid().ToString() + "&format=wav&sample=8000&token=" + token;

                httpReq = (HttpWebRequest)WebRequest.Create(uploadUrl);
                httpReq.Method = "POST";
                // The content type repeats the 8000 Hz rate declared in the query.
                httpReq.ContentType = "audio/wav;rate=8000";
                httpReq.ContentLength = objFileStream.Length;
                httpReq.Timeout = 30000000;

                Stream RqStream = httpReq.GetRequestStream();
                RqStream.Write(objFileStream, 0, objFileStream.Length);
                RqStream.Close();
                httpRsp = (HttpWebResponse)httpReq.GetResponse();
                StreamReader sr = new StreamReader(httpRsp.GetResponseStream(), Encoding.UTF8);
                Contents = sr.ReadToEnd();
                sr.Close();

            }
            catch (Exception err)
            {
                // Failures are logged and swallowed, and "" is returned. The finally block aborts
                // the request and closes the response either way.
                ErrorLog.AddErrorLog(err, "UploadAudioToServerFastApp");

            }
            finally
            {
                if (httpReq != null) httpReq.Abort();
                if (httpRsp != null) httpRsp.Close();
            }

            return Contents;
        }
        public static string GetSpeeachTextToken(BaiDuAppKey baiDuAppKey)
        {
            string result = string.Empty;
            // Uses the OAuth 2.0 client-credentials grant: the app key and secret are posted as
            // form fields, and the JSON reply carries access_token.
            string url = "https://openapi.baidu.com/oauth/2.0/token";
            Newtonsoft.Json.Linq.JObject jarr = null;
            try
            {
                HistoryRecord.Common.Http.wwHttp http = new HistoryRecord.Common.Http.wwHttp();
                // The PostMode value of 2 is passed on to wwHttp as it stands.
                http.PostMode = 2;
                http.KeepAlive = true;//保持连接
                http.AddPostKey("grant_type", "client_credentials");
                http.AddPostKey("client_id", baiDuAppKey.appKey);
                http.AddPostKey("client_secret", baiDuAppKey.appSecret);
                var resultjson = http.GetUrl(url);
                jarr = EllaTec.Codes.BelnoRix.ToJObject(resultjson, false);
                if (jarr != null)
                {
                    // Only the access_token member is read; the result stays empty if the reply is
                    // not a JSON object or the request throws.
                    result = BelnoRix.ToObjectString(jarr["access_token"]);
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "GetSpeeachTextToken");
            }
            return result;
        }
        #endregion




    }
}
