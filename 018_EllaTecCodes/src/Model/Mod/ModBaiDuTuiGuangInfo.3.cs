using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModBaiDuTuiGuangInfo
    /// 类备注: 第三方推广管理信息
    /// </summary>
    [Serializable]
    public partial class ModBaiDuTuiGuangInfo
    {
        /// <summary>
        /// 消费关键字
        /// </summary>
        public string BuyKey { set; get; }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchKey { set; get; }

        /// <summary>
        /// IPV6地址
        /// </summary>
        public string IPV6 { set; get; }
    }
}
