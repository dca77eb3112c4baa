/*
 * Pairs an integer count with an hour value, one row of an hourly tally.
 */
namespace ZalneZo
{
    public class OutputAnalysisChatJson
    {
        public int CidCount { get; set; }
        public int Hour { get; set; }

    }
}
