/*
 * Sync payload for one site, grouping chats into two ChatDataItem arrays plus an array of sid
 * strings.
 */
namespace EllaTec.Codes.DingZhi.DRAVONIA;

public class TransferSyncMsgData
{
	public string siteid { get; set; }

	public string customname { get; set; }

	public ChatDataItem[] currentaccountdatalist { get; set; }

	public ChatDataItem[] waitanswerdatalist { get; set; }

	public string[] waitchecksidlist { get; set; }
}
