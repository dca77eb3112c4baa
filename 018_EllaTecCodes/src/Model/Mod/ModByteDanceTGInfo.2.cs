/*
 * Adds wake-up state to the ByteDance promotion info: an expiry time starting at DateTime.MinValue
 * and three integer fields that all start at 0.
 */
using EllaTec.Codes.Model.Enum;
using System;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModByteDanceTGInfo
    {
        public DateTime AwakeExpiration { get; set; } = DateTime.MinValue;
        //平台唤醒标识 <= 1 正常访客或者可以操作访客聊天
        public int AwakeFlag { get; set; } = 0;

        /// <summary>
        /// ReVisitIntervalTime
        /// </summary>
        public int ReVisitIntervalTime { get; set; } = 0;
        /// <summary>
        /// 是否已发送 <平台主动唤醒提示语>
        /// </summary>
        public int IsHasSendAwakeMsg { get; set; } = 0;
    }
}
