/*
 * Decides whether a human operator may still take robot-answered chats, counts this chat's FAQ
 * messages, and packs chat state into a request for changing script data.
 * CheckIsCanManualReceiveRobotChat returns true with an empty notice unless robot reception is on,
 * the operator holds the k45 purview and the per-operator limits could be read. It then counts
 * matching chats in the shared AsApplication.ChatList against the WeChat limit first and the TG
 * limit second. BuildChangeHuaShuDataByHuanJie_Single calls GetChatShellMessageReceiveCount for
 * the FAQ count and copies session, visitor and timing fields from this chat.
 */
using System;
using Newtonsoft.Json;
using System.Linq.Expressions;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        #region 人工接待

        /// <summary>
        /// 人工接待秒答判断 检查座席今天秒答微信聊天是否达到设置值 如果达到了 去掉推送中秒答的顾客
        /// </summary>
        /// <param name="swtItem">当前坐席信息 到站点下读取 站点下找不到的读取全局下</param>
        public Tuple<bool, string> CheckIsCanManualReceiveRobotChat(ModSwtPoolSyncItem swtItem)
        {
            // flag starts true, so every early return and every failure lets the operator receive;
            // only a reached limit sets it to false.
            bool flag = true;
            string notice = string.Empty;
            try
            {
                // With RobotReceive at 0 no limit applies and the default result of true with an
                // empty notice is returned.
                if (this.RobotReceive == 0) return new Tuple<bool, string>(flag, notice);
                if (!SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k45)) return new Tuple<bool, string>(flag, notice);
                int pressCountWXOneDay = 0; int pressCountTGOneDay = 0;
                // The lookup fills both daily limits for this operator; if it reports false, both
                // count checks are skipped.
                bool re = swtItem.SwtSettingInfo.GetSettingSubdivide_OperatorManualReceiveRobotCount(swtItem.UserID, out pressCountWXOneDay, out pressCountTGOneDay);
                if (!re) return new Tuple<bool, string>(flag, notice);

                #region 微信人工接待秒答数量
                try
                {
                    // A limit of zero or less means no WeChat cap. The count covers chats with
                    // status 5 or 8, allocation kind "8" or "28", this operator and this site. For
                    // example, a limit of 10 with 10 matching chats gives false and the WeChat
                    // notice.
                    if (flag && pressCountWXOneDay > 0)
                    {
                        int countWX = AsApplication.ChatList.GetCountByExpression(x =>
                            ((int)x.Status == 5 || (int)x.Status == 8)
                            && (x.RobotChatFenPeiKindType == "8" || x.RobotChatFenPeiKindType == "28")
                            && x.Operator == swtItem.UserID
                            && x.AppID == swtItem.SiteId
                            );
                        if (countWX >= pressCountWXOneDay)
                        {
                            flag = false;
                            notice = "人工接待微信秒答数已达到上限";
                        }
                    }
                }
                catch (Exception) { }
                #endregion

                #region TG人工接待秒答数量
                // Each count runs in its own try, so a failing query leaves flag unchanged.
                try
                {
                    // Runs only while flag is still true, so the notice names the first limit
                    // reached. This query matches status, operator and site but has no
                    // allocation-kind condition.
                    if (flag && pressCountTGOneDay > 0)
                    {
                        int countTG = AsApplication.ChatList.GetCountByExpression(x =>
                            ((int)x.Status == 5 || (int)x.Status == 8)
                            && x.Operator == swtItem.UserID
                            && x.AppID == swtItem.SiteId
                            );
                        if (countTG >= pressCountTGOneDay)
                        {
                            flag = false;
                            notice = "人工接待TG秒答数已达到上限";
                        }
                    }
                }
                catch (Exception) { }
                #endregion
            }
            catch (System.Exception ex)
            {
                // Any other exception is logged and the result is forced back to true, so errors
                // never block receiving.
                flag = true;
                ErrorLog.AddErrorLog(ex, "CheckIsCanManualReceiveRobotChat");
            }
            return new Tuple<bool, string>(flag, notice);
        }
        /// <summary>
        /// 机器人秒面答接待 内容的数量
        /// </summary>
        internal int GetChatShellMessageReceiveCount()
        {
            int count; int msgCount = 0;
            try
            {
                // Counts messages in this chat's MsgList whose IsFaq is 1. If this throws, the
                // count stays 0.
                msgCount = this.MsgList.GetCountByWhere((Func<ModChatMsgItem, bool>)(x => x.IsFaq == 1));
            }
            catch (Exception) { }
            count = msgCount;

            return count;
        }
        #endregion

        /// <summary>
        ///  改变话术数据 类型1：换界类型2：客户语义关键词匹配类型3：任意一句话转人工类型4：切换数据 7、发送智能插件推荐话术
        /// </summary>
        /// <param name="isCurrentDealHasResponsedMsgData">当前的接收到的访客发言 是否已经被通过其他方式回复过 如 人工应答 会话超时 自动回复的关键词匹配</param>
        /// <param name="isHasResetHuaShuStepIndex">是否重置话术步骤索引 0</param>
        public ModChangeHuaShuDataByHuanJie_Single BuildChangeHuaShuDataByHuanJie_Single(ChangeHuaShuHuanJieModeEnum changeHuaShuHuanJieMode, EnumSendTGRobotStepType sendTGRobotStepType, string currentUseHuaShuDataID, string visitorMsg, bool isCurrentDealHasResponsedMsgData, bool isHasResetHuaShuStepIndex)
        {
            try
            {
                var resultEntity = new ModChangeHuaShuDataByHuanJie_Single();
                resultEntity.IsHasDealResetHuaShuStepIndex = isHasResetHuaShuStepIndex;
                resultEntity.ChatRobotFaqCount = GetChatShellMessageReceiveCount();
                resultEntity.LastVisitorMsgTime = this.VisitorLastWordTime;
                // Both enums are stored as their integer values in the result entity.
                resultEntity.ChangeHuanJieMode = (int)changeHuaShuHuanJieMode;
                resultEntity.ChangeHuanJieKind = (int)sendTGRobotStepType;
                resultEntity.CurrentUseHuaShuDataID = currentUseHuaShuDataID;
                resultEntity.VisitorSID = this.SessionID;
                resultEntity.VisitorMsg = visitorMsg;
                resultEntity.IsCurrentDealHasResponsedMsgData = isCurrentDealHasResponsedMsgData;
                resultEntity.VisitorCID = this.SwtVisitorInfo.VisitorID;

                return resultEntity;
            }
            catch (Exception ex)
            {
                // When building fails, the error is logged with the session and visitor ids and
                // null is returned, so callers must check for null.
                ErrorLog.AddErrorLog(ex, position: "" + "SessionID = " + this.SessionID + "&VisitorID = " + this.SwtVisitorInfo.VisitorID + "");
                return null;
            }
        }

        /// <summary>
        /// 当前访客的token是否有效
        /// </summary>
        private bool CheckIsVisitorTokenIsValid(Token token)
        {
            // Both sides must match: the token's site must be this chat's AppID and its account
            // the chat's Tencent advertiser id.
            return token.Swt_ID == this.AppID && token.Account_ID == this.TencentTGInfo.TencentAduserid;
        }
    }
}
