/*
 * Builds the history search condition as one string from PublicData.Instance.HisSearchFilters and
 * the login rights in PublicData.Instance.HistoryInitData. It appends, in a fixed order, fragments
 * from SQLiteConstants or StringDecryptor.Decrypt, with filter values placed between them. Control
 * runs straight down one method: permission check, report-type and sub-type switches, the time
 * range, one block per filter, then fixed fragments and removed visitors. It also writes back to
 * the shared filters (chatkind, displayCue, searchStartDate, cname), and later checks rely on
 * those writes coming first. Several blocks skip a source fragment already present, and a few
 * swallow exceptions but keep what they already appended.
 */
using System;
using HistoryRecord.Model.Enum;
using HistoryRecord.Common;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using HistoryRecord.BLL;
using System.Linq;
using HistoryRecord.Model;
using NPOI;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using System.Web.Security;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using AutoMapper;

namespace HistoryRecord.Common {
    public static partial class PublicClass {

        /// <summary>
        /// 搜索条件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildStringSearchCondition()
        {
            // stringtemp accumulates the whole result. Each block appends its fragment with no
            // separator of its own, so whatever joins one condition to the next must come from the
            // fragments themselves. Nothing is ever removed, so the order of the blocks is the
            // order of the text, and an unset filter adds nothing. With every filter unset, the
            // result still holds the time-range fragment and the ten fixed fragments near the end,
            // because those are appended on every call.
            string stringtemp="";

           #region 不能看自己的主管会话
           // Runs first, so when canViewOtherChat is false the fragment built here always leads
           // the returned string.
           if (!PublicData.Instance.HistoryInitData.canViewOtherChat)
            {
                // The template receives loginname for both of its placeholders, {0} and {1}.
                stringtemp = stringtemp + string.Format(SQLiteConstants.InitSearchCondition_DistributionServicer, PublicData.Instance.HistoryInitData.loginname, PublicData.Instance.HistoryInitData.loginname);
           }
            #endregion


            #region 获得左侧搜索菜单选中的选项 [产生sql搜索条件]
            // A chatkind of -1 is rewritten to 0 on the shared filter object, not in a local copy,
            // so later calls see 0 too. This must come before the subReportType switch and the
            // chatkind chain further down. Without it, -1 would miss every chatkind == 0 case in
            // the switch and fall into the last branch of the chain, which embeds the number
            // itself.
            if (PublicData.Instance.HisSearchFilters.chatkind == -1)
                PublicData.Instance.HisSearchFilters.chatkind = 0;

            // defaultReportType picks at most one fragment. Values with no case, such as 2, 3 and
            // 9, add nothing here. Only type 1 also looks at subReportType, choosing between two
            // fragments depending on whether it is 10.
            switch (PublicData.Instance.HisSearchFilters.defaultReportType)
            {
                case 1://接入类型
                    if (PublicData.Instance.HisSearchFilters.subReportType == 10)
                    {
                        // This is the same fragment that subReportType 10 appends in the second
                        // switch.
                        stringtemp += SQLiteConstants.DefaultReportType1SubReportType10;
                    }
                    else {
                        stringtemp += SQLiteConstants.DefaultReportType1SubReportType0;
                    }
                    break;
                case 4://消息体关键字
                    stringtemp += SQLiteConstants.DefaultReportType4;
                    break;
                case 5://自定义广告来源
                    stringtemp += SQLiteConstants.DefaultReportType5;
                    break;
                case 6://配置来源地域
                    stringtemp += SQLiteConstants.DefaultReportType6;
                    break;
                case 7://配置来源客户端
                    stringtemp += SQLiteConstants.DefaultReportType7;
                    break;
                case 8://客服接入方式
                    stringtemp += SQLiteConstants.DefaultReportType8;
                    break;
                case 10://在线留言
                    // This template and those for types 13, 15 and 16 carry a placeholder filled
                    // by string.Format. Here it is filled with SQLiteConstants.OLMKeySplitters.
                    stringtemp += string.Format(SQLiteConstants.DefaultReportType10,SQLiteConstants.OLMKeySplitters);
                    break;
                case 11://满意度评价
                    stringtemp += SQLiteConstants.DefaultReportType11;
                    break;
                case 12://在线评价
                    // The Shenma block near the end tests for this exact text with Contains, so it
                    // is not appended again there when this report type was chosen.
                    stringtemp += SQLiteConstants.DefaultReportType12;
                    break;
                case 13://客户评价
                    // The Tecent block near the end rebuilds this same formatted fragment and
                    // searches for it with Contains. A change to the template or its argument here
                    // must be matched there, or that check stops finding it.
                    stringtemp += string.Format(SQLiteConstants.DefaultReportType13,StringDecryptor.Decrypt(56190));
                    break;
                case 14://紧急讯息
                    stringtemp += SQLiteConstants.DefaultReportType14;
                    break;
                case 15://信息轨迹
                    stringtemp += string.Format(SQLiteConstants.DefaultReportType15,StringDecryptor.Decrypt(72880));
                    break;
                case 16://首次点击URL
                    // The Ocean block near the end rebuilds this formatted fragment the same way
                    // and skips it when Contains finds it.
                    stringtemp += string.Format(SQLiteConstants.DefaultReportType16, StringDecryptor.Decrypt(72944));
                    break;
            }
            #region 指定显示提示信息
            // This method only ever sets displayCue to true and never clears it, so a value left
            // from the filters also counts. It gates the large block of extended fields below, so
            // it must be set before that block runs.
            if (PublicData.Instance.HisSearchFilters.defaultReportType == 9 || PublicData.Instance.HisSearchFilters.defaultReportType == 8)
                PublicData.Instance.HisSearchFilters.displayCue = true;
            #endregion

            // Most sub-report cases add their fragment only when chatkind is 0, which is why the
            // -1 normalisation above must come first. Cases 3 and 4 depend instead on searchkey or
            // friendlink being empty. Cases 9 and 10 add their fragment unconditionally. Values
            // with no case add nothing.
            switch (PublicData.Instance.HisSearchFilters.subReportType)
            {
                case 1://主动咨询会话
                    if(PublicData.Instance.HisSearchFilters.chatkind ==0){
                        stringtemp += SQLiteConstants.SubReportType1;
                    }
                    break;
                case 2://被邀请会话
                    if (PublicData.Instance.HisSearchFilters.chatkind == 0)
                        stringtemp += StringDecryptor.Decrypt(72968);
                    break;
                case 3://客户咨询关键字
                    // Adds the report-type 5 fragment only when no search key was entered. The
                    // searchkey block further down makes the same check for sub-type 3.
                    if (string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchkey)
                        )
                    {
                        stringtemp += SQLiteConstants.DefaultReportType5;
                    }
                    break;
                case 4://客户咨询关键友情链接
                    // Same rule for sub-type 4 with friendlink and the report-type 6 fragment. The
                    // friendlink block further down repeats the check.
                    if (string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.friendlink))
                    {
                        stringtemp += SQLiteConstants.DefaultReportType6;
                    }
                    break;
                case 5://新会话
                    if (PublicData.Instance.HisSearchFilters.chatkind == 0)
                    {
                        stringtemp += StringDecryptor.Decrypt(73064);
                    }
                    break;
                case 6://老会话
                    if (PublicData.Instance.HisSearchFilters.chatkind == 0)
                        stringtemp += StringDecryptor.Decrypt(73134);
                    break;
                case 7://已接入
                    if (PublicData.Instance.HisSearchFilters.chatkind == 0)
                        stringtemp += StringDecryptor.Decrypt(73174);
                    break;
                case 8://未接入
                    if (PublicData.Instance.HisSearchFilters.chatkind == 0)
                    {
                        stringtemp += SQLiteConstants.DefaultReportType4;
                    }
                    break;
                case 9://发起咨询但无接待咨询
                    // Added whatever chatkind is. visitorType 2 below appends this same fragment.
                    stringtemp += StringDecryptor.Decrypt(73212);
                    break;
                case 10://紧急讯息
                    // Reuses the fragment chosen for report type 1 with sub-type 10.
                    stringtemp += SQLiteConstants.DefaultReportType1SubReportType10;
                    break;
            }

