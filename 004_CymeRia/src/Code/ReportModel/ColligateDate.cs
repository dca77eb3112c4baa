/*
 * Extends the combined-report row with a day timestamp and a boolean IsCompare flag.
 */
using System;

namespace CymeRia.Code.ReportModel
{
	public class ColligateDate : Colligate
	{
		public DateTime daytime
		{
			get;
			set;
		}

		public bool IsCompare
		{
			get;
			set;
		}
	}
}
