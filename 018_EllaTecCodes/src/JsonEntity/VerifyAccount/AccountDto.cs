using System;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.JsonEntity.VerifyAccount
{
    /// <summary>
    /// Holds one linked channel account for a site.
    /// </summary>
    public class AccountDto
    {
        /// <summary>
        /// 网站Id
        /// </summary>
        public string SiteId { get; set; }
        /// <summary>
        /// 账号类型
        /// </summary>
        public EnumAppType ChannelType { get; set; }
        /// <summary>
        /// 账号名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 账号Id
        /// </summary>
        public string AccouintId { get; set; }
        /// <summary>
        /// 账号状态
        /// </summary>
        public string AccountState { get; set; }
        /// <summary>
        /// 账号说明
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
