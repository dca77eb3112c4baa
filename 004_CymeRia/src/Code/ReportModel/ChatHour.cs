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
	}
}