            // In PeldetraRevisit mode the search window is capped to the last
            // PeldetraRevisitInterval minutes. With an interval of 30 and a start two hours back,
            // 120 minutes exceeds 30, so the start becomes now minus 30 minutes. A start 10
            // minutes back is left alone. Any exception is swallowed, and the search then keeps
            // the stored start.
            if (PublicData.Instance.AppType == HistoryRecord.Common.Enums.OtherAppType.PeldetraRevisit)
            {
                try
                {
                    //调整搜索时间
                    if ((DateTime.Now - PublicData.Instance.HisSearchFilters.searchStartDate).TotalMinutes > PeldetraManager.PeldetraRevisitInterval)
                    {
                        // The capped start is written into the shared filters, so it replaces the
                        // stored start for everything that reads the filters afterwards.
                        PublicData.Instance.HisSearchFilters.searchStartDate = DateTime.Now.AddMinutes(-PeldetraManager.PeldetraRevisitInterval);
                    }
                }
                catch
                {

                }
            }



            // The start is formatted after the revisit cap so the cap takes effect. The
            // system-message subqueries below reuse this same text, so both use one start. The
            // format is year, month, day, then 24-hour time to the second, each part zero-padded.
            string strTempStartTime = PublicData.Instance.HisSearchFilters.searchStartDate.ToString("yyyy-MM-dd HH:mm:ss");
            // chatkind 0 with sub-type 5 or 6 wraps the range in a different pair of fragments
            // from every other case, and both pairs close with the same fragment. Exactly one of
            // the two branches runs, so every result holds a time range. The end date is never
            // capped.
            if (PublicData.Instance.HisSearchFilters.chatkind == 0 && (PublicData.Instance.HisSearchFilters.subReportType == 5 || PublicData.Instance.HisSearchFilters.subReportType == 6))
                stringtemp += StringDecryptor.Decrypt(73250) + strTempStartTime + StringDecryptor.Decrypt(73346) + PublicData.Instance.HisSearchFilters.searchEndDate.ToString("yyyy-MM-dd HH:mm:ss") + StringDecryptor.Decrypt(9820);
            else
                stringtemp += StringDecryptor.Decrypt(73446) + strTempStartTime + StringDecryptor.Decrypt(73536) + PublicData.Instance.HisSearchFilters.searchEndDate.ToString("yyyy-MM-dd HH:mm:ss") + StringDecryptor.Decrypt(9820);

            // visitorType is handled here and again near the end with a second pair of fragments.
            // Values other than 1 and 2 add nothing in either place.
            switch (PublicData.Instance.HisSearchFilters.visitorType)
            {
                case 1://新访客
                    stringtemp += StringDecryptor.Decrypt(73630);
                    break;
                case 2://老访客
                    stringtemp += StringDecryptor.Decrypt(73212);
                    break;
            }

