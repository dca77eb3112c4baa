using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
    /// <summary>
    /// A chat session with its messages, sent to the sync service as one record. SyncTimestamp is
    /// read-only and follows SyncTime.
    /// </summary>
    public class MsgModel
    {
        /// <summary>
        /// 4消息集合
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
        /// 会话中的消息
        /// </summary>
        [JsonProperty("msglist")]
        public List<MsgItem> MsgList { get; set; }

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

        /// <summary>
        /// MsgList starts out empty rather than null, so callers can add items straight away and a
        /// session with no messages serializes as an empty list.
        /// </summary>
        public MsgModel()
        {
            this.MsgList = new List<MsgItem>();
        }
    }

    // MsgItem: the copy that the upload job uses stands in MsgItem.cs; the repeat that stood here is left out.
}
