using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 神马推广 (ShenMa, app type ALiOcpcTG): the sibling of SoGouTGManage that ModChatItem.8/.11 read. It stood nowhere
    /// in the repo; written from its callers, in the shape of SoGouTGManage and TG360Manager.
    /// </summary>
    public class ShenMaTGManage
    {
        /// <summary>The separator of the ShenMa visitor info string ((char)26, as TG360Manager's and SoGouTGManage's).</summary>
        public static char CurrentShenMaTGInfoSplit = (char)26;

        /// <summary>Whether ShenMa smart-consult (ZNZX) chats support voice messages (off, as SoGouTGManage's).</summary>
        public static bool isSupportToShenMaTGZNZXVoice = false;

        /// <summary>
        /// The channel name of a ShenMa channel type. No ShenMa channel names stand in the repo, so the type is its own name
        /// (SoGouTGManage.GetChannelNameByChannelType's fallback for an unknown type).
        /// </summary>
        public static string GetChannelNameByChannelType(string channelType)
        {
            return channelType ?? string.Empty;
        }

        /// <summary>Whether the chat of this session (and visitor) is a ShenMa TG visitor.</summary>
        public static bool IsShenMaTGVisitor(string visitorId, string sessionId)
        {
            ModChatItem chatItem = AsApplication.ChatList.GetChatItem(sessionId);
            return chatItem != null
                && chatItem.AppType == EnumAppType.ALiOcpcTG
                && (string.IsNullOrEmpty(visitorId) || chatItem.SwtVisitorInfo == null || chatItem.SwtVisitorInfo.VisitorID == visitorId);
        }
    }
}
