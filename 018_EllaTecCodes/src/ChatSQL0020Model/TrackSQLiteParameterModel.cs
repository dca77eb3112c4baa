/*
 * Holds twelve SQLite parameters for a track record and attaches them to a command in one call: an
 * Int64 pid, a DateTime vtime and ten strings. The constructor first calls InitializeRuntime. It
 * then creates every parameter with a name looked up by id through GetString and a DbType, leaving
 * Value unset. Callers fill values through the pm3_ properties, or swap whole parameters through
 * the setters. FullToCommand then adds whichever instances the properties hold at that moment.
 * Since the command receives these same objects, later Value changes on the model are seen by the
 * command.
 */
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace EllaTec.Codes.ChatSQL0020Model;

public partial class TrackSQLiteParameterModel
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _pid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _url;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _refer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _searchkey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _vtime;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _ptitle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _rtitle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _cid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _rdomain;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _ip;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _sid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _csvid;

	/// <summary>
	/// The setter only replaces the stored instance. A command already filled by FullToCommand
	/// keeps the old one, so a replacement must happen before that call to reach the command.
	/// </summary>
	public SQLiteParameter pm3_pid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _pid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_pid = value;
		}
	}

	public SQLiteParameter pm3_url
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _url;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_url = value;
		}
	}

	public SQLiteParameter pm3_refer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _refer;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_refer = value;
		}
	}

	public SQLiteParameter pm3_searchkey
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _searchkey;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_searchkey = value;
		}
	}

	public SQLiteParameter pm3_vtime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _vtime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_vtime = value;
		}
	}

	public SQLiteParameter pm3_ptitle
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _ptitle;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_ptitle = value;
		}
	}

	public SQLiteParameter pm3_rtitle
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _rtitle;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_rtitle = value;
		}
	}

	public SQLiteParameter pm3_cid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _cid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_cid = value;
		}
	}

	public SQLiteParameter pm3_rdomain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _rdomain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_rdomain = value;
		}
	}

	public SQLiteParameter pm3_ip
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _ip;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_ip = value;
		}
	}

	public SQLiteParameter pm3_sid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sid = value;
		}
	}

	public SQLiteParameter pm3_csvid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _csvid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_csvid = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FullToCommand(SQLiteCommand mycommand_Track)
	{
		// The twelve Add calls follow field order, pid first and csvid last. Each call appends, so
		// calling this twice, or on a command that already holds these parameters, leaves
		// duplicate entries.
		mycommand_Track.Parameters.Add(pm3_pid);
		mycommand_Track.Parameters.Add(pm3_url);
		mycommand_Track.Parameters.Add(pm3_refer);
		mycommand_Track.Parameters.Add(pm3_searchkey);
		mycommand_Track.Parameters.Add(pm3_vtime);
		mycommand_Track.Parameters.Add(pm3_ptitle);
		mycommand_Track.Parameters.Add(pm3_rtitle);
		mycommand_Track.Parameters.Add(pm3_cid);
		mycommand_Track.Parameters.Add(pm3_rdomain);
		mycommand_Track.Parameters.Add(pm3_ip);
		mycommand_Track.Parameters.Add(pm3_sid);
		mycommand_Track.Parameters.Add(pm3_csvid);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TrackSQLiteParameterModel()
	{
		InitializeRuntime();
		// Ids 307742 and 265470 are also used for pid and vtime in RobotTipsSQLiteParameterModel,
		// giving those parameters the same names and types (Int64 and DateTime) in both models.
		// The other ten here are typed DbType.String.
		_pid = new SQLiteParameter((string)GetString(307742), DbType.Int64);
		_url = new SQLiteParameter((string)GetString(307754), DbType.String);
		_refer = new SQLiteParameter((string)GetString(265406), DbType.String);
		_searchkey = new SQLiteParameter((string)GetString(265422), DbType.String);
		_vtime = new SQLiteParameter((string)GetString(265470), DbType.DateTime);
		_ptitle = new SQLiteParameter((string)GetString(307766), DbType.String);
		_rtitle = new SQLiteParameter((string)GetString(307784), DbType.String);
		_cid = new SQLiteParameter((string)GetString(265022), DbType.String);
		_rdomain = new SQLiteParameter((string)GetString(307802), DbType.String);
		_ip = new SQLiteParameter((string)GetString(265152), DbType.String);
		_sid = new SQLiteParameter((string)GetString(265034), DbType.String);
		_csvid = new SQLiteParameter((string)GetString(269216), DbType.String);
		qWp9ovFlKxq8cZp0J0qK(this);
	}

	/// <summary>
	/// InitializeRuntime only forwards to a static member of another type. The constructor calls it
	/// before its first GetString.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void InitializeRuntime()
	{
		QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
	}

	/// <summary>
	/// GetString returns object, so each constructor line casts the result to string. A non-string
	/// result would throw InvalidCastException at that cast, while null would pass through as the
	/// parameter name.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetString(int id)
	{
		return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
	}
}
