/*
 * Holds one record of eleven string fields, read from or written to JSON with Newtonsoft.Json,
 * each property tied by a JsonProperty attribute to a key of the same name.
 */
using Newtonsoft.Json;

namespace HistoryRecord.Extersions.DataBl.AgcyInfoDBs.AgDBs
{
    internal class SystemLog
    {
        #region
        /// <summary>
        /// The attribute string sets the JSON key, so renaming a property in C# leaves the key
        /// unchanged, while editing the attribute text changes it.
        /// </summary>
        [JsonProperty("id")]
        public string id { get; set; }
        [JsonProperty("peldetra_id")]
        public string peldetra_id { get; set; }
        [JsonProperty("sid")]
        public string sid { get; set; }
        [JsonProperty("cid")]
        public string cid { get; set; }
        [JsonProperty("vtime")]
        public string vtime { get; set; }
        [JsonProperty("chat_kind")]
        public string chat_kind { get; set; }
        [JsonProperty("color_kind")]
        public string color_kind { get; set; }
        [JsonProperty("color_name")]
        public string color_name { get; set; }
        [JsonProperty("visitorsource")]
        public string visitorsource { get; set; }
        [JsonProperty("sguid")]
        public string sguid { get; set; }
        [JsonProperty("sgsid")]
        public string sgsid { get; set; }
        #endregion
    }

}
