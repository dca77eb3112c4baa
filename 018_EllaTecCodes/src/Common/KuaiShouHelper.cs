/*
 * Converts chat text between face-image <img> tags and bracketed text codes through one shared
 * table of image file names and codes, and recognises visitors whose visitor or session id carries
 * a fixed prefix. ReplaceHtmlToFace looks each tag's file name up by key. ReplaceFaceToHtml walks
 * every entry and writes tags in the `src="/Images/Faces/NAME" />` shape that the reverse method
 * strips, so text can be converted out and back. Both conversion methods return "" for null or
 * empty input and hand back the text after logging any exception. IsKuaiShouVisitor reads the two
 * ids from a chat item and passes them to IsKuaiShouVisitorByPrefix.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Model.Mod; // for ModChatItem

namespace EllaTec.Codes.Common
{
    public static class KuaiShouHelper
    {
        /// <summary>
        /// 快手访客 ID 前缀
        /// </summary>
        public const string KuaiShouVisitorIdentityPrefix = "LRKWAI_";

        /// <summary>
        /// 表情图片文件名 -> 表情代码
        /// </summary>
        public static Dictionary<string, string> m_Faces = new Dictionary<string, string>
        {
            {"1.gif", "[大笑]" },
            {"2.gif", "[滑稽]" },
            {"3.gif", "[色]" },
            {"4.gif", "[发呆]" },
            {"5.gif", "[得意]" },
            {"6.gif", "[害羞]" },
            {"7.gif", "[口水]" },
            {"8.gif", "[囧]" },
            {"9.gif", "[发怒]" },
            {"10.gif", "[调皮]" },
            {"11.gif", "[呲牙]" },
            {"12.gif", "[微笑]" },
            {"13.gif", "[难过]" },
            {"14.gif", "[酷]" },
            {"15.gif", "[非典]" },
            {"16.gif", "[惊讶]" },
            {"17.gif", "[流汗]" },
            {"18.gif", "[惊恐]" },
            {"19.gif", "[憨笑]" },
            {"20.gif", "[愤怒]" },
            {"21.gif", "[悠闲]" },
            {"22.gif", "[奋斗]" },
            {"23.gif", "[疑问]" },
            {"24.gif", "[嘘]" },
            {"25.gif", "[晕]" },
            {"26.gif", "[衰]" },
            {"27.gif", "[骷髅]" },
            {"28.gif", "[敲打]" },
            {"29.gif", "[再见]" },
            {"30.gif", "[擦汗]" },
            {"31.gif", "[抠鼻]" },
            {"32.gif", "[鼓掌]" },
            {"33.gif", "[坏笑]" },
            {"34.gif", "[右哼哼]" },
            {"35.gif", "[左哼哼]" },
            {"36.gif", "[哈欠]" },
            {"37.gif", "[愉快]" },
            {"38.gif", "[鄙视]" },
            {"39.gif", "[焦急]" },
            {"40.gif", "[委屈]" },
            {"41.gif", "[快哭了]" },
            {"42.gif", "[亲亲]" },
            {"43.gif", "[吓]" },
            {"44.gif", "[可怜]" },
            {"45.gif", "[菜刀]" },
            {"46.gif", "[啤酒]" },
            {"47.gif", "[篮球]" },
            {"48.gif", "[乒乓]" },
            {"49.gif", "[咖啡]" },
            {"50.gif", "[饭]" },
            {"51.gif", "[猪头]" },
            {"52.gif", "[玫瑰]" },
            {"53.gif", "[凋谢]" },
            {"54.gif", "[示爱]" },
            {"55.gif", "[爱心]" },
            {"56.gif", "[心碎]" },
            {"57.gif", "[蛋糕]" },
            {"58.gif", "[闪电]" },
            {"59.gif", "[炸弹]" },
            {"60.gif", "[刀]" },
            {"61.gif", "[足球]" },
            {"62.gif", "[瓢虫]" },
            {"63.gif", "[便便]" },
            {"64.gif", "[月亮]" },
            {"65.gif", "[太阳]" },
            {"66.gif", "[礼物]" },
            {"67.gif", "[抱抱]" },
            {"68.gif", "[赞]" },
            {"69.gif", "[差劲]" },
            {"70.gif", "[握手]" },
            {"71.gif", "[胜利]" },
            {"72.gif", "[抱拳]" },
            {"73.gif", "[勾引]" },
            {"74.gif", "[拳头]" },
            {"75.gif", "[OK]" },
            {"76.gif", "[合十]" },
            {"77.gif", "[啤酒]" },
            {"78.gif", "[牛啤]" },
            {"79.gif", "[咖啡]" },
            {"80.gif", "[钱]" },
            {"81.gif", "[俏皮]" },
            {"82.gif", "[可爱]" },
            {"83.gif", "[困]" },
            {"84.gif", "[震惊]" },
            {"85.gif", "[5011]" },
            {"86.gif", "[惊喜]" },
            {"87.gif", "[炸弹]" },
            {"88.gif", "[狂吐]" },
            {"89.gif", "[恐惧]" },
            {"90.gif", "[鬼脸]" },
            {"91.gif", "[老大]" },
            {"92.gif", "[猪]" },
            {"93.gif", "[傲慢]" },
            {"94.gif", "[大香蕉]" },
            {"95.gif", "[比耶]" },
            {"96.gif", "[吃惊]" },
            {"97.gif", "[喜欢]" },
            {"98.gif", "[囧囧]" },
            {"99.gif", "[绿丝带]" },
            {"100.gif", "[百酿]" },
            {"101.gif", "[米酒]" },
            {"102.gif", "[威士忌]" },
            {"212.png", "[拜拜]" },
            {"213.png", "[磕头]" },
            {"214.png", "[┻┻︵╰(‵□′)╯︵┻┻]" },
            {"215.png", "[摇头]" },
            {"216.png", "[(ಥ﹏ಥ)]" },
            {"217.png", "[无奈]" },
            {"218.png", "[生气]" },
            {"219.png", "[(☞ﾟヮﾟ)☞]" },
            {"220.png", "[捂脸]" },
            {"221.png", "[烧炸鸡]" },
            {"222.png", "[开枪]" },
            {"223.png", "[(СΔС)]" },
            {"224.png", "[蛤蟆]" },
            {"225.png", "[(ಥ_ಥ)]" },
            {"226.png", "[(ó﹏ò。)]" },
            {"227.png", "[倒]" },
            {"228.png", "[真的]" },
            {"229.png", "[ο(=•ω＜=)ρ⌒☆]" },
            {"230.png", "[ヽ(✿ﾟ▽ﾟ)ノ]" },
            {"231.png", "[ԅ(¯﹃¯ԅ)]" },
            {"232.png", "[这边]" },
            {"233.png", "[这个]" },
            {"234.png", "[(ノ｀⌒´)ノ彡┻━┻]" },
            {"235.gif", "[:愛:]" },
            {"236.gif", "[:衰:]" },
            {"237.gif", "[:譏諷:]" },
            {"238.gif", "[:死:]" },
            {"239.gif", "[:票票:]" },
            {"240.gif", "[:嘔吐:]" },
            {"241.gif", "[:怒:]" },
            {"242.gif", "[:驚訝:]" },
            {"243.gif", "♪" },
            {"244.png", "[:佩服:]" },
            {"245.png", "[:尷尬:]" },
            {"246.png", "[:敲頭:]" },
            {"247.png", "[:紅心:]" },
            {"248.png", "[:破碎的红:]" },
        };

        /// <summary>
        /// 将HTML表情图片转为code
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReplaceHtmlToFace(string txt)
        {
            string tmp = "";
            try
            {
                // Null or empty input gives "" rather than null.
                if (string.IsNullOrEmpty(txt)) return "";

                string strTxt = txt;
                // The lazy `(.|\n)*?` stops at the first `>`, so each tag is matched on its own
                // even when it spans line breaks; IgnoreCase also catches `<IMG`.
                Regex regex = new Regex(@"<img(.|\n)*?>", RegexOptions.IgnoreCase);
                MatchCollection matches = regex.Matches(strTxt);
                if (matches.Count > 0)
                {
                    foreach (Match p in matches)
                    {
                        tmp = p.ToString();
                        // Decoding lets a percent-encoded path still pass the folder check below.
                        // The decoded copy is used only to find the file name; the replacement
                        // further down searches for the raw match text.
                        tmp = HttpUtility.UrlDecode(tmp);
                        // Images outside the faces folder stay in the text unchanged.
                        if (!tmp.Contains("/Images/Faces/"))
                        {
                            continue;
                        }

                        // 获取当前匹配到的表情图片文件名
                        string strUrl = tmp.Replace(tmp.Substring(0, tmp.LastIndexOf("/Faces/") + 7), "");
                        // The longer tails must be removed before the bare `" />`, otherwise
                        // `3.gif" width="16" />` would become `3.gif" width="16` and miss the
                        // table. Example: `<img src="/Images/Faces/12.gif" />` is cut after
                        // "/Faces/" (7 characters past its index) to `12.gif" />`, and the last
                        // removal leaves "12.gif".
                        strUrl = strUrl.Replace(@""" width=""15"" height=""15"" align=""absMiddle"" />", "");
                        strUrl = strUrl.Replace(@""" width=""16"" />", "");
                        strUrl = strUrl.Replace(@""" />", "");

                        // A file name missing from the table, or a tag whose attributes end in
                        // none of the three known tails, leaves the tag as it was.
                        if (m_Faces.ContainsKey(strUrl))
                        {
                            // Replace swaps every identical copy of this tag at once, so "12.gif"
                            // becomes "[微笑]" wherever that exact tag text repeats, and later
                            // matches with the same text find nothing left to replace.
                            strTxt = strTxt.Replace(p.ToString(), m_Faces[strUrl]);
                        }
                    }
                }
                return strTxt;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ReplaceHtmlToFace");
                // On failure the caller gets the untouched input rather than partly converted
                // text, because only strTxt held the changes.
                return txt;
            }
        }
        /// <summary>
        /// 将code转为HTML
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReplaceFaceToHtml(string txt)
        {
            try
            {
                if (string.IsNullOrEmpty(txt)) return "";
                // Each code is replaced everywhere it occurs; for example "[赞]" becomes `<img
                // src="/Images/Faces/68.gif" />`. Codes shared by two file names ("[啤酒]", "[咖啡]",
                // "[炸弹]") turn into whichever of those entries the enumeration reaches first, and
                // the later entry then finds nothing to replace. "243.gif" maps to a bare "♪" with
                // no brackets, so that character in plain text also becomes an image.
                foreach (var kv in m_Faces)
                {
                    if (txt.Contains(kv.Value))
                    {
                        // The generated tag ends in `" />`, the tail ReplaceHtmlToFace removes
                        // last, so its output converts back to the same code.
                        txt = txt.Replace(kv.Value, string.Concat(@"<img src=""/Images/Faces/", kv.Key, @""" />"));
                    }
                }
                return txt;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ReplaceFaceToHtml");
                // txt is reassigned inside the loop, so after an exception the returned text may
                // already contain some converted tags.
                return txt;
            }
        }

        /// <summary>
        /// 判斷一條 ModChatItem 是否為快手（LRKWAI_）訪客發言。
        /// 依據 SwtVisitorInfo.VisitorID 或 SessionID 是否以 KuaiShouVisitorIdentityPrefix 開頭。
        /// </summary>
        /// <param name="chatItem">ModChatItem，可為 null</param>
        /// <returns>true 表示快手訪客</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsKuaiShouVisitor(ModChatItem chatItem)
        {
            bool isKuaiShou = false;
            try
            {
                // A null item yields false.
                if (chatItem != null)
                {
                    // Any exception raised while reading the two ids is swallowed by the empty
                    // catch, and the method returns false.
                    string vid = chatItem.SwtVisitorInfo.VisitorID;
                    string sid = chatItem.SessionID;
                    isKuaiShou = IsKuaiShouVisitorByPrefix(vid, sid);
                }
            }
            catch { }
            return isKuaiShou;
        }

        /// <summary>
        /// 直接以原始字符串（VID / SessionID）判斷是否快手訪客。
        /// </summary>
        /// <param name="cid">VID（nullable）</param>
        /// <param name="sid">SessionID（nullable）</param>
        /// <returns>true 表示快手訪客</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsKuaiShouVisitorByPrefix(string cid, string sid)
        {
            bool result = false;
            try
            {
                // Both sides are upper-cased, so the match ignores case: "lrkwai_123" becomes
                // "LRKWAI_123", which starts with "LRKWAI_", giving true. Null or empty ids are
                // skipped.
                if (!result && !string.IsNullOrEmpty(cid) &&
                    cid.ToUpper().StartsWith(KuaiShouVisitorIdentityPrefix.ToUpper()))
                    result = true;

                // The session id is tested only when the visitor id did not match, so either id
                // alone is enough to return true.
                if (!result && !string.IsNullOrEmpty(sid) &&
                    sid.ToUpper().StartsWith(KuaiShouVisitorIdentityPrefix.ToUpper()))
                    result = true;
            }
            catch { }
            return result;
        }
    }
}
