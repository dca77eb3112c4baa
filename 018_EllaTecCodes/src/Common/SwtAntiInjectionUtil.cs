/*
 * Neutralizes markup and filters suspicious content in text before the text is used elsewhere.
 * TextConvert turns HTML-like fragments into entities, ImgTagConvert swaps image tags for bracket
 * markers, and HasHtmlTag only detects tags. FilterUrlWords deletes domain suffixes listed in
 * _urlPatterns, and FilterKind8Text and FilterKind14Text wrap it with warning logs and URL
 * handling. The pattern strings are built lazily on first use and cached in static fields shared
 * by all callers. Every public method logs failures through ErrorLog or swallows them, and then
 * returns a fallback instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Diagnostics;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// Static helpers with no instance state; the only shared state is the two cached pattern
    /// strings.
    /// </summary>
    public static class SwtAntiInjectionUtil
    {
        /// <summary>
        /// HTML标签的正则表达式模式
        /// 用于匹配和过滤输入文本中的HTML标签
        /// 这里的模式用于识别HTML的开始标签、自闭合标签、结束标签和注释
        /// </summary>
        private static string[] _htmlPatternsText = new string[]
            {
                @"<[.,:!a-zA-Z0-9#""'=;:_/\--\s\s]+>", // 标签元素
                @"<[/][a-z0-9]+>",//关闭标签
                @"<[a-z0-9]+[/>,\s\s]+",//标签
                @"</[a-z0-9]+>", // 结束标签
                @"<!--[.,><+\s\s\S*?-->" // 注释模式
            };

        /// <summary>
        /// Escaped and joined into _cefSensitiveWordsPattern by FilterCefSensitiveWords and
        /// IsolateCefSensitiveWords.
        /// </summary>
        private static string[] _dataPatterns = new string[]
            {
                @"data:[a-z]+/[a-z]+;base64,", //base64
            };

        /// 静态字段，存储CEF敏感词集合
        private static string _cefSensitiveWordsPattern = "";

        /// 静态字段，存储URL过滤规则
        private static string _urlWordsPattern = "";

        private static string[] _unSafeHtmlTags = new string[] { "frame",  "XSS", "<script>", "vbscript:", "<应用程序>",
            "<iframe>", "<frameset>", "<object>",  "<applet>", "<audio>", "<embed>", "<video>", "<canvas>",
            "onabort", "onblur", "oncanplay", "oncanplaythrough","onchange", "onclick", "ondblclick", "ondurationchange",
            "onended", "onerror", "onfocus", "onkeydown", "onkeypress", "onkeyup", "onload", "onloadeddata",
            "onloadedmetadata", "onpause", "onplay", "ondragover",
            "onplaying", "onprogress", "onratechange", "onreset", "onresize", "onscroll", "onseeked",
            "onseeking", "onselect", "onstalled", "onsubmit", "onsuspend", "ontimeupdate", "onvolumechange",
            "onwaiting", "onfocusout", };

        private static string[] _urlPatterns = new string[]
        {
            @"\.(xyz|cn|pw|cc|site|bet|cyou|cfd|lol|online|asia|top|xin|ltd)\.?",
        };

        /// <summary>
        /// 文本转换方法，该方法主要用于将文本中的HTML标签进行转换，避免被当作HTML解析。
        /// </summary>
        /// <param name="text">待处理的原始文本</param>
        /// <param name="needUrlDecode">是否需要对文本进行URL解码</param>
        /// <returns>处理后的文本</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TextConvert(string text, bool needUrlDecode)
        {
            try
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                // Decoding happens before matching, so percent-encoded brackets such as %3C are
                // matched as real brackets.
                if (needUrlDecode)
                {
                    text = HttpUtility.UrlDecode(text);
                }

                // All tag patterns are combined into one alternation, so a single pass finds every
                // fragment any of them matches.
                var regex = new Regex(string.Join("|", _htmlPatternsText));

                MatchCollection matches = regex.Matches(text);

                string convText = text;

                if (matches.Count > 0)
                {
                    //获取去重列表，避免出现字符串替换成意外的内容
                    List<string> ls = new List<string>();
                    foreach (Match match in matches)
                    {
                        // Each distinct match is kept once, because string.Replace already
                        // rewrites every occurrence of a value in one call.
                        if (!string.IsNullOrEmpty(match.Value) && !ls.Contains(match.Value))
                        {
                            ls.Add(match.Value);
                        }
                    }

                    foreach (string val in ls)
                    {
                        // Inside a matched fragment '=' is also encoded, so "<b>" becomes
                        // "&lt;b&gt;" and attribute assignments lose their literal equals sign.
                        convText = convText.Replace(val, val.Replace("<", "&lt;").Replace(">", "&gt;").Replace("=", "&#61;"));
                    }
                }

                //其余未被模式匹配到的尖括号同样转换，避免被当作HTML解析
                convText = EncodeAngleBrackets(convText);

                stopWatch.Stop();
                return convText;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.TextConvert");
                // Because text was reassigned by decoding, this fallback encodes the decoded text.
                // Null input makes Regex.Matches throw, and EncodeAngleBrackets then returns null
                // unchanged.
                return EncodeAngleBrackets(text);
            }
        }

        private static string EncodeAngleBrackets(string value)
        {
            // Null and empty strings pass through unchanged, so the catch in TextConvert can call
            // this without a null check.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace("<", "&lt;").Replace(">", "&gt;");
        }

        /// <summary>
        /// 转换文本中的Image标签部分。
        /// </summary>
        /// <param name="text">要转换的文本。</param>
        /// <param name="needUrlDecode">是否需要对URL进行解码。</param>
        /// <returns>转换后的文本。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ImgTagConvert(string text, bool needUrlDecode)
        {
            try
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                string convText = text;
                if (needUrlDecode)
                {
                    convText = HttpUtility.UrlDecode(convText);
                }

                // The lazy quantifiers keep each match to a single tag, so two images on one line
                // are matched separately.
                var regex = new Regex("<img .*?src=\\\"?.*?\\\"?.*?>", RegexOptions.IgnoreCase);
                MatchCollection matches = regex.Matches(convText);

                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        // Only the first URL the helper returns is kept. A null or empty list
                        // produces "[img_tag][/img_tag]" with nothing between the markers.
                        List<string> ls = StringUtil.GetHtmlImgTagUrl(match.Value);
                        string url = "";
                        if (ls != null && ls.Count > 0)
                        {
                            url = ls[0];
                        }
                        string imgTag = "[img_tag]" + url + "[/img_tag]";
                        // Replace swaps every copy of this exact tag text at once. A later
                        // duplicate match then finds nothing left to replace.
                        convText = convText.Replace(match.Value, imgTag);
                    }
                }

                stopWatch.Stop();
                return convText;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.ImgTagConvert");
                // Unlike TextConvert, failure returns the caller's original text and not the
                // decoded text.
                return text;
            }
        }

        /// <summary>
        /// 判断文本是否包含HTML标签
        /// </summary>
        /// <param name="text">待检查的文本</param>
        /// <returns>如果文本包含HTML标签，则返回true，否则返回false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasHtmlTag(string text)
        {
            try
            {
                // Only checks for something between '<' and '>'. Null input makes IsMatch throw,
                // and the catch reports false.
                var regex = new Regex(@"<[.,><+\s\s\S]+>");
                return regex.IsMatch(text);
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.HasHtmlTag");
                return false;
            }
        }

        /// <summary>
        /// 过滤文本中的敏感词
        /// </summary>
        /// <param name="text">需要过滤的原始文本</param>
        /// <returns>过滤后的文本</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FilterCefSensitiveWords(string text)
        {
            try
            {
                // The pattern is built on first call and reused afterwards. Each entry is passed
                // through Regex.Escape, so its characters are matched literally.
                if (string.IsNullOrEmpty(_cefSensitiveWordsPattern))
                {
                    _cefSensitiveWordsPattern = string.Join("|", _dataPatterns.Select(word => Regex.Escape(word)));
                }

                // Matches are deleted outright; IsolateCefSensitiveWords keeps them and appends a
                // space.
                string replacedText = Regex.Replace(text, _cefSensitiveWordsPattern, "");

                return replacedText;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.FilterSensitiveWords:text=" + text + ".replacedText=");
                return text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string IsolateCefSensitiveWords(string text)
        {
            try
            {
                // Shares the same cached pattern as FilterCefSensitiveWords, so whichever runs
                // first builds it.
                if (string.IsNullOrEmpty(_cefSensitiveWordsPattern))
                {
                    _cefSensitiveWordsPattern = string.Join("|", _dataPatterns.Select(word => Regex.Escape(word)));
                }

                //拼接成字符串，通过空格对真正有效的结构进行隔离
                string replacedText = Regex.Replace(text, _cefSensitiveWordsPattern, match => match.Value + " ");

                return replacedText;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.FilterSensitiveWords:text=" + text + ".replacedText=");
                return text;
            }
        }

        /// <summary>
        /// 过滤URL中的特定词汇。
        /// 该方法通过使用预定义的正则表达式模式列表来识别并过滤URL中的敏感词汇或特定模式。
        /// </summary>
        /// <param name="url">待过滤的URL字符串。</param>
        /// <returns>过滤后的URL字符串。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FilterUrlWords(string url)
        {
            try
            {
                // Built once from _urlPatterns without escaping, so the entries act as real
                // regular expressions.
                if (string.IsNullOrEmpty(_urlWordsPattern))
                {
                    _urlWordsPattern = string.Join("|", _urlPatterns);
                }

                string replacedText = Regex.Replace(url, _urlWordsPattern, "", RegexOptions.IgnoreCase);

                return replacedText;
            }
            catch (Exception e)
            {
                // On failure the input is returned unchanged, so callers comparing input and
                // output see no filtering.
                ErrorLog.AddErrorLog(e, "SwtAntiInjectionUtil.FilterUrlWords:url=" + url + ".replacedText=");
                return url;
            }
        }

        /// <summary>
        /// 过滤Kind=8的文本，该方法用于从原始文本中移除特定的字符串。
        /// </summary>
        /// <param name="text">要过滤的原始文本。</param>
        /// <returns>过滤后的文本。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FilterKind8Text(string text, string sessionID = "")
        {
            string replacedText = text;
            try
            {
                //敏感词过滤
                string filterUrl = FilterUrlWords(text);
                // Filtering is detected by comparing the result with the input; a warning is
                // logged only when something was removed.
                bool isFilter = filterUrl != text;
                if (isFilter)
                {
                    ErrorLog.AddWarning("WindowDLL", "拦截风险(消息10)，Session=" + sessionID + ".原始内容=" + text);
                }
                // The filtered text is returned whether or not anything changed.
                replacedText = filterUrl;
            }
            catch (Exception)
            {
                replacedText = text;
            }

            return replacedText;
        }

        /// <summary>
        /// 过滤kind = 14文本类型，主要是过滤非法的URL
        /// </summary>
        /// <param name="text"></param>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FilterKind14Text(string text, string sessionID = "")
        {
            string originalText = text;
            string replacedText = text;
            try
            {
                string head = string.Empty;
                // A recognized prefix is split off as head and re-attached to every returned
                // variant. Input shorter than five characters makes Substring throw, and the outer
                // catch returns the original text.
                if (text.StartsWith("说:") || text.StartsWith("至:"))
                {
                    head = text.Substring(0, 5);
                    text = text.Substring(5);
                }

                // Only text that starts like a url element is decoded; other text is filtered as
                // it is.
                if (text.StartsWith("<url ") || text.StartsWith("&lt;url "))
                {
                    text = HttpUtility.UrlDecode(text);
                }

                //敏感词
                string replacedText1 = FilterUrlWords(text);
                bool isFilter = replacedText1 != text;
                if (isFilter)
                {
                    ErrorLog.AddWarning("WindowDLL", "敏感词-拦截风险(消息14)，Session=" + sessionID + ".原始内容=" + text);

                    try
                    {
                        Uri uri = new Uri(text);

                        string removeParam = FilterUrlWords(uri.Query);
                        bool removeParamIsFilter = removeParam != uri.Query;
                        if (removeParamIsFilter)
                        {
                            replacedText = head + uri.GetLeftPart(UriPartial.Path) + removeParam;
                        }
                        else
                        {
                            // The query had nothing to remove, so the possibly decoded text is
                            // returned without filtering.
                            replacedText = head + text;
                        }
                    }
                    catch (Exception)
                    {
                        // Text that is not an absolute URI falls back to the fully filtered text.
                        replacedText = head + replacedText1;
                    }
                }
                else
                {
                    // With nothing filtered, originalText is returned, which still has its head
                    // and has not been decoded.
                    replacedText = originalText;
                }
            }
            catch (Exception)
            {
                replacedText = originalText;
            }

            return replacedText;
        }
    }
}
