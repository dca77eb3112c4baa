/*
 * Holds two hour-and-minute pairs as plain strings, so nothing checks their ranges or order.
 */
namespace HistoryRecord.Model.Jsons
{
    public class DownHisTimeSpan
    {
        public string sHour { get; set; }
        public string sMinute { get; set; }
        public string eHour { get; set; }
        public string eMinute { get; set; }
    }
}
