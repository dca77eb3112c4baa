/*
 * State of one chat session: identifiers, typed message, status, visitor strings and reply count.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
	public partial class ModCurrentChatInfo
	{
		public string SiteID { get; set; }

		public string SessionID { get; set; }

		public string FrontSiteidUserid { get; set; }

		public string InputID { get; set; }

		public string InputMsgContent { get; set; }

		public int Status { get; set; }

		public List<string> TotalVisitor { get; set; }

		public int TotalReplayMsgCount { get; set; }

		public ModCurrentChatInfo()
		{
			FrontSiteidUserid = "";
			// FrontSiteidUserid, set before this call, can be changed by it, whereas the fields
			// assigned below always end with these values.
			InitializeDefaults(this);
			SiteID = "";
			SessionID = "";
			InputID = "";
			InputMsgContent = "";
			// Starting at -1 rather than 0 marks a status never set.
			Status = -1;
			TotalVisitor = new List<string>();
			TotalReplayMsgCount = 0;
		}
	}
}
