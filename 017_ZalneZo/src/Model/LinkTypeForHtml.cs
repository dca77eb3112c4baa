namespace ZalneZo.Model
{
    /// <summary>
    /// 相关链接
    /// </summary>
    public class LinkTypeForHtml
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public string Refer { get; set; }

        /// <summary>
        /// 访客标题
        /// </summary>
        public string Titile { get; set; }

        /// <summary>
        /// 访客值
        /// </summary>
        public string Value { get; set; }
    }
}
