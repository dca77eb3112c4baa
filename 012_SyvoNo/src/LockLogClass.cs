/*
 * Serializes callers through one shared static monitor object, taken and released by paired static
 * calls.
 */
namespace SyvoNo
{
    public class LockLogClass
    {
        /// <summary>
        /// Shared by every method here; each LockFlagEnter must be matched by LockFlagExit on the
        /// same thread.
        /// </summary>
        static object Sql_o;
        static LockLogClass()
        {
            Sql_o = new object();
        }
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
            // Timeout -1 waits without limit; the finally below releases the monitor before
            // returning, so a true result leaves it unheld.
            bool lockFlag=System.Threading.Monitor.TryEnter(Sql_o,-1);//设置锁定
            if (lockFlag)//已锁定
            {
                try
                {
                    return true;
                }
                finally
                {
                    if(lockFlag)
                        System.Threading.Monitor.Exit(Sql_o);
                }
            }
            return false;
        }
    }
}
