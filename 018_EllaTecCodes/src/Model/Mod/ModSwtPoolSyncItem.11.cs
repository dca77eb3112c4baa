/*
 * These partial-class methods push chat state to the site, trigger a robot group message when a
 * chat is joined, and hand a new chat to the trusteeship robot. They read the instance's
 * SiteLoginTime, SiteId and UserID. doTuoguanRobot runs a chain of guard checks before it calls
 * the trusteeship data layer and forwards the message.
 */
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Model.Enum;
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SynMsg(ModChatItem chat, int synCount)
        {
            try
            {
                DateTime _chatMsgTime = chat.getLastMsgSession();
                JObject jObject;
                // Sends only when the caller's synCount exceeds the chat's current message count
                // and the last message session is later than the current SiteLoginTime. For
                // example, synCount 5 with a count of 3 sends, but a count of 5 does not.
                if (synCount > chat.getMsgCount() && _chatMsgTime > SiteLoginTime)
                {
                    jObject = new JObject();
                    jObject["lastMsg"] = chat.getLastMsg().ToJson();
                    jObject["msg"] = chat.ToJson();
                    jObject["msgSum"] = chat.getMsgCount().ToString();
                    jObject["id"] = chat.Id;
                    SendMsgToSite(jObject, SiteId, UserID);
                }
            }
            catch (Exception EX)
            {
                // Any exception is logged and swallowed, so a failed sync never reaches the
                // caller.
                EllaTec.Codes.Pool.AsApplication.LogDebugger("分组消息同步异常" + EX.ToString());
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void onJoinWorking(ModChatItem chat, ModSwtTrackInfo model, int chatstat, int grouptype, string sitelang, DateTime SiteLoginTime, string showlang)
        {
            // Forwards the chat status as a string, with code 14, as a text message without an
            // image.
            Robot_GroupMsg(14, model.getUserId_ChatId(), "", chatstat.ToString(), SiteLoginTime, chat, false, EnumMsgType.Text, MsgTemplateItem_hasImage: false);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void doTuoguanRobot(string JsonMsg, DateTime SiteLoginTime, ModChatItem chat, bool isHaveNewMsg)
        {
            // Each guard below returns silently unless it logs, so a declined chat leaves no state
            // changed except the IsTuoGuanRobot reset.
            if (!isHaveNewMsg || chat.IsAutoJoinChat())
            {
                return;
            }
            if (!Convert.ToBoolean(GetRobotSettingInfo(EnumRobotSettingKey.TrusteeshipSwitch)))
            {
                return;
            }
            if (!GetSettingValue_RobotGlobalTrusteeship() && !EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.SwtTuoguanBeforeChat)
            {
                return;
            }
            if (!EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.EnableSwtAutoTuoguanRobot)
            {
                return;
            }
            // Proceeds only when the passed login time equals the current field, so calls captured
            // under an earlier login are dropped.
            if (SiteLoginTime != this.SiteLoginTime)
            {
                return;
            }
            // An already-flagged chat has its flag cleared and returns, so a later call on the
            // same chat can proceed.
            if (chat.IsTuoGuanRobot)
            {
                chat.IsTuoGuanRobot = false;
                EllaTec.Codes.Pool.AsApplication.LogDebugger("机器人自动托管取消,会话已托管");
                return;
            }
            // Any message with SenderType "userqq" cancels trusteeship.
            if (chat.MsgList.GetCountByWhere((ModChatMsgItem m) => m.SenderType == "userqq") > 0)
            {
                EllaTec.Codes.Pool.AsApplication.LogDebugger("机器人自动托管取消,访客已发送消息");
                return;
            }
            if (!chat.IsChatCanTuoGuan().Item1)
            {
                return;
            }
            if (!chat.IsAutoJoinChat())
            {
                chat.ressetTuoguanTime(isTuoguan: true);
            }
            bool isTuoguanOk = EllaTec.Codes.Dal.DaoACT_COMMON.swt_tuoguanrobot(chat.getUserId(), chat.getChatId(), chat.getSiteId(), chat.ToJson(), "机器人托管", "", "", "", "", 99999999);
            // On failure, returns before logging or stamping the trusteeship time.
            if (!isTuoguanOk)
            {
                return;
            }
            EllaTec.Codes.Common.CustomLog.Info(EllaTec.Codes.Common.CustomLog.LogChannel.托管, "-----------机器人自动托管开始---------");
            // Forwards the original JsonMsg and discards the out result. The trusteeship time is
            // then stamped with the current time.
            EllaTec.Codes.Dal.DaoSwtServer.SwtReceviceData(chat.getUserId(), chat.getChatId(), JsonMsg, "托管消息", out string resul);
            chat.setTuoguanTime(DateTime.Now);
        }
    }
}
