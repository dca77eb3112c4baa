/*
 * Three entry points each take an untyped payload, read string fields from a JSON object and drop
 * the request unless appId, openid and fromuser are all present. File-send and user-view events
 * are then handed to SendFileBdtg and UserViewBdtg. Menu-click events are recorded through
 * SaveChatMessage and, when several settings line up, trigger a quick-app QR code request whose
 * link is sent through DaoSwtServer and recorded as a second message. Every handler catches its
 * own exceptions and writes them to ErrorLog, so callers never see a failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 公众号百度服务端DAL
    /// </summary>
    public partial class DaoBdtgServer
    {
        //
        // 公众号发送文件服务端方法
        //
        internal static void SendFileBdtgServer(object obj1)
        {
            try
            {
                string gSwtAppID = string.Empty;
                string gSourceUserId = string.Empty;
                string gSourceFrom = string.Empty;
                string gChatId = string.Empty;
                string gChatUid = string.Empty;
                string gSourceVersion = string.Empty;
                string gTaskId = string.Empty;
                string gFileUrl = string.Empty;

                // The payload must already be a JObject; any other type, or null, makes the
                // handler return without logging anything.
                JObject oKeyObj = obj1 as JObject;
                if (oKeyObj == null)
                {
                    return;
                }

                // Each field is read by key and converted to text, so a missing key ends up as
                // whatever BelnoRix.ToObjectString yields for it rather than throwing here.
                gSwtAppID = BelnoRix.ToObjectString(oKeyObj["appId"]);
                gSourceUserId = BelnoRix.ToObjectString(oKeyObj["userId"]);
                gSourceFrom = BelnoRix.ToObjectString(oKeyObj["robot"]);
                gChatId = BelnoRix.ToObjectString(oKeyObj["openid"]);
                gChatUid = BelnoRix.ToObjectString(oKeyObj["fromuser"]);
                gSourceVersion = BelnoRix.ToObjectString(oKeyObj["version"]);
                gTaskId = BelnoRix.ToObjectString(oKeyObj["taskid"]);
                gFileUrl = BelnoRix.ToObjectString(oKeyObj["url"]);

                // Only appId, openid and fromuser are required; userId, robot, version, taskid and
                // url may be empty and are passed on unchanged.
                if (string.IsNullOrEmpty(gSwtAppID) || string.IsNullOrEmpty(gChatId) || string.IsNullOrEmpty(gChatUid))
                {
                    return;
                }

                // Note the argument order: gSourceFrom comes before gSourceUserId, unlike the
                // order the fields were read in.
                SendFileBdtg(gSwtAppID, gSourceFrom, gSourceUserId, gChatId, gChatUid, gSourceVersion, gTaskId, gFileUrl);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so a failed send is visible only in the
                // error log.
                ErrorLog.AddErrorLog(e, "PeldetraError. DaoBdtgServer.SendFileBdtgServer");
            }
        }

        //
        // 用户点击菜单公众号服务端方法
        //
        internal static void DomEventClickServer(object obj1)
        {
            try
            {
                // Unlike the other two handlers, obj1 is turned into a string and parsed again, so
                // a JSON string payload is also accepted here.
                JObject oKeyObj = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj1), false);
                if (oKeyObj == null)
                {
                    return;
                }

                string gSourceReceviceMsgId = BelnoRix.ToObjectString(oKeyObj["msgid"]);
                string gSwtAppID = BelnoRix.ToObjectString(oKeyObj["appId"]);
                string gSourceFrom = BelnoRix.ToObjectString(oKeyObj["robot"]);
                string gChatId = BelnoRix.ToObjectString(oKeyObj["openid"]);
                string gChatUid = BelnoRix.ToObjectString(oKeyObj["fromuser"]);
                string gSourceVersion = BelnoRix.ToObjectString(oKeyObj["version"]);
                string gSABtype = BelnoRix.ToObjectString(oKeyObj["sabtype"]);
                string gTaskId = BelnoRix.ToObjectString(oKeyObj["taskid"]);
                string gMsgType = BelnoRix.ToObjectString(oKeyObj["msgtype"]);
                string gSceneId = BelnoRix.ToObjectString(oKeyObj["sceneid"]);
                string gSourceUserId = BelnoRix.ToObjectString(oKeyObj["userId"]);
                string gMsgContent = BelnoRix.ToObjectString(oKeyObj["content"]);
                string gMsgExtend = BelnoRix.ToObjectString(oKeyObj["extend"]);
                string gClickKey = BelnoRix.ToObjectString(oKeyObj["key"]);
                string gMid = BelnoRix.ToObjectString(oKeyObj["mid"]);

                // This check uses IsNullOrWhiteSpace, so an id made only of spaces is rejected
                // here but would pass the IsNullOrEmpty checks in the other handlers.
                if (string.IsNullOrWhiteSpace(gSwtAppID) || string.IsNullOrWhiteSpace(gChatId) || string.IsNullOrWhiteSpace(gChatUid))
                {
                    return;
                }

                // The app's pool entry is looked up by appId and userId; without one, the click is
                // neither saved nor answered.
                ModSwtPoolSyncItem mSwtPoolSyncItem = (ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.PoolGetValue(gSwtAppID, gSourceUserId);
                if (mSwtPoolSyncItem == null)
                {
                    return;
                }

                // The incoming click is saved before the QR code branch runs, so it is recorded
                // even when no QR code is sent or the later steps throw.
                SaveChatMessage(gSourceReceviceMsgId, gSwtAppID, gSourceFrom, gSourceUserId, gChatId, gChatUid, gSourceVersion, gSABtype, gTaskId, gMsgType, gSceneId, gMsgContent, gMsgExtend, gClickKey, gMid);

                //--->>>>>>发送百度快应用二维码
                if (gMsgType == "2"
                    && EllaTec.Codes.Common.PeldetraManager.IsSendQuickAppQrcodeMsgToBaidu
                    && mSwtPoolSyncItem.SwtFunctionAuthList.Contains(EnumSwtFunctionAuth.QuickApp)
                    && BelnoRix.ToBool(mSwtPoolSyncItem.SwtSettingInfo[EnumSwtSettingParaKey.SupportLkbQRCode]))
                {
                    // The chat is looked up by fromuser; a missing chat simply leaves tmpEnabled
                    // false.
                    ModChatItem mChatItem = (ModChatItem)EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(gChatUid);

                    //--->>>>>>>>按钮启用
                    bool tmpEnabled = false;
                    // Only BDTG chats qualify; for them, the switch below enables the QR code for
                    // the BaiduBox and NewZhiNengZiXun sources and no other source.
                    if (mChatItem != null && mChatItem.AppType == EnumAppType.BDTG)
                    {
                        switch (mChatItem.ChatSource.ChatFrom)
                        {
                            case EnumBdtgSourceType.BaiduBox:
                            case EnumBdtgSourceType.NewZhiNengZiXun:
                                tmpEnabled = true;
                                break;
                            default:
                                tmpEnabled = false;
                                break;
                        }
                    }
                    if (tmpEnabled)
                    {
                        StringBuilder sb = new StringBuilder();
                        string XSTtmpStr1 = string.Empty;
                        string XSTtmpStr2 = string.Empty;

                        // The decoded text is used only to pick out the two extra fields; the raw,
                        // still-encoded ChatExtInfo is what gets sent as gChatExtInfo below.
                        string tmpExtInfo = HttpUtility.UrlDecode(mChatItem.ChatSource.ChatExtInfo);
                        if (!string.IsNullOrEmpty(tmpExtInfo))
                        {
                            // Fields are separated by the control character U+001A. For example,
                            // 17 parts fill only XSTtmpStr1 from index 16, while 18 or more also
                            // fill XSTtmpStr2; fewer leave both empty.
                            string[] tmpExtArr = tmpExtInfo.Split(new char[] { '\u001A' });
                            if (tmpExtArr != null)
                            {
                                if (tmpExtArr.Length > 16)
                                {
                                    XSTtmpStr1 = tmpExtArr[16];
                                }
                                if (tmpExtArr.Length > 17)
                                {
                                    XSTtmpStr2 = tmpExtArr[17];
                                }
                            }
                        }

                        // These key/value pairs are gathered into one string in sb, which becomes
                        // the request data for GetQuickAppQrcode.
                        PeldetraPubFunc.peldetraAddKeyValue(sb, "gChatType", mChatItem.ChatRobotType.ToString());
                        PeldetraPubFunc.peldetraAddKeyValue(sb, "gChatUid", mChatItem.ChatRobotKeyNow);
                        PeldetraPubFunc.peldetraAddKeyValue(sb, "gChatExtInfo", mChatItem.ChatSource.ChatExtInfo);
                        PeldetraPubFunc.peldetraAddKeyValue(sb, "XSTtmpStr1", XSTtmpStr1);
                        PeldetraPubFunc.peldetraAddKeyValue(sb, "XSTtmpStr2", XSTtmpStr2);

                        JObject oQrcodeResult = GetQuickAppQrcode(gSwtAppID, sb.ToString());
                        // The result must contain a success key that converts to true; a null
                        // result or a missing key ends the branch with nothing sent or saved.
                        if (oQrcodeResult != null && oQrcodeResult.ContainsKey("success") && BelnoRix.ToBool(oQrcodeResult["success"]))
                        {
                            string tmpQrcodeUrl = BelnoRix.ToObjectString(oQrcodeResult["url"]);
                            // The URL is prefixed with QRCode: to form the message content, and
                            // this is passed by ref, so SendMsgToSwt may replace it before it
                            // becomes the id of the second saved message.
                            string SwtTaskID_Bd = "QRCode:" + tmpQrcodeUrl;
                            string tmpMsgType = "7";
                            string tmpSendMsgErr = string.Empty;
                            string tmpSendMsgLogInfo = string.Empty;

                            //<<<---
                            bool robotIsSendMsg = DaoSwtServer.SendMsgToSwt(mSwtPoolSyncItem, mChatItem.ChatRobotKeyNow, ref SwtTaskID_Bd, null, false, out tmpSendMsgErr, out tmpSendMsgErr, out tmpSendMsgLogInfo);
                            // The follow-up robot steps run only when the send succeeded and the
                            // chat's robot is enabled, but the QR message is saved in either case.
                            if (robotIsSendMsg && mChatItem.ChatRobotEnabled)
                            {
                                // The remaining steps run only when swt_tuoguanrobot reports
                                // success for this chat's robot identifiers.
                                bool tmpTuoGuan = DaoACT_COMMON.swt_tuoguanrobot(mChatItem.ChatRobotUid, mChatItem.ChatRobotID, mChatItem.ChatRobotKey, mChatItem.ChatRobotKeyNow, "", "", "", "", "", 99999999);
                                if (tmpTuoGuan)
                                {
                                    // The fixed text QuickAppQrcodeSent is reported as received
                                    // data for the robot key, and any error text overwrites
                                    // tmpSendMsgErr.
                                    DaoSwtServer.SwtReceviceData(mChatItem.ChatRobotUid, mChatItem.ChatRobotID, mChatItem.ChatRobotKeyNow, "QuickAppQrcodeSent", out tmpSendMsgErr);
                                    // The send time is stamped only on this success path, and the
                                    // robot's pending follow-up questions are cleared after it.
                                    mChatItem.ChatQrcodeSendTime = DateTime.Now;
                                    ((ModRobotHuaShuItem)mChatItem.ChatRobotHuaShu).FollowUpQuestions.Clear();
                                }
                            }
                            //--->>>

                            SaveChatMessage(SwtTaskID_Bd, gSwtAppID, gSourceFrom, gSourceUserId, gChatId, gChatUid, gSourceVersion, gSABtype, gTaskId, tmpMsgType, gSceneId, tmpSendMsgLogInfo, string.Empty, gClickKey, gMid);
                        }
                    }
                }
                return;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "PeldetraError. DaoBdtgServer.DomEventClickServer");
            }
        }

        //
        // 用户进入商户服务端方法
        //
        internal static void UserViewServer(object obj1)
        {
            try
            {
                string gSwtAppID = string.Empty;
                string gSourceFrom = string.Empty;
                string gSourceUserId = string.Empty;
                string gChatId = string.Empty;
                string gChatUid = string.Empty;
                string gEventKey = string.Empty;

                // As in the file-send handler, only a JObject payload is accepted; anything else
                // returns silently.
                JObject oKeyObj = obj1 as JObject;
                if (oKeyObj == null)
                {
                    return;
                }

                gSwtAppID = BelnoRix.ToObjectString(oKeyObj["appId"]);
                gSourceFrom = BelnoRix.ToObjectString(oKeyObj["robot"]);
                gSourceUserId = BelnoRix.ToObjectString(oKeyObj["userId"]);
                gChatId = BelnoRix.ToObjectString(oKeyObj["openid"]);
                gChatUid = BelnoRix.ToObjectString(oKeyObj["fromuser"]);
                // eventkey is optional and is passed on even when empty.
                gEventKey = BelnoRix.ToObjectString(oKeyObj["eventkey"]);

                if (string.IsNullOrEmpty(gSwtAppID) || string.IsNullOrEmpty(gChatId) || string.IsNullOrEmpty(gChatUid))
                {
                    return;
                }

                // Arguments go in the order appId, robot, openid, fromuser, userId, eventkey,
                // which differs from the read order above.
                UserViewBdtg(gSwtAppID, gSourceFrom, gChatId, gChatUid, gSourceUserId, gEventKey);
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging, so callers cannot tell a failed
                // user-view event from an ignored one.
                ErrorLog.AddErrorLog(e, "PeldetraError. DaoBdtgServer.UserViewServer");
            }
        }
    }
}
