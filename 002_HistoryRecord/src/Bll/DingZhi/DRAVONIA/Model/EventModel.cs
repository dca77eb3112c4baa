/*
 * Holds one event record for Newtonsoft.Json, with each property sent under the lower-case key in
 * its JsonProperty attribute. EventTimestemp has no setter and is worked out from EventTime
 * through TimestampHelper.DateTimeToUnix each time it is read, so it always follows EventTime and
 * changes only when EventTime is set.
 */
using Newtonsoft.Json;
using System;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
    public class EventModel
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
        /// 事件类型
        /// </summary>
        [JsonProperty("eventtype")]
        public string EventType { get; set; }

        /// <summary>
        /// 事件内容
        /// </summary>
        [JsonProperty("eventmsg")]
        public string EventMsg { get; set; }

        /// <summary>
        /// 事件时间
        /// </summary>
        [JsonProperty("eventtime")]
        public DateTime EventTime { get; set; }

        /// <summary>
        /// 事件时间戳
        /// </summary>
        [JsonProperty("eventtimestemp")]
        public long EventTimestemp { get { return TimestampHelper.DateTimeToUnix(this.EventTime); } }

        public EventModel()
        {
            // EventTime starts at DateTime.MinValue, so until a caller sets it, EventTimestemp
            // reports whatever DateTimeToUnix returns for that value.
            this.EventTime = DateTime.MinValue;
        }
    }
}
