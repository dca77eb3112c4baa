using Newtonsoft.Json;
using System;
using System.Data.SQLite;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    public partial class PeldetraManager
    {

        #region 百度推广

        /// <summary>
        /// 获取百度推广首条数据的Guid(--优化--)
        /// </summary>
        /// <param name="textAll">所有内容</param>
        /// <param name="pID">ProjectID</param>
        /// <param name="aduserid">推广用户ID</param>
        /// <param name="queryKey">进入方式的关键词:获取或搜索）</param>
        /// <param name="buyKey">推广号数</param>
        /// <param name="keywordid">url索引</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetBaiduTGFirstDataCheckGuid(string textAll, string pID, ref string aduserid, ref string queryKey, ref string buyKey, ref string keywordid)
        {
            // The result and three of the outputs start empty, so an early return or a failed
            // search hands back empty strings rather than the caller's old values.
            string result = string.Empty;
            aduserid = string.Empty;
            queryKey = string.Empty;
            buyKey = string.Empty;
            try
            {
                // Missing text or project id ends the search at once with an empty result.
                if (string.IsNullOrEmpty(textAll) || string.IsNullOrEmpty(pID))
                {
                    return result;
                }
                // The marker requires the project id as a quoted value directly followed by the
                // thingsid key. For example, pID "12" gives :"12","thingsid":" so a record matches
                // only when that pair sits side by side.
                string value = $":\"{pID}\",\"thingsid\":\"";
                // A cheap whole-text check avoids splitting text that cannot match.
                if (textAll.Contains(value))
                {
                    // Splitting on "},{" cuts an array of flat objects into one piece per object,
                    // so every key read below comes from the same record as the matched id.
                    string[] array = textAll.Split(new string[1] { "},{" }, StringSplitOptions.RemoveEmptyEntries);
                    if (array != null && array.Length != 0)
                    {
                        foreach (string text in array)
                        {
                            // Pieces without the marker belong to other projects and are skipped.
                            int num = text.IndexOf(value);
                            if (num <= -1)
                            {
                                continue;
                            }
                            // The value runs from just after the marker to the next quote. For
                            // example, ...:"12","thingsid":"abc-1","aduserid":"9" yields "abc-1".
                            string text2 = text.Substring(num + value.Length);
                            int num2 = text2.IndexOf("\"");
                            if (num2 <= -1)
                            {
                                continue;
                            }
                            string text3 = text2.Substring(0, num2);
                            // An empty thingsid does not count, and the search moves on to the
                            // next record.
                            if (string.IsNullOrEmpty(text3))
                            {
                                continue;
                            }
                            // The first record with a non-empty thingsid supplies the result; the
                            // break below stops the loop after this record's fields are read.
                            result = text3;
                            // Each optional field has its own try/catch, so a failure on one field
                            // leaves the fields already read intact. A key missing from the record
                            // leaves its output empty.
                            try
                            {
                                string value2 = "aduserid\":\"";
                                if (text.Contains(value2))
                                {
                                    int num3 = text.IndexOf(value2);
                                    if (num3 > -1)
                                    {
                                        string text4 = text.Substring(num3 + value2.Length);
                                        int num4 = text4.IndexOf("\"");
                                        if (num4 > -1)
                                        {
                                            aduserid = text4.Substring(0, num4);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // The querykey is read the same way: the text after the key up to the
                            // next quote.
                            try
                            {
                                string value4 = "querykey\":\"";
                                if (text.Contains(value4))
                                {
                                    int num12 = text.IndexOf(value4);
                                    if (num12 > -1)
                                    {
                                        string text5 = text.Substring(num12 + value4.Length);
                                        int num13 = text5.IndexOf("\"");
                                        if (num13 > -1)
                                        {
                                            queryKey = text5.Substring(0, num13);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // The buykey is read with the same key-then-closing-quote search.
                            try
                            {
                                string value5 = "buykey\":\"";
                                if (text.Contains(value5))
                                {
                                    int num14 = text.IndexOf(value5);
                                    if (num14 > -1)
                                    {
                                        string text6 = text.Substring(num14 + value5.Length);
                                        int num15 = text6.IndexOf("\"");
                                        if (num15 > -1)
                                        {
                                            buyKey = text6.Substring(0, num15);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Unlike the other three outputs, keywordid is not cleared on entry,
                            // so when this key is absent the caller's incoming value is kept.
                            try
                            {
                                string value6 = "keywordid\":\"";
                                if (text.Contains(value6))
                                {
                                    int num16 = text.IndexOf(value6);
                                    if (num16 > -1)
                                    {
                                        string text7 = text.Substring(num16 + value6.Length);
                                        int num17 = text7.IndexOf("\"");
                                        if (num17 > -1)
                                        {
                                            keywordid = text7.Substring(0, num17);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Only the first matching record is used.
                            break;
                        }
                    }
                }
            }
            catch
            {
                // An exception clears only the result; outputs already filled keep their values.
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// 获取百度推广第一条数据和推广号数信息(--优化--)
        /// </summary>
        /// <param name="textAll">所有内容</param>
        /// <param name="firstDataCheckGuid">首条guid</param>
        /// <param name="aduserid">推广用户ID</param>
        /// <param name="queryKey">进入方式的关键词:获取或搜索）</param>
        /// <param name="buyKey">推广号数</param>
        /// <param name="firstData">首条数据</param>
        /// <param name="lastData">末条数据</param>
        /// <param name="awakeFlag">一次唤醒次数</param>
        /// <param name="canAwakeFlagBaiduUID">(VERSION7:)百度UID（由XST</param>
        /// <param name="lastRegion">最近一次对话的区域</param>
        /// <param name="maxLengthRegion">最长的对话区域</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetBaiduTGInfo_BaiduChatData(string textAll, string firstDataCheckGuid, string aduserid, string queryKey, string buyKey, ref string firstData, ref string lastData, ref string awakeFlag, ref string canAwakeFlagBaiduUID, ref string lastRegion, ref string maxLengthRegion)
        {
            // Stays false until the whole pass completes; the finally block uses it to decide
            // whether to discard parsed values.
            bool result2 = false;
            try
            {
                try
                {
                    firstData = string.Empty;
                    lastData = string.Empty;
                    awakeFlag = string.Empty;
                    canAwakeFlagBaiduUID = string.Empty;
                    lastRegion = string.Empty;
                    maxLengthRegion = string.Empty;
                    // Empty text returns false, and the finally block then copies that empty text
                    // into firstData and lastData.
                    if (string.IsNullOrEmpty(textAll))
                    {
                        return result2;
                    }
                    // textRange limits which rows are examined; if it is still empty afterwards,
                    // the whole text is used. When firstDataCheckGuid is empty, neither branch
                    // below runs.
                    string textRange = string.Empty;
                    if (!string.IsNullOrEmpty(firstDataCheckGuid))
                    {
                        // When the guid is found, the range is everything before it plus the rest
                        // of its line. For example, "r0\nr1 G x\nr2" with guid G gives "r0\nr1 G
                        // x". If no newline follows the guid, the range stays empty and falls back
                        // to the whole text.
                        int num12 = textAll.IndexOf(firstDataCheckGuid);
                        if (num12 > -1)
                        {
                            string firstData2 = textAll.Substring(0, num12);
                            string textAll_FirstData = textAll.Substring(num12);
                            int num13 = textAll_FirstData.IndexOf("\n");
                            if (num13 > -1)
                            {
                                string indexinfo_review = textAll_FirstData.Substring(0, num13);
                                textRange = string.Format("{0}{1}", firstData2, indexinfo_review);
                            }
                        }
                        else
                        {
                            try
                            {
                                string[] array = textAll.Split(new string[1] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                                if (array != null && array.Length != 0)
                                {
                                    for (int i = array.Length - 1; i >= 0; i--)
                                    {
                                        string guid_data = array[i];
                                        if (string.IsNullOrEmpty(guid_data))
                                        {
                                            continue;
                                        }
                                        string aduseridValue = string.Format("{0}{1}", '\u001A', aduserid);
                                        string queryKeyValue = string.Format("{0}{1}", '\u001A', queryKey);
                                        string buyKeyValue = string.Format("{0}{1}", '\u001A', buyKey);
                                        if (guid_data.Contains(aduseridValue) && guid_data.Contains(queryKeyValue) && guid_data.Contains(buyKeyValue))
                                        {
                                            int index = textAll.IndexOf(guid_data);
                                            textRange = textAll.Substring(0, index + guid_data.Length);
                                            break;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(textRange))
                    {
                        textRange = textAll;
                    }
                    // RemoveEmptyEntries drops blank lines, so every element is a non-empty row.
                    string[] array2 = textRange.Split(new string[1] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (array2 == null || array2.Length == 0)
                    {
                        return result2;
                    }
                    // Row 0 goes to lastData and the final row to firstData; with a single row,
                    // both receive it.
                    lastData = array2[0];
                    firstData = array2[array2.Length - 1];
                    if (string.IsNullOrEmpty(lastData))
                    {
                        lastData = textRange;
                    }
                    if (string.IsNullOrEmpty(firstData))
                    {
                        firstData = textRange;
                    }
                    // Rows are visited from the top down, so the first-found values come from the
                    // earliest rows in the range.
                    foreach (string guid_data in array2)
                    {
                        string guid_data2 = guid_data.Trim();
                        if (string.IsNullOrEmpty(guid_data2))
                        {
                            continue;
                        }
                        string[] indexinfo_ExtraInfo2 = guid_data2.Split('\u001A');
                        if (indexinfo_ExtraInfo2 == null || indexinfo_ExtraInfo2.Length == 0)
                        {
                            continue;
                        }
                        // Fields 9 and 18 are read only while awakeFlag is still empty. For
                        // example, if row A has only field 18 and row B has both, the UID is first
                        // set from A, then both values come from B, and later rows change neither.
                        if (awakeFlag == "")
                        {
                            if (indexinfo_ExtraInfo2.Length > 9 && !string.IsNullOrEmpty(indexinfo_ExtraInfo2[9]))
                            {
                                awakeFlag = indexinfo_ExtraInfo2[9];
                            }
                            if (indexinfo_ExtraInfo2.Length > 18 && !string.IsNullOrEmpty(indexinfo_ExtraInfo2[18]))
                            {
                                canAwakeFlagBaiduUID = indexinfo_ExtraInfo2[18];
                            }
                        }
                        // lastRegion takes trimmed field 4 from the first row that has it.
                        if (string.IsNullOrEmpty(lastRegion))
                        {
                            if (indexinfo_ExtraInfo2.Length > 4 && !string.IsNullOrEmpty(indexinfo_ExtraInfo2[4]))
                            {
                                lastRegion = indexinfo_ExtraInfo2[4].Trim();
                            }
                        }
                        // Rows with no field 4 take no part in the longest-region comparison.
                        if (indexinfo_ExtraInfo2.Length <= 4 || string.IsNullOrEmpty(indexinfo_ExtraInfo2[4]))
                        {
                            continue;
                        }
                        string ComparedRegionValue = indexinfo_ExtraInfo2[4].Trim();
                        // Only a strictly longer value replaces the current one, so ties keep the
                        // earlier row. For example, "AB", "XYZ", "PQR" gives "XYZ".
                        if (string.IsNullOrEmpty(maxLengthRegion))
                        {
                            maxLengthRegion = ComparedRegionValue;
                        }
                        else if (maxLengthRegion.Length < ComparedRegionValue.Length)
                        {
                            maxLengthRegion = ComparedRegionValue;
                        }
                    }
                    // A flag of "0" is reported when no row carried field 9.
                    if (string.IsNullOrEmpty(awakeFlag))
                    {
                        awakeFlag = "0";
                    }
                    // Success is set only after every row has been processed.
                    result2 = true;
                }
                catch
                {
                    result2 = false;
                }
            }
            finally
            {
                // On failure, firstData and lastData fall back to the whole text when they are
                // empty. The four parsed values are cleared, so partial results never escape.
                if (!result2)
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
                    maxLengthRegion = string.Empty;
                }
            }
            return result2;
        }

        /// <summary>
        /// PELDETRAVisitor：访客（Caller:用哪个来辨别（SWT或订单号）
        /// </summary>
        /// <param name="chatItem">chat的Item</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsPELDETRAVisitor_SWT(EllaTec.Codes.Model.Mod.ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                // A null item, or an item whose IsTopCaller is false, always yields false.
                bool flag = chatItem != null;
                if (flag && chatItem.IsTopCaller)
                {
                    // Either of these two chat-window types is enough on its own to return true.
                    bool flag2 = (chatItem.ChatWindow == EllaTec.Codes.Model.Enum.EnumChatWindowType.SWTChatWindow) ? true : (chatItem.ChatWindow == EllaTec.Codes.Model.Enum.EnumChatWindowType.LandPageChatWindow);
                    if (flag2)
                    {
                        result = true;
                    }
                    if (!result)
                    {
                        // Otherwise, the trimmed Account_2.Caller decides. It must contain neither
                        // "robot" nor "admin", and the comparison is case-sensitive, so "Robot1"
                        // passes. A null Account_2 or Caller leaves the result false.
                        bool flag3 = false;
                        if (chatItem.Account_2 != null && chatItem.Account_2.Caller != null)
                        {
                            string ChatCaller_ = chatItem.Account_2.Caller.Trim();
                            flag3 = !ChatCaller_.Contains("robot") && !ChatCaller_.Contains("admin");
                        }
                        if (flag3)
                        {
                            result = true;
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception is swallowed, and whatever result was reached before it is returned.
            return result;
        }
        #endregion
    }
}
