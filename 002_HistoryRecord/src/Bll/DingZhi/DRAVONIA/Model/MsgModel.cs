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

    /// <summary>
    /// One message in a chat session. It has no JsonProperty attributes, so its fields go out under
    /// their C# names, mixed casing included; renaming a property changes the JSON sent.
    /// </summary>
    public class MsgItem
    {
        /// <summary>
        /// 消息类型
        /// 1、文字问答
        /// 2、访客图片
        /// 3、文件
        /// 4、机器人图片
        /// 5、语音
        /// 6、视频
        /// </summary>
        public string MsgType { get; set; }

        /// <summary>
        /// 消息发送人
        /// visitor：访客
        /// robot:机器人
        /// agent:坐席
        /// system:系统
        /// </summary>
        public string SenderType { get; set; }

        /// <summary>
        /// 消息发送员工号
        /// 若SenderType为system,system时无agentid节点
        /// </summary>
        public string agentid { get; set; }

        /// <summary>
        /// 消息发送员工姓名
        /// </summary>
        public string agentname { get; set; }

        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime MsgTime { get; set; }

        /// <summary>
        /// 消息时间戳
        /// </summary>
        public long MsgTimestemp { get { return TimestampHelper.DateTimeToUnix(this.MsgTime); } }

        /// <summary>
        /// 消息 
        /// </summary>
        public string Message { get; set; }
    }
}
