using EllaTec.Codes.Model.Enum;
using System;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModBaiDuTuiGuangInfo
    {
        /// <summary>
        /// MinValue means no expiration has been set. Callers compare against it before using the
        /// time.
        /// </summary>
        public DateTime AwakeExpiration { get; set; } = DateTime.MinValue;
        //平台唤醒标识 <= 1 正常访客或者可以操作访客聊天
        public int AwakeFlag { get; set; } = 0;
        /// <summary>
        /// Together with the source type, this marks the lemon-beauty Baidu channel. UnKnown stays
        /// paired with false by default.
        /// </summary>
        public bool IsBaiduNingMengAiMei { get; set; } = false;
        public string BaiduNingMengAiMeiSourceType { get; set; } = string.Empty;
    }
}
