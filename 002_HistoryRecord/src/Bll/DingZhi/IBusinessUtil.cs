/*
 * Contract for a helper whose only member returns a customized condition string.
 */
namespace HistoryRecord.BLL.DingZhi
{
	public interface IBusinessUtil
	{
		string CustomizedCondition();
	}
}
