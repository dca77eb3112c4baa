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
	}
}
