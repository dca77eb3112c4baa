/*
 * Fills a visitor's ShenMa promotion fields from one delimited string, with one parser for each of
 * two chat sources. The SWT parser splits on '|', URL-decodes positional fields from index 1
 * onward and reads an optional JSON dictionary at index 12. The ZNZX parser first stores the two
 * session ids, then splits on a configured separator. It also copies the buy keyword, query
 * keyword and account id into inherited Channel properties, and derives the channel name from the
 * channel type when none was given. Both parsers swallow every exception, so a failure partway
 * through keeps the fields already set, along with SourceType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;

namespace EllaTec.Codes.Model.Mod
{
	public partial class ModShenMaTGInfo : BaseChannelTG
	{
		/// <summary>
		/// Set at the start of each parser, so it records which string layout last filled the
		/// fields.
		/// </summary>
		public EnumShenMaTG.EnumShenMaTGSourceType SourceType { get; set; }

		public bool IsShenMaTGVisitor { get; set; }

		public string ShenMaQueryKeyWord { get; set; }

		public string ShenMaBuyKeyWord { get; set; }

		public string ShenMaAduserid { get; set; }

		public string ShenMaRegion { get; set; }

		public string ShenMaKeyWordID { get; set; }

		public string ShenMaIP { get; set; }

		public string ShenMaChannelName { get; set; }

		public string ShenMa_P { get; set; }

		public string ShenMa_VID { get; set; }

		public string ShenMa_XRKID { get; set; }

		public string ShenMaInstruction { get; set; }

		public bool IsUseShenMaKeyWordFlag { get; set; }

		public bool IsHasDealKeyWordAutoReply { get; set; }

		/// <summary>
		/// Stays null unless the SWT string has a thirteenth field holding a JSON object of string
		/// pairs.
		/// </summary>
		public Dictionary<string, string> DicPAndWordInfo { get; set; }

		public string ShenMaZNZXSGUid { get; set; }

		public string ShenMaZNZXSGSid { get; set; }

		public string ShenMaZNZXChannelType { get; set; }

		public string ShenMaZNZXUserDPI { get; set; }

		public string ShenMaZNZXUserAgent { get; set; }

		public string ShenMaZNZXPage { get; set; }

		public string ShenMaZNZXRefer { get; set; }

		public string ShenMaRobotInfo { get; set; }

		/// <summary>
		/// Each field is read only when the split array is long enough, so a short string leaves
		/// the later properties at their previous values; index 0 is never read.
		/// </summary>
		public void ParseDataToModelFromShenMaVisitorInfoParamForSWT(string visitorInfo)
		{
			try
			{
				// Assigned before the empty check, so even empty input marks the source.
				this.SourceType = EnumShenMaTG.EnumShenMaTGSourceType.Chat_Swt;
				if (!visitorInfo.IsEmpty())
				{
					string[] array = visitorInfo.Split(new char[]
					{
					'|'
					});
					if (array != null && array.Length != 0)
					{
						if (array.Length > 1)
						{
							// Any non-empty second field marks a promoted visitor. For example,
							// "x|1|kw" gives IsShenMaTGVisitor true and ShenMaQueryKeyWord "kw".
							this.IsShenMaTGVisitor = array[1].IsNotEmpty();
						}
						if (array.Length > 2)
						{
							this.ShenMaQueryKeyWord = HttpUtility.UrlDecode(array[2]);
						}
						if (array.Length > 3)
						{
							this.ShenMaBuyKeyWord = HttpUtility.UrlDecode(array[3]);
						}
						if (array.Length > 4)
						{
							this.ShenMaChannelName = HttpUtility.UrlDecode(array[4]);
						}
						if (array.Length > 5)
						{
							this.ShenMaAduserid = HttpUtility.UrlDecode(array[5]);
						}
						if (array.Length > 6)
						{
							this.ShenMaRegion = HttpUtility.UrlDecode(array[6]);
						}
						if (array.Length > 7)
						{
							this.ShenMaKeyWordID = HttpUtility.UrlDecode(array[7]);
						}
						if (array.Length > 8)
						{
							this.ShenMaIP = HttpUtility.UrlDecode(array[8]);
						}
						if (array.Length > 9)
						{
							this.ShenMa_P = HttpUtility.UrlDecode(array[9]);
						}
						if (array.Length > 10)
						{
							this.ShenMa_VID = HttpUtility.UrlDecode(array[10]);
						}
						if (array.Length > 11)
						{
							this.ShenMa_XRKID = HttpUtility.UrlDecode(array[11]);
						}
						if (array.Length > 12)
						{
							// Bad JSON is caught here and leaves DicPAndWordInfo as it was.
							try
							{
								string text = array[12];
								if (!string.IsNullOrEmpty(text))
								{
									this.DicPAndWordInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
								}
							}
							catch
							{
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Both session ids are stored even when visitorInfo is empty.
		/// </summary>
		public void ParseDataToModelFromShenMaVisitorInfoParamForZNZX(string sguid, string sgsid, string visitorInfo)
		{
			try
			{
				this.SourceType = EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX;
				this.ShenMaZNZXSGUid = sguid;
				this.ShenMaZNZXSGSid = sgsid;
				if (visitorInfo.IsEmpty())
				{
					return;
				}
				string[] array = visitorInfo.Split(new char[]
				{
				ShenMaTGManage.CurrentShenMaTGInfoSplit
				});
				if (array != null && array.Length != 0)
				{
					if (array.Length > 0)
					{
						this.ShenMaIP = HttpUtility.UrlDecode(array[0]);
						if (!string.IsNullOrEmpty(this.ShenMaIP) && this.ShenMaIP.Contains("shenma.m.sm"))
						{
							int num = this.ShenMaIP.IndexOf("shenma.m.sm");
							if (num > -1)
							{
								string text = this.ShenMaIP.Substring(0, num);
								if (!string.IsNullOrEmpty(text))
								{
									this.ShenMaIP = text;
								}
							}
						}
					}
					if (array.Length > 1)
					{
						this.ShenMaKeyWordID = HttpUtility.UrlDecode(array[0]);
					}
					if (array.Length > 2)
					{
						this.ShenMaBuyKeyWord = HttpUtility.UrlDecode(array[2]);
						// Mirrored into the base-class channel fields, as are the query keyword
						// and the account id below.
						this.ChannelBuyKey = this.ShenMaBuyKeyWord;
					}
					if (array.Length > 3)
					{
						this.ShenMaQueryKeyWord = HttpUtility.UrlDecode(array[3]);
						this.ChannelSearchKey = this.ShenMaQueryKeyWord;
					}
					if (array.Length > 4)
					{
						this.ShenMaRegion = HttpUtility.UrlDecode(array[4]);
					}
					if (array.Length > 5)
					{
						this.ShenMaAduserid = HttpUtility.UrlDecode(array[5]);
						this.ChannelAccountId = this.ShenMaAduserid;
					}
					if (array.Length > 6)
					{
						this.ShenMaZNZXChannelType = HttpUtility.UrlDecode(array[6]);
					}
					if (array.Length > 7)
					{
						this.ShenMaChannelName = HttpUtility.UrlDecode(array[7]);
					}
					if (array.Length > 8)
					{
						this.ShenMaZNZXUserDPI = HttpUtility.UrlDecode(array[8]);
					}
					if (array.Length > 9)
					{
						this.ShenMaZNZXUserAgent = HttpUtility.UrlDecode(array[9]);
					}
					if (array.Length > 10)
					{
						this.ShenMaZNZXPage = HttpUtility.UrlDecode(array[10]);
					}
					if (array.Length > 11)
					{
						this.ShenMaZNZXRefer = HttpUtility.UrlDecode(array[11]);
					}
					// Used only when index 7 gave no name; ChannelType is assigned only in this
					// branch.
					if (string.IsNullOrEmpty(this.ShenMaChannelName))
					{
						this.ShenMaChannelName = ShenMaTGManage.GetChannelNameByChannelType(this.ShenMaZNZXChannelType);
						this.ChannelType = this.ShenMaChannelName;
					}
				}
			}
			catch
			{
			}
		}
	}
}
