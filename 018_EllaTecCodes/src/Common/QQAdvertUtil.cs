/*
 * Parses chat message payloads from Tencent advertising visitors and agents into display text, and
 * recognises such visitors by an ID prefix or by the chat item's app type.
 * GetTecentTGSWTChatExplanInfo reads advert parameters from a landing URL, builds an HTML block
 * describing the ad source, and writes the extracted values into the chat item.
 * HideAdvertInfoByPurview later masks the source, search-word and bought-keyword lines of such
 * content according to operator permissions. It finds those lines because each one ends in the
 * "<br>" the builder emits. ClearHtmlContent and HideMiniMapContent strip markup with regular
 * expressions, and most methods catch exceptions and fall back to their input or a default value.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// All members are static, so the public flags below are process-wide settings shared by every
    /// caller.
    /// </summary>
    public class QQAdvertUtil
    {
        /// <summary>
        /// 是否开启实时同步访客输入框里的文字
        /// </summary>
        public static bool IsOpenSyncInputStateToTencentAdvert = true;
        /// <summary>
        /// 腾讯广告内部，用户会话ID的前缀
        /// </summary>
        public const string TXAdvertTGVisitorIdentityPrefix = "LRQQA_";
        /// <summary>
        /// 是否开启关键词替换功能
        /// </summary>
        public static bool isOpenReplaceZNZXKeyWord = true;
        public static char CurrentTXAdvertTGInfoSplit = (char)26;
        /// <summary>
        /// 当前是否支持自动发送的语音话术功能
        /// </summary>
        public static bool isSupportToTXAdvertTGZNZXVoice = false;
        /// <summary>
        /// 图片样式
        /// </summary>
        public const string ImgStyle = "min-height: 100px; max-height: 300px;min-width: 100px; max-width: 300px;border:none;";
        /// <summary>
        /// 是否开启关键词替换功能
        /// </summary>
        public static bool isOpenReplaceSWTZXKeyWord = true;
        //当前在线客服腾讯广告自定义的机器人名称
        public static string TecentRobotAutoMsgName = "[小助手的小马甲]";
        /// <summary>
        /// 当前腾讯推广智能留言的分隔符
        /// </summary>
        public const string TecentTGZNZXInfoSplit = "|||||";
        /// <summary>
        /// 是否开启使用腾讯广告数据更新访客轨迹
        /// </summary>
        public static bool IsOpenUpdateLocationUseTecentDataFlag_Tecent = true;
        /// <summary>
        /// 当前腾讯广告更改轨迹的操作说明指令
        /// </summary>
        public static string UpdateLocationUseTecentDataInstruction = "/tg-changelocation";

        public static int moreVisitDealTecentTGInfoType = 1;

        /// <summary>
        /// {0} receives the image source taken from msgtext and {1} receives ImgStyle; both content
        /// parsers use it when isHistoryUse is true.
        /// </summary>
        private const string ImgContentFormat = "<img src='{0}' style='{1}' />";

        /// <summary>
        /// Values chosen in GetTecentTGSWTChatExplanInfo from the qid and cpid URL parameters and
        /// compared in GetTGVisitorSourceName.
        /// </summary>
        private const string TGSourceTypeReception = "reception";
        private const string TGSourceTypeTel = "tel";

        /// <summary>
        /// Fragments assembled by GetTecentTGSWTChatExplanInfo; each text line is a title constant,
        /// then a value or AdvertHideMask, then AdvertLineEnd.
        /// </summary>
        private const string AdvertInfoBeginLanding = "<div class='show-advert-info advert-landing'>";
        private const string AdvertInfoBegin = "<div class='show-advert-info'>";
        private const string AdvertTitleBegin = "<p class='show-advert-title'>";
        private const string AdvertTitleEnd = "</p>";
        private const string AdvertTextBegin = "<p class='show-advert-text'>";
        private const string AdvertInfoEnd = "</p></div>";
        private const string AdvertLineEnd = "<br>";
        /// <summary>
        /// This is AdvertLineEnd without its closing '&gt;': HideAdvertInfoByPurview splits content
        /// on '&gt;', so a line such as "搜索词：abc&lt;br&gt;" arrives as "搜索词：abc&lt;br" and is
        /// recognised by this suffix.
        /// </summary>
        private const string AdvertLineEndTag = "<br";
        private const string AdvertHideMask = "******";
        private const string AdvertSourceTitle = "来源URL：";
        private const string AdvertChannelTitle = "推广端口：";
        private const string AdvertQueryWordTitle = "搜索词：";
        private const string AdvertBuyKeyWordTitle = "推广关键词：";
        private const string AdvertPlanTitle = "所属计划：";
        private const string AdvertAccountTitle = "域账号：";
        private const string ChannelTypeReception = "主动邀请";
        private const string ChannelTypeTel = "广告推广";

        /// <summary>
        /// Placeholders used by ClearHtmlContent: matched spans are swapped for these so the
        /// generic tag pass cannot start a match inside them, and the tokens are deleted at the
        /// end.
        /// </summary>
        private const string HtmlToken1 = "[#TG1#]";
        private const string HtmlToken2 = "[#TG2#]";
        private const string HtmlToken3 = "[#TG3#]";
        private const string HtmlToken4 = "[#TG4#]";

        /// <summary>
        /// 获取访客信息中的描述信息（input部分）
        /// </summary>
        /// <param name="isHistoryUse"></param>
        /// <param name="visitorMsgSource"></param>
        /// <param name="isJsonData"></param>
        /// <returns></returns>
        public static string GetVisitorContentInfo(bool isHistoryUse, string visitorMsgSource, ref bool isJsonData)
        {
            // result starts as the raw input, so empty or non-JSON input is returned unchanged
            // with isJsonData false.
            string result = visitorMsgSource;
            isJsonData = false;
            try
            {
                if (string.IsNullOrEmpty(visitorMsgSource))
                    return result;
                //如果不是json，跳出
                JObject jsonData = BelnoRix.ToJObject(visitorMsgSource, false);
                // A null or empty JObject from BelnoRix.ToJObject means the input is treated as
                // plain text.
                if (jsonData == null || jsonData.Count <= 0)
                {
                    isJsonData = false;
                    return result;
                }
                // From here the input counts as JSON even if msgtext is absent, in which case the
                // raw JSON string is returned.
                isJsonData = true;
                if (jsonData.ContainsKey("msgtext"))
                    result = BelnoRix.ToObjectString(jsonData["msgtext"]);
                // TextType defaults to 1; only the value 2 gets image handling.
                int textType = 1;
                if (jsonData.ContainsKey("TextType"))
                    textType = BelnoRix.ToInt(jsonData["TextType"]);
                if (textType == 2 && !string.IsNullOrEmpty(result))
                {
                    // Example: {"msgtext":"pic.png","TextType":2} with isHistoryUse true becomes
                    // an img tag with src pic.png and ImgStyle; for live display, pic.png is
                    // instead formatted into LrLanguageUtil.TGSendContent.
                    result = !isHistoryUse ? (string.Format(LrLanguageUtil.TGSendContent, result)) : string.Format(ImgContentFormat, result, ImgStyle);
                }
            }
            catch (Exception ex)
            {
                // On exception, result keeps whatever was assigned before the failure, and
                // isJsonData may already be true.
                ErrorLog.AddErrorLog(ex, "QQAdvertUtil.GetVisitorContentInfo");
            }
            return result;
        }
        /// <summary>
        /// 获取客服发送的内容
        /// </summary>
        /// <param name="isHistoryUse">是否是历史记录使用</param>
        /// <param name="kfMsgSource">消息来源内容</param>
        /// <param name="kind">消息类型</param>
        /// <param name="msgtext"></param>
        /// <param name="kfname"></param>
        /// <param name="isJsonData"></param>
        public static void GetKFContentInfo(bool isHistoryUse, string kfMsgSource, ref int kind, ref string msgtext, ref string kfname, ref bool isJsonData)
        {
            // All ref outputs are reset first, so the caller gets kind 31, the raw text and an
            // empty name when the input is empty or not JSON.
            kind = 31;
            msgtext = kfMsgSource;//同时处理原始的内容
            kfname = string.Empty;
            isJsonData = false;
            try
            {
                if (string.IsNullOrEmpty(kfMsgSource))
                    return;
                //如果不是json，跳出
                JObject jsonData = BelnoRix.ToJObject(kfMsgSource, false);
                if (jsonData == null || jsonData.Count <= 0)
                {
                    isJsonData = false;
                    return;
                }
                isJsonData = true;
                int textType = 1;
                if (jsonData.ContainsKey("TextType"))
                    textType = BelnoRix.ToInt(jsonData["TextType"]);
                // type 0 gives kind 31, and type 2 gives kind 3 with kfname read from nickname;
                // any other or missing type keeps the default 31 and an empty name.
                if (jsonData.ContainsKey("type"))
                {
                    int sendType = BelnoRix.ToInt(jsonData["type"]);
                    if (sendType == 0)
                    {
                        kind = 31;
                    }
                    else if (sendType == 2)
                    {
                        kind = 3;
                        if (jsonData.ContainsKey("nickname"))
                            kfname = BelnoRix.ToObjectString(jsonData["nickname"]);
                    }
                }
                if (jsonData.ContainsKey("msgtext"))
                    msgtext = BelnoRix.ToObjectString(jsonData["msgtext"]);
                // Same image rule as GetVisitorContentInfo: TextType 2 turns msgtext into an img
                // tag for history or formats it into TGSendContent for live display.
                if (textType == 2 && !string.IsNullOrEmpty(msgtext))
                {
                    msgtext = !isHistoryUse ? (string.Format(LrLanguageUtil.TGSendContent, msgtext)) : string.Format(ImgContentFormat, msgtext, ImgStyle);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "QQAdvertUtil.GetKFContentInfo");
            }
        }
        /// <summary>
        /// 根据腾讯推广的信息，检测当前是否需要进行关键词判断（兼容之前的版本）
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static bool CheckIsNeedDealKeyWordByTencentInfo(string keyword)
        {
            bool resultKeyWord = false;
            try
            {
                // True for null or empty input, for the literal space encodings "%20", "+" and
                // "%2520" (a space encoded twice), or for any text containing a space; for example
                // "a b" gives true and "ab" gives false.
                if (string.IsNullOrEmpty(keyword) || keyword == "%20" || keyword == "+" || keyword == "%2520" || keyword.Contains(" "))
                    resultKeyWord = true;
            }
            catch
            {
                //异常，返回默认值
                resultKeyWord = false;
            }
            return resultKeyWord;
        }
        /// <summary>
        /// 是否是机器人处理的访客
        /// </summary>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor(string cid, string sid)
        {
            bool result = false;
            try
            {
                // A visitor matches when cid or sid begins with the prefix; cid is checked first
                // and sid only when cid fails. The logic is the same as in
                // IsTXAdvertVisitor_ZNZX(string, string).
                result = !string.IsNullOrEmpty(cid) && (cid).StartsWith(TXAdvertTGVisitorIdentityPrefix);
                if (!result)
                {
                    result = !string.IsNullOrEmpty(sid) && (sid).StartsWith(TXAdvertTGVisitorIdentityPrefix);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 隐藏mini地图内容
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static string HideMiniMapContent(string content)
        {
            try
            {
                // Removes, ignoring case, everything from the marker attribute through the first
                // following "<img", which is removed with it. Without Singleline the match cannot
                // cross a line break. Null content throws inside the try and is returned as is.
                content = Regex.Replace(content, "mini-js-map-size=''>.*?<img", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return content;
            }
            return content;
        }
        /// <summary>
        /// 根据客服权限隐藏推广信息
        /// </summary>
        /// <returns></returns>
        internal static string HideAdvertInfoByPurview(string siteid, string userid, string content)
        {
            try
            {
                // Admins, and users with no pool entry, get the content unchanged.
                ModSwtPoolSyncItem poolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (poolSyncItem == null || poolSyncItem.IsAdmin)
                    return content;
                // k29 decides whether the source URL line is masked and k50 decides whether the
                // search and bought keyword lines are masked; when neither is set nothing changes.
                bool isHideSourceInfo = SwtPurviewUtil.CheckOperatorPurview(poolSyncItem, EnumOperatorPurview.k29);
                bool isHideKeyWord = SwtPurviewUtil.CheckOperatorPurview(poolSyncItem, EnumOperatorPurview.k50);
                if (!isHideSourceInfo && !isHideKeyWord)
                    return content;

                // Splitting on '>' cuts content into segments that end just before each '>'. A
                // segment that holds a title and ends in "<br" is one line of the block built by
                // GetTecentTGSWTChatExplanInfo.
                string[] lineList = content.Split(new char[] { '>' });
                string sourceLine = string.Empty;
                string queryWordLine = string.Empty;
                string buyKeyWordLine = string.Empty;
                // Only the first segment for each title is captured; later lines with the same
                // title are masked below only if their text is identical.
                foreach (string line in lineList)
                {
                    if (line.Contains(AdvertSourceTitle) && line.EndsWith(AdvertLineEndTag))
                    {
                        if (string.IsNullOrEmpty(sourceLine))
                            sourceLine = line.Replace(AdvertLineEndTag, "");
                    }
                    else if (line.Contains(AdvertQueryWordTitle) && line.EndsWith(AdvertLineEndTag))
                    {
                        if (string.IsNullOrEmpty(queryWordLine))
                            queryWordLine = line.Replace(AdvertLineEndTag, "");
                    }
                    else if (line.Contains(AdvertBuyKeyWordTitle) && line.EndsWith(AdvertLineEndTag))
                    {
                        if (string.IsNullOrEmpty(buyKeyWordLine))
                            buyKeyWordLine = line.Replace(AdvertLineEndTag, "");
                    }
                }
                if (isHideSourceInfo && !string.IsNullOrEmpty(sourceLine))
                {
                    // Replace swaps every occurrence of the captured text, and the "<br>" after it
                    // stays in place.
                    content = content.Replace(sourceLine, AdvertSourceTitle + AdvertHideMask);
                }
                if (isHideKeyWord)
                {
                    if (!string.IsNullOrEmpty(queryWordLine))
                        content = content.Replace(queryWordLine, AdvertQueryWordTitle + AdvertHideMask);
                    if (!string.IsNullOrEmpty(buyKeyWordLine))
                        content = content.Replace(buyKeyWordLine, AdvertBuyKeyWordTitle + AdvertHideMask);
                }
            }
            catch
            {
                return content;
            }
            return content;
        }

        /// <summary>
        /// 清除内容中的HTML标签
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static string ClearHtmlContent(string content)
        {
            // Null or empty input yields string.Empty rather than null; on exception the original
            // content is returned.
            string result = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(content))
                    return result;
                result = content;
                // The script pass is case-sensitive and the others ignore case. None uses
                // Singleline, so a block that spans lines is not matched as a whole.
                result = Regex.Replace(result, "<script.*?>.*?</script>", "");
                result = Regex.Replace(result, "<style.*?>.*?</style>", HtmlToken1, RegexOptions.IgnoreCase);
                // These two passes cut from a '<' up to "wx-open" or "alt" and leave the rest of
                // that tag as text. For example, "<img src='a' alt='hi'/>" becomes the token
                // followed by "='hi'/>"; the "/>" pass then drops the ending, and the final result
                // is "='hi'".
                result = Regex.Replace(result, "<.*?wx-open", HtmlToken2, RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "<.*?alt", HtmlToken3, RegexOptions.IgnoreCase);
                // The greedy match runs from the first quote before data-stat to the last quote on
                // that line.
                result = Regex.Replace(result, "\"data-stat.*\"", HtmlToken4, RegexOptions.IgnoreCase);
                // Removes each remaining complete tag; the "/>" pass after it clears tag endings
                // left behind by the token passes.
                result = Regex.Replace(result, "<.*?>", "", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "/>", "", RegexOptions.IgnoreCase);
                result = result.Replace(HtmlToken1, "").Replace(HtmlToken2, "");
                result = result.Replace(HtmlToken3, "").Replace(HtmlToken4, "");
            }
            catch
            {
                result = content;
            }
            return result;
        }

        /// <summary>
        /// 获取是否是腾讯推广的访客(swt聊天)
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor_SWTChat(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                // True only for a non-null chat item whose AppType is QQAdvert.
                if (chatItem != null && chatItem.AppType == EnumAppType.QQAdvert)
                {
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 是否是机器人处理的访客
        /// </summary>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor_ZNZX(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                if (chatItem != null)
                {
                    // Checks run in order: the session ID prefix, then the visitor ID prefix, then
                    // a QQAdvert app type with Tencent source type Chat_TencentZNZX. A later check
                    // runs only while result is false, so an exception from a missing
                    // SwtVisitorInfo or TencentTGInfo can only happen before any match and yields
                    // false.
                    if (chatItem.SessionID != null && chatItem.SessionID.StartsWith(TXAdvertTGVisitorIdentityPrefix))
                    {
                        result = true;
                    }
                    if (!result && chatItem.SwtVisitorInfo.VisitorID != null && chatItem.SwtVisitorInfo.VisitorID.StartsWith(TXAdvertTGVisitorIdentityPrefix))
                    {
                        result = true;
                    }
                    if (!result && chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 是否是机器人处理的访客
        /// </summary>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor_ZNZX(string cid, string sid)
        {
            bool result = false;
            try
            {
                // Identical logic to IsTXAdvertVisitor(cid, sid).
                result = !string.IsNullOrEmpty(cid) && (cid).StartsWith(TXAdvertTGVisitorIdentityPrefix);
                if (!result)
                {
                    result = !string.IsNullOrEmpty(sid) && (sid).StartsWith(TXAdvertTGVisitorIdentityPrefix);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// 获取当前腾讯推广查询说明
        /// </summary>
        /// <returns></returns>
        public static string GetTecentTGSWTChatExplanInfo(string siteid, string userid, string pageUrl, string queryKey, bool isLandingPage, ref string refQueryWord, ref string refKeyWord, bool isHistory = false, string sessionId = null)
        {
            string result = string.Empty;
            refQueryWord = string.Empty;
            refKeyWord = string.Empty;
            // Both lookups run outside the try, so a failure there reaches the caller. chatItem
            // may be null, and then nothing is written to chat data.
            ModSwtPoolSyncItem poolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
            ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessionId);
            try
            {
                if (string.IsNullOrEmpty(pageUrl))
                    return result;
                // The URL is decoded once here; the planKeyword, ad, ag and adu values are decoded
                // again after extraction.
                pageUrl = HttpUtility.UrlDecode(pageUrl);
                //处理当前来源渠道的类型
                string sourceType = string.Empty;
                // qid takes precedence: a non-empty qid gives reception, otherwise a non-empty
                // cpid gives tel. With neither, the method returns an empty string.
                if (pageUrl.Contains("qid=") || pageUrl.Contains("cpid="))
                {
                    string receptionId = string.Empty;
                    string telId = string.Empty;
                    if (pageUrl.Contains("qid="))
                        receptionId = StringUtil.GetUrlParam(pageUrl, "qid");
                    if (pageUrl.Contains("cpid="))
                        telId = StringUtil.GetUrlParam(pageUrl, "cpid");
                    if (!string.IsNullOrEmpty(receptionId))
                        sourceType = TGSourceTypeReception;
                    else if (!string.IsNullOrEmpty(telId))
                        sourceType = TGSourceTypeTel;
                }
                if (string.IsNullOrEmpty(sourceType))
                    return result;

                string queryWord = string.Empty;
                string buyKeyWord = string.Empty;
                string advertPlan = string.Empty;
                string accountId = string.Empty;
                if (pageUrl.Contains("planKeyword="))
                    queryWord = HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "planKeyword"));
                // queryKey is the fallback when planKeyword is absent or empty, and it is decoded
                // twice.
                if (string.IsNullOrEmpty(queryWord) && !string.IsNullOrEmpty(queryKey))
                {
                    queryWord = HttpUtility.UrlDecode(queryKey);
                    queryWord = HttpUtility.UrlDecode(queryWord);
                }
                if (pageUrl.Contains("ad="))
                    buyKeyWord = HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "ad"));
                if (pageUrl.Contains("ag="))
                    advertPlan = HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "ag"));
                if (pageUrl.Contains("adu="))
                    accountId = HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "adu"));
                // The ref outputs are set before the permission check, so callers receive the real
                // words even when the HTML masks them.
                refQueryWord = queryWord;
                refKeyWord = buyKeyWord;

                //是否超级管理员及超级管理员的权限，该功能需要通过超级管理员权限查看
                bool isShowKeyWord = isHistory || poolSyncItem.IsAdmin || !SwtPurviewUtil.CheckOperatorPurview(poolSyncItem, EnumOperatorPurview.k50);

                StringBuilder resultBuilder = new StringBuilder();
                resultBuilder.Append(isLandingPage ? AdvertInfoBeginLanding : AdvertInfoBegin);
                resultBuilder.Append(AdvertTitleBegin);
                // The title depends only on isLandingPage, unlike GetTGVisitorSourceName, which
                // also looks at the source type.
                resultBuilder.Append(isLandingPage ? "落地页面" : "非点击推广");
                resultBuilder.Append(AdvertTitleEnd);
                resultBuilder.Append(AdvertTextBegin);
                // ChannelType on the chat item is set for both source types.
                if (sourceType == TGSourceTypeReception)
                {
                    resultBuilder.Append(AdvertChannelTitle).Append(ChannelTypeReception).Append(AdvertLineEnd);
                    if (chatItem != null)
                        chatItem.TencentTGInfo.ChannelType = ChannelTypeReception;
                }
                else
                {
                    resultBuilder.Append(AdvertChannelTitle).Append(ChannelTypeTel).Append(AdvertLineEnd);
                    if (chatItem != null)
                        chatItem.TencentTGInfo.ChannelType = ChannelTypeTel;
                }
                // Search and bought keywords are HTML-encoded when shown and replaced by the mask
                // otherwise; the chat item fields for them are written only when they are shown.
                if (isShowKeyWord)
                {
                    if (!string.IsNullOrEmpty(queryWord))
                    {
                        resultBuilder.Append(AdvertQueryWordTitle).Append(HttpUtility.HtmlEncode(queryWord)).Append(AdvertLineEnd);
                        if (chatItem != null)
                        {
                            chatItem.TencentTGInfo.ChannelSearchKey = queryWord;
                            chatItem.TencentTGInfo.TencentQueryKeyWord = queryWord;
                        }
                    }
                    if (!string.IsNullOrEmpty(buyKeyWord))
                    {
                        resultBuilder.Append(AdvertBuyKeyWordTitle).Append(HttpUtility.HtmlEncode(buyKeyWord)).Append(AdvertLineEnd);
                        if (chatItem != null)
                        {
                            chatItem.TencentTGInfo.ChannelBuyKey = buyKeyWord;
                            chatItem.TencentTGInfo.TencentBuyKeyWord = buyKeyWord;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(queryWord))
                        resultBuilder.Append(AdvertQueryWordTitle).Append(AdvertHideMask).Append(AdvertLineEnd);
                    if (!string.IsNullOrEmpty(buyKeyWord))
                        resultBuilder.Append(AdvertBuyKeyWordTitle).Append(AdvertHideMask).Append(AdvertLineEnd);
                }
                // The plan and account lines ignore the keyword permission; the account ID is also
                // stored on the chat item.
                if (!string.IsNullOrEmpty(advertPlan))
                {
                    resultBuilder.Append(AdvertPlanTitle).Append(HttpUtility.HtmlEncode(advertPlan)).Append(AdvertLineEnd);
                }
                if (!string.IsNullOrEmpty(accountId))
                {
                    resultBuilder.Append(AdvertAccountTitle).Append(HttpUtility.HtmlEncode(accountId)).Append(AdvertLineEnd);
                    if (chatItem != null)
                    {
                        chatItem.TencentTGInfo.ChannelAccountId = accountId;
                        chatItem.TencentTGInfo.TencentAduserid = accountId;
                    }
                }
                resultBuilder.Append(AdvertInfoEnd);
                // Example: a URL with cpid=7&ad=shoes, not a landing page, viewed by an admin,
                // yields the wrapper div and title 非点击推广, then 推广端口：广告推广<br>推广关键词：shoes<br>, then
                // </p></div>.
                result = resultBuilder.ToString();
            }
            catch
            {
                // Any failure returns an empty string and discards partial output, but chat item
                // fields already written stay set.
                result = string.Empty;
            }
            return result;
        }
        /// <summary>
        /// 获取腾讯推广访客的来源名称
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="isLandingPage"></param>
        /// <returns></returns>
        public static string GetTGVisitorSourceName(string sourceType, bool isLandingPage)
        {
            string visitorType = string.Empty;
            try
            {
                // Reception maps to 落地页面 or 非点击推广 depending on isLandingPage, tel maps to 广告推广
                // whatever isLandingPage is, and any other value, including null, maps to an empty
                // string.
                bool isReceptionType = sourceType == TGSourceTypeReception;
                bool isTeleType = sourceType == TGSourceTypeTel;
                if (isReceptionType)
                {
                    if (isLandingPage)
                    {
                        visitorType = "落地页面";
                    }
                    else
                    {
                        visitorType = "非点击推广";
                    }
                }
                else
                {
                    if (isTeleType)
                    {
                        visitorType = "广告推广";
                    }
                    else
                    {
                        visitorType = string.Empty;
                    }
                }
            }
            catch
            {
                visitorType = string.Empty;
            }
            return visitorType;
        }
    }
}
