/*
 * Pairs an item id with a name, both empty until set, in the same shape as BaiduNM_DiaryItemData.
 */
namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_ItemInfoData
    {
        public string itemId { get; set; }
        public string itemName { get; set; }
        public BaiduNM_ItemInfoData()
        {
            itemId = string.Empty;
            itemName = string.Empty;
        }
    }
}
