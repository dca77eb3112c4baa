using System;
using EllaTec.Codes.Common;
namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	/// <summary>
	/// One visited page within a tracked session. The JSON name "tracktimestemp" is spelled as the
	/// receiving side expects, so it must stay unchanged.
	/// </summary>
	public class TrackItem
	{
		/// <summary>
		/// 记录会话跟踪的访问地址
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "pageurl")]
		public string PageUrl { get; set; }

		/// <summary>
		/// 直接访问url
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "pagereferrer")]
		public string PageReferrer { get; set; }

		/// <summary>
		/// 访问网页标题
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "pagetitle")]
		public string PageTitle { get; set; }

		/// <summary>
		/// 访问来源网站名
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "refertitle")]
		public string ReferTitle { get; set; }

		/// <summary>
		/// 访问说明
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "explain")]
		public string Explain { get; set; }

		/// <summary>
		/// 搜索引擎页
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "searchurl")]
		public string SearchUrl { get; set; }

		/// <summary>
		/// 搜索关键词
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "searchkey")]
		public string SearchKey { get; set; }

		/// <summary>
		/// 访问时间
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "tracktime")]
		public DateTime TrackTime { get; set; }

		/// <summary>
		/// 访问时间戳
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "tracktimestemp")]
		public long TrackTimestemp { get; set; }
	}
}
