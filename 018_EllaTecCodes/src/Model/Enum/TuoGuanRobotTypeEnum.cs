namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 坐席托管状态类型
    /// </summary>
    public enum TuoGuanRobotTypeEnum
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None,

        /// <summary>
        /// 自动状态
        /// </summary>
        Auto,

        /// <summary>
        /// 手动状态
        /// </summary>
        Manual
    }
}
