/*
 * ModMsg holds ten string values for one message, named in lower case, each through a property
 * that reads or writes one private field with no check or conversion. Values typed as int or
 * DateTime in ModMakeChatHtml, such as createtime, source, msgtype and isquickmsg, are strings
 * here, so turning them into numbers or times is left to the caller. The constructor runs
 * InitializeRuntime and then InitializeInstance on the new object.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
	public partial class ModMsg
	{
		/// <summary>
		/// DebuggerBrowsable Never hides each field from debugger variable views, which leaves the
		/// lowercase property as the visible name.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _msgid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tick;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _createtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _msgtype;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _content;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _isquickmsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cusname;

		/// <summary>
		/// Property names are all lowercase and equal the field names without the underscore, so
		/// any code that binds by name, such as a case-sensitive serializer, must use these
		/// spellings.
		/// </summary>
		public string msgid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._msgid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._msgid = value;
			}
		}

		public string sid
		{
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

		public string cid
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

		public string tick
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

		public string createtime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._createtime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._createtime = value;
			}
		}

		/// <summary>
		/// source and msgtype are strings, so "1" and "01" are different stored values, and no
		/// parsing happens here.
		/// </summary>
		public string source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._source;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._source = value;
			}
		}

		public string msgtype
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._msgtype;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._msgtype = value;
			}
		}

		public string content
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._content;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._content = value;
			}
		}

		/// <summary>
		/// isquickmsg is a string too, so "0", "false" and null are all kept exactly as given.
		/// </summary>
		public string isquickmsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._isquickmsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._isquickmsg = value;
			}
		}

		public string cusname
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._cusname;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._cusname = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModMsg()
		{
			// This runs on each construction, and InitializeInstance receives the object while all
			// ten fields are still null.
			ZalneZo.ModMsg.InitializeRuntime();
			ZalneZo.ModMsg.InitializeInstance(this);
		}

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
