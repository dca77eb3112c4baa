/*
 * Wraps one shared lock object with Monitor: callers pair LockFlagEnter with LockFlagExit around
 * the guarded work, and LockFlagTryEnter waits until the lock is free.
 */
using System.Web;

namespace ObviNor.Common
{
    public class LockHistoryClass
    {
        #region 锁记录历史锁

        private static object Sql_o = new object();

        public static void LockFlagEnter()
        {
            System.Threading.Monitor.Enter(Sql_o);
        }

        public static void LockFlagExit()
        {
            System.Threading.Monitor.Exit(Sql_o);
        }

        public static bool LockFlagTryEnter()
        {
            // A -1 timeout waits indefinitely, so this always returns true, after acquiring and at
            // once releasing the lock; a thread that already holds it gets true without waiting,
            // since Monitor is reentrant.
            if (System.Threading.Monitor.TryEnter(Sql_o, -1))
            {
                System.Threading.Monitor.Exit(Sql_o);
                return true;
            }
            return false;
        }

        #endregion
    }
}
