/*
 * Pairs an item id with a name, both starting empty; BaiduNM_DiaryBookData holds a list of these.
 */
namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_DiaryItemData
    {
        public string itemId { get; set; }
        public string itemName { get; set; }
        public BaiduNM_DiaryItemData()
        {
            itemId =string.Empty;
            itemName = string.Empty;
        }
    }
}
