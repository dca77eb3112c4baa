using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModTencentTGInfo
    /// 类备注:腾讯推广管理信息
    /// </summary>
    [Serializable]
    public partial class ModTencentTGInfo
    {

    }
}
