/*
 * Carries five string properties, IPFrom1, IPFrom2, IP3, IP4 and ID, whose names and string types
 * match members of IPItem. The backing fields are hidden from the debugger, and the accessors are
 * kept out of inlining. Setters store what they receive, null or empty included, and a new
 * instance starts with all five null.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Model.Mod
{
	public class PLocation_json_input
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ipFrom1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ipFrom2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ip3;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ip4;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string id;

		/// <summary>
		/// Unlike IPItem, which also has long IP1 and IP2, this type has no numeric member, so
		/// every value it holds is text.
		/// </summary>
		public string IPFrom1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ipFrom1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ipFrom1 = value;
			}
		}

		public string IPFrom2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ipFrom2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ipFrom2 = value;
			}
		}

		public string IP3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ip3;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ip3 = value;
			}
		}

		public string IP4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ip4;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ip4 = value;
			}
		}

		public string ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return id;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				id = value;
			}
		}
	}
}
