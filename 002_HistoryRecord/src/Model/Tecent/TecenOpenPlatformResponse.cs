/*
 * Property-only classes shaped like a structured reply: status and trace fields at the top level,
 * with a Data object that carries paging figures in Page_Info and a list of leads_info entries.
 */
using System.Collections.Generic;

namespace HistoryRecord.Model.Tecent
{
	public class TecenOpenPlatformResponse
	{
		public int code { get; set; }
		public string message { get; set; }
		public string message_cn { get; set; }
		public string code_type { get; set; }
		public string trace_id { get; set; }
		public Data data { get; set; }
	}

	public class Data
	{
		public Page_Info page_info { get; set; }
		public List<leads_info> leads_info { get; set; }
	}

	public class Page_Info
	{
		public int page { get; set; }
		public int page_size { get; set; }
		public int total_number { get; set; }
		public int total_page { get; set; }
	}
}
