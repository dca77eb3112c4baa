using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModShenMaTGInfo
    /// 类备注:神马推广管理信息
    /// </summary>
    [Serializable]
    public partial class ModShenMaTGInfo
    {



    }
}
