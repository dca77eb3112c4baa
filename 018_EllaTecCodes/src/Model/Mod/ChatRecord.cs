/*
 * Holds one record's values as plain mutable properties, each backed by a private field that its
 * setter overwrites exactly as given. There is no validation, conversion or cross-field check, so
 * Endtime may be set earlier than Vtime and any string may be null or empty. The class declares no
 * constructor, so a new instance starts with null strings, Kind 0 and DateTime.MinValue in each of
 * the three time fields until a caller assigns them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Model.Mod
{
	public class ChatRecord
	{
		/// <summary>
		/// Every backing field carries DebuggerBrowsable Never, which hides it from debugger
		/// variable windows so only the matching property shows there; removing the attribute
		/// changes nothing at run time.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string sid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string sessionid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string cname;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime vtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime endtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int kind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime amendtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string operatorName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string wsidValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string wcidValue;

		public string Sid
		{
			// NoInlining on each accessor keeps the JIT from inlining it, so every get and set
			// stays a real method call that appears in stack traces and profilers; the value
			// stored or returned is unaffected.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sid = value;
			}
		}

		public string Sessionid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sessionid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sessionid = value;
			}
		}

		public string Cname
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return cname;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				cname = value;
			}
		}

		public DateTime Vtime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return vtime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vtime = value;
			}
		}

		public DateTime Endtime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return endtime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				endtime = value;
			}
		}

		public int Kind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return kind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				kind = value;
			}
		}

		public DateTime Amendtime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return amendtime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amendtime = value;
			}
		}

		public string Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return text;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				text = value;
			}
		}

		/// <summary>
		/// The field is named operatorName because operator is a C# keyword and could serve as a
		/// field name only with the @ prefix.
		/// </summary>
		public string Operator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return operatorName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				operatorName = value;
			}
		}

		/// <summary>
		/// wsid and wcid keep lowercase names, unlike every other property here, so anything that
		/// matches property names case-sensitively must use them in that case.
		/// </summary>
		public string wsid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return wsidValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				wsidValue = value;
			}
		}

		public string wcid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return wcidValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				wcidValue = value;
			}
		}
	}
}
