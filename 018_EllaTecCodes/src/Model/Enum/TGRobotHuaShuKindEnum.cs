namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 机器人话术类型
    /// </summary>
    public enum TGRobotHuaShuKindEnum
    {
        /// <summary>
        /// 默认话术
        /// </summary>
        DefaultHuaShu = 1,

        /// <summary>
        /// 行业话术
        /// </summary>
        DomainHuaShu = 2,

        /// <summary>
        /// 关键词话术
        /// </summary>
        KeyWordHuaShu = 3,
        
        /// <summary>
        /// Values 4 to 6 are set explicitly and continue after the keyword kind at 3; no member
        /// uses 0, so a default-initialized field holds no named kind.
        /// </summary>
        PrivateFenZhiHuaShu = 4,
        
        PrivatePublicFenZhiHuaShu = 5,

        PublicFenZhiHuaShu = 6
    }
}
