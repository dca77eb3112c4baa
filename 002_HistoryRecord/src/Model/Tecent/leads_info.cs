/*
 * Holds one lead record as a flat set of named values, with no behaviour beyond storing and
 * returning them. Each public property reads and writes exactly one private backing field, so a
 * value set through a property is what the next get returns, and no property touches another's
 * field. Identifier-like values such as account_id, leads_id, dynamic_creative_id, owner_id and
 * claim_account_id are nullable ints, and every other value is a string. There is no constructor,
 * no validation and no derived value, so a new instance has every field null until a caller fills
 * it.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace HistoryRecord.Model.Tecent
{
    /// <summary>
    /// A plain mutable holder. Setters accept any value, including null, empty or whitespace-only
    /// strings, and store it unchanged. Nothing enforces that related values agree, for example
    /// that adgroup_name matches adgroup_id. Instances carry no locking, so concurrent writers must
    /// coordinate outside this class.
    /// </summary>
    public class leads_info
    {
		/// <summary>
		/// DebuggerBrowsableState.Never hides each backing field from debugger variable windows, so
		/// a value is shown once, under its public property, instead of twice.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _nationlity;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _age;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _profession;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _address;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _bundle;

		/// <summary>
		/// A nullable int keeps "not supplied" (null) apart from a real zero. After new
		/// leads_info(), account_id is null, not 0.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? _accountId;

		/// <summary>
		/// Numeric lead id. It is separate from _outerLeadsId, which is a string, so the two ids
		/// never share a type.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? _leadsId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _outerLeadsId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _clickId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _adgroupId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _adgroupName;

		/// <summary>
		/// Unlike _adgroupId, which is a string, this id is a nullable int, so code reading both
		/// must handle the two types differently.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? _dynamicCreativeId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _dynamicCreativeName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _componentId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _componentName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _pageId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _pageName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _pageUrl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsSubType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _chatId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsSource;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsFollowTag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _outerLeadsConvertType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _outerLeadsIneffectReason;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsTelephone;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _telephoneLocation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsArea;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsEmail;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsQq;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsWechat;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsGender;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _workingYears;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _idNumber;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _customQa;

		/// <summary>
		/// Both timestamps are kept as raw strings and never parsed here. Any ordering or date
		/// arithmetic depends on the text format the setter received. Comparing "2" with "10" as
		/// text puts "10" first.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsCreateTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsActionTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _leadsTags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shopName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _shopAddress;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _layerFormContent;

		/// <summary>
		/// Kept as a string, not a bool. Null, an empty string and any other text each stay
		/// distinct values.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _isBroadCastLeads;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _nickName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _ownerName;

		/// <summary>
		/// Nullable like the other ids. Null means no owner id was set, while owner_name may still
		/// hold text independently.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? _ownerId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _allFollowRecords;

		/// <summary>
		/// Nullable int. Left null unless a caller assigns it, since no other member writes this
		/// field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? _claimAccountId;

		/// <summary>
		/// Every property follows the same pattern. get returns its backing field and set
		/// overwrites it. MethodImplOptions.NoInlining stops the JIT from inlining each accessor,
		/// so every get or set stays a real call and can appear as its own frame in stack traces
		/// and profilers.
		/// </summary>
		public string nationlity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _nationlity;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_nationlity = value;
			}
		}

		/// <summary>
		/// age is a string, so numeric checks such as "over 18" need an explicit parse by the
		/// caller. An empty or non-numeric value stays as stored.
		/// </summary>
		public string age
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _age;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_age = value;
			}
		}

		public string profession
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _profession;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_profession = value;
			}
		}

		public string address
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _address;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_address = value;
			}
		}

		public string bundle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bundle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_bundle = value;
			}
		}

		/// <summary>
		/// If this type is filled by Newtonsoft.Json, a number outside the Int32 range for an int?
		/// property, such as 3000000000 (above 2147483647), makes deserialization throw instead of
		/// storing a wrapped value. A JSON null or a missing key leaves the property null.
		/// </summary>
		public int? account_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _accountId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_accountId = value;
			}
		}

		/// <summary>
		/// Returns null when no numeric lead id was set, so callers using .Value must check
		/// HasValue first or they get an InvalidOperationException.
		/// </summary>
		public int? leads_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsId = value;
			}
		}

		/// <summary>
		/// String-typed id kept next to the numeric leads_id. Matching the two needs a conversion,
		/// and either one may be null on its own.
		/// </summary>
		public string outer_leads_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _outerLeadsId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_outerLeadsId = value;
			}
		}

		public string click_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _clickId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_clickId = value;
			}
		}

		/// <summary>
		/// adgroup_id is a string even though dynamic_creative_id below is an int?, so ids from
		/// this record are not interchangeable by type.
		/// </summary>
		public string adgroup_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _adgroupId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_adgroupId = value;
			}
		}

		public string adgroup_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _adgroupName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_adgroupName = value;
			}
		}

		/// <summary>
		/// Nullable like account_id. Null means absent, and 0 is stored and returned as an ordinary
		/// value.
		/// </summary>
		public int? dynamic_creative_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _dynamicCreativeId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_dynamicCreativeId = value;
			}
		}

		public string dynamic_creative_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _dynamicCreativeName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_dynamicCreativeName = value;
			}
		}

		public string component_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _componentId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_componentId = value;
			}
		}

		public string component_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _componentName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_componentName = value;
			}
		}

		public string page_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pageId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_pageId = value;
			}
		}

		public string page_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pageName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_pageName = value;
			}
		}

		/// <summary>
		/// Stored verbatim. No URL parsing or validation happens on set, so malformed text is kept
		/// and returned as is.
		/// </summary>
		public string page_url
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pageUrl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_pageUrl = value;
			}
		}

		/// <summary>
		/// leads_type and leads_sub_type are independent strings. Setting one never clears or
		/// checks the other.
		/// </summary>
		public string leads_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsType = value;
			}
		}

		public string leads_sub_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsSubType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsSubType = value;
			}
		}

		public string chat_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _chatId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_chatId = value;
			}
		}

		public string leads_source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsSource = value;
			}
		}

		public string leads_follow_tag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsFollowTag;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsFollowTag = value;
			}
		}

		public string outer_leads_convert_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _outerLeadsConvertType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_outerLeadsConvertType = value;
			}
		}

		public string outer_leads_ineffect_reason
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _outerLeadsIneffectReason;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_outerLeadsIneffectReason = value;
			}
		}

		/// <summary>
		/// The contact values from here through id_number are returned exactly as set, with no
		/// trimming, masking or format checks. Callers that log or display them get the full stored
		/// text.
		/// </summary>
		public string leads_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsName = value;
			}
		}

		public string leads_telephone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsTelephone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsTelephone = value;
			}
		}

		public string telephone_location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _telephoneLocation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_telephoneLocation = value;
			}
		}

		public string leads_area
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsArea;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsArea = value;
			}
		}

		public string leads_email
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsEmail;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsEmail = value;
			}
		}

		public string leads_qq
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsQq;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsQq = value;
			}
		}

		public string leads_wechat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsWechat;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsWechat = value;
			}
		}

		public string leads_gender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsGender;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsGender = value;
			}
		}

		public string working_years
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _workingYears;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_workingYears = value;
			}
		}

		public string id_number
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _idNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_idNumber = value;
			}
		}

		/// <summary>
		/// custom_qa holds a single string. If it carries structured question-and-answer content,
		/// parsing that content is left to the caller.
		/// </summary>
		public string custom_qa
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _customQa;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_customQa = value;
			}
		}

		/// <summary>
		/// Setting this does not touch leads_action_time. The two timestamps can disagree or be
		/// missing independently.
		/// </summary>
		public string leads_create_time
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsCreateTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsCreateTime = value;
			}
		}

		public string leads_action_time
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsActionTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsActionTime = value;
			}
		}

		/// <summary>
		/// Tags are one string, not a collection. Splitting into separate tags, if needed, is up to
		/// the reader of this value.
		/// </summary>
		public string leads_tags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _leadsTags;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_leadsTags = value;
			}
		}

		public string shop_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shopName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shopName = value;
			}
		}

		public string shop_address
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _shopAddress;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_shopAddress = value;
			}
		}

		/// <summary>
		/// One string field. Whatever form content it carries is stored and returned unchanged,
		/// with no decoding.
		/// </summary>
		public string layer_form_content
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _layerFormContent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_layerFormContent = value;
			}
		}

		/// <summary>
		/// Because this is text, a check such as value == "true" misses "True" or "1". Callers must
		/// agree on the exact stored form.
		/// </summary>
		public string is_broad_cast_leads
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isBroadCastLeads;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isBroadCastLeads = value;
			}
		}

		public string nick_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _nickName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_nickName = value;
			}
		}

		public string owner_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ownerName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ownerName = value;
			}
		}

		/// <summary>
		/// A nullable int. HasValue is false both for a new instance and after an explicit set to
		/// null, so those two cases look the same.
		/// </summary>
		public int? owner_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ownerId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ownerId = value;
			}
		}

		/// <summary>
		/// All follow records are packed into one string, so adding a record means rebuilding the
		/// whole value. The setter simply replaces it.
		/// </summary>
		public string all_follow_records
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _allFollowRecords;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_allFollowRecords = value;
			}
		}

		/// <summary>
		/// Last member. Like every property here, it is a direct read and write of its own field,
		/// with no link to account_id or owner_id.
		/// </summary>
		public int? claim_account_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _claimAccountId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_claimAccountId = value;
			}
		}
	}
}
