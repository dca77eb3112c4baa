/*
 * Converts between Douyin customer-service emotion markup and local emotion image paths using one
 * shared table, and recognises Douyin visitors by an identifier prefix. ReplaceHtmlToFace turns
 * matched emotion span elements into image paths by looking them up in m_Faces. ReplaceFaceToHtml
 * walks the same table the other way, turning image paths back into span elements named after the
 * bracketed keys. Both conversions log failures through ErrorLog and return text instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 抖音客服处理。
    /// </summary>
    public static class DouYinKFHelper
    {
        /// <summary>
        /// The prefix is compared against upper-cased identifiers, so it must stay upper-case for
        /// the case-insensitive match in IsDouYinVisitorByPrefix to work.
        /// </summary>
        public const string DouYinVisitorIdentityPrefix = "LRDYKF_";


        /// <summary>
        /// Maps bracketed emotion names to relative image paths. It is public and mutable, so any
        /// change made elsewhere affects both conversion methods.
        /// </summary>
        public static Dictionary<string, string> m_Faces = new Dictionary<string, string>{
            {"[微笑]","img/douyin/em/50.png"},{"[撇嘴]","img/douyin/em/1.png"},{"[色]","img/douyin/em/3.png"},{"[发呆]","img/douyin/em/4.png"},
            {"[得意]","img/douyin/em/7.png"},{"[流泪]","img/douyin/em/8.png"},{"[害羞]","img/douyin/em/9.png"},{"[闭嘴]","img/douyin/em/10.png"},
            {"[睡]","img/douyin/em/12.png"},{"[大哭]","img/douyin/em/13.png"},{"[尴尬]","img/douyin/em/14.png"},{"[发怒]","img/douyin/em/15.png"},
            {"[调皮]","img/douyin/em/16.png"},{"[呲牙]","img/douyin/em/17.png"},{"[惊讶]","img/douyin/em/18.png"},{"[难过]","img/douyin/em/19.png"},
            {"[冷汗]","img/douyin/em/20.png"},{"[抓狂]","img/douyin/em/21.png"},{"[吐]","img/douyin/em/22.png"},{"[偷笑]","img/douyin/em/23.png"},
            {"[愉快]","img/douyin/em/24.png"},{"[白眼]","img/douyin/em/25.png"},{"[傲慢]","img/douyin/em/26.png"},{"[饥饿]","img/douyin/em/27.png"},
            {"[困]","img/douyin/em/28.png"},{"[惊恐]","img/douyin/em/29.png"},{"[流汗]","img/douyin/em/30.png"},{"[憨笑]","img/douyin/em/31.png"},
            {"[大兵]","img/douyin/em/32.png"},{"[奋斗]","img/douyin/em/33.png"},{"[咒骂]","img/douyin/em/34.png"},{"[疑问]","img/douyin/em/35.png"},
            {"[嘘]","img/douyin/em/36.png"},{"[晕]","img/douyin/em/37.png"},{"[折磨]","img/douyin/em/38.png"},{"[衰]","img/douyin/em/39.png"},
            {"[骷髅]","img/douyin/em/40.png"},{"[敲打]","img/douyin/em/41.png"},{"[再见]","img/douyin/em/42.png"},{"[擦汗]","img/douyin/em/43.png"},
            {"[抠鼻]","img/douyin/em/44.png"},{"[鼓掌]","img/douyin/em/45.png"},{"[糗大了]","img/douyin/em/46.png"},{"[坏笑]","img/douyin/em/47.png"},
            {"[左哼哼]","img/douyin/em/48.png"},{"[右哼哼]","img/douyin/em/49.png"},{"[哈欠]","img/douyin/em/51.png"},{"[鄙视]","img/douyin/em/52.png"},
            {"[委屈]","img/douyin/em/53.png"},{"[快哭了]","img/douyin/em/54.png"},{"[阴险]","img/douyin/em/55.png"},{"[亲亲]","img/douyin/em/56.png"},
            {"[吓]","img/douyin/em/57.png"},{"[可怜]","img/douyin/em/58.png"},{"[菜刀]","img/douyin/em/59.png"},{"[西瓜]","img/douyin/em/60.png"},
            {"[啤酒]","img/douyin/em/61.png"},{"[篮球]","img/douyin/em/62.png"},{"[乒乓]","img/douyin/em/63.png"},{"[咖啡]","img/douyin/em/64.png"},
            {"[饭]","img/douyin/em/65.png"},{"[猪头]","img/douyin/em/66.png"},{"[绿帽]","img/douyin/em/67.png"},{"[夜宵]","img/douyin/em/68.png"},
            {"[钱]","img/douyin/em/70.png"},{"[炸弹]","img/douyin/em/71.png"},{"[匕首]","img/douyin/em/72.png"},{"[弱]","img/douyin/em/74.png"},
            {"[胜利]","img/douyin/em/75.png"},{"[庆祝]","img/douyin/em/76.png"},{"[勾引]","img/douyin/em/77.png"},{"[拳头]","img/douyin/em/78.png"},
            {"[差劲]","img/douyin/em/79.png"},{"[爱你]","img/douyin/em/80.png"},{"[NO]","img/douyin/em/81.png"},{"[OK]","img/douyin/em/82.png"},
            {"[爱情]","img/douyin/em/83.png"},{"[飞吻]","img/douyin/em/84.png"},{"[闪烁]","img/douyin/em/85.png"},{"[捂脸]","img/douyin/em/99.png"},
            {"[憧憬]","img/douyin/em/91.png"},{"[加油]","img/douyin/em/100.png"},{"[破涕为笑]","img/douyin/em/207.png"},{"[灵魂出窍]","img/douyin/em/255.png"},
        };

        /// <summary>
        /// 将抖音 HTML 表情替换为表情。
        /// </summary>
        /// <param name="txt">文本</param>
        public static string ReplaceHtmlToFace(string txt)
        {
            try
            {
                if (string.IsNullOrEmpty(txt)) return "";
                var temp = txt;
                // Captures the digits after emotion- and requires a space right after them. The
                // lazy .*? stops at the first closing span and, without Singleline, never crosses
                // a line break.
                var reg = new Regex(@"<span class=""emotion-(\d+) .*?<\/span>", RegexOptions.IgnoreCase);
                var mat = reg.Matches(temp);
                if (mat.Count > 0)
                {
                    foreach (Match m in mat)
                    {
                        var str = m.ToString();
                        // Only the copy used for the lookup is decoded; the replacement below
                        // still searches for the raw match text.
                        str = System.Web.HttpUtility.UrlDecode(str);
                        var has = str.Contains(@"<span class=""emotion-");
                        if (has)
                        {
                            // Removes everything from the start up to seven characters past the
                            // last <span, leaving only the tail of the element as the lookup key.
                            str = str.Replace(str.Substring(0, str.LastIndexOf(@"<span")+7), "");
                            str = str.Replace(@"class=""emotion-", "").Replace(@""" data-src=""https://p3-dy.byteimg.com/aweme/72x72/","");
                            // String.Replace swaps every copy of this match at once, so a repeated
                            // emotion is handled on its first match and later identical matches
                            // find nothing. A key absent from m_Faces throws KeyNotFoundException,
                            // which lands in the catch.
                            temp = temp.Replace(m.ToString(), m_Faces[str]);
                        }
                    }
                }
                return temp;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e,"ReplaceHtmlToFace"); 
                // Returns the untouched input, so replacements made before the failure are
                // dropped.
                return txt;
            }
        }

        /// <summary>
        /// 将表情替换为抖音 HTML 表情。
        /// </summary>
        /// <param name="txt">文本</param>
        public static string ReplaceFaceToHtml(string txt)
        {
            try
            {
                if (string.IsNullOrEmpty(txt)) return "";
                // Replaces all occurrences of each image path with a span whose class carries the
                // bracketed key. For example, img/douyin/em/50.png becomes a span with class
                // emotion-[微笑].
                foreach (var d in m_Faces)
                {
                    if (txt.Contains(d.Value))
                    {
                        txt = txt.Replace(d.Value, "<span class=\"emotion-" + d.Key + " wxim-emotion wxim-emotion--small\"></span>");
                    }
                }
                return txt;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "ReplaceFaceToHtml");
                // Unlike ReplaceHtmlToFace, this returns the partly converted text, because txt
                // was reassigned inside the loop.
                return txt;
            }
        }

        /// <summary>
        /// 按前缀判断是否为抖音客服访客。
        /// </summary>
        public static bool IsDouYinVisitorByPrefix(string cid,string sid)
        {
            try
            {
                var ret = false;
                // cid is checked first, and sid only when cid does not match. Either id starting
                // with the prefix in any letter case yields true, while null or empty ids are
                // skipped.
                if (!ret && !string.IsNullOrEmpty(cid) && cid.ToUpper().StartsWith(DouYinKFHelper.DouYinVisitorIdentityPrefix))
                {
                    ret = true;
                }else if (!ret && !string.IsNullOrEmpty(sid) && sid.ToUpper().StartsWith(DouYinKFHelper.DouYinVisitorIdentityPrefix))
                {
                    ret = true;
                }
                return ret;
            }
            catch
            {
                // Any exception during the checks is reported as not a Douyin visitor.
                return false;
            }
        }
    }
}
