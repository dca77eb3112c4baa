/*
 * Carries quick-reply fields as strings and turns them into a JSON object whose keys match the
 * property names.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
	public class ModDouyinQuickReplyItem
	{
		public string reply_id { get; set; }

		public string bisid { get; set; }

		public string openid { get; set; }

		public string rule_name { get; set; }

		public string content_text { get; set; }

		public string content_type { get; set; }

		public string reply_desc { get; set; }

		public string extra { get; set; }

		/// <summary>
		/// Each call builds a new JObject, and the keys appear in the order of the Add calls, so
		/// rule_name comes last.
		/// </summary>
		public JObject GetJson()
		{
			JObject val = new JObject();
			val.Add("reply_id", reply_id);
			val.Add("bisid", bisid);
			val.Add("openid", openid);
			val.Add("content_text", content_text);
			val.Add("content_type", content_type);
			val.Add("extra", extra);
			val.Add("reply_desc", reply_desc);
			val.Add("rule_name", rule_name);
			return val;
		}
	}
}
