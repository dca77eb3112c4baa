/*
 * Builds and reads the SoGou promotion text attached to chat visitors. SoGouVisitorExplanInfo
 * writes a fixed block of lines shaped like label:[value]\r\n, and can mask the search word,
 * purchased word and region when the operator lacks permission. GetSoGouTGZNZXFirstDataCheckGuid
 * and HideSoGouTGInfoByPurview later look for those same labels in stored text, so the writer and
 * the readers must change together. The two Get...ChatData methods cut an accumulated chat text at
 * a marker, split it into segments and return its first segment, its last segment and the first
 * region found. The static constructor sets the shared separator and flags, and every stored-text
 * lookup goes through GetText. Most methods catch their own exceptions and return an empty or
 * unchanged value instead of throwing.
 */
using System;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
namespace EllaTec.Codes.Common
{
    /// <summary>
    /// Only static members; its state lives in static fields that the static constructor fills
    /// before first use.
    /// </summary>
    public class SoGouTGManage
    {
        /// <summary>
        /// Separator character for the SWT chat text. The static constructor sets it to 0x1A. It
        /// also goes into the search needles built in GetSoGouTGInfo_ZNZXChatData.
        /// </summary>
        public static char CurrentSoGouTGInfoSplit;
        /// <summary>
        /// The static constructor sets this to 1.
        /// </summary>
        public static int moreVisitDealSoGouTGInfoType;
        public static bool isOpenReplaceSWTZXKeyWord;
        public static bool IsOpenUpdateLocationUseSoGouDataFlag_SWT;
        public static bool IsOpenUpdateLocationUseSoGouDataFlag_SoGou;
        public static String UpdateLocationUseSoGouDataInstruction;
        /// <summary>
        /// Holds the same text as the literal prefix that GetSoGouTGZNZXFirstDataCheckGuid joins to
        /// the pID.
        /// </summary>
        public const String SoGouTGZNZXVisitorIdentityPrefix = "sogouznzx_";
        public static bool isSupportToSoGouTGZNZXVoice;
        /// <summary>
        /// Five pipes. It separates segments in GetSoGouTGInfo_ZNZXChatData and ends the guid in
        /// GetSoGouTGZNZXFirstDataCheckGuid, which itself splits on six pipes.
        /// </summary>
        public const String SoGouTGZNZXInfoSplit = "|||||";
        public static String sogouAutoMsgName;
        public static bool IsOpenSyncInputStateToSoGou;
        public const String ReceiveBaiduAIRobotResponseDataUrl = "http://robot.example/Api/BaiduAIResponseDataForTuoGuanRobot.ashx";

