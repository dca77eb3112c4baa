/*
 * Collects extracted contact strings in four lists: emails, phones, QQ numbers and WeiXin IDs. It
 * reports whether any list has at least one entry.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 联系方式提取结果
    /// </summary>
    public partial class ContactInformationExtractionResults
    {
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public List<string> Emails { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public List<string> Phones { get; set; }

        /// <summary>
        /// QQ 号
        /// </summary>
        public List<string> QQs { get; set; }

        /// <summary>
        /// 微信
        /// </summary>
        public List<string> WeiXins { get; set; }

        /// <summary>
        /// Every list starts empty, so callers can add entries without null checks, and a new
        /// instance reports no contact.
        /// </summary>
        public ContactInformationExtractionResults()
        {
            Emails = new List<string>();
            Phones = new List<string>();
            QQs = new List<string>();
            WeiXins = new List<string>();
        }

        /// <summary>
        /// 是否包含任何联系方式
        /// </summary>
        public bool HasContact
        {
            get
            {
                // Public setters can assign null, so each list is null-checked before Count. A
                // single QQ entry with the other lists null still returns true.
                return (Emails != null && Emails.Count > 0) ||
                       (Phones != null && Phones.Count > 0) ||
                       (QQs != null && QQs.Count > 0) ||
                       (WeiXins != null && WeiXins.Count > 0);
            }
        }
    }
}
