using System;

namespace HistoryRecord.Model.Jsons.zc
{
    /// <summary>
    /// 客户端传入的参数
    /// </summary>
    internal class SalesTimeRange_json_input
    {
        /// <summary>
        /// 销售ID
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string tick { get; set; }
        /// <summary>
        /// 截取 - 起始时间
        /// </summary>
        public DateTime startTime { get; set; }
        /// <summary>
        /// 截取 - 截止时间
        /// </summary>
        public DateTime endTime { get; set; }
    }
}
