/*
 * Filters visitor text before display, builds chat media markup, and exchanges chat, page-link and
 * product-search data with two remote services. The text helpers strip tags, script and style
 * content, and the AREA, QKEY and PKEY values the account may not see. The internal entry points
 * check their input and then call private senders, which post form fields through wwHttp and retry
 * once when the client reports an error. The chat and page-link senders sign each request: a tick
 * count and the posted values are joined with a control character, hashed by GetMD5, and put into
 * the URL. Site id, login name, permission flags and chat categories come from
 * PublicData.Instance.HistoryInitData; the service addresses and the crossDomainData flag come
 * from this class's static fields.
 */
using Dapper;
using HistoryRecord.Model.BaiduNM;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
namespace HistoryRecord.Common
{
    /// <summary>
    /// 访客地址管理类
    /// </summary>
    public class PeldetraManager
    {
        /// <summary>
        /// 放入本地的资源客服ip:端口
        /// </summary>
        public const string peldetraResourceDomain = @"http://resource.example/";
        /// <summary>
        /// 消息中心交互web服务域名
        /// </summary>
        public static readonly string peldetraKFMsgDomain = System.Configuration.ConfigurationManager.AppSettings["peldetraKFMsgDomain"] ?? @"http://kfmsg.example/";
        /// <summary>
        /// 互动服务器ip:端口
        /// </summary>
        private static string huDongFWQIPPort = @"hudong.example/";
        public static int PeldetraRevisitInterval = 30;
        /// <summary>
        /// 允许点击“关闭”接待中的质检对话后把它唤回
        /// </summary>
        public static bool IsAllowAwakeOperatorCloseChat = true;
        /// <summary>
        /// 百度自动回复客服姓名
        /// </summary>
        public static string baiduAutoMsgName = "系统回复";

        /// <summary>
        /// A Baidu keyword without the course information that the channel puts in parentheses at its start:
        /// "(课程A)(课程B)英语培训" -> "英语培训" (half- and full-width parentheses; the export's keyword column).
        /// </summary>
        public static string RemoveAllCourseInfoInBeginParentheses(string keyword) =>
            string.IsNullOrEmpty(keyword) ? keyword : Regex.Replace(keyword, @"^\s*([\(（][^\)）]*[\)）]\s*)+", "");