            //恶意访客
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchMaliciousVisitor))
            {
                // Only two values are recognised: Constant.RadioBtnValue.Malicious and one fixed
                // string. Any other non-empty text adds nothing.
                if (PublicData.Instance.HisSearchFilters.searchMaliciousVisitor == Constant.RadioBtnValue.Malicious)
                {
                    stringtemp += SQLiteConstants.SearchMaliciousVisitorConditions_Malicious;
                }
                else if (PublicData.Instance.HisSearchFilters.searchMaliciousVisitor == StringDecryptor.Decrypt(14216))
                {
                    stringtemp += SQLiteConstants.SearchMaliciousVisitorConditions_Normal;
                }
            }

            // Starts with a fixed extension fragment. Each non-empty text field then goes between
            // its own prefix and a shared closing fragment, inserted exactly as typed, without
            // trimming.
            if (PublicData.Instance.HisSearchFilters.displayCue)
            {
                stringtemp += SQLiteConstants.BuildStringSearchCondition_sousuo_extend;

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.xstuserid))
                    stringtemp += StringDecryptor.Decrypt(73846) + PublicData.Instance.HisSearchFilters.xstuserid + StringDecryptor.Decrypt(73890);
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.xstword))
                    stringtemp += StringDecryptor.Decrypt(73902) + PublicData.Instance.HisSearchFilters.xstword + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.xstregion))
                    stringtemp += StringDecryptor.Decrypt(73954) + PublicData.Instance.HisSearchFilters.xstregion + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraConstellatory))
                    stringtemp += StringDecryptor.Decrypt(74004) + PublicData.Instance.HisSearchFilters.peldetraConstellatory + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraHobby))
                    stringtemp += StringDecryptor.Decrypt(74070) + PublicData.Instance.HisSearchFilters.peldetraHobby + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraQueryKey))
                    stringtemp += StringDecryptor.Decrypt(74120) + PublicData.Instance.HisSearchFilters.peldetraQueryKey + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraGeneralizeId))
                    stringtemp += StringDecryptor.Decrypt(74176) + PublicData.Instance.HisSearchFilters.peldetraGeneralizeId + StringDecryptor.Decrypt(73890);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraUid))
                    stringtemp += StringDecryptor.Decrypt(74216) + PublicData.Instance.HisSearchFilters.peldetraUid + StringDecryptor.Decrypt(73890);

                // Gender values other than 1 and 2, such as 0, add no fragment.
                if (PublicData.Instance.HisSearchFilters.peldetraGender == 1)
                    stringtemp += StringDecryptor.Decrypt(74262);
                else if (PublicData.Instance.HisSearchFilters.peldetraGender == 2)
                    stringtemp += StringDecryptor.Decrypt(74328);

                //是否消费
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraConsumeleve))
                    stringtemp += StringDecryptor.Decrypt(74396) + PublicData.Instance.HisSearchFilters.peldetraConsumeleve + StringDecryptor.Decrypt(74456);

                //是否有咨询意向
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraIntentionality))
                    stringtemp += StringDecryptor.Decrypt(74470) + PublicData.Instance.HisSearchFilters.peldetraIntentionality + StringDecryptor.Decrypt(74456);

                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.peldetraKeywordID))
                    stringtemp += StringDecryptor.Decrypt(74536) + PublicData.Instance.HisSearchFilters.peldetraKeywordID + StringDecryptor.Decrypt(74456);

                // These flags add fixed fragments that carry no user value. Each flag is tested on
                // its own, so several can be appended together.
                if (PublicData.Instance.HisSearchFilters.anlimsg)
                    stringtemp += StringDecryptor.Decrypt(74592);
                if (PublicData.Instance.HisSearchFilters.couponmsg)
                    stringtemp += StringDecryptor.Decrypt(74712);
                if (PublicData.Instance.HisSearchFilters.qualitymsg)
                    stringtemp += StringDecryptor.Decrypt(74836);

                if (PublicData.Instance.HisSearchFilters.peldetraJobposition)
                    stringtemp += StringDecryptor.Decrypt(74932);
                if (PublicData.Instance.HisSearchFilters.peldetraBusinessRobot)
                    stringtemp += StringDecryptor.Decrypt(75068);
                //销售机会分析相关功能
                if (PublicData.Instance.HisSearchFilters.goodsmsg)
                    stringtemp += StringDecryptor.Decrypt(75142);

                // IsPeldetraRevisit is read from PublicData.Instance, not from the filters. When
                // it is set, a second fragment follows only if
                // PeldetraManager.IsAllowAwakeOperatorCloseChat is false.
                if (PublicData.Instance.IsPeldetraRevisit)
                {
                    stringtemp += StringDecryptor.Decrypt(75268);
                    if (!PeldetraManager.IsAllowAwakeOperatorCloseChat)
                        stringtemp += StringDecryptor.Decrypt(75332);
                }

            }

            // contactTypeSql stays empty when contactType is 0. It is also empty when contactType
            // is a value no branch lists, such as 2 or 7, because sb is then empty and formatting
            // an empty template yields an empty string, even if contactType2 holds entries.
            string contactTypeSql = "";
            if (PublicData.Instance.HisSearchFilters.contactType != 0)
            {
                var sb = new StringBuilder();
                // For 1, 3, 5 and 11 the number itself is embedded between a prefix and
                // SubReportType11. Every other listed value maps to one fixed template.
                if (PublicData.Instance.HisSearchFilters.contactType==1
                    || PublicData.Instance.HisSearchFilters.contactType == 3 || PublicData.Instance.HisSearchFilters.contactType == 5 || PublicData.Instance.HisSearchFilters.contactType == 11)
                {
                    sb.Append(StringDecryptor.Decrypt(75452) + PublicData.Instance.HisSearchFilters.contactType.ToString() + SQLiteConstants.SubReportType11);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 4)
                {
                    sb.Append(SQLiteConstants.SubReportType13);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 8)
                {
                    sb.Append(SQLiteConstants.SubReportType15);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 6)
                {
                    sb.Append(SQLiteConstants.SubReportType17);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 9)
                {
                    sb.Append(SQLiteConstants.SubReportType21);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 12)
                {
                    sb.Append(SQLiteConstants.SubReportType23);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 14)
                {
                    sb.Append(SQLiteConstants.SubReportType24);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 16)
                {
                    sb.Append(SQLiteConstants.SubReportType25);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 15)
                {
                    sb.Append(SQLiteConstants.SubReportType26);
                }
                //新360推广
                else if (PublicData.Instance.HisSearchFilters.contactType == 17)
                {
                    sb.Append(SQLiteConstants.SubReportType27);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 19)
                {
                    sb.Append(SQLiteConstants.OceanToCondition);
                }
                else if (PublicData.Instance.HisSearchFilters.contactType == 20)
                {
                    sb.Append(SQLiteConstants.ShenmaToCondition);
                }
                // searchStr is passed as argument {0} to the template chosen above. It therefore
                // lands only where that template places {0}, and a template without a {0} drops
                // it.
                StringBuilder searchStr = new StringBuilder("");
                #region 来源页面搜索
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.contactType2))
                {
                    // contactType2 must hold a JSON array of strings, and invalid JSON makes
                    // DeserializeObject throw, which nothing in this method catches. Each entry
                    // adds SubReportType28, then the untrimmed entry wrapped in SubReportType29
                    // and SubReportType30. For example, ["a","b"] yields 28, 29, a, 30, 28, 29, b,
                    // 30 in that order.
                    var data = JsonConvert.DeserializeObject<List<string>>(PublicData.Instance.HisSearchFilters.contactType2);
                    for (int i = 0; i < data.Count; i++)
                    {
                        searchStr.Append(SQLiteConstants.SubReportType28);
                        searchStr.Append(SQLiteConstants.SubReportType29 + data[i] + SQLiteConstants.SubReportType30);
                    }
                }
                #endregion

                // If the chosen template contains a brace that is not a valid placeholder,
                // string.Format throws a FormatException here.
                contactTypeSql = string.Format(sb.ToString(), searchStr.ToString());
            }
            // Appended after all the time, visitor and extended-field fragments, whether empty or
            // not.
            stringtemp += contactTypeSql;

            //满意度
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.vSCount))
                stringtemp += StringDecryptor.Decrypt(76962) + PublicData.Instance.HisSearchFilters.vSCount + StringDecryptor.Decrypt(77002);

            //不满意
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.vECount))
                stringtemp += StringDecryptor.Decrypt(77010) + PublicData.Instance.HisSearchFilters.vECount + StringDecryptor.Decrypt(77002);

            //一般
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.oSCount))
                stringtemp += StringDecryptor.Decrypt(77050) + PublicData.Instance.HisSearchFilters.oSCount + StringDecryptor.Decrypt(77002);

            //未评价
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.oECount))
                stringtemp += StringDecryptor.Decrypt(77092) + PublicData.Instance.HisSearchFilters.oECount + StringDecryptor.Decrypt(77002);

            //客服消息（回复数_start）
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_S))
            {
                // From the satisfaction counts down to the first-response times, each non-empty
                // field goes between its own prefix and the shared closing fragment. The values
                // are strings inserted untrimmed and unparsed. Each _S and _E pair is independent,
                // so setting only one of them adds only that one fragment.
                stringtemp += StringDecryptor.Decrypt(77134) + PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_S + StringDecryptor.Decrypt(77002);
            }

            //客服消息（回复数_end）
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_E))
            {
                stringtemp += StringDecryptor.Decrypt(77218) + PublicData.Instance.HisSearchFilters.humanOperatorMsgCount_E + StringDecryptor.Decrypt(77002);
            }
            //商桥机器人消息（回复数_start)
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.swtRobotMsgCount_S))
            {
                stringtemp += StringDecryptor.Decrypt(77302) + PublicData.Instance.HisSearchFilters.swtRobotMsgCount_S + StringDecryptor.Decrypt(77002);
            }
            //商桥机器人消息（回复数_end)
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.swtRobotMsgCount_E))
            {
                stringtemp += StringDecryptor.Decrypt(77386) + PublicData.Instance.HisSearchFilters.swtRobotMsgCount_E + StringDecryptor.Decrypt(77002);
            }
            //托管机器人消息（回复数_start）
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_S))
            {
                stringtemp += StringDecryptor.Decrypt(77470) + PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_S + StringDecryptor.Decrypt(77002);
            }
            //托管机器人消息（回复数_end）
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_E))
            {
                stringtemp += StringDecryptor.Decrypt(77554) + PublicData.Instance.HisSearchFilters.tuoguanRobotMsgCount_E + StringDecryptor.Decrypt(77002);
            }
            //渠道机器人消息（回复数_start)
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_S))
            {
                stringtemp += StringDecryptor.Decrypt(77638) + PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_S + StringDecryptor.Decrypt(77002);
            }
            //渠道机器人消息（回复数_end)
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_E))
            {
                stringtemp += StringDecryptor.Decrypt(77722) + PublicData.Instance.HisSearchFilters.qvdaoRobotMsgCount_E + StringDecryptor.Decrypt(77002);
            }
            //首次响应速度(秒)_start
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.firstResponseTime_S))
            {
                stringtemp += StringDecryptor.Decrypt(77806) + PublicData.Instance.HisSearchFilters.firstResponseTime_S + StringDecryptor.Decrypt(77002);
            }
            //首次响应速度(秒)_end
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.firstResponseTime_E))
            {
                stringtemp += StringDecryptor.Decrypt(77888) + PublicData.Instance.HisSearchFilters.firstResponseTime_E + StringDecryptor.Decrypt(77002);
            }

            //屏幕分辨率
            int W;
            // TryParse leaves the out value at 0 when the text is null, empty or not an integer.
            // So "abc" or "" adds no condition, nor does any value of 0 or below. "1920" becomes
            // 1920 and is formatted into the template.
            int.TryParse(PublicData.Instance.HisSearchFilters.resolution_W, out W);

            int H;
            int.TryParse(PublicData.Instance.HisSearchFilters.resolution_H, out H);

            if (W > 0)
            {
                // Width and height are separate: a valid width with an unparsable height adds only
                // the width fragment.
                stringtemp += string.Format(StringDecryptor.Decrypt(77970), W);
            }
            if (H > 0)
            {
                stringtemp += string.Format(StringDecryptor.Decrypt(78034), H);
            }
            //是否客户结束会话
            if (PublicData.Instance.HisSearchFilters.endbyCustomer)
                stringtemp += StringDecryptor.Decrypt(78098);

            //会话形式
            if (PublicData.Instance.HisSearchFilters.chatkind == 9)
                stringtemp += StringDecryptor.Decrypt(78136);
            else if (PublicData.Instance.HisSearchFilters.chatkind == 5)
            {//微信访客
                // In the chatkind chain, 9, 5, 6 and 7 select fixed fragments. Any other nonzero
                // chatkind is embedded as a number between StrSearchCondition20 and the closing
                // fragment, and 0 adds nothing.
                stringtemp += StringDecryptor.Decrypt(78166);
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind == 6)
            {//移动访客
                stringtemp += StringDecryptor.Decrypt(78210);
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind == 7)
            {//QQ访客
                stringtemp += StringDecryptor.Decrypt(78254);
            }
            else if (PublicData.Instance.HisSearchFilters.chatkind != 0)
            stringtemp += SQLiteConstants.StrSearchCondition20 + PublicData.Instance.HisSearchFilters.chatkind.ToString() + StringDecryptor.Decrypt(77002);

            // The deletion filter is skipped entirely when chatkind is 9. del 2 uses the same
            // fragment that is appended for users without canViewDelHistory, so those users get it
            // whatever del holds.
            if (PublicData.Instance.HisSearchFilters.chatkind != 9)
            {
                //删除会话
                if (PublicData.Instance.HisSearchFilters.del == 1)
                    stringtemp += StringDecryptor.Decrypt(78332);
                else if (PublicData.Instance.HisSearchFilters.del == 2)
                    stringtemp += SQLiteConstants.StrSearchCondition23;
            }

            //发起会话访客
            if (PublicData.Instance.HisSearchFilters.startkind > 0)
                stringtemp += StringDecryptor.Decrypt(78404) + PublicData.Instance.HisSearchFilters.startkind.ToString() + StringDecryptor.Decrypt(77002);

            //结束会话
            if (PublicData.Instance.HisSearchFilters.endkind > 0)
            {
                // startkind and endkind count only when above 0. An endkind of 6 maps to a fixed
                // fragment. Any other positive value, such as 3, is embedded as its number after
                // StrSearchCondition24.
                if (PublicData.Instance.HisSearchFilters.endkind == 6)
                    stringtemp += StringDecryptor.Decrypt(78440);
                else
                    stringtemp += SQLiteConstants.StrSearchCondition24 + PublicData.Instance.HisSearchFilters.endkind.ToString() + StringDecryptor.Decrypt(77002);
            }
            #region 接待客服
            // The four operator filters share one pattern. The trimmed value is compared with the
            // same two fixed strings, each selecting a fixed fragment specific to the filter. Any
            // other value is embedded trimmed between filter-specific fragments. Only the
            // all-staff filter also rejects whitespace-only text. For the other three, "  " passes
            // IsNullOrEmpty and is embedded as an empty string.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.theoperator))
            {
                if (PublicData.Instance.HisSearchFilters.theoperator.Trim() == StringDecryptor.Decrypt(78536))
                {
                    stringtemp += StringDecryptor.Decrypt(78548);
                }
                else
                    if (PublicData.Instance.HisSearchFilters.theoperator.Trim() == StringDecryptor.Decrypt(78618))
                {
                    stringtemp += StringDecryptor.Decrypt(78632);
                }
                else
                    stringtemp += StringDecryptor.Decrypt(78700) + PublicData.Instance.HisSearchFilters.theoperator.Trim() + StringDecryptor.Decrypt(78740);
            }
            #endregion

            #region 所有客服
            // Same pattern as the receiving-operator filter above, with this filter's own
            // fragments and StrSearchCondition27 as the prefix.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.operators))
            {
                if (PublicData.Instance.HisSearchFilters.operators.Trim() == StringDecryptor.Decrypt(78536))
                {
                    stringtemp += StringDecryptor.Decrypt(78750);
                }
                else
                    if (PublicData.Instance.HisSearchFilters.operators.Trim() == StringDecryptor.Decrypt(78618))
                    {
                        stringtemp += StringDecryptor.Decrypt(78822);
                    }
                    else
                        stringtemp += SQLiteConstants.StrSearchCondition27 + PublicData.Instance.HisSearchFilters.operators.Trim() + SQLiteConstants.StrSearchCondition22;
            }
            #endregion

            #region 首接客服
            // Same pattern again for the first-receiving operator, with StrSearchCondition28 as
            // the prefix.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ioperators))
            {
                if (PublicData.Instance.HisSearchFilters.ioperators.Trim() == StringDecryptor.Decrypt(78536))
                {
                    stringtemp += StringDecryptor.Decrypt(78978);
                }
                else
                    if (PublicData.Instance.HisSearchFilters.ioperators.Trim() == StringDecryptor.Decrypt(78618))
                {
                    stringtemp += StringDecryptor.Decrypt(79052);
                }
                else
                    stringtemp += SQLiteConstants.StrSearchCondition28 + PublicData.Instance.HisSearchFilters.ioperators.Trim() + StringDecryptor.Decrypt(78964);
            }
            #endregion

            #region 全部客服
            // The second test is what makes whitespace-only text, such as "  ", add nothing for
            // this filter.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.allstaffoperators) && !string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.allstaffoperators.Trim()))
            {
                if (PublicData.Instance.HisSearchFilters.allstaffoperators.Trim() == StringDecryptor.Decrypt(78536))
                {
                    stringtemp += SQLiteConstants.StrSearchCondition29;
                }
                else
                    if (PublicData.Instance.HisSearchFilters.allstaffoperators.Trim() == StringDecryptor.Decrypt(78618))
                {
                    stringtemp += SQLiteConstants.StrSearchCondition30;
                }
                else
                    stringtemp += SQLiteConstants.StrSearchCondition31 + PublicData.Instance.HisSearchFilters.allstaffoperators.Trim() + StringDecryptor.Decrypt(78964);
            }
            #endregion

            // ReceiveChatType is resolved by name in two steps. A non-empty ID from
            // GetReceiveChatTypeIDByName is embedded directly, and isHandle then blocks the second
            // step. Only when that lookup yields nothing is GetReceiveChatTypeOnlyByName tried. A
            // name neither lookup recognises adds nothing.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ReceiveChatType))
            {
                bool isHandle = false;

                string strCscsjrw = string.Empty;
                strCscsjrw = GetReceiveChatTypeIDByName(PublicData.Instance.HisSearchFilters.ReceiveChatType);

                if (!string.IsNullOrEmpty(strCscsjrw))
                {
                    isHandle = true;
                    stringtemp += SQLiteConstants.StrSearchCondition32 + strCscsjrw + StringDecryptor.Decrypt(78964);
                }

                if (!isHandle)
                {
                    string strOnlyDefinedReceiveChatType = string.Empty;
                    strOnlyDefinedReceiveChatType = GetReceiveChatTypeOnlyByName(PublicData.Instance.HisSearchFilters.ReceiveChatType);
                    if (!string.IsNullOrEmpty(strOnlyDefinedReceiveChatType))
                    {
                        // The lookup result is compared with OnlyDefinedReceiveChatTypeEnum member
                        // names through ToString. Each branch lists ReceiveChatTypeEnum members as
                        // integers passed through CheckData.Check_String: the first after
                        // StrSearchCondition32, the rest each after StrSearchCondition33. Here
                        // CustomerRequest opens and closes with SubReportType31, not the usual
                        // closing fragment.
                        if (strOnlyDefinedReceiveChatType == HistoryRecord.Model.Enum.OnlyDefinedReceiveChatTypeEnum.OnlyCSReceive.ToString())
                        {
                            stringtemp += SQLiteConstants.StrSearchCondition32 + CheckData.Check_String((int)ReceiveChatTypeEnum.CustomerRequest) + SQLiteConstants.SubReportType31;
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.OtherRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.BlackListRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.SelfRequest) + StringDecryptor.Decrypt(78964);
                        }
                        else if (strOnlyDefinedReceiveChatType == HistoryRecord.Model.Enum.OnlyDefinedReceiveChatTypeEnum.OnlyRobotReceive.ToString())
                        {
                            //只机器人
                            stringtemp += SQLiteConstants.StrSearchCondition32 + CheckData.Check_String((int)ReceiveChatTypeEnum.OtherRequest) + SQLiteConstants.StrSearchCondition35 + CheckData.Check_String((int)ReceiveChatTypeEnum.SelfRequest) + StringDecryptor.Decrypt(78964);
                            // In the robot branch the opening fragment holds two members,
                            // OtherRequest and SelfRequest, joined by StrSearchCondition35. So
                            // only CustomerRequest and BlackListRequest follow
                            // StrSearchCondition33.
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.CustomerRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.BlackListRequest) + StringDecryptor.Decrypt(78964);
                        }
                        else if (strOnlyDefinedReceiveChatType == HistoryRecord.Model.Enum.OnlyDefinedReceiveChatTypeEnum.OnlySWTRobotReceive.ToString())
                        {
                            //只商桥机器人
                            stringtemp += SQLiteConstants.StrSearchCondition32 + CheckData.Check_String((int)ReceiveChatTypeEnum.OtherRequest) + StringDecryptor.Decrypt(78964);
                            // Differs from the robot branch only in that SelfRequest moves from
                            // the opening fragment into the StrSearchCondition33 list.
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.CustomerRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.BlackListRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.SelfRequest) + StringDecryptor.Decrypt(78964);
                        }
                        else if (strOnlyDefinedReceiveChatType == HistoryRecord.Model.Enum.OnlyDefinedReceiveChatTypeEnum.OnlyChannelRobotReceive.ToString())
                        {
                            //只渠道机器人
                            stringtemp += SQLiteConstants.StrSearchCondition32 + CheckData.Check_String((int)ReceiveChatTypeEnum.SelfRequest) + StringDecryptor.Decrypt(78964);
                            // Mirrors the previous branch: SelfRequest opens, and OtherRequest
                            // joins the StrSearchCondition33 list.
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.CustomerRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.OtherRequest) + StringDecryptor.Decrypt(78964);
                            stringtemp += SQLiteConstants.StrSearchCondition33 + CheckData.Check_String((int)ReceiveChatTypeEnum.BlackListRequest) + StringDecryptor.Decrypt(78964);
                        }
                    }

                }
            }

            //来源地域
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ipfrom))
            {
                // Text without '|' is trimmed and inserted twice into a single fragment, between
                // SubReportType34, a middle fragment and SubReportType35.
                if (!PublicData.Instance.HisSearchFilters.ipfrom.Contains('|'))
                {
                    stringtemp += SQLiteConstants.SubReportType34 + PublicData.Instance.HisSearchFilters.ipfrom.Trim() + StringDecryptor.Decrypt(79670) + PublicData.Instance.HisSearchFilters.ipfrom.Trim() + SQLiteConstants.SubReportType35;
                }
                else
                {
                    // Empty parts are dropped before trimming, so "a| b||c" gives a, b, c. A part
                    // of only spaces, like the middle of "a| |b", survives the empty check and
                    // becomes an empty entry after trimming.
                    var temp = PublicData.Instance.HisSearchFilters.ipfrom.Split('|').ToList().Where(w => !string.IsNullOrEmpty(w)).Select(s => s.Trim()).ToArray();
                    var temp2 = string.Join(StringDecryptor.Decrypt(54630), temp);
                    // The joined list is likewise used twice inside one fragment.
                    stringtemp += StringDecryptor.Decrypt(79716) + temp2 + StringDecryptor.Decrypt(79756) + temp2 + StringDecryptor.Decrypt(79798);
                }
            }
            //搜索链接
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchlink))
            {
                // Decrypt(79810) is a special value also used by the friend-link and first-message
                // link filters, and it selects a fixed fragment in place of the text. The
                // comparison uses the untrimmed value. Only the embedding branch trims.
                if (PublicData.Instance.HisSearchFilters.searchlink == StringDecryptor.Decrypt(79810))
                    stringtemp += StringDecryptor.Decrypt(79820);
                else
                    stringtemp += SQLiteConstants.SubReportType38 + PublicData.Instance.HisSearchFilters.searchlink.Trim() + SQLiteConstants.SubReportType35;
            }

            //搜索关键字
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchkey))
            {
                // exactlyMatch chooses between two wrappings of the trimmed key.
                if (PublicData.Instance.HisSearchFilters.exactlyMatch)
                    stringtemp += SQLiteConstants.SubReportType39 + PublicData.Instance.HisSearchFilters.searchkey.Trim() + StringDecryptor.Decrypt(78740);
                else
                    stringtemp += StringDecryptor.Decrypt(80026) + PublicData.Instance.HisSearchFilters.searchkey.Trim() + StringDecryptor.Decrypt(80088);
            }
            else
            {
                // Mirrors case 3 of the subReportType switch: sub-type 3 with no key adds the
                // report-type 5 fragment here as well.
                if (PublicData.Instance.HisSearchFilters.subReportType == 3)
                    stringtemp += SQLiteConstants.DefaultReportType5;
            }

            // The first-message filters run inside a catch-all. If anything throws partway,
            // fragments appended before the throw stay in stringtemp, the rest of this block is
            // skipped, and the method carries on.
            try
            {
                bool blnvisitorfirstmsg = false;
                bool blnsearchlink = false;
                bool blnfriendlink = false;


                // The second test rejects whitespace-only input. The special value shared with the
                // search-link filter selects a fixed fragment, and anything else is embedded
                // trimmed.
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink) && !string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink.Trim()))
                {
                    blnsearchlink = true;
                    if (PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink == StringDecryptor.Decrypt(79810)
                        || PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink == string.Empty)
                    {
                        blnvisitorfirstmsg = true;
                        stringtemp += StringDecryptor.Decrypt(80102);
                    }
                    else
                    {
                        blnvisitorfirstmsg = true;
                        stringtemp += StringDecryptor.Decrypt(80168) + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink.Trim() + StringDecryptor.Decrypt(73890);
                    }
                }
                // Same handling for the first message's friend link, with its own pair of
                // fragments.
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink) && !string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink.Trim()))
                {
                    blnfriendlink = true;
                    if (PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink == StringDecryptor.Decrypt(79810)
                        || PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink == string.Empty)
                    {
                        blnvisitorfirstmsg = true;
                        stringtemp += StringDecryptor.Decrypt(80286);
                    }
                    else
                    {
                        blnvisitorfirstmsg = true;
                        stringtemp += StringDecryptor.Decrypt(80412) + PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink.Trim() + StringDecryptor.Decrypt(73890);
                    }
                }

                //首次访问URL
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl) && !string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl.Trim()))
                {
                    blnvisitorfirstmsg = true;
                    // The page URL is embedded trimmed and closed with SubReportType35, the same
                    // closing fragment the source-region and link filters use.
                    stringtemp += StringDecryptor.Decrypt(80532) + PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl.Trim() + SQLiteConstants.SubReportType35;
                }

                //搜索关键字
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey) && !string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey.Trim()))
                {
                    blnvisitorfirstmsg = true;
                    // Same exact-match choice as the main search key, with the first-message
                    // prefixes.
                    if (PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey_exactlyMatch)
                        stringtemp += SQLiteConstants.SubReportType41 + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey.Trim() + StringDecryptor.Decrypt(78740);
                    else
                        stringtemp += StringDecryptor.Decrypt(80652) + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey.Trim() + StringDecryptor.Decrypt(80088);
                }
                // Logs a debug line when both first-message link filters are set; both fragments
                // have already been appended. The single & evaluates both bools and gives the same
                // result as &&.
                if (blnsearchlink & blnfriendlink)
                {
                    Logger.debug(StringDecryptor.Decrypt(80722));
                }
            }
            catch
            {
            }


            //客服名称
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.cname))
            {
                // cname is trimmed and written back to the shared filters before use, so the
                // stored value changes too. The trimmed name is then inserted four times between
                // StrSearchCondition42 to 45 and a closing fragment.
                PublicData.Instance.HisSearchFilters.cname = PublicData.Instance.HisSearchFilters.cname.Trim();
                stringtemp += SQLiteConstants.StrSearchCondition42 + PublicData.Instance.HisSearchFilters.cname + SQLiteConstants.StrSearchCondition43 + PublicData.Instance.HisSearchFilters.cname + SQLiteConstants.StrSearchCondition44 + PublicData.Instance.HisSearchFilters.cname + SQLiteConstants.StrSearchCondition45 + PublicData.Instance.HisSearchFilters.cname + StringDecryptor.Decrypt(73890);
            }

            //友情链接
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.friendlink))
            {
                // Same special-value rule as the search link, using SubReportType43 for it and
                // SubReportType44 with SubReportType35 around other text.
                if (PublicData.Instance.HisSearchFilters.friendlink == StringDecryptor.Decrypt(79810))
                    stringtemp += SQLiteConstants.SubReportType43;
                else
                    stringtemp += SQLiteConstants.SubReportType44 + PublicData.Instance.HisSearchFilters.friendlink.Trim() + SQLiteConstants.SubReportType35;
            }
            else
            {
                // Mirrors case 4 of the subReportType switch for an empty friend link.
                if (PublicData.Instance.HisSearchFilters.subReportType == 4)
                    stringtemp += SQLiteConstants.DefaultReportType6;
            }

            //描述
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.info))
            {
                // The trimmed description is inserted three times, each copy between its own
                // fragments.
                string strinfo = PublicData.Instance.HisSearchFilters.info.Trim();
                stringtemp += StringDecryptor.Decrypt(81248) + strinfo + StringDecryptor.Decrypt(81286) + strinfo + StringDecryptor.Decrypt(81330) + strinfo + StringDecryptor.Decrypt(81372);
            }

            //chatid
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sessionid))
            {
                string strsessionid = PublicData.Instance.HisSearchFilters.sessionid.Trim();
                // The trimmed session id is wrapped in a prefix and the same closing fragment the
                // non-exact keyword searches use.
                stringtemp += StringDecryptor.Decrypt(81388) + strsessionid + StringDecryptor.Decrypt(80088);
            }

            //描述
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.explain))
            {
                // As with info, the trimmed text appears three times, with different fragments
                // between the copies.
                string strexplain = PublicData.Instance.HisSearchFilters.explain.Trim();
                stringtemp += StringDecryptor.Decrypt(81426) + strexplain + StringDecryptor.Decrypt(80954) + strexplain + StringDecryptor.Decrypt(81002) + strexplain + StringDecryptor.Decrypt(73890);
            }

            //信息轨迹
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.track))
                stringtemp += StringDecryptor.Decrypt(81474) + PublicData.Instance.HisSearchFilters.track.Trim() + StringDecryptor.Decrypt(73890);

            //首次访问URL
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.firstURl))
                stringtemp += StringDecryptor.Decrypt(81518) + PublicData.Instance.HisSearchFilters.firstURl.Trim() + StringDecryptor.Decrypt(73890);

            //搜索引擎
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.refer))
                stringtemp += StringDecryptor.Decrypt(81566) + PublicData.Instance.HisSearchFilters.refer.Trim() + StringDecryptor.Decrypt(73890);

            //客户咨询url
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pageurl))
                stringtemp += StringDecryptor.Decrypt(81608) + PublicData.Instance.HisSearchFilters.pageurl.Trim() + StringDecryptor.Decrypt(73890);

            //文字对话
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.words))
                stringtemp += SQLiteConstants.StrSearchCondition46 + PublicData.Instance.HisSearchFilters.words.Trim() + SQLiteConstants.StrSearchCondition47;

            //系统消息
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.systemMsg))
            {
                // systemMsg works in two modes. If it contains Constant.SystemMsg.All, up to three
                // other markers are checked in order, and the first found sets type 1, 2 or 3. If
                // none is found, type stays 0 and nothing is appended. Otherwise the whole value
                // is compared for equality with two fixed strings.
                if (PublicData.Instance.HisSearchFilters.systemMsg.Contains(Constant.SystemMsg.All))
                {
                    //全部指令
                    int type = 0;
                    // Order matters here: a value holding both the first and second marker gets
                    // type 1.
                    if (PublicData.Instance.HisSearchFilters.systemMsg.Contains(StringDecryptor.Decrypt(81730)))
                        type = 1;
                    else if (PublicData.Instance.HisSearchFilters.systemMsg.Contains(StringDecryptor.Decrypt(81762)))
                        type = 2;
                    else if (PublicData.Instance.HisSearchFilters.systemMsg.Contains(StringDecryptor.Decrypt(81804)))
                        type = 3;

                    if (type > 0)
                    {
                        string tabUnion = StringDecryptor.Decrypt(81850);

                        // The inner text starts from a fixed head, then uses the same start text
                        // and end date as the main time range, so this subquery covers the same
                        // window, including any revisit cap.
                        tabUnion += StringDecryptor.Decrypt(81950) + strTempStartTime + StringDecryptor.Decrypt(82048)
                                    + PublicData.Instance.HisSearchFilters.searchEndDate.ToString("yyyy-MM-dd HH:mm:ss") + StringDecryptor.Decrypt(9820);
                        tabUnion += StringDecryptor.Decrypt(82150) + type.ToString() + StringDecryptor.Decrypt(82234);

                        // Both modes place the finished inner text into the same wrapper template.
                        stringtemp += string.Format(StringDecryptor.Decrypt(82242), tabUnion);
                    }
                }
                else
                {
                    //一个指令
                    string tabUnion = StringDecryptor.Decrypt(81850);

                    tabUnion += StringDecryptor.Decrypt(81950) + strTempStartTime + StringDecryptor.Decrypt(82048)
                    + PublicData.Instance.HisSearchFilters.searchEndDate.ToString("yyyy-MM-dd HH:mm:ss") + StringDecryptor.Decrypt(9820);

                    // A value that matches neither string still produces a fragment, with only the
                    // head and time range inside the wrapper.
                    if (PublicData.Instance.HisSearchFilters.systemMsg == StringDecryptor.Decrypt(13990))
                        tabUnion += StringDecryptor.Decrypt(82280);
                    else if (PublicData.Instance.HisSearchFilters.systemMsg == StringDecryptor.Decrypt(14002))
                        tabUnion += StringDecryptor.Decrypt(82382);

                    stringtemp += string.Format(StringDecryptor.Decrypt(82242), tabUnion);
                }
            }
            //出入类型地址
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.lng))
            {
                string strlng = "";
                // Five recognised values map to four fragments, the first two sharing one. An
                // unrecognised value leaves strlng empty, and the fragment is still appended with
                // nothing between StrSearchCondition48 and its closing text.
                if (PublicData.Instance.HisSearchFilters.lng == StringDecryptor.Decrypt(82486))
                    strlng = StringDecryptor.Decrypt(82544);
                else if (PublicData.Instance.HisSearchFilters.lng == StringDecryptor.Decrypt(82498))
                    strlng = StringDecryptor.Decrypt(82544);
                else if (PublicData.Instance.HisSearchFilters.lng == StringDecryptor.Decrypt(82510))
                    strlng = StringDecryptor.Decrypt(82552);
                else if (PublicData.Instance.HisSearchFilters.lng == StringDecryptor.Decrypt(82518))
                    strlng = StringDecryptor.Decrypt(82560);
                else if (PublicData.Instance.HisSearchFilters.lng == StringDecryptor.Decrypt(82526))
                    strlng = StringDecryptor.Decrypt(82568);
                stringtemp += SQLiteConstants.StrSearchCondition48 + strlng + StringDecryptor.Decrypt(78740);
            }

            //评价颜色
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.color))
            {
                // The value is split on commas only to find an entry equal to int.MaxValue as
                // text, which selects the fixed StrSearchCondition51. Otherwise the whole original
                // value, commas included, is embedded unchanged: "1,2" goes in as "1,2". Entries
                // are not trimmed, so the sentinel with a leading space does not match.
                string[] arrColors = PublicData.Instance.HisSearchFilters.color.Split(',');
                if (!arrColors.Contains(int.MaxValue.ToString()))
                {
                    stringtemp += SQLiteConstants.StrSearchCondition49 + PublicData.Instance.HisSearchFilters.color + SQLiteConstants.StrSearchCondition50;
                }
                else
                {
                    stringtemp += SQLiteConstants.StrSearchCondition51;
                }
            }

            //客户评价
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pingjia))
                stringtemp += SQLiteConstants.StrSearchCondition52 + PublicData.Instance.HisSearchFilters.pingjia.Trim() + StringDecryptor.Decrypt(73890);

            //访客端
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.useragent))
                stringtemp += SQLiteConstants.StrSearchCondition54 + PublicData.Instance.HisSearchFilters.useragent.Trim() + StringDecryptor.Decrypt(73890);

            //访客类型

            if (PublicData.Instance.HisSearchFilters.sidkind > -1)
            {
                // A sidkind of -1 or less adds nothing. Values from 0 to int.MaxValue - 1, such as
                // 3, are embedded as a number. int.MaxValue itself selects StrSearchCondition56.
                if (PublicData.Instance.HisSearchFilters.sidkind < int.MaxValue)
                {
                    stringtemp += SQLiteConstants.StrSearchCondition55 + PublicData.Instance.HisSearchFilters.sidkind.ToString() + StringDecryptor.Decrypt(78964);
                }
                else//其他访客
                {
                    stringtemp += SQLiteConstants.StrSearchCondition56;
                }
            }

            // Second visitorType check. It adds StrSearchCondition57 or 58 after the fragments the
            // same values selected near the top.
            if (PublicData.Instance.HisSearchFilters.visitorType == 1)
                stringtemp += SQLiteConstants.StrSearchCondition57;
            else if (PublicData.Instance.HisSearchFilters.visitorType == 2)
                stringtemp += SQLiteConstants.StrSearchCondition58;

            // Users without canViewDelHistory always get this fragment, whether or not del already
            // added it.
            if (!PublicData.Instance.HistoryInitData.canViewDelHistory)
                stringtemp += SQLiteConstants.StrSearchCondition23;

            if (PublicData.Instance.AppType == HistoryRecord.Common.Enums.OtherAppType.PeldetraRevisit)
            {
                // StrSearchCondition59 is formatted with everything accumulated so far, and the
                // result is appended after it. The text built up to here therefore appears twice:
                // once in place and once wherever the template puts {0}. Fragments added below
                // appear once.
                stringtemp += string.Format(SQLiteConstants.StrSearchCondition59, stringtemp);
            }

            // ttKind closes with a different fragment from the other tt fields. All of these
            // values are inserted as typed, without trimming.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ttKind))
                stringtemp += StringDecryptor.Decrypt(83224) + PublicData.Instance.HisSearchFilters.ttKind + StringDecryptor.Decrypt(78740);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ttAdId))
                stringtemp += StringDecryptor.Decrypt(83270) + PublicData.Instance.HisSearchFilters.ttAdId + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ttCyId))
                stringtemp += StringDecryptor.Decrypt(83334) + PublicData.Instance.HisSearchFilters.ttCyId + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ttProjectId))
                stringtemp += StringDecryptor.Decrypt(83398) + PublicData.Instance.HisSearchFilters.ttProjectId + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ttZixunId))
                stringtemp += StringDecryptor.Decrypt(83464) + PublicData.Instance.HisSearchFilters.ttZixunId + StringDecryptor.Decrypt(73890);

            // Several sg prefixes are the same ones the Tecent, 360, Ocean and Shenma blocks below
            // use. Setting, for example, sgTGSkey and TecentQueryKey together appends two
            // fragments with that one prefix.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGSkey))
                stringtemp += StringDecryptor.Decrypt(83528) + PublicData.Instance.HisSearchFilters.sgTGSkey + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGBkey))
                stringtemp += StringDecryptor.Decrypt(83584) + PublicData.Instance.HisSearchFilters.sgTGBkey + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGZHID))
                stringtemp += StringDecryptor.Decrypt(83640) + PublicData.Instance.HisSearchFilters.sgTGZHID + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGRegion))
                stringtemp += StringDecryptor.Decrypt(83696) + PublicData.Instance.HisSearchFilters.sgTGRegion + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGKeyMark))
                stringtemp += StringDecryptor.Decrypt(83752) + PublicData.Instance.HisSearchFilters.sgTGKeyMark + StringDecryptor.Decrypt(73890);
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sgTGSourceName))
                stringtemp += StringDecryptor.Decrypt(83808) + PublicData.Instance.HisSearchFilters.sgTGSourceName + StringDecryptor.Decrypt(73890);

            //腾讯推广
            bool hasTecentCondition = false;
            // hasTecentCondition records whether any of the three Tecent fields added a fragment,
            // so the source fragment below is added only in that case.
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.TecentQueryKey))
            {
                hasTecentCondition = true;
                stringtemp += StringDecryptor.Decrypt(83528) + PublicData.Instance.HisSearchFilters.TecentQueryKey + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.TecentBuyKey))
            {
                hasTecentCondition = true;
                stringtemp += StringDecryptor.Decrypt(83584) + PublicData.Instance.HisSearchFilters.TecentBuyKey + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.TecentAduserID))
            {
                hasTecentCondition = true;
                stringtemp += StringDecryptor.Decrypt(83640) + PublicData.Instance.HisSearchFilters.TecentAduserID + StringDecryptor.Decrypt(73890);
            }
            // The source fragment is rebuilt exactly as case 13 of the defaultReportType switch
            // builds it, and appended only if stringtemp does not already contain it. With
            // defaultReportType 13 and TecentBuyKey set, it is found and skipped. With
            // defaultReportType 4 and the same field, it is appended once here.
            if (hasTecentCondition)
            {
                string tecentCondition = string.Format(SQLiteConstants.DefaultReportType13, StringDecryptor.Decrypt(56190));
                if (!stringtemp.Contains(tecentCondition))
                {
                    stringtemp += tecentCondition;
                }
            }

            //360渠道
            try
            {
                bool isQuDao360Appended = false;
                bool hasQuDao360Condition = false;
                // Each 360 field that is set adds its own fragment and marks hasQuDao360Condition.
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_QueryKey))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83528) + PublicData.Instance.HisSearchFilters.QuDao360_QueryKey + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_BuyKey))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83584) + PublicData.Instance.HisSearchFilters.QuDao360_BuyKey + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_Region))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83696) + PublicData.Instance.HisSearchFilters.QuDao360_Region + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_AduserID))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83640) + PublicData.Instance.HisSearchFilters.QuDao360_AduserID + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_KeywordID))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83752) + PublicData.Instance.HisSearchFilters.QuDao360_KeywordID + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_SourceName))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83808) + PublicData.Instance.HisSearchFilters.QuDao360_SourceName + StringDecryptor.Decrypt(73890);
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_UID))
                {
                    hasQuDao360Condition = true;
                    stringtemp += StringDecryptor.Decrypt(83866) + PublicData.Instance.HisSearchFilters.QuDao360_UID + StringDecryptor.Decrypt(73890);
                }
                // The robot chat type lookup has its own catch. A throw from
                // GetQuDaoRobotChatTypeIDByName then skips only this field and still lets the
                // closing template be added for the other 360 fields. An empty ID from the lookup
                // adds nothing.
                try
                {
                    if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.QuDao360_RobotChatType))
                    {
                        string strRobotChatTypeId = string.Empty;
                        strRobotChatTypeId = GetQuDaoRobotChatTypeIDByName(PublicData.Instance.HisSearchFilters.QuDao360_RobotChatType);
                        if (!string.IsNullOrEmpty(strRobotChatTypeId))
                        {
                            hasQuDao360Condition = true;
                            stringtemp += StringDecryptor.Decrypt(83924) + strRobotChatTypeId + StringDecryptor.Decrypt(78964);
                        }
                    }
                }
                catch
                {
                }
                // Unlike the Tecent, Ocean and Shenma blocks, there is no Contains test, so the
                // closing template is appended whenever any 360 field produced a fragment. The
                // outer catch stops a failure here from ending the method and keeps the fragments
                // already added.
                if (hasQuDao360Condition && !isQuDao360Appended)
                {
                    isQuDao360Appended = true;
                    stringtemp += string.Format(StringDecryptor.Decrypt(83984), StringDecryptor.Decrypt(84122));
                }
            }
            catch
            {
            }

            //巨量引擎
            bool hasOceanCondition = false;
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.OceanAdvertiserId))
            {
                hasOceanCondition = true;
                stringtemp += StringDecryptor.Decrypt(83640) + PublicData.Instance.HisSearchFilters.OceanAdvertiserId + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.OceanItemTitle))
            {
                hasOceanCondition = true;
                stringtemp += StringDecryptor.Decrypt(84200) + PublicData.Instance.HisSearchFilters.OceanItemTitle + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.OceanProjectId))
            {
                hasOceanCondition = true;
                stringtemp += StringDecryptor.Decrypt(84256) + PublicData.Instance.HisSearchFilters.OceanProjectId + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.OceanPromotionId))
            {
                hasOceanCondition = true;
                stringtemp += StringDecryptor.Decrypt(84314) + PublicData.Instance.HisSearchFilters.OceanPromotionId + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.OceanRootAccountId))
            {
                hasOceanCondition = true;
                stringtemp += StringDecryptor.Decrypt(74176) + PublicData.Instance.HisSearchFilters.OceanRootAccountId + StringDecryptor.Decrypt(73890);
            }
            // Same scheme as the Tecent block, checked against the fragment that case 16 of the
            // defaultReportType switch builds.
            if (hasOceanCondition)
            {
                string oceanCondition = string.Format(SQLiteConstants.DefaultReportType16, StringDecryptor.Decrypt(72944));
                if (!stringtemp.Contains(oceanCondition))
                {
                    stringtemp += oceanCondition;
                }
            }

            //神马推广
            bool hasShenmaCondition = false;
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaAduserID))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(83640) + PublicData.Instance.HisSearchFilters.ShenmaAduserID + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaQueryKey))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(83528) + PublicData.Instance.HisSearchFilters.ShenmaQueryKey + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaBuyKey))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(83584) + PublicData.Instance.HisSearchFilters.ShenmaBuyKey + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaKeywordID))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(83752) + PublicData.Instance.HisSearchFilters.ShenmaKeywordID + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaTrafficSource))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(84372) + PublicData.Instance.HisSearchFilters.ShenmaTrafficSource + StringDecryptor.Decrypt(73890);
            }
            if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ShenmaLocation))
            {
                hasShenmaCondition = true;
                stringtemp += StringDecryptor.Decrypt(83696) + PublicData.Instance.HisSearchFilters.ShenmaLocation + StringDecryptor.Decrypt(73890);
            }
            // Shenma uses DefaultReportType12 unformatted, the same text case 12 appends, so
            // Contains finds it when that report type is selected.
            if (hasShenmaCondition)
            {
                string shenmaCondition = SQLiteConstants.DefaultReportType12;
                if (!stringtemp.Contains(shenmaCondition))
                {
                    stringtemp += shenmaCondition;
                }
            }

            // These ten fixed fragments are appended on every call, whatever the filters hold,
            // after all filter-driven fragments and before the removed-visitor fragment.
            stringtemp += StringDecryptor.Decrypt(84428);
            stringtemp += StringDecryptor.Decrypt(84494);
            stringtemp += StringDecryptor.Decrypt(84564);
            stringtemp += StringDecryptor.Decrypt(84632);
            stringtemp += StringDecryptor.Decrypt(84696);
            stringtemp += StringDecryptor.Decrypt(84760);
            stringtemp += StringDecryptor.Decrypt(84824);
            stringtemp += StringDecryptor.Decrypt(84888);
            stringtemp += StringDecryptor.Decrypt(84956);
            stringtemp += StringDecryptor.Decrypt(85024);

            //临时移除的访客
            if (PublicData.Instance.TempRemoveVisitors != null)
            {
                // A zero-length result from VisitorIdJoinToString adds nothing. A non-empty one is
                // placed between an opening fragment and a closing one.
                string removedVisitorIds = PublicData.Instance.TempRemoveVisitors.VisitorIdJoinToString();
                if (removedVisitorIds.Length > 0)
                {
                    stringtemp += StringDecryptor.Decrypt(85096) + removedVisitorIds + StringDecryptor.Decrypt(82644);
                }
            }

            // Returned without further processing. The writes made to HisSearchFilters (chatkind,
            // displayCue, searchStartDate, cname) persist after return.
            return stringtemp;
        }
            #endregion
    }
}
