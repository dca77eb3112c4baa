/*
 * Wraps one shared ASP.NET object cache behind static helpers for reading, inserting, listing and
 * removing entries. The static constructor picks the cache once, and every public method then
 * wraps its work in a catch that swallows failures, returning null, a default or nothing. Inserts
 * go through three private initialisers: temporary entries with sliding or absolute expiry, and
 * forever entries with no expiry and high priority. The public insert overloads chain down to the
 * fullest overload, filling in a null dependency and Normal priority, and skip null values before
 * reaching an initialiser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Caching;
using System.Text.RegularExpressions;
using System.Web;


namespace ZenteTo.Common
{
    /// <summary>
    /// 网站Cache相关的操作
    /// </summary>
    public class WebCache
    {

        #region 一些基础数据

        /// <summary>
        /// 一天
        /// </summary>
        public static readonly int DayFactor = 17280;

        /// <summary>
        /// 一小时
        /// </summary>
        public static readonly int HourFactor = 720;

        /// <summary>
        /// 一分钟
        /// </summary>
        public static readonly int MinuteFactor = 12;

        /// <summary>
        /// 一秒钟
        /// </summary>
        public static readonly double SecondFactor = 0.2;

        /// <summary>
        /// 注入Cache系统
        /// </summary>
        private static readonly System.Web.Caching.Cache _cache;

        #endregion

        #region WebCache构造函数

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private WebCache()
        {
        }

        /// <summary>
        /// 静态构造函数
        /// 得到HttpRuntimeCache独立Cache系统，如果是Web应用程序，则直接传递HttpContext的Cache
        /// </summary>
        static WebCache()
        {
            // The static constructor runs once, before first use of the class; if it fails here,
            // _cache stays null and every later call ends in its own catch block.
            try
            {
                // HttpContext.Current is null outside a request, for example on a background
                // thread or at startup, so the runtime cache is used there instead.
                HttpContext currentContext = HttpContext.Current;

                if (currentContext != null)
                    _cache = currentContext.Cache;
                else
                    _cache = HttpRuntime.Cache;
            }
            catch { }
        }

        #endregion

        #region Cache总控Factor

        /// <summary>
        /// Cache总控
        /// </summary>
        private static int Factor = 1;

        /// <summary>
        /// 重置Cache Factor
        /// </summary>
        /// <param name="cacheFactor">Cache总控</param>
        public static void ReSetFactor(int cacheFactor)
        {
            try
            {
                // Replaces the shared value for every caller, since Factor is static and has no
                // lock around it.
                Factor = cacheFactor;
            }
            catch { }
        }

        /// <summary>
        /// Second计算总控因子
        /// </summary>
        /// <param name="seconds">将要缓存的秒数</param>
        /// <returns></returns>
        public static int SecondFactorCalculate(int seconds)
        {
            try
            {
                // Math.Round uses banker's rounding by default: 13 seconds gives 2.6 and rounds to
                // 3, 10 gives exactly 2, and 12 gives 2.4, which rounds to 2.
                return Convert.ToInt32(Math.Round(seconds * SecondFactor));
            }
            catch
            {
                // Reached only if the conversion throws.
                return 0;
            }
        }

        #endregion

        #region 清空Cache

        /// <summary>
        /// 获得当前Cache中所有的Key
        /// </summary>
        /// <returns></returns>
        public static ArrayList GetCacheKeys()
        {
            // Returns an empty list for an empty cache and null if enumeration fails, so callers
            // must handle both.
            try
            {
                ArrayList keys = new ArrayList();
                // The keys are copied into a new list, so the result does not change when entries
                // later expire or are removed.
                IDictionaryEnumerator CacheEnum = _cache.GetEnumerator();

                while (CacheEnum.MoveNext())
                    keys.Add(CacheEnum.Key);

                return keys;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region GET方法

        /// <summary>
        /// 获取不同类型的数据，返回值需要强制转换
        /// </summary>
        /// <param name="key">键建</param>
        /// <returns>返回Cache存储的对象</returns>
        public static object Get(string key)
        {
            try
            {
                // The cache indexer returns null for a key that is absent or expired. A null key
                // throws, and the catch turns that into null as well.
                return _cache[key];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取List类型的Cache数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">键建</param>
        /// <returns>返回Cache存储的List对象</returns>
        public static List<T> GetList<T>(string key) where T : new()
        {
            try
            {
                object obj = Get(key);
                // A stored value that is not a List<T> throws InvalidCastException, and the catch
                // returns null, so a miss and a type mismatch look the same to the caller.
                return (obj != null) ? (List<T>)obj : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取Model类型的Cache数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">键建</param>
        /// <returns>返回Cache存储的Model对象</returns>
        public static T GetModel<T>(string key) where T : new()
        {
            try
            {
                object obj = Get(key);
                // For a reference type, a missing key casts to null and is returned as null. For a
                // value type, unboxing null throws, so the catch returns a new T instead; a
                // missing int key gives 0.
                return (T)obj;
            }
            catch
            {
                // Also used when the stored object has a different type, so the caller gets a
                // fresh instance rather than an error.
                return Activator.CreateInstance<T>();
            }
        }

        #endregion

        #region 临时缓存（相对到期策略）

        /// <summary>
        /// 以相对到期策略插入缓存
        /// 插入临时缓存，如果传入的时间不大于0，则缓存10分钟
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        public static void InsertTempCacheRelative(string key, object obj, double minute)
        {
            try
            {
                // Passes a null dependency and reaches the five-argument overload through the
                // dependency overload, which adds Normal priority.
                InsertTempCacheRelative(key, obj, minute, (CacheDependency)null);
            }
            catch
            { }
        }

        /// <summary>
        /// 以相对到期策略插入缓存
        /// 插入临时缓存，如果传入的时间不大于0，则缓存10分钟
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        /// <param name="priority">缓存数据优先级</param>
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheItemPriority priority)
        {
            try
            {
                // Skips the dependency-only overload and goes straight to the full one with the
                // caller's priority.
                InsertTempCacheRelative(key, obj, minute, (CacheDependency)null, priority);
            }
            catch
            { }
        }

        /// <summary>
        /// 以相对到期策略插入缓存
        /// 插入临时缓存，如果传入的时间不大于0，则缓存10分钟
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        /// <param name="dep">缓存数据依赖</param>
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheDependency dep)
        {
            try
            {
                // Normal priority is the default for every relative insert that does not name one.
                InsertTempCacheRelative(key, obj, minute, dep, CacheItemPriority.Normal);
            }
            catch
            { }
        }

        /// <summary>
        /// 以相对到期策略插入缓存
        /// 插入临时缓存，如果传入的时间不大于0，则缓存10分钟
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        /// <param name="dep">缓存数据依赖</param>
        /// <param name="priority">缓存数据优先级</param>
        public static void InsertTempCacheRelative(string key, object obj, double minute, CacheDependency dep, CacheItemPriority priority)
        {
            try
            {
                // Null values are dropped silently here; Cache.Insert would reject a null value.
                if (obj != null)
                {
                    InitTempCacheRelative(key, obj, minute, dep, priority);
                }
            }
            catch
            { }
        }

        #endregion

        #region 临时缓存（绝对到期策略）

        /// <summary>
        /// 以绝对到期策略插入缓存
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        public static void InsertTempCacheAbsolute(string key, object obj, double minute)
        {
            try
            {
                if (obj != null)
                {
                    // Unlike the relative path, the minutes are not adjusted, so zero or a
                    // negative value gives an expiry time at or before now.
                    InitTempCacheAbsolute(key, obj, minute, null, CacheItemPriority.Normal);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 以绝对到期策略插入缓存
        /// </summary>
        /// <param name="key">键建</param>
        /// <param name="obj">对象</param>
        /// <param name="minute">分钟</param>
        /// <param name="dep">缓存数据依赖</param>
        /// <param name="priority">缓存数据优先级</param>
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
            { }
        }

        #endregion

        #region 永久数据缓存(强刷新方式)

        /// <summary>
        /// 插入永久缓存，系统强刷机制
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="obj">值</param>
        public static void InsertForeverCache(string key, object obj)
        {
            try
            {
                // Forever entries default to no dependency; the priority is fixed to High further
                // down.
                InsertForeverCache(key, obj, null);
            }
            catch
            { }
        }

        /// <summary>
        /// 插入永久缓存，系统强刷机制
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="obj">值</param>
        /// <param name="dep">缓存依赖</param>
        public static void InsertForeverCache(string key, object obj, CacheDependency dep)
        {
            try
            {
                if (obj != null)
                {
                    // High priority makes the entry less likely to be dropped under memory
                    // pressure than Normal entries, though it can still be evicted.
                    InitForeverCache(key, obj, dep, CacheItemPriority.High);
                }
            }
            catch
            { }
        }

        #endregion

        #region 删除缓存

        /// <summary>
        /// 清空所有缓存
        /// </summary>
        public static void Clear()
        {
            try
            {
                // Keys are collected first and removed in a second loop, so the cache is not
                // changed while this enumerator is still walking it.
                IDictionaryEnumerator CacheEnum = _cache.GetEnumerator();
                ArrayList al = new ArrayList();

                while (CacheEnum.MoveNext())
                {
                    al.Add(CacheEnum.Key);
                }

                // Each key is cast to string; every key stored through this class is a string,
                // since all inserts cast the key to string.
                foreach (string key in al)
                {
                    _cache.Remove(key);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 根据正则表达式清空的相关缓存，此方法影响性能
        /// </summary>
        /// <param name="pattern">正则表达</param>
        public static void RemoveByPattern(string pattern)
        {
            try
            {
                IDictionaryEnumerator CacheEnum = _cache.GetEnumerator();
                // IsMatch finds the pattern anywhere in the key unless it is anchored. With
                // IgnoreCase, "^user_" removes "user_1" and "USER_2" but not "old_user_3". An
                // invalid pattern throws, and the catch removes nothing.
                Regex r = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

                while (CacheEnum.MoveNext())
                {
                    // The regex is built and compiled again on every call, and each key in the
                    // cache is tested, which is the performance cost the summary warns about.
                    if (r.IsMatch(CacheEnum.Key.ToString()))
                        _cache.Remove(CacheEnum.Key.ToString());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 根据键建删除缓存数据
        /// </summary>
        /// <param name="key">键</param>
        public static void Remove(string key)
        {
            try
            {
                // Removing a key that is absent has no effect. Removing a forever entry reports
                // the reason Removed, so its callback does not add it back.
                _cache.Remove(key);
            }
            catch
            {
            }
        }

        #endregion

        #region 缓存回调方法以及缓存方法

        #region 初始化永久缓存

        /// <summary>
        /// 缓存初始化, 永久缓存
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="CacheModel">实体</param>
        /// <param name="dep">依赖</param>
        /// <param name="priority">优先级</param>
        private static void InitForeverCache(object key, object CacheModel, object dep, CacheItemPriority priority)
        {
            try
            {
                // With no absolute or sliding expiry, the entry leaves the cache only when it is
                // removed, replaced, its dependency changes or memory runs low. Each case calls
                // RefreshForeverCacheCallback with its reason.
                _cache.Insert(
                    (string)key,
                    CacheModel,
                    (CacheDependency)dep,
                    Cache.NoAbsoluteExpiration, //绝对过期时间
                    Cache.NoSlidingExpiration,
                    priority,
                    new CacheItemRemovedCallback(RefreshForeverCacheCallback)
                    );
            }
            catch
            { }
        }

        /// <summary>
        /// CacheItemRemovedCallback 永久缓存回调函数
        /// 说明：CacheItemRemovedReason枚举提供了缓存项失效的原因，借助它知道这是因缓存数据过期而被移除的还是人为移除的。过期时以原键和原实体重新缓存
        /// </summary>
        /// <param name="key">缓存键</param>
        /// <param name="CacheModel">缓存实体</param>
        /// <param name="reason">缓存失效原因</param>
        private static void RefreshForeverCacheCallback(object key, object CacheModel, CacheItemRemovedReason reason)
        {
            // Runs after the item has already left the cache, with the old key and value.
            try
            {
                // Only Expired restores the entry. Removed, which also fires when Insert replaces
                // an existing key, leaves it gone, and so do Underused and DependencyChanged,
                // which match neither branch.
                if (reason == CacheItemRemovedReason.Expired)
                {
                    // The entry is re-inserted without its original dependency and always with
                    // High priority, whatever priority it was first given.
                    InitForeverCache(key, CacheModel, null, CacheItemPriority.High); //重新缓存
                }
                else if (reason == CacheItemRemovedReason.Removed)
                {
                    //Removed, don't refresh 如果是人工清除的就不再刷新了。
                }
            }
            catch
            { }
        }

        #endregion

        #region 初始化临时缓存

        /// <summary>
        /// 缓存初始化方法，临时缓存
        /// 使用相对于当前时间的过期策略，即自上次访问的时间起，经过指定时长后移除该项；持续访问该资源，则永不过期
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="CacheModel">实体</param>
        /// <param name="TempTime">分钟</param>
        /// <param name="dep">依赖</param>
        /// <param name="priority">优先级</param>
        private static void InitTempCacheRelative(object key, object CacheModel, double TempTime, object dep, CacheItemPriority priority)
        {
            // Sliding expiry resets its timer on each access, so an entry read often enough never
            // expires.
            try
            {
                // Zero or negative input becomes 10 minutes: 0 gives a 10-minute window, while 2.5
                // stays 2.5 minutes.
                if (TempTime <= 0)
                    TempTime = 10;

                // Sliding expiry requires NoAbsoluteExpiration; the cache rejects a call that sets
                // both.
                _cache.Insert(
                    (string)key,
                    CacheModel,
                    (CacheDependency)dep,
                    System.Web.Caching.Cache.NoAbsoluteExpiration,
                    System.TimeSpan.FromMinutes(TempTime),
                    priority,
                    new CacheItemRemovedCallback(RefreshTempCacheCallback)
                    );
            }
            catch
            { }
        }

        /// <summary>
        /// 缓存初始化方法，临时缓存
        /// 使用相对于一个未来指定时间点A的过期策略，即在指定时间点A后，移除该项；该策略不支持Sliding Expiration类过期模式的启用
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="CacheModel">实体</param>
        /// <param name="TempTime">分钟</param>
        /// <param name="dep">依赖</param>
        /// <param name="priority">优先级</param>
        private static void InitTempCacheAbsolute(object key, object CacheModel, double TempTime, object dep, CacheItemPriority priority)
        {
            try
            {
                // The absolute time is taken from the local clock at insert, so 30 minutes now
                // means removal at now plus 30 whether or not the entry is read. The callback body
                // is empty, so these entries are not re-added after removal.
                _cache.Insert(
                    (string)key,
                    CacheModel,
                    (CacheDependency)dep,
                    System.DateTime.Now.AddMinutes(TempTime),
                    System.TimeSpan.Zero, //移除设置为 Zero
                    priority,
                    new CacheItemRemovedCallback(RefreshTempCacheCallback)
                    );
            }
            catch
            { }
        }

        /// <summary>
        /// CacheItemRemovedCallback 临时缓存回调
        /// </summary>
        /// <param name="key">缓存键</param>
        /// <param name="CacheModel">缓存实体</param>
        /// <param name="reason">缓存失效原因</param>
        private static void RefreshTempCacheCallback(object key, object CacheModel, CacheItemRemovedReason reason)
        {
        }

        #endregion

        #endregion

    }
}