        /// <summary>The same for course information in brackets at the start: "【课程】[2]英语培训" -> "英语培训".</summary>
        public static string RemoveAllCourseInfoInBeginBrackets(string keyword) =>
            string.IsNullOrEmpty(keyword) ? keyword : Regex.Replace(keyword, @"^\s*([\[【][^\]】]*[\]】]\s*)+", "");
        /// <summary>
        /// 百度智能体回复客服姓名
        /// </summary>
        public static string baiduRobotZhiNengTiMsgName = "AI回复";
        /// <summary>
        /// Sent as the crossDomainData field of both search requests. It is private, the class is
        /// not partial, and nothing here assigns it, so those requests always carry false.
        /// </summary>
        private static bool isShowKuaiBaoPush = false;
        /// <summary>
        /// 字符判断是否为空
        /// </summary>
        /// <param name="value">判断字符</param>
        /// <returns>非空返回true，为空返回false</returns>
        internal static bool IsNotNullOrEmpty(string value)
        {
            // Starts false, so null and "" both return false, while any non-empty string returns
            // true, including one made only of spaces.
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 根据账户IP地址配置，是否屏蔽掉访客的搜索关键词和IP区域信息  
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        internal static string FilterAreaAndKeyWord(string a)
        {
            // The text holds elements whose AREA="...", QKEY="..." and PKEY="..." attributes end
            // in a quote and a slash. Splitting on '>' gives one piece per element, and each
            // self-closing piece ends with the two characters '"/'.
            try
            {
                // When the account may see both the area and the search keywords, nothing is
                // hidden, and the text is returned before any parsing.
                if(PublicData.Instance.HistoryInitData.canShowArea && PublicData.Instance.HistoryInitData.canViewSearchKeyWord)
                {
                    return a;
                }
                // A null input throws here, and the catch below returns it unchanged as null.
                string[] b = a.Split(new char[] { '>' });
                if(b.Length <= 0)
                {
                    return a;
                }
                // Each key includes its opening quote. The later replacement keeps only the key
                // and the quote, so the attribute survives with an empty value.
                string areaKeyValue = "AREA=\"";
                string areaTempContent = string.Empty;
                string qKeyKeyValue = "QKEY=\"";
                string qkeyTempContent = string.Empty;
                string pKeyKeyValue = "PKEY=\"";
                string pKeyTempContent = string.Empty;

                // Each piece is tested against AREA first, then QKEY, then PKEY, so a piece
                // holding more than one key counts only for the first. Only the first matching
                // piece of each kind is recorded, and later ones are ignored.
                foreach(string link in b)
                {
                    if(link.Contains(areaKeyValue) && link.EndsWith("\"/"))
                    {
                        if(string.IsNullOrEmpty(areaTempContent))
                        {
                            // The piece with every '"/' removed becomes the text to blank out. For
                            // example, the piece 'AREA="Beijing"/' is stored as 'AREA="Beijing',
                            // and the replacement below turns 'AREA="Beijing"/>' into 'AREA=""/>'.
                            areaTempContent = link.Replace("\"/", "");
                        }
                    }
                    else if(link.Contains(qKeyKeyValue) && link.EndsWith("\"/"))
                    {
                        if(string.IsNullOrEmpty(qkeyTempContent))
                        {
                            qkeyTempContent = link.Replace("\"/", "");
                        }
                    }
                    else if(link.Contains(pKeyKeyValue) && link.EndsWith("\"/"))
                    {
                        if(string.IsNullOrEmpty(pKeyTempContent))
                        {
                            pKeyTempContent = link.Replace("\"/", "");
                        }
                    }
                }
                // string.Replace works on the whole text, so every copy of the recorded piece is
                // blanked, not only the one it came from.
                if(!PublicData.Instance.HistoryInitData.canShowArea)
                {
                    if(!string.IsNullOrEmpty(areaTempContent))
                    {
                        a = a.Replace(areaTempContent, areaKeyValue + "");
                    }
                }
                // One permission covers both keyword attributes, so QKEY and PKEY are hidden or
                // shown together.
                if(!PublicData.Instance.HistoryInitData.canViewSearchKeyWord)
                {
                    if(!string.IsNullOrEmpty(qkeyTempContent))
                    {
                        a = a.Replace(qkeyTempContent, qKeyKeyValue + "");
                    }
                    if(!string.IsNullOrEmpty(pKeyTempContent))
                    {
                        a = a.Replace(pKeyTempContent, pKeyKeyValue + "");
                    }

                }

            }
            catch
            {
                // An exception returns the text as far as it had been changed by then.
                return a;
            }
            return a;
        }
        /// <summary>
        /// 过滤html标签  
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        internal static string FilterHtmlTag(string a)
        {
            try
            {
                // Removes each span from '<' to the next '>' that has no other angle bracket
                // inside it, so '<b>hi</b>' becomes 'hi'. Text between the tags is kept.
                a = Regex.Replace(a, "<[^>|^<]+>", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                // A null input makes Regex.Replace throw, and the catch returns null unchanged.
                return a;
            }
            return a;
        }
        /// <summary>
        /// 根据类型（1商品 2优惠券 4病例手册）生成对应的消息内容
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="data">内容赋值元素</param>
        /// <returns></returns>
        internal static string GetMediaMessage(string type, object data)
        {
            // Stays empty when the type is not one of the handled values, when the data is not the
            // matching class (the 'as' cast yields null), or when the item's id is empty.
            string c = string.Empty;
            try
            {
                // Product markup is '[$media=goods]' + url + '[$content=' + cover '[!]' name '[!]'
                // price '[!][/$]'. For example, url U, cover C, name N and price 19 give
                // '[$media=goods]U[$content=C[!]N[!]19[!][/$]'.
                if (type == "1")
                {
                    BaiduNM_ProductData t = data as BaiduNM_ProductData;
                    if (t != null && !string.IsNullOrEmpty(t.goodsId))
                    {
                        c += "[$media=goods]" + CheckData.Check_String(t.goodsUrl) + "[$content=" + CheckData.Check_String(t.goodsCover) + "[!]" + CheckData.Check_String(t.goodsName) + "[!]" + CheckData.Check_String(t.goodsPrice) + "[!][/$]";
                    }
                }
                else if (type == "2")
                {
                    // Coupon markup follows the same frame: name, amount, threshold and the start
                    // and end dates, each followed by '[!]'. Both dates are reformatted as
                    // yyyy-MM-dd from the stored display text.
                    BaiduNM_CouponData l = data as BaiduNM_CouponData;
                    if (l != null && !string.IsNullOrEmpty(l.couponId))
                        c += "[$media=coupon]" + CheckData.Check_String(l.couponUrl) + "[$content=" + CheckData.Check_String(l.couponName) + "[!]" + CheckData.Check_String(l.preferentialAmount) + "[!]" + CheckData.Check_String(l.threshold) + "[!]" + CheckData.DateTime_ToString(l.beginDateTime, "yyyy-MM-dd") + "[!]" + CheckData.DateTime_ToString(l.endDateTime, "yyyy-MM-dd") + "[!][/$]";
                }
                // Diary-book markup carries the book URL, then the before image and the
                // comma-joined item names as content. The type can equal only one literal, so at
                // most one branch adds text.
                if (type == "4")
                {
                    BaiduNM_DiaryBookData m = data as BaiduNM_DiaryBookData;
                    if (m != null && !string.IsNullOrEmpty(m.diaryBookId))
                    {
                        c += "[$media=book]" + CheckData.Check_String(m.diaryBookUrl) + "[$content=" + CheckData.Check_String(m.imgBefore) + "[!]" + CheckData.Check_String(m.itemNames) + "[!][/$]";
                    }
                }
            }
            catch
            {
            }
            // An exception in a cast or a formatting helper is swallowed, and the text built so
            // far is returned.
            return c;
        }
        /// <summary>
        /// 是否是百度产品消息中心-该地址的信息会发送到是百度产品消息中心提供的获取接口
        /// </summary>
        /// <param name="urlData">信息URL</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsBaiduAppMsgCenterUrl(string urlData)
        {
            // A plain substring test. It needs the literal '&kfinvite=1', so the parameter only
            // matches when another parameter comes before it; null or empty input returns false.
            bool isMsgCenterUrl = false;//默认非
            try
            {
                if(!string.IsNullOrEmpty(urlData))
                    isMsgCenterUrl = urlData.Contains("&kfinvite=1");
            }
            catch
            {
                isMsgCenterUrl = false;
            }
            return isMsgCenterUrl;
        }
        /// <summary>
        /// 过滤js代码块 
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        internal static string FilterScript(string a)
        {
            // Null or empty input returns an empty string, never null.
            string result = string.Empty;

            try
            {
                if(string.IsNullOrEmpty(a))
                {
                    return result;
                }

                result = a;
                // Cuts everything from 'data:image' up to the next double quote, so an inline
                // image source is removed as a whole before the heavier patterns run.
                result = Regex.Replace(result, "data:image[^\"]+",
                    "");//防止正则判断图片的base64字符串过大导致的无限循环，避免内存爆满时程序无响应。
                result = Regex.Replace(result, @"(?inx)(<script[^>]*>.*?</script>)", "<script",
                    RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "(?<=<script.*>)[^&(</script>)]*?(?=</script>)",
                    "</script", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "(?<=<style.*>)[^&(</style>)]*?(?=</style>)", "<style",
                    RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(?inx)(javascript:[^""]+)", "</style", RegexOptions.IgnoreCase);
                // 'vbscript:' and 'ms-its:' values are removed up to the next double quote, the
                // same way as the inline images above.
                result = Regex.Replace(result, @"(?inx)(vbscript:[^""]+)", "", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(?inx)(ms-its:[^""]+)", "", RegexOptions.IgnoreCase);
                // Plain case-sensitive removal of the lower-case marker strings that the regex
                // steps leave behind. It runs last, after every pattern has placed its marker.
                result = result.Replace("<script", "").Replace("</script", "");
                result = result.Replace("<style", "").Replace("</style", "");
            }
            catch
            {
                // If any step throws, the unfiltered input is returned, not a partly filtered one.
                result = a;
            }

            return result;
        }
        /// <summary>
        /// Posts one chat message to the message centre. On success it returns
        /// 'type=7$chatId=0$data=' followed by the UrlEncoded response; otherwise it returns a
        /// localized error text. Callers can tell the two apart only by that prefix.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BaiduSendChatMessage(string websiteid, string visitorId, string userName, string loginname, string chatHistory, string sendFrom, int chatType, string city, string remark, string pageTitle = "", string pageTitleAlt = "", string source = "2")
        {
            try
            {
                // Both ids are needed for the request and its signature, so without them no
                // request is made and a localized text is returned.
                if(string.IsNullOrEmpty(websiteid) || string.IsNullOrEmpty(visitorId))
                {
                    return LanguageHelper.GetValue("PeldetraManager_Msg1");// "通讯短缺参数";
                }
                string loginnames = string.Empty;
                List<string> loginnamesjArr = new List<string>();
                // For diary-book messages the chat text is read as '|'-separated category ids.
                // Each id is mapped to a name by PublicClass.FindChatKind, and empty results are
                // dropped: "3|7" gives at most two names. Every other chat type sends sendFrom as
                // the only list entry.
                if(chatType == (int)WLFWType.DiaryBookWL)
                {
                    try
                    {
                        // Names are looked up only when the category list is loaded. Otherwise the
                        // list stays empty and serializes as "[]". A lookup exception is swallowed
                        // the same way.
                        if(!string.IsNullOrEmpty(chatHistory) && PublicData.Instance.HistoryInitData.chatCategoryList != null && PublicData.Instance.HistoryInitData.chatCategoryList.Count > 0)
                        {
                            string[] chats = chatHistory.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if(chats.Length > 0)
                            {
                                foreach(string item in chats)
                                {
                                    string hisVal = PublicClass.FindChatKind(CheckData.Check_Int(item));
                                    if(!string.IsNullOrEmpty(hisVal))
                                    {
                                        loginnamesjArr.Add(hisVal);
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
                else if(chatType == (int)WLFWType.KFMsgWL)
                {
                    loginnamesjArr.Add(CheckData.Check_String(sendFrom));
                }
                else  //客服点击咨询
                {
                    loginnamesjArr.Add(CheckData.Check_String(sendFrom));
                }
                // The list is serialized as a JSON array, for example ["alice"]. It is UrlEncoded
                // both as the jSonData field and inside the signed text, so the two must stay in
                // the same form.
                loginnames = Newtonsoft.Json.JsonConvert.SerializeObject(loginnamesjArr);
                // At most two attempts: the flag is set after the first failure, and a second
                // failure ends the loop.
                bool bTriedAgain = false;
                // The fixed sign value is both posted and signed, so changing it in one place
                // changes the hash.
                string huDongKeFuSign = "2";

                while(true)
                {
                    // A new client is built on every attempt, and all fields are added again, so
                    // the retry sends the same form as the first try.
                    HistoryRecord.Common.Http.wwHttp httpClient = new HistoryRecord.Common.Http.wwHttp();
                    httpClient.KeepAlive = true;
                    httpClient.PostMode = 2;
                    httpClient.AddPostKey("action", "");
                    httpClient.AddPostKey("websiteid", websiteid);
                    httpClient.AddPostKey("loginname", loginname);
                    httpClient.AddPostKey("visitorId", visitorId);
                    httpClient.AddPostKey("chatuserid", userName);
                    httpClient.AddPostKey("imgMsg", chatHistory);
                    httpClient.AddPostKey("jSonData", HttpUtility.UrlEncode(loginnames));
                    httpClient.AddPostKey("chatType", CheckData.Check_String(chatType));
                    httpClient.AddPostKey("city", city);
                    httpClient.AddPostKey("remark", remark);
                    httpClient.AddPostKey("clientVersion", PublicClass.GetApplicationVersionNum());
                    httpClient.AddPostKey("pageTitle", pageTitle);
                    httpClient.AddPostKey("pageTitleAlt", pageTitleAlt);
                    httpClient.AddPostKey("sign", huDongKeFuSign);
                    httpClient.AddPostKey("source", source);
                    // The ticks are read again on each attempt. The raw value goes into the URL
                    // and the value plus 10 is the first signed item, so a retry carries a new
                    // signature.
                    long time = DateTime.Now.Ticks;
                    // The character with code 21 follows every signed value, the last one too, so
                    // the signed text ends with a separator.
                    char keyValueSplit = Convert.ToChar(21);
                    StringBuilder signContent = new StringBuilder();
                    // The signed order is not the posted order: source and sign come before the
                    // encoded name list, and the version is last. Adding, removing or reordering
                    // any item changes the hash.
                    signContent.Append(time + 10).Append(keyValueSplit);
                    signContent.Append(websiteid).Append(keyValueSplit);
                    signContent.Append(loginname).Append(keyValueSplit);
                    signContent.Append(visitorId).Append(keyValueSplit);
                    signContent.Append(userName).Append(keyValueSplit);
                    signContent.Append(chatHistory).Append(keyValueSplit);
                    signContent.Append(chatType).Append(keyValueSplit);
                    signContent.Append(city).Append(keyValueSplit);
                    signContent.Append(remark).Append(keyValueSplit);
                    signContent.Append(pageTitle).Append(keyValueSplit);
                    signContent.Append(pageTitleAlt).Append(keyValueSplit);
                    signContent.Append(source).Append(keyValueSplit);
                    signContent.Append(huDongKeFuSign).Append(keyValueSplit);
                    signContent.Append(HttpUtility.UrlEncode(loginnames)).Append(keyValueSplit);
                    signContent.Append(PublicClass.GetApplicationVersionNum()).Append(keyValueSplit);
                    // The URL is built from the Constant.HD_VERIFY_URL pattern with the domain,
                    // the raw ticks and the lower-case hex hash, while the fields travel as form
                    // data.
                    string gGUrl = string.Format(Constant.HD_VERIFY_URL, peldetraKFMsgDomain, time, GetMD5(signContent.ToString()).ToLower());

                    // Failure is read from httpClient.Error after the call, not from an exception,
                    // so the debug log below can show the result text even when the call failed.
                    string sResult = httpClient.GetUrl(gGUrl);
                    // With the debug button shown, the posted fields, the URL and the response are
                    // written to the developer log. The dictionary repeats the posted fields by
                    // hand, so a change to the form must be made in both places.
                    if(PublicData.Instance.IsShowDebugButton)
                    {
                        Dictionary<string, string> p1 = new Dictionary<string, string>();
                        p1.Add("action", "");
                        p1.Add("websiteid", websiteid);
                        p1.Add("loginname", loginname);
                        p1.Add("visitorId", visitorId);
                        p1.Add("chatuserid", userName);
                        p1.Add("imgMsg", chatHistory);
                        p1.Add("jSonData", HttpUtility.UrlEncode(loginnames));
                        p1.Add("chatType", CheckData.Check_String(chatType));
                        p1.Add("city", city);
                        p1.Add("remark", remark);
                        p1.Add("clientVersion", PublicClass.GetApplicationVersionNum());
                        p1.Add("pageTitle", pageTitle);
                        p1.Add("pageTitleAlt", pageTitleAlt);
                        p1.Add("sign", huDongKeFuSign);
                        p1.Add("source", source);
                        StringBuilder sbMessage = new StringBuilder(LanguageHelper.GetValue("PeldetraManager_Msg25") + "\r\n");
                        sbMessage.AppendLine(LanguageHelper.GetValue("PeldetraManager_Msg26") + Newtonsoft.Json.JsonConvert.SerializeObject(p1));
                        sbMessage.AppendLine(LanguageHelper.GetValue("PeldetraManager_Msg27") + gGUrl);
                        sbMessage.AppendLine(LanguageHelper.GetValue("PeldetraManager_Msg28") + sResult);
                        Logger.AddDevLog(sbMessage.ToString());
                    }
                    // The whole response is UrlEncoded, so the '$' separators of the prefix cannot
                    // clash with its content.
                    if(!httpClient.Error)
                    {
                        return "type=7$chatId=0$data=" + HttpUtility.UrlEncode(sResult);
                    }
                    //http调用出现异常合工具调用出现异常需要再次访问一次互动服务器
                    if(bTriedAgain)
                    {
                        // Only the second failed attempt reaches this return.
                        return LanguageHelper.GetValue("PeldetraManager_Msg29");
                    }
                    bTriedAgain = true;
                }
            }
            catch(Exception ex)
            {
                // An unexpected exception is logged with the same message key used by
                // BaiduMessageLink, and a separate localized text is returned.
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg30"), ex);
                return LanguageHelper.GetValue("PeldetraManager_Msg31");
            }
        }
        /// <summary>
        /// Sends a page URL to a visitor's chat through the same signed endpoint as
        /// BaiduSendChatMessage, with the same return form: the type=7 prefix plus the encoded
        /// response, or a localized text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BaiduSendPageLink(string peldetraData, string pageUrl, string websiteid, string loginname, string visitorId, string chatUserId, string visitorName, string chatId, string pageTitle, string pageTitleAlt, string remark)
        {
            try
            {
                string url = pageUrl;
                // The URL is filtered first. One that is empty, or becomes empty after filtering,
                // is refused before any request.
                url = FilterScript(url);
                if(string.IsNullOrEmpty(url))
                {
                    return LanguageHelper.GetValue("PeldetraManager_Msg32");
                }
                // Unlike the chat sender, this method also needs the chat user id, because that id
                // is both posted and signed.
                if(string.IsNullOrEmpty(websiteid) || string.IsNullOrEmpty(visitorId) || string.IsNullOrEmpty(chatUserId))
                {
                    return LanguageHelper.GetValue("PeldetraManager_Msg33");
                }

                bool hasTriedAgain = false;

                while(true)
                {
                    HistoryRecord.Common.Http.wwHttp httpClient = new HistoryRecord.Common.Http.wwHttp();
                    httpClient.KeepAlive = true;
                    httpClient.PostMode = 2;
                    httpClient.AddPostKey("action", "");
                    httpClient.AddPostKey("websiteid", websiteid);
                    httpClient.AddPostKey("loginname", loginname);
                    httpClient.AddPostKey("visitorId", visitorId);
                    httpClient.AddPostKey("chatuserid", chatUserId);
                    httpClient.AddPostKey("peldetraData", peldetraData);
                    httpClient.AddPostKey("remark", remark);
                    httpClient.AddPostKey("pageTitle", pageTitle);
                    httpClient.AddPostKey("pageTitleAlt", pageTitleAlt);
                    httpClient.AddPostKey("url", HttpUtility.UrlEncode(url));
                    httpClient.AddPostKey("clientVersion", PublicClass.GetApplicationVersionNum());
                    StringBuilder signContent = new StringBuilder();
                    long time = DateTime.Now.Ticks;
                    char keyValueSplit = Convert.ToChar(21);
                    // The signature uses the site id and login name from HistoryInitData, while
                    // the form posts the parameters. The two agree only when the caller passes the
                    // session values, as BaiduMessagePageLink does.
                    signContent.Append(time + 10).Append(keyValueSplit);
                    signContent.Append(PublicData.Instance.HistoryInitData.websiteid).Append(keyValueSplit);
                    signContent.Append(PublicData.Instance.HistoryInitData.loginname).Append(keyValueSplit);
                    signContent.Append(visitorId).Append(keyValueSplit);
                    signContent.Append(chatUserId).Append(keyValueSplit);
                    signContent.Append(peldetraData).Append(keyValueSplit);
                    signContent.Append(pageTitle).Append(keyValueSplit);
                    signContent.Append(pageTitleAlt).Append(keyValueSplit);
                    signContent.Append(remark).Append(keyValueSplit);
                    // The URL is signed in the same UrlEncoded form that is posted.
                    signContent.Append(HttpUtility.UrlEncode(url)).Append(keyValueSplit);
                    signContent.Append(PublicClass.GetApplicationVersionNum()).Append(keyValueSplit);
                    string gGUrl = string.Format(Constant.HD_VERIFY_URL, peldetraKFMsgDomain, time, GetMD5(signContent.ToString()).ToLower());
                    string sResult = httpClient.GetUrl(gGUrl);

                    if(!httpClient.Error)
                    {
                        return "type=7$chatId=0$data=" + HttpUtility.UrlEncode(sResult);
                    }
                    // Same single retry as the chat sender: a second error returns the localized
                    // text that is shared with it.
                    if(hasTriedAgain)
                    {
                        return LanguageHelper.GetValue("PeldetraManager_Msg29");
                    }
                    hasTriedAgain = true;
                }
            }
            catch(Exception ex)
            {
                // The exception is logged, and a localized text replaces the result.
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg34"), ex);
                return LanguageHelper.GetValue("PeldetraManager_Msg35");
            }
        }
        /// <summary>
        /// Forwards the caller's JSON unchanged as jsonParam to the interaction server's
        /// product-search address, with no signature. It returns the raw response, or an empty
        /// string on empty input, on two failed attempts, or on an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BaiduProductSearch(string jsonParam)
        {
            string bResultJson = string.Empty;

            try
            {
                if(string.IsNullOrEmpty(jsonParam))
                    return bResultJson;

                bool hasTriedAgain = false;

                while(true)
                {
                    HistoryRecord.Common.Http.wwHttp httpClient = new HistoryRecord.Common.Http.wwHttp();
                    httpClient.KeepAlive = true;
                    httpClient.PostMode = 2;
                    httpClient.AddPostKey("action", "");
                    httpClient.AddPostKey("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                    httpClient.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                    httpClient.AddPostKey("clientVersion", PublicClass.GetApplicationVersionNum());
                    httpClient.AddPostKey("jsonParam", jsonParam);
                    // The address is built from the Constant.HD_PRODOCT_SEARCH_URL pattern with
                    // the interaction server's host and port.
                    string postUrl = string.Format(Constant.HD_PRODOCT_SEARCH_URL, huDongFWQIPPort);

                    bResultJson = httpClient.GetUrl(postUrl);

                    if(!httpClient.Error)
                    {
                        break;
                    }
                    if(hasTriedAgain)
                    {
                        // A second failure clears the response, so a partial error body is never
                        // returned as a result.
                        bResultJson = string.Empty;
                        break;
                    }
                    hasTriedAgain = true;
                }
            }
            catch(Exception ex)
            {
                bResultJson = string.Empty;
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg36"), ex);
            }

            return bResultJson;
        }
        /// <summary>
        /// Searches products (searchType "1"), coupons ("2") or diary books ("4") and fills the
        /// matching out list. It returns true once a usable list section was read; otherwise it
        /// returns false with a localized reason in resultDesc.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool BaiduSearchGoodsList(string keyType, string searchType, string key, string receiveWay, ref List<BaiduNM_ProductData> goodsList, ref List<BaiduNM_CouponData> couponList, ref List<BaiduNM_DiaryBookData> diaryBookList, ref string resultDesc)
        {
            bool isValid = false;

            try
            {
                // All out values are reset first, so even an early return leaves the caller with
                // empty lists and a defined description.
                goodsList = new List<BaiduNM_ProductData>();
                couponList = new List<BaiduNM_CouponData>();
                diaryBookList = new List<BaiduNM_DiaryBookData>();
                // Ids already taken, kept across pages, so an item that appears twice is added
                // only once.
                List<string> idList = new List<string>();
                List<string> couponIdList = new List<string>();
                List<string> diaryBookIdList = new List<string>();
                resultDesc = string.Empty;
                // Any keyType other than "1" or "2", including null, is quietly replaced by "1".
                if(string.IsNullOrEmpty(keyType) || (keyType != "1" && keyType != "2"))
                    keyType = "1";
                // An unknown search type is refused with a message and no request. Key values are
                // checked only after the type.
                if(string.IsNullOrEmpty(searchType) || (searchType != "1" && searchType != "2" && searchType != "4"))
                {
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg37");
                    return isValid;
                }
                if(string.IsNullOrEmpty(key))
                {
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg38");
                    return isValid;
                }

                int pageNo = 1;

                // Each pass of this loop requests one page; pageNo starts at 1.
                while(true)
                {
                    // Reset on every page, so each page gets its own single retry.
                    bool bTriedAgain = false;
                    JObject jRequest = new JObject();
                    jRequest.Add("keyType", keyType);
                    jRequest.Add("searchType", searchType);
                    jRequest.Add("key", key);
                    jRequest.Add("pageNow", pageNo);
                    // receiveWay is left out of coupon searches only.
                    if(searchType != "2")
                        jRequest.Add("receiveWay", receiveWay);
                    jRequest.Add("crossDomainData", isShowKuaiBaoPush);
                    // Compact JSON with no indentation, posted as jsonParam.
                    string strBuffer = jRequest.ToString(Formatting.None, null);

                    string sResult = string.Empty;
                    while(true)
                    {
                        HistoryRecord.Common.Http.wwHttp httpClient = new HistoryRecord.Common.Http.wwHttp();
                        httpClient.KeepAlive = true;
                        httpClient.PostMode = 2;
                        httpClient.AddPostKey("action", "");
                        httpClient.AddPostKey("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                        httpClient.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                        httpClient.AddPostKey("clientVersion", PublicClass.GetApplicationVersionNum());
                        httpClient.AddPostKey("jsonParam", strBuffer);
                        string postUrl = string.Format(Constant.HD_PRODOCT_SEARCH_URL, huDongFWQIPPort);

                        sResult = httpClient.GetUrl(postUrl);

                        if(!httpClient.Error)
                        {
                            break;
                        }
                        //http调用出现异常合工具调用出现异常需要再次访问一次互动服务器
                        if(bTriedAgain)
                        {
                            // After two failures the page answer is empty, and parsing is skipped.
                            sResult = string.Empty;
                            break;
                        }
                        bTriedAgain = true;
                    }

                    // The answer is read in layers: the top-level result, then data, then flag
                    // "1", then list. Each nested value is turned into text with
                    // CheckData.Check_String and parsed again.
                    if(!string.IsNullOrEmpty(sResult))
                    {
                        // Text that is not a JSON object throws here, and the outer catch sets the
                        // generic failure message.
                        JObject jsonObj = Newtonsoft.Json.Linq.JObject.Parse(sResult);
                        if(jsonObj != null && jsonObj.ContainsKey("result"))
                        {
                            string result = CheckData.Check_String(jsonObj["result"]);
                            if(result == "1")
                            {
                                if(jsonObj.ContainsKey("data"))
                                {
                                    string dataStr = CheckData.Check_String(jsonObj["data"]);
                                    if(!string.IsNullOrEmpty(dataStr))
                                    {
                                        JObject dataObj = Newtonsoft.Json.Linq.JObject.Parse(dataStr);
                                        if(dataObj != null && dataObj.ContainsKey("flag") && CheckData.Check_String(dataObj["flag"]) == "1")
                                        {
                                            string strDataStr = CheckData.Check_String(dataObj["list"]);
                                            if(!string.IsNullOrEmpty(strDataStr))
                                            {
                                                JObject strData = Newtonsoft.Json.Linq.JObject.Parse(strDataStr);
                                                if(strData != null)
                                                {
                                                    // Missing paging values stay 0.
                                                    int pageTolCount = 0;
                                                    int pageSize = 0;
                                                    int pageNow = 0;
                                                    if(strData.ContainsKey("pageTolCount"))
                                                    {
                                                        pageTolCount = CheckData.Check_Int(strData["pageTolCount"]);
                                                    }
                                                    if(strData.ContainsKey("pageSize"))
                                                    {
                                                        pageSize = CheckData.Check_Int(strData["pageSize"]);
                                                    }
                                                    if(strData.ContainsKey("pageNow"))
                                                    {
                                                        pageNow = CheckData.Check_Int(strData["pageNow"]);
                                                    }

                                                    if(searchType == "1")//商品 
                                                    {
                                                        if(strData.ContainsKey("goodsInfoVoList"))
                                                        {
                                                            string datalist = CheckData.Check_String(strData["goodsInfoVoList"]);
                                                            if(!string.IsNullOrEmpty(datalist))
                                                            {
                                                                JArray goodsInfoVoList = Newtonsoft.Json.Linq.JArray.Parse(datalist);
                                                                if(goodsInfoVoList != null && goodsInfoVoList.Count > 0)
                                                                {
                                                                    // Each element must be a JSON object; any other
                                                                    // element type makes the foreach cast throw, which
                                                                    // ends the whole search in the outer catch.
                                                                    foreach(JObject item in goodsInfoVoList)
                                                                    {
                                                                        BaiduNM_ProductData nprData = new BaiduNM_ProductData();
                                                                        nprData.goodsId = CheckData.Check_String(item["goodsId"]);
                                                                        nprData.goodsName = CheckData.Check_String(item["goodsName"]);
                                                                        nprData.goodsCover = CheckData.Check_String(item["goodsCover"]);
                                                                        nprData.goodsPrice = CheckData.Check_Int(item["goodsPrice"]) / 100;
                                                                        nprData.goodsUrl = CheckData.Check_String(item["goodsUrl"]);

                                                                        // A linear Contains check, so the first copy of an
                                                                        // id wins.
                                                                        if(!idList.Contains(nprData.goodsId))
                                                                        {
                                                                            idList.Add(nprData.goodsId);
                                                                            goodsList.Add(nprData);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // For products the result counts as valid as soon as
                                                            // the list key exists, even when the list is empty.
                                                            isValid = true;
                                                        }
                                                    }
                                                    else if(searchType == "2")//优惠券
                                                    {
                                                        if(strData.ContainsKey("couponInfoVoList"))
                                                        {
                                                            string datalist = CheckData.Check_String(strData["couponInfoVoList"]);
                                                            if(!string.IsNullOrEmpty(datalist))
                                                            {
                                                                JArray couponInfoVoList = Newtonsoft.Json.Linq.JArray.Parse(datalist);
                                                                if(couponInfoVoList != null && couponInfoVoList.Count > 0)
                                                                {
                                                                    foreach(JObject item in couponInfoVoList)
                                                                    {
                                                                        BaiduNM_CouponData nprData = new BaiduNM_CouponData();
                                                                        nprData.hospitalName = CheckData.Check_String(item["hospitalName"]);
                                                                        nprData.couponId = CheckData.Check_String(item["couponId"]);
                                                                        nprData.couponName = CheckData.Check_String(item["couponName"]);
                                                                        nprData.preferentialAmount = CheckData.Check_Int(item["preferentialAmount"]);
                                                                        nprData.threshold = CheckData.Check_Int(item["threshold"]);
                                                                        // Item names are joined with commas, and the
                                                                        // trailing comma is trimmed: items A and B give
                                                                        // "A,B". Items without a name are kept in itemList
                                                                        // but left out of the text.
                                                                        string itemsStr = CheckData.Check_String(item["items"]);
                                                                        if(!string.IsNullOrEmpty(itemsStr))
                                                                        {
                                                                            JArray itemsArr = Newtonsoft.Json.Linq.JArray.Parse(itemsStr);
                                                                            if(itemsArr != null && itemsArr.Count > 0)
                                                                            {
                                                                                nprData.itemList = new List<BaiduNM_CouponItemData>();
                                                                                StringBuilder sbItemNames = new StringBuilder();
                                                                                foreach(JObject itemItem in itemsArr)
                                                                                {
                                                                                    BaiduNM_CouponItemData couData = new BaiduNM_CouponItemData();
                                                                                    couData.itemId = CheckData.Check_String(itemItem["itemId"]);
                                                                                    couData.itemName = CheckData.Check_String(itemItem["itemName"]);
                                                                                    nprData.itemList.Add(couData);
                                                                                    if(!string.IsNullOrEmpty(couData.itemName))
                                                                                    {
                                                                                        sbItemNames.AppendFormat("{0},", couData.itemName);
                                                                                    }
                                                                                }
                                                                                nprData.itemNames = sbItemNames.ToString().TrimEnd(new char[] { ',' });
                                                                            }
                                                                        }
                                                                        // The raw Unix values are kept, and display text is
                                                                        // made from them by the CheckData time helpers with
                                                                        // the "long" format.
                                                                        nprData.beginDate = CheckData.Check_Long(item["beginDate"]);
                                                                        nprData.beginDateTime = CheckData.DateTime_ToString(CheckData.UnixTicksToWindowTime(nprData.beginDate, false), "long");
                                                                        nprData.endDate = CheckData.Check_Long(item["endDate"]);
                                                                        nprData.endDateTime = CheckData.DateTime_ToString(CheckData.UnixTicksToWindowTime(nprData.endDate, false), "long");
                                                                        nprData.receivedNum = CheckData.Check_Int(item["receivedNum"]);
                                                                        nprData.restNum = CheckData.Check_Int(item["restNum"]);
                                                                        nprData.couponUrl = CheckData.Check_String(item["couponUrl"]);
                                                                        // receiveWay 1 and 2 get their own wording; any
                                                                        // other value, 0 from a missing field included,
                                                                        // shows the catch-all text.
                                                                        nprData.receiveWay = CheckData.Check_Int(item["receiveWay"]);
                                                                        if(nprData.receiveWay == 1)
                                                                            nprData.receiveWayInstruction = "医院首页领取";
                                                                        else if(nprData.receiveWay == 2)
                                                                            nprData.receiveWayInstruction = "官方渠道进线领取";
                                                                        else
                                                                            nprData.receiveWayInstruction = "全部";

                                                                        // The same three-way mapping for the coupon status:
                                                                        // 1, 2, or anything else.
                                                                        nprData.couponStatus = CheckData.Check_Int(item["couponStatus"]);
                                                                        if(nprData.couponStatus == 1)
                                                                        {
                                                                            nprData.couponStatusInstruction = "已领完";
                                                                        }
                                                                        else if(nprData.couponStatus == 2)
                                                                        {
                                                                            nprData.couponStatusInstruction = "已过期";
                                                                        }
                                                                        else
                                                                        {
                                                                            nprData.couponStatusInstruction = "全部";
                                                                        }

                                                                        if(!couponIdList.Contains(nprData.couponId))
                                                                        {
                                                                            couponIdList.Add(nprData.couponId);
                                                                            couponList.Add(nprData);
                                                                        }
                                                                    }
                                                                }
                                                                // For coupons the result is valid only when the list
                                                                // text is non-empty, a stricter test than the
                                                                // product branch.
                                                                isValid = true;
                                                            }
                                                        }
                                                    }
                                                    else if(searchType == "4")
                                                    {
                                                        if(strData.ContainsKey("diaryInfoVoList"))
                                                        {
                                                            string datalist = CheckData.Check_String(strData["diaryInfoVoList"]);
                                                            if(!string.IsNullOrEmpty(datalist))
                                                            {
                                                                JArray diaryBookInfoVoList = Newtonsoft.Json.Linq.JArray.Parse(datalist);
                                                                if(diaryBookInfoVoList != null && diaryBookInfoVoList.Count > 0)
                                                                {
                                                                    foreach(JObject item in diaryBookInfoVoList)
                                                                    {
                                                                        BaiduNM_DiaryBookData nprData = new BaiduNM_DiaryBookData();
                                                                        nprData.diaryBookId = CheckData.Check_String(item["diaryBookId"]);
                                                                        nprData.imgBefore = CheckData.Check_String(item["imgBefore"]);
                                                                        nprData.diaryBookUrl = CheckData.Check_String(item["diaryBookUrl"]);
                                                                        // Each diary entry is copied, and diaryCount is set
                                                                        // only when the list has at least one entry.
                                                                        string diaryList = CheckData.Check_String(item["diaryList"]);
                                                                        if(!string.IsNullOrEmpty(diaryList))
                                                                        {
                                                                            JArray diaryListArr = Newtonsoft.Json.Linq.JArray.Parse(diaryList);
                                                                            if(diaryListArr != null && diaryListArr.Count > 0)
                                                                            {
                                                                                nprData.diaryList = new List<BaiduNM_DiaryData>();
                                                                                foreach(JObject diaryItem in diaryListArr)
                                                                                {
                                                                                    BaiduNM_DiaryData diData = new BaiduNM_DiaryData();
                                                                                    diData.diaryId = CheckData.Check_String(diaryItem["diaryId"]);
                                                                                    diData.discription = CheckData.Check_String(diaryItem["discription"]);
                                                                                    diData.img = CheckData.Check_String(diaryItem["img"]);
                                                                                    diData.diaryUrl = CheckData.Check_String(diaryItem["diaryUrl"]);
                                                                                    nprData.diaryList.Add(diData);
                                                                                }
                                                                                nprData.diaryCount = nprData.diaryList.Count;
                                                                            }
                                                                        }
                                                                        // Item names are joined exactly as for coupons.
                                                                        string items = CheckData.Check_String(item["items"]);
                                                                        if(!string.IsNullOrEmpty(items))
                                                                        {
                                                                            JArray itemsjArr = Newtonsoft.Json.Linq.JArray.Parse(items);
                                                                            if(itemsjArr != null && itemsjArr.Count > 0)
                                                                            {
                                                                                nprData.items = new List<BaiduNM_DiaryItemData>();
                                                                                StringBuilder sbItemNames = new StringBuilder();
                                                                                foreach(JObject itemItem in itemsjArr)
                                                                                {
                                                                                    BaiduNM_DiaryItemData couData = new BaiduNM_DiaryItemData();
                                                                                    couData.itemId = CheckData.Check_String(itemItem["itemId"]);
                                                                                    couData.itemName = CheckData.Check_String(itemItem["itemName"]);
                                                                                    nprData.items.Add(couData);
                                                                                    if(!string.IsNullOrEmpty(couData.itemName))
                                                                                    {
                                                                                        sbItemNames.AppendFormat("{0},", couData.itemName);
                                                                                    }
                                                                                }
                                                                                nprData.itemNames = sbItemNames.ToString().TrimEnd(new char[] { ',' });
                                                                            }
                                                                        }
                                                                        // Books are removed as duplicates by diaryBookId,
                                                                        // across pages too.
                                                                        if(!diaryBookIdList.Contains(nprData.diaryBookId))
                                                                        {
                                                                            diaryBookIdList.Add(nprData.diaryBookId);
                                                                            diaryBookList.Add(nprData);
                                                                        }
                                                                    }
                                                                }
                                                                // For diary books, as for coupons, the result is
                                                                // valid only when the list text is non-empty.
                                                                isValid = true;
                                                            }
                                                        }
                                                    }
                                                    if(pageTolCount * pageSize < pageNow)
                                                    {
                                                        pageNo++;
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A result of "1" without data gets its own message, separate
                                    // from the codes below.
                                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg7");
                                }
                            }
                            else if(result == "2")
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg41");
                            }
                            else if(result == "3")
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg42");
                            }
                            else if(result == "4")
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg43");
                            }
                            else if(result == "5")
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg11");
                            }
                            else
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg44");
                            }
                        }
                    }
                    // Leaves the page loop; only the continue above fetches another page.
                    break;
                }
            }
            catch(Exception ex)
            {
                // Parse and cast errors from any layer end here and replace any earlier
                // description.
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg47");
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg48"), ex);
            }

            // A false result always has a reason: if none was set, the generic one is used.
            if(!isValid && string.IsNullOrEmpty(resultDesc))
            {
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg44");
            }

            return isValid;
        }
        /// <summary>
        /// Looks up the item lists used to filter searches. Type "1" is for products and coupons
        /// and "2" for diary books. It sends one request with no paging to the
        /// Constant.HD_KEPROJECT_ITEMS_URL pattern and fills goodsListService with items that are
        /// unique by itemId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool BaiduSearchItemList(string searchType, string key, ref List<BaiduNM_ItemInfoData> goodsListService, ref string resultDesc)
        {
            bool isValid = false;
            try
            {
                goodsListService = new List<BaiduNM_ItemInfoData>();

                List<string> goodsIdList = new List<string>();

                resultDesc = string.Empty;


                // Only "1" and "2" are accepted; anything else returns false with a message and no
                // request.
                if(string.IsNullOrEmpty(searchType) || (searchType != "1" && searchType != "2"))
                {
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg49");
                    return isValid;
                }

                if(string.IsNullOrEmpty(key))
                {
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg50");
                    return isValid;
                }

                bool hasTried = false;

                // The request body is built once before the loop, because every attempt sends the
                // same JSON.
                JObject jsonObj2 = new JObject();
                jsonObj2.Add("searchType", searchType);
                jsonObj2.Add("key", key);
                jsonObj2.Add("crossDomainData", isShowKuaiBaoPush);
                string jsonStr = jsonObj2.ToString(Formatting.None, null);

                string sResult = string.Empty;
                // At most two attempts. After a second error the answer is cleared, and the method
                // falls through to the default failure message.
                while(true)
                {
                    HistoryRecord.Common.Http.wwHttp httpClient = new HistoryRecord.Common.Http.wwHttp();
                    httpClient.KeepAlive = true;
                    httpClient.PostMode = 2;
                    httpClient.AddPostKey("action", "");
                    httpClient.AddPostKey("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                    httpClient.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                    httpClient.AddPostKey("clientVersion", PublicClass.GetApplicationVersionNum());
                    httpClient.AddPostKey("jsonParam", jsonStr);
                    string postUrl = string.Format(Constant.HD_KEPROJECT_ITEMS_URL, huDongFWQIPPort);

                    sResult = httpClient.GetUrl(postUrl);
                    if(!httpClient.Error)
                    {
                        break;
                    }
                    if(hasTried)
                    {
                        sResult = string.Empty;
                        break;
                    }
                    hasTried = true;
                }

                if(!string.IsNullOrEmpty(sResult))
                {
                    // Same layered reading as the goods search: result, then data, then flag, then
                    // list, each re-parsed from text.
                    JObject jsonObj = Newtonsoft.Json.Linq.JObject.Parse(sResult);
                    if(jsonObj != null && jsonObj.ContainsKey("result"))
                    {
                        string result = CheckData.Check_String(jsonObj["result"]);
                        if(result == "1")
                        {
                            if(jsonObj.ContainsKey("data"))
                            {
                                string dataStr = CheckData.Check_String(jsonObj["data"]);
                                if(!string.IsNullOrEmpty(dataStr))
                                {
                                    JObject dataObj = Newtonsoft.Json.Linq.JObject.Parse(dataStr);
                                    if(dataObj != null && dataObj.ContainsKey("flag") && CheckData.Check_String(dataObj["flag"]) == "1")
                                    {
                                        string strDataStr = CheckData.Check_String(dataObj["list"]);
                                        if(!string.IsNullOrEmpty(strDataStr))
                                        {
                                            JObject strData = Newtonsoft.Json.Linq.JObject.Parse(strDataStr);
                                            if(strData != null)
                                            {
                                                if(searchType == "1" || searchType == "2")//1:商品优惠券项目列表 2：病例手册项目列表
                                                {
                                                    if(strData.ContainsKey("items"))
                                                    {
                                                        string datalist = CheckData.Check_String(strData["items"]);
                                                        if(!string.IsNullOrEmpty(datalist))
                                                        {
                                                            JArray goodsItemList = Newtonsoft.Json.Linq.JArray.Parse(datalist);
                                                            if(goodsItemList != null && goodsItemList.Count > 0)
                                                            {
                                                                foreach(JObject item in goodsItemList)
                                                                {
                                                                    BaiduNM_ItemInfoData nprData = new BaiduNM_ItemInfoData();
                                                                    nprData.itemId = CheckData.Check_String(item["itemId"]);
                                                                    nprData.itemName = CheckData.Check_String(item["itemName"]);

                                                                    if(!goodsIdList.Contains(nprData.itemId))
                                                                    {
                                                                        goodsIdList.Add(nprData.itemId);
                                                                        goodsListService.Add(nprData);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // The result is valid once the items key exists,
                                                        // even if no items came back.
                                                        isValid = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg7");
                            }
                        }
                        else if(result == "2")
                        {
                            resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg41");
                        }
                        else if(result == "3")
                        {
                            resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg42");
                        }
                        else if(result == "4")
                        {
                            resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg43");
                        }
                        else if(result == "5")
                        {
                            resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg11");
                        }
                        else
                        {
                            resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg51");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any parse error ends here with its own localized message, and the exception is
                // logged.
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg52");
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg53"), ex);
            }

            // As in the goods search, a false result never leaves without a reason.
            if(!isValid && string.IsNullOrEmpty(resultDesc))
            {
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg51");
            }
            return isValid;
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of the text with MD5 and returns 32 lower-case hex digits with
        /// the dashes removed. A null input makes GetBytes throw and yields an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetMD5(string str)
        {
            try
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
                byte[] md5data = System.Security.Cryptography.MD5.Create().ComputeHash(data);
                return BitConverter.ToString(md5data).Replace("-", "").ToLower();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 百度客服消息接口
        /// </summary>
        /// <param name="data"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void BaiduMessageLink(object data)
        {
            try
            {
                // Non-JSON text throws here and is only logged.
                JObject jsonObj = JObject.Parse(CheckData.Check_String(data));
                if(jsonObj == null)
                {
                    return;
                }
                string websiteid = CheckData.Check_String(jsonObj["websiteid"]);
                string userid = CheckData.Check_String(jsonObj["userid"]);
                string loginname = CheckData.Check_String(jsonObj["loginname"]);
                string username = CheckData.Check_String(jsonObj["username"]);
                string imgMsg = CheckData.Check_String(jsonObj["imgMsg"]);
                string jSonData = CheckData.Check_String(jsonObj["jSonData"]);
                int chatType = CheckData.Check_Int(jsonObj["chatType"]);
                string city = CheckData.Check_String(jsonObj["city"]);
                string remark = CheckData.Check_String(jsonObj["remark"]);
                string pageTitle = CheckData.Check_String(jsonObj["pageTitle"]);
                string pageTitleAlt = CheckData.Check_String(jsonObj["pageTitleAlt"]);

                // Without websiteid and userid nothing is sent.
                if(string.IsNullOrEmpty(websiteid) || string.IsNullOrEmpty(userid))
                {
                    return;
                }
                // Positional mapping: userid fills visitorId, the JSON's loginname fills userName
                // (posted as chatuserid), username fills loginname, jSonData fills sendFrom, and
                // source is always "2".
                BaiduSendChatMessage(websiteid, userid, loginname, username, imgMsg, jSonData, chatType, city, remark, pageTitle, pageTitleAlt, "2");
            }
            catch(Exception ex)
            {
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg30"), ex);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BaiduMessagePageLink(JToken data, string pageUrl)
        {
            string result = string.Empty;
            try
            {
                string url = pageUrl;
                string str_websiteid = PublicData.Instance.HistoryInitData.websiteid;
                string str_loginname = PublicData.Instance.HistoryInitData.loginname;
                // A null token, or one that is not an object, throws here, and the method returns
                // an empty string after logging.
                string visitorId = CheckData.Check_String(data["visitorId"]);
                string chatuserid = CheckData.Check_String(data["chatuserid"]);
                string name = CheckData.Check_String(data["name"]);
                string ip = CheckData.Check_String(data["ip"]);
                string chatId = string.Empty;
                string title = CheckData.Check_String(data["title"]);
                string str_chatType = "1";
                string sendby = CheckData.Check_String(data["sendby"]);
                // Argument mapping: ip goes as peldetraData, title as pageTitle, "1" as pageTitleAlt,
                // and sendby as remark. chatId is always empty.
                result = BaiduSendPageLink(ip, url, str_websiteid, str_loginname, visitorId, chatuserid, name, chatId, title, str_chatType, sendby);
                // Decoding turns the success form back into the prefix followed by the plain
                // response; an error text passes through the same decoding.
                result = HttpUtility.UrlDecode(result);
            }
            catch(Exception ex)
            {
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg61"), ex);
            }

            return result;
        }
        /// <summary>
        /// Answers a product search from the body text. The reply object always carries result,
        /// loginname, password, message and data. The result codes set here are 0 for success, 1
        /// for an exception, 2 for missing input or credentials, 3 for no answer or an unreadable
        /// answer, 4 for any other server result, and 5 for a server result of 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static JObject BaiduProductSearchResult(object data)
        {
            // Starts as a success with empty strings and null data, so every path below only
            // overwrites the fields it needs.
            JObject c = new JObject();
            c.Add("result", 0);
            c.Add("loginname", string.Empty);
            c.Add("password", string.Empty);
            c.Add("message", string.Empty);
            c.Add("data", null);
            try
            {
                string bodyStr = CheckData.Check_String(data);

                if(string.IsNullOrEmpty(bodyStr))
                {
                    c["result"] = 2;
                    c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg54");
                    return c;
                }

                // A body that is JSON but not an object throws, and the outer catch reports result
                // 1.
                JObject bodyPara = Newtonsoft.Json.Linq.JObject.Parse(bodyStr);
                if(bodyPara == null)
                {
                    c["result"] = 2;
                    c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg54");
                    return c;
                }

                string bodyloginname = CheckData.Check_String(bodyPara["loginname"]);
                string bodypassword = CheckData.Check_String(bodyPara["password"]);
                // Both values are needed. Whatever was sent is echoed back even when the check
                // fails.
                if(string.IsNullOrEmpty(bodyloginname) || string.IsNullOrEmpty(bodypassword))
                {
                    c["result"] = 2;
                    c["loginname"] = bodyloginname;
                    c["password"] = bodypassword;
                    c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg54");
                    return c;
                }

                c["loginname"] = bodyloginname;
                c["password"] = bodypassword;

                // The whole body, credentials included, is forwarded unchanged as the search
                // parameter.
                string strResult = BaiduProductSearch(bodyStr);
                if(string.IsNullOrEmpty(strResult))
                {
                    c["result"] = 3;
                    c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg56");
                    return c;
                }

                JObject paraPara = new JObject();
                try
                {
                    paraPara = Newtonsoft.Json.Linq.JObject.Parse(strResult);
                    if(paraPara != null && paraPara.ContainsKey("result"))
                    {
                        // A server result of 0 copies its data across. A server result of 2
                        // becomes 5, and any other number becomes 4. An answer without a result
                        // field is treated as unreadable.
                        int paraResult = CheckData.Check_Int(paraPara["result"]);
                        if(paraResult == 0)
                        {
                            c["result"] = 0;
                            c["message"] = "";
                            c["data"] = paraPara["data"];
                        }
                        else if(paraResult == 2)
                        {
                            c["result"] = 5;
                            c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg57");
                        }
                        else
                        {
                            c["result"] = 4;
                            c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg58");
                        }
                    }
                    else
                    {
                        c["result"] = 3;
                        c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg56");
                    }
                }
                catch(Exception)
                {
                    c["result"] = 3;
                    c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg56");
                }
            }
            catch(Exception ex)
            {
                c["result"] = 1;
                c["message"] = LanguageHelper.GetValue("PeldetraManager_Msg59");
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg60"), ex);
            }

            return c;
        }
        /// <summary>
        /// Wraps BaiduSearchGoodsList with keyType fixed at "1". It only checks that the type and
        /// key are non-empty; the allowed type values are checked by the callee.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool BaiduGetGoodsList(string searchType, string key, string receiveWay, ref List<BaiduNM_ProductData> goodsData, ref List<BaiduNM_CouponData> couponData, ref List<BaiduNM_DiaryBookData> diaryBookData, ref string resultDesc)
        {
            bool result = false;
            try
            {
                goodsData = new List<BaiduNM_ProductData>();
                couponData = new List<BaiduNM_CouponData>();
                diaryBookData = new List<BaiduNM_DiaryBookData>();
                resultDesc = string.Empty;

                if(string.IsNullOrEmpty(searchType) || string.IsNullOrEmpty(key))
                {
                    // This early exit leaves freshly created empty lists in the caller's
                    // references.
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg54");
                    return result;
                }
                string interfaceType = "1";
                result = BaiduSearchGoodsList(interfaceType, searchType, key, receiveWay, ref goodsData, ref couponData, ref diaryBookData, ref resultDesc);
            }
            catch(Exception ex)
            {
                // Reached only if the callee throws, which its own catch normally stops.
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg59");
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg62"), ex);
            }

            return result;
        }
        /// <summary>
        /// Wraps BaiduSearchItemList the same way: the out values are reset, then the callee
        /// applies the stricter checks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool BaiduGetItemList(string searchType, string key, ref List<BaiduNM_ItemInfoData> itemList, ref string resultDesc)
        {
            bool result = false;
            try
            {
                itemList = new List<BaiduNM_ItemInfoData>();
                resultDesc = string.Empty;

                if(string.IsNullOrEmpty(searchType) || string.IsNullOrEmpty(key))
                {
                    // Same message key as the goods wrapper, for an empty type or key.
                    resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg54");
                    return result;
                }
                // The out list is replaced again inside the callee, so the caller always gets the
                // callee's list.
                result = BaiduSearchItemList(searchType, key, ref itemList, ref resultDesc);
            }
            catch(Exception ex)
            {
                resultDesc = LanguageHelper.GetValue("PeldetraManager_Msg59");
                Logger.debug(LanguageHelper.GetValue("PeldetraManager_Msg63"), ex);
            }

            return result;
        }
            /// <summary>
        /// Asks the message centre for the revisit result of one visitor (the revisit batch of HistoryFrm). The answer is
        /// passed on as the service gives it: empty, "M..." (a message) or "J" + two characters + the UrlEncoded JSON
        /// (AdvertiserType, websiteType), as HistoryFrm.DealMalicePara reads it.
        /// </summary>
        public static string RequestRevisitResult(Newtonsoft.Json.Linq.JToken visitor, string revisitContent)
        {
            try
            {
                // Compact JSON body: the session's site id, the visitor token as passed, and the
                // revisit text.
                var body = new Newtonsoft.Json.Linq.JObject
                {
                    ["websiteid"] = PublicData.Instance.HistoryInitData.websiteid,
                    ["visitor"] = visitor,
                    ["revisitContent"] = revisitContent
                };
                // Posted to the message-centre domain with 'revisit' appended. A failure is logged
                // and returns null, so callers must handle null as well as an empty answer.
                return HistoryRecord.Common.Http.HttpUtil.SendHttpPost(peldetraKFMsgDomain + "revisit", body.ToString(Newtonsoft.Json.Formatting.None));
            }
            catch (Exception ex)
            {
                Logger.debug("RequestRevisitResult", ex);
                return null;
            }
        }
    
        /// <summary>
        /// The "explain" column of a Baidu visitor as the grid shows it. How the channel packs it is not in the repo:
        /// the stored text is shown as it is.
        /// </summary>
        public static string GetExplain(string explain) => explain;

        /// <summary>The one-line text of a Baidu NM item (product, coupon, diary book) sent in a chat.</summary>
        public static string GetNMAMResultItemMsgText(string infoType, object item)
        {
            // Products and coupons show their name after the bracketed type, for example '[v1]
            // Whitening'. A diary book is shown as its whole object in JSON, and anything else,
            // null included, shows only the bracketed type.
            if (item is BaiduNM_ProductData p) return "[" + infoType + "] " + p.goodsName;
            if (item is BaiduNM_CouponData c) return "[" + infoType + "] " + c.couponName;
            if (item is BaiduNM_DiaryBookData d) return "[" + infoType + "] " + Newtonsoft.Json.JsonConvert.SerializeObject(d);
            return "[" + infoType + "]";
        }

        /// <summary>Whether a chat came in through the Baidu channel: such a visitor carries a peldetra_id (SetChatCategoryBLL).</summary>
        public static bool IsPeldetraVisitor(string peldetraId) => !string.IsNullOrEmpty(peldetraId);

        /// <summary>
        /// Submits the agent's audit of a Baidu chat (category, audit state, source and keyword: a JObject, queued by
        /// SetChatCategoryBLL) to the message centre; a failure is only logged.
        /// </summary>
        public static void SubmitAuditData(object state)
        {
            try
            {
                // A state that is not a JObject fails the cast, and that error is logged like a
                // failed post. The service's answer is ignored.
                HistoryRecord.Common.Http.HttpUtil.SendHttpPost(peldetraKFMsgDomain + "audit", ((JObject)state).ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                Logger.debug("SubmitAuditData", ex);
            }
        }
    
        #region heads and names of chat lines (MakeRightDetailsHtml)
        // The prefixes that mark system, invitation and auto-reply lines in a stored chat, and the display names of those
        // senders: a table of the code's strings moved out of sight, answered as "#PeldetraManager.<name>" like the others
        // (Common/HiddenStringTables.cs); a line that starts with none of them is shown as plain chat text.
        public static readonly string CallTelTemp = "#PeldetraManager.CallTelTemp";
        public static readonly string CommonReplayConfig = "#PeldetraManager.CommonReplayConfig";
        public static readonly string GuestFileBegin = "#PeldetraManager.GuestFileBegin";
        public static readonly string MsgChatToHtmlAllBtnHead = "#PeldetraManager.MsgChatToHtmlAllBtnHead";
        public static readonly string MsgChatToHtmlNoBtnHead = "#PeldetraManager.MsgChatToHtmlNoBtnHead";
        public static readonly string QQGameToAskFriedTagHead = "#PeldetraManager.QQGameToAskFriedTagHead";
        public static readonly string RestoreScreenFileBegin = "#PeldetraManager.RestoreScreenFileBegin";
        public static readonly string YSKAutoMsgName = "#PeldetraManager.YSKAutoMsgName";
        public static readonly string YunYingAutoMsgName = "#PeldetraManager.YunYingAutoMsgName";
        public static readonly string YunYingVisitorInviteMsgFlagHeadForAutoAnswer = "#PeldetraManager.YunYingVisitorInviteMsgFlagHeadForAutoAnswer";
        public static readonly string autoCallTelOnlyCanUseOnPcClientHeadFlag = "#PeldetraManager.autoCallTelOnlyCanUseOnPcClientHeadFlag";
        public static readonly string autoChangeBlackOrWhiteListen = "#PeldetraManager.autoChangeBlackOrWhiteListen";
        public static readonly string autoReplayForAutoBackChatContext = "#PeldetraManager.autoReplayForAutoBackChatContext";
        public static readonly string autoReplayForAutoBackChatContextChange = "#PeldetraManager.autoReplayForAutoBackChatContextChange";
        public static readonly string autoReplayForTopVisitCountInit = "#PeldetraManager.autoReplayForTopVisitCountInit";
        public static readonly string autoReplayForWhiteListForMemDataBaseClearExpired = "#PeldetraManager.autoReplayForWhiteListForMemDataBaseClearExpired";
        public static readonly string baiduVisitorInviteMsgFlagHeadForAutoAnswer = "#PeldetraManager.baiduVisitorInviteMsgFlagHeadForAutoAnswer";
        public static readonly string cniaofangInviteTagHead = "#PeldetraManager.cniaofangInviteTagHead";
        public static readonly string invitationConnectErrMsgHead = "#PeldetraManager.invitationConnectErrMsgHead";
        public static readonly string invitationMsgFlagHead = "#PeldetraManager.invitationMsgFlagHead";
        public static readonly string invitationMsgFlagHeadOperatorRevoke = "#PeldetraManager.invitationMsgFlagHeadOperatorRevoke";
        public static readonly string invitationMsgFlagHeadOperatorRevokeForAuto = "#PeldetraManager.invitationMsgFlagHeadOperatorRevokeForAuto";
        public static readonly string inviteVoiceMsgFlagHead = "#PeldetraManager.inviteVoiceMsgFlagHead";
        public static readonly string jsAndJqueryErrMsgHead = "#PeldetraManager.jsAndJqueryErrMsgHead";
        public static readonly string mangerBeShortNameForServer = "#PeldetraManager.mangerBeShortNameForServer";
        public static readonly string messageForQQBrowser = "#PeldetraManager.messageForQQBrowser";
        public static readonly string messageForRecordVisit = "#PeldetraManager.messageForRecordVisit";
        public static readonly string messageForTu = "#PeldetraManager.messageForTu";
        public static readonly string msgSubmitTbnAccountName = "#PeldetraManager.msgSubmitTbnAccountName";
        public static readonly string msgToKefu = "#PeldetraManager.msgToKefu";
        public static readonly string qudaoVisitorInviteMsgFlagHeadForAutoAnswer = "#PeldetraManager.qudaoVisitorInviteMsgFlagHeadForAutoAnswer";
        public static readonly string redInfoFromVisitorMessageHead = "#PeldetraManager.redInfoFromVisitorMessageHead";
        public static readonly string sendAutoMessageMsgFlagHead = "#PeldetraManager.sendAutoMessageMsgFlagHead";
        public static readonly string visitExpressionMsgFlagHeadForPELDETRAOpActionAutoAnswer = "#PeldetraManager.visitExpressionMsgFlagHeadForPELDETRAOpActionAutoAnswer";
        public static readonly string visitMulxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer = "#PeldetraManager.visitMulxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer";
        public static readonly string visitPicMsgFlagHeadForPELDETRAOpActionAutoAnswer = "#PeldetraManager.visitPicMsgFlagHeadForPELDETRAOpActionAutoAnswer";
        public static readonly string visitorInviteMsgFlagHeadForAutoAnswer = "#PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswer";
        public static readonly string visitorInviteMsgFlagHeadForAutoAnswerForClickSend = "#PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswerForClickSend";
        public static readonly string visitorInviteMsgFlagHeadForNoLongerSendEmail = "#PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmail";
        public static readonly string visitorInviteMsgFlagHeadForNoLongerSendEmailForOFFLINE = "#PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmailForOFFLINE";
        public static readonly string visitorInviteMsgFlagHeadForYSKAutoAnswer = "#PeldetraManager.visitorInviteMsgFlagHeadForYSKAutoAnswer";
        public static readonly string visitxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer = "#PeldetraManager.visitxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer";
        #endregion

        /// <summary>
        /// The card of a Baidu NM item sent in a chat (v1 product, v2 coupon, v3 diary book), as one block of the chat
        /// HTML: its one-line text (GetNMAMResultItemMsgText), HTML-encoded.
        /// </summary>
        public static string MakeBaiduNMCardHtml(string cardType, object item)
        {
            // The card type is HTML-encoded both in the class name and, through the item text, in
            // the body. For example, card type v1 and product Whitening give '<div class="nm-card
            // nm-card-v1">[v1] Whitening</div>'.
            return "<div class=\"nm-card nm-card-" + HttpUtility.HtmlEncode(cardType) + "\">" + HttpUtility.HtmlEncode(GetNMAMResultItemMsgText(cardType, item)) + "</div>";
        }
    }
}
