/*
 * Contract for an upload job run through a BackgroundWorker, exposing its state plus start, pause,
 * continue, stop and reset calls.
 */
using System.ComponentModel;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Jobs
{
	public interface IDataUploadJob
	{
		BackgroundWorker _bgWorker
		{
			get;
			set;
		}

		DataUploadJobState jobState
		{
			get;
			set;
		}

		void JobStart(HistoryRecord.BLL.DingZhi.DRAVONIA.Model.JobArgumentModel jobArgument);

		void JobPause();

		void JobContinue();

		void JobStop();

		void JobReset();
	}
}
