/*
 * Same names and values 1 to 6 as CommonEnum.SubReportCategory, without its 0 and its 7 to 10.
 */
namespace HistoryRecord.Common.Enums
{
    /// <summary>
    /// 客服端传进来的要查找哪部分的对话类型
    /// </summary>
    public enum ReportChatType
    {
        只显示有效对话 = 1,
        只显示错失对话 = 2,
        只显示来自搜索引擎 = 3,
        只显示来自友情链接 = 4,
        只显示有效对话和错失对话 = 5,
        只显示内部对话 = 6,
    }
}
