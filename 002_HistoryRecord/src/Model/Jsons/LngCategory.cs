/*
 * Pairs a code with a name, both stored as plain strings.
 */
namespace HistoryRecord.Model.Jsons
{
    public class LngCategory
    {
        public string code { get; set; }
        public string name { get; set; }
    }
}
