/*
 * Guards history database access with one static monitor. Callers pair LockFlagEnter with
 * LockFlagExit in try/finally, and any exception from either is logged instead of thrown.
 */
using HistoryRecord.Common;
using System;
using System.Threading;

namespace HistoryRecord.Services
{
    public class LockHistoryClass
    {
        private static object lockObj = new object();

        public static void LockFlagEnter()
        {
            try
            {
                Monitor.Enter(lockObj);
            }
            catch (Exception e)
            {
                Logger.debug("进入历史记录锁异常:", e);
            }
        }

        public static void LockFlagExit()
        {
            try
            {
                Monitor.Exit(lockObj);
            }
            catch (Exception e)
            {
                Logger.debug("退出历史记录锁异常:", e);
            }
        }

        /// <summary>
        /// Waits with no timeout until the lock is free, then releases it at once, so it never
        /// returns holding the lock. A true result means the lock became free; false comes only
        /// from a logged exception.
        /// </summary>
        public static bool LockFlagTryEnter()
        {
            try
            {
                bool entered = Monitor.TryEnter(lockObj, Timeout.Infinite);
                if (entered)
                {
                    Monitor.Exit(lockObj);
                }
                return entered;
            }
            catch (Exception e)
            {
                Logger.debug("尝试进入历史记录锁异常:", e);
                return false;
            }
        }
    }
}
