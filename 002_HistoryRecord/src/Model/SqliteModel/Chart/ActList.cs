/*
 * Plain data holder with no logic: every member is an auto-property, with id and actkind as
 * integers and vtime kept as text rather than a DateTime.
 */
namespace HistoryRecord.Model.SqliteModel.Chart
{
	public class ActList
	{
		public int id { get; set; }

		public string oname { get; set; }

		public string ip { get; set; }

		public string ipfrom { get; set; }

		public string vtime { get; set; }

		public int actkind { get; set; }

		public string klknum { get; set; }

		public string maclist { get; set; }

		public string iplist { get; set; }

		public string weixinname { get; set; }
	}
}
