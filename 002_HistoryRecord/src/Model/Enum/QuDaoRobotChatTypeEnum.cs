/*
 * Robot chat kinds 1001 to 1004, the same numbers as ReceiveChatTypeEnum's first four members.
 */
namespace HistoryRecord.Model.Enum
{
    public enum QuDaoRobotChatTypeEnum
    {
        BaiduRobot_HalfWayChangeToCS = 1001,
        BaiduRobot_CloseChatSyncData = 1002,
        BaiduRobot_ZhiNengTi =1003,
        TG360ZNZXRobot_ZhiNengKF = 1004
    }
}
