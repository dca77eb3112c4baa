/*
 * Helpers that turn Bilibili promotion chat data into text and HTML the client can show. There are
 * three groups: one reads visitor and agent message payloads that may be JSON, one builds an HTML
 * block from a visitor's landing URL parameters, and one masks or strips that HTML afterwards.
 * Visitor-type checks are driven by the BILI_ prefix on session or visitor ids, or by the chat's
 * AppType. The HTML builder and the masker both use operator purview check k50 to decide whether
 * search words and keywords show or become "***". Most methods catch every exception and return a
 * fallback rather than throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using System.Data.SqlTypes;


namespace EllaTec.Codes.Common
{
    /// <summary>
    /// B站推广任务hmtl-ui客户端数据处理工具类【推广王】
    /// 从AutomaticSilentFileSwtUtil中抽取
    /// </summary>
    public class BilibiliAdvertUtil
    {
        /// <summary>
        /// 是否打开b站推广任务静默群输入状态功能
        /// </summary>
        public static bool IsOpenSyncInputStateToBilibiliAdvert = true;
        

        /// <summary>
        /// B站推广访客标识id前缀
        /// Data:2026-02-13
        /// </summary>
        public const string BilibiliAdvertTGVisitorIdentityPrefix = "BILI_";
        /// <summary>
        /// 是否支持推广王智能咨询语义替换关键词
        /// </summary>
        public static bool isOpenReplaceZNZXKeyWord = true;
        //用于系统页面提示的分割符
        //智能咨询数据的分割符字符，用于展示，与电商平台同步
        public static char CurrentBilibiliAdvertTGInfoSplit = (char)26;
        /// <summary>
        /// 【推广王】是否支持腾讯广告访客智能咨询功能
        /// </summary>
        public static bool isSupportToTXAdvertTGZNZXVoice = false;//后降级为false

        /// <summary>
        /// 静默文件发送图片样式
        /// </summary>
        public const string ImgStyle = "min-height: 100px; max-height: 300px;min-width: 100px; max-width: 300px;border:none;";

        /// <summary>
        /// 是否支持推广王修改关键词功能
        /// </summary>
        public static bool isOpenReplaceSWTZXKeyWord = true;
        /// <summary>
        /// 统一b站机器人代发消息的操作人名称
        /// Data:2026-02-13
        /// </summary>
        public static string BilibiliRobotAutoMsgName = "智能助理：";
        /// <summary>
        /// 智能咨询后续附上消息的分割字符串，方便正则
        /// </summary>
        public const string BilibiliTGZNZXInfoSplit = "|||||";
        /// <summary>
        /// 是否打开b站客户端回调获取访客最近的位置数据的功能 Data:2026-01-12
        /// </summary>
        public static bool IsOpenUpdateLocationUseBilibiliDataFlag_Bilibili = true;
        /// <summary>
        /// 通知客户端回调位置的指令，和微信的地理位置指令需要区分开
        /// </summary>
        public static string UpdateLocationUseBilibiliDataInstruction = "B_3_B_6_004";

        /// <summary>
        /// b站对接第三方时，假如返回的是list<子集>时，需要转成json字符串，处理方案，这里记录处理的方案
        /// 1：表示存储的是原字符串
        /// 2：表示被转成了json字符串，取出来的时候需要只拿【content】字段的内容
        /// </summary>
        public static int moreVisitDealBilibiliTGInfoType = 1;//暂时用不到，仅作为保存位置的介质

        #region 处理访客标识转成可读，可接收数据的格式

        /// <summary>
        /// 获取b站推广任务的访客信息内容 Data:2026-03-03
        /// </summary>
        /// <param name="isHistoryUse">1、如果标记为追发历史咨询记录时，传true值。</param>
        /// <param name="visitorMsgSource"></param>
        /// <param name="isJsonData"></param>
        /// <returns></returns>
        public static string GetVisitorContentInfo(bool isHistoryUse, string visitorMsgSource, ref bool isJsonData)
        {
            // The raw input is the fallback result for empty input, non-JSON input and any
            // exception, so callers always get a displayable string back.
            var visitorMsg = visitorMsgSource;//默认先赋值为原先的信息
            isJsonData = false;
            try
            {
                if (string.IsNullOrEmpty(visitorMsgSource))
                {
                    return visitorMsg;
                }

                // A null or empty JObject is taken to mean the text is not JSON, and it is
                // returned as-is with isJsonData false.
                Newtonsoft.Json.Linq.JObject JsonInfo = BelnoRix.ToJObject(visitorMsgSource, false);
                if (JsonInfo == null || JsonInfo.Count <= 0)
                {
                    isJsonData = false;
                    return visitorMsg;
                }
                // isJsonData is set before the fields are read, so it stays true even if a later
                // step throws and the catch returns a partly processed value.
                isJsonData = true;

                // If the JSON has no "link" key, visitorMsg keeps the whole raw JSON string, and
                // the image branch below would wrap that string instead.
                if (JsonInfo.ContainsKey("link"))
                {
                    visitorMsg = BelnoRix.ToObjectString(JsonInfo["link"]);
                }
                // kind defaults to 1, plain text. Only an "image" value of 2 turns the link into
                // an image, and any other value leaves the link as text.
                int kind = 1;
                if (JsonInfo.ContainsKey("image")) //发送图片
                {
                    kind = BelnoRix.ToInt(JsonInfo["image"]);
                }
                if (kind == 2 && !string.IsNullOrEmpty(visitorMsg))
                {
                    // Live display passes the link through the TGSendContent format string.
                    // History replay instead embeds an img tag sized by ImgStyle. For example,
                    // with {"link":"u","image":2} and isHistoryUse true, the result is <img
                    // src="u" style="min-height: 100px; ..."/>.
                    var p = (isHistoryUse == false);
                    if (p)
                    {
                        visitorMsg = string.Format(LrLanguageUtil.TGSendContent, visitorMsg);
                    }
                    else
                    {
                        visitorMsg = string.Format("<img src=\"{0}\" style=\"{1}\" />", visitorMsg, ImgStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetBilibiliTGSWTChatExplanInfo->error:");
            }
            return visitorMsg;
        }

        /// <summary>
        /// 获取客服消息内容
        /// </summary>
        /// <param name="isHistoryUse">1、如果标记为追发历史咨询记录时，传true值。</param>
        /// <param name="kfMsgSource"></param>
        /// <param name="kind"></param>
        /// <param name="msgtext"></param>
        /// <param name="kfname">返回值不为空则需覆盖，否则无需赋值</param>
        /// <param name="isJsonData"></param>
        public static void GetKFContentInfo(bool isHistoryUse, string kfMsgSource, ref int kind, ref string msgtext, ref string kfname, ref bool isJsonData)
        {
            // The outputs are reset before any check. An empty or non-JSON payload therefore
            // returns kind 31, the raw text, an empty kfname and isJsonData false.
            kind = 31;
            msgtext = kfMsgSource;
            kfname = string.Empty;
            isJsonData = false;
            
            try
            {
                if (string.IsNullOrEmpty(kfMsgSource))
                {
                    return;
                }
                Newtonsoft.Json.Linq.JObject JsonInfo = BelnoRix.ToJObject(kfMsgSource, false);
                if (JsonInfo == null || JsonInfo.Count <= 0)
                {
                    isJsonData = false;
                    return;
                }
                isJsonData = true;

                int imageKind = 1;
                if (JsonInfo.ContainsKey("image")) //发送图片
                {
                    imageKind = BelnoRix.ToInt(JsonInfo["image"]);
                }
                // Only "type" 0 and 2 are mapped. Type 2 gives kind 3 and is the only case that
                // reads "kfname". Any other type, or no "type" key, leaves kind at 31.
                if (JsonInfo.ContainsKey("type"))
                {
                    int msgType = BelnoRix.ToInt(JsonInfo["type"]);
                    if (msgType == 0)
                    {
                        kind = 31;
                    }
                    else if (msgType == 2)
                    {
                        kind = 3;
                        if (JsonInfo.ContainsKey("kfname"))
                        {
                            kfname = BelnoRix.ToObjectString(JsonInfo["kfname"]);
                        }
                    }
                }
                // As with visitor messages, a missing "link" leaves msgtext as the raw JSON text.
                if (JsonInfo.ContainsKey("link"))
                {
                    msgtext = BelnoRix.ToObjectString(JsonInfo["link"]);
                }
                // For example, {"type":2,"kfname":"A","link":"u","image":2} in live use gives kind
                // 3, kfname "A", and msgtext equal to TGSendContent formatted with "u".
                if (imageKind == 2 && !string.IsNullOrEmpty(msgtext))
                {
                    var p = (isHistoryUse == false);
                    if (p)
                    {
                        msgtext = string.Format(LrLanguageUtil.TGSendContent, msgtext);
                    }
                    else
                    {
                        msgtext = string.Format("<img src=\"{0}\" style=\"{1}\" />", msgtext, ImgStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetBilibiliTGSWTChatExplanInfo->error:");
            }


            return;
        }

        #endregion

        #region 推广王智能咨询数据判断
        /// <summary>
        /// 检查关键词是否需要处理，用于推广王智能咨询功能
        /// 返回为true表示需要处理
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static bool CheckIsNeedDealKeyWordByBilibiliInfo(string keyword)
        {
            bool flag = false;
            try
            {
                // True for a null or empty keyword, for one of three exact placeholder values, or
                // when the text contains the portal marker. Matching is ordinal and
                // case-sensitive, so "x/ZYZXorderportal?y" matches but a lower-case variant does
                // not.
                if (string.IsNullOrEmpty(keyword) || keyword == "fset01.aspx" || keyword == "未设置关键词"
                    || keyword == "AsCommonHandler" || keyword.Contains("ZYZXorderportal"))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 判断是否是推广访客
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor(string cid, string sid)
        {
            var result = false;
            try
            {
                // The visitor counts as promoted when cid starts with BILI_, with sid checked only
                // when cid does not. A null or empty id is skipped, not treated as a match.
                if (!string.IsNullOrEmpty(cid) && cid.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
                {
                    result = true;
                }
                else if (!string.IsNullOrEmpty(sid) && sid.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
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
        /// 判断是否是腾讯广告访客-推广王记录到线索管理需要使用的判断-智能咨询
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor_ZNZX(string cid, string sid)
        {
            var result = false;
            try
            {
                // Same prefix test as IsTXAdvertVisitor, applied to cid first and then sid.
                if (!string.IsNullOrEmpty(cid) && cid.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
                {
                    result = true;
                }
                else if (!string.IsNullOrEmpty(sid) && sid.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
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
        /// 百度联盟，浏览器访客咨询
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static bool IsTXAdvertVisitor_SWTChat(ModChatItem chatItem)
        {
            var result = false;
            try
            {
                // Only chats whose AppType is QQAdvert return true. A null chatItem returns false.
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
        /// b站智能咨询的访客 转接会话后，可发送智能咨询数据
        /// </summary>
        /// <param name="chatItem"></param>
        public static bool IsBilibiliAdvertVisitor_ZNZX(ModChatItem chatItem)
        {
            var result = false;
            try
            {
                if (chatItem != null)
                {
                    // The session id prefix is tested first. Each later test runs only while
                    // result is still false.
                    if (chatItem.SessionID != null && chatItem.SessionID.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
                    {
                        result = true;
                    }
                    if (!result)
                    {
                        // An exception thrown by any of these reads is swallowed by the catch. The
                        // method then returns false unless an earlier test had already set result
                        // to true.
                        var visitorId = chatItem.SwtVisitorInfo.VisitorID;
                        if (visitorId != null && visitorId.StartsWith(BilibiliAdvertTGVisitorIdentityPrefix))
                        {
                            result = true;
                        }
                    }
                    // The last test matches Bilibili chats whose promotion info records the
                    // intelligent-consult chat source, even when neither id carries the BILI_
                    // prefix.
                    if (!result && chatItem.AppType == EnumAppType.Bilibili
                        && chatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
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
        #endregion

        #region b站会话：获取b站的访客客服消息示例方法

        /// <summary>
        /// 获取b站的访客信息对客户端的示例描述 Data:2025-12-11
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="pageUrl"></param>
        /// <param name="queryKey"></param>
        /// <param name="isLandingPage"></param>
        /// <param name="refQueryWord"></param>
        /// <param name="refKeyWord"></param>
        /// <returns></returns>
        public static string GetBilibiliTGSWTChatExplanInfo(string siteid, string userid, string pageUrl, string queryKey, bool isLandingPage, ref string refQueryWord, ref string refKeyWord, bool isHistory = false, string sessionId = null)
        {
            // The ref outputs are cleared first, so an early return hands back empty search word
            // and keyword along with the empty HTML.
            string msg = string.Empty;
            refQueryWord = string.Empty;
            refKeyWord = string.Empty;
            // Both lookups happen outside the try. chatItem is optional: when it is null, the HTML
            // is still built but no promotion fields are written back.
            var swtTask = AsApplication.SwtTaskList.Get(siteid, userid);
            var chatItem = AsApplication.ChatList.GetChatItem(sessionId);
            try
            {
                if (string.IsNullOrEmpty(pageUrl))
                {
                    return msg;
                }
                // The whole URL is decoded once here, and the extracted parameter values are
                // decoded again below. This handles values that arrive encoded twice.
                pageUrl = System.Web.HttpUtility.UrlDecode(pageUrl);

                //根据链接参数区分访客来源
                var sourceType = string.Empty;
                // Without click_id or ad_track_key the URL is not a Bilibili advert visit, and the
                // method returns an empty string.
                if (pageUrl.Contains("click_id=") || pageUrl.Contains("ad_track_key="))
                {
                    var homePageParam = string.Empty;
                    var landingPageParam = string.Empty;
                    if (pageUrl.Contains("click_id="))
                    {
                        homePageParam = StringUtil.GetUrlParam(pageUrl, "click_id");
                    }
                    if (pageUrl.Contains("ad_track_key="))
                    {
                        landingPageParam = StringUtil.GetUrlParam(pageUrl, "ad_track_key");
                    }
                    // click_id takes precedence: a URL carrying both click_id and ad_track_key is
                    // classed as a homepage visit, not a landing-page visit.
                    if (!string.IsNullOrEmpty(homePageParam))
                    {
                        sourceType = "advertiser_visit_custom_service";
                    }
                    else if (!string.IsNullOrEmpty(landingPageParam))
                    {
                        sourceType = "advertiser_visit_custom_service_landing";
                    }
                }
                if (string.IsNullOrEmpty(sourceType))
                {
                    return msg;
                }

                string queryWord = string.Empty;
                string keyword = string.Empty;
                string adcid = string.Empty;
                string adid = string.Empty;

                if (pageUrl.Contains("qw="))
                {
                    queryWord = System.Web.HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "qw"));
                }
                // queryKey is used only when the URL has no "qw" value, and it is decoded twice.
                // For example, "%25E4" becomes "%E4" after the first decode and the byte E4 after
                // the second.
                if (string.IsNullOrEmpty(queryWord) && !string.IsNullOrEmpty(queryKey))
                {
                    queryWord = System.Web.HttpUtility.UrlDecode(queryKey);
                    queryWord = System.Web.HttpUtility.UrlDecode(queryWord);
                }
                if (pageUrl.Contains("keyword="))
                {
                    keyword = System.Web.HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "keyword"));
                }
                if (pageUrl.Contains("ad_cid="))
                {
                    adcid = System.Web.HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "ad_cid"));
                }
                if (pageUrl.Contains("ad_id="))
                {
                    adid = System.Web.HttpUtility.UrlDecode(StringUtil.GetUrlParam(pageUrl, "ad_id"));
                }
                // The caller receives the real search word and keyword even when the operator may
                // not see them in the HTML.
                refQueryWord = queryWord;
                refKeyWord = keyword;

                //是否可查看搜索词和关键词
                bool isShowAdvertInfo = false;
                // History views always show the advert words. Live views show them to admins, or
                // to operators for whom the k50 purview check returns false.
                if (isHistory)
                {
                    isShowAdvertInfo = true;
                }
                else
                {
                    isShowAdvertInfo = swtTask.IsAdmin || !SwtPurviewUtil.CheckOperatorPurview(swtTask, EnumOperatorPurview.k50);
                }

                // isLandingPage controls only the div class and the header label. The channel line
                // below depends on sourceType, so the two can disagree.
                StringBuilder sb1 = new StringBuilder();
                if (isLandingPage)
                {
                    sb1.Append("<div class=\"landing\">");
                }
                else
                {
                    sb1.Append("<div>");
                }
                // The header line matches GetTGVisitorSourceName for the homepage source: the
                // landing resource string or the fixed homepage literal.
                sb1.Append("<b>" + StRes._AilibliAdvertTG__10144 + "：");
                if (isLandingPage)
                {
                    sb1.Append(StRes._AilibliAdvertTG__10147);
                }
                else
                {
                    sb1.Append("动态变现-广告主主页");
                }
                sb1.Append("</b>");
                sb1.Append("<br />");

                // The channel label written into the HTML is also stored on the chat's promotion
                // info as ChannelType.
                if (sourceType == "advertiser_visit_custom_service")
                {
                    sb1.Append(StRes._AilibliAdvertTG__10145 + "：").Append("广告主主页").Append("<br />");
                    if (chatItem != null)
                    {
                        chatItem.BilibiliTGInfo.ChannelType = "广告主主页";
                    }
                }
                else if (sourceType == "advertiser_visit_custom_service_landing")
                {
                    sb1.Append(StRes._AilibliAdvertTG__10145 + "：").Append("广告着陆页").Append("<br />");
                    if (chatItem != null)
                    {
                        chatItem.BilibiliTGInfo.ChannelType = "广告着陆页";
                    }
                }
                else
                {
                    sb1.Append(StRes._AilibliAdvertTG__10145 + "：").Append("未知").Append("<br />");
                }

                // Shown words are HTML-encoded before insertion and are also copied onto the chat
                // as both the channel field and the Bilibili-specific field.
                if (isShowAdvertInfo)
                {
                    if (!string.IsNullOrEmpty(queryWord))
                    {
                        sb1.Append(StRes._AilibliAdvertTG__10066 + "：").Append(System.Web.HttpUtility.HtmlEncode(queryWord)).Append("<br />");
                        if (chatItem != null)
                        {
                            chatItem.BilibiliTGInfo.ChannelSearchKey = queryWord;
                            chatItem.BilibiliTGInfo.BilibiliQueryKeyWord = queryWord;
                        }
                    }
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        sb1.Append(StRes._AilibliAdvertTG__10067 + "：").Append(System.Web.HttpUtility.HtmlEncode(keyword)).Append("<br />");
                        if (chatItem != null)
                        {
                            chatItem.BilibiliTGInfo.ChannelBuyKey = keyword;
                            chatItem.BilibiliTGInfo.BilibiliBuyKeyWord = keyword;
                        }
                    }
                }
                else
                {
                    // When words are hidden, only the "***" placeholder is emitted and nothing is
                    // written to chatItem. This keeps the real values off the chat record.
                    if (!string.IsNullOrEmpty(queryWord))
                    {
                        sb1.Append(StRes._AilibliAdvertTG__10066 + "：").Append("***").Append("<br />");
                    }
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        sb1.Append(StRes._AilibliAdvertTG__10067 + "：").Append("***").Append("<br />");
                    }
                }

                // Advert ids are appended whatever the operator's purview. MaskAdvertInfoByPurview
                // is the step that can hide such a line later.
                if (!string.IsNullOrEmpty(adcid))
                {
                    sb1.Append(StRes._AilibliAdvertTG__10142 + "：").Append(System.Web.HttpUtility.HtmlEncode(adcid)).Append("<br />");
                }
                // The ADID value fills both ChannelAccountId and BilibiliAduserid on the chat.
                if (!string.IsNullOrEmpty(adid))
                {
                    sb1.Append("ADID：").Append(System.Web.HttpUtility.HtmlEncode(adid)).Append("<br />");
                    if (chatItem != null)
                    {
                        chatItem.BilibiliTGInfo.ChannelAccountId = adid;
                        chatItem.BilibiliTGInfo.BilibiliAduserid = adid;
                    }
                }
                sb1.Append("</div>");
                msg = sb1.ToString();
            }
            catch
            {
                msg = string.Empty;
            }
            return msg;
        }
        #endregion

        #region 工具方法

        /// <summary>
        /// 将获取的数据进行移除双引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string RemoveDoubleQuotes(object value)
        {
            try
            {
                // Removes every double-quote character. A null value makes Regex.Replace throw,
                // and the catch then returns null.
                value = Regex.Replace((string)value, "\"", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return ((string)value);
            }
            return ((string)value);
        }

        /// <summary>
        /// 根据操作员权限隐藏推广信息中的对应数据
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userId"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static string MaskAdvertInfoByPurview(object siteId, object userId, object content)
        {
            string result;
            try
            {
                // No task entry for the site and user, or an admin task, means nothing is masked.
                ModSwtPoolSyncItem siteItem = AsApplication.SwtTaskList.Get((string)siteId, (string)userId);
                if (siteItem == null || siteItem.IsAdmin)
                {
                    return (string)content;
                }
                // A true result from CheckOperatorPurview hides the item. k29 governs the id line
                // and k50 the search word and keyword lines. If both checks pass, the content is
                // returned untouched.
                bool isShowAidInfo = !SwtPurviewUtil.CheckOperatorPurview(siteItem, EnumOperatorPurview.k29);
                bool isShowKeyWordInfo = !SwtPurviewUtil.CheckOperatorPurview(siteItem, EnumOperatorPurview.k50);
                if (isShowAidInfo && isShowKeyWordInfo)
                {
                    return (string)content;
                }

                // Splitting on '>' makes each "<br />" line end in "<br /". For example,
                // "<b>x</b><br />L：123<br />" yields the segment "L：123<br /", which gives the
                // line text "L：123".
                string[] lines = ((string)content).Split(new char[] { '>' });
                if (lines.Length == 0)
                {
                    return (string)content;
                }

                string aidLabel = StRes._AilibliAdvertTG__10140 + "：";
                string aidLine = string.Empty;
                string queryWordLabel = StRes._AilibliAdvertTG__10066 + "：";
                string queryWordLine = string.Empty;
                string keywordLabel = StRes._AilibliAdvertTG__10067 + "：";
                string keywordLine = string.Empty;
                // Only the first segment matching each label is captured. The later string Replace
                // still rewrites every occurrence of that exact text in the content.
                foreach (string line in lines)
                {
                    if (line.Contains(aidLabel) && line.EndsWith("<br /"))
                    {
                        if (string.IsNullOrEmpty(aidLine))
                        {
                            aidLine = line.Replace("<br /", "");
                        }
                    }
                    else if (line.Contains(queryWordLabel) && line.EndsWith("<br /"))
                    {
                        if (string.IsNullOrEmpty(queryWordLine))
                        {
                            queryWordLine = line.Replace("<br /", "");
                        }
                    }
                    else if (line.Contains(keywordLabel) && line.EndsWith("<br /"))
                    {
                        if (string.IsNullOrEmpty(keywordLine))
                        {
                            keywordLine = line.Replace("<br /", "");
                        }
                    }
                }

                // The captured line, label plus value, is replaced by the label plus "***". For
                // example, "L：123" becomes "L：***", and the surrounding tags are kept.
                if (!isShowAidInfo && !string.IsNullOrEmpty(aidLine))
                {
                    content = ((string)content).Replace(aidLine, aidLabel + "***");
                }
                // Search word and keyword are masked together under the single k50 purview, as in
                // GetBilibiliTGSWTChatExplanInfo.
                if (!isShowKeyWordInfo)
                {
                    if (!string.IsNullOrEmpty(queryWordLine))
                    {
                        content = ((string)content).Replace(queryWordLine, queryWordLabel + "***");
                    }
                    if (!string.IsNullOrEmpty(keywordLine))
                    {
                        content = ((string)content).Replace(keywordLine, keywordLabel + "***");
                    }
                }
                result = (string)content;
            }
            catch
            {
                result = (string)content;
            }

            return result;
        }

        /// <summary>
        /// 去除文本中的html标签及转义字符
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        internal static string CleanHtmlText(object source)
        {
            string text = string.Empty;
            try
            {
                // Null or empty input returns an empty string, not null.
                if (string.IsNullOrEmpty((string)source))
                {
                    return text;
                }
                text = (string)source;
                // Script blocks are removed before the generic tag strip, so script bodies do not
                // survive as text.
                text = Regex.Replace(text, "<script[^>]*?>.*?</script>", "");
                // br tags become line breaks first so that adjacent words are not glued by the tag
                // strip. The breaks are later removed anyway along with all spaces.
                text = Regex.Replace(text, "<br\\s*/?>", "\r\n", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "&nbsp;", " ", RegexOptions.IgnoreCase);
                // &lt; and &gt; are decoded before tags are stripped, so escaped markup such as
                // "&lt;b&gt;" becomes "<b>" and is then removed as a tag.
                text = Regex.Replace(text, "&lt;", "<", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "&gt;", ">", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "<[^>]*>", "", RegexOptions.IgnoreCase);
                // Any remaining named entity, for example "&amp;", is dropped entirely rather than
                // decoded.
                text = Regex.Replace(text, "&[a-z]+;", "", RegexOptions.IgnoreCase);
                // All line breaks and spaces are removed, then any stray angle brackets left over.
                // For example, "a&nbsp;b<br/>c" ends as "abc".
                text = text.Replace("\r\n", "").Replace(" ", "");
                text = text.Replace("<", "").Replace(">", "");
            }
            catch
            {
                text = (string)source;
            }
            return text;
        }
        #endregion

        #region 访客来源

        /// <summary>
        /// 根据b站访客过来的sourceType 取出对应的描述，存储时需要
        /// advertiser_visit_custom_service 广告主页对话 动态变现账号进线页面
        /// advertiser_visit_custom_service_landing 广告着陆页-电销
        /// 动态变现账号客服需要进行兼容处理
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="isLandingPage"></param>
        /// <returns></returns>
        public static string GetTGVisitorSourceName(string sourceType, bool isLandingPage)
        {
            var result = string.Empty;
            try
            {
                // The homepage source maps to the landing-page resource when isLandingPage is
                // true, or to the fixed homepage literal otherwise.
                if (sourceType == "advertiser_visit_custom_service")
                {
                    if (isLandingPage)
                    {
                        result = StRes._AilibliAdvertTG__10147;
                    }
                    else
                    {
                        result = "动态变现-广告主主页";//动态变现-广告主主页未添加到多语言中
                    }
                }
                else if (sourceType == "advertiser_visit_custom_service_landing")
                {
                    // The landing source uses its own resource and ignores isLandingPage. Any
                    // other sourceType, including null, yields an empty string.
                    result = StRes._AilibliAdvertTG__10148;
                }
                else
                {
                    result = string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
            return result;
        }
        #endregion

    }
}
