/*
 * Builds the start-up parameters for a separate history or leave-message app, for one logged-in
 * account item. GetHistoryInitPara reads global system settings, process data and the account's
 * login result, settings dictionary and function authorizations, and copies or converts them into
 * a new ModRunHistoryRecordInitData. Permission flags combine a super-user check with purview
 * checks. Label types, chat kinds, the group reset time and the history time-stop list are
 * converted from their stored forms before the object is returned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// Each call creates and fills a new ModRunHistoryRecordInitData; appType only matters for
        /// the leave-message setting further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModRunHistoryRecordInitData GetHistoryInitPara(ModSwtPoolSyncItem swtItem, EnumOtherAppName appType)
        {
            List<ModSwtChatKindItem> tempchatCategoryItemList = new List<ModSwtChatKindItem>();
            List<CustomerColorType> customerColorTypes = new List<CustomerColorType>();
            ModRunHistoryRecordInitData modRecordInitData = new ModRunHistoryRecordInitData();

            #region 记录文件相关参数
            // The global pattern is copied only when it is non-empty; otherwise the field keeps
            // whatever value the new object starts with.
            if (!string.IsNullOrEmpty(AsApplication.SystemSettingInfo.HistoryFilePattern))
                modRecordInitData.HistoryFilePattern = AsApplication.SystemSettingInfo.HistoryFilePattern;
            // An empty URL means uploading is off; the block below replaces it only when every
            // condition holds.
            modRecordInitData.submitArchiveUrl = "";
            #endregion

            #region 客服上传记录开关
            ModSwtFunctionAuthItem functionAuthItem = (ModSwtFunctionAuthItem)swtItem.SwtFunctionAuthList.FirstOrDefault(EnumSwtFunctionAuth.SubmitArchive);
            // Upload is on only if the SubmitArchive authorization exists, has Status 1 and has
            // not expired against local time, both setting keys exist, and the switch converts to
            // 1. For example, Status 1 with an EndTime of yesterday leaves the URL empty.
            if (functionAuthItem != null
                && functionAuthItem.Status == 1
                && functionAuthItem.EndTime > DateTime.Now
                && swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.SubmitArchiveUrl)
                && swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.IsOpenSubmitArchive)
                && Convert.ToInt32(swtItem.SwtSettingInfo[EnumSwtSettingParaKey.IsOpenSubmitArchive]) == 1)
            {
                var archiveUrl = (string)swtItem.SwtSettingInfo[EnumSwtSettingParaKey.SubmitArchiveUrl];
                if (!String.IsNullOrWhiteSpace(archiveUrl) && archiveUrl.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                    modRecordInitData.submitArchiveUrl = archiveUrl;
            }
            #endregion

            #region  其他参数
            modRecordInitData.AppVersion = SystemPara.AppVersion;
            modRecordInitData.AppPath = SystemPara.AppPath;
            modRecordInitData.SwtCode = swtItem.SwtCode;
            // The window handle and process id are passed as strings so the other app can find
            // this process.
            modRecordInitData.MainFormHandle = Process.GetCurrentProcess().MainWindowHandle.ToString();
            modRecordInitData.MainProcessId = Process.GetCurrentProcess().Id.ToString();
            modRecordInitData.LoginType = swtItem.SwtLoginResult.LoginType;
            modRecordInitData.isForbidden = swtItem.SwtLoginResult.Forbidden;
            modRecordInitData.HistoryDbFileName = SystemPara.HistoryDbFileName;
            modRecordInitData.SwtName = swtItem.SwtName;
            modRecordInitData.SecretKey = SystemPara.EncryptKey;
            modRecordInitData.ServerUrl = swtItem.Host;
            modRecordInitData.ccVideoServerID = swtItem.SwtLoginResult.ccVideoServerID;
            modRecordInitData.LoginName = swtItem.LoginName;
            #endregion

            #region 记录页面相关参数
            // A super user gets every flag below. For other users, some flags are true when
            // CheckPower grants the purview (k33, k12, k57…). The negated ones (k16, k27, k61,
            // k50, k34, k36, k29) are true only when the purview is absent, so holding one of them
            // hides that feature.
            modRecordInitData.IsSuperMan = SystemSettingUtil.IsSuperMan(swtItem);

            modRecordInitData.CanFileFTP = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k33);
            modRecordInitData.CanShowRobot = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k16);
            modRecordInitData.CanShowCustomer = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k12);
            modRecordInitData.CanShowSystem = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k27);
            modRecordInitData.ccVideoPrgKind = swtItem.SwtLoginResult.ccVideoPrgKind;
            modRecordInitData.CanShowVisitorInfo = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k57);
            // Chat detail is shown regardless of purview.
            modRecordInitData.CanShowChatDetail = true;

            modRecordInitData.CanSearchHostcontactName = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k61);
            modRecordInitData.CanShowCopyright = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k4);
            modRecordInitData.IsShowSystemWebFullFlag = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k50);
            modRecordInitData.CanExportCustomerInfo = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k54);
            modRecordInitData.CanUpdateAssistant = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k34);
            modRecordInitData.CanUpdateSessionColor = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k11);
            modRecordInitData.CanUpdateSessionLabel = SystemSettingUtil.IsSuperMan(swtItem) || CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k10);
            modRecordInitData.CanUpdateSatisfactionStar = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k36);
            modRecordInitData.urlOpenTexts = "";

            modRecordInitData.iVideoKind = swtItem.SwtLoginResult.VideoKind;
            modRecordInitData.canShowArea = SystemSettingUtil.IsSuperMan(swtItem) || !CommonFunction.CheckPower(swtItem, EnumOperatorPurview.k29);
            #endregion

            #region 会话记录类型
            HistoryChatType historyChatType = new HistoryChatType();
            // Which history channels appear comes straight from the account's settings, not from
            // purviews.
            historyChatType.IsShowWeb = swtItem.SwtSettingInfo.HistoryShowWeb;
            historyChatType.IsShowWeixin = swtItem.SwtSettingInfo.HistoryShowWeixin;
            historyChatType.IsShowApp = swtItem.SwtSettingInfo.HistoryShowApp;
            historyChatType.IsShowQQ = swtItem.SwtSettingInfo.HistoryShowQQ;
            historyChatType.IsShowMiniProgram = swtItem.SwtSettingInfo.HistoryShowMiniProgram;
            historyChatType.IsShowMessage = swtItem.SwtSettingInfo.HistoryShowMessage;
            modRecordInitData.historyChatType = historyChatType;
            #endregion

            modRecordInitData.Purview = swtItem.SwtLoginResult.PurviewNew;
            modRecordInitData.ServerSocketIP = swtItem.SwtLoginResult.newestTcpHost;

            // The language list is always sent empty.
            modRecordInitData.lngList = new List<LngCategory>();

            #region 会话标签标签类型
            try
            {
                // ColorKind0 holds label names, and ColorKind1 holds codes at the same index.
                // Every index adds one entry, even when the name is empty or GetIconNumber returns
                // below zero; such entries keep default code and name. If the code is blank, the
                // icon number is used: number 3 with an empty ColorKind1 value gives code "3".
                if (swtItem.SwtLoginResult.ColorKind0 != null)
                {
                    for (int i = 0; i < swtItem.SwtLoginResult.ColorKind0.Count; i++)
                    {
                        CustomerColorType customerColorType = new CustomerColorType();
                        if (!string.IsNullOrEmpty(swtItem.SwtLoginResult.ColorKind0[i]))
                        {
                            int number = swtItem.SwtLoginResult.ColorKind0[i].GetIconNumber();
                            if (number > -1)
                            {
                                customerColorType.code = Convert.ToString(swtItem.SwtLoginResult.ColorKind1[i]);
                                if (string.IsNullOrWhiteSpace(customerColorType.code))
                                    customerColorType.code = Convert.ToString(number);
                                customerColorType.name = swtItem.SwtLoginResult.ColorKind0[i];
                            }
                        }
                        customerColorTypes.Add(customerColorType);
                    }
                }
            }
            catch (Exception ex)
            {
                // If the loop throws, for example because ColorKind1 is shorter than ColorKind0,
                // the entries added so far are kept and sent.
                ErrorLog.AddErrorLog(ex, "标签类型遍历失败");
            }
            #endregion

            #region 会话类型
            // A null ChatKindList leaves the empty list created at the top.
            if (swtItem.ChatKindList != null)
                tempchatCategoryItemList = swtItem.ChatKindList.GetList();
            #endregion

            modRecordInitData.customerTypeList = customerColorTypes;
            modRecordInitData.chatCategoryList = tempchatCategoryItemList;

            #region 分组
            // DateTime.MinValue stays as the reset time when no group entry matches this account.
            DateTime activeTime = DateTime.MinValue;
            JArray json = BelnoRix.ToJArray(AsApplication.SystemSettingInfo.GroupSetting, true);
            // The first entry whose Code equals SwtCode wins; later duplicates are ignored.
            for (var i = 0; i < json.Count; i++)
            {
                if (json[i]["Code"].ToString() == swtItem.SwtCode)
                {
                    activeTime = Convert.ToDateTime(json[i]["ResetTime"]);
                    break;
                }
            }
            modRecordInitData.GroupResetTime = activeTime;
            #endregion

            #region 留言参数
            // The leave-message setting is read only for the LeaveMsg app; an exception there is
            // logged and the field is left unset.
            if (appType == EnumOtherAppName.LeaveMsg)
            {
                try
                {
                    modRecordInitData.LeaveMsgSetting = swtItem.SwtLoginResult.LeaveMsgSetting;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "分组信息错误");
                }
            }
            #endregion

            // Extra data starts as an empty object and the unread count at zero for each new
            // payload.
            modRecordInitData.ExtendData = new JObject();
            modRecordInitData.UnreadCount = 0;

            // The app id and tokens come from the account item; the cast to TecentOpenPlatform is
            // needed to reach TecentTokens.
            modRecordInitData.tecentPlatform.AppId = swtItem.TecentAppId;
            ((TecentOpenPlatform)modRecordInitData.tecentPlatform).TecentTokens = swtItem.TecentTokens;

            // The stored value is a JSON array of DownHisTimeSpan items; a null or empty string
            // leaves historyTimeStopShare unset.
            var lo = (string)swtItem.SwtSettingInfo[EnumSwtSettingParaKey.History_Time_Stop];
            if (!string.IsNullOrEmpty(lo))
                modRecordInitData.historyTimeStopShare = JsonConvert.DeserializeObject<List<DownHisTimeSpan>>(lo);

            // The quality category comes from the global settings, not from the account.
            modRecordInitData.QualityCategory = AsApplication.SystemSettingInfo.QualityCategory;

            return modRecordInitData;
        }
    }
}
