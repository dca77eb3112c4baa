/*
 * Holds two nested helpers: a cache type recording whether a function is group-domain business and
 * its domain list, and a process-wide lock on one private static object, entered and exited
 * through static methods.
 */
using System.Collections.Generic;
using Dapper;
using Newtonsoft.Json;
using System.Data.SQLite;
using System.Windows.Forms;
using Net.HtmlUI;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        public class FunctionGroupDomainCache
        {
            /// <summary>
            /// 功能是不是群组域业务,true-是群组域业务，false-非群组域业务
            /// </summary>
            public bool IsGroupDomain { get; set; }
            /// <summary>
            /// 总得群组域客户列表
            /// </summary>
            public List<string> TotalDomains { get; set; }
        }


        /// <summary>
        /// 锁
        /// </summary>
        public class LockHistoryClass
        {
            /// <summary>
            /// One object shared by every thread; all three methods below lock on it.
            /// </summary>
            private static readonly object lockHistoryObj = new object();

            /// <summary>
            /// 进入操作标志位
            /// </summary>
            public static void LockFlagEnter()
            {
                System.Threading.Monitor.Enter(LockHistoryClass.lockHistoryObj);
            }
            /// <summary>
            /// 退出操作标志位
            /// </summary>
            public static void LockFlagExit()
            {
                // Must run on the thread that called LockFlagEnter, otherwise Monitor.Exit throws
                // SynchronizationLockException.
                System.Threading.Monitor.Exit(LockHistoryClass.lockHistoryObj);
            }
            /// <summary>
            ///  锁住后会放开
            /// </summary>
            /// <returns></returns>
            public static bool LockFlagTryEnter()
            {
                // A timeout of -1 waits without limit, so this blocks until any current holder
                // exits.
                var isgetLock = System.Threading.Monitor.TryEnter(LockHistoryClass.lockHistoryObj, -1);
                if (isgetLock)
                {
                    // Released at once, so the caller only waits for the lock to be free and never
                    // keeps it.
                    System.Threading.Monitor.Exit(LockHistoryClass.lockHistoryObj);
                }
                return isgetLock;
            }
        }
    }
}
