/*
 * ModChat carries twenty values, sixteen strings and four integers, each exposed through a get/set
 * property that reads or writes one private field with no checks or conversion. Times, the IP
 * values and IsMobile stay strings, so any parsing or formatting is up to the caller. The
 * constructor runs InitializeRuntime and then InitializeInstance on the new object, in that order,
 * and no property reads or changes another.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
	public partial class ModChat
	{
		/// <summary>
		/// DebuggerBrowsable Never on each backing field hides it from debugger variable views, so
		/// only the matching property shows there.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tick;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _keyword;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _createTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _endTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ip;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ipMark;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _lastCustomerName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _nowCustomerName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _trails;

		/// <summary>
		/// The four counters are plain ints that start at 0 on a new object, and the setters accept
		/// any value, negatives included, with no range check or overflow handling.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _cusMsgCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _serMsgCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _visMsgCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _visitCount;

		/// <summary>
		/// IsMobile is a string, not a bool, so values such as "1", "true" or an empty string are
		/// all stored exactly as given.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _isMobile;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _mark4;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _mark5;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _mark1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _mark2;

		public string Sid
		{
			// NoInlining on each accessor keeps the JIT from inlining it, so every property read
			// or write stays a real method call.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._sid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._sid = value;
			}
		}

		public string Tick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._tick;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._tick = value;
			}
		}

		public string Cid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._cid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._cid = value;
			}
		}

		public string Keyword
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._keyword;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._keyword = value;
			}
		}

		/// <summary>
		/// CreateTime and EndTime are strings with no enforced format; if they are compared as
		/// strings the order is by text, so "9:00" comes after "10:00".
		/// </summary>
		public string CreateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._createTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._createTime = value;
			}
		}

		public string EndTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._endTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._endTime = value;
			}
		}

		public string IP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._ip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._ip = value;
			}
		}

		public string IPMark
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._ipMark;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._ipMark = value;
			}
		}

		/// <summary>
		/// LastCustomerName and NowCustomerName are independent fields: assigning NowCustomerName
		/// does not move the old value into LastCustomerName, so a caller wanting both must set
		/// both.
		/// </summary>
		public string LastCustomerName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._lastCustomerName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._lastCustomerName = value;
			}
		}

		public string NowCustomerName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._nowCustomerName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._nowCustomerName = value;
			}
		}

		public string Trails
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._trails;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._trails = value;
			}
		}

		public int CusMsgCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._cusMsgCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._cusMsgCount = value;
			}
		}

		/// <summary>
		/// The property is spelled SerMsgcount, with a lowercase c, while its field is
		/// _serMsgCount, and code or name-based mapping must use the property's spelling.
		/// </summary>
		public int SerMsgcount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._serMsgCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._serMsgCount = value;
			}
		}

		public int VisMsgCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._visMsgCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._visMsgCount = value;
			}
		}

		public int VisitCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._visitCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._visitCount = value;
			}
		}

		public string IsMobile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._isMobile;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._isMobile = value;
			}
		}

		/// <summary>
		/// Mark4, Mark5, Mark1 and Mark2 are free string slots declared in that order, and like the
		/// other strings they start as null.
		/// </summary>
		public string Mark4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._mark4;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._mark4 = value;
			}
		}

		public string Mark5
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._mark5;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._mark5 = value;
			}
		}

		public string Mark1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._mark1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._mark1 = value;
			}
		}

		public string Mark2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._mark2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._mark2 = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModChat()
		{
			// InitializeRuntime takes no instance, so when InitializeInstance receives this object
			// its fields still hold their defaults: null strings and zero counts.
			ZalneZo.ModChat.InitializeRuntime();
			ZalneZo.ModChat.InitializeInstance(this);
		}

		/// <summary>
		/// ReturnsTrue and ReturnsFalse take no input and return fixed constants, and NoInlining
		/// keeps each a separate call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
		}
	}
}
