using System.Collections.Generic;

namespace ZalneZo.Model
{
    /// <summary>
    /// 访客档案更新参数 (written from its callers: GetChat, GetChat.8, .10, .11, .12)
    /// </summary>
    public class UpdateVisitorArchives_json_input
    {
        public string id { get; set; }
        public string userid { get; set; }
        public string siteid { get; set; }
        public string visitorid { get; set; }
        public string peldetra_source { get; set; }
        public string vtime { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string wxcode { get; set; }
        public string guishuoperator { get; set; }
        public string remark { get; set; }
        public string qq { get; set; }
        public string email { get; set; }
        public string tag { get; set; }
        public string age { get; set; }
        public string sex { get; set; }
        public string quick { get; set; }
        public string savetype { get; set; }
        public string zt { get; set; }
        public string tableName { get; set; }
        public string visfrom { get; set; }
        public string vid { get; set; }
        public string vlevel { get; set; }
        public string question { get; set; }
        public string evaluate { get; set; }
        public string isblack { get; set; }
        public string iscompetitor { get; set; }
        public string visitortype { get; set; }
        public string vname { get; set; }
        public string vtel { get; set; }
    }

    /// <summary>
    /// 跟踪数据 (written from its callers: MakeRightHtml.MakeTrailHtml, HistoryInterfaceModel)
    /// </summary>
    public class TrackData
    {
        /// <summary>第一次浏览页面时间</summary>
        public string frist { get; set; }
        /// <summary>停留时间</summary>
        public string residenceTime { get; set; }
        /// <summary>来源位置</summary>
        public TrackLink from { get; set; }
        /// <summary>走向位置</summary>
        public TrackLink enter { get; set; }
    }

    /// <summary>
    /// 轨迹的一端 (TrackData.from / enter)
    /// </summary>
    public class TrackLink
    {
        public string linkUrl { get; set; }
        public string fristName { get; set; }
        public string titile { get; set; }
        public string value { get; set; }
    }
}
