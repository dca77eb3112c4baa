/*
 * Holds one left message for Newtonsoft.Json, with each property sent under the lower-case key in
 * its JsonProperty attribute. MsgTimestemp and SyncTimestamp have no setters; each is worked out
 * from MsgTime or SyncTime through TimestampHelper.DateTimeToUnix when read. Setting the DateTime
 * property is therefore the only way to change its timestamp. There is no constructor, so both
 * times stay at the DateTime default until set.
 */
using Newtonsoft.Json;
using System;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
    /// <summary>
    /// Uses the same SyncType, SiteId, cid, sid and OpenTimestamp properties and JSON keys as
    /// EventModel.
    /// </summary>
    public class LeaveMessageModel
    {
        /// <summary>
        /// 1:系统事件
        /// 2:访客邀请
        /// </summary>
        [JsonProperty("synctype")]
        public string SyncType { get; set; }

        /// <summary>
        /// 讯宝IcareSysId
        /// </summary>
        [JsonProperty("siteid")]
        public string SiteId { get; set; }
        /// <summary>        
        /// 客服系统访客id
        /// </summary>
        [JsonProperty("cid")]
        public string cid { get; set; }

        /// <summary>
        /// 会话ID
        /// </summary>
        [JsonProperty("sid")]
        public string sid { get; set; }

        /// <summary>
        /// 事件时间戳
        /// </summary>
        [JsonProperty("opentimestamp")]
        public long OpenTimestamp { get; set; }

        /// <summary>
        /// 留言人姓名
        /// </summary>
        [JsonProperty("guestname")]
        public string GuestName { get; set; }

        /// <summary>
        /// Phone and email are kept as plain strings, and this model does no format check on them.
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// 留言内容
        /// </summary>
        [JsonProperty("leavemessage")]
        public string LeaveMessage { get; set; }

        /// <summary>
        /// 留言时间
        /// </summary>
        [JsonProperty("msgtime")]
        public DateTime MsgTime { get; set; }

        /// <summary>
        /// 留言时间时间戳
        /// </summary>
        [JsonProperty("msgtimestemp")]
        public long MsgTimestemp { get { return TimestampHelper.DateTimeToUnix(this.MsgTime); } }

        /// <summary>
        /// 接口调用时间
        /// </summary>
        [JsonProperty("synctime")]
        public DateTime SyncTime { get; set; }

        /// <summary>
        /// 接口调用时间时间戳
        /// </summary>
        [JsonProperty("synctimestamp")]
        public long SyncTimestamp { get { return TimestampHelper.DateTimeToUnix(this.SyncTime); } }
    }
}
