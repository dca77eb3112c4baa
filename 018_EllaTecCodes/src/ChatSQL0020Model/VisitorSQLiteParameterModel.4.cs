using System;
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Model
{
  	public partial class VisitorSQLiteParameterModel
  	{
  	  	/// <summary>
  	  	/// Each extendfieldNN property only stores and returns a SQLiteParameter reference. There
  	  	/// is no validation, no copying and no check of the parameter name or type. Assigning one
  	  	/// parameter object to two properties makes both share it, so setting Value through one
  	  	/// changes the other. Any null must be handled by the code that builds the command.
  	  	/// </summary>
  	  	public SQLiteParameter extendfield21
  	  	{
  	  		get { return fuu4knnmiJ0; }
  	  		set { fuu4knnmiJ0 = value; }
  	  	}

  	  	public SQLiteParameter extendfield22
  	  	{
  	  		get { return YJ84krY3S59; }
  	  		set { YJ84krY3S59 = value; }
  	  	}

  	  	public SQLiteParameter extendfield23
  	  	{
  	  		get { return bJE4kBpXTGv; }
  	  		set { bJE4kBpXTGv = value; }
  	  	}

  	  	public SQLiteParameter extendfield24
  	  	{
  	  		get { return x0r4k1Ly3dj; }
  	  		set { x0r4k1Ly3dj = value; }
  	  	}

  	  	public SQLiteParameter extendfield25
  	  	{
  	  		get { return kMb4k703hX7; }
  	  		set { kMb4k703hX7 = value; }
  	  	}

  	  	public SQLiteParameter extendfield26
  	  	{
  	  		get { return AO04kF4lWuL; }
  	  		set { AO04kF4lWuL = value; }
  	  	}

  	  	public SQLiteParameter extendfield27
  	  	{
  	  		get { return OiP4kMO3to3; }
  	  		set { OiP4kMO3to3 = value; }
  	  	}

  	  	public SQLiteParameter extendfield28
  	  	{
  	  		get { return egA4kVE3ftD; }
  	  		set { egA4kVE3ftD = value; }
  	  	}

  	  	public SQLiteParameter extendfield29
  	  	{
  	  		get { return Cun4ksSRbZY; }
  	  		set { Cun4ksSRbZY = value; }
  	  	}

  	  	public SQLiteParameter extendfield30
  	  	{
  	  		get { return PGL4k8NS0KI; }
  	  		set { PGL4k8NS0KI = value; }
  	  	}

  	  	public SQLiteParameter extendfield31
  	  	{
  	  		get { return Hs74kJfMYmA; }
  	  		set { Hs74kJfMYmA = value; }
  	  	}

  	  	public SQLiteParameter extendfield32
  	  	{
  	  		get { return GS34kZVdSDL; }
  	  		set { GS34kZVdSDL = value; }
  	  	}

  	  	public SQLiteParameter extendfield33
  	  	{
  	  		get { return dX94k5bXgaI; }
  	  		set { dX94k5bXgaI = value; }
  	  	}

  	  	public SQLiteParameter extendfield34
  	  	{
  	  		get { return lov4kAGijIj; }
  	  		set { lov4kAGijIj = value; }
  	  	}

  	  	public SQLiteParameter extendfield35
  	  	{
  	  		get { return O0C4kdrNC34; }
  	  		set { O0C4kdrNC34 = value; }
  	  	}

  	  	public SQLiteParameter extendfield36
  	  	{
  	  		get { return SFR4kGv6wUF; }
  	  		set { SFR4kGv6wUF = value; }
  	  	}

  	  	public SQLiteParameter extendfield37
  	  	{
  	  		get { return Tic4kunLodB; }
  	  		set { Tic4kunLodB = value; }
  	  	}

  	  	public SQLiteParameter extendfield38
  	  	{
  	  		get { return biW4kinbWAf; }
  	  		set { biW4kinbWAf = value; }
  	  	}

  	  	public SQLiteParameter extendfield39
  	  	{
  	  		get { return Q4B4k6YYcYD; }
  	  		set { Q4B4k6YYcYD = value; }
  	  	}

  	  	public SQLiteParameter extendfield40
  	  	{
  	  		get { return vjw4kQ4m5xv; }
  	  		set { vjw4kQ4m5xv = value; }
  	  	}

  	  	public SQLiteParameter extendfield41
  	  	{
  	  		get { return QGC4keIUuEc; }
  	  		set { QGC4keIUuEc = value; }
  	  	}

  	  	public SQLiteParameter extendfield42
  	  	{
  	  		get { return oHk4kjxpbM2; }
  	  		set { oHk4kjxpbM2 = value; }
  	  	}

  	  	public SQLiteParameter extendfield43
  	  	{
  	  		get { return mq74kHYfTUp; }
  	  		set { mq74kHYfTUp = value; }
  	  	}

  	  	public SQLiteParameter extendfield44
  	  	{
  	  		get { return Oig4kzTxenM; }
  	  		set { Oig4kzTxenM = value; }
  	  	}

  	  	public SQLiteParameter extendfield45
  	  	{
  	  		get { return iiS4Nb8i4Ap; }
  	  		set { iiS4Nb8i4Ap = value; }
  	  	}

  	  	public SQLiteParameter extendfield46
  	  	{
  	  		get { return ED24N4yNp0i; }
  	  		set { ED24N4yNp0i = value; }
  	  	}

  	  	public SQLiteParameter extendfield47
  	  	{
  	  		get { return VIb4NoTuBO3; }
  	  		set { VIb4NoTuBO3 = value; }
  	  	}

  	  	public SQLiteParameter extendfield48
  	  	{
  	  		get { return GtH4NTk0SPT; }
  	  		set { GtH4NTk0SPT = value; }
  	  	}

  	  	public SQLiteParameter extendfield49
  	  	{
  	  		get { return VQu4Nkv2D46; }
  	  		set { VQu4Nkv2D46 = value; }
  	  	}

  	  	public SQLiteParameter extendfield50
  	  	{
  	  		get { return BRm4NNxDEdZ; }
  	  		set { BRm4NNxDEdZ = value; }
  	  	}

  	  	public SQLiteParameter extendfield51
  	  	{
  	  		get { return vCP4NR5YG4Z; }
  	  		set { vCP4NR5YG4Z = value; }
  	  	}

  	  	public SQLiteParameter extendfield52
  	  	{
  	  		get { return U1n4Naln5fd; }
  	  		set { U1n4Naln5fd = value; }
  	  	}

  	  	public SQLiteParameter extendfield53
  	  	{
  	  		get { return N5A4NY6pbxv; }
  	  		set { N5A4NY6pbxv = value; }
  	  	}

  	  	public SQLiteParameter extendfield54
  	  	{
  	  		get { return jFJ4NXyZkOW; }
  	  		set { jFJ4NXyZkOW = value; }
  	  	}

  	  	public SQLiteParameter extendfield55
  	  	{
  	  		get { return y5x4NUS0cQY; }
  	  		set { y5x4NUS0cQY = value; }
  	  	}

  	  	public SQLiteParameter extendfield56
  	  	{
  	  		get { return cvu4N03OUCi; }
  	  		set { cvu4N03OUCi = value; }
  	  	}

  	  	public SQLiteParameter extendfield57
  	  	{
  	  		get { return KqD4NOdYKK5; }
  	  		set { KqD4NOdYKK5 = value; }
  	  	}

  	  	public SQLiteParameter extendfield58
  	  	{
  	  		get { return Fn24Nhpl8Li; }
  	  		set { Fn24Nhpl8Li = value; }
  	  	}

  	  	public SQLiteParameter extendfield59
  	  	{
  	  		get { return Olj4NI85D2S; }
  	  		set { Olj4NI85D2S = value; }
  	  	}

  	  	public SQLiteParameter extendfield60
  	  	{
  	  		get { return rDF4NCXFH3w; }
  	  		set { rDF4NCXFH3w = value; }
  	  	}

  	  	/// <summary>
  	  	/// The record id parameter is kept apart from the extra-field parameters, so code that
  	  	/// binds the fields must set this one as well. The property stores and returns the same
  	  	/// SQLiteParameter instance with no check, so a null here stays null.
  	  	/// </summary>
  	  	public SQLiteParameter pm1_csvid
  	  	{
  	  		get { return q6i4N2ajBAa; }
  	  		set { q6i4N2ajBAa = value; }
  	  	}

  	  	/// <summary>
  	  	/// Nullable, so null stands for "no first-message time" rather than a default DateTime.
  	  	/// Callers must check HasValue before reading the value; the property neither fills in a
  	  	/// time nor rejects null.
  	  	/// </summary>
  	  	public DateTime? VisitorFirstMsgTime
  	  	{
  	  		get { return rFx4NKgPGHg; }
  	  		set { rFx4NKgPGHg = value; }
  	  	}

  	  	/// <summary>
  	  	/// Plain string holders with no trimming, length limit or URL check. Null and empty are
  	  	/// both passed through unchanged, so code that writes these to the database decides how to
  	  	/// treat them.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_SourceUrl
  	  	{
  	  		get { return XOV4NtRkoxm; }
  	  		set { XOV4NtRkoxm = value; }
  	  	}

  	  	/// <summary>
  	  	/// A separate property from VisitorFirstMsg_SourceUrl. Each setter writes only its own
  	  	/// field, so setting one never fills in the other.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_SourceUrlFirst
  	  	{
  	  		get { return BNi4NmWSKI2; }
  	  		set { BNi4NmWSKI2 = value; }
  	  	}

  	  	public string VisitorFirstMsg_PageUrl
  	  	{
  	  		get { return T7A4ND2cFJr; }
  	  		set { T7A4ND2cFJr = value; }
  	  	}

  	  	/// <summary>
  	  	/// Stored exactly as given. Any decoding or normalising of the keyword has to happen before
  	  	/// it is assigned.
  	  	/// </summary>
  	  	public string VisitorFirstMsg_KeyWord
  	  	{
  	  		get { return V894NlhMBCm; }
  	  		set { V894NlhMBCm = value; }
  	  	}
  	}
}
