/*
 * Keeps one process-wide, thread-safe, in-memory store of LeadsInfo records keyed by SWTVisitID,
 * created lazily on the first access to Instance. Callers can add or replace records, look one up,
 * remove one, or clear them all.
 */
using HistoryRecord.Model.Tecent;
using System;
using System.Collections.Concurrent;

namespace HistoryRecord.Caches {
    public class TecentLeadsCache {
        private static readonly Lazy<TecentLeadsCache> lazy = new Lazy<TecentLeadsCache>(() => new TecentLeadsCache());

        // 公开的静态属性来提供实例
        public static TecentLeadsCache Instance { get { return lazy.Value; } }
        private readonly ConcurrentDictionary<string, LeadsInfo> _dictionary;

        // 私有构造函数，防止外部实例化
        private TecentLeadsCache() {
            _dictionary = new ConcurrentDictionary<string, LeadsInfo>();
        }

        public void AddOrUpdate(LeadsInfo leadsInfo) {
            // Records missing either SWTID or SWTVisitID are dropped without notice, and an
            // existing entry with the same visit id is replaced by the new object.
            if (leadsInfo != null && !string.IsNullOrEmpty(leadsInfo.SWTID) && !string.IsNullOrEmpty(leadsInfo.SWTVisitID)) {
                _dictionary.AddOrUpdate(leadsInfo.SWTVisitID, leadsInfo, (key, oldValue) => leadsInfo);
            }
        }

        /// <summary>
        /// Returns null for an empty id and for an id that is not stored.
        /// </summary>
        public LeadsInfo Get(string swtVisitId) {
            if (string.IsNullOrEmpty(swtVisitId))
                return null;
            LeadsInfo leadsInfo = null;

            if (_dictionary.TryGetValue(swtVisitId, out LeadsInfo leadsInfo2))
                leadsInfo = leadsInfo2;
            return leadsInfo;
        }

        public void ClearCacheAll() {
            try {
                _dictionary.Clear();
            } catch (Exception) {
            }
        }
        public void RemoveOne(string swtVisitId) {
            if (string.IsNullOrEmpty(swtVisitId))
                return;
            // Removing an id that is not stored does nothing.
            if (_dictionary.TryGetValue(swtVisitId, out LeadsInfo leadsInfo)) {
                _dictionary.TryRemove(swtVisitId, out LeadsInfo leadsInfo2);
            }
        }
    }
}
