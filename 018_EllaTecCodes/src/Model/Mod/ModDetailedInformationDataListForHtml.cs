/*
 * Bundles the data one detail view needs into a single object: a visitor analysis, a flagged-visit
 * record, chat and track lists, visitor entries, system page data and search-form start data.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
	public partial class ModDetailedInformationDataListForHtml
	{
		public MaliceVisitorAnalysis MaliceVissitorAnlatsis { get; set; }

		public MaliceAttack MaliceVisitAttackInfo { get; set; }

		public List<ChatRecordForHtml> ChartModel { get; set; }

		public List<VisitorInfo> VisitorInfoList { get; set; }

		public HtmlModelForSystem HtmlDataForSystem { get; set; }

		public List<TrackData> TrackDataList { get; set; }

		public SearchMaliceVisitor_json_output MaliceFrmInitData { get; set; }

		public ModDetailedInformationDataListForHtml()
		{
			InitializeDefaults(this);
		}
	}
}
