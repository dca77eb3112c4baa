using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModTencentTGInfo
    /// 类备注:腾讯推广管理信息
    /// </summary>
    [Serializable]
    public class ModTencentTGInfo
    {
        /// <summary>
        /// 腾讯ES消费关键字
        /// </summary>
        public string TencentBuyKeyWord { set; get; }

        /// <summary>
        /// 腾讯ES搜索关键字
        /// </summary>
        public string TencentQueryKeyWord { set; get; }
    }
}
