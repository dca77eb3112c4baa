/*
 * Plain data classes with auto-properties and no logic. They hold table column settings, display
 * column entries, HTML text pieces, grouped visitor, system and track data, chat record fields and
 * search-engine click figures. Nothing links them, so no call order or shared state applies.
 */
using System;
using System.Collections.Generic;

namespace ZalneZo.Model
{
    public class HistoryMainTableColumn
    {
        public bool unresize { get; set; }
        public bool hide { get; set; }
        public string formatter { get; set; }
        public string align { get; set; }
        public int width { get; set; }
        public string field { get; set; }
        public string title { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips order when it serializes or deserializes, so this value never
        /// appears in output and is not filled from incoming JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int order { get; set; }
        public bool visible { get; set; }
        public bool sort { get; set; }
        public string type { get; set; }
    }
    public class DisplayColumn
    {
        public string name { get; set; }
        public int order { get; set; }
        public string text { get; set; }
        /// <summary>
        /// Unlike the bool visible in HistoryMainTableColumn, this is a string, so comparing the
        /// two needs a conversion.
        /// </summary>
        public string visible { get; set; }
    }
    public class RightHtmlData
    {
        public string system { get; set; }
        public string chat { get; set; }
        public string info { get; set; }
        public string track { get; set; }
        public string peldetraSource { get; set; }
    }

    /// <summary>
    /// No property has an initializer, so both lists and HtmlDataForSystem start null until set.
    /// </summary>
    public class DetailedInformationDataListForHtml
    {
        public List<VisitorInfo> VisitorInfoList { get; set; }
        public HtmlModelForSystem HtmlDataForSystem { get; set; }
        public List<TrackData> trackDataList { get; set; }
    }

    public class ChatRecordContent
    {
        public int Kind { get; set; }
        public DateTime Amendtime { get; set; }
        public string Text { get; set; }
        public string Guestname { get; set; }
        public string Operator { get; set; }
        public bool Offlinemsg { get; set; }
    }

    public class MaliceVisitorAnalysisForSearchEngine
    {
        public string Skey { get; set; }
        public int Benchmark { get; set; }
        public string SearchEngine { get; set; }
        public string SearchKey { get; set; }
        public int ClickCount { get; set; }
        public string AnlayseResult { get; set; }
    }
}
