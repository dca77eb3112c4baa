/*
 * Sends a hosting request for one chat group to the robot service and reports whether the service
 * accepted it. RobotInterFacePost cleans up its inputs and looks up the chat and site records from
 * the group token. It builds one JSON body and posts it in a loop. The loop re-sends at most
 * twice: once after an accept timeout, and once after WebslitByChatAccessToken succeeds for
 * certain HTTP codes. Every trace and debug log uses a copy of the body from MaskTokenForLog, so
 * the raw tokens in the posted JSON are never logged.
 */
using System;
using Dapper;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot
    {
        #region  托管接口-(手机端)
        /// <summary>
        /// 托管接口
        /// </summary>
        /// <param name="robotToken">接口令牌</param>
        /// <param name="accessToken">Token</param> 
        /// <param name="chatAccessToken">群ID</param>
        /// <param name="pptype">需要托管的形式</param> 
        /// <param name="strWFType">指定玩法类型</param> 
        /// <param name="strAdditionType">附加条件类型</param>
        /// <param name="Level">等级</param>
        /// <param name="strCrmFanDian">中奖以下,返点</param>
        /// <param name="strSrmFanDian">中奖以上,返点</param>
        /// <param name="InSertCmdCommandType">后台接口类型</param> 
        /// <param name="isChangePP">是否修改PP值</param>
        /// <param name="webToken">Web令牌</param>
        /// <param name="hostingParam">托管附加参数</param>
        /// <param name="responseJson">返回的结果</param>
        /// <param name="postTime">提交时间</param>
        /// <returns>托管是否符合条件</returns>
        private static bool RobotInterFacePost(string robotToken, string accessToken, string chatAccessToken,
            int pptype, string strWFType, string strAdditionType, string Level, string strCrmFanDian, string strSrmFanDian,
            int InSertCmdCommandType, bool isChangePP, string webToken, ModRobotHostingParam hostingParam,
            ref string responseJson, ref DateTime postTime)
        {
            // The ref outputs are reset first, so any early return or exception leaves the caller
            // with an empty responseJson and DateTime.MinValue, unless the post time was already
            // stamped below.
            var result = false;
            responseJson = string.Empty;
            postTime = DateTime.MinValue;
            var json = string.Empty;
            var logJson = string.Empty;

            try
            {
                // Negative values are clamped to zero before they are sent, so a pptype of -3 goes
                // out as 0.
                if (pptype < 0)
                {
                    pptype = 0;
                }
                // Null rebate strings become empty strings, so the JSON carries "" for these keys
                // rather than null.
                if (strCrmFanDian == null)
                {
                    strCrmFanDian = string.Empty;
                }
                if (strSrmFanDian == null)
                {
                    strSrmFanDian = string.Empty;
                }
                // Same clamp as pptype: a negative command type is sent as 0.
                if (InSertCmdCommandType < 0) 
                {
                    InSertCmdCommandType = 0;
                }
                // A play type equal to any of these three helper values is cleared, so the request
                // goes out with an empty play type.
                if (!LrCommonStringHelper.IsMyEmpty(strWFType) && (string.Compare(strWFType, LrLianMengGameIssueHelper.BaseMinute) == 0 || string.Compare(strWFType, LrLianMengGameIssueHelper.StateMinute) == 0 || string.Compare(strWFType, LrLianMengGameIssueHelper.StateTime) == 0))
                {
                    strWFType = string.Empty;
                }
                // The level is lower-cased before it is written into the request body.
                if (!LrCommonStringHelper.IsMyEmpty(Level)) 
                {
                    Level = LrCommonStringHelper.LrToLower(Level);
                }

                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSyncItem;
                // Resolves both the chat item and the site item from the group token. Only the
                // site item is checked; a missing site traces and returns false.
                LrCommonHelper.VerifyChatAndSite(chatAccessToken, out modChatItem, out modSwtPoolSyncItem);

                if (modSwtPoolSyncItem == null)
                {
                    LrTrace.Trace("根据群ID，找不到站点配置,操作托管失败。");
                    return result;
                }
                // The site's current setting can override the caller's isChangePP. If it equals
                // the basic hosting configuration, Level is empty and strWFType is "X", then
                // isChangePP is sent as false whatever the caller passed.
                var strOldSearchKeyPPFenZhi = LrCommonConvert.ToString(modSwtPoolSyncItem.RobotSettingKey(EnumRobotSettingKey.SearchKeyPPFenZhi));
                     
                    if (!LrCommonStringHelper.IsMyEmpty(strOldSearchKeyPPFenZhi))
                    {
                        if (string.Compare(strOldSearchKeyPPFenZhi, RobotHostingConfigConstant.TuoGuanJiBenPeiZhi) == 0)
                        {
                            if (LrCommonStringHelper.IsMyEmpty(Level) && !LrCommonStringHelper.IsMyEmpty(strWFType))
                            {
                                //当需修改玩法时，不能修改PP值

                                isChangePP = false;
                            }
                        }
                    }
                     

                // The request body combines site identity, both tokens, chat model, flags, play
                // type, rebates, level, command type and client information.
                var para = new Newtonsoft.Json.Linq.JObject();
                para.Add(QLogConstant.SiteCodeKey, modSwtPoolSyncItem.RobotSiteCode);
                para.Add(QLogConstant.AccessTokenKey, accessToken);
                para.Add(QLogConstant.ChatAccessTokenKey, chatAccessToken);
                para.Add(QLogConstant.ChatModelKey, modChatItem.ChatModel);
                para.Add(QLogConstant.FromTypeKey, modSwtPoolSyncItem.RobotUType);
                para.Add(QLogConstant.RobotSiteIdKey, modSwtPoolSyncItem.RobotSiteId);
                para.Add(QLogConstant.IsChangePPKey, isChangePP);
                para.Add(QLogConstant.IsUseQuDaoHuaShuForTGRobotKey, SystemPara.IsUseQuDaoHuaShuForTGRobot);
                para.Add(QLogConstant.PPTypeKey, pptype);
                para.Add(QLogConstant.StrCrmFanDianKey, strCrmFanDian);
                para.Add(QLogConstant.StrSrmFanDianKey, strSrmFanDian);
                para.Add(QLogConstant.StrWFTypeKey, strWFType);
                para.Add(QLogConstant.StrAdditionTypeKey, strAdditionType);
                para.Add(QLogConstant.RobotLevelKey, Level);
                para.Add(QLogConstant.CommandTypeKey, InSertCmdCommandType);
                para.Add(QLogConstant.ClientTypeKey, QLogConstant.ClientTypeValue);
                para.Add(QLogConstant.ClientVersionKey, LrCommonConvert.ToString(SystemPara.ClientVersion));

                // When hostingParam is null, the same seven keys are written with default values,
                // so the body always has the same set of keys.
                if (hostingParam != null)
                {
                    para.Add(QLogConstant.IsAddStopTimeKey, hostingParam.IsAddStopTime);
                    para.Add(QLogConstant.StopBetValueKey, hostingParam.StopBetValue);
                    para.Add(QLogConstant.StopBetMinuteKey, hostingParam.StopBetMinute);
                    para.Add(QLogConstant.StrChangeTypeKey, hostingParam.ChangeType);
                    para.Add(QLogConstant.StrErrorTypeKey, hostingParam.ErrorType);
                    para.Add(QLogConstant.StrFanDianSettingTypeKey, hostingParam.FanDianSettingType);
                    para.Add(QLogConstant.StrZhuShuLimitSettingTypeKey, hostingParam.ZhuShuLimitType);
                }
                else
                {
                    para.Add(QLogConstant.IsAddStopTimeKey, false);
                    para.Add(QLogConstant.StopBetValueKey, 0);
                    para.Add(QLogConstant.StopBetMinuteKey, 0);
                    para.Add(QLogConstant.StrChangeTypeKey, string.Empty);
                    para.Add(QLogConstant.StrErrorTypeKey, string.Empty);
                    para.Add(QLogConstant.StrFanDianSettingTypeKey, string.Empty);
                    para.Add(QLogConstant.StrZhuShuLimitSettingTypeKey, string.Empty);
                }
                // The post time is taken once, before any attempt. It is returned to the caller
                // and its Ticks are embedded in the order object, so retries carry the same
                // timestamp.
                postTime = LrCommonTools.GetSystemDate();
                var cols = new Newtonsoft.Json.Linq.JObject();
                cols.Add(QLogConstant.TicksKey, postTime.Ticks);
                var order = new Newtonsoft.Json.Linq.JObject();
                // Errors while filling the order object are swallowed. The object is still
                // attached below, possibly with only some of its keys.
                try
                {
                    order.Add(QLogConstant.SiteCodeKey, SystemPara.CurrentSite.SiteCode);
                    order.Add(QLogConstant.AccessTokenKey, accessToken);
                    order.Add(QLogConstant.ChatAccessTokenKey, chatAccessToken);
                    order.Add(QLogConstant.PostTimeKey, cols);
                }
                catch { }
                para.Add(QLogConstant.OrderKey, order);
                para.Add(QLogConstant.WebTokenKey, webToken);
                // The body is serialized once and reused unchanged for every attempt; an empty
                // result returns false without posting.
                json = para.ToString(Newtonsoft.Json.Formatting.None);
                if (LrCommonStringHelper.IsMyEmpty(json))
                {
                    return result;
                }
                // logJson is a deep-cloned, masked copy of para. It is the only form of the
                // request that goes into any log.
                logJson = MaskTokenForLog(para);

                // Each flag allows one extra pass, so the same body is posted at most three times:
                // the first send, one retry after an accept timeout, and one after a site switch.
                var isRepeat = false;
                var isSkipWeb = false;
                // The URL is built by formatting the RobotConsUrlKey template with the value
                // ToStringMy returns for the configured URL and robotToken.
                var url = string.Format(QLogConstant.RobotConsUrlKey, LrCommonStringHelper.ToStringMy(SystemPara.RobotConsUrl, robotToken));
                string strJson;
                string exceptMsg;
                int randomMin;
                bool isContainAcceptTimeout;
                string responseContent;
                string requestErrorMsg;
                while (true)
                {
                    // The per-attempt outputs are reset before each send, so values from an
                    // earlier attempt cannot leak into the checks below.
                    exceptMsg = QLogConstant.ArrayStringDefaultString;
                    randomMin = 30;
                    isContainAcceptTimeout = false;
                    responseContent = string.Empty;
                    requestErrorMsg = string.Empty;
                    strJson = HttpUtil.SendHttpPost(url, json, randomMin, exceptMsg, SystemPara.IsUseGlobalProxyValue, true, 
                        ref isContainAcceptTimeout, ref responseContent, ref requestErrorMsg);
                    //同时记录请求数据和返回数据
                    if (SystemPara.IsDebug)
                    {
                        // Debug logging parses both the masked request and the response. A
                        // response that is not valid JSON throws here and is swallowed, so logging
                        // never changes the control flow.
                        try
                        {
                            var strLog = new Newtonsoft.Json.Linq.JObject();
                            strLog.Add(QLogConstant.LogTypeKey, QLogConstant.LogRobotRequest);
                            strLog.Add(QLogConstant.CommanModelKey, LrCommonConvert.ToString(modChatItem.CommanModel));
                            strLog.Add(QLogConstant.ReplyModelKey, LrCommonConvert.ToString(modChatItem.ReplyModel));
                            strLog.Add(QLogConstant.RequestUrlKey, url);
                            strLog.Add(QLogConstant.RequestParaKey, Newtonsoft.Json.Linq.JToken.Parse(logJson));
                            strLog.Add(QLogConstant.ResponseStrKey, Newtonsoft.Json.Linq.JToken.Parse(strJson));
                            var strResponseLog = strLog.ToString(Newtonsoft.Json.Formatting.Indented);
                            CustomLog.WriteLog(CustomLog.LogChannel.托管NEW, string.Concat(strResponseLog, Environment.NewLine, Environment.NewLine, Environment.NewLine));
                        }
                        catch { }
                    }

                    // On the first accept timeout the same body is re-sent. A second timeout
                    // traces the details and returns false with responseJson still empty.
                    if (isContainAcceptTimeout)
                    {
                        if (!isRepeat)
                        {
                            isRepeat = true;
                            continue;
                        }
                        LrTrace.Trace(LrCommonStringHelper.FormatString(CoreUtil.ArrayStringDefault, logJson, isContainAcceptTimeout, responseContent, requestErrorMsg, strJson));
                        return result;
                    }
                    // An empty response leaves jobj null and falls through to break with result
                    // false. A response that parses but is not a JSON object makes the cast throw,
                    // and the outer catch then returns false.
                    Newtonsoft.Json.Linq.JObject jobj = null;
                    if (!LrCommonStringHelper.IsMyEmpty(strJson))
                    {
                        jobj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(strJson);
                    }
                    if (jobj != null && jobj.Count > 0)
                    {
                        // Only an explicit true success flag counts as acceptance. The raw
                        // response is then handed back through responseJson.
                        if (jobj[QLogConstant.IsSuccessKey] != null &&
                            LrCommonBooleanHelper.ToBoolean(jobj[QLogConstant.IsSuccessKey]))
                        {
                            result = true;
                            responseJson = strJson;
                        }
                        else if (jobj[QLogConstant.HttpCodeKey] != null)
                        {
                            // The HTTP code is compared as a string against three helper values.
                            // On the first match WebslitByChatAccessToken is called, and the body
                            // is re-sent only if it returns true.
                            var httpCode = LrCommonConvert.ToString(jobj[QLogConstant.HttpCodeKey]);
                            if (string.Compare(httpCode, LrCommonStringHelper.RequestHttpCode) == 0 || string.Compare(httpCode, LrCommonStringHelper.RequestHttpCodeSecond) == 0 || string.Compare(httpCode, LrCommonStringHelper.RequestHttpCodeThird) == 0)
                            {
                                if (!isSkipWeb)
                                {
                                    isSkipWeb = true;
                                    if (WebslitByChatAccessToken(modSwtPoolSyncItem))
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                    // Success, an unmatched code, a failed or repeated site switch, and a response
                    // without either key all end the loop here.
                    break;
                }

                // Failures are traced with the masked request and the raw response text.
                if (!result)
                {
                    LrTrace.Trace(LrCommonStringHelper.FormatString(CoreUtil.ArrayStringDefault, logJson, strJson));
                }
            }
            catch (Exception ex)
            {
                // The exception path logs the masked body if serialization had succeeded.
                // Otherwise it rebuilds the inputs as text, with the access and web tokens shown
                // as MaskedTokenText.
                result = false;
                var exResult = string.Empty;
                try
                {
                    if (!LrCommonStringHelper.IsMyEmpty(json))
                    {
                        exResult = logJson;
                    }
                    else
                    {
                        exResult = LrCommonStringHelper.FormatString(CoreUtil.ArrayStringDefault,
                            MaskedTokenText, chatAccessToken, SystemPara.IsUseQuDaoHuaShuForTGRobot, pptype, strWFType, strAdditionType, Level,
                            strCrmFanDian, strSrmFanDian, InSertCmdCommandType, isChangePP, MaskedTokenText, LrCommonConvert.ToString(hostingParam));
                    }
                }
                catch
                {
                }

                // The trace combines the request description with the full exception text; the
                // method then returns false.
                LrTrace.Trace(LrCommonStringHelper.FormatString(CoreUtil.ArrayStringDefault, exResult, ex.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Placeholder written in place of token values in every logged form of the request.
        /// </summary>
        private const string MaskedTokenText = "******";

        /// <summary>
        /// Works on a deep clone, so para and the already-serialized json keep their real tokens.
        /// It overwrites the top-level access and web tokens. The access token inside the order
        /// object is replaced only when that object and key exist. The result is compact JSON for
        /// logging.
        /// </summary>
        private static string MaskTokenForLog(Newtonsoft.Json.Linq.JObject para)
        {
            var copy = (Newtonsoft.Json.Linq.JObject)para.DeepClone();
            copy[QLogConstant.AccessTokenKey] = MaskedTokenText;
            copy[QLogConstant.WebTokenKey] = MaskedTokenText;
            var order = copy[QLogConstant.OrderKey] as Newtonsoft.Json.Linq.JObject;
            if (order != null && order[QLogConstant.AccessTokenKey] != null)
            {
                order[QLogConstant.AccessTokenKey] = MaskedTokenText;
            }
            return copy.ToString(Newtonsoft.Json.Formatting.None);
        }
        #endregion 

    }
}
