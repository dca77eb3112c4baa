/*
 * Holds one page-visit record for JSON exchange through Newtonsoft.Json, with each property mapped
 * to a lowercase key. TrackTime is the only non-string field, and it feeds the derived
 * tracktimestemp value.
 */
using Newtonsoft.Json;
using System;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
  public class TrackItem
  {
    [Newtonsoft.Json.JsonProperty(PropertyName = "pageurl")]
    public string PageUrl { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "pagereferrer")]
    public string PageReferrer { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "pagetitle")]
    public string PageTitle { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "refertitle")]
    public string ReferTitle { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "explain")]
    public string Explain { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "searchurl")]
    public string SearchUrl { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "searchkey")]
    public string SearchKey { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "tracktime")]
    public DateTime TrackTime { get; set; }

    /// <summary>
    /// This is computed from TrackTime through TimestampHelper on every read and has no setter, so
    /// incoming JSON cannot set it.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "tracktimestemp")]
    public long TrackTimestemp => TimestampHelper.DateTimeToUnix(this.TrackTime);
  }
}
