/*
 * Holds one diary book record with its ids, links, diaries and attached items; the constructor
 * gives every string and list an empty value rather than null.
 */
using System.Collections.Generic;

namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_DiaryBookData
    {
        public string diaryBookId { get; set; }
        public string imgBefore { get; set; }
        public string diaryBookUrl { get; set; }
        public List<BaiduNM_DiaryData> diaryList { get; set; }
        public List<BaiduNM_DiaryItemData> items { get; set; }
        public string itemNames { get; set; }
        /// <summary>
        /// Set on its own rather than computed from diaryList, and starts at zero.
        /// </summary>
        public int diaryCount { get; set; }
        public BaiduNM_DiaryBookData()
        {
            diaryBookId = string.Empty;
            imgBefore = string.Empty;
            diaryBookUrl = string.Empty;
            diaryList = new List<BaiduNM_DiaryData>();
            items = new List<BaiduNM_DiaryItemData>();
            itemNames = string.Empty;
            diaryCount = 0;
        }
    }
}
