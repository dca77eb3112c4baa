/*
 * Carries string-valued search filters, including three numbered extension fields; no property has
 * an initial value, so unset filters stay null.
 */
namespace HistoryRecord.Model
{
    public class SearchConditon
    {
        public string SearchKey { get; set; }
        public string Refer { get; set; }
        public string IpFrom { get; set; }
        public string PageUrl { get; set; }
        public string Pingjia { get; set; }
        public string extendfield21 { get; set; }
        public string extendfield22 { get; set; }
        public string extendfield23 { get; set; }
    }
}
