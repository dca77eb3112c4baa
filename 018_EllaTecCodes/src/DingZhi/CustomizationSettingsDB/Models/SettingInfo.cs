/*
 * Holds one customization setting (its name, JSON content, timestamps and remark), with an
 * identifier derived from the name rather than stored.
 */
using System;

namespace EllaTec.Codes.DingZhi.CustomizationSettingsDB.Models
{
    /// <summary>
    /// 设置信息模型
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// 设置ID（唯一标识配置项，使用SettingName的哈希值）
        /// </summary>
        public string Id
        {
            // Recomputed on every read from the string hash of SettingName, so equal names give
            // equal Ids within a process; a null SettingName makes this getter throw.
            get { return this.SettingName.GetHashCode().ToString(); }
        }

        /// <summary>
        /// 设置名称
        /// </summary>
        public string SettingName { get; set; }

        /// <summary>
        /// 设置内容（JSON格式）
        /// </summary>
        public string SettingContent { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Empty strings keep Id readable on a new instance.
        /// </summary>
        public SettingInfo()
        {
            SettingName = string.Empty;
            SettingContent = string.Empty;
            CreateTime = DateTime.Now;
            UpdateTime = DateTime.Now;
            Remark = string.Empty;
        }
    }
}
