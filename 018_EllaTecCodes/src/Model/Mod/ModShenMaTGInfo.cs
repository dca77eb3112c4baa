using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModShenMaTGInfo
    /// 类备注:神马推广管理信息
    /// </summary>
    [Serializable]
    public class ModShenMaTGInfo
    {
        /// <summary>
        /// 神马消费关键字
        /// </summary>
        public string ShenMaBuyKeyWord { set; get; }


        /// <summary>
        /// 神马搜索关键字
        /// </summary>
        public string ShenMaQueryKeyWord { set; get; }

    }
}
