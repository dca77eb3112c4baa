/// <summary>
/// 锁工具类
/// </summary>
namespace ZenteTo.Common
{
    /// <summary>
    /// Returns one shared object per key, held in WebCache, for callers to lock on.
    /// </summary>
    public class LockUtils
    {
        private readonly static object _Lock = new object();

        public static object GetLockObject(string sKey, int nSecond = -1)
        {
            object o = null;
            // The global lock joins look-up and insert, so concurrent first calls for a key get
            // one object.
            lock (_Lock)
            {
                o = WebCache.Get(string.Format(LockKey.LOCK_PRE, sKey));
                if (o == null)
                {
                    o = new object();
                    bool bForever = nSecond == -1;
                    if (bForever == true)
                    {
                        WebCache.InsertForeverCache(string.Format(LockKey.LOCK_PRE, sKey), o);
                    }
                    else
                    {
                        // Seconds become a fraction, e.g. 90 gives 1.5; after expiry a new object
                        // is made.
                        double minute = (nSecond / 60.0);
                        WebCache.InsertTempCacheAbsolute(string.Format(LockKey.LOCK_PRE, sKey), o, minute);
                    }
                }
            }

            return o;
        }

    }
}
