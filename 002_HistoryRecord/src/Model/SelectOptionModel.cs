/*
 * One option for a selection list: display text, integer value and selected flag.
 */
namespace HistoryRecord.Model
{
    public class SelectOptionModel
    {
        public string text { set; get; }
        public int value { set; get; }
        public bool selected { set; get; }
    }
}
