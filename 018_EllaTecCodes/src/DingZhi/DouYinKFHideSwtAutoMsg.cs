/*
 * Checks a site id against a fixed list using an exact, case-sensitive match; the list is rebuilt
 * on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EllaTec.Codes.DingZhi
{
	public class DouYinKFHideSwtAutoMsg
	{
		public static bool IsHideSwtAutoMsg(string siteid)
		{
			List<string> arr = new List<string> { "53000", "53001", "53002", "53003", "53004", "53005", "53006", "53007", "53008", "53009", "53010", "53011", "53005",
				"53013", "53014", "53015", "53016", "53017", "53018", "53019", "53020", "53021", "53022", "53023", "53024" };
			// A null, padded or differently cased id matches nothing, so the method returns false.
			if (arr.Contains(siteid)) {
				return true;
			}
			return false;
		}
	}
}
