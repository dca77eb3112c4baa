using System;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using System.Web;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天会话
    /// </summary>
    public partial class ModChatItem
    {
    }
}
