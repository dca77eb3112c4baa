using HistoryRecord.Model.Tecent;

namespace HistoryRecord.Caches
{
    /// <summary>
    /// 存储 腾讯推广从腾讯后台 获取回来的字段
    /// </summary>
    public static class TecentLeadsListPageDataCache
    {
        /// <summary>
        /// Shared mutable cache with no locking, so any thread that reads or writes it sees the
        /// same single response.
        /// </summary>
        public static TecenOpenPlatformResponse cacheResponse = null;

    }
}
