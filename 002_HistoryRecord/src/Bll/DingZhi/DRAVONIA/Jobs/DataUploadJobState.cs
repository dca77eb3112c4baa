/*
 * Names the states an upload job's jobState property can hold.
 */
namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Jobs
{
	public enum DataUploadJobState
	{
		Initial,
		Working,
		Pausing,
		Finished
	}
}
