/*
 * Sends a menu publish request from the embedded JavaScript page to a remote menu configuration
 * API, and shapes the reply as a callback object. PublishMenuList checks initialization and the
 * account's cookie, then copies selected fields from the request. When posttype is "1", it empties
 * the PostData folder and passes each md5list item and its images to AddImgToPostFile. That method
 * writes inline JPEG data URLs to temp files through SaveTempImgFile, attaches them to the wwHttp
 * handler and replaces the inline data with the file key, so the JSON is serialized only after
 * this rewriting. ClearTempImgFiles and SaveTempImgFile build the same PostData path and must
 * agree on it.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ZenteTo.Common;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Threading;

namespace ZenteTo
{
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// Returns an object whose calljson is always "getjsoncallback". Its jsondata is either the
        /// server's decompressed reply or a JSON string with result "2" and a message. args[1] must
        /// hold the request JSON; args[0] is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal JObject PublishMenuList(List<string> args)
        {
            JObject jsonMsg = new JObject();
            try
            {
                if (!PublicData.Initcomplete)
                {
                    //还没有初始化成功,不允许请求网络
                    JObject data_obj_nodo = new JObject();
                    data_obj_nodo["result"] = "2";
                    data_obj_nodo["info"] = "初始化未完成，请稍后再试";
                    jsonMsg["calljson"] = "getjsoncallback";
                    jsonMsg["jsondata"] = data_obj_nodo.ToString().Replace("\r\n", "");
                    return jsonMsg;
                }
                wwHttp httpHandler = new wwHttp();
                JObject msg = JObject.Parse(args[1]);
                // Only these five fields go into the payload; the account name is used for lookup
                // but is not copied.
                JObject publish_obj = new JObject();
                publish_obj["jsession"] = msg["jsession"];
                publish_obj["posttype"] = msg["posttype"];
                publish_obj["selectdate"] = msg["selectdate"];
                publish_obj["modeid"] = msg["modeid"];
                publish_obj["data"] = msg["data"];
                
                JObject account_obj = null;
                // Picks the first configured account whose "account" text matches the request's;
                // if the request has no "account" field, the exception lands in the catch branch.
                JObject[] account_objArray = PublicData.ConfigWeibo.Where(p => p["account"].ToString() == msg["account"].ToString()).ToArray();
                if (account_objArray != null && account_objArray.Length > 0)
                {
                    account_obj = account_objArray[0];
                }

                // No matching account or an empty cookie returns result "2" after logging the raw
                // request through ConfigErrLog.
                if (account_obj == null || string.IsNullOrEmpty(ConvertTo.ToObjectString(account_obj["cookie"])))
                {
                    ConfigErrLog("getjsoncallback", msg.ToString());
                    JObject data_obj_nodo = new JObject();
                    data_obj_nodo["result"] = "2";
                    data_obj_nodo["info"] = "账号未登录或已失效";
                    jsonMsg["calljson"] = "getjsoncallback";
                    jsonMsg["jsondata"] = data_obj_nodo.ToString().Replace("\r\n", "");
                    return jsonMsg;
                }
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = false;
                httpHandler.Timeout = 300;
                httpHandler.AddPostKey(PublicData.Cookie, "");
                // Only posttype "1" carries images; the temp folder is emptied first so files from
                // an earlier publish are not left beside this one's.
                if (publish_obj["posttype"].ToString().Equals("1"))
                {//保存到临时目录
                    ClearTempImgFiles();
                    foreach (JObject item in publish_obj["data"]["md5list"])
                    {
                        JToken images = item["images"];
                        // An empty images array is removed from the item so it is not serialized.
                        if (images.Count() == 0)
                        {
                            item.Remove("images");
                        }
                        else
                        {
                            foreach (JObject imgInfo in images)
                            {
                                AddImgToPostFile(imgInfo, httpHandler);
                            }
                        }
                        AddImgToPostFile(item, httpHandler);
                    }
                }

                ////字符串转Base64
                string base64Sting = HttpUtility.UrlEncode(GzipHelper.GZipCompressString(publish_obj.ToString().Replace("\r", "").Replace("\n", "")));
                // The JSON has CR and LF stripped, is compressed by GzipHelper and is URL-encoded
                // before being posted under this key, alongside any image files added above.
                httpHandler.AddPostKey("WELVIBEXPOSTDATA", base64Sting);
                ////开始post提交数据
                string res = httpHandler.GetUrl(HttpUtility.UrlDecode(string.Format(PublicData.MenuConfigAPI, account_obj["uid"].ToString())));

                ////返回的数据用于分析提交结果
                res = GzipHelper.GZipDecompressString(HttpUtility.UrlDecode(res));
                // The reply is URL-decoded and then decompressed; an empty result becomes an
                // "empty server data" error instead of being passed on.
                if (!string.IsNullOrEmpty(res))
                {
                    jsonMsg["calljson"] = "getjsoncallback";
                    jsonMsg["jsondata"] = res;
                }
                else
                {
                    JObject data_obj = new JObject();
                    data_obj["result"] = "2";
                    data_obj["info"] = "服务器返回数据为空";
                    jsonMsg["calljson"] = "getjsoncallback";
                    jsonMsg["jsondata"] = data_obj.ToString().Replace("\r\n", "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as malformed args[1] or a missing field, yields a generic
                // network error result and logs only the exception message.
                JObject data_obj = new JObject();
                data_obj["result"] = "2";
                data_obj["info"] = "网络开小差！";
                jsonMsg["calljson"] = "getjsoncallback";
                jsonMsg["jsondata"] = data_obj.ToString().Replace("\r\n", "");
                Loger.ErrLog("发送微博异常", ex.Message);
            }
            return jsonMsg;
        }

        /// <summary>
        /// 获取微博客服端发表结果出错文本
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetWeiboMenuErrMsg(string action)
        {
            // Maps action "2" to the follow error, "1" to the topic error and "0" to the plain
            // text error; any other value returns an empty string.
            string res = string.Empty;
            bool isFollow = action.Equals("2");//关注
            bool isTopic = action.Equals("1");//话题
            bool isWords = action.Equals("0");//纯文本
            if (isFollow)
            {
                res = "出错提示：关注账号出错（相关帐号不存在或被屏蔽）";
            }
            else if (isTopic)
            {
                res = "出错提示：微话题出错，（相关话题不存在或被屏蔽；请检查话题格式【如：#请填写话题名称#】）";
            }
            else if (isWords)
            {
                res = "出错提示：发表文章含有被微博屏蔽的关收词句（建议：删除被微博屏蔽的词语；如：“量子”）";
            }
            return res;
        }

        /// <summary>
        /// 添加图片到post文件夹
        /// </summary>
        /// <param name="item"></param>
        /// <param name="httpHandler"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddImgToPostFile(JObject item, wwHttp httpHandler)
        {
            // Handles two independent shapes: an md5 item with icon.imgdata and icon.thumb.url,
            // and a fileid item whose type is "img" or "html"; one item can match both. Only
            // values that pass IsValidBase64Data are written to disk, and other values stay
            // unchanged.
            bool hasMd5 = item["md5"] != null;
            if (hasMd5)
            {
                string md5 = item["md5"].ToString();
                string iconData = item["icon"]["imgdata"].ToString();
                string thumbData = item["icon"]["thumb"]["url"].ToString();
                if (!string.IsNullOrEmpty(iconData) && IsValidBase64Data(iconData))
                {//有本地图片，则生成新的图片名
                    string iconFile = SaveTempImgFile(md5, iconData);
                    // The post key is the md5 and the value is the saved path; the JSON field is
                    // then replaced with the md5 so the server can match it to the attached file.
                    httpHandler.AddPostKey(md5, iconFile);
                    item["icon"]["imgdata"] = md5;
                }
                if (!string.IsNullOrEmpty(thumbData) && IsValidBase64Data(thumbData))
                {
                    string thumbFile = SaveTempImgFile(md5, thumbData);
                    httpHandler.AddPostKey(md5, thumbFile);
                    item["icon"]["thumb"]["url"] = md5;
                }
            }
            // Items without a fileid stop here, after any md5 handling.
            bool hasFileId = item["fileid"] != null;
            if (!hasFileId)
            {
                return;
            }
            string fileId = item["fileid"].ToString();
            if (item["type"].ToString().Equals("img"))
            {
                string imgData = item["imgdata"].ToString();
                if (!string.IsNullOrEmpty(imgData) && IsValidBase64Data(imgData))
                {
                    string imgFile = SaveTempImgFile(fileId, imgData);
                    httpHandler.AddPostKey(fileId, imgFile);
                    item["imgdata"] = fileId;
                }
            }
            if (item["type"].ToString().Equals("html"))
            {
                string htmlThumbData = item["thumb"]["url"].ToString();
                if (!string.IsNullOrEmpty(htmlThumbData) && IsValidBase64Data(htmlThumbData))
                {
                    string htmlThumbFile = SaveTempImgFile(fileId, htmlThumbData);
                    httpHandler.AddPostKey(fileId, htmlThumbFile);
                    item["thumb"]["url"] = fileId;
                }
            }
        }

        /// <summary>
        /// 判断是不是图片Base64字符串
        /// </summary>
        /// <param name="imgData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidBase64Data(string imgData)
        {
            // Only data URLs that start with the JPEG prefix count; other image types stay inline
            // in the JSON.
            return imgData.StartsWith("data:image/jpeg;base64");
        }

        /// <summary>
        /// 清除PostData下面的图片缓存文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ClearTempImgFiles()
        {
            // Deletes only the files directly inside PostData and leaves subfolders alone; if the
            // folder is missing, there is nothing to clear.
            string keyTag = PublicData.LrDataPath + PublicData.LrID + "\\" + "PostData";
            bool isExists = Directory.Exists(keyTag);
            if (!isExists)
            {
                return;
            }
            string[] imgFiles = Directory.GetFiles(keyTag);
            for (var i = 0; i < imgFiles.Length; i++)
            {
                string img = imgFiles[i];
                File.Delete(img);
            }
        }

        /// <summary>
        /// 保存Base64图片数据为临时文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="imgData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveTempImgFile(string key, string imgData)
        {
            try
            {
                // Example: "data:image/jpeg;base64,AAAA" splits into the header and "AAAA". The
                // last slash at index 10 and the semicolon at 15 give "/jpeg", so the file is
                // saved as key.jpeg under PostData.
                string[] args = imgData.Split(new char[] { ',' });
                string imgstr = args[1];

                string fileTag = args[0];
                int start = fileTag.LastIndexOf("/");
                int end = fileTag.LastIndexOf(";");
                string fileType = fileTag.Substring(start, end - start);
                byte[] bytes = Convert.FromBase64String(imgstr);

                string keyTag = PublicData.LrDataPath + PublicData.LrID + "\\" + "PostData";
                bool isImgBg = !Directory.Exists(keyTag);
                if (isImgBg)
                {//确保文件夹创建
                    Directory.CreateDirectory(keyTag);
                }

                string imgfilepath = keyTag + "\\" + key + fileType.Replace("/", ".");
                string baseFullPath = Path.GetFullPath(keyTag).TrimEnd('\\') + "\\";
                // If the resolved file path falls outside the PostData folder, for example because
                // the key contains ".." segments, nothing is written and an empty string is
                // returned.
                if (!Path.GetFullPath(imgfilepath).StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    return string.Empty;
                }
                FileStream fs = new FileStream(imgfilepath, FileMode.Create);
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
                return imgfilepath;
            }
            catch (Exception ex)
            {
                // Any failure, such as a value without a comma or invalid Base64 text, returns an
                // empty string instead of a path.
                return string.Empty;
            }
        }
    }
}
