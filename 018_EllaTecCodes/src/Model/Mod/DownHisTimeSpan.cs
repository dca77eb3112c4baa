/*
 * Holds a start and end time of day as hour and minute strings, unparsed and unchecked.
 */
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 按时间段分类下载聊天记录的时间段对象
    /// 用于数据迁移操作代码
    /// </summary>
    public class DownHisTimeSpan
    {
        public string sHour { get; set; }
        public string sMinute { get; set; }
        public string eHour { get; set; }
        public string eMinute { get; set; }

    }
}
