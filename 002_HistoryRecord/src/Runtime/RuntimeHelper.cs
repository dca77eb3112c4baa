/*
 * Holds an empty Initialize method marked never to be inlined.
 */
using System.Runtime.CompilerServices;

namespace HistoryRecord.Runtime
{
	internal class RuntimeHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}
	}
}
