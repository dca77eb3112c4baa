using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;
namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// Payload sent to the service as JSON under the lowercase names set on each property. Only the
    /// sid/cid rules stated below are documented here; nothing in this class enforces them.
    /// </summary>
    public class TrackModel
    {
		/// <summary>
		/// 记录会话跟踪的访问地址 1-进入 2-退出
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "synctype")]
		public string SyncType { get; set; }

		/// <summary>
		/// 客服编号
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "siteid")]
		public string SiteId { get; set; }

		/// <summary>
		/// 客户编号 cid 与 sid 二者必须至少存在一个
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "cid")]
		public string cid { get; set; }

		/// <summary>
		/// 会话Id cid 与 sid 二者必须至少存在一个，如果都存在则使用 sid
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "sid")]
		public string sid { get; set; }


		/// <summary>
		/// WEB的服务器时间戳
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "opentimestamp")]
		public long OpenTimestamp { get; set; }


		/// <summary>
		/// 会话接入访问地址记录
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "tracklist")]
		public List<TrackItem> TrackList { get; set; }

		/// <summary>
		/// 同步时间
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "synctime")]
		public DateTime SyncTime { get; set; }

		/// <summary>
		/// 同步时间戳
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "synctimestamp")]
		public long SyncTimestamp
		{
			get
			{
				// Computed from SyncTime on every read and has no setter, so setting SyncTime is
				// the only way to change the serialized synctimestamp.
				return TimestampHelper.DateTimeToUnix(this.SyncTime);
			}
		}

	}
}
