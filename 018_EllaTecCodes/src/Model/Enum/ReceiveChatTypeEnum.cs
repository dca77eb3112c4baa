using System;

namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The values start at 1001. CSReceive is reception by a person, and the other three are kinds
    /// of robot reception.
    /// </summary>
    public enum ReceiveChatTypeEnum
    {
        /// <summary>
        /// 人工接待
        /// </summary>
        CSReceive = 1001,
        /// <summary>
        /// 商务通机器人接待
        /// </summary>
        SWTRobotReceive = 1002,
        /// <summary>
        /// 推广机器人接待
        /// </summary>
        TGRobotReceive = 1003,
        /// <summary>
        /// 推广渠道机器人接待
        /// </summary>
        ChannelRobotReceive = 1004
    }
}
