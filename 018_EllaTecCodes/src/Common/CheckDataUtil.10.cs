/*
 * Helpers for chat-message HTML: they pull out and strip hidden span payloads, build the label and
 * markup for a quoted (cited) message, and decide whether a message has real content.
 * CheckIsMsgHasValidData strips empty tags and whitespace first, then falls back to
 * GetHtmlImageUrlList and IsBase64Image, so a message made only of non-Base64 images still counts
 * as content. Both DealVisitorMsgCiteMsgInfo overloads get their label from
 * GetVisitorMsgCiteMsgTypeData, and an empty type becomes "G" first. Every method catches all
 * exceptions and returns the input, an empty value or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    public partial class CheckDataUtil
    {
        /// <summary>
        /// Returns the message with matching hidden spans removed and sets hiddenDataInfo to the
        /// URL-decoded data-value of the first such span. A null or empty message is returned
        /// unchanged with hiddenDataInfo empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CleanMsgWithNotDisplayInfoUseSpanInHiddenInfo(string sourceMsgContent, string hiddenDataType, ref string hiddenDataInfo)
        {
            string msgContent = string.Empty;
            hiddenDataInfo = string.Empty;

            try
            {
                msgContent = sourceMsgContent;

                if (string.IsNullOrEmpty(msgContent))
                {
                    return msgContent;
                }

                try
                {
                    // The span must have data-type, data-value and an exact white, display-none
                    // style, in that attribute order. hiddenDataType is placed into the pattern as
                    // is, so regex characters in it act as pattern syntax.
                    string hiddenInfoGetRegexStr = "<span[^>]*data-type=\"" + hiddenDataType + "\"[^>]*data-value=\"((.*?))\"[^>]*style=\"[\\s]*color:[\\s]*#ffffff;[\\s]*display:[\\s]*none;[\\s]*\"[\\s]*>";

                    Regex regExp = new Regex(hiddenInfoGetRegexStr);
                    Match mth = regExp.Match(msgContent);
                    // Only the first match is read; group 1 is the outer of the doubled
                    // parentheses and holds the lazily captured data-value.
                    hiddenDataInfo = (mth.Success && mth.Groups != null && mth.Groups.Count > 1) ? mth.Groups[1].Value : string.Empty;
                    if (!string.IsNullOrEmpty(hiddenDataInfo))
                    {
                        //取得隐藏的信息
                        hiddenDataInfo = System.Web.HttpUtility.UrlDecode(hiddenDataInfo);
                    }
                }
                catch
                {
                }

                // Cleanup still runs when extraction failed, because the previous catch swallows
                // its error.
                try
                {
                    //清除所有 要自动隐藏的消息
                    string hiddenInfoCleanRegexStr = "<span[^>]*data-type=\"" + hiddenDataType + "\"[^>]*style=\"[\\s]*color:[\\s]*#ffffff;[\\s]*display:[\\s]*none;[\\s]*\"[\\s]*>[\\w\\W]*?</span>";

                    // Unlike the extraction pattern, this one does not need data-value. It removes
                    // every matching span together with its content up to the nearest closing span
                    // tag, so a nested span cuts the match short.
                    Regex regExp = new Regex(hiddenInfoCleanRegexStr);
                    msgContent = regExp.Replace(msgContent, string.Empty);
                }
                catch
                {
                    // If cleaning fails, the untouched original is returned, while hiddenDataInfo
                    // keeps whatever extraction already set.
                    msgContent = sourceMsgContent;
                }
            }
            catch
            {
                msgContent = sourceMsgContent;
            }


            return msgContent;
        }

        /// <summary>
        /// 获取客户信息框中 当前需要引用内容HTML
        /// </summary>
        /// <param name="strRefMsgGUID"></param>
        /// <param name="strRefMsgType"></param>
        /// <param name="strRefMsgText"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DealVisitorMsgCiteMsgInfo(string strRefMsgGUID, string strRefMsgType, string strRefMsgText)
        {
            // The raw text is the fallback if building the label throws.
            string retMsg = strRefMsgText;
            try
            {
                if (string.IsNullOrEmpty(strRefMsgType))
                {
                    strRefMsgType = "G";
                }

                string strDisplayText = GetVisitorMsgCiteMsgTypeData(strRefMsgType);

                // The label from GetVisitorMsgCiteMsgTypeData always ends in a colon, so it is
                // never empty and the non-breaking space is always added. For a label "X:" and
                // text "hi" the result is "<strong>X::</strong>&nbsp;hi".
                retMsg = "<strong>" + strDisplayText + ":</strong>" + (string.IsNullOrEmpty(strDisplayText) ? string.Empty : "&nbsp;") + strRefMsgText;
            }
            catch
            {
                retMsg = strRefMsgText;
            }


            return retMsg;
        }

        /// <summary>
        /// 获取客户信息框中 当前需要引用内容HTML
        /// </summary>
        /// <param name="sourceMsgContent"></param>
        /// <param name="strRefMsgGUID"></param>
        /// <param name="strRefMsgType"></param>
        /// <param name="strRefMsgText"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DealVisitorMsgCiteMsgInfo(StringBuilder sourceMsgContent, string strRefMsgGUID, string strRefMsgType, string strRefMsgText)
        {
            try
            {
                if (string.IsNullOrEmpty(strRefMsgType))
                {
                    strRefMsgType = "G";
                }

                // The doubled braces survive Format as a literal {0}, which AppendFormat fills
                // below. Only the GUID is attribute-encoded; the quoted text goes in as raw HTML.
                string strCiteMsgHtml = string.Format("<hr style='border-style: dashed;border-width: 0.5px;border-color: {0};margin: 1px;'/><p style='margin: 0px;margin-left: 2px;margin-right: 2px;' data-guid='{1}' >{{0}}</p><hr style='border-style: dashed;border-width: 0.5px;border-color: {0};margin: 1px;'/>", "border-color: #0cf09c", System.Web.HttpUtility.HtmlAttributeEncode(strRefMsgGUID));

                string strDisplayText = GetVisitorMsgCiteMsgTypeData(strRefMsgType);

                string strCiteMsgText = "<strong>" + strDisplayText + ":</strong>" + (string.IsNullOrEmpty(strDisplayText) ? string.Empty : "&nbsp;") + strRefMsgText + "&nbsp;";

                // strCiteMsgHtml is used as a format string, so a brace inside the GUID makes
                // AppendFormat throw, and the empty catch swallows that.
                sourceMsgContent.AppendFormat(strCiteMsgHtml, strCiteMsgText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检测消息中是否得有内容
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsMsgHasValidData(string itemContent)
        {
            bool ret = false;
            try
            {
                if (string.IsNullOrEmpty(itemContent))
                {
                    return ret;
                }

                // Trim() afterwards removes all leading and trailing whitespace, which already
                // covers the CR and LF trims.
                itemContent = itemContent.TrimStart(new char[] { '\r', '\n' });
                itemContent = itemContent.Trim(new char[] { '\r', '\n' });
                itemContent = itemContent.Trim();

                // The trimmed but unstripped copy is kept for the image scan, since stripping does
                // not remove img tags.
                string orignMsgContent = itemContent;

                // Only br tags with no slash match, so "<br>" and "<br >" are removed but "<br/>"
                // and "<br />" stay and count as content.
                itemContent = Regex.Replace(itemContent, "<br[^/]*>", "");
                // Only bare tags are removed; "<p class='x'></p>" leaves "<p class='x'>", which
                // makes the message count as having data.
                itemContent = itemContent.Replace("<p>", "").Replace("<div>", "").Replace("<font>", "");
                itemContent = itemContent.Replace("</p>", "").Replace("</div>", "").Replace("</font>", "");

                itemContent = itemContent.Replace("&nbsp;", "");
                itemContent = itemContent.Replace("\r", "").Replace("\n", "");

                // Any leftover text counts, including tags this stripping does not know.
                if (!string.IsNullOrEmpty(itemContent))
                {
                    return true;
                }

                // This is empty only when the input was all whitespace.
                if (!string.IsNullOrEmpty(orignMsgContent))
                {
                    //查询所有的图片URL
                    List<string> imgsUrlList = GetHtmlImageUrlList(orignMsgContent);
                    if (imgsUrlList != null && imgsUrlList.Count() > 0)
                    {
                        foreach (string curUrl in imgsUrlList)
                        {
                            if (string.IsNullOrEmpty(curUrl))
                            {
                                continue;
                            }

                            // The first URL that is not a data:image one returns true; a message
                            // whose images are all Base64 returns false.
                            bool isBase64Image = IsBase64Image(curUrl);

                            //非 Base64 图片
                            if (!isBase64Image)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }


            return ret;
        }

        /// <summary>
        /// 获取HTML中所有图片  Url信息
        /// </summary> 
        /// <param name="sHtmlText"></param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetHtmlImageUrlList(string sHtmlText)
        {
            // 定义正则表达式用来匹配 img 标签

            List<string> retImgUrlList = new List<string>();

            try
            {
                // A null input throws here and, once caught, yields the empty list.
                sHtmlText = sHtmlText.Replace("\r", "").Replace("\n", "").Replace("&nbsp;", "");

                if (string.IsNullOrEmpty(sHtmlText))
                {
                    return retImgUrlList;
                }

                // The src must be double-quoted, and at least one character must follow its
                // closing quote before '>', so <img src="a"> does not match but <img src="a" />
                // does.
                Regex imgRegex = new Regex("<[i|I][m|M][g|G][^>]+src=\\\"([^\\\"]+)\\\"[^>]+>", RegexOptions.IgnoreCase);
                MatchCollection imgMatches = imgRegex.Matches(sHtmlText);
                if (imgMatches != null && imgMatches.Count > 0)
                {
                    foreach (Match imgMatch in imgMatches)
                    {
                        string picUrl = imgMatch.Groups[1].Value;

                        picUrl = CleanStartEndChar(picUrl, "\r\n");

                        if (!string.IsNullOrEmpty(picUrl))
                        {
                            //改为解码UTF-8 格式 
                            picUrl = CommonUrlDecodeFunction(picUrl, 2);

                            // data:application/ URLs are dropped (case-sensitive check), while
                            // data:image URLs stay so callers can test them with IsBase64Image.
                            if (picUrl.StartsWith("data:application/"))
                            {
                                continue;
                            }

                            retImgUrlList.Add(picUrl);
                        }
                    }
                }
            }
            catch
            {
            }

            return retImgUrlList;
        }

        /// <summary>
        /// 是否 基于 Base64 转换的图片数据
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBase64Image(string itemContent)
        {
            try
            {
                //非空白处理
                if (string.IsNullOrEmpty(itemContent))
                {
                    return false;
                }

                //以 data:image/ 开始的 字符串
                string patternStr = @"^data:image/.*$";
                Regex r = new Regex(patternStr, RegexOptions.IgnoreCase);

                MatchCollection mc = r.Matches(itemContent);

                if (mc == null || mc.Count <= 0)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps "A", "G" and "H" to their text constants plus a colon. Matching is case-sensitive,
        /// and any other value, including null or "a", gets the "G" text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetVisitorMsgCiteMsgTypeData(string strRefMsgType)
        {
            string retStr = string.Empty;
            try
            {
                string strMsgTypeTmp = strRefMsgType;

                if (strMsgTypeTmp == "A")
                {
                    retStr = CommonDefaultStringCollection.strGlobalConstantCiteMsgReceviedCiteMsgTypeAText + ":";
                }
                else if (strMsgTypeTmp == "G")
                {
                    retStr = CommonDefaultStringCollection.strGlobalConstantCiteMsgReceviedCiteMsgTypeGText + ":";
                }
                else if (strMsgTypeTmp == "H")
                {
                    retStr = CommonDefaultStringCollection.strGlobalConstantCiteMsgReceviedCiteMsgTypeHText + ":";
                }
                else
                {
                    retStr = CommonDefaultStringCollection.strGlobalConstantCiteMsgReceviedCiteMsgTypeGText + ":";
                }
            }
            catch
            {
                retStr = CommonDefaultStringCollection.strGlobalConstantCiteMsgReceviedCiteMsgTypeGText + ":";
            }


            return retStr;
        }
    }
}
