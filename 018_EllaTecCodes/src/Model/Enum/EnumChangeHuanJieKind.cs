namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 换环节的方式（ModChangeHuaShuDataByHuanJie_Single.ChangeHuanJieKind 存为 int）
    /// </summary>
    public enum EnumChangeHuanJieKind
    {
        /// <summary>
        /// 正常换环节
        /// </summary>
        Old_ChangeHuanJieKind_Normal = 0,
        /// <summary>
        /// 数据不足时换环节
        /// </summary>
        Old_ChangeHuanJieKind_WhenNoEnoughData = 1,
        /// <summary>
        /// 当前发言错误时换环节
        /// </summary>
        Old_ChangeHuanJieKind_WhenCurrentFaYanErr = 2,
        /// <summary>
        /// 当前回复为空时换环节
        /// </summary>
        Old_ChangeHuanJieKind_WhenCurrentReplyMeansEmpty = 3,
        /// <summary>
        /// 当前回复为有用消息时换环节
        /// </summary>
        Old_ChangeHuanJieKind_WhenCurrentReplyMeansUsefulMsg = 4
    }

    /// <summary>
    /// 换环节后实际的答应类型：JB 按话术脚本答，TG 按推广答
    /// </summary>
    public enum EnumChangeHuanJie2_RealAnswerType
    {
        JB = 1,
        TG = 2
    }
}
