/*
 * Handlers for requests from the embedded HTML page: converting a chat's voice file to text,
 * reading text already produced, translating text, and listing a site's temporary files. Each
 * method reads a JSON string argument, checks its fields, does the work, and ends by sending a
 * JSON reply through JSChange with a Data success flag and a Msg text. An LrException puts its own
 * message into Msg, while any other exception is logged and Msg gets the generic error text.
 * ConvertVideoToText writes the recognised text into the chat's MsgList, which is where
 * GetVideoText later reads it.
 */
using Net.HtmlUI;
using System;
using System.IO;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 将语音文件转为文字
        /// </summary>
        private void ConvertVideoToText(object args)
        {
            // These locals are declared outside the try block so that the reply can still report
            // the video id, path and length after a failure.
            string videoid = "";
            JObject ojson = new JObject();
            bool blok = false;
            string msg = "";
            string savePath = "";
            int fileLength = 0;
            try
            {
                // The explicit int cast on CType throws when the field is missing or not numeric,
                // and that exception ends in the general catch.
                JObject jo = ((string)(args)).ToJObject(true);
                string ChatID = (string)(jo["ChatID"]);
                string CID = (string)(jo["CID"]);
                string CPath = (string)(jo["CPath"]);
                videoid = (string)(jo["videoid"]);
                int CType = (int)jo["CType"];
                // Only ChatID and CID are required. CPath and videoid may be empty.
                if (ChatID.IsEmpty() || CID.IsEmpty())
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem chatItem = null;
                ModSwtPoolSyncItem siteItem = null;
                //验证平台ID与站点ID
                LrCommonHelper.VerifyChatAndSite(ChatID, out chatItem, out siteItem);
                // This keeps the text after the last slash or backslash, so "a/b\\v.amr" becomes
                // "v.amr". A CID with no separator gives -1 + 1 = 0, which keeps the whole string.
                savePath = CID.Substring(CID.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                // A name made only of dots and spaces, such as ".." or " . ", is rejected in the
                // same way as an empty name.
                if (savePath.Trim('.', ' ').Length == 0)
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                // The name is appended directly, so SaveVideoPath must already end with a
                // separator.
                savePath = siteItem.SaveVideoPath + savePath;
                // The site CID and SwtKey are joined onto CID only when none of the listed
                // app-type/credential pairs applies. A BDTG chat with a Baidu key, a SouGouTG chat
                // with a Sougou key, a QQAdvert chat with an account, or a Bilibili chat whose
                // source is not Chat_Swt keeps the bare CID.
                // ModSwtPoolLoginResult.SougouAppKey/SwtReg stands nowhere: if (((EnumAppType)chatItem.AppType != EnumAppType.BDTG || siteItem.SwtLoginResult.GetBaiDuAppKey() == null)
                    // && ((EnumAppType)chatItem.AppType != EnumAppType.SouGouTG || siteItem.SwtLoginResult.SougouAppKey == SougouAppKey.None)
                    // && ((EnumAppType)chatItem.AppType != EnumAppType.QQAdvert || siteItem.QQAdvertAccount == null)
                    // && ((EnumAppType)chatItem.AppType != EnumAppType.Bilibili || chatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_Swt))
                // {
                    // CID = CID + SwtReg.HandSplit + siteItem.CID + SwtReg.HandSplit + siteItem.SwtKey;
                // }
                // The download is skipped when the file is already on disk. The second Exists
                // check catches a download that produced no file.
                if (!File.Exists(savePath))
                {
                    // DaoSwtVoice.SaveVideo stands nowhere: DaoSwtVoice.SaveVideo(CID, savePath);
                }
                if (!File.Exists(savePath))
                {
                    msg = LrErrorMsg.NotFindVideo;
                }
                else
                {
                    // A ".json" file counts as already converted, and its size is read as the
                    // reply's Length. For any other extension fileLength stays 0.
                    if (!savePath.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    {
                        string jsonPath = savePath.Substring(0, savePath.LastIndexOf(".")) + ".json";
                        // DaoSwtVoice.ConvertVoice stands nowhere: if (DaoSwtVoice.ConvertVoice(savePath, jsonPath))
                        // {
                            // savePath = jsonPath;
                            // fileLength = (int)new FileInfo(savePath).Length;
                        // }
                    }
                    else { fileLength = (int)new FileInfo(savePath).Length; }
                    if (!File.Exists(savePath))
                    {
                        msg = LrErrorMsg.NotFindVideo;
                    }
                    else
                    { 
                        // CType 1 takes the first branch. Any other value looks the text up or
                        // recognises it for the message whose VideoID matches.
                        if (CType == 1)
                        {
                            // DaoSwtVoice.VideoToText(path) stands nowhere: DaoSwtVoice.VideoToText(savePath);
                        }
                        else
                        {
                            string videoTxt = "";
                            ModChatMsgItem item = chatItem.MsgList.GetItem(m => m.VideoID == videoid);
                            if (item != null)
                            {
                                // Text stored on the message is reused only for WB chats. Other
                                // app types always run recognition again.
                                if ((EnumAppType)chatItem.AppType == EnumAppType.WB 
                                    && !item.VideoToText.IsEmpty())
                                {
                                    videoTxt = item.VideoToText;
                                }
                            }
                            // Because of short-circuiting, recognition with the site's Baidu key
                            // runs only when no stored text was found. Its out parameter replaces
                            // videoTxt, and a false return leaves the message unchanged.
                            if (videoTxt.IsEmpty() 
                                && DaoSwtVoice.VideoToText(siteItem.SwtLoginResult.GetBaiDuAppKey(), savePath, out videoTxt))
                            {
                                // Storing the text on the message is what GetVideoText later
                                // returns for this videoid.
                                chatItem.MsgList.SetVideoToText(videoid, videoTxt);
                                // ModSwtPoolSyncItem.UpdateChat stands nowhere: siteItem.UpdateChat(ChatID, CPath, videoTxt);
                                if (((EnumAppType)chatItem.AppType == EnumAppType.WB) && !string.IsNullOrEmpty((string)jo["ChatVideoID"]))
                                {
                                    // This payload is built only for WB chats whose request
                                    // carried a non-empty ChatVideoID.
                                    JObject jChatPoolCache = new JObject();
                                    jChatPoolCache["CID"] = (string)siteItem.CID;
                                    jChatPoolCache["AppType"] = chatItem.AppType.ToString();
                                    // ModChatItem.VideoID stands nowhere: jChatPoolCache["VideoID"] = (string)chatItem.VideoID;
                                    jChatPoolCache["UID"] = (string)chatItem.uid;
                                    jChatPoolCache["Answer"] = (string)videoTxt;
                                    // ModChatItem.ChatVideoID stands nowhere: jChatPoolCache["ChatVideoID"] = (string)chatItem.ChatVideoID;
                                    jChatPoolCache["IsShield"] = (string)(jo["ChatVideoID"]);
                                    // The cache update runs on a pool thread so it does not hold
                                    // up the reply. The JObject is passed as state and goes out as
                                    // its ToString() JSON.
                                    // worker stands nowhere: ThreadPool.QueueUserWorkItem(state => SendVideoCache(state.ToString()), jChatPoolCache);

                                }   
                            }
                        }
                        // This runs for both CType branches, even when no text was produced.
                        // Length is 0 when the conversion to ".json" failed.
                        // ModChatMsgList.ChangeToTxt stands nowhere: chatItem.MsgList.ChangeToTxt(videoid, fileLength);
                        blok = true;
                    }
                }
            }
            catch (LrException lex) { msg = lex.Message; }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged with their details, and only the generic error
                // text goes back to the page.
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "获取转文字失败:");
            }
            // Data is true only when the file existed after both checks. Ext carries the resolved
            // save path even on failure.
            ojson["Data"] = blok;
            ojson["Ext"] = (string)savePath;
            ojson["Length"] = fileLength;
            ojson["videoid"] = (string)videoid;
            ojson["Msg"] = (string)msg;
            // When no handler is attached to JSChange, the result is dropped silently.
            JSChange?.Invoke(EnumJsCode.语音转换, ojson.ToString(Formatting.None));

        }
        /// <summary>
        /// 获取语音转换后的文字
        /// </summary>
        private void GetVideoText(object args)
        {
            string videoid = "";
            JObject ojson = new JObject();
            bool blok = false;
            string msg = "";
            string VideoTXT = "";
            try
            {
                JObject jo = ((string)(args)).ToJObject(true);
                string ChatID = (string)(jo["ChatID"]);
                videoid = (string)(jo["videoid"]);
                // Both ChatID and videoid must be present. Unlike ConvertVideoToText, only the
                // chat is verified here and not the site.
                if (ChatID.IsEmpty() || videoid.IsEmpty())
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem chatItem = null;                //验证平台ID
                LrCommonHelper.VerifyChat(ChatID, out chatItem);
                // When no message matches, the reply has Data false and an empty Msg, which the
                // page cannot tell apart from a request that carried no error text.
                ModChatMsgItem item = chatItem.MsgList.GetItem(m => m.VideoID == videoid);
                if (item != null)
                {
                    // Data is true whenever the message exists, even if no text has been stored
                    // for it yet, so Ext may be empty.
                    VideoTXT = item.VideoToText;
                    blok = true;
                }
            }
            catch (LrException lex) { msg = lex.Message; }
            catch (Exception ex)
            {
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "获取转换内容失败:");
            }
            ojson["Data"] = blok;
            ojson["Msg"] = (string)msg;
            ojson["Ext"] = (string)VideoTXT;
            ojson["videoid"] = (string)videoid;
            JSChange?.Invoke(EnumJsCode.获取语音文字, ojson.ToString(Formatting.None));
        }
        /// <summary>
        /// 翻译文本
        /// </summary>
        private void TranslateText(object args)
        {
            JObject ojson = new JObject();
            bool blok = false;
            string msg = "";
            string rtxt = "";
            try
            {
                JObject jo = ((string)(args)).ToJObject(true);
                string From = (string)(jo["key"]);
                string To = (string)(jo["value"]);
                string Txt = (string)(jo["txt"]);
                // The source language is checked on its own so that the page receives a separate
                // message when only it is missing.
                if (From.IsEmpty())
                {
                    LrException.ThrowException("请输入要翻译的语言");
                }
                if (To.IsEmpty() || Txt.IsEmpty())
                {
                    LrException.ThrowException("请输入翻译内容或要翻译的语言");
                }
                // The source and target language codes are passed through unchanged, and the
                // fourth argument is null.
                rtxt = DaoSwtTranslator.Translator(Txt, From, To, null);
                // An empty translation counts as failure, so Msg asks the user to check the
                // language codes.
                if (rtxt.IsEmpty())
                {
                    msg = "翻译失败,请检查语言字符是否正确";
                }
                else
                {
                    blok = true;
                }
            }
            catch (LrException lex) { msg = lex.Message; }
            catch (Exception ex)
            {
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "翻译内容失败:");
            }
            ojson["Data"] = blok;
            ojson["Msg"] = (string)msg;
            // The translated text is returned under "key", and it is empty on failure.
            ojson["key"] = (string)rtxt;
            JSChange?.Invoke(EnumJsCode.翻译文本, ojson.ToString(Formatting.None));
        }
        /// <summary>
        /// 获取临时文件里的全部文件路径
        /// </summary>
        private void GetTempFileList(object args)
        {
            JObject ojson = new JObject();
            bool blok = false;
            string msg = "";
            try
            {
                JObject jo = ((string)(args)).ToJObject(true);
                string ChatID = (string)(jo["ChatID"]);
                ModChatItem chatItem = null;
                ModSwtPoolSyncItem siteItem = null;
                //验证平台ID与站点ID
                LrCommonHelper.VerifyChatAndSite(ChatID, out chatItem, out siteItem);
                JArray jarr = new JArray();
                // The site CID is joined directly onto SaveVideoTempPath, so that path must end
                // with a separator.
                string TempPath = siteItem.SaveVideoTempPath + siteItem.CID;
                // Only files directly inside the folder are listed, not subfolders. A missing
                // folder throws and is reported as the generic error.
                string[] FileList = Directory.GetFiles(TempPath);
                foreach (string s in FileList)
                {
                    FileInfo fi = new FileInfo(s);
                    JObject jobj = new JObject();
                    jobj["FileName"] = (string)fi.Name;
                    // FilePath holds the containing folder, while Path holds the full file path.
                    jobj["FilePath"] = (string)fi.DirectoryName;
                    jobj["Path"] = (string)fi.FullName;
                    jarr.Add(jobj);
                }
                // FilePathList is added only on success, so a failed reply has just Data and Msg.
                ojson["FilePathList"] = jarr;
                blok = true;
            }
            catch (LrException lex) { msg = lex.Message; }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取临时文件路径失败:");
                msg = LrErrorMsg.Error;
            }
            ojson["Data"] = blok;
            ojson["Msg"] = (string)msg;
            JSChange?.Invoke(EnumJsCode.获取临时文件列表, ojson.ToString(Formatting.None));
        }
    }
}
