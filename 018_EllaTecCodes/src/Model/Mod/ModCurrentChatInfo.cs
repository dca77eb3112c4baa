using Newtonsoft.Json.Linq;
using CalbelioLib;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前聊天信息
    /// ModCurrentChatInfo
    /// </summary>
    public class ModCurrentChatInfo
    {
        /// <summary>
        /// Empty or null when no chat is selected. Callers reading it through
        /// GetCurrentChatSessionID should check for that.
        /// </summary>
        public string SessionID { get; set; }
    }
}
