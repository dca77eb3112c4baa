/*
 * Decides whether a Baidu promotion chat is handled by a smart-consult robot and whether that
 * robot may be released, and forwards a visitor message to the customer-service message API with a
 * signed query string. The forwarding method posts the session fields as form keys, hashes the
 * same fields through GetSignHash for the sign parameter, and sends the request at most twice.
 * CheckIsBaiduZhiNengTiRobot applies the robot test and records its result on the chat's robot
 * icon. Both release overloads call it first, then check the robot's release flag and a minimum
 * visitor-message count.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        #region 百度工作台-智能体商家百度客服请求我方客服系统接口获取应答信息Api
        /// <summary>
        /// Returns nothing. Success or failure is seen only through the loop exit, and any
        /// exception is logged rather than thrown to the caller.
        /// </summary>
        private static void BaiduZhiNengTiApi_AskZhiNengTi(string swtSid
            , EnumBdtgCallbackActionType requestActionType
            , string swtLoginResult
            , string swtKfid
            , string messageContent
            , string messageType
            , string accessToken
            , string customField)
        {
            #region try
            try
            {
                // Session id, customer-service id and content are required; the other fields may
                // be empty and are still posted and signed.
                if (string.IsNullOrWhiteSpace(swtSid)
                    || string.IsNullOrWhiteSpace(swtKfid)
                    || string.IsNullOrWhiteSpace(messageContent))
                    return;

                //从任务池取出请求参数对象
                // SwtTaskList.GetSwtBaiduZhiNengKfAiSongHttpRequestTask stands nowhere: ModSwtPoolSyncItem swtTaskItem = SwtTaskList.GetSwtBaiduZhiNengKfAiSongHttpRequestTask(swtSid
                //     , swtLoginResult);
                ModSwtPoolSyncItem swtTaskItem = null;

                if (swtTaskItem == null)
                    return;

                // Lets the loop below make one extra attempt after a failure, so the request is
                // sent at most twice.
                bool isRetried = false;

                while (true)
                {
                    // A new handler is built on each pass, so the form keys are not added twice
                    // and each attempt gets a fresh timestamp and signature.
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.PostMode = 1;
                    httpHandler.RetryTimes = 2;

                    // turnFrom is posted but is not part of the signed string; the other posted
                    // values are signed in this same order.
                    httpHandler.AddPostKey("turnFrom", "");
                    httpHandler.AddPostKey("sid", swtSid);
                    httpHandler.AddPostKey("loginResult", swtLoginResult);
                    httpHandler.AddPostKey("kfid", swtKfid);
                    httpHandler.AddPostKey("Content", messageContent);
                    httpHandler.AddPostKey("msgType", messageType);
                    httpHandler.AddPostKey("Authorization", accessToken);
                    httpHandler.AddPostKey("customField", customField);
                    // The machine name is lowercased both here and in the signed string, so the
                    // posted value and the signed value are the same text.
                    httpHandler.AddPostKey("machineName", Environment.MachineName.ToLower());

                    // The tick count is put into the URL unchanged, while the signed string starts
                    // with this count plus 10.
                    Int64 callTimeTicks = DateTime.Now.Ticks;

                    //按顺序拼接参与签名的字符串
                    char splitChar = (char)21;
                    // Fields are joined with a control character, and a separator also follows the
                    // last field. Changing the order, the separator or the trailing separator
                    // changes the hash.
                    StringBuilder sbSignatureStr = new StringBuilder();
                    sbSignatureStr.Append(callTimeTicks + 10L).Append(splitChar)
                        .Append(swtSid).Append(splitChar)
                        .Append(swtLoginResult).Append(splitChar)
                        .Append(swtKfid).Append(splitChar)
                        .Append(messageContent).Append(splitChar)
                        .Append(messageType).Append(splitChar)
                        .Append(accessToken).Append(splitChar)
                        .Append(customField).Append(splitChar)
                        .Append(Environment.MachineName.ToLower()).Append(splitChar);

                    // The sign is the lowercase MD5 hex of the joined string. If hashing fails,
                    // GetSignHash returns an empty string and the sign parameter is empty.
                    string apiUrl = string.Format("https://service.example/api/baidukefuapi/kfAiChatMsg?msgDomain={0}&timestamp={1}&sign={2}"
                        , Common.PeldetraManager.peldetraKFMsgDomain
                        , callTimeTicks
                        , GetSignHash(sbSignatureStr.ToString()).ToLower());

                    //发送请求，并获取响应消息
                    string respMsgStr = httpHandler.GetUrl(apiUrl);

                    // Only a response body of exactly "ok" with no handler error counts as
                    // success. Any other text, including "OK" or "ok" with whitespace, counts as
                    // failure.
                    if (!httpHandler.Error
                        && string.Equals(respMsgStr, "ok"))
                        break;

                    //失败时重试一次
                    if (isRetried)
                        break;

                    // Reached only on the first failure; the second pass exits either way.
                    isRetried = true;
                }
            }
            #endregion
            catch (Exception err)
            {
                // Exceptions from building or sending the request are logged under this method's
                // name and not rethrown.
                ErrorLog.AddErrorLog(err, "BaiduZhiNengTiApi_AskZhiNengTi");
            }
        }

        private static string GetSignHash(string signatureStr)
        {
            #region try
            try
            {
                byte[] signatureBytes = Encoding.UTF8.GetBytes(signatureStr);
                // MD5 always gives 16 bytes, so the result is 32 lowercase hex characters.
                byte[] hashBytes = HashAlgorithm.Create("MD5").ComputeHash(signatureBytes);

                // BitConverter gives pairs joined by dashes (for example "0A-1B"); removing the
                // dashes leaves plain hex.
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
            }
            #endregion
            catch
            {
                // Any failure yields an empty string instead of an exception, so the caller cannot
                // tell it apart from a real result except by its length.
                return string.Empty;
            }
        }
        #endregion
        #region 是否智能客服机器人
        /// <summary>
        /// Returns true only for a BDTG chat whose source is one of the two smart-consult types and
        /// whose robot info URL contains the LongJpgPicManager servlet path.
        /// </summary>
        public static bool CheckIsBaiduZhiNengTiRobot(ModChatItem chatItem)
        {
            bool isZhiNengTiRobot = false;

            #region try
            try
            {
                // If BaiduTuiGuangInfo is null, the exception is caught and the result is false.
                if (chatItem != null
                    && chatItem.AppType == EnumAppType.BDTG
                    && (chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun
                        || chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.ZhiNengZiXun)//智能咨询
                    && chatItem.BaiduRobotInfo != null)
                {
                    // The cast throws if the robot info is another type, and the catch then gives
                    // false.
                    ModBaiduRobotInfoItem baiduZhiNengTiRobotInfo = (ModBaiduRobotInfoItem)chatItem.BaiduRobotInfo;

                    if (baiduZhiNengTiRobotInfo != null
                        && !string.IsNullOrWhiteSpace(baiduZhiNengTiRobotInfo.Url)
                        && baiduZhiNengTiRobotInfo.Url.Contains("/servlet/LongJpgPicManager"))
                        isZhiNengTiRobot = true;
                }
            }
            #endregion
            catch
            {
                isZhiNengTiRobot = false;
            }

            // The result is written to the icon even when the check threw, so the icon flag always
            // matches the value returned.
            if (chatItem != null
                && chatItem.BaiduRobotIcon != null)
                chatItem.BaiduRobotIcon.IsZhiNengTiRobot = isZhiNengTiRobot;

            return isZhiNengTiRobot;
        }
        #endregion
        #region 是否允许当前领导录入的智能客服机器人发布
        /// <summary>
        /// On false, noCanReleaseLimitType holds a reason only for the release-flag and
        /// message-count checks; the earlier robot checks leave it empty.
        /// </summary>
        public static bool CheckIsCanReleaseBaiduZhiNengTiRobot(ModChatItem chatItem
            , ref string noCanReleaseLimitType
            , ref int visitorMsgCountLimit)
        {
            // Outputs are reset first, so values from an earlier call never leak into a false
            // result.
            noCanReleaseLimitType = string.Empty;
            visitorMsgCountLimit = 0;

            #region try
            try
            {
                // This call also updates the icon flag as a side effect.
                if (!CheckIsBaiduZhiNengTiRobot(chatItem))
                    return false;

                if (chatItem.BaiduRobotInfo == null)
                    return false;

                ModBaiduRobotInfoItem baiduZhiNengTiRobotInfo = (ModBaiduRobotInfoItem)chatItem.BaiduRobotInfo;

                if (baiduZhiNengTiRobotInfo == null
                    || string.IsNullOrWhiteSpace(baiduZhiNengTiRobotInfo.Url))
                    return false;

                bool isCustomPic = baiduZhiNengTiRobotInfo.Url.Contains("/servlet/LongJpgPicManager");

                if (!isCustomPic)
                    return false;

                //判断当前科技人员录入的智能客服机器人是否允许发布
                if (!baiduZhiNengTiRobotInfo.IsCanRelease)
                {
                    noCanReleaseLimitType = "当前科技人员录入的智能客服机器人，不允许发布";
                    return false;
                }

                // The limit is set before the count check, so a caller rejected for too few
                // messages still receives the required count.
                visitorMsgCountLimit = baiduZhiNengTiRobotInfo.visitormsgcountlimit;

                // A negative limit is reported as 0. The test below uses the raw value, and a
                // limit of 0 or less skips the count check.
                if (visitorMsgCountLimit < 0)
                    visitorMsgCountLimit = 0;

                //访客消息达到指定条数才能发布智能客服机器人
                if (baiduZhiNengTiRobotInfo.visitormsgcountlimit > 0)
                {
                    int visitorMsgCount = 0;

                    // The count comes from the current channel session first. Only if that lookup
                    // fails is it counted from the chat's message list.
                    bool isOk = Common.SwtBusiness.PublicClass
                        .GetCurrentQuDaoSidVisitorMsgCount(chatItem, ref visitorMsgCount);

                    if (!isOk)
                    {
                        // Visitor, evaluation, left-telephone and left-message entries each count
                        // as one visitor message.
                        visitorMsgCount = ((ModChatMsgList)chatItem.MsgList).GetCountByExpression(x =>
                            x.MsgSource == EnumMsgSource.Visitor
                            || x.MsgSource == EnumMsgSource.Evaluate
                            || x.MsgSource == EnumMsgSource.LeaveTelephone
                            || x.MsgSource == EnumMsgSource.LeaveMsg
                        );
                    }

                    // With a limit of 3, a count of 2 is rejected and a count of 3 passes.
                    if (visitorMsgCount < baiduZhiNengTiRobotInfo.visitormsgcountlimit)
                    {
                        noCanReleaseLimitType = "聊天记录访客消息发送达到设置的条数不允许发布";
                        return false;
                    }
                }

                return true;
            }
            #endregion
            catch
            {
                noCanReleaseLimitType = string.Empty;
                visitorMsgCountLimit = 0;
                return false;
            }
        }
        /// <summary>
        /// Makes the same checks in the same order as the overload above but gives no reason or
        /// limit, so a change to one overload must be repeated in the other.
        /// </summary>
        public static bool CheckIsCanReleaseBaiduZhiNengTiRobot(ModChatItem chatItem)
        {
            #region try
            try
            {
                if (!CheckIsBaiduZhiNengTiRobot(chatItem))
                    return false;

                if (chatItem.BaiduRobotInfo == null)
                    return false;

                ModBaiduRobotInfoItem baiduZhiNengTiRobotInfo = (ModBaiduRobotInfoItem)chatItem.BaiduRobotInfo;

                if (baiduZhiNengTiRobotInfo == null
                    || string.IsNullOrWhiteSpace(baiduZhiNengTiRobotInfo.Url))
                    return false;

                bool isCustomPic = baiduZhiNengTiRobotInfo.Url.Contains("/servlet/LongJpgPicManager");

                if (!isCustomPic)
                    return false;

                //判断当前科技人员录入的智能客服机器人是否允许发布
                if (!baiduZhiNengTiRobotInfo.IsCanRelease)
                    return false;

                //访客消息达到指定条数才能发布智能客服机器人
                if (baiduZhiNengTiRobotInfo.visitormsgcountlimit > 0)
                {
                    int visitorMsgCount = 0;

                    bool isOk = Common.SwtBusiness.PublicClass
                        .GetCurrentQuDaoSidVisitorMsgCount(chatItem, ref visitorMsgCount);

                    if (!isOk)
                    {
                        visitorMsgCount = ((ModChatMsgList)chatItem.MsgList).GetCountByExpression(x =>
                            x.MsgSource == EnumMsgSource.Visitor
                            || x.MsgSource == EnumMsgSource.Evaluate
                            || x.MsgSource == EnumMsgSource.LeaveTelephone
                            || x.MsgSource == EnumMsgSource.LeaveMsg
                        );
                    }

                    if (visitorMsgCount < baiduZhiNengTiRobotInfo.visitormsgcountlimit)
                        return false;
                }

                return true;
            }
            #endregion
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
