/*
 * Turns an exported search result, given as JSON, into one standalone HTML file. ExportHtml parses
 * the result's "data" text and writes a page header. For each status it writes a table row of
 * whitelisted properties (CanShow, GetHeaderName) and a content row. The content row is filled by
 * fetching that record's message list through frmJavaScriptAPI.GetMsgList and rendering each
 * message by kind with the ConvertTo*Html helpers. hasHeader is reset by ExportHtml and set by
 * TableHeader, so the header is written once, and savePath from the constructor names the file and
 * page links. Most helpers swallow exceptions and return an empty string, so a bad record yields a
 * blank fragment instead of stopping the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using ZenteTo.Common;

namespace ZenteTo.code
{
    class Export
    {
        /// <summary>
        /// Cleared at the start of ExportHtml and set by TableHeader, so the opening table tag and
        /// header cells are emitted only for the first status.
        /// </summary>
        private bool hasHeader;
        private FrmJavaScriptAPI frmJavaScriptAPI;
        /// <summary>
        /// Path read from the form in the constructor; ExportHtml and GetPageHeader both use only
        /// the part before its first dot.
        /// </summary>
        private string savePath;
        /// <summary>
        /// Request arguments read by ExportHtmlIntro (kind, profileupdatename, timestamp, keyword,
        /// keywordtime).
        /// </summary>
        public JObject argsObj { get; set; }
        /// <summary>
        /// This is written first, ahead of the style block, so the browser decodes the Chinese
        /// labels as UTF-8.
        /// </summary>
        private string htmlCharset;
        private string script;
        private string style;
        public Export(FrmJavaScriptAPI frmJavaScriptAPI, JObject argsObj)
        {
            // If frmJavaScriptAPI is null, reading SaveHtmlFilePath throws and the exception is
            // swallowed, so savePath and argsObj stay null.
            try
            {
                this.frmJavaScriptAPI = frmJavaScriptAPI;
                this.savePath = this.frmJavaScriptAPI.SaveHtmlFilePath;
                this.argsObj = argsObj;
            }
            catch { }

            htmlCharset = @"<meta charset=""utf-8"">";
            // Defines the classes the generated markup refers to: td-property for header cells,
            // td-value for data cells, table-header for the intro heading, and the page-header
            // classes for GetPageHeader's row.
            style = @"<style> 
                            * { font-size:12px; line-height:14px;}
                            table { margin-right:auto; margin-left:auto; border-collapse: collapse; width:80%;}
                            td  { border: 1px;  border-width:1px; border-color:#0C0C0C; border-style: solid; padding:3px;}  
                            .td-property { width:50px; font-weight: bold; }
                            .td-value { }
                            .td-name { width:80px;  }
                            .table-header { text-align:center; margin-top:30px; margin-bottom:20px; font-size:16px; font-weight: bold;}
                            .page-header { }
                            .page-header-title { }
                            .page-header-title-img { width:150px; display: inline; }
                            .page-header-title-text { display: inline; }
                        </style>";
            // This is appended after the closing table tag in ExportHtml.
            this.script = @"<script>
                                //document.body.addEventListener(""keydown"", function(e) { KeyPressed(e.which); }, false);

                                //function KeyPressed(keycode) {
                                //    if (keycode == 192) {
                                //        ShowOrHideTableHeader();
                                //    }
                                //}

                                //function ShowOrHideTableHeader() {
                                //    if ($(""table .table-header"").css(""display"") == ""none"") {
                                //        $(""table .table-header"").css(""display"", """");
                                //    }
                                //    else {
                                //        $(""table .table-header"").css(""display"", ""none"");
                                //    }
                                //}

                                </script>";
    }
    /// <summary>
    /// 获得表的标题
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string TableHeader(JObject item)
    {
        StringBuilder sb = new StringBuilder();
        try
        {
            // Walks the properties in the same order as the row loop in ExportHtml, which applies
            // the same CanShow filter. Header cells therefore line up with data cells only when
            // every status has the same properties in the same order as the first.
            foreach (JProperty prop in item.Properties())
            {
                // CanShow returns true for whitelisted names, so after the double negation a cell
                // is written exactly for the names CanShow accepts.
                bool isvisible = !CanShow(prop.Name);

                if (!isvisible)
                {
                    // hideuserheader is always first (ExportHtml adds it with AddFirst) and has no
                    // entry in GetHeaderName, so the first header cell is empty.
                    sb.AppendFormat(@"<td class=""td-property"">{0}</td>", GetHeaderName(prop.Name));
                }
            }
        }
        catch { }

        // Set even when the loop threw part way, so a partial header is never retried for a later
        // status.
        hasHeader = true;
        return sb.ToString();
    }

    private static string Html(string value)
    {
        // A null value is encoded as an empty string, so callers can pass missing JSON fields
        // straight in.
        return WebUtility.HtmlEncode(value ?? string.Empty);
    }
    /// <summary>
    /// 获得单条表记录
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    private string MsgContent(JObject record)
    {
        try
        {
            string strContent = string.Empty;

            // Request for the messages belonging to one status: the status id is sent as kind and
            // its created_at as timestamp, with page 1 and a page size of 10000.
            JObject apiRequset = new JObject();
            apiRequset.Add("kind", ConvertTo.ToObjectString(record["id"]));
            apiRequset.Add("order", 2);
            apiRequset.Add("timestamp", ConvertTo.ToObjectString(record["created_at"]));
            apiRequset.Add("page", 1);
            apiRequset.Add("pagesize", 10000);
            // GetMsgList takes a string list whose second element is the serialized request.
            List<string> args = new List<string>() { "appkey", apiRequset.ToString() };

            JObject jsonData = frmJavaScriptAPI.GetMsgList(args);

            // Any exception, from the request or from rendering, makes the whole content cell for
            // this status empty.
            strContent = this.MsgContentAsHtml(jsonData);

            return strContent;
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 将微博内容转为HTML
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    private string MsgContentAsHtml(JObject content)
    {
        System.Text.StringBuilder strContentBuilder = new System.Text.StringBuilder();
        try
        {
            // The response's "data" field holds JSON as text, so it is converted to a string and
            // parsed again.
            JObject data = (JObject)JObject.Parse(Convert.ToString(content["data"]));

            // Only an error_code of "0" is rendered; any other code produces an empty string.
            if (ConvertTo.ToObjectString(data["error_code"]).Equals("0"))
            {
                // The try wraps the whole loop, so an exception on one status, such as a
                // non-object element, stops rendering but keeps the HTML already appended for
                // earlier ones.
                foreach (JObject statuse in (JArray)data["statuses"])
                {
                    string kind = ConvertTo.ToObjectString(statuse["kind"]);

                    // Each message kind gets its own renderer; any kind not listed here is dropped
                    // without output.
                    switch (kind)
                    {
                        case "1": // text
                            strContentBuilder.Append(ConvertToTextHtml(statuse));
                            break;
                        case "2": // img
                            strContentBuilder.Append(ConvertToImgHtml(statuse));
                            break;
                        case "5": // voice
                            strContentBuilder.Append(ConvertToVoiceHtml(statuse));
                            break;
                        case "6": // video
                            strContentBuilder.Append(ConvertToVideoHtml(statuse));
                            break;
                        case "7": // article
                            strContentBuilder.Append(ConvertToArticlesHtml(statuse));
                            break;
                        case "10": // comment
                            strContentBuilder.Append(ConvertToCommentHtml(statuse));
                            break;
                        case "11": // atti
                            strContentBuilder.Append(ConvertToAttitudeHtml(statuse));
                            break;
                        case "14": // event
                            strContentBuilder.Append(ConvertToEventHtml(statuse));
                            break;
                        case "31": // position
                            strContentBuilder.Append(ConvertToPositionHtml(statuse));
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        catch { }

        return strContentBuilder.ToString();
    }
    /// <summary>
    /// 获得记录的Head
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string GetMsgHeader(JObject item)
    {
        try
        {
            string strHeader = ConvertTo.ToObjectString(item["name"]);
            string strValue = ConvertTo.ToObjectString(item["created_time"]);
            string strInNickName = ConvertTo.ToObjectString(item["inNickName"]);
            string type = ConvertTo.ToObjectString(item["type"]);

            // For type "5" the inNickName replaces the creation time in the brackets, but only
            // when it is non-empty.
            if (type.Equals("5") && !string.IsNullOrEmpty(strInNickName))
            {
                strValue = strInNickName;
            }

            // Type "1" always shows the literal original label, whatever created_time holds. For
            // example, name "A" with type "1" yields "A [原创]:".
            if (type.Equals("1"))
            {
                strValue = @"原创";
            }

            // Both parts are HTML-encoded, so the header can be concatenated directly into markup.
            return string.Format("{0} [{1}]:", Html(strHeader), Html(strValue));
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 获得记录的Head（评论）
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string GetMsgHeaderForComment(JObject item)
    {
        try
        {
            // Unlike GetMsgHeader, this shows no time or type, only the encoded name followed by a
            // fixed phrase; the comment and attitude renderers add their own time.
            string result = string.Format("{0}发表了微博 ", Html(ConvertTo.ToObjectString(item["name"])));

            return result;
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为位置信息的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToPositionHtml(JObject item)
    {
        try
        {
            string source = ConvertTo.ToObjectString(item["source"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string strEnd = @"<br />";
            // Only type "5" adds a horizontal rule after the link, which separates it from the
            // next message.
            if (type == "5")
            {
                strEnd = @"<br /><hr />";
            }

            string strHtml = string.Format(@"<br /> <a href=""{0}"" target=""_blank"">[链接]</a>", Html(source));

            // Output is the header, a line break, a link to the encoded source, then the
            // terminator chosen above.
            return string.Format("{0}{1}", GetMsgHeader(item) + strHtml, strEnd);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为点赞信息的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToAttitudeHtml(JObject item)
    {
        try
        {
            string created_time = ConvertTo.ToObjectString(item["created_time"]);
            string witd_id = ConvertTo.ToObjectString(item["with_id"]);
            string retweeted = ConvertTo.ToObjectString(item["retweeted"]);
            string type = ConvertTo.ToObjectString(item["type"]);

            // Type "2" picks the liked-repost wording; every other type uses the liked-post
            // wording.
            string strAction = type.Equals("2") ? @" 赞了转发 " : @" 赞了微博 ";
            string strRetweetPrefix = string.Format("[{0}]{1}", Html(created_time), strAction);
            string strRetweet = string.Format("{0} : {1}", Html(witd_id), Html(retweeted));

            // Unlike the other renderers this appends no break or rule, so consecutive attitude
            // messages run together in one line of HTML.
            return string.Format("{0}{1}", GetMsgHeaderForComment(item), strRetweetPrefix + strRetweet);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为评论的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToCommentHtml(JObject item)
    {
        try
        {
            string created_time = ConvertTo.ToObjectString(item["created_time"]);
            string with_id = ConvertTo.ToObjectString(item["with_id"]);
            string text = ConvertTo.ToObjectString(item["text"]);
            string retweeted = ConvertTo.ToObjectString(item["retweeted"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string inRetweetText = ConvertTo.ToObjectString(item["inRetweetText"]);

            string strClass = @"comment";
            // Types "5" and "1" get the comment-original class; everything else gets plain
            // comment.
            if (type.Equals("5") || type.Equals("1"))
            {
                strClass = @"comment-original";
            }

            string inNickName = ConvertTo.ToObjectString(item["inNickName"]);
            // The @nickname is added inside the time brackets only for type "5".
            string strNickName = type.Equals("5") ? string.Format(@" @{0}", Html(inNickName)) : "";

            // An empty inRetweetText means the comment is on the account's own post. The trailing
            // part then quotes retweeted; otherwise it addresses with_id and quotes inRetweetText.
            bool isOwnText = string.IsNullOrEmpty(inRetweetText);

            string strTime;
            string strText;
            string strRetweet;
            if (isOwnText)
            {
                strTime = string.Concat(@"<span>[", Html(created_time), strNickName, @"]</span> ");
                strText = string.Concat(@"<span>", GetFormatReplyText(text), @"</span>");
                strRetweet = string.Concat(@" # ", Html(with_id), @" : ", Html(retweeted), @"<br />");
            }
            else
            {
                strTime = string.Concat(@"<span>[", Html(created_time), strNickName, @"]</span> @ ", Html(with_id), @" ");
                strText = string.Concat(@"<span>", GetFormatReplyText(text), @"</span>");
                strRetweet = string.Concat(@" # @ ", Html(with_id), @" : ", Html(inRetweetText), @"<br />");
            }

            // The class name is spliced into the format string itself, while the header and body
            // go in as arguments, so braces in user text are never parsed as placeholders.
            return string.Format(string.Concat(@"<div class=""", strClass, @""">{0}{1}</div>"),
                                    GetMsgHeaderForComment(item), string.Concat(strTime, strText, strRetweet));
        }
        catch { return string.Empty; }
    }

    private string GetFormatReplyText(string datatext)
    {
        try
        {
            string strReplyStart = "<回复 ";
            // A reply is detected by the reply prefix appearing anywhere in the text.
            bool hasReply = datatext.IndexOf(strReplyStart) >= 0;
            string result;

            if (hasReply)
            {
                // Every occurrence of the prefix is removed, then the text is split at the first
                // colon. For example, "<回复 Bob:hi" becomes "Bob:hi", giving name "Bob" and body
                // "hi".
                string strTemp = datatext.Replace(strReplyStart, "");
                int index = strTemp.IndexOf(":");
                // With no colon, IndexOf gives -1 and Substring throws. The catch then encodes the
                // untouched original text, because datatext is reassigned only after this line.
                string strRetName = strTemp.Substring(0, index);

                datatext = strTemp.Substring(index + 1, strTemp.Length - index - 1);

                result = string.Concat(@" ( <回复 <a href=""http://weibo.com/n/"", target=""_blank""> ", Html(strRetName), @"</a>   原采集数据 ：", Html(datatext), @"  > ) ");
            }
            else
            {
                result = Html(datatext);
            }
            return result;
        }
        catch { return Html(datatext); }
    }
    /// <summary>
    /// 转为活动的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToEventHtml(JObject item)
    {
        try
        {
            string result = string.Empty;

            string type = ConvertTo.ToObjectString(item["event_kind"]);
            string created_time = Html(ConvertTo.ToObjectString(item["created_time"]));
            string with_id = Html(ConvertTo.ToObjectString(item["with_id"]));

            // event_kind selects the label; 14 and 15 share one label, as do 16 and 17. Any other
            // code leaves result empty, so only the break and header are returned.
            switch (type)
            {
                case "12": // 图片活动
                    result = string.Format(@" [{0}] 图片活动 {1}", created_time, with_id);
                    break;
                case "13":
                    result = string.Format(@" [{0}] 投票活动 {1}", created_time, with_id);
                    break;
                case "20":
                    result = string.Format(@" [{0}] 抽奖活动 {1}", created_time, with_id);
                    break;
                case "21":
                    result = string.Format(@" [{0}] 话题活动 {1}", created_time, with_id);
                    break;
                case "14": // 视频活动
                case "15":
                    result = string.Format(@" [{0}] 视频活动 {1}", created_time, with_id);
                    break;
                case "16":
                case "17":
                    result = string.Format(@" [{0}] 其他活动 {1}", created_time, with_id);
                    break;
                default:
                    break;
            }

            string strBreak = @"<br /> ";

            // The break comes first here, unlike the other renderers, which put their break after
            // the header.
            return string.Format("{0}{1}{2}", strBreak, GetMsgHeader(item), result);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为文章的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToArticlesHtml(JObject item)
    {
        try
        {
            string text = ConvertTo.ToObjectString(item["text"]);
            string href = ConvertTo.ToObjectString(item["href"]);
            string source = ConvertTo.ToObjectString(item["source"]);
            string title = ConvertTo.ToObjectString(item["article_title"]);

            string strEnd = @"<br />";
            string strText = string.Format(@" {0} ", Html(text));
            // The encoded article title goes into the link's title attribute, and the source text
            // follows the link.
            string strHref = string.Format(@" <a href=""{0}"" title=""{2}"" target=""_blank"">[文章]</a> {1}", Html(href), Html(source), Html(title));

            string strHtml = string.Format(@"<br />  {0}",
                                    string.Concat(strText, strHref));

            return string.Format("{0}{1}", GetMsgHeader(item) + strHtml, strEnd);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为图片的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToImgHtml(JObject item)
    {
        try
        {
            string source = ConvertTo.ToObjectString(item["source"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string strEnd = @"<br />";
            // Images and plain text end with a rule for types "5" and "1", whereas position, voice
            // and video add one only for type "5".
            if (type == "5" || type == "1")
            {
                strEnd = @"<br /><hr />";
            }

            // The same encoded source is used both as the link target and as the image, so
            // clicking the picture opens it full size.
            string strImg = string.Format(@"<br /> <a href=""{0}"" target=""_blank""><img src=""{0}"" /></a>", Html(source));

            return string.Format("{0}{1}", GetMsgHeader(item) + strImg, strEnd);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为语音的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToVoiceHtml(JObject item)
    {
        try
        {
            string source = ConvertTo.ToObjectString(item["source"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string strEnd = @"<br />";
            // The terminator rule matches ConvertToPositionHtml: a rule only for type "5".
            if (type == "5")
            {
                strEnd = @"<br /><hr />";
            }

            string result = string.Format(@"<br /> <a href=""{0}"" target=""_blank"">[链接]</a>", Html(source));

            return string.Format("{0}{1}", GetMsgHeader(item) + result, strEnd);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为视频的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToVideoHtml(JObject item)
    {
        try
        {
            string source = ConvertTo.ToObjectString(item["source"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string strEnd = @"<br />";
            if (type == "5")
            {
                strEnd = @"<br /><hr />";
            }

            // The videourl class on the link is not styled by the style block.
            string result = string.Format(@"<br /> <a class=""videourl"" href=""{0}"" target=""_blank"">[视频]</a>", Html(source));

            return string.Format("{0}{1}", GetMsgHeader(item) + result, strEnd);
        }
        catch { return string.Empty; }
    }
    /// <summary>
    /// 转为文本的HTML
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private string ConvertToTextHtml(JObject item)
    {
        try
        {
            string text = ConvertTo.ToObjectString(item["text"]);
            string type = ConvertTo.ToObjectString(item["type"]);
            string strEnd = @"<br />";
            if (type == "5" || type == "1")
            {
                strEnd = @"<br /><hr />";
            }

            // The leading space separates the text from the colon that GetMsgHeader ends with.
            string result = string.Format(@" {0}", Html(text));

            return string.Format("{0}{1}", GetMsgHeader(item) + result, strEnd);
        }
        catch { return string.Empty; }
    }

    /// <summary>
    /// 导出为Html
    /// </summary>
    /// <param name="exportdata"></param>
    /// <returns></returns>
    public bool ExportHtml(JObject exportdata)
    {
        // Returns true on every path, including after a caught exception and when "data" is
        // missing or error_code is not "0" and no file is written.
        try
        {
            if (exportdata["data"] != null)
            {
                // As in MsgContentAsHtml, the payload is JSON text inside "data" and must be
                // parsed again.
                JObject rObject = (JObject)JObject.Parse(Convert.ToString(exportdata["data"]));

                if (ConvertTo.ToObjectString(rObject["error_code"]).Equals("0"))
                {
                    StringBuilder strData = new StringBuilder();

                    // Table header
                    hasHeader = false;

                    string strPageHeader = GetPageHeader(rObject);

                    foreach (JObject item in (JArray)rObject["statuses"])
                    {
                        // Modifies each input status in place: a first property holding a span
                        // around the encoded without_number. CanShow accepts it, so it becomes the
                        // first column.
                        item.AddFirst(new JProperty("hideuserheader", string.Concat(@"<span title="" "">", Html(ConvertTo.ToObjectString(item["without_number"])), @"</span>")));

                        // 输出表头
                        if (!hasHeader)
                        {
                            // The header cells and page header row are placed inside a no-print
                            // div, directly after the table tag.
                            strData.AppendFormat(@"<table><div class=""no-print"">{0}{1}</div>", TableHeader(item), strPageHeader);
                        }

                        StringBuilder strTr = new StringBuilder();
                        // Properties CanShow rejects produce no cell, matching TableHeader so that
                        // columns stay aligned.
                        foreach (JProperty property in item.Properties())
                        {
                            if (!CanShow(property.Name))
                            {
                                continue;
                            }

                            string value = ConvertTo.ToObjectString(property.Value);

                            switch (property.Name)
                            {
                                case "isforward":
                                    // isforward "2" shows yes; any other value, including empty,
                                    // shows no.
                                    value = value == "2" ? @"是" : @"否";
                                    break;
                                case "publishtime":
                                    // An empty publishtime stays empty instead of being parsed;
                                    // createtime and updatetime below are parsed without that
                                    // check.
                                    value = string.IsNullOrEmpty(value) ? string.Empty : ConvertTo.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                case "resourcetype":
                                    value = CommonClass.GetResourceTypeName(value);
                                    break;
                                case "createtime":
                                case "updatetime":
                                    value = ConvertTo.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                case "nickname":
                                    if (string.IsNullOrEmpty(value))
                                    {
                                        // An empty nickname falls back to the value of the
                                        // username property of the same status.
                                        JProperty userName = item.Properties().FirstOrDefault(q => q.Name.Equals("username"));
                                        value = ConvertTo.ToObjectString(userName.Value);
                                    }
                                    break;
                                case "channel":
                                    // Keeps the text after the first '|'. For example, "a|b|c"
                                    // shows "b", and a value with no '|' shows empty.
                                    string[] values = value.Split(new char[] { '|' });
                                    value = values != null && values.Length > 1 ? values[1] : string.Empty;
                                    break;
                                case "isoriginal":
                                    value = value == "1" ? @"是" : @"否";
                                    break;
                                case "resourcenames":
                                    value = CommonClass.GetAllResourceNames(value);
                                    break;
                                case "chatkind":
                                    value = CommonClass.GetChatKind(value);
                                    break;
                                default:
                                    break;
                            }

                            // hideuserheader already holds markup whose text was encoded when it
                            // was built, so only it skips encoding; every other value is encoded
                            // here.
                            if (!property.Name.Equals("hideuserheader"))
                            {
                                value = Html(value);
                            }

                            strTr.AppendFormat(@" <td class=""td-value""><div>{0}</div></td>", value);
                        }

                        // 输出每一行
                        strData.AppendFormat(@"<tr>{0}</tr>", strTr.ToString());

                        // 输出微博内容
                        strData.AppendFormat(@"<tr> <td colspan=""10""><div id=""{1}"">{0}</div></td> </tr>",
                                                MsgContent(item), Html(ConvertTo.ToObjectString(item["without_number"])));
                    }

                    // All rows are closed with one table tag; the opening tag was written together
                    // with the first status.
                    string strHtml = string.Format(@"{0} </table> ", strData.ToString());

                    // The file name is the save path up to its first dot, plus "_htmls_", the
                    // keyword name and ".html". For example, "C:\out\r.html" with keyword "k"
                    // becomes "C:\out\r_htmls_k.html".
                    using (StreamWriter streamWriter = File.CreateText(string.Concat(savePath.Split('.')[0], "_htmls_", ConvertTo.ToObjectString(rObject["keywordname"]), ".html")))
                    {
                        // File order is charset meta, styles, intro headings, the table and then
                        // the script.
                        streamWriter.Write(string.Concat(htmlCharset, style, ExportHtmlIntro(), strHtml, script));
                    }
                }
            }
            return true;
        }
        catch { return true; }
    }
    /// <summary>
    /// 是否显示
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private bool CanShow(string name)
    {
        try
        {
            // A whitelist: only these 19 property names are turned into header and data cells, and
            // any other property of a status is left out of the table.
            switch (name)
            {
                case "hideuserheader":
                case "createtime":
                case "updatetime":
                case "resourcetype":
                case "title":
                case "author":
                case "website":
                case "channel":
                case "resourcenames":
                case "chatkind":
                case "nickname":
                case "area":
                case "isoriginal":
                case "isforward":
                case "comments":
                case "reposts":
                case "attitudes":
                case "username":
                case "publishtime":
                    return true;
                default:
                    return false;
            }
        }
        catch { return false; }
    }
    /// <summary>
    /// 获得表中的标题
    /// </summary>
    /// <param name="property"></param>
    /// <returns></returns>
    private string GetHeaderName(string property)
    {
        try
        {
            // Gives the Chinese column title for each name CanShow accepts except hideuserheader,
            // which falls to the default and gets an empty title.
            switch (property)
            {
                case "createtime":
                    return @"创建时间";
                case "updatetime":
                    return @"更新时间";
                case "resourcetype":
                    return @"资源类型";
                case "title":
                    return @"标题";
                case "author":
                    return @"作者";
                case "website":
                    return @"网站名称";
                case "channel":
                    return @"渠道";
                case "resourcenames":
                    return @"资源名称";
                case "chatkind":
                    return @"聊天类型";
                case "nickname":
                    return @"昵称";
                case "area":
                    return @"地区";
                case "isoriginal":
                    return @"原创";
                case "isforward":
                    return @"转发";
                case "comments":
                    return @"评论数";
                case "reposts":
                    return @"转发数";
                case "attitudes":
                    return @"点赞数";
                case "username":
                    return @"用户名";
                case "publishtime":
                    return @"发布时间";
                default:
                    return string.Empty;
            }
        }
        catch { return string.Empty; }
    }

    private string GetPageHeader(JObject data)
    {
        string strKeyword = ConvertTo.ToObjectString(data["keywordname"]);
        string strAllCount = ConvertTo.ToObjectString(data["TotalNumber"]);
        string strPlatform = ConvertTo.ToObjectString(data["platform"]);
        // Page count is the total divided by the "platform" value, rounded up. For example, 25 and
        // 10 give 3 pages.
        double dPageCount = Math.Ceiling(ConvertTo.ToDouble(strAllCount) / ConvertTo.ToDouble(strPlatform));
        string strPageCount = dPageCount.ToString();
        string strPageCountUrl = string.Empty;
        try
        {
            // Builds one link per page, each pointing to the save path before its first dot plus
            // ".page{n}.html". If the count text is not an integer, int.Parse throws and the catch
            // leaves the link list empty.
            for (int strExName = 1; strExName <= int.Parse(strPageCount); strExName++)
            {
                strPageCountUrl = strPageCountUrl + string.Format(string.Concat(@"&nbsp;<a href=""", savePath.Split('.')[0], @".page{0}.html"">{0}</a>&nbsp;| "), strExName);
            }
        }
        catch { }
        // The keyword and total are encoded, while the page count and the link markup are inserted
        // as they are.
        return string.Format(@"<tr class=""page-header""  >
                                            <td colspan=""10"">
                                                <div class=""page-header-title"">
											        <div class=""page-header-title-img""><img src=""_album\logo16.png""  /></div> 
                                                    <div class=""page-header-title-text"">
											            <ul>
										                <li>搜索关键字：{2}</li>
											            <li>共收录到<span class=""result"">{0}</span>条内容，共<span class=""result"">{1}</span>页</li>
											            <li>页面统计：{3}</li>
											            </ul>
                                                    </div>
                                                </div>
										</td>
									</tr>", Html(strAllCount), strPageCount, Html(strKeyword), strPageCountUrl);
    }

    private string ExportHtmlIntro()
    {
        string strHead = string.Empty;
        string strStamp = string.Empty;
        string strSearch = string.Empty;

        try
        {
            // If argsObj or its kind field is missing, this throws and the catch returns all three
            // parts empty.
            bool isKindEmpty = string.IsNullOrEmpty(argsObj["kind"].ToString());

            JObject configItem = null;
            if (!isKindEmpty)
            {
                // The first ConfigWeibo entry whose configname equals kind supplies the heading;
                // with no match the fixed search heading below is used.
                JObject[] objects = ((IEnumerable<JObject>)PublicData.ConfigWeibo).Where(item => item["configname"].ToString() == argsObj["kind"].ToString()).ToArray();
                if (objects != null && objects.Length != 0)
                {
                    configItem = objects[0];
                }
            }

            if (configItem != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(configItem["configname"])))
            {
                string skintints = ConvertTo.ToObjectString(configItem["skintints"]);
                if (string.IsNullOrEmpty(skintints))
                {
                    // A matched config without skintints falls back to the collected-results
                    // label.
                    skintints = @"采集结果";
                }

                strHead = string.Format(@"<div class=""table-header"">{0} {1}</div>", Html(ConvertTo.ToObjectString(configItem["cname"])), Html(skintints));
            }
            else
            {
                strHead = string.Format(@"<div class=""table-header"">{0}</div>", @"微博搜索");
            }

            // This sub-heading is added whichever heading was chosen.
            strHead = strHead + @"<div class=""HeatstCl"">搜索结果</div>";

            // Each of these reads throws if its field is absent. The catch keeps the heading
            // already built but leaves the stamp and search lines empty.
            string name = argsObj["profileupdatename"].ToString();
            string timestamp = argsObj["timestamp"].ToString();
            string keyword = argsObj["keyword"].ToString();
            string keywordtime = argsObj["keywordtime"].ToString();

            // With an empty name the stamp is an empty div; otherwise it shows the name with the
            // timestamp in parentheses.
            strStamp = string.IsNullOrEmpty(name) ? @"<div></div>" : string.Format(@"<div>{0}({1} 前)</div>", Html(name), Html(timestamp));

            strSearch = string.IsNullOrEmpty(keyword) ? @"<div> </div>" : string.Format(@"<div>搜索：{0} {1}</div>", Html(keyword), Html(keywordtime));
        }
        catch
        { }

        string result = string.Format(@"{0}{1}{2}", strHead, strStamp, strSearch);

        return result;
    }
}
}
