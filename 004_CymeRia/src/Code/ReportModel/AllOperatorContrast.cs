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
	}
}
