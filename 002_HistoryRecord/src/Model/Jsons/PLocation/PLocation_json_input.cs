/*
 * Holds request parameters as plain strings: two IPFrom values, IP3, IP4 and an ID, with no
 * validation or conversion here.
 */
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model.Jsons.PLocation
{
    /// <summary>
    /// 参数
    /// </summary>
    public class PLocation_json_input
    {
        public string IPFrom1 { get; set; }
        public string IPFrom2 { get; set; }
        public string IP3 { get; set; }
        public string IP4 { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
    }
}
