/*
 * Converts WeChat emoticon codes to and from HTML image placeholders, and reduces chat message
 * HTML to labels, JSON parts or plain text. All shared state is one static Hashtable. It is built
 * lazily by the WXFace getter and read by ReplaceHtmlToWXFace, ReplaceWXFaceToHtml and
 * ReplaceFaceMark. ReplaceWXFaceToHtml writes img tags whose alt holds a table key, and
 * ReplaceHtmlToWXFace turns a key cut out of such a tag back into its table value. GetImageAndText
 * and RemoveHtmlTag work only on the input string and do not touch the table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;

namespace ObviNo.Codes.Common
{
    public class WXFaceHelper
    {
        /// <summary>
        /// Stays null until the first read of WXFace, then holds the filled table for the rest of
        /// the process.
        /// </summary>
        private static Hashtable _WXFace;

        /// <summary>
        /// 获取微信表情列表，并转成Hashtable
        /// </summary>
        public static Hashtable WXFace
        {
            get {
                // The table is built only on the first call. Later calls return the same instance
                // without rebuilding it.
                if (_WXFace == null)
                {
                    _WXFace = new Hashtable();

                    string[] wxfaceimg = new string[] { "/::)", "/::~", "/::B", "/::|", "/:8-)", "/::<", "/::$", "/::X", "/::Z", "/::'(", "/::-|", "/::@", "/::P", "/::D", "/::O", "/::(", "/::+", "/:--b", "/::Q", "/::T", "/:,@P", "/:,@-D", "/::d", "/:,@o", "/::g", "/:|-)", "/::!", "/::L", "/::>", "/::,@", "/:,@f", "/::-S", "/:?", "/:,@x", "/:,@@", "/::8", "/:,@!", "/:!!!", "/:xx", "/:bye", "/:wipe", "/:dig", "/:handclap", "/:&-(", "/:B-)", "/:<@", "/:@>", "/::-O", "/:>-|", "/:P-(", "/::'|", "/:X-)", "/::*", "/:@x", "/:8*", "/:pd", "/:<W>", "/:beer", "/:basketb", "/:oo", "/:coffee", "/:eat", "/:pig", "/:rose", "/:fade", "/:showlove", "/:heart", "/:break", "/:cake", "/:li", "/:bome", "/:kn", "/:footb", "/:ladybug", "/:shit", "/:moon", "/:sun", "/:gift", "/:hug", "/:strong", "/:weak", "/:share", "/:v", "/:@)", "/:jj", "/:@@", "/:bad", "/:lvu", "/:no", "/:ok", "/:love", "/:<L>", "/:jump", "/:shake", "/:<O>", "/:circle", "/:kotow", "/:turn", "/:skip", "/:#-0", "/:kiss", "/:<&", "/:&>" };
                    string[] wxfaceimg_back = new string[] { "[微笑]", "[撇嘴]", "[色]", "[发呆]", "[得意]", "[流泪]", "[害羞]", "[闭嘴]", "[睡]", "[大哭]", "[尴尬]", "[发怒]", "[调皮]", "[呲牙]", "[惊讶]", "[难过]", "[酷]", "[冷汗]", "[抓狂]", "[吐]", "[偷笑]", "[可爱]", "[白眼]", "[傲慢]", "[饥饿]", "[困]", "[惊恐]", "[流汗]", "[憨笑]", "[大兵]", "[奋斗]", "[咒骂]", "[疑问]", "[嘘]", "[晕]", "[折磨]", "[衰]", "[骷髅]", "[敲打]", "[再见]", "[擦汗]", "[抠鼻]", "[鼓掌]", "[糗大了]", "[坏笑]", "[左哼哼]", "[右哼哼]", "[哈欠]", "[鄙视]", "[委屈]", "[快哭了]", "[阴险]", "[亲亲]", "[吓]", "[可怜]", "[菜刀]", "[西瓜]", "[啤酒]", "[篮球]", "[乒乓]", "[咖啡]", "[饭]", "[猪头]", "[玫瑰]", "[凋谢]", "[嘴唇]", "[爱心]", "[心碎]", "[蛋糕]", "[闪电]", "[炸弹]", "[刀]", "[足球]", "[瓢虫]", "[便便]", "[月亮]", "[太阳]", "[礼物]", "[拥抱]", "[强]", "[弱]", "[握手]", "[胜利]", "[抱拳]", "[勾引]", "[拳头]", "[差劲]", "[爱你]", "[NO]", "[OK]", "[爱情]", "[飞吻]", "[跳跳]", "[发抖]", "[怄火]", "[转圈]", "[磕头]", "[回头]", "[跳绳]", "[挥手]", "[激动]", "[街舞]", "[献吻]", "[左太极]", "[右太极]" };

                    // Text codes are keyed by their position, so "/::)" is stored under "wxface_0"
                    // and "/::~" under "wxface_1". Because each key carries a distinct index, Add
                    // never meets a duplicate key.
                    for (int oi = 0; oi < wxfaceimg.Length; oi++)
                    {
                        _WXFace.Add("wxface_" + oi.ToString(), wxfaceimg[oi]);
                    }

                    // Bracketed names use their own index under a different prefix, so "[微笑]"
                    // becomes "wxemoji_0". These keys cannot collide with the "wxface_" keys.
                    for (int oi = 0; oi < wxfaceimg_back.Length; oi++)
                    {
                        _WXFace.Add("wxemoji_" + oi.ToString(), wxfaceimg_back[oi]);
                    }
                }

                return _WXFace;
            }
        }

        /// <summary>
        /// 文字消息里自动替换微信表情图片
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceHtmlToWXFace(string txt)
        {
            try
            {
                // Null and empty input both return "", never null.
                if (string.IsNullOrEmpty(txt)) return "";
                string result = txt;//返回都内容

                // The lazy ".+?" and ".*?" make each img tag a separate match, and group 1
                // captures the alt value.
                string preg = @"<img.+?alt=""(.*?)"".*?>";
                Regex r = new Regex(preg, RegexOptions.IgnoreCase);
                MatchCollection mc = r.Matches(result);
                if (mc.Count > 0)
                {
                    foreach (Match m in mc)
                    {
                        string imgurl = m.ToString();
                        // Only the decoded copy is inspected. The raw match text m.ToString() is
                        // what gets replaced in result, so the encoded form in the input must
                        // match exactly.
                        imgurl = System.Web.HttpUtility.UrlDecode(imgurl);
                        // Any img tag that does not reference Loading2.gif is left in place
                        // untouched.
                        if (!imgurl.Contains("Loading2.gif"))
                            continue;

                        //中文表情符号
                        if (imgurl.Contains("alt=\"&#"))
                        {
                            // The key is what remains after a fixed tag prefix and the ":\"/>"
                            // suffix are cut away. If the remainder is not a table key, the
                            // indexer yields null, ToString throws, and the catch returns the
                            // input unchanged.
                            string key = imgurl.Replace("<img src=\"../Images/Loading2.gif\" alt=\"", "").Replace(":\"/>", "");
                            result = result.Replace(m.ToString(), WXFace[key].ToString());
                        }

                        if (imgurl.Contains("alt=\":"))//微信表情符号
                        {
                            string key = imgurl.Replace("<img src=\"../Images/Loading2.gif\" alt=\"", "").Replace(":\"/>", "");
                            result = result.Replace(m.ToString(), WXFace[key].ToString());
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure discards all replacements made so far, and the caller gets the
                // original txt.
                ErrorLog.AddErrorLog(ex, "WXFaceHelper.ReplaceHtmlToWXFace");
                return txt;
            }
        }

        /// <summary>
        /// 微信表情由文字转换为HTML
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceWXFaceToHtml(string txt, int wxfacesize = 22)
        {
            // Sizes outside 1 to 22 are forced to 22.
            if (wxfacesize <= 0 || wxfacesize > 22)
                wxfacesize = 22;

            if (string.IsNullOrEmpty(txt)) return "";

            // The decoded text is used only to detect which codes appear. Replacement below works
            // on the original, still encoded txt.
            string decodetxt = System.Web.HttpUtility.HtmlDecode(txt);
            Dictionary<string, string> h = new Dictionary<string, string>();
            // Collects each table entry whose value occurs in the text, keyed by the table key,
            // e.g. "wxface_0" -> "/::)" when "/::)" is present.
            foreach (System.Collections.DictionaryEntry de in WXFace)
            {
                if (decodetxt.Contains(de.Value.ToString()))
                    if (!h.ContainsKey(de.Value.ToString()))
                        h.Add(de.Key.ToString(), de.Value.ToString());
            }

            // Replacements run in the order the Hashtable yields its entries, not in order of
            // appearance in the text.
            foreach (KeyValuePair<string, string> kvp in h)
            {
                // The alt attribute receives the table key, not the code, so "/::)" becomes
                // alt="wxface_0".
                string txtimg = "<img src=\"./Images/Loading2.gif\" alt=\"{0}\" />";//图片路径

                string face = kvp.Value;
                // "/::<" is replaced raw. In every other code, the encoded apostrophe "&#39;" is
                // turned back into a plain apostrophe, as in "/::'(".
                if (kvp.Value != "/::<")
                    face = System.Web.HttpUtility.HtmlEncode(kvp.Value).Replace("&#39;", "'");

                txt = txt.Replace(face, string.Format(txtimg, kvp.Key));
            }

            return txt;
        }

        /// <summary>
        /// 替换含有表情符号的文字
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ReplaceFaceMark(string txt)
        {
            // Null and empty input both return "".
            if (string.IsNullOrEmpty(txt)) return "";

            // istxt turns true only when a table value itself contains "[表情]".
            bool istxt = false;
            foreach (System.Collections.DictionaryEntry de in WXFace)
            {
                if (de.Value.ToString().Contains("[表情]"))
                    istxt = true;

                txt = txt.Replace(de.Value.ToString(), "[表情]");

                // Until istxt is set, the first replacement that leaves "[表情]" in txt collapses
                // the whole result to "[表情]". For example, "hi /::)" becomes "hi [表情]" and then
                // just "[表情]". Input that already contains "[表情]" collapses on the first pass.
                if (!istxt && txt.Contains("[表情]"))
                {
                    txt = "[表情]";
                    break;
                }
            }

            // retp is taken after the emoticon step and is not refreshed. Both link checks below
            // therefore test the same text, and the second overwrites the first when both match.
            string retp = txt.ToLower();
            if (retp.Contains("http") && retp.Contains("no_auto_play=true"))
            {
                txt = "[可匹配WeChat表情的动画图片]";
            }

            if (retp.Contains("http") && (retp.Contains("src") || retp.Contains("iconcdb=true")))
            {
                txt = "[图片]";
            }

            // This tests the current txt. The labels set above contain no "xml", so this label
            // applies only when neither link check fired.
            if (txt.ToLower().Contains("xml"))
            {
                txt = "[支持标签的显示]";
            }

            return txt;
        }

        /// <summary>
        /// Splits message HTML into a JSON array of {type, data} objects. The type is
        /// "&lt;text&gt;", "&lt;img&gt;" or "&lt;xml&gt;", and the parts appear in the order the
        /// img tags split the text.
        /// </summary>
        public static string GetImageAndText(string txt)
        {
            Newtonsoft.Json.Linq.JArray array = new Newtonsoft.Json.Linq.JArray();

            // Null or empty input still yields one text part whose data is the input as given.
            if (string.IsNullOrEmpty(txt))
            {
                Newtonsoft.Json.Linq.JObject jt = new Newtonsoft.Json.Linq.JObject();
                jt.Add("type", "<text>");
                jt.Add("data", txt);
                array.Add(jt);
                return array.ToString();
            }

            Dictionary<String, Newtonsoft.Json.Linq.JObject> dbList = new Dictionary<String, Newtonsoft.Json.Linq.JObject>();
            string content = txt;
            Regex r = new Regex(@"<img.+?alt=""(.*?)"".*?>", RegexOptions.IgnoreCase);
            MatchCollection mc = r.Matches(content);
            if (mc.Count == 0)
            {
                Newtonsoft.Json.Linq.JObject jit2 = new Newtonsoft.Json.Linq.JObject();
                jit2.Add("type", "<text>");
                // With no img tags, the whole message becomes one text part. Line breaks become
                // "\n" and "&nbsp;" is dropped.
                jit2.Add("data", txt.Replace("<br />", "\n").Replace("<br>", "\n").Replace("&nbsp;", ""));
                array.Add(jit2);
                return array.ToString();
            }

            Newtonsoft.Json.Linq.JObject jit;
            string indexValue;
            string regex;
            foreach (Match m in mc)
            {
                jit = new Newtonsoft.Json.Linq.JObject();
                indexValue = m.ToString();
                indexValue = System.Web.HttpUtility.UrlDecode(indexValue);
                // Tags containing "<view " become xml parts. Their data is everything before
                // src=", with "<view " and all spaces removed.
                if (indexValue.Contains("<view "))
                {
                    jit.Add("type", "<xml>");
                    jit.Add("data", indexValue.Remove(indexValue.IndexOf("src=\"")).Replace("<view ", "").Replace(" ", "").Trim());
                }
                else
                {
                    jit.Add("type", "<img>");
                    // Worked example: <img src="a.png" alt="x"> is cut at the first quote followed
                    // by a space, giving <img src="a.png. Spaces are then removed, and the text
                    // before src=" is dropped. That leaves a.png, so src must be the first
                    // attribute.
                    indexValue = indexValue.Remove(indexValue.IndexOf("\" ")).Replace(" ", "");
                    indexValue = indexValue.Remove(0, indexValue.IndexOf("src=\""));
                    jit.Add("data", indexValue.Replace("src=\"", ""));
                }

                // Each tag is swapped in content for a fresh 32-hex-digit GUID marker, and its
                // part is stored under that marker so the text around it can be cut out below.
                regex = Guid.NewGuid().ToString("N");
                dbList.Add(regex, jit);
                content = content.Replace(m.ToString(), regex);
            }

            string text;
            foreach (var it in dbList)
            {
                // Everything before the marker is the text that precedes this tag. It becomes a
                // text part only if it is non-empty.
                text = content.Substring(0, content.IndexOf(it.Key));
                if (text.Length > 0)
                {
                    jit = new Newtonsoft.Json.Linq.JObject();
                    jit.Add("type", "<text>");
                    jit.Add("data", text.Replace("<br />", "\n").Replace("<br>", "\n").Replace("&nbsp;", ""));
                    array.Add(jit);
                }

                array.Add(it.Value);
                // Removes the consumed text and marker, so the next marker's preceding text starts
                // at index 0. For example, "a M1 b M2" becomes " b M2".
                content = content.Replace(text + it.Key, "");
            }

            // Whatever follows the last marker becomes a final text part.
            if (content.Length > 0)
            {
                jit = new Newtonsoft.Json.Linq.JObject();
                jit.Add("type", "<text>");
                jit.Add("data", content.Replace("<br />", "\n").Replace("<br>", "\n").Replace("&nbsp;", ""));
                array.Add(jit);
            }

            return array.ToString();
        }

        /// <summary>
        /// Returns the message with markup removed. A null msg makes Regex.Replace throw, and the
        /// empty catch then returns null.
        /// </summary>
        public static string RemoveHtmlTag(string msg)
        {
            try
            {
                // Removes complete tags first. The patterns after it remove tag openings that have
                // no closing ">", along with "&nbsp;".
                msg = Regex.Replace(msg, @"<[^>]*>", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<div", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</div", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<br", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<p", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<label", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<table", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<form", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<select", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"<option", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</p", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"&nbsp;", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</label", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</table", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</form", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</select", "", RegexOptions.IgnoreCase);
                msg = Regex.Replace(msg, @"</option", "", RegexOptions.IgnoreCase);
            }
            catch
            { }
            // Returns whatever stripping finished before any exception.
            return msg;
        }
    }
}
