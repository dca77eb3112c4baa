namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 左侧会员查询 - 会员颜色记录
    /// </summary>
    public class CustomerColorType
    {
        /// <summary>
        /// 会员自定义标识
        /// </summary>
        public string colorIndex { get; set; }
        /// <summary>
        /// 会员自定义标识名称
        /// </summary>
        public string colorName { get; set; }
    }
}
