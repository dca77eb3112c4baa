/*
 * Describes one message inside a synced conversation as a JSON object, with every field a plain
 * string except MsgTime and its derived Unix form.
 */
using System;
using Newtonsoft.Json;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class MsgItem
	{
		[JsonProperty("msgid")]
		public string MsgId { get; set; }

		[JsonProperty("msgsource")]
		public string MsgSource { get; set; }

		[JsonProperty("msgtype")]
		public string MsgType { get; set; }

		[JsonProperty("msgoperator")]
		public string MsgOperator { get; set; }

		[JsonProperty("operatormsgtype")]
		public string OperatorMsgType { get; set; }

		[JsonProperty("msgcontent")]
		public string MsgContent { get; set; }

		[JsonProperty("isleftcontact")]
		public string IsLeftContact { get; set; }

		[JsonProperty("phoneinfo")]
		public string PhoneInfo { get; set; }

		[JsonProperty("weixininfo")]
		public string WeiXinInfo { get; set; }

		[JsonProperty("msgtime")]
		public DateTime MsgTime { get; set; }

		/// <summary>
		/// Derived from MsgTime by TimestampHelper on every read; having no setter, it is written
		/// on serialization and skipped when JSON is read back, so only msgtime sets the time.
		/// </summary>
		[JsonProperty("msgtimestemp")]
		public long MsgTimestemp
		{
			get
			{
				return TimestampHelper.DateTimeToUnix(MsgTime);
			}
		}

		[JsonProperty("attachment")]
		public string Attachment { get; set; }
	}
}
