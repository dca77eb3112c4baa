/*
 * Wraps a list of TrackItem records for one sync, together with the site, cid and sid identifiers.
 * Newtonsoft.Json serializes it under lowercase keys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
  public class TrackModel
  {
    [Newtonsoft.Json.JsonProperty(PropertyName = "synctype")]
    public string SyncType { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "siteid")]
    public string SiteId { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "cid")]
    public string cid { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "sid")]
    public string sid { get; set; }

    /// <summary>
    /// This value is stored exactly as given, unlike SyncTimestamp, which is computed from
    /// SyncTime.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "opentimestamp")]
    public long OpenTimestamp { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "tracklist")]
    public List<TrackItem> TrackList { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "synctime")]
    public DateTime SyncTime { get; set; }

    /// <summary>
    /// This is recomputed through TimestampHelper each time it is read, so only SyncTime can be
    /// set.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "synctimestamp")]
    public long SyncTimestamp => TimestampHelper.DateTimeToUnix(this.SyncTime);
  }
}
