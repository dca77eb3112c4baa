/*
 * Holds one item's ID and name, and the constructor sets both to empty strings so that a new
 * instance never carries null for either.
 */
namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_CouponItemData
    {
        public BaiduNM_CouponItemData()
        {
            this.itemId = string.Empty;

            this.itemName = string.Empty;
        }
        /// <summary>
        /// 商品ID
        /// </summary>
        public string itemId { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string itemName { get; set; }
    }
}
