/*
 * Newtonsoft.Json model for one robot message; each JsonProperty attribute binds a lowercase JSON
 * key to a property, so renaming a property leaves the JSON name unchanged.
 */
using System;
using Newtonsoft.Json;

namespace EllaTec.Codes.DingZhi.DRAVONIA.Model;

public class RobotMsgModel
{
	[JsonProperty("siteid")]
	public string SiteId { get; set; }

	[JsonProperty("cid")]
	public string cid { get; set; }

	[JsonProperty("sid")]
	public string sid { get; set; }

	[JsonProperty("opentimestamp")]
	public long OpenTimestamp { get; set; }

	/// <summary>
	/// Newtonsoft reads the JSON date text into DateTime, and a value it cannot parse as a date
	/// makes deserialization throw.
	/// </summary>
	[JsonProperty("createtime")]
	public DateTime CreateTime { get; set; }

	[JsonProperty("releasetime")]
	public DateTime ReleaseTime { get; set; }

	[JsonProperty("frommsgid")]
	public string FromMsgId { get; set; }

	[JsonProperty("robotmsg")]
	public string RobotMsg { get; set; }

	[JsonProperty("attachment")]
	public string Attachment { get; set; }
}
