/*
 * Groups one entry's values as settable properties over private fields, with no logic beyond
 * storing and returning what callers assign. IP1 and IP2 are typed long, while IP3, IP4, OIP and
 * every other member are strings. Numeric comparison is therefore possible directly only on the
 * first two, and the string members carry whatever text a caller sets, unparsed. A fresh instance
 * holds 0 in IP1 and IP2 and null in every string until they are set.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Model.Mod
{
	public class IPItem
	{
		/// <summary>
		/// Backing fields are hidden from debugger variable windows by DebuggerBrowsable Never;
		/// inspect the matching property instead.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string id;

		/// <summary>
		/// ip1 and ip2 are 64-bit, so any value from long.MinValue to long.MaxValue is stored as
		/// given, negatives included, with no range check and no ordering enforced between the two.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long ip1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long ip2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ipFrom1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ipFrom2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string tick;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string state;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string lng;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ip3;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ip4;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string oName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string jTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string oIP;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string oIPFrom;

		public string ID
		{
			// Every accessor is marked NoInlining, so the JIT keeps each get and set as a separate
			// call; the stored value is unaffected.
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

		public long IP1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ip1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ip1 = value;
			}
		}

		public long IP2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ip2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ip2 = value;
			}
		}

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

		/// <summary>
		/// Tick, State and JTime are plain strings, and nothing here parses them into numbers or
		/// times, so a malformed or empty value is kept as it is and any conversion is left to the
		/// caller.
		/// </summary>
		public string Tick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return tick;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				tick = value;
			}
		}

		public string State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return state;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				state = value;
			}
		}

		public string Lng
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lng;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lng = value;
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

		public string OName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return oName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				oName = value;
			}
		}

		public string JTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jTime = value;
			}
		}

		public string OIP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return oIP;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				oIP = value;
			}
		}

		public string OIPFrom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return oIPFrom;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				oIPFrom = value;
			}
		}
	}
}
