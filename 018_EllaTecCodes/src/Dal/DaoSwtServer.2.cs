/*
 * Talks to a remote chat server over HTTP through wwHttp, using the host, sid and SN of a
 * ModSwtPoolSyncItem held in AsApplication.SwtTaskList. GetSiteAuthInfo fetches a site's
 * authorisation data and stores it back on the pooled item. SendMsgToSwt posts a message for a
 * session, first either attaching its images as files or uploading them and rewriting their
 * placeholders in the html. Failures in either method are logged through ErrorLog rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Http;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        public static void ScanAffiliateSitesDataBase(string MaterSiteId)
        {

           var t = new TaskFactory().StartNew(() =>
            {

             
            });
          

        }

        /// <summary>
        /// 获取商家认证信息
        /// </summary>
        public static void GetSiteAuthInfo(object para)
        {
            // One counter covers both transport errors and non-success response codes, so there
            // are at most three attempts in all.
            int retryCount = 0;
            try
            {
                while (true)
                {
                    // para must be a JObject; a failed cast or missing key throws here and lands
                    // in the catch below, which only logs it.
                    JObject jo = (JObject)para;
                    string siteId = jo["str_9798"].ToString();
                    string account = jo["str_5740"].ToString();
                    // If the site/account pair is no longer in the task list, the method ends
                    // without logging anything.
                    ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteId, account);
                    if (item == null)
                    {
                        return;
                    }
                    wwHttp http = new wwHttp();
                    http.RetryTimes = 2;
                    http.KeepAlive = true;
                    http.AddPostKey("str_9862", item.SN);
                    http.AddPostKey("str_386282", "");
                    http.AddPostKey("str_386308", "");
                    http.AddPostKey("str_386338", "");
                    http.AddPostKey("str_386370", "");
                    http.AddPostKey("str_386400", "");
                    // Only the first three characters of siteId go into the URL; a shorter siteId
                    // makes Substring throw, which is caught and logged.
                    string resText = http.GetUrl(item.Host + "str_386438" + item.Sid + "str_380980" + siteId.Substring(0, 3) + "str_386480");
                    // This retry sits on top of the client's own RetryTimes. Trace: with
                    // retryCount at 0, errors on attempts one and two continue the loop, and an
                    // error on attempt three throws ErrorMsg into the log.
                    if (http.Error)
                    {
                        if (retryCount < 2)
                        {
                            retryCount++;
                            continue;
                        }
                        throw new Exception(http.ErrorMsg);
                    }
                    string code = BelnoRix.ToJObject(resText, true)["str_9932"].ToString();
                    if (code == "str_345052")
                    {
                        // Any value that Convert cannot parse throws before SetSwtAuthInfo runs,
                        // so no partial auth info is stored.
                        ModSwtSiteAuthInfo authInfo = new ModSwtSiteAuthInfo();
                        authInfo.IsLoadAuthOK = true;
                        authInfo.AuthKey = BelnoRix.ToJObject(resText, true)["str_386282"].ToString();
                        authInfo.AuthLevel = Convert.ToInt32(BelnoRix.ToJObject(resText, true)["str_386338"].ToString());
                        authInfo.AuthType = Convert.ToInt32(BelnoRix.ToJObject(resText, true)["str_386308"].ToString());
                        authInfo.SiteExpiredate = Convert.ToDateTime(BelnoRix.ToJObject(resText, true)["str_386400"].ToString());
                        // The auth items come back as one '|' separated string.
                        authInfo.AuthItems = BelnoRix.ToJObject(resText, true)["str_386370"].ToString().Split(new char[] { '|' });
                        AsApplication.SwtTaskList.SetSwtAuthInfo(siteId, account, authInfo);
                        break;
                    }
                    // A non-success code is retried the same way, but after the third attempt the
                    // loop just stops, with nothing logged or stored.
                    if (retryCount >= 2)
                    {
                        break;
                    }
                    retryCount++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取商户认证信息");
            }
        }

        /// <summary>
        /// Returns true only when the server answers with the success code. The out values are set
        /// first so every path leaves them defined, and url receives the raw response text.
        /// </summary>
        public static bool SendMsgToSwt(ModSwtPoolSyncItem swtitem, string sessionid, ref string html, JArray jaImg, bool isrobotsend, out string url, out string errormsg, out string swtMsgID)
        {
            bool hassend = false;
            errormsg = "";
            swtMsgID = string.Empty;
            url = string.Empty;
            try
            {
                wwHttp http = new wwHttp();
                http.RetryTimes = 2;
                http.KeepAlive = true;
                http.AddPostKey("str_9862", swtitem.SN);
                http.AddPostKey("str_9798", swtitem.SiteId.Substring(0, 3));
                http.AddPostKey("str_9814", swtitem.WorkerId);
                http.AddPostKey("str_6546", sessionid);
                // imgIndex advances for every image, so the nth entry of jaImg always matches
                // field or placeholder number n.
                int imgIndex = 0;
                if (jaImg != null && jaImg.Count > 0)
                {
                    for (int i = 0; i < jaImg.Count; i++)
                    {
                        string imgPath = jaImg[i].ToString();
                        // An entry containing both markers is treated as inline base64 data,
                        // written to a uniquely named temp file, and imgPath then points at that
                        // file.
                        if (imgPath.Contains("str_335946") && imgPath.Contains("str_335972"))
                        {
                            CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386588");
                            imgPath = SwtLRDataPathHelper.GetTempImagePath(swtitem.SiteId) + "\\" + Guid.NewGuid() + "str_238398";
                            ImageUtil.SaveBase64Image(imgPath, jaImg[i].ToString());
                            CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386616" + imgPath);
                        }
                        // New-version logins send images as multipart files (PostMode 2). Older
                        // logins upload each image separately unless it ends with one of the two
                        // excluded extensions, in which case it is neither attached nor uploaded.
                        if (swtitem.SwtLoginResult.IsNewVersion)
                        {
                            http.PostMode = 2;
                            http.AddPostFile("str_116196" + imgIndex.ToString(), imgPath);
                        }
                        else if (!imgPath.ToLower().EndsWith("str_124334") && !imgPath.ToLower().EndsWith("str_124316"))
                        {
                            CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386658");
                            string imgUrl = UploadNewFileServer(swtitem, 0, imgPath);
                            // An empty upload result aborts the whole send, returning false with
                            // errormsg set.
                            if (imgUrl == "")
                            {
                                errormsg = "str_386674";
                                return hassend;
                            }
                            // html is passed by ref, so the caller sees these replacements even if
                            // the send later fails.
                            html = html.Replace("str_386694" + imgIndex.ToString() + "str_386704", imgUrl + "str_17958");
                            CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386712" + html);
                        }
                        imgIndex++;
                    }
                }
                // The body is added after the image loop so it already contains the rewritten
                // image URLs.
                http.AddPostKey("str_17696", html);
                CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386730" + html);
                url = http.GetUrl(swtitem.Host + "str_386754" + swtitem.Sid);
                if (http.Error)
                {
                    throw new Exception(http.ErrorMsg);
                }
                string code = BelnoRix.ToJObject(url, true)["str_9932"].ToString();
                CustomLog.AddLog(CustomLog.LogChannel.发送客服消息, "str_386798" + code);
                // On success, robot-sent replies are also passed to SwtReceviceData under the
                // returned message id, the global reply count goes up, and the session's entries
                // are removed from ChatList.
                if (code == "str_9938")
                {
                    swtMsgID = BelnoRix.ToJObject(url, true)["str_386826"].ToString();
                    if (isrobotsend)
                    {
                        SwtReceviceData(swtitem.SiteId, swtitem.WorkerId, sessionid, "str_149512" + swtMsgID, out errormsg);
                    }
                    AsApplication.CurrentChatInfo.TotalReplayMsgCount++;
                    AsApplication.ChatList.DeleteByWhere(x => x.SessionID == sessionid);
                    hassend = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become errormsg, and the method returns false.
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "发送消息SendMsgToSwt");
            }
            return hassend;
        }
    }
}
