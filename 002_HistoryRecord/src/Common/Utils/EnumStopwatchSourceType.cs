/*
 * Three source kinds: Default 0, Http 1 and DB 2.
 */
namespace HistoryRecord.Common.Utils
{
    public enum EnumStopwatchSourceType
    {
        Default = 0,
        Http = 1,
        DB = 2
    }
}
