/*
 * Creates eight SQLite parameters, two of them decimal, and appends them to a caller's command on
 * request. Construction calls InitializeRuntime, builds each parameter from a LookupString name
 * and a fixed DbType, and then hands the instance to TUP24rFlxkZa9M9VCsMx. The pm6_ properties
 * expose and allow replacement of each parameter object. FullToCommand then adds the current
 * objects to the command one by one through the GetParameters and AddParameter helpers.
 */
namespace EllaTec.Codes.ChatSQL0020Model
{
	public partial class LRDESQLiteParameterModel
	{
		/// <summary>
		/// Created as an Int64 parameter. Its name comes from the same lookup key, 307742, used for
		/// the pid parameter of ChatWordsSQLiteParameterModel.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _pid;

		/// <summary>
		/// This field and _m1 are the two DbType.Decimal parameters.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _m0;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _m1;

		/// <summary>
		/// This field and every field after it are created with DbType.String.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _siteid;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _p1;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _r1;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _skey;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Data.SQLite.SQLiteParameter _dc;

		/// <summary>
		/// Pass-through property, as are the other pm6_ properties. Setting it replaces the
		/// reference held here, but it does not reach a command that FullToCommand has already
		/// filled.
		/// </summary>
		public System.Data.SQLite.SQLiteParameter pm6_pid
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

		public System.Data.SQLite.SQLiteParameter pm6_m0
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._m0;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._m0 = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_m1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._m1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._m1 = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_siteid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._siteid;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._siteid = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_p1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._p1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._p1 = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_r1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._r1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._r1 = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_skey
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._skey;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._skey = value;
			}
		}

		public System.Data.SQLite.SQLiteParameter pm6_dc
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._dc;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._dc = value;
			}
		}

		/// <summary>
		/// Appends the parameters to mycommand_ykt in the order pid, m0, m1, siteid, p1, r1, skey,
		/// dc, reading each through its property. Positional placeholders in the command text would
		/// bind in this order; named ones bind by the names set in the constructor. Earlier
		/// parameters are not removed, so repeating the call on one command adds all eight again.
		/// Passing null fails on the first line.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void FullToCommand(System.Data.SQLite.SQLiteCommand mycommand_ykt)
		{
			// The parameter collection is fetched again for each add, and the index AddParameter
			// returns is not kept.
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_pid);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_m0);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_m1);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_siteid);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_p1);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_r1);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_skey);
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.AddParameter(EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.GetParameters(mycommand_ykt), this.pm6_dc);
		}

		/// <summary>
		/// Order of work: runtime setup first, then the eight parameters in FullToCommand's order,
		/// then TUP24rFlxkZa9M9VCsMx. That last call gets an instance with every field already
		/// assigned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LRDESQLiteParameterModel()
		{
			// Has to come before the first LookupString call, since every parameter name below
			// depends on that lookup.
			EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.InitializeRuntime();
			// If LookupString returns something that is not a string, this cast throws
			// InvalidCastException. The object is then never completed.
			this._pid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(307742), System.Data.DbType.Int64);
			// Decimal type for m0. m1 on the next line is built the same way with its own lookup
			// key.
			this._m0 = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309144), System.Data.DbType.Decimal);
			this._m1 = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309154), System.Data.DbType.Decimal);
			this._siteid = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309164), System.Data.DbType.String);
			this._p1 = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309182), System.Data.DbType.String);
			this._r1 = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309192), System.Data.DbType.String);
			this._skey = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309202), System.Data.DbType.String);
			this._dc = new System.Data.SQLite.SQLiteParameter((string)EllaTec.Codes.ChatSQL0020Model.LRDESQLiteParameterModel.LookupString(309216), System.Data.DbType.String);
			// Called last, once every field is populated.
			TUP24rFlxkZa9M9VCsMx(this);
		}

		/// <summary>
		/// Casts the argument back to SQLiteCommand and returns its parameter collection. A
		/// different type throws InvalidCastException. A null argument throws
		/// NullReferenceException when Parameters is read.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetParameters(object a)
		{
			return ((System.Data.SQLite.SQLiteCommand)a).Parameters;
		}

		/// <summary>
		/// Casts both arguments to the SQLite collection and parameter types, adds the parameter
		/// and returns the index from Add. Either cast can throw InvalidCastException before the
		/// add happens.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int AddParameter(object a, object c)
		{
			return ((System.Data.SQLite.SQLiteParameterCollection)a).Add((System.Data.SQLite.SQLiteParameter)c);
		}

		/// <summary>
		/// A single external call with no arguments and no result. The constructor requires it to
		/// run before any parameter name is looked up.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
		}

		/// <summary>
		/// Turns an integer key into an object through one external call, and the constructor casts
		/// each result to string.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(a);
		}
	}
}
