using Newtonsoft.Json;
using System;
using HistoryRecord.Common;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
    /// <summary>
    /// A visit sent to the customised site's sync service (SwtDataUploadJob.CommitVisitor, "/SWT/UpVisit"), beside its
    /// siblings MsgModel, TrackModel and LeaveMessageModel; written from that caller with their JSON naming (018's
    /// DingZhi/DRAVONIA/ChatModel is the same record on EllaTec's side).
    /// </summary>
    public class ChatModel
    {
        [JsonProperty("synctype")]
        public string SyncType { get; set; }
        [JsonProperty("siteid")]
        public string SiteId { get; set; }
        [JsonProperty("cid")]
        public string cid { get; set; }
        [JsonProperty("sid")]
        public string sid { get; set; }
        [JsonProperty("apptype")]
        public string AppType { get; set; }
        [JsonProperty("sourcetype")]
        public string SourceType { get; set; }
        [JsonProperty("opentime")]
        public DateTime OpenTime { get; set; }
        [JsonProperty("chattime")]
        public DateTime ChatTime { get; set; }
        [JsonProperty("visitendtime")]
        public DateTime VisitEndTime { get; set; }
        [JsonProperty("firstoperator")]
        public string FirstOperator { get; set; }
        [JsonProperty("operators")]
        public string Operators { get; set; }
        [JsonProperty("lastoname")]
        public string LastOName { get; set; }
        [JsonProperty("searchkey")]
        public string SearchKey { get; set; }
        [JsonProperty("explain")]
        public string Explain { get; set; }
        [JsonProperty("cname")]
        public string CName { get; set; }
        [JsonProperty("remark")]
        public string Remark { get; set; }
        [JsonProperty("visitsourceurl")]
        public string VisitSourceUrl { get; set; }
        [JsonProperty("firsturl")]
        public string FirstUrl { get; set; }
        [JsonProperty("sessionsourceurl")]
        public string SessionSourceUrl { get; set; }
        [JsonProperty("ip")]
        public string IP { get; set; }
        [JsonProperty("ipinfo")]
        public string IpInfo { get; set; }
        [JsonProperty("iplocation")]
        public string IpLocation { get; set; }
        [JsonProperty("resolution")]
        public string Resolution { get; set; }
        [JsonProperty("lng")]
        public string lng { get; set; }
        [JsonProperty("timezone")]
        public string TimeZone { get; set; }
        [JsonProperty("device")]
        public string Device { get; set; }
        [JsonProperty("os")]
        public string OS { get; set; }
        [JsonProperty("browser")]
        public string Browser { get; set; }
        [JsonProperty("ua")]
        public string UA { get; set; }
        [JsonProperty("channeltype")]
        public string ChannelType { get; set; }
        [JsonProperty("channelaccountid")]
        public string ChannelAccountId { get; set; }
        [JsonProperty("channelcreativeid")]
        public string ChannelCreativeId { get; set; }
        [JsonProperty("channelplanid")]
        public string ChannelPlanId { get; set; }
        [JsonProperty("channelsearchkey")]
        public string ChannelSearchKey { get; set; }
        [JsonProperty("channelbuykey")]
        public string ChannelBuyKey { get; set; }
        [JsonProperty("opentimestamp")]
        public long OpenTimestamp => TimestampHelper.DateTimeToUnix(this.OpenTime);
        [JsonIgnore]
        public DateTime SyncTime { get; set; }
        [JsonProperty("synctimestamp")]
        public long SyncTimestamp => TimestampHelper.DateTimeToUnix(this.SyncTime);
    }
}
