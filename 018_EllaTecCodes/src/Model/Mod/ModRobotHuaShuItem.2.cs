/*
 * Holds the mutable per-item state of a ModRobotHuaShuItem as plain fields with pass-through
 * properties: flags, ids, texts, contact values, state/timestamp pairs, and a parallel set of
 * FenZhi-prefixed values mirroring the plain ones. The only logic is in the last three methods,
 * which all work on one shared dictionary, AlreadySendTGRobotStep. GetCurrentIndex reads a stored
 * index, SetCurrentIndex inserts or overwrites one, and ResetHuaShuIndex discards them all. Their
 * dictionary key is the EnumSendTGRobotStepType value's text followed by an optional FenZhi id, so
 * steps are tracked separately per FenZhi id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    [Serializable]
    public partial class ModRobotHuaShuItem
    {
        /// <summary>
        /// Starts as null rather than an instance, so any code that cancels or disposes through
        /// this field has to check for null first.
        /// </summary>
        public CancellationTokenSource CancelTokenSourceForBaiduAIRobotMsg = null;

        /// <summary>
        /// A public field rather than a property; its default of false means the item is not
        /// waiting until some caller sets it.
        /// </summary>
        public bool IsWaitingForBaiduAI = false;

        /// <summary>
        /// An integer field that starts at 0; nothing in this part of the class reads or writes it.
        /// </summary>
        public int LastMsgInterval = 0;

        /// <summary>
        /// HuaShuState, TuoGuanRobotType and KnowledgeType all have explicit initializers, so a new
        /// item starts as Normal, None and SwtRobotKnowledge without further setup.
        /// </summary>
        public HuaShuStateEnum HuaShuState { get; set; } = HuaShuStateEnum.Normal;

        public TuoGuanRobotTypeEnum TuoGuanRobotType { get; set; } = TuoGuanRobotTypeEnum.None;

        public ModRobotHuaShuItem.EnumRobotKnowledgeType KnowledgeType { get; set; } = ModRobotHuaShuItem.EnumRobotKnowledgeType.SwtRobotKnowledge;

        public string KeyWordInfo { get; set; } = string.Empty;

        /// <summary>
        /// A counter that starts at zero; this part of the class never increments it.
        /// </summary>
        public int GetHuaShuTimes { get; set; } = 0;

        private bool isNeedVisitorMsg;

        /// <summary>
        /// This is the only flag here that defaults to true, so a newly created item reports
        /// IsNeedRequestHuaShu as true until a caller clears it.
        /// </summary>
        private bool isNeedRequestHuaShu = true;

        private string requestHuaShuText = "";

        private string requestHuaShuId = "";

        private bool isInputingSendMsg = false;

        private bool isGetNumber = false;

        private string phoneNumber = "";

        private string weChatNumber = "";

        private string weChatCard = "";

        /// <summary>
        /// Defaults to Default, the first member of EnumHuaShuType, which is also the value the
        /// enum's zero maps to.
        /// </summary>
        private ModRobotHuaShuItem.EnumHuaShuType currentHuaShuType = ModRobotHuaShuItem.EnumHuaShuType.Default;

        /// <summary>
        /// Maps a step key (enum text plus optional FenZhi id) to the last stored index. It is
        /// created non-null, but the public setter can replace it with null, which is why
        /// GetCurrentIndex and SetCurrentIndex both check for null.
        /// </summary>
        private Dictionary<string, int> alreadySendTGRobotStep = new Dictionary<string, int>();

        /// <summary>
        /// Created as an empty list; the public setter passes any value through, including null.
        /// </summary>
        private List<ModRobotHuaShu_Answer_FollowUpQuestion> followUpQuestions = new List<ModRobotHuaShu_Answer_FollowUpQuestion>();

        public int RepeatSpeechCount { get; set; } = 0;

        /// <summary>
        /// Each of these bool fields pairs with a DateTime field further down that carries the same
        /// suffix (GetInfo, TaoDian, AlreadyTaoDian, GetContactData); the properties expose them as
        /// State and Time pairs.
        /// </summary>
        private bool changeHuanJieDataStateGetInfo = false;

        private bool changeHuanJieDataStateTaoDian = false;

        private bool changeHuanJieDataStateAlreadyTaoDian = false;

        private bool getDataFromRobotGetContactDataState = false;

        /// <summary>
        /// From here the fields come in two parallel sets: FenZhi-prefixed fields (ids, text,
        /// moban/qudao flags, qudao kind, type) and same-named fields without the prefix. Both sets
        /// start empty, false or zero.
        /// </summary>
        private string oldFenZhiId = string.Empty;

        private string newFenZhiId = string.Empty;

        private string fenZhiHuaShu = string.Empty;

        private bool fenZhiIsUseMoban = false;

        private string fenZhiGetInfoID = string.Empty;

        private string fenZhiGetPhoneID = string.Empty;

        private string fenZhiPhoneObtainedID = string.Empty;

        private string oldHuaShuDataID = string.Empty;

        private string newHuaShuDataID = string.Empty;

        private string huaShu = string.Empty;

        private bool isUseMoban = false;

        private bool isUseQudao = false;

        private string getInfoID = string.Empty;

        private string getPhoneID = string.Empty;

        private string phoneObtainedID = string.Empty;

        private int fenZhiQudaoKind = 0;

        private int fenZhiHuaShuType = 0;

        private int huaShuType = 0;

        private int qudaoKind = 0;

        /// <summary>
        /// All four timestamps start at DateTime.MinValue, so a value that was never assigned reads
        /// as MinValue; any elapsed-time comparison against these fields sees a very large gap in
        /// that case.
        /// </summary>
        private DateTime changeHuanJieDataTimeGetInfo = DateTime.MinValue;

        private DateTime changeHuanJieDataTimeTaoDian = DateTime.MinValue;

        private DateTime changeHuanJieDataTimeAlreadyTaoDian = DateTime.MinValue;

        private DateTime getDataFromRobotGetContactDataTime = DateTime.MinValue;

        private bool fenZhiIsUseQudao = false;
        /// <summary>
        /// The members have implicit values 0 and 1 in declaration order; inserting or reordering
        /// members changes the numbers behind any stored or serialized value.
        /// </summary>
        public enum EnumHuaShuType
        {
            Default,
            FenZhi
        }

        /// <summary>
        /// The implicit values run 0 to 3 in declaration order, with SwtRobotKnowledge at 0, the
        /// default for KnowledgeType.
        /// </summary>
        public enum EnumRobotKnowledgeType
        {
            SwtRobotKnowledge,
            BaiduAIKnowledge,
            CustomizedRobotKnowledge,
            BaiduAIPrioritySwtRobotKnowledge
        }

        /// <summary>
        /// CurrentFenZhiId starts empty and SwitchedFenZhiCount starts at zero; this part of the
        /// class changes neither.
        /// </summary>
        public string CurrentFenZhiId { get; set; } = string.Empty;

        public int SwitchedFenZhiCount { get; set; } = 0;

        public string NeedToCc { get; set; } = String.Empty;

        public bool IsCanAutoTuoGuanRobot { get; set; } = true;

        public string Answers { get; set; } = String.Empty;

        /// <summary>
        /// Unlike FollowUpQuestions, this list starts as null, so readers need a null check before
        /// enumerating it.
        /// </summary>
        public List<ModRobotHuaShu_AnswerItem> AnswerList { get; set; } = null;

        /// <summary>
        /// Starts at DateTime.MinValue, like the other timestamps.
        /// </summary>
        public DateTime SendTime { get; set; } = DateTime.MinValue;

        public bool IsNeedVisitorMsg
        {
            get
            {
                return this.isNeedVisitorMsg;
            }
            set
            {
                this.isNeedVisitorMsg = value;
            }
        }

        public bool IsNeedRequestHuaShu
        {
            get
            {
                return this.isNeedRequestHuaShu;
            }
            set
            {
                this.isNeedRequestHuaShu = value;
            }
        }

        public string RequestHuaShuText
        {
            get
            {
                return this.requestHuaShuText;
            }
            set
            {
                this.requestHuaShuText = value;
            }
        }

        public string RequestHuaShuId
        {
            get
            {
                return this.requestHuaShuId;
            }
            set
            {
                this.requestHuaShuId = value;
            }
        }

        public bool IsInputingSendMsg
        {
            get
            {
                return this.isInputingSendMsg;
            }
            set
            {
                this.isInputingSendMsg = value;
            }
        }

        public bool IsGetNumber
        {
            get
            {
                return this.isGetNumber;
            }
            set
            {
                this.isGetNumber = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.phoneNumber;
            }
            set
            {
                this.phoneNumber = value;
            }
        }

        public string WeChatNumber
        {
            get
            {
                return this.weChatNumber;
            }
            set
            {
                this.weChatNumber = value;
            }
        }

        public string WeChatCard
        {
            get
            {
                return this.weChatCard;
            }
            set
            {
                this.weChatCard = value;
            }
        }

        public ModRobotHuaShuItem.EnumHuaShuType CurrentHuaShuType
        {
            get
            {
                return this.currentHuaShuType;
            }
            set
            {
                this.currentHuaShuType = value;
            }
        }

        /// <summary>
        /// The setter accepts any dictionary, including null, and the index methods below read
        /// whatever is assigned here.
        /// </summary>
        public Dictionary<string, int> AlreadySendTGRobotStep
        {
            get
            {
                return this.alreadySendTGRobotStep;
            }
            set
            {
                this.alreadySendTGRobotStep = value;
            }
        }

        /// <summary>
        /// The setter swaps the whole list reference; it does not copy the contents.
        /// </summary>
        public List<ModRobotHuaShu_Answer_FollowUpQuestion> FollowUpQuestions
        {
            get
            {
                return this.followUpQuestions;
            }
            set
            {
                this.followUpQuestions = value;
            }
        }

        /// <summary>
        /// The getter and setter only pass through to the backing field, with no validation; the
        /// same holds for every wrapper property down to PhoneObtainedID.
        /// </summary>
        public bool ChangeHuanJieDataState_GetInfo
        {
            get
            {
                return this.changeHuanJieDataStateGetInfo;
            }
            set
            {
                this.changeHuanJieDataStateGetInfo = value;
            }
        }

        public DateTime ChangeHuanJieDataTime_GetInfo
        {
            get
            {
                return this.changeHuanJieDataTimeGetInfo;
            }
            set
            {
                this.changeHuanJieDataTimeGetInfo = value;
            }
        }

        public bool ChangeHuanJieDataState_TaoDian
        {
            get
            {
                return this.changeHuanJieDataStateTaoDian;
            }
            set
            {
                this.changeHuanJieDataStateTaoDian = value;
            }
        }

        public DateTime ChangeHuanJieDataTime_TaoDian
        {
            get
            {
                return this.changeHuanJieDataTimeTaoDian;
            }
            set
            {
                this.changeHuanJieDataTimeTaoDian = value;
            }
        }

        public bool ChangeHuanJieDataState_AlreadyTaoDian
        {
            get
            {
                return this.changeHuanJieDataStateAlreadyTaoDian;
            }
            set
            {
                this.changeHuanJieDataStateAlreadyTaoDian = value;
            }
        }

        public DateTime ChangeHuanJieDataTime_AlreadyTaoDian
        {
            get
            {
                return this.changeHuanJieDataTimeAlreadyTaoDian;
            }
            set
            {
                this.changeHuanJieDataTimeAlreadyTaoDian = value;
            }
        }

        public bool GetDataFromRobot_GetContactDataState
        {
            get
            {
                return this.getDataFromRobotGetContactDataState;
            }
            set
            {
                this.getDataFromRobotGetContactDataState = value;
            }
        }

        public DateTime GetDataFromRobot_GetContactDataTime
        {
            get
            {
                return this.getDataFromRobotGetContactDataTime;
            }
            set
            {
                this.getDataFromRobotGetContactDataTime = value;
            }
        }

        /// <summary>
        /// OldFenZhiId and NewFenZhiId, like OldHuaShuDataID and NewHuaShuDataID below, are stored
        /// independently; nothing in this class copies the new value into the old one.
        /// </summary>
        public string OldFenZhiId
        {
            get
            {
                return this.oldFenZhiId;
            }
            set
            {
                this.oldFenZhiId = value;
            }
        }

        public string NewFenZhiId
        {
            get
            {
                return this.newFenZhiId;
            }
            set
            {
                this.newFenZhiId = value;
            }
        }

        public string FenZhiHuaShu
        {
            get
            {
                return this.fenZhiHuaShu;
            }
            set
            {
                this.fenZhiHuaShu = value;
            }
        }

        public int FenZhiHuaShuType
        {
            get
            {
                return this.fenZhiHuaShuType;
            }
            set
            {
                this.fenZhiHuaShuType = value;
            }
        }

        public bool FenZhiIsUseMoban
        {
            get
            {
                return this.fenZhiIsUseMoban;
            }
            set
            {
                this.fenZhiIsUseMoban = value;
            }
        }

        public bool FenZhiIsUseQudao
        {
            get
            {
                return this.fenZhiIsUseQudao;
            }
            set
            {
                this.fenZhiIsUseQudao = value;
            }
        }

        public int FenZhiQudaoKind
        {
            get
            {
                return this.fenZhiQudaoKind;
            }
            set
            {
                this.fenZhiQudaoKind = value;
            }
        }

        public string FenZhiGetInfoID
        {
            get
            {
                return this.fenZhiGetInfoID;
            }
            set
            {
                this.fenZhiGetInfoID = value;
            }
        }

        public string FenZhiGetPhoneID
        {
            get
            {
                return this.fenZhiGetPhoneID;
            }
            set
            {
                this.fenZhiGetPhoneID = value;
            }
        }

        public string FenZhiPhoneObtainedID
        {
            get
            {
                return this.fenZhiPhoneObtainedID;
            }
            set
            {
                this.fenZhiPhoneObtainedID = value;
            }
        }

        public string OldHuaShuDataID
        {
            get
            {
                return this.oldHuaShuDataID;
            }
            set
            {
                this.oldHuaShuDataID = value;
            }
        }

        public string NewHuaShuDataID
        {
            get
            {
                return this.newHuaShuDataID;
            }
            set
            {
                this.newHuaShuDataID = value;
            }
        }

        public string HuaShu
        {
            get
            {
                return this.huaShu;
            }
            set
            {
                this.huaShu = value;
            }
        }

        public int HuaShuType
        {
            get
            {
                return this.huaShuType;
            }
            set
            {
                this.huaShuType = value;
            }
        }

        public bool IsUseMoban
        {
            get
            {
                return this.isUseMoban;
            }
            set
            {
                this.isUseMoban = value;
            }
        }

        public bool IsUseQudao
        {
            get
            {
                return this.isUseQudao;
            }
            set
            {
                this.isUseQudao = value;
            }
        }

        public int QudaoKind
        {
            get
            {
                return this.qudaoKind;
            }
            set
            {
                this.qudaoKind = value;
            }
        }

        public string GetInfoID
        {
            get
            {
                return this.getInfoID;
            }
            set
            {
                this.getInfoID = value;
            }
        }

        public string GetPhoneID
        {
            get
            {
                return this.getPhoneID;
            }
            set
            {
                this.getPhoneID = value;
            }
        }

        public string PhoneObtainedID
        {
            get
            {
                return this.phoneObtainedID;
            }
            set
            {
                this.phoneObtainedID = value;
            }
        }

        /// <summary>
        /// Returns the stored index for a step, or -1 when there is none. An empty fenZhiId (the
        /// default) addresses the step's key with no FenZhi suffix.
        /// </summary>
        public int GetCurrentIndex(EnumSendTGRobotStepType key, string fenZhiId = "")
        {
            int result;
            // Any exception while building the key or reading the dictionary is swallowed, and the
            // method returns the same -1 as for a missing key.
            try
            {
                // Concatenating an enum with a string uses the enum's ToString, which is the
                // member name (or its number if the value is undefined). A member A with fenZhiId
                // "7" gives the key "A7"; renaming an enum member therefore orphans its stored
                // indices.
                string key2 = (key + fenZhiId);
                // The null check covers a dictionary replaced through the property setter. Without
                // it, indexing would throw, and the catch would still yield -1.
                if (this.AlreadySendTGRobotStep != null && this.AlreadySendTGRobotStep.ContainsKey(key2))
                {
                    result = this.AlreadySendTGRobotStep[key2];
                }
                else
                {
                    // -1 is the sentinel for a step that has no stored index, which also covers a
                    // null dictionary.
                    result = -1;
                }
            }
            catch
            {
                // Failures are reported as -1, the same value as an absent key, so callers cannot
                // tell the two apart.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Inserts or overwrites the index for the key, built exactly as in GetCurrentIndex so that
        /// a later Get with the same enum value and fenZhiId finds it.
        /// </summary>
        public void SetCurrentIndex(EnumSendTGRobotStepType key, string fenZhiId, int index)
        {
            string key2 = (key + fenZhiId);
            // When the dictionary exists, the key is updated in place if present or added
            // otherwise, so repeated Set calls never throw a duplicate-key error.
            if (this.AlreadySendTGRobotStep != null)
            {
                // Checking with ContainsKey before Add matters because Dictionary.Add throws
                // ArgumentException on an existing key.
                if (this.AlreadySendTGRobotStep.ContainsKey(key2))
                {
                    this.AlreadySendTGRobotStep[key2] = index;
                    return;
                }
                this.AlreadySendTGRobotStep.Add(key2, index);
                return;
            }
            else
            {
                // A null dictionary (assigned through the property) is replaced with a fresh one
                // before the entry is added, so Set never fails because of a null dictionary.
                this.AlreadySendTGRobotStep = new Dictionary<string, int>();
                this.AlreadySendTGRobotStep.Add(key2, index);
            }
        }

        /// <summary>
        /// Clears every stored step index, for all keys and all FenZhi ids. Afterwards,
        /// GetCurrentIndex returns -1 for any step until SetCurrentIndex stores a new value.
        /// </summary>
        public void ResetHuaShuIndex()
        {
            try
            {
                // A new dictionary replaces the old one rather than clearing it, so any code still
                // holding the previous dictionary through the property keeps its old entries.
                this.AlreadySendTGRobotStep = new Dictionary<string, int>();
            }
            catch (Exception)
            {
            }
        }
    }
}
