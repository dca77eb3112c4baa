/*
 * Helpers for a server: they map promotion source codes to library and source names and build a
 * compact JSON summary of promoted content. They also clean editor HTML by swapping image tags for
 * configured text, dropping comments and rewriting banner media tags according to the operator's
 * rights. Every method is static, and most catch their own exceptions and return a fallback
 * instead of throwing. The only shared state is the PeldetraAppSetValue lookup that the image
 * filter reads.
 */
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Linq;
using Dapper;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using System.Text.RegularExpressions;
using System.Web;

namespace EllaTec.Codes.Common
{
    /// <summary>
    ///     服务器自定义方法类
    /// </summary>
    public partial class PeldetraManager
    {
        /// <summary>Image tag (its attributes, without "img" and quotes) to the text that FilterHtmlToImgPeldetraAppSetValue
        /// puts in its place. Nothing in the repo fills it, so the filter leaves the html as it is.</summary>
        private static readonly System.Collections.Generic.Dictionary<string, object> PeldetraAppSetValue = new System.Collections.Generic.Dictionary<string, object>();

        #region 百度推广库数据处理

        /// <summary>
        /// 库名选择
        /// </summary>

        public static string GetBaiduTGProductKindName(string sourceType, string isbdNingMengAiMei)
        {
            var result = string.Empty;
            try
            {
                // A null sourceType or isbdNingMengAiMei throws here, and the catch then returns
                // sourceType unchanged.
                var isProduct = sourceType.Equals("#ismanner#");
                var isWeb = sourceType.Equals("#isyuanliaowika#");
                var isNMColl = isbdNingMengAiMei.Equals("1");
                var isSZF = sourceType.Equals("#szfwb#");
                var isSZF1 = sourceType.Equals("#szfzb#");
                // The first matching code wins, and both "#szfwb#" and "#szfzb#" map to "szfwb".
                // For example, "#szfzb#" with flag "0" gives "szfwb".
                if (isProduct) result = "kumai";
                else if (isWeb) result = "yuanliao";
                else if (isSZF) result = "szfwb";
                else if (isSZF1) result = "szfwb";
                else result = "other";
                // A flag of "1" overrides whatever the source code chose, so "#ismanner#" with "1"
                // gives "nmzx".
                if (isNMColl) result = "nmzx";
            }
            catch
            {
                result = sourceType;
            }
            return result;
        }

        /// <summary>
        /// 获取推广来源
        /// </summary>
        public static string GetBaiduTGSourceKindName(string kindType)
        {
            string result;
            // Only "kumai" and "yuanliao" have their own names. Every other value, including
            // "szfwb", "nmzx", "other" and null, falls to the default.
            switch (kindType)
            {
                case "kumai":
                    result = "自有库";
                    break;
                case "yuanliao":
                    result = "原料网";
                    break;
                default:
                    result = "百度牛盟";
                    break;
            }
            return result;
        }

        /// <summary>
        /// 生成百度牛盟产品推送信息
        /// </summary>
        public static string CreateBaiduNMDataForDB(bool isContainNMProduct, int nmProductCount, bool isContainNMCoupon, int nmCouponCount, bool isContainNMAnLi, int nmAnLiCount)
        {
            string jsonData;
            try
            {
                // The booleans are stored as the strings "1"/"0" while the counts stay JSON
                // numbers. Formatting.None gives one compact line, such as
                // {"ISPRODUCT":"1","PRODUCTCOUNT":3,"ISCOUPON":"0","COUPONCOUNT":0,...}.
                var jb = new JObject();
                jb.Add("ISPRODUCT", isContainNMProduct ? "1" : "0");
                jb.Add("PRODUCTCOUNT", nmProductCount);
                jb.Add("ISCOUPON", isContainNMCoupon ? "1" : "0");
                jb.Add("COUPONCOUNT", nmCouponCount);
                jb.Add("ISANLI", isContainNMAnLi ? "1" : "0");
                jb.Add("ANLICOUNT", nmAnLiCount);
                jsonData = jb.ToString(Formatting.None);
            }
            catch
            {
                // Any failure yields an empty string rather than partial JSON.
                jsonData = string.Empty;
            }
            return jsonData;
        }

        #endregion

