/*
 * Turns a remote audio or video file into text and reports that text to a service. The file is
 * downloaded to a local path and converted to PCM by an ffmpeg helper. A Baidu OAuth access token
 * is then requested with client credentials, and the PCM file and token are sent to the
 * speech-recognition helper. The recognized text can be posted back to the service host with
 * session and message IDs. Every method catches and logs its exceptions and returns false or an
 * empty string rather than throwing.
 */
using System;
using System.Collections.Generic;

using Dapper;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using System.IO;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Http;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public class DaoSwtVoice
    {
        /// <summary>
        /// Returns true only when the download helper reports success; the helper's error message
        /// is discarded, and an exception is logged and yields false.
        /// </summary>
        public static bool DownLoadVideoFile(string videourl, string filename)
        {
            bool result = false;

            try
            {
                string errMsg;
                bool res = Common.FileUtil.DownLoadFile(videourl, filename, out errMsg);
                result = true;
                if (!res)
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "Dao.Swt.DaoSwtVoiceToText.DownLoadVideoFile:");
            }
            return result;
        }

        /// <summary>
        /// Needs a key object with both appKey and appSecret non-empty, and fetches a new token on
        /// every call; result stays empty unless recognition succeeds.
        /// </summary>
        public static bool VideoToText(Common.BaiDuAppKey baiDuAppKey, string filePath, out string result)
        {
            var isCongratulations = false;
            var returnvalue = false;
            result = "";

            try
            {
                if (baiDuAppKey != null && !string.IsNullOrEmpty(baiDuAppKey.appSecret) && !string.IsNullOrEmpty(baiDuAppKey.appKey))
                {
                    #region AccessToken
                    var value = GetAccessToken(baiDuAppKey);
                    #endregion

                    if (!string.IsNullOrEmpty(value))
                    {
                        #region pcm
                        // Swaps the extension for ".pcm", so "d/x.wav" becomes "d/x.pcm"; a path
                        // with no dot makes LastIndexOf return -1, Remove throws, and the catch
                        // below returns false.
                        var pcmFilePath = filePath.Remove(filePath.LastIndexOf(".")) + ".pcm";
                        bool handle = Common.FfmpegUtil.WavToPcm(filePath, pcmFilePath);
                        #endregion

                        if (handle)
                        {
                            string resultJson = Common.RecordSoundUtil.SpeechToText(pcmFilePath, value);

                            JObject obj = resultJson.ToJObject(true);
                            // Only err_no "0" counts as success; the first entry of the result
                            // array becomes the text, and the PCM file is deleted only on this
                            // path.
                            if (obj["err_no"].ToString().Equals("0"))
                            {
                                result = obj["result"][0].ToString();
                                File.Delete(pcmFilePath);
                                isCongratulations = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "VideoToText=>");
            }

            // Still false for a missing key, empty token, failed conversion or non-zero err_no.
            returnvalue = isCongratulations;
            return returnvalue;
        }

        #region 通知服务端进行视频转文字
        /// <summary>
        /// 通知服务端进行视频转文字
        /// </summary>
        public static bool NoticeSwtServiceVideoToText(ModSwtPoolSyncItem swtitem, string sessionid, string msgid, string text)
        {
            var result = false;

            try
            {
                StreamReader sr = null;
                wwHttp res = new wwHttp() { PostMode = 2, KeepAlive = true };
                res.AddPostKey("swt_sn", swtitem.SN);
                res.AddPostKey("swt_user", swtitem.UserID);
                // Drops the first three characters of the site ID; an ID shorter than three throws
                // and is logged, so the method returns false.
                res.AddPostKey("swt_siteid", swtitem.SiteId.Remove(0, 3));
                res.AddPostKey("sessionid", sessionid);
                res.AddPostKey("text", text);
                res.AddPostKey("msgid", msgid);
                sr = res.GetUrlStream(swtitem.Host + "/apiserver/patch/texttimeout?" + swtitem.GetCdnQuery());
                if (sr != null && !res.Error)
                {
                    // Success is read from the "result" response header, not from the body.
                    if (res.Headers["result"] == "success")
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "Dao.WyVoice.DaoSwtVoiceToText.NoticeSwtServiceVideoToText:");
            }
            return result;
        }
        #endregion

        #region 获取百度接口 access_token
        /// <summary>
        /// Returns an empty string on any failure, which makes VideoToText stop before conversion.
        /// </summary>
        private static string GetAccessToken(Common.BaiDuAppKey baiDuAppKey)
        {
            var result = string.Empty;
            string url = "https://openapi.baidu.com/oauth/2.0/token";
            string jsonstr = "";

            try
            {
                wwHttp req = new wwHttp();
                req.PostMode = 2;
                req.KeepAlive = true;
                req.AddPostKey("grant_type", "client_credentials");
                req.AddPostKey("client_id", baiDuAppKey.appKey);
                req.AddPostKey("client_secret", baiDuAppKey.appSecret);
                jsonstr = req.GetUrl(url);
                result = BelnoRix.ToObjectString(jsonstr.ToJObject(true)["access_token"]);
            }
            catch (Exception ex)
            {
                // The raw response text is added to the log, so a reply without access_token can
                // be inspected.
                Common.ErrorLog.AddErrorLog(ex, "VideoToText=>" + jsonstr);
            }

            return result;
        }
        #endregion

    } // ClassEnd
}
