/*
 * Serializes work through one process-wide monitor: LockFlagEnter and LockFlagExit must be paired
 * on the same thread, while LockFlagTryEnter only waits for the current holder and then releases.
 */
using System.Threading;

namespace ObviNo.Codes.Common
{
    public class LockHistoryClass
    {
        private static object Sql_o = new object();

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
            // A timeout of -1 waits indefinitely, so this blocks until any other holder exits.
            bool isFlag = Monitor.TryEnter(Sql_o, -1);
            if (!isFlag)
            {
                return false;
            }else
            {
                Monitor.Exit(Sql_o);
                return isFlag;
            }
                  
        }
    }
}
