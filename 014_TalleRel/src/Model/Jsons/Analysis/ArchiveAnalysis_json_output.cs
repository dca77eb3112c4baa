/*
 * Carries a count paired with an hour as a plain, settable data record.
 */
namespace TalleRel.Model.Jsons.Analysis
{
    public class ArchiveAnalysis_json_output
    {
        public int Count { get; set; }
        public int Hour { get; set; }
    }
}
