/*
 * Four receive kinds, OnlyCSReceive to OnlyChannelRobotReceive, numbered 1 to 4.
 */
namespace HistoryRecord.Model.Enum
{
    public enum OnlyDefinedReceiveChatTypeEnum
    {
        OnlyCSReceive =1,
        OnlyRobotReceive =2,
        OnlySWTRobotReceive = 3,
        OnlyChannelRobotReceive = 4
    }
}
