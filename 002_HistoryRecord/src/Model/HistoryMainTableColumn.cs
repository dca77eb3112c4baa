/*
 * Holds the settings of one table column as eleven plain properties: text values for field, title,
 * formatter, align and type, whole numbers for width and order, and flags for unresize, hide,
 * visible and sort. Each property reads and writes its own private backing field with no checks,
 * so any value is stored exactly as given, including null text or a negative width. Nothing ties
 * the flags to one another, so hide and visible can both be true at the same time.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model;

public class HistoryMainTableColumn
{
	/// <summary>
	/// The backing fields are hidden from the debugger's variable view, so each value shows once,
	/// under its property.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _unresize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _hide;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _formatter;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _align;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _field;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _title;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _order;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _visible;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _sort;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _type;

	public bool unresize
	{
		// Every accessor in this class carries NoInlining, which keeps it a real method call at
		// run time instead of being folded into its caller.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _unresize;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_unresize = value;
		}
	}

	public bool hide
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _hide;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_hide = value;
		}
	}

	public string formatter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _formatter;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_formatter = value;
		}
	}

	public string align
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _align;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_align = value;
		}
	}

	/// <summary>
	/// width and order read as 0 until set, and no range is enforced, so code that sizes by width
	/// or sorts by order has to cope with 0 and negative values.
	/// </summary>
	public int width
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _width;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_width = value;
		}
	}

	public string field
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _field;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_field = value;
		}
	}

	public string title
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _title;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_title = value;
		}
	}

	public int order
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _order;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_order = value;
		}
	}

	public bool visible
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visible;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visible = value;
		}
	}

	public bool sort
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sort;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sort = value;
		}
	}

	public string type
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _type;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_type = value;
		}
	}

	/// <summary>
	/// The constructor assigns nothing, so every string starts as null and every flag as false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public HistoryMainTableColumn()
	{
	}
}
