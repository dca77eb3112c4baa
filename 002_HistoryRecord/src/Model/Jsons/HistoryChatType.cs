/*
 * Holds six integers, a visitor value and an operator value for each of three prefixes; unset
 * values stay zero.
 */
namespace HistoryRecord.Model.Jsons
{
    public class HistoryChatType
    {
        public int JiJiaVisitor { get; set; }
        public int JiJiaOperator { get; set; }
        public int JiaoHaoVisitor { get; set; }
        public int JiaoHaoOperator { get; set; }
        public int YiBanVisitor { get; set; }
        public int YiBanOperator { get; set; }
    }
}
