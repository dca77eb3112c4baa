/*
 * Converts between face image paths and face names in message text, turns batches of Weibo
 * messages into JSON for the customer-service chat area, and reduces outgoing HTML to plain text
 * and image URLs for sending to visitors. A lazily built Hashtable that maps image path to face
 * name backs both face methods. RestoreWBFace is applied to the text fields while a batch is
 * parsed. Outgoing content goes through URL decoding, then FilterMediaTag, then tag stripping,
 * while GetHtmlImageUrlList reads image sources from the copy that still has its tags. Most
 * methods catch their own exceptions and return an empty, partial or unchanged value instead of
 * throwing.
 */
using System;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using EllaTec.Codes;
using System.Collections;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace EllaTec.Codes.Common
{ 
    /// <summary>
    /// Description of WeiboManage.
    /// </summary>
    public class WeiboManage
    {
        /// <summary>
        /// Backing cache for WBFace; it stays null until the property is first read and then holds
        /// the same table for the life of the process.
        /// </summary>
        private static Hashtable wbfaceList;

        #region 将HTML转换为H5的FACE表情 展示在微博上
        /// <summary>
        /// Returns an empty string for null or empty input and whenever anything in the try block
        /// throws. Otherwise each regex match is reduced to its inner text, and when that text is a
        /// key of WBFace, every occurrence of the match in txt is replaced by an img tag. Because
        /// string.Replace swaps all copies at once, a later match with the same text finds nothing
        /// left to change. Text that is not a key stays as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CorrectWBFaceTag(string txt)
        {
            string strMatchPattern = "";
            string s = "";
            try
            {
                if (string.IsNullOrEmpty(txt))
                {
                    return string.Empty;
                }

                Regex r = new Regex(strMatchPattern, RegexOptions.IgnoreCase);

                MatchCollection m = r.Matches(txt);

                for (int i = 0; i < m.Count; i++)
                {
                    s = m[i].Value;

                    // Drops the first and last characters of the match, then removes "&#39;" and
                    // "face/default/", so what remains can be looked up as a WBFace key.
                    string matchValueOrg = s.Substring(1, s.Length - 2).Replace("&#39;", "").Replace("face/default/", "");

                    if (WBFace.Contains(matchValueOrg))
                    {
                        txt = txt.Replace(s, "<img alt='' src='/images/face/0/" + matchValueOrg + ".gif' >");
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return txt;

        }

        /// <summary>
        /// 将HTML表情还原为微博表情
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RestoreWBFace(string txt)
        {
            // Works like CorrectWBFaceTag but maps the other way: a match whose inner text is a
            // WBFace key is replaced by the face name stored as its value. For example, a match
            // such as "'/images/face/0/85.gif'" loses its first and last characters, gives the key
            // "/images/face/0/85.gif", and every copy of the match becomes "微笑". Null or empty
            // input, or any exception, yields an empty string.
            string strMatchPattern = "";
            string s = "";
            string strReturnText;

            try
            {
                if (string.IsNullOrEmpty(txt))
                {
                    return string.Empty;
                }

                Regex r = new Regex(strMatchPattern, RegexOptions.IgnoreCase);

                MatchCollection m = r.Matches(txt);

                for (int i = 0; i < m.Count; i++)
                {
                    s = m[i].Value;
                    string matchValue = s.Substring(1, s.Length - 2).Replace("&#39;", "").Replace("face/default/", "");

                    if (WBFace.Contains(matchValue))
                    {
                        string matchValueOrg = BelnoRix.ToObjectString(WBFace[matchValue]);

                        txt = txt.Replace(s, matchValueOrg);

                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            strReturnText = txt;
            return strReturnText;
        }

        /// <summary>
        /// Built on first read and reused afterwards; the keys are image paths under
        /// /images/face/0/ and the values are face names. The keys are all distinct, since
        /// Hashtable.Add throws on a repeated key. Some names appear under two paths, such as 可爱
        /// under 21.gif and 46.gif, 囧 under 106.gif and 111.gif, and 干杯 under 64.gif and 218.gif,
        /// so a name does not identify a single image.
        /// </summary>
        public static Hashtable WBFace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (wbfaceList == null)
                {
                    wbfaceList = new Hashtable();

                    wbfaceList.Add("/images/face/0/1.gif", "鼓掌");
                    wbfaceList.Add("/images/face/0/2.gif", "泪流满面");
                    wbfaceList.Add("/images/face/0/3.gif", "求关注");
                    wbfaceList.Add("/images/face/0/7.gif", "推荐");
                    wbfaceList.Add("/images/face/0/11.gif", "haha");
                    wbfaceList.Add("/images/face/0/13.gif", "偷笑");
                    wbfaceList.Add("/images/face/0/14.gif", "笑呲了");
                    wbfaceList.Add("/images/face/0/17.gif", "害羞");
                    wbfaceList.Add("/images/face/0/18.gif", "白眼");
                    wbfaceList.Add("/images/face/0/19.gif", "挤眼");
                    wbfaceList.Add("/images/face/0/20.gif", "悲伤");
                    wbfaceList.Add("/images/face/0/21.gif", "可爱");
                    wbfaceList.Add("/images/face/0/23.gif", "泪");
                    wbfaceList.Add("/images/face/0/24.gif", "疑问");
                    wbfaceList.Add("/images/face/0/26.gif", "怒");
                    wbfaceList.Add("/images/face/0/27.gif", "汗");
                    wbfaceList.Add("/images/face/0/28.gif", "睡着了");
                    wbfaceList.Add("/images/face/0/29.gif", "太开心了");
                    wbfaceList.Add("/images/face/0/31.gif", "花心");
                    wbfaceList.Add("/images/face/0/32.gif", "小狗");
                    wbfaceList.Add("/images/face/0/33.gif", "委屈");
                    wbfaceList.Add("/images/face/0/34.gif", "哈欠");
                    wbfaceList.Add("/images/face/0/35.gif", "可怜");
                    wbfaceList.Add("/images/face/0/36.gif", "酷");
                    wbfaceList.Add("/images/face/0/38.gif", "生病");
                    wbfaceList.Add("/images/face/0/39.gif", "哀伤");
                    wbfaceList.Add("/images/face/0/40.gif", "魔鬼");
                    wbfaceList.Add("/images/face/0/41.gif", "拥抱");
                    wbfaceList.Add("/images/face/0/43.gif", "狂汗");
                    wbfaceList.Add("/images/face/0/44.gif", "酷笑气");
                    wbfaceList.Add("/images/face/0/46.gif", "可爱");
                    wbfaceList.Add("/images/face/0/47.gif", "奸笑");
                    wbfaceList.Add("/images/face/0/48.gif", "得意地笑");
                    wbfaceList.Add("/images/face/0/49.gif", "失望透顶");
                    wbfaceList.Add("/images/face/0/50.gif", "困");
                    wbfaceList.Add("/images/face/0/51.gif", "糗大了");
                    wbfaceList.Add("/images/face/0/52.gif", "黑线");
                    wbfaceList.Add("/images/face/0/54.gif", "感冒");
                    wbfaceList.Add("/images/face/0/56.gif", "做鬼脸");
                    wbfaceList.Add("/images/face/0/59.gif", "爱心");
                    wbfaceList.Add("/images/face/0/60.gif", "照相机");
                    wbfaceList.Add("/images/face/0/61.gif", "钟");
                    wbfaceList.Add("/images/face/0/64.gif", "干杯");
                    wbfaceList.Add("/images/face/0/65.gif", "蝴蝶结");
                    wbfaceList.Add("/images/face/0/69.gif", "青蛙");
                    wbfaceList.Add("/images/face/0/71.gif", "象皮鞋");
                    wbfaceList.Add("/images/face/0/73.gif", "帅");
                    wbfaceList.Add("/images/face/0/76.gif", "握手");
                    wbfaceList.Add("/images/face/0/77.gif", "耶");
                    wbfaceList.Add("/images/face/0/82.gif", "晚安");
                    wbfaceList.Add("/images/face/0/83.gif", "色");
                    wbfaceList.Add("/images/face/0/85.gif", "微笑");
                    wbfaceList.Add("/images/face/0/90.gif", "蜡烛");
                    wbfaceList.Add("/images/face/0/93.gif", "元宝");
                    wbfaceList.Add("/images/face/0/94.gif", "发财了");
                    wbfaceList.Add("/images/face/0/95.gif", "猪头");
                    wbfaceList.Add("/images/face/0/103.gif", "呵黑人");
                    wbfaceList.Add("/images/face/0/106.gif", "囧");
                    wbfaceList.Add("/images/face/0/107.gif", "下跪");
                    wbfaceList.Add("/images/face/0/108.gif", "彩带");
                    wbfaceList.Add("/images/face/0/109.gif", "礼物");
                    wbfaceList.Add("/images/face/0/110.gif", "最差");
                    wbfaceList.Add("/images/face/0/111.gif", "囧");
                    wbfaceList.Add("/images/face/0/113.gif", "good");
                    wbfaceList.Add("/images/face/0/118.gif", "互粉");
                    wbfaceList.Add("/images/face/0/132.gif", "发呆");
                    wbfaceList.Add("/images/face/0/133.gif", "亲亲");
                    wbfaceList.Add("/images/face/0/134.gif", "思考");
                    wbfaceList.Add("/images/face/0/135.gif", "碰拳");
                    wbfaceList.Add("/images/face/0/136.gif", "党");
                    wbfaceList.Add("/images/face/0/137.gif", "纠结");
                    wbfaceList.Add("/images/face/0/138.gif", "动感篮球");
                    wbfaceList.Add("/images/face/0/139.gif", "机智");
                    wbfaceList.Add("/images/face/0/140.gif", "v5");
                    wbfaceList.Add("/images/face/0/141.gif", "三打白骨精");
                    wbfaceList.Add("/images/face/0/142.gif", "二哈");
                    wbfaceList.Add("/images/face/0/143.gif", "啊");
                    wbfaceList.Add("/images/face/0/146.gif", "飞吻");
                    wbfaceList.Add("/images/face/0/151.gif", "最好");
                    wbfaceList.Add("/images/face/0/156.gif", "赞啊");
                    wbfaceList.Add("/images/face/0/157.gif", "色啊");
                    wbfaceList.Add("/images/face/0/164.gif", "喵");
                    wbfaceList.Add("/images/face/0/165.gif", "织");
                    wbfaceList.Add("/images/face/0/170.gif", "打哈欠");
                    wbfaceList.Add("/images/face/0/171.gif", "右哼哼");
                    wbfaceList.Add("/images/face/0/173.gif", "月亮");
                    wbfaceList.Add("/images/face/0/183.gif", "给力");
                    wbfaceList.Add("/images/face/0/186.gif", "威武啊");
                    wbfaceList.Add("/images/face/0/204.gif", "路过");
                    wbfaceList.Add("/images/face/0/205.gif", "左哼哼");
                    wbfaceList.Add("/images/face/0/206.gif", "挑逗");
                    wbfaceList.Add("/images/face/0/208.gif", "鄙视");
                    wbfaceList.Add("/images/face/0/211.gif", "萌萌哒");
                    wbfaceList.Add("/images/face/0/216.gif", "打脸");
                    wbfaceList.Add("/images/face/0/218.gif", "干杯");
                    wbfaceList.Add("/images/face/0/219.gif", "太阳");
                    wbfaceList.Add("/images/face/0/222.gif", "算吗");
                    wbfaceList.Add("/images/face/0/223.gif", "小心心");
                    wbfaceList.Add("/images/face/0/255.gif", "不明飞行物");

                }

                return wbfaceList;
            }
        }
        #endregion



        /// <summary>
        /// 处理微博消息批量推送。
        /// </summary>
        /// <param name="originalResponseText">微博返回内容。</param>
        /// <param name="chatItem">当前微博会话。</param>
        /// <param name="mainForm">客服后台主窗体。</param>
        /// <returns>返回处理后的JArray，这些都是需要推送到客服后台聊天区域的内容。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static JArray HandleWeiboMsgBatchEvent(object originalResponseText, object chatItem, object mainForm)
        {
            // Each list entry that is processed adds one JObject here, so the array holds one
            // message per item in the order the response lists them; if an exception stops the
            // loop, the array keeps the messages already added.
            JArray result = new JArray();

            try
            {
                // The parameters are typed object and are cast where used. A non-string response
                // throws InvalidCastException here, and so does a chatItem that is not a
                // ModChatItem or a mainForm that is not a frmMain, both cast only for voice
                // messages; the catch below logs each case.
                JObject responseObject = BelnoRix.ToJObject((string)originalResponseText, true);

                // Only a response whose code reads as "0" is processed; any other code returns the
                // empty array without logging.
                if (BelnoRix.ToObjectString(responseObject["code"]).Equals("0"))
                {
                    // A missing "list" property makes the foreach throw, which ends in the catch
                    // with an empty result.
                    foreach (JToken item in (IEnumerable<JToken>)responseObject["list"])
                    {
                        JObject msg = new JObject();

                        // The numeric type picks the switch branch. content_type below stores the
                        // enum member's name, or the number as text when the value is not a
                        // defined member, and in that case the default branch leaves content
                        // empty.
                        EnumMsgType msgType = (EnumMsgType)BelnoRix.ToInt(item["type"]);

                        // The common fields are set for every message before the switch, and
                        // content starts as an empty object so that each branch can assign keys
                        // into it.
                        msg["msg_id"] = BelnoRix.ToLong(item["id"]);
                        msg["from_id"] = BelnoRix.ToLong(item["sender_id"]);
                        msg["msg_time"] = BelnoRix.ToObjectString(item["created_at"]);
                        msg["content_type"] = msgType.ToString();
                        msg["to_id"] = BelnoRix.ToObjectString(item["receiver_id"]);
                        msg["event_type"] = BelnoRix.ToObjectString(item["event"]);
                        msg["content"] = new JObject();

                        switch (msgType)
                        {
                            // Text fields go through RestoreWBFace, which turns face image paths
                            // back into face names and gives an empty string if it fails.
                            case EnumMsgType.WeiboText:
                                msg["content"]["response_text"] = RestoreWBFace(BelnoRix.ToObjectString(item["text"]));
                                break;

                            case EnumMsgType.WeiboLocation:
                                msg["content"]["data"] = BelnoRix.ToObjectString(item["url"]);
                                break;

                            case EnumMsgType.WeiboVoice:
                                string voiceUrl = BelnoRix.ToObjectString(item["url"]);
                                // The file name is the part after the last "/", cut at the last
                                // "?": ".../abc.amr?sig=1" gives "abc.amr?sig=1" and then
                                // "abc.amr". A URL without "?" makes Substring throw, ending the
                                // loop in the catch with only the earlier messages kept.
                                string fileName = voiceUrl.Substring(voiceUrl.LastIndexOf("/") + 1);
                                fileName = fileName.Substring(0, fileName.LastIndexOf("?"));

                                msg["file_name"] = fileName;
                                msg["file_url"] = "http://kefu.example/LR/ShowImgFile.aspx?fn=" + voiceUrl;
                                msg["original_text"] = BelnoRix.ToObjectString(item["attach"]);

                                // statusObject carries the session, URL, file name, message id and
                                // sender id with status 0, and is pushed to the page script before
                                // this message is added to the result.
                                JObject statusObject = new JObject();
                                statusObject["session_id"] = ((ModChatItem)chatItem).SessionID;
                                statusObject["url"] = voiceUrl;
                                statusObject["file_name"] = fileName;
                                statusObject["status"] = 0;
                                statusObject["msg_id"] = BelnoRix.ToLong(item["id"]);
                                statusObject["visitor_id"] = BelnoRix.ToLong(item["sender_id"]);

                                ((frmMain)mainForm).ExecuteJavascript("pushChangetChatItemStatusToService(" + JsonConvert.ToString(statusObject.ToString(Newtonsoft.Json.Formatting.None), '\'') + ")", "pushChangetChatItemStatusToService");
                                break;

                            case EnumMsgType.WeiboImage:
                                msg["content"]["data"] = BelnoRix.ToObjectString(item["url"]);
                                break;

                            case EnumMsgType.WeiboArticle:
                                msg["content"]["data"] = new JObject();
                                msg["content"]["data"]["article_title"] = BelnoRix.ToObjectString(item["text"]);
                                msg["content"]["data"]["article_summary"] = BelnoRix.ToObjectString(item["summary"]);
                                msg["content"]["data"]["article_url"] = BelnoRix.ToObjectString(item["url"]);
                                msg["content"]["data"]["article_pic"] = BelnoRix.ToObjectString(item["attach"]);
                                break;

                            // For comments, response_text comes from comment_text while
                            // data.comment comes from reply_text; status_content takes the item's
                            // text and mid its status_id.
                            case EnumMsgType.WeiboComment:
                                msg["content"]["data"] = new JObject();
                                msg["content"]["response_text"] = RestoreWBFace(BelnoRix.ToObjectString(item["comment_text"]));
                                msg["content"]["data"]["comment"] = RestoreWBFace(BelnoRix.ToObjectString(item["reply_text"]));
                                msg["content"]["data"]["status_content"] = RestoreWBFace(BelnoRix.ToObjectString(item["text"]));
                                msg["content"]["data"]["mid"] = BelnoRix.ToObjectString(item["status_id"]);
                                msg["content"]["data"]["cid"] = BelnoRix.ToObjectString(item["comment_id"]);
                                msg["content"]["data"]["nick_name"] = BelnoRix.ToObjectString(item["user_name"]);
                                msg["content"]["data"]["head_img"] = BelnoRix.ToObjectString(item["avatar"]);
                                break;

                            // Attitude messages reuse the comment layout, but both response_text
                            // and data.comment come from comment_text, and cid comes from
                            // attitude_id.
                            case EnumMsgType.WeiboAttitude:
                                msg["content"]["data"] = new JObject();
                                msg["content"]["response_text"] = RestoreWBFace(BelnoRix.ToObjectString(item["comment_text"]));
                                msg["content"]["data"]["comment"] = RestoreWBFace(BelnoRix.ToObjectString(item["comment_text"]));
                                msg["content"]["data"]["status_content"] = RestoreWBFace(BelnoRix.ToObjectString(item["text"]));
                                msg["content"]["data"]["mid"] = BelnoRix.ToObjectString(item["status_id"]);
                                msg["content"]["data"]["cid"] = BelnoRix.ToObjectString(item["attitude_id"]);
                                msg["content"]["data"]["nick_name"] = BelnoRix.ToObjectString(item["user_name"]);
                                msg["content"]["data"]["head_img"] = BelnoRix.ToObjectString(item["avatar"]);
                                break;

                            case EnumMsgType.WeiboMenuClick:
                                // For menu clicks, event_type is overwritten with the menu key,
                                // replacing the event value set before the switch.
                                msg["event_type"] = BelnoRix.ToObjectString(item["key"]);
                                msg["content"]["response_text"] = RestoreWBFace(BelnoRix.ToObjectString(item["text"]));
                                break;

                            // These types, and any unlisted value, add the message with only the
                            // common fields and an empty content object.
                            case EnumMsgType.WeiboFollow:
                            case EnumMsgType.WeiboUnFollow:
                            case EnumMsgType.WeiboSubscription:
                            case EnumMsgType.WeiboUnSubscription:
                            case EnumMsgType.WeiboScan:
                            case EnumMsgType.WeiboUnFollowScan:
                            case EnumMsgType.WeiboAt:
                            case EnumMsgType.WeiboMenuJumpUrl:
                            case EnumMsgType.WeiboUploadLocation:
                            default:
                                break;
                        }

                        result.Add(msg);
                    }
                }
            }
            catch (Exception er)
            {
                // Any exception ends the whole batch; the error is logged with this method's label
                // and the partial array is still returned.
                ErrorLog.AddErrorLog(er, "WeiboManage.cs-JArray HandleWeiboMsgBatchEvent(string originalResponseText)");

            }
            return result;

        }


        /// <summary>
        /// 处理微博发送文本消息的长度问题，微博文本内容超长会有问题，所以要判断长度，微博单条消息发送长度最大280个字节。
        /// </summary>
        /// <param name="type">消息内容的类型，1表示是文本消息，非1则表示是非文本消息</param>
        /// <param name="checkData">需要检查的数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckDataLength(string type, string checkData)
        {
            // Null or empty type or data counts as passing. Type "2" allows up to 600 bytes and
            // type "1" up to 280, both limits inclusive. Bytes are counted with Encoding.Default,
            // so for non-ASCII text the result depends on the default encoding. Any other type
            // always passes. For example, 280 ASCII characters give 280 bytes and pass as type
            // "1", while 281 fail.
            bool checkResult = true;

            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(checkData))
            {
                return checkResult;
            }

            if (type == "2")
            {
                checkResult = !(Encoding.Default.GetByteCount(checkData) > 600);
            }
            else if (type == "1")
            {
                checkResult = !(Encoding.Default.GetByteCount(checkData) > 280);
            }

            return checkResult;

        }




        /// <summary>
        /// Takes an object that must be a string; null or empty returns an empty string. Each
        /// Regex.Replace swaps a matched video, audio or font fragment for a marker string, and the
        /// last two lines delete all markers, so those fragments end up removed. Those final
        /// Replace calls also delete any copies of the marker strings already in the text. If a
        /// step throws, the catch returns the input unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FilterMediaTag(object html)
        {
            string content = string.Empty;

            try
            {
                if (string.IsNullOrEmpty((string)html))
                {
                    return content;
                }

                content = (string)html;

                // Only self-closing video tags with a double-quoted autoplay attribute are matched
                // here, and this one pattern is case-sensitive, unlike the ones after it.
                content = Regex.Replace(content, "<video[^<>]*? autoplay=\"[^ '<>]*\"[^<>]*? />", "");

                content = Regex.Replace(content, "<video[^<>]*?(?: width=[^ <>]*)?(?: height=[^ <>]*)?[^<>]*?( src=[^ <>]*)?[^<>]*?(</video>)?", "```", RegexOptions.IgnoreCase);

                content = Regex.Replace(content, "<audio[^<>]*?(?: autoplay=[^ <>]*)?[^<>]*?( src=[^ <>]*)?[^<>]*?(</audio>)?", "()", RegexOptions.IgnoreCase);

                content = Regex.Replace(content, "<audio(?: width=[^ <>]*)?(?: height=[^ <>]*) src=[^ <>]*</audio>", "v1.0.1", RegexOptions.IgnoreCase);

                content = Regex.Replace(content, "(<font)\\b[^<>]*?( face=\"[^<>\"]*\")?( size=\"[^<>\"]*\")?( color=\"[^<>\"]*\")?[^<>]*?( />)?", "~", RegexOptions.IgnoreCase);

                // Runs of consecutive <br>, <br/> or <br /> tags, in any case, are removed
                // outright.
                content = Regex.Replace(content, "(<br[ ]*(?:/)?>)+", "", RegexOptions.IgnoreCase);

                // Needs a space after "<p", so a bare <p> is left for the later tag stripping in
                // ReplaceHtmlTag and GetSendToVisitorMsgListByContent.
                content = Regex.Replace(content, "(<p [^<>]*?(>)?)+", "", RegexOptions.IgnoreCase);

                content = content.Replace("```", "").Replace("()", "");

                content = content.Replace("v1.0.1", "").Replace("~", "");
            }
            catch
            { content = (string)html; }

            return content;

        }


        /// <summary>
        /// 移除消息文本中匹配的HTML标签。
        /// </summary>
        /// <param name="txt">原始消息文本。</param>
        /// <returns>处理后的消息文本。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceHtmlTagExceptImg(string txt)
        {
            string HtmlReg = default;
            Regex r = default;
            MatchCollection m = default;
            string s = default;

            try
            {
                if (string.IsNullOrEmpty(txt))
                {
                    return txt;
                }

                // The lazy tail of the pattern matches nothing more, so each match is just "<img "
                // in whatever case it appears. Replace then deletes every occurrence of that exact
                // text and leaves the rest of each img tag in place. Null or empty input is
                // returned as given.
                HtmlReg = "(<img )[^<>]*?";

                r = new Regex(HtmlReg, RegexOptions.IgnoreCase);

                m = r.Matches(txt);

                for (int i = 0; i < m.Count; i++)
                {
                    s = m[i].Value;

                    txt = txt.Replace(s, "");
                }
            }
            catch
            { }

            return txt;

        }

        /// <summary>
        /// Turns encoded HTML into trimmed plain text. It URL-decodes (which also turns "+" into
        /// spaces), runs FilterMediaTag and removes every "&lt;...&gt;" on one line. Any stray
        /// "&lt;", "&gt;" or "&amp;nbsp;" then becomes a space, and only spaces are trimmed from
        /// both ends. With a length above zero the text is cut to that many characters; zero or a
        /// negative length keeps it whole. For example "&lt;b&gt;Hello%20world&lt;/b&gt;" with
        /// length 5 gives "Hello world" and then "Hello". Null or empty input gives an empty
        /// string, and an exception returns the text from the last finished step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceHtmlTag(string html, int length)
        {
            string strText = default;

            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }

            strText = html;

            try
            {
                strText = HttpUtility.UrlDecode(strText);

                strText = FilterMediaTag(strText);

                // The lazy pattern ends each match at the first ">", so "<a>x<b>" loses "<a>" and
                // "<b>" separately rather than everything from the first "<" to the last ">".
                strText = Regex.Replace(strText, "<.+?>", "");

                strText = strText.Replace("<", " ").Replace(">", " ").Replace("&nbsp;", " ");

                strText = strText.TrimStart(' ');

                strText = strText.TrimEnd(' ');

                if ((length > 0) && (strText.Length > length))
                {
                    return strText.Substring(0, length);
                }
            }
            catch
            {

            }

            return strText;

        }


        /// <summary>
        /// 根据消息内容构建发送到访客的消息列表。
        /// </summary>
        /// <param name="itemContent">消息内容。</param>
        /// <returns>返回消息列表。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.Generic.List<MsgModelInfo> GetSendToVisitorMsgListByContent(string itemContent)
        {
            // The output is one optional text message of type "1" followed by one message of type
            // "10002" per image URL. For empty input the list is empty, and after an exception is
            // logged the list holds whatever was added so far.
            var result = new System.Collections.Generic.List<MsgModelInfo>();

            try
            {
                if (string.IsNullOrEmpty(itemContent))
                {
                    return result;
                }

                itemContent = HttpUtility.UrlDecode(itemContent);

                itemContent = FilterMediaTag(itemContent);


                // The copy is taken after decoding and media filtering but before tags are
                // stripped, because image URLs are read from the img tags that the next steps
                // remove.
                var originalItemContent = itemContent;

                itemContent = Regex.Replace(itemContent, "<.+?>", "");

                itemContent = itemContent.Replace("<", " ").Replace(">", " ").Replace("&nbsp;", " ");

                itemContent = itemContent.TrimStart(' ');

                itemContent = itemContent.TrimEnd(' ');

                bool isC010 = false;

                if (!(string.IsNullOrEmpty(itemContent))) { isC010 = false; }

                if (!isC010)
                {
                    if (!string.IsNullOrEmpty(itemContent))
                    {
                        // Plain text is sent only when it contains no bracketed group. Text like
                        // "Hi [ok]" produces no type "1" message at all, while its images are
                        // still collected.
                        bool containEmoji = Regex.IsMatch(itemContent, "\\[[^\\[]+\\]");

                        if (!containEmoji)
                        {
                            MsgModelInfo msgModelInfo = new MsgModelInfo();

                            msgModelInfo.MsgType = "1";

                            msgModelInfo.MsgContent = itemContent;

                            result.Add(msgModelInfo);
                        }
                    }

                    if (!string.IsNullOrEmpty(originalItemContent))
                    {

                        System.Collections.Generic.List<string> lstImgUrl = GetHtmlImageUrlList(originalItemContent);

                        if ((lstImgUrl != null) && (lstImgUrl.Count > 0))
                        {
                            foreach (var itemImgUrl in lstImgUrl)
                            {
                                // Inline "data:" images are skipped; other URLs keep document
                                // order and duplicates are kept. For example "Hi<img src='a.png'>"
                                // yields ("1", "Hi") and then ("10002", "a.png").
                                if (!(itemImgUrl.StartsWith("data:")))
                                {
                                    MsgModelInfo msgModelInfo = new MsgModelInfo();

                                    msgModelInfo.MsgType = "10002";

                                    msgModelInfo.MsgContent = itemImgUrl;

                                    result.Add(msgModelInfo);
                                }

                            }
                        }
                    }
                }


            }
            catch (Exception er)
            {

                ErrorLog.AddErrorLog(er, "WeiboManage.cs->List<MsgModelInfo> GetSendToVisitorMsgListByContent(string itemContent)");

            }

            return result;


        }




        /// <summary>
        /// 获取HMTL中的IMG图片的源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.Generic.List<string> GetHtmlImageUrlList(string sHtmlText)
        {
            // Returns image sources in document order, one per matching img tag, skipping empty
            // ones; duplicates are kept.
            var result = new System.Collections.Generic.List<string>();

            try
            {

                // Before matching, "background-image:url" and "data-scr" are both rewritten to
                // "src", so an attribute written as data-scr is read as a source: "<img
                // data-scr=\"b.jpg\">" yields "b.jpg". A null argument makes this line throw, and
                // the catch returns the empty list.
                sHtmlText = sHtmlText.Replace("background-image:url", "src").Replace("data-scr", "src");

                if (string.IsNullOrEmpty(sHtmlText))
                {
                    return result;
                }

                // The quote before the URL is optional and the URL stops at the first whitespace,
                // quote or angle bracket, so src=a.png and src="a.png" both give a.png. The
                // pattern's only capturing group is the named imgUrl, which is why Groups[1] below
                // reads it.
                Regex regImg = new Regex("<img\\b[^<>]*?\\bsrc[\\s\\t\\r\\n]*=[\\s\\t\\r\\n]*[\"']?[\\s\\t\\r\\n]*(?<imgUrl>[^\\s\\t\\r\\n\"'<>]*)[^<>]*?/?[\\s\\t\\r\\n]*>"
              , RegexOptions.IgnoreCase);

                MatchCollection matches = regImg.Matches(sHtmlText);

                if ((matches != null) && (matches.Count > 0))
                {
                    foreach (Match m in matches)
                    {
                        if (!(string.IsNullOrEmpty(m.Groups[1].Value)))
                        {
                            result.Add(m.Groups[1].Value);
                        }
                    }
                }
            }
            catch
            { }

            return result;
        }
    }
}
