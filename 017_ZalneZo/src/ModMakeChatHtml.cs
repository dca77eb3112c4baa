/*
 * ModMakeChatHtml holds seven values for one message: a string id, content and customer name, a
 * DateTime creation time, and integer Source, MsgType and IsQuickMsg. Each sits behind a property
 * that reads or writes one private field without checks. The constructor runs InitializeRuntime
 * and then InitializeInstance on the new object.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
	public partial class ModMakeChatHtml
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _msgId;

		/// <summary>
		/// Because it is a DateTime, CreateTime starts as DateTime.MinValue, not null, so an unset
		/// time cannot be detected by a null check.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _createTime;

		/// <summary>
		/// Source, MsgType and IsQuickMsg are ints that start at 0, so 0 is both the unset value
		/// and any real 0 set by a caller.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _msgType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _msgContent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _isQuickMsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cusName;

		public string MsgId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._msgId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._msgId = value;
			}
		}

		public DateTime CreateTime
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

		public int Source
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

		public int MsgType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._msgType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._msgType = value;
			}
		}

		public string MsgContent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._msgContent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._msgContent = value;
			}
		}

		/// <summary>
		/// IsQuickMsg is an int rather than a bool, so any value, for example 2 or -1, is stored as
		/// given.
		/// </summary>
		public int IsQuickMsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._isQuickMsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._isQuickMsg = value;
			}
		}

		public string CusName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._cusName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._cusName = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModMakeChatHtml()
		{
			// The order matches the other constructors: the static runtime call first, then
			// InitializeInstance with this object.
			ZalneZo.ModMakeChatHtml.InitializeRuntime();
			ZalneZo.ModMakeChatHtml.InitializeInstance(this);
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
