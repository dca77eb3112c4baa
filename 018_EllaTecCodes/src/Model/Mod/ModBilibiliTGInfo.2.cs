using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModBilibiliTGInfo
    /// 类备注:Bilibili推广管理信息
    /// </summary>
    [Serializable]
    public partial class ModBilibiliTGInfo
    {
        /// <summary>
        /// Bilibili消费关键字
        /// </summary>
        public string BilibiliBuyKeyWord { set; get; }

        /// <summary>
        /// Bilibili搜索关键字
        /// </summary>
        public string BilibiliQueryKeyWord { set; get; }
    }
}
