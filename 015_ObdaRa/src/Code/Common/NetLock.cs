/*
 * Hands out per-key lock objects kept in NetCache under "ObdaRa_NetLock_" plus the caller's key,
 * so callers using the same key share one instance. Each method first looks the key up under the
 * shared reader lock. Only on a miss does it take the writer lock, look again, and then create and
 * store a new instance. GetLockObject returns a plain object for lock statements, while
 * GetLockSqliteDB returns a ReaderWriterLock. Exceptions inside either method are caught, and
 * whatever value was found so far is returned.
 */
using EllaTec.Codes;
using System.Web;
using System.Threading;
using System.Runtime.CompilerServices;

namespace ObdaRa.Code.Common
{
    /// <summary>
    /// 线程锁
    /// </summary>
    public class NetLock
    {
        /// <summary>
        /// Guards the check-then-insert on the cache for every key and is shared by both methods,
        /// so lookups for different keys contend on this one lock.
        /// </summary>
        static ReaderWriterLock _Lock;

        static NetLock()
        {
            _Lock=new ReaderWriterLock();
        }

        /// <summary>
        /// 获取锁
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetLockObject(string sKey, int nSecond=-1)
        {
            object lockObj=null;
            try
            {
                try
                {
                    // A timeout of -1 waits for the reader lock without limit.
                    _Lock.AcquireReaderLock(-1);

                    lockObj=NetCache.Get(string.Format("ObdaRa_NetLock_{0}", sKey));
                }
                catch { }
                finally
                {
                    try
                    {
                        _Lock.ReleaseReaderLock();
                    }
                    catch { }
                }

                if(lockObj==null)
                {
                    try
                    {
                        _Lock.AcquireWriterLock(-1);

                        // This second lookup under the writer lock is needed because another
                        // thread may have inserted the object between the reader lock's release
                        // and the writer lock's acquisition. Without it, two callers could get
                        // different objects for one key.
                        lockObj=NetCache.Get(string.Format("ObdaRa_NetLock_{0}", sKey));
                        if(lockObj==null)
                        {
                            lockObj=new object();
                            // The default of -1 stores the object with no expiry. Any other value
                            // is a lifetime in seconds, converted to minutes; for example, 90
                            // becomes 1.5.
                            if(nSecond==-1)
                            {
                                NetCache.InsertForeverCache(string.Format("ObdaRa_NetLock_{0}", sKey), lockObj);
                            }
                            else
                            {
                                double minute=0.0;
                                minute=BelnoRix.ToDouble(nSecond)/60.0;
                                NetCache.InsertTempCacheAbsolute(string.Format("ObdaRa_NetLock_{0}", sKey), lockObj, minute);
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            _Lock.ReleaseWriterLock();
                        }
                        catch { }
                    }
                }

                // Because the exceptions above are caught, this can be null if the lookups and the
                // insert did not complete.
                return lockObj;
            }
            catch
            {
                return lockObj;
            }


        }

        /// <summary>
        /// 获取锁
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReaderWriterLock GetLockSqliteDB(string sKey,int nSecond=-1)
        {
            ReaderWriterLock lockObj=null;
            try
            {
                try
                {
                    _Lock.AcquireReaderLock(-1);

                    object obj=NetCache.Get(string.Format("ObdaRa_NetLock_{0}", sKey));
                    if(obj!=null)
                    {
                        // An entry under this key that is not a ReaderWriterLock, such as one made
                        // by GetLockObject with the same key, gives null here. In that case a new
                        // ReaderWriterLock is created and stored below.
                        lockObj=obj as ReaderWriterLock;
                    }
                }
                catch { }
                finally
                {
                    try
                    {
                        _Lock.ReleaseReaderLock();
                    }
                    catch { }
                }

                if(lockObj==null)
                {
                    try
                    {
                        _Lock.AcquireWriterLock(-1);

                        object obj=NetCache.Get(string.Format("ObdaRa_NetLock_{0}", sKey));
                        if(obj!=null)
                        {
                            lockObj=obj as ReaderWriterLock;
                        }

                        if(lockObj==null)
                        {
                            lockObj=new ReaderWriterLock();
                            // Expiry follows the same rule as GetLockObject: -1 means no expiry,
                            // and other values are seconds divided by 60 into minutes.
                            if(nSecond==-1)
                            {
                                NetCache.InsertForeverCache(string.Format("ObdaRa_NetLock_{0}", sKey), lockObj);
                            }
                            else
                            {
                                double minute=0.0;
                                minute=BelnoRix.ToDouble(nSecond)/60.0;
                                NetCache.InsertTempCacheAbsolute(string.Format("ObdaRa_NetLock_{0}", sKey), lockObj, minute);
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            _Lock.ReleaseWriterLock();
                        }
                        catch { }
                    }
                }

                return lockObj;
            }
            catch
            {
                return lockObj;
            }


        }
    }
}
