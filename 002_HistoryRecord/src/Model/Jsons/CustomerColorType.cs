/*
 * Pairs a color index with a name; the index is kept as a string.
 */
namespace HistoryRecord.Model.Jsons
{
    public class CustomerColorType
    {
        public string colorIndex { get; set; }
        public string colorName { get; set; }
    }
}
