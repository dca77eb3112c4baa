/*
 * Converts chat message text between face and emoji markup and HTML, and splits mixed text into a
 * JSON list of text, face and image parts. Two lazily built static Hashtables drive the lookups:
 * WXFace maps keys such as "face/0" to face text, and the key also serves as the image path, while
 * Emoji maps a number to emoji text. The HTML-to-text methods find bracketed tokens with a regular
 * expression, URL-decode them and look up the face text. The text-to-HTML methods scan the table
 * entries, substitute img tags and then convert the customer-service check-in and check-out
 * markers. No call order is needed, because each table is built on first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// All members are static; both tables are created on first access and then shared by every
    /// call.
    /// </summary>
    public class WXFaceHelper
    {
        /// <summary>
        /// Filled by the WXFace getter; keys are a prefix plus a zero-based index, and values are
        /// the face text.
        /// </summary>
        private static Hashtable _WXFace;
        /// <summary>
        /// Filled by the Emoji getter; keys are boxed ints, and values are the emoji text.
        /// </summary>
        private static Hashtable _Emoji;

        /// <summary>
        /// Key prefixes. Because a key is also used as the img src, the small prefixes select a
        /// smaller variant of the same image.
        /// </summary>
        private const string FaceKeyPrefix = "face/";
        private const string EmojiKeyPrefix = "emoji/";
        private const string SmallFaceKeyPrefix = "face/small/";
        private const string SmallEmojiKeyPrefix = "emoji/small/";
        /// <summary>
        /// Markers that mark a decoded token as a face or emoji link in the HTML-to-text methods.
        /// </summary>
        private const string FaceUrlMark = "/face/";
        private const string EmojiUrlMark = "/emoji/";
        private const string FaceTextEscapeFrom = "<";
        private const string FaceTextEscapeTo = "&lt;";
        /// <summary>
        /// Check-in marker and its HTML; the matching check-out pair is written inline in the
        /// text-to-HTML methods.
        /// </summary>
        private const string CheckInTag = "[客服]";
        private const string CheckInHtml = "<div class='kefu-checkin-msg'><span></span>已接入会话</div>";
        /// <summary>
        /// Property name and values of the "type" field on each part built by GetImageAndText.
        /// </summary>
        private const string TypeKey = "type";
        private const string TextType = "text";
        private const string FaceType = "face";
        private const string ImageType = "image";
        /// <summary>
        /// Separators inside a token: "|" sets off the face text or image address, and "##" ends an
        /// image token.
        /// </summary>
        private const string LinkSplit = "|";
        private const string ImageEnd = "##";
        private const string BreakTag = "<br/>";
        private const string BreakTagShort = "<br>";
        private const string SpaceTag = "&nbsp;";

        public static Hashtable WXFace
        {
            get
            {
                // The table is filled once, on first read, and reused by every later call.
                if (_WXFace == null)
                {
                    _WXFace = new Hashtable();
                    string[] faces = new string[] { "[微笑]" };
                    string[] emojis = new string[] { };
                    for (int i = 0; i < faces.Length; i++)
                    {
                        // Index i gives key "face/i", so the single entry becomes "face/0" mapped
                        // to "[微笑]".
                        _WXFace.Add(FaceKeyPrefix + i.ToString(), faces[i]);
                    }
                    // Emoji entries would get "emoji/i" keys; the list is empty, so none are
                    // added.
                    for (int i = 0; i < emojis.Length; i++)
                    {
                        _WXFace.Add(EmojiKeyPrefix + i.ToString(), emojis[i]);
                    }
                }
                return _WXFace;
            }
        }

        #region 表情替换函数

        /// <summary>
        /// 把文本中的表情图片替换成对应的表情文字
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceHtmlToWXFaceUrlEncode(string txt)
        {
            // This method and ReplaceHtmlToWXFace do the same work and differ only in the tag
            // passed to the error log.
            try {
                if (String.IsNullOrEmpty(txt))
                    return "";
                var result = txt;
                // Matches "[" followed by one or more word characters and "]". The matches are
                // collected from the original text, so later replacements do not change which
                // tokens are visited.
                Regex reg = new Regex(@"\[(\w)+\]", RegexOptions.IgnoreCase);
                MatchCollection mc = reg.Matches(result);
                if (mc.Count > 0)
                {
                    foreach (Match m in mc)
                    {
                        var key = m.ToString();
                        key = HttpUtility.UrlDecode(key);
                        bool isUrl = key.Contains("http");
                        // A token without "http" after decoding is treated as plain text and left
                        // unchanged.
                        if (!isUrl)
                        {
                            continue;
                        }

                        if (key.Contains(FaceUrlMark))
                        {
                            // The lookup key is what remains after deleting everything up to seven
                            // characters past the last "](" and every "]". A key missing from
                            // WXFace makes the indexer return null, ToString then throws, and the
                            // catch returns the input unchanged.
                            var path = key.Replace(key.Substring(0, key.LastIndexOf("](") + 7), "").Replace("]", "");
                            result = result.Replace(m.ToString(), WXFace[path].ToString());
                        }
                        if (key.Contains(EmojiUrlMark))
                        {
                            // Same derivation for emoji links; a token that holds both markers
                            // goes through both branches.
                            var path = key.Replace(key.Substring(0, key.LastIndexOf("](") + 7), "").Replace("]", "");
                            result = result.Replace(m.ToString(), WXFace[path].ToString());
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Every failure inside the try is logged, and the caller gets the original text
                // back.
                ErrorLog.AddErrorLog(ex, "ReplaceHtmlToWXFace");
                return txt;
            }
        }


        /// <summary>
        /// 把文本中的表情图片替换成对应的表情文字
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceHtmlToWXFace(string txt)
        {
            try {
                if (String.IsNullOrEmpty(txt))
                    return "";
                var result = txt;
                Regex reg = new Regex(@"\[(\w)+\]", RegexOptions.IgnoreCase);
                MatchCollection mc = reg.Matches(result);
                if (mc.Count > 0)
                {
                    foreach (Match m in mc)
                    {
                        var key = m.ToString();
                        key = HttpUtility.UrlDecode(key);
                        bool isUrl = key.Contains("http");
                        if (!isUrl)
                        {
                            continue;
                        }

                        if (key.Contains(FaceUrlMark))
                        {
                            var path = key.Replace(key.Substring(0, key.LastIndexOf("](") + 7), "").Replace("]", "");
                            result = result.Replace(m.ToString(), WXFace[path].ToString());
                        }
                        if (key.Contains(EmojiUrlMark))
                        {
                            var path = key.Replace(key.Substring(0, key.LastIndexOf("](") + 7), "").Replace("]", "");
                            result = result.Replace(m.ToString(), WXFace[path].ToString());
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ReplaceHtmlToWXFace2");
                return txt;
            }
        }



        /// <summary>
        /// 表情Html替换
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceWXFaceToHtml(string txt,bool isSmall = false)
        {
            // Null or empty input gives an empty string, not null.
            if (String.IsNullOrEmpty(txt))
                return "";

            // Keeps only the table entries whose face text occurs in the input, keyed by image
            // path, so the loop below handles only faces that are present.
            Dictionary<string, string> hsWXFace = new Dictionary<string, string>();
            foreach (DictionaryEntry key in WXFace)
            {
                if (!txt.Contains(key.Value.ToString()))
                {
                    continue;
                }
                if (!hsWXFace.ContainsKey(key.Value.ToString()))
                {
                    hsWXFace.Add(key.Key.ToString(), key.Value.ToString());
                }
            }

            foreach (var item in hsWXFace)
            {
                var format = "<img src=\"{0}\">";
                // The face text is matched in the form it takes after "<" has been escaped to
                // "&lt;".
                var faceText = item.Value.Replace(FaceTextEscapeFrom, FaceTextEscapeTo);
                var path = item.Key;
                // With isSmall set, "face/0" becomes "face/small/0", and an "emoji/" key gets
                // "emoji/small/" instead.
                if (isSmall)
                {
                    if (path.Contains(FaceKeyPrefix))
                        path = path.Replace(FaceKeyPrefix, SmallFaceKeyPrefix);
                    else if (path.Contains(EmojiKeyPrefix))
                        path = path.Replace(EmojiKeyPrefix, SmallEmojiKeyPrefix);
                }
                // Example: "[微笑]" in the text becomes <img src="face/0">, or <img
                // src="face/small/0"> when isSmall is set.
                txt = txt.Replace(faceText, string.Format(format, path));
            }

            // The check-in and check-out markers are converted after the faces, each to a div with
            // the kefu-checkin-msg class.
            txt = txt.Replace(CheckInTag, CheckInHtml);
            txt = txt.Replace(@"[/客服]", @"<div class='kefu-checkin-msg'><span></span>已退出会话</div>");
            return txt;
        }


        /// <summary>
        /// Converts tokens that name the image path itself, such as "[face/0]", into img tags,
        /// whereas ReplaceWXFaceToHtml matches the face text.
        /// </summary>
        public static string ReplaceSwtWXFaceToHtml(string txt, bool isSmall = false)
        {
            var result = "";
            if (String.IsNullOrEmpty(txt))
                return "";
            result = txt;
            var format = "<img src=\"{0}\">";

            Hashtable hsWXFace = WXFace;
            foreach (DictionaryEntry key in hsWXFace)
            {
                // The token is built from the key with any "//" collapsed to "/", so key "face/0"
                // gives "[face/0]".
                string path = string.Format("[{0}]", key.Key.ToString().Replace("//", "/"));

                // Presence is checked on result, which keeps the original text, while the
                // replacements go into txt.
                var isContainFaceConten = result.Contains(path);

                if (isContainFaceConten)
                {
                    var facePath = key.Key.ToString();
                    if (isSmall)
                    {
                        if (facePath.Contains(FaceKeyPrefix))
                            facePath = facePath.Replace(FaceKeyPrefix, SmallFaceKeyPrefix);
                        else if (facePath.Contains(EmojiKeyPrefix))
                            facePath = facePath.Replace(EmojiKeyPrefix, SmallEmojiKeyPrefix);
                    }
                    txt = txt.Replace(path, string.Format(format, facePath));
                }

            }
            txt = txt.Replace(CheckInTag, CheckInHtml);
            txt = txt.Replace(@"[/客服]", @"<div class='kefu-checkin-msg'><span></span>已退出会话</div>");
            return txt;
        }

        /// <summary>
        /// 获取图文混发数据
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string GetImageAndText(string txt)
        {
            // Returns a JSON array of objects, each with "type" (text, face or image) and "txt",
            // in the order the parts appear in the input.
            JArray jarr = new JArray();
            if (String.IsNullOrEmpty(txt))
            {
                // Null or empty input still gives a one-element array holding a single text part.
                JObject item = new JObject();
                item[TypeKey] = TextType;
                item["txt"] = txt;
                jarr.Add(item);
                return jarr.ToString();
            }

            Dictionary<string, JObject> links = new Dictionary<string, JObject>();

            string mdStr = txt;
            Regex reg = new Regex(@"\[(\w)+\]", RegexOptions.IgnoreCase);
            MatchCollection mc = reg.Matches(mdStr);
            if (mc.Count == 0)
            {
                JObject item = new JObject();
                item[TypeKey] = TextType;
                // In text parts, <br/> and <br> become newlines and &nbsp; is dropped. The same
                // rule applies at 301 and 313.
                item["txt"] = txt.Replace(BreakTag, "\n").Replace(BreakTagShort, "\n").Replace(SpaceTag, "");
                jarr.Add(item);
                return jarr.ToString();
            }

            foreach (Match m in mc)
            {
                JObject itemUrl = new JObject();
                var key = m.ToString();
                // After URL-decoding, a token containing "http" is read as a face, and any other
                // token as an image.
                key = HttpUtility.UrlDecode(key);
                bool isUrl = key.Contains("http");

                if (isUrl)
                {
                    itemUrl[TypeKey] = FaceType;
                    // The face text is the part before the first "|", with "[微表情:" and every "]"
                    // removed and whitespace trimmed.
                    itemUrl["txt"] = key.Remove(key.IndexOf(LinkSplit)).Replace("[微表情:", "").Replace("]", "").Trim();
                }
                else
                {
                    itemUrl[TypeKey] = ImageType;
                    // Image address: cut at the first "##", drop "]", then drop everything before
                    // the first "|" and the "|" itself.
                    key = key.Remove(key.IndexOf(ImageEnd)).Replace("]", "");
                    key = key.Remove(0, key.IndexOf(LinkSplit));
                    itemUrl["txt"] = key.Replace(LinkSplit, "");
                }

                // Each token is swapped for a unique 32-character hex placeholder at its first
                // remaining occurrence, so repeated identical tokens get separate placeholders in
                // turn and in text order.
                var replaceKey = Guid.NewGuid().ToString("N");
                links.Add(replaceKey, itemUrl);
                var index = mdStr.IndexOf(m.ToString());
                mdStr = mdStr.Remove(index, m.ToString().Length).Insert(index, replaceKey);
            }

            foreach (KeyValuePair<string, JObject> entry in links)
            {
                // The text before the current placeholder becomes a text part if it is non-empty,
                // followed by the token's part. Example: A P1 B P2 C yields text A, part 1, text
                // B, part 2, and then C at the end.
                var text = mdStr.Substring(0, mdStr.IndexOf(entry.Key));
                if (text.Length > 0)
                {
                    JObject item2 = new JObject();
                    item2[TypeKey] = TextType;
                    item2["txt"] = text.Replace(BreakTag, "\n").Replace(BreakTagShort, "\n").Replace(SpaceTag, "");
                    jarr.Add(item2);
                }
                jarr.Add(entry.Value);
                // Removes the consumed prefix together with its placeholder; the placeholder is
                // unique, so only this span goes.
                mdStr = mdStr.Replace(text + entry.Key, "");
            }

            // isemptyStr is true when text remains after the last placeholder, and that tail
            // becomes the final text part.
            var isemptyStr = mdStr.Length > 0;
            if (isemptyStr)
            {
                JObject itemempty = new JObject();
                itemempty[TypeKey] = TextType;
                itemempty["txt"] = mdStr.Replace(BreakTag, "\n").Replace(BreakTagShort, "\n").Replace(SpaceTag, "");
                jarr.Add(itemempty);
            }


            return jarr.ToString();
        }

        #endregion

        #region 表情转换
        /// <summary>
        /// Lazily built table that maps an image file number to emoji text; it holds the one entry
        /// 1 mapped to "[Smile]".
        /// </summary>
        public static Hashtable Emoji
        {
            get
            {
                if (_Emoji == null)
                {
                    _Emoji = new Hashtable();
                    _Emoji.Add(1, "[Smile]");
                }

                return _Emoji;
            }
        }

        public static string ReplaceEmojiToHtml(string wxhost, string txt)
        {
            // Image base address under the given host; the emoji's key is appended as the file
            // name.
            var host = wxhost + "/zl/App_Content/Images/Face/";

            if (!String.IsNullOrEmpty(txt))
            {
                foreach (DictionaryEntry item in Emoji)
                {
                    // Example: every "[Smile]" becomes an img whose src is the host followed by
                    // "/zl/App_Content/Images/Face/1", with width 24px.
                    txt = txt.Replace(item.Value.ToString(), "<img src=\"" + host + item.Key.ToString() + "\" width=\"24px\">");
                }

                return txt;

            }
            // Null or empty text gives an empty string.
            return "";

        }

        #endregion
    }
}
