/*
 * ModParameter pairs a siteid string with a keys string array, each behind a plain get/set
 * property. Its constructor runs InitializeRuntime and then InitializeInstance on the new object.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
	public partial class ModParameter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _siteid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string[] _keys;

		public string siteid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._siteid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._siteid = value;
			}
		}

		/// <summary>
		/// The getter returns the stored array itself, not a copy, so changing an element through
		/// keys changes what every holder of this object sees; keys starts as null.
		/// </summary>
		public string[] keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._keys;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._keys = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModParameter()
		{
			ZalneZo.ModParameter.InitializeRuntime();
			ZalneZo.ModParameter.InitializeInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
		}
	}
}
