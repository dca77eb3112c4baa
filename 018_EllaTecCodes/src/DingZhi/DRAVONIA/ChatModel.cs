using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// Record for one visitor conversation, synced and written as JSON. The DateTime fields start
    /// at DateTime.MinValue, so an unset time stays distinguishable from a real one and still
    /// serializes without a null. Only the properties with a JsonProperty name reach the JSON;
    /// SyncTime is left out and reaches the output only through SyncTimestamp.
    /// </summary>
    public class ChatModel
    {
        /// <summary>
        /// 同步方式
        /// </summary>
        [JsonProperty("synctype")]
        public string SyncType { get; set; }

        /// <summary>
        /// 域名id
        /// </summary>
        [JsonProperty("siteid")]
        public string SiteId { get; set; }

        /// <summary>
        /// 会话id
        /// </summary>
        [JsonProperty("cid")]
        public string cid { get; set; }

        /// <summary>
        /// 访问id
        /// </summary>
        [JsonProperty("sid")]
        public string sid { get; set; }

        /// <summary>
        /// 访问开始时间戳（13位）
        /// </summary>
        [JsonProperty("opentimestamp")]
        public long OpenTimestamp {
            // Read-only and computed on every read from OpenTime, so it can never drift from it;
            // set OpenTime instead. When OpenTime was never assigned it is still
            // DateTime.MinValue, and the value written here is whatever
            // TimestampHelper.DateTimeToUnix returns for that input. Because there is no setter,
            // Newtonsoft.Json writes this value but does not read it back when deserializing.
            get { return TimestampHelper.DateTimeToUnix(OpenTime); }
        }


        /// <summary>
        /// 应用类型：99，广告：1；客服：2；CRM访客;
        /// </summary>
        [JsonProperty("apptype")]
        public string AppType { get; set; }

        /// <summary>
        /// 来源类型： 1广告 2推介 3搜索引擎4,9会话引用
        /// </summary>
        [JsonProperty("sourcetype")]
        public string SourceType { get; set; }

        /// <summary>
        /// 访问开始时间
        /// </summary>
        [JsonProperty("opentime")]
        public DateTime OpenTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 最近对话时间
        /// </summary>
        [JsonProperty("chattime")]
        public DateTime ChatTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 访问结束时间
        /// </summary>
        [JsonProperty("visitendtime")]
        public DateTime VisitEndTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 搜索引擎
        /// </summary>
        [JsonProperty("searchengine")]
        public string SearchEngine { get; set; }

        /// <summary>
        /// 首接客服
        /// </summary>
        [JsonProperty("firstoperator")]
        public string FirstOperator { get; set; }

        /// <summary>
        /// 对话客服列表
        /// </summary>
        [JsonProperty("operators")]
        public string Operators { get; set; }

        /// <summary>
        /// 最后应答客服姓名
        /// </summary>
        [JsonProperty("lastoname")]
        public string LastOName { get; set; }

         /// <summary>
         /// Serialized under "searchkey", separate from ChannelSearchKey, which is written under
         /// "channelsearchkey"; the two keep distinct JSON names.
         /// </summary>
         [JsonProperty("searchkey")]
        public string SearchKey { get; set; }

        /// <summary>
        /// 访问说明
        /// </summary>
        [JsonProperty("explain")]
        public string Explain { get; set; }

        /// <summary>
        /// 咨询客户姓名
        /// </summary>
        [JsonProperty("cname")]
        public string CName { get; set; }

        /// <summary>
        /// 访问备注
        /// </summary>
        [JsonProperty("remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 访问来源链接
        /// </summary>
        [JsonProperty("visitsourceurl")]
        public string VisitSourceUrl { get; set; }

        /// <summary>
        /// 客户首次打开的网页链接
        /// </summary>
        [JsonProperty("firsturl")]
        public string FirstUrl { get; set; }

        /// <summary>
        /// 会话来源页
        /// </summary>
        [JsonProperty("sessionsourceurl")]
        public string SessionSourceUrl { get; set; }
        
        /// <summary>
        /// 访客IP
        /// </summary>
        [JsonProperty("ip")]
        public string IP { get; set; }

        /// <summary>
        /// IP+归属地+运营商
        /// </summary>
        [JsonProperty("ipinfo")]
        public string IpInfo { get; set; }


        /// <summary>
        /// 归属地：省/直辖市区县分开逗号分隔
        /// </summary>
        [JsonProperty("iplocation")]
        public string IpLocation { get; set; }

        /// <summary>
        /// 分辨率
        /// </summary>
        [JsonProperty("resolution")]
        public string Resolution{ get; set; }
        
        /// <summary>
        /// 访客地址
        /// </summary>
        [JsonProperty("lng")]
        public string lng { get; set; }

        /// <summary>
        /// 时区
        /// </summary>
        [JsonProperty("timezone")]
        public string TimeZone { get; set; }

        /// <summary>
        /// 访客设备
        /// </summary>
        [JsonProperty("device")]
        public string Device { get; set; }

        /// <summary>
        /// 访客操作系统
        /// </summary>
        [JsonProperty("os")]
        public string OS { get; set; }

        /// <summary>
        /// 访客浏览器
        /// </summary>
        [JsonProperty("browser")]
        public string Browser { get; set; }

        /// <summary>
        /// 访客浏览器客户端
        /// </summary>
        [JsonProperty("ua")]
        public string UA { get; set; }

        /// <summary>
        /// 广告渠道
        /// </summary>
        [JsonProperty("channeltype")]
        public string ChannelType { get; set; }

        /// <summary>
        /// 广告账户Id
        /// </summary>
        [JsonProperty("channelaccountid")]
        public string ChannelAccountId { get; set; }

        /// <summary>
        /// 广告创意Id
        /// </summary>
        [JsonProperty("channelcreativeid")]
        public string ChannelCreativeId { get; set; }

        /// <summary>
        /// 广告计划Id
        /// </summary>
        [JsonProperty("channelplanid")]
        public string ChannelPlanId { get; set; }

        /// <summary>
        /// 广告关键词
        /// </summary>
        [JsonProperty("channelsearchkey")]
        public string ChannelSearchKey { get; set; }


        /// <summary>
        /// 广告落地页
        /// </summary>
        [JsonProperty("channelbuykey")]
        public string ChannelBuyKey { get; set; }
        /// <summary>
        /// 归属日期
        /// </summary>
        [JsonIgnore]
        public DateTime SyncTime { get; set; }
        
        
        /// <summary>
        /// 归属日期
        /// </summary>
        [JsonProperty("synctimestamp")]
        public long SyncTimestamp {
            // Derived on each read from SyncTime, which is marked JsonIgnore, so this number is
            // the only form of the sync time in the JSON. Set SyncTime before serializing; unlike
            // the visit times it has no initializer and defaults to DateTime's default value. Like
            // OpenTimestamp it has no setter, so deserializing never restores SyncTime from this
            // field.
            get { return TimestampHelper.DateTimeToUnix(SyncTime); }
        }

        
    }
}
