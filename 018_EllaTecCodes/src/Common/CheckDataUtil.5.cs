/*
 * Parses JSON text into Newtonsoft arrays or objects, giving null instead of an exception, and
 * builds an SQL EXISTS fragment that filters an outer query by one user's visitor history.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
	public partial class CheckDataUtil
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static JArray Check_JArray(string _o)
		{
			try
			{
				return (JArray)JArray.Parse(_o);
			}
			catch
			{
				// Malformed text or a top level that is not an array ends here, so callers must
				// check for null.
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static JObject Check_JObject(string _o)
		{
			try
			{
				return (JObject)JObject.Parse(_o);
			}
			catch
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildSearchVisitorCondition(int id)
		{
			// The fragment starts with AND and needs the outer table aliased main; for id 7 it
			// keeps rows that have an enabled, undeleted history entry of user 7 with records
			// above zero.
			string old_condition = " AND EXISTS (SELECT 1 FROM ZhiHuan_VisitorHistory vh " + " WHERE vh.user_id = " + id.ToString() + " AND vh.yuanzhu_id_2 = main.ID AND vh.DeleteMark = 0 AND vh.EnabledMark = 1 AND vh.records > 0)";
			return old_condition;
		}
	}
}