        /// <summary>
        /// Looks up the operator from siteid and appUserID and hides the search and purchased words
        /// when the operator holds purview k50, and the region when it holds k29. Admins always see
        /// everything. Then it builds the same text block as the shorter overload. A worked case:
        /// queryKey "abc", no other values, isLandingPage false gives the natural-search header and
        /// campaign line, a blank line, 搜索词：[abc]\r\n, a blank line and the closing "from SoGou
        /// promotion" line. Any exception returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SoGouVisitorExplanInfo(bool encodeType, string queryKey, string buyKey, string strChannelName, String aduserID, String region, string keyWordID, string soGouIP, string siteid, string appUserID, bool isLandingPage)
        {
            try
            {
                // Both flags start true, so a missing operator, or an exception while looking one
                // up, leaves everything visible.
                bool isShowKeyWord = true, isShowArea = true;
                try
                {
                    ModSwtPoolSyncItem userItem = AsApplication.SwtTaskList.Get(siteid, appUserID);
                    if (userItem != null)
                    {
                        // CheckOperatorPurview returning true removes visibility here, and the
                        // same rule is used in HideSoGouTGInfoByPurview. Keep the two in step.
                        if (!userItem.IsAdmin && SwtPurviewUtil.CheckOperatorPurview(userItem, EnumOperatorPurview.k50))
                        {
                            isShowKeyWord = false;
                        }
                        if (!userItem.IsAdmin && SwtPurviewUtil.CheckOperatorPurview(userItem, EnumOperatorPurview.k29))
                        {
                            isShowArea = false;
                        }
                    }
                }
                catch
                {
                }
                // The header and the campaign line both depend only on isLandingPage, so a
                // landing-page visit always gets the wireless-promotion wording.
                StringBuilder SoGouData = new StringBuilder();
                if (isLandingPage)
                {
                    SoGouData.Append("搜狗来访链接：\r\n");
                }
                else
                {
                    SoGouData.Append("搜狗搜索词：\r\n");
                }
                SoGouData.Append("推广计划：");
                if (isLandingPage)
                {
                    SoGouData.Append("搜狗无线推广");
                }
                else
                {
                    SoGouData.Append("搜狗自然搜索");
                }
                // Two line breaks, one closing the campaign line and one leaving an empty line
                // before the value lines.
                SoGouData.Append("\r\n");
                SoGouData.Append("\r\n");
                if (isShowKeyWord)
                {
                    // Each value line ends with "]\r\n". GetSoGouTGZNZXFirstDataCheckGuid uses
                    // that ending to find where the value stops, so a value that contains "]\r\n"
                    // would be cut short there.
                    if (!String.IsNullOrEmpty(queryKey))
                    {
                        SoGouData.Append("搜索词：[" + queryKey + "]");
                        SoGouData.Append("\r\n");
                    }
                    if (!String.IsNullOrEmpty(buyKey))
                    {
                        SoGouData.Append("购买词：[" + buyKey + "]");
                        SoGouData.Append("\r\n");
                    }
                }
                else
                {
                    // The "no permission" placeholder is written only when a value exists, so the
                    // reader can still tell a value was present. The placeholder is what later
                    // parsing gets back as queryKey or buyKey.
                    if (!String.IsNullOrEmpty(queryKey))
                    {
                        SoGouData.Append("搜索词：[" + "无权限查看" + "]\r\n");
                    }
                    if (!String.IsNullOrEmpty(buyKey))
                    {
                        SoGouData.Append("购买词：[" + "无权限查看" + "]\r\n");
                    }
                }
                // The channel, SoGou ID and keyword ID lines are never masked.
                if (!String.IsNullOrEmpty(strChannelName)) SoGouData.Append("渠道：[" + strChannelName + "]\r\n");
                if (isShowArea)
                {
                    if (!String.IsNullOrEmpty(region))
                    {
                        SoGouData.Append("地域：[" + region + "]\r\n");
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(region))
                    {
                        SoGouData.Append("地域：[" + "无权限查看" + "]\r\n");
                    }
                }
                if (!String.IsNullOrEmpty(aduserID)) SoGouData.Append("搜狗ID:[" + aduserID + "]\r\n");
                if (!String.IsNullOrEmpty(keyWordID)) SoGouData.Append("关键词ID：[" + keyWordID + "]\r\n");
                SoGouData.Append("\r\n来自 搜狗推广");
                string text = SoGouData.ToString();
                // UrlEncode percent-encodes the text as UTF-8. The Chinese labels and line breaks
                // become % sequences, so label searches on the stored text only match the
                // unencoded form.
                if (encodeType)
                {
                    return HttpUtility.UrlEncode(text);
                }
                return text;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Same layout and encoding as the permission-aware overload, but with no operator lookup:
        /// every non-empty value is written in full. An exception returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SoGouVisitorExplanInfo(bool encodeType, String queryKey, String buyKey, String strChannelName, String aduserID, String region, string keyWordID, string soGouIP, bool isLandingPage)
        {
            try
            {
                StringBuilder SoGouData = new StringBuilder();
                if (isLandingPage)
                {
                    SoGouData.Append("搜狗来访链接：\r\n");
                }
                else
                {
                    SoGouData.Append("搜狗搜索词：\r\n");
                }
                SoGouData.Append("推广计划：");
                if (isLandingPage)
                {
                    SoGouData.Append("搜狗无线推广");
                }
                else
                {
                    SoGouData.Append("搜狗自然搜索");
                }
                SoGouData.Append("\r\n");
                SoGouData.Append("\r\n");
                if (!String.IsNullOrEmpty(queryKey))
                {
                    SoGouData.Append("搜索词：[" + queryKey + "]");
                    SoGouData.Append("\r\n");
                }
                if (!String.IsNullOrEmpty(buyKey))
                {
                    SoGouData.Append("购买词：[" + buyKey + "]");
                    SoGouData.Append("\r\n");
                }
                if (!String.IsNullOrEmpty(strChannelName)) SoGouData.Append("渠道：[" + strChannelName + "]\r\n");
                if (!String.IsNullOrEmpty(region))
                {
                    SoGouData.Append("地域：[" + region + "]\r\n");
                }
                if (!String.IsNullOrEmpty(aduserID)) SoGouData.Append("搜狗ID:[" + aduserID + "]\r\n");
                if (!String.IsNullOrEmpty(keyWordID)) SoGouData.Append("关键词ID：[" + keyWordID + "]\r\n");
                SoGouData.Append("\r\n来自 搜狗推广");
                string text = SoGouData.ToString();
                if (encodeType)
                {
                    return HttpUtility.UrlEncode(text);
                }
                return text;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Fills the format text from GetText(499356) with three arguments: GetText(131556), the
        /// value returned by zWuONsorAi, and shuoming. If anything fails, including a format that
        /// does not match the arguments, the caller gets shuoming back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateSWTSoGouTGShuoMingInfo(string shuoming)
        {
            string result = String.Empty;
            try
            {
                result = String.Format(GetText(499356), GetText(131556), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.zWuONsorAi(), shuoming);
            }
            catch
            {
                result = shuoming;
            }
            return result;
        }

        /// <summary>
        /// Trims the SWT chat text at the last occurrence of sessionID, splits it on
        /// CurrentSoGouTGInfoSplit, and returns parts[0] as lastData and the final part as
        /// firstData. Trace with separator X, textAll "AXBXS1CXD" and sessionID "S1": the kept text
        /// is "AXBXS1C", which splits into A, B, S1C, so lastData is "A" and firstData is "S1C".
        /// The method returns true only if it reaches its end without an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSoGouTGInfo_SWTChatData(string textAll, string sessionID, bool isGetRegionData, ref string firstData, ref string lastData, ref string lastRegion)
        {
            //firstData：开始搜索的数据
            //lastData：结束搜索的数据
            //lastRegion：最近的搜索的地域
            bool result = false;
            try
            {
                // The outputs are cleared first, so values passed in by ref never leak back out.
                // The finally block relies on this when it fills gaps.
                firstData = String.Empty;
                lastData = String.Empty;
                lastRegion = String.Empty;
                if (String.IsNullOrEmpty(textAll)) return result;
                string chatText = String.Empty;
                if (!String.IsNullOrEmpty(sessionID))
                {
                    // LastIndexOf picks the latest occurrence of the session ID. Everything before
                    // it is kept, plus the text from the ID up to the next separator. Anything
                    // after that separator is dropped.
                    int l1 = textAll.LastIndexOf(sessionID);//会话ID
                    if (l1 > -1)
                    {
                        string t1 = textAll.Substring(0, l1);
                        string t2 = textAll.Substring(l1);
                        int l11 = t2.IndexOf(CurrentSoGouTGInfoSplit);
                        // If no separator follows the session ID, chatText stays empty and the
                        // whole text is used below.
                        if (l11 > -1)
                        {
                            //后面有特征数据
                            string t12 = t2.Substring(0, l11);
                            chatText = String.Format("{0}{1}", t1, t12);
                        }
                    }
                    else
                    {
                        chatText = textAll;
                    }
                }
                if (String.IsNullOrEmpty(chatText))
                {
                    chatText = textAll;
                }
                // RemoveEmptyEntries skips empty pieces between adjacent separators. Text made
                // only of separators gives no parts, and the method then returns false.
                string[] parts = chatText.Split(new char[] { CurrentSoGouTGInfoSplit }, StringSplitOptions.RemoveEmptyEntries);
                if (parts == null || parts.Length == 0)
                {
                    return result;
                }
                lastData = parts[0];
                firstData = parts[parts.Length - 1];
                if (String.IsNullOrEmpty(lastData)) lastData = chatText;
                if (String.IsNullOrEmpty(firstData)) firstData = chatText;
                if (isGetRegionData)
                {
                    // Each segment is URL-decoded and split on '|'. The seventh field, index 6, is
                    // decoded a second time and taken as the region. The loop stops at the first
                    // segment that yields a region, so segments nearer parts[0] win.
                    foreach (string part1 in parts)
                    {
                        string info1 = HttpUtility.UrlDecode(part1);
                        if (!String.IsNullOrEmpty(info1))
                        {
                            string[] parts11 = info1.Split(new char[] { '|' });
                            if (parts11 != null && parts11.Length > 0)
                            {
                                if (parts11.Length > 6)
                                {
                                    if (!String.IsNullOrEmpty(parts11[6]))
                                    {
                                        lastRegion = HttpUtility.UrlDecode(parts11[6]);
                                    }
                                }
                                if (!String.IsNullOrEmpty(lastRegion)) break;
                            }
                        }
                    }
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                // Runs on every false outcome, including the early returns for empty text or no
                // parts. Empty outputs fall back to the whole input text and the region is
                // cleared, so callers always get firstData and lastData set to something.
                if (!result)
                {
                    if (String.IsNullOrEmpty(firstData)) firstData = textAll;
                    if (String.IsNullOrEmpty(lastData)) lastData = textAll;
                    lastRegion = String.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true for null or empty input, for either of two GetText values or the value
        /// returned by WkIXKsTsB9, or when the keyword contains GetText(110338). The ||
        /// short-circuits, so null input returns true before any lookup runs. An exception returns
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsNeedDealKeyWordBySoGouInfo(string keyword)
        {
            bool result = false;
            try
            {
                if (String.IsNullOrEmpty(keyword)
                    || keyword == GetText(114496)
                    || keyword == (string)nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.WkIXKsTsB9()
                    || keyword == GetText(114520)
                    || keyword.Contains(GetText(110338)))
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of sInput with MD5 and returns 32 lowercase hex characters, with
        /// the dashes from BitConverter removed. Null input makes GetBytes throw, and the catch
        /// returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMd5Value(string sInput)
        {
            try
            {
                byte[] uBuffer = System.Text.Encoding.UTF8.GetBytes(sInput);
                byte[] md5Result = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(uBuffer);
                return BitConverter.ToString(md5Result).Replace("-", "").ToLower();
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Finds the first &lt;a&gt; tag that has a double-quoted callback attribute and passes
        /// that attribute's value through CheckDataUtil.Check_String into id. For example, &lt;a
        /// href="x" callback="abc"&gt; yields Check_String("abc"). The match ignores case, and the
        /// lazy .+? stops at the first closing quote. The method returns true even when nothing
        /// matched, with id left empty. It returns false only on an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirstALabelFromText(string sourceData, ref string id)
        {
            //获取第一个A标签的值
            bool result = true;
            id = String.Empty;
            try
            {
                if (!String.IsNullOrEmpty(sourceData))
                {
                    Regex regComment = new Regex(@"<a\b[^>]+\bcallback\s*=\s*""(?<content>(.+?))""[^>]*>", RegexOptions.IgnoreCase);
                    MatchCollection mcs = regComment.Matches(sourceData);
                    if (mcs != null && mcs.Count > 0)
                    {
                        foreach (Match m in mcs)
                        {
                            id = CheckDataUtil.Check_String(m.Groups["content"].Value);
                            break;
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Finds the segment tagged "sogouznzx_" + pID and returns the text between that tag and
        /// the next five-pipe marker. From the same segment it also pulls the SoGou ID, search word
        /// and purchased word, each read between its label and "]\r\n". For example, the part
        /// "sogouznzx_42abc|||||...搜狗ID:[77]\r\n" with pID "42" returns "abc" and sets aduserid to
        /// "77". Null or empty textAll or pID returns an empty string before any parsing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSoGouTGZNZXFirstDataCheckGuid(string textAll, string pID, ref string aduserid, ref string queryKey, ref string buyKey)
        {
            string result = String.Empty;
            aduserid = String.Empty;
            queryKey = String.Empty;
            buyKey = String.Empty;
            if (String.IsNullOrEmpty(textAll) || String.IsNullOrEmpty(pID)) return result;
            try
            {
                string targetText = String.Format("{0}{1}", "sogouznzx_", pID);
                if (textAll.Contains(targetText))
                {
                    // Splits on six pipes, not the five-pipe SoGouTGZNZXInfoSplit. A part can
                    // therefore still contain the five-pipe marker that ends the guid.
                    string[] parts = textAll.Split(new string[] { "||||||" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts != null && parts.Length > 0)
                    {
                        string t1;
                        int i1, i2;
                        string pData, targetString;
                        foreach (string part in parts)
                        {
                            i1 = part.IndexOf(targetText);
                            if (i1 > -1)
                            {
                                t1 = part.Substring(i1 + targetText.Length);
                                i2 = t1.IndexOf("|||||");
                                // A tag with no following five-pipe marker, or an empty guid, is
                                // skipped and the search goes on to the next part.
                                if (i2 > -1)
                                {
                                    pData = t1.Substring(0, i2);
                                    if (!String.IsNullOrEmpty(pData))
                                    {
                                        result = pData;

                                        int i11;
                                        // Each field sits in its own try, so a failure on one
                                        // field leaves the fields already found in place and does
                                        // not clear the returned guid.
                                        try
                                        {
                                            targetString = "搜狗ID:[";
                                            i11 = part.IndexOf(targetString);
                                            if (i11 > -1)
                                            {
                                                string d1 = part.Substring(i11 + targetString.Length);
                                                int i12 = d1.IndexOf("]\r\n");
                                                if (i12 > -1)
                                                {
                                                    aduserid = d1.Substring(0, i12);
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }

                                        try
                                        {
                                            targetString = "搜索词：[";
                                            i11 = part.IndexOf(targetString);
                                            if (i11 > -1)
                                            {
                                                string d1 = part.Substring(i11 + targetString.Length);
                                                int i12 = d1.IndexOf("]\r\n");
                                                if (i12 > -1)
                                                {
                                                    queryKey = d1.Substring(0, i12);
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }

                                        try
                                        {
                                            targetString = "购买词：[";
                                            i11 = part.IndexOf(targetString);
                                            if (i11 > -1)
                                            {
                                                string d1 = part.Substring(i11 + targetString.Length);
                                                int i12 = d1.IndexOf("]\r\n");
                                                if (i12 > -1)
                                                {
                                                    buyKey = d1.Substring(0, i12);
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }

                                        // Only the first part with a non-empty guid is used. Later
                                        // parts tagged with the same pID are ignored.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                result = String.Empty;
            }
            return result;
        }

        /// <summary>
        /// Cuts the ZNZX chat text and then splits it on five pipes. parts[0] becomes lastData, the
        /// final part becomes firstData, and the first non-empty fifth field becomes lastRegion.
        /// The cut point is the last occurrence of firstDataCheckGuid if there is one. Otherwise it
        /// is the end of the newest segment that contains all three values wrapped by the
        /// GetText(214272) format. Output defaults and the false-result fallback work as in
        /// GetSoGouTGInfo_SWTChatData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSoGouTGInfo_ZNZXChatData(string textAll, string firstDataCheckGuid, string aduserid, string queryKey, string buyKey, ref string firstData, ref string lastData, ref string lastRegion)
        {
            //firstData：开始搜索的数据
            //lastData：结束搜索的数据
            //lastRegion：最近的搜索的地域
            bool result = false;
            try
            {
                firstData = String.Empty;
                lastData = String.Empty;
                lastRegion = String.Empty;
                if (String.IsNullOrEmpty(textAll)) return result;
                string chatText = string.Empty;
                if (!String.IsNullOrEmpty(firstDataCheckGuid))
                {
                    //先用firstDataCheckGuid进行特征匹配
                    int l1 = textAll.LastIndexOf(firstDataCheckGuid);
                    // Found: keeps everything before the guid plus the text from the guid up to
                    // the next five-pipe marker. With no marker after the guid, chatText stays
                    // empty and the whole text is used.
                    if (l1 > -1)
                    {
                        string t1 = textAll.Substring(0, l1);
                        string t2 = textAll.Substring(l1);
                        int l11 = t2.IndexOf(SoGouTGZNZXInfoSplit);
                        if (l11 > -1)
                        {
                            //后面有特征数据
                            string t12 = t2.Substring(0, l11);
                            chatText = String.Format("{0}{1}", t1, t12);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Fallback when the guid is absent. The loop walks the segments from
                            // last to first, so the match is the one latest in the text. For
                            // segments P0, P1, P2 where only P1 matches, the text is cut right
                            // after P1 and P2 is dropped.
                            string[] parts1 = textAll.Split(new string[] { SoGouTGZNZXInfoSplit }, StringSplitOptions.RemoveEmptyEntries);
                            if (parts1 != null && parts1.Length > 0)
                            {
                                int i2 = parts1.Length - 1;
                                string d1;
                                while (i2 >= 0)
                                {
                                    d1 = parts1[i2];
                                    if (!String.IsNullOrEmpty(d1))
                                    {
                                        // The three search strings are the same every time through
                                        // the loop. If aduserid, queryKey or buyKey is empty, its
                                        // search string is just the format applied to an empty
                                        // value.
                                        string aduseridText = String.Format(GetText(214272), CurrentSoGouTGInfoSplit, aduserid);
                                        string queryKeyText = String.Format(GetText(214272), CurrentSoGouTGInfoSplit, queryKey);
                                        string buyKeyText = String.Format(GetText(214272), CurrentSoGouTGInfoSplit, buyKey);
                                        if (d1.Contains(aduseridText) && d1.Contains(queryKeyText) && d1.Contains(buyKeyText))
                                        {
                                            // LastIndexOf on the whole text locates the matched
                                            // segment. The cut keeps everything up to the end of
                                            // that segment.
                                            int l2 = textAll.LastIndexOf(d1);
                                            chatText = textAll.Substring(0, l2 + d1.Length);
                                            break;
                                        }
                                    }
                                    i2--;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                if (String.IsNullOrEmpty(chatText))
                {
                    chatText = textAll;
                }
                string[] parts = chatText.Split(new string[] { SoGouTGZNZXInfoSplit }, StringSplitOptions.RemoveEmptyEntries);
                if (parts == null || parts.Length == 0)
                {
                    return result;
                }
                lastData = parts[0];
                firstData = parts[parts.Length - 1];
                if (String.IsNullOrEmpty(lastData)) lastData = chatText;
                if (String.IsNullOrEmpty(firstData)) firstData = chatText;
                foreach (string part1 in parts)
                {
                    string info1 = HttpUtility.UrlDecode(part1);
                    if (!String.IsNullOrEmpty(info1))
                    {
                        // Fields here are split on 0x1A, the same value the static constructor
                        // gives CurrentSoGouTGInfoSplit, and the region is the fifth field, index
                        // 4. Unlike the SWT variant, the field is not URL-decoded a second time.
                        string[] parts11 = info1.Split(new char[] { '\x1a' });
                        if (parts11 != null && parts11.Length > 0)
                        {
                            if (parts11.Length > 4)
                            {
                                if (!String.IsNullOrEmpty(parts11[4]))
                                {
                                    lastRegion = parts11[4];
                                }
                            }
                            if (!String.IsNullOrEmpty(lastRegion)) break;
                        }
                    }
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (!result)
                {
                    if (String.IsNullOrEmpty(firstData)) firstData = textAll;
                    if (String.IsNullOrEmpty(lastData)) lastData = textAll;
                    lastRegion = String.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the lowercased input against "b2ba", "2" and GetText(499666) and maps those to
        /// fixed channel names. Any other value is returned exactly as passed in, with its original
        /// case. Null or empty input gives an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetChannelNameByChannelType(string chennelType)
        {
            string result = string.Empty;
            try
            {
                if (!String.IsNullOrEmpty(chennelType))
                {
                    string str;
                    str = chennelType.ToLower();
                    if (str == "b2ba")
                    {
                        result = "搜狗_堡垒机";
                    }
                    else if (str == "2")
                    {
                        result = "搜狗";
                    }
                    else if (str == GetText(499666))
                    {
                        result = "搜狗";
                    }
                    else
                    {
                        result = chennelType;
                    }
                }
            }
            catch
            {
                result = chennelType;
            }
            return result;
        }

        /// <summary>
        /// Only the exact values "有线" (wired) and "无线" (wireless) produce a name. Wired picks the
        /// landing-page or natural-search label depending on isLandingPage. Wireless always uses
        /// GetText(412244) and ignores isLandingPage. Any other value, null included, gives an
        /// empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTGVisitorSourceName(string sourceType, bool isLandingPage)
        {
            string keyword1 = string.Empty;
            try
            {
                if (sourceType == "有线")
                {
                    if (isLandingPage)
                    {
                        keyword1 = "搜狗无线推广";
                    }
                    else
                    {
                        keyword1 = "搜狗自然搜索";
                    }
                }
                else if (sourceType == "无线")
                {
                    keyword1 = GetText(412244);
                }
                else
                {
                    keyword1 = String.Empty;
                }
                return keyword1;
            }
            catch
            {
                keyword1 = String.Empty;
                return keyword1;
            }
        }

        /// <summary>
        /// Removes a single "&lt;/br&gt;" tag at the very end of the text, along with spaces inside
        /// it and whitespace after it, ignoring case. For example, "abc&lt;/BR&gt; " becomes "abc".
        /// Tags earlier in the text are kept. Null input makes Regex.Replace throw, and the catch
        /// returns it unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string RemoveLastBrTag(string text)
        {
            try
            {
                text = Regex.Replace(text, @"(<\s*/br\s*>\s*)$", "", RegexOptions.IgnoreCase);
            }
            catch
            {
                return text;
            }
            return text;
        }

        /// <summary>
        /// Masks the region, search-word and purchased-word values in stored text for operators
        /// without permission, using the same k29 and k50 rule as SoGouVisitorExplanInfo. A missing
        /// operator, an admin, or an operator allowed both gets the text back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string HideSoGouTGInfoByPurview(string siteid, string appUserID, string text)
        {
            string result;
            try
            {
                ModSwtPoolSyncItem userItem = AsApplication.SwtTaskList.Get(siteid, appUserID);
                if (userItem == null) return text;
                if (userItem.IsAdmin) return text;
                bool isShowArea = !SwtPurviewUtil.CheckOperatorPurview(userItem, EnumOperatorPurview.k29);
                bool isShowKeyWord = !SwtPurviewUtil.CheckOperatorPurview(userItem, EnumOperatorPurview.k50);
                if (isShowKeyWord && isShowArea) return text;
                // Splitting on '>' breaks the text into tag-ended pieces. A piece is a candidate
                // when it contains a label and ends with the GetText(214076) tag.
                string[] parts = text.Split(new char[] { '>' });
                if (parts.Length == 0) return text;
                string areaLabel = "地域：[";
                string queryLabel = "搜索词：[";
                string buyLabel = "购买词：[";
                string endTag = GetText(214076);
                string areaText = String.Empty;
                string queryText = String.Empty;
                string buyText = String.Empty;
                foreach (string part in parts)
                {
                    // Only the first candidate for each label is recorded. Its text, minus the end
                    // tag, is what gets replaced below.
                    if (part.Contains(areaLabel) && part.EndsWith(endTag))
                    {
                        if (String.IsNullOrEmpty(areaText)) areaText = part.Replace(endTag, "");
                    }
                    else if (part.Contains(queryLabel) && part.EndsWith(endTag))
                    {
                        if (String.IsNullOrEmpty(queryText)) queryText = part.Replace(endTag, "");
                    }
                    else if (part.Contains(buyLabel) && part.EndsWith(endTag))
                    {
                        if (String.IsNullOrEmpty(buyText)) buyText = part.Replace(endTag, "");
                    }
                }
                if (!isShowArea && !String.IsNullOrEmpty(areaText))
                {
                    // String.Replace swaps every occurrence of the recorded piece, so identical
                    // region lines elsewhere in the text are masked too. The label is kept and
                    // only the value becomes the "no permission" placeholder.
                    text = text.Replace(areaText, areaLabel + "无权限查看");
                }
                if (!isShowKeyWord)
                {
                    if (!String.IsNullOrEmpty(queryText))
                    {
                        text = text.Replace(queryText, queryLabel + "无权限查看");
                    }
                    if (!String.IsNullOrEmpty(buyText))
                    {
                        text = text.Replace(buyText, buyLabel + "无权限查看");
                    }
                }
                result = text;
            }
            catch
            {
                result = text;
            }
            return result;
        }

        /// <summary>
        /// Has no try/catch, so a null or non-string argument throws straight to the caller.
        /// </summary>
        internal static bool ContainsSoGouTGFlag(object text)
        {
            return ((string)text).Contains(GetText(499698));
        }

        /// <summary>
        /// Takes the first match of the GetText(499714) pattern, cuts it at the first GetText(9792)
        /// text if present, and trims single quotes from both ends. No match gives an empty string,
        /// and any exception also leaves the result empty.
        /// </summary>
        internal static string GetSoGouTGMatchValue(object text)
        {
            string result = String.Empty;
            try
            {
                result = Regex.Match((string)text, GetText(499714)).Value;
                if (result.Contains(GetText(9792)))
                {
                    result = result.Substring(0, result.IndexOf(GetText(9792)));
                }
                result = result.Trim(new char[] { '\'' });
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// True when either argument, the visitor ID or the session ID as called from
        /// IsSoGouTGVisitorSoGouZNZX, starts with "&lt;-P". The first argument is checked first,
        /// and an empty or null value falls through to the second.
        /// </summary>
        internal static bool IsStartWithPCode(object first, object second)
        {
            bool result = false;
            try
            {
                string text1 = (string)first;
                string text2 = (string)second;
                if (!String.IsNullOrEmpty(text1) && text1.StartsWith("<-P"))
                {
                    result = true;
                }
                else if (!String.IsNullOrEmpty(text2) && text2.StartsWith("<-P"))
                {
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Checks the text against 26 stored keyword texts, ignoring case, and stops at the first
        /// hit. The id array is rebuilt on each call. Null or empty input returns false without any
        /// lookup, and an exception also returns false.
        /// </summary>
        internal static bool ContainsSoGouTGKeyWord(object text)
        {
            bool result = false;
            try
            {
                string text1 = (string)text;
                if (String.IsNullOrEmpty(text1)) return false;
                int[] keyWordIds = new int[]
                {
                    141008, 499780, 499830, 499872, 499924, 499970, 500016, 500068, 500120,
                    500168, 500212, 500258, 500312, 500362, 500414, 500464, 500514, 500558,
                    500602, 500646, 500690, 500736, 500780, 500830, 500880, 500928
                };
                foreach (int keyWordId in keyWordIds)
                {
                    if (text1.IndexOf(GetText(keyWordId), StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs a fixed chain of regex replacements. Four patterns are first swapped for
        /// GetText(206660), GetText(206738), GetText(206850) and GetText(206932). Those four texts
        /// are then deleted outright, but only after the two removal patterns have run on the text
        /// with them still in place. Changing the order changes what the removal patterns can
        /// match. Null or empty input gives an empty string, and an exception returns the input
        /// unchanged.
        /// </summary>
        internal static string ClearSoGouTGText(object text)
        {
            string result = String.Empty;
            try
            {
                if (String.IsNullOrEmpty((string)text)) return String.Empty;
                result = (string)text;
                result = Regex.Replace(result, GetText(206540), "");
                // The first removal pattern, GetText(206540), is applied case-sensitively. All the
                // later patterns ignore case.
                result = Regex.Replace(result, GetText(206572), GetText(206660), RegexOptions.IgnoreCase);
                result = Regex.Replace(result, GetText(206678), GetText(206738), RegexOptions.IgnoreCase);
                result = Regex.Replace(result, GetText(206758), GetText(206850), RegexOptions.IgnoreCase);
                result = Regex.Replace(result, GetText(206870), GetText(206932), RegexOptions.IgnoreCase);
                result = Regex.Replace(result, GetText(206954), "", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, GetText(207018), "", RegexOptions.IgnoreCase);
                result = result.Replace(GetText(206660), "").Replace(GetText(206738), "");
                result = result.Replace(GetText(206850), "").Replace(GetText(206932), "");
            }
            catch
            {
                result = (string)text;
            }
            return result;
        }

        /// <summary>
        /// True when either the SWT check or the ZNZX check passes. A visitor can pass both only
        /// through the "&lt;-P" prefix check in IsSoGouTGVisitorSoGouZNZX.
        /// </summary>
        public static bool IsSoGouTGVisitor(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                result = IsSoGouTGVisitorSwtChat(chatItem) || IsSoGouTGVisitorSoGouZNZX(chatItem);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Requires AppType SouGouTG with a chat window that is neither the channel window nor the
        /// ZNZX window. A null chatItem gives false.
        /// </summary>
        public static bool IsSoGouTGVisitorSwtChat(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                bool flag1 = chatItem != null &&
                    chatItem.AppType == EnumAppType.SouGouTG &&
                    chatItem.ChatWindow != EnumChatWindowType.QuDaoChatWindow &&
                    chatItem.ChatWindow != EnumChatWindowType.SoGouZNZXChatWindow;
                if (flag1)
                {
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// True when the visitor ID or session ID starts with "&lt;-P", whatever the app type, or
        /// when AppType is SouGouTG and the window is the channel or ZNZX window. If SwtVisitorInfo
        /// is null, reading VisitorID throws, and the catch leaves the result false.
        /// </summary>
        public static bool IsSoGouTGVisitorSoGouZNZX(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                String visitor1 = String.Empty, chatsessionid1 = String.Empty;
                if (chatItem == null)
                {
                    result = false;
                }
                else
                {
                    visitor1 = chatItem.SwtVisitorInfo.VisitorID;
                    chatsessionid1 = chatItem.SessionID;
                    result = IsStartWithPCode(visitor1, chatsessionid1);
                    if (!result)
                    {
                        result = chatItem.AppType == EnumAppType.SouGouTG &&
                            (chatItem.ChatWindow == EnumChatWindowType.QuDaoChatWindow ||
                             chatItem.ChatWindow == EnumChatWindowType.SoGouZNZXChatWindow);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Sets the separator and the default flags before any static member is used. The two text
        /// values are fetched through GetText at this point.
        /// </summary>
        static SoGouTGManage()
        {
            CurrentSoGouTGInfoSplit = '\x1a';
            moreVisitDealSoGouTGInfoType = 1;
            isOpenReplaceSWTZXKeyWord = true;
            IsOpenUpdateLocationUseSoGouDataFlag_SWT = true;
            IsOpenUpdateLocationUseSoGouDataFlag_SoGou = true;
            UpdateLocationUseSoGouDataInstruction = GetText(501104);
            isSupportToSoGouTGZNZXVoice = false;
            sogouAutoMsgName = GetText(501126);
            IsOpenSyncInputStateToSoGou = true;
        }

        /// <summary>
        /// Every GetText call in the class ends here. The id is passed unchanged to vws40V4hwNo and
        /// the result is cast to string, with no local caching or error handling.
        /// </summary>
        private static string GetText(int id)
        {
            return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }
    }
}
