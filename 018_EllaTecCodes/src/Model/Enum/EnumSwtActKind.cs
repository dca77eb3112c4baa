namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The account states are numbered 1 to 4. Zero is not a valid state.
    /// </summary>
    public enum EnumSwtActKind
    {
        //账号状态[1:联机 2:忙碌 3:暂离 4:退出]
        /// <summary>
        /// 联机
        /// </summary>
        OnLine=1,
        /// <summary>
        /// 忙碌
        /// </summary>
        Busy=2,
        ///暂离
        Leave=3,
        ///退出
        LoginOut=4
    }
}
