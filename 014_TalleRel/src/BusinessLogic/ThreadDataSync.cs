/*
 * Runs one background synchronization pass: StartThread sets the static flags and starts a thread
 * on ThreadInter, which may wait, calls Sync, then idles about two seconds while polling the exit
 * flag. The flags and thread are static, so Start, Stop and Exit on any instance act on the one
 * shared thread.
 */
namespace TalleRel.BusinessLogic
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class ThreadDataSync
    {
        private ReaderWriterLock m_Lock;
        private List<string> m_SystemMission;
        /// <summary>
        /// Assigned only by StartThread; Exit aborts whatever thread it holds.
        /// </summary>
        private static Thread m_Thread;
        private static bool m_IsStart;
        private static bool m_IsExit;

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 启动后台线程
        /// </summary>
        public static void StartThread()
        {
            m_IsStart = true;
            m_IsExit = false;
            // Replaces any earlier thread reference without stopping that thread.
            m_Thread = new Thread(new ThreadStart(ThreadDataSync.ThreadInter));
            m_Thread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            m_IsStart = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Exit()
        {
            m_IsExit = true;
            try
            {
                // Any exception here, including one from a null m_Thread when StartThread never
                // ran, is swallowed by the empty catch.
                m_Thread.Abort();
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            m_IsStart = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadInter()
        {
            int num;
            if (m_IsExit)
            {
                return;
            }
            // Checked once: when not started, the thread waits 2000 ms and then still calls Sync.
            if (!m_IsStart)
            {
                Thread.Sleep(2000);
            }
            Sync();
            // Five 400 ms sleeps make 2000 ms, with m_IsExit polled before each, so Exit ends this
            // wait within about 400 ms.
            for (num = 0; num < 5; num++)
            {
                if (m_IsExit)
                {
                    return;
                }
                Thread.Sleep(400);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Sync()
        {
            // Sync only constructs an AsycDataBLL and discards it.
            new AsycDataBLL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreadDataSync()
        {
            this.m_Lock = new ReaderWriterLock();
            m_SystemMission = new List<string>();
        }
    }
}
