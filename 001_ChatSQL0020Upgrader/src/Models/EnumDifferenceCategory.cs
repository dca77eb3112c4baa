namespace ChatSQL0020Upgrader.Models
{
    /// <summary>
    /// 表差异类型枚举
    /// </summary>
    public enum EnumDifferenceCategory
    {
        /// <summary>
        /// 有缺
        /// </summary>
        deficiency,
        /// <summary>
        /// 过时
        /// </summary>
        outmoded
    }
} 
