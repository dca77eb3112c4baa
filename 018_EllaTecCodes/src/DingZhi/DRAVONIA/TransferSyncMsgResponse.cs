/*
 * Deserialized reply of the sync-message endpoint: status code, message and data.
 */
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class TransferSyncMsgResponse
	{
		public int status { get; set; }
		public string msg { get; set; }

		public TransferSyncMsgData data { get; set; }

	}
}
