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
	    // Members that the report pieces use and no copy of this class held, written from their callers.
	    public int Active { get; set; }
	    public DateTime Date { get; set; }
	    public string Item { get; set; }
	    public int Lead { get; set; }
	    public int Unicom { get; set; }
	    public int Vip { get; set; }
	    public int Zero { get; set; }
	}
}
