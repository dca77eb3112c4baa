/*
 * Declares the state of one chat as fields: identifiers, counters, timestamps and flags, plus
 * nested info objects, JSON data, tracking collections and lists. No field has an initializer, so
 * a new instance starts with null references, zero counters, false flags, DateTime.MinValue
 * timestamps and every enum field at its zero value. All fields except ChatTypes are private, so
 * only members of this class can read or set them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        private string segmentResult;
        /// <summary>
        /// Starts as the enum's zero value, whether or not the enum names a member for zero.
        /// </summary>
        private EnumChatWindowType chatWindowType;
        private string ipRegion;
        private string sourceRemark;
        /// <summary>
        /// Null until assigned, so any use must check for null or create the list first.
        /// </summary>
        private List<string> trackDataKeys;
        /// <summary>
        /// Starts at zero, and nothing here guards against overflow or a negative value.
        /// </summary>
        private int visitorMessageCount;
        private int agentMessageCount;
        private bool isActiveInbound;
        private DateTime activeInboundTime;
        private int unreadCount;
        private int timeoutCount;
        private DateTime lastTimeoutTime;
        private bool isShortMessage;
        private string chatId;
        private string visitorId;
        /// <summary>
        /// Like the other enum fields, this is zero until set, so a zero member, if the enum has
        /// one, cannot be told apart from a never-set state.
        /// </summary>
        private EnumChatState chatState;
        private List<int> tagIds;
        private string agentId;
        private bool isClosed;
        private int endChatTypeValue;
        private int replyCount;
        private DateTime endTime;
        private bool isEnded;
        private int sessionFlag;
        private long sequence;
        private DateTime createTime;
        private DateTime firstVisitorMessageTime;
        private DateTime lastVisitorMessageTime;
        private DateTime firstAgentMessageTime;
        private DateTime lastAgentMessageTime;
        private long lastMessageId;
        private DateTime lastActiveTime;
        private string visitorStatus;
        private DateTime statusTime;
        /// <summary>
        /// The only public field, so any caller can replace or change this list directly without
        /// passing through class code; it is also null until assigned.
        /// </summary>
        public List<int> ChatTypes;
        private string sourceChatId;
        private string sourceNickname;
        private DateTime sourceStateTime;
        private DateTime lastQueryTime;
        private string giftMark;
        private DateTime giftTime;
        private DateTime sourceCreateTime;
        private string sessionKey;
        private string serviceSessionId;
        private string siteId;
        private string sourceVisitorId;
        private string visitorName;
        private bool isTransferred;
        private bool hasCustomerReplied;
        private bool hasAgentReplied;
        private DateTime acceptTime;
        private DateTime closeTime;
        private EnumEndChatType endChatType;
        private int isInstantWake;
        private bool isMarked;
        private bool isIgnored;
        private string remark;
        private string summary;
        private bool organizeRequested;
        private bool endRequested;
        /// <summary>
        /// Null until a JSON object is stored, so reads through it must expect null.
        /// </summary>
        private JObject rawData;
        private string pageUrl;
        private string referrerUrl;
        private bool isMobile;
        private string searchKeyword;
        private string uniqueKey;
        private string entranceId;
        private bool isCookieId;
        private int visitCount;
        private int chatCount;
        private int pageViewCount;
        private ModChatMsgList messageList;
        private ModSwtVisitorInfo visitorInfo;
        private ModWeiboInfo weiboInfo;
        private ModBaiDuTuiGuangInfo baiduPromotionInfo;
        private Mod360TGInfo so360PromotionInfo;
        private ModByteDanceTGInfo byteDancePromotionInfo;
        private ModSoGouTGInfo soGouPromotionInfo;
        private ModShenMaTGInfo shenMaPromotionInfo;
        private ModTencentTGInfo tencentPromotionInfo;
        private ModBilibiliTGInfo bilibiliPromotionInfo;
        private ModXiaoHongShuTGInfo xiaoHongShuPromotionInfo;
        private ModKuaiShouTGInfo kuaiShouPromotionInfo;
        private ModDouYinTGInfo douYinPromotionInfo;
        private ModJuLiangTGInfo juLiangPromotionInfo;
        private List<ModSwtTrackInfo> trackInfos;
        private ModRobotHuaShuItem robotScript;
        private ModRobotAutoReply robotAutoReply;
        private DateTime robotTime;
        /// <summary>
        /// A plain Dictionary, which is not safe for concurrent writes, unlike the concurrent
        /// collections below.
        /// </summary>
        private Dictionary<string, JObject> ocpcAnalysisData;
        private bool quDaoRobotActive;
        private bool needAccessReminder;
        private bool robotActivated;
        private bool isOcpcControlled;
        private bool isOcpcQuDao;
        private bool ocpcReported;
        private JObject ocpcData;
        private List<HttpTrackerModel> trackerUrls;
        private Dictionary<string, string> trackParameters;
        /// <summary>
        /// A ConcurrentDictionary, so several threads can add or update tokens without taking a
        /// lock.
        /// </summary>
        private ConcurrentDictionary<string, JToken> trackTokens;
        /// <summary>
        /// A ConcurrentBag keeps no order, so heartbeat messages may come back in any order, and a
        /// chosen item cannot be removed, only taken.
        /// </summary>
        private ConcurrentBag<ModSwtHeartbeatMessageItem> heartbeatMessages;
        private bool onlineChecked;
        private string weiboChatId;
        private ModBaiduRobotInfoItem baiduRobotInfo;
        private string initialTrackUrl;
        private string weiboSource;
        /// <summary>
        /// Nullable, unlike the other timestamps, so null can mean no time was recorded instead of
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? lastAdResendTime;
        private ModelQuDaoRobotInfoItem quDaoRobotInfo;
        private string baiduSdkTrackUrl;
        private string conversionWordUrl;
        /// <summary>
        /// Starts false, like every bool field here, until it is set.
        /// </summary>
        private bool conversionWordHandled;
    }
}
