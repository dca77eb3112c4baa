/*
 * Holds one cross-site entry with a site ID, remark and address, and turns it into JSON.
 */
using System;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
	[Serializable]
	public class ModSwtCrossSiteItem
	{
        /// <summary>跨站点的地址</summary>
        public string SwtSiteURL { get; set; } = "";

		public ModSwtCrossSiteItem()
		{
			// New items start with empty strings rather than null.
			SiteID = Remark = "";
		}

		public string SiteID
		{
			get;
			set;
		}

		public string Remark
		{
			get;
			set;
		}

		/// <summary>
		/// Only SiteID and Remark go into the JSON, and SwtSiteURL is left out.
		/// </summary>
		public JObject GetJson()
		{
			JObject jObject = new JObject();
			jObject.Add("SiteID", SiteID);
			jObject.Add("Remark", Remark);
			return jObject;
		}
	}
}
