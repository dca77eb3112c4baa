namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Each sub-code is the main handle code 1011 (EnumMainHandle.Archives) followed by three
    /// digits, for example 1011001 and 1011003.
    /// </summary>
    public enum EnumArchivesHandleSub
    {
        /// <summary>
        /// 咨乐系统后台切换通知
        /// </summary>
        EllaTec = 1011001,
        /// <summary>
        /// 归档收发工具指令
        /// </summary>
        ArchivesExe = 1011003,
    }
}
