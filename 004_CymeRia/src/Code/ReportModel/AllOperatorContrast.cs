namespace CymeRia.Code.ReportModel
{
	/// <summary>
	/// Per-operator figures for a comparison, keyed by the integer type rather than a date.
	/// </summary>
	public class AllOperatorContrast
	{
		public int type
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
	    public string item { get; set; }
	    public int nArrive { get; set; }
	    public int nCost { get; set; }
	    public int nResp { get; set; }
	    public int nSpendCount { get; set; }
	    public int nType { get; set; }
	    public int nUse { get; set; }
	}
}
