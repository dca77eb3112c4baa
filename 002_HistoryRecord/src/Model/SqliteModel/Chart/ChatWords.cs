/*
 * Holds one record of six values as a plain mutable object: three integers, one DateTime and two
 * strings, each kept in a private field and exposed through a public property whose get and set
 * copy the value unchanged. There is no constructor and no validation, so the properties can be
 * set in any order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model.SqliteModel.Chart {
	public class ChatWords {
		/// <summary>
		/// Never hides each backing field from debugger variable windows, so an instance shows only
		/// its properties there.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _pid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _kind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _amendtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _text;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cwOperator;

		public int id {
			// NoInlining keeps the JIT from inlining this accessor and every accessor below, so
			// each read or write stays a real method call.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _id = value; }
		}

		public int pid {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _pid; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _pid = value; }
		}

		public int kind {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _kind; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _kind = value; }
		}

		public DateTime amendtime {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _amendtime; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _amendtime = value; }
		}

		public string text {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _text; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _text = value; }
		}

		public string cw_operator {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _cwOperator; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _cwOperator = value; }
		}
	}
}
