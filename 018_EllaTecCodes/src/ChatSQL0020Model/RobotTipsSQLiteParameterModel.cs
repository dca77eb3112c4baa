/*
 * Builds five typed SQLite parameters for a robot-tip row and attaches them to a caller's command.
 * The row has an Int64 pid, a DateTime vtime and three strings. The constructor gives every
 * parameter its name and DbType but no value. Callers then assign Value through the pm5_
 * properties and call FullToCommand, so the command holds these same instances. Because the
 * instances are shared, changing a Value after FullToCommand still changes what the attached
 * command will bind.
 */
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace EllaTec.Codes.ChatSQL0020Model;

public partial class RobotTipsSQLiteParameterModel
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _pid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _vtime;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _tip;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _question;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SQLiteParameter _answer;

	public SQLiteParameter pm5_pid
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

	public SQLiteParameter pm5_vtime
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

	public SQLiteParameter pm5_tip
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _tip;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_tip = value;
		}
	}

	public SQLiteParameter pm5_question
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _question;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_question = value;
		}
	}

	public SQLiteParameter pm5_answer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _answer;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_answer = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FullToCommand(SQLiteCommand mycommand_robottip)
	{
		// Parameters are appended in this fixed order on every call, so calling this twice on one
		// command appends each instance a second time.
		mycommand_robottip.Parameters.Add(pm5_pid);
		mycommand_robottip.Parameters.Add(pm5_vtime);
		mycommand_robottip.Parameters.Add(pm5_tip);
		mycommand_robottip.Parameters.Add(pm5_question);
		mycommand_robottip.Parameters.Add(pm5_answer);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RobotTipsSQLiteParameterModel()
	{
		// InitializeRuntime runs first, ahead of every GetString lookup below.
		InitializeRuntime();
		// Each name comes from GetString by numeric id, cast to string. The ids for pid and vtime
		// are the same ones TrackSQLiteParameterModel uses, so both models give those two
		// parameters the same names.
		_pid = new SQLiteParameter((string)GetString(307742), DbType.Int64);
		_vtime = new SQLiteParameter((string)GetString(265470), DbType.DateTime);
		_tip = new SQLiteParameter((string)GetString(308600), DbType.String);
		_question = new SQLiteParameter((string)GetString(308612), DbType.String);
		_answer = new SQLiteParameter((string)GetString(308634), DbType.String);
		AmvL5bFlBc7uA8Da4Vnd(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void InitializeRuntime()
	{
		QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetString(int id)
	{
		return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
	}
}
