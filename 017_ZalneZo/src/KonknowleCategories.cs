/*
 * KonknowleCategories holds two strings, ID and Categories, each read and written through a
 * property over one private field with no checks, so null and empty strings pass through
 * unchanged. Its constructor first makes the static InitializeRuntime call and then passes the new
 * object to InitializeInstance, while ReturnsTrue and ReturnsFalse only return constants.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
	public partial class KonknowleCategories
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _categories;

		public string ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._id;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._id = value;
			}
		}

		public string Categories
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._categories;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._categories = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public KonknowleCategories()
		{
			// This call sits in the instance constructor, so it runs on every construction and not
			// once per type.
			ZalneZo.KonknowleCategories.InitializeRuntime();
			ZalneZo.KonknowleCategories.InitializeInstance(this);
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
