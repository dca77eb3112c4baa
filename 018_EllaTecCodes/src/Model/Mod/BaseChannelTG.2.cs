using System;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 通道推广基类
    /// </summary>
    [Serializable]
    public partial class BaseChannelTG
    {
        /// <summary>
        /// 通道消费关键字
        /// </summary>
        public string ChannelBuyKey { set; get; }

        /// <summary>
        /// 通道搜索关键字
        /// </summary>
        public string ChannelSearchKey { set; get; }
    }
}
