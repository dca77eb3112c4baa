using EllaTec.Codes.Model.Enum;
using System;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModBaiDuTuiGuangInfo
    {
        /// <summary>访客经推广的首次访问时间</summary>
        public DateTime FirstVisitTime { get; set; } = DateTime.MinValue;
        /// <summary>在对话列表显示完整的推广地址</summary>
        public bool ShowFullUrl { get; set; }

        /// <summary>机器人先对该访客说话时为 1</summary>
        public int bIsRobotVisitorFirstChat { get; set; }
        /// <summary>百度 PT 参数</summary>
        public string PT { get; set; } = "";
        public bool IsOpenSourceOut { get; set; }

        /// <summary>
        /// MinValue means no expiration has been set. Callers compare against it before using the
        /// time.
        /// </summary>
        public DateTime AwakeExpiration { get; set; } = DateTime.MinValue;
        //平台唤醒标识 <= 1 正常访客或者可以操作访客聊天
        public int AwakeFlag { get; set; } = 0;
        /// <summary>
        /// Together with the source type, this marks the lemon-beauty Baidu channel: the text of
        /// field 21 of the Baidu info (SetBaiduTGCharString), empty until parsed.
        /// </summary>
        public string IsBaiduNingMengAiMei { get; set; } = string.Empty;
        public string BaiduNingMengAiMeiSourceType { get; set; } = string.Empty;
    }
}
