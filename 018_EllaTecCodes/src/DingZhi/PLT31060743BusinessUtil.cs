/*
 * Decides whether a sync task's user may see a chat item. A site filter first exempts sites
 * outside a fixed literal. An ordered chain of checks then grants access on chat status, visitor
 * authorship, admin role, own authorship, friendship or past participation, and denies only when
 * all of them fail. CheckSiteId and the diagnostic logger both read the shared isTest flag, which,
 * when set, makes every site pass the filter and turns logging on.
 */
using System;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi
{
    public class PLT31060743BusinessUtil
    {
        /// <summary>
        /// When true, CheckSiteId accepts any site and WriteTestLog writes its messages to the
        /// daily log.
        /// </summary>
        private static bool isTest = false;

        public static bool CheckSiteId(string sitid)
        {
            try
            {
                if (isTest)
                {
                    return true;
                }
                // Tests whether the site id is a substring of the literal, not the reverse, so an
                // empty id matches; a null id throws, is logged and yields false.
                return "zucp".ToLower().Contains(sitid.ToLower());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CheckSiteId");
            }
            return false;
        }

        /// <summary>
        /// 检查权限
        /// </summary>
        /// <param name="swtTask"></param>
        /// <param name="chatItem"></param>
        public static bool CheckPermissions(ModSwtPoolSyncItem swtTask, ModChatItem chatItem)
        {
            bool result = false;

            // These strings are formatted on every call, even when isTest is false and
            // WriteTestLog discards them.
            WriteTestLog(string.Format("站点:{0}||user:{1}", swtTask.SiteId, swtTask.UserID));
            WriteTestLog(string.Format("business:{0}||visit:{1}||name:{2}||operator:{3}||operators:{4}||chatstatus:{5}",
                chatItem.BusinessID,
                chatItem.SwtVisitorInfo.VisitorID,
                chatItem.SwtVisitorInfo.CName,
                chatItem.Operator,
                chatItem.Operators,
                chatItem.Status.ToString()));

            bool isCanTransfer = CheckSiteId(swtTask.SiteId);

            if (!isCanTransfer)
            {
                WriteTestLog("站点不需要检查权限");
                result = true;
                return result;
            }

            // Statuses outside these five are let through without any further check.
            if (chatItem.Status != EnumChatState.Terminated
                && chatItem.Status != EnumChatState.Chating
                && chatItem.Status != EnumChatState.Transfering
                && chatItem.Status != EnumChatState.Transfered
                && chatItem.Status != EnumChatState.ReVisit)
            {
                WriteTestLog("状态不清晰 chatstatus:" + chatItem.Status.ToString() + "");
                result = true;
                return result;
            }

            bool isSendMsg = BelnoRix.IsEmpty(chatItem.Operator) || chatItem.Operator == "visitor";

            if (isSendMsg)
            {
                //访客的聊天记录
                WriteTestLog("访客消息");
                result = true;
                return result;
            }

            if (swtTask.IsAdmin)
            {
                WriteTestLog("管理员");
                result = true;
                return result;
            }

            bool isSelf = chatItem.Operator == swtTask.UserID;

            if (isSelf)
            {
                //自己的聊天记录
                WriteTestLog("自己");
                result = true;
                return result;
            }

            bool isFriend = swtTask.SwtLoginResult.Friends.Contains(chatItem.Operator);

            if (isFriend)
            {
                //是自己的好友
                WriteTestLog("好友");
                result = true;
                return result;
            }

            // Operators is matched as a comma-led list, e.g. ",u1,u2" with UserID "u2" contains
            // ",u2" and grants access.
            bool isOperators = chatItem.Operators.Contains("," + swtTask.UserID);

            if (isOperators)
            {
                WriteTestLog("参与过的聊天");
                result = true;
                return result;
            }

            // Reached only when every earlier rule failed, so this is the single path that denies
            // access.
            WriteTestLog("没有权限");
            result = false;
            return result;
        }

        private static void WriteTestLog(string msg)
        {
            if (isTest)
            {
                ErrorLog.AddLogOneDay("权限检查:" + msg);
            }
        }
    }
}
