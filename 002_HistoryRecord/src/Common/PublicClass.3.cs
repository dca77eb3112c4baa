/*
 * Static helpers for the history-record screens. They turn localized filter texts from the
 * resource table into query values, reshape chat HTML and encoded product, coupon and diary-book
 * messages into displayable text, normalize language codes and set up history searches. Two pieces
 * of shared state link the methods. InitHisWhereSql writes the
 * PublicData.Instance.HisSearchFilters singleton before it builds the where string.
 * InitMaliceVisitRules fills Settings.Default.MaliceVisitRules, whose positions CheckMaliceIsOpent
 * later reads by enum index. Most methods swallow exceptions and fall back to an empty string, the
 * input text or a default value.
 */
using HistoryRecord.Model;
using HistoryRecord.Model.BaiduNM;
using HistoryRecord.Model.Enum;
using HistoryRecord.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.Common
{
    public static partial class PublicClass
    {

        /// <summary>
        /// Maps a chat-source text chosen in the UI to its numeric PeldetraChatFromTypeEnum value,
        /// formatted through CheckData.Check_String. The == comparison is exact and case-sensitive
        /// against the current resource texts. Null, empty, the "all" entry and any unmatched text
        /// all give an empty string. If anything inside throws, the catch leaves re at the value it
        /// already held.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetReceiveChatTypeIDByName(string receiveChatTypeText)
        {
            var re = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(receiveChatTypeText)) return re;
                if (receiveChatTypeText == Res.Records1.String218)//"全部"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String228)//"人工"
                {
                    re = CheckData.Check_String((int)PeldetraChatFromTypeEnum.CS);
                }
                else if (receiveChatTypeText == Res.Records1.String229)//"百度"
                {
                    re = CheckData.Check_String((int)PeldetraChatFromTypeEnum.Baidu);
                }
                else if (receiveChatTypeText == Res.Records1.String230)//"百科"
                {
                    re = CheckData.Check_String((int)PeldetraChatFromTypeEnum.BaiduBaike);
                }
                else if (receiveChatTypeText == Res.Records1.String231)//"我问我答"
                {
                    re = CheckData.Check_String((int)PeldetraChatFromTypeEnum.WenWenWoDa);
                }
                else
                {
                    re = string.Empty;
                }
            }
            catch
            {
                // ignored
            }
            return re;
        }

        /// <summary>
        /// Works alongside GetReceiveChatTypeIDByName and handles the "only ... response" entries.
        /// For these it returns the name of an OnlyDefinedReceiveChatTypeEnum member, such as
        /// OnlyCSReceive, because enum ToString yields the member name. Branches are tested in
        /// order, so a text equal to "all" or to one of the four source-type resources yields an
        /// empty string even if it also equals a later resource. Null, empty and unknown texts also
        /// give an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetReceiveChatTypeOnlyByName(string receiveChatTypeText)
        {
            var re = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(receiveChatTypeText)) return re;
                if (receiveChatTypeText == Res.Records1.String218)//"全部"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String228)//"人工"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String229)//"百度"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String230)//"百科"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String231)//"我问我答"
                {
                    re = string.Empty;
                }
                else if (receiveChatTypeText == Res.Records1.String294)//"仅人工回应"
                {
                    re = OnlyDefinedReceiveChatTypeEnum.OnlyCSReceive.ToString();
                }
                else if (receiveChatTypeText == Res.Records1.String295)//"仅智能回应"
                {
                    re = OnlyDefinedReceiveChatTypeEnum.OnlyRobotReceive.ToString();
                }
                else if (receiveChatTypeText == Res.Records1.String296)//"仅营销回应"
                {
                    re = OnlyDefinedReceiveChatTypeEnum.OnlySWTRobotReceive.ToString();
                }
                else if (receiveChatTypeText == Res.Records1.String297)//"仅渠道回应"
                {
                    re = OnlyDefinedReceiveChatTypeEnum.OnlyChannelRobotReceive.ToString();
                }
                else
                {
                    re = string.Empty;
                }
            }
            catch
            {
                // ignored
            }
            return re;
        }

        /// <summary>
        /// Null or empty input returns an empty string, not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatMargin(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";

            text = Regex.Replace(text, "<div class=\"margin15\">", "<div class=\"margin15\">");
            return text;
        }

        /// <summary>
        /// 清除h5标签
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveHtmlTag(string msg)
        {
            #region 清除h5标签
            // Expects a non-null msg, since Regex.Replace throws ArgumentNullException on null
            // input. Each step works on the result of the previous one. These first four remove
            // only the opening document-level tags, so closing tags such as </body> stay in the
            // text.
            msg = Regex.Replace(msg, @"<html\b[^<>]*>", "", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<title\b[^<>]*>", "", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<head\b[^<>]*>", "", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<body\b[^<>]*>", "", RegexOptions.IgnoreCase);
            // \n and \r are replaced separately, so a Windows line break \r\n becomes <br><br>,
            // while a lone \n or \r becomes a single <br>.
            msg = Regex.Replace(msg, @"\n", "<br>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"\r", "<br>", RegexOptions.IgnoreCase);//特殊字符
            msg = Regex.Replace(msg, @"</tbody>", "</table>", RegexOptions.IgnoreCase);
            // These replacements strip every attribute from matching opening tags. For example,
            // <td colspan="2" class="x"> becomes <td>, and links lose their href.
            msg = Regex.Replace(msg, @"<table[^>]*>", "<table>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<tr[^>]*>", "<tr>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<td[^>]*>", "<td>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<br[^>]*>", "<br>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, @"<a[^>]*>", "<a>", RegexOptions.IgnoreCase);
            msg = Regex.Replace(msg, "<li[^>]*>", "<li>", RegexOptions.IgnoreCase);
            // Removes script blocks together with their content. The lazy [\s\S]*? stops at the
            // first </script>, so with two scripts and text between them, each block is removed on
            // its own and the text survives.
            msg = Regex.Replace(msg, @"<script\b[^<>]*>[\s\S]*?</script>", "", RegexOptions.IgnoreCase);
            // Removes data- attributes together with the whitespace before them, so ' data-id="7"'
            // and a bare ' data-x' both disappear. A quoted value that contains spaces loses only
            // the part up to its first space.
            msg = Regex.Replace(msg, @"\sdata-[^\s]*=?""?[^\s\""]*""?", "", RegexOptions.IgnoreCase);//data-属性
            // Matches only quoted handler values, and each match ends at the first quote of either
            // kind after the opening quote.
            msg = Regex.Replace(msg, "onclick=[\'\"][^\'\"]{0,}[\'\"]", "", RegexOptions.IgnoreCase);//onclick
            #endregion

            return msg;
        }

        /// <summary>
        /// Expands a message of the form neuromsg|type|payload into display text. The third segment
        /// is URL-decoded twice and deserialized into the product, coupon or diary-book model
        /// chosen by the type segment. PeldetraManager.GetNMAMResultItemMsgText builds the text
        /// only when that model's id field is non-empty. Text that does not start with neuromsg,
        /// including null and empty, is returned unchanged. A neuromsg text with too few segments,
        /// an unknown type, bad JSON or a missing id gives an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AnalyzNMAMWuLiaoMsg(string text)
        {
            string re = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(text) && text.StartsWith("neuromsg"))
                {
                    // The split runs before decoding, so a percent-encoded | inside the payload
                    // stays within vals[2]. Any segments after the third are ignored.
                    string[] vals = text.Split('|');
                    if (vals != null && vals.Length > 2)
                    {
                        string infoType = vals[1];
                        if (infoType == NMResultItemType.Product.ToString()) //product
                        {
                            // The two UrlDecode passes undo a double encoding: %257B becomes %7B
                            // after the first pass and { after the second.
                            string baiduNM_ProductObjStr = HttpUtility.UrlDecode(HttpUtility.UrlDecode(vals[2]));
                            if (!string.IsNullOrEmpty(baiduNM_ProductObjStr))
                            {
                                BaiduNM_ProductData baiduNM_Product = null;
                                // A malformed payload leaves the model null instead of throwing,
                                // and the null check below then leaves the empty result.
                                try
                                {
                                    baiduNM_Product = JsonConvert.DeserializeObject<BaiduNM_ProductData>(baiduNM_ProductObjStr);
                                }
                                catch
                                {
                                }

                                if (baiduNM_Product != null && !string.IsNullOrEmpty(baiduNM_Product.goodsId))
                                {
                                    re = PeldetraManager.GetNMAMResultItemMsgText(infoType, baiduNM_Product);
                                }
                            }
                        }
                        else if (infoType == NMResultItemType.Coupon.ToString()) //Coupon
                        {
                            string baiduNM_CouponObjStr = HttpUtility.UrlDecode(HttpUtility.UrlDecode(vals[2]));
                            if (!string.IsNullOrEmpty(baiduNM_CouponObjStr))
                            {
                                BaiduNM_CouponData baiduNM_Coupon = null;
                                try
                                {
                                    baiduNM_Coupon = JsonConvert.DeserializeObject<BaiduNM_CouponData>(baiduNM_CouponObjStr);
                                }
                                catch
                                {
                                }

                                if (baiduNM_Coupon != null && !string.IsNullOrEmpty(baiduNM_Coupon.couponId))
                                {
                                    re = PeldetraManager.GetNMAMResultItemMsgText(infoType, baiduNM_Coupon);
                                }
                            }
                        }
                        else if (infoType == NMResultItemType.DiaryBook.ToString()) //DiaryBook
                        {
                            string baiduNM_DiaryBookObjStr = HttpUtility.UrlDecode(HttpUtility.UrlDecode(vals[2]));
                            if (!string.IsNullOrEmpty(baiduNM_DiaryBookObjStr))
                            {
                                BaiduNM_DiaryBookData baiduNM_DiaryBook = null;
                                try
                                {
                                    baiduNM_DiaryBook = JsonConvert.DeserializeObject<BaiduNM_DiaryBookData>(baiduNM_DiaryBookObjStr);
                                }
                                catch
                                {
                                }

                                if (baiduNM_DiaryBook != null && !string.IsNullOrEmpty(baiduNM_DiaryBook.diaryBookId))
                                {
                                    re = PeldetraManager.GetNMAMResultItemMsgText(infoType, baiduNM_DiaryBook);
                                }
                            }
                        }
                    }
                }
                else
                    re = text;
            }
            catch
            {
                // Any other failure, including one raised while building the text, returns the raw
                // input.
                re = text;
            }
            return re;
        }


        /// <summary>
        /// 对象字符串化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToObjectString(object obj)
        {
            // A null object gives an empty string rather than a NullReferenceException.
            return (obj == null ? "" : obj.ToString());
        }


        /// <summary>
        /// Normalizes a language code to one of five keys: zh_cn, en, ja, zh_tw or ko. Input is
        /// lowercased first, so EN_GB gives en. Only underscore forms are listed, so a hyphenated
        /// code like zh-TW falls to the zh_cn default, as do null and anything unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CheckLngKey(string lng)
        {
            if (lng != null)
                lng = lng.ToLower();
            switch (lng)
            {
                case "zh_cn":
                case "zh":
                case "zh_hans":
                case "zh_sg":
                case "zh_hans_sg":
                case "zh_hans_cn":
                    return "zh_cn";
                case "en":
                case "en_us":
                case "en_gb":
                case "en_au":
                case "en_ca":
                    return "en";
                case "ja":
                case "ja_jp":
                    return "ja";
                case "zh_tw":
                case "zh_hant":
                case "zh_hant_tw":
                case "zh_hk":
                case "zh_mo":
                    return "zh_tw";
                case "ko":
                case "ko_kr":
                case "ko_kp":
                    return "ko";
                default:
                    return "zh_cn";
            }
        }

        /// <summary>
        /// Maps the same kind of code to culture-style names instead: zh-CN, en-US, ja, zh_tw or
        /// ko-KR, with zh-CN as the default for null and unknown input. Its case lists differ from
        /// CheckLngKey's. en_nz is accepted here, while zh_hant, zh_hant_tw and zh_mo are not, so
        /// zh_hant gives zh-CN here but zh_tw from CheckLngKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CheckLngFromKey(string lng)
        {
            if (lng != null)
                lng = lng.ToLower();
            switch (lng)
            {
                case "zh_cn":
                case "zh":
                case "zh_hans":
                case "zh_sg":
                case "zh_hans_sg":
                    return "zh-CN";
                case "en":
                case "en_us":
                case "en_gb":
                case "en_au":
                case "en_ca":
                case "en_nz":
                    return "en-US";
                case "ja":
                case "ja_jp":
                    return "ja";
                case "zh_tw":
                case "zh_hk":
                    return "zh_tw";
                case "ko":
                case "ko_kr":
                case "ko_kp":
                    return "ko-KR";
                default:
                    return "zh-CN";
            }
        }

        /// <summary>
        /// 初始化where条件sql
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InitHisWhereSql(DateTime startTime, DateTime endTime, int defaultReportType, int subReportType)
        {
            // Writes the search window and report type into the shared PublicData.Instance
            // filters, so other readers of that singleton still see the change after this call
            // returns. The assignments come before the parameterless BuildStringSearchCondition
            // call, so that call runs against the updated filters.
            PublicData.Instance.HisSearchFilters.defaultReportType = defaultReportType;
            PublicData.Instance.HisSearchFilters.searchStartDate = startTime;
            PublicData.Instance.HisSearchFilters.searchEndDate = endTime;
            // The consultation-level filter is forced to -1 only on the Page_HumanService page. On
            // any other page, peldetraConsumeleve keeps whatever value it already had.
            if (PublicData.Instance.HtmlPage == "Page_HumanService")
            {
                //在查看会话列表时要默认显示全部，主应用中的查看会话列表页面没有咨询程度控件，在此基础上修复会话列表中咨询程度的bug
                PublicData.Instance.HisSearchFilters.peldetraConsumeleve = "-1";//咨询程度-全部
            }

            var wheres = BuildStringSearchCondition();
            return wheres;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToMinuteStr(this DateTime dt)
        {
            // Seconds and smaller units are dropped, and hours use the 24-hour clock. In a custom
            // format string, : is the culture's time separator, so that character follows the
            // current culture, while - is literal.
            return dt.ToString("yyyy-MM-dd HH:mm");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitMaliceVisitRules()
        {
            // Guarantees SearchLinkList is non-null after this call by storing an empty collection
            // when none exists.
            if (Settings.Default.SearchLinkList == null)
                Settings.Default.SearchLinkList = new StringCollection();

            // The rule list is rebuilt whenever it is missing or does not hold exactly 14 entries,
            // and any stored entries are replaced. CheckMaliceIsOpent reads entries by their
            // position, indexed with MaliceVisitRulesType, so inserting or moving an entry shifts
            // every later rule. No default equals "1", so every rule reads as off after a reset.
            // Only the in-memory settings change; nothing here saves them.
            if (Settings.Default.MaliceVisitRules == null || Settings.Default.MaliceVisitRules.Count != 14)
            {
                Settings.Default.MaliceVisitRules = new StringCollection();
                Settings.Default.MaliceVisitRules.Add("百度统计");//URL
                Settings.Default.MaliceVisitRules.Add("百度统计");//统计分析-来源网站 
                Settings.Default.MaliceVisitRules.Add("");//统计分析-访问时间-开始日期
                Settings.Default.MaliceVisitRules.Add("");//统计分析-访问时间-结束日期
                Settings.Default.MaliceVisitRules.Add("百度推广");//统计分析-访问方式
                Settings.Default.MaliceVisitRules.Add("转化访客");//统计分析-访客类型
                Settings.Default.MaliceVisitRules.Add("");//统计分析-IP
                Settings.Default.MaliceVisitRules.Add("百度推广");//统计分析-IP-访问方式
                Settings.Default.MaliceVisitRules.Add("转化访客");//统计分析-IP-访客类型
                Settings.Default.MaliceVisitRules.Add("百度统计");
                Settings.Default.MaliceVisitRules.Add("");//统计分析-停留时长
                Settings.Default.MaliceVisitRules.Add("");//统计分析-浏览量
                Settings.Default.MaliceVisitRules.Add("");//统计分析-客户端
                Settings.Default.MaliceVisitRules.Add("");//统计分析-端口号
            }
        }


        /// <summary>
        /// Turns a stored chat-kind number into its ChatKind member name. A null, non-numeric or
        /// out-of-int-range value throws inside the try and falls back to the 未分类 member's name. A
        /// number that parses but matches no member makes Enum.GetName return null, which is
        /// returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChatkindToText(object o)
        {
            string re = string.Empty;
            try
            {
                re = Enum.GetName(typeof(CommonEnum.ChatKind), int.Parse(o.ToString()));
            }
            catch
            {
                re = CommonEnum.ChatKind.未分类.ToString();
            }
            return re;
        }

        /// <summary>Whether a malicious-visit rule is switched on: its position in Settings.MaliceVisitRules holds "1".</summary>
        public static bool CheckMaliceIsOpent(PublicEnum.MaliceVisitRulesType rule)
        {
            // A missing list, or one with too few entries for the rule's index, gives false
            // instead of throwing. For example, a rule whose enum value is 3 needs at least four
            // entries, and the fourth must equal "1" exactly.
            var rules = Settings.Default.MaliceVisitRules;
            return rules != null && rules.Count > (int)rule && rules[(int)rule] == "1";
        }
    }
}
