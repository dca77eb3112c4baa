/*
 * Holds extra state for one chat item: custom string and JToken dictionaries, a bag of delayed
 * heartbeat messages, robot and channel details, a cookie, a notice string and two flags. Most
 * properties only wrap a field. IsShowChat asks an overload for visibility, which writes a reason
 * into AxZDZbyVZo by ref, then stores the result through IsVisibleOnTalkTree. That setter reads
 * the same reason field, so the order of the two steps matters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod;

public partial class ModChatItem
{
	// The backing fields of the properties below (their declarations were lost in the decompile).
	private Dictionary<string, string> JHQDVKSYCf;
	private ConcurrentDictionary<string, JToken> hnKDsCetuj;
	private ConcurrentBag<ModSwtHeartbeatMessageItem> t0nD84IxTL;
	private bool kepDJnmLbf;
	/// <summary>Why IsShowChat last hid the chat (written by the IsShowChat overload by ref).</summary>
	private string AxZDZbyVZo;
	private ModBaiduRobotInfoItem rLoD5XXxHE;
	private string KYuDASvbMR;
	private string oOvDdXaRwr;
	private DateTime? HP4DG4E7Y7;
	private ModelQuDaoRobotInfoItem uikDu80K0n;
	private string gErDiuI3Th;
	private string VRQD6StOgd;
	private bool dXFDQgt3WV;

	public Dictionary<string, string> DingZhiDictionary
	{
		[CompilerGenerated]
		get
		{
			return JHQDVKSYCf;
		}
		[CompilerGenerated]
		set
		{
			JHQDVKSYCf = value;
		}
	}

	public ConcurrentDictionary<string, JToken> DingZhiJTokenDictionary
	{
		[CompilerGenerated]
		get
		{
			return hnKDsCetuj;
		}
		[CompilerGenerated]
		set
		{
			hnKDsCetuj = value;
		}
	}

	public ConcurrentBag<ModSwtHeartbeatMessageItem> DelayedProcessingMessageList
	{
		[CompilerGenerated]
		get
		{
			return t0nD84IxTL;
		}
		[CompilerGenerated]
		set
		{
			t0nD84IxTL = value;
		}
	}

	public bool IsVisibleOnTalkTree
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return kepDJnmLbf;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Only a true-to-false change does extra work: false-to-false, false-to-true and
			// true-to-true just store the value.
			if (kepDJnmLbf && !value)
			{
				if (string.IsNullOrEmpty(AxZDZbyVZo))
				{
					// A hide with no recorded reason is logged with the visitor ID, session,
					// operator, status and the empty reason, joined by "|".
					EllaTec.Codes.Common.ErrorLog.AddLogOneDay("QQ 分析 ModChatItem.IsVisibleOnTalkTree " + SwtVisitorInfo.VisitorID + "|" + SessionID + "|" + Operator + "|" + Status + "|" + AxZDZbyVZo);
				}
				// The reason is cleared after every hide, so an old reason cannot cover a later
				// hide that records none.
				AxZDZbyVZo = string.Empty;
			}
			kepDJnmLbf = value;
		}
	}

	public ModBaiduRobotInfoItem BaiduRobotInfo
	{
		[CompilerGenerated]
		get
		{
			return rLoD5XXxHE;
		}
		[CompilerGenerated]
		set
		{
			rLoD5XXxHE = value;
		}
	}

	public string RobotChatFenPei
	{
		[CompilerGenerated]
		get
		{
			return KYuDASvbMR;
		}
		[CompilerGenerated]
		set
		{
			KYuDASvbMR = value;
		}
	}

	public string RobotChatFenPeiKindType
	{
		[CompilerGenerated]
		get
		{
			return oOvDdXaRwr;
		}
		[CompilerGenerated]
		set
		{
			oOvDdXaRwr = value;
		}
	}

	public DateTime? ChatRetiredTime
	{
		[CompilerGenerated]
		get
		{
			return HP4DG4E7Y7;
		}
		[CompilerGenerated]
		set
		{
			HP4DG4E7Y7 = value;
		}
	}

	public ModelQuDaoRobotInfoItem QuDaoRobotInfo
	{
		[CompilerGenerated]
		get
		{
			return uikDu80K0n;
		}
		[CompilerGenerated]
		set
		{
			uikDu80K0n = value;
		}
	}

	/// <summary>
	/// 渠道访客端回复过的cookie
	/// </summary>
	public string qudaoCookie
	{
		[CompilerGenerated]
		get
		{
			return gErDiuI3Th;
		}
		[CompilerGenerated]
		set
		{
			gErDiuI3Th = value;
		}
	}

	public string ThirdNoticeForSwt
	{
		[CompilerGenerated]
		get
		{
			return VRQD6StOgd;
		}
		[CompilerGenerated]
		set
		{
			VRQD6StOgd = value;
		}
	}

	public bool SecurityProtectionBlocked
	{
		[CompilerGenerated]
		get
		{
			return dXFDQgt3WV;
		}
		[CompilerGenerated]
		set
		{
			dXFDQgt3WV = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsShowChat(ModSwtPoolSyncItem swtItem, bool isCheckVisitor = true, bool isSearchBoxQuery = false)
	{
		// The overload runs first and fills AxZDZbyVZo by ref, and only then does the setter read
		// it; turning these around would make the setter check a stale reason.
		IsVisibleOnTalkTree = IsShowChat(swtItem, ref AxZDZbyVZo, isCheckVisitor, isSearchBoxQuery);
		// This is the value just stored, which equals the overload's result.
		return IsVisibleOnTalkTree;
	}
}
