/*
 * Holds one record of twelve values as a plain mutable object: two integers, one DateTime and nine
 * strings, each kept in a private field and exposed through a public property whose accessors copy
 * the value in or out unchanged. There is no constructor, no validation and no link between
 * properties, so each one is independent and can be set in any order. Until set, the strings are
 * null, the integers are zero and the DateTime is DateTime.MinValue.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model.SqliteModel.Chart {
	public class Track {
		/// <summary>
		/// Never keeps each backing field out of debugger variable windows, so only the public
		/// properties appear when an instance is inspected.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _pid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _url;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _refer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _searchkey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _vtime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ptitle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _rtitle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _rdomain;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cid;

		/// <summary>
		/// Kept as plain text: nothing here parses or checks its format.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ip;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sid;

		public int id {
			// NoInlining makes the JIT keep this accessor, and every accessor below, as a separate
			// call instead of inlining it.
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

		/// <summary>
		/// The string is stored exactly as given, not parsed into a Uri, so a malformed or empty
		/// value is accepted.
		/// </summary>
		public string url {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _url; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _url = value; }
		}

		public string refer {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _refer; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _refer = value; }
		}

		public string searchkey {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _searchkey; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _searchkey = value; }
		}

		/// <summary>
		/// Set and returned as given, with its Kind left unchanged.
		/// </summary>
		public DateTime vtime {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _vtime; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _vtime = value; }
		}

		public string ptitle {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _ptitle; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _ptitle = value; }
		}

		public string rtitle {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _rtitle; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _rtitle = value; }
		}

		public string rdomain {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _rdomain; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _rdomain = value; }
		}

		public string cid {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _cid; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _cid = value; }
		}

		public string ip {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _ip; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _ip = value; }
		}

		public string sid {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sid; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _sid = value; }
		}
	}
}
