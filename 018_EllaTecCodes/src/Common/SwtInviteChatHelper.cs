/*
 * Decides whether an operator may send another chat invitation, using per-operator limits read
 * from the operator invite setting; an empty string means yes and a non-empty message means no.
 * The setting is parsed for this operator's entry, then chats in the shared chat list are counted
 * against the invitation limit and then the active-chat limit.
 */
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
namespace EllaTec.Codes.Common
{
    public class SwtInviteChatHelper
    {
        /// <summary>
        /// 询问是否可以邀请。配置是否可以邀请，且满足邀请数目且坐席当前状态非对话中或被别客服转接中
        /// </summary>
        /// <returns></returns>
        public static string IsCanInvite(ModSwtPoolSyncItem swtItem)
        {
            string result = "";
            try
            {
                int invite_count = 0;
                int relations_count = 0;
                // When the setting key is absent no limits are configured, so inviting is allowed.
                var canInvite = !((ModSwtSetting)swtItem.SwtSettingInfo).ContainsKey(EnumSwtSettingParaKey.OperatorInviteCount);
                if (canInvite)
                {
                    return result;
                }
                string strOperatorInvite = ((ModSwtSetting)swtItem.SwtSettingInfo).GetSwtKeySettingsInfo(EnumSwtSettingParaKey.OperatorInviteCount);
                if (string.IsNullOrEmpty(strOperatorInvite))
                {
                    return result;
                }
                // Entries are comma-separated, each "urlEncodedUserId inviteLimit relationsLimit",
                // e.g. "bob%40x 3 2" gives limits 3 and 2 to user "bob@x"; the ID match ignores
                // case and a later matching entry overrides an earlier one.
                string[] arrOperatorInvite = strOperatorInvite.Split(new char[] { ',' });
                foreach (var item in arrOperatorInvite)
                {
                    var invite = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (invite.Length == 0)
                    {
                        continue;
                    }
                    if (HttpUtility.UrlDecode(invite[0]).ToLower() != swtItem.UserID.ToLower())
                    {
                        continue;
                    }
                    // An entry holding only the user ID leaves both limits unchanged.
                    if (invite.Length > 2)
                    {
                        invite_count = BelnoRix.ToIntZero(invite[1]);
                        relations_count = BelnoRix.ToIntZero(invite[2]);
                    }
                    else if (invite.Length > 1)
                    {
                        invite_count = BelnoRix.ToIntZero(invite[1]);
                    }
                }

                // A limit of zero or below skips that check.
                if (invite_count > 0)
                {
                    List<ModChatItem> invite_chatList = AsApplication.ChatList.GetList();
                    //查询状态为邀请中的
                    var invite_chatListQuery = invite_chatList.Where(o => o.Operator.ToLower() == swtItem.UserID.ToLower() && o.Status == EnumChatState.Inviting);
                    // Blocks once the count of Inviting chats reaches the limit, e.g. limit 3 with
                    // 3 inviting chats.
                    if (invite_count <= invite_chatListQuery.Count())
                    {
                        return "(text unavailable 1)";
                    }
                }

                if (relations_count > 0)
                {
                    List<ModChatItem> relations_chatList = AsApplication.ChatList.GetList();
                    //查询状态为对话中 或 被转接中的
                    var relations_chatListQuery = relations_chatList.Where(o => o.Operator.ToLower() == swtItem.UserID.ToLower() && (o.Status == EnumChatState.Chating || o.Status == EnumChatState.Transfered));
                    if (relations_count <= relations_chatListQuery.Count())
                    {
                        return "(text unavailable 2)";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the empty result is returned, so a failure permits the
                // invite.
                ErrorLog.AddErrorLog(ex, "接待中心-体系");
            }
            return result;
        }
    }
}
