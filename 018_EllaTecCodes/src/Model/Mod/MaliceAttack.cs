/*
 * Plain record of one flagged visit: address, requested URL, integer kind, timestamp and count,
 * with defaults applied when constructed.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
	public partial class MaliceAttack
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

		public MaliceAttack()
		{
			InitializeDefaults(this);
		}
	}
}
