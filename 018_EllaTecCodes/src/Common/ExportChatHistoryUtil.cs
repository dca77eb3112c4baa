/*
 * Turns one chat session into a standalone HTML file by filling in an HTML template read from the
 * Template folder under the application's startup path. ExportChatHistory copies the template line
 * by line and swaps each line holding a placeholder token for generated markup: the visitor's
 * display name, one bubble per chat message, a block of customer details and a list of visitor
 * tracks. Message content is first rewritten per message type and then per app type, and the
 * message source then decides which bubble layout is used. BuildLabelItem, BuildLinkItem and
 * BuildTrackItem produce the single rows of the details and track lists, and each returns an empty
 * string for empty input so that blank fields drop out.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 导出聊天记录工具类
    /// </summary>
    public static class ExportChatHistoryUtil
    {
        /// <summary>
        /// Returns true only once the finished document has been written to fileName; any exception
        /// along the way is caught below, so the method then returns false with the exception
        /// message in errormsg and nothing is thrown to the caller.
        /// </summary>
        public static bool ExportChatHistory(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string fileName, out string errormsg)
        {
            // The out parameter is set first so it holds a value on the success path, where it
            // stays empty.
            errormsg = "";
            var result = false;
            try
            {
                // A missing template throws here and ends in the outer catch, so the caller gets
                // false and this message instead of a file-not-found exception.
                var templateFilePath = Application.StartupPath + "\\Template\\ExportChatHistoryBrowserHtmlTemplate.html";
                if (!File.Exists(templateFilePath)) throw new Exception("模板文件不存在!");

                var sb = new StringBuilder();
                // The template is read as separate lines, so a placeholder is only found when it
                // sits within one line; each line is appended again with AppendLine, so line
                // endings follow Environment.NewLine.
                var lines = File.ReadAllLines(templateFilePath);
                foreach (var line in lines)
                {
                    // Only the first matching branch runs for a line, so a line holding two
                    // placeholders is handled for the first one tested. This branch keeps the rest
                    // of the line and replaces just the token, but the other placeholder branches
                    // drop the template line entirely and emit only generated markup.
                    if (line.Contains("@MyZoosName"))
                    {
                        // The visitor's name is HTML-encoded before insertion, and the fixed
                        // suffix is appended after it.
                        var aline = line.Replace("@MyZoosName", System.Web.HttpUtility.HtmlEncode(chatItem.SwtVisitorInfo.CName) + "网站");
                        sb.AppendLine(aline);
                    }
                    else if (line.Contains("@LiGroupItemMsgHtml"))
                    {
                        // Messages are rendered in the order the list returns them; each one
                        // either goes through the citation path or through the content rewrite and
                        // bubble steps in the else branch.
                        var msgs = chatItem.MsgList.GetList();
                        foreach (var itemMsg in msgs)
                        {
                            //处理引用消息
                            if (itemMsg.MsgKind == 31 && itemMsg.MsgType == EnumMsgType.CiteMsg)
                            {
                                // Any parse or lookup failure in a citation message is swallowed
                                // here, so one malformed message is skipped without aborting the
                                // whole export.
                                try
                                {
                                    // A citation message with empty content produces no output at
                                    // all.
                                    var isExistsOldData = !string.IsNullOrEmpty(itemMsg.MsgContent);
                                    if (isExistsOldData)
                                    {
                                        var obj = JObject.Parse(itemMsg.MsgContent);
                                        string name, content, quote;
                                        // Each of the three fields falls back to an empty string
                                        // when the key is absent or holds a null value, so the
                                        // checks below only have to test for empty.
                                        if (obj["title"] == null) name = string.Empty;
                                        else name = obj["title"].Value<string>() ?? string.Empty;

                                        if (obj["content"] == null) content = string.Empty;
                                        else content = obj["content"].Value<string>() ?? string.Empty;

                                        if (obj["quote"] == null) quote = string.Empty;
                                        else quote = obj["quote"].Value<string>() ?? string.Empty;

                                        // The citation is rendered only when both title and quote
                                        // are present, and the helper is given the builder itself,
                                        // so it appends its own markup; content may be empty.
                                        if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(quote))
                                            CheckDataUtil.DealVisitorMsgCiteMsgInfo(sb, name, content, quote);
                                    }
                                }
                                catch { }
                            }
                            else
                            {
                                // msgContent starts as the stored raw content and is then
                                // overwritten in stages: first by message type, then by app type,
                                // and the result of each stage feeds the next.
                                var msgContent = itemMsg.MsgContent;

                                #region 处理特殊消息类型的表现形式
                                // Most listed types are replaced by a fixed bracketed label;
                                // Subscribe, Unsubscribe and any type not listed keep their raw
                                // content.
                                switch (itemMsg.MsgType)
                                {
                                    case EnumMsgType.Voice:
                                    case EnumMsgType.WeiboVoice:
                                        msgContent = "【语音消息】";
                                        break;
                                    case EnumMsgType.WeiboImage:
                                        msgContent = "【图片消息】";
                                        break;
                                    // An image whose JSON holds a non-empty Base64 field becomes
                                    // the label followed by a data-URI fragment; when ToJObject
                                    // yields null the raw content is kept, and any exception falls
                                    // back to the bare label.
                                    case EnumMsgType.Image:
                                        try
                                        {
                                            var json = msgContent.ToJObject(false);
                                            if (json is null) break;
                                            if (json["Base64"].ToObjectString().IsNotEmpty())
                                                msgContent = "【图片消息】src='data:image/png;base64," + json["Base64"].ToObjectString() + "'";
                                        }
                                        catch
                                        {
                                            msgContent = "【图片消息】";
                                        }
                                        break;
                                    case EnumMsgType.Video:
                                        msgContent = "【视频消息】";
                                        break;
                                    case EnumMsgType.ImageText:
                                        msgContent = "【图文消息】";
                                        break;
                                    case EnumMsgType.ClickMenu:
                                        msgContent = "【双击菜单】";
                                        break;
                                    case EnumMsgType.Location:
                                        msgContent = "【地理位置】";
                                        break;
                                    case EnumMsgType.File:
                                        msgContent = "【文件消息】";
                                        break;
                                    // These two cases change nothing and leave the raw content as
                                    // it is.
                                    case EnumMsgType.Subscribe:
                                        break;
                                    case EnumMsgType.Unsubscribe:
                                        break;
                                }
                                #endregion

                                #region 按平台类型内容替换某一部分

                                #region 微博
                                // This step runs after the type switch, so it parses whatever that
                                // switch left behind; when the result is a JSON object, its "text"
                                // field replaces the content.
                                if (chatItem.AppType == EnumAppType.WB)
                                {
                                    var json = msgContent.ToJObject(false);
                                    if (json != null)
                                    {
                                        msgContent = json["text"].ToObjectString();
                                    }
                                    // System messages of this app type are moved to the Operator
                                    // source, so they are drawn as operator bubbles below rather
                                    // than as system lines.
                                    if (itemMsg.MsgSource == EnumMsgSource.System)
                                    {
                                        itemMsg.MsgSource = EnumMsgSource.Operator;
                                    }
                                }
                                #endregion

                                #region 微信
                                else if (chatItem.AppType == EnumAppType.WeChat)
                                {
                                    JObject msgObj = null;
                                    // Only Emoji-type messages are parsed here; other message
                                    // types of this app type keep the content from the type
                                    // switch.
                                    if (EnumMsgType.Emoji == itemMsg.MsgType)
                                        msgObj = msgContent.ToJObject(false);
                                    if (msgObj is not null)
                                    {
                                        // EmojiType 0 sets the operator name that the Operator
                                        // bubble later shows as its header.
                                        if (msgObj["EmojiType"].ToInt() == 0)
                                        {
                                            itemMsg.MsgOperator = "微信表情[大白]";
                                        }
                                        // The URL is lower-cased before matching, so the case
                                        // labels must be lower-case. Some labels have no leading
                                        // slash and match only values stored without one, and an
                                        // unmatched URL leaves the raw JSON as the content.
                                        var imgurl = msgObj["EmojiUrl"].ToObjectString().ToLower();
                                        switch (imgurl)
                                        {
                                            // Face codes in the "text" field are turned into HTML
                                            // first, and the result is then passed through
                                            // GetShowLastMsg.
                                            case "text":
                                                msgContent = WXFaceHelper.ReplaceWXFaceToHtml(msgObj["text"].ToObjectString(), true);
                                                msgContent = StringUtil.GetShowLastMsg(msgContent, true);
                                                break;
                                            // The "text" field, with one configured host swapped
                                            // for another, is placed after the image label and
                                            // data-URI prefix; any exception falls back to the
                                            // bare label.
                                            case "/resource/image/noreply/web/no_consulting.png?bu=27776":
                                                try
                                                {
                                                    msgContent = "【图片消息】src='data:image/png;base64," + msgObj["text"].ToObjectString().Replace(SystemPara.SWT_WXBIZ_SERVER_HOSTMoni, SystemPara.SWT_WXBIZ_SERVER_HOST) + "'";
                                                }
                                                catch
                                                {
                                                    msgContent = "【图片消息】";
                                                }
                                                break;
                                            // The content is parsed again, and its "text" field is
                                            // itself parsed as nested JSON to get a title; if
                                            // either level fails to parse, only the label is
                                            // shown.
                                            case "/resource/image/noreply/web/no_consult_2.png?bu=27776":
                                                {
                                                    var newsObj = msgContent.ToJObject(false);
                                                    JObject innerObj = null;
                                                    if (newsObj is not null)
                                                        innerObj = newsObj["text"].ToObjectString().ToJObject(false);
                                                    if (innerObj is not null)
                                                        msgContent = "【图文消息】" + innerObj["title"].ToObjectString();
                                                    else
                                                        msgContent = "【图文消息】";
                                                }
                                                break;
                                            // These messages are forced to the System source so
                                            // they render as a time-stamped system line, built
                                            // from the message time, a fixed phrase and the "text"
                                            // field.
                                            case "resource/image/emoticon/web/emoticon_20.png?bu=27776":
                                            case "/resource/image/emoticon/web/emoticon_4.png?bu=27776":
                                                {
                                                    itemMsg.MsgSource = EnumMsgSource.System;
                                                    var loginObj = msgContent.ToJObject(false);
                                                    if (loginObj is not null)
                                                        msgContent = $"{BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime)}.登录.链接。{loginObj["text"].ToObjectString()}";
                                                    else
                                                        msgContent = "[登录.链接]";
                                                }
                                                break;
                                            // The remaining cases map fixed emoji URLs to fixed
                                            // bracketed labels and ignore the message's own text.
                                            case "/resource/image/noreply/blank_reply.png?bu=27776":
                                                msgContent = "【语音消息】";
                                                break;
                                            case "/resource/image/noreply/web/no_form_pc.png?bu=27776":
                                                msgContent = "【视频消息】";
                                                break;
                                            case "/resource/image/emoticon/web/emoticon_1.png?bu=27776":
                                            case "/resource/image/noreply/web/no_aioperation.png?bu=27776":
                                                msgContent = "[微信无网站接入 对接客户]";
                                                break;
                                            case "resource/image/emoticon/web/emoticon_29.png?bu=27776":
                                                msgContent = "[微信无网站接入 表单留言按钮]";
                                                break;
                                            case "/resource/image/noreply/web/no_sms.png?bu=27776":
                                            case "/resource/image/emoticon/web/emoticon_16.png?bu=27776":
                                                msgContent = "[微信无网站接入 短信提醒]";
                                                break;
                                            case "/resource/image/noreply/web/tel_consult_2.png?bu=27776":
                                                msgContent = "[客户点击在线电话咨询]";
                                                break;
                                        }
                                    }
                                }
                                #endregion

                                #endregion

                                // Messages whose content ends up empty are skipped at this point,
                                // which also applies to the Evaluate, LeaveMsg and LeaveTelephone
                                // bubbles, even though those bubbles never show the content.
                                if (msgContent.IsEmpty()) continue;
                                #region 生成气泡UI
                                // The source picks the layout; a source not tested in this chain
                                // produces no bubble at all.
                                if (itemMsg.MsgSource == EnumMsgSource.System)
                                {
                                    // The prefix test runs on a copy with leading whitespace
                                    // trimmed, but the prefix is added to the untrimmed text. For
                                    // example, "hello" becomes "[时间戳]hello", while " [时间戳]x" is
                                    // left as it is, leading space included.
                                    if (!msgContent.TrimStart(new char[0]).ToLower().StartsWith("[时间戳]")) msgContent = $"[时间戳]{msgContent}";

                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-current-byself\">",
                                    "<pre class=\"pre-message-content-title\">", msgContent, "</pre>",
                                    "</div></li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.Track)
                                {
                                    // Track lines get the same prefix rule as system lines, and
                                    // the full date and time are added in front of the content,
                                    // joined by a full-width colon.
                                    if (!msgContent.TrimStart(new char[0]).ToLower().StartsWith("[时间戳]")) msgContent = $"[时间戳]{msgContent}";

                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-current-byself\">",
                                    "<pre class=\"pre-message-content-title\">", BelnoRix.ToDateTimeFormat_YMDHMS_String(itemMsg.MsgTime),
                                    "：", msgContent,
                                    "</pre></div></li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.Visitor)
                                {
                                    // Visitor bubbles take their header name from the session's
                                    // visitor, not from the message, and show the time of day
                                    // only.
                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-message-content-titletime\">",
                                        "<pre class=\"pre-message-content-title\">", System.Web.HttpUtility.HtmlEncode(chatItem.SwtVisitorInfo.CName), "</pre> :",
                                        "<pre class=\"pre-message-content-time\">", BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime),
                                        "</pre>",
                                    "</div>",
                                    "<div class=\"div-message-content-visitor\">",
                                    "<div class=\"div-message-content-content\">",
                                    msgContent,
                                    "</div>",
                                    "</div>",
                                "</li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.Evaluate)
                                {
                                    //访客评价
                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-message-content-titletime\">",
                                        "<pre class=\"pre-message-content-title\">", System.Web.HttpUtility.HtmlEncode(chatItem.SwtVisitorInfo.CName), "</pre> :",
                                        "<pre class=\"pre-message-content-time\">", BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime),
                                        "</pre>",
                                    "</div>",
                                    "<div class=\"div-message-content-evaluate\">",
                                    "</div></li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.LeaveMsg)
                                {
                                    // LeaveMsg bubbles, like Evaluate and LeaveTelephone ones,
                                    // emit only the visitor header and an empty styled div; the
                                    // message content is not written into them.
                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-message-content-titletime\">",
                                        "<pre class=\"pre-message-content-title\">", System.Web.HttpUtility.HtmlEncode(chatItem.SwtVisitorInfo.CName), "</pre> :",
                                        "<pre class=\"pre-message-content-time\">", BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime),
                                        "</pre>",
                                    "</div>",
                                    "<div class=\"div-message-content-leavemsg\">",
                                    "</div></li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.LeaveTelephone)
                                {
                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-message-content-titletime\">",
                                        "<pre class=\"pre-message-content-title\">", System.Web.HttpUtility.HtmlEncode(chatItem.SwtVisitorInfo.CName), "</pre> :",
                                        "<pre class=\"pre-message-content-time\">", BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime),
                                        "</pre>",
                                    "</div>",
                                    "<div class=\"div-message-content-leavetelephone\">",
                                    "</div></li></ul>"}));
                                }
                                else if (itemMsg.MsgSource == EnumMsgSource.Operator)
                                {
                                    // Operator bubbles take their header name from MsgOperator,
                                    // which the Emoji handling above may have overwritten.
                                    sb.AppendLine(string.Concat(new string[]{
                                    "<ul class=\"ul-ul-content-messages chatHistoryForWindow\" data-msgid=\"", System.Web.HttpUtility.HtmlAttributeEncode(itemMsg.MsgID), "\">",
                                    "<li class=\"li-content-messages-wrapper\">",
                                    "<div class=\"div-message-content-titletime\">",
                                        "<pre class=\"pre-message-content-title\">", System.Web.HttpUtility.HtmlEncode(itemMsg.MsgOperator), "</pre> :",
                                        "<pre class=\"pre-message-content-time\">", BelnoRix.ToDateTimeFormat_HMS_String(itemMsg.MsgTime),
                                        "</pre>",
                                    "</div>",
                                    "<div class=\"div-message-content-operator\">",
                                    "<div class=\"div-message-content-content\">",
                                    msgContent,
                                    "</div>",
                                    "</div>",
                                    "</li></ul>"}));
                                }
                                #endregion
                            }
                        }
                    }
                    else if (line.Contains("@LiGroupItemOtherHtml"))
                    {
                        // The visitor JSON is built for every app type, though only the app types
                        // in the first switch group below read from it.
                        var visitorInfoJson = chatItem.GetJsonForSwtBodyChat(swtItem);
                        sb.Append("<ul class=\"ul-ul-newrecommandation-title\">"
                            + "<li class=\"li-newrecommandation-title\">客户其他信息</li>"
                            + "</ul>"
                            + "<ul class=\"ul-mulouji-info\">"
                            + "<li class=\"li-mulouji-info\">"
                            + "<a class=\"a-mulouji-info-header\">"
                            + "<div class=\"div-mulouji-info-header\">");
                        // Each row is dropped when its value is empty, so the block lists only the
                        // fields that have data; the labels are raw markup and are not encoded.
                        sb.Append(BuildLabelItem("<pre>客户ID</pre>", chatItem.AppID));
                        sb.Append(BuildLabelItem("<pre>客服</pre>", chatItem.Operator));
                        sb.Append(BuildLabelItem("<pre>访客ID</pre>", chatItem.SwtVisitorInfo.VisitorID));
                        sb.Append(BuildLabelItem("<pre>聊天开始</pre>", BelnoRix.ToDateTimeFormat_YMDHMS_String(chatItem.OpenTime)));
                        sb.Append(BuildLabelItem("<pre>客户名称</pre>", chatItem.GetCName()));
                        sb.Append(BuildLabelItem("<pre>网站上次名称</pre>", chatItem.SwtVisitorInfo.LastOName));
                        // Only the listed promotion-style app types add the extended rows; every
                        // other listed app type breaks at once, and its block keeps just the
                        // common rows above.
                        switch (chatItem.AppType)
                        {
                            case EnumAppType.SWT:
                            case EnumAppType.BDTG:
                            case EnumAppType.ByteDanceTG:
                            case EnumAppType.SouGouTG:
                            case EnumAppType.ALiOcpcTG:
                            case EnumAppType.TG360:
                                {
                                    // A value with a '|' is split into link text and address, each
                                    // URL-decoded. For example, "a%20b|c%2Fd" gives the text "a b"
                                    // and the href "c/d"; without a '|', the raw value serves as
                                    // both.
                                    var tmpPageURL = visitorInfoJson["PageURL"].ToObjectString().Split(new char[] { '|' });
                                    if (tmpPageURL.Length > 1)
                                        sb.Append(BuildLinkItem("<pre>首次受访</pre>", System.Web.HttpUtility.UrlDecode(tmpPageURL[0]), System.Web.HttpUtility.UrlDecode(tmpPageURL[1])));
                                    else
                                        sb.Append(BuildLinkItem("<pre>首次受访</pre>", visitorInfoJson["PageURL"].ToObjectString(), visitorInfoJson["PageURL"].ToObjectString()));

                                    // TalkSourceUrl follows the same split-and-decode rule as
                                    // PageURL.
                                    var tmpFristURL = visitorInfoJson["TalkSourceUrl"].ToObjectString().Split(new char[] { '|' });
                                    if (tmpFristURL.Length > 1)
                                        sb.Append(BuildLinkItem("<pre>来自网址</pre>", System.Web.HttpUtility.UrlDecode(tmpFristURL[0]), System.Web.HttpUtility.UrlDecode(tmpFristURL[1])));
                                    else
                                        sb.Append(BuildLinkItem("<pre>来自网址</pre>", visitorInfoJson["TalkSourceUrl"].ToObjectString(), visitorInfoJson["TalkSourceUrl"].ToObjectString()));

                                    // The search-term row uses FirstURL both as link text and as
                                    // address.
                                    sb.Append(BuildLinkItem("<pre>搜索词</pre>", chatItem.SwtVisitorInfo.FirstURL, chatItem.SwtVisitorInfo.FirstURL));
                                    var currentUrl = chatItem.GetCurrentUrl();
                                    sb.Append(BuildLinkItem("<pre>当前页面</pre>", currentUrl, currentUrl));
                                    sb.Append(BuildLabelItem("<pre>源访客id</pre>", visitorInfoJson["OldVisitorID"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>客服名称</pre>", visitorInfoJson["OtherOName"].ToObjectString().RemoveHtmlTag()));
                                    sb.Append(BuildLabelItem("<pre>手机号</pre>", visitorInfoJson["Phone"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>省份地区</pre>", visitorInfoJson["Area"].ToObjectString()));
                                    // Split always returns at least one element, so index 0 holds
                                    // the part before the first '|', or the whole value when there
                                    // is none.
                                    var tmpCity = visitorInfoJson["City"].ToObjectString().Split(new char[] { '|' });
                                    sb.Append(BuildLabelItem("<pre>市</pre>", BelnoRix.GetArrayValue<string>(tmpCity, 0)));
                                    sb.Append(BuildLabelItem("<pre>IP地址</pre>", visitorInfoJson["IPAddr"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>微信</pre>", visitorInfoJson["WeChatInfo"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>QQ</pre>", visitorInfoJson["QQInfo"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>头像</pre>", visitorInfoJson["Face"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>历史浏览器窗口</pre>", visitorInfoJson["PreviousOpens"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>受访页面</pre>", visitorInfoJson["PageList"].ToObjectString()));
                                    sb.Append(BuildLabelItem("<pre>网站坐席</pre>", visitorInfoJson["AcceptHistory"].ToObjectString()));
                                }
                                break;
                            // These app types get no extra rows; the common rows and the wrapper
                            // markup are still written.
                            case EnumAppType.WB:
                                break;
                            case EnumAppType.LKB:
                                break;
                            case EnumAppType.WKB:
                                break;
                            case EnumAppType.BDMA:
                                break;
                            case EnumAppType.WeChat:
                                break;
                            case EnumAppType.JQR:
                                break;
                            case EnumAppType.TouTiao:
                                break;
                            case EnumAppType.DouYin:
                                break;
                            case EnumAppType.DouYinKF:
                                break;
                            case EnumAppType.XiaoyuXiaoke:
                                break;
                        }
                        // The closing tags match the wrapper opened before the switch, so they are
                        // written on every path through it.
                        sb.Append("</div>" + "</a>" + "</li>" + "</ul>");
                    }
                    else if (line.Contains("@LiGroupItemTracksHtml"))
                    {
                        // For these two app types the track list is replaced by a fixed notice,
                        // and continue moves on to the next template line.
                        if (new System.Collections.Generic.List<EnumAppType>() { EnumAppType.WeChat, EnumAppType.DouYinKF }.Contains(chatItem.AppType))
                        {
                            sb.Append("<li class=\"li-question-title\">不支持导出</li>");
                            continue;
                        }

                        // One row is written per track entry, in collection order, and entries
                        // with empty text are dropped by BuildTrackItem.
                        foreach (var item in chatItem.SwtTrackInfos)
                            sb.Append(BuildTrackItem(item.TimeText, item.TrackText));
                    }
                    else
                    {
                        // Lines without any placeholder are copied unchanged.
                        sb.AppendLine(line);
                    }
                }

                // The whole document is written in one call, which replaces any existing file at
                // fileName.
                File.WriteAllText(fileName, sb.ToString());
                result = true;
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the caller; the full exception is handed to
                // the error log together with a fixed context string.
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "浏览器html导出聊天记录");
            }
            return result;
        }

        /// <summary>
        /// Returns a label-and-value list row, or an empty string when the value is empty. The
        /// label is inserted as given, so it can carry markup, while the value is HTML-encoded.
        /// </summary>
        private static string BuildLabelItem(string label, string value)
        {
            if (value.IsEmpty()) return "";
            return string.Concat(new string[]{
            "<li class=\"li-qc-li-xx-holder\"><pre class=\"pre-li-qc-li-xx-label\">",
            label,
            ":</pre><pre class=\"pre-li-qc-li-xx-value\">",
            System.Web.HttpUtility.HtmlEncode(value),
            "</pre></li>"});
        }

        /// <summary>
        /// Builds a label row whose value is a hyperlink that opens in a new window.
        /// </summary>
        private static string BuildLinkItem(string label, string text, string url)
        {
            // The row is dropped when either the text or the address is empty, so a half-filled
            // link never appears.
            if (url.IsEmpty() || text.IsEmpty()) return "";
            // The address is attribute-encoded for the href and the text is HTML-encoded for the
            // anchor body.
            var link = string.Concat(new string[]{
            "<a class=\"a-li-qc-li-xx-holder\" href=\"",
            System.Web.HttpUtility.HtmlAttributeEncode(url),
            "\" target=\"_Blank\">",
            System.Web.HttpUtility.HtmlEncode(text),
            "</a></li>"});
            // The finished anchor goes into the same label-and-value row layout that
            // BuildLabelItem uses.
            return string.Concat(new string[]{
            "<li class=\"li-qc-li-xx-holder\"><pre class=\"pre-li-qc-li-xx-label\">",
            label,
            ":</pre><pre class=\"pre-li-qc-li-xx-value\">",
            link,
            "</pre></li>"});
        }

        /// <summary>
        /// Builds one track row of time and text joined by a full-width colon, and returns an empty
        /// string when the text is empty, even if a time is present.
        /// </summary>
        private static string BuildTrackItem(string time, string text)
        {
            if (text.IsEmpty()) return "";
            // Both the time and the text are HTML-encoded, so track data is shown as plain text.
            return string.Concat(new string[]{
            "<li class=\"li-qc-li-xx-holder\">",
            System.Web.HttpUtility.HtmlEncode(time),
            "：",
            System.Web.HttpUtility.HtmlEncode(text),
            "</li>"});
        }
    }
}
