namespace HistoryRecord.Model
{
    /// <summary>
    /// 返回结果基类
    /// </summary>
    public class ReturnValueBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public object data { get; set; }
    }
}
