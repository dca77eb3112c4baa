namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 话术剧本执行状态
    /// </summary>
    public enum HuaShuStateEnum
    {
        /// <summary>
        /// 默认值，没有被打断过的业务支持
        /// </summary>
        Normal =0,
        /// <summary>
        /// 从中断点开始
        /// 目前表示没有多轮机器人被人工打断过的情况
        /// </summary>
        Pause =1
    }
}
