/*
 * Holds a flat set of values for a history-record run: server URLs, database and file names, login
 * and process identifiers, lookup lists, a permission map, a row of boolean permission flags and a
 * window handle. The class has no logic of its own. Callers fill its settable members, and later
 * code reads them back. Only the constructor runs code: it creates a TecentOpenPlatform, so that
 * member is never null on a new instance. The lists, strings and JObject stay null until something
 * assigns them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;

namespace EllaTec.Codes.Model.Mod
{
    public class ModRunHistoryRecordInitData
    {
        /// <summary>
        /// Each member marked DebuggerBrowsable Never is hidden from debugger variable windows. The
        /// attribute changes nothing at run time, so these values remain fully readable and
        /// settable by code.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsTopMost { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string dataPath { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int exeName { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string swtArchivesServerurl { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string submitArchivesServerurl { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string swtSecurityProtectionServerurl { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public EllaTec.Codes.Common.BaiDuAppKey baiDuAppKey { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string dbMaliciousPWD { get; set; }

        /// <summary>
        /// Like the other lists here, this starts null rather than empty, so code that iterates it
        /// must check it first.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<ModSwtIPItem> ipList { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string serverZone { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<string> operatorList { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool showExportSessionid { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string robotName { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string serverurl { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool cdn { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string websiteid { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string loginname { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string swtMainProcessId { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string parentProcessId { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string dbHistoryPWD { get; set; }

        /// <summary>
        /// Left unset, this holds DateTime.MinValue, so any real time compared with it counts as
        /// later.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public DateTime lastSyncHisTime { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string dbHistoryFileName { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string sn { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string lng { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<CustomerColorType> customerTypeList { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<ModSwtChatKindItem> chatCategoryList { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<LngCategory> lngList { get; set; }

        /// <summary>
        /// This flag and the can-prefixed flags below default to false, so each permission stays
        /// off unless whoever fills the object sets it to true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool isAdmin { get; set; }

        //原始权限值
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public long OldPurview { get; set; } = 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewDelHistory { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canDeleteHistory { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewOrigin { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewOtherChat { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canSetChatCategory { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canShowIpAuthority { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canExport { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewSearchKeyWord { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewOtherDepartmentLeaveMsg { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canDelLeaveMsg { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewLeaveMsg { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canViewPhoneNum { get; set; }

		/// <summary>
		/// Unlike its neighbours, this is a public field with no DebuggerBrowsable attribute, so it
		/// shows in debugger windows. Json.NET serializes public fields by default just as it does
		/// public properties, so it is included if the object is serialized that way.
		/// </summary>
		public bool canShowArea;

		/// <summary>
		/// The main form's window handle (AppSendParaUtil.5 RunHistoryForm), so the child program can address this window.
		/// </summary>
		public IntPtr MainFormHandle { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool canSetMaliciousVisitor { get; set; }

        /// <summary>
        /// Left unset, this holds whichever HistoryChatType value is zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public HistoryChatType historyChatType { get; set; }

        /// <summary>
        /// Because this is a JObject, reading a missing key through its string indexer returns null
        /// rather than throwing, once the object itself is assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public JObject swtFunctionAuth { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int applyInfoState { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<string> Friends { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public List<DownHisTimeSpan> historyTimeStopShare { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string ServerKinds { get; set; }

        /// <summary>
        /// Maps string keys to int values and starts null. OldPurview above is a separate single
        /// long, and nothing in this class derives one from the other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Dictionary<string, int> Purview { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string HistoryPersonalUsageSettings { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TecentOpenPlatform TecentOpenPlatform { get; set; }

        public ModRunHistoryRecordInitData()
        {
            // Created here so callers can set its members straight after construction without a
            // null check. Assigning the property later replaces this instance.
            TecentOpenPlatform = new TecentOpenPlatform();
        }
    }
}
