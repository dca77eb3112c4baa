/*
 * Declares plain data holders nested in AllOperatorData, each pairing an operator name with
 * integer counters and holding no logic beyond auto-properties. OperatorFirstDay and OperatorInDay
 * add a date to the counts that OperatorFirst and OperatorIn hold without one. The First and InDay
 * types also track invite, accept, refuse and request counts. OperatorTalkMark adds its own
 * counters and an int-to-int turneffect map, and no type shares state with another.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using CymeRia.Code;
using CymeRia.Code.ReportData;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace CymeRia.Code.ReportData
{
	public partial class AllOperatorData
	{
		private partial class OperatorTalkMark
		{
			public string oname
			{
				get;
				set;
			}

			public int visitorcount
			{
				get;
				set;
			}

			public int talkcount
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

			public int fknocount
			{
				get;
				set;
			}

			public int kfnocount
			{
				get;
				set;
			}

			public int kfnotaccepted
			{
				get;
				set;
			}

			/// <summary>
			/// The constructor does not create this dictionary, so it stays null until assigned and
			/// must be set before entries are added or read.
			/// </summary>
			public Dictionary<int, int> turneffect
			{
				get;
				set;
			}

			/// <summary>
			/// Leaves every int counter at zero and oname null, so an instance only carries data
			/// the caller assigns.
			/// </summary>
			public OperatorTalkMark()
			{
			}
		}

		/// <summary>
		/// Holds the same counters as OperatorFirst plus sdate, so one instance stands for one
		/// operator on one date.
		/// </summary>
		private class OperatorFirstDay
		{
			/// <summary>
			/// Stays DateTime.MinValue until assigned, since the constructor leaves it at the
			/// type's default.
			/// </summary>
			public DateTime sdate
			{
				get;
				set;
			}

			public string oname
			{
				get;
				set;
			}

			public int talkcount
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

			public int invitecount
			{
				get;
				set;
			}

			public int acceptcount
			{
				get;
				set;
			}

			public int refusecount
			{
				get;
				set;
			}

			public int requestcount
			{
				get;
				set;
			}

			public OperatorFirstDay()
			{
			}
		}

		private class OperatorFirst
		{
			public string oname
			{
				get;
				set;
			}

			public int talkcount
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

			public int invitecount
			{
				get;
				set;
			}

			public int acceptcount
			{
				get;
				set;
			}

			public int refusecount
			{
				get;
				set;
			}

			public int requestcount
			{
				get;
				set;
			}

			public OperatorFirst()
			{
			}
		}

		/// <summary>
		/// Mirrors OperatorFirstDay field for field, so code reading one can read the other the
		/// same way.
		/// </summary>
		private class OperatorInDay
		{
			public DateTime sdate
			{
				get;
				set;
			}

			public string oname
			{
				get;
				set;
			}

			public int talkcount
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

			public int invitecount
			{
				get;
				set;
			}

			public int acceptcount
			{
				get;
				set;
			}

			public int refusecount
			{
				get;
				set;
			}

			public int requestcount
			{
				get;
				set;
			}

			public OperatorInDay()
			{
			}
		}

		private partial class OperatorIn
		{
			public string oname
			{
				get;
				set;
			}

			public int talkcount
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
}
