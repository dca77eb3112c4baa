/*
 * Plain data holder with no logic: every member is an auto-property, so the ints start at zero and
 * newtime at DateTime.MinValue until assigned.
 */
using System;

namespace HistoryRecord.Model.SqliteModel.PRISAVEL
{
	public class MaliceAttack
	{
		public int id { get; set; }

		public string ip { get; set; }

		public string cid { get; set; }

		public string tishi { get; set; }

		public string url { get; set; }

		public int kind { get; set; }

		public DateTime newtime { get; set; }

		public string oname { get; set; }

		public int countall { get; set; }
	}
}
