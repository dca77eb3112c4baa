/*
 * Static helpers for a desktop client with no shared state of their own; configuration and session
 * values come from PublicData. They map chat-kind ids and resource file names to names and SQL
 * filters, fetch and flatten the interaction-type list from the server, check text byte lengths,
 * and read and write app.config settings. They also strip HTML from message content and split it
 * into text and image entries, and refresh a local template database from a remote host. Most
 * methods catch their own exceptions and fall back to an empty or partial result, so callers
 * rarely see a throw.
 */
using HistoryRecord.Common.Http;
using ZenteTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace ZenteTo
{
    /// <summary>
    /// Holds only static members, so every method can be called without an instance and none keeps
    /// data between calls.
    /// </summary>
    public class CommonClass
    {
        /// <summary>
        /// 根据传入的聊天类型ID（以|分隔），获取相应的聊天类型值，结果以逗号连接。
        /// </summary>
        /// <param name="chatkindid"></param>
        /// <returns></returns>
        public static string GetChatKind(string chatkindid)
        {
            // Collects each looked-up name followed by a comma; the trailing comma is removed
            // after the loop.
            string myreturn = String.Empty;

            //声明一个string数据，用以存储取出的值
            string setvalue;

            //循环赋值给字符串数组
            try
            {
                // Splits the input again on every pass. If id 1 maps to A and id 9 has no entry,
                // "1|9" builds "A,," and returns "A,". A null input throws here, the empty catch
                // swallows it, and an empty string is returned.
                for (int i = 0; i < chatkindid.Split('|').Length; i++)
                {
                    setvalue = chatkindid.Split('|')[i].ToString();

                    myreturn += GetChatKindName(setvalue) + ",";
                }

            }
            catch { }

            if (myreturn.Length > 0)
            {
                return myreturn.Substring(0, myreturn.Length - 1);
            }
            else
            {
                return myreturn;
            }

        }
        /// <summary>
        /// 根据传入的聊天类型ID，获取相应的聊天类型值。如果找不到会返回空字符串。
        /// </summary>
        /// <param name="chatkindid"></param>
        /// <returns></returns>
        public static string GetChatKindName(string chatkindid)
        {
            string result;

            try
            {
                // PublicData.Chatkind is read as records separated by '|', each of the form
                // "id,urlEncodedName". For a record "3,abc" and an id "3" the result is
                // UrlDecode("abc"). The first matching record wins. A non-empty record without a
                // comma throws on index 1, which ends the search and falls through to the empty
                // result.
                string[] chatkinds = PublicData.Chatkind.Split('|');

                foreach (string chatkind in chatkinds)
                {
                    if (!string.IsNullOrEmpty(chatkind))
                    {
                        string[] chatkindarry = chatkind.Split(',');
                        // The match is exact and case-sensitive, so " 3" or "03" does not find
                        // record "3".
                        if (chatkindarry[0].Equals(chatkindid))
                        {
                            result = HttpUtility.UrlDecode(chatkindarry[1]);
                            return result;
                        }
                    }
                }
            }
            catch
            {
            }
            result = string.Empty;
            return result;
        }

        #region 数据处理类
        /// <summary>
        /// 获取分享数据中所有用到的资源id。
        /// </summary>
        /// <param name="allresource"></param>
        /// <returns></returns>
        public static string GetAllResourceNames(string allresource)
        {
            // Builds a comma-terminated list of distinct type names in input order.
            string allresourcenames = string.Empty;
            try
            {
                // A null input throws on Split; the catch then returns whatever was gathered, here
                // an empty string.
                string[] textlist = allresource.Split(',');
                for (int i = 0; i < textlist.Length; i++)
                {
                    string typecode = GetResourceTypeName(textlist[i]);
                    // The duplicate check is a substring test on the accumulated text, not a
                    // whole-name match. For input "a.txt,a", both values pass through unchanged,
                    // and "a" is skipped because "a.txt," already contains it.
                    if (!allresourcenames.Contains(typecode))
                    {
                        allresourcenames += typecode + ",";
                    }
                }

            }
            catch
            {
            }

            // Removes only the trailing separator. "index.htm,preview.png,wpsdoc.doc" gives
            // "docid,pptid", because preview.png maps to docid again and is skipped.
            return allresourcenames.TrimEnd(',');


        }

        /// <summary>
        /// 获取当前资源类型的类型ID。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetResourceTypeName(string value)
        {
            string result;
            try
            {
                // Several file names share one result. An unmatched value, including null (which
                // matches no case), is returned unchanged, so callers receive raw file names for
                // unknown inputs.
                switch (value)
                {
                    case "wpsdoc.wps":
                    case "preview.png":
                    case "index.htm":
                    case "subject.music":
                    case "index.html":
                    case "wpsExcelFlash.swf.swf":
                        result = "docid";
                        return result;
                    case "wpsdoc.doc":
                        result = "pptid";
                        return result;
                    case "wpsWord.swf":
                        result = "previewname";
                        return result;
                    case "content.txt":
                        result = "musicname";
                        return result;
                    case "wpsExcelFlash.swf":
                        result = "excelid";
                        return result;
                    case "wpsFlash.swf":
                    case "wpsPresentation.wps":
                        result = "flashname";
                        return result;
                    case "wpsPresentation.wpt":
                    case "subject.jpg":
                        result = "pptname";
                        return result;
                }
            }
            catch (Exception ex)
            {
                Common.Loger.ErrLog(ex, "GetResourceTypeName：", "");
            }
            result = value;
            return result;
        }

        /// <summary>
        /// 通过资源类型名获取相应的id。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetResourceTypeByName(string value)
        {
            // Builds a parenthesised SQL condition on FileUUID from a comma-separated list of type
            // names.
            StringBuilder sb = new StringBuilder();
            string hashwhere = string.Empty;
            string result;
            try
            {
                // A null or empty list returns an empty string, meaning no condition.
                bool isnulldata = string.IsNullOrEmpty(value);
                if (isnulldata)
                {
                    result = hashwhere;
                    return result;
                }

                // Removes line breaks and all spaces, so "docid, pptid" splits into clean names.
                value = value.Replace("\r", "").Replace("\n", "").Replace(" ", "");
                // Empty segments from doubled or trailing commas are dropped. A list made only of
                // commas therefore hits the empty-array return below.
                string[] names = value.Split(new char[]
                {
                    ','
                }, StringSplitOptions.RemoveEmptyEntries);
                if (names == null || names.Length == 0)
                {
                    result = hashwhere;
                    return result;
                }

                string[] array = names;
                for (int i = 0; i < array.Length; i++)
                {
                    string name = array[i];
                    // Each known name appends one or more OR clauses; unknown names add nothing. A
                    // name repeated in the input appends its clauses again.
                    switch (name)
                    {
                        case "docid":
                            sb.Append(" OR FileUUID = 'index.html'");
                            sb.Append(" OR FileUUID = 'index.htm'");
                            sb.Append(" OR FileUUID = 'wpsdoc.doc'");
                            sb.Append(" OR FileUUID LIKE 'subject.%'");
                            sb.Append(" OR FileUUID = 'wpsExcelFlash.swf'");
                            break;
                        case "pptid":
                            sb.Append(" OR FileUUID = 'wpsPresentation.wps'");
                            break;
                        case "previewname":
                            sb.Append(" OR FileUUID = 'preview.png'");
                            break;
                        case "musicname":
                            sb.Append(" OR FileUUID = 'subject.music'");
                            break;
                        case "excelid":
                            sb.Append(" OR FileUUID = 'wpsdoc.wps'");
                            break;
                        case "flashname":
                            sb.Append(" OR FileUUID = 'wpssheet.xls'");
                            sb.Append(" OR FileUUID = 'wpsFlash.swf'");
                            break;
                        case "pptname":
                            sb.Append(" OR FileUUID = 'wpsWord.swf'");
                            sb.Append(" OR FileUUID = 'wpsPresentation.wpt'");
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    hashwhere = sb.ToString().TrimEnd(',');
                    // The 1=0 prefix lets every appended fragment start with OR.
                    // "pptid,previewname" gives "(1=0 OR FileUUID = 'wpsPresentation.wps' OR
                    // FileUUID = 'preview.png')". When no name matched, the string stays empty.
                    hashwhere = string.Format("(1=0{0})", hashwhere);
                }
                result = hashwhere;
            }
            catch (Exception ex)
            {
                Common.Loger.ErrLog(ex, "GetResourceTypeByName：", "");
                result = hashwhere;
            }
            return result;
        }

        /// <summary>
        /// 获取微博网友互动类型，并将请求结果构建为json格式返回。
        /// </summary>
        /// <returns></returns>
        public static JObject GetFensiTypeInfoFromServer()
        {
            // Every path through this method sets data as well as action. data holds either a JSON
            // array string of type models, or an error object turned into a string with its double
            // quotes removed.
            JObject result = new JObject();
            result["action"] = "fensitype";

            #region 从服务器获取数据
            try
            {
                wwHttp http = new wwHttp();
                // The request posts fetch, token (the session SN) and one empty key per field
                // listed below.
                http.PostMode = 2;
                http.KeepAlive = false;
                http.Timeout = 90;
                http.AddPostKey("fetch", "");
                http.AddPostKey("token", PublicData.SN);

                //需要从服务器取回的字段
                List<string> keys = new List<string>();
                keys.Add("fensitypeid");
                keys.Add("fensitypename");
                // The same key list later filters which lines of the response are kept.
                for (int i = 0; i < keys.Count; i++)
                {
                    http.AddPostKey(keys[i], "");
                }

                string serverurl = PublicData.Serverurl;
                // When PublicData.Cdnhttp is set, v becomes "2g" followed by the SN; otherwise v
                // is empty. The {0} slot takes LrID from its fourth character on. An LrID shorter
                // than three characters makes Substring throw into the catch, which reports a
                // request error.
                serverurl = serverurl + "Server_Chat_API.ashx?id={0}&fetch={1}&v=" + (PublicData.Cdnhttp ? "2g" + PublicData.SN : "");
                StreamReader reader = http.GetUrlStream(string.Format(serverurl, PublicData.LrID.Substring(3), "fensitype"));

                // A transport failure returns at once with the generic error object.
                if (http.Error)
                {
                    JObject serverobjerror = new JObject();
                    serverobjerror["codeid"] = "-1";
                    serverobjerror["codemsg"] = "获取服务器返回值异常。";

                    result["data"] = serverobjerror.ToString().Replace("\"", "");

                    return result;
                }

                // Only a "state" header exactly equal to "CDN" is treated as a payload. Any other
                // value or a missing header gives the error object.
                string state = http.Headers["state"];

                if (string.Compare(state, "CDN") == 0)
                {
                    // The result of jieya_Stream is cast to MemoryStream. Any other stream type
                    // throws into the catch.
                    MemoryStream stream = (MemoryStream)http.jieya_Stream(reader, false);
                    if (stream.Length > 0)
                    {
                        StreamReader streamreader = new StreamReader(stream);
                        char separator = ' ';
                        JObject serverdata = new JObject();
                        string line;
                        // Each line is read as "key value", split on a single space, and only
                        // requested keys are kept, URL-decoded. A repeated key makes JObject.Add
                        // throw. A matching key with no space makes index 1 throw. Both cases end
                        // in the catch.
                        while ((line = streamreader.ReadLine()) != null)
                        {
                            string[] linedata = line.Split(separator);
                            if (keys.Contains(linedata[0]))
                            {
                                string key = string.Empty;
                                key = linedata[0];
                                serverdata.Add(key, HttpUtility.UrlDecode(linedata[1]));
                            }
                        }

                        if (serverdata.Count > 0)
                        {
                            // The two fields are parallel '|' lists. "1|2|" with "A|B|" yields
                            // models (1,A) and (2,B), and the empty trailing id is skipped. A
                            // missing field throws on ToString, and fewer names than ids throws on
                            // typenames[index].
                            string[] typeids = serverdata["fensitypeid"].ToString().Split('|');
                            string[] typenames = serverdata["fensitypename"].ToString().Split('|');
                            List<FensiTypeModel> models = new List<FensiTypeModel>();
                            for (int index = 0; index < typeids.Length; index++)
                            {
                                string typeid = typeids[index];
                                if (!string.IsNullOrEmpty(typeid))
                                {
                                    FensiTypeModel model = new FensiTypeModel();
                                    model.TypeID = typeid;
                                    model.TypeName = HttpUtility.UrlDecode(typenames[index]);
                                    models.Add(model);
                                }
                            }

                            // GetFensiTypeList expects the serialized properties to be named
                            // TypeID and TypeName.
                            result["data"] = JsonConvert.SerializeObject(models, PublicData.JsonSetting1);
                        }
                        else
                        {
                            JObject serverobjerror = new JObject();
                            serverobjerror["codeid"] = "-1";
                            serverobjerror["codemsg"] = "获取服务器返回值异常。";

                            result["data"] = serverobjerror.ToString().Replace("\"", "");
                        }
                    }
                    else
                    {
                        JObject serverobjerror = new JObject();
                        serverobjerror["codeid"] = "-1";
                        serverobjerror["codemsg"] = "获取服务器返回值异常。";

                        result["data"] = serverobjerror.ToString().Replace("\"", "");
                    }
                }
                else
                {
                    JObject serverobjerror = new JObject();
                    serverobjerror["codeid"] = "-1";
                    serverobjerror["codemsg"] = "获取服务器返回值异常。";

                    result["data"] = serverobjerror.ToString().Replace("\"", "");
                }

            }
            catch (Exception ex)
            {

                JObject errdata = new JObject();
                errdata["codeid"] = "-1";
                errdata["codemsg"] = "请求网友互动类型异常。";

                // With quotes stripped, the error text is no longer parseable JSON.
                // GetFensiTypeList recognises it only by the substring codeid.
                result["data"] = errdata.ToString().Replace("\"", "");

                // Only the exception message is logged, not its stack trace.
                Common.Loger.ErrLog(@"请求网友互动类型异常：", ex.Message);
            }
            #endregion
            return result;
        }


        /// <summary>
        /// Flattens the server list into strings of the id, "vvvvv" and the name, so id 1 with name
        /// A becomes "1vvvvvA". An error response gives an empty list. JArray.Parse and property
        /// access are not wrapped in a try, so a malformed payload throws to the caller.
        /// </summary>
        public static List<string> GetFensiTypeList()
        {
            List<string> fensitypelist = new List<string>();

            JObject data = GetFensiTypeInfoFromServer();
            JToken tokendata = data["data"];
            if (!tokendata.ToString().Contains("codeid"))
            {
                //解析取得的数据
                JArray arrydata = JArray.Parse(tokendata.ToString());
                foreach (JToken subdata in arrydata)
                {
                    string typeid = subdata["TypeID"].ToString();
                    string typename = subdata["TypeName"].ToString();
                    fensitypelist.Add(typeid + "vvvvv" + typename);
                }
            }

            return fensitypelist;
        }
        #endregion

        #region 验证数据的长度
        /// <summary>
        /// 验证数据的长度。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="checkData"></param>
        /// <returns></returns>
        public static Boolean CheckDataLength(string type, string checkData)
        {
            // Returns false only when type is "theme" and the text exceeds 600 bytes, or when type
            // is "context" and it exceeds 280 bytes. An empty type, empty text or any other type
            // passes. Bytes are counted with Encoding.Default. Where that encoding takes two bytes
            // per Chinese character, 300 characters pass the theme limit and 301 fail.
            Boolean result = true;
            if (String.IsNullOrEmpty(type))
            {
                result = true;
            }
            else
            {
                if (String.IsNullOrEmpty(checkData))
                {
                    result = true;
                }
                else
                {
                    if (type == "theme")//主题标题
                    {
                        int length = Encoding.Default.GetByteCount(checkData);
                        if (length > 600)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }

                    }
                    else if (type == "context")//主题文案
                    {
                        int length = Encoding.Default.GetByteCount(checkData);
                        if (length > 280)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;

                        }

                    }
                }

            }

            return result;
        }
        #endregion



        /// <summary>   
        /// 更改程序配置。
        /// </summary>   
        public static void UpdateAppConfig(string strKey, string value)
        {
            // Opens the executable's own config file, sets the value and saves the file to disk.
            // The key must already exist under appSettings. A missing key makes the indexer return
            // null, so the assignment throws, and nothing here catches it.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfa.AppSettings.Settings[strKey].Value = value;
            cfa.Save();
        }

        /// <summary>   
        /// 获取程序配置。
        /// </summary>   
        public static string GetAppConfig(string strKey)
        {
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // A missing key likewise returns null from the indexer and throws here.
            return cfa.AppSettings.Settings[strKey].Value;
        }

        #region 订阅号数据处理

        /// <summary>
        /// 清除当前内容中的HTML标签
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        internal static string CleanMsgWithoutNoteAndStyleAndAcript(object itemContent)
        {
            string content = String.Empty;

            try
            {
                // Null or empty content returns an empty string.
                if (String.IsNullOrEmpty((string)itemContent))
                {
                    return content;
                }

                content = (string)itemContent;

                // Strips a leading run of characters from one bracketed set: whitespace, the
                // full-width space, and each of ; ( & n b s p ). A leading "&nbsp;" disappears
                // this way, as does any leading letter from that set.
                content = Regex.Replace(content, @"^[\s　;(&nbsp;)]*", "");

                //移除HTML标签中的Script及Css脚本，先替换为标记
                content = Regex.Replace(content, @"<script.*?</script>", "&lt;", RegexOptions.IgnoreCase); //去除<script></script>标签之间的信息
                // Script, style and anchor blocks, including their inner text, become the
                // placeholders &lt;, &gt; and &quot;, and other tags become &apos;. All four
                // placeholders are deleted at the end, so the net effect is removal. Any of those
                // four entities already in the text is removed too. Without Singleline, .*? does
                // not cross a newline, so a block spread over lines keeps its text, and only its
                // tags are removed below.
                content = Regex.Replace(content, @"<style.*?</style>", "&gt;", RegexOptions.IgnoreCase); //去除<style></style>标签之间的信息

                //移除超链接
                content = Regex.Replace(content, @"<a.*?</a>", "&quot;", RegexOptions.IgnoreCase); //去除<a></a>标签之间的信息

                //去掉所有HTML标记
                content = Regex.Replace(content, @"<[a-zA-Z]+[1-9]?[^><]*>|</[a-zA-Z]+[1-9]?>", "&apos;", RegexOptions.IgnoreCase);
                // A second pass removes tags that are still left after the placeholder step.
                content = Regex.Replace(content, @"<script.*?</script>|<style.*?</style>|<[a-zA-Z]+[1-9]?[^><]*>|</[a-zA-Z]+[1-9]?>", "", RegexOptions.IgnoreCase);
                // The broad pattern catches what the stricter ones miss, such as comments or tags
                // that do not start with a letter.
                content = Regex.Replace(content, "<[^>]+>", "", RegexOptions.IgnoreCase);

                //移除标记
                content = content.Replace("&lt;", "").Replace("&gt;", "");
                content = content.Replace("&quot;", "").Replace("&apos;", "");
            }
            catch
            {
                // If a regex step fails, the original text is returned unchanged.
                content = (string)itemContent;
            }

            return content;
        }

        /// <summary>
        /// 获取要编辑的内容信息，分别转换为文本格式或图片格式等。
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        public static List<MsgModelInfo> GetSendToVisitorMsgListByContent(string itemContent)
        {
            List<MsgModelInfo> msgList = new List<MsgModelInfo>();

            try
            {
                if (String.IsNullOrEmpty(itemContent))
                {
                    return msgList;
                }

                // Content arrives URL-encoded, and decoding also turns '+' into a space.
                itemContent = HttpUtility.UrlDecode(itemContent);

                //清除HTML标签
                itemContent = CleanMsgWithoutNoteAndStyleAndAcript(itemContent);

                //将本条消息原数据保存起来
                string orgContent = itemContent;

                //20150305新增，处理表情，将整个表情移除掉
                itemContent = Regex.Replace(itemContent, @"&#[a-zA-Z]+[1-9]?;?(&#[a-zA-Z]+[1-9]?;?)+", "");


                //20150626新增，将HTML代码中的&nbsp;也替换掉
                itemContent = itemContent.Replace("&amp;nbsp;", " ").Replace("&nbsp;", " ").Replace("　", " ");

                //将HTML编码的&nbsp;分割符去除后，两端去空，然后看是否有内容，如果为空就不再进一步处理
                itemContent = itemContent.TrimStart(' ');
                // By this point the text has been decoded and stripped of tags. Runs of two or
                // more entities of the form "&#name;" have been removed, and &nbsp; forms and
                // full-width spaces have been turned into spaces. Trimming removes only ASCII
                // spaces, so tabs and newlines at the ends remain.
                itemContent = itemContent.TrimEnd(' ');

                //记录本微信信息已存在于数据库
                bool hasIsInDb = false;

                if (!String.IsNullOrEmpty(itemContent))
                {
                    hasIsInDb = false;
                }

                //在不存在于数据库中时
                if (hasIsInDb == false)
                {
                    //撰写内容信息
                    if (!String.IsNullOrEmpty(itemContent))
                    {
                        //把空格这种特殊文本去除
                        bool isSpecialText = Regex.IsMatch(itemContent, @"^[\xa0]+$");

                        //记录信息存入文本框内的文本信息
                        MsgModelInfo msgModel;
                        //非空格的特殊字符才保存
                        if (isSpecialText == false)
                        {
                            // A text entry is added unless the text consists only of non-breaking
                            // spaces (U+00A0). The text entry always comes before the image
                            // entries.
                            msgModel = new MsgModelInfo();
                            msgModel.MsgType = PublicKeys.FormContentTypeForText; //文本类别
                            msgModel.MsgContent = itemContent; //内容

                            msgList.Add(msgModel);
                        }
                    }

                    //如果不为空，则去匹配图片，然后把相应的图片信息加到链表中
                    if (!String.IsNullOrEmpty(orgContent))
                    {
                        //先获取所有的图片列表
                        List<string> lstImgUrls = GetHtmlImageUrlList(orgContent);

                        //当图片的进度不为空时，才处理
                        if (lstImgUrls != null && lstImgUrls.Count > 0)
                        {
                            // Each URL becomes its own image entry, in document order, duplicates
                            // included.
                            foreach (string itemUrl in lstImgUrls)
                            {
                                MsgModelInfo msgModel1 = new MsgModelInfo();
                                msgModel1.MsgType = PublicKeys.FormContentTypeForImg; //图片类别
                                msgModel1.MsgContent = itemUrl; //内容

                                msgList.Add(msgModel1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error, the entries built so far are returned, not an empty list.
                Common.Loger.ErrLog("转换文本或图片发送给粉丝信息错误", ex.ToString());
            }

            return msgList;
        }

        /// <summary>
        /// 获取图片列表
        /// </summary>
        /// <param name="sHtmlText"></param>
        /// <returns></returns>
        public static List<string> GetHtmlImageUrlList(string sHtmlText)
        {
            List<string> imgUrlList = new List<string>();

            try
            {
                //移去intro.html
                sHtmlText = sHtmlText.Replace("href=\"intro.html\" target=\"_blank\"", "");
                // The longer attribute form is removed first, so its target attribute goes with
                // it; the bare href form is then removed on its own. A null argument throws on
                // Replace, and the catch returns an empty list.
                sHtmlText = sHtmlText.Replace("href=\"intro.html\"", "");

                // 定义正则表达式用来匹配 img 标签 
                if (String.IsNullOrEmpty(sHtmlText))
                {
                    return imgUrlList;
                }
                // The imgUrl group captures the src value, quoted or not, up to the first
                // whitespace, quote or angle bracket. For <img alt="x" src='a.png' /> it captures
                // a.png. As the pattern's only capturing group, it is numbered 1.
                Regex regImg = new Regex(@"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>", RegexOptions.IgnoreCase);
                // 搜索匹配的字符串 
                MatchCollection matches = regImg.Matches(sHtmlText);
                // 取得匹配项列表 
                if (matches != null && matches.Count > 0)
                {
                    foreach (Match m in matches)
                    {
                        // An img whose src is empty still matches the pattern but adds nothing.
                        if (!String.IsNullOrEmpty(m.Groups[1].Value))
                        {
                            imgUrlList.Add(m.Groups[1].Value);
                        }
                    }
                }

            }
            catch
            {
            }
            return imgUrlList;
        }
        #endregion

        #region 读取远程文本
        /// <summary>
        /// 根据URL获取远程读取的文本信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetRemoteTxtString(string url)
        {
            try
            {
                // Downloads the whole body into memory before decoding.
                System.Net.WebClient MyWebClient = new System.Net.WebClient(); //创建WebClient实例myWebClient

                byte[] pageData = MyWebClient.DownloadData(url); //从指定网站下载数据，并用myPageData存储

                // The body is decoded as ASCII, so any byte above 127 becomes '?'. Any failure,
                // including an unreachable or malformed URL, yields an empty string.
                string content = System.Text.Encoding.ASCII.GetString(pageData);

                return content;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
        #endregion
        #region 将回复内容的Html格式清除并截取到应当的长度
        /// <summary>
        /// 将回复内容的Html格式清除并截取到应当的长度
        /// </summary>
        /// <param name="html"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string ReplaceHtmlTag(string html, int length = 0)
        {
            string strText = html;
            try
            {
                // Runs the same decoding, cleaning, entity removal and trimming as
                // GetSendToVisitorMsgListByContent, then optionally truncates.
                strText = HttpUtility.UrlDecode(strText);

                strText = CleanMsgWithoutNoteAndStyleAndAcript(strText);

                strText = System.Text.RegularExpressions.Regex.Replace(strText, @"&#[a-zA-Z]+[1-9]?;?(&#[a-zA-Z]+[1-9]?;?)+", "");

                strText = strText.Replace("&amp;nbsp;", " ").Replace("&nbsp;", " ").Replace("　", " ");

                strText = strText.TrimStart(' ');
                strText = strText.TrimEnd(' ');

                // A length of zero or below means no truncation. Otherwise the text is cut to that
                // many UTF-16 chars, so length 5 turns "hello world" into "hello".
                if (strText.Length > length && length > 0)
                {
                    return strText.Substring(0, length);
                }
            }
            catch
            { }
            // If a step throws, the text is returned as far as processing got.
            return strText;
        }
        #endregion
        #region 更新微博模板数据库

        /// <summary>
        /// 更新微博模板数据库
        /// </summary>
        /// <param name="domain"></param>
        public static void UpdateWeiboTemplateDb(string domain)
        {
            try
            {
                // This copy lives under the startup folder. Downloads land in a Download subfolder
                // first and are copied over this file only after they succeed.
                string localtemplatedbname = Path.Combine(Application.StartupPath, "data", "template", PublicData.DBName);
                //本地版本号
                string version = GetAppConfig("Wbtemplateversion").Split('|')[0];

                // The remote text has the form "version|type", and type defaults to "0" when it is
                // absent. An empty or failed fetch returns with nothing changed.
                string remotetemplatedbname = GetRemoteTxtString(string.Format("{0}/WBtemplate.txt", domain));//远程文件
                if (string.IsNullOrEmpty(remotetemplatedbname))
                {
                    return;
                }

                string[] sourcharry = remotetemplatedbname.Split('|');
                string sourchversion = sourcharry[0];
                string _remotetemplatetype = "0";
                if (sourcharry.Length > 1)
                {
                    _remotetemplatetype = sourcharry[1];
                }

                if (!string.IsNullOrEmpty(version))
                {
                    // The local version is cut before its last '0' and converted to a date. If
                    // that date is earlier than the fixed cutoff, DelLocalDB runs. A version with
                    // no '0' gives index -1, so Substring throws and the outer catch logs it,
                    // ending the update. A missing Wbtemplateversion key also ends here.
                    int versionindex = version.LastIndexOf("0");
                    DateTime sourchtime = Common.ConvertTo.ToDateTime(version.Substring(0, versionindex));
                    //先判断时间已超时
                    bool isout = (sourchtime < Common.ConvertTo.ToDateTime("2015-01-01"));
                    if (isout)
                    {
                        DelLocalDB();
                    }
                }

                //版本不同时，从服务器下载并替换本地数据库
                if (!version.Equals(sourchversion))
                {
                    // Any difference from the remote version triggers a download, whether the
                    // remote version is newer or older.
                    string downloaddbname = Path.Combine(Application.StartupPath, "data", "template", "Download", PublicData.DBName);
                    bool isdownload = Common.DownloadFile.DownloadSaveFile(string.Format("{0}/Wbtemplate.db", domain), downloaddbname);
                    if (isdownload)
                    {
                        // The config version is written only after the download succeeds and the
                        // copy call returns, so a failed download is tried again on the next call.
                        // Only the bare version is stored, without the type suffix.
                        Common.FileUtility.FileCopy(downloaddbname, localtemplatedbname, true);
                        //更新版本号。
                        UpdateAppConfig("Wbtemplateversion", sourchversion);
                    }

                    #region 判断模板类型，需要时将数据库删除

                    if (_remotetemplatetype.Equals("1"))
                    {
                        // Remote type "1" deletes the per-user database even when the download
                        // failed.
                        DelLocalDB();
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Common.Loger.ErrLog("更新微博模板数据库出错！", ex.ToString());
            }

        }
        /// <summary>
        /// Deletes the per-user copy under LrDataPath, LrID, Weibo and WeiboDB. This is a different
        /// file from the startup-folder copy that UpdateWeiboTemplateDb replaces. A missing file is
        /// skipped, and errors are swallowed.
        /// </summary>
        public static void DelLocalDB()
        {
            try
            {
                string localtemplatedbname = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Weibo", PublicData.WeiboDB, PublicData.DBName);
                bool istpexist = File.Exists(localtemplatedbname);
                if (istpexist)
                {
                    Common.FileUtility.FileDelete(localtemplatedbname);
                }
            }
            catch { }
        }
        #endregion
    }
}
