/*
 * Holds one set of saved search filter values as a flat bag of properties, with no behaviour
 * beyond storing them. Each public property reads and writes exactly one private backing field,
 * with no validation, conversion or change notification, so a later read returns whatever a caller
 * assigned. The only logic is in the parameterless constructor, which gives searchMaliciousVisitor
 * an empty string and sidkind -1 in place of their type defaults. Every other member starts as
 * null, 0, false or DateTime.MinValue. Nothing ties members together, so rules such as a start
 * date preceding an end date are left to the code that fills or reads the model.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model.Jsons.SaveSearch
{
	/// <summary>
	/// The class is mutable and not sealed, and it overrides neither Equals nor GetHashCode. Two
	/// instances holding identical filter values therefore still compare unequal, because == and
	/// Equals compare references here.
	/// </summary>
	public class SearchFiltersModel
	{
		/// <summary>
		/// Every backing field carries DebuggerBrowsable Never, so the debugger's variable windows
		/// show an instance only through its public properties. A new field added without the
		/// attribute would appear there next to its property, showing the same value twice.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _defaultReportType;

		/// <summary>
		/// Stored independently of _defaultReportType. Nothing in this class requires the sub value
		/// to fit the default one, and changing one leaves the other as it was.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _subReportType;

		/// <summary>
		/// A plain int that defaults to 0. Any value, negative ones included, is kept exactly as
		/// assigned.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _doctorAndCusomerCategory;

		/// <summary>
		/// Both date fields are plain DateTime, and this class never sets their Kind. An unset date
		/// is DateTime.MinValue with Kind Unspecified, which cannot be told apart from a caller who
		/// really assigned MinValue.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _searchStartDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _searchEndDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _visitorType;

		/// <summary>
		/// Starts at 0, both from the int default and from the explicit assignment in the
		/// constructor.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _chatkind;

		/// <summary>
		/// The public property for this field is ReceiveChatType with a capital R. It is the only
		/// early property named that way, so a case-sensitive lookup by name has to match that
		/// spelling.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _receiveChatType;

		/// <summary>
		/// This is the one string field the constructor sets to string.Empty instead of leaving
		/// null. A fresh instance can therefore have string methods called on it without a null
		/// check, unless a caller later assigns null, which the setter accepts.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _searchMaliciousVisitor;

		/// <summary>
		/// This field, _refer, _pageurl and _searchlink are raw strings. This class never parses
		/// them as addresses, so malformed or relative text is stored unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _friendlink;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _theoperator;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _refer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _pageurl;

		/// <summary>
		/// _operators, _allstaffoperators and _ioperators are three unrelated strings. This class
		/// never splits or joins them, so any list format inside them is set entirely by the code
		/// that builds the strings.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _operators;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _allstaffoperators;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _lng;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ioperators;

		/// <summary>
		/// A string rather than a number, so an empty string, null and non-numeric text all survive
		/// a round trip through the property unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _pingjia;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _searchlink;

		/// <summary>
		/// An int rather than a bool, so values other than 0 and 1 are kept as given instead of
		/// being collapsed to true or false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _del;

		/// <summary>
		/// Exposed as search_date_type, a name that differs in form from this field's. Renaming the
		/// field changes nothing outside the class, but renaming the property changes the public
		/// member name that any name-based binding sees.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _searchDateType;

		/// <summary>
		/// _color and _colorname are set separately. Nothing checks that they describe the same
		/// colour, and either one can be null while the other is filled.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _color;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _colorname;

		/// <summary>
		/// Free text with no trimming or case folding. How it is matched depends on the separate
		/// _exactlyMatch flag only where the reading code consults that flag.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _searchkey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cname;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _explain;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _track;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _firstURl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _useragent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _info;

		/// <summary>
		/// A plain string. This class never checks it against _sidkind, so any kind value can sit
		/// beside any session text.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sessionid;

		/// <summary>
		/// The constructor sets this to -1, which makes it the only int whose fresh value is not 0.
		/// Code that compares against 0 to detect an untouched model will not match a fresh
		/// instance here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _sidkind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _words;

		/// <summary>
		/// _startkind and _endkind are independent ints defaulting to 0. No relation between them
		/// is enforced, and either may be larger.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _startkind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _endkind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ipfrom;

		/// <summary>
		/// Defaults to false. It is separate from _visitorfirstmsgSearchkeyExactlyMatch, so setting
		/// one flag never changes the other.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _exactlyMatch;

		/// <summary>
		/// _contactType is an int and _contactType2 is a string with its own field. Assigning one
		/// never updates or clears the other, so the two can disagree.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _contactType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _contactType2;

		/// <summary>
		/// The five selectchat fields are independent bools. Setting _selectchatAll does not set or
		/// clear the other four, and nothing stops the all flag and a specific flag from being true
		/// together.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _selectchatAll;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _selectchatQQ;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _selectchatPhone;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _selectchatEmail;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _selectchatWeiXin;

		/// <summary>
		/// _endbyCustomer and _displayCue default to false. An instance where they were never set
		/// looks the same as one where they were set to false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _endbyCustomer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _displayCue;

		/// <summary>
		/// The three xst strings start as null. They have no link to the peldetra, tt or sg groups
		/// that follow, so several groups can be filled at once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _xstuserid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _xstword;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _xstregion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraGeneralizeId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraQueryKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraHobby;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraConstellatory;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraUid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _peldetraGender;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraConsumeleve;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraIntentionality;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _peldetraKeywordID;

		/// <summary>
		/// Four independent message flags, all false on a fresh instance. Any combination,
		/// including all true, is stored as given.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _anlimsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _couponmsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _goodsmsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _qualitymsg;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _peldetraJobposition;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _peldetraBusinessRobot;

		/// <summary>
		/// The tt group is held entirely as strings, so identifiers that look numeric are neither
		/// parsed nor range checked. Leading zeros and surrounding spaces are kept as given.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ttKind;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ttZixunId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ttAdId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ttCyId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ttProjectId;

		/// <summary>
		/// The sg group is six strings, none of which reads or writes another. Clearing the group
		/// means setting each of the six separately.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGSkey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGBkey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGZHID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGRegion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGKeyMark;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sgTGSourceName;

		/// <summary>
		/// The counts from here to _tuoguanRobotMsgCountE and _qvdaoRobotMsgCountE are stored as
		/// strings in S and E pairs. Nothing here parses them or checks that the S value does not
		/// exceed the E value, so "5" and "2" are accepted as a pair unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _vSCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _vECount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oSCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oECount;

		/// <summary>
		/// The operator and robot message count pairs follow the same S and E pattern, and their
		/// public names add an underscore, as in humanOperatorMsgCount_S. Field and property names
		/// therefore differ in form for every pair.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _humanOperatorMsgCountS;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _humanOperatorMsgCountE;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _swtRobotMsgCountS;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _swtRobotMsgCountE;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tuoguanRobotMsgCountS;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tuoguanRobotMsgCountE;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _qvdaoRobotMsgCountS;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _qvdaoRobotMsgCountE;

		/// <summary>
		/// A pair of strings with no parsing, so the unit and format of the response time are
		/// whatever the filling code writes.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _firstResponseTimeS;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _firstResponseTimeE;

		/// <summary>
		/// _sortField is free text that is never checked against any member name, and _sortType is
		/// likewise unchecked. An unknown field or direction is stored exactly as given.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sortField;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sortType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _systemMsg;

		/// <summary>
		/// _resolutionW and _resolutionH are strings exposed as resolution_W and resolution_H. A
		/// width can be set without a height, and neither has to be numeric.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _resolutionW;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _resolutionH;

		/// <summary>
		/// These five mirror searchlink, friendlink, pageurl, searchkey and exactlyMatch in name
		/// but use their own fields. Filling one set leaves the other untouched.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _visitorfirstmsgSearchlink;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _visitorfirstmsgFriendlink;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _visitorfirstmsgPageurl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _visitorfirstmsgSearchkey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _visitorfirstmsgSearchkeyExactlyMatch;

		/// <summary>
		/// The prefixed groups from here to the end are plain strings that start as null. None of
		/// them depends on another, so two groups can hold values at the same time, and null is the
		/// only unused state this class gives a group.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360QueryKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360BuyKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360Region;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360AduserID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360KeywordID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360SourceName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360UID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quDao360RobotChatType;

		/// <summary>
		/// Three strings exposed through properties whose names start with a capital letter. Any
		/// case-sensitive binding must use that exact capitalisation.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tecentQueryKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tecentBuyKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _tecentAduserID;

		/// <summary>
		/// Five strings whose identifiers are kept as text rather than numbers. Very long numeric
		/// ids therefore pass through without overflow or loss of digits.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oceanRootAccountId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oceanAdvertiserId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oceanProjectId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oceanPromotionId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _oceanItemTitle;

		/// <summary>
		/// Six strings with no shared validation. The location and traffic source are stored as
		/// free text, not as codes checked against a list.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaQueryKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaBuyKey;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaTrafficSource;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaAduserID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaLocation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shenmaKeywordID;

		/// <summary>
		/// Each property from here on is a pass-through. The getter returns its field, and the
		/// setter stores value unchanged with no range check, trimming or null guard.
		/// </summary>
		public int defaultReportType
		{
			// NoInlining keeps each accessor a real method call instead of letting the JIT fold it
			// into the caller. Each accessor can then show up in stack traces and profiler output,
			// and the values read or stored are the same either way.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _defaultReportType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_defaultReportType = value;
			}
		}

		/// <summary>
		/// Setting this leaves defaultReportType untouched, and the reverse holds too. The two
		/// values can be combined in any way.
		/// </summary>
		public int subReportType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _subReportType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_subReportType = value;
			}
		}

		public int doctorAndCusomerCategory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _doctorAndCusomerCategory;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_doctorAndCusomerCategory = value;
			}
		}

		/// <summary>
		/// An end date earlier than the start date is accepted, and the pair is neither reordered
		/// nor rejected. Checking the order is up to the code that builds or runs the search.
		/// </summary>
		public DateTime searchStartDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchStartDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchStartDate = value;
			}
		}

		/// <summary>
		/// Time of day and Kind are stored exactly as assigned. An end date meant to cover a whole
		/// day keeps whatever time the caller gave it.
		/// </summary>
		public DateTime searchEndDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchEndDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchEndDate = value;
			}
		}

		public int visitorType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorType = value;
			}
		}

		public int chatkind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _chatkind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_chatkind = value;
			}
		}

		public string ReceiveChatType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _receiveChatType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_receiveChatType = value;
			}
		}

		/// <summary>
		/// The setter accepts null, which replaces the empty string the constructor put there.
		/// After that, a reader has to null-check this member like every other string.
		/// </summary>
		public string searchMaliciousVisitor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchMaliciousVisitor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchMaliciousVisitor = value;
			}
		}

		public string friendlink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _friendlink;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_friendlink = value;
			}
		}

		public string theoperator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _theoperator;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_theoperator = value;
			}
		}

		public string refer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _refer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_refer = value;
			}
		}

		public string pageurl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pageurl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_pageurl = value;
			}
		}

		/// <summary>
		/// Returns the stored string as is. An empty string and null are two different stored
		/// states here.
		/// </summary>
		public string operators
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _operators;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_operators = value;
			}
		}

		public string allstaffoperators
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _allstaffoperators;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_allstaffoperators = value;
			}
		}

		public string lng
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lng;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_lng = value;
			}
		}

		public string ioperators
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ioperators;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ioperators = value;
			}
		}

		public string pingjia
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pingjia;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_pingjia = value;
			}
		}

		public string searchlink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchlink;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchlink = value;
			}
		}

		/// <summary>
		/// Any int is accepted. A reader that treats only 1 as set would read 2 or -1 differently
		/// from one that treats any non-zero value as set.
		/// </summary>
		public int del
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _del;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_del = value;
			}
		}

		/// <summary>
		/// The property name uses underscores while its field _searchDateType does not. Code that
		/// binds by name sees search_date_type.
		/// </summary>
		public int search_date_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchDateType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchDateType = value;
			}
		}

		public string color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _color;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_color = value;
			}
		}

		public string colorname
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _colorname;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_colorname = value;
			}
		}

		/// <summary>
		/// Free text that is returned without trimming, so leading or trailing spaces reach
		/// whatever code runs the match.
		/// </summary>
		public string searchkey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _searchkey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_searchkey = value;
			}
		}

		public string cname
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cname;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_cname = value;
			}
		}

		public string explain
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _explain;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_explain = value;
			}
		}

		public string track
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _track;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_track = value;
			}
		}

		public string firstURl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _firstURl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_firstURl = value;
			}
		}

		public string useragent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _useragent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_useragent = value;
			}
		}

		public string info
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _info;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_info = value;
			}
		}

		public string sessionid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sessionid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sessionid = value;
			}
		}

		/// <summary>
		/// Reading this on a fresh instance gives -1, which the constructor stores through this
		/// setter. A reader that treats 0 as the unset value would misread an instance that was
		/// never touched.
		/// </summary>
		public int sidkind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sidkind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sidkind = value;
			}
		}

		public string words
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _words;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_words = value;
			}
		}

		public int startkind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _startkind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_startkind = value;
			}
		}

		public int endkind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _endkind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_endkind = value;
			}
		}

		public string ipfrom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ipfrom;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ipfrom = value;
			}
		}

		/// <summary>
		/// Governs matching only through whatever code reads it. It is stored apart from
		/// visitorfirstmsg_searchkey_exactlyMatch and never copied to that flag.
		/// </summary>
		public bool exactlyMatch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _exactlyMatch;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_exactlyMatch = value;
			}
		}

		public int contactType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _contactType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_contactType = value;
			}
		}

		/// <summary>
		/// Writes only _contactType2. contactType keeps its previous value, so the two can disagree
		/// after a partial update.
		/// </summary>
		public string contactType2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _contactType2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_contactType2 = value;
			}
		}

		/// <summary>
		/// Storing true here does not change the other selectchat flags. A reader that needs all of
		/// them set together must assign each one.
		/// </summary>
		public bool selectchat_All
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectchatAll;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectchatAll = value;
			}
		}

		public bool selectchat_QQ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectchatQQ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectchatQQ = value;
			}
		}

		/// <summary>
		/// This is the only selectchat property whose suffix after the underscore starts with a
		/// lowercase letter. A case-sensitive lookup has to use selectchat_phone exactly.
		/// </summary>
		public bool selectchat_phone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectchatPhone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectchatPhone = value;
			}
		}

		public bool selectchat_Email
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectchatEmail;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectchatEmail = value;
			}
		}

		public bool selectchat_WeiXin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectchatWeiXin;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectchatWeiXin = value;
			}
		}

		/// <summary>
		/// False on a fresh instance. An explicit false cannot be told apart from a value that was
		/// never set.
		/// </summary>
		public bool endbyCustomer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _endbyCustomer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_endbyCustomer = value;
			}
		}

		public bool displayCue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _displayCue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_displayCue = value;
			}
		}

		/// <summary>
		/// The peldetra* members mix strings with one int (peldetraGender) and two bools (peldetraJobposition,
		/// peldetraBusinessRobot). An unset peldetraGender reads as 0 and an unset flag as false, so these
		/// cannot tell "not set" from a real 0 or false the way the null strings can.
		/// </summary>
		public string xstuserid
		{
			// Like every string accessor here, this returns null until something assigns a value.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _xstuserid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_xstuserid = value;
			}
		}

		public string xstword
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _xstword;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_xstword = value;
			}
		}

		public string xstregion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _xstregion;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_xstregion = value;
			}
		}

		/// <summary>
		/// The peldetra string properties return null until assigned. Code that joins them into
		/// query text has to handle null for each one on its own.
		/// </summary>
		public string peldetraGeneralizeId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraGeneralizeId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraGeneralizeId = value;
			}
		}

		public string peldetraQueryKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraQueryKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraQueryKey = value;
			}
		}

		public string peldetraHobby
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraHobby;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraHobby = value;
			}
		}

		public string peldetraConstellatory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraConstellatory;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraConstellatory = value;
			}
		}

		public string peldetraUid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraUid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraUid = value;
			}
		}

		public int peldetraGender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraGender;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraGender = value;
			}
		}

		/// <summary>
		/// The JSON key is "peldetraConsumeleve", and the exact spelling has to be kept for older saved
		/// searches to keep loading it.
		/// </summary>
		public string peldetraConsumeleve
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraConsumeleve;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraConsumeleve = value;
			}
		}

		public string peldetraIntentionality
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraIntentionality;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraIntentionality = value;
			}
		}

		public string peldetraKeywordID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraKeywordID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraKeywordID = value;
			}
		}

		/// <summary>
		/// The four message flags default to false and never influence one another. Setting one
		/// leaves the other three as they were.
		/// </summary>
		public bool anlimsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _anlimsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_anlimsg = value;
			}
		}

		public bool couponmsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _couponmsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_couponmsg = value;
			}
		}

		public bool goodsmsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _goodsmsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_goodsmsg = value;
			}
		}

		public bool qualitymsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _qualitymsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_qualitymsg = value;
			}
		}

		public bool peldetraJobposition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraJobposition;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraJobposition = value;
			}
		}

		public bool peldetraBusinessRobot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _peldetraBusinessRobot;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_peldetraBusinessRobot = value;
			}
		}

		/// <summary>
		/// A string, not an enum, so any text is accepted. Misspelled or unknown kinds are stored
		/// without error.
		/// </summary>
		public string ttKind
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ttKind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ttKind = value;
			}
		}

		public string ttZixunId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ttZixunId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ttZixunId = value;
			}
		}

		public string ttAdId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ttAdId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ttAdId = value;
			}
		}

		public string ttCyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ttCyId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ttCyId = value;
			}
		}

		public string ttProjectId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ttProjectId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ttProjectId = value;
			}
		}

		/// <summary>
		/// Each sg property writes only its own field. Clearing the group means assigning each of
		/// the six separately.
		/// </summary>
		public string sgTGSkey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGSkey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGSkey = value;
			}
		}

		public string sgTGBkey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGBkey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGBkey = value;
			}
		}

		public string sgTGZHID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGZHID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGZHID = value;
			}
		}

		public string sgTGRegion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGRegion;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGRegion = value;
			}
		}

		public string sgTGKeyMark
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGKeyMark;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGKeyMark = value;
			}
		}

		public string sgTGSourceName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sgTGSourceName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sgTGSourceName = value;
			}
		}

		/// <summary>
		/// Returned exactly as stored. Parsing it into a number, and deciding what an empty or
		/// non-numeric value means, is left to the reader.
		/// </summary>
		public string vSCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vSCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vSCount = value;
			}
		}

		public string vECount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vECount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vECount = value;
			}
		}

		public string oSCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oSCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oSCount = value;
			}
		}

		public string oECount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oECount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oECount = value;
			}
		}

		/// <summary>
		/// The underscore in the property name is absent from its field _humanOperatorMsgCountS.
		/// Only the property name is visible from outside the class.
		/// </summary>
		public string humanOperatorMsgCount_S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _humanOperatorMsgCountS;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_humanOperatorMsgCountS = value;
			}
		}

		public string humanOperatorMsgCount_E
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _humanOperatorMsgCountE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_humanOperatorMsgCountE = value;
			}
		}

		/// <summary>
		/// The S and E robot count properties work like the human operator pair. They are strings
		/// with no check that S does not exceed E.
		/// </summary>
		public string swtRobotMsgCount_S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _swtRobotMsgCountS;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_swtRobotMsgCountS = value;
			}
		}

		public string swtRobotMsgCount_E
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _swtRobotMsgCountE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_swtRobotMsgCountE = value;
			}
		}

		public string tuoguanRobotMsgCount_S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tuoguanRobotMsgCountS;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tuoguanRobotMsgCountS = value;
			}
		}

		public string tuoguanRobotMsgCount_E
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tuoguanRobotMsgCountE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tuoguanRobotMsgCountE = value;
			}
		}

		public string qvdaoRobotMsgCount_S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _qvdaoRobotMsgCountS;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_qvdaoRobotMsgCountS = value;
			}
		}

		public string qvdaoRobotMsgCount_E
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _qvdaoRobotMsgCountE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_qvdaoRobotMsgCountE = value;
			}
		}

		/// <summary>
		/// Text such as "10" or "abc" is stored alike. The accessor never interprets a unit or
		/// format.
		/// </summary>
		public string firstResponseTime_S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _firstResponseTimeS;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_firstResponseTimeS = value;
			}
		}

		public string firstResponseTime_E
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _firstResponseTimeE;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_firstResponseTimeE = value;
			}
		}

		/// <summary>
		/// Stored without checking that the text names a real member or column. A bad value only
		/// shows up in whichever code sorts by it.
		/// </summary>
		public string sortField
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sortField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sortField = value;
			}
		}

		/// <summary>
		/// Any direction text is accepted, including null and values other than the ones a sorting
		/// reader expects.
		/// </summary>
		public string sortType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sortType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sortType = value;
			}
		}

		/// <summary>
		/// A string, not a flag, so empty text and null remain distinct stored states.
		/// </summary>
		public string systemMsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _systemMsg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_systemMsg = value;
			}
		}

		/// <summary>
		/// Width and height are separate strings. Setting only one leaves the other null on a fresh
		/// instance.
		/// </summary>
		public string resolution_W
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _resolutionW;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_resolutionW = value;
			}
		}

		public string resolution_H
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _resolutionH;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_resolutionH = value;
			}
		}

		/// <summary>
		/// Writes only the visitorfirstmsg copy. The searchlink property above keeps its own value.
		/// </summary>
		public string visitorfirstmsg_searchlink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorfirstmsgSearchlink;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorfirstmsgSearchlink = value;
			}
		}

		public string visitorfirstmsg_friendlink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorfirstmsgFriendlink;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorfirstmsgFriendlink = value;
			}
		}

		public string visitorfirstmsg_pageurl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorfirstmsgPageurl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorfirstmsgPageurl = value;
			}
		}

		public string visitorfirstmsg_searchkey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorfirstmsgSearchkey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorfirstmsgSearchkey = value;
			}
		}

		/// <summary>
		/// False by default and independent of exactlyMatch. The two searchkey fields can each use
		/// a different matching mode.
		/// </summary>
		public bool visitorfirstmsg_searchkey_exactlyMatch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _visitorfirstmsgSearchkeyExactlyMatch;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_visitorfirstmsgSearchkeyExactlyMatch = value;
			}
		}

		/// <summary>
		/// This and the related properties below pass strings through unchanged. A group is unused
		/// only in the sense that its members are still null.
		/// </summary>
		public string QuDao360_QueryKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360QueryKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360QueryKey = value;
			}
		}

		public string QuDao360_BuyKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360BuyKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360BuyKey = value;
			}
		}

		public string QuDao360_Region
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360Region;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360Region = value;
			}
		}

		public string QuDao360_AduserID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360AduserID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360AduserID = value;
			}
		}

		public string QuDao360_KeywordID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360KeywordID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360KeywordID = value;
			}
		}

		public string QuDao360_SourceName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360SourceName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360SourceName = value;
			}
		}

		public string QuDao360_UID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360UID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360UID = value;
			}
		}

		/// <summary>
		/// Kept as a string, while chatkind and contactType are ints. Comparing them needs a
		/// conversion done outside this class.
		/// </summary>
		public string QuDao360_RobotChatType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quDao360RobotChatType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quDao360RobotChatType = value;
			}
		}

		/// <summary>
		/// A public name starting with a capital letter maps to a field starting with an underscore
		/// and a lowercase letter. The two names can be changed independently.
		/// </summary>
		public string TecentQueryKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tecentQueryKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tecentQueryKey = value;
			}
		}

		public string TecentBuyKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tecentBuyKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tecentBuyKey = value;
			}
		}

		public string TecentAduserID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tecentAduserID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tecentAduserID = value;
			}
		}

		/// <summary>
		/// The identifiers here stay as text, so very long numeric ids keep all their digits and
		/// leading zeros.
		/// </summary>
		public string OceanRootAccountId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oceanRootAccountId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oceanRootAccountId = value;
			}
		}

		public string OceanAdvertiserId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oceanAdvertiserId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oceanAdvertiserId = value;
			}
		}

		public string OceanProjectId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oceanProjectId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oceanProjectId = value;
			}
		}

		public string OceanPromotionId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oceanPromotionId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oceanPromotionId = value;
			}
		}

		public string OceanItemTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _oceanItemTitle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oceanItemTitle = value;
			}
		}

		/// <summary>
		/// Returns the stored string with no case folding, so matching rules belong entirely to the
		/// reader.
		/// </summary>
		public string ShenmaQueryKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaQueryKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaQueryKey = value;
			}
		}

		public string ShenmaBuyKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaBuyKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaBuyKey = value;
			}
		}

		public string ShenmaTrafficSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaTrafficSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaTrafficSource = value;
			}
		}

		public string ShenmaAduserID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaAduserID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaAduserID = value;
			}
		}

		public string ShenmaLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaLocation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaLocation = value;
			}
		}

		/// <summary>
		/// The last pass-through property. Like the rest, it holds null until a caller or
		/// deserialiser assigns a value.
		/// </summary>
		public string ShenmaKeywordID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shenmaKeywordID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shenmaKeywordID = value;
			}
		}

		/// <summary>
		/// Runs before any object initializer or property assignment on the new instance, so values
		/// set in those ways replace these defaults.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SearchFiltersModel()
		{
			// Written to the field directly, while the next two lines go through the setters. Both
			// routes store the same value, because the setters do nothing but assign.
			_searchMaliciousVisitor = string.Empty;
			// Using -1 rather than the int default 0 means an untouched sidkind reads differently
			// from one explicitly set to 0, as long as no caller assigns -1 itself.
			sidkind = -1;
			// Equal to the int default, so this line leaves the state of a fresh instance
			// unchanged. Removing it would not alter what a new instance holds.
			chatkind = 0;
		}
	}
}
