/*
 * Holds one product's id, name, cover, price and link, with the strings starting empty and the
 * price at zero.
 */
namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_ProductData
    {
        public string goodsId { get; set; }
        public string goodsName { get; set; }
        public string goodsCover { get; set; }
        /// <summary>
        /// An int, so any price stored here has no fractional part.
        /// </summary>
        public int goodsPrice { get; set; }
        public string goodsUrl { get; set; }
        public BaiduNM_ProductData()
        {
            goodsId = string.Empty;
            goodsName = string.Empty;
            goodsCover = string.Empty;
            goodsPrice = 0;
            goodsUrl = string.Empty;
        }
    }
}
