/*
 * Holds one page of monthly quality data: month totals, the current page's count, its start ticks
 * and action code, its detail records, and a sleeptimeinterval value.
 */
namespace EllaTec.Codes.JsonEntity.BaiduQuality
{
    public class Data
    {
        /// <summary>
        /// Values start at 0x1, so a field of this type left at its default of 0 matches neither ok
        /// nor clean.
        /// </summary>
        public enum ClientSyncBaiduQualityDataCodeEnum
        {
            ok = 0x1,
            clean = 0x2
        }
        public string monthdatadate { get; set; }
        public int monthdatacount { get; set; }
        public int currentpagecount { get; set; }
        public long currentfromticks { get; set; }
        public Data.ClientSyncBaiduQualityDataCodeEnum currentactcodetype { get; set; }
        public int currentdatacount { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public BaiduQualityDetailData[] currentdatainfo { get; set; }
        public int sleeptimeinterval { get; set; }
    }
}
