/*
 * Wraps the ASP.NET application cache in static helpers that store, read and evict objects under
 * string keys. The static constructor picks the cache once, and every other method goes through
 * that shared _cache reference, swallowing any exception and falling back to null, zero, a new
 * instance or no action. Insert overloads pass through null checks into three private Init
 * methods: sliding-expiry and absolute-expiry temp entries, whose removal callback does nothing,
 * and forever entries, whose callback puts the item back when it expires or is removed. Read
 * helpers cast the stored object to the type the caller asks for.
 */
namespace ObdaRa.Code.Common
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Caching;

    public class NetCache
    {
        /// <summary>
        /// Duration scale factors, each derived from the one below: MinuteFactor is 60 ×
        /// SecondFactor (60 × 0.2 = 12), HourFactor is 60 × MinuteFactor (720), and DayFactor is 24
        /// × HourFactor (17280).
        /// </summary>
        public static readonly int DayFactor;
        public static readonly int HourFactor;
        public static readonly int MinuteFactor;
        public static readonly double SecondFactor;
        /// <summary>
        /// Set once by the static constructor. If that assignment fails, it stays null, and each
        /// method's catch turns the resulting exception into its fallback result.
        /// </summary>
        private static readonly System.Web.Caching.Cache _cache;
        /// <summary>
        /// Starts at 1 and holds whatever value ReSetFactor last stored, shared by every caller in
        /// the application domain.
        /// </summary>
        private static int Factor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static NetCache()
        {
            SecondFactor = 0.2;
            MinuteFactor = 12;
            HourFactor = 720;
            DayFactor = 0x4380;
            Factor = 1;
            try
            {
                // HttpContext.Current is null outside a request, for example on a background
                // thread, so HttpRuntime.Cache is used there instead.
                HttpContext context = HttpContext.Current;
                if (context != null)
                {
                    _cache = context.Cache;
                }
                else
                {
                    _cache = HttpRuntime.Cache;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// All members are static, so the private constructor only stops instances from being
        /// created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private NetCache()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReSetFactor(int cacheFactor)
        {
            try
            {
                Factor = cacheFactor;
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int SecondFactorCalculate(int seconds)
        {
            try
            {
                // The int is multiplied by the double factor and rounded to the nearest whole
                // number: 30 seconds gives 6, and 7 seconds gives 1.4, which rounds to 1.
                return Convert.ToInt32(Math.Round((double)(seconds * SecondFactor)));
            }
            catch
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayList GetCacheKeys()
        {
            try
            {
                ArrayList list = new ArrayList();
                IDictionaryEnumerator enumerator = _cache.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    list.Add(enumerator.Key);
                }
                return list;
            }
            catch
            {
                // Null here means enumeration failed, for instance because _cache was never set.
                // An empty cache instead yields an empty list.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Get(string key)
        {
            try
            {
                // A key that is not in the cache gives null.
                return _cache[key];
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.Generic.List<T> GetList<T>(string key) where T: new()
        {
            try
            {
                // A missing entry casts to null. A stored object of any other type throws
                // InvalidCastException, which the catch turns into null as well.
                return (System.Collections.Generic.List<T>)Get(key);
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetModel<T>(string key) where T: new()
        {
            try
            {
                // When T is a reference type, a missing entry comes back as null. When T is a
                // value type, unboxing null throws, so the caller gets a new T, for example 0 for
                // int.
                return (T)Get(key);
            }
            catch
            {
                return Activator.CreateInstance<T>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheRelative(string key, object obj, double minute)
        {
            try
            {
                // Chain of overloads: this one adds a null dependency, the next adds Normal
                // priority, and the five-argument overload checks obj before inserting.
                InsertTempCacheRelative(key, obj, minute, (CacheDependency)null);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheItemPriority priority)
        {
            try
            {
                InsertTempCacheRelative(key, obj, minute, null, priority);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheDependency dep)
        {
            try
            {
                InsertTempCacheRelative(key, obj, minute, dep, CacheItemPriority.Normal);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheDependency dep, CacheItemPriority priority)
        {
            try
            {
                // A null object is silently skipped, so no entry is created and any existing entry
                // under the same key is left in place.
                if (obj != null)
                {
                    InitTempCacheRelative(key, obj, minute, dep, priority);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheAbsolute(string key, object obj, double minute)
        {
            try
            {
                if (obj != null)
                {
                    // Expiry is a fixed point measured from the current local time. Unlike the
                    // sliding version, there is no default for a zero or negative minute count.
                    InitTempCacheAbsolute(key, obj, minute, null, CacheItemPriority.Normal);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTempCacheAbsolute(string key, object obj, double minute, CacheDependency dep, CacheItemPriority priority)
        {
            try
            {
                if (obj != null)
                {
                    InitTempCacheAbsolute(key, obj, minute, dep, priority);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertForeverCache(string key, object obj)
        {
            try
            {
                InsertForeverCache(key, obj, null);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertForeverCache(string key, object obj, CacheDependency dep)
        {
            try
            {
                if (obj != null)
                {
                    // High priority makes the cache less eager to drop these entries under memory
                    // pressure than Normal-priority temp entries.
                    InitForeverCache(key, obj, dep, CacheItemPriority.High);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            try
            {
                IDictionaryEnumerator enumerator = _cache.GetEnumerator();
                // Keys are copied into a list first, so every Remove happens after enumeration of
                // the cache has finished.
                ArrayList list = new ArrayList();
                while (enumerator.MoveNext())
                {
                    list.Add(enumerator.Key);
                }
                foreach (string str in list)
                {
                    _cache.Remove(str);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveByPattern(string pattern)
        {
            try
            {
                IDictionaryEnumerator enumerator = _cache.GetEnumerator();
                // A new compiled Regex is built on every call. Keys are matched without regard to
                // case, and Singleline lets '.' also match newline characters.
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
                while (enumerator.MoveNext())
                {
                    if (regex.IsMatch(enumerator.Key.ToString()))
                    {
                        _cache.Remove(enumerator.Key.ToString());
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Remove(string key)
        {
            try
            {
                _cache.Remove(key);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitForeverCache(object key, object CacheModel, object dep, CacheItemPriority priority)
        {
            try
            {
                // With neither absolute nor sliding expiry, the item leaves the cache only through
                // its dependency, memory pressure or removal. Insert replaces any item already
                // stored under the key.
                _cache.Insert((string)key, CacheModel, (System.Web.Caching.CacheDependency)dep, System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, priority, new CacheItemRemovedCallback(NetCache.RefreshForeverCacheCallback));
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshForeverCacheCallback(object key, object CacheModel, CacheItemRemovedReason reason)
        {
            try
            {
                // Only Expired and Removed cause a re-insert, with the same key and value but no
                // dependency and High priority. Items dropped for Underused or DependencyChanged
                // are not put back.
                if ((reason == CacheItemRemovedReason.Expired) || (reason == CacheItemRemovedReason.Removed))
                {
                    InitForeverCache(key, CacheModel, null, CacheItemPriority.High);
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitTempCacheRelative(object key, object CacheModel, double TempTime, object dep, CacheItemPriority priority)
        {
            try
            {
                // A zero or negative minute count becomes 10, so Insert always gets a positive
                // sliding window, which each access to the item restarts.
                if (TempTime <= 0.0)
                {
                    TempTime = 10.0;
                }
                _cache.Insert((string)key, CacheModel, (System.Web.Caching.CacheDependency)dep, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(TempTime), priority, new CacheItemRemovedCallback(NetCache.RefreshTempCacheCallback));
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitTempCacheAbsolute(object key, object CacheModel, double TempTime, object dep, CacheItemPriority priority)
        {
            try
            {
                _cache.Insert((string)key, CacheModel, (System.Web.Caching.CacheDependency)dep, DateTime.Now.AddMinutes(TempTime), System.Web.Caching.Cache.NoSlidingExpiration, priority, new CacheItemRemovedCallback(NetCache.RefreshTempCacheCallback));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing, so temp entries stay gone once they expire or are removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshTempCacheCallback(object key, object CacheModel, CacheItemRemovedReason reason)
        {
        }
    }
}
