/*
 * Holds an app key and its secret as two settable strings.
 */
namespace HistoryRecord.Model.Jsons
{
    public class BaiDuAppKey
    {
        public string appKey { get; set; }
        public string appSecret { get; set; }
    }
}
