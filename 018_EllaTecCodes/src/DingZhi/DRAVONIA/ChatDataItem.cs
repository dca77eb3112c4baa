/*
 * Plain data holder for one chat record; its robotmsgs array carries the individual messages as
 * Robotmsg items.
 */
namespace EllaTec.Codes.DingZhi.DRAVONIA;

public class ChatDataItem
{
	public string CR_CreateNumber { get; set; }

	public string siteid { get; set; }

	public string cid { get; set; }

	public string sid { get; set; }

	public string msgid { get; set; }

	public Robotmsg[] robotmsgs { get; set; }

	public string synctime { get; set; }

	/// <summary>
	/// Sync time appears twice, as text in synctime and as this number, with nothing here keeping
	/// them in step.
	/// </summary>
	public long synctimestamp { get; set; }

	public string customname { get; set; }

	public long tick { get; set; }

	public string createtime { get; set; }
}
