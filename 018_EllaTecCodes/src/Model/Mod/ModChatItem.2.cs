/*
 * Holds the state of one visitor chat session. It covers who the visitor and port are, the current
 * and past operators, the chat status and its history, a set of timestamps and counters for robot
 * and auto messages, phone-capture flags, and per-platform promotion data. Nearly every member is
 * a plain field or a get/set wrapper over a backing field, with no validation, so any caller can
 * overwrite values in any order. The only computed members are ProspectiveNeeds and FirstAskWord,
 * which read and write keys inside the "ConsultDescription" JObject held in ExtendJsonInfo.
 * Several reference members are created fresh for each instance, while HistoryChatLoadIDList,
 * ChatPhone, RobotHuaShuItem and ExtraInfo start out null.
 */
using System.Collections.Generic;
using System;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天内容Item实体
    /// </summary>
    public partial class ModChatItem
    {

        /// <summary>
        /// Starts as an empty string rather than null, but the setter stores whatever it is given,
        /// null included.
        /// </summary>
        private string appID = string.Empty;
        /// <summary>
        /// 端口ID
        /// </summary>
        public string AppID
        {
            get { return appID; }
            set { appID = value; }
        }

        /// <summary>
        /// NoRegit is the value until a caller assigns a real port type.
        /// </summary>
        private Enum.EnumAppType appType = Enum.EnumAppType.NoRegit;
        /// <summary>
        /// 监听的端口类型
        /// </summary>
        public Enum.EnumAppType AppType
        {
            get { return appType; }
            set { appType = value; }
        }

        /// <summary>
        /// UnKnow is the value until the window is assigned.
        /// </summary>
        private Enum.EnumChatWindowType chatWindow = Enum.EnumChatWindowType.UnKnow;
        /// <summary>
        /// 客户所在的聊天窗口
        /// </summary>
        public Enum.EnumChatWindowType ChatWindow
        {
            get { return chatWindow; }
            set { chatWindow = value; }
        }

        private string appUserId = string.Empty;
        /// <summary>
        /// 访客标识ID
        /// </summary>
        public string AppUserId
        {
            get { return appUserId; }
            set { appUserId = value; }
        }


        private string sessionID = string.Empty;
        /// <summary>
        /// SessionID
        /// </summary>
        public string SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        /// <summary>
        /// Has no initializer, so the list is null until a caller assigns one. Code that calls Add
        /// through the getter must create the list first.
        /// </summary>
        private List<string> historyChatLoadIDList;
        /// <summary>
        /// 历史聊天已读取过的ID list
        /// </summary>
        public List<string> HistoryChatLoadIDList
        {
            get { 
                return historyChatLoadIDList; 
            }
            set { historyChatLoadIDList = value; }
        }

        /// <summary>
        /// Stored as an int rather than a bool. The setter accepts any value, so nothing here
        /// restricts it to 0 or 1.
        /// </summary>
        private int iSArchives = 0;
        /// <summary>
        /// 是否已归档 0未归档 1已归档
        /// </summary>
        public int ISArchives
        {
            get { 
                return iSArchives; 
            }
            set { iSArchives = value; }
        }

        /// <summary>
        /// A counter starting at 0. The setter neither clamps nor checks the value.
        /// </summary>
        private int isTransferedWarn = 0;
        /// <summary>
        /// 十五秒重新分配首次警告提示次数
        /// </summary>
        public int IsTransferedWarn
        {
            get
            {
                return isTransferedWarn;
            }
            set { isTransferedWarn = value; }
        }

        //投流快手 和 推广管理共用
        public ModKuaiShouTGInfo KuaiShouTGInfo { get; set; } = new ModKuaiShouTGInfo();

        //投流小红书
        public ModXiaoHongShuTGInfo XiaoHongShuTGInfo { get; set; } = new ModXiaoHongShuTGInfo();

        //投流腾讯 和 推广管理 共用
        public ModTencentTGInfo TencentTGInfo { get; set; } = new ModTencentTGInfo();

        //投流神马 和 推广管理 共用
        public ModShenMaTGInfo ShenMaTGInfo { get; set; } = new ModShenMaTGInfo();

        //投流搜狗 和 推广管理共用
        public ModSoGouTGInfo SoGouTGInfo { get; set; } = new ModSoGouTGInfo();

        //投流抖音 和 推广管理共用
        public ModDouYinTGInfo DouYinTGInfo { get; set; } = new ModDouYinTGInfo();

        //投流bilibili 和 推广管理共用
        public ModBilibiliTGInfo BilibiliTGInfo { get; set; } = new ModBilibiliTGInfo();

        /// <summary>
        /// The setter does not stamp LastTuoGuanRobotShiftTime. A caller that toggles this flag
        /// must update that time itself to keep the two consistent.
        /// </summary>
        private bool isTuoGuanRobot = false;
        /// <summary>
        /// 是否开启投流中转功能，用于会话来源发生变化时
        /// </summary>
        public bool IsTuoGuanRobot
        {
            get { return isTuoGuanRobot; }
            set { isTuoGuanRobot = value; }
        }

        /// <summary>
        /// DateTime.MinValue is the value until the first assignment, so any real switch time
        /// compares later than it.
        /// </summary>
        private DateTime lastTuoGuanRobotShiftTime = DateTime.MinValue;
        /// <summary>
        /// 上一次修改IsTuoGuanRobot的时间
        /// </summary>
        public DateTime LastTuoGuanRobotShiftTime
        {
            get { return lastTuoGuanRobotShiftTime; }
            set { lastTuoGuanRobotShiftTime = value; }
        }

        /// <summary>
        /// QQKeFuAppPlugin.cs中代码中使用该字段，与全局变量相同功能
        /// 统计当前QQ客服尝试回发的次数,大于2次的时候会去进去操作
        /// </summary>
        public int qqKFHuiFangCount = 0;

        /// <summary>
        /// QQKeFuAppPlugin.cs中代码中使用该字段，与全局变量相同功能
        /// 统计当前QQ客服试图回发的次数,大于2次的时候会去进去操作
        /// </summary>
        public int QQKFHuiFangCount { get { return qqKFHuiFangCount; } set { qqKFHuiFangCount = value; } }

        /// <summary>
        /// 0 until assigned. Nothing in this class enforces the uniqueness the summary describes.
        /// </summary>
        private int cid = 0;
        /// <summary>
        /// 客服端客户ID，同一端口聊天窗口同一客服单一客户唯一，
        /// </summary>
        public int Cid
        {
            get { return cid; }
            set { cid = value; }
        }

        /// <summary>
        /// Has no initializer, so it holds default(DateTime), which equals DateTime.MinValue.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        private bool isChangeOperator = false;

        /// <summary>
        /// Backs the Operator property and holds one current operator. The accumulated list lives
        /// in operators, and nothing here keeps the two in step.
        /// </summary>
        private string operatorName = string.Empty;
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get { return operatorName; }
            set { operatorName = value; }
        }

        /// <summary>
        /// 所有操作员 多个操作员用；隔开，用于主管查看。所有操作员都是接收过该访客会话的操作员
        /// </summary>
        public string Operators
        {
            get
            {
                return operators;
            }
            set
            {
                operators = value;
            }
        }
        /// <summary>
        /// Declared after its property, which C# allows. The setter replaces the whole string, so
        /// appending a new operator with the separator is left to the caller.
        /// </summary>
        private string operators = string.Empty;

        /// <summary>
        /// NoWork until a caller sets another state. Setting Status does not append to StatusTrack.
        /// </summary>
        private Enum.EnumChatState status = Enum.EnumChatState.NoWork;
        /// <summary>
        /// 聊天状态
        /// </summary>
        public Enum.EnumChatState Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Holds the states as ints, so callers cast EnumChatState values to record them and cast
        /// back to read them. The setter can replace the list with null.
        /// </summary>
        private List<int> statusTrack = new List<int>();
        /// <summary>
        /// 记录本次会话中，Status状态的变化顺序
        /// 如：StatusTrack状态：Status[0]=NoWork,Status[1]=NoAccept,Status[2]=Accept,Status[3]=ClientNoAnswer、Status[4]=TransferWithoutAcceptand...
        /// </summary>
        public List<int> StatusTrack
        {
            get
            {
                return statusTrack;
            }
            set { statusTrack = value; }
        }


        /// <summary>
        /// Empty until assigned. The class does not restrict which strings are valid.
        /// </summary>
        private string chatType = string.Empty;
        /// <summary>
        /// 会话类型
        /// </summary>
        public string ChatType
        {
            get { return chatType; }
            set { chatType = value; }
        }

        private bool isInvited = false;
        /// <summary>
        /// 是否是被邀请的
        /// </summary>
        public bool IsInvited
        {
            get { return isInvited; }
            set { isInvited = value; }
        }

        private int maliceVisit = 0;

        /// <summary>
        /// Plain int storage. The setter accepts values outside the 0–3 range listed in the
        /// summary.
        /// </summary>
        private int robotState = 0;
        /// <summary>
        /// 机器人状态 0 人工 1机器人 2 未接入 3 对话记录单发送
        /// 2017年6月2日使用RobotAnswer实体接入状态
        /// </summary>
        public int RobotState
        {
            get
            {

                return robotState;

            }
            set
            {

                robotState = value;


            }
        }


        /// <summary>
        /// No initializer, so it equals DateTime.MinValue until set. Neither its property nor
        /// TrackCount updates the other.
        /// </summary>
        private DateTime lastTrackTime;

        public DateTime LastTrackTime
        {
            get
            {
                return lastTrackTime;
            }
            set
            {
                lastTrackTime = value;
            }
        }

        /// <summary>
        /// Public field, starting as an empty string.
        /// </summary>
        public string LastCSInputingInfo = "";

        private bool isRemove = false;

        /// <summary>
        /// Public fields with no accessors. Nothing here keeps AutoMsgIndex below AutoMsgCount or
        /// resets either value.
        /// </summary>
        public string LastAutoMsgInfo = string.Empty;

        public int AutoMsgCount = 0;
        public int AutoMsgIndex = 0;

        private int trackCount = 0;
        public int TrackCount
        {
            get
            {
                return trackCount;
            }
            set
            {
                trackCount = value;
            }
        }

        /// <summary>
        /// A long that starts at 0. Its setter applies no conversion.
        /// </summary>
        private long tick;
        public long Tick
        {
            get
            {
                return tick;
            }
            set
            {
                tick = value;
            }
        }

        /// <summary>
        /// Implicitly DateTime.MinValue until one of the events in the summary assigns it.
        /// </summary>
        private DateTime stateChangeTime;
        /// <summary>
        /// 状态改变时标识，客户接入、操作员回复聊天，客户昵称改变，都会改变该值
        /// </summary>
        public DateTime StateChangeTime
        {
            get { return stateChangeTime; }
            set { stateChangeTime = value; }
        }

        /// <summary>
        /// Implicitly DateTime.MinValue until first assigned.
        /// </summary>
        private DateTime newTime;
        /// <summary>
        /// 最新的操作员开始服务访客的时间【可能是开始与访客聊天的时间，也可能是收到访客的消息的时间】
        /// </summary>
        public DateTime NewTime
        {
            get { return newTime; }
            set { newTime = value; }
        }

        /// <summary>
        /// 客服长时间未回复会话后，系统自动转接的时间
        /// </summary>
        public DateTime FenPeiChatTimeForAutoTransferOperator
        {
            get
            {
                return fenPeiChatTimeForAutoTransferOperator;
            }
            set
            {
                fenPeiChatTimeForAutoTransferOperator = value;
            }
        }

        /// <summary>
        /// Same pattern as FenPeiChatTimeForAutoTransferOperator but with a separate backing field,
        /// so setting one time leaves the other unchanged.
        /// </summary>
        public DateTime FenPeiChatTimeForAutoTransferTuoGuan
        {
            get
            {
                return fenPeiChatTimeForAutoTransferTuoGuan;
            }
            set
            {
                fenPeiChatTimeForAutoTransferTuoGuan = value;
            }
        }
        /// <summary>
        /// Backing fields for the two auto-transfer times. Both start as DateTime.MinValue because
        /// they have no initializer.
        /// </summary>
        private DateTime fenPeiChatTimeForAutoTransferOperator;
        private DateTime fenPeiChatTimeForAutoTransferTuoGuan;

        private DateTime firstTime = System.DateTime.MinValue;

        private DateTime serviceLastSendTimeForFunctionInfo = System.DateTime.MaxValue;

        /// <summary>
        /// Set explicitly to MinValue, so a visitor message at any real time compares later than it
        /// when the operator has never sent anything.
        /// </summary>
        private DateTime serviceLastSendTime = DateTime.MinValue;
        /// <summary>
        /// 最新的操作员发言的时间(点击发送的时间)；用于新客户分配逻辑、说好回访时内部审核的逻辑（必须在客服最近一次发言以后发送消息才有效） 、在客户Hover的时候显示客服维度的最近开场自定义话术13
        /// </summary>
        public DateTime ServiceLastSendTime
        {
            get { return serviceLastSendTime; }
            set { serviceLastSendTime = value; }
        }

        /// <summary>
        /// Stored as a long rather than a DateTime, unlike the time members around it. Starts at 0.
        /// </summary>
        private long visitorFirstMsgTimeTick = 0L;
        /// <summary>
        /// 访客的第一个聊天信息时间；用于新客户分配逻辑
        /// </summary>
        public long VisitorFirstMsgTimeTick
        {
            get { return visitorFirstMsgTimeTick; }
            set { visitorFirstMsgTimeTick = value; }
        }

        /// <summary>
        /// Independent of VisitorLastWordTime below. Both start at DateTime.MinValue, and setting
        /// one does not change the other.
        /// </summary>
        private DateTime visitorLastSendTime;
        /// <summary>
        /// 访客最后发送信息的时间
        /// </summary>
        public DateTime VisitorLastSendTime
        {
            get { return visitorLastSendTime; }
            set { visitorLastSendTime = value; }
        }

        /// <summary>
        /// Starts false. Only the caller decides when to set it or reset it.
        /// </summary>
        private bool isKeyWordAutoReplaySent = false;
        /// <summary>
        /// 从回访设置信息 是否显示过自动回复
        /// </summary>
        public bool IsKeyWordAutoReplaySent
        {

            get
            {
                return isKeyWordAutoReplaySent;
            }
            set
            {
                isKeyWordAutoReplaySent = value;
            }


        }

        /// <summary>
        /// Public field, separate from IsKeyWordAutoReplaySent and IsAutoMsgSent. Each flag is set
        /// on its own.
        /// </summary>
        public bool IsHasSWTSettingAutoMsgFlag = false;

        private string xinXiCaiJiInfo = string.Empty;
        /// <summary>
        /// 存储信息采集详情；用于查询聊天
        /// </summary>
        public string XinXiCaiJiInfo
        {
            get { return xinXiCaiJiInfo; }
            set { xinXiCaiJiInfo = value; }
        }

        /// <summary>
        /// The setter is internal, so only code in the same assembly can record the time. Other
        /// readers see MinValue until then.
        /// </summary>
        private DateTime openTime = DateTime.MinValue;
        /// <summary>
        /// 记录接入访客时间,sdk开发时用到
        /// </summary>
        public DateTime OpenTime
        {
            get { return openTime; }
            internal set { openTime = value; }
        }

        /// <summary>
        /// MinValue until the first assignment.
        /// </summary>
        private DateTime chatTime = DateTime.MinValue;
        /// <summary>
        /// 聊天发言时间
        /// </summary>
        public DateTime ChatTime
        {
            get { return chatTime; }
            set { chatTime = value; }
        }


        private DateTime visitorLastWordTime = DateTime.MinValue;
        /// <summary>
        /// 访客最近一次发言时间；用于新客户分配逻辑
        /// </summary>
        public DateTime VisitorLastWordTime
        {
            get { return visitorLastWordTime; }
            set { visitorLastWordTime = value; }
        }

        private string xianSuoTong = string.Empty;
        /// <summary>
        /// 线索ID
        /// </summary>
        public string XianSuoTong
        {
            get { return xianSuoTong; }
            set { xianSuoTong = value; }
        }

        /// <summary>
        /// Separate from SessionID. Setting one does not change the other.
        /// </summary>
        private string ssId = string.Empty;
        /// <summary>
        /// 服务会话ID
        /// </summary>
        public string SSId
        {
            get { return ssId; }
            set { ssId = value; }
        }


        private string needSendTemplateNoticeInfoId = string.Empty;


        /// <summary>
        /// Backing field for LastRefuseTime, declared apart from its property. It starts at
        /// MinValue.
        /// </summary>
        private DateTime lastRefuseTime = DateTime.MinValue;

        /// <summary>
        /// No initializer, so it starts false, like the explicitly initialized flags below.
        /// </summary>
        public bool IsRobotFlag;

        public bool IsAutoMsgSent = false;

        public string LastMsgInfo = string.Empty;

        /// <summary>
        /// 最近的拒绝(取消确定)会话的时间
        /// </summary>
        public DateTime LastRefuseTime { get { return lastRefuseTime; } set { lastRefuseTime = value; } }

        /// <summary>
        /// No initializer, so it is null by default. Most other string members start empty, so
        /// readers must handle null here.
        /// </summary>
        public string ChatPhone;

        public bool IsPhoneChecked = false;

        public bool IsPhoneSaved = false;

        /// <summary>
        /// Implicitly DateTime.MinValue until a phone is recorded.
        /// </summary>
        public DateTime PhoneTime;

        /// <summary>
        /// Has no backing field, and its value lives in ExtendJsonInfo. Replacing the
        /// ExtendJsonInfo dictionary therefore changes what this returns.
        /// </summary>
        public string ProspectiveNeeds

        {

            // Example: if ExtendJsonInfo["ConsultDescription"] is {"ProspectiveNeeds":5}, the
            // getter returns "5", because JToken.ToString formats the stored token.
            get
            {
                // "" while ExtendJsonInfo has no "ConsultDescription" entry (nothing in the client stores one, and a
                // throw here emptied every copy of the chat list: BelnoRix.CreateNewObject reads each property). If the
                // entry exists but has no "ProspectiveNeeds" key, ToString() throws NullReferenceException.
                return ExtendJsonInfo.ContainsKey("ConsultDescription") ? ExtendJsonInfo["ConsultDescription"]["ProspectiveNeeds"].ToString() : "";



            }

            // Replaces the "ProspectiveNeeds" value inside the existing "ConsultDescription"
            // object and does not create that object; without the entry nothing is stored.
            set
            { if (ExtendJsonInfo.ContainsKey("ConsultDescription")) ExtendJsonInfo["ConsultDescription"]["ProspectiveNeeds"] = value; }



        }

        /// <summary>
        /// Stored under the JSON key "RequirementsOrConsultationOfCauses", not under a key named
        /// after the property.
        /// </summary>
        public string FirstAskWord

        {

            get
            {

                // Reads the same "ConsultDescription" object as ProspectiveNeeds, with the same
                // preconditions.
                return ExtendJsonInfo.ContainsKey("ConsultDescription") ? ExtendJsonInfo["ConsultDescription"]["RequirementsOrConsultationOfCauses"].ToString() : "";





            }



            // Like the ProspectiveNeeds setter, it does nothing without the "ConsultDescription"
            // entry. When the entry exists, the JObject indexer adds the key if missing, and the
            // getter then no longer throws.
            set
            { if (ExtendJsonInfo.ContainsKey("ConsultDescription")) ExtendJsonInfo["ConsultDescription"]["RequirementsOrConsultationOfCauses"] = value; }



        }

        /// <summary>
        /// Public field, starting as an empty string.
        /// </summary>
        public string InputCaoGaoContent = string.Empty;


        /// <summary>
        /// No initializer, so it starts false.
        /// </summary>
        public bool IsMini;

        public bool StopRobotAutoMsgFlag = false;

        public string BaiduRobotUserResponse = string.Empty;

        /// <summary>
        /// Public int counter, starting at 0.
        /// </summary>
        public int RobotReceive = 0;

        public bool IsLandPageVisitor = false;

        public bool IsRobotTransfer = false;

        /// <summary>
        /// Unrelated to Cid in this class. The two are assigned separately.
        /// </summary>
        public int ChatId;

        /// <summary>
        /// Null until assigned. RobotHuaShuIndex starts at 0, and nothing here ties that index to
        /// this item's contents.
        /// </summary>
        public ModRobotHuaShuItem RobotHuaShuItem;

        public int RobotHuaShuIndex;

        public bool RobotReceiveInWaitAnswer = false;

        /// <summary>
        /// Each instance gets its own objects through these initializers, so two chat items never
        /// share them unless a caller assigns the same reference to both.
        /// </summary>
        public ModSwtVisitorInfo SwtVisitorInfo { get; set; }
            = new ModSwtVisitorInfo();

        public ModBaiDuTuiGuangInfo BaiDuTuiGuangInfo { get; set; }
            = new ModBaiDuTuiGuangInfo();

        /// <summary>
        /// Starts as an empty list for each instance. The setter can replace it, null included.
        /// </summary>
        public List<ModSwtTrackInfo> SwtTrackInfoList { get; set; }
            = new List<ModSwtTrackInfo>();

        /// <summary>
        /// default for string is null, so ExtraInfo starts null, unlike most other string members
        /// here.
        /// </summary>
        public string ExtraInfo { get; set; }
            = default;

        /// <summary>
        /// Starts empty, so the two ConsultDescription properties answer "" until some caller stores a
        /// "ConsultDescription" JObject under that exact key. The key is case-sensitive because the
        /// dictionary uses the default string comparer.
        /// </summary>
        public Dictionary<string, Newtonsoft.Json.Linq.JObject> ExtendJsonInfo { get; set; }
            = new System.Collections.Generic.Dictionary<string, Newtonsoft.Json.Linq.JObject>();

        /// <summary>
        /// Starts at default(BaiduRobotIco). It is a separate member from the BaiduRobotIcon field
        /// below, which is created eagerly.
        /// </summary>
        public BaiduRobotIco BaiduRobotIco { get; set; } = default(BaiduRobotIco);

        /// <summary>
        /// A new object for each instance. The setter can replace it.
        /// </summary>
        public ModMarketExtendInfo MarketExtendInfo { get; set; }
            = new ModMarketExtendInfo();

        /// <summary>
        /// A public field, not a property, so code that walks only properties does not see it.
        /// </summary>
        public ModBaiduRobotIcon BaiduRobotIcon = new ModBaiduRobotIcon();

        /// <summary>
        /// 访客访问网址的时候基于它访问的地址
        /// </summary>
        public string BaiDuReferInfo = string.Empty;

        /// <summary>
        /// 用于判断是否是从搜索引擎进入的
        /// </summary>
        public bool IsFromSearchEngine = false;


        //搜索引擎：客户访问的链接的URL，不带任何参数的 暂时在云匹配的时候用到
        public string BaiDuReferPageUrl = string.Empty;


        /// <summary>
        /// Starts empty, unlike ChatPhone, which starts null.
        /// </summary>
        public string QiDianChatPhone = string.Empty;

        /// <summary>
        /// Each of these phone strings is stored separately, and nothing copies a value from one to
        /// another.
        /// </summary>
        public string WYJBPhone = string.Empty;
        /// <summary>
        /// 用户财务系统外呼识别手机号码
        /// </summary>
        public string FinanceOutCallPhone = string.Empty;
        /// <summary>
        /// 财务系统外呼识别手机号码
        /// </summary>
        public string ZQFinanceOutCallPhone = string.Empty;

        /// <summary>
        /// 用于云匹配跳过询问直接聊天
        /// </summary>
        public bool IsQuestionnaire = false;

        /// <summary>
        /// 用于标识机器人是否已经发送完一轮对话
        /// </summary>
        public bool IsRobotSendOneComplate = false;

        /// <summary>
        /// Implicitly DateTime.MinValue until the robot first sends.
        /// </summary>
        public DateTime LastRobotSendTime;

        /// <summary>
        /// Created for each instance, so message lists are never shared between chat items by
        /// default.
        /// </summary>
        public ModChatMsgList ChatMsgList = new ModChatMsgList();


        /// <summary>
        /// Public counter starting at 0. Nothing here resets it or relates it to
        /// IsRobotSendOneComplate.
        /// </summary>
        public int RobotSendCount = 0;

        /// <summary>
        /// Starts as Unknow until a caller identifies the client.
        /// </summary>
        public ModBaiduClientFlag BaiduClientFlag = ModBaiduClientFlag.Unknow;

        /// <summary>
        /// These platform info members are public fields, unlike the auto-properties declared near
        /// the top of the class. A property-by-property copy therefore skips them, and the copy
        /// keeps its own default instances.
        /// </summary>
        public ModJuLiangTGInfo JuLiangTGInfo = new ModJuLiangTGInfo();

        public ModByteDanceTGInfo ByteDanceTGInfo = new ModByteDanceTGInfo();

        public ModWeiboInfo WeiboInfo = new ModWeiboInfo();

        public ModLTTGInfo LTTGInfo = new ModLTTGInfo();

    }
}
