/*
 * Builds a malicious-visitor record from a chat item. The item's app type is mapped to a numeric
 * channel code, and the operator, app ID and visitor ID are copied from the item. For QQAdvert
 * items that carry Tencent info, the Tencent visitor ID and IP are also taken. BlockReason,
 * BeginTime and ExpirationTime are not set here.
 */
using System;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.JsonEntity.SecurityProtection
{
	public class MaliciousVisitor
	{
		public string ID { get; set; }

		public string SWTID { get; set; } = string.Empty;

		public string CID { get; set; } = string.Empty;

		public int Channel { get; set; }

		public string ChannelVisitorID { get; set; }

		public string ChannelNickname { get; set; }

		public string ChannelHeadImgUrl { get; set; }

		public string CreateUser { get; set; }

		public DateTime CreateTime { get; set; } = DateTime.Now;

		public DateTime UpdateTime { get; set; } = DateTime.Now;

		public string IP { get; set; } = string.Empty;

		public long DataTick { get; set; } = 0L;

		public string BlockReason { get; set; }

		public DateTime BeginTime { get; set; }

		public DateTime ExpirationTime { get; set; }

		public string Remark { get; set; } = string.Empty;

		public MaliciousVisitor(ModChatItem chatItem)
		{
			EnumAppType appType = chatItem.AppType;
			// Codes run from SWT 0 to Bilibili 13, with 3 skipped. The listed types that have no
			// code, and any other type, leave Channel at its default of 0, the same value as SWT.
			switch (appType)
			{
				case EnumAppType.SWT:
					Channel = 0;
					break;
				case EnumAppType.BDTG:
					Channel = 1;
					break;
				case EnumAppType.TouTiao:
					Channel = 2;
					break;
				case EnumAppType.SouGouTG:
					Channel = 4;
					break;
				case EnumAppType.TG360:
					Channel = 5;
					break;
				case EnumAppType.QQAdvert:
					Channel = 6;
					// Without Tencent info, ChannelVisitorID stays null and IP keeps its empty
					// initial value.
					if (chatItem.TencentTGInfo != null)
					{
						ChannelVisitorID = chatItem.TencentTGInfo.TencentZNZXSGUid;
						IP = chatItem.TencentTGInfo.TencentIP;
					}
					break;
				case EnumAppType.ALiOcpcTG:
					Channel = 7;
					break;
				case EnumAppType.XIAOHS:
					Channel = 8;
					break;
				case EnumAppType.DouYinKF:
					Channel = 9;
					break;
				case EnumAppType.KUAISHOU:
					Channel = 10;
					break;
				case EnumAppType.JULIANG:
					Channel = 11;
					break;
				case EnumAppType.WeChat:
					Channel = 12;
					break;
				case EnumAppType.Bilibili:
					Channel = 13;
					break;
				case EnumAppType.WB:
				case EnumAppType.LKB:
				case EnumAppType.WKB:
				case EnumAppType.BDMA:
				case EnumAppType.JQR:
				case EnumAppType.DouYin:
				case EnumAppType.XiaoyuXiaoke:
				case EnumAppType.ByteDanceTG:
				case EnumAppType.QQKF:
				default:
					break;
			}
			CreateTime = DateTime.Now;
			UpdateTime = DateTime.Now;
			CreateUser = chatItem.Operator;
			SWTID = chatItem.AppID;
			// SwtVisitorInfo is dereferenced without a null check, so a null value throws here.
			CID = chatItem.SwtVisitorInfo.VisitorID;
		}
	}
}
