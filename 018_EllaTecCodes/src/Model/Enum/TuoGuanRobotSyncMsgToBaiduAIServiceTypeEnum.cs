namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 托管机器人同步消息到百度AI服务的类型
    /// </summary>
    public enum TuoGuanRobotSyncMsgToBaiduAIServiceTypeEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 1000,
        /// <summary>
        /// 360
        /// </summary>
        TG360ZNZX = 1001,
        /// <summary>
        /// 落地页
        /// </summary>
        LandPage = 1002,
        /// <summary>
        /// SWT
        /// </summary>
        SWTChat = 1003
    }
}
