/*
 * Guards shared work with one process-wide lock object, entered and exited by separate calls, so
 * each LockFlagEnter needs a matching LockFlagExit on the same thread.
 */
using System.Threading;
using System.Windows.Forms;
using Net.HtmlUI;

namespace TalleRel.Common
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
            bool returnvalue = false;
            // A timeout of -1 waits indefinitely, so this blocks until the lock is free, then
            // releases it at once.
            if (Monitor.TryEnter(Sql_o, -1))
            {
                returnvalue = true;
                Monitor.Exit(Sql_o);
            }
            return returnvalue;
        }
    }
}
