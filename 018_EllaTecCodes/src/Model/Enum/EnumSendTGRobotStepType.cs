namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 推广智能机器人的发送话术步骤类型
    /// </summary>
    public enum EnumSendTGRobotStepType
    {
        /// <summary>
        /// 开场白
        /// </summary>
        KaiChangBai =0,
        /// <summary>
        /// 信息采集车系
        /// </summary>
        XinXiCaiJi =1,
        /// <summary>
        /// 询问电话
        /// </summary>
        GetPhone=2,
        /// <summary>
        /// 获取电话
        /// </summary>
        PhoneObtained = 3,
    }
}
