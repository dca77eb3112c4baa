using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前聊天信息
    /// ModCurrentChatInfo
    /// </summary>
    public partial class ModCurrentChatInfo
    {
    }
}
