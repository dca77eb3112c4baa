/*
 * Maps a message JSON object to properties through the names given in JsonProperty: content, id,
 * media type, creation time, and sender and recipient ids and types. Every property except
 * CreateTime uses NullValueHandling.Ignore, so a null value is left out of the serialized output.
 */
#pragma warning disable
using Newtonsoft.Json;

namespace EllaTec.Codes.DingZhi.PELVIFEN.Model
{
    /// <summary>
    /// 消息模型
    /// </summary>
    public class MessageModel
    {
        [JsonProperty("content", NullValueHandling = NullValueHandling.Ignore)]
        public string Content { get; set; }

        /// <summary>
        /// Unlike the other properties, a null here is still written out as "createTime": null.
        /// </summary>
        [JsonProperty("createTime")]
        public string CreateTime { get; set; }

        /// <summary>
        /// Nullable, so a missing or null JSON value stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("fromPersonId", NullValueHandling = NullValueHandling.Ignore)]
        public long? FromPersonId { get; set; }

        [JsonProperty("fromPersonType", NullValueHandling = NullValueHandling.Ignore)]
        public long? FromPersonType { get; set; }

        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("mediaType", NullValueHandling = NullValueHandling.Ignore)]
        public long? MediaType { get; set; }

        [JsonProperty("sendToPersonId", NullValueHandling = NullValueHandling.Ignore)]
        public long? SendToPersonId { get; set; }

        [JsonProperty("sendToPersonType", NullValueHandling = NullValueHandling.Ignore)]
        public long? SendToPersonType { get; set; }

        public MessageModel()
        {
        }
    }
}
