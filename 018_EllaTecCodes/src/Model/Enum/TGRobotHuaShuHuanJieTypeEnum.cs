namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 机器人话术环节类型
    /// </summary>
    public enum TGRobotHuaShuHuanJieTypeEnum
    {
        /// <summary>
        /// 1索取资料
        /// </summary>
        GetInfo = 1,

        /// <summary>
        /// 2索取手机
        /// </summary>
        GetPhone = 2,

        /// <summary>
        /// 3索要到手机停顿
        /// </summary>
        PhoneObtained = 3
    }
}
