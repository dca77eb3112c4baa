/*
 * Builds eight SQLite command parameters and attaches them to a command supplied by the caller.
 * The constructor runs InitializeRuntime first, then creates each parameter with a fixed DbType
 * and a name returned by LookupString, and finally passes the finished instance to
 * npR0EeFlj45RyWwX7HcM. Callers may replace any parameter through its property before
 * FullToCommand appends whatever objects the properties hold at that moment. FullToCommand adds
 * each one through the GetParameters and AddParameter helpers.
 */
namespace EllaTec.Codes.ChatSQL0020Model
{
	public partial class ChatWordsSQLiteParameterModel
	{
		/// <summary>
		/// Backing field for pm4_pid. The constructor makes it an Int64 parameter, the only 64-bit
		/// integer of the eight.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _pid;

		/// <summary>
		/// Created as an Int32 parameter.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _kind;

		/// <summary>
		/// Created as a DateTime parameter, the only date-typed field in this model.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _amendtime;

		/// <summary>
		/// This field and the four after it are all created with DbType.String.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _text;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _operator;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _cid;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _sid;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _csvid;

		/// <summary>
		/// Plain pass-through property, like every pm4_ property below. The setter only swaps the
		/// stored reference, so a command that already received the old object through
		/// FullToCommand keeps that old object.
		/// </summary>
		public System.Data.SQLite.SQLiteParameter pm4_pid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._pid;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._pid = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_kind
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._kind;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._kind = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_amendtime
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._amendtime;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._amendtime = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_text
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._text;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._text = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_operator
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._operator;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._operator = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_cid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._cid;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._cid = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_sid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sid;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._sid = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm4_csvid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._csvid;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._csvid = value;
			}
		}

		/// <summary>
		/// Appends the parameters to mycommand_Words in a fixed order: pid, kind, amendtime, text,
		/// operator, cid, sid, csvid. Each one is read through its property, so a replaced object
		/// is the one added. The order matters only if the command text binds parameters by
		/// position. Nothing is cleared first, so a second call on the same command calls Add again
		/// for every parameter. A null command fails at the first GetParameters call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void FullToCommand(System.Data.SQLite.SQLiteCommand mycommand_Words)
		{
			// The collection is fetched from the command again on every line, and the index that
			// AddParameter returns is discarded each time.
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_pid);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_kind);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_amendtime);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_text);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_operator);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_cid);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_sid);
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.GetParameters(mycommand_Words), this.pm4_csvid);
		}

		/// <summary>
		/// The steps run in a set order: runtime setup, then the eight parameters in the order
		/// FullToCommand adds them, then npR0EeFlj45RyWwX7HcM. That last call therefore receives an
		/// instance whose fields are all set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ChatWordsSQLiteParameterModel()
		{
			// Must stay ahead of the LookupString calls below, which supply every parameter name.
			EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.InitializeRuntime();
			// Each name is LookupString's result cast to string. A result of any other type throws
			// InvalidCastException here, and construction stops with the remaining fields unset.
			this._pid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(307742), System.Data.DbType.Int64);
			this._kind = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(308226), System.Data.DbType.Int32);
			this._amendtime = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(308240), System.Data.DbType.DateTime);
			this._text = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(308264), System.Data.DbType.String);
			this._operator = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(308278), System.Data.DbType.String);
			this._cid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(265022), System.Data.DbType.String);
			this._sid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(265034), System.Data.DbType.String);
			this._csvid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.ChatWordsSQLiteParameterModel.LookupString(269216), System.Data.DbType.String);
			// Runs only after all eight fields hold their parameters.
			npR0EeFlj45RyWwX7HcM(this);
		}

		/// <summary>
		/// Takes the command as object and casts it back. A non-SQLiteCommand argument throws
		/// InvalidCastException. Null passes the cast but throws NullReferenceException at the
		/// Parameters access.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetParameters(object a)
		{
			return ((System.Data.SQLite.SQLiteCommand)a).Parameters;
		}

		/// <summary>
		/// Casts a to the parameter collection and c to a parameter, then adds c and returns the
		/// index that Add reports. A wrong type for either argument throws InvalidCastException
		/// before anything is added.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int AddParameter(object a, object c)
		{
			return ((System.Data.SQLite.SQLiteParameterCollection)a).Add((System.Data.SQLite.SQLiteParameter)c);
		}

		/// <summary>
		/// Forwards to a single external call that takes no arguments and returns nothing. The
		/// constructor depends on this call finishing before any name lookup.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
		}

		/// <summary>
		/// Maps an integer key to an object through one external call. Callers cast the result to
		/// string.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(a);
		}
	}
}
