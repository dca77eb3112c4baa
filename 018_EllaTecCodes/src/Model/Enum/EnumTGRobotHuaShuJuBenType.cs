namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 话术剧本的类型
    /// </summary>
    public enum EnumTGRobotHuaShuJuBenType
    {
        /// <summary>
        /// 未分组话术剧本
        /// </summary>
        NotFenZhiHuaShu=1,
        /// <summary>
        /// 分组话术剧本
        /// </summary>
        FenZhiHuaShu = 2,

    }
}
