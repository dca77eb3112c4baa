/*
 * Wraps one process-wide monitor object that serializes creation of database files. LockFlagEnter
 * and LockFlagExit must be paired on the same thread.
 */
using System.Runtime.CompilerServices;
using System.Threading;
namespace IxreDor.Common
{
    public class LockHistoryClass
    {
        private static object Sql_o = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagEnter()
        {
            Monitor.Enter(Sql_o);//锁定  
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagExit()
        {
            Monitor.Exit(Sql_o);//释放  
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LockFlagTryEnter()
        {
            // A timeout of -1 waits indefinitely, so this blocks until the lock is free, then
            // releases it at once and returns true.
            bool empty = Monitor.TryEnter(Sql_o, -1);//当前是否锁定  
            if (empty)
            {
                Monitor.Exit(Sql_o);
            }
            return empty;
        }
    }
}
