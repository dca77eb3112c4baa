/*
 * Carries one record of address-related fields, all public and settable with no validation; only
 * IP1 and IP2 are numeric.
 */
namespace HistoryRecord.Model.Jsons
{
    public class IPItem
    {
        public string ID { get; set; }
        /// <summary>
        /// Held as long, while IP3 and IP4 stay strings; it defaults to zero when unset.
        /// </summary>
        public long IP1 { get; set; }
        public long IP2 { get; set; }
        public string IPFrom1 { get; set; }
        public string IPFrom2 { get; set; }
        public string Tick { get; set; }
        public string State { get; set; }
        public string Lng { get; set; }
        public string IP3 { get; set; }
        public string IP4 { get; set; }
        public string OName { get; set; }
        public string JTime { get; set; }
        public string OIP { get; set; }
        public string OIPFrom { get; set; }
    }
}
