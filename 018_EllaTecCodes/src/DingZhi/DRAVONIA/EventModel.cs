/*
 * Holds one event record that Newtonsoft.Json reads and writes under lowercase keys. Each public
 * property passes straight through to a private field. EventTimestemp is the exception: it has no
 * field and is recomputed from EventTime on every read.
 */
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class EventModel
	{
		/// <summary>
		/// Never hides the backing fields in the debugger, so only the properties appear and each
		/// value is not shown twice.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string syncType;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string siteId;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string cidValue;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string sidValue;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private long openTimestamp;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string eventType;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string eventMsg;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.DateTime eventTime;
		/// <summary>
		/// The JSON key comes from this attribute, not from the property name, so renaming a
		/// property leaves the wire format unchanged.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("synctype")]
		public string SyncType
		{
			get => syncType;
			set => syncType = value;
		}
		[Newtonsoft.Json.JsonProperty("siteid")]
		public string SiteId
		{
			get => siteId;
			set => siteId = value;
		}
		[Newtonsoft.Json.JsonProperty("cid")]
		public string cid
		{
			get => cidValue;
			set => cidValue = value;
		}
		[Newtonsoft.Json.JsonProperty("sid")]
		public string sid
		{
			get => sidValue;
			set => sidValue = value;
		}
		/// <summary>
		/// Unlike EventTime, this timestamp is stored as a raw long and is never converted.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("opentimestamp")]
		public long OpenTimestamp
		{
			get => openTimestamp;
			set => openTimestamp = value;
		}
		[Newtonsoft.Json.JsonProperty("eventtype")]
		public string EventType
		{
			get => eventType;
			set => eventType = value;
		}
		[Newtonsoft.Json.JsonProperty("eventmsg")]
		public string EventMsg
		{
			get => eventMsg;
			set => eventMsg = value;
		}
		[Newtonsoft.Json.JsonProperty("eventtime")]
		public System.DateTime EventTime
		{
			get => eventTime;
			set => eventTime = value;
		}
		/// <summary>
		/// There is no setter, so this value is written when serializing, and any incoming value is
		/// not stored.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("eventtimestemp")]
		public long EventTimestemp
		{
			get
			{
				// The value follows EventTime, so any change to EventTime shows up here on the
				// next read.
				return TimestampHelper.DateTimeToUnix(EventTime);
			}
		}
	}
}