        /// <summary>
        /// 将HTML中的图片替换为设置值
        /// </summary>
        internal static string FilterHtmlToImgPeldetraAppSetValue(object html)
        {
            try
            {
                // Matches each whole img tag from "<img" to the first ">", case-insensitively.
                var pattern = "<img[^>]+>";
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
                var matchs = regex.Matches((string)html);
                if (matchs.Count > 0)
                {
                    for (int i = 0; i < matchs.Count; i++)
                    {
                        string str = matchs[i].ToString();
                        // Strips the first and last characters (the angle brackets), every "img"
                        // substring and all double quotes, so the attributes left over form the
                        // lookup key into PeldetraAppSetValue.
                        string str2 = str.Substring(1, str.Length - 2).Replace("img", "").Replace("\"", "");
                        if (PeldetraAppSetValue.ContainsKey(str2))
                        {
                            string str5 = Convert.ToString(PeldetraAppSetValue[str2]);
                            // String.Replace swaps every copy of the same tag text at once, so a
                            // later identical match finds nothing left to replace.
                            html = ((string)html).Replace(str, str5);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so replacements made before the
                // failure stay in the returned html.
                ErrorLog.AddErrorLog(exception, "过滤html中的图片异常,方法FilterHtmlToImgPeldetraAppSetValue");
            }
            return (string)html;
        }

        /// <summary>
        /// 只包含中文 字符 标点符号  过滤空格
        /// </summary>
        internal static bool IsChineseText(object text)
        {
            // Accepts CJK ideographs U+4E00–U+9FA5, CJK punctuation U+3000–U+303F, full/half-width
            // forms U+FF00–U+FFEF and whitespace. The + needs at least one character, so an empty
            // string gives false, and any Latin letter or ASCII digit also gives false.
            return System.Text.RegularExpressions.Regex.IsMatch((string)text, @"^[\u4e00-\u9fa5\u3000-\u303f\uff00-\uffef\s]+$");
        }

        /// <summary>
        /// 获取类名
        /// </summary>
        internal static string GetClassName(object jsonItem)
        {
            try
            {
                // A missing "classname" key makes the indexer return null, the ToString call
                // throws, and the catch falls through to an empty string.
                var c = ((JObject)jsonItem)["classname"].ToString();
                // Keeps only the text before the first "{" and then drops leading single quotes,
                // so "'Foo{x}" becomes "Foo".
                if (c.Contains("{"))
                    c = c.Substring(0, c.IndexOf("{"));
                c = c.TrimStart(new char[] { '\'' });
                return c;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// 过滤指定属性
        /// </summary>
        internal static string FilterEditorBanner(object poolKey, object taskKey, object html)
        {
            string str;
            try
            {
                // The task looked up by pool and task key decides what gets filtered. With no
                // task, or an admin task, the html passes through untouched.
                var g = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get((string)poolKey, (string)taskKey);
                if (g == null)
                {
                    return (string)html;
                }
                if (g.IsAdmin)
                {
                    return (string)html;
                }
                bool flag = false;
                // flag is true when the operator lacks right k50, which controls video and audio.
                // flag2 is true when the operator lacks k29, which controls marquee.
                if (!g.OperatorList.Exists(pool => pool == EnumOperatorPurview.k50))
                {
                    flag = true;
                }
                var flag2 = false;
                if (!g.OperatorList.Exists(pool => pool == EnumOperatorPurview.k29))
                {
                    flag2 = true;
                }
                // With neither right there is nothing to rewrite.
                if (flag && flag2)
                {
                    return (string)html;
                }
                // Splitting on '>' leaves each tag's opening text as one fragment without its
                // closing bracket.
                var inlines = ((string)html).Split(new char[] { '>' });
                if (inlines.Length == 0)
                {
                    return (string)html;
                }
                var marqueeTag = "<marquee";
                var marqueeItem = string.Empty;
                var videoTag = "<video";
                var videoItem = string.Empty;
                var audioTag = "<audio";
                var audioItem = string.Empty;
                for (int i = 0; i < inlines.Length; i++)
                {
                    var item = inlines[i];
                    // Only fragments that name the tag and also contain the banner marker count.
                    // Only the first such fragment per tag type is kept, with the marker removed.
                    if (System.Text.RegularExpressions.Regex.IsMatch(item, marqueeTag, System.Text.RegularExpressions.RegexOptions.IgnoreCase) && item.Contains(StringConst.EditorHtmlBannerString))
                    {
                        if (string.IsNullOrEmpty(marqueeItem))
                        {
                            marqueeItem = item.Replace(StringConst.EditorHtmlBannerString, "");
                        }
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(item, videoTag, System.Text.RegularExpressions.RegexOptions.IgnoreCase) && item.Contains(StringConst.EditorHtmlBannerString))
                    {
                        if (string.IsNullOrEmpty(videoItem))
                        {
                            videoItem = item.Replace(StringConst.EditorHtmlBannerString, "");
                        }
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(item, audioTag, System.Text.RegularExpressions.RegexOptions.IgnoreCase) && item.Contains(StringConst.EditorHtmlBannerString))
                    {
                        if (string.IsNullOrEmpty(audioItem))
                        {
                            audioItem = item.Replace(StringConst.EditorHtmlBannerString, "");
                        }
                    }
                }
                // Each occurrence in the html of the captured text (the fragment with the marker
                // stripped) is replaced by the tag name plus "banner", for example
                // "<marqueebanner". Marquee needs k29, while video and audio need k50.
                if (!flag2 && !string.IsNullOrEmpty(marqueeItem))
                {
                    html = ((string)html).Replace(marqueeItem, marqueeTag + "banner");
                }
                if (!flag)
                {
                    if (!string.IsNullOrEmpty(videoItem))
                    {
                        html = ((string)html).Replace(videoItem, videoTag + "banner");
                    }
                    if (!string.IsNullOrEmpty(audioItem))
                    {
                        html = ((string)html).Replace(audioItem, audioTag + "banner");
                    }
                }
                return (string)html;
            }
            catch
            {
                // Any exception returns the html as it stood, which may already include
                // replacements made before the failure.
                str = (string)html;
            }
            return str;
        }

        /// <summary>
        /// 过滤html注释
        /// </summary>
        internal static string FilterHtmlComment(object html)
        {
            try
            {
                // "[^>]*" stops the match at any ">", so a comment whose body contains ">" is left
                // in place.
                html = Regex.Replace((string)html, "<!--[^>]*-->", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return (string)html;
            }
            return (string)html;
        }
    }
}
