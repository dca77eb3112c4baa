/*
 * Groups the page text for a visitor analysis: a title description, per-search-engine entries, and
 * keywords and friend links each held both as a string and as a LinkTypeForHtml list.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
	public partial class MaliceVisitorAnalysis
	{
		public string TitleDescribetion { get; set; }

		public List<MaliceVisitorAnalysisForSearchEngine> MaliceVisitorAnalysisForSearchEngine { get; set; }

		public string OtherKeyword { get; set; }

		public List<LinkTypeForHtml> OtherKeywordList { get; set; }

		public List<LinkTypeForHtml> FriendLinkList { get; set; }

		public string FriendLink { get; set; }

		public MaliceVisitorAnalysis()
		{
			InitializeDefaults(this);
		}
	}
}
