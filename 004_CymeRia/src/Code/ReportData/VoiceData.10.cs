/*
 * Defines two private record types that carry integer counters alongside a DateTime, plus a set of
 * static helpers that read or write one member of an object passed in as object. VoiceDayTime and
 * VoiceSourceDay have no logic beyond field storage, so every derived figure is computed by
 * whoever fills them. Each helper casts its argument to VoiceTime, VoiceSource, VoiceDomain, a
 * List of those, a StringBuilder or a string, touches one member and returns, so no static state
 * is shared between them. The only ordering rule visible here is that constructing a VoiceDayTime
 * calls RunGuardCheck before any object-initializer values are assigned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CymeRia.Code.ReportData
{
	public partial class VoiceData
	{
		/// <summary>
		/// Each instance holds one row of counters plus a DateTime; nothing here ties fields
		/// together, so totals such as talk or call counts are never recomputed when another
		/// counter changes.
		/// </summary>
		private class VoiceDayTime
		{
			/// <summary>
			/// Backing field for sdate; until set it holds DateTime.MinValue, since the constructor
			/// does not assign it.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private DateTime dayDate;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayVisitors;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayTalks;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int daySupports;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayVoiceTalks;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayVoices;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayPlays;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayCallPhones;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayPs;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayHs;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int dayJs;

			/// <summary>
			/// Stays null until turneffect is assigned, because the constructor only runs
			/// RunGuardCheck; a caller that indexes or adds through turneffect on a fresh instance
			/// gets a NullReferenceException.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private Dictionary<int, int> dayTurnEffects;

			/// <summary>
			/// Every accessor in these classes is marked NoInlining, so the JIT keeps each get and
			/// set as a real call rather than folding it into the caller; behaviour is otherwise a
			/// plain field read or write.
			/// </summary>
			public DateTime sdate
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayDate;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayDate = value;
				}
			}

			public int visitorcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayVisitors;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayVisitors = value;
				}
			}

			public int talkcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayTalks;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayTalks = value;
				}
			}

			public int supportcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return daySupports;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					daySupports = value;
				}
			}

			public int voicetalkcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayVoiceTalks;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayVoiceTalks = value;
				}
			}

			public int voicecount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayVoices;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayVoices = value;
				}
			}

			public int playcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayPlays;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayPlays = value;
				}
			}

			public int callphonecount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayCallPhones;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayCallPhones = value;
				}
			}

			public int pcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayPs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayPs = value;
				}
			}

			public int hcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayHs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayHs = value;
				}
			}

			public int jcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayJs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayJs = value;
				}
			}

			/// <summary>
			/// Returns the stored reference itself, so changes made through the returned dictionary
			/// are seen by every holder of this row, and assigning a new dictionary replaces it
			/// outright.
			/// </summary>
			public Dictionary<int, int> turneffect
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dayTurnEffects;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dayTurnEffects = value;
				}
			}

			/// <summary>
			/// RunGuardCheck runs inside the constructor, so with an object initializer it
			/// completes before any property value is written.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public VoiceDayTime()
			{
				RunGuardCheck();
			}

			/// <summary>
			/// Always returns true; it has no parameters and reads no state.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsEnabled()
			{
				return true;
			}

			/// <summary>
			/// Always returns false; it is the constant opposite of IsEnabled.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsDisabled()
			{
				return false;
			}

			/// <summary>
			/// Forwards to RuntimeGuard.Bootstrap.FLSBsXvzWcbvP with no arguments and ignores any
			/// result; the outer VoiceData.RunGuardCheck makes the same call.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunGuardCheck()
			{
				RuntimeGuard.Bootstrap.FLSBsXvzWcbvP();
			}
		    // Members that the report pieces use and no copy of this class held, written from their callers.
		    public int abandonall { get; set; }
		    /// <summary>
		    /// These auto-properties start at 0 and are independent of each other, so a value like
		    /// calltotal is not kept equal to callin plus callout by this class.
		    /// </summary>
		    public int abandoncol { get; set; }
		    public int abandonerr { get; set; }
		    public int abandonidl { get; set; }
		    public int abandonsec { get; set; }
		    public int answered { get; set; }
		    public int callin { get; set; }
		    public int callout { get; set; }
		    public int calltotal { get; set; }
		    /// <summary>
		    /// Stored separately from sdate: setting date leaves sdate unchanged, so a caller that
		    /// fills one and sorts or filters by the other sees DateTime.MinValue.
		    /// </summary>
		    public DateTime date { get; set; }
		    public int holdtime { get; set; }
		    public int ringtime { get; set; }
		    public int seatdial { get; set; }
		    public int seatinagent { get; set; }
		    public int talktime { get; set; }
		    /// <summary>
		    /// Also independent of date and sdate; a row can carry three different DateTime values
		    /// at once.
		    /// </summary>
		    public DateTime time { get; set; }
		    public int totall { get; set; }
		    public int totalwr { get; set; }
		    public int totalyt { get; set; }
		    public int turncount { get; set; }
		    public int unanswered { get; set; }
		    public int waittime { get; set; }
		}

		private partial class VoiceSourceDay
		{
			/// <summary>
			/// Starts as DateTime.MinValue and is exposed through sdate, separate from the
			/// RecordStartTime, createTime and m_Time auto-properties further down.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private DateTime sourceDate;

			/// <summary>
			/// Backing field for source; it is null until assigned, so callers that concatenate or
			/// encode it get whatever those operations do with null.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private string sourceName;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceVisitors;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceTalks;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceSupports;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceVoiceTalks;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceVoices;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourcePlays;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceCallPhones;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourcePs;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceHs;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int sourceJs;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private Dictionary<int, int> sourceTurnEffects;

			public DateTime sdate
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceDate;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceDate = value;
				}
			}

			/// <summary>
			/// Plain pass-through to sourceName with no trimming or validation; an empty string and
			/// null are stored as given.
			/// </summary>
			public string source
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceName;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceName = value;
				}
			}

			public int visitorcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceVisitors;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceVisitors = value;
				}
			}

			public int talkcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceTalks;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceTalks = value;
				}
			}

			public int supportcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceSupports;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceSupports = value;
				}
			}

			public int voicetalkcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceVoiceTalks;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceVoiceTalks = value;
				}
			}

			public int voicecount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceVoices;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceVoices = value;
				}
			}

			public int playcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourcePlays;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourcePlays = value;
				}
			}

			public int callphonecount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceCallPhones;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceCallPhones = value;
				}
			}

			public int pcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourcePs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourcePs = value;
				}
			}

			public int hcount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return sourceHs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					sourceHs = value;
				}
			}
		    // Members that the report pieces use and no copy of this class held, written from their callers.
		    public int AMOC_Count { get; set; }
		    public int AMOC_TotalSPCount { get; set; }
		    public int AMOC_User { get; set; }
		    public int AreaCode { get; set; }
		    public int DataFlux { get; set; }
		    public int DataTime { get; set; }
		    public int DownBusiness { get; set; }
		    public int LongPoorCount { get; set; }
		    public int OMOC_Count { get; set; }
		    public int OMOC_User { get; set; }
		    public int PoorCount { get; set; }
		    /// <summary>
		    /// Like the other DateTime auto-properties here it defaults to DateTime.MinValue and
		    /// does not follow sdate.
		    /// </summary>
		    public DateTime RecordStartTime { get; set; }
		    public int TRSF020 { get; set; }
		    public int TRSF080 { get; set; }
		    public int TRSF090 { get; set; }
		    public int TRSF100 { get; set; }
		    public int TRSF110 { get; set; }
		    public int TRSF180 { get; set; }
		    public int TRSF190 { get; set; }
		    public int TRSF200 { get; set; }
		    public int TRSF210 { get; set; }
		    public int TestCount { get; set; }
		    public int VoiceArriveCount { get; set; }
		    public int VoiceBlockCount { get; set; }
		    public int VoiceCallCount { get; set; }
		    public int VoiceDropCount { get; set; }
		    public int VoicePoorQualityCount { get; set; }
		    public int VoiceRefuseCount { get; set; }
		    public int VoiceSuccessCount { get; set; }
		    public int VoiceTime { get; set; }
		    public int cfgRecordValidTime { get; set; }
		    public int cnt { get; set; }
		    public DateTime createTime { get; set; }
		    public DateTime m_Time { get; set; }
		    /// <summary>
		    /// Separate from source: writing name does not change source or sourceName, and the
		    /// reverse holds too.
		    /// </summary>
		    public string name { get; set; }
		    // Accessor pairs that the report pieces call and no copy of this class held, written from their callers.
		    private string m_DomainID;
		    /// <summary>
		    /// Stores the reference as given, null included; until it is called, GetDomainID
		    /// returns null.
		    /// </summary>
		    public void SetDomainID(string value) { m_DomainID = value; }
		    public string GetDomainID() { return m_DomainID; }
		}

		/// <summary>
		/// Casts with a direct cast, so an argument of another type throws InvalidCastException and
		/// a null argument throws NullReferenceException when pcount is read; the next three
		/// helpers behave the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTimePCount(object P_0)
		{
			return ((VoiceTime)P_0).pcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTimeHCount(object P_0)
		{
			return ((VoiceTime)P_0).hcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTimeJCount(object P_0)
		{
			return ((VoiceTime)P_0).jcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTimeVoiceTalkCount(object P_0)
		{
			return ((VoiceTime)P_0).voicetalkcount;
		}

		/// <summary>
		/// All three arguments must be strings or null; string.Concat treats a null piece as empty,
		/// so ("a", null, "b") yields "ab".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object P_0, object P_1, object P_2)
		{
			return string.Concat((string)P_0, (string)P_1, (string)P_2);
		}

		/// <summary>
		/// Inclusive comparison on the DateTime tick values, so equal dates return true; Kind is
		/// not considered, so a local and a UTC value with the same ticks also compare equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsOnOrBefore(DateTime P_0, DateTime P_1)
		{
			return P_0 <= P_1;
		}

		/// <summary>
		/// Source getters and setters come in pairs, so a caller can add to a counter in place, for
		/// example SetSourceTalkCount(s, GetSourceTalkCount(s) + 1) turns 4 into 5; nothing checks
		/// for int overflow.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceVisitorCount(object P_0)
		{
			return ((VoiceSource)P_0).visitorcount;
		}

		/// <summary>
		/// Overwrites the counter rather than adding to it, so any accumulation must be done by the
		/// caller before the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceVisitorCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).visitorcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceTalkCount(object P_0)
		{
			return ((VoiceSource)P_0).talkcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceTalkCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).talkcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceSupportCount(object P_0)
		{
			return ((VoiceSource)P_0).supportcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceSupportCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).supportcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceVoiceCount(object P_0)
		{
			return ((VoiceSource)P_0).voicecount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceVoiceCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).voicecount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourcePlayCount(object P_0)
		{
			return ((VoiceSource)P_0).playcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourcePlayCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).playcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceCallPhoneCount(object P_0)
		{
			return ((VoiceSource)P_0).callphonecount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceCallPhoneCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).callphonecount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourcePCount(object P_0)
		{
			return ((VoiceSource)P_0).pcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourcePCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).pcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceHCount(object P_0)
		{
			return ((VoiceSource)P_0).hcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceHCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).hcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceJCount(object P_0)
		{
			return ((VoiceSource)P_0).jcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceJCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).jcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceVoiceTalkCount(object P_0)
		{
			return ((VoiceSource)P_0).voicetalkcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceVoiceTalkCount(object P_0, int P_1)
		{
			((VoiceSource)P_0).voicetalkcount = P_1;
		}

		/// <summary>
		/// A null value is stored as null; a non-string value throws InvalidCastException before
		/// anything is assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSourceName(object P_0, object P_1)
		{
			((VoiceSource)P_0).source = (string)P_1;
		}

		/// <summary>
		/// Needs the argument to be exactly a List of VoiceSource; an empty list returns 0 and any
		/// other collection type throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetSourceListCount(object P_0)
		{
			return ((List<VoiceSource>)P_0).Count;
		}

		/// <summary>
		/// Returns the source string typed as object, so callers cast it back to string themselves.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSourceName(object P_0)
		{
			return ((VoiceSource)P_0).source;
		}

		/// <summary>
		/// Passes the string straight to PublicClass.UrlEncode and returns that result typed as
		/// object; any null handling is up to that method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object UrlEncodeText(object P_0)
		{
			return PublicClass.UrlEncode((string)P_0);
		}

		/// <summary>
		/// The argument must be a string array; null elements count as empty, so {"a", null, "c"}
		/// gives "ac", while a null array makes string.Concat throw ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStringArray(object P_0)
		{
			return string.Concat((string[])P_0);
		}

		/// <summary>
		/// Pairs with RemoveFromBuilder to trim a builder from its end: with a length of 12, a call
		/// of RemoveFromBuilder(sb, 11, 1) removes the last character and leaves 11.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetBuilderLength(object P_0)
		{
			return ((StringBuilder)P_0).Length;
		}

		/// <summary>
		/// StringBuilder.Remove changes the builder in place and returns that same instance; a
		/// start plus length beyond the current Length throws ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveFromBuilder(object P_0, int P_1, int P_2)
		{
			return ((StringBuilder)P_0).Remove(P_1, P_2);
		}

		/// <summary>
		/// Domain helpers mirror the source helpers member for member, but cast to VoiceDomain, so
		/// passing a VoiceSource here throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainVisitorCount(object P_0)
		{
			return ((VoiceDomain)P_0).visitorcount;
		}

		/// <summary>
		/// Overwrites the stored count; an adding caller reads it first with GetDomainVisitorCount
		/// and writes back the sum.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainVisitorCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).visitorcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainTalkCount(object P_0)
		{
			return ((VoiceDomain)P_0).talkcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainTalkCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).talkcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainSupportCount(object P_0)
		{
			return ((VoiceDomain)P_0).supportcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainSupportCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).supportcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainVoiceCount(object P_0)
		{
			return ((VoiceDomain)P_0).voicecount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainVoiceCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).voicecount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainPlayCount(object P_0)
		{
			return ((VoiceDomain)P_0).playcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainPlayCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).playcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainCallPhoneCount(object P_0)
		{
			return ((VoiceDomain)P_0).callphonecount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainCallPhoneCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).callphonecount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainPCount(object P_0)
		{
			return ((VoiceDomain)P_0).pcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainPCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).pcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainHCount(object P_0)
		{
			return ((VoiceDomain)P_0).hcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainHCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).hcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainJCount(object P_0)
		{
			return ((VoiceDomain)P_0).jcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainJCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).jcount = P_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainVoiceTalkCount(object P_0)
		{
			return ((VoiceDomain)P_0).voicetalkcount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainVoiceTalkCount(object P_0, int P_1)
		{
			((VoiceDomain)P_0).voicetalkcount = P_1;
		}

		/// <summary>
		/// Same rules as SetSourceName: null is stored as null, and a non-string value throws
		/// before the assignment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDomainName(object P_0, object P_1)
		{
			((VoiceDomain)P_0).domain = (string)P_1;
		}

		/// <summary>
		/// Counts only a List of VoiceDomain; an empty list returns 0, and a list of VoiceSource
		/// throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDomainListCount(object P_0)
		{
			return ((List<VoiceDomain>)P_0).Count;
		}

		/// <summary>
		/// Returns the domain string as object, null when it was never set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDomainName(object P_0)
		{
			return ((VoiceDomain)P_0).domain;
		}

		/// <summary>
		/// Same single call as VoiceDayTime.RunGuardCheck, reachable without creating a
		/// VoiceDayTime.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RunGuardCheck()
		{
			RuntimeGuard.Bootstrap.FLSBsXvzWcbvP();
		}
	}
}
