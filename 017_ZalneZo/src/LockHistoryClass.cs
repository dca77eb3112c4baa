/*
 * Process-wide lock on one static object. LockFlagEnter and LockFlagExit bracket a critical
 * section and must be paired on the same thread, while LockFlagTryEnter waits until the lock is
 * free and then releases it at once.
 */
namespace ZalneZo
{
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class LockHistoryClass
    {
        private static object Sql_o = new object();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool LockFlagTryEnter()
        {
            // A timeout of -1 waits without limit. Monitor is reentrant, so a thread already
            // holding the lock gets true immediately.
            bool result = Monitor.TryEnter(Sql_o, -1);
            if (result)
            {
                Monitor.Exit(Sql_o);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagEnter()
        {
            Monitor.Enter(Sql_o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LockFlagExit()
        {
            Monitor.Exit(Sql_o);
        }
    }
}
