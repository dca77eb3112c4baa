/*
 * Holds one visitor's left message as a JSON record under lowercase Newtonsoft names; the two
 * DateTime fields each have a read-only Unix counterpart derived from them on every read.
 */
using System;
using Newtonsoft.Json;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class LeaveMessageModel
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

		[JsonProperty("guestname")]
		public string GuestName { get; set; }

		[JsonProperty("phone")]
		public string Phone { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("leavemessage")]
		public string LeaveMessage { get; set; }

		[JsonProperty("msgtime")]
		public DateTime MsgTime { get; set; }

		/// <summary>
		/// Computed from MsgTime on each get, with no setter, so Newtonsoft writes it out but never
		/// reads it back in.
		/// </summary>
		[JsonProperty("msgtimestemp")]
		public long MsgTimestemp
		{
			get
			{
				return TimestampHelper.DateTimeToUnix(MsgTime);
			}
		}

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
		/// The four contact and message texts start as empty strings so an unfilled record
		/// serializes them as "" rather than null; the other strings stay null.
		/// </summary>
		public LeaveMessageModel()
		{
			GuestName = "";
			Phone = "";
			Email = "";
			LeaveMessage = "";
		}
	}
}
