/*
 * Reports promotion data for a chat session once its visitor code is confirmed as connected, then
 * tells the hosting page whether that happened. The page passes a JSON body whose "code" is
 * resolved by LrCommonHelper.VerifyChatAndSite into a chat item and its site core. The code then
 * polls that core until the code matches, choosing a payload by the chat's AppType. It hands that
 * payload to a server helper on a background task, or to a platform sender that runs on the
 * calling thread. Finally an {"isSuccess": ...} object is serialized and executed as script in
 * BrowserCore.frmBrowser, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Bal
{
    /// <summary>
    /// 聊天树，JS与C#互调的通道
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// 聊天连接成功后，按推广类型上报推广数据，并把结果回传给页面
        /// </summary>
        /// <param name="objBody">参数Body，JSON字符串</param>
        private void asyncTalkTree(object objBody)
        {
            // bEnd turns true only after a matched connection has been dispatched without an
            // exception; it becomes the reported isSuccess value.
            bool bEnd = false;
            JObject joRes = new JObject();
            // resStr names the script function that receives the result: LrErrorMsg.Error unless
            // an LrException replaces it with its own text.
            string resStr = LrErrorMsg.Error;
            // The loop body runs exactly once, since the break after the result is recorded always
            // ends it; the try/catch inside decides only what gets recorded.
            while (true)
            {
                try
                {
                    // A body that cannot be turned into a JObject ends the attempt through the
                    // LrException path with isSuccess false.
                    JObject joBody = BelnoRix.ToJObject(objBody.ToString(), false);
                    if (joBody == null)
                    {
                        // Caught below as LrException, so the exception's text becomes the
                        // callback name used in the final script.
                        throw new LrException(LrErrorMsg.ParamerEmpty);
                    }
                    // If the body has no "code" property, GetValue returns null and ToString
                    // throws; the general catch logs it and isSuccess stays false.
                    string code = joBody.GetValue("code").ToString();
                    ModChatItem modChatItem;
                    SwtCoreBase swtItem;
                    // Supplies both modChatItem (promotion settings for the chat) and swtItem (the
                    // live site core), which every branch below reads; failures here surface
                    // through the catch blocks.
                    LrCommonHelper.VerifyChatAndSite(code, out modChatItem, out swtItem);

                    // Polls at most 5 times with a 100 ms pause after each miss, so an unmatched
                    // code gives up after about 500 ms and reports false.
                    for (int i = 0; i < 5; i++)//最多尝试5次
                    {
                        // Data is reported only once the site core shows this visitor code as
                        // matched; until then nothing is sent.
                        if (swtItem.VisitorCodeCorrespondRecvIsMatch(code))//检查是否连接成功
                        {
                            #region 百度推广——importYsbToShowApi
                            // Exactly one AppType branch runs per matched connection; an AppType
                            // not listed here sends nothing yet still counts as success.
                            if (modChatItem.AppType == EnumAppType.BDTG)
                            {
                                JObject requireBody = new JObject();
                                requireBody.Add("guid", modChatItem.Guid.ToString());
                                requireBody.Add("code", code);
                                requireBody.Add("islaifang", swtItem.GetNeedCacheVisitorItem()._ChatType.ToString());
                                requireBody.Add("connectdomain", swtItem.GetChatSenderRobotItemRecv().ToString());
                                requireBody.Add("isreceptionuser", swtItem.CurrentIsRobotPayAttentionVisitorRecv().ToString());
                                requireBody.Add("userid", swtItem.GetSwtSettingInfo()._CurrentUserID);
                                requireBody.Add("KeHuFriendly_Name", swtItem.GetSwtSettingInfo()._CurrentUserFriendlyName);
                                requireBody.Add("online", swtItem.GetCurrentOnLineRecv());
                                requireBody.Add("username", swtItem.GetNeedCacheVisitorItem().UserName);
                                // StartNew with a state object passes requireBody to the helper on
                                // a thread-pool task, and the helper's outcome is not awaited, so
                                // it never affects isSuccess.
                                Task.Factory.StartNew(DaoBdtgServer.importYsbToShowApi, requireBody);//接口调用成功后可以上报预计价格
                            }
                            #endregion 百度推广——importYsbToShowApi
                            #region 今日头条推广——develop/action/importcoreyto
                            else if (modChatItem.AppType == EnumAppType.ByteDanceTG)
                            {
                                string huaTiId = modChatItem.ByteDanceTGInfo.HuaTiID;
                                string userName = modChatItem.ByteDanceTGInfo.UserName;
                                string imageUrl = modChatItem.ByteDanceTGInfo.ImageUrl;

                                // The ByteDanceTGInfo values are kept only when its visitor is
                                // flagged real and a HuaTiID is present; otherwise the values come
                                // from the site core.
                                if (!modChatItem.ByteDanceTGInfo.CurrentVisitorRecvIsReal || string.IsNullOrWhiteSpace(huaTiId))
                                {//在存在数据访客账号时，各数据以数据访客为准
                                    huaTiId = swtItem.GetChatSenderRobotItemRecv().ToString();
                                    if (swtItem != null)
                                    {
                                        userName = swtItem.GetSwtSettingInfo().CurrentUserFriendlyName;
                                        imageUrl = swtItem.GetSwtSettingInfo().CurrentUserHeadImageSet;
                                        if (string.IsNullOrWhiteSpace(imageUrl)) { imageUrl = swtItem.GetSwtSettingInfo().CurrentUserHeadImageDefault; }
                                    }
                                    // Last fallback: an empty friendly name is replaced by the
                                    // same robot item text used for huaTiId.
                                    if (string.IsNullOrWhiteSpace(userName)) { userName = swtItem.GetChatSenderRobotItemRecv().ToString(); }
                                }

                                JObject requireBody = new JObject();
                                requireBody.Add("guid", modChatItem.Guid.ToString());
                                requireBody.Add("appType", EnumAppType.ByteDanceTG.ToString());
                                requireBody.Add("code", code);
                                requireBody.Add("huaTiId", huaTiId);
                                // The "userLogo" key carries the real-visitor flag as a boolean,
                                // not an image.
                                requireBody.Add("userLogo", modChatItem.ByteDanceTGInfo.CurrentVisitorRecvIsReal);
                                requireBody.Add("ua", modChatItem.ByteDanceTGInfo.Ua);
                                requireBody.Add("ip", modChatItem.ByteDanceTGInfo.Ip);
                                requireBody.Add("referUrl", modChatItem.ByteDanceTGInfo.ReferUrl);
                                requireBody.Add("queryParam", modChatItem.ByteDanceTGInfo.QueryParam);
                                requireBody.Add("userName", userName);
                                // The resolved head image URL travels under the "huaTiDate" key.
                                requireBody.Add("huaTiDate", imageUrl);
                                requireBody.Add("identityTypeId", (int)modChatItem.ByteDanceTGInfo.IdentityType);
                                requireBody.Add("username", swtItem.GetNeedCacheVisitorItem().UserName);
                                requireBody.Add("online", swtItem.GetCurrentOnLineRecv());
                                requireBody.Add("isreceptionuser", swtItem.CurrentIsRobotPayAttentionVisitorRecv().ToString());
                                // Fire-and-forget like the other branches; the payload reaches
                                // DaoByteDanceServer.BytedancepredictPrice as the task state.
                                Task.Factory.StartNew(DaoByteDanceServer.BytedancepredictPrice, requireBody);
                            }
                            #endregion 今日头条推广——develop/action/importcoreyto
                            #region 搜狗推广——importYsbToShowApi
                            else if (modChatItem.AppType == EnumAppType.SouGouTG)
                            {
                                // Only the Chat_Swt and Chat_SoGouZNZX source types send anything;
                                // any other SouGou source type is skipped silently.
                                if (modChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                                {
                                    JObject requireBody = new JObject();
                                    requireBody.Add("guid", modChatItem.Guid.ToString());
                                    requireBody.Add("code", code);
                                    requireBody.Add("username", swtItem.GetNeedCacheVisitorItem().UserName);
                                    requireBody.Add("online", swtItem.GetCurrentOnLineRecv());
                                    requireBody.Add("userid", swtItem.GetSwtSettingInfo()._CurrentUserID);
                                    requireBody.Add("KeHuFriendly_Name", swtItem.GetSwtSettingInfo()._CurrentUserFriendlyName);
                                    Task.Factory.StartNew(DaoSoGouTGServer.importYsbToShowSougouApi, requireBody);
                                }
                                else if (modChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                                {
                                    // The ZNZX variant identifies the record through the
                                    // "recordindex" key, filled from JsonParam, instead of the
                                    // visitor user name.
                                    JObject requireBody = new JObject();
                                    requireBody.Add("guid", modChatItem.Guid.ToString());
                                    requireBody.Add("code", code);
                                    requireBody.Add("recordindex", modChatItem.SoGouTGInfo.JsonParam.ToString());
                                    requireBody.Add("appType", EnumAppType.SouGouTG.ToString());
                                    requireBody.Add("online", swtItem.GetCurrentOnLineRecv());
                                    requireBody.Add("userid", swtItem.GetSwtSettingInfo()._CurrentUserID);
                                    Task.Factory.StartNew(DaoSoGouTGServer.SougouListenDataUpload, requireBody);
                                }
                            }
                            #endregion 搜狗推广——importYsbToShowApi
                            #region 阿里巴巴采购网站推广——importYsbToShowApi
                            else if (modChatItem.AppType == EnumAppType.ALiOcpcTG)
                            {
                                if (modChatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                                {
                                    // Only the Chat_ShenMaZNZX source is reported, using the typed
                                    // ShenMaTGMsg message with action "editUserInfoSync" rather
                                    // than a JObject.
                                    ShenMaTGMsg sendParam = new ShenMaTGMsg(
                                        guid: modChatItem.Guid.ToString(),
                                        userid: swtItem.GetSwtSettingInfo()._CurrentUserID,
                                        userName: modChatItem.ShenMaTGInfo.UserName,
                                        huaTiDate: modChatItem.ShenMaTGInfo.HuaTiDate,
                                        city: modChatItem.ShenMaTGInfo.KeHu_City,
                                        stayTime: modChatItem.ShenMaTGInfo.KeHu_StayTime,
                                        code: code,
                                        actionType: "editUserInfoSync"
                                        );
                                    Task.Factory.StartNew(DaoShenMaTGServer.ShenMapredictPrice, sendParam);
                                }
                            }
                            #endregion 阿里巴巴采购网站推广——importYsbToShowApi
                            #region 360推广——importYsbToShowApi
                            else if (modChatItem.AppType == EnumAppType.TG360)
                            {
                                // History mode rebuilds qidaoSSID from the stored params history
                                // and sends it through page script; otherwise a Chat_360 source is
                                // posted straight to the server helper.
                                if (modChatItem.TG360Info.IsGetHistory)
                                {//从历史记录里面获取推广数据；（需要推广数据，但又查不到自己的服务器上面相关数据）
                                    string historyParam = Mod360TGInfo.GetParamValueFromParamsHistory(modChatItem.TG360Info.ParamsHistoryJsonString).ParamItems;
                                    string qidaoSSID = modChatItem.TG360Info.QiDaoSSID;
                                    try
                                    {
                                        // qidaoSSID is recomputed only when all of these hold: the
                                        // history value is not one of HistoryParamNormalKeys,
                                        // qidaoSSID is blank, and QiDaoSSIDValue is not blank.
                                        bool bContainsKey = Mod360TGInfo.HistoryParamNormalKeys.Contains(historyParam);
                                        if (!bContainsKey)//paramsHistory不是一个正常的推广URL
                                        {
                                            if (string.IsNullOrWhiteSpace(qidaoSSID))//没有qidaoSSID;从qidaoSSIDValue中获取qidaoSSID
                                            {
                                                string qidaoSSIDValue = modChatItem.TG360Info.QiDaoSSIDValue;

                                                if (!string.IsNullOrWhiteSpace(qidaoSSIDValue))
                                                {
                                                    // A non-empty SSID list only gates the next step;
                                                    // its entries are not used directly.
                                                    List<string> list_SSIDs = Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(qidaoSSIDValue);

                                                    if (list_SSIDs != null && list_SSIDs.Count > 0)
                                                    {//为qid_tg_链接
                                                        // historyParam must be a JSON string array here; a
                                                        // parse failure is swallowed by the empty catch,
                                                        // leaving qidaoSSID unchanged.
                                                        List<string> list_Target = JsonConvert.DeserializeObject<List<string>>(historyParam);
                                                        if (list_Target != null && list_Target.Count > 0)
                                                        {
                                                            // The loop breaks on its first pass, so it simply
                                                            // takes the last element: for an array of three
                                                            // entries, qidaoSSID becomes the third.
                                                            for (int b = list_Target.Count - 1; b >= 0; b--)//倒着取第一个
                                                            {
                                                                qidaoSSID = list_Target[b];
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { }

                                    // The callBack name is stored in the body and also embedded in
                                    // the script call below, so the two must stay equal.
                                    JObject requireBody = new JObject();
                                    requireBody.Add("code", code);
                                    requireBody.Add("guid", modChatItem.Guid.ToString());
                                    requireBody.Add("qq", modChatItem.TG360Info.Qq);
                                    requireBody.Add("qidaoSSID", qidaoSSID);
                                    string callBack = "360TGServer_sendTGHistoryInfo";
                                    requireBody.Add("callBack", callBack);
                                    requireBody.Add("online", swtItem.GetCurrentOnLineRecv());

                                    try
                                    {
                                        // The script runs on its own task, so the surrounding try
                                        // only covers creating and starting it; any failure inside
                                        // ExecuteJavaScript is not seen here.
                                        Task task = new Task(delegate ()
                                        {
                                            // The script first sets reData from
                                            // LrKeyCommon.StrCefRequireData, passes it through
                                            // view_action14_requireData_filter, then calls
                                            // SWT_360.server_sendTGHistoryInfo with reData's qq
                                            // and qidaoSSID. The exception output is discarded.
                                            swtItem.ExecuteJavaScript
                                                (
                                                $"var reData={LrKeyCommon.StrCefRequireData}; {requireBody.ToString()}; reData=view_action14_requireData_filter(reData); SWT_360.server_sendTGHistoryInfo(reData.qq,reData.qidaoSSID,0,'{callBack}',true,false,function(){{ }});",
                                                out string strExceptionJson, out _
                                                );
                                        });
                                        // Started but not awaited, so success is reported before
                                        // the script finishes.
                                        task.Start();
                                    }
                                    catch { }
                                }
                                else if (modChatItem.TG360Info.QiDaoSSIDFrom == Enum360TG.Enum360TGSourceType.Chat_360)
                                {
                                    //从缓存或客户端获取推广数据
                                    JObject requireBody = new JObject();
                                    requireBody.Add("guid", modChatItem.Guid.ToString());
                                    requireBody.Add("appType", EnumAppType.TG360.ToString());
                                    requireBody.Add("code", code);
                                    requireBody.Add("type", EnumQiDaoCodeType.QiDaoCode.ToString());
                                    requireBody.Add("online", swtItem.GetCurrentOnLineRecv());
                                    requireBody.Add("userid", swtItem.GetSwtSettingInfo()._CurrentUserID);
                                    // Sends the QiDaoCode-typed request on a background task to
                                    // Dao360TGServer.Tg360sendTGHistoryInfo.
                                    Task.Factory.StartNew(Dao360TGServer.Tg360sendTGHistoryInfo, requireBody);
                                }
                            }
                            #endregion 360推广——importYsbToShowApi
                            #region 腾讯广点通 从智能咨询从进来的 保存推广信息
                            else if (modChatItem.AppType == EnumAppType.QQAdvert)
                            {
                                if (modChatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                                {
                                    // A compression log file for this chat is created before
                                    // sending.
                                    LogControl.GlobalPublicFun_CreateCompressionLogFileAccordingPeriodType(modChatItem);
                                    // Runs synchronously on this thread; an exception here skips
                                    // bEnd = true, so it is logged and reported as failure.
                                    Tencent.TGEx(
                                         swtItem
                                        , modChatItem.Guid.ToString()
                                        , modChatItem.TencentTGInfo.UserName//微信识OpenId
                                        , modChatItem.TencentTGInfo.ClickId
                                        , modChatItem.TencentTGInfo.ConversionsId
                                        , "editUserInfoSync");
                                }
                            }
                            #endregion
                            #region QQ客服——pushQQKFEvent
                            else if (modChatItem.AppType == EnumAppType.QQKF)
                            {
                                // Always runs for QQKF with no source-type check, writing the log
                                // file before the send.
                                LogControl.GlobalPublicFun_CreateCompressionLogFileAccordingPeriodType(modChatItem);
                                // A new QQNetFactory is built per call to reach its Tg_QQKF
                                // sender; the send is synchronous, so its exceptions turn the
                                // result into failure.
                                QQNetFactory qQNetFactory = new QQNetFactory();
                                qQNetFactory.Tg_QQKF.Send(modChatItem, swtItem, false);
                            }
                            #endregion QQ客服——pushQQKFEvent
                            #region Bilibili——pushBilibiliEvent
                            else if (modChatItem.AppType == EnumAppType.Bilibili)
                            {
                                if (modChatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
                                {
                                    //埋点
                                    LogControl.GlobalPublicFun_CreateCompressionLogFileAccordingPeriodType(modChatItem);
                                    // Like the Tencent branch, only the Chat_BilibiliZNZX source
                                    // is sent, synchronously with action "editUserInfoSync".
                                    Biz_Bilibili.Send(
                                         swtItem
                                        , modChatItem.Guid.ToString()
                                        , modChatItem.BilibiliTGInfo.UserName//微信识OpenId
                                        , modChatItem.BilibiliTGInfo.TeamID
                                        , modChatItem.BilibiliTGInfo.TelephoneEventId
                                        , "editUserInfoSync");
                                }
                            }
                            #endregion
                            // Reached only after the matched branch has finished its synchronous
                            // work; background tasks may still be running.
                            bEnd = true;
                            break;
                        }
                        // Skipped once a match breaks out, so no delay follows a successful
                        // dispatch.
                        Thread.Sleep(100);
                    }
                }
                catch (LrException lrException)
                {
                    // The exception's string form becomes the function name in the final script
                    // call.
                    resStr = lrException.ToString();
                }
                catch (Exception exception)
                {
                    // Resets resStr in case it changed, then logs the unexpected error so the page
                    // still gets a result.
                    resStr = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(exception);
                }
                // Added after both catch blocks, so the page always gets isSuccess, false on any
                // exception or when no match was found.
                joRes.Add("isSuccess", bEnd);
                break;
            }
            // The result serializes as {"isSuccess":true} or {"isSuccess":false}.
            string str = JsonConvert.SerializeObject(joRes);
            // Calls the function named by resStr with the serialized result as its argument in the
            // main browser window.
            BrowserCore.frmBrowser.Execute($"{resStr}({str})");
        }
    }
}
