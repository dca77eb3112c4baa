/*
 * Declares a partial class whose static constructor and Initialize method have empty bodies, while
 * the instance constructor passes the new object to InitializeInstance.
 */
using System.Runtime.CompilerServices;

namespace ModuleSupport
{
    internal partial class ModuleInitializer
    {
        private static bool initialized;

        /// <summary>
        /// NoInlining keeps each marked method as a separate call instead of merging it into its
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleInitializer()
        {
            // The constructor body runs before the new expression returns, so InitializeInstance
            // receives the object before any caller does.
            InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleInitializer()
        {
        }
    }
}
