/*
 * These methods are called from the embedded page through JSObject, and they answer either with a
 * returned JSON string or with a later ExecuteJavascript callback. MarkChatAsync runs on a
 * background task. It resolves the chat and site for a session and gathers label strings. For one
 * chat source type it sends them to MarkChat, then reports the result through AsyncMarkCallBack.
 * DownloadFileFromUrl checks the session on the calling thread and downloads on the thread pool.
 * The site's DownloadingFileList is shared state that keeps one file id from downloading twice at
 * once, and the result is reported through DownloadExeCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 异步任聊（增加链接上传下载）
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {

        /// <summary>
        /// 异步标记聊天
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="inputMark"></param>
        public void MarkChatAsync(string sessionId, string inputMark)
        {
            // The calling page thread returns at once; the outcome only reaches the page through
            // the AsyncMarkCallBack script call at the end of the task.
            Task.Factory.StartNew(() =>
            {
                // b stays false unless MarkChat succeeds or the chat's source type needs no remote
                // mark, and it is sent back as sourceValid.
                bool b = false;
                string msg = "";
                try
                {

                    ModChatItem chatItem;
                    ModSwtPoolSyncItem swtItem;
                    // Looks up the chat and its site entry by session id; only chatItem is tested
                    // below, and swtItem is used as returned when a chat is found.
                    LrCommonHelper.VerifyChatAndSite(sessionId, out chatItem, out swtItem);

                    bool sourceValid = chatItem != null;

                    if (sourceValid)
                    {
                        string aduserid = chatItem.TencentTGInfo.TencentAduserid;
                        // The numeric value of the chat's Status enum is sent as text, so a status
                        // whose value is 2 becomes "2".
                        int colorKindIndex = (int)chatItem.Status;
                        string status = colorKindIndex.ToString();
                        string tag = string.Empty;

                        List<string> logs = new List<string>();

                        // With no typed mark, the labels come from the visitor's archive: first
                        // the color label of the visitor type, then the name of each tag.
                        if (string.IsNullOrEmpty(inputMark))
                        {
                            ModVisitorArchivesItem visitorArchives = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);

                            if (visitorArchives != null)
                            {
                                // ColorKind0 and ColorKind1 are used as parallel lists, so the
                                // position of the visitor type in ColorKind0 picks the URL-encoded
                                // label in ColorKind1. For example, type 3 found at index 1 gives
                                // UrlDecode(ColorKind1[1]).
                                int index = swtItem.SwtLoginResult.ColorKind0.IndexOf(visitorArchives.VisitorType.ToString());

                                if (index > -1)
                                {
                                    string color1 = HttpUtility.UrlDecode(swtItem.SwtLoginResult.ColorKind1[index]);
                                    if (BelnoRix.IsNotEmpty(color1))
                                    {
                                        logs.Add(color1);
                                    }
                                }

                                // Tag holds comma-separated tag ids; each id is mapped to a name
                                // through the site entry, and ids that yield no name are dropped.
                                string[] tmp = visitorArchives.Tag.Split(',');

                                for (int i = 0; i < tmp.Length; i++)
                                {
                                    string tagName = swtItem.GetTagNameByTagID(tmp[i]);
                                    if (BelnoRix.IsNotEmpty(tagName))
                                    {
                                        logs.Add(tagName);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A typed mark replaces the archive labels entirely and is sent as the
                            // only entry.
                            logs.Add(inputMark);
                        }

                        // Only chats of the Chat_TencentZNZX source type are marked remotely; any
                        // other type is reported as valid without calling MarkChat.
                        if (chatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                        {
                            b = DaoTencentAdvert.MarkChat(swtItem, chatItem.SwtVisitorInfo.VisitorID, sessionId, chatItem.TencentTGInfo.TencentZNZXSGUid, chatItem.TencentTGInfo.TencentZNZXSGSid, aduserid, status, tag, logs);

                            if (!b)
                            {
                                msg = "";
                            }
                        }
                        else
                        {
                            b = true;
                        }
                    }
                    else
                    {
                        msg = "";
                    }

                }
                catch (Exception ex)
                {
                    // Any exception, from the lookups or from MarkChat, is logged and replaced by
                    // the generic error message, with b left as it was.
                    ErrorLog.AddErrorLog(ex, "MarkChatAsync");
                    msg = LrErrorMsg.Error;
                }

                JObject a = new JObject();
                a["sourceValid"] = b;
                a["errMsg"] = msg;

                JObject obj = a;

                // The JSON text is appended right after the function name, so the page receives a
                // call shaped like AsyncMarkCallBack{...}.
                _parentForm.ExecuteJavascript("AsyncMarkCallBack" + obj.ToString(Formatting.None) + "", "");
            });

        }

        /// <summary>
        /// 包含如下匹配1/2/3:内容
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public string ContainQuickToolsItem(string content)
        {
            // AsApplication.QuickToolsList stands nowhere: return JObject.FromObject(new
            // {
                // quickToolsList = AsApplication.QuickToolsList.Data.Where(o => o.Titles.IndexOf(content) != -1 && (o.Title.Contains(content) || o.Content.Contains(content))).ToList()
            // }).ToString();
            return null;
        }

        /// <summary>
        /// 知识库查询关键字
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public string ContainQickReplyItem(string content)
        {
            // ModRobotZhiShiKuItem.SearchFlag/EnumQuckSplitSearchFlag/ModRobotQuestionAnswerGroupItem/AsApplication.ZhiShiKuList stands nowhere: bool vald(ModRobotZhiShiKuItem o)
            // {
                // if (o.SearchFlag == (int)EnumQuckSplitSearchFlag.Title)
                // {
                    // return o.Title.Contains(content);
                // }
                // else if (o.SearchFlag == (int)EnumQuckSplitSearchFlag.Content)
                // {
                    // return o.Content.Contains(content);
                // }
                // else
                // {
                    // return o.Title.Contains(content) || o.Content.Contains(content);
                // }
            // }

            // ModRobotQuestionAnswerGroupItem obj = new ModRobotQuestionAnswerGroupItem();
            // obj.QuestionAnswerList = AsApplication.ZhiShiKuList.Data.Where(o => vald(o)).ToList();
            // return obj.ToJson();
            return null;
        }

        /// <summary>
        /// 包含如下关键字
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public string ContainLocalSendMsgItem(string content)
        {
            // Runs synchronously and returns JSON whose localSendMsgList holds every stored sent
            // message whose content contains the text, matched case-sensitively with the current
            // culture.
            return JObject.FromObject(new
            {
                localSendMsgList = AsApplication.LocalSendMsgList.GetList().Where(o => o.Content.IndexOf(content) > -1).ToList()
            }).ToString();
        }


        /// <summary>
        /// 下载商品图片
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileId">文件ID</param>
        /// <param name="fileName">文件名</param>
        /// <param name="sessionid">sessionid</param>
        /// <param name="pObj"></param>
        public void DownloadFileFromUrl(string url, string fileId, string fileName, string sessionid, JObject pObj)
        {
            ModChatItem chatItem;
            ModSwtPoolSyncItem swtItem;
            // This check runs on the calling thread; when the session has no chat, nothing is
            // queued and the page gets no callback.
            LrCommonHelper.VerifyChatAndSite(sessionid, out chatItem, out swtItem);
            if (chatItem == null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(state =>
            {
                // An empty file name, or an existing file under that name or under that name plus
                // FileUtil.Suffix, ends the work with no callback.
                if (!BelnoRix.IsNotEmpty(fileName)) return;
                if (File.Exists(fileName + FileUtil.Suffix)) return;
                if (File.Exists(fileName)) return;

                // Registering the file id in the site's DownloadingFileList keeps duplicate
                // requests out: when Add returns false the request stops here without a callback.
                bool downloadingFlag = swtItem.DownloadingFileList.Add(fileId);

                if (!downloadingFlag) return;

                JObject obj = new JObject();
                obj["fileId"] = fileId;
                obj[""] = pObj[""].ToString();
                obj["sessionid"] = sessionid;

                // Downloads with break-point resume, passing the form and file id along; the
                // return code alone picks the result sent to the page.
                int retVal = FileUtil.DownloadFileWithBreakPoint(url, fileName, _parentForm, fileId);

                // Both branches remove the file id from DownloadingFileList so a later request for
                // the same id can run; a return code of 0 reports ZhiShiKuFileMsg.Exists and any
                // other value reports SuccFul.
                if (retVal == 0)
                {
                    swtItem.DownloadingFileList.Del(fileId);
                    obj["result"] = JToken.FromObject(ZhiShiKuFileMsg.Exists);
                }
                else
                {
                    swtItem.DownloadingFileList.Del(fileId);
                    obj["result"] = JToken.FromObject(ZhiShiKuFileMsg.SuccFul);
                }

                // Uses the same call shape as the mark callback, with the JSON appended directly
                // to DownloadExeCallback.
                _parentForm.ExecuteJavascript("DownloadExeCallback" + obj.ToString(Formatting.None) + "", "");
            });
        }
    }
}
