/*
 * Sorts a source string into SourceType by its prefix, and lets callers ask which of two chat
 * kinds was set. IsChatSwt and IsChat360 only give a meaningful answer after SetSourceType has
 * run, and all three methods log exceptions instead of throwing them.
 */
using static EllaTec.Codes.Model.Enum.Enum360TG;
using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
	public partial class Mod360TGInfo : BaseChannelTG
	{
		public Enum360TGSourceType SourceType
		{
			get;
			set;
		}




		public string QuDaoAccountId
		{
			get;
			set;
		}

		internal void SetSourceType(string a)
		{
			try
			{
				// Null, empty or unmatched input leaves SourceType at its previous value, and if
				// both prefixes match, the first check wins.
				if (!string.IsNullOrEmpty(a))
				{
					if (a.StartsWith(GetString(109268)))
					{
						SourceType = Enum360TGSourceType.Chat_Swt;
					}
					else if (a.StartsWith(GetString(109296)))
					{
						SourceType = Enum360TGSourceType.Chat_360;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetString(109332));
			}
		}

		internal bool IsChatSwt()
		{
			bool result = false;
			try
			{
				result = SourceType == Enum360TGSourceType.Chat_Swt;
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetString(109382));
			}
			return result;
		}

		internal bool IsChat360()
		{
			bool result = false;
			try
			{
				result = SourceType == Enum360TGSourceType.Chat_360;
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetString(109432));
			}
			return result;
		}

		private static string GetString(int id)
		{
			return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
		}
	}
}
