/*
 * Exposes a block of SQLite parameter objects and a few plain visitor values through pass-through
 * properties, so callers can fill or read them by name. Each property reads and writes exactly one
 * field with no checks, conversion or side effects. Whatever a setter receives, null included, is
 * what the matching getter later returns. The parameter properties follow a fixed numbering in
 * which the field index is the property number plus 96, and one extra parameter comes after the
 * last numbered one. The last five properties hold a first-message time and four text values as
 * ordinary data rather than parameters.
 */
using System;
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Model
{
  	public partial class VisitorSQLiteParameterModel
  	{
  	  	/// <summary>
  	  	/// The numbered run starts here: extendfield21 maps to parameter117, and each following
  	  	/// property steps both numbers by one, so extendfield30 uses parameter126 and extendfield60
  	  	/// uses parameter156.
  	  	/// </summary>
  	  	public SQLiteParameter extendfield21
  	  	{
  	  		// Returns the stored instance itself, so changing its Value or other members through
  	  		// this property changes the same object that anything else holding that reference
  	  		// sees.
  	  		get { return parameter117; }
  	  		// Replaces only the stored reference; any other variable or collection that already
  	  		// holds the previous instance keeps pointing at that old object.
  	  		set { parameter117 = value; }
  	  	}

  	  	public SQLiteParameter extendfield22
  	  	{
  	  		get { return parameter118; }
  	  		set { parameter118 = value; }
  	  	}

  	  	public SQLiteParameter extendfield23
  	  	{
  	  		get { return parameter119; }
  	  		set { parameter119 = value; }
  	  	}

  	  	public SQLiteParameter extendfield24
  	  	{
  	  		get { return parameter120; }
  	  		set { parameter120 = value; }
  	  	}

  	  	public SQLiteParameter extendfield25
  	  	{
  	  		get { return parameter121; }
  	  		set { parameter121 = value; }
  	  	}

  	  	public SQLiteParameter extendfield26
  	  	{
  	  		get { return parameter122; }
  	  		set { parameter122 = value; }
  	  	}

  	  	public SQLiteParameter extendfield27
  	  	{
  	  		get { return parameter123; }
  	  		set { parameter123 = value; }
  	  	}

  	  	public SQLiteParameter extendfield28
  	  	{
  	  		get { return parameter124; }
  	  		set { parameter124 = value; }
  	  	}

  	  	public SQLiteParameter extendfield29
  	  	{
  	  		get { return parameter125; }
  	  		set { parameter125 = value; }
  	  	}

  	  	public SQLiteParameter extendfield30
  	  	{
  	  		get { return parameter126; }
  	  		set { parameter126 = value; }
  	  	}

  	  	public SQLiteParameter extendfield31
  	  	{
  	  		get { return parameter127; }
  	  		set { parameter127 = value; }
  	  	}

  	  	public SQLiteParameter extendfield32
  	  	{
  	  		get { return parameter128; }
  	  		set { parameter128 = value; }
  	  	}

  	  	public SQLiteParameter extendfield33
  	  	{
  	  		get { return parameter129; }
  	  		set { parameter129 = value; }
  	  	}

  	  	public SQLiteParameter extendfield34
  	  	{
  	  		get { return parameter130; }
  	  		set { parameter130 = value; }
  	  	}

  	  	public SQLiteParameter extendfield35
  	  	{
  	  		get { return parameter131; }
  	  		set { parameter131 = value; }
  	  	}

  	  	public SQLiteParameter extendfield36
  	  	{
  	  		get { return parameter132; }
  	  		set { parameter132 = value; }
  	  	}

  	  	public SQLiteParameter extendfield37
  	  	{
  	  		get { return parameter133; }
  	  		set { parameter133 = value; }
  	  	}

  	  	public SQLiteParameter extendfield38
  	  	{
  	  		get { return parameter134; }
  	  		set { parameter134 = value; }
  	  	}

  	  	public SQLiteParameter extendfield39
  	  	{
  	  		get { return parameter135; }
  	  		set { parameter135 = value; }
  	  	}

  	  	/// <summary>
  	  	/// extendfield40 maps to parameter136 by the same offset of 96; renumbering one side
  	  	/// without the other would quietly pair a property with a different parameter.
  	  	/// </summary>
  	  	public SQLiteParameter extendfield40
  	  	{
  	  		get { return parameter136; }
  	  		set { parameter136 = value; }
  	  	}

  	  	public SQLiteParameter extendfield41
  	  	{
  	  		get { return parameter137; }
  	  		set { parameter137 = value; }
  	  	}

  	  	public SQLiteParameter extendfield42
  	  	{
  	  		get { return parameter138; }
  	  		set { parameter138 = value; }
  	  	}

  	  	public SQLiteParameter extendfield43
  	  	{
  	  		get { return parameter139; }
  	  		set { parameter139 = value; }
  	  	}

  	  	public SQLiteParameter extendfield44
  	  	{
  	  		get { return parameter140; }
  	  		set { parameter140 = value; }
  	  	}

  	  	public SQLiteParameter extendfield45
  	  	{
  	  		get { return parameter141; }
  	  		set { parameter141 = value; }
  	  	}

  	  	public SQLiteParameter extendfield46
  	  	{
  	  		get { return parameter142; }
  	  		set { parameter142 = value; }
  	  	}

  	  	public SQLiteParameter extendfield47
  	  	{
  	  		get { return parameter143; }
  	  		set { parameter143 = value; }
  	  	}

  	  	public SQLiteParameter extendfield48
  	  	{
  	  		get { return parameter144; }
  	  		set { parameter144 = value; }
  	  	}

  	  	public SQLiteParameter extendfield49
  	  	{
  	  		get { return parameter145; }
  	  		set { parameter145 = value; }
  	  	}

  	  	public SQLiteParameter extendfield50
  	  	{
  	  		get { return parameter146; }
  	  		set { parameter146 = value; }
  	  	}

  	  	public SQLiteParameter extendfield51
  	  	{
  	  		get { return parameter147; }
  	  		set { parameter147 = value; }
  	  	}

  	  	public SQLiteParameter extendfield52
  	  	{
  	  		get { return parameter148; }
  	  		set { parameter148 = value; }
  	  	}

  	  	public SQLiteParameter extendfield53
  	  	{
  	  		get { return parameter149; }
  	  		set { parameter149 = value; }
  	  	}

  	  	public SQLiteParameter extendfield54
  	  	{
  	  		get { return parameter150; }
  	  		set { parameter150 = value; }
  	  	}

  	  	public SQLiteParameter extendfield55
  	  	{
  	  		get { return parameter151; }
  	  		set { parameter151 = value; }
  	  	}

  	  	public SQLiteParameter extendfield56
  	  	{
  	  		get { return parameter152; }
  	  		set { parameter152 = value; }
  	  	}

  	  	public SQLiteParameter extendfield57
  	  	{
  	  		get { return parameter153; }
  	  		set { parameter153 = value; }
  	  	}

  	  	public SQLiteParameter extendfield58
  	  	{
  	  		get { return parameter154; }
  	  		set { parameter154 = value; }
  	  	}

  	  	public SQLiteParameter extendfield59
  	  	{
  	  		get { return parameter155; }
  	  		set { parameter155 = value; }
  	  	}

  	  	/// <summary>
  	  	/// This is the last of the numbered run: 60 plus 96 gives parameter156, which leaves
  	  	/// parameter157 for the property below.
  	  	/// </summary>
  	  	public SQLiteParameter extendfield60
  	  	{
  	  		get { return parameter156; }
  	  		set { parameter156 = value; }
  	  	}

  	  	/// <summary>
  	  	/// This property breaks the extendfield naming but continues the field sequence at
  	  	/// parameter157.
  	  	/// </summary>
  	  	public SQLiteParameter pm1_csvid
  	  	{
  	  		get { return parameter157; }
  	  		set { parameter157 = value; }
  	  	}

  	  	/// <summary>
  	  	/// Because the type is nullable, null stands for no recorded time rather than the default
  	  	/// DateTime value of year 1.
  	  	/// </summary>
  	  	public DateTime? VisitorFirstMsgTime
  	  	{
  	  		get { return dateValue; }
  	  		set { dateValue = value; }
  	  	}

  	  	/// <summary>
  	  	/// These four strings are stored as plain text, not wrapped in SQLiteParameter objects, and
  	  	/// nothing here binds them to a command.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_SourceUrl
  	  	{
  	  		// Backed by textValue1; the other three strings use textValue2 to textValue4 in the
  	  		// order declared.
  	  		get { return textValue1; }
  	  		set { textValue1 = value; }
  	  	}

  	  	/// <summary>
  	  	/// This property has its own field, separate from VisitorFirstMsg_SourceUrl, so setting one
  	  	/// leaves the other unchanged.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_SourceUrlFirst
  	  	{
  	  		get { return textValue2; }
  	  		set { textValue2 = value; }
  	  	}

  	  	public string VisitorFirstMsg_PageUrl
  	  	{
  	  		get { return textValue3; }
  	  		set { textValue3 = value; }
  	  	}

  	  	/// <summary>
  	  	/// No trimming or length check is applied, so an empty or null keyword is kept exactly as
  	  	/// given.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_KeyWord
  	  	{
  	  		get { return textValue4; }
  	  		set { textValue4 = value; }
  	  	}
  	}
}
