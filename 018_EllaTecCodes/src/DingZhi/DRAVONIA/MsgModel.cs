/*
 * Wraps a conversation sync as a JSON record holding session identifiers, the list of MsgItem
 * entries and the sync time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class MsgModel
	{
		[JsonProperty("synctype")]
		public string SyncType { get; set; }

		[JsonProperty("siteid")]
		public string SiteId { get; set; }

		[JsonProperty("cid")]
		public string cid { get; set; }

		[JsonProperty("sid")]
		public string sid { get; set; }

		[JsonProperty("opentimestamp")]
		public long OpenTimestamp { get; set; }

		[JsonProperty("msglist")]
		public List<MsgItem> MsgList { get; set; }

		[JsonProperty("synctime")]
		public DateTime SyncTime { get; set; }

		[JsonProperty("synctimestamp")]
		public long SyncTimestamp
		{
			get
			{
				return TimestampHelper.DateTimeToUnix(SyncTime);
			}
		}

		/// <summary>
		/// Starting with an empty list lets callers add items at once and makes an empty sync
		/// serialize as [] rather than null.
		/// </summary>
		public MsgModel()
		{
			MsgList = new List<MsgItem>();
		}
	}
}
