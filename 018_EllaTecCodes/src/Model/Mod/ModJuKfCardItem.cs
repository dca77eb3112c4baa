/*
 * Holds four string fields and converts them to a JSON object keyed by the same names.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
	public class ModJuKfCardItem
	{
		public string id { get; set; }

		public string msgtype { get; set; }

		public string card_major_title { get; set; }

		public string input_button_text { get; set; }

		/// <summary>
		/// Each call builds a new JObject from the current property values.
		/// </summary>
		public JObject GetJson()
		{
			JObject val = new JObject();
			val.Add("id", id);
			val.Add("msgtype", msgtype);
			val.Add("card_major_title", card_major_title);
			val.Add("input_button_text", input_button_text);
			return val;
		}
	}
}
