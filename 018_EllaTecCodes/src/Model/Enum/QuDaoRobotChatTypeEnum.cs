using System;

namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Codes 1001 to 1004 mark how a Baidu or 360 robot chat is handed over or removed from the
    /// promotion list.
    /// </summary>
    public enum QuDaoRobotChatTypeEnum
    {
        /// <summary>
        /// 百度渠道智能机器人 或 360智能机器人 的接待权限中途变更给推广人工的会话
        /// </summary>
        BaiduRobot_HalfWayChangeToCS=1001,
        /// <summary>
        /// 百度渠道智能机器人 或 360智能机器人 的同步离线资料的会话
        /// </summary>
        BaiduRobot_LeftContactSyncData=1002,
        /// <summary>
        /// 百度渠道智能机器人 的对接智能体业务 或 360智能机器人 的智能推荐业务 
        /// 从推广会话列表中移除， 转发属于智能机器人会话
        /// </summary>
        BaiduRobot_ZhiNengTi = 1003,
        /// <summary>
        /// 360智能机器人 的智能客服业务
        /// 从推广会话列表中移除， 转发属于智能机器人会话
        /// </summary>
        TG360ZNZXRobot_ZhiNengKF = 1004
    }
}
