using System;

namespace CymeRia.Code.ReportModel
{
	/// <summary>
	/// Per-operator conversation figures for one date; the count fields stay zero until set.
	/// </summary>
	public class AllOperator
	{
		public DateTime kdate
		{
			get;
			set;
		}

		public string operatorname
		{
			get;
			set;
		}

		public int talkcount
		{
			get;
			set;
		}

		public int yxtalkcount
		{
			get;
			set;
		}

		public int pcount
		{
			get;
			set;
		}

		public int hcount
		{
			get;
			set;
		}

		public int jcount
		{
			get;
			set;
		}
	}
}
