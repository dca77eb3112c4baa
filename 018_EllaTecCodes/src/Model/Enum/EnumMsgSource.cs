namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// This describes who produced a message or what kind of record it is. It is separate from
    /// EnumMsgType, which holds the content format.
    /// </summary>
    public enum EnumMsgSource
    {
        /// <summary>
        /// 系统
        /// </summary>
        System = 0,
        /// <summary>
        /// 客户信息
        /// </summary>
        Visitor = 1,
        /// <summary>
        /// 坐席信息
        /// </summary>
        Operator = 2,
        /// <summary>
        /// 轨迹信息
        /// </summary>
        Track = 3,
        /// <summary>
        /// 评价
        /// </summary>
        Evaluate = 4,
        /// <summary>
        /// 留电
        /// </summary>
        LeaveTelephone = 5,
        /// <summary>
        /// 留言
        /// </summary>
        LeaveMsg = 6,
        /// <summary>
        /// 客户采集
        /// </summary>
        VisotorInfoCaiji=7,
        /// <summary>
        /// 表单信息
        /// </summary>
        FormSystem = 8,
    }
}
