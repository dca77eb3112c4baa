/*
 * Helpers for 360 TG promotion data and chat items. Get360TGInfo_ZNZXChatData cuts a raw chat text
 * down to the relevant record range, splits it on TG360Manager.TG360ZNZXInfoSplit, and reports the
 * first and last records plus region text taken from field 4 of each record. Two parsers pull
 * de-duplicated ssid values and [F#]...[T#] robot chat type snippets out of explain text. The
 * remaining methods decide whether checks apply, either from the keyword or from whether the
 * item's QuDaoRobotInfo names the "zoosbaidu" robot. Every method catches its own exceptions and
 * returns a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 针对360 tg 推广平台检测增强
    /// </summary>
    public partial class Dao360TGServerPlus
    {

        /// <summary>
        /// 获取360TG信息(ZNZX聊天记录数据)
        /// </summary>
        /// <param name="textAll"></param>
        /// <param name="firstDataCheckGuid"></param>
        /// <param name="aduserid"></param>
        /// <param name="queryKey"></param>
        /// <param name="buyKey"></param>
        /// <param name="firstData"></param>
        /// <param name="lastData"></param>
        /// <param name="lastRegion"></param>
        /// <param name="maxLengthRegion"></param>
        /// <returns></returns>
        public static bool Get360TGInfo_ZNZXChatData(string textAll
            , string firstDataCheckGuid
            , string aduserid
            , string queryKey
            , string buyKey
            , ref string firstData
            , ref string lastData
            , ref string lastRegion
            , ref string maxLengthRegion)
        {
            // Stays false until every step succeeds; the finally block reads it to decide whether
            // to fill the ref outputs with fallback values.
            bool isOk = false;

            try
            {
                ///设置默认值
                firstData = string.Empty;
                lastData = string.Empty;
                lastRegion = string.Empty;
                maxLengthRegion = string.Empty;




                // Empty input returns false, so the finally block sets firstData and lastData to
                // textAll itself and clears both region outputs.
                if (BelnoRix.IsEmpty(textAll))
                {
                    return isOk;
                }

                string textAllTemp2 = string.Empty;

                // The guid narrows the text so that later records are ignored; with no guid, the
                // whole text is parsed.
                if (!BelnoRix.IsEmpty(firstDataCheckGuid))
                {
                    int firstPosi = textAll.IndexOf(firstDataCheckGuid);
                    if (firstPosi > -1)
                    {
                        // sub1 is everything before the guid and sub2 runs from the guid onward;
                        // the two are later joined so the text ends at the guid's own record.
                        string sub1 = (textAll.Substring(0, firstPosi));

                        //<accesslink>
                        string sub2 = textAll.Substring(firstPosi);

                        // This finds the first split marker after the guid. If there is none,
                        // textAllTemp2 stays empty and the full text is used further down.
                        int secondPos = sub2.IndexOf(TG360Manager.TG360ZNZXInfoSplit);

                        if (secondPos > -1)
                        {
                            string sub3 = sub2.Substring(0, secondPos);

                            // A literal "<leaveword>" is placed between the preceding text and the
                            // guid's record, so that boundary is not the split marker. The guid
                            // record therefore stays joined to the segment before it when split
                            // again.
                            textAllTemp2 = sub1 + @"<leaveword>" + sub3;
                        }

                    }
                    else
                    {
                        #region

                        // Without the guid in the text, the cut point is the newest segment,
                        // searching from the end, that carries all three markers for aduserid,
                        // queryKey and buyKey.
                        try
                        {
                            //<accesslink>
                            string[] arrTemp2 = (textAll.Split(new string[] { TG360Manager.TG360ZNZXInfoSplit }, StringSplitOptions.RemoveEmptyEntries));


                            //从最后一条往前找，同时包含 aduserid、query_key、buy_key 的记录
                            for (int i = arrTemp2.Length - 1; i >= 0; i--)
                            {
                                string str = arrTemp2[i];

                                if (BelnoRix.IsEmpty(str))
                                {
                                    continue;
                                }

                                // Each marker is built by string.Format with character 26 as
                                // argument 0 and the value as argument 1, using
                                // DaoCross.ScanDynamicsGuid as part of the format, so its
                                // placeholders decide the exact marker.
                                var aduseridTemp = string.Format("{0}" + DaoCross.ScanDynamicsGuid, (char)26, aduserid);
                                var queryKeyTemp = string.Format("{0}" + DaoCross.ScanDynamicsGuid, (char)26, queryKey);
                                var buyKeyTemp = string.Format("{0}" + DaoCross.ScanDynamicsGuid, (char)26, buyKey);

                                if (str.Contains(aduseridTemp)
                                    && str.Contains(queryKeyTemp)
                                    && str.Contains(buyKeyTemp))
                                {
                                    // IndexOf finds the first occurrence of the segment text. The
                                    // cut is made at the end of that occurrence, and everything
                                    // after it is dropped.
                                    var indexTemp = textAll.IndexOf(str);

                                    textAllTemp2 = textAll.Substring(0, indexTemp + str.Length);

                                    break;
                                }
                            }
                        }
                        catch
                        {

                        }
                        #endregion
                    }
                }

                // If no cut applied, either because the guid had no following split marker or no
                // segment matched, the full text is parsed.
                if (BelnoRix.IsEmpty(textAllTemp2))
                {
                    textAllTemp2 = textAll;
                }


                // Empty entries are removed, so adjacent split markers do not yield blank records.
                string[] arrAll = (textAllTemp2.Split(new string[] { TG360Manager.TG360ZNZXInfoSplit }, StringSplitOptions.RemoveEmptyEntries));

                if (arrAll == null || arrAll.Length == 0)
                {
                    return isOk;
                }

                // For text "A", split marker, "B", split marker, "C", lastData is "A" and
                // firstData is "C". A single record with no marker fills both with the same
                // string.
                lastData = arrAll[0];
                firstData = arrAll[arrAll.Length - 1];

                if (BelnoRix.IsEmpty(lastData))
                {
                    lastData = textAllTemp2;
                }

                if (BelnoRix.IsEmpty(firstData))
                {
                    firstData = textAllTemp2;
                }

                // Each record is URL-decoded and split on character 26. Field 4 is then
                // URL-decoded a second time before it is used as region text.
                foreach (string strItem in arrAll)
                {
                    string strItemTemp3 = System.Web.HttpUtility.UrlDecode(strItem);

                    if (BelnoRix.IsEmpty(strItemTemp3))
                    {
                        continue;
                    }

                    string[] arrTempAll = strItemTemp3.Split(new char[] { (char)26 });

                    if (arrTempAll == null || arrTempAll.Length == 0)
                    {
                        continue;
                    }


                    // lastRegion keeps field 4 from the first record that has a non-empty one; it
                    // is never overwritten by later records.
                    if (BelnoRix.IsEmpty(lastRegion))
                    {
                        if (arrTempAll.Length > 4)
                        {
                            if (!BelnoRix.IsEmpty(arrTempAll[4]))
                            {
                                lastRegion = System.Web.HttpUtility.UrlDecode(arrTempAll[4]);
                            }
                        }
                    }

                    // maxLengthRegion keeps the longest field 4. If records carry "X", "XYZ" and
                    // "AB", lastRegion is "X" and maxLengthRegion is "XYZ".
                    if (arrTempAll.Length > 4)
                    {
                        if (!BelnoRix.IsEmpty(arrTempAll[4]))
                        {
                            string arrTempAllXianXiaoRegionMsg = System.Web.HttpUtility.UrlDecode(arrTempAll[4]);

                            if (BelnoRix.IsEmpty(maxLengthRegion))
                            {
                                maxLengthRegion = arrTempAllXianXiaoRegionMsg;
                            }
                            else
                            {
                                // Strict less-than means that of two equally long values, the
                                // earlier record's value is kept.
                                if (maxLengthRegion.Length < arrTempAllXianXiaoRegionMsg.Length)
                                {
                                    maxLengthRegion = arrTempAllXianXiaoRegionMsg;
                                }
                            }                           
                        }
                    }

                }

                // Success is set only after the loop, so an exception anywhere above leaves isOk
                // false.
                isOk = true;
            }
            catch
            {
                isOk = false;
            }
            finally
            {
                // On failure, firstData and lastData are replaced by textAll only if still empty,
                // so values set before the exception survive. Both region outputs are always
                // cleared.
                if (!isOk)
                {
                    if (BelnoRix.IsEmpty(firstData))
                    {
                        firstData = textAll;
                    }

                    if (BelnoRix.IsEmpty(lastData))
                    {
                        lastData = textAll;
                    }

                    lastRegion = string.Empty;
                    maxLengthRegion = string.Empty;
                }

            }


            return isOk;
        }



        /// <summary>
        /// 检测是否需要单独处理这个推广
        /// 此推广中包括了一些或关键词
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static bool CheckIsNeedDealKeyWordByQuDaoInfo(string keyword)
        {
            bool isOk = false;

            try
            {
                #region
                // Matching is exact and case-sensitive on the whole keyword, so a longer keyword
                // that contains one of these words returns false; a null or empty keyword returns
                // true.
                if (BelnoRix.IsEmpty(keyword)
                    || keyword.Equals("老年知")
                    || keyword.Equals("抑郁症")
                    || keyword.Equals("治疗医院")
                    )
                {
                    isOk = true;
                }
                #endregion

            }
            catch
            {
                isOk = false;
            }


            return isOk;
        }


        /// <summary>
        /// 获取推广诊断的语音链接
        /// </summary>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        public static List<string> GetQuDaoSSIDValuesFromExplain(string sourceData)
        {
            List<string> listReturnv = new List<string>();

            try
            {
                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }


                #region 先把需要剔除的情况先去掉
                // The label is removed with its line break first, then on its own. The four HTML
                // entity strings are deleted rather than decoded, so their characters vanish from
                // the text.
                sourceData = sourceData.Replace("推广连接：\r\n", "")
                    .Replace("推广连接：", "")
                    .Replace("&lt;", "")
                    .Replace("&gt;", "")
                    .Replace("&quot;", "")
                    .Replace("&#039;", "")
                   ;
                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }
                #endregion


                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }

                #region 语音ssid
                {
                    {
                        string regRule = @"http:.*?ssid\%3D(?<ssid>.*?)\%(26|)siteid";
                        Regex reg = new Regex(regRule, RegexOptions.IgnoreCase);

                        //取得匹配项列表
                        MatchCollection mcs = reg.Matches(sourceData);

                        foreach (Match mi in mcs)
                        {
                            try
                            {
                                // Empty captures are skipped, and duplicates keep only their first
                                // position, so the list is unique and in text order.
                                string ssidItem_1 = mi.Groups["ssid"].Value;

                                if (!string.IsNullOrEmpty(ssidItem_1))
                                {
                                    if (!listReturnv.Contains(ssidItem_1))
                                    {
                                        listReturnv.Add(ssidItem_1);
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }



                #endregion



            }
            catch
            {

            }

            return listReturnv;
        }


        /// <summary>
        /// 获取推广诊断的机器人  聊天类型
        /// </summary>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        public static List<string> GetQuDaoRobotChatTypeValuesFromExplain(string sourceData)
        {
            List<string> listReturnv = new List<string>();

            try
            {
                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }


                #region 先把需要剔除的情况先去掉
                sourceData = sourceData.Replace("推广连接：\r\n", "")
                    .Replace("推广连接：", "")
                    .Replace("&lt;", "")
                    .Replace("&gt;", "")
                    .Replace("&quot;", "")
                    .Replace("&#039;", "")
                   ;
                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }
                #endregion


                if (string.IsNullOrEmpty(sourceData))
                {
                    return listReturnv;
                }

                #region 机器人聊天类型 
                {
                    {
                        // The lazy group stops at the nearest [T#]. Without Singleline, a pair
                        // split across a line break is not matched.
                        string regRule = @"\[F\#\](?<TargetURL>.*?)\[T\#\]";
                        Regex reg = new Regex(regRule, RegexOptions.IgnoreCase);

                        //取得匹配项列表
                        MatchCollection mcs = reg.Matches(sourceData);

                        foreach (Match mi in mcs)
                        {
                            try
                            {
                                // The whole match is taken, the [F#] and [T#] markers included,
                                // and cleaning with CheckDataUtil.CleanMsgHtmlOnlyLeftContent
                                // decides what is left. Results that are empty after cleaning, or
                                // repeated, are dropped.
                                string robotChatTypeItem_1 = mi.Value;

                                if (!string.IsNullOrEmpty(robotChatTypeItem_1))
                                {
                                    robotChatTypeItem_1 = CheckDataUtil.CleanMsgHtmlOnlyLeftContent(robotChatTypeItem_1);
                                    if (!string.IsNullOrEmpty(robotChatTypeItem_1))
                                    {
                                        if (!listReturnv.Contains(robotChatTypeItem_1))
                                        {
                                            listReturnv.Add(robotChatTypeItem_1);
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }



                #endregion

            }
            catch
            {

            }

            return listReturnv;
        }


        /// <summary>
        /// 是否允许 客服转移对话框检测
        /// 客服转出对话框检测
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static bool IsAllowKFMsgCheck(ModChatItem chatItem)
        {
            // Any item that is null, invalid, lacks robot info or has another robot name keeps
            // this default and is allowed.
            bool isAllow = true;

            try
            {


                #region
                if (chatItem != null
                    && chatItem.IsValid
                    && chatItem.QuDaoRobotInfo != null
                    && !BelnoRix.IsEmpty(chatItem.QuDaoRobotInfo.RobotName)
                    && chatItem.QuDaoRobotInfo.RobotName.Equals("zoosbaidu")
                    )
                {
                    // For the "zoosbaidu" robot, the check runs only if IsOpenCheck is set and
                    // enough visitor messages exist.
                    isAllow = chatItem.QuDaoRobotInfo.IsOpenCheck;

                    //访客消息数不足时不做检测
                    if (isAllow
                        && chatItem.QuDaoRobotInfo.MinVisitorMsgCount > 0)
                    {
                        int iVisitorMsgCount = 0;

                        // The count comes from PublicClass.GetCurrentQuDaoSidVisitorMsgCount
                        // first. Only when that reports failure is it counted from MsgList
                        // instead.
                        bool bIsOk = PublicClass.GetCurrentQuDaoSidVisitorMsgCount(chatItem, ref iVisitorMsgCount);

                        if (!bIsOk)
                        {
                            // Leave-message, leave-telephone, visitor and evaluate messages all
                            // count as visitor messages.
                            iVisitorMsgCount = chatItem.MsgList.GetCountByExpression(x => x.MsgSource == EnumMsgSource.LeaveMsg || x.MsgSource == EnumMsgSource.LeaveTelephone || x.MsgSource == EnumMsgSource.Visitor || x.MsgSource == EnumMsgSource.Evaluate);
                        }

                        // With MinVisitorMsgCount 3 and two counted messages, the check is not
                        // allowed; with three it is. A minimum of zero or less skips counting.
                        if (iVisitorMsgCount < chatItem.QuDaoRobotInfo.MinVisitorMsgCount)
                        {
                            isAllow = false;
                        }
                    }
                }
                #endregion

            }
            catch
            {
                // Exceptions fall back to allowing the check, the same as the default.
                isAllow = true;
            }


            return isAllow;
        }


        /// <summary>
        /// 客服发起的主动对话检测
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static bool IsAllowKFAutoMsgCheck(ModChatItem chatItem)
        {
            // Items that are not a valid "zoosbaidu" chat item keep this default and are allowed.
            bool isAllow = true;

            try
            {


                #region
                // RobotName must equal "zoosbaidu" exactly and case-sensitively, as in
                // IsAllowKFMsgCheck.
                if (chatItem != null
                    && chatItem.IsValid
                    && chatItem.QuDaoRobotInfo != null
                    && !BelnoRix.IsEmpty(chatItem.QuDaoRobotInfo.RobotName)
                    && chatItem.QuDaoRobotInfo.RobotName.Equals("zoosbaidu")
                    )
                {
                    isAllow = chatItem.QuDaoRobotInfo.IsOpenCheck;

                    if (isAllow)
                    {
                        // ModChatItem.IsKFAutoMsg stands nowhere: isAllow = chatItem.IsKFAutoMsg;
                        isAllow = false;
                    }
                }
                #endregion

            }
            catch
            {
                // Exceptions fall back to allowing the check.
                isAllow = true;
            }


            return isAllow;
        }


        /// <summary>
        /// NoInlining keeps this method as its own call frame rather than letting the JIT merge it
        /// into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsQuDaoZhiNengKFRobot(ModChatItem chatItem)
        {
            bool isOk = false;

            try
            {
                // True only for a non-null, valid item whose QuDaoRobotInfo has the exact,
                // case-sensitive name "zoosbaidu". Every other case and any exception give false.
                if (chatItem != null
                    && chatItem.IsValid
                    && chatItem.QuDaoRobotInfo != null)
                {
                    if (!BelnoRix.IsEmpty(chatItem.QuDaoRobotInfo.RobotName)
                        && chatItem.QuDaoRobotInfo.RobotName.Equals("zoosbaidu"))
                    {
                        isOk = true;
                    }
                }

            }
            catch
            {
                isOk = false;
            }

            if (chatItem != null)
            {
                // LogHelper stands nowhere: LogHelper.WriteLog(chatItem.BaiduRobotIcon, isOk);
            }

            return isOk;
        }

    }
}
