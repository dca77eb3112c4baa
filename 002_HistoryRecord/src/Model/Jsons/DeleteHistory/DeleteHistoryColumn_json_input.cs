using System;

namespace HistoryRecord.Model.Jsons.DeleteHistory
{
    /// <summary>
    /// 客户端传入的访客记录删除条件
    /// </summary>
    public class DeleteHistoryColumn_json_input
    {
        /// <summary>
        /// 访客记录数据ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 客源（顾客）数据ID
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 医生（销售）数据ID
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 客源（顾客）姓名
        /// </summary>
        public string cname { get; set; }
        /// <summary>
        /// 访客记录产生时间
        /// </summary>
        public DateTime vtime { get; set; }
        /// <summary>
        /// 删除范围-起始时间
        /// </summary>

        public DateTime startTime { get; set; }
        /// <summary>
        /// 删除范围-截止时间
        /// </summary>

        public DateTime endTime { get; set; }
    }
}
