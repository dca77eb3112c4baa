using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : Net.HtmlUI.JSObject
    {
        private void JsSearchNew(object a)
        {
            JObject result = new JObject();
            string s = "";
            try
            {
                JObject jo = BelnoRix.ToJObject(a.ToString(), false);
                if (jo == null) LrException.ThrowException(LrErrorMsg.ParamerEmpty);

                string keywords = jo["searchContent"].ToString();

                bool onlyUserName = (int)jo["onlyUserName"] == 1;
                bool containChatContent = (int)jo["containChatContent"] == 1;
                bool containTraceInfo = (int)jo["containTraceInfo"] == 1;

                int index = (int)jo["index"];

                int searchRange = (int)jo["searchRange"];

                // This is declared outside the loop and never reset. Once set it stays true, and
                // the break on line 88 ends the loop in that same pass.
                bool hasondMatch = false;

                // The current chat (index) is excluded, so repeated searches move on to another
                // chat instead of finding the same one again.
                List<ModChatItem> list = AsApplication.ChatList.GetList().OrderBy(p => p.LastMsgTime).Where(p => p.Cid != index).ToList();

                if (list == null || list.Count < 1)
                {
                    // When nothing matches, the page gets its own rowid back with an empty token,
                    // which it reads as no result.
                    result.Add("fromUserId", JToken.FromObject(index));//必须把前端传过来的rowid加回去
                    result.Add("token", JToken.FromObject(""));

                    mainForm.ExecuteJavascript("LRJS.callbackJsSearchNew(" + result + ")");
                    return;
                }

                for (int i = 0; i < list.Count; i++)
                {
                    if (searchRange == 1)
                    {
                        if (list[i].SwtVisitorInfo.CName.Contains(keywords)) hasondMatch = true;
                    }

                    if (onlyUserName == true)
                    {
                        if (list[i].UserName.Contains(keywords) || list[i].VisitorName.Contains(keywords)) hasondMatch = true;
                    }

                    // Chat content is searched only when the name checks found nothing. Track urls
                    // are searched only when the messages did not match either.
                    if (hasondMatch == false && containChatContent == true)
                    {
                        List<ModChatMsgItem> chatMsgList = list[i].ChatMsgList.GetList().Where(p => p.MsgContent == null ? false : p.MsgContent.Contains(keywords)).ToList();
                        if (chatMsgList != null && chatMsgList.Count > 0) hasondMatch = true;

                        if (hasondMatch == false)
                        {
                            List<ModSwtTrackInfo> swtTrackInfos = list[i].SwtTrackInfos.Where(p => p.PageUrl == null ? false : p.PageUrl.Contains(keywords)).ToList();
                            if (swtTrackInfos != null && swtTrackInfos.Count > 0) hasondMatch = true;
                        }
                    }
                    if (hasondMatch == false && containTraceInfo == true)
                    {
                        if (list[i].AppType == Model.Enum.EnumAppType.WeChat)
                        {
                            if (list[i].ExtendJsonInfo != null && list[i].ExtendJsonInfo.ContainsKey("wechatCartInfo"))
                            {
                                // This is assigned, not OR-ed, but it is reached only while
                                // hasondMatch is false, so no earlier match is cleared.
                                hasondMatch = list[i].ExtendJsonInfo["wechatCartInfo"].ToString().Contains(keywords);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(list[i].YxToken)) { } else if (list[i].YxToken.Contains(keywords)) hasondMatch = true;
                        }

                    }

                    // The first match wins. Because the list is sorted by RecentTime ascending,
                    // the least recent matching chat other than the current one is returned.
                    if (hasondMatch) { result.Add("fromUserId", JToken.FromObject(list[i].Cid)); result.Add("token", JToken.FromObject(list[i].YxToken)); break; }
                }

                // The loop added nothing, so the same no-match reply is sent. After an exception
                // the result stays empty and the callback still fires.
                if (result.Count < 1) { result.Add("fromUserId", JToken.FromObject(index)); result.Add("token", JToken.FromObject("")); }
            }
            catch (LrException lre) { s = lre.Message; }
            catch (System.Exception ex) { s = LrErrorMsg.Error; ErrorLog.AddErrorLog(ex, "JsSearchNew"); }

            mainForm.ExecuteJavascript("LRJS.callbackJsSearchNew(" + result + ")");
        }

        private void JsSearchRepeat(object a)
        {
            JObject poResult = new JObject();
            bool hasRepeat = false;
            string ps = "";
            try
            {
                JObject po = BelnoRix.ToJObject(a.ToString(), true);
                string url = po["url"].ToString();
                // An empty url is reported in msg with result false, and no lookup is done.
                if (url.IsEmpty())
                {
                    ps = "参数url不能为空";
                }
                else
                {
                    hasRepeat = LrCommonHelper.IsRepeatUrl(url);
                }
            }
            catch (System.Exception ex) { ps = ex.Message; ErrorLog.AddErrorLog(ex, "JsSearchRepeat"); }

            poResult.Add("result", JToken.FromObject(hasRepeat));
            poResult.Add("msg", JToken.FromObject(ps));
            mainForm.ExecuteJavascript("LRJS.callbackJsSearchRepeat(" + poResult.ToString(Newtonsoft.Json.Formatting.None) + ")");
        }

        private void JsDownloadFile(object a)
        {
            JObject o = new JObject();
            bool inMap = false;
            string s = "";
            try
            {
                JObject j = BelnoRix.ToJObject(a.ToString(), false);
                if (j == null) LrException.ThrowException(LrErrorMsg.ParamerEmpty);

                string url = j["url"].ToString();
                string token = j["token"].ToString();
                string siteCode = j["siteCode"].ToString();

                if (url.IsEmpty()) LrException.ThrowException(LrErrorMsg.ParamerEmpty);

                //判断是否合法用户
                ModChatItem modChatItem; ModSwtPoolSyncItem modSwtPoolSyncItem;
                LrCommonHelper.VerifyChatAndSite(token, out modChatItem, out modSwtPoolSyncItem);

                string fileAndFolder = "";
                string f = "";

                //第一步，截取文件名
                if (modChatItem.AppType != Model.Enum.EnumAppType.QQKF)
                {
                    // Service-hosted image urls carry the file as a query value. fileId and
                    // folderId are joined into one name unless fileId already ends with folderId.
                    if (url.Contains(modSwtPoolSyncItem.SwtLoginResult.FileUploadUrl) || url.Contains("files/image/"))
                    {
                        string[] kl = url.Split(new char[] { '&' });

                        foreach (string u in kl)
                        {
                            if (u.Contains("fileId=")) fileAndFolder = u.Replace("fileId=", "");
                            if (u.Contains("folderId=")) f = u.Replace("folderId=", "");
                        }

                        // For example, fileId=abc with folderId=x gives "abcx", while fileId=abcx
                        // with folderId=x stays "abcx".
                        if (f != "" && !fileAndFolder.EndsWith(f))
                        {
                            fileAndFolder = fileAndFolder + f;
                        }
                    }
                    else
                    {
                        fileAndFolder = url;
                        // For other urls, the text after the last '/' is used. If there is no '/',
                        // LastIndexOf returns -1 and the whole url is kept.
                        fileAndFolder = fileAndFolder.Substring(fileAndFolder.LastIndexOf("/") + 1);
                    }
                }
                else
                {
                    // For QQKF, the name is whatever follows the last '&'. If there is no '&', the
                    // whole url is used.
                    fileAndFolder = url.Substring(url.LastIndexOf("&") + 1);
                }


                //第二步
                // ComSetHelper.GetWebFileUploadPath() (first commit) stands nowhere; the client's folder for files fetched from the
                // page is SystemPara.DownLoadFilePath (made on first use, no trailing separator).
                string uploadFolder = SystemPara.DownLoadFilePath + "\\";
                fileAndFolder = uploadFolder + fileAndFolder;
                // The file name comes from the page's url, so "..\" segments could otherwise point
                // outside the upload cache. This check runs after joining and before any lookup or
                // download.
                if (!IsInsideFolder(uploadFolder, fileAndFolder)) LrException.ThrowException(LrErrorMsg.ParamerEmpty);


                // A file already in the seat's upload cache is not downloaded again. When the
                // download fails, s holds its message for the page.
                if (System.IO.File.Exists(fileAndFolder)) inMap = true;
                else if (FileUtil.DownLoadFile(url, fileAndFolder, out s)) inMap = true;

                //保存图片或文件到坐席上传缓存
                if (inMap)
                {
                    // The chat may be null for a robot with no conversation. The folder is
                    // opened with the file selected either way.
                    if (modChatItem != null) //可能是机器人无会话
                    {
                        modChatItem.ChatMsgList.SetIsDownLoad(siteCode);
                    }

                    FileUtil.OpenDirectoryAndSelectedFile(fileAndFolder);
                }
            }
            catch (LrException lre) { s = lre.Message; }
            catch (System.Exception ex) { s = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "JsDownloadFile"); }

            o.Add("result", JToken.FromObject(inMap));
            o.Add("msg", JToken.FromObject(s));

            mainForm.ExecuteJavascript("LRJS.callbackJsDownloadFile(" + o.ToString(Newtonsoft.Json.Formatting.None) + ")");
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the target to sit under the folder.
        /// Appending a separator to the base stops a sibling such as "upload2" from matching
        /// "upload". The comparison ignores case, as Windows paths do. An empty folder means the
        /// current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                baseFull += System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void JsGetSiteList(object a)
        {
            JObject jo = new JObject();
            JArray list = new JArray();
            bool success = false;
            string ps = "";


            try
            {
                List<ModSwtPoolSyncItem> taskList = AsApplication.SwtTaskList.GetList();
                foreach (ModSwtPoolSyncItem item in taskList)
                {
                    JObject item1 = new JObject();
                    item1.Add("EntrustId", JToken.FromObject(item.EntrustId));
                    item1.Add("NameFromDisp", JToken.FromObject(item.SwtLoginResult.OName));
                    item1.Add("DomainCode", JToken.FromObject(item.DomainCode));
                    // Always sent as 1 for every site.
                    item1.Add("ListIsReused", JToken.FromObject(1));
                    JObject item2 = item1;
                    list.Add(item2);
                }
                success = true;
            }
            catch (System.Exception ex)
            {
                ps = ex.Message; ErrorLog.AddErrorLog(ex, "JsGetSiteList");
            }

            jo.Add("result", JToken.FromObject(success));
            jo.Add("msg", JToken.FromObject(ps));
            jo.Add("list", list);
            string json = jo.ToString(Newtonsoft.Json.Formatting.None);

            // Only "home" and "chat" get a callback. Any other mode builds the list but sends
            // nothing to the page.
            string mode = a.ToString();
            if (mode == "home")
            {
                mainForm.ExecuteJavascript("LRJS.callbackHomeSiteList(" + json + ")");
            }
            else if (mode == "chat")
            {
                mainForm.ExecuteJavascript("LRJS.callbackChatSiteList(" + json + ")");
            }
        }
    }
}
