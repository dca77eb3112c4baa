using System;

namespace CymeRia.Code.ReportModel
{
	/// <summary>
	/// Chat counts grouped by day, with daytime carrying the date.
	/// </summary>
	public class ChatDate : Chat
	{
		public DateTime daytime
		{
			get;
			set;
		}
	    // Members that the report pieces use and no copy of this class held, written from their callers.
	    public DateTime lastUpdateTime { get; set; }
	}
}
