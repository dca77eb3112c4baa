/*
 * Helpers used by the visitor and chat capture code. One builds a pipe-delimited visitor trace
 * string, and another splits a delimited chat payload into its first and last segments and reads
 * flag, account and region fields from it. The rest test URLs and keywords, hash text with MD5,
 * and cut HTML down to anchors, href values, plain text or SSID values. Most methods catch their
 * own exceptions and return an empty string, false or an empty list instead. They keep no state of
 * their own and only read class-level or other shared values.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using EllaTec.Codes.Common.SwtBusiness;

namespace EllaTec.Codes.Common
{
    public partial class PeldetraManager 
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string PeldetraVisitorExplan_SWTZX_Before(bool encodeType,bool isLandingPage)
        {
            // Builds a trace made of a page letter ("L" for landing page, "N" otherwise), "V", a
            // page or chat-window name, two pipes, an optional awake segment and a closing "E".
            // For example, a landing page named "P" with awake flag "1" gives "LVP||A1|E". Any
            // exception returns an empty string rather than a partial trace.
            StringBuilder strTrace = null;
            bool isSendLand = false, canSend = false;
            string tempImgPath = string.Empty;

            try
            {
                // The awake flag comes from a class-level default. If it is null or empty, the
                // whole "A" segment is left out. Any value other than "1" is written as "0".
                string awakeFlag = defaultPELDETRAAwakeFlag;

                #region 开始说明 
                strTrace = new StringBuilder();
                isSendLand = isLandingPage;
                if (isSendLand)
                {
                    strTrace.Append("L");
                }
                else
                {
                    strTrace.Append("N");
                }
                strTrace.Append("V");
                #endregion
                if (isSendLand)
                {
                    strTrace.Append(LandPageManage.LandPageName);
                }
                else
                {
                    strTrace.Append(EllaTec.Codes.Common.SwtBusiness.PublicClass.SwtChatWindowName);
                }
                // The two pipes in a row leave an empty field between the name and the awake or
                // end segment.
                strTrace.Append("|");
                strTrace.Append("|");
                canSend = !string.IsNullOrEmpty(awakeFlag);
                if (canSend)
                {
                    strTrace.Append("A").Append(awakeFlag == "1" ? "1" : "0").Append("|");
                }
                strTrace.Append("E");

                if (encodeType)
                {
                    // URL encoding escapes the pipes and any non-ASCII name characters, so the
                    // trace can go into a query string.
                    tempImgPath = System.Web.HttpUtility.UrlEncode(strTrace.ToString());
                }
                else
                {
                    tempImgPath = strTrace.ToString();
                }
            }
            catch
            {
                tempImgPath = string.Empty;

            }
            return tempImgPath;
        }
        /// <summary>
        /// 获得百度推广聊天信息
        /// </summary>
        /// <param name="textAll">原文本</param>
        /// <param name="sessionID">聊天编码</param>
        /// <param name="isGetAwakeData">是否获得唤醒信息</param>
        /// <param name="isGetRegionData">是否获得站点信息</param>
        /// <param name="firstData">第一个信息</param>
        /// <param name="lastData">最后一个信息</param>
        /// <param name="awakeFlag">唤醒标记</param>
        /// <param name="canAwakeFlagBaiduUID">唤醒使用账号信息</param>
        /// <param name="lastRegion">最后一次地区信息，注意这个没有编码</param>
        /// <returns>是否成功</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetBaiduTGInfo_SWTChatData(string textAll, string sessionID, bool isGetAwakeData, bool isGetRegionData, ref string firstData, ref string lastData, ref string awakeFlag, ref string canAwakeFlagBaiduUID, ref string lastRegion)
        {
            bool isOk = false;
            try
            {
                #region 初始
                // Every ref output is cleared before any check. This way callers never keep stale
                // values, even on the early returns below.
                firstData = string.Empty;
                lastData = string.Empty;
                awakeFlag = string.Empty;
                canAwakeFlagBaiduUID = string.Empty;
                lastRegion = string.Empty;
                #endregion

                if (string.IsNullOrEmpty(textAll))
                {
                    return isOk;
                }
                #region 内部变量
                string useData = string.Empty;//使用的数据
                #endregion
                #region 获得分割信息
                // If the session ID is in the text, the data used becomes "T" plus everything
                // before the session ID, plus the text from the session ID up to the next split
                // character. Suppose the split character is '#' and the text is "a#bSID1|x#c": the
                // data used is then "Ta#bSID1|x", and "c" is dropped. If no split character
                // follows the session ID, the data used stays empty and the whole text is used
                // instead.
                if (!string.IsNullOrEmpty(sessionID))
                {
                    int tempIndexOfSession = textAll.IndexOf(sessionID);
                    if (tempIndexOfSession > -1)
                    {
                        string tempSession = textAll.Substring(0, tempIndexOfSession);
                        string afterSession = textAll.Substring(tempIndexOfSession);
                        int tempIndexOfSessionEnd = afterSession.IndexOf(CurrentBaiduTGInfo66Split);
                        if (tempIndexOfSessionEnd > -1)
                        {
                            string endSplitData = afterSession.Substring(0, tempIndexOfSessionEnd);
                            useData = "T" + tempSession + endSplitData;
                        }
                    }
                    else
                    {
                        useData = textAll;//可能网址变化，有的网址不包含聊天编码
                    }
                }
                if (string.IsNullOrEmpty(useData))
                {
                    useData = textAll;
                }
                #endregion
                #region 分割数据
                // RemoveEmptyEntries drops segments made by separators in a row. Segments that are
                // only whitespace can remain, and the Trim checks in the field scans below skip
                // them.
                string[] splitData = useData.Split(new char[] { CurrentBaiduTGInfo66Split }, StringSplitOptions.RemoveEmptyEntries);
                if (splitData == null || splitData.Length == 0)
                {
                    return isOk;
                }
                #endregion
                #region 获得第一个最后一个
                // The names are swapped: lastData gets the first segment and firstData gets the
                // final one. For the segments ["Ta", "b", "SID1|x"], lastData is "Ta" and
                // firstData is "SID1|x".
                lastData = splitData[0];
                firstData = splitData[splitData.Length - 1];
                if (string.IsNullOrEmpty(lastData))
                {
                    lastData = useData;
                }
                if (string.IsNullOrEmpty(firstData))
                {
                    firstData = useData;
                }
                #endregion
                #region 查找唤醒标记
                // Each segment is split on '|'. Field index 6 is read as the awake flag and index
                // 8 as the account value. A later non-empty value overwrites an earlier one, so
                // the last one seen wins, unless a segment leaves the flag at "1", which stops the
                // scan. For example, the segment "a|b|c|d|e|f|1|g|u" sets the flag to "1" and the
                // account to "u", then stops.
                if (isGetAwakeData)
                {
                    foreach (string divT in splitData)
                    {
                        string tempT = divT.Trim();
                        if (string.IsNullOrEmpty(tempT))
                        {
                            continue;
                        }
                        string[] tempSS = tempT.Split(new char[] { '|' });
                        if (tempSS == null || tempSS.Length == 0)
                        {
                            continue;
                        }
                        if (tempSS.Length > 6)
                        {
                            if (!string.IsNullOrEmpty(tempSS[6]))
                            {
                                awakeFlag = tempSS[6];
                            }
                        }
                        if (tempSS.Length > 8)
                        {
                            if (!string.IsNullOrEmpty(tempSS[8]))
                            {
                                //只在存在的时候赋值，这个信息，主要是源数据
                                canAwakeFlagBaiduUID = tempSS[8];
                            }
                        }
                        if (awakeFlag == "1")
                        {
                            break;//获取到了，就退出
                        }
                    }
                    // "F" marks that a search ran but found no flag. An empty flag means the
                    // search was not asked for, or the parse failed.
                    if (string.IsNullOrEmpty(awakeFlag))
                    {
                        awakeFlag = "F"; //这里还要进行一下修正
                    }
                }
                #endregion
                #region 查找地区信息
                // Unlike the awake scan, the region is the trimmed field index 4 of the first
                // segment where it is non-empty. Later segments are not looked at.
                if (isGetRegionData)
                {
                    //正序找吧
                    foreach (string divT in splitData)
                    {
                        string tempT = divT.Trim();
                        if (string.IsNullOrEmpty(tempT))
                        {
                            continue;
                        }
                        string[] tempSS = tempT.Split(new char[] { '|' });
                        if (tempSS == null || tempSS.Length == 0)
                        {
                            continue;
                        }
                        if (tempSS.Length > 4)
                        {
                            if (!string.IsNullOrEmpty(tempSS[4]))
                            {
                                lastRegion = tempSS[4].Trim();
                            }
                        }
                        if (!string.IsNullOrEmpty(lastRegion))
                        {
                            break;
                        }
                    }
                }
                #endregion
                isOk = true;
            }
            catch 
            {
                isOk = false;
            }
            finally
            {
                // The early returns also pass through here with isOk false. So a text with no
                // segments, or an exception, leaves first and last as the raw text, and the flag,
                // account and region outputs cleared.
                if (!isOk)
                {
                    if (string.IsNullOrEmpty(firstData))
                    {
                        firstData = textAll;
                    }
                    if (string.IsNullOrEmpty(lastData))
                    {
                        lastData = textAll;
                    }
                    awakeFlag = string.Empty;
                    canAwakeFlagBaiduUID = string.Empty;
                    lastRegion = string.Empty;
                }
            }
            return isOk;
        }

 

        /// <summary>
        /// 检查是否是百度的消息页面
        /// </summary>
        /// <param name="urlData">网址信息</param>
        /// <returns>是否</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsBaiduAppMsgCenterUrl(string urlData)
        {
            // Returns true only when the URL contains "message/talk_list". A null or empty URL
            // gives false.
            bool isOk = false;
            try
            {
                if (!string.IsNullOrEmpty(urlData) && urlData.IndexOf("message/talk_list") > -1)
                {
                    return true;
                }
                isOk = false;
            }
            catch
            {
                isOk = false;
            }
            return isOk;
        }
 

        /// <summary>
        /// 检查根据百度信息是否需要处理关键词
        /// </summary>
        /// <param name="keyword">关键词</param>
        /// <returns>结果</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsNeedDealKeyWordByBaiduInfo(string keyword)
        {
            // Returns true for a null or empty keyword, for three exact fixed phrases, or for any
            // keyword containing a fourth phrase. Every other keyword gives false.
            bool isOk = false;
            try
            {
                if (string.IsNullOrEmpty(keyword))
                {
                    return true;
                }
                if (keyword == "我已说明来意" || keyword == "javascript__submit__peldetraHint__click" || keyword == "我已说明信用卡来意" || keyword.Contains("我已说明白金卡来意"))
                {
                    return true;
                }
                isOk = false;
            }
            catch
            {
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// 获得MD5,
        /// </summary>
        /// <param name="sInput"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetMd5Value(string sInput)
        {           
            // Encodes the input with Encoding.Default, then hashes it with plain, unkeyed MD5. On
            // .NET Framework, Encoding.Default is the system ANSI code page, so non-ASCII text can
            // hash differently on machines set up another way. BitConverter gives "AB-CD-..."
            // style text, and removing the dashes leaves 32 uppercase hex characters. A null input
            // throws in GetBytes and comes back as an empty string.
            byte[] data = null;
            try
            {
                var encoding = System.Text.Encoding.Default;
                byte[] bytes = encoding.GetBytes(sInput);
                var hmacmd5 = System.Security.Cryptography.MD5.Create("MD5");
                data = hmacmd5.ComputeHash(bytes);
                return  System.BitConverter.ToString(data).Replace("-", "");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获得第一个A标签中的ID
        /// </summary>
        /// <param name="sourceData">原数据</param>
        /// <param name="id">内容</param>
        /// <returns>是否存在</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetFirstALabelFromText(string sourceData, ref string id)
        {
            // id receives the whole text of the first <a ...>...</a> element, with spaces trimmed
            // from its ends. For example, "x <a href=\"p\">Go</a> y" gives "<a href=\"p\">Go</a>".
            // Without Singleline, '.' does not match newlines, so an anchor that spans lines is
            // not found. The method returns true whenever nothing throws, even when id stays
            // empty.
            bool isOk = false;
            id = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(sourceData))
                {
                    Regex regAll = new Regex("<\\s*a[^>]*>.*?<\\s*/a\\s*>", RegexOptions.IgnoreCase);
                    MatchCollection matDiv = regAll.Matches(sourceData);
                    if (matDiv != null && matDiv.Count > 0)
                    {
                        foreach (Match item in matDiv)
                        {
                            id = item.Value.Trim(new char[] { ' ' }); ;
                            break;
                        }
                    }
                }
                isOk = true;
            }
            catch
            {
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// 获得元素值
        /// </summary>
        /// <param name="sourceData">原元素</param>
        /// <returns>ID值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetHrefValueFromALabel(string sourceData)
        {
            // Only href values made entirely of word characters match, so values with slashes,
            // dots or colons are never found. Group "0" is the whole match, so for <a href="abc">
            // the result is href="abc", including the attribute name and quotes.
            string id = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(sourceData))
                {
                    Regex regdiv = new Regex("href=\"(\\w+)\"", RegexOptions.IgnoreCase);
                    MatchCollection matAs = regdiv.Matches(sourceData);
                    foreach (Match item in matAs)
                    {
                        string temp = item.Groups["0"].Value;
                        if (!string.IsNullOrEmpty(temp))
                        {
                            id = temp;
                            break;
                        }
                    }
                }
            }
            catch
            {

            }
            return id;
        }

 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string ClearHtmlLabels(object source)
        {
            // Null or empty input returns an empty string. Otherwise the object is cast to string
            // and its tags are removed in sequence.
            string result = null;
            string content = string.Empty;
            try
            {                
                #region 内部数据
                if (string.IsNullOrEmpty((string)source))
                {
                    result = content;
                }
                else
                {
                    #region 数据处理 
                    content = (string)source;
                    // Whole anchors, link text included, become one space. This has to run before
                    // the bare "<a" and "</a>" removals, or the link text would survive. The
                    // "<a[^>]*>" pattern also removes other tags whose names start with "a".
                    content = Regex.Replace(content, @"<a[^>]*>(?<value>.*?)</a>", " ", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<a[^>]*>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</a>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<html[^>]*>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<body[^>]*>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</html>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</body>", "", RegexOptions.IgnoreCase);
                    // Opening div, span and td tags, and closing td tags, become spaces so that
                    // text in neighbouring blocks or cells stays apart. html, body, table and tr
                    // tags are removed with no gap. Closing div and span tags are left in place.
                    // For example, "<div>Hi <a href=x>link</a></div>" becomes " Hi  </div>".
                    content = Regex.Replace(content, @"<div[^>]*>", " ", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<span[^>]*>", " ", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<table[^>]*>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<tr[^>]*>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<td[^>]*>", " ", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</table>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</tr>", "", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"</td>", " ", RegexOptions.IgnoreCase);
                    result = content;
                    #endregion             
                }

                #endregion
            }
            catch
            {
                result = (string)source;
            }
            return result;

        }


        /// <summary>
        /// 获得百度推广说明中的SSID
        /// </summary>
        /// <param name="sourceData">说明数据</param>
        /// <returns>id</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetBaiduSSIDValuesFromExplain(string sourceData)
        {
            // Removes the anchor markers, the font tags and two fixed guarantee-page URL prefixes,
            // using case-sensitive literal replacement. The longer prefix is removed first,
            // because it contains the shorter one, and removing the shorter first would leave its
            // tail behind. Only the "<a" marker itself is removed, so the tag's remaining
            // attributes stay in the text.
            List<string> data = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(sourceData))
                {
                    return data;
                }
               sourceData = sourceData.
                    Replace("<a", "").Replace("</a>", "").
                    Replace("https://baozhang.baidu.com/guarantee?origin=as&hideTitle=1&bs=???<font>", "").
                    Replace("</font>", "").Replace("<font>", "").
                    Replace("https://baozhang.baidu.com/guarantee?origin=as", "");
                if (string.IsNullOrEmpty(sourceData))
                {
                    return data;
                }
                if (!string.IsNullOrEmpty(sourceData))
                {
                    // The match ignores case, so "ssid=" also counts. A value needs a '?' right
                    // after its word characters. Distinct values are kept in the order first seen,
                    // so "SSID=ab12?x SSID=ab12?" gives ["ab12"]. Empty input or no matches
                    // returns an empty list.
                    Regex regdiv = new Regex("SSID=(\\w+)\\?", RegexOptions.IgnoreCase);
                    MatchCollection matDiv = regdiv.Matches(sourceData);
                    foreach (Match item in matDiv)
                    {
                        try
                        {
                            string ssid = item.Groups["1"].Value;
                            if (!string.IsNullOrEmpty(ssid))
                            {
                                if (!data.Contains(ssid))
                                {
                                    data.Add(ssid);
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                }
            }
            catch
            {

            }
            return data;
        }
    }
}
