/*
 * Collects the figures for one system-analysis record: a link string, a list of source strings, a
 * list of TrackInfo entries, and five groups of counts named Source, ChatEffect, ChatStatistics,
 * Invitation and Visit, each group closed by a string Explain. Every member except AccessInfoList
 * is a property over a private backing field that stores any value without checks. AccessInfoList
 * is a public field instead, and it is the only member the constructor fills, with a new empty
 * list. A caller can therefore add to AccessInfoList at once, but must assign AccessSourceList
 * before reading from it, because it starts as null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;

namespace HistoryRecord.Model;

public class HtmlModelForSystem
{
	/// <summary>
	/// The backing fields are hidden from the debugger's variable view, so each value appears once,
	/// under its public property.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _friendLink;

	/// <summary>
	/// Starts as null, unlike AccessInfoList; calling Count on it or looping over it before the
	/// setter has run throws a NullReferenceException.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<string> _accessSourceList;

	/// <summary>
	/// A field rather than a property, so it has no accessor and any caller can replace it or set
	/// it to null directly; the constructor gives it an empty list.
	/// </summary>
	public List<TrackInfo> AccessInfoList;

	/// <summary>
	/// The Source group holds three counts; as ints they read as 0 until assigned, so a value never
	/// set looks the same as a real zero.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _sourceUrl;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _sourceSearchEngines;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _sourceExternalLinksEnter;

	/// <summary>
	/// Each group's Explain string has no default and stays null until set, separate from the
	/// counts beside it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _sourceExplain;

	/// <summary>
	/// The ChatEffect group holds five counts; nothing here requires them to add up to any total or
	/// to match the ChatStatistics figures.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatEffectNoChat;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatEffectInvalid;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatEffectNormal;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatEffectGood;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatEffectVeryGood;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _chatEffectExplain;

	/// <summary>
	/// The ChatStatistics group holds six independent counts, each stored as given, including
	/// negative numbers.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsActiveDialogue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsGuestSendInformation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsEveryConversation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsSingleDialogue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsSmallDialogue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _chatStatisticsSentInformation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _chatStatisticsExplain;

	/// <summary>
	/// The Invitation group holds only an accepted count and a refused count; any total has to be
	/// worked out by the caller.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _invitationAcceptInvitation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _invitationRefusingInvitation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _invitationExplain;

	/// <summary>
	/// The Visit group holds five ints with no unit attached in this class, so the meaning of a
	/// time value depends on whoever fills it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _visitAccumulativeTime;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _visitAccumulativePageTime;

	/// <summary>
	/// Visit_AverageEachTimePageTime is stored, not computed from the accumulated times. It can
	/// therefore disagree with them unless the caller keeps the values in step.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _visitAverageEachTimePageTime;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _visitLargePages;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _visitSmallPages;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _visitExplain;

	public string FriendLink
	{
		// Every accessor here carries NoInlining, which keeps each get and set a separate method
		// call instead of being merged into its caller.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _friendLink;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_friendLink = value;
		}
	}

	public List<string> AccessSourceList
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _accessSourceList;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_accessSourceList = value;
		}
	}

	/// <summary>
	/// Public names join group and item with an underscore, while the backing fields use camel
	/// case. Renaming a property does not rename its field, so the two must be kept paired by hand.
	/// </summary>
	public int Source_Url
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sourceUrl;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sourceUrl = value;
		}
	}

	public int Source_SearchEngines
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sourceSearchEngines;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sourceSearchEngines = value;
		}
	}

	public int Source_ExternalLinksEnter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sourceExternalLinksEnter;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sourceExternalLinksEnter = value;
		}
	}

	public string Source_Explain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _sourceExplain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_sourceExplain = value;
		}
	}

	public int ChatEffect_NoChat
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectNoChat;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectNoChat = value;
		}
	}

	public int ChatEffect_Invalid
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectInvalid;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectInvalid = value;
		}
	}

	public int ChatEffect_Normal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectNormal;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectNormal = value;
		}
	}

	public int ChatEffect_Good
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectGood;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectGood = value;
		}
	}

	public int ChatEffect_VeryGood
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectVeryGood;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectVeryGood = value;
		}
	}

	public string ChatEffect_Explain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatEffectExplain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatEffectExplain = value;
		}
	}

	public int ChatStatistics_ActiveDialogue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsActiveDialogue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsActiveDialogue = value;
		}
	}

	public int ChatStatistics_GuestSendInformation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsGuestSendInformation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsGuestSendInformation = value;
		}
	}

	public int ChatStatistics_EveryConversation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsEveryConversation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsEveryConversation = value;
		}
	}

	public int ChatStatistics_SingleDialogue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsSingleDialogue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsSingleDialogue = value;
		}
	}

	public int ChatStatistics_SmallDialogue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsSmallDialogue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsSmallDialogue = value;
		}
	}

	public int ChatStatistics_SentInformation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsSentInformation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsSentInformation = value;
		}
	}

	public string ChatStatistics_Explain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _chatStatisticsExplain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_chatStatisticsExplain = value;
		}
	}

	public int Invitation_AcceptInvitation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _invitationAcceptInvitation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_invitationAcceptInvitation = value;
		}
	}

	public int Invitation_RefusingInvitation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _invitationRefusingInvitation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_invitationRefusingInvitation = value;
		}
	}

	public string Invitation_Explain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _invitationExplain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_invitationExplain = value;
		}
	}

	/// <summary>
	/// Visit_AccumulativeTime and Visit_AccumulativePageTime are separate values; setting one does
	/// not change the other.
	/// </summary>
	public int Visit_AccumulativeTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitAccumulativeTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitAccumulativeTime = value;
		}
	}

	public int Visit_AccumulativePageTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitAccumulativePageTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitAccumulativePageTime = value;
		}
	}

	public int Visit_AverageEachTimePageTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitAverageEachTimePageTime;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitAverageEachTimePageTime = value;
		}
	}

	public int Visit_LargePages
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitLargePages;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitLargePages = value;
		}
	}

	public int Visit_SmallPages
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitSmallPages;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitSmallPages = value;
		}
	}

	public string Visit_Explain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _visitExplain;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_visitExplain = value;
		}
	}

	/// <summary>
	/// Only AccessInfoList is created here, so the counts start at 0 and the strings and
	/// AccessSourceList start as null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public HtmlModelForSystem()
	{
		// A fresh list is made for each instance, so two records never share the same
		// AccessInfoList unless a caller assigns one to both.
		AccessInfoList = new List<TrackInfo>();
	}
}
