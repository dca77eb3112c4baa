/*
 * Lazily created singleton holding the client's initialization data together with a
 * SystemBackgroundThread built in its constructor. The first read of Instance creates the object
 * and with it the thread object. The Instance setter can replace the shared object outright, and
 * InitData stays null until some code assigns it.
 */
using System.Runtime.CompilerServices;
using IxreDor.Model;
using IxreDor.Common;

namespace IxreDor.Common
{
    public class PublicData
    {
        private FastAppInitData clientAppData;

        private SystemBackgroundThread systemBackgroundThread;

        private static PublicData publicData;

        private PublicData()
        {
            systemBackgroundThread = new SystemBackgroundThread();

        }

        public static PublicData Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (publicData == null)
                {
                    publicData = new PublicData();
                }
                return publicData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                publicData = value;
            }
        }

        public FastAppInitData InitData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return clientAppData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.clientAppData = value; }
        }

        public SystemBackgroundThread _SystemBackgroundThread
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.systemBackgroundThread; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.systemBackgroundThread = value; }
        }
    }
}
