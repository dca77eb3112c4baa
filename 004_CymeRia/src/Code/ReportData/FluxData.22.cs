/*
 * Gives static helpers that take untyped object arguments, cast them to FluxData.FluxTime,
 * List<string> or string[], and return one field, a count or a joined string. Each is marked
 * NoInlining, so it stays a separate call instead of being folded into its caller.
 */
namespace CymeRia.Code.ReportData
{
	using System.Collections.Generic;

	public partial class FluxData
	{
		private sealed partial class Accessors
		{
			/// <summary>
			/// Always returns false and reads no state.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool IsSuppressed() => false;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetText(int id)
			{
				// Passes the id unchanged to Strings.StringTable.Get and returns its result as
				// object.
				return Strings.StringTable.Get(id);
			}

			/// <summary>
			/// Each FluxTime getter throws InvalidCastException if the item is another type, and
			/// NullReferenceException if it is null.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetSdate(object item) => ((FluxData.FluxTime)item).sdate;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetVisitorCount(object item) => ((FluxData.FluxTime)item).visitorcount;

			/// <summary>
			/// Returns the number of strings in the list, so an empty list gives zero.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetListCount(object list) => ((List<string>)list).Count;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetCpvCount(object item) => ((FluxData.FluxTime)item).cpvCount;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetCpvJump(object item) => ((FluxData.FluxTime)item).cpvJump;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetStayTime(object item) => ((FluxData.FluxTime)item).staytime;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ConcatParts(object parts)
			{
				// Joins the elements in order with no separator, and string.Concat treats null
				// elements as empty, so {"a", null, "b"} gives "ab".
				return string.Concat((string[])parts);
			}
		}
	}
}
