using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 落地页 (landing-page) chats: the window name written into trace and explain texts, the host of the landing-page
    /// message service (DaoLandPageServer) and the switch for handing such a chat to the robot (CefAsyncTalk.23).
    /// It stood nowhere in the repo; written from its callers.
    /// </summary>
    public class LandPageManage
    {
        /// <summary>Window name of a landing-page chat (the chat window's is SwtBusiness.PublicClass.SwtChatWindowName).</summary>
        public static string LandPageName = EnumChatWindowType.LandPageChatWindow.ToString();

        /// <summary>Host of the landing-page message service; callers append "rel/...".</summary>
        public static string lpKFMsgDomain = "https://landpage.example/";

        /// <summary>Whether a landing-page chat may be handed to the robot (the operator's purview is checked before it).</summary>
        public static bool isUseLPChangeToRobot = true;

        /// <summary>Whether the chat's visitor came through a landing page.</summary>
        public static bool IsLandPageVisitor(ModChatItem chatItem)
        {
            return chatItem != null && chatItem.IsLandPageVisitor;
        }
    }
}
