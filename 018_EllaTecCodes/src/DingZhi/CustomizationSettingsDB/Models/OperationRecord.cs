using System;

namespace EllaTec.Codes.DingZhi.CustomizationSettingsDB.Models
{
    /// <summary>
    /// 操作记录模型
    /// </summary>
    public class OperationRecord
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public string SiteId { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperationTime { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 记录信息（JSON格式或文本）
        /// </summary>
        public string RecordInfo { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OperationRecord()
        {
            // 初始化空对象
            Id = 0;
            // Strings start empty rather than null so they can be written out without null checks.
            SiteId = string.Empty;
            // Local time, not UTC; times taken on machines with different zones will not compare
            // directly.
            OperationTime = DateTime.Now;
            OperatorName = string.Empty;
            RecordInfo = string.Empty;
        }
    }
}
