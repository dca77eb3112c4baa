using System;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using System.Web;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi.VELNENO;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天会话
    /// </summary>
    public partial class ModChatItem
    {
    }
}
