namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 自定义会话颜色对象类型
    /// </summary>
    public class ChatColorCategory
    {
        /// <summary>
        /// 颜色标识
        /// </summary>
        public int colorIndex { get; set; }
        /// <summary>
        /// 标识名称
        /// </summary>
        public string colorName { get; set; }
        /// <summary>
        /// 选项id
        /// </summary>
        public int id { get; set; }
    }
}
