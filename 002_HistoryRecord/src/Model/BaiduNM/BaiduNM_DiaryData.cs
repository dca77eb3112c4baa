/*
 * Holds one diary entry's id, text, image and link; the constructor sets all four strings to empty
 * so none starts as null.
 */
namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_DiaryData
    {
        public string diaryId { get; set; }
        public string discription { get; set; }
        public string img { get; set; }
        public string diaryUrl { get; set; }
        public BaiduNM_DiaryData()
        {
            diaryId = string.Empty;
            discription = string.Empty;
            img = string.Empty;
            diaryUrl = string.Empty;
        }
    }
}
