/*
 * Runs one background pass that may wait, calls Sync, then polls an exit flag for about two
 * seconds before the thread ends. The thread and both flags are static, so every instance's Start,
 * Stop and Exit act on the single thread created by the static StartThread. Exit before
 * StartThread hits a null thread, and the resulting exception is swallowed.
 */
using TalleRel.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;

namespace TalleRel.BusinessLogic
{
   public class ThreadDataSync
    {

       private ReaderWriterLock m_Lock = new ReaderWriterLock();
       private List<string> m_SystemMission = new List<string>();

       private static Thread m_Thread = null;
       private static bool m_IsStart = false;
       private static bool m_IsExit = false;

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public static void StartThread()
       {
           m_IsStart = true;
           m_IsExit = false;
           m_Thread = new Thread(new ThreadStart(ThreadInter));
           m_Thread.Start();
       }
      
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public  void Stop()
       {
           m_IsStart = false;
       }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public  void Exit()
       {
           m_IsExit = true;
           try
           {
               m_Thread.Abort();
           }
           catch
           {

           }
       }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public void Start()
       {
           m_IsStart = true;
       }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       static void ThreadInter()
       {
           // Exit checks happen only at these points, so an exit request made during Sync is seen
           // only afterwards.
           if (m_IsExit)
           {
               return;
           }
           // A cleared start flag only delays the single Sync call by 2000 ms; it does not skip
           // it.
           if (!m_IsStart)
           {
               System.Threading.Thread.Sleep(2000);
           }
           Sync();
           // Five 400 ms sleeps give about two seconds in which Exit can end the method early;
           // after that the method returns and the thread finishes.
           for (int i = 0; i < 5; i++)
           {
               if (m_IsExit)
               {
                   return;
               }
               System.Threading.Thread.Sleep(400);
           }
       }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       public  static void Sync()
       {
           AsycDataBLL asycbll = new AsycDataBLL();
       }
    }
}
