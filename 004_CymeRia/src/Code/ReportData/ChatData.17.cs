/*
 * Declares field-only records for chat report rows, each holding the same set of counters. They
 * are grouped by talk page, area or department. Each grouping has one form with an sdate and one
 * without. ChatDayTime has an sdate and no grouping key. No type has logic, so callers fill and
 * read the public fields directly.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;

using CymeRia;

namespace CymeRia.Code.ReportData
{
	public partial class ChatData
	{
		/// <summary>
		/// Unlike every other record here, visitorcount is an object, so readers must convert it
		/// before doing arithmetic.
		/// </summary>
		public class TalkPageChatDay
		{
			public DateTime sdate;

			public string talkpage;
			public object visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		/// <summary>
		/// Same counters as TalkPageChatDay without sdate, and here visitorcount is an int.
		/// </summary>
		public class TalkPageChat
		{
			public string talkpage;
			public int visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		public class AreaChatDay
		{
			public DateTime sdate;

			public string area;
			public int visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		public class AreaChat
		{
			public string area;
			public int visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		/// <summary>
		/// The department key is an int, while the talk page and area keys are strings.
		/// </summary>
		public class DepartmentChatDay
		{
			public DateTime sdate;

			public int department;
			public int visitorcount;

            public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		public class DepartmentChat
		{
			public int department;
			public int visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}

		/// <summary>
		/// Per-day totals with no grouping key.
		/// </summary>
		public class ChatDayTime
		{
			public DateTime sdate;
			public int visitorcount;

			public int talkcount;

			public int pcount;
			public int hcount;
			public int jcount;
			public int fknocount;
			public int kfnocount;
			public int kfnotaccepted;
		}
	}

}
