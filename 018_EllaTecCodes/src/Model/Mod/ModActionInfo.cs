/*
 * Holds a login time and a set of action-info strings, and turns them into one JSON object. The
 * constructor sets every string to empty and the time to DateTime.MinValue, so a fresh instance
 * serializes with empty strings rather than nulls.
 */
using System;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
	[Serializable]
	public class ModActionInfo
	{
		public ModActionInfo()
		{
			Logintime = DateTime.MinValue;
			ZenteTo_Actinfo = "";
			TalleRel_Actinfo = "";
			ZalneZo_Actinfo = "";
			LRkyjconfig_Actinfo = "";
			IxreDor_Actinfo = "";
			ObdaNor_Actinfo = "";
			CymeRia_Actinfo = "";
			Historyrecord_leavingmessage_Actinfo = "";
			Historyrecord_history_Actinfo = "";
			SyvoNo_Actinfo = "";
			EllaTec_Actinfo = "";
		}

		public DateTime Logintime
		{
			get;
			set;
		}

		public string EllaTec_Actinfo
		{
			get;
			set;
		}

		public string SyvoNo_Actinfo
		{
			get;
			set;
		}

		public string Historyrecord_history_Actinfo
		{
			get;
			set;
		}

		public string Historyrecord_leavingmessage_Actinfo
		{
			get;
			set;
		}

		public string CymeRia_Actinfo
		{
			get;
			set;
		}

		public string ObdaNor_Actinfo
		{
			get;
			set;
		}

		public string IxreDor_Actinfo
		{
			get;
			set;
		}

		public string LRkyjconfig_Actinfo
		{
			get;
			set;
		}

		public string ZalneZo_Actinfo
		{
			get;
			set;
		}

		public string TalleRel_Actinfo
		{
			get;
			set;
		}

		public string ZenteTo_Actinfo
		{
			get;
			set;
		}

		public JObject GetJson()
		{
			// JObject.Add throws if a key is already present, so the ids below must map to
			// distinct strings.
			JObject a = new JObject();
			// The keys and the date format both come from GetString lookups by integer id. The
			// format is passed to DateTime.ToString, so an unset Logintime is written as
			// DateTime.MinValue in that format.
			a.Add(GetString(109482), Logintime.ToString(GetString(6112)));
			a.Add(GetString(109500), EllaTec_Actinfo);
			a.Add(GetString(109532), SyvoNo_Actinfo);
			a.Add(GetString(109580), Historyrecord_history_Actinfo);
			a.Add(GetString(109642), Historyrecord_leavingmessage_Actinfo);
			a.Add(GetString(109718), CymeRia_Actinfo);
			a.Add(GetString(109758), ObdaNor_Actinfo);
			a.Add(GetString(109804), IxreDor_Actinfo);
			a.Add(GetString(109848), LRkyjconfig_Actinfo);
			a.Add(GetString(109890), ZalneZo_Actinfo);
			a.Add(GetString(109936), TalleRel_Actinfo);
			a.Add(GetString(109994), ZenteTo_Actinfo);
			return a;
		}

		private static string GetString(int id)
		{
			return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
		}
	}
}
