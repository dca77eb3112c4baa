namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 域名顾问类型统计对象
    /// </summary>
    public class HistoryChatType
    {
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int JiJiaVisitor { get; set; }
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int JiJiaOperator { get; set; }
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int JiaoHaoVisitor { get; set; }
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int JiaoHaoOperator { get; set; }
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int YiBanVisitor { get; set; }
        /// <summary>
        /// 结果集里的NULL或者空都赋0
        /// </summary>
        public int YiBanOperator { get; set; }
    }
}
