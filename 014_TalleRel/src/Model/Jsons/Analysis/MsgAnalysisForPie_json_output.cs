/*
 * Pairs a count with a type name; TypeName stays null unless assigned.
 */
namespace TalleRel.Model.Jsons.Analysis
{
    public class MsgAnalysisForPie_json_output
    {
        public int Count { get; set; }
        public string TypeName { get; set; }
    }
}
