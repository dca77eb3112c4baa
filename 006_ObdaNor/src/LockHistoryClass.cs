/*
 * Wraps one static Monitor lock object in static enter, exit and probe calls, which DaoInitDB uses
 * around database file creation; each Enter needs an Exit on the same thread.
 */
using System.Threading;
using System.Web;

namespace ObdaNor
{
    public class LockHistoryClass
    {
        public static void LockFlagEnter()
        {
            Monitor.Enter(Sql_o);
        }

        public static void LockFlagExit()
        {
            Monitor.Exit(Sql_o);
        }

        public static bool LockFlagTryEnter()
        {
            bool flag = false;
            // A timeout of -1 waits indefinitely, so this blocks until the lock is free and then
            // releases it at once. Monitor is reentrant, so a thread that already holds the lock
            // gets true immediately.
            bool has_lock = Monitor.TryEnter(Sql_o, -1);
            flag = has_lock;
            if (has_lock)
            {
                Monitor.Exit(Sql_o);
            }
            return flag;
        }

        private static object Sql_o = new object();
    }
}
