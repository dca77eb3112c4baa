using System;

namespace CymeRia.Code.ReportModel
{
	/// <summary>
	/// Chat counts grouped by hour, with hourtime carrying the hour.
	/// </summary>
	public class ChatHour : Chat
	{
		public DateTime hourtime
		{
			get;
			set;
		}
	    // Members that the report pieces use and no copy of this class held, written from their callers.
	    public DateTime lastUpdateTime { get; set; }
	}
}
