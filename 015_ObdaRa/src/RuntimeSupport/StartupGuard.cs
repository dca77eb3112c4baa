/*
 * Holds a static flag and marks every method against inlining; Initialize and the static
 * constructor have empty bodies.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport
{
	internal partial class StartupGuard
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartupGuard()
		{
			qQSCUMXMKGnYED2R32s(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StartupGuard()
		{
		}
	}
}
